/*
 * Checks attribute values in a geodatabase against regular expressions named in an Excel template,
 * and turns each failure or setup problem into a check record. Execute runs once per data source,
 * loops over the rules, and calls CheckRegularValue for each rule whose parameters parse.
 * CheckRegularValue loads two sheets from the template into shared DataTable fields, opens the
 * workspace, and passes each listed table or feature class to CheckRegular. CheckRegular reads the
 * values of each configured field and tests them against each pattern. The two Read methods must
 * run before CheckRegular, because it reads both tables without checking them for null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;

namespace DRAMELIO.Table.RegularValueCheck
{
    /// <summary>
    /// 检查表字段正则属性值算子
    /// </summary>
    [OperatorAttribute("李明", "正则检查", "a47afeeb-f1d2-4a59-b05f-85ddadb253f6", "F01", "/",
    Category = "属性值定义类算子", Remark = "检查字段属性值是否符合正则表达式要求。")]
    public class RegularValueCheck : CheckOperator
    {
        #region 字段和属性
        /// <summary>
        /// Path to the workbook that both Read methods open. The "图层字段" sheet and the "正则表达值域"
        /// sheet come from this same file.
        /// </summary>
        [ParameterAttribute("属性值定义模板", typeof(string), "属性值定义", "按照规定格式定义了每一个图层字段的检查项，格式为Excel（监测属性配置模板）",
              enumParameterType.Files, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValueAttribute("*.xlsx")]
        public string DefineTemplateFile { get; set; }

        /// <summary>
        /// These are filled from the template's field-rule and regex sheets. They are set to null
        /// when the file is missing.
        /// </summary>
        DataTable mAllFieldConfigTable;
        /// <summary>
        /// The columns used from this table are 规则, which is matched against the rule names, 内容,
        /// which holds the pattern, and 过滤条件, which is an optional extra where clause.
        /// </summary>
        DataTable mRegularValueConfigTable;

        #endregion

        #region 方法

        /// <summary>
        ///检查字段正则表达是否符合配置表括号
        /// </summary>
        /// <returns></returns>
        public bool CheckRegularValue()
        {
            // Stays false on both early returns and in the catch, and becomes true only when every
            // layer has been visited.
            bool flag = false;
            try
            {
                this.Log(enumOperatorState.开始, enumMessageType.提示, "开始读取字段配置...", 5);
                // The field sheet is read before the regex sheet. If the field sheet is missing,
                // the method returns before the second read is attempted.
                ReadCheckConfigSheet();
                // The sheets are loaded only when the template file exists. A missing file leaves
                // these tables null.
                if (mAllFieldConfigTable == null)
                {
                    this.Log(enumOperatorState.开始, enumMessageType.错误, "图层字段配置读取失败", 5);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                               enumRecordType.检查错误, enumFaultType.内部异常,
                                               "图层字段配置读取失败。"));
                    // Returns false after the error record has been added, so Execute has a record
                    // to write.
                    return flag;
                }
                this.Log(enumOperatorState.开始, enumMessageType.提示, "开始读取正则表达配置...", 15);
                ReadRegularConfigSheet();

                if (mRegularValueConfigTable == null)
                {
                    this.Log(enumOperatorState.开始, enumMessageType.错误, "正则表达配置读取失败", 15);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                               enumRecordType.检查错误, enumFaultType.内部异常,
                                               "正则表达配置读取失败。"));
                    return flag;
                }

                // Both configuration tables are known to be non-null from this point on.
                // CheckRegular depends on that.
                this.Log(enumOperatorState.开始, enumMessageType.提示, "开始读取检查数据...", 25);
                // The ComReleaser releases the workspace factory and the workspace when this block
                // ends, including when an exception is thrown.
                using (var comReleaser = new ComReleaser())
                {
                    var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                    comReleaser.ManageLifetime(workspaceFactory);
                    var workspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, CurrentCheckDataSource.FullPath);
                    comReleaser.ManageLifetime(workspace);
                    DatasetCache datasetCache = workspace.CacheDataset();
                    this.Log(enumOperatorState.开始, enumMessageType.提示, "正在检查...", 30);
                    // Several field rows usually share one layer. Distinct keeps only one copy of
                    // each name, so each layer is queried and checked only once.
                    var allTable = mAllFieldConfigTable.AsEnumerable().Select(t => t["图层名称"]?.ToString()).ToList();
                    allTable = allTable.Distinct().ToList();
                    foreach (var layerName in allTable)
                    {
                        // The name is looked up as a feature class first and then as a plain
                        // table. A name found as neither is reported and skipped.
                        var dataset = datasetCache.QueryDataset(layerName, esriDatasetType.esriDTFeatureClass);
                        if (dataset == null)
                            dataset = datasetCache.QueryDataset(layerName, esriDatasetType.esriDTTable);
                        if (dataset == null)
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                              enumRecordType.检查正常, enumFaultType.内部异常,
                                             "数据" + Path.GetFileName(CurrentCheckDataSource.FullPath) + "中图层" + layerName + "不存在，核查模板数据是否制作正确。"));
                            continue;
                        }

                        // In ArcObjects a feature class also implements ITable. Because of this,
                        // both feature classes and tables reach CheckRegular, and only other
                        // dataset kinds fall through to the record below.
                        if (dataset is ITable)
                        {
                            //表执行
                            RecordCollection.Add(CheckRegular(dataset as ITable));
                            continue;
                        }
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                enumRecordType.检查正常, enumFaultType.内部异常,
                                                CurrentCheckDataSource.FullPath + "中名为" + layerName + "的数据集不是数据表，核查模板数据是否制作正确。"));
                    }

                    this.Log(enumOperatorState.开始, enumMessageType.提示, "规则" + CurrentCheckRule.Name + "执行完成。", 90);
                    WorkspaceFactoryExt.UnLock(workspaceFactory);
                }
                // A missing layer or a non-table dataset only adds a record. Only an exception
                // makes this method report failure.
                flag = true;
            }
            catch (Exception e)
            {

                // Any exception from the workspace or from the per-layer checks ends the whole
                // rule. Layers that were already checked keep the records they added.
                var msg = "规则" + CurrentCheckRule.Name + "执行失败，原因：" + e.Message;
                this.Log(enumOperatorState.开始, enumMessageType.错误, msg + ", 位置：" + e.StackTrace + "。", 90);
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource,
                                                      CurrentCheckRule,
                                                      enumRecordType.检查正常,
                                                      enumFaultType.内部异常,
                                                      msg + "。"));
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 根据正则表达配置表检查
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public CheckRecordCollection CheckRegular(ITable table)
        {
            var checkRecordCollection = new CheckRecordCollection();
            // Rows are selected when their layer name equals the dataset name through object
            // Equals, which is an exact, case-sensitive string comparison, and when their regex
            // cell is not blank.
            var fieldRows = mAllFieldConfigTable.AsEnumerable().Where(v => v["图层名称"].Equals(((IDataset)table).Name) && !string.IsNullOrWhiteSpace(v["正则表达"]?.ToString()));
            foreach (DataRow item in fieldRows)
            {
                string fieldName = item["字段名称"]?.ToString();
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    checkRecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                         enumRecordType.检查正常,
                                                         enumFaultType.内部异常,
                                                         "配置文件中图层" + ((IDataset)table).Name + "字段名称有空项。"));
                    continue;

                }
                // FindField returns -1 when the layer has no field of that name. The same index is
                // used later to read the value from every row.
                var fidIndex = table.Fields.FindField(fieldName);
                if (fidIndex < 0)
                {
                    checkRecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                         enumRecordType.检查正常,
                                                         enumFaultType.内部异常,
                                                         "图层" + ((IDataset)table).Name + "中不存在字段" + fieldName + "。"));
                    continue;
                }

                var regularName = item["正则表达"]?.ToString();

                if (string.IsNullOrWhiteSpace(regularName))
                {
                    continue;
                }
                // One cell can name several rules, separated by ASCII or full-width semicolons.
                // For example, "A；B;" becomes ["A", "B"], and the trailing empty entry is dropped.
                var regularNames = regularName.Split(new[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                var fld = table.Fields.Field[fidIndex];
                // Each single quote is doubled so the name stays inside its quoted literal in the
                // DataTable filter. Names A and B produce the filter 规则 in ('A','B').
                var escapedNames = regularNames.Select(n => n.Replace("'", "''"));
                var regularRows = mRegularValueConfigTable.Select($"规则 in ('{string.Join("','", escapedNames)}')");

                // When no rule row matches, the problem is recorded but the method does not skip
                // ahead. The query filter is still built, and the loop over the empty result
                // simply does nothing.
                if (regularRows.Count() < 1)
                {
                    checkRecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                         enumRecordType.检查正常,
                                                         enumFaultType.内部异常,
                                                         "配置表中未获取到正则表达为【" + regularName + "】的相关配置”，无法检查。"));//像【14,255】配置表填写错误,请修正【14；255】配置表
                                                                                                                                            /*继续检查，程序本身可以处理*/
                }

                // Only the columns read later are requested: the OID for row.OID, the checked
                // field, and the shape for ShapeCopy.
                IQueryFilter filter = new QueryFilterClass();
                if (table.HasOID)
                    filter.AddField(table.OIDFieldName);//如果有OID
                filter.AddField(fld.Name);//这个字段是必须的
                if (table is IFeatureClass)
                    filter.AddField((table as IFeatureClass).ShapeFieldName);
                filter.WhereClause = fieldName + " IS NOT NULL";
                // The base clause is kept so that each rule can rebuild its own where clause from
                // it.
                string notNullClause = filter.WhereClause;

                foreach (DataRow rulerow in regularRows)//各个要符合的正则表达式规则
                {
                    // The filter object is shared across rules. Resetting the clause here stops a
                    // rule with no 过滤条件 from inheriting the previous rule's filter.
                    filter.WhereClause = notNullClause;
                    string ffilter = rulerow["过滤条件"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(ffilter))//说明还有过滤条件
                    {
                        // For a filter X on field F, the query becomes "(X) AND (F IS NOT NULL)".
                        // The parentheses stop an OR inside X from escaping the null test.
                        filter.WhereClause = "(" + ffilter + ") AND (" + notNullClause + ")";
                    }

                    string regularString = rulerow["内容"].ToString();//配置表正则表达式规则
                    ///////////////////////////开始循环

                    foreach (IRow row in table.QueryRow(filter, true))
                    {
                        // The value is read by the index found in the table's full field list, not
                        // by its position among the requested subfields.
                        var fieldValue = row.Value[fidIndex];
                        if (fieldValue == null || fieldValue == DBNull.Value)
                            continue;//空项不检查
                        // Regex.IsMatch succeeds if the pattern matches anywhere in the text. A
                        // whole-value check needs ^ and $ in the 内容 cell itself. The value is
                        // compared in its ToString form, so numbers and dates are tested as their
                        // text.
                        var isMacth = Regex.IsMatch(fieldValue.ToString(), regularString);
                        if (!isMacth)
                        {
                            // Features give their geometry to the error record so it can be
                            // located. Rows from a plain table pass null.
                            IGeometry geo = row is IFeature ? (row as IFeature).ShapeCopy : null;
                            checkRecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                           enumRecordType.检查错误,
                                                           enumFaultType.内部异常,
                                                           string.Format("正则匹配错误：图层{0}要素{1}字段[{2}={3}]的正则匹配错误，请排查!", ((IDataset)table).Name, row.OID, fieldName, row.Value[fidIndex]), 1, geo));
                        }
                    }
                    ///////////////////////////结束循环
                }

            }
            // One collection is returned for the whole table. It holds every config problem and
            // every mismatch for every configured field and rule.
            return checkRecordCollection;
        }

        /// <summary>
        /// 读取检查配置文件——属性定义Sheet
        /// </summary>
        /// <returns></returns>
        public void ReadCheckConfigSheet()
        {
            // The field is reset first, so a file that has been deleted does not leave the table
            // from an earlier rule in place.
            mAllFieldConfigTable = null;
            if (File.Exists(DefineTemplateFile))
            {
                mAllFieldConfigTable = ExcelHelper.ImportExcel(DefineTemplateFile, "图层字段", true);
            }
        }

        /// <summary>
        /// 读取检查配置文件——正则
        /// </summary>
        /// <returns></returns>
        public void ReadRegularConfigSheet()
        {
            // Reset for the same reason as the field sheet. CheckRegularValue reads this null as a
            // failed load.
            mRegularValueConfigTable = null;
            if (File.Exists(DefineTemplateFile))
            {
                mRegularValueConfigTable = ExcelHelper.ImportExcel(DefineTemplateFile, "正则表达值域", true);
            }
        }

        /// <summary>
        /// Validity depends only on whether the rule's parameters parse. errorMsg carries the
        /// message the parser gives back.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (this.ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            return false;
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // RecordCollection is cleared once here, so the records of all rules are kept and
            // written below.
            this.RecordCollection.Clear();
            // The data source is set before the loop so that the catch block and the final log
            // have it even if the first rule throws.
            CurrentCheckDataSource = checkDataSource;
            bool flag = false;
            try
            {
                foreach (var rule in ruleCollection)
                {
                    // The flag is set to true for each rule and then replaced by
                    // CheckRegularValue's result. It ends up holding the outcome of the last rule
                    // that ran. A parse failure leaves it true.
                    flag = true;
                    CurrentCheckRule = rule;
                    CurrentCheckDataSource = checkDataSource;
                    this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.开始, enumMessageType.提示, "规则" + CurrentCheckRule.Name + "开始检查...", 1);
                    string errMsg;

                    if (this.ParseRuleParameter(rule, out errMsg))
                    {
                        // ParseRuleParameter is expected to fill DefineTemplateFile from the rule
                        // before this call, because the Read methods use that path.
                        flag = CheckRegularValue();
                    }
                    else
                    {
                        //记录解析失败数据
                        var tis = "参数解析异常，原因：" + errMsg;
                        var record = CheckRecord.Create(this.CurrentCheckDataSource, CurrentCheckRule, enumRecordType.检查错误, enumFaultType.内部异常, tis, 1, null);
                        RecordCollection.Add(record);

                        //记录
                        this.Log(CurrentCheckDataSource, rule, enumOperatorState.异常, enumMessageType.警告, tis, 90);
                    }
                }
            }
            catch (Exception ex)
            {
                //记录异常数据
                var tis = this.CurrentCheckRule.Name + "检查异常，原因：" + ex.Message;
                // An exception from one rule stops the loop, so the rules after it are not run for
                // this data source.
                var record = CheckRecord.Create(this.CurrentCheckDataSource, CurrentCheckRule, enumRecordType.检查正常, enumFaultType.内部异常, tis + "。", 1, null);
                RecordCollection.Add(record);

                //记录
                this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.异常, enumMessageType.错误, tis + "，位置：" + ex.StackTrace + "。", 90);
            }

            // The outcome of the last rule decides which placeholder record is added when nothing
            // else was recorded.
            if (flag)
            {
                // "没有错误" is added only when no rule produced any record, because the collection
                // holds records from all rules.
                if (RecordCollection.RecordCount == 0)
                {
                    //证明没有错误
                    var tis = "没有错误";
                    var recor = CheckRecord.Create(this.CurrentCheckDataSource, CurrentCheckRule, enumRecordType.正常记录, enumFaultType.内部异常, tis, 0, null);
                    RecordCollection.Add(recor);
                }
            }
            else
            {
                // An unsuccessful run with no records still gets one error record, so the output
                // is never empty.
                if (RecordCollection.RecordCount == 0)
                {
                    var tis = "检查异常结束，请参考日志获取异常信息";
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.检查错误, enumFaultType.内部异常, tis, 1, null);
                    RecordCollection.Add(record);
                }
            }
            this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.完成, enumMessageType.提示, "规则" + CurrentCheckRule.Name + "检查结束", 100);
            // All records for this data source are written in one call, then cleared so the next
            // Execute starts with an empty collection.
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
        }
        #endregion
    }
}
