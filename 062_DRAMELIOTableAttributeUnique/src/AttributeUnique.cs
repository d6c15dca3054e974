/*
 * Checks that the configured fields hold one and the same value, or value combination, across the
 * rows of each dataset. Execute runs each rule in turn: it parses parameters, opens the data
 * source as a feature workspace and calls CheckAttributeRepeat for every dataset in CheckObject.
 * CheckAttributeRepeat counts rows, confirms each field exists, then asks GetRepeatByQueryDef for
 * one count per distinct value group, keyed by GetKeyName. It reports the groups as warnings,
 * either when more than one group exists or when a group is missing from AttributeValues.
 * RecordCollection and CurrentCheckRule are shared state, filled per rule and written and cleared
 * at the end of it.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using static DRAMELIO.Check.GeoObjectValue;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Table.AttributeUnique
{
    /// <summary>
    /// 属性一致性检查
    /// </summary>
    [Operator("李明",
          "属性一致性检查",
          "a94b73a4-1ae3-4f44-b564-47b4d1ecd533",
          "F01",
          "/",
          Category = "属性值定义类算子",
          Remark = "检查字段的属性值必须相同。如同一图层不同要素的外业调绘时间必须相同（但不指定具体固定时间）。"
          )]
    [Version("李明", "20211122", "检查字段的属性值必须相同。如同一图层不同要素的外业调绘时间必须相同（但不指定具体固定时间）。")]
    [Version("李明", "20230314", "兼容table表的检查，增加指定属性值列表参数功能（单图层参数格式：aa,bb  多图层参数格式：aa,bb;cc,dd）。")]
    // 下标创建人姓名
    // 下标算子名称 
    // 下标算子唯一标识guid
    // 下标算子对应的标准规则编码
    // 下表系列规则的连接间隔符
    public class AttributeUnique : CheckOperator
    {
        #region 参数定义

        /// <summary>
        /// Datasets to check; Execute opens each entry of DatasetObjects by name and passes its
        /// Wherecause on as the row filter.
        /// </summary>
        [Parameter("检查对象",
                   typeof(GeoObjectValue),
                   "常规设置",
                   "需要进行检查的数据集，当设置有检查对象时，以有检查对象为准",
                   enumParameterType.Standard,
                   CategoryDisplayOrder = 1,
                   DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.esriDTAny)]
        public GeoObjectValue CheckObject { get; set; }

  
        /// <summary>
        /// Comma-separated field list, e.g. "NAME,DATE"; the same string is used for existence
        /// checks, SubFields and the GROUP BY clause, so names are used exactly as split.
        /// </summary>
        [Parameter("检查字段",
                   typeof(string),
                   "常规设置",
                   "检查字段",
                   enumParameterType.Normal,
                   CategoryDisplayOrder = 1,
                   DisplayOrder = 2)]
        public string CheckField { get; set; }

        /// <summary>
        /// When true, GetRepeatByQueryDef drops a group only if every checked field is NULL or
        /// blank text; a group with just one blank field is still kept.
        /// </summary>
        [Parameter("是否忽略空属性",
                   typeof(bool),
                   "常规设置",
                   "是否忽略属性值中的空文本和NULL值",
                   enumParameterType.Normal,
                   CategoryDisplayOrder = 1,
                   DisplayOrder = 3)]
        public bool IsIgnoreNull { get; set; }

        /// <summary>
        /// Allowed value combinations: values inside a combination are joined by commas, and
        /// combinations are separated by ';' or '；'. When it is blank, the check reports every
        /// group as soon as more than one distinct group exists.
        /// </summary>
        [Parameter("指定属性值列表",
           typeof(string),
           "常规设置",
           "指定属性值列表",
           enumParameterType.Normal,
           CategoryDisplayOrder = 1,
           DisplayOrder = 4)]
        public string AttributeValues { get; set; }
        #endregion

        /// <summary>
        /// Separates the values in a group key, so a value that holds a comma stays one value.
        /// </summary>
        private const string KeySeparator = "\u001F";


        #region 方法定义
        /// <summary>
        /// 遍历查找属性值重复的要素
        /// </summary>
        /// <param name="table">要素图层</param>
        /// <param name="fieldNames">检查字段序列</param>
        /// <param name="whereClause">条件查询子句</param>
        /// <param name="featureWorkspace">要素工作空间</param>
        /// <param name="AttributeValues">属性值列表</param>
        /// <param name="minProgress">最小进度</param>
        private void CheckAttributeRepeat(ITable table, string whereClause, string fieldNames,IFeatureWorkspace featureWorkspace, string AttributeValues, float minProgress)
        {
            // A null table ends this dataset with a warning log only; no check record is added.
            if (table == null)
            {
                Log(enumOperatorState.OS_FINISH, enumMessageType.MT_Warning, this.CurrentCheckRule.Name + "检查图层为空。", (int)minProgress);
                return;
            }

            // Only the OID field is requested, since this filter is used just to count the rows
            // that meet the dataset's condition.
            IQueryFilter queryFilter = new QueryFilter();
            queryFilter.WhereClause = whereClause;
            queryFilter.AddField(table.OIDFieldName);
            int rowCount = table.RowCount(queryFilter);
            // No matching rows is reported as an error record, and the grouping query is skipped
            // for this dataset.
            if (rowCount == 0)
            {
                string message = (table as IDataset)?.Name + "层符合检查条件的要素个数为0。";
                CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.RT_Error, enumFaultType.Default, message, 1, null);
                RecordCollection.Add(record);
                Log(enumOperatorState.OS_FINISH, enumMessageType.MT_Warning, message, (int)minProgress);
            }
            else
            {
                this.Log(enumOperatorState.OS_RUNNING, enumMessageType.MT_Info, string.Format("层{0}包含{1}个要素。", (table as IDataset)?.Name, rowCount), (int)minProgress);
                // The field names must pass this existence test before the grouped query, because
                // they go straight into the SQL GROUP BY clause; the first missing field records
                // an error and stops the check of this table.
                string[] names = ParseFieldNames(fieldNames);
                foreach (string name in names)
                {
                    if (table.FindField(name) == -1)
                    {
                        string message = (table as IDataset)?.Name + "层" + name + "字段不存在，无法检查。";
                        CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.RT_Error, enumFaultType.Default, message, 1, null);
                        RecordCollection.Add(record);
                        Log(enumOperatorState.OS_FINISH, enumMessageType.MT_Warning, message, (int)minProgress);
                        return;
                    }
                }
                // Each key is one distinct combination of field values, and its value is that
                // group's COUNT(*).
                Dictionary<string, object> groupByStatisticsField = GetRepeatByQueryDef(featureWorkspace, (table as IDataset)?.Name, fieldNames, whereClause);

                //属性值列表为空则按属性值重复逻辑检查
                string[]Values;
                if (string.IsNullOrWhiteSpace(AttributeValues))
                {
                    Values = new string[] { };
                }
                else
                {                
                    // For example, "A,2021;B,2022" splits into "A,2021" and "B,2022"; empty pieces
                    // between separators are dropped.
                    Values = AttributeValues.Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries);
                }
                
                // Without a value list, a single group means all rows agree, so nothing is
                // recorded; with two or more groups, every group is reported, including the
                // largest.
                if(Values.Length==0)
                {
                    if (groupByStatisticsField.Count > 1)
                    {
                        foreach (var kv in groupByStatisticsField)
                        {
                            // Keys end with a trailing separator, and RemoveEmptyEntries drops the
                            // empty piece after it, so fields[i] lines up with names[i].
                            string[] fields = kv.Key.Split(new[] { KeySeparator }, StringSplitOptions.RemoveEmptyEntries);
                            string message = string.Format("{0}层共{1}条记录，", (table as IDataset)?.Name, rowCount);

                            for (int i = 0; i < fields.Length; i++)
                            {
                                // "Empty" and "NULL" are the tokens GetKeyName writes for blank
                                // text and DBNull, so a stored text equal to either word is
                                // reported the same way.
                                if (fields[i] == "Empty")
                                {
                                    message = message + names[i] + "字段属性值为空文本 ";
                                }
                                else if (fields[i] == "NULL")
                                {
                                    message = message + names[i] + "字段属性值为NULL ";
                                }
                                else
                                {
                                    // String values are quoted in the message and other types are
                                    // not, e.g. "NAME字段属性值为'Road' CODE字段属性值为12 ".
                                    var type = table.Fields.get_Field(table.FindField(names[i])).Type;
                                    if (type == esriFieldType.esriFieldTypeString)
                                    {
                                        message = message + names[i] + "字段属性值为" + "'" + fields[i] + "'" + " ";
                                    }
                                    else
                                    {
                                        message = message + names[i] + "字段属性值为" + fields[i] + " ";
                                    }
                                }
                            }
                            // The count comes from the COUNT(*) column and is cast straight to
                            // int.
                            message += string.Format("有{0}条。", (int)kv.Value);
                            CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.RT_Warning, enumFaultType.Default, message, 1, null);
                            RecordCollection.Add(record);
                        }
                    }

                }
                else
                {
                    // With a value list, each group is judged on its own, and a group is reported
                    // only if its joined values are missing from the list.
                    foreach (var kv in groupByStatisticsField)
                    {
                        string[] fields = kv.Key.Split(new[] { KeySeparator }, StringSplitOptions.RemoveEmptyEntries);
                        string message = string.Format("{0}层共{1}条记录，", (table as IDataset)?.Name, rowCount);

                        for (int i = 0; i < fields.Length; i++)
                        {
                            if (fields[i] == "Empty")
                            {
                                message = message + names[i] + "字段属性值为空文本 ";
                            }
                            else if (fields[i] == "NULL")
                            {
                                message = message + names[i] + "字段属性值为NULL ";
                            }
                            else
                            {
                                var type = table.Fields.get_Field(table.FindField(names[i])).Type;
                                if (type == esriFieldType.esriFieldTypeString)
                                {
                                    message = message + names[i] + "字段属性值为" + "'" + fields[i] + "'" + " ";
                                }
                                else
                                {
                                    message = message + names[i] + "字段属性值为" + fields[i] + " ";
                                }
                            }
                        }
                        message += string.Format("有{0}条。", (int)kv.Value);
                        //只检查属性值列表中的属性值
                        string connectedString = "";
                        // The values are joined with commas to match the configured form, e.g.
                        // "Road" and "NULL" give "Road,NULL". The comparison below is exact, so
                        // spaces in the configured list must match too.
                        for(int i = 0; i < fields.Length; i++)
                        {
                            if(i==fields.Length-1)
                            {
                                connectedString += fields[i];
                            }
                            else
                            {
                                connectedString = connectedString + fields[i] + ",";
                            }
                        }
                        //不在配置的属性值列表中才报错
                        if (!Values.Contains(connectedString))
                        {
                            CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.RT_Warning, enumFaultType.Default, message, 1, null);
                            RecordCollection.Add(record);
                        }
                    }
                }

            }

        }
        /// <summary>
        /// 查询结果集重复信息
        /// </summary>
        /// <param name="featureWorkspace">工作空间</param>
        /// <param name="tableName">图层名</param>
        /// <param name="fieldNames">查询字段</param>
        /// <param name="where">条件</param>
        /// <returns></returns>
        private Dictionary<string, object> GetRepeatByQueryDef(IFeatureWorkspace featureWorkspace, string tableName, string fieldNames, string where)
        {
            // Maps each group key to its row count, in the order the cursor returns the groups.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            IQueryDef2 queryDef = (IQueryDef2)featureWorkspace.CreateQueryDef();
            queryDef.Tables = tableName;
            queryDef.WhereClause = where;
            // COUNT(*) follows the grouped fields, so in each row it sits at index N, where N is
            // the number of parsed field names.
            queryDef.SubFields = fieldNames + ",COUNT(*)";
            queryDef.PrefixClause = "";
            // HAVING COUNT(*)>0 keeps every group, so groups with a single row are returned as
            // well.
            queryDef.PostfixClause = "GROUP BY " + fieldNames + " HAVING COUNT(*)>0";

            using (var releaser = new ComReleaser())
            {
                // The ComReleaser frees the cursor when the using block ends, after all rows have
                // been read.
                ICursor cursor = queryDef.Evaluate();
                releaser.ManageLifetime(cursor);
                IRow row = cursor.NextRow();
                while (row != null)
                {
                    //忽略空属性为true，则如果所有检查字段都为空属性时，则跳过此行记录
                    if (IsIgnoreNull && IsAllNullOrEmpty(fieldNames,row))
                    {
                        row = cursor.NextRow();
                        continue;
                    }
                    //否则继续执行逻辑
                    var KeyName = GetKeyName(fieldNames, row);
                    // Different groups can map to the same key, for example two blank strings of
                    // different lengths that both become "Empty"; only the first such group's
                    // count is stored.
                    if (!dic.ContainsKey(KeyName.ToString()))
                    {
                        //默认看数量即可
                        dic.Add(KeyName?.ToString() ?? "", row.Value[ParseFieldNames(fieldNames).Length]);
                    }

                    row = cursor.NextRow();
                }
            }
            return dic;

        }
        /// <summary>
        /// 获取字符串首位相连的属性值拼成的key值
        /// </summary>
        /// <param name="fieldNames"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetKeyName(string fieldNames, IRow row)
        {
            // Builds a key from the first N row values in field order: for "NAME,DATE" with values
            // "Road" and DBNull, the key is "Road", separator, "NULL", separator.
            string[] fields = ParseFieldNames(fieldNames);
            string tmp = "";
            for (int i = 0; i < fields.Length; i++)
            {
                //NULL
                if (row.Value[i] == DBNull.Value)
                {
                    // DBNull is tested first, so NULL and blank text give different tokens.
                    tmp = tmp + "NULL" + KeySeparator;
                }
                else
                {
                    //空文本
                    if ((row.Value[i]?.ToString() ?? "").Trim() == string.Empty)
                    {
                        // Text that is whitespace only is treated as empty, so "" and "  " share
                        // the token "Empty".
                        tmp += "Empty" + KeySeparator;
                    }
                    else
                    {
                        // Other values are used through ToString, so numbers and dates appear in
                        // the key as they format under the current culture.
                        tmp = tmp + row.Value[i]?.ToString()+ KeySeparator;
                    }
                }
            }

            return tmp;
        }

        /// <summary>
        /// Returns true only when every checked value is NULL or whitespace; any value with visible
        /// text returns false at once.
        /// </summary>
        private bool IsAllNullOrEmpty(string fieldNames, IRow row)
        {
            string[] fields = ParseFieldNames(fieldNames);
            bool flag=true;
            for (int i = 0; i < fields.Length; i++)
            {
                // DBNull converts to an empty string here, so NULL and blank text are handled
                // alike.
                string row_item = row.Value[i]?.ToString() ?? "";
                if (row_item.Trim() != string.Empty)
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }
        #endregion

        #region 图层要素检查接口

        /// <summary>
        /// 规则的有效性校验
        /// </summary>
        /// <param name="checkRule">检查规则实体</param>
        /// <param name="checkDataSources">检查数据源集合</param>
        /// <param name="errorMsg">返回信息内容</param>
        /// <returns>有效信息</returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            // Checks CheckObject against the current data source, adds any records it produces to
            // RecordCollection, and returns that check's result; errorMsg is always set to null.
            bool flag = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref crc, out GeoObjectValue validCheckObject, false);
            RecordCollection.Add(crc);
            errorMsg = null;
            return flag;
        }

        /// <summary>
        /// 执行规则
        /// </summary>
        /// <param name="checkDataSource">检查数据实体</param>
        /// <param name="allCheckDataSources">所有数据源实体</param>
        /// <param name="ruleCollection">规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            //依次执行各检查规则
            foreach (ICheckRule rule in ruleCollection)
            {
                // Records are cleared at the start of each rule, so every write below holds only
                // this rule's records.
                RecordCollection.Clear();
                CurrentCheckRule = rule;
                Log(enumOperatorState.OS_RUNNING, enumMessageType.MT_Info, "开始执行" + rule.Name + "...", 1);

                try
                {
                    string parseMessages = null;
                    //读取参数值，如果解析失败则跳过本条规则
                    if (!ParseRuleParameter(rule, out parseMessages))
                    {
                        // A rule whose parameters fail to parse is logged as an error and skipped,
                        // with no records written.
                        Log(enumOperatorState.OS_ERROR, enumMessageType.MT_Error, "规则参数解析失败，原因:" + parseMessages, 100);
                        continue;
                    }

                    // A field list that is empty after splitting, such as "" or ",,", is written
                    // as an error record before any data is opened.
                    if (ParseFieldNames(CheckField).Length < 1)
                    {
                        string message = "检查字段填写不规范，属性一致性检查算子无法检查。";
                        CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.RT_Error, enumFaultType.Default, message, 1, null);
                        RecordCollection.Add(record);
                        CheckRecordWriter.Write(RecordCollection);
                        Log(enumOperatorState.OS_FINISH, enumMessageType.MT_Warning, message, 100);
                        continue;
                    }

                    using (ComReleaser comRelease = new ComReleaser())
                    {
                        // The workspace is opened from the data source path; a result that is not
                        // an IFeatureWorkspace becomes null through the as cast.
                        IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IFeatureWorkspace pWorkspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, checkDataSource.FullPath) as IFeatureWorkspace;
                        // If the workspace cannot be opened as a feature workspace, this is
                        // recorded and the rule is skipped.
                        if (pWorkspace == null)
                        {
                            string message = $"数据源'{checkDataSource.FullPath}'无法打开为要素工作空间。";
                            RecordCollection.Add(CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.RT_Error, enumFaultType.Default, message, 1, null));
                            CheckRecordWriter.Write(RecordCollection);
                            Log(enumOperatorState.OS_FINISH, enumMessageType.MT_Warning, message, 100);
                            continue;
                        }
                        // Lifetimes are registered only after the null check, so the factory and
                        // workspace are freed when the using block ends.
                        comRelease.ManageLifetime(workspaceFactory);
                        comRelease.ManageLifetime(pWorkspace);

                        int i = 0;
                        // The progress for dataset i is 1 + (94 / j) * i in integer math, e.g.
                        // with j = 3 it gives 1, 32 and 63.
                        int j = CheckObject.DatasetObjects.Count();
                        //对图层中相同的要素进行检查
                        foreach (DatasetObjectValue datasetObjectValue in CheckObject.DatasetObjects)
                        {
                            ITable table = pWorkspace.OpenTable(datasetObjectValue.Name);
                            // Each table is freed with the workspace when the using block ends,
                            // not after its own check.
                            comRelease.ManageLifetime(table);
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.OS_RUNNING, enumMessageType.MT_Info, "开始检查" + datasetObjectValue.Name + "...", 1 + 94 / j * i);
                            CheckAttributeRepeat(table, datasetObjectValue.Wherecause, CheckField,pWorkspace, AttributeValues, 1 + 94 / j * i);
                            i++;
                        }

                        //如果没有错误，添加提示信息
                        if (RecordCollection.RecordCount == 0)
                        {
                            // A rule that found nothing still writes one no-error record, so every
                            // rule leaves output.
                            CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.RT_NoError, enumFaultType.Default, "没有错误。", 0, null);
                            RecordCollection.Add(record);
                        }
                        //检查意见输出
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.OS_RUNNING, enumMessageType.MT_Info, string.Format("开始输出{0}检查意见。", RecordCollection.RecordCount), 96);
                        CheckRecordWriter.Write(RecordCollection);
                        // Clearing after the write keeps this rule's records from being carried
                        // into the next rule.
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.OS_FINISH, enumMessageType.MT_Info, "完成" + rule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends only the current rule; the loop goes on to the next one.
                    string message = "规则[" + rule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    // The record keeps the exception message and stack trace, and it is written at
                    // once, together with any records gathered before the failure.
                    CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.RT_Error, enumFaultType.Default, message, 0, null);
                    RecordCollection.Add(record);
                    CheckRecordWriter.Write(RecordCollection);
                    Log(enumOperatorState.OS_RUNNING, enumMessageType.MT_Info, message, 100);
                }
            }
        }

        /// <summary>
        /// 解析字段字符串
        /// </summary>
        /// <param name="fieldName">字段字符串</param>
        /// <returns>字段数组</returns>
        private string[] ParseFieldNames(string fieldName)
        {
            // Trims the whole string and splits on commas, dropping empty parts: " a,,b " gives
            // "a" and "b", but "a, b" keeps " b" with its space. A null input throws, and
            // Execute's catch records that as an error.
            fieldName = fieldName.Trim();
            string[] ret = fieldName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return ret;
        }


        #endregion
    }
}
