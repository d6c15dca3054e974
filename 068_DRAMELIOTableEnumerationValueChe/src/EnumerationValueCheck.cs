/*
 * Checks attribute values in a geodatabase against allowed value lists read from an Excel
 * template, and reports each value that is not in its list. For each rule, Execute reads two
 * template sheets: one maps a layer and field to rule names, the other lists each rule's allowed
 * contents, separator, filter and message affixes. It then opens the data source's workspace and
 * passes both lists to CheckEnumerationValue. That method runs a NOT IN query per field and rule,
 * re-tests values that hold several entries split by the rule's separator, and adds records to the
 * shared RecordCollection. OutputFinishMsg writes and clears that collection when each rule
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using DRAMELIO.Table.EnumerationValueCheck.Entity;

namespace DRAMELIO.Table.EnumerationValueCheck
{
    /// <summary>
    /// Registers the operator's display metadata and category with the host framework, which
    /// discovers the check through these attributes.
    /// </summary>
    [Operator("王工", "属性枚举值值检查", "27e6964e-647b-4e02-bf5e-101b8f77d634", "F01", "/",
        Category = "属性值定义类算子",
        Remark = "检查属性值的枚举值填写是否符合规范。")]
    [Version("王工", "20250609",
        "检查属性值的枚举值填写是否符合规范(存在多个枚举值时，使用分隔符分割)。")]
    public class EnumerationValueCheck : CheckOperator
    {
        /// <summary>
        /// Path of the Excel template with the layer-field sheet and the enumeration sheet; the
        /// default value offers .xls and .xlsx as the file filter.
        /// </summary>
        [Parameter("枚举值检查模板", typeof(string), "常规设置", "枚举值检查模板。", enumParameterType.File,
            CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue("*.xls|*.xlsx")]
        public string DefineTemplateFile { get; set; }

        /// <summary>
        /// ItemRecordExport yields one record per offending feature or row, with a location for
        /// features; any other value groups offending rows by displayed value and yields one
        /// unlocated record per group.
        /// </summary>
        [Parameter("输出意见方式", typeof(enumRecordExportType), "常规设置",
            "逐条输出：每一个错误输出一条意见；汇总输出：每一类错误输出一条意见（无定位）。", enumParameterType.Select,
            CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public enumRecordExportType RecordExportType { get; set; }

        /// <summary>
        /// Sheet names looked up in the template workbook; they must match the sheet names exactly.
        /// </summary>
        private string FIELD_SHEET_NAME = "图层字段";
        private string ENUM_SHEET_NAME = "枚举值";
        /// <summary>
        /// Column headers required in the layer-field sheet; a missing header makes ReadFieldInfos
        /// return an empty list.
        /// </summary>
        private string LAYER_NAME = "图层名称";
        private string FIELD_NAME = "字段名称";
        private string VALUE_TYPE = "值类型";
        private string ENUM_RULE = "枚举值";

        /// <summary>
        /// Column headers required in the enumeration sheet; all six must exist even when their
        /// cells are left blank.
        /// </summary>
        private string RULE_NAME = "规则";
        private string RULE_CONTENT = "内容";
        private string SEPARATOR = "分隔符";
        private string FILTER = "过滤条件";
        private string BEFORE_MSG = "输出前缀";
        private string AFTER_MSG = "输出后缀";

        /// <summary>
        /// 检查属性枚举值
        /// </summary>
        private void CheckEnumerationValue(List<FieldInfo> fieldInfos, List<EnumerationInfo> enumerationInfos, IWorkspace workspace)
        {
            // index counts only fields that reach the rule loop; fields skipped for a missing
            // layer, missing field or empty rule list do not advance it.
            int index = 0;
            int invokeInterval = 5;
            // Progress is logged every invokeTime fields; with 12 fields this is 12 / 5 = 2, and
            // with fewer than 5 fields the Math.Max keeps it at 1 so the modulo below never
            // divides by zero.
            int invokeTime = Math.Max(1, fieldInfos.Count / invokeInterval);

            int startPercent = 20;
            int workPercent = 60;

            // Holds layers already reported as missing, so each absent layer is warned about once
            // even when several template rows name it.
            var existsDatalayers = new List<string>();
            foreach (FieldInfo fi in fieldInfos)
            {
                IClass fClass = null;
                // Feature classes are looked up before tables, so a name that exists as a feature
                // class is opened as one.
                if (workspace.ExistsDataset(fi.LayerName, esriDatasetType.esriDTFeatureClass))
                {
                    fClass = workspace.OpenFeatureClass(fi.LayerName);
                }
                else if (workspace.ExistsDataset(fi.LayerName, esriDatasetType.esriDTTable))
                {
                    fClass = workspace.OpenTable(fi.LayerName);
                }

                // Maps progress into the 20–80 band; with 12 fields and index 6 this is 20 + 360 /
                // 12 = 50. The multiplication runs before the integer division so small ratios are
                // not truncated to zero.
                int currentPercent = startPercent + index * workPercent / fieldInfos.Count;
                if (fClass == null)
                {
                    if (!existsDatalayers.Contains(fi.LayerName))
                    {
                        this.Log(enumOperatorState.Start, enumMessageType.Warn, $"图层{fi.LayerName}不存在，跳过检查。", currentPercent);
                        existsDatalayers.Add(fi.LayerName);
                    }
                    continue;
                }
                int fieldIndex = fClass.FindField(fi.FieldName);
                if (fieldIndex < 0)
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warn, $"图层{fi.LayerName}字段{fi.FieldName}不存在，跳过检查。", currentPercent);
                    continue;
                }

                // One template cell may name several rules, separated by an ASCII or a full-width
                // semicolon; blank pieces are dropped, so "A;;B" yields two rules.
                string[] enumRuleArray = fi.EnumerationRule.Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries); // 多个枚举值规则
                if (enumRuleArray.Length == 0)
                {
                    continue;
                }

                IFeatureClass fc = null;
                ITable tbl = null;
                // IFeatureClass is tested first because a feature class also implements ITable;
                // exactly one of fc and tbl is set after this block.
                if (fClass is IFeatureClass)
                { fc = fClass as IFeatureClass; }
                else if (fClass is ITable)
                { tbl = fClass as ITable; }
                // String fields need their literals quoted in the where clause; numeric and other
                // types take the template contents unquoted.
                var spliter = fClass.Fields.get_Field(fieldIndex).Type == esriFieldType.esriFieldTypeString ? "'" : "";
                foreach (string currentEnumRule in enumRuleArray)
                {
                    // All enumeration rows whose rule name matches exactly form the allowed set; a
                    // rule name with no rows is skipped silently.
                    var enumInfos = enumerationInfos.FindAll(s => s.RuleName == currentEnumRule);
                    if (enumInfos.Count == 0)
                    {
                        continue;
                    }
                    // Separator, filter and message affixes come from the first matching row only,
                    // so these cells on later rows of the same rule have no effect.
                    var enumInfo = enumInfos.First();
                    // For a string field with contents A and O'B this builds ('A','O''B'),
                    // doubling embedded quotes; for a numeric field with contents 1 and 2 it
                    // builds (1,2).
                    var enumValues = "(" + string.Join(",", enumInfos.Select(s => $"{spliter}{(spliter == "'" ? (s.RuleContent ?? "").Replace("'", "''") : s.RuleContent)}{spliter}")) + ")";
                    var enumRuleValues = enumInfos.Select(s => s.RuleContent ?? "").ToArray(); // 枚举值规则数组

                    // The field name is inserted as written in the template, unquoted, so it must
                    // be a valid column name for the workspace.
                    string condition = $" {fi.FieldName} NOT IN {enumValues} ";
                    IQueryFilter queryFilter = new QueryFilterClass();
                    // The template filter is ANDed in front of NOT IN, so only records inside the
                    // filter are checked. The filter text goes into the where clause in parentheses,
                    // so an OR in it stays inside the filter, and must be valid syntax for the workspace.
                    queryFilter.WhereClause = string.IsNullOrWhiteSpace(enumInfo.Filter) ? condition : $"({enumInfo.Filter}) and {condition}";
                    // Only the OID, the shape for feature classes, and the checked field are
                    // fetched, which keeps the cursor light.
                    queryFilter.SubFields = fc != null ? fc.OIDFieldName + ", " + fc.ShapeFieldName + ", " + fi.FieldName
                                                       : tbl.OIDFieldName + ", " + fi.FieldName;

                    // With a separator, a stored value may list several allowed entries; such
                    // values fail the NOT IN query as a whole and are re-tested entry by entry
                    // below.
                    bool hasSeparator = !string.IsNullOrWhiteSpace(enumInfo.Separator);
                    if (fc != null)
                    {
                        if (RecordExportType == enumRecordExportType.ItemRecordExport)
                        {
                            // The recycling cursor reuses one row object across NextFeature calls,
                            // so each feature's value, OID and shape are read before moving on.
                            IFeatureCursor cursor = fc.Search(queryFilter, true);
                            IFeature feature = null;
                            while ((feature = cursor.NextFeature()) != null)
                            {
                                object value = feature.Value[fieldIndex];
                                // Builds the text shown in messages: a null value shows as NULL,
                                // an empty string as the empty-text label, whitespace-only text as
                                // the blank-characters label, and anything else as its ToString.
                                var valueStr = value == null ? "NULL" : string.IsNullOrEmpty(value.ToString()) ? "空文本" : string.IsNullOrWhiteSpace(value.ToString()) ? "一个或多个空字符" : value?.ToString() ?? "";
                                if (hasSeparator) // 如果包含分隔符
                                {
                                    // Splits the raw value, not the display label. With separator
                                    // "," and allowed A, B: "A,B" passes and is skipped; "A,C"
                                    // fails on C; "A,A" fails as a duplicate. Empty pieces from
                                    // "A,,B" are kept and fail unless an empty content is allowed.
                                    var splitArray = (value?.ToString() ?? "").Split(new string[] { enumInfo.Separator }, StringSplitOptions.None);
                                    bool flag = false;
                                    List<string> splitList = new List<string>();
                                    foreach (var vv in splitArray) // 分隔开的每一个值
                                    {
                                        if (!enumRuleValues.Contains(vv ?? ""))
                                        {
                                            flag = true;
                                            break;
                                        }
                                        if (splitList.Contains(vv))
                                        {
                                            flag = true;
                                            break;
                                        }
                                        splitList.Add(vv);
                                    }
                                    // A value whose every entry is allowed and unique is not an
                                    // error, so the feature is released and no record is made.
                                    if (!flag)
                                    {
                                        ComReleaser.ReleaseCOMObject(feature);
                                        continue;
                                    }
                                }

                                // ShapeCopy gives a separate geometry, so computing the location
                                // cannot change the feature's own shape.
                                var pnt = GetGeometryCenter(feature.ShapeCopy);
                                string s1 = string.IsNullOrWhiteSpace(enumInfo.Filter) ? "" : $"({enumInfo.Filter})";
                                // The filter text is echoed in parentheses after the message, so
                                // the reader sees which subset of records the rule applied to.
                                string errMsg = $"{enumInfo.BeforeMsg}图层{fi.LayerName}要素{feature.OID}字段[{fi.FieldName}={valueStr}]不在枚举值范围内{s1}。{enumInfo.AfterMsg}";
                                var record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.CheckError, enumFaultType.NormalFault,
                                            errMsg, 1, pnt);
                                RecordCollection.Add(record);
                                ComReleaser.ReleaseCOMObject(feature);
                            }
                            ComReleaser.ReleaseCOMObject(cursor);
                        }
                        else // 聚合输出
                        {
                            // Counts offending rows per display label; distinct raw values that
                            // share a label, such as null and the literal text NULL, end up in one
                            // group.
                            Dictionary<string, int> valueDic = new Dictionary<string, int>();
                            IFeatureCursor cursor = fc.Search(queryFilter, true);
                            IFeature feature = null;
                            while ((feature = cursor.NextFeature()) != null)
                            {
                                object value = feature.Value[fieldIndex];
                                var valueStr = value == null ? "NULL" : string.IsNullOrEmpty(value.ToString()) ? "空文本" : string.IsNullOrWhiteSpace(value.ToString()) ? "一个或多个空字符" : value?.ToString() ?? "";
                                if (valueDic.ContainsKey(valueStr))
                                {
                                    valueDic[valueStr] += 1;
                                }
                                else
                                {
                                    valueDic[valueStr] = 1;
                                }
                                ComReleaser.ReleaseCOMObject(feature);
                            }
                            // Separator testing runs once per distinct label rather than per row,
                            // and a passing label drops its whole group.
                            foreach (string value in valueDic.Keys)
                            {
                                if (hasSeparator) // 如果包含分隔符
                                {
                                    var splitArray = value.Split(new string[] { enumInfo.Separator }, StringSplitOptions.None);
                                    bool flag = false;
                                    List<string> splitList = new List<string> ();
                                    foreach (var vv in splitArray) // 分隔开的每一个值
                                    {
                                        if (!enumRuleValues.Contains(vv ?? ""))
                                        {
                                            flag = true;
                                            break;
                                        }
                                        if (splitList.Contains(vv))
                                        {
                                            flag = true;
                                            break;
                                        }
                                        splitList.Add(vv);
                                    }
                                    if (!flag)
                                    {
                                        continue;
                                    }
                                }

                                string s1 = string.IsNullOrWhiteSpace(enumInfo.Filter) ? "" : $"({enumInfo.Filter})";
                                // The group size from the dictionary goes into the message, so one
                                // record stands for every row that had that label.
                                string errMsg = $"{enumInfo.BeforeMsg}图层{fi.LayerName}字段{fi.FieldName}有{valueDic[value]}条值为“{value}”不在枚举值范围内{s1}。{enumInfo.AfterMsg}";
                                var record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.CheckError, enumFaultType.NormalFault,
                                            errMsg, 1, null);
                                RecordCollection.Add(record);
                            }
                            ComReleaser.ReleaseCOMObject(cursor);
                        }
                    }
                    else
                    {
                        if (RecordExportType == enumRecordExportType.ItemRecordExport)
                        {
                            // Table rows follow the same steps as features, but they carry no
                            // geometry.
                            ICursor cursor = tbl.Search(queryFilter, true);
                            IRow row = null;
                            while ((row = cursor.NextRow()) != null)
                            {
                                object value = row.Value[fieldIndex];
                                var valueStr = value == null ? "NULL" : string.IsNullOrEmpty(value.ToString()) ? "空文本" : string.IsNullOrWhiteSpace(value.ToString()) ? "一个或多个空字符" : value?.ToString() ?? "";
                                if (hasSeparator) // 如果包含分隔符
                                {
                                    var splitArray = (value?.ToString() ?? "").Split(new string[] { enumInfo.Separator }, StringSplitOptions.None);
                                    bool flag = false;
                                    List<string> splitList = new List<string>();
                                    foreach (var vv in splitArray) // 分隔开的每一个值
                                    {
                                        if (!enumRuleValues.Contains(vv ?? ""))
                                        {
                                            flag = true;
                                            break;
                                        }
                                        if (splitList.Contains(vv))
                                        {
                                            flag = true;
                                            break;
                                        }
                                        splitList.Add(vv);
                                    }
                                    if (!flag)
                                    {
                                        ComReleaser.ReleaseCOMObject(row);
                                        continue;
                                    }
                                }

                                string s1 = string.IsNullOrWhiteSpace(enumInfo.Filter) ? "" : $"({enumInfo.Filter})";
                                string errMsg = $"{enumInfo.BeforeMsg}图层{fi.LayerName}要素{row.OID}字段[{fi.FieldName}={valueStr}]不在枚举值范围内{s1}。{enumInfo.AfterMsg}";
                                // Table records get no location point, because rows have no shape
                                // to derive one from.
                                var record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.CheckError, enumFaultType.NormalFault,
                                            errMsg, 1, null);
                                RecordCollection.Add(record);
                                ComReleaser.ReleaseCOMObject(row);
                            }
                            ComReleaser.ReleaseCOMObject(cursor);
                        }
                        else // 聚合输出
                        {
                            // Same grouping as for feature classes, over rows from the table
                            // cursor.
                            Dictionary<string, int> valueDic = new Dictionary<string, int>();
                            ICursor cursor = tbl.Search(queryFilter, true);
                            IRow row = null;
                            while ((row = cursor.NextRow()) != null)
                            {
                                object value = row.Value[fieldIndex];
                                var valueStr = value == null ? "NULL" : string.IsNullOrEmpty(value.ToString()) ? "空文本" : string.IsNullOrWhiteSpace(value.ToString()) ? "一个或多个空字符" : value?.ToString() ?? "";
                                if (valueDic.ContainsKey(valueStr))
                                {
                                    valueDic[valueStr] += 1;
                                }
                                else
                                {
                                    valueDic[valueStr] = 1;
                                }
                                ComReleaser.ReleaseCOMObject(row);
                            }
                            foreach (string value in valueDic.Keys)
                            {
                                if (hasSeparator) // 如果包含分隔符
                                {
                                    var splitArray = value.Split(new string[] { enumInfo.Separator }, StringSplitOptions.None);
                                    bool flag = false;
                                    List<string> splitList = new List<string>();
                                    foreach (var vv in splitArray) // 分隔开的每一个值
                                    {
                                        if (!enumRuleValues.Contains(vv ?? ""))
                                        {
                                            flag = true;
                                            break;
                                        }
                                        if (splitList.Contains(vv))
                                        {
                                            flag = true;
                                            break;
                                        }
                                        splitList.Add(vv);
                                    }
                                    if (!flag)
                                    {
                                        continue;
                                    }
                                }

                                string s1 = string.IsNullOrWhiteSpace(enumInfo.Filter) ? "" : $"({enumInfo.Filter})";
                                string errMsg = $"{enumInfo.BeforeMsg}图层{fi.LayerName}字段{fi.FieldName}有{valueDic[value]}条值为“{value}”不在枚举值范围内{s1}。{enumInfo.AfterMsg}";
                                var record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.CheckError, enumFaultType.NormalFault,
                                            errMsg, 1, null);
                                RecordCollection.Add(record);
                            }
                            ComReleaser.ReleaseCOMObject(cursor);
                        }
                    }
                    // The query filter is released after each rule, while cursors are released
                    // inside each branch.
                    ComReleaser.ReleaseCOMObject(queryFilter);
                }

                // Advanced only for fields whose rules ran, so progress messages count checked
                // fields, not template rows.
                index++;
                if (index % invokeTime == 0)
                {
                    int currentProgress = startPercent + index * workPercent / fieldInfos.Count;
                    this.Log(enumOperatorState.Start, enumMessageType.Info, $"已检查{index}条属性枚举值规则...", currentProgress);
                }
            }
        }

        #region 获取要素中心点

        /// <summary>
        /// Finds a location for a record: null or empty geometry gives (0,0), a point is returned
        /// itself, a polyline gives the point halfway along its length, and a polygon gives its
        /// label point. Any other geometry type, or a polygon whose label point throws, returns a
        /// new point with no coordinates set.
        /// </summary>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            if (geometry == null || geometry.IsEmpty)
            {
                var center = new PointClass();
                center.X = 0;
                center.Y = 0;
                return center;
            }

            IPoint pnt = new PointClass();
            if (geometry is IPoint)
            {
                pnt = geometry as IPoint;
            }
            else if (geometry is IPolyline)
            {
                IPolyline pl = geometry as IPolyline;
                double length = pl.Length;
                // asRatio is false, so length / 2 is a distance along the line; a 100-unit line
                // gives the point 50 units from its start.
                pl.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, pnt);
            }
            else if (geometry is IPolygon)
            {
                IPolygon pg = geometry as IPolygon;
                if (pg is IArea)
                {
                    IArea area = pg as IArea;
                    try
                    {
                        pnt = area.LabelPoint;
                    }
                    catch { }
                }
            }
            return pnt;
        }
        #endregion


        /// <summary>
        /// No rule configuration is validated here; every rule is accepted with a null error
        /// message.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            bool isValidity = true;
            errorMsg = null;
            return isValidity;
        }

        /// <summary>
        /// Rules run one after another with a shared RecordCollection, which is cleared at the
        /// start of each rule so records never carry over between rules.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            //按照规则进行检查
            foreach (ICheckRule rule in ruleCollection)
            {
                //清空循环记录集中的记录
                this.RecordCollection.Clear();

                //将当前正在检查的规则缓存
                this.CurrentCheckRule = rule;
                // CurrentCheckRule is set before any record is created, because CheckRecord.Create
                // and the logs read it from the base class.
                this.Log(enumOperatorState.Start, enumMessageType.Info, "开始执行" + rule.Name + "...", 1);
                try
                {
                    string error;
                    // Parameter parsing runs before the template is read, because the template
                    // path and output mode are properties filled from the rule.
                    if (!this.ParseRuleParameter(rule, out error))
                    {
                        this.Log(enumOperatorState.Debug, enumMessageType.Error, "规则参数解析失败，原因:" + error, 100);
                        continue;
                    }

                    this.Log(enumOperatorState.Start, enumMessageType.Info, $"开始读取模板的图层字段...", 2);
                    // The template is read again for each rule, so a rule whose parameters point
                    // to another file gets its own sheets.
                    var fieldInfos = ReadFieldInfos(this.DefineTemplateFile, FIELD_SHEET_NAME);
                    if (fieldInfos.Count == 0)
                    {
                        this.Log(enumOperatorState.Start, enumMessageType.Warn, $"未获取到需要检查的图层字段。", 2);
                        OutputFinishMsg(rule.Name);
                        // continue skips only this rule, so later rules in the collection still
                        // run.
                        continue;
                    }

                    this.Log(enumOperatorState.Start, enumMessageType.Info, $"开始读取枚举值规则信息...", 2);
                    // The enumeration sheet is read only once field rows exist; an empty result
                    // ends this rule through OutputFinishMsg, which writes an empty collection.
                    var enumInfos = ReadEmptyInfos(this.DefineTemplateFile, ENUM_SHEET_NAME);
                    if (enumInfos.Count == 0)
                    {
                        this.Log(enumOperatorState.Start, enumMessageType.Warn, $"未获取到枚举值规则信息。", 2);
                        OutputFinishMsg(rule.Name);
                        continue;
                    }

                    // 获取数据
                    IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                    // The workspace factory is chosen from the data source path, so the same code
                    // opens whichever workspace type that path holds.
                    IWorkspace workspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                    CheckEnumerationValue(fieldInfos, enumInfos, workspace);

                    // A rule with no findings still leaves one record, flagged as completed
                    // without errors, so the output shows that the rule ran.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        var record2 = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.CheckCompleteWithNoError, enumFaultType.NormalFault,
                            "没有错误。", 0, null);
                        this.RecordCollection.Add(record2);
                    }
                    OutputFinishMsg(rule.Name);

                    // COM objects are released explicitly; the forced collection and the wait for
                    // finalizers then free wrappers that still hold workspace resources before the
                    // next rule opens it again.
                    ComReleaser.ReleaseCOMObject(workspace);
                    ComReleaser.ReleaseCOMObject(workspaceFactory);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception error)
                {
                    // The exception message and stack trace become a record of the has-error type,
                    // so failures appear in the check output rather than only in the log.
                    string logStr = "规则[" + rule.Name + "]执行异常:" + error.Message + ", 位置:" + error.StackTrace;
                    CheckRecord refRecord = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.CheckHasError, enumFaultType.NormalFault,
                        logStr, 0, null);
                    this.RecordCollection.Add(refRecord);
                    // Records added before the exception are written together with the error
                    // record; the collection is cleared when the next rule starts.
                    base.CheckRecordWriter.Write(this.RecordCollection);
                    this.Log(enumOperatorState.Start, enumMessageType.Info, logStr, 100);
                }
            }
        }

        /// <summary>
        /// 读取图层字段sheet表
        /// </summary>
        public List<FieldInfo> ReadFieldInfos(string excelPath, string sheetName)
        {
            // Any missing required column ends the read with an empty list, which Execute treats
            // as "nothing to check" for this rule.
            var fieldInfos = new List<FieldInfo>();
            DataTable dataTable = ExcelHelper.ImportExcel(excelPath, sheetName, true);
            if (!dataTable.Columns.Contains(LAYER_NAME))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{LAYER_NAME}]列！", 2);
                return fieldInfos;
            }
            if (!dataTable.Columns.Contains(FIELD_NAME))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{FIELD_NAME}]列！", 2);
                return fieldInfos;
            }
            if (!dataTable.Columns.Contains(VALUE_TYPE))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{VALUE_TYPE}]列！", 2);
                return fieldInfos;
            }
            if (!dataTable.Columns.Contains(ENUM_RULE))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{ENUM_RULE}]列！", 2);
                return fieldInfos;
            }

            // Rows with a blank layer, field or value type are warned about and skipped, and rows
            // with a blank rule cell are skipped without a warning; i is the zero-based row index
            // of the data table.
            for (var i = 0; i < dataTable.Rows.Count; i++)
            {
                var dr = dataTable.Rows[i];
                var layerName = dr[LAYER_NAME]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(layerName))
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warn, $"空值检查模板工作表[{sheetName}]第{i}行[{LAYER_NAME}]列的值为空，无法读取！", 2);
                    continue;
                }
                var fieldName = dr[FIELD_NAME]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warn, $"空值检查模板工作表[{sheetName}]第{i}行[{FIELD_NAME}]列的值为空，无法读取！", 2);
                    continue;
                }
                var valueType = dr[VALUE_TYPE]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(valueType))
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warn, $"空值检查模板工作表[{sheetName}]第{i}行[{VALUE_TYPE}]列的值为空，无法读取！", 2);
                    continue;
                }
                var enumRule = dr[ENUM_RULE]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(enumRule))
                {
                    continue;
                }

                fieldInfos.Add(new FieldInfo
                {
                    LayerName = layerName,
                    FieldName = fieldName,
                    ValueType = valueType,
                    EnumerationRule = enumRule
                });
            }
            return fieldInfos;
        }

        /// <summary>
        /// 读取枚举值规则sheet表
        /// </summary>
        public List<EnumerationInfo> ReadEmptyInfos(string excelPath, string sheetName)
        {
            // The rule name and content must be non-blank; separator, filter and both message
            // affixes may be blank and are stored as empty strings, so a rule with several allowed
            // values takes one row per value.
            var enumInfos = new List<EnumerationInfo>();
            DataTable dataTable = ExcelHelper.ImportExcel(excelPath, sheetName, true);
            if (!dataTable.Columns.Contains(RULE_NAME))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{RULE_NAME}]列！", 2);
                return enumInfos;
            }
            if (!dataTable.Columns.Contains(RULE_CONTENT))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{RULE_CONTENT}]列！", 2);
                return enumInfos;
            }
            if (!dataTable.Columns.Contains(SEPARATOR))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{SEPARATOR}]列！", 2);
                return enumInfos;
            }
            if (!dataTable.Columns.Contains(FILTER))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{FILTER}]列！", 2);
                return enumInfos;
            }
            if (!dataTable.Columns.Contains(BEFORE_MSG))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{BEFORE_MSG}]列！", 2);
                return enumInfos;
            }
            if (!dataTable.Columns.Contains(AFTER_MSG))
            {
                this.Log(enumOperatorState.Start, enumMessageType.Error, $"空值检查模板工作表[{sheetName}]不存在[{AFTER_MSG}]列！", 2);
                return enumInfos;
            }

            for (var i = 0; i < dataTable.Rows.Count; i++)
            {
                var dr = dataTable.Rows[i];
                var ruleName = dr[RULE_NAME]?.ToString() ?? "";
                // A row without a rule name cannot be matched by CheckEnumerationValue, so it is
                // skipped with a warning.
                if (string.IsNullOrWhiteSpace(ruleName))
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warn, $"空值检查模板工作表[{sheetName}]第{i}行[{RULE_NAME}]列的值为空，无法读取！", 2);
                    continue;
                }
                var ruleContent = dr[RULE_CONTENT]?.ToString() ?? "";
                // Whitespace-only contents are skipped too, so such text can never be an allowed
                // value.
                if (string.IsNullOrWhiteSpace(ruleContent))
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warn, $"空值检查模板工作表[{sheetName}]第{i}行[{RULE_CONTENT}]列的值为空，无法读取！", 2);
                    continue;
                }
                var separator = dr[SEPARATOR]?.ToString() ?? "";
                var filter = dr[FILTER]?.ToString() ?? "";
                var beforeMsg = dr[BEFORE_MSG]?.ToString() ?? "";
                var afterMsg = dr[AFTER_MSG]?.ToString() ?? "";

                enumInfos.Add(new EnumerationInfo
                {
                    RuleName = ruleName,
                    RuleContent = ruleContent,
                    Separator = separator,
                    Filter = filter,
                    BeforeMsg = beforeMsg,
                    AfterMsg = afterMsg
                });
            }
            return enumInfos;
        }

        /// <summary>
        /// Writes every record gathered for the current rule, then clears the collection, so a
        /// later call for the same rule writes nothing twice.
        /// </summary>
        public void OutputFinishMsg(string ruleName)
        {
            this.Log(base.CurrentCheckDataSource, base.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Info, $"开始输出{this.RecordCollection.RecordCount}条检查意见。", 96);
            base.CheckRecordWriter.Write(this.RecordCollection);
            this.RecordCollection.Clear();
            this.Log(base.CurrentCheckDataSource, base.CurrentCheckRule, enumOperatorState.End, enumMessageType.Info, "完成" + ruleName + "的执行。", 100);
        }

    }
}
