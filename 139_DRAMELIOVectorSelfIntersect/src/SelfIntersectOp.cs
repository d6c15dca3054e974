/*
 * Runs a line self-intersection check for each rule applied to a data source. Execute parses each
 * rule's parameters and calls SelfIntersectCheckFunc. That method pre-checks the configured
 * objects, builds one line-no-self-intersect topology rule per feature class, and runs
 * TopologyCheckTool. GenerateCheckRecords then turns the errors into records. The shared state is
 * CurrentCheckDataSource, CurrentCheckRule, UpdatedCheckObject and CurrentProgress, so the methods
 * must run in that order on one rule at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Check.Topology;
using DRAMELIO.Check.PriorCheck;
using System.IO;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Vector.SelfIntersect
{
    [OperatorAttribute("李华", "自相交检查", "cf8551a9-e840-4d56-a090-ce727d5b7948", "F01", @"/", Remark = "检查线要素类中是否存在自相交", Category = "拓扑关系")]
    [VersionAttribute("李华", "20201223", "新增检查线要素类中是否存在自相交功能")]
    [VersionAttribute("李华", "20210304", "新增检查数据预检功能")]
    public class SelfIntersectOp : CheckOperator
    {
        #region Custom For lineStragLineTest
        protected float _currentProgress = 0f;
        /// <summary>
        /// Set by the prior check in SelfIntersectCheckFunc; GenerateCheckRecords reads its dataset
        /// list, so it must only be called after that assignment.
        /// </summary>
        protected GeoObjectValue UpdatedCheckObject;

        protected float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            // Clamps to 0..100: 105 becomes 100 and -3 becomes 0. A NaN fails all three tests and
            // leaves the stored value unchanged.
            set
            {
                if (value < 0)
                    _currentProgress = 0;

                if (value > 100)
                    _currentProgress = 100;

                if (value >= 0 && value <= 100)
                    _currentProgress = value;
            }
        }
        #endregion End Custom

        /// <summary>
        /// Rule parameter naming the objects to check; it is not used directly, only through the
        /// pre-checked copy in UpdatedCheckObject.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "待检对象名称及对象过滤条件，支持多个对象。使用建议：将相同参考系、相同拓扑容差的被检数据放在同一条规则下", enumParameterType.RuleParameter)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        protected virtual CheckRecordCollection SelfIntersectCheckFunc()
        {

            CheckRecordCollection result = new CheckRecordCollection();
            try
            {
                // result is passed by ref, so any records the prior check puts into it are
                // returned unchanged when it reports failure.
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref result, out UpdatedCheckObject))
                    return result;
            }
            catch (Exception ex)
            {
                StopByException(CurrentCheckDataSource, CurrentCheckRule, ex.Message);
                result.Clear();
                return result;
            }

            #region Customization Start
            // Progress is split so the topology run covers 90 points and record output covers the
            // last 10.
            float taskProportion = 90f;
            TopologyRuleDescriptionCollection ruleDescriptions = new TopologyRuleDescriptionCollection();
            foreach (GeoObjectValue.DatasetObjectValue currentFeatureClassValue in UpdatedCheckObject.DatasetObjects)
            {
                // Builds a single-class rule with an empty destination class. Its origin class
                // name is the dataset name, which GenerateCheckRecords later matches to link
                // errors back to the layer.
                ruleDescriptions.Add(new TopologyRuleDescription(currentFeatureClassValue.Name + "NotSelfIntersect", esriTopologyRuleType.esriTRTLineNoSelfIntersect, currentFeatureClassValue.Name, ""));

            }
            Dictionary<string, GeoObjectValue> dict = new Dictionary<string, GeoObjectValue>();
            // The tool receives the checked objects keyed by the data source's full path, with
            // exactly one entry.
            dict[CurrentCheckDataSource.FullPath] = UpdatedCheckObject;
            //调用拓扑检查工具进行自相交检查
            TopologyCheckTool topologyCheckTool = new TopologyCheckTool(dict,
                                                                        TempDirectory,
                                                                        ruleDescriptions,
                                                                         Log,
                                                                        CurrentProgress,
                                                                        CurrentProgress + taskProportion,
                                                                        CurrentCheckDataSource,
                                                                        CurrentCheckRule);
            //执行拓扑检查工具，返回拓扑错误集合
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors;
            try
            {
                Log(enumOperatorState.同时报错和成功, enumMessageType.Info, "开始调用拓扑工具进行检查", (int)CurrentProgress);
                topologyErrors = topologyCheckTool.Check();
                // Progress moves by the whole 90 points only after Check returns; during the run
                // the tool is given the start and end values to report between.
                CurrentProgress += taskProportion;
                Log(enumOperatorState.同时报错和成功, enumMessageType.Info, "拓扑工具检查完成", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string msg = "拓扑工具检查出现错误，";
                msg += ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, msg);
                result.Clear();
                return result;
            }
            // Reused as the share of progress that GenerateCheckRecords spreads evenly across the
            // datasets.
            taskProportion = 10f;
            //Generate check records
            try
            {
                Log(enumOperatorState.同时报错和成功, enumMessageType.Info, "开始输出错误", (int)CurrentProgress);
                result.Add(GenerateCheckRecords(topologyErrors, taskProportion));
                Log(enumOperatorState.同时报错和成功, enumMessageType.Info, "输出错误成功", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string msg = "输出错误失败，";
                msg += ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, msg);
                result.Clear();
                return result;
            }
            // Runs only on the success path, after records have been built from the error shapes.
            TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);
            GC.Collect();
            // Pinned to 100 so rounding in the per-dataset increments cannot leave the final log
            // below 100.
            CurrentProgress = 100;
            Log(enumOperatorState.同时报错和成功, enumMessageType.Info, "自相交检查完成", (int)CurrentProgress);
            #endregion End Customization
            return result;
        }

        #region Customization Start
        /// <summary>
        /// 生成对应检查记录集合
        /// </summary>
        /// <param name="topologyErrors">拓扑错误存储</param>
        /// <param name="totalProgress">工具总进度</param>
        /// <returns></returns>
        protected virtual CheckRecordCollection GenerateCheckRecords(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, float totalProgress)
        {
            //为记录定义记录集合用来做为方法返回
            CheckRecordCollection result = new CheckRecordCollection();

            //循环遍历每个层名
            foreach (GeoObjectValue.DatasetObjectValue currentFeatureClassValue in UpdatedCheckObject.DatasetObjects)
            {
                // Every rule description is scanned for each dataset, so the cost grows with
                // datasets times rules.
                Log(enumOperatorState.同时报错和成功, enumMessageType.Info, "开始输出[" + currentFeatureClassValue.Name + "]层的错误", (int)CurrentProgress);
                //遍历每个层名的错误情况
                foreach (TopologyRuleDescription topologyError in topologyErrors.Keys)
                {
                    // Only rules whose origin class is this dataset are used; with one rule per
                    // dataset, this normally matches one key.
                    if (currentFeatureClassValue.Name != topologyError.OriginClassName)
                        continue;
                    List<CustomTopologyErrorFeature> currentCustomTopologyErrors = topologyErrors[topologyError];
                    // A null list stops the whole output step; the caller catches the exception
                    // and clears every record gathered so far.
                    if (currentCustomTopologyErrors == null)
                        throw new Exception("层[" + currentFeatureClassValue.Name + "]拓扑错误为null,检查失败");
                    //没有错误则输出1条没有错误的记录，此记录类型为提示
                    if (currentCustomTopologyErrors.Count < 1)
                    {
                        string msgNoErrors = "层[" + currentFeatureClassValue.Name + "]没有错误";
                        // An empty error list still yields one info record with count 0 and no
                        // geometry, so clean layers appear in the output.
                        CheckRecord recordNoError = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                        enumRecordType.提示记录, enumFaultType.局部,
                                        msgNoErrors, 0, null);
                        result.Add(recordNoError);
                        continue;
                    }
                    else
                    {
                        foreach (var currentCustomTopologyError in currentCustomTopologyErrors)
                        {
                            //取得错误形状
                            IGeometry geo = currentCustomTopologyError.Shape;
                            //输出1条记错误录,记录类型为检查记录

                            string msgError = "层[" + currentFeatureClassValue.Name + "]此处存在要素自相交";

                            // Each topology error becomes its own error record with count 1,
                            // carrying the error shape for location.
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.检查记录, enumFaultType.错误, msgError, 1, geo);
                            result.Add(record);
                        }
                    }


                }

                // Each dataset adds an equal share: with 10 points and 4 datasets, each adds 2.5.
                // No datasets means the loop body never runs and there is no division.
                CurrentProgress += totalProgress / UpdatedCheckObject.DatasetObjCount;
                Log(enumOperatorState.同时报错和成功, enumMessageType.Info, "输出[" + currentFeatureClassValue.Name + "]层的错误完成", (int)CurrentProgress);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Validity depends only on whether the rule's parameters parse; the data sources are not
        /// examined.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (!ParseRuleParameter(checkRule, out errorMsg))
                return false;

            return true;
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            //当前的checkdata
            CurrentCheckDataSource = checkDataSource;
            CheckRecordCollection resultRecords = new CheckRecordCollection();
            //遍历所有规则执行
            foreach (var rule in ruleCollection)
            {
                // Set before parsing so that logs and records made for this rule are tied to it.
                CurrentCheckRule = rule;
                string errorMsg;
                //解析规则参数
                if (!ParseRuleParameter(rule, out errorMsg))
                {
                    // A parse failure is logged at 100 and the rule is skipped without running the
                    // check.
                    Log(enumOperatorState.执行错误, enumMessageType.Error, errorMsg, 100);
                }
                else
                {
                    // Reset per rule so progress for each rule starts again from zero.
                    CurrentProgress = 0;
                    //默认执行 checkResults.Add执行检查方法
                    resultRecords.Add(SelfIntersectCheckFunc());
                }

                // Records are written and cleared once per rule; when parsing failed, the
                // collection written is empty.
                CheckRecordWriter.Write(resultRecords);
                resultRecords.Clear();
                continue;

            }

        }

    }

}
