/*
 * Checks date-like attribute values in a geodatabase against regular-expression rules kept in an
 * Excel template. Execute runs each rule: CheckDateValue loads two sheets into the shared fields
 * mAllFieldConfigTable and mDateValueConfigTable, opens the workspace from the data source path,
 * and hands each configured table to CheckDate. CheckDate joins a field's semicolon-separated rule
 * names to rows of the date sheet, queries non-null values under each rule's optional filter, and
 * records each value its pattern fails to match. Records gather in RecordCollection across all
 * rules and are written once per Execute call, then cleared.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.Office;

namespace DRAMELIO.Table.DateValueCheck
{
    /// <summary>
    /// Registers the class as a check operator with its display name, identifier, code and
    /// category; the remark says it checks whether date attribute values meet requirements.
    /// </summary>
    [Operator("王明", "日期检查", "b582a360-8c7e-491d-80a7-7babc1d017b2",
          "F01", "/", Category = "属性值定义类算子", Remark = "检查日期属性值是否符合要求。")]
    public class DateValueCheck : CheckOperator
    {
        /// <summary>
        /// Rows of the layer-field sheet: a layer in 图层名称, a field in 字段名称 and, in the 日期 column,
        /// the date rule names that apply to it. Null when the template file is missing.
        /// </summary>
        DataTable mAllFieldConfigTable;
        /// <summary>
        /// Rows of the date sheet: a rule name in 规则, a regex in 内容 and an optional where-clause in
        /// 过滤条件.
        /// </summary>
        DataTable mDateValueConfigTable;
        //核心执行
        public bool CheckDateValue()
        {
            // Any exception from reading, opening or querying becomes one execution-error record
            // and a false result, and Execute goes on with the next rule.
            try
            {        
                Log(enumOperatorState.Other, enumMessageType.Transfer, "开始读取字段配置...", 5);
                ReadCheckConfigSheet();
                if (mAllFieldConfigTable == null)
                {
                    Log(enumOperatorState.Other, enumMessageType.Error, "图层字段配置读取失败", 5);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.FileError, enumFaultType.CheckExecutionError, "图层字段配置读取失败。"));
                    return false;
                }

                Log(enumOperatorState.Other, enumMessageType.Transfer, "开始读取日期配置...", 15);
                ReadDateConfigSheet();
                if (mDateValueConfigTable == null)
                {
                    Log(enumOperatorState.Other, enumMessageType.Error, "日期配置读取失败", 15);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.FileError, enumFaultType.CheckExecutionError, "日期配置读取失败。"));
                    return false;
                }

                Log(enumOperatorState.Other, enumMessageType.Transfer, "开始读取检查数据...", 25);
                // The releaser frees the factory and workspace COM objects when the block ends,
                // also when an exception escapes to the catch below.
                using (var releaser = new ComReleaser())
                {
                    var wf = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                    releaser.ManageLifetime(wf);
                    var ws = wf.OpenWorkspace(CurrentCheckDataSource.FullPath);
                    releaser.ManageLifetime(ws);
                    var dcache = ws.CacheDataset();

                    Log(enumOperatorState.Other, enumMessageType.Transfer, "正在检查...", 30);
                    //检查数据
                    var ClassNames = mAllFieldConfigTable.AsEnumerable().Select(t => t["图层名称"]?.ToString()).ToList();
                    // The sheet has one row per field, so a layer with three checked fields
                    // appears three times; after Distinct it is opened once and CheckDate handles
                    // all its fields.
                    ClassNames = ClassNames.Distinct().ToList();
                    foreach (var item in ClassNames)
                    {
                        // A name is looked up as a feature class first and as a plain table
                        // second; a name found as neither is reported and skipped.
                        IDataset dataset = dcache.QueryDataset(item, esriDatasetType.esriDTFeatureClass);
                        if (dataset == null)
                            dataset = dcache.QueryDataset(item, esriDatasetType.esriDTTable);
                        if (dataset == null)
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckError, enumFaultType.CheckExecutionError, "数据" + Path.GetFileName(CurrentCheckDataSource.FullPath) + "中图层" + item + "不存在，核查模板数据是否制作正确。"));
                            continue;
                        }
                        // Feature classes also implement ITable, so both kinds pass here; other
                        // dataset types get a record instead.
                        if (dataset is ITable)
                        {
                            RecordCollection.Add(CheckDate(dataset as ITable));                           
                        }
                        else
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckError, enumFaultType.CheckExecutionError, CurrentCheckDataSource.FullPath + "中名为" + item + "的数据集不是数据表，核查模板数据是否制作正确。"));
                        }
                    }
                    Log(enumOperatorState.Other, enumMessageType.Transfer, "规则" + CurrentCheckRule.Name + "执行完成。", 90);
                    wf.UnLock(); //data holds a lock on file                  
                }
                return true;
            }
            catch (Exception ex)
            {
                string message = "规则" + CurrentCheckRule.Name + "执行失败，原因：" + ex.Message;
                Log(enumOperatorState.Other, enumMessageType.Error, message + ", 位置：" + ex.StackTrace + "。", 90);
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckError, enumFaultType.CheckExecutionError, message + "。"));
                return false;
            }
        }
        /// <summary>
        /// Checks one table: for each sheet row naming this table with a non-blank date cell, it
        /// resolves the field, resolves the rule names and scans the table once per rule. Sheet or
        /// schema problems become execution-error records and the next field is tried; a new
        /// collection is returned per call.
        /// </summary>
        public CheckRecordCollection CheckDate(ITable table)
        {
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            // The layer cell is compared with the dataset name through Equals, so a row applies
            // only when the names are equal, case included.
            var allDefineList = mAllFieldConfigTable.AsEnumerable().Where(v => v["图层名称"].Equals((table as IDataset).Name) && !string.IsNullOrWhiteSpace(v["日期"]?.ToString()));
            foreach (var fieldItem in allDefineList)
            {
                var fieldName = fieldItem["字段名称"]?.ToString();
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    recordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckError, enumFaultType.CheckExecutionError, "配置文件中图层" + (table as IDataset).Name + "字段名称有空项。"));
                    continue;
                }

                // FindField gives -1 for a missing field; the same index is used later to read
                // each row's value.
                var fieldIndex = table.Fields.FindField(fieldName);
                if (fieldIndex < 0)
                {
                    recordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckError, enumFaultType.CheckExecutionError, "图层" + (table as IDataset).Name + "中不存在字段" + fieldName + "。"));
                    continue;
                }

                var fieldRuleStr = fieldItem["日期"]?.ToString();
                if (string.IsNullOrWhiteSpace(fieldRuleStr))
                {
                    continue;
                }
                // Both ASCII and full-width semicolons separate rule names and empty pieces are
                // dropped; "A；B;" yields A and B.
                var allRuleNameArr = fieldRuleStr.Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                var field = table.Fields.Field[fieldIndex];
                // Builds an IN list with single quotes doubled: names A and O'K give 规则 in
                // ('A','O''K'). Names with no row in the date sheet are left out quietly; only
                // when none match is a record added, and the rule loop then runs zero times.
                DataRow[] rows = mDateValueConfigTable.Select("规则 in ('" + string.Join("','", allRuleNameArr.Select(v => v.Replace("'", "''"))) + "')");
                if (rows.Count() < 1)
                {
                    recordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckError, enumFaultType.CheckExecutionError, "配置表中未获取到日期配置中为【" + fieldRuleStr + "】的相关配置”，无法检查。"));
                }
                IWorkspace workspace = (table as IDataset).Workspace;
                // Fetched columns are limited to the OID, the checked field and, for feature
                // classes, the shape that ShapeCopy needs.
                IQueryFilter queryFilter = new QueryFilter();
                if (table.HasOID)
                    queryFilter.AddField(table.OIDFieldName);
                queryFilter.AddField(field.Name);
                if (table is IFeatureClass)
                    queryFilter.AddField((table as IFeatureClass).ShapeFieldName);
                string notNullClause = fieldName + " IS NOT NULL";
                queryFilter.WhereClause = notNullClause;
                foreach (DataRow rule in rows)
                {
                    // The clause is reset for each rule so earlier filters do not pile up; filter
                    // TYPE='A' on field D gives (TYPE='A') AND (D IS NOT NULL).
                    queryFilter.WhereClause = notNullClause;
                    var fieldFilter = rule["过滤条件"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(fieldFilter))
                    {
                        queryFilter.WhereClause = "(" + fieldFilter + ") AND (" + queryFilter.WhereClause + ")";
                    }
                    // 内容 holds the regular expression that the value's string form must match.
                    string dateRule = rule["内容"].ToString();
                                                  
                    // Only the OID, the checked field and the shape are requested, so the fault message must
                    // read the value through fieldIndex. With recycling on, aRow is reused between
                    // iterations and must not be kept after its turn.
                    foreach (IRow aRow in table.QueryRow(queryFilter, true)) //遍历要素
                    {
                        object obj = aRow.Value[fieldIndex];

                        // Null and DBNull values are skipped, so empty cells are not reported as
                        // date errors.
                        if (obj == null || obj == System.DBNull.Value)
                        {
                            continue;
                        }
                        //正则匹配
                        if (!Regex.IsMatch(obj.ToString(), dateRule)) //匹配失败
                        {
                          
                            IGeometry geometry = null;
                            // ShapeCopy gives the record its own geometry, which stays valid after
                            // the recycled row moves on.
                            if (aRow is IFeature)
                                geometry = (aRow as IFeature).ShapeCopy;
                            //添加质检记录
                            recordCollection.Add(CheckRecord.Create(CurrentCheckDataSource,
                                                                  CurrentCheckRule,
                                                                  enumRecordType.FileError,
                                                                  enumFaultType.CheckExecutionError,
                                                                  string.Format("正则匹配错误：图层{0}要素{1}字段[{2}={3}]的正则匹配错误，请排查!",(table as IDataset).Name, aRow.OID, fieldName, aRow.Value[fieldIndex]),
                                                                  1,
                                                                  geometry));
                        }
                    }
                }

            }

            return recordCollection;
        }
        /// <summary>
        /// Loads the layer-field sheet; the table stays null when the template path does not exist,
        /// which CheckDateValue reports as a read failure.
        /// </summary>
        public void ReadCheckConfigSheet()
        {            
            mAllFieldConfigTable = null;
            if (File.Exists(DefineTemplateFile))
            {
                mAllFieldConfigTable = ExcelHelper.ImportExcel(DefineTemplateFile, "图层字段", true);
            }
        }
        /// <summary>
        /// Loads the date sheet the same way, leaving mDateValueConfigTable null when the file is
        /// missing.
        /// </summary>
        public void ReadDateConfigSheet()
        {
            mDateValueConfigTable = null;
            if (File.Exists(DefineTemplateFile))
            {
                mDateValueConfigTable = ExcelHelper.ImportExcel(DefineTemplateFile, "日期", true);
            }
        }
        #region IOperator成员

        //规则有效性检查
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity depends only on parsing the rule's parameters; errorMsg carries the
            // parser's reason.
            if (ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            return false;
        }
        //执行检查
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Records are cleared before the loop, so all rules of one call share one
            // collection.
            RecordCollection.Clear();
            CurrentCheckDataSource = checkDataSource;
            bool success = false;
            try
            {
                // Every rule's records and the combined success flag reach the summary and
                // writer below.
                success = true;
                foreach (var checkRule in ruleCollection)
                {
                    CurrentCheckRule = checkRule;
                    CurrentCheckDataSource = checkDataSource;
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Other, enumMessageType.Transfer, "规则" + CurrentCheckRule.Name + "开始检查...", 1);
                    string errorMsg = null;
                    // When parameter parsing fails, success keeps its earlier value, so
                    // this path may still end in the success branch; the parse record it adds keeps
                    // the "no errors" record from being written.
                    if (ParseRuleParameter(checkRule, out errorMsg))
                    {
                        // CheckDateValue runs before success is read, so a failed rule does not
                        // stop later rules; results true, false, true leave success false.
                        success = CheckDateValue() && success;
                    }
                    else
                    {
                        string message = "参数解析异常，原因：" + errorMsg;
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.FileError, enumFaultType.CheckExecutionError, message, 1);
                        RecordCollection.Add(record);
                        Log(CurrentCheckDataSource, checkRule, enumOperatorState.Suspended, enumMessageType.Warning, message, 90);
                    }
                }
            }
            catch (Exception ex)
            {
                string message = CurrentCheckRule.Name + "检查异常，原因：" + ex.Message;
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckError, enumFaultType.CheckExecutionError, message + "。", 1);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Suspended, enumMessageType.Error, message + "，位置：" + ex.StackTrace + "。", 90);
            }
            //是否检查成功
            if (success)
            {
                // The "no errors" record is added only when no rule produced any record, and it is
                // tied to CurrentCheckRule, the last rule run.
                if (RecordCollection.RecordCount == 0) //没有错误，写出一个没错误的记录
                {
                    string message = "没有错误";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Description, enumFaultType.CheckExecutionError, message);
                    RecordCollection.Add(record);
                }
            }
            else
            {
                // A failure that left no records still gets one generic record pointing to the
                // log.
                if (RecordCollection.RecordCount == 0)
                {
                    string message = "检查异常结束，请参考日志获取异常信息";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.FileError, enumFaultType.CheckExecutionError, message, 1);
                    RecordCollection.Add(record);
                }
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Transfer, "规则" + CurrentCheckRule.Name + "检查结束", 100);
            // All rules' records go out in one batch and are then cleared, so nothing carries into
            // the next Execute call.
            this.CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
        }

        /// <summary>
        /// Path of the Excel template; both sheet readers use it.
        /// </summary>
        [ParameterAttribute("属性值定义模板", typeof(string), "属性值定义", "按照规定格式定义了每一个图层字段的检查项，格式为Excel（监测属性配置模板）", enumParameterType.SourceFile, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue("*.xlsx")]
        public string DefineTemplateFile { get; set; }
        #endregion
    }
}
