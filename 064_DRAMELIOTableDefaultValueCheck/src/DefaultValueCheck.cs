/*
 * Checks a geodatabase for fields that hold values an Excel template declares as illegal defaults,
 * and records each hit as a check finding. Execute loops over the rules and reads the field sheet
 * into FieldInfo rows and the default-value sheet into DefaultInfo rows. It then opens the
 * workspace from the data source path and hands all three to CheckDefaultValue. CheckDefaultValue
 * links each field row to its rule by name, turns the rule's illegal values into a where clause,
 * and either lists each matching record or counts them. RecordCollection is shared state: it is
 * cleared when each rule starts, and OutputFinishMsg writes it out and clears it again.
 */
using System;
using System.Collections.Generic;
using DRAMELIO.Check;
using DRAMELIO.Data.Office;
using System.Data;
using System.Linq;
using DRAMELIO.Table.DefaultValueCheck.Entity;
using DRAMELIO.Table.DefaultValueCheck;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;
using System.IO;

namespace DRAMELIO.Table.DefaultValueCheck
{
    /// <summary>
    /// 属性默认值检查
    /// </summary>
    [OperatorAttribute("李明", "属性默认值检查", "6b77d48d-00cc-449b-b1f0-31f1d8965af4",
        "F01", "/", Category = "属性值定义类算子", Remark = "检查模板中的字段值默认值填写是否符合规范。")]
    //注册版本信息
    [VersionAttribute("李明", "20250606", "检查模板中的字段值默认值填写是否符合规范。")]

    public class DefaultValueCheck : CheckOperator
    {
        /// <summary>
        ///需要对算子规则参数进行有效性验证。算子在加载时会对所有求取点击测试执行一次验证
        ///验证项包括，检查算子规则所需的输入数据源，在数据源集合中是否存在，数据类型是否符合定义，是否满足大小范围定义等。    
        /// </summary>
        /// <param name="checkRule">检查规则</param>
        /// <param name="checkDataSources">检查数据源集合</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            bool returnValue = true;
            errorMsg = null;
            return returnValue;
        }



        /// <summary>
        /// 执行检查算子的逻辑入口。
        /// 您在规则集管理窗体管理的每个检查算子规则集，在被实施一致性检查时均会调用一次算子的此方法。
        /// </summary>
        /// <param name="checkDataSource">数据源，规则集的每条规则会唯一绑定一个检查的目标数据源。当检查算子为多源检查算子时，所有其他数据源保存在allCheckSources参数中。</param>
        /// <param name="allCheckDataSources">数据源列表，当执行检查算子为多源检查算子时，所有其他数据源保存在该参数集合中，其中包括目标数据源checkSource本身。</param>
        /// <param name="ruleCollection">规则列表，规则集管理中允许每个规则集的“检查算子名称”相同的规则被添加N个。当这些规则被实施检查时，算子会被传进当前被管理的所有规则参数集合。通过此参数开发人员可利用N个规则同时在内存中进行必要的计算和分析。</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule runs on its own. The records are cleared and CurrentCheckRule is set
            // first, because CheckRecord.Create and OutputFinishMsg both read CurrentCheckRule and
            // the shared RecordCollection.
            foreach (ICheckRule rule in ruleCollection)
            {
                RecordCollection.Clear();
                CurrentCheckRule = rule;
                Log(enumOperatorState.Processing, enumMessageType.Message, "开始执行" + rule.Name + "...", 1);

                try
                {
                    string m_ErrorInfo;
                    // If the rule's parameters can't be parsed, a failure is logged at 100 percent
                    // and the loop moves on without writing any records for this rule.
                    if (!ParseRuleParameter(rule, out m_ErrorInfo))
                    {
                        Log(enumOperatorState.Failure, enumMessageType.Error, "规则参数解析失败，原因:" + m_ErrorInfo, 100);
                        continue;
                    }

                    #region 检用检查的字段规则
                  
                    Log(enumOperatorState.Processing, enumMessageType.Message, "开始读取读取模板的字段信息...", 2);
                    // The template is read again from DefineTemplateFile for every rule. A missing
                    // column and a sheet with no usable rows both give an empty list here, and any
                    // exception raised while reading lands in the catch below.
                    List<FieldInfo> fieldInfos = ReadFieldInfos(DefineTemplateFile, FIELD_SHEET_NAME);
                    if (fieldInfos.Count == 0)
                    {
                        Log(enumOperatorState.Processing, enumMessageType.Warning,"模板的字段信息读取为空...", 2);
                        OutputFinishMsg(rule.Name);
                        // continue skips only this rule, so later rules in the collection still
                        // run.
                        continue;
                    }
                    Log(enumOperatorState.Processing, enumMessageType.Message, "开始读取读取模板的默认值规则信息...", 2);
                    List<DefaultInfo> defaultInfos = ReadDefaultInfos(DefineTemplateFile, DEFAULT_SHEET_NAME);
                    if (defaultInfos.Count == 0)
                    {
                        Log(enumOperatorState.Processing, enumMessageType.Warning, "模板的默认值规则信息读取为空...", 2);
                        OutputFinishMsg(rule.Name);
                        // Same as above: an empty default-value sheet skips only this rule.
                        continue;
                    }

                    // The workspace factory is chosen from the data source's full path, and that
                    // same path is then opened as the workspace to search.
                    IWorkspaceFactory wFat = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                    IWorkspace workspace = wFat.OpenWorkspace(checkDataSource.FullPath);

                    CheckDefaultValue(fieldInfos, defaultInfos, workspace);

                    //添加默认检查信息。
                    if (RecordCollection.RecordCount == 0)
                    {
                        // When no field produced a finding, a single Normal record saying there is
                        // no error is added, so a rule that ran still writes one record.
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.Other, "没有错误。", 0, null);
                        RecordCollection.Add(checkRecord);
                    }
                    OutputFinishMsg(rule.Name);
                    #endregion
                }
                catch (Exception ex)
                {
                    // On any exception, the message and stack trace become an Other-type record.
                    // It is written at once together with any findings gathered before the
                    // failure. The collection is not cleared here but at the start of the next
                    // rule.
                    string errInfo = "规则[" + rule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Other, enumFaultType.Other, errInfo, 0, null);
                    RecordCollection.Add(checkRecord);
                    CheckRecordWriter.Write(RecordCollection);
                    Log(enumOperatorState.Processing, enumMessageType.Message, errInfo, 100);
                }
            }
        }

        /// <summary>
        /// Names of the two template sheets: field rows come from the first and rule rows from the
        /// second.
        /// </summary>
        private string FIELD_SHEET_NAME = "图层字段";
        private string DEFAULT_SHEET_NAME = "默认值";

        /// <summary>
        /// Column headers of the field sheet. A row is read only when the first three are filled,
        /// while the default-rule cell may be blank.
        /// </summary>
        private string LAYER_NAME = "图层名称";
        private string FIELD_NAME = "字段名称";
        private string VALUE_TYPE = "值类型";
        private string DEFAULT_RULE = "默认值";

        /// <summary>
        /// Column headers of the default-value sheet. On a row, only the rule name and
        /// illegal-value cells must be filled.
        /// </summary>
        private string RULE_NAME = "规则";
        private string CORRECT_VALUE = "正确默认值";
        private string ERROR_VALUE = "非法默认值";
        private string FILTER = "过滤条件";
        private string BEFORE_MSG = "输出前缀";
        private string AFTER_MSG = "输出后缀";

        /// <summary>
        /// 读取图层检查模板
        /// </summary>
        /// <returns></returns>
        public List<FieldInfo> ReadFieldInfos(string excelPath, string sheetName)
        {
            List<FieldInfo> fieldInfos = new List<FieldInfo>();
            // Rows are looked up by these header names. A sheet lacking any of the four columns
            // logs an error and returns an empty list, which makes Execute skip the rule.
            DataTable dataTable = ExcelHelper.ImportExcel(excelPath, sheetName, true);
            if (!dataTable.Columns.Contains(LAYER_NAME))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + LAYER_NAME + "]列！", 2);
                return fieldInfos;
            }

            if (!dataTable.Columns.Contains(FIELD_NAME))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + FIELD_NAME + "]列！", 2);
                return fieldInfos;
            }
            if (!dataTable.Columns.Contains(VALUE_TYPE))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + VALUE_TYPE + "]列！", 2);
                return fieldInfos;
            }
            if (!dataTable.Columns.Contains(DEFAULT_RULE))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + DEFAULT_RULE + "]列！", 2);
                return fieldInfos;
            }

            // Blank rows are skipped with a warning, and i in the message is the zero-based
            // DataTable row index. An empty cell arrives as DBNull, whose ToString gives an empty
            // string, so it fails the whitespace test.
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow rowItem = dataTable.Rows[i];
                string layer = rowItem[LAYER_NAME] != null ? rowItem[LAYER_NAME].ToString() : "";
                if (string.IsNullOrWhiteSpace(layer))
                {
                    Log(enumOperatorState.Processing, enumMessageType.Warning, string.Format("默认值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, LAYER_NAME), 2);
                    continue;
                }

                string field = rowItem[FIELD_NAME] != null ? rowItem[FIELD_NAME].ToString() : "";
                if (string.IsNullOrWhiteSpace(field))
                {
                    Log(enumOperatorState.Processing, enumMessageType.Warning, string.Format("默认值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, FIELD_NAME), 2);
                    continue;
                }
                string valueType = rowItem[VALUE_TYPE] != null ? rowItem[VALUE_TYPE].ToString() : "";
                if (string.IsNullOrWhiteSpace(valueType))
                {
                    Log(enumOperatorState.Processing, enumMessageType.Warning, string.Format("默认值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, VALUE_TYPE), 2);
                    continue;
                }
                // A blank default rule is kept. It can only match a rule with a blank name, which
                // ReadDefaultInfos does not load, so CheckDefaultValue skips that field row.
                string defaultRule = rowItem[DEFAULT_RULE] != null ? rowItem[DEFAULT_RULE].ToString() : "";
               
                fieldInfos.Add(new FieldInfo()
                {
                    LayerName = layer,
                    FieldName = field,
                    ValueType = valueType,
                    DefaultRule = defaultRule,
                });
            }
            return fieldInfos;
        }

        public List<DefaultInfo> ReadDefaultInfos(string excelPath, string sheetName)
        {
            List<DefaultInfo> defaultInfos = new List<DefaultInfo>();
            // Read the same way as ReadFieldInfos, but with six required columns; missing any one
            // of them logs an error and returns an empty list.
            DataTable dataTable = ExcelHelper.ImportExcel(excelPath, sheetName, true);
            if (!dataTable.Columns.Contains(RULE_NAME))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + RULE_NAME + "]列！", 2);
                return defaultInfos;
            }

            if (!dataTable.Columns.Contains(CORRECT_VALUE))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + CORRECT_VALUE + "]列！", 2);
                return defaultInfos;
            }
            if (!dataTable.Columns.Contains(ERROR_VALUE))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + ERROR_VALUE + "]列！", 2);
                return defaultInfos;
            }
            if (!dataTable.Columns.Contains(FILTER))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + FILTER + "]列！", 2);
                return defaultInfos;
            }
            if (!dataTable.Columns.Contains(BEFORE_MSG))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + BEFORE_MSG + "]列！", 2);
                return defaultInfos;
            }
            if (!dataTable.Columns.Contains(AFTER_MSG))
            {
                Log(enumOperatorState.Processing, enumMessageType.Error, "默认值检查模板工作表[" + sheetName + "]不存在[" + AFTER_MSG + "]列！", 2);
                return defaultInfos;
            }
          
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow rowItem = dataTable.Rows[i];
                string ruleName = rowItem[RULE_NAME] != null ? rowItem[RULE_NAME].ToString() : "";
                if (string.IsNullOrWhiteSpace(ruleName))
                {
                    Log(enumOperatorState.Processing, enumMessageType.Warning, string.Format("默认值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, RULE_NAME), 2);
                    continue;
                }
                // A rule without illegal values is dropped because it could not form a where
                // clause. The filter and the message parts may be empty.
                string errorValue = rowItem[ERROR_VALUE] != null ? rowItem[ERROR_VALUE].ToString() : "";
                if (string.IsNullOrWhiteSpace(errorValue))
                {
                    Log(enumOperatorState.Processing, enumMessageType.Warning, string.Format("默认值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, ERROR_VALUE), 2);
                    continue;
                }
                string correctValue = rowItem[CORRECT_VALUE] != null ? rowItem[CORRECT_VALUE].ToString() : "";
                string filter = rowItem[FILTER] != null ? rowItem[FILTER].ToString() : "";
                string beforeMsg = rowItem[BEFORE_MSG] != null ? rowItem[BEFORE_MSG].ToString() : "";
                string afterMsg = rowItem[AFTER_MSG] != null ? rowItem[AFTER_MSG].ToString() : "";
              

                defaultInfos.Add(new DefaultInfo()
                {
                    RuleName = ruleName,
                    ErrorValue = errorValue,
                    CorrectValue = correctValue,
                    Filter = filter,
                    BeforeMsg = beforeMsg,
                    AfterMsg = afterMsg,
                });
            }
            return defaultInfos;
        }

        /// <summary>
        /// Logs the pending record count at 96 percent, writes the collection and clears it, then
        /// logs success. Execute calls it after every rule that got past parameter parsing,
        /// including the two early exits for an empty template.
        /// </summary>
        public void OutputFinishMsg(string ruleName)
        {
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Processing, enumMessageType.Message, string.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.Message, "完成" + ruleName + "的执行。", 100);
        }

        /// <summary>
        /// Path to the xlsx template, picked through a file dialog and shown first in the general
        /// settings group.
        /// </summary>
        [ParameterAttribute("默认值检查模板", typeof(string), "常规设置", "检查模板中的字段值默认值填写是否符合规范。", enumParameterType.OpenFileDialog, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValueAttribute("*.xlsx")]
        public string DefineTemplateFile { get; set; }

        /// <summary>
        /// All writes one record per offending row; any other value writes one count record per
        /// field row.
        /// </summary>
        [ParameterAttribute("输出意见类型", typeof(DRAMELIO.Check.enumRecordExportType), "常规设置", "输出意见类型：全部输出、汇总输出", enumParameterType.Combox, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public enumRecordExportType OutputType { get; set; }

        #region private
        /// <summary>
        /// Walks the field rows in order and runs one query for each row whose layer, field and
        /// rule all resolve.
        /// </summary>
        private void CheckDefaultValue(List<FieldInfo> fieldInfos, List<DefaultInfo> defaultInfos, IWorkspace workspace)
        {
            int count = 0;
            // Progress runs from 20 up to 20 + 60 = 80. With 12 field rows, showStep is 12 / 5 =
            // 2, so a message is logged after every second queried row, and after 6 rows the
            // progress is 20 + 6 * 60 / 12 = 50.
            int step = 5; //分5次显示进度状态
            int showStep = fieldInfos.Count / step;
            // Fewer than five rows would give a step of 0 and a modulo by zero below, so the step
            // is raised to 1.
            if (showStep == 0) showStep = 1;
            int startProgress = 20; //开始进度
            int endProgress = 60; //结束进度
            // Absent layers are remembered so that several field rows on the same missing layer
            // log only one warning.
            List<string> noLayerNames = new List<string>();
            foreach (var fieldInfo in fieldInfos)
            {
                IClass dataset = null;
                //1、判断是否有图层，有的话打开
                if (workspace.ExistsDataset(fieldInfo.LayerName, esriDatasetType.esriDTFeatureClass))
                {
                    // A feature class is tried before a table of the same name.
                    dataset = workspace.OpenFeatureClass(fieldInfo.LayerName);
                }
                else if (workspace.ExistsDataset(fieldInfo.LayerName, esriDatasetType.esriDTTable))
                {
                    dataset = workspace.OpenTable(fieldInfo.LayerName);
                }
                // This progress uses count, which grows only for rows that reached a query, so
                // skipped rows hold the percentage still.
                int pro = startProgress + count * endProgress / fieldInfos.Count;
                //2、不存在图层跳过检查，并打印信息
                if (dataset == null)
                {
                    if (!noLayerNames.Contains(fieldInfo.LayerName))
                    {
                        Log(enumOperatorState.Processing, enumMessageType.Warning, "图层" + fieldInfo.LayerName + "不存在，跳过检查。", pro);
                        noLayerNames.Add(fieldInfo.LayerName);
                    }
                    continue;
                }
                //3、存在图层，判断字段是否存在
                int fieldIndex = dataset.FindField(fieldInfo.FieldName);
                //4、不存在字段，跳过检查，并打印信息
                if (fieldIndex < 0)
                {
                    Log(enumOperatorState.Processing, enumMessageType.Warning, "图层" + fieldInfo.LayerName + "字段" + fieldInfo.FieldName + "不存在，跳过检查。", pro);
                    continue;
                }
                //6、获取默认值规则
                DefaultInfo defaultInfo = defaultInfos.Find((s) => s.RuleName == fieldInfo.DefaultRule);
                // Only the first rule whose name equals the row's default rule is used, compared
                // case-sensitively. Rows with no matching rule are skipped without a message.
                if (defaultInfo == null) continue;
                // Values are split on both the ASCII and the full-width semicolon, and empty
                // pieces are dropped. So "0;-1；9999" gives three values, and ";;" gives none,
                // which skips the row.
                string[] errorValues = defaultInfo.ErrorValue.Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                if (errorValues.Length == 0) continue;
                IFeatureClass ifc = null;
                ITable tbl = null;
                // IFeatureClass is tested first because a feature class also implements ITable;
                // the table branch handles plain tables.
                if (dataset is IFeatureClass)
                {
                    ifc = (IFeatureClass)dataset;
                }
                else if (dataset is ITable)
                {
                    tbl = (ITable)dataset;
                }
                //7、构建过滤条件，检查数值和字段过滤条件是否正确。
                string whereClause = "";
                // Non-string fields get their values unquoted, so each value must already be a
                // valid literal for that field type. For field CODE with values 0 and -1, the
                // clause is " ( CODE = 0  OR CODE = -1 )".
                if (dataset.Fields.get_Field(fieldIndex).Type != esriFieldType.esriFieldTypeString)
                {
                    foreach (var item in errorValues)
                    {
                        if (Array.IndexOf<string>(errorValues, item) == 0)
                        {
                            whereClause += " " + fieldInfo.FieldName + " = " + item + " ";
                        }
                        else
                        {
                            whereClause += " OR " + fieldInfo.FieldName + " = " + item + " ";
                        }
                    }
                    whereClause = " (" + whereClause + ")";
                }
                else
                {
                    // String fields wrap each value in single quotes and double any quote inside
                    // it, so the value a'b becomes 'a''b'.
                    foreach (var item in errorValues)
                    {
                        if (Array.IndexOf<string>(errorValues, item) == 0)
                        {
                            whereClause += " " + fieldInfo.FieldName + " = '" + item.Replace("'", "''") + "' ";
                        }
                        else
                        {
                            whereClause += " OR " + fieldInfo.FieldName + " = '" + item.Replace("'", "''") + "' ";
                        }
                    }
                    whereClause = " (" + whereClause + ")";
                }
                IQueryFilter queryFilter = new QueryFilterClass();
                // The template filter is ANDed, in parentheses, before the value list, so it can narrow
                // the records checked but cannot widen them, even when it holds an OR.
                queryFilter.WhereClause = string.IsNullOrWhiteSpace(defaultInfo.Filter) ? whereClause : "(" + defaultInfo.Filter + ") and " + whereClause;
                // Only the object ID, the shape (for feature classes) and the checked field are
                // fetched, which is enough for the message and the record location.
                queryFilter.SubFields = ifc != null ? ifc.OIDFieldName + ", " + ifc.ShapeFieldName + ", " + fieldInfo.FieldName : tbl.OIDFieldName + ", " + fieldInfo.FieldName;

                //8、获取过滤后数据集
                if (ifc != null)
                {
                    if (OutputType == enumRecordExportType.All)
                    {
                        // A recycling cursor reuses its feature object, so the value and a
                        // ShapeCopy are taken for each feature before moving on. Each feature is
                        // released as soon as its record is built.
                        IFeatureCursor featureCursor = ifc.Search(queryFilter, true);
                        IFeature feature = null;
                        while ((feature = featureCursor.NextFeature()) != null)
                        {
                            object value = feature.get_Value(fieldIndex);
                            IPoint center = GetGeometryCenter(feature.ShapeCopy);
                            string checkMsg = string.Format("{0}图层{1}要素{2}字段[{3}={4}]是非法默认值。{5}", defaultInfo.BeforeMsg, fieldInfo.LayerName, feature.OID, fieldInfo.FieldName, value, defaultInfo.AfterMsg);
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, checkMsg, 1, center);
                            RecordCollection.Add(checkRecord);
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
                        }
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                    }
                    else
                    {
                        // Summary mode counts matches without fetching rows. It adds one record
                        // with no location, and only when the count is above zero.
                        int rowCount = ifc.FeatureCount(queryFilter);
                        if (rowCount > 0)
                        {
                            string checkMsg = string.Format("{0}图层{1}字段{2}非法默认值有{3}条。{4}", defaultInfo.BeforeMsg, fieldInfo.LayerName, fieldInfo.FieldName, rowCount, defaultInfo.AfterMsg);
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, checkMsg, 1, null);
                            RecordCollection.Add(checkRecord);
                        }
                    }
                }
                else
                {
                    if (OutputType == enumRecordExportType.All)
                    {
                        // Tables have no shape, so each row record is created with a null
                        // location.
                        ICursor tblCursor = tbl.Search(queryFilter, true);
                        IRow row = null;
                        while ((row = tblCursor.NextRow()) != null)
                        {
                            object value = row.get_Value(fieldIndex);
                            string checkMsg = string.Format("{0}图层{1}要素{2}字段[{3}={4}]是非法默认值。{5}", defaultInfo.BeforeMsg, fieldInfo.LayerName, row.OID, fieldInfo.FieldName, value, defaultInfo.AfterMsg);
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, checkMsg, 1, null);
                            RecordCollection.Add(checkRecord);
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(row);
                        }
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(tblCursor);
                    }
                    else
                    {
                        int rowCount = tbl.RowCount(queryFilter);
                        if (rowCount > 0)
                        {
                            string checkMsg = string.Format("{0}图层{1}字段{2}非法默认值有{3}条。{4}", defaultInfo.BeforeMsg, fieldInfo.LayerName, fieldInfo.FieldName, rowCount, defaultInfo.AfterMsg);
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, checkMsg, 1, null);
                            RecordCollection.Add(checkRecord);
                        }
                    }
                }
                // The filter is released and count advanced only after a query ran; count drives
                // the periodic progress message below.
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(queryFilter);
                count++;
                if (count % showStep == 0)
                {
                    int itemPro = startProgress + count * endProgress / fieldInfos.Count;
                    Log(enumOperatorState.Processing, enumMessageType.Message, string.Format("已检查{0}条属性默认值规则...", count), itemPro);
                }
            }
        }

        /// <summary>
        /// 获取Geometry中心点。
        /// (线-线长度中点;
        /// 面-另外，复杂多边形求取重心有时会导致异常，为保证算法不因此导致中断而创建了一个方法)
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // A null or empty geometry yields a new point at 0,0 instead of failing.
            if (geometry == null || geometry.IsEmpty)
            {

                IPoint pnt = new PointClass();
                pnt.X = 0;
                pnt.Y = 0;
                return pnt;
            }
            IPoint result = new PointClass();
            IPoint point = geometry as IPoint;
            if (point != null)
            {
                // A point geometry is returned as the same instance.
                result = point;
            }
            else
            {
                IPolyline line = geometry as IPolyline;
                if (line != null)
                {
                    double d = line.Length;
                    // With asRatio false, the distance is absolute along the line, so a 10-unit
                    // line gives the point 5 units from its start.
                    line.QueryPoint(esriSegmentExtension.esriNoExtension, d / 2, false, result); ;

                }
                else
                {
                    IPolygon polygon = geometry as IPolygon;
                    if (polygon != null)
                    {
                        IArea area = polygon as IArea;
                        if (area != null)
                        {
                            try
                            {
                                // A LabelPoint failure is swallowed, leaving result as the new
                                // point with no coordinates set. Geometry types other than point,
                                // polyline and polygon also return that point.
                                result = area.LabelPoint;
                            }
                            catch
                            {

                            }
                        }


                    }


                }
            }
            // Falls back to 0,0 if LabelPoint returned null.
            if (result == null)
            {
                result = new PointClass();
                result.X = 0;
                result.Y = 0;

            }
            return result;
        }
        #endregion
    }

    

}
