/*
 * Scans the tables of a checked workspace for records whose text or numeric field values equal, or
 * for text contain, configured illegal values, and writes one error record per matching row.
 * Execute takes each rule in turn, parses its parameters and dispatches on CheckIlleageValueType
 * to the text or numeric pair of methods. The outer method of each pair opens the workspace and
 * deduplicates the results. The inner method builds one OR'd where clause around a field-name
 * placeholder, then substitutes each eligible field name and queries the table. Records build up
 * in the inherited RecordCollection, which is written and cleared once per rule.
 */
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;


namespace DRAMELIO.Common.FindFieldsIllegalValue
{
    /// <summary>
    /// 非法值类型
    /// </summary>
    [Flags]
    public enum illeageType
    {
        /// <summary>
        /// 文本型非法值
        /// </summary>
        [Display(Name = "文本型字段非法值")]
        TEXT = 0,
        /// <summary>
        /// 数值型非法值
        /// </summary>
        [Display(Name = "数值型字段非法值")]
        NUMBER = 1,
    }

    /// <summary>
    /// 【产品出品后不允许修改】
    /// 排除字段也可以批量输入
    /// 支持配置检测字段，输入检测字段后，就按照输入字段进行检测
    /// </summary>
    [DRAMELIO.Check.Operator("李华", "查找字段非法值", "9c1160a8-e3db-475b-b74c-4c0397dbabe9", "F01", "查找文本型和数值型字段非法值，支持自定义某些字段不进行检查", Category = "属性值定义")]
    [DRAMELIO.Check.Version("李华", "20231204", "查找字段非法值")]
    public class FindFieldsIllegalValueOp : CheckOperator
    {
        /// <summary>
        /// Progress figure passed to Log; each check sets it to 10 when it starts and 100 when it
        /// finishes, while per-dataset messages use a fixed 50.
        /// </summary>
        private int ProgressValue = 0;
        //非法值的符号
        private const string FIELD_NAME_SIGN = "[&FIELDNAME&]";
        //设置字段非法值类型
        [Parameter("字段非法值类型", typeof(illeageType), "字段非法值类型", "字段非法值类型，包含文本型和数值型", enumParameterType.Required, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue(illeageType.TEXT)]
        public illeageType CheckIlleageValueType { get; set; }


        /// <summary>
        /// 文本型非法值设置
        /// </summary>
        [Parameter("文本型字段非法值", typeof(string), "非法值设置", "输入具体文本非法值，以“,”隔开（注意是英文,），若是检查字段值中的空格，输入“空格”即可，例如“名称,编码,空格”", enumParameterType.Required, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [ParameterEnable(false, "CheckIlleageValueType", illeageType.TEXT)]
        public string TextIllvalue { get; set; }
        /// <summary>
        /// 数值型非法值设置
        /// </summary>
        [Parameter("数值型字段非法值", typeof(string), "非法值设置", "输入具体数值非法值，以“,”隔开（注意是英文,），例如“NULL,1”", enumParameterType.Required, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterEnable(false, "CheckIlleageValueType", illeageType.NUMBER)]
        public string NumberIllvalue { get; set; }

        /// <summary>
        /// 排除字段
        /// </summary>
        [Parameter("排除字段", typeof(string), "字段设置", "输入不需要检测的字段名，以“,”隔开（注意是英文,），例如“名称,编码”", enumParameterType.Required, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        public string ExcludeFields { get; set; }

        /// <summary>
        /// 检查字段
        /// </summary>
        [Parameter("检查字段", typeof(string), "字段设置", "输入需要检查的字段名，以“,”隔开（注意是英文,），例如“名称,编码”", enumParameterType.Required, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        public string CheckFields { get; set; }
        #region 检查方法
        private Dictionary<string, List<string>> layersAndFields = new Dictionary<string, List<string>>();
        /// <summary>
        /// check rule validation
        /// </summary>
        /// <param name="checkRule">CheckRule</param>
        /// <param name="checkDataSources">ICheckDataSourceCollection</param>
        /// <param name="errorMsg">result check</param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            //检查规则参数是否正确
            if(!ParseRuleParameter(checkRule,out errorMsg))
                return false;

            // Validity depends only on whether the rule's parameters parse; errorMsg carries the
            // parse message back when they don't.
            return true;
        }

        /// <summary>
        /// 数据检查和记录错误
        /// </summary>
        /// <param name="checkDataSource">检查数据</param>
        /// <param name="checkDataSources">检查数据集合</param>
        /// <param name="ruleCollection">规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            //检查记录集合
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            //检查规则逐一进行检查
            foreach (var v in ruleCollection)
            {
                // The inherited RecordCollection, not a local collection, holds this rule's
                // records; it is empty here because the previous iteration cleared it.
                string errorMsg;

                //检查规则参数是否正确
                CurrentCheckRule = v;
                CurrentCheckDataSource = checkDataSource;
                // When parsing fails, only a warning is logged, and control still reaches the
                // empty-collection step below, so a "no problem" record is written for that rule
                // as well.
                if (ParseRuleParameter(v, out errorMsg))
                {
                    // Only the exact values TEXT or NUMBER start a check; any other value adds
                    // nothing and ends in the default record below.
                    if (CheckIlleageValueType == illeageType.TEXT)
                    {
                        RecordCollection.Add(CheckTextIllFieldValue(checkDataSource, checkDataSources, v));
                    }
                    else if(CheckIlleageValueType == illeageType.NUMBER)
                    {
                        RecordCollection.Add(CheckNumberIllFieldValue(checkDataSource, checkDataSources, v));
                    }
                }
                else
                {
                    Log(enumOperatorState.Error, enumMessageType.Warning, errorMsg, 0);
                }

                //默认记录返回正确
                if (RecordCollection.RecordCount < 1)
                {
                    // A rule that produced no records still gets one record of type None with
                    // score 100, so every rule writes at least one record.
                    string logMsg = "没有问题";
                    var record = CheckRecord.Create(checkDataSource, v, enumRecordType.None, enumFaultType.CheckError, logMsg, 100);
                    RecordCollection.Add(record);
                }
                //写入数据
                CheckRecordWriter.Write(RecordCollection);
                // Clearing after each write keeps one rule's records from being written again with
                // the next rule and keeps the RecordCount test accurate.
                RecordCollection.Clear();
            }
        }
        /// <summary>
        /// Opens the workspace at the data source's path, delegates the scan to the workspace
        /// overload, and returns its records with duplicates removed.
        /// </summary>
        protected virtual CheckRecordCollection CheckTextIllFieldValue(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataCollection, ICheckRule checkRule)
        {
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            ProgressValue = 10;
            // The releaser frees the workspace registered with it when the using block ends,
            // including on the early return after a failed open.
            using (var comRelease = new ComReleaser())
            {
                var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                var workspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                ///对象压栈，由comRelease管理对象生命周期
                comRelease.ManageLifetime(workspace);
                //判断workspace是否为空
                if (workspace == null)
                {
                    // A failed open yields a single Exception record with score 0 and a Failure
                    // log entry; no tables are scanned.
                    string logMsg = "打开检查数据失败，详情查看日志文件";
                    //记录打开失败
                    var records = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Exception, enumFaultType.CheckError, logMsg, 0);
                    recordCollection.Add(records);
                    //记录检查日志
                    Log(enumOperatorState.Failure, enumMessageType.Error, logMsg, ProgressValue);
                    return recordCollection;
                }
                //记录检查信息到日志
                Log(enumOperatorState.Completed, enumMessageType.Normal, "检查数据打开成功" + checkDataSource.FullPath, ProgressValue);



                recordCollection.Add(CheckTextIllFieldValue(workspace, checkDataSource, checkRule));

                ProgressValue = 100;
                //记录检查日志
                Log(enumOperatorState.Success, enumMessageType.Normal, "字段非法值检查完成", ProgressValue);
                // The distinct records replace the contents of the collection they were taken from.
                var checkArear = recordCollection.Distinct().ToList();
                // Clearing is safe here only because ToList has already materialised the distinct
                // records; Distinct alone is lazy over this same collection.
                recordCollection.Clear();
                recordCollection.Add(checkArear);
                return recordCollection;
            }
        }
        /// <summary>
        /// Turns TextIllvalue into one where-clause template and runs it against every eligible
        /// text field of every table, producing one Error record per matching row.
        /// </summary>
        protected virtual CheckRecordCollection CheckTextIllFieldValue(IWorkspace workspace, ICheckDataSource checkDataSource, ICheckRule checkRule)
        {
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            // Both the ASCII comma and the full-width comma separate values, and empty pieces are
            // dropped, so "名称,,空格，%ab%" gives three tokens; if no tokens remain, nothing is
            // checked.
            var textIllValue = this.TextIllvalue.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
            if (textIllValue.Length < 1)
                return recordCollection;
            List<string> sqlList = new List<string>();
            foreach (var strValue in textIllValue)
            {
                // The keyword 空格 matches any value containing a space.
                if (strValue == "空格")
                {
                    sqlList.Add($"{FIELD_NAME_SIGN} LIKE '% %'");
                }
                else if (strValue == "空")
                {
                    // The keyword 空 matches an empty string (a null value is not an empty string,
                    // so it is not matched).
                    sqlList.Add($"{FIELD_NAME_SIGN} = ''");
                }
                else if (strValue.Length > 2 && strValue[0] == '%' && strValue[strValue.Length - 1] == '%')
                {
                    // A token longer than two characters and wrapped in % becomes a contains
                    // match: every % is removed and single quotes are doubled, so %a'b% becomes
                    // LIKE '%a''b%'; the token %% is too short and falls to exact equality.
                    sqlList.Add($"{FIELD_NAME_SIGN} like '%{strValue.Replace("%","").Replace("'", "''")}%'");
                }
                else
                {
                    // Any other token is an exact equality with single quotes doubled, so O'K
                    // becomes = 'O''K'.
                    sqlList.Add($"{FIELD_NAME_SIGN} = '{strValue.Replace("'", "''")}'");
                }
            }
            // For example, 空格,x gives "[&FIELDNAME&] LIKE '% %' OR [&FIELDNAME&] = 'x'"; the
            // placeholder is swapped for each field name later.
            var whereClause = string.Join(" OR ", sqlList);
            var datasetCache = workspace.CacheDataset();
            foreach (var dataset in datasetCache.DatasetCollection)
            {
                // Datasets that don't implement ITable are skipped.
                if (dataset is ITable table)
                {
                    Log(enumOperatorState.Completed, enumMessageType.Normal, $"正在检查{dataset.Name}....", 50);
                    var fields = table.Fields;
                    List<string> lstExcludeFields=new List<string>();
                    // Exclusion and check lists are split the same way as the values, once per
                    // table; matching against them is exact and case-sensitive.
                    lstExcludeFields.AddRange(this.ExcludeFields.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries));
                    //可以输入需要检测的字段 按照输入的来检测
                    List<string> lstCheckFields=this.CheckFields.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // A single filter is reused for every field of this table; its WhereClause is
                    // overwritten before each search.
                    IQueryFilter queryFilter = new QueryFilterClass();
                    // The loop index is also used to read the matched value from each returned
                    // row, which relies on the row's field order matching table.Fields.
                    for (int i = 0; i < fields.FieldCount; i++)
                    {
                        IField field = fields.Field[i];
                        // Only custom non-numeric fields are scanned. Date fields are skipped
                        // whenever the clause contains LIKE in any case, which includes a literal
                        // value such as "unlikely".
                        string fieldName = field.Name;
                        //只对自定义的非数值字段进行检查
                        if (!field.IsCustom() || field.IsNumeric())
                            continue;
                        //如果设置参数是模糊匹配的话，就跳过日期字段
                        if (whereClause.ToUpper().Contains("LIKE") && field.Type == esriFieldType.esriFieldTypeDate)
                            continue;

                        // A non-empty check list takes precedence: only listed fields are scanned
                        // and the exclusion list is ignored; the exclusion list applies only when
                        // no check fields are given.
                        if (lstCheckFields != null && lstCheckFields.Count > 0)
                        {
                            //说明有配置检查的字段 就按照配置的进行检查
                            if (!lstCheckFields.Contains(fieldName))
                                continue;
                        }
                        else
                        {
                            //如果有配置的排除字段规则，并且字段名称不在排除规则里面，则继续检查
                            if (lstExcludeFields.Contains(fieldName))
                            {
                                continue;
                            }
                        }

                        // The placeholder is replaced by the raw field name in every OR term, so
                        // each field gets its own complete condition.
                        queryFilter.WhereClause = whereClause.Replace(FIELD_NAME_SIGN, field.Name);
                        Log(enumOperatorState.Completed, enumMessageType.Normal, $"{dataset.Name}查询条件:{queryFilter.WhereClause}....", 50);
                        //遍历查询
                        var cursor = table.Search(queryFilter, false);
                        // Each row the search returns is one illegal value for this field; a row
                        // that matches on several fields produces one record per field.
                        var row = cursor.NextRow();
                        while (row != null)
                        {
                            var value = row.Value[i];
                            // A null or DBNull value is reported as the text NULL.
                            var valueStr = value != DBNull.Value && value != null ? value.ToString() : "NULL";
                            // Values containing a space get an extra [空格] marker in the message,
                            // so a space is visible in the report.
                            var spaceMsg = valueStr.Contains(' ') ? "[空格]" : "";
                            string logMsg = $"图层{(dataset as ITable as IDataset).Name}中，" +
                            $"ObjectId = {row.OID}，" +
                            $"字段{fieldName} ={valueStr}{spaceMsg} 属于非法值";
                            // Text records are created without geometry, unlike the numeric check,
                            // which attaches a feature's shape.
                            var record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.DataSupply, logMsg, 1);
                            recordCollection.Add(record);
                            row = cursor.NextRow();
                        }
                        // The cursor is released after each field's query, before the next field
                        // opens a new one.
                        ComReleaser.ReleaseCOMObject(cursor);
                    }
                }
            }
            return recordCollection;
        }
        /// <summary>
        /// Numeric counterpart of the text entry method: same open, failure record, logging and
        /// deduplication, delegating to the numeric workspace overload.
        /// </summary>
        protected virtual CheckRecordCollection CheckNumberIllFieldValue(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataCollection, ICheckRule checkRule)
        {
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            ProgressValue = 10;
            using (var comRelease = new ComReleaser())
            {
                var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                var workspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                ///对象压栈，由comRelease管理对象生命周期
                comRelease.ManageLifetime(workspace);
                //判断workspace是否为空
                if (workspace == null)
                {
                    string logMsg = "打开检查数据失败，详情查看日志文件";
                    //记录打开失败
                    var records = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Exception, enumFaultType.CheckError, logMsg, 0);
                    recordCollection.Add(records);
                    //记录检查日志
                    Log(enumOperatorState.Failure, enumMessageType.Error, logMsg, ProgressValue);
                    return recordCollection;
                }
                //记录检查信息到日志
                Log(enumOperatorState.Completed, enumMessageType.Normal, "检查数据打开成功" + checkDataSource.FullPath, ProgressValue);



                // Records from the workspace scan are merged into this collection before
                // deduplication.
                recordCollection.Add(CheckNumberIllFieldValue(workspace, checkDataSource, checkRule));

                ProgressValue = 100;
                //记录检查日志
                Log(enumOperatorState.Success, enumMessageType.Normal, "字段非法值检查完成", ProgressValue);
                var checkArear = recordCollection.Distinct().ToList();
                recordCollection.Clear();
                recordCollection.Add(checkArear);
                return recordCollection;
            }
        }
        /// <summary>
        /// Turns NumberIllvalue into a where-clause template and scans every eligible numeric
        /// field, creating one Error record per matching row.
        /// </summary>
        protected virtual CheckRecordCollection CheckNumberIllFieldValue(IWorkspace workspace, ICheckDataSource checkDataSource, ICheckRule checkRule)
        {
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            // Tokens are split on either comma form; for example "NULL,1,abc" yields three tokens,
            // of which only two become conditions.
            var textIllValue = this.NumberIllvalue.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
            if (textIllValue.Length < 1)
                return recordCollection;
            List<string> sqlList = new List<string>();
            foreach (var strValue in textIllValue)
            {
                // Only the exact uppercase token NULL becomes an IS NULL test; "null" is not
                // matched here and does not parse as a number, so it is dropped.
                if (strValue == "NULL")
                {
                    sqlList.Add($"{FIELD_NAME_SIGN} IS NULL");
                }
                else if(double.TryParse(strValue,out double value)){
                    sqlList.Add($"{FIELD_NAME_SIGN} = {strValue}");
                }
            }
            // When no token survived, no table is queried and the result is empty.
            if (sqlList.Count < 1)
                return recordCollection;
            var whereClause = string.Join(" OR ", sqlList);
            var datasetCache = workspace.CacheDataset();
            foreach (var dataset in datasetCache.DatasetCollection)
            {
                if (dataset is ITable table)
                {
                    Log(enumOperatorState.Completed, enumMessageType.Normal, $"正在检查{dataset.Name}....", 50);
                    var fields = table.Fields;
                    List<string> lstExcludeFields = new List<string>();
                    // The same check-list precedence as the text scan applies below, with exact,
                    // case-sensitive field-name matching.
                    lstExcludeFields.AddRange(this.ExcludeFields.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries));
                    //可以输入需要检测的字段 按照输入的来检测
                    List<string> lstCheckFields = this.CheckFields.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    IQueryFilter queryFilter = new QueryFilterClass();
                    for (int i = 0; i < fields.FieldCount; i++)
                    {
                        IField field = fields.Field[i];
                        string fieldName = field.Name;
                        //只对自定义字段进行查询
                        if (!field.IsCustom() || !field.IsNumeric())
                            continue;

                        // A non-empty check list restricts the scan to the listed fields;
                        // otherwise excluded fields are skipped.
                        if (lstCheckFields != null && lstCheckFields.Count > 0)
                        {
                            //说明有配置检查的字段 就按照配置的进行检查
                            if (!lstCheckFields.Contains(fieldName))
                                continue;
                        }
                        else
                        {
                            //如果有配置的排除字段规则，并且字段名称不在排除规则里面，则继续检查
                            if (lstExcludeFields.Contains(fieldName))
                            {
                                continue;
                            }
                        }

                        // For "NULL,1" a field named AREA gives "AREA IS NULL OR AREA = 1".
                        queryFilter.WhereClause = whereClause.Replace(FIELD_NAME_SIGN, field.Name);
                        Log(enumOperatorState.Completed, enumMessageType.Normal, $"{dataset.Name}查询条件:{queryFilter.WhereClause}....", 50);
                        //遍历查询
                        var cursor = table.Search(queryFilter, false);
                        var row = cursor.NextRow();
                        while (row != null)
                        {
                            var value = row.Value[i];
                            // An IS NULL match is reported with the value NULL.
                            var valueStr = value != DBNull.Value && value != null ? value.ToString() : "NULL";
                            var spaceMsg = valueStr.Contains(' ') ? "[空格]" : "";
                            string logMsg = $"图层{(dataset as ITable as IDataset).Name}中，" +
                            $"ObjectId = {row.OID}，" +
                            $"字段{fieldName} ={valueStr}{spaceMsg} 属于非法值";
                            // When the row is a feature, its shape is attached to the record;
                            // table rows get no geometry.
                            var record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.DataSupply, logMsg, 1, row is IFeature ? (row as IFeature).Shape : null);
                            recordCollection.Add(record);
                            row = cursor.NextRow();
                        }
                        // Each field's cursor is released as soon as its rows have been read.
                        ComReleaser.ReleaseCOMObject(cursor);
                    }
                }
            }
            return recordCollection;
        }
        #endregion
    }
}
