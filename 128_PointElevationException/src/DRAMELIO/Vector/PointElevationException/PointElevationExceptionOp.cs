/*
 * Checks elevation-point values against contour lines in one workspace and turns the outcome into
 * check records. Execute parses each rule's parameters into the properties at the end of the
 * class, then calls CheckPointElevationException. That method opens the workspace, gathers the
 * points of every configured point dataset with their elevation in Z, and runs
 * CheckElevationException once per contour dataset. CheckElevationException hands each point to a
 * PointElevationExceptionUtil and turns its results into error and warning records. The
 * ProgressValue field is shared by all these methods, and each adds its share as it logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.PointElevationException
{
    /// <summary>
    /// The public properties in the input region are the parameters this check reads;
    /// ParseRuleParameter runs on them in both CheckRuleValidity and Execute before any data is
    /// touched.
    /// </summary>
    [Operator("李明", "高程点的高程值异常检查", "04b5b353-3e71-44b5-b384-ae3119766c8a", "F01", "/", Remark = "检查高程点的高程值相对于等高线是否正确", Category = "属性值对比")]

    [Version("李明", "20210420", "检查高程点的高程值相对于等高线是否正确")]
    [Version("李明", "20210607", "修改检查记录重复输出；修改输入参数搜索半径单位为米，可根据数据单位进行转换")]
    [Version("李明", "20210615", "修复检查记录在高程点附近无有效等高线时只输出一条记录")]
    [Version("李明", "20220317", "修改参数面板里面高程点字段、等高线字段的歧义性问题")]
    public class PointElevationExceptionOp : CheckOperator
    {
        /// <summary>
        /// Progress percentage passed to every Log call. It is reset to 0 when a check starts and
        /// set to 100 when the check finishes or stops for lack of points or contour datasets;
        /// CheckElevationException adds to it in between.
        /// </summary>
        private int ProgressValue = 0;
        /// <summary>
        /// Returns the records of one rule run. Progress reaches 5 after starting, 10 after
        /// opening, 30 after collecting points and 40 before the contour phase, which has the
        /// remaining 50 to share out.
        /// </summary>
        protected virtual CheckRecordCollection CheckPointElevationException(ICheckDataSource checkData, ICheckRule checkRule)
        {
            ProgressValue = 0;
            Log(enumOperatorState.状态, enumMessageType.一般, "开始高程点的高程异常检查", ProgressValue);

            CheckRecordCollection checkRecords = new CheckRecordCollection();
            ProgressValue += 5;
            // 打开待查数据
            IWorkspace checkWorkspace = OpenWorkspace(checkData.FullPath);
            // A null workspace means OpenWorkspace already logged the exception, so the check
            // stops with a single error record.
            if (checkWorkspace == null)
            {
                string msg = "打开待查数据失败，详情查看日志文件";
                CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg, 1);
                checkRecords.Add(checkrecord);
                return checkRecords;
            }
            Log(enumOperatorState.状态, enumMessageType.一般, "打开数据成功" + checkData.FullPath, ProgressValue);
            ProgressValue += 5;
            Log(enumOperatorState.状态, enumMessageType.一般, "获取数据中指定图层和字段的高程点", ProgressValue);
            List<IPoint> elevationPoints = new List<IPoint>();
            // 获取数据中所有需要检查的高程点
            try
            {
                // Points from all point datasets are pooled into one list, so each contour dataset
                // is later checked against every point whatever its source layer.
                foreach (var item in CheckObject.DatasetObjects)
                {
                    List<IPoint> elevationPoint = new List<IPoint>();
                    IFeatureClass featureClass = checkWorkspace.OpenFeatureClass(item.Name);
                    // The same CheckFields name is used for every point dataset; per-feature parse
                    // failures come back as records, while the points arrive through the ref list.
                    checkRecords.Add(GetElevationPoint(checkData, checkRule, featureClass, CheckFields, item.Wherecause, ref elevationPoint));

                    if (featureClass != null)
                    {
                        ComReleaser.ReleaseCOMObject(featureClass);
                    }
                    // The points are appended even when GetElevationPoint stopped part way through
                    // a class, so those already read are kept.
                    elevationPoints.AddRange(elevationPoint);
                    elevationPoint.Clear();
                }
            }
            catch (Exception ex)
            {
                // An exception here ends point collection for the remaining datasets, but the
                // check still continues with the points gathered so far.
                string msg = "获取数据中指定图层和字段的高程点出错，详情查看日志文件";
                CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg, 1);
                checkRecords.Add(checkrecord);
                Log(enumOperatorState.错误, enumMessageType.错误, "获取数据中指定图层和字段的高程点出错，错误消息为：" + ex.Message + "，错误堆栈为：" + ex.StackTrace, ProgressValue);
            }
            // 高程点数量不可能超过int类型的最大值
            int totalPoints = elevationPoints.Count;

            ProgressValue += 20;
            Log(enumOperatorState.状态, enumMessageType.一般, string.Format("指定图层和字段的高程点获取完成，高程点数量为{0}个", totalPoints), ProgressValue);
            // With zero points there is nothing to compare, so the check ends with one error
            // record and progress 100.
            if (totalPoints <= 0)
            {
                string msg = string.Format("高程点数量为{0}个，检查无法继续，核实输入参数或者数据本身是否正确", totalPoints);
                CheckRecord checkRecord0 = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg, 0);
                checkRecords.Add(checkRecord0);
                ProgressValue = 100;
                Log(enumOperatorState.完成, enumMessageType.信息, msg, ProgressValue);
                return checkRecords;
            }
            ProgressValue += 10;
            Log(enumOperatorState.状态, enumMessageType.一般, "开始使用等高线检查高程点的高程值是否异常", ProgressValue);
            // 相关对象可能有多个图层巡视数据
            int relatedCount = RelatedObject.DatasetObjects.Count();
            // A check with no contour datasets stops the same way.
            if (relatedCount <= 0)
            {
                string msg = "没有相关对象，检查无法继续，核实输入参数是否正确";
                CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg, 0);
                checkRecords.Add(checkrecord);
                ProgressValue = 100;
                Log(enumOperatorState.完成, enumMessageType.信息, msg, ProgressValue);
                return checkRecords;
            }
            // 检查高程点的高程值是否正确
            int beginValue = ProgressValue;
            // The contour phase's 50 progress points are split evenly across contour datasets;
            // with 4 datasets each gets 12.5.
            double restTotal = 50d / relatedCount;
            int count = 0;
            try
            {
                foreach (var item in RelatedObject.DatasetObjects)
                {
                    IFeatureClass contourFeatureClass = checkWorkspace.OpenFeatureClass(item.Name);

                    IQueryFilter queryFilter = new QueryFilter();
                    queryFilter.WhereClause = item.Wherecause;
                    // The count uses the dataset's where clause, so a filter that matches no
                    // contour lines skips the per-point work; that dataset yields one error record
                    // and the loop moves on.
                    var contourCount = contourFeatureClass.FeatureCount(queryFilter);
                    if (contourCount <= 0)
                    {
                        // ProgressValue is recomputed from beginValue rather than accumulated,
                        // replacing what CheckElevationException added; count++ uses its value
                        // before the increment, so with restTotal 25 the first dataset sets 40 and
                        // the second 65.
                        ProgressValue = beginValue + (int)(count++ * restTotal);
                        string msg = string.Format("等高线数量为{0}条，检查无法继续，核实输入参数或者数据本身是否正确", contourCount);
                        CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg, 0);
                        checkRecords.Add(checkrecord);
                        Log(enumOperatorState.状态, enumMessageType.一般, msg, ProgressValue);
                        continue;
                    }

                    // restTotal is passed as step so the inner method scales its progress
                    // increments to this dataset's share.
                    checkRecords.Add(CheckElevationException(checkData, checkRule, elevationPoints, contourFeatureClass, item.Wherecause, restTotal));
                    if (contourFeatureClass != null)
                    {
                        ComReleaser.ReleaseCOMObject(contourFeatureClass);
                    }
                    ProgressValue = beginValue + (int)(count++ * restTotal);
                }
            }
            catch (Exception ex)
            {
                // A failure on any contour dataset abandons the remaining ones, and records from
                // datasets already checked are kept.
                string msg = "检查高程点的高程值出错，详情查看日志文件";
                CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg, 1);
                checkRecords.Add(checkrecord);
                Log(enumOperatorState.错误, enumMessageType.错误, "检查高程点的高程值出错，错误消息为：" + ex.Message + "，错误堆栈为：" + ex.StackTrace, ProgressValue);
            }
            elevationPoints.Clear();
            // The no-error record is added only when nothing at all was recorded, including open,
            // parse and contour-count problems.
            if (checkRecords.RecordCount <= 0)
            {
                string msg = "没有错误";
                CheckRecord checkerror = CheckRecord.Create(checkData, checkRule, enumRecordType.无错误, enumFaultType.不确定, msg);
                checkRecords.Add(checkerror);
            }
            ComReleaser.ReleaseCOMObject(checkWorkspace);
            ProgressValue = 100;
            Log(enumOperatorState.结束, enumMessageType.一般, "高程点的高程异常检查完成", ProgressValue);
            return checkRecords;
        }


        /// <summary>
        /// Checks every collected point against one contour dataset. One
        /// PointElevationExceptionUtil is built per dataset from the search radius, the contour
        /// elevation field and the equality option, and StartCheckPoint is called once per point,
        /// with IsRight read right after each call. A failed search or a point with no usable
        /// contour nearby becomes an error record at once. The util's resultInfos list is read only
        /// after all points are done.
        /// </summary>
        protected virtual CheckRecordCollection CheckElevationException(ICheckDataSource checkData, ICheckRule checkRule, List<IPoint> elevationPoints
            ,IFeatureClass contourFeatureClass,string contourWherecause, double step)
        {
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            // 10% of this dataset's step is added on entry; with step 25 that is (int)2.5 = 2.
            ProgressValue += (int)(step * 0.1);
            Log(enumOperatorState.状态, enumMessageType.一般, "进入高程点的高程检查核心函数", ProgressValue);
            // 创建类对象，用于检查单个高程点
            PointElevationExceptionUtil pointElevationExceptionUtil = new PointElevationExceptionUtil(contourFeatureClass,contourWherecause, SearchRadius, RelatedFields, ElevationEquals);
            int totalPoints = elevationPoints.Count();
            int perStep = (int)(totalPoints / 100d + 1);
            double restStep = 0.80/perStep;
            int curIndex = 1;
            // 检查每个高程点的高程值是否与等高线上的点正确
            foreach (IPoint elevationPoint in elevationPoints)
            {
                if(curIndex %100 ==0)
                {
                    ProgressValue += (int)(step * restStep);
                    Log(enumOperatorState.状态, enumMessageType.一般, string.Format("当前检查至第{0}个高程点，高程点总数为{1}个", curIndex, totalPoints), ProgressValue);
                }
                else if( curIndex == totalPoints)
                {
                    ProgressValue += (int)(step * restStep);
                    Log(enumOperatorState.状态, enumMessageType.一般, string.Format("当前检查至第{0}个高程点，高程点总数为{1}个", curIndex, totalPoints), ProgressValue);
                }
                pointElevationExceptionUtil.StartCheckPoint(elevationPoint);
                //检查高程点搜索等高线是否异常
                if (pointElevationExceptionUtil.IsRight == enumCheckResult.异常)
                {
                    // This record carries no geometry and is added once for each point whose check
                    // reports 异常.
                    string msg = "等高线层无法访问";
                    CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg);
                    checkRecords.Add(checkrecord);
                    Log(enumOperatorState.状态, enumMessageType.一般, msg, ProgressValue);
                }
                //检查高程点附近是否无等高线
                else if (pointElevationExceptionUtil.IsRight == enumCheckResult.无效)
                {
                    string msg = "高程点附近未找到有效等高线";
                    // The point is attached to the record so the failing location can be found.
                    CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg,0, elevationPoint);
                    checkRecords.Add(checkrecord);
                    Log(enumOperatorState.状态, enumMessageType.一般, msg, ProgressValue);
                }
            }

            // Each entry becomes one warning record placed at resultInfo.point, with the entry's
            // text as its message.
            foreach (ResultInfo resultInfo in pointElevationExceptionUtil.resultInfos)
            {
                string msg = resultInfo.info;
                CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.警告, enumFaultType.不确定, msg, 1, resultInfo.point);
                checkRecords.Add(checkrecord);
            }
            return checkRecords;
        }

        /// <summary>
        /// Reads every feature of one point class that matches wherecause, parses fieldName as a
        /// double and appends a copy of each shape, carrying that value in Z, to the ref list. A
        /// parse failure adds an error record for that feature. Any other exception is logged and
        /// ends reading, leaving the points added so far in the list.
        /// </summary>
        protected virtual CheckRecordCollection GetElevationPoint(ICheckDataSource checkData, ICheckRule checkRule, IFeatureClass featureClass, string fieldName, string wherecause, ref List<IPoint> elevationPoints)
        {
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            try
            {
                IQueryFilter queryFilter = new QueryFilter();
                queryFilter.WhereClause = wherecause;
                // The cursor is recycling (true), so the same feature object is reused on each
                // NextFeature; ShapeCopy below gives each point its own geometry that survives the
                // next fetch.
                IFeatureCursor featureCursor = featureClass.Search(queryFilter, true);
                IFeature feature = featureCursor.NextFeature();
                // 0表示不设置高程值
                double z = 0;
                while (feature != null)
                {
                    try
                    {
                        // FindField returns -1 for a missing field, so get_Value throws and lands
                        // in this catch, just as a non-numeric value does.
                        z = double.Parse(feature.get_Value(feature.Fields.FindField(fieldName)).ToString());
                    }
                    catch
                    {
                        string msg = string.Format("要素OID为{0}高程点的高程值无法转换为有效值，其高程字段不存在或者高程值非数字", feature.OID);
                        CheckRecord checkrecord = CheckRecord.Create(checkData, checkRule, enumRecordType.错误, enumFaultType.不确定, msg,0, feature.ShapeCopy);
                        checkRecords.Add(checkrecord);
                        Log(enumOperatorState.错误, enumMessageType.信息, msg, ProgressValue);
                    }
                    IPoint point = new PointClass();
                    // A shape that is not a point leaves point null, so setting Z throws and the
                    // outer catch ends reading this class.
                    point = feature.ShapeCopy as IPoint;
                    point.Z = z;
                    IZAware z1 = point as IZAware;
                    // The elevation stays stored in Z, but with ZAware false, geometry operations
                    // treat the point as two-dimensional.
                    z1.ZAware = false;
                    elevationPoints.Add(point);
                    feature = featureCursor.NextFeature();
                }

                if (featureCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(featureCursor);
                }
                GC.Collect();
            }
            catch (Exception ex)
            {
                Log(enumOperatorState.错误, enumMessageType.错误, "获取高程点要素的高程出错，错误消息为：" + ex.Message + "，错误堆栈为：" + ex.StackTrace, ProgressValue);
            }
            return checkRecords;
        }

        /// <summary>
        /// Picks a workspace factory from the path, opens the workspace and releases the factory;
        /// on any exception it logs and returns null, which the caller turns into an error record.
        /// </summary>
        protected virtual IWorkspace OpenWorkspace(string dataFullPath)
        {
            IWorkspace workspace = null;
            try
            {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataFullPath);
                workspace = workspaceFactory.OpenWorkspace(dataFullPath);
                workspaceFactory.UnLock();
                ComReleaser.ReleaseCOMObject(workspaceFactory);
            }
            catch (Exception ex)
            {
                Log(enumOperatorState.错误, enumMessageType.错误, "打开数据失败" + dataFullPath + "，错误消息为：" + ex.Message + "，错误堆栈为：" + ex.StackTrace, ProgressValue);
            }
            return workspace;
        }

        /// <summary>
        /// Validation only parses the rule's parameters; the data source collection is not
        /// inspected.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            if (ParseRuleParameter(checkRule, out error_msg) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the check once per rule against the same data source. Records are written and
        /// cleared per rule, so each batch is written once; when parameters fail to parse, the
        /// error is only logged and an empty collection is written.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            foreach (ICheckRule rule in ruleCollection)
            {
                this.CurrentCheckDataSource = checkDataSource;
                this.CurrentCheckRule = rule;

                //解析规则参数信息
                string error_msg;
                if (ParseRuleParameter(rule, out error_msg))
                {
                    checkRecords.Add(CheckPointElevationException(checkDataSource, rule));
                }
                else
                {
                    Log(enumOperatorState.错误, enumMessageType.错误, error_msg);
                }

                this.CheckRecordWriter.Write(checkRecords);
                checkRecords.Clear();
            }

        }
        #region input
        /// <summary>
        /// Each dataset entry supplies Name for OpenFeatureClass and Wherecause as the query filter
        /// for the points.
        /// </summary>
        [Parameter("高程点对象", typeof(GeoObjectValue), "常规设置", "高程点对象名称及对象过滤条件，支持多个对象", enumParameterType.数据集列表, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.点)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// One field name shared by all point datasets; its values must parse as double.
        /// </summary>
        [Parameter("高程点高程值字段", typeof(string), "常规设置", "高程点对象里面高程值的字段名称", enumParameterType.文本, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        public string CheckFields { get; set; }

        /// <summary>
        /// The check loops over every dataset listed here and checks all points against each one;
        /// Wherecause filters the contour lines.
        /// </summary>
        [Parameter("等高线对象", typeof(GeoObjectValue), "常规设置", "等高线对象名称及对象过滤条件，仅支持单个对象", enumParameterType.数据集列表, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.线)]
        public GeoObjectValue RelatedObject { get; set; }


        [Parameter("等高线高程值字段", typeof(string), "常规设置", "等高线对象里面高程值的字段名称", enumParameterType.文本, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        public string RelatedFields { get; set; }

        /// <summary>
        /// Passed unchanged to PointElevationExceptionUtil for each contour dataset; defaults to
        /// 50.
        /// </summary>
        [Parameter("搜索半径", typeof(double), "常规设置", "高程点搜索等高线的搜索半径（单位米），如果数据单位为度系统可以自动转换，建议输入值为两条等高线间距离的两倍", enumParameterType.文本, DisplayOrder = 5, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(50)]
        public double SearchRadius { get; set; }

        /// <summary>
        /// Passed to PointElevationExceptionUtil, which decides how a point that shares a contour's
        /// elevation is judged.
        /// </summary>
        [Parameter("是否允许点线同高", typeof(bool), "常规设置", "当值为True时，允许高程点与等高线的高程相同；当值为False时，不允许高程点与等高线的高程相同", enumParameterType.文本, DisplayOrder = 6, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public bool ElevationEquals { get; set; }
        #endregion input

    }
}
