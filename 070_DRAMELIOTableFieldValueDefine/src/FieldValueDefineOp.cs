/*
 * Checks attribute values against an Excel template for each rule. Execute reads three containers
 * from the template: field definitions, per-field domain assignments and value domains. It then
 * opens the data source's workspace and runs CheckDigits and CheckDomain on each table named in
 * the field definitions. CheckDomain builds a condition that leaves out rows holding the field's
 * default value, then hands each assigned domain to CheckEnumDomain, CheckRangeDomain or
 * CheckRegexDomain by its type. Every check returns its own record collection, which is merged
 * into RecordCollection and written once per rule. The check methods read the containers that
 * Execute loads, so they assume a successful load first.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Extension;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Check.StructureDef;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Table.FieldValueDefine
{
    /// <summary>
    /// 属性值定义检查
    /// </summary>
    [Operator("王明", "非法属性值检查", "429b8552-f006-49da-b126-7137d5872acd", "F01", "/",
       Category = "属性值定义" ,
       Remark = "检查不符属性值定义模板规定的非法属性值记录")]
    [Version(Creator = "王明", Date = "20210420", Description = "新增检查数值型字段的小数位数(只能检查位数多余规定的情况)、属性值域检查(支持特定条件下的值域)")]
    [Version(Creator = "李华", Date = "20220413", Description = "修改问题：未写出日志")]
    [Version(Creator = "赵强", Date = "20220413", Description = "修改问题：模板验证、检查日志")]
    [Version(Creator = "赵强", Date = "20240604", Description = "修改问题：检查意见描述修改")]
    [Version(Creator = "孙伟", Date = "20240604", Description = "修改问题：输出有筛选条件的具体枚举值信息")]
    [Version(Creator = "孙伟", Date = "20240617", Description = "修改问题：增加检查枚举值组合情况")]

    public class FieldValueDefineOp : CheckOperator
    {
        /// <summary>
        /// Domain assignments indexed by table and field name; CheckDomain enumerates them per
        /// field. Rebuilt for every rule in Execute.
        /// </summary>
        private FieldDomainDefContainer mDomainDefContainer;
        /// <summary>
        /// Value domains indexed by domain name and type; CheckDomain checks each assignment
        /// against it and reports names it does not contain.
        /// </summary>
        private ValueDomainContainer mDomainContainer;
        /// <summary>
        /// Field definitions from the template; its TableNames decides which datasets Execute
        /// visits, and CheckDigits and CheckDomain take digits, null permission, value type and
        /// default value from it.
        /// </summary>
        private FieldDefContainer mFieldDefContainer;

        #region 公共属性

        /// <summary>
        /// Path of the Excel template; all three containers load from this one file, again for
        /// every rule in Execute.
        /// </summary>
        [Parameter("合法属性值定义模板", typeof(string), "属性值定义",
            "按照规定格式定义了每一个字段的缺省值、值域的Excel文件,不符合定义的值即为非法值", enumParameterType.CheckOpenFile,
            CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue("*.xlsx")]
        public string DefineTemplateFile { get; set; }
        #endregion

        #region 检查方法重载
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity depends entirely on the base class's ParseRuleParameter; template content
            // and workspace are not checked here, so their failures appear later in Execute as
            // Fatal records.
            return ParseRuleParameter(checkRule, out errorMsg);
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Every exit from the loop body writes RecordCollection and moves to the next rule, so
            // a failure ends only the rule in hand.
            foreach (var r in ruleCollection)
            {
                #region 规则参数检查

                CurrentCheckRule = r;
                CurrentCheckDataSource = checkDataSource;
                // Cleared per rule so records of the previous rule are not written a second time
                // with this one.
                RecordCollection.Clear();
                if (!CheckRuleValidity(r, allCheckDataSources, out string msg))
                {
                    // A rule that fails to parse gets one Fatal record and none of the template or
                    // data work below.
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fatal, enumFaultType.Required, "解析规则失败，原因：" + msg + "。"));
                    CheckRecordWriter.Write(RecordCollection);
                    continue;
                }
                Log(enumOperatorState.Running, enumMessageType.Process, "开始检查...", 10);
                try
                {
                    Log(enumOperatorState.Running, enumMessageType.Process,
                        "开始读取属性值域定义信息...", 15);
                    // New containers are created per rule, so nothing from an earlier rule's load
                    // stays in them.
                    mDomainDefContainer = new FieldDomainDefContainer();
                    // Each of the three template loads that follows skips only the current rule
                    // when it fails. Its records written up to that point are still sent out.
                    mDomainDefContainer.LoadFromExcel(DefineTemplateFile);
                }
                catch (Exception exp)
                {
                    var message = "读取属性值域定义信息失败，原因：" + exp.Message + "。";
                    Log(enumOperatorState.Running, enumMessageType.Error, message + "。", 15);
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, r, enumRecordType.Fatal, enumFaultType.Required, message + "。"));
                    CheckRecordWriter.Write(RecordCollection);
                    Log(enumOperatorState.Running, enumMessageType.Process, "规则" + r.Name + "执行完成。", 100);
                    continue;
                }

                try
                {
                    Log(enumOperatorState.Running, enumMessageType.Process,
                        "开始读取属性值域...", 15);
                    mDomainContainer = new ValueDomainContainer();
                    mDomainContainer.LoadFromExcel(DefineTemplateFile);
                }
                catch (Exception exp)
                {
                    var message = "读取属性值域失败，原因：" + exp.Message;
                    Log(enumOperatorState.Running, enumMessageType.Error, message + "。", 15);
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, r, enumRecordType.Fatal, enumFaultType.Required, message + "。"));
                    CheckRecordWriter.Write(RecordCollection);
                    Log(enumOperatorState.Running, enumMessageType.Process, "规则" + r.Name + "执行完成。", 100);
                    continue;
                }

                try
                {
                    Log(enumOperatorState.Running, enumMessageType.Process,
                        "开始读取字段定义信息...", 20);
                    mFieldDefContainer = new FieldDefContainer();
                    mFieldDefContainer.LoadFromExcel(DefineTemplateFile);
                }
                catch (Exception exp)
                {
                    var message = "读取字段定义信息失败，原因：" + exp.Message;
                    // Only this failure logs the stack trace; the record itself carries just the
                    // message.
                    Log(enumOperatorState.Running, enumMessageType.Error, message + ", 位置：" + exp.StackTrace + "。", 20);
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, r, enumRecordType.Fatal, enumFaultType.Required, message + "。"));
                    CheckRecordWriter.Write(RecordCollection);
                    Log(enumOperatorState.Running, enumMessageType.Process, "规则" + r.Name + "执行完成。", 100);
                    continue;
                }
                try
                {
                    Log(enumOperatorState.Running, enumMessageType.Process,
                        "开始读取检查数据...", 25);
                    // ComReleaser frees the factory and workspace registered with ManageLifetime
                    // when the block ends, also when an exception leaves it for the catch below.
                    using (var releaser = new ESRI.ArcGIS.ADF.ComReleaser())
                    {
                        IWorkspaceFactory workspaceFactory =
                            WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        releaser.ManageLifetime(workspaceFactory);
                        IWorkspace workspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                        releaser.ManageLifetime(workspace);
                        // The cache answers the per-table name lookups in the loop below.
                        DatasetCache datasetCache = workspace.CacheDataset();

                        #region 检查要素类与字段定义是否有冲突

                        Log(enumOperatorState.Running, enumMessageType.Process,
                            "正在检查...", 30);
                        // Only tables named in the field definitions are visited; a table that
                        // appears only in the domain assignments is never checked.
                        foreach (var tableName in mFieldDefContainer.TableNames)
                        {
                            // Looked up first as a feature class and then as a plain table, so a
                            // template name matches either kind.
                            IDataset dataset = datasetCache.QueryDataset(tableName, esriDatasetType.esriDTFeatureClass);
                            if (dataset is null)
                                dataset = datasetCache.QueryDataset(tableName, esriDatasetType.esriDTTable);
                            if (dataset is null)
                            {
                                // A missing dataset yields a Fatal record and the loop goes on
                                // with the next template table.
                                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.Fatal, enumFaultType.Required,
                                    "数据" + System.IO.Path.GetFileName(checkDataSource.FullPath) + "中图层" + tableName +
                                    "不存在，核查模板数据是否制作正确。"));
                                continue;
                            }

                            // In ArcObjects a feature class also implements ITable, so feature
                            // classes found above go through this branch; the else branch reports
                            // datasets of other kinds.
                            if (dataset is ITable)
                            {
                                // Both checks return collections merged into RecordCollection;
                                // Fatal records from them count too, so any template problem
                                // prevents the OK record below.
                                RecordCollection.Add(CheckDigits(dataset as ITable));
                                RecordCollection.Add(CheckDomain(dataset as ITable));
                                continue;
                            }
                            else
                                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.Fatal, enumFaultType.Required,
                                    checkDataSource.FullPath + "中名为" + tableName + "的数据集不是数据表，核查模板数据是否制作正确。"));
                        }

                        Log(enumOperatorState.Running, enumMessageType.Process,
                            "开始输出检查记录...", 90);
                        // The OK record is written only when no check, of any severity, added a
                        // record for this rule.
                        if (RecordCollection.RecordCount < 1)
                        {
                            RecordCollection.Add(CheckRecord.Create(checkDataSource, r, enumRecordType.OK, enumFaultType.Required, "没有错误。"));
                        }
                        CheckRecordWriter.Write(RecordCollection);
                        Log(enumOperatorState.Running, enumMessageType.Process,
                            "输出检查记录完成。", 95);
                        Log(enumOperatorState.Running, enumMessageType.Process, "规则" + r.Name + "执行完成。", 100);
                        // Releases the workspace lock after the records are written, still inside
                        // the ComReleaser block.
                        WorkspaceFactoryExt.UnLock(workspaceFactory);

                        #endregion
                    }
                }
                catch (Exception exp)
                {
                    // Any failure while opening or checking the data becomes one Fatal record;
                    // records gathered before the failure are written with it.
                    var message = "规则" + r.Name + "执行失败，原因：" + exp.Message;
                    Log(enumOperatorState.Running, enumMessageType.Error, message + ", 位置：" + exp.StackTrace + "。",
                        90);
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, r, enumRecordType.Fatal, enumFaultType.Required, message + "。"));
                    CheckRecordWriter.Write(RecordCollection);
                    Log(enumOperatorState.Running, enumMessageType.Process, "规则" + r.Name + "执行完成。", 100);
                    continue;
                }
                #endregion
            }
        }
        #endregion

        #region 属性值定义检查
        /// <summary>
        /// Reports floating-point values that carry more decimal places than the template's digit
        /// count for their field. A missing field or a non-float field yields a Fatal record
        /// instead of a row scan.
        /// </summary>
        public CheckRecordCollection CheckDigits(ITable table)
        {
            CheckRecordCollection records = new CheckRecordCollection();
            // Takes this table's template fields of value type 3 or 4 whose Digits is 0 or more;
            // fields with a negative Digits are not checked.
            var digitFields = from v in mFieldDefContainer
                              let tableName = table.As<IDataset>().Name
                              let valueType = (int)v.ValueType
                              where v.TableName.Equals(tableName) && (valueType == 3 || valueType == 4) && v.Digits > -1
                              select v;

            #region 检查
            foreach (var d in digitFields)
            {
                //检查是否存在
                var findex = table.Fields.FindField(d.Name);
                // FindField returns -1 when the name is absent; that is reported and the next
                // definition is tried.
                if (findex < 0)
                {
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fatal, enumFaultType.Required, "图层" + table.As<IDataset>().Name + "中不存在字段" + d.Name + "。"));
                    continue; //不存在，进入下条
                }
                var field = table.Fields.Field[findex];
                // The scaling test below only applies to Single and Double fields; other types are
                // reported once and skipped.
                if (field.Type != esriFieldType.esriFieldTypeDouble && field.Type != esriFieldType.esriFieldTypeSingle)
                {
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fatal, enumFaultType.Required, "图层" + table.As<IDataset>().Name + "中字段" + d.Name + "类型为“" + field.Type.ToZhCn() + "”，无法检查小数位数。"));
                    continue; //检查的字段类型不为单精度、双精度，进入下条
                }
                // Tolerance for the remainder computed below, so tiny binary rounding residue is
                // not reported; Single gets the coarser 1E-6 for its fewer significant digits.
                decimal precision = (field.Type == esriFieldType.esriFieldTypeSingle) ? Convert.ToDecimal(1E-6) : Convert.ToDecimal(1E-12);
                //判断位数是否满足规定
                var filter = new QueryFilterClass();
                if (table.HasOID)
                    filter.AddField(table.OIDFieldName);
                filter.AddField(d.Name);
                // Only rows whose OID and field value are both non-null are read.
                filter.WhereClause = table.OIDFieldName + " IS NOT NULL AND " + d.Name + " IS NOT NULL";
                // Scale factor 10^Digits; for Digits = 2 it is 100, for Digits = 0 it is 1.
                int tenMultiple = (int)Math.Pow(10, d.Digits);
                foreach (var row in table.QueryRow(filter, true))
                {
                    try
                    {
                        object val = row.Value[findex];
                        if (val is null || val == DBNull.Value) //当字段值为NULL
                        {
                            if (d.AllowNull) //允许为空
                            {
                                continue; //进入下条
                            }
                        }
                        decimal fielddVal = Convert.ToDecimal(row.Value[findex]);
                        // Scaling moves the allowed decimals to the left of the point. For Digits
                        // = 2 and 3.14159: 314.159, floor 314, remainder 0.159 > tolerance, so an
                        // error; 3.14 gives 314, remainder 0, no record.
                        decimal dne = fielddVal * tenMultiple;
                        decimal floorValue = Math.Floor(dne);
                        var calcPrecision = Math.Abs(dne - floorValue);
                        if (calcPrecision > precision)
                        {
                            // Features attach their shape to the record; plain table rows pass
                            // null.
                            var geom = row is IFeature ? (row as IFeature).Shape : null;
                            records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.Error, enumFaultType.Required,
                                string.Format("小数位数错误：图层{0}要素{1}字段[{2}={3}]的小数位数错误，应保留{4}位，请排查!",
                                table.As<IDataset>().Name, row.OID, d.Name, row.Value[findex], d.Digits), 1, geom));
                        }
                    }
                    catch (Exception exp)
                    {
                        // A value that cannot become a decimal gives a Fatal record for that row
                        // only; the scan continues.
                        records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Fatal, enumFaultType.Required,
                            string.Format("图层{0}要素{1}字段[{2}={3}]值无法转换为浮点数(原因为：{4})，无法检查小数位数。",
                            table.As<IDataset>().Name, row.OID, d.Name, row.Value[findex], exp.Message)));
                    }
                }
            }
            #endregion
            return records;
        }

        /// <summary>
        /// For every custom field of the table, looks up its domain assignments, builds defaultSQL
        /// from the field definition and runs the check matching each domain's type. A field can
        /// have several assignments, each producing its own records.
        /// </summary>
        public CheckRecordCollection CheckDomain(ITable table)
        {
            CheckRecordCollection records = new CheckRecordCollection();
            var tableName = table.As<IDataset>().Name;
            for (int fieldIndex = 0; fieldIndex < table.Fields.FieldCount; fieldIndex++)
            {
                //检查特定的字段
                var field = table.Fields.Field[fieldIndex];
                if (!field.IsCustom())
                    continue;
                // The workspace-specific SQL name is used in the default conditions built below.
                var sqlField = field.GetSQLName(table.As<IDataset>().Workspace);
                foreach (var domainDef in mDomainDefContainer[tableName, field.Name])
                {
                    // An assignment naming a domain absent from the domain container is reported
                    // Fatal and skipped; other assignments of the field still run.
                    if (!mDomainContainer.Contains(domainDef.DomainName, domainDef.DomainType))
                    {
                        records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Fatal, enumFaultType.Required,
                            "值域模板定义异常，图层" + tableName + "字段" + domainDef.FieldName +
                            "的（" + domainDef.DomainType.ToDisplayName() + "）值域" + domainDef.DomainName + "未定义。"));
                        continue;

                    }
                    #region 确定缺省值兼容的检查条件表达式

                    // defaultSQL describes rows not holding the default value; the range and regex
                    // checks AND it into their queries.
                    FieldDef fieldDef = mFieldDefContainer[tableName, field.Name];
                    string defaultSQL;
                    if (fieldDef is null)
                    {
                        // Without a field definition the condition only asks for an OID above -1,
                        // so it does not narrow rows by the field's value.
                        defaultSQL = table.OIDFieldName + " > -1";
                        Log(enumOperatorState.Running, enumMessageType.Warning, "字段定义模板中没有为图层" + tableName + "定义" + field.Name + "字段，无法检查缺省值。", 50);
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(fieldDef.DefaultValue.ForceToString()))
                        {
                            // Value types below 5 get a numeric default comparison; the others are
                            // compared as text.
                            if ((int)fieldDef.ValueType < 5)
                            {
                                double defVal;
                                // With default "0": AllowNull true gives "(F <> 0 AND F IS NOT
                                // NULL)", false gives "F <> 0", where F is the SQL field name.
                                if (double.TryParse(fieldDef.DefaultValue.ForceToString(), out defVal))
                                    defaultSQL = fieldDef.AllowNull ? string.Format("({0} <> {1} AND {2} IS NOT NULL)", sqlField, defVal, sqlField) : string.Format("{0} <> {1}", sqlField, defVal);
                                else
                                {
                                    // A default that does not parse as a number falls back to
                                    // leaving out only NULL rows.
                                    defaultSQL = sqlField + " IS NOT NULL";
                                    Log(enumOperatorState.Running, enumMessageType.Warning, "字段定义模板中图层" + tableName + "字段" + field.Name + "的缺省值定义与字段数据类型不兼容，将使用NULL作为缺省值。", 50);
                                }
                            }
                            else //处理字符串判断条件特殊情况
                            {
                                string strDefVal = fieldDef.DefaultValue.ForceToString();
                                // The keyword NULL, in any case, marks NULL as the default, so
                                // only non-null rows stay.
                                if (strDefVal.ToUpper().Equals("NULL"))
                                    defaultSQL = sqlField + " IS NOT NULL";
                                else
                                {
                                    // The keyword EMPTY stands for the empty string; otherwise
                                    // quotes are doubled, so a default O'K becomes 'O''K', giving
                                    // "F <> 'O''K'" when nulls are not allowed.
                                    strDefVal = strDefVal.ToUpper().Equals("EMPTY") ? "" : strDefVal.Replace("'", "''");
                                    defaultSQL = fieldDef.AllowNull ? string.Concat("(", sqlField, " <> '", strDefVal, "' AND ", sqlField, " IS NOT NULL)") : string.Concat(sqlField, " <> '", strDefVal, "'");
                                }
                            }
                        }
                        else
                            defaultSQL = table.OIDFieldName + " > -1";
                    }
                    #endregion
                    // The enum check builds its own condition and does not receive defaultSQL; the
                    // range and regex checks do.
                    var valDomain = mDomainContainer[domainDef.DomainName, domainDef.DomainType];
                    if (valDomain.Type == enumValueDomainType.Enum)
                        records.Add(CheckEnumDomain(table, field, domainDef.Filter, valDomain as EnumValueDomain, domainDef.FaultDescription));
                    if (valDomain.Type == enumValueDomainType.Range)
                        records.Add(CheckRangeDomain(table, field, domainDef.Filter, valDomain as RangeValueDomain, defaultSQL, domainDef.FaultDescription));
                    if (valDomain.Type == enumValueDomainType.RegEx)
                        records.Add(CheckRegexDomain(table, field, fieldIndex, domainDef.Filter, valDomain as RegexValueDomain, defaultSQL, domainDef.FaultDescription));
                }
            }
            return records;
        }

        /// <summary>
        /// 枚举值域检查
        /// </summary>
        /// <param name="table">要检查的属性表</param>
        /// <param name="field">要检查的字段</param>
        /// <param name="filter">检查表达式</param>
        /// <param name="enumValueDomain">用来检查的枚举值域</param>
        /// <returns></returns>
        public CheckRecordCollection CheckEnumDomain(ITable table, IField field, string filter, EnumValueDomain enumValueDomain, string faultDescription)
        {

            CheckRecordCollection records = new CheckRecordCollection();
            var tableName = table.As<IDataset>().Name;



            // An empty domain yields no records.
            if (enumValueDomain.ValueCount < 1)
                return records;

            //SQL分隔符
            var spliter = field.IsNumeric() ? "" : "'";
            //值是否允许为null
            var allowNull = enumValueDomain.FirstOrDefault(e => e.Value == "NULL") != null;
            //规定值
            var enumVals = (from e in enumValueDomain
                                where e.Value != "NULL"
                                select spliter + e.Value?.Replace("'", "''") + spliter).ToArray();
            #region 调整可输出具体信息的枚举值为通式
            // A '…' entry switches on combination mode, checked below: values made of
            // '/'-separated allowed parts are accepted. It only matches as a quoted text value,
            // and it is removed from the list used in the SQL.
            var isHaveSlash = false;
            if (enumVals.Contains("'…'"))
            {
                isHaveSlash = true;
                var enumValsList = enumVals.ToList();
                enumValsList.Remove("'…'");
                enumVals = enumValsList.ToArray();
            }
            #endregion

            // When the domain held only NULL or '…', there is no list to test against and nothing
            // is reported.
            if (enumVals.Length < 1)
                return records;

            // For text values A and B this is "('A','B')"; for numeric values 1 and 2 it is
            // "(1,2)".
            string notIn = "(" + string.Join(",", enumVals) + ")";

            //要检查的式子（查询语句WHERE部分）
            string defaultSQL = allowNull ? field.Name + " NOT IN " + notIn + " AND " + field.Name + " IS NOT NULL" : field.Name + " NOT IN " + notIn + " OR " + field.Name + " IS NULL";
            // A non-empty filter limits the check to rows it selects, e.g. "(KIND = 1) AND (F NOT
            // IN ('A','B') OR F IS NULL)"; without NULL in the domain, NULL rows are reported.
            defaultSQL = string.IsNullOrWhiteSpace(filter) ? defaultSQL : "(" + filter + ") AND (" + defaultSQL + ")";
            var cd = new QueryFilterClass();
            if (table.HasOID)
                cd.AddField(table.OIDFieldName);
            cd.AddField(field.Name);
            cd.WhereClause = defaultSQL;
            // Counts offending rows per distinct value so one record is written per value, not per
            // row.
            var dict = new Dictionary<string, int>();
            foreach (var row in table.QueryRow(cd, true))
            {
                object val = row.GetValue(field.Name);
                string valStr = val.ForceToString();
                // NULL, empty text and whitespace-only text get readable placeholder labels before
                // counting.
                valStr = (val is null) ? "NULL" : string.IsNullOrEmpty(valStr) ? "空文本" : string.IsNullOrWhiteSpace(valStr) ? "一个或多个空字符" : valStr;
                if (dict.ContainsKey(valStr))
                    dict[valStr] += 1;
                else
                    dict[valStr] = 1;
            }
            foreach (var v in dict.Keys)
            {
                #region 调整可输出具体信息的枚举值为通式
                // In combination mode a value is skipped when every '/' part is an allowed value
                // and no part repeats. With A and B allowed: "A/B" passes, "A/A" and "A/C" are
                // reported, as is any value with no slash that failed the SQL test.
                if (isHaveSlash)
                {
                    var splitVs = v.Split('/');
                    var isOut = false;
                    var distinctList = new List<string>();
                    foreach (var splitV in splitVs)
                    {
                        if (!enumVals.Contains("'" + splitV.Replace("'", "''") + "'"))
                        {
                            isOut = true;
                            break;
                        }
                        if (distinctList.Contains(splitV))
                        {
                            isOut = true;
                            break;
                        }
                        distinctList.Add(splitV);
                    }
                    if (!isOut)
                        continue;
                }
                #endregion
                var lastMsgFilter = "";
                var desc = ""; //专业检查意见
                if (!string.IsNullOrWhiteSpace(faultDescription))
                {
                    // The description splits on "&&": the first part leads the message and the
                    // second replaces the closing phrase; a single part keeps the standard
                    // closing.
                    string[] msgs = faultDescription.Split(new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
                    if (msgs.Length == 1)
                    {
                        desc = msgs[0];
                        lastMsgFilter = "请排查";
                    }
                    else if (msgs.Length > 1)
                    {
                        desc = msgs[0];
                        lastMsgFilter = msgs[1];
                    }
                }
                // The filter text, when present, is shown in the message so the reader knows which
                // subset was checked.
                var desc1 = string.IsNullOrWhiteSpace(filter)
                    ? $"图层{tableName}字段{field.Name}有{dict[v]}条值为“{v}”，请排查。"
                    : $"图层{tableName}（{filter}）字段{field.Name}有{dict[v]}条值为“{v}”，请排查。";
                var desc2 = string.IsNullOrWhiteSpace(faultDescription)
                    ? desc1
                    : string.IsNullOrWhiteSpace(filter)
                        ? $"{desc}图层{tableName}字段{field.Name}有{dict[v]}条值为“{v}”，{lastMsgFilter}。"
                        : $"{desc}图层{tableName}（{filter}）字段{field.Name}有{dict[v]}条值为“{v}”，{lastMsgFilter}。";
                // The record carries the row count for this distinct value.
                records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Required, desc2, dict[v]));
            }
            return records;
        }

        /// <summary>
        /// Counts rows whose value lies outside the domain's Min–Max bounds, after the optional
        /// filter and the default-value condition, and writes a single record with that count. Only
        /// numeric and date fields can be checked.
        /// </summary>
        public CheckRecordCollection CheckRangeDomain(ITable table, IField field, string filter, RangeValueDomain rangeValDomain, string defaultSQL, string faultDescription)
        {
            #region 范围值域参数定义

            CheckRecordCollection records = new CheckRecordCollection();
            if (!field.IsNumeric() && field.Type != esriFieldType.esriFieldTypeDate)
            {
                records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fatal, enumFaultType.Required,
                    "图层" + table.As<IDataset>().Name + "中字段" + field.Name + "类型为" + field.Type.ToZhCn() +
                    "，无法检查是否符合范围值域。"));
                return records;
            }

            #endregion
            var ws = table.As<IDataset>().Workspace;
            var sqlFieldName = field.GetSQLName(ws);
            var encloseSign = field.GetValEncloseSign();
            // Bounds are inclusive. With Min 0, Max 100 and an empty enclose sign this reads "F <
            // 0 OR F > 100"; the sign from GetValEncloseSign wraps each bound for the field's
            // type.
            string defRepeatSql =
                $"{sqlFieldName} < {encloseSign}{rangeValDomain.Min}{encloseSign} OR {sqlFieldName} > {encloseSign}{rangeValDomain.Max}{encloseSign}";
            // Rows holding the field's default value or matching neither condition are left out,
            // e.g. "((KIND = 1) AND (F < 0 OR F > 100)) AND F <> 0".
            string defaultRepeatSql = string.IsNullOrWhiteSpace(filter)
                ? "(" + defRepeatSql + ")" + " AND " + defaultSQL
                : "((" + filter + ") AND (" + defRepeatSql + "))" + " AND " + defaultSQL;
            // The full WHERE clause is logged with the domain name, so a wrong template expression
            // can be traced from the log.
            Log(enumOperatorState.Running, enumMessageType.Process, rangeValDomain.Name + "=" + defaultRepeatSql, 50);
            IQueryFilter qf = new QueryFilterClass();
            if (table.HasOID)
                qf.AddField(table.OIDFieldName);
            qf.AddField(field.Name);
            qf.WhereClause = defaultRepeatSql;
            // Rows are only counted here, so no per-value or per-row details are written for range
            // errors.
            var errcount = table.RowCount(qf);
            if (errcount > 0)
            {
                // A non-empty fault description replaces the standard range text after the count.
                var desc2 = string.IsNullOrWhiteSpace(faultDescription)
                    ? $"图层{table.As<IDataset>().Name}字段{field.Name}有{errcount}条值不符合要求（应在范围{rangeValDomain.Min}～{rangeValDomain.Max}内）。"
                    : $"图层{table.As<IDataset>().Name}字段{field.Name}有{errcount}条值不符合要求，{faultDescription}";
                records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Required, desc2, errcount));
            }
            return records;
        }

        //正则值域
        public CheckRecordCollection CheckRegexDomain(ITable table, IField field, int fieldIndex, string filter, RegexValueDomain regexValDomain, string defaultSQL, string faultDescription)
        {
            CheckRecordCollection records = new CheckRecordCollection();
            var tableName = table.As<IDataset>().Name;

            IQueryFilter qf = new QueryFilterClass();
            if (table.HasOID)
                qf.AddField(table.OIDFieldName);
            qf.AddField(field.Name);
            // The query only narrows by the filter and the default-value condition; the pattern is
            // tested in code below, row by row.
            qf.WhereClause = string.IsNullOrWhiteSpace(filter) ? defaultSQL : "(" + filter + ") AND " + defaultSQL;
            var dict = new Dictionary<string, int>();

            foreach (var row in table.QueryRow(qf, true))
            {
                object val = row.GetValue(field.Name);
                string valStr = val.ForceToString();
                // Date values are cut to their first 10 characters, so the pattern sees only the
                // date part of the text form.
                if (field.Type == esriFieldType.esriFieldTypeDate && valStr.Length > 10)
                {
                    valStr = valStr.Substring(0, 10);
                }

                // Placeholders replace empty or whitespace text before matching, so the pattern is
                // tested against the placeholder, not the raw value.
                valStr = valStr == null ? "NULL" : string.IsNullOrEmpty(valStr) ? "空文本" : string.IsNullOrWhiteSpace(valStr) ? "一个或多个空字符" : valStr;
                // Matching values are dropped; the rest are counted per distinct value.
                if (regexValDomain.ValueInDomain(valStr))
                    continue;
                if (dict.ContainsKey(valStr))
                    dict[valStr] += 1;
                else
                    dict[valStr] = 1;
            }
            foreach (var v in dict.Keys)
            {
                var lastMsgFilter = "";
                var desc = ""; //专业检查意见
                if (!string.IsNullOrWhiteSpace(regexValDomain.Description))
                {
                    // Here the message parts come from the domain's own description, split on "&&"
                    // the same way as in the enum check.
                    string[] msgs = regexValDomain.Description.Split(
                        new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
                    if (msgs.Length == 1)
                    {
                        desc = msgs[0];
                        lastMsgFilter = "请排查";
                    }
                    else if (msgs.Length > 1)
                    {
                        desc = msgs[0];
                        lastMsgFilter = msgs[1];
                    }
                }
                var desc1 = string.IsNullOrWhiteSpace(regexValDomain.Description)
                    ? $"图层{tableName}字段{field.Name}有{dict[v]}条值错为“{v}”，不符合规定（不满足正则表达{regexValDomain.RegexPattern}）。"
                    : $"{desc}图层{tableName}字段{field.Name}有{dict[v]}条值错为“{v}”，{lastMsgFilter}。";
                // One record per distinct failing value, carrying its row count.
                records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Required, desc1, dict[v]));
            }
            return records;
        }
        #endregion
    }
}
