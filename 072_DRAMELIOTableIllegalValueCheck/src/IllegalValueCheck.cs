/*
 * Checks text fields in a geodatabase for forbidden substrings, using rules read from an Excel
 * template. For each check rule, Execute reads two template sheets: one lists the layer, field,
 * value type and rule names to check, and the other defines each rule's forbidden string, optional
 * filter and message prefix and suffix. It then opens the data source's workspace and hands both
 * lists to CheckIllegalValue. CheckIllegalValue builds one LIKE query per field and rule, and
 * records either each matching row or a per-field count. The records gather in the shared
 * RecordCollection, which OutputFinishMsg writes out and clears once per rule.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using DRAMELIO.Table.IllegalValueCheck.Entity;

namespace DRAMELIO.Table.IllegalValueCheck
{
    /// <summary>
    /// 非法符号ITableDataCheck算法
    /// </summary>
    [Operator("王晓",
    "非法符号检查",
    "42bdf81b-3d5f-48dd-b404-588e1d0cafee",
    "F01",
    "/",
    Category = "属性值定义类算子",
    Remark = "检查属性值填写是否存在非法字符。")]
    [Version("王晓", "20250606", "检查属性值填写是否存在非法字符(分号、tab键等)。")]
    public class IllegalValueCheck : CheckOperator
    {
        /// <summary>
        /// 非法符号检查模板模板工作表名称
        /// </summary>
        private string FIELD_SHEET_NAME = "图层字段";
        /// <summary>
        /// Name of the template sheet holding the rule definitions that field rows refer to by
        /// name.
        /// </summary>
        private string ILLEGAL_SHEET_NAME = "非法符号";

        /// <summary>
        /// Column headers expected on the field sheet; ReadFieldInfos checks each one exists before
        /// reading any row.
        /// </summary>
        private string LAYER_NAME = "图层名称";
        private string FIELD_NAME = "字段名称";
        private string VALUE_TYPE = "值类型";
        private string ILLEGAL_RULE = "非法字符";

        /// <summary>
        /// Column headers expected on the rule sheet; all five must exist, though only the rule
        /// name and string must be filled in a row.
        /// </summary>
        private string RULE_NAME = "规则";
        private string ILLEGAL_STRING = "非法符号";
        private string FILTER = "过滤条件";
        private string BEFORE_MSG = "输出前缀";
        private string AFTER_MSG = "输出后缀";
        /// <summary>
        /// Set per rule from the data source's extension, then read by CheckIllegalValue to choose
        /// the LIKE wildcard.
        /// </summary>
        private bool _isPersonalDatabase = false;

        /// <summary>
        /// 检查算子的入口方法（实现抽象基类的抽象方法）
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Accepts every rule without inspecting it; parameter problems appear later, when
            // Execute calls ParseRuleParameter.
            errorMsg = null;
            return true;
        }

        /// <summary>
        /// 检查算子的入口方法（实现抽象基类的虚方法,在此方法中完成对数据的检查）
        /// </summary>
        /// <param name="checkDataSource">数据源</param>
        /// <param name="allCheckDataSources">数据源集合，用于多源数据的检查</param>
        /// <param name="ruleCollection">规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule is handled independently, and a failure in one is caught below so the
            // remaining rules still run.
            foreach (ICheckRule rule in ruleCollection)
            {
                // Starting empty matters because the exception path writes records without
                // clearing them.
                RecordCollection.Clear();
                CurrentCheckRule = rule;
                Log(enumOperatorState.Prepare, enumMessageType.Info, "开始执行" + rule.Name + "...", 1);
                try
                {
                    //解析参数
                    string errMsg;
                    // A rule whose parameters fail to parse is logged and skipped, and no records
                    // are written for it.
                    if (!ParseRuleParameter(rule, out errMsg))
                    {
                        //返回执行失败
                        Log(enumOperatorState.Failed, enumMessageType.Error, "规则参数解析失败，原因:" + errMsg, 100);
                        continue;
                    }

                    //读取模板中的图层字段信息
                    Log(enumOperatorState.Prepare, enumMessageType.Info, "开始读取模板的图层字段...", 2);
                    // Both template sheets are read again for every rule, from whatever
                    // DefineTemplateFile holds at that point.
                    List<FieldInfo> fieldInfos = ReadFieldInfos(DefineTemplateFile, FIELD_SHEET_NAME);
                    if (fieldInfos.Count == 0)
                    {
                        Log(enumOperatorState.Prepare, enumMessageType.Warning, "未获取到需要检查的图层字段。", 2);
                        //检查意见输出
                        OutputFinishMsg(rule.Name);
                        // continue skips only this rule, so later rules in the collection still
                        // run.
                        continue;
                    }

                    //读取模板中的检查规则
                    Log(enumOperatorState.Prepare, enumMessageType.Info, "开始读取非法符号规则信息...", 2);
                    List<IllegalInfo> illegalInfos = ReadIllegalInfos(DefineTemplateFile, ILLEGAL_SHEET_NAME);
                    if (illegalInfos.Count == 0)
                    {
                        Log(enumOperatorState.Prepare, enumMessageType.Warning, "未获取到空值规则信息。", 2);
                        //检查意见输出
                        OutputFinishMsg(rule.Name);
                        // As with the field sheet, only this rule is skipped.
                        continue;
                    }

                    // The workspace is opened fresh for each rule from the data source path, and
                    // released after the output is written.
                    IWorkspaceFactory wsf = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                    IWorkspace ws = WorkspaceFactoryExt.OpenWorkspace(wsf, checkDataSource.FullPath);
                    // The comparison ignores case, so ".MDB" also selects the personal-database
                    // wildcard.
                    _isPersonalDatabase = string.Equals(Path.GetExtension(checkDataSource.FullPath), ".mdb", StringComparison.OrdinalIgnoreCase);

                    //检查数据非法符号
                    CheckIllegalValue(fieldInfos, illegalInfos, ws);

                    //【当没有错误时输出无错误】
                    if (RecordCollection.RecordCount == 0)
                    {
                        // When the rule found nothing, a single OK record is written so the output
                        // still shows that the rule ran.
                        CheckRecord checkRecord = CheckRecord.Create(
                            CurrentCheckDataSource,
                            CurrentCheckRule,
                            enumRecordType.OK,
                            enumFaultType.None,
                            "没有错误。",
                            0,
                            null);

                        RecordCollection.Add(checkRecord);
                    }
                    //检查意见输出
                    OutputFinishMsg(rule.Name);
                    // The workspace and factory are released only after the records are written.
                    // The forced collection then lets pending finalizers of COM wrappers run
                    // before the next rule opens the workspace again.
                    ComReleaser.ReleaseCOMObject(ws);
                    ComReleaser.ReleaseCOMObject(wsf);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    continue;
                }
                catch (Exception ex)
                {
                    // The message carries the stack trace as well as the exception text, so the
                    // output record locates the failure.
                    string errorMsg = "规则[" + rule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    CheckRecord checkRecord = CheckRecord.Create(
                        CurrentCheckDataSource,
                        CurrentCheckRule,
                        enumRecordType.Warning,
                        enumFaultType.None,
                        errorMsg,
                        0,
                        null);

                    RecordCollection.Add(checkRecord);
                    // Writes any records gathered before the exception together with this warning;
                    // the collection is cleared at the start of the next rule.
                    CheckRecordWriter.Write(RecordCollection);
                    Log(enumOperatorState.Prepare, enumMessageType.Info, errorMsg, 100);//完成检查
                }
            }
        }

        /// <summary>
        /// 非法符号检查模板，Excel模板路径
        /// </summary>
        [Parameter("非法符号检查模板", typeof(string), "常规设置", "非法符号检查模板。", enumParameterType.File, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue("*.xls|*.xlsx")]
        public string DefineTemplateFile { get; set; }

        /// <summary>
        /// 检查意见输出方式，默认逐条输出
        /// </summary>
        [Parameter("输出意见方式", typeof(enumRecordExportType), "常规设置", "逐条输出：每一个错误输出一条意见；汇总输出：每一类错误输出一条意见（无定位）。", enumParameterType.Combo, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public enumRecordExportType RecordExportType { get; set; }

        /// <summary>
        /// 读取图层字段信息，返回结果集
        /// </summary>
        /// <param name="excelPath"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public List<FieldInfo> ReadFieldInfos(string excelPath, string sheetName)
        {
            List<FieldInfo> result = new List<FieldInfo>();
            // Columns are matched by header text against the constants above, so renaming a
            // template header makes the whole sheet unreadable.
            DataTable dt = ExcelHelper.ImportExcel(excelPath, sheetName, true);
            // Any missing column returns an empty list, which Execute treats as nothing to check:
            // it logs a warning and skips the rule.
            if (!dt.Columns.Contains(LAYER_NAME))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"非法字符检查模板工作表[{sheetName}]不存在[{LAYER_NAME}]列！", 2);
                return result;
            }

            if (!dt.Columns.Contains(FIELD_NAME))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"非法字符空值检查模板工作表[{sheetName}]不存在[{FIELD_NAME}]列！", 2);
                return result;
            }

            if (!dt.Columns.Contains(VALUE_TYPE))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"非法字符检查模板工作表[{sheetName}]不存在[{VALUE_TYPE}]列！", 2);
                return result;
            }

            if (!dt.Columns.Contains(ILLEGAL_RULE))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"非法字符检查模板工作表[{sheetName}]不存在[{ILLEGAL_RULE}]列！", 2);
                return result;
            }

            //开始遍历每一行信息
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The row number in the messages is the zero-based DataTable index, not the
                // spreadsheet row.
                DataRow row = dt.Rows[i];

                // A DBNull cell converts to an empty string, so blank cells reach the whitespace
                // test and are skipped with a warning.
                string layerName = row[LAYER_NAME]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(layerName))
                {
                    Log(enumOperatorState.Prepare, enumMessageType.Warning, $"非法字符检查模板工作表[{sheetName}]第{i}行[{LAYER_NAME}]列的值为空，无法读取！", 2);
                    continue;
                }

                string fieldName = row[FIELD_NAME]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    Log(enumOperatorState.Prepare, enumMessageType.Warning, $"非法字符检查模板工作表[{sheetName}]第{i}行[{FIELD_NAME}]列的值为空，无法读取！", 2);
                    continue;
                }

                string valueType = row[VALUE_TYPE]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(valueType))
                {
                    Log(enumOperatorState.Prepare, enumMessageType.Warning, $"非法字符检查模板工作表[{sheetName}]第{i}行[{VALUE_TYPE}]列的值为空，无法读取！", 2);
                    continue;
                }

                string illegalRule = row[ILLEGAL_RULE]?.ToString() ?? "";
                // A field row with no rule names is dropped silently, because it simply has
                // nothing to check.
                if (string.IsNullOrWhiteSpace(illegalRule))
                {
                    continue;
                }

                // Duplicate rows are kept, so the same layer and field may be checked more than
                // once.
                result.Add(new FieldInfo()
                {
                    LayerName = layerName,
                    FieldName = fieldName,
                    ValueType = valueType,
                    IllegalRule = illegalRule,
                });
            }

            return result;
        }

        /// <summary>
        /// 读取非法字符检查信息，返回结果集
        /// </summary>
        /// <param name="excelPath"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public List<IllegalInfo> ReadIllegalInfos(string excelPath, string sheetName)
        {
            List<IllegalInfo> result = new List<IllegalInfo>();
            DataTable dt = ExcelHelper.ImportExcel(excelPath, sheetName, true);
            // The same all-columns-required rule applies here: one missing header yields an empty
            // list and the current rule is skipped.
            if (!dt.Columns.Contains(RULE_NAME))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{RULE_NAME}]列！", 2);
                return result;
            }

            if (!dt.Columns.Contains(ILLEGAL_STRING))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{ILLEGAL_STRING}]列！", 2);
                return result;
            }

            if (!dt.Columns.Contains(FILTER))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{FILTER}]列！", 2);
                return result;
            }

            if (!dt.Columns.Contains(BEFORE_MSG))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{BEFORE_MSG}]列！", 2);
                return result;
            }

            if (!dt.Columns.Contains(AFTER_MSG))
            {
                Log(enumOperatorState.Prepare, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{AFTER_MSG}]列！", 2);
                return result;
            }

            //开始遍历每一行信息
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];

                string ruleName = row[RULE_NAME]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(ruleName))
                {
                    Log(enumOperatorState.Prepare, enumMessageType.Warning, $"空值检查模板工作表[{sheetName}]第{i}行[{RULE_NAME}]列的值为空，无法读取！", 2);
                    continue;
                }

                string illegalString = row[ILLEGAL_STRING]?.ToString() ?? "";
                // The forbidden string is used verbatim in the LIKE pattern, except for the two
                // escape spellings handled in CheckIllegalValue.
                if (string.IsNullOrWhiteSpace(illegalString))
                {
                    Log(enumOperatorState.Prepare, enumMessageType.Warning, $"空值检查模板工作表[{sheetName}]第{i}行[{ILLEGAL_STRING}]列的值为空，无法读取！", 2);
                    continue;
                }

                // Filter, prefix and suffix are optional; empty values mean no extra condition and
                // no text around the message.
                string filter = row[FILTER]?.ToString() ?? "";

                string beforeMsg = row[BEFORE_MSG]?.ToString() ?? "";

                string afterMsg = row[AFTER_MSG]?.ToString() ?? "";

                result.Add(new IllegalInfo()
                {
                    RuleName = ruleName,
                    IllegalString = illegalString,
                    Filter = filter,
                    BeforeMsg = beforeMsg,
                    AfterMsg = afterMsg,       
                });
            }

            return result;
        }

        /// <summary>
        /// 检查意见输出
        /// </summary>
        /// <param name="ruleName"></param>
        public void OutputFinishMsg(string ruleName)
        {
            // Logs the record count at 96% before writing, then reports completion at 100%.
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Prepare, enumMessageType.Info, $"开始输出{RecordCollection.RecordCount}条检查意见。", 96);
            CheckRecordWriter.Write(RecordCollection);
            // Clearing after the write keeps these records from being written again with the next
            // rule's output.
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Done, enumMessageType.Info, "完成" + ruleName + "的执行。", 100);
        }

        #region 非法字符检查

        /// <summary>
        /// 非法字符检查
        /// </summary>
        /// <param name="fieldInfos"></param>
        /// <param name="illegalInfos"></param>
        /// <param name="workspace"></param>
        private void CheckIllegalValue(List<FieldInfo> fieldInfos, List<IllegalInfo> illegalInfos, IWorkspace workspace)
        {
            #region 进度条相关

            // Progress runs from 20 up to 80. For example, with 12 fields, outProgress is 12/5 =
            // 2, so a message is logged after every second checked field. After 4 fields the
            // progress is 20 + 4*60/12 = 40. With fewer than 5 fields, outProgress is 0 and no
            // periodic message is logged.
            int runCount = 0;
            int outCount = 5;
            int outProgress = fieldInfos.Count / outCount;
            int minProgress = 20, maxProgress = 60;

            #endregion

            // Layer names already reported missing, so a layer listed for several fields is warned
            // about only once.
            List<string> illegalLayers = new List<string>();

            foreach (var fieldInfo in fieldInfos)
            {
                IClass targetClass = null;

                // A feature class is looked for before a table of the same name; if neither
                // exists, targetClass stays null.
                if (workspace.ExistsDataset(fieldInfo.LayerName, esriDatasetType.esriDTFeatureClass))
                {
                    targetClass = workspace.OpenFeatureClass(fieldInfo.LayerName);
                }
                else if (workspace.ExistsDataset(fieldInfo.LayerName, esriDatasetType.esriDTTable))
                {
                    targetClass = workspace.OpenTable(fieldInfo.LayerName);
                }

                // Uses the count of fields checked so far, which does not include skipped ones.
                int progress = minProgress + runCount * maxProgress / fieldInfos.Count;

                //如果目标图层不存在
                if (targetClass == null)
                {
                    if (!illegalLayers.Contains(fieldInfo.LayerName))
                    {
                        Log(enumOperatorState.Prepare, enumMessageType.Warning, "图层" + fieldInfo.LayerName + "不存在，跳过检查。", progress);
                        illegalLayers.Add(fieldInfo.LayerName);
                    }

                    continue;
                }

                //如果字段不存在
                int fieldIndex = targetClass.FindField(fieldInfo.FieldName);
                // FindField returns -1 for an unknown field name, so only that field row is
                // skipped.
                if (fieldIndex < 0)
                {
                    Log(enumOperatorState.Prepare, enumMessageType.Warning, "图层" + fieldInfo.LayerName + "字段" + fieldInfo.FieldName + "不存在，跳过检查。", progress);
                    continue;
                }

                //解析检查规则
                string[] illegalRules = fieldInfo.IllegalRule.Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                if (illegalRules.Length == 0)
                {
                    continue;
                }

                List<IllegalInfo> usedInfos = new List<IllegalInfo>();
                foreach (var illegalRule in illegalRules)
                {
                    // Names must match exactly. The first definition with a given name wins, and
                    // names missing from the rule sheet are ignored without a warning.
                    var illegalInfo = illegalInfos.Find(s => s.RuleName == illegalRule);
                    if (illegalInfo != null)
                    {
                        usedInfos.Add(illegalInfo);
                    }
                }

                IFeatureClass featureClass = null;
                ITable table = null;
                // The feature class test comes first because an ArcObjects feature class also
                // implements ITable; reversing the order would send features down the table path
                // with no geometry.
                if (targetClass is IFeatureClass fc)
                {
                    featureClass = fc;
                }
                else if (targetClass is ITable tb)
                {
                    table = tb;
                }

                //值类型是文本型，字段类型是文本
                if (fieldInfo.ValueType != "文本型" || targetClass.Fields.Field[fieldIndex].Type != esriFieldType.esriFieldTypeString)
                {
                    continue;
                }

                foreach (var rule in usedInfos)
                {
                    // Personal geodatabases (.mdb) use the Access wildcard "*", while other
                    // workspaces use "%".
                    string likeChar = _isPersonalDatabase ? "*" : "%";
                    // Single quotes are doubled so the forbidden string stays inside the SQL
                    // literal.
                    string likeValue = rule.IllegalString.Replace("'", "''");

                    // The template text "\t" or "\r\n" (backslash spellings) becomes a real tab or
                    // line break in the pattern. For example, forbidden string "\t" on field NAME
                    // gives NAME LIKE '%<tab>%' in a file geodatabase.
                    string whereClause = rule.IllegalString.Equals(@"\r\n")
                        ? $" {fieldInfo.FieldName} LIKE '{likeChar}\r\n{likeChar}'"
                        : rule.IllegalString.Equals(@"\t")
                        ? $"{fieldInfo.FieldName} LIKE '{likeChar}\t{likeChar}'"
                        : $"{fieldInfo.FieldName} LIKE '{likeChar}{likeValue}{likeChar}'";

                    IQueryFilter filter = new QueryFilterClass();

                    // The template filter is placed before the LIKE clause in parentheses, so an OR
                    // in it stays inside the filter.
                    filter.WhereClause = string.IsNullOrWhiteSpace(rule.Filter) ? whereClause : "(" + rule.Filter + ") and " + whereClause;
                    // Only the object ID, the checked field and, for feature classes, the shape
                    // are fetched, which is enough for the message and the location.
                    filter.SubFields = featureClass != null
                       ? featureClass.OIDFieldName + ", " + featureClass.ShapeFieldName + ", " + fieldInfo.FieldName
                       : table.OIDFieldName + ", " + fieldInfo.FieldName;

                    if (featureClass != null)
                    {
                        // Entity mode writes one record per matching row; the other mode writes
                        // one count record per field and rule, with no location.
                        if (RecordExportType == enumRecordExportType.Entity)
                        {
                            // A recycling cursor reuses one row object, so each feature is used
                            // fully before the next call.
                            IFeatureCursor cursor = featureClass.Search(filter, true);

                            IFeature feature = null;

                            while ((feature = cursor.NextFeature()) != null)
                            {
                                var val = feature.get_Value(fieldIndex);

                                // Uses ShapeCopy so working out the location cannot alter the
                                // feature's stored geometry.
                                var point = GetGeometryCenter(feature.ShapeCopy);

                                //输出意见
                                string errorMsg = $"{rule.BeforeMsg}图层{fieldInfo.LayerName}要素{feature.OID}字段[{fieldInfo.FieldName}={val}]存在非法字符{rule.IllegalString}。{rule.AfterMsg}";

                                CheckRecord checkRecord = CheckRecord.Create(
                                    CurrentCheckDataSource,
                                    CurrentCheckRule,
                                    enumRecordType.Error,
                                    enumFaultType.None,
                                    errorMsg,
                                    1,
                                    point);
                                RecordCollection.Add(checkRecord);

                                ComReleaser.ReleaseCOMObject(feature);
                            }
                            ComReleaser.ReleaseCOMObject(cursor);
                        }
                        else
                        {
                            // A count of zero adds nothing, so a clean field leaves no record for
                            // that rule.
                            int count = featureClass.FeatureCount(filter);
                            //输出意见
                            if (count > 0)
                            {
                                string errorMsg = $"{rule.BeforeMsg}图层{fieldInfo.LayerName}字段{fieldInfo.FieldName}存在非法字符{rule.IllegalString}有{count}条。{rule.AfterMsg}";

                                CheckRecord checkRecord = CheckRecord.Create(
                                    CurrentCheckDataSource,
                                    CurrentCheckRule,
                                    enumRecordType.Error,
                                    enumFaultType.None,
                                    errorMsg,
                                    1,
                                    null);
                                RecordCollection.Add(checkRecord);
                            }
                        }
                    }
                    else
                    {
                        if (RecordExportType == enumRecordExportType.Entity)
                        {
                            // Table rows have no geometry, so their records carry a null location.
                            ICursor cursor = table.Search(filter, true);

                            IRow row = null;

                            while ((row = cursor.NextRow()) != null)
                            {
                                var val = row.get_Value(fieldIndex);

                                //输出意见
                                string errorMsg = $"{rule.BeforeMsg}图层{fieldInfo.LayerName}要素{row.OID}字段[{fieldInfo.FieldName}={val}]是存在非法字符{rule.IllegalString}。{rule.AfterMsg}";

                                CheckRecord checkRecord = CheckRecord.Create(
                                    CurrentCheckDataSource,
                                    CurrentCheckRule,
                                    enumRecordType.Error,
                                    enumFaultType.None,
                                    errorMsg,
                                    1,
                                    null);
                                RecordCollection.Add(checkRecord);

                                ComReleaser.ReleaseCOMObject(row);
                            }
                            ComReleaser.ReleaseCOMObject(cursor);
                        }
                        else
                        {
                            // Same summary behaviour as for feature classes: one record with the
                            // count, only when it is above zero.
                            int count = table.RowCount(filter);
                            //输出意见
                            if (count > 0)
                            {
                                string errorMsg = $"{rule.BeforeMsg}图层{fieldInfo.LayerName}字段{fieldInfo.FieldName}存在非法字符{rule.IllegalString}有{count}条。{rule.AfterMsg}";

                                CheckRecord checkRecord = CheckRecord.Create(
                                    CurrentCheckDataSource,
                                    CurrentCheckRule,
                                    enumRecordType.Error,
                                    enumFaultType.None,
                                    errorMsg,
                                    1,
                                    null);
                                RecordCollection.Add(checkRecord);
                            }
                        }
                    }

                    // The filter is released after each rule's query, since a new one is built for
                    // every rule.
                    ComReleaser.ReleaseCOMObject(filter);
                }

                // Counts only fields that reached the rule loop, which is the figure used for
                // progress.
                runCount++;
                if (outProgress > 0 && runCount % outProgress == 0)
                {
                    // Recomputes the same 20–80 progress value with the updated count for this
                    // periodic message.
                    int outProgres = minProgress + runCount * maxProgress / fieldInfos.Count;
                    Log(enumOperatorState.Prepare, enumMessageType.Info, $"已检查{runCount}条非法字符规则...", outProgres);
                }
            }
        }

        /// <summary>
        /// 获取图形的中心坐标
        /// </summary>
        /// <param name="geometry">传入的图形</param>
        /// <returns>返回中心IPoint坐标</returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // Null or empty shapes get a point at 0,0, so the record still has a location.
            if (geometry == null || geometry.IsEmpty)
            {
                return new ESRI.ArcGIS.Geometry.PointClass()
                {
                    X = 0,
                    Y = 0
                };
            }

            IPoint center = new ESRI.ArcGIS.Geometry.PointClass();

            if (geometry is IPoint point)
            {
                // A point geometry is returned as it is, with no new point made.
                center = point;
            }
            else if (geometry is IPolyline polyline)
            {
                double midLenght = polyline.Length;
                // With asRatio false, the distance is absolute, so a 100-unit line yields the
                // point 50 units along it.
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, midLenght / 2, false, center);
            }
            else if (geometry is IPolygon polygon)
            {

                var areaObj = polygon as IArea;
                if (areaObj != null)
                {
                    try
                    {
                        // If LabelPoint throws, the error is swallowed and the blank point created
                        // above is returned. Shapes that are not points, lines or polygons also
                        // get that blank point.
                        center = areaObj.LabelPoint;
                    }
                    catch
                    {

                    }
                }
            }
            return center;
        }


        #endregion
    }

    /// <summary>
    /// 检查规则实体
    /// </summary>
    namespace Entity
    {
        /// <summary>
        /// One row of the rule sheet: a rule name that field rows refer to, the forbidden string,
        /// an optional where-clause filter, and text placed before and after each message.
        /// </summary>
        public class IllegalInfo
        {
            //规则
            public string RuleName { get; set; }
            //非法符号
            public string IllegalString { get; set; }
            //过滤条件
            public string Filter { get; set; }
            //输出前缀
            public string BeforeMsg { get; set; }
            //输出后缀
            public string AfterMsg { get; set; }
        }

        /// <summary>
        /// One row of the field sheet. IllegalRule holds one or more rule names separated by
        /// semicolons, and ValueType must be the text-type label for the field to be checked.
        /// </summary>
        public class FieldInfo
        {
            /// <summary>
            /// 图层名称
            /// </summary>
            public string LayerName { get; set; }

            /// <summary>
            /// 字段名称
            /// </summary>
            public string FieldName { get; set; }

            /// <summary>
            /// 值类型
            /// </summary>
            public string ValueType { get; set; }

            /// <summary>
            /// 非法字符
            /// </summary>
            public string IllegalRule { get; set; }
        }
    }

}
