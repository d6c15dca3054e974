/*
 * Reports repeated values of one configured field across the rows of one or more tables in a
 * workspace, as check records. Execute handles each rule in turn: it parses the parameters, checks
 * that the field setting is not blank, and opens the workspace. For each dataset object it opens
 * the table and has ConvertIFeatureClass read the field value of every row that matches that
 * dataset's where clause. CheckAttributeUnique then groups those values and adds a record for each
 * repeated non-blank value, plus counts of NULL and blank-text rows unless IsIgnoreNull is set. In
 * merge mode the rows of all tables are pooled before grouping; otherwise each table is grouped on
 * its own. Records build up in the shared RecordCollection, which is cleared at the start of each
 * rule and written once at the end of the rule or on an early exit.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Table.AttributeRepeat.Enum;
using Enity = DRAMELIO.Table.AttributeRepeat.Enity;

namespace DRAMELIO.Table.AttributeRepeat
{
    /// <summary>
    /// The operator attribute carries the code, identifier and category that register this class as
    /// a check operator, and its remark states the rule being checked: values of the checked field
    /// must not repeat.
    /// </summary>
    [Operator(
        "张三",
        "属性唯一值检查",
        "823f341a-b310-4b53-a93b-2027474f080f",
        "F01",
        "/",
        Remark = "检查字段的属性值必须唯一，不能重复。如同一图层不同要素的编码必需唯一。",
        Category = "属性值定义类算子")]
    [Version(Time = "20211122", Author = "张三", Description = "检查字段的属性值必须唯一，不能重复。如同一图层不同要素的编码必需唯一。")]
    [Version(Time = "20230314", Author = "张三", Description = "兼容table表的检查，修改参数信息。")]
    [Version(Time = "20231030", Author = "张三", Description = "优化检查意见信息。")]
    [Version(Time = "20250421", Author = "张三", Description = "修复多层合并检查时存在空层时会暂停检查异常。")]
    public class AttributeRepeat : CheckOperator
    {
        #region 通过ITable接口获取 检查要素数据
        /// <summary>
        /// 通过ITable接口获取 检查要素数据。
        /// </summary>
        private List<Enity.FeatureByStatistics> ConvertIFeatureClass(ITable table,
            string whereClause,
            string fieldName,
            float minProgress)
        {
            #region 操作步骤：按条件获得要素，获得要素的字段属性值

            // Returns null when there is nothing to check: a null table, no matching rows, or a
            // missing field. Callers skip the layer on null, so a non-null list always has one
            // entry per matching row.
            List<Enity.FeatureByStatistics> featureList = new List<Enity.FeatureByStatistics>();
            // A null table is only logged as Dead and adds no check record.
            if (null == table)
            {
                this.Log(enumOperatorState.Dead, enumMessageType.Info,
                    $"{this.CurrentCheckRule.Name}检查图层为空。", (int)minProgress);
                return null;
            }

            //获得要素与要素属性
            IQueryFilter queryFilter = new QueryFilterClass();
            // The same filter drives both RowCount and Search, so the count in the log matches the
            // rows later read.
            queryFilter.WhereClause = whereClause;
            queryFilter.AddField(table.OIDFieldName);
            int rowCount = table.RowCount(queryFilter);
            // An empty selection adds a CheckException record naming the layer, so the rule does
            // not later report "no errors" for it.
            if (rowCount == 0)
            {
                string message = ((IDataset)table).Name + "层符合检查条件的要素个数为0。";
                CheckRecord paramRecord = CheckRecord.Create(CurrentCheckDataSource,
                    CurrentCheckRule, enumRecordType.CheckException, 0, message, 1);
                this.RecordCollection.Add(paramRecord);
                this.Log(enumOperatorState.Complete, enumMessageType.Info, message, (int)minProgress);
                return null;
            }
            this.Log(enumOperatorState.Running, enumMessageType.Important,
                string.Format("层{0}包含{1}个要素。", ((IDataset)table)?.Name, rowCount), (int)minProgress);

            // FindField returns -1 when the field is absent, which adds an exception record
            // instead of failing on row.Value.
            int findex = table.FindField(fieldName);
            if (findex == -1)
            {
                string message = ((IDataset)table).Name + "层" + fieldName + "字段不存在，无法检查。";
                CheckRecord paramRecord = CheckRecord.Create(CurrentCheckDataSource,
                    CurrentCheckRule, enumRecordType.CheckException, 0, message, 1);
                this.RecordCollection.Add(paramRecord);
                this.Log(enumOperatorState.Complete, enumMessageType.Info, message, (int)minProgress);
                return null;
            }
            // The cursor is opened with recycling, so each value is copied out through
            // row.Value[findex] in the same iteration, before NextRow is called again.
            ICursor cursor = table.Search(queryFilter, true);
            IRow row = null;
            while ((row = cursor.NextRow()) != null)
            {
                Dictionary<string, object> attributeInfo = new Dictionary<string, object>();
                // FeatureId is always set to 0 here. AttributeValue keeps the raw field value,
                // including DBNull, so the NULL and blank checks can tell the two apart.
                featureList.Add(new Enity.FeatureByStatistics
                {
                    FeatureClassName = ((IDataset)table).Name,
                    FeatureId = 0,
                    AttributeValue = row.Value[findex]
                });
            }
            return featureList;

            #endregion
        }
        #endregion

        /// <summary>
        /// 属性唯一值检查
        /// </summary>
        private void CheckAttributeUnique(List<Enity.FeatureByStatistics> featureList, string featureClassNames)
        {
            //非空属性值重复检查
            var UniqueList = featureList
                .GroupBy(x => x.AttributeValue).Where(g => g.Count() > 1)
                .Select(y => new { AttributeValue = y.Key, Count = y.Count() }).ToList();
            // Groups use object equality on the raw values. For example, the values "A", "A", "B",
            // NULL, NULL give the groups A(2) and DBNull(2); a NULL group or a blank-text group is
            // skipped inside this loop and reported by the summaries below.
            foreach (var item in UniqueList)
            {
                // Collects the distinct layer names that hold this value. In merge mode this can
                // list several layers for one value.
                List<string> strList = featureList.FindAll(delegate(Enity.FeatureByStatistics s)
                { return s.AttributeValue.Equals(item.AttributeValue); }).Select(t => t.FeatureClassName)
                    .Distinct().ToList();
                string faultName = "";
                strList.ForEach(s =>
                {
                    // Because strList is distinct, IndexOf(s) is 0 only for the first name, so
                    // this builds a comma-separated list. For example, ["L1","L2"] gives "L1,L2".
                    if (strList.IndexOf(s) != 0)
                    {
                        faultName += ",";
                    }
                    faultName += s;
                });
                string svaluestr = "";
                // Repeated NULLs are not reported as duplicates. They are counted in the NULL
                // summary instead, when IsIgnoreNull is false.
                if (item.AttributeValue == DBNull.Value)
                {
                    continue;
                }
                else
                {
                    // Values whose text is empty or only whitespace are also skipped here, so ""
                    // and "  " never appear as duplicate values.
                    if ((item.AttributeValue?.ToString() ?? "").Trim() == string.Empty)
                    {
                        continue;
                    }
                    else
                        svaluestr += string.Format("{0}层{1}字段属性值为'{2}'", faultName, this.CheckField, item.AttributeValue);
                    // For layer L1, field CODE, value A repeated 3 times, the message reads
                    // "L1层CODE字段属性值为'A'有3条。".
                    svaluestr += string.Format("有{0}条。", item.Count);
                    // One CheckQuestion record is added per repeated value, not one per row.
                    CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource,
                            this.CurrentCheckRule, enumRecordType.CheckQuestion, 0, svaluestr, 1);
                    this.RecordCollection.Add(checkRecord);
                }
            }

            //可忽略空检查
            if (IsIgnoreNull == false)
            {
                //NULL值检查
                List<Enity.FeatureByStatistics> valuenull = featureList.FindAll(delegate(Enity.FeatureByStatistics s) { return s.AttributeValue == DBNull.Value; });
                // Unlike the duplicate check, a single NULL row is enough to produce a record. All
                // NULL rows, across every layer in the list, go into one summary.
                int nullCount = valuenull.Count;
                if (nullCount != 0)
                {
                    List<string> strListNull = valuenull.Select(s => s.FeatureClassName).Distinct().ToList();
                    string faultName = "";
                    strListNull.ForEach(s =>
                    {
                        if (strListNull.IndexOf(s) != 0)
                        {
                            faultName += ",";
                        }
                        faultName += s;
                    });
                    string svaluestr = string.Format("{0}层{1}字段属性值为NULL有{2}条", faultName, this.CheckField, nullCount);
                    CheckRecord checkRecordNULL = CheckRecord.Create(this.CurrentCheckDataSource,
                                this.CurrentCheckRule, enumRecordType.CheckQuestion, 0, svaluestr, 1);
                    this.RecordCollection.Add(checkRecordNULL);
                }

                //空文本检查
                List<Enity.FeatureByStatistics> valueEmpty = featureList.FindAll(delegate (Enity.FeatureByStatistics s)
                {
                    // Blank text means a non-DBNull value whose string form, once trimmed, is
                    // empty. So "" and "   " both count, and NULL rows are never counted twice.
                    return (s.AttributeValue != DBNull.Value && (s.AttributeValue?.ToString() ?? "").Trim() == string.Empty);
                });
                int emptyCount = valueEmpty.Count;
                if (emptyCount != 0)
                {
                    List<string> strListEmpty = valueEmpty.Select(s => s.FeatureClassName).Distinct().ToList();
                    string faultName = "";
                    strListEmpty.ForEach(s =>
                    {
                        if (strListEmpty.IndexOf(s) != 0)
                        {
                            faultName += ",";
                        }
                        faultName += s;
                    });
                    // One summary record covers all blank rows, naming every layer that has any.
                    string svaluestr = string.Format("{0}层{1}字段属性值为空文本有{2}条", faultName, this.CheckField, emptyCount);
                    CheckRecord checkRecordEmpty = CheckRecord.Create(this.CurrentCheckDataSource,
                                this.CurrentCheckRule, enumRecordType.CheckQuestion, 0, svaluestr, 1);
                    this.RecordCollection.Add(checkRecordEmpty);
                }
            }
        }

        /// <summary>
        /// 检查规则合理性
        /// </summary>
        public override bool CheckRuleValidity(
            ICheckRule checkRule,
            ICheckDataSourceCollection checkDataSources,
            out string errorMsg)
        {
            // The format check validates CheckObject against the current data source and adds its
            // records to RecordCollection. errorMsg is always null, so the outcome is carried by
            // the returned flag and those records.
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            //格式检查
            bool returnvalue = PriorCheckUtil.CheckGeoObjectValueWithRecords(this.CurrentCheckDataSource.FullPath, this.CheckObject, this.CurrentCheckDataSource, this.CurrentCheckRule,
                                                                                ref checkRecords, out GeoObjectValue geovalue,false);
            this.RecordCollection.Add(checkRecords);
            errorMsg = null;
            return returnvalue;
        }

        /// <summary>
        /// 执行检查逻辑的方法
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource,
            ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Rules run independently. Clearing RecordCollection first keeps records from the
            // previous rule from being written again under this one.
            foreach (ICheckRule checkRule in ruleCollection)
            {
                this.RecordCollection.Clear();
                this.CurrentCheckRule = checkRule;
                this.Log(enumOperatorState.Running, enumMessageType.Important,
                    "开始执行" + checkRule.Name + "...", 1);

                try
                {
                    //解析规则参数
                    if (!this.ParseRuleParameter(checkRule, out string parseRuleParamError))
                    {
                        // A parse failure only logs Dead and moves on to the next rule, without
                        // writing any record.
                        this.Log(enumOperatorState.Dead, enumMessageType.Critical,
                            "规则参数解析失败，原因:" + parseRuleParamError, 100);
                        continue;
                    }
                    //空字段串检查
                    if (ParseFieldNames(CheckField).Length<1)
                    {
                        // ParseFieldNames trims and splits on commas, so an empty setting or one
                        // such as " , " gives no entries and is reported here. Later steps pass
                        // CheckField whole to FindField as one name.
                        var message = "检查字段填写不规范，属性唯一值检查算子无法检查。";
                        CheckRecord paramRecord = CheckRecord.Create(CurrentCheckDataSource,
                            CurrentCheckRule, enumRecordType.CheckException, 0, message, 1);
                        this.RecordCollection.Add(paramRecord);
                        this.CheckRecordWriter.Write(this.RecordCollection);
                        this.Log(enumOperatorState.Complete, enumMessageType.Info, message, 100);
                        continue;
                    }
                    // Every COM object registered with comReleaser, including each table opened in
                    // the loops, is released when this block ends.
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        //准备数据库连接工作空间
                        IWorkspaceFactory workspaceFactory = Data.ArcGIS.WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        // If the workspace cannot be opened as a feature workspace, an exception
                        // record is written and the rule is skipped.
                        IFeatureWorkspace featureWorkspace = Data.ArcGIS.WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, checkDataSource.FullPath) as IFeatureWorkspace;
                        // A workspace that cannot be opened as a feature workspace is recorded,
                        // and the rule is skipped.
                        if (featureWorkspace == null)
                        {
                            var message = $"数据源'{checkDataSource.FullPath}'无法打开为要素工作空间。";
                            this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckException, 0, message, 1));
                            this.CheckRecordWriter.Write(this.RecordCollection);
                            this.Log(enumOperatorState.Complete, enumMessageType.Info, message, 100);
                            continue;
                        }
                        // Objects are registered only after the null check, so only a workspace
                        // that opened is handed to the releaser.
                        comReleaser.ManageLifetime(workspaceFactory);
                        comReleaser.ManageLifetime(featureWorkspace);

                        int count = 0;
                        // allcount is the number of dataset objects and scales the progress values
                        // passed to Log.
                        int allcount = this.CheckObject.DatasetObjects.Count();
                        //图层合并检查
                        if (this.IsMergeCheck)
                        {
                            // In merge mode every layer's rows go into one list, so a value found
                            // once in each of two layers counts as a repeat.
                            List<Enity.FeatureByStatistics> FeatureListAll = new List<Enity.FeatureByStatistics>();
                            string names = "";
                            foreach (GeoObjectValue.DatasetObjectValue and in this.CheckObject.DatasetObjects)
                            {
                                // Layer names are gathered with a space after each, and passed on
                                // along with the pooled list.
                                names += and.Name+" ";
                                ITable table;
                                try
                                {
                                   // OpenTable throws when the named dataset is absent. The catch
                                   // records the missing layer and the loop continues with the
                                   // rest.
                                   table = featureWorkspace.OpenTable(and.Name);
                                }
                                catch
                                {
                                    string v2 = and.Name + "层缺失，无法检查该层。";
                                    var modelResult = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                        enumRecordType.CheckException, 0, v2, 0);
                                    this.RecordCollection.Add(modelResult);
                                    // The progress value uses integer division. With allcount = 4
                                    // and count = 2, 94 / 4 is 23, so progress is 1 + 23 * 2 = 47.
                                    this.Log(enumOperatorState.Running, enumMessageType.Info, v2, 1 + 94 / allcount * count);
                                    continue;
                                }
                                comReleaser.ManageLifetime(table);
                                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Important,
                                    "开始合并要素类"+and.Name+"...", 1 + 39 / allcount * count);

                                // Progress while reading in merge mode is kept below 50, the value
                                // logged once merging ends. For example, with allcount = 4 the
                                // step 39 / 4 is 9.
                                List<Enity.FeatureByStatistics> FeatureList = ConvertIFeatureClass(table,
                                        and.Wherecause,this.CheckField,1 + 39 / allcount * count);
                                // A null list means the layer added nothing; any exception record
                                // for it has already been added by ConvertIFeatureClass.
                                if (FeatureList == null)
                                    continue;
                                FeatureListAll.AddRange(FeatureList);
                            }
                            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Important,
                                    "合并要素类完成", 50);
                            // Grouping runs once over the pooled rows, so a value repeated across
                            // layers is reported once, with all the layers that hold it.
                            CheckAttributeUnique(FeatureListAll,names);
                        }
                        else
                        {
                            //图层独立检查
                            foreach (GeoObjectValue.DatasetObjectValue datasetObjectValue in this.CheckObject.DatasetObjects)
                            {
                                // count is incremented before use, so the first layer is logged at
                                // 1 + 94 / allcount rather than at 1.
                                count++;
                                ITable table;
                                try
                                {
                                    table = featureWorkspace.OpenTable(datasetObjectValue.Name);
                                }
                                catch
                                {
                                    string v2 = datasetObjectValue.Name + "层缺失，无法检查该层。";
                                    var modelResult = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                        enumRecordType.CheckException, 0, v2, 0);
                                    this.RecordCollection.Add(modelResult);
                                    this.Log(enumOperatorState.Running, enumMessageType.Info, v2, 1 + 94 / allcount * count);
                                    continue;
                                }
                                comReleaser.ManageLifetime(table);
                                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Important,
                                    "开始检查" + datasetObjectValue.Name + "...", 1 + 94 / allcount * count);

                                List<Enity.FeatureByStatistics> FeatureList = ConvertIFeatureClass(table,
                                        datasetObjectValue.Wherecause, this.CheckField, 1 + 94 / allcount * count);
                                if (FeatureList == null)
                                    continue;

                                // In independent mode duplicates are found only within this one
                                // table; the same value in two different tables is not reported.
                                CheckAttributeUnique(FeatureList, datasetObjectValue.Name);
                            }
                        }
                        // The Ok record is added only when nothing else was recorded. Any
                        // exception record, such as for a missing layer or an empty selection,
                        // suppresses "没有错误。".
                        if (this.RecordCollection.RecordCount == 0)
                        {
                            var checkRecord = CheckRecord.Create(this.CurrentCheckDataSource,
                                this.CurrentCheckRule, enumRecordType.Ok, 0, "没有错误。", 0);
                            this.RecordCollection.Add(checkRecord);
                        }
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Important,
                            string.Format("开始输出{0}检查意见。", this.RecordCollection.RecordCount), 96);
                        // Records are written once per rule here, then cleared so the next rule
                        // starts empty.
                        this.CheckRecordWriter.Write(this.RecordCollection);
                        this.RecordCollection.Clear();
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Complete,
                            enumMessageType.Important, "完成" + checkRule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the current rule with a record holding the message and
                    // the stack trace. The loop then goes on to the next rule.
                    string msg = "规则[" + checkRule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    CheckRecord paramRecord = CheckRecord.Create(CurrentCheckDataSource,
                        CurrentCheckRule, enumRecordType.CheckException, 0, msg, 0);
                    this.RecordCollection.Add(paramRecord);
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.Log(enumOperatorState.Running, enumMessageType.Important, msg, 100);
                }
            }
        }

        /// <summary>
        /// 通过','解析检查字段
        /// </summary>
        /// <param name="fieldName">字段</param>
        /// <returns>字段数组</returns>
        string[] ParseFieldNames(string fieldName)
        {
            // The value is trimmed before splitting, and empty entries are dropped. For example,
            // "a,,b" gives ["a","b"], while "a, ,b" keeps " " as an entry because the parts are
            // not trimmed one by one.
            fieldName = fieldName.Trim();
            string[] fieldNames = fieldName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return fieldNames;
        }

        /*
         * 参数定义段
         */
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集，当设置有检查对象时，以有检查对象为准", enumParameterType.GeoObject,
            CategoryDisplayOrder = 1,
            DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.ADODBTable | enumDatasetType.GDBTable | enumDatasetType.Shapefile)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// A single field name, passed whole to FindField for every layer; commas are looked at
        /// only by the blank-setting check in Execute.
        /// </summary>
        [Parameter("检查字段", typeof(string), "常规设置", "检查字段", enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 2)]
        public string CheckField
        {
            get;
            set;
        }

        /// <summary>
        /// When true, the NULL and blank-text summaries are skipped. Repeated NULL or blank values
        /// are never reported as duplicates in either case.
        /// </summary>
        [Parameter("是否忽略空属性值", typeof(bool), "常规设置", "是否忽略属性值中的空文本和NULL值", enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 3)]
        public bool IsIgnoreNull
        {
            get;
            set;
        }
        
        /// <summary>
        /// Defaults to false, which checks each layer on its own. When true, rows from all layers
        /// are pooled before values are grouped.
        /// </summary>
        [Parameter("是否多图层合并检查", typeof(bool), "常规设置", "是否将多图层合并后再检查属性唯一值", enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 4)]
        [ParameterDefaultValue(false)]
        public bool IsMergeCheck
        {
            get;
            set;
        }
    }
}
