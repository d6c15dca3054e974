/*
 * Checks that each feature's code value and name value, and optionally several extended
 * attributes, match a code-to-name mapping read from an Excel template sheet. Execute handles one
 * rule at a time. It parses the rule parameters, verifies the template exists, loads the sheet,
 * and builds a lookup keyed by code with ReadDataTable. It then opens each configured layer and
 * passes it to CheckCodeName. Findings from every layer go into the shared RecordCollection. That
 * collection is written and cleared once per rule, or earlier on any failure path, so it must be
 * empty at the start of each rule.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace DRAMELIO.Table.CodeName
{
    /// <summary>
    /// 编码名称一致性检查
    /// </summary>
    [Operator("张明", "编码名称一致性检查", "c57e07ad-c592-845a-48dd-e8bbb1f1c328", "F01", "/", Category = "属性值定义类算子", Remark = "检查编码属性值和名称属性值是否和模板文件中的映射关系一致。")]
    [Version("张明", "20221031", "检查编码属性值和名称属性值是否和模板文件中的映射关系一致。")]
    [Version("李华", "20230830", "模板文件验证检查意见添加。")]
    [Version("张明", "20230914", "增加对扩展属性的检查。")]
    [Version("张明", "20240524", "增加表格名称参数，修复扩展属性。")]
    [Version("张明", "20240621", "增加对编码名称要素所在图层的判断。")]
    public class CodeName : CheckOperator
    {
        #region 参数定义

        /// <summary>
        /// 检查对象
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集，当设置有检查对象时，以有检查对象为准", enumParameterType.Single,
            CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.esriDTAny)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 编码字段
        /// </summary>
        [Parameter("编码字段", typeof(string), "常规设置", "编码字段",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public string CodeField { get; set; }

        /// <summary>
        /// 名称字段
        /// </summary>
        [Parameter("名称字段", typeof(string), "常规设置", "名称字段",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        public string NameField { get; set; }

        /// <summary>
        /// 扩展字段
        /// </summary>
        [Parameter("扩展字段", typeof(string), "常规设置", "扩展字段，多个扩展字段以“,”分割",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        public string ExtendedFields { get; set; }

        /// <summary>
        /// 映射关系文件
        /// </summary>
        [Parameter("编码名称模板映射表", typeof(string), "常规设置", "检查编码和名称的对应关系模板文件",
            enumParameterType.OpenFile, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue("*.xlsx")]
        public string CodeNameTemplateFile { get; set; }

        /// <summary>
        /// 表格名称
        /// </summary>
        [Parameter("表格名称", typeof(string), "常规设置", "编码名称模板映射表中的表格名称，如“Sheet1”。如果是空值，则默认是Sheet1。",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        public string TableName { get; set; }

        /// <summary>
        /// 扩展值索引
        /// </summary>
        [Parameter("扩展值索引", typeof(string), "常规设置", "在映射表里，扩展属性值在“扩展值”列中的对应索引,多个扩展值以“,”分割，并保证与扩展字段数量相同，否则无法检查（例如：1,2）",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 7)]
        public string ExtendedIndexes { get; set; }

        /// <summary>
        /// 空值属性值是否检查
        /// </summary>
        [Parameter("是否忽略空属性值", typeof(bool), "常规设置", "当属性值为空文本和NULL值时，是否检查该属性值",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 8)]
        public bool IsIgnoreNull { get; set; }

        #endregion 参数定义

        #region MQCheck的强制算子虚方法重写

        /// <summary>
        /// Delegates validation of the check object to PriorCheckUtil against
        /// CurrentCheckDataSource and CurrentCheckRule rather than the passed arguments. Any
        /// records it produces are appended to RecordCollection, and errorMsg is always returned as
        /// null, so the boolean is the only outcome.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            var colection = new CheckRecordCollection();
            bool bol = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref colection, out var notUsed, false);
            RecordCollection.Add(colection);
            errorMsg = null;
            return bol;
        }
        #endregion MQCheck的强制算子虚方法重写

        #region MQCheck的强制算子方法实现

        /// <summary>
        /// 执行规则
        /// </summary>
        /// <param name="checkDataSource">检查数据源。</param>
        /// <param name="allCheckDataSources">所有检查数据源。</param>
        /// <param name="ruleCollection">规则集。</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule is processed independently, and a failure in one rule is recorded before
            // the loop moves on to the next.
            foreach (ICheckRule rule in ruleCollection)
            {
                // Clearing here keeps records from a previous rule, or from CheckRuleValidity, out
                // of this rule's output.
                RecordCollection.Clear();
                CurrentCheckRule = rule;
                Log(enumOperatorState.Run, enumMessageType.Info, "开始执行" + rule.Name + "...", 1);

                try
                {
                    string strMsg;
                    // Parameter parsing fills the public properties (CheckObject, CodeField,
                    // NameField and the others), so nothing below may run before it succeeds.
                    if (!ParseRuleParameter(rule, out strMsg))
                    {
                        string msg = "规则参数解析失败，原因：" + strMsg + "。";
                        Log(enumOperatorState.Fail, enumMessageType.Error, msg, 10);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Error, enumFaultType.Custom, msg);
                        RecordCollection.Add(record);
                        // Every early-exit path writes and clears its own error record before
                        // continue, because the normal write at the end of the rule is skipped.
                        this.CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                        continue;
                    }

                    // A missing template is reported as a rule-level error instead of being left
                    // to throw inside ImportExcel.
                    if (!File.Exists(CodeNameTemplateFile))
                    {
                        string msg = "编码名称模板文件'" + CodeNameTemplateFile + "'不存在，无法检查。";
                        Log(enumOperatorState.Fail, enumMessageType.Error, msg, 10);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Error, enumFaultType.Custom, msg);
                        RecordCollection.Add(record);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                        continue;
                    }

                    Log(enumOperatorState.Run, enumMessageType.Info, "开始读取编码名称模板映射表...", 1);
                    DataTable dt;
                    // A blank or whitespace TableName falls back to the sheet named Sheet1.
                    string sheetNames = string.IsNullOrWhiteSpace(TableName) ? "Sheet1" : TableName;
                    try
                    {
                        // The third argument is passed as true, and ReadDataTable still checks the
                        // first data row for header text, so either sheet layout is handled.
                        dt = ExcelHelper.ImportExcel(CodeNameTemplateFile, sheetNames, true);
                    }
                    catch
                    {
                        // Any import failure is reported as a missing sheet, whatever the actual
                        // cause was.
                        string msg = "编码名称模板" + CodeNameTemplateFile + "]中'" + sheetNames + "'不存在";
                        Log(enumOperatorState.Fail, enumMessageType.Error, msg, 100);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Error, enumFaultType.Custom, msg);
                        RecordCollection.Add(record);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        continue;
                    }

                    // Column 1 of the sheet (0-based) becomes the dictionary key, and the other
                    // columns become the value list consumed by CheckCodeName.
                    Dictionary<string, List<string>> dictionary = ReadDataTable(dt);

                    // The releaser frees the factory, workspace and feature classes registered
                    // below when the block ends, including when continue leaves it.
                    using (var comReleaser = new ComReleaser())
                    {
                        IWorkspaceFactory factory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        var workspace = WorkspaceFactoryExt.OpenWorkspace(factory, checkDataSource.FullPath) as IFeatureWorkspace;
                        // If the workspace cannot be opened, this is recorded and the rule ends.
                        if (workspace == null)
                        {
                            string msg = $"数据源'{checkDataSource.FullPath}'无法打开为要素工作空间。";
                            Log(enumOperatorState.Fail, enumMessageType.Error, msg, 100);
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Custom, msg));
                            CheckRecordWriter.Write(RecordCollection);
                            RecordCollection.Clear();
                            continue;
                        }

                        comReleaser.ManageLifetime(factory);
                        comReleaser.ManageLifetime(workspace);

                        int index = 0;
                        // Used only for progress. Integer division happens first, so with 4
                        // datasets 94 / 4 = 23 and the layers report 1, 24, 47 and 70.
                        int allLength = CheckObject.DatasetObjects.Count();
                        foreach (var datasetObjectValue in CheckObject.DatasetObjects)
                        {
                            IFeatureClass pFeatureClass;
                            try
                            {
                                // OpenFeatureClass throws for a missing layer, and the catch turns
                                // that into an error record so the remaining layers are still
                                // checked.
                                pFeatureClass = workspace.OpenFeatureClass(datasetObjectValue.Name);
                            }
                            catch
                            {
                                string msg = string.Concat("图层" + datasetObjectValue.Name + "打开异常或图层缺失。");
                                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.Error, enumFaultType.Custom, msg);
                                RecordCollection.Add(record);
                                Log(enumOperatorState.Run, enumMessageType.Error, msg, 1 + 94 / allLength * index);
                                continue;
                            }

                            comReleaser.ManageLifetime(pFeatureClass);
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Info,
                                "开始检查" + datasetObjectValue.Name + "...", 1 + 94 / allLength * index);
                            // The dataset's Wherecause limits which features are checked, and all
                            // findings are added to RecordCollection rather than returned.
                            CheckCodeName(pFeatureClass, datasetObjectValue.Wherecause, dictionary, CodeField, NameField, ExtendedFields, ExtendedIndexes, 1 + 94 / allLength * index);
                            index++;
                        }

                        // A single Correct record is written when no layer produced any finding,
                        // so every rule leaves at least one record.
                        if (RecordCollection.RecordCount == 0)
                        {
                            var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.Correct, enumFaultType.Custom, "没有错误。");
                            RecordCollection.Add(record);
                        }

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Info, string.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // msg goes into the check record, while msg2 adds the stack trace and is used
                    // only for the log.
                    string msg = "规则[" + rule.Name + "]执行异常:" + ex.Message;
                    string msg2 = "规则[" + rule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception,
                        enumFaultType.Custom, msg);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, msg2, 100);
                    this.CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                }
            }
        }

        #endregion MQCheck的强制算子方法实现

        #region 算子实现

        /// <summary>
        /// Builds the code lookup from the sheet. Columns 0, 1 and 2 are required, and a table with
        /// fewer than three columns throws, which the outer catch in Execute records as an
        /// exception. Columns 3 and 4 default to empty when absent. Each value list holds, in
        /// order, the layer column, the name column, the extended-values column and the column-4
        /// text.
        /// </summary>
        private Dictionary<string, List<string>> ReadDataTable(DataTable dataTable)
        {
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            // index counts rows processed and is used only to recognise the first row.
            int index = 0;
            foreach (DataRow dataRow in dataTable.Rows)
            {
                string data0 = dataRow[0].ToString();
                string data1 = dataRow[1].ToString();
                string data2 = dataRow[2].ToString();
                string data3 = "";
                if (dataRow.ItemArray.Length > 3)
                    data3 = dataRow[3].ToString();
                string data4 = "";

                if (dataRow.ItemArray.Length > 4)
                    data4 = dataRow[4].ToString();

                // Only the first row is tested as a possible header. Matching any single keyword
                // in any of the five columns is enough to skip it. Later rows are never skipped
                // this way, even if they contain the same words.
                if (index == 0)
                {
                    if (data0.Contains("图层名称") || data0.Contains("layerName") || data1.Contains("编码") || data1.ToLower().Contains("code") || data2.Contains("名称") || data2.ToLower().Contains("name") || data3.Contains("扩展值") || data3.Contains("extend") || data4.Contains("输出后缀") || data4.Contains("suffix"))
                    {
                        index++;
                        continue;
                    }
                }

                // A row with a blank code or a blank name is dropped when IsIgnoreNull is set.
                // Otherwise the blanks become the placeholder 空文本, which is the same placeholder
                // CheckCodeName substitutes for blank feature values, so the two can match.
                if (string.IsNullOrWhiteSpace(data1) || string.IsNullOrWhiteSpace(data2))
                {
                    if (IsIgnoreNull)
                    {
                        index++;
                        continue;
                    }
                    else
                    {
                        data1 = string.IsNullOrWhiteSpace(data1) ? "空文本" : data1;
                        data2 = string.IsNullOrWhiteSpace(data2) ? "空文本" : data2;
                        // The extended column is filled with the placeholder only on this branch.
                        // Rows with both code and name present keep an empty extended column as it
                        // is.
                        data3 = string.IsNullOrWhiteSpace(data3) ? "空文本" : data3;
                    }
                }
                // For a duplicate code, the first row wins and later rows with the same code are
                // ignored.
                if (!dictionary.ContainsKey(data1))
                {
                    List<string> strings = new List<string>() { data0, data2, data3, data4 };
                    dictionary.Add(data1, strings);
                }
                index++;
            }
            return dictionary;
        }

        /// <summary>
        /// Compares every feature selected by whereClause against the lookup and adds Confirm1
        /// records for each mismatch. A configuration problem, such as a missing code, name or
        /// extended field or badly formed extended settings, adds a single error record and stops
        /// checking this layer. minProgress is only used as the progress value in log calls.
        /// </summary>
        private void CheckCodeName(IFeatureClass featureClass, string whereClause, Dictionary<string, List<string>> dictionary, string codeField, string nameField, string extendedFields, string extendedIndexes, float minProgress)
        {
            if (featureClass == null)
            {
                Log(enumOperatorState.Success, enumMessageType.Warning, CurrentCheckRule.Name + "检查图层为空。", (int)minProgress);
                return;
            }

            // FindField returns -1 when the field is absent, and that is the only case treated as
            // missing.
            var codeIndex = featureClass.FindField(codeField);
            if (codeIndex == -1)
            {
                string msg = "检查图层" + (featureClass as IDataset)?.Name + "缺失编码字段" + codeField + "。";
                Log(enumOperatorState.Success, enumMessageType.Warning, msg, (int)minProgress);
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Custom, msg, 1);
                RecordCollection.Add(record);
                return;
            }

            var nameIndex = featureClass.FindField(nameField);
            if (nameIndex == -1)
            {
                string msg = "检查图层" + (featureClass as IDataset)?.Name + "缺失名称字段" + nameField + "。";
                Log(enumOperatorState.Success, enumMessageType.Warning, msg, (int)minProgress);
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Custom, msg, 1);
                RecordCollection.Add(record);
                return;
            }

            string[] arrayNames = new string[0];
            string[] arrayIndexes = new string[0];
            if (extendedFields != null)
            {
                // Both the ASCII comma and the full-width comma separate entries, and empty
                // entries are dropped, so "1,,2" yields two entries. A null setting yields an
                // empty array.
                arrayNames = extendedFields.Split(new char[2] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
            }
            if (extendedIndexes != null)
            {
                arrayIndexes = extendedIndexes.Split(new char[2] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
            }
            // Extended fields and indexes are paired by position, so their counts must be equal.
            // When both settings are null or empty, both counts are 0 and extended checking is
            // simply off.
            if (arrayNames.Length != arrayIndexes.Length)
            {
                string msg = string.Format("扩展字段的数量（{0}）和扩展值索引的数量（{1}）填写不一致，无法检查。", arrayNames.Length, arrayIndexes.Length);
                Log(enumOperatorState.Success, enumMessageType.Warning, msg, (int)minProgress);
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Custom, msg, 1);
                RecordCollection.Add(record);
                return;
            }
            List<int> arrayIndexesInt = new List<int>();
            foreach (var index in arrayIndexes)
            {
                // Every index must parse as an integer before any feature is read. Values that
                // parse but are out of range are not rejected here and are handled per feature
                // below.
                if (int.TryParse(index, out var i))
                {
                    arrayIndexesInt.Add(i);
                }
                else
                {
                    string msg = string.Format("扩展值索引填写不合法，无法检查。");
                    Log(enumOperatorState.Success, enumMessageType.Warning, msg, (int)minProgress);
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.Error, enumFaultType.Custom, msg, 1);
                    RecordCollection.Add(record);
                    return;
                }
            }
            List<int> fieldList = new List<int>();
            // Field positions are resolved once, in the same order as arrayNames, so fieldList[i],
            // arrayNames[i] and arrayIndexesInt[i] all describe the same extended field.
            foreach (var name in arrayNames)
            {
                var index = featureClass.FindField(name);
                if (index == -1)
                {
                    string msg = "检查图层" + (featureClass as IDataset)?.Name + "缺失扩展字段" + name + "。";
                    Log(enumOperatorState.Success, enumMessageType.Warning, msg, (int)minProgress);
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.Error, enumFaultType.Custom, msg, 1);
                    RecordCollection.Add(record);
                    return;
                }
                fieldList.Add(index);
            }

            string featureClassName = (featureClass as IDataset)?.Name;
            // Compared against the '/'-separated layer column of the template to check that a code
            // belongs to this layer.
            string layerName = featureClassName;
            using (var comReleaser = new ComReleaser())
            {
                IQueryFilter pQueryFilter = new QueryFilter();
                comReleaser.ManageLifetime(pQueryFilter);
                pQueryFilter.WhereClause = whereClause;
                // Only the OID, shape, code, name and extended fields are requested. The
                // codeIndex, nameIndex and fieldList positions come from the class's full field
                // set.
                pQueryFilter.AddField(featureClass.OIDFieldName);
                pQueryFilter.AddField(featureClass.ShapeFieldName);
                pQueryFilter.AddField(codeField);
                pQueryFilter.AddField(nameField);
                foreach (var name in arrayNames)
                    pQueryFilter.AddField(name);
                // Counting first lets an empty selection log a warning and return without opening
                // a cursor. An empty selection adds no record.
                int fCount = featureClass.FeatureCount(pQueryFilter);
                if (fCount == 0)
                {
                    var str = (featureClass as IDataset)?.Name + "层符合检查条件的要素个数为0。";
                    Log(enumOperatorState.Success, enumMessageType.Warning, str, (int)minProgress);
                    return;
                }

                Log(enumOperatorState.Run, enumMessageType.Info, string.Format("层{0}包含{1}个要素。", (featureClass as IDataset)?.Name, fCount), (int)minProgress);
                // With recycling set to true, the cursor reuses one feature object for every
                // NextFeature call, so each feature's values are read into strings right away.
                var featureCursor = featureClass.Search(pQueryFilter, true);
                comReleaser.ManageLifetime(featureCursor);
                IFeature feature;

                while ((feature = featureCursor.NextFeature()) != null)
                {
                    string codeValue = feature.Value[codeIndex].ToString();
                    string nameValue = feature.Value[nameIndex].ToString();
                    List<string> extendedValues = new List<string>();
                    foreach (int index in fieldList)
                    {
                        extendedValues.Add(feature.Value[index].ToString());
                    }

                    // With IsIgnoreNull set, only a blank code causes the feature to be skipped.
                    // Blank names and extended values are still replaced by the placeholder and
                    // compared.
                    if (IsIgnoreNull)
                    {
                        if (string.IsNullOrWhiteSpace(codeValue))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        codeValue = string.IsNullOrWhiteSpace(codeValue) ? "空文本" : codeValue;
                    }
                    nameValue = string.IsNullOrWhiteSpace(nameValue) ? "空文本" : nameValue;
                    for (int i = 0; i < extendedValues.Count; i++)
                    {
                        extendedValues[i] = string.IsNullOrWhiteSpace(extendedValues[i]) ? "空文本" : extendedValues[i];
                    }
                    // Code lookup uses the dictionary's default comparer, so it is exact and
                    // case-sensitive. A code missing from the template falls to the else branch
                    // and is reported as incorrectly filled.
                    if (dictionary.ContainsKey(codeValue))
                    {
                        string[] labLayerName = dictionary[codeValue][0].Split(new char[2] { '/', '/' }, StringSplitOptions.RemoveEmptyEntries);
                        // The layer rule applies only when the template's layer column is
                        // non-blank. For example, a layer column of "A/B" accepts features from
                        // layer A or B and flags layer C.
                        if (!string.IsNullOrWhiteSpace(dictionary[codeValue][0]) && !labLayerName.Contains(layerName))
                        {
                            string msg = string.Format("{0}值、{1}值正确性：{2}图层要素{3}字段{4}值“{5}”应在图层{6}内，请排查。",
                                codeField,
                                nameField,
                                (featureClass as IDataset)?.Name,
                                feature.OID,
                                CodeField,
                                codeValue,
                                dictionary[codeValue][0]);
                            var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                   enumRecordType.Confirm1, enumFaultType.Custom, msg, 1);
                            RecordCollection.Add(record);
                        }

                        // A '/' in the template name marks alternatives. For example, "X/Y"
                        // accepts a feature name of X or Y, and the message lists them as "X,Y".
                        if (dictionary[codeValue][1].Contains("/"))
                        {
                            var stringArray = dictionary[codeValue][1].Split(new char[2] { '/', '/' }, StringSplitOptions.RemoveEmptyEntries);
                            if (!stringArray.Contains(nameValue))
                            {
                                string msg = string.Format("{0}值、{1}值一致性：{2}图层要素{3}字段{4}值为“{5}”与字段{6}值“{7}”对应的字段{8}值[{9}]不一致，请排查。{10}",
                                    codeField,
                                    nameField,
                                    (featureClass as IDataset)?.Name,
                                    feature.OID,
                                    NameField,
                                    nameValue,
                                    CodeField,
                                    codeValue,
                                    NameField,
                                    string.Join(",", stringArray), dictionary[codeValue][3]);
                                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                   enumRecordType.Confirm1, enumFaultType.Custom, msg, 1);
                                RecordCollection.Add(record);
                            }
                        }
                        else
                        {
                            // A name without '/' must match exactly, using ordinal, case-sensitive
                            // comparison.
                            if (!dictionary[codeValue][1].Equals(nameValue))
                            {
                                string msg = string.Format("{0}值、{1}值一致性：{2}图层要素{3}字段{4}值为“{5}”与字段{6}值“{7}”对应的字段{8}值“{9}”不一致，请排查。{10}",
                                    codeField,
                                    nameField,
                                    (featureClass as IDataset)?.Name,
                                    feature.OID,
                                    NameField,
                                    nameValue,
                                    CodeField,
                                    codeValue,
                                    NameField,
                                    dictionary[codeValue][1], dictionary[codeValue][3]);
                                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                   enumRecordType.Confirm1, enumFaultType.Custom, msg, 1);
                                RecordCollection.Add(record);
                            }
                        }

                        // The extended column is split on either comma kind. Each configured index
                        // is 1-based into the resulting list.
                        var values = dictionary[codeValue][2].Split(new string[] { ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < extendedValues.Count; i++)
                        {
                            // For values "A,B", index 2 expects B. Index 3 or index 0 falls
                            // outside the list and expects the placeholder 空文本, so only a blank
                            // feature value passes in that case.
                            string expectedValue = arrayIndexesInt[i] > 0 && arrayIndexesInt[i] <= values.Length ? values[arrayIndexesInt[i] - 1] : "空文本";
                            if (!extendedValues[i].Equals(expectedValue))
                            {
                                string msg = string.Format("{0}图层要素{1}扩展字段{2}值为“{3}”与“{4}”不一致，请排查。", (featureClass as IDataset)?.Name, feature.OID, arrayNames[i], extendedValues[i], expectedValue);
                                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                   enumRecordType.Confirm1, enumFaultType.Custom, msg, 1);
                                RecordCollection.Add(record);
                            }
                        }
                    }
                    else
                    {
                        // A code with no template row also skips the layer, name and extended
                        // checks for this feature.
                        string msg = string.Format("{0}值、{1}值正确性：{2}图层要素{3}字段{4}值“{5}”填写有误，请排查。",
                                    codeField,
                                    nameField,
                                    (featureClass as IDataset)?.Name,
                                    feature.OID,
                                    CodeField,
                                    codeValue);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                               enumRecordType.Confirm1, enumFaultType.Custom, msg, 1);
                        RecordCollection.Add(record);
                    }
                    // Each feature is released explicitly after use, inside the cursor loop, on
                    // top of the releaser that manages the cursor and the filter.
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
                }
            }
        }

        #endregion 算子实现
    }
}
