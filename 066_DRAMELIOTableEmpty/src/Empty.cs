/*
 * Checks whether each dataset chosen by a check rule holds any rows, and records a fault for each
 * one whose row count is zero, with its where clause applied if it has one. Execute loops over the
 * rules and reopens the data source as a feature workspace. It then opens each dataset listed in
 * CheckObject and hands it to CheckEmptyLayer, which adds fault records to the shared
 * RecordCollection. After the datasets, a "no error" record is added if nothing was recorded, and
 * the collection is written through CheckRecordWriter and cleared. CheckRuleValidity runs a prior
 * check on CheckObject and adds its records to that same collection.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;

using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;

using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Table.Empty
{
    /// <summary>
    /// 空图层检查
    /// </summary>
    [OperatorAttribute("李明", "空图层检查", "ace4e6ec-a2be-4ae2-ae41-129dc0a087a0", "F01", "/", Remark = "检查图层是否存在要素。", Category = "属性值定义类算子")]
    [VersionAttribute("李明", "20230802", "检查图层是否存在要素。")]
    public class Empty : CheckOperator
    {
        /// <summary>
        /// 设置图层对象
        /// </summary>
        [ParameterAttribute("检查对象", typeof(DRAMELIO.Check.GeoObjectValue), "常规设置", "需要进行检查的数据集，当设置有检查对象时，以有检查对象为准", DRAMELIO.Check.enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [DRAMELIO.Check.GeoObjectDefaultValue(true, true, enumDatasetType.All)]
        public DRAMELIO.Check.GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 检查空图层
        /// </summary>
        /// <param name="table"></param>
        /// <param name="whereClause"></param>
        private void CheckEmptyLayer(ITable table, string whereClause, float minProgress)
        {
            // A null table only logs a warning under a success state; no fault record is added for
            // it.
            if (table == null)
            {
                Log(enumOperatorState.Success, enumMessageType.Warning, this.CurrentCheckRule.Name + "检查图层为空。", (int)minProgress);
                return;
            }

            using (ComReleaser comReleaser = new ComReleaser())
            {
                IQueryFilter queryFilter = new QueryFilterClass();
                // The ComReleaser releases the query filter when the using block ends, including
                // on an exception from RowCount.
                comReleaser.ManageLifetime(queryFilter);
                queryFilter.WhereClause = whereClause;

                // A blank where clause leaves the filter unrestricted, so every row of the table
                // is counted.
                int rowCount = table.RowCount(queryFilter);


                if (rowCount == 0)
                {
                    // The wording depends on whether a where clause was given; the name comes from
                    // casting to IDataset, and if that cast fails the name is empty in the
                    // message.
                    string description = string.IsNullOrWhiteSpace(whereClause) ?
                        "图层" + (table as IDataset)?.Name + "要素个数为0。"
                        : "图层" + (table as IDataset)?.Name + "符合过滤条件“" + whereClause + "”的要素个数为0。";

                    // Each empty dataset yields one Fault record with a count of 1.
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.Fault, enumFaultType.None, description, 1);
                    RecordCollection.Add(record);
                }
            }

        }

        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            CheckRecordCollection priorCheckRecords = new CheckRecordCollection();
            GeoObjectValue checkedObject;
            // The prior check's records are added to RecordCollection whatever the result, and
            // errorMsg is null whether the check passes or fails.
            bool getResult = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref priorCheckRecords, out checkedObject);
            RecordCollection.Add(priorCheckRecords);
            //判断前置检查结果
            errorMsg = null;
            return getResult;
        }

        /// <summary>
        /// 执行检查
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="allCheckDataSources"></param>
        /// <param name="ruleCollection"></param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule rule in ruleCollection)
            {
                // Records start empty for each rule, so one rule's output is never written with
                // the next rule's.
                RecordCollection.Clear();

                //记录当前执行的规则
                CurrentCheckRule = rule;

                Log(enumOperatorState.Running, enumMessageType.Information, "开始执行" + rule.Name + "...", 1);

                try
                {
                    string errorMsg;

                    // When parameters fail to parse, the rule is skipped and nothing is written to
                    // CheckRecordWriter for it.
                    if (!ParseRuleParameter(rule, out errorMsg))
                    {
                        Log(enumOperatorState.Error, enumMessageType.Error, "规则参数解析失败，原因:" + errorMsg, 100);
                        continue;
                    }

                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        //以数据源为工作空间重新创建指针,解决目标数据集被占用问题
                        IWorkspaceFactory workspacFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        // The "as" cast gives null when the opened workspace is not a feature
                        // workspace, and the branch below handles that case.
                        IFeatureWorkspace targetWorkspace = workspacFactory.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;

                        if (targetWorkspace == null)
                        {
                            string description = "数据源'" + checkDataSource.FullPath + "'无法打开为要素工作空间。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, description, 0));
                            this.CheckRecordWriter.Write(RecordCollection);
                            Log(enumOperatorState.Error, enumMessageType.Error, description, 100);
                            // Leaving here disposes the ComReleaser, but the factory and workspace
                            // are not yet registered with it.
                            continue;
                        }

                        comReleaser.ManageLifetime(workspacFactory);
                        comReleaser.ManageLifetime(targetWorkspace);



                        int count = 0;
                        // If there are no dataset objects the loop below never runs, so the
                        // divisions by totalCount are never reached.
                        int totalCount = CheckObject.DatasetObjects.Count();
                        // A progress message is logged every 10 datasets.
                        int com = 10;

                        foreach (var objTemp in CheckObject.DatasetObjects)
                        {
                            ITable table;
                            try
                            {
                                // A dataset that fails to open is logged as a warning and skipped;
                                // count is not increased, so it does not move the progress value.
                                table = targetWorkspace.OpenTable(objTemp.Name);
                            }
                            catch
                            {
                                string description = "图层" + objTemp.Name + "打开异常或图层缺失。";
                                // Progress is 1 + 94*count/totalCount in integer arithmetic, so it
                                // stays between 1 and 94; for example, count 5 of 20 gives 1 +
                                // 470/20 = 24.
                                Log(enumOperatorState.Running, enumMessageType.Warning, description, 1 + 94 * count / totalCount);
                                continue;
                            }

                            comReleaser.ManageLifetime(table);


                            // The test uses count+1, so messages come after the 10th, 20th, and so
                            // on successfully opened dataset.
                            if ((count + 1) % com == 0) 
                            {
                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Information, string.Format("已检查{0}个图层...", count + 1), 1 + 94 * count / totalCount);
                            }

                            CheckEmptyLayer(table, objTemp.Wherecause, 1 + 94 * count / totalCount);
                            count++;

                        }

                        // A rule with no records still writes one NoError record, so every
                        // completed rule produces output.
                        if (RecordCollection.RecordCount == 0)
                        {
                            CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.NoError, enumFaultType.None, "没有错误。", 0);
                            RecordCollection.Add(record);
                        }

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Information, string.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);
                        // Records are written once per rule, at progress 96, before the collection
                        // is cleared.
                        this.CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.Information, "完成" + rule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception inside the rule is turned into an Error record with its
                    // message and stack trace, written at once, and the loop goes on to the next
                    // rule.
                    string description = "规则[" + rule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, description, 0);

                    RecordCollection.Add(checkRecord);
                    this.CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();

                    Log(enumOperatorState.Error, enumMessageType.Error, description, 100);
                }
            }
        }
    }
}
