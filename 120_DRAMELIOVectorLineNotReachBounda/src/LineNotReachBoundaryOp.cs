/*
 * Checks line features whose ends come close to the edge of the checked data but do not meet it.
 * Execute runs the check once per rule: it parses the rule's parameters, resets progress, calls
 * LineNotReachBoundaryCheckFunc and writes that rule's records. The check first builds a boundary
 * line and a band-shaped search polygon along the inside of the boundary with ProcessBoundary. It
 * then queries each selected layer for lines that touch the band and tests both ends of every path
 * with IsLineNotReachBoundary. BoundaryLine, SearchPolygon, UpdatedCheckObject and CurrentProgress
 * carry state between these steps, so ProcessBoundary must run before any layer is scanned.
 */
using System;
using System.Runtime.InteropServices;

using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Check.BoundaryApplyCheckOperator;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;

namespace DRAMELIO.Vector.LineNotReachBoundary
{
    /// <summary>
    /// 线要素未到边界矢量检查算子，继承基矢量边界应用检查算子接口
    /// </summary>
    [Operator("示例作者", "线要素未到边界检查", "6be2fd73-1468-4d19-a244-2f0ea58034df", "F01", "/",
        Remark = "检查线要素是否应到但未到边界", Category = "拓扑关系")]
    [Version("示例作者", "20210308", "新增检查线要素是否未到边界")]
    public class LineNotReachBoundaryOp : BoundaryApplyCheckOperator
    {
        #region 参数定义

        /// <summary>
        /// Backing field for BoundaryBufferDist, in the data's units (degrees per the parameter
        /// description); an end closer than this to the boundary counts as touching it.
        /// </summary>
        private double _boundaryBufferDist;
        /// <summary>
        /// Backing field for LineNotReachBoundaryThreshold; it sets both the width of the search
        /// band and the upper distance at which a gap is still reported.
        /// </summary>
        private double _lineNotReachBoundaryThreshold;
        /// <summary>
        /// Backing field for the IsUseBoundary override; the stored value is returned unchanged.
        /// </summary>
        private bool _isUseBoundary;

        /// <summary>
        /// 检查对象参数
        /// <para>显示名：检查对象</para>
        /// <para>类别：常规设置</para>
        /// <para>说明：待检线要素类名称及其过滤条件
        /// 
        /// </para>
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "待检线要素类名称及其过滤条件\r\n", enumParameterType.GeoObject, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.dtFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }


        /// <summary>
        /// 边界缓冲距离参数，单位：度
        /// <para>显示名：边界缓冲距离</para>
        /// <para>类别：常规设置</para>
        /// <para>说明：线端点到边界距离小于该阈值，即认为线已经到达边界。默认值为8.983153E-08（1cm）</para>
        /// </summary>
        [Parameter("边界缓冲距离", typeof(double), "常规设置", "线端点到边界距离小于该阈值，即认为线已经到达边界。默认值为8.983153E-08（1cm）", enumParameterType.Normal, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterValueRange(0.0, double.MaxValue, AllowEqualMin = false)]
        [ParameterDefaultValue(0.00000008983153)]
        public double BoundaryBufferDist
        {
            get { return _boundaryBufferDist; }
            set { _boundaryBufferDist = value; }
        }

        /// <summary>
        /// 线未到边界阈值参数，单位：度
        /// <para>显示名：线未到边界阈值</para>
        /// <para>类别：常规设置</para>
        /// <para>说明：线端点到边界距离大于该阈值，即认为实际地物情况下，该线不应到达边界；距离小于该阈值，即认为该线应到达边界，如果未到达，则会作为错误报出。默认值为8.983153E-05（10m）</para>
        /// </summary>
        [Parameter("线未到边界阈值", typeof(double), "常规设置", @"线端点到边界距离大于该阈值，即认为实际地物情况下，该线不应到达边界；距离小于该阈值，即认为该线应到达边界，如果未到达，则会作为错误报出。默认值为8.983153E-05（10m）"
            , enumParameterType.Normal, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterValueRange(0.0, double.MaxValue, AllowEqualMin=false)]
        [ParameterDefaultValue(0.00008983153)]
        public double LineNotReachBoundaryThreshold
        {
            get { return _lineNotReachBoundaryThreshold; }
            set { _lineNotReachBoundaryThreshold = value; }
        }

        /// <summary>
        /// DisplayOrder 999 places this switch after the other general settings; its description
        /// text is empty.
        /// </summary>
        [Parameter("是否使用边界", typeof(bool), "常规设置", "", enumParameterType.Normal, DisplayOrder = 999, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public override bool IsUseBoundary
        {
            get
            {
                return _isUseBoundary;
            }
            set
            {
                _isUseBoundary = value;
            }
        }

        #endregion
        #region 公共属性

        /// <summary>
        /// 检查进度，最小为0.0f，最大为100.0f
        /// </summary>
        protected float _currentProgress = 0.0f;
        /// <summary>
        /// Keeps progress within 0 to 100 so logged percentages stay in range even when per-feature
        /// increments overshoot.
        /// </summary>
        protected float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                // A negative value such as -5 is stored as 0.
                if (value < 0.0f)
                {
                    _currentProgress = 0.0f;
                }

                // A value such as 120.5 is stored as 100.
                if (value > 100.0f)
                {
                    _currentProgress = 100.0f;
                }

                // Only in-range values are stored as given; together with the two branches above,
                // every input maps to exactly one result.
                if (value >= 0.0f && value <= 100.0f)
                {
                    _currentProgress = value;
                }
            }
        }

        /// <summary>
        /// 检查对象
        /// </summary>
        protected GeoObjectValue UpdatedCheckObject;

        /// <summary>
        /// 整个检查数据边界线
        /// </summary>
        protected IPolyline BoundaryLine;

        /// <summary>
        /// 搜索多边形
        /// </summary>
        protected IPolygon SearchPolygon;

        #endregion

        #region 私有方法
        
        /// <summary>
        /// 处理边界对象并生成搜索多边形
        /// </summary>
        protected void ProcessBoundary()
        {
            // Both distances must be positive and the buffer may not exceed the threshold (equal
            // values pass). For example, a buffer of 2e-4 with a threshold of 1e-4 throws, and the
            // caller's catch stops the rule.
            if (BoundaryBufferDist <= 0 || LineNotReachBoundaryThreshold <= 0 || BoundaryBufferDist > LineNotReachBoundaryThreshold)
            {
                throw new Exception("未到达边界阈值应比边界缓冲距离大,且两者都应该大于0");
            }
            // The union polygon covers the whole checked area; its outline is what lines are
            // measured against.
            IPolygon boundaryPolygon = GetUnionBoundaryPolygon();
            // Simplifies the polygon in place with a fixed tolerance that does not depend on
            // either parameter, which reduces vertices before the boundary, buffer and difference
            // steps.
            boundaryPolygon.Generalize(0.000000008983153);
            ITopologicalOperator boundaryTopOps = boundaryPolygon as ITopologicalOperator;
            // The outline of the union polygon; every endpoint distance is measured to this
            // polyline.
            this.BoundaryLine = boundaryTopOps.Boundary as IPolyline;
            // A negative buffer shrinks the polygon inward by the threshold distance.
            IGeometry boundaryBuffer = boundaryTopOps.Buffer(-LineNotReachBoundaryThreshold);
            // Subtracting the shrunken polygon leaves a band of threshold width along the inside
            // of the boundary. Only lines that intersect this band are fetched later, so lines
            // deep inside the area are never read.
            this.SearchPolygon = boundaryTopOps.Difference(boundaryBuffer) as IPolygon;
        }

        /// <summary>
        /// 线要素未到边界检查
        /// </summary>
        /// <returns></returns>
        protected virtual CheckRecordCollection LineNotReachBoundaryCheckFunc()
        {
            // This one collection gathers fine and error records for every layer of the current
            // rule; each failure path below clears it before returning.
            CheckRecordCollection checkRecords = new CheckRecordCollection();

            // 修改检查对象，若标记为检查全部，则将打勾的图层全部作为检查对象，否则保持不变
            try
            {
                // Validates CheckObject against the data source. It may expand it into
                // UpdatedCheckObject, and on failure it adds its own records, which are then
                // returned without running the check.
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath,
                                                                        CheckObject,
                                                                        CurrentCheckDataSource,
                                                                        CurrentCheckRule,
                                                                        ref checkRecords,
                                                                        out UpdatedCheckObject
                                                                        ))
                {
                    return checkRecords;
                }

            }
            catch (Exception x)
            {
                // Reports the failure to the framework and returns an empty collection, so no
                // partial records are written.
                StopByException(CurrentCheckDataSource,
                                  CurrentCheckRule,
                                  x.Message);

                checkRecords.Clear();
                return checkRecords;
            }
            #region 获取边界线及搜索面

            // Progress is split so that boundary preparation adds 20 and all layers together add
            // 80, which reaches 100.
            float stepProgress = 20f;

            try
            {
                this.Log(enumOperatorState.Running,
                                enumMessageType.Info,
                                "开始获取边界对象及搜索面",
                                (int)CurrentProgress);

                // Fills BoundaryLine and SearchPolygon; any exception, including the parameter
                // check, lands in the catch below.
                ProcessBoundary();

                //根据检查对象计数器计算当前检查进度
                CurrentProgress += stepProgress;

                this.Log(enumOperatorState.Running,
                               enumMessageType.Info,
                               "获取边界对象及搜索面成功",
                               (int)CurrentProgress);
            }
            catch (Exception x)
            {
                // The message keeps the stack trace for diagnosis.
                string errorMsg = "获取边界对象及搜索面失败，检查失败." + x.Message + "," + x.StackTrace;
                StopByException(CurrentCheckDataSource,
                                 CurrentCheckRule,
                                 errorMsg);
                checkRecords.Clear();
                return checkRecords;
            }

            #endregion

            #region 检查
            // The remaining 80 percent is shared equally across layers and, within a layer,
            // equally across its features.
            stepProgress = 80.0f;
            IWorkspaceFactory wsFactory = null;
            IFeatureWorkspace fWorkspace = null;
            try
            {
                // The workspace factory is chosen from the data source path; both objects are
                // released after the layer loop.
                wsFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                fWorkspace = wsFactory.OpenWorkspace(CurrentCheckDataSource.FullPath) as IFeatureWorkspace;
            }
            catch (Exception x)
            {
                string errorMsg = "打开检查数据[" + CurrentCheckDataSource.Name + "]失败，检查失败." + x.Message + "," + x.StackTrace;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMsg);
                checkRecords.Clear();
                return checkRecords;
            }

            // Each entry names a feature class plus its own attribute filter.
            foreach (GeoObjectValue.DatasetObjectValue item in UpdatedCheckObject.DatasetObjects)
            {
                this.Log(enumOperatorState.Running,
                     enumMessageType.Info,
                     "开始检查数据[" + CurrentCheckDataSource.Name + "]图层[" + item.Name + "]",
                     (int)CurrentProgress);

                IFeatureClass featureClass = null;
                IFeatureCursor featureCursor = null;
                ISpatialFilter spatialFilter = null;
                try
                {
                    // Opens the layer by name from the shared workspace.
                    featureClass = fWorkspace?.OpenFeatureClass(item.Name);
                    // Projects BoundaryLine in place into the layer's spatial reference so that
                    // endpoint distances are computed in the layer's coordinates; the projected
                    // line is kept for later layers.
                    BoundaryLine.Project(((IGeoDataset)featureClass).SpatialReference);

                    spatialFilter = new SpatialFilterClass();
                    // Combines the layer's attribute filter with the spatial test, so only
                    // matching lines that touch the band are returned.
                    spatialFilter.WhereClause = item.Wherecause;
                    spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                    spatialFilter.Geometry = this.SearchPolygon;

                    // A recycling cursor reuses one feature object, so each shape is checked
                    // before NextFeature is called again.
                    featureCursor = featureClass?.Search(spatialFilter, true);
                    // Counts with the same filter, so it matches the number of features the cursor
                    // returns and serves as the divisor for per-feature progress.
                    int totalCount = featureClass.FeatureCount(spatialFilter); //进度条
                    int checkedCount = 0;
                    // Counts error endpoints found in this layer, not features.
                    int counter = 0;
                    
                    Log(enumOperatorState.Running,
                        enumMessageType.Info,
                        string.Format("图层[{0}]共需检查[{1}]个要素", item.Name, totalCount),
                        (int)CurrentProgress);

                    IFeature feature = featureCursor?.NextFeature();
                    //逐个要素检查
                    while (feature != null)
                    {
                        checkedCount++;
                        // With 2 layers and 400 features in one of them, each feature adds 80 / 2
                        // / 400 = 0.1, so that layer contributes 40 in total.
                        this.CurrentProgress += (stepProgress / UpdatedCheckObject.DatasetObjCount) / totalCount;     //更新当前进度
                        // 每检查500条记录，记录日志
                        if (0 == checkedCount % 500)
                        {
                            this.Log(enumOperatorState.Running,
                                enumMessageType.Info,
                                string.Format("图层[{0}]已经检查了[{1}]个要素，获得错误[{2}]个，共需检查[{3}]个要素", item.Name, checkedCount, counter, totalCount),
                                (int)CurrentProgress);
                        }

                        // Features without geometry are skipped because IsLineNotReachBoundary
                        // throws on a null or empty line.
                        if ((null != feature.Shape) && (!feature.Shape.IsEmpty))
                        {
                            // Adds 0, 1 or 2 per path of the line; error records are appended to
                            // checkRecords inside the call.
                            counter += this.IsLineNotReachBoundary(feature.Shape as IPolyline, item.Name, ref checkRecords);
                        }

                        feature = featureCursor.NextFeature();
                    }
                    //图层没有错误时写入无错记录
                    if (counter == 0)
                    {
                        // A single fine record marks a layer in which no endpoint was reported.
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fine,
                                                                                                        enumFaultType.None,
                                                                                                        "层[" + item.Name + "]没有错误",
                                                                                                        0,
                                                                                                        null);
                        checkRecords.Add(record);
                    }

                    this.Log(enumOperatorState.Running,
                     enumMessageType.Info,
                     "数据[" + CurrentCheckDataSource.Name + "]图层[" + item.Name + "]检查成功",
                     (int)CurrentProgress);

                }
                catch (Exception x)
                {
                    // A failure in any layer aborts the whole rule and discards records already
                    // gathered for earlier layers.
                    string errorMsg = "数据[" + CurrentCheckDataSource.Name + "]图层[" + item.Name + "]检查失败。" + x.Message + "," + x.StackTrace;
                    StopByException(CurrentCheckDataSource,
                                     CurrentCheckRule,
                                     errorMsg);
                    checkRecords.Clear();
                    return checkRecords;
                }
                finally
                {
                    //释放COM资源，防止其锁定
                    if (featureClass != null) { ComReleaser.ReleaseCOMObject(featureClass); }
                    // Released in finally, so the cursor and filter are freed on both the success
                    // and the failure path.
                    if (featureCursor != null) { ComReleaser.ReleaseCOMObject(featureCursor); }
                    if (spatialFilter != null) { ComReleaser.ReleaseCOMObject(spatialFilter); }
                }
            }

            //释放资源
            if (fWorkspace != null)
            {
                // The workspace and its factory are released only after every layer has been
                // scanned; wsFactory.UnLock is called before the release.
                ComReleaser.ReleaseCOMObject(fWorkspace);
            }
            if (wsFactory != null)
            {
                wsFactory.UnLock();
                ComReleaser.ReleaseCOMObject(wsFactory);
            }
            #endregion

            //写检查数据库结尾记录
            Log(enumOperatorState.Stop,
                enumMessageType.Info,
                String.Format("数据{0}线要素未到边界检查完成，共有记录[{1}]个", this.CurrentCheckDataSource.Name, checkRecords.RecordCount),
                100);
            // The Stop log above always reports 100 regardless of the accumulated progress.
            return checkRecords;
        }
        
        /// <summary>
        /// 检查线要素是否未到边界
        /// </summary>
        /// <param name="line">单个线要素</param> 
        /// <param name="featureClassName">要素类名称</param>
        /// <param name="checkRecords">检查记录集合</param>
        /// <returns>该检查对象中的未到边界线数</returns>
        protected int IsLineNotReachBoundary(IPolyline line, string featureClassName, ref CheckRecordCollection checkRecords)
        {
            int count = 0;
            // Callers are expected to filter out empty shapes first; a null line or a failed cast
            // to IPolyline throws here.
            if (null == line || line.IsEmpty)
            {
                throw (new Exception("被检查线要素不应是null"));
            }

            IGeometryCollection lineGeomtryColl = line as IGeometryCollection;
            // Each path of a multipart line is judged on its own, so one feature can yield several
            // records.
            for (int i = 0; i < lineGeomtryColl.GeometryCount; i++)
            {
                // FromPoint and ToPoint give the path's own ends, not those of the whole feature.
                IPath path = lineGeomtryColl.get_Geometry(i) as IPath;
                IPoint lineFromPoint = path.FromPoint;
                IPoint lineToPoint = path.ToPoint;

                //若线端点属于边界线，则不需检查
                if (lineFromPoint.IsOnLineAnywhere(BoundaryLine, BoundaryBufferDist) || lineToPoint.IsOnLineAnywhere(BoundaryLine, BoundaryBufferDist))
                {
                    // Both point objects are released before skipping, as at the end of the loop.
                    ComReleaser.ReleaseCOMObject(lineFromPoint);
                    ComReleaser.ReleaseCOMObject(lineToPoint);
                    continue;
                }

                //计算距边界的距离
                double distFrom = (lineFromPoint as IProximityOperator).ReturnDistance(BoundaryLine);
                //起始点距离大于边界缓冲距离且距边界线距离小于相关配置所设定的线未达边界阈值
                if ((distFrom > BoundaryBufferDist) && (distFrom < LineNotReachBoundaryThreshold))
                {
                    // Both bounds are strict. With a buffer of 1e-7 and a threshold of 1e-4, a
                    // start 5e-5 away is reported, while one 3e-3 away is treated as not meant to
                    // reach the boundary.
                    count++;
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                                     enumFaultType.LineNotReachBoundary,
                                                                                     "层[" + featureClassName + "]此处要素未到边界",
                                                                                     1,
                                                                                     lineFromPoint);
                    // The record carries the offending start point as its location.
                    checkRecords.Add(record);     
                }
                //计算终止点距离边界的距离
                double distTo = (lineToPoint as IProximityOperator).ReturnDistance(BoundaryLine);
                // Uses the same strict window as the start point, so a path whose two ends both
                // fall inside the window produces two records.
                if ((distTo > BoundaryBufferDist) && (distTo < LineNotReachBoundaryThreshold))
                {
                    count++;
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                                                enumFaultType.LineNotReachBoundary,
                                                                                                "层[" + featureClassName + "]此处要素未到边界",
                                                                                                1,
                                                                                                lineToPoint);
                    checkRecords.Add(record);
                }
                // Both endpoint objects are released once they have been measured.
                ComReleaser.ReleaseCOMObject(lineFromPoint);
                ComReleaser.ReleaseCOMObject(lineToPoint);

            }
            // Returns the number of error records added across all paths; the caller uses it only
            // to decide whether to write a fine record.
            return count;
        }

        #endregion

        #region Check基类函数
        /// <summary>
        /// 检查规则参数有效性
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="dataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity here means only that the rule's parameters parse; the data sources are not
            // inspected.
            if (!this.ParseRuleParameter(checkRule, out errorMsg))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 执行入口函数
        /// </summary>
        /// <param name="checkDataSource">矢量数据源</param>
        /// <param name="checkDataSources">矢量数据源集合</param>
        /// <param name="ruleCollection">规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // The data source is fixed for the whole call, while the current rule changes on each
            // pass of the loop.
            this.CurrentCheckDataSource = checkDataSource;
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            foreach (ICheckRule item in ruleCollection)
            {
                this.CurrentCheckRule = item;
                string strError;
                //解析当前算子规则参数
                if (this.ParseRuleParameter(item, out strError))
                {
                    // Progress restarts at 0 for each rule because the check adds 20 and then up
                    // to 80 on top of it.
                    this.CurrentProgress = 0;
                    // Only the records of this rule's run are added, because the collection is
                    // cleared after every write.
                    checkRecords.Add(LineNotReachBoundaryCheckFunc());
                }
                else
                {
                    // A rule whose parameters do not parse is logged as an error and skipped, but
                    // the write below still runs with an empty collection.
                    this.Log(enumOperatorState.Stop, enumMessageType.Error, strError, 100);
                }
                //写入数据库
                this.CheckRecordWriter.Write(checkRecords);
                // Clearing after each write keeps records from one rule out of the next rule's
                // batch.
                checkRecords.Clear();
            }
        }

        #endregion
    }
}
