/*
 * Checks that attribute values in a geodatabase keep a configured number of decimal places.
 * Execute runs each rule: it parses the rule's parameters, then CheckDigitValue loads two sheets
 * of the Excel template into the two DataTable fields, opens the workspace at the data source path
 * and passes each configured layer to CheckDigits. CheckDigits matches a layer's field rows to the
 * decimal-place sheet by rule name, reads the non-null values and reports any value that keeps a
 * fraction after being scaled by 10 to the power of the configured digits. Findings collect in
 * RecordCollection, which Execute writes once per rule; CurrentCheckRule and
 * CurrentCheckDataSource must be set first, because every record refers to them.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Geo;
using DRAMELIO.Data.Office;

namespace DRAMELIO.Table.DigitValueCheck
{
    /// <summary>
    /// 检查属性取值是否符合小数位要求
    /// </summary>
    [OperatorAttribute("张明", "小数位检查", "68950218-2a88-4ffd-ab46-82a2fbc01552", "F01", "/", Category = "属性值定义类算子", Remark = @"检查属性字段值小数位数是否符合要求。")]
    public class DigitValueCheck : CheckOperator
    {
        /// <summary>
        /// 规则文件路径
        /// </summary>
        [ParameterAttribute("属性值定义模板", typeof(string), "属性值定义", "按照规定格式定义了每一个图层字段的检查项，格式为Excel（监测属性配置模板）"
        , enumParameterType.File, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [ParameterDefaultValueAttribute("*.xlsx")]
        public string DefineTemplateFile { get; set; }

        /// <summary>
        /// Rows of the template's "图层字段" sheet, one per layer field, holding the layer name, field
        /// name and a decimal-place rule list; loaded by ReadCheckConfigSheet and read by
        /// CheckDigits.
        /// </summary>
        DataTable mAllFieldConfigTable;
        /// <summary>
        /// Rows of the template's "小数位" sheet, each holding a rule name, the digit count in "内容",
        /// an optional where-clause in "过滤条件" and a value to skip in "忽略检查值"; CheckDigits looks
        /// these up by the names listed in the field sheet.
        /// </summary>
        DataTable mDigitValueConfigTable;

        /// <summary>
        /// 检查配置中各图层字段的取值小数位数是否符合要求。
        /// </summary>
        /// <returns></returns>
        public bool CheckDigitValue()
        {
            // Any exception below ends this rule with a warning record and a false result, so
            // Execute adds no "没有错误" record for it.
            try
            {
                Log(enumOperatorState.Running, enumMessageType.Info, "开始读取字段配置...", 5);
                // The field sheet is checked for null because ReadCheckConfigSheet leaves it null
                // when the template file does not exist.
                ReadCheckConfigSheet();
                if (this.mAllFieldConfigTable == null)
                {
                    Log(enumOperatorState.Running, enumMessageType.Error, "图层字段配置读取失败", 5);
                    RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.AttrError, "图层字段配置读取失败。"));
                    return false;
                }

                Log(enumOperatorState.Running, enumMessageType.Info, "开始读取小数位配置...", 15);
                // Loaded only after the field sheet succeeded; a null table here stops the rule
                // before the workspace is opened.
                ReadDigitConfigSheet();
                if (this.mDigitValueConfigTable == null)
                {
                    Log(enumOperatorState.Running, enumMessageType.Error, "小数位配置读取失败", 15);
                    RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.AttrError, "小数位配置读取失败。"));
                    return false;
                }

                Log(enumOperatorState.Running, enumMessageType.Info, "开始读取检查数据...", 25);
                // The ComReleaser releases the COM factory and workspace registered with it when
                // the using block ends, including when an exception escapes to the catch.
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(base.CurrentCheckDataSource.FullPath);
                    comReleaser.ManageLifetime(workspaceFactory);
                    IWorkspace workspace = workspaceFactory.OpenWorkspace(base.CurrentCheckDataSource.FullPath);
                    comReleaser.ManageLifetime(workspace);

                    DatasetCache dsCache = workspace.CacheDataset();

                    Log(enumOperatorState.Running, enumMessageType.Info, "正在检查...", 30);
                    // Layer names are taken from the field sheet and de-duplicated, so each
                    // dataset is opened once even though it has one row per field; CheckDigits
                    // then handles all of that layer's field rows.
                    var allClassNames = this.mAllFieldConfigTable.AsEnumerable().Select(t => t["图层名称"]?.ToString()).ToList();
                    allClassNames = allClassNames.Distinct().ToList();
                    foreach (var className in allClassNames)
                    {
                        // A name is tried first as a feature class and then as a plain table, so
                        // both kinds of dataset can be configured.
                        IDataset dataset = dsCache.QueryDataset(className, esriDatasetType.esriDTFeatureClass);
                        if (dataset == null)
                            dataset = dsCache.QueryDataset(className, esriDatasetType.esriDTTable);
                        // A layer missing from the data only produces a warning and the loop moves
                        // on to the next layer.
                        if (dataset == null)
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                                enumFaultType.AttrError, "数据" + Path.GetFileName(CurrentCheckDataSource.FullPath) + "中图层" + className + "不存在，核查模板数据是否制作正确。"));
                            continue;
                        }

                        // ArcObjects feature classes also implement ITable, so feature classes and
                        // tables both reach CheckDigits; feature rows later supply their shape to
                        // the error record.
                        if (dataset is ITable)
                        {
                            RecordCollection.Add(CheckDigits(dataset as ITable));
                        }
                        else
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                                enumFaultType.AttrError, CurrentCheckDataSource.FullPath + "中名为" + className + "的数据集不是数据表，核查模板数据是否制作正确。"));
                        }
                    }

                    Log(enumOperatorState.Running, enumMessageType.Info, "规则" + base.CurrentCheckRule.Name + "执行完成。", 90);
                    workspaceFactory.UnLock();
                }

                return true;
            }
            catch (Exception ex)
            {
                var msg = "规则" + base.CurrentCheckRule.Name + "执行失败，原因：" + ex.Message;
                Log(enumOperatorState.Running, enumMessageType.Error, msg + ", 位置：" + ex.StackTrace + "。", 90);
                RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Warning, enumFaultType.AttrError, msg + "。"));
                return false;
            }
        }

        /// <summary>
        /// 检查表中配置了小数位数的字段，其取值的小数位数是否符合要求。
        /// </summary>
        /// <param name="table">待检查表</param>
        /// <returns></returns>
        public CheckRecordCollection CheckDigits(ITable table)
        {
            var records = new CheckRecordCollection();
            // Only rows for this dataset's name that have a non-blank decimal-place entry are
            // checked; other fields of the layer are skipped without a record.
            foreach (var fieldRow in this.mAllFieldConfigTable.AsEnumerable().Where(v => v["图层名称"].Equals(((IDataset)table).Name) && !string.IsNullOrWhiteSpace(v["小数位数"]?.ToString())))
            {
                string fieldName = fieldRow["字段名称"]?.ToString();
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                        enumFaultType.AttrError, "配置文件中图层" + ((IDataset)table).Name + "字段名称有空项。"));
                    continue;
                }

                // FindField returns a negative index when the field does not exist, which is
                // reported as a warning instead of failing the later row reads.
                int fieldIndex = table.Fields.FindField(fieldName);
                if (fieldIndex < 0)
                {
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                        enumFaultType.AttrError, "图层" + ((IDataset)table).Name + "中不存在字段" + fieldName + "。"));
                    continue;
                }

                var digitConfig = fieldRow["小数位数"]?.ToString();
                if (string.IsNullOrWhiteSpace(digitConfig)) continue;

                // Rule names are split on both the ASCII ";" and the full-width "；"; for example
                // "A；B" yields the two rules A and B, and empty pieces from doubled separators are
                // dropped.
                var digitRules = digitConfig.Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);

                IField field = table.Fields.Field[fieldIndex];
                // Only double, single and string fields are checked; integer, date and other types
                // are reported as unsupported, because their values cannot carry a decimal part to
                // test.
                if (field.Type != esriFieldType.esriFieldTypeDouble && field.Type != esriFieldType.esriFieldTypeSingle && field.Type != esriFieldType.esriFieldTypeString)
                {
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                        enumFaultType.AttrError, "图层" + ((IDataset)table).Name + "中字段" + fieldName + "类型为“" + field.Type.ToZhCn() + "”，无法检查小数位数。"));
                    continue;
                }

                // Single fields get a wider tolerance of 1e-6 because values read from a
                // single-precision float carry less precision; double and string fields use 1e-12.
                var tolerance = field.Type == esriFieldType.esriFieldTypeSingle ? 1e-6m : 1e-12m;
                IQueryFilter queryFilter = new QueryFilter();
                // The OID field is requested with the value so error records can name the row via
                // row.OID.
                if (table.HasOID) queryFilter.AddField(table.OIDFieldName);
                queryFilter.AddField(fieldName);
                queryFilter.WhereClause = fieldName + " IS NOT NULL";

                // Builds a DataTable.Select expression with single quotes doubled; rules A and B
                // give "规则 in ('A','B')". Several matching rows mean the field is checked once per
                // row, each with its own filter and digit count.
                var digitConfigs = mDigitValueConfigTable.Select("规则 in ('" + string.Join("','", digitRules.Select(v => v.Replace("'", "''"))) + "')");
                // When no rule row matches, a warning is added and the loop below runs zero times,
                // so the field is not checked.
                if (digitConfigs.Count() < 1)
                {
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                        enumFaultType.AttrError, "配置表中未获取到小数位为【" + digitConfig + "】的相关配置”，无法检查小数位数。"));
                }

                foreach (var item in digitConfigs)
                {
                    // The where-clause is reset for every rule row because the previous row's
                    // filter was folded into it; without this, filters from earlier rows would
                    // nest into later queries.
                    queryFilter.WhereClause = fieldName + " IS NOT NULL";
                    var filterExp = item["过滤条件"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(filterExp))
                    {
                        // The filter is wrapped in parentheses so an OR inside it cannot bind
                        // across the IS NOT NULL condition.
                        queryFilter.WhereClause = "(" + filterExp + ") AND (" + queryFilter.WhereClause + ")";
                    }

                    var contentDigitStr = item["内容"].ToString();
                    // "内容" must hold an integer; a non-numeric or empty entry throws here and the
                    // catch in CheckDigitValue ends the whole rule.
                    var contentDigit = Convert.ToInt32(contentDigitStr);
                    // With 2 digits, multiple is 100, so a value passes only if value times 100 is
                    // a whole number.
                    var multiple = (int)Math.Pow(10, contentDigit);

                    var ignoreConfig = item["忽略检查值"]?.ToString();

                    foreach (var row in table.QueryRow(queryFilter, true))
                    {
                        try
                        {
                            var value = row.Value[fieldIndex];
                            // Null values are already excluded by the where-clause; this guard
                            // also skips any null that still comes back.
                            if (value == null || value == DBNull.Value)
                            {
                                continue;
                            }

                            if (!string.IsNullOrWhiteSpace(ignoreConfig))
                            {
                                // The skip value is compared to the value's string form exactly,
                                // so "0" does not match a double that prints as "0.0" or
                                // differently.
                                if (value.ToString() == ignoreConfig) continue;
                            }


                            // The value is parsed into decimal, so the scaling and flooring below
                            // are done in decimal arithmetic.
                            var isConvertDecimal = decimal.TryParse(row.Value[fieldIndex].ForceToString(false),
                                out var value_decimal);

                            if (isConvertDecimal)
                            {
                                // With 2 digits, 3.14 becomes 314.00 with floor 314 and delta 0,
                                // which passes; 3.145 becomes 314.5 with delta 0.5, which is
                                // reported. For negatives, -3.145 becomes -314.5 with floor -315,
                                // and the delta is also 0.5.
                                var value_lx_decimal = value_decimal * multiple;
                                var value_lx_decimal_floor_decimal = Math.Floor(value_lx_decimal);
                                var value_abs_delta_decimal = Math.Abs(value_lx_decimal - value_lx_decimal_floor_decimal);
                                if (value_abs_delta_decimal > tolerance)
                                {
                                    var shape = row is IFeature ? (row as IFeature).Shape : null;
                                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                        enumFaultType.AttrError,
                                        $"小数位数错误：图层{((IDataset)table).Name}要素{row.OID}字段[{fieldName}={row.Value[fieldIndex]}]的小数位数错误，应保留{contentDigit}位，请排查!", enumCheckLevel.items, shape));
                                }
                            }
                            else
                            {
                                // A value that does not parse as a decimal, such as non-numeric
                                // text in a string field, is reported as an error rather than
                                // skipped.
                                var shape = row is IFeature ? (row as IFeature).Shape : null;
                                records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                    enumFaultType.AttrError,
                                    $"小数位数错误：图层{((IDataset)table).Name}要素{row.OID}字段[{fieldName}={row.Value[fieldIndex]}]无法转换位浮点，请排查!", enumCheckLevel.items, shape));
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception on one row becomes a warning for that row, and the
                            // remaining rows are still checked.
                            records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                                               enumFaultType.AttrError,
                                               $"图层{((IDataset)table).Name}要素{row.OID}字段[{fieldName}={row.Value[fieldIndex]}]值无法转换为浮点数(原因为：{ex.Message})，无法检查小数位数。"));
                        }

                    }
                }
            }

            return records;
        }

        /// <summary>
        /// 读取属性值定义模板
        /// </summary>
        public void ReadCheckConfigSheet()
        {
            // Reset first so that a missing template file leaves the table null, which
            // CheckDigitValue treats as a read failure.
            this.mAllFieldConfigTable = null;
            if (File.Exists(this.DefineTemplateFile))
            {
                this.mAllFieldConfigTable = ExcelHelper.ImportExcel(this.DefineTemplateFile, "图层字段", true);
            }
        }

        /// <summary>
        /// 读取小数位配置模板
        /// </summary>
        public void ReadDigitConfigSheet()
        {
            if (File.Exists(this.DefineTemplateFile))
            {
                this.mDigitValueConfigTable = ExcelHelper.ImportExcel(this.DefineTemplateFile, "小数位", true);
            }
        }

        #region 框架方法

        /// <summary>
        /// Rule validity rests only on whether the rule's parameters parse; the data sources are
        /// not inspected.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (base.ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // The records of each earlier rule are written before they are cleared at the start of
            // the next rule below; the last rule's records and its result are written after the loop.
            this.RecordCollection.Clear();
            this.CurrentCheckDataSource = checkDataSource;
            bool checkSuccessfully = false;
            try
            {
                foreach (ICheckRule rule in ruleCollection)
                {
                    // Set to true for each rule and then replaced by CheckDigitValue's result;
                    // when parameter parsing fails it stays true, but the error record added there
                    // prevents the "没有错误" record. Only the last rule's outcome reaches the block
                    // after the loop.
                    checkSuccessfully = true;
                    this.CurrentCheckRule = rule;
                    this.CurrentCheckDataSource = checkDataSource;

                    // Records left by the previous rule are written before being cleared, so each
                    // rule's findings go out separately.
                    if (this.RecordCollection.RecordCount > 0) this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info,
                        "规则" + this.CurrentCheckRule.Name + "开始检查...", 1);

                    string errorMessage;
                    if (this.ParseRuleParameter(rule, out errorMessage))
                    {
                        // 检查小数位数的正确性，注意浮点值误差
                        checkSuccessfully = this.CheckDigitValue();
                    }
                    else
                    {
                        string msg = "参数解析异常，原因：" + errorMessage;
                        CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.AttrError, msg, enumCheckLevel.items);
                        this.RecordCollection.Add(record);
                        this.Log(this.CurrentCheckDataSource, rule, enumOperatorState.Error, enumMessageType.Warning, msg, 90);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here stops the remaining rules; checkSuccessfully keeps its last
                // value, and the warning added here means no "没有错误" record is added after it.
                string msg = this.CurrentCheckRule.Name + "检查异常，原因：" + ex.Message;
                CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Warning,
                    enumFaultType.AttrError, msg + "。", enumCheckLevel.items);
                this.RecordCollection.Add(record);
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error,
                    msg + "，位置：" + ex.StackTrace + "。", 90);
            }

            #region 添加检查成功，但没有错误的记录，方便将文本文件统一转换为Excel

            // The last rule always ends with at least one record: its findings, "没有错误" when it
            // succeeded with none, or a generic error record when it failed without leaving one.
            if (checkSuccessfully)
            {
                if (RecordCollection.RecordCount == 0)
                {
                    string msg = "没有错误";
                    var record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                        enumRecordType.Ok, enumFaultType.AttrError, msg);
                    this.RecordCollection.Add(record);
                }
            }
            else
            {
                if (RecordCollection.RecordCount == 0)
                {
                    string msg = "检查异常结束，请参考日志获取异常信息";
                    var record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                        enumRecordType.Error, enumFaultType.AttrError, msg, enumCheckLevel.items);
                    this.RecordCollection.Add(record);
                }
            }

            #endregion

            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Closed, enumMessageType.Info,
                "规则" + this.CurrentCheckRule.Name + "检查结束", 100);

            // The last rule's records are written and then cleared, so nothing is carried into the
            // next data source.
            this.CheckRecordWriter.Write(this.RecordCollection);
            // Clearing here matters because Execute runs once per data source and reuses the same
            // collection.
            this.RecordCollection.Clear();
        }

        #endregion
    }
}
