/*
 * Finds gaps in polygon data: the chosen feature classes are tested against a boundary polygon
 * with the ArcGIS area-covered-by-area-class topology rule, so any boundary area left uncovered
 * becomes an error polygon. Execute runs PolygonGapsCheckFunc per rule, which pre-checks the
 * datasets into UpdatedCheckObject and builds the boundary (configured, or the padded joint extent
 * of the data). It exports that boundary to a temporary file geodatabase, gets rules and inputs
 * from GetTopoDesAndDatas, runs TopologyCheckTool, filters errors by area and width, and writes
 * records. Fields carry state between steps, so UpdatedCheckObject and
 * TempBoundaryWorkspaceFullPath must be set before GetTopoDesAndDatas or GetFeatureClasses run.
 */
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Check.GeometryFilter;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Check.Topology;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using DRAMELIO.Vector.PolygonGaps.Enum;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using static DRAMELIO.Check.GeometryFilter.GeometryFilter;
using static DRAMELIO.Check.GeoObjectValue;
using static DRAMELIO.Check.Topology.TopologyCheckTool;

namespace DRAMELIO.Vector.PolygonGaps
{
    /// <summary>
    /// 检查面要素类中是否有面存在裂隙
    /// </summary>
    [OperatorAttribute("李明", "面裂隙检查", "81ba5e2d-6505-4e6b-833e-e235857d0243", "F01", "/",
        Remark = "检查面要素类中是否面裂隙",
        Category = "拓扑关系"
        )]
    [VersionAttribute("李明", "20210125", "新增检查面要素类中是否存在面裂隙功能")]
    [VersionAttribute("李明", "20210303", "新增数据预检功能")]
    [VersionAttribute("李明", "20210312", "在不设置边界的情况下，不再使用esriTRTAreaNoGaps规则检查面裂隙。而是将要素类的外包矩形作为边界，使用esriTRTAreaCoveredByAreaClass规则检查面裂隙，从而避免了esriTRTAreaNoGaps规则检查出不闭合的错误线无法处理的情形")]
    [VersionAttribute("李明", "20210419", "转换为自定义拓扑错误时，及时回收对象，避免内存溢出")]
    public class PolygonGapsOp : BoundaryApplyCheckOperator
    {
        #region Field
        /// <summary>
        /// Backing value of CurrentProgress, a percentage from 0 to 100 that is passed to each Log
        /// call cast to int, so fractions are truncated in messages.
        /// </summary>
        protected float _currentProgress;
        /// <summary>
        /// Result of the pre-check in PolygonGapsCheckFunc; every later step reads datasets and
        /// where clauses from it rather than from CheckObject, so it is null until that pre-check
        /// has run.
        /// </summary>
        protected GeoObjectValue UpdatedCheckObject;
        /// <summary>
        /// Path of the temporary file geodatabase holding the single boundary polygon; a new name
        /// is made each time PolygonGapsCheckFunc runs, and GetTopoDesAndDatas keys the boundary
        /// input by this path.
        /// </summary>
        protected string TempBoundaryWorkspaceFullPath;
        protected const string TempBoundaryDataSetName = "boundaryDS";
        /// <summary>
        /// Name of the boundary feature class; it is the origin class of every topology rule built
        /// here, so each rule error is a part of it not covered by the checked data.
        /// </summary>
        protected const string TempBoundaryFeatureClassName = "boundaryFC";

        /// <summary>
        /// Path of the temporary geodatabase with the merged data; it is assigned only in merge
        /// mode inside GetTopoDesAndDatas.
        /// </summary>
        protected string MergeWorkspaceFullPath;
        protected const string MergeDatasetName = "topo";
        /// <summary>
        /// In merge mode this single feature class is the destination of the one rule, so
        /// FilterTopologyErrors keys all its results by this name.
        /// </summary>
        protected const string MergeFeatureClassName = "merge";
        /// <summary>
        /// Field names passed to MergeToGeodatabase together with the merge output.
        /// </summary>
        protected const string SourceOid = "sourceOID";
        protected const string SourceFc = "sourceFC";

        /// <summary>
        /// 当前进度
        /// </summary>
        protected float CurrentProgress
        {
            get { return _currentProgress; }
            set
            {
                // Clamps to 0..100: setting 105 stores 100, -3 stores 0, 42.5 is kept as is; a NaN
                // passes none of the three tests and leaves the old value in place.
                if (value < 0)
                    _currentProgress = 0;
                if (value > 100)
                    _currentProgress = 100;
                if (value >= 0 && value <= 100)
                    _currentProgress = value;
            }
        }
        #endregion

        #region 工具方法

        /// <summary>
        /// 获取拓扑规则描述和拓扑检查的参数
        /// </summary>
        /// <param name="queriedFeatureClasses">过滤后的要素类</param>
        /// <param name="topoRuleDesColl">拓扑规则描述集合</param>
        /// <param name="pathsAndGeoObject"><工作空间路径,检查对象></param>
        public void GetTopoDesAndDatas(Dictionary<IFeatureClass, IQueryFilter> queriedFeatureClasses,out TopologyRuleDescriptionCollection topoRuleDesColl, out Dictionary<string, GeoObjectValue> pathsAndGeoObject)
        {
            //拓扑规则描述集合
            topoRuleDesColl = new TopologyRuleDescriptionCollection();

            //<数据源，检查对象> 
            pathsAndGeoObject = new Dictionary<string, GeoObjectValue>();

            //<边界数据源，边界检查对象>
            GeoObjectValue boundaryObject = new GeoObjectValue(false,false, enumDatasetType.FeatureClass);
            // The boundary input always lists just the boundary feature class, whatever the check
            // mode.
            boundaryObject.AddDatasetObjValue(TempBoundaryFeatureClassName, enumDatasetType.FeatureClass);
            // Inputs are keyed by workspace path; the boundary lives in its own temporary
            // geodatabase, apart from the checked data.
            pathsAndGeoObject[TempBoundaryWorkspaceFullPath] = boundaryObject;

            //只有一个检查对象时，强制其为独立检查
            if (this.UpdatedCheckObject.DatasetObjCount == 1 && PolygonGapsCheckMode == EnumPolygonGapsCheckMode.Merge)
            {
                // With only one dataset the mode is changed on the property itself, not on a local
                // copy, so GenerateCheckRecords later labels results by layer name as well.
                PolygonGapsCheckMode = EnumPolygonGapsCheckMode.Independent;
                Log(enumOperatorState.Start, enumMessageType.Info, "单个数据不能合并检查，已经其更改为独立检查",(int)CurrentProgress);
            }

            //独立检查时,面裂隙&      
            if (PolygonGapsCheckMode == EnumPolygonGapsCheckMode.Independent)
            {
                // Independent mode points the topology tool at the source workspace, with the
                // pre-checked object and its where clauses, instead of copying the data.
                pathsAndGeoObject[this.CurrentCheckDataSource.FullPath] = UpdatedCheckObject;
                foreach (GeoObjectValue.DatasetObjectValue item in UpdatedCheckObject.DatasetObjects)
                {
                    // One rule per dataset, with the boundary as origin and the dataset as
                    // destination: any part of the boundary not covered by that dataset's polygons
                    // is reported, so each layer is judged alone. The rule name is the fixed
                    // prefix plus the dataset name.
                    topoRuleDesColl.Add(new TopologyRuleDescription("boundaryFCCoverBy" + item.Name, esriTopologyRuleType.esriTRTAreaCoveredByAreaClass, TempBoundaryFeatureClassName, item.Name));
                }
            }

            //合并检查时 
            else if (PolygonGapsCheckMode == EnumPolygonGapsCheckMode.Merge)
            {
                //开始将要素类合并导出为gdb 
                MergeWorkspaceFullPath = CheckOperator.TempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();

                // Merge mode copies all queried feature classes, with their where-clause filters,
                // into one feature class in a new temporary file geodatabase, so a hole in one
                // layer that another layer fills is not reported.
                FeatureClassUtil.MergeToGeodatabase(queriedFeatureClasses, enumWorkspaceType.FileSystemFileGeodatabase, MergeWorkspaceFullPath, MergeDatasetName,
                    MergeFeatureClassName, false, true, SourceOid, SourceFc);

                Log(enumOperatorState.Start, enumMessageType.Info, "检查数据merge成功", (int)CurrentProgress);
                // The merged input copies the flags and allowed type of the pre-checked object but
                // lists only the merged class.
                GeoObjectValue geoObjectValue = new GeoObjectValue(UpdatedCheckObject.AllowMulti, UpdatedCheckObject.AllowFilter, UpdatedCheckObject.AllowType);
                geoObjectValue.AddDatasetObjValue(MergeFeatureClassName, UpdatedCheckObject.AllowType);

                pathsAndGeoObject[MergeWorkspaceFullPath] = geoObjectValue;
                // A single rule covers the whole merge, so all of its results end up under the
                // merged class name.
                topoRuleDesColl.Add(new TopologyRuleDescription("boundaryFCCoverBymerge", esriTopologyRuleType.esriTRTAreaCoveredByAreaClass, TempBoundaryFeatureClassName, MergeFeatureClassName));
            }
        }


        /// <summary>
        /// 检查算子函数
        /// </summary>
        /// <returns></returns>
        protected virtual CheckRecordCollection PolygonGapsCheckFunc()
        {
            // Each stage below runs in its own try block; on failure it reports through
            // StopByException, clears the records and returns an empty collection, so a failed
            // stage yields no partial results.
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            Log(enumOperatorState.Start, enumMessageType.Info, "检查层：" + string.Join(",", CheckObject.DatasetNames), 0);

            //预检工作
            try
            {
                // The pre-check assigns UpdatedCheckObject from CheckObject and may add records of
                // its own; when it returns false those records are returned and no topology work
                // is done.
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkRecords, out UpdatedCheckObject, true))
                    return checkRecords;
            }
            catch (Exception ex)
            {
                StopByException(CurrentCheckDataSource, CurrentCheckRule, ex.Message, true);
                checkRecords.Clear();
                return checkRecords;
            }
            Log(enumOperatorState.Start, enumMessageType.Info, "更新后检查层：" + string.Join(",", UpdatedCheckObject.DatasetNames), 0);

            // Progress budget: boundary 5, rule setup 10, topology 30, filtering 50, which reaches
            // 95; the final assignment to 100 covers the rest.
            float totalProgress = 5;//获取边界和导出边界为5%
            TempBoundaryWorkspaceFullPath = CheckOperator.TempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();
            // Stays null when a configured boundary is used; only the extent-based boundary sets
            // it, and FilterTopologyErrors reads it only in that case.
            IPoint markPoint = null;
            Dictionary<IFeatureClass, IQueryFilter> queriedFeatureClasses;
            try
            {
                // Opens each pre-checked dataset with its where clause; the keys feed the extent
                // boundary and the merge, and are released at the end of this method.
                queriedFeatureClasses = GetFeatureClasses();
                Log(enumOperatorState.Start, enumMessageType.Info, "开始获取边界对象", (int)CurrentProgress);

                // GetUnionBoundaryPolygon comes from the base operator; otherwise the padded
                // extent of the data becomes the boundary and its lower-left corner is returned as
                // the mark point.
                IPolygon boundary = IsUseBoundary ? GetUnionBoundaryPolygon() : GetBoundaryPolygonWhenNotUseBd(queriedFeatureClasses, out markPoint);
                //merge只能是几何或者要素类格式 此处merge为几何
                List<IGeometry> geos = new List<IGeometry>() { boundary };

                // The boundary is written as one feature so it can serve as the origin class of
                // the topology rules.
                FeatureClassUtil.ExportGeometriesToGeodatabase(geos, enumWorkspaceType.FileSystemFileGeodatabase, TempBoundaryWorkspaceFullPath, TempBoundaryDataSetName, TempBoundaryFeatureClassName);
                CurrentProgress += totalProgress;

                Log(enumOperatorState.Start, enumMessageType.Info, "获取并导出边界对象成功", (int)CurrentProgress);

            }
            catch (Exception ex)
            {
                string message = "获取边界对象失败." + ex.Message + "," + ex.StackTrace;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, message, true);
                checkRecords.Clear();
                return checkRecords;
            }
            totalProgress = 10;
            //开始检查，将需要检查的要素类融合后，将要素类导出为gdb以供拓扑工具检查
            TopologyRuleDescriptionCollection topoRuleDesColl;
            Dictionary<string, GeoObjectValue> pathsAndGeoObject;//<数据源，检查对象>
            try
            {
                // May switch PolygonGapsCheckMode and, in merge mode, writes the merged
                // geodatabase, which is why it sits inside a guarded block.
                GetTopoDesAndDatas(queriedFeatureClasses, out topoRuleDesColl, out pathsAndGeoObject);
                CurrentProgress += totalProgress;
                Log(enumOperatorState.Start, enumMessageType.Info, "获取拓扑描述和检查数据成功", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string message = "获取拓扑描述和检查数据失败." + ex.Message + "," + ex.StackTrace;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, message, true);
                checkRecords.Clear();
                return checkRecords;
            }
            totalProgress = 30;
            // The tool is given a progress window from the current value to 30 points past it, so
            // it reports within this stage's share.
            TopologyCheckTool topologyCheckTool = new TopologyCheckTool(pathsAndGeoObject, CheckOperator.TempDirectory, topoRuleDesColl, Log,
                CurrentProgress, CurrentProgress + totalProgress, CurrentCheckDataSource, CurrentCheckRule, false, 50000d);
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> dicTopologyErrors;

            //使用拓扑工具检查
            try
            {
                Log(enumOperatorState.Start, enumMessageType.Info, "开始使用拓扑工具检查数据",(int)CurrentProgress);

                // Maps each rule description to its list of error features; these objects are
                // released later by FinalReleaseTopologyError.
                dicTopologyErrors = topologyCheckTool.Check();

                CurrentProgress += totalProgress;
                Log(enumOperatorState.Start, enumMessageType.Info, "使用拓扑工具检查成功",(int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string errorMessage = "使用拓扑工具检查失败." + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMessage, true);
                checkRecords.Clear();
                return checkRecords;
            }


            totalProgress = 50;
            // Target after filtering, computed before the call; FilterTopologyErrors adds 50
            // divided by the rule count for each rule, and the assignment below snaps to this
            // target so rounding or an empty rule set still lands exactly there.
            float filterProgress = CurrentProgress + totalProgress;
            //开始过滤
            Dictionary<string, List<IPolygon>> filteredErrorTables;
            try
            {
                Log(enumOperatorState.Start, enumMessageType.Info, "开始过滤拓扑错误",(int)CurrentProgress);

                filteredErrorTables = FilterTopologyErrors(dicTopologyErrors, totalProgress, markPoint);

                //确保能进度100
                CurrentProgress = filterProgress;
                Log(enumOperatorState.Start, enumMessageType.Info, "过滤拓扑错误成功",(int)CurrentProgress);

            }
            catch (Exception ex)
            {
                string message = "过滤拓扑错误失败，检查失败." + ex.Message + "," + ex.StackTrace;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, message, true);
                checkRecords.Clear();
                return checkRecords;
            }
            totalProgress = 5;

            //结果生成
            checkRecords.Add(GenerateCheckRecords(filteredErrorTables));

            // Topology error objects are released only after the records have been generated from
            // the filtered shapes.
            TopologyCheckTool.FinalReleaseTopologyError(dicTopologyErrors);


            // Feature classes opened by GetFeatureClasses are released here; the workspace behind
            // them was already released inside that method.
            foreach (var featureClass in queriedFeatureClasses.Keys)
            {
                if(featureClass!=null)
                     ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureClass);
            }
            // markPoint is non-null only in the extent-boundary case.
            if (markPoint != null)
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(markPoint);
            //需要在函数末尾令为100
            CurrentProgress = 100;
            Log(enumOperatorState.Start, enumMessageType.Info, "输出错误成功，面裂隙检查成功",(int)CurrentProgress);
            return checkRecords;
        }


        /// <summary>
        /// 不使用边界则使用图层的整体范围作为边界范围 2021/3/11
        /// </summary>
        protected IPolygon GetBoundaryPolygonWhenNotUseBd(Dictionary<IFeatureClass, IQueryFilter> featureClasses,out IPoint markPoint )
        {
            // Padding added on each side, in units of the first class's spatial reference: 0.001
            // for geographic, 100 for projected, 1 for anything else.
            double expand = 1;

            if (featureClasses.Count == 0)
                throw new Exception("要素类个数为0，不能获取边界");
            // Only the first feature class's spatial reference decides the padding; the other
            // classes' references are not consulted.
            ISpatialReference spatialreference = (featureClasses.Keys.ElementAt(0) as IGeoDataset).SpatialReference;
            if (spatialreference is IGeographicCoordinateSystem)
                expand = 0.001;

            if (spatialreference is IProjectedCoordinateSystem)
                expand = 100;

            //获取边界
            IEnvelope envelope = (featureClasses.Keys.ElementAt(0) as IGeoDataset).Extent;
            // The first extent is unioned with itself, which changes nothing, then with every
            // other class, giving the joint extent of all classes.
            foreach (IFeatureClass item in featureClasses.Keys)
            {
                envelope.Union((item as IGeoDataset).Extent);
            }
            //要素类全图层扩大
            envelope.Expand(expand, expand, false);
            // After the additive padding (a projected x range 0..1000 becomes -100..1100), the
            // lower-left corner lies outside all data, so it falls in the uncovered ring between
            // data and rectangle; FilterTopologyErrors uses that to drop the ring.
            markPoint = envelope.LowerLeft;

            return envelope.ToPolygon();
        }

        /// <summary>
        /// 获取要素类
        /// </summary>
        /// <returns></returns>
        protected Dictionary<IFeatureClass, IQueryFilter> GetFeatureClasses()
        {
            Dictionary<IFeatureClass, IQueryFilter> dic = new Dictionary<IFeatureClass, IQueryFilter>();

            IWorkspaceFactory wsf = null;
            IFeatureWorkspace ws = null;
            try
            {
                //feature class
                wsf = WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                ws = wsf.OpenWorkspace(CurrentCheckDataSource.FullPath) as IFeatureWorkspace;

                foreach (GeoObjectValue.DatasetObjectValue item in UpdatedCheckObject.DatasetObjects)
                {
                    // Each pre-checked dataset is opened by name; an unknown name throws and is
                    // rewrapped below with the data source path.
                    IFeatureClass sourceFeatureClass = ws.OpenFeatureClass(item.Name);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    queryFilter.WhereClause = item.Wherecause;

                    dic[sourceFeatureClass] = queryFilter;
                }

                return dic;
            }
            catch (Exception ex)
            {
                throw new Exception("获取数据[" + CurrentCheckDataSource.FullPath + "]中的要素类失败," + ex.Message);
            }
            finally
            {
                // Runs on success and on failure: the workspace and its factory are released and
                // the factory unlocked, while the returned feature classes stay in use by the
                // caller.
                if (ws != null)
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(ws);
                if (wsf != null)
                {
                    WorkspaceFactoryExt.UnLock(wsf);
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(wsf);
                }
            }
        }
        #endregion

        #region 虚方法

        /// <summary>
        /// 输出检查记录，独立检查时字典中，键是检查层名,合并检查时，键是合并后的要素类名
        /// </summary>
        /// <param name="polygonGaps">独立检查或者合并检查的面裂隙要素类</param>
        /// <returns></returns>
        protected virtual CheckRecordCollection GenerateCheckRecords(Dictionary<string, List<IPolygon>> polygonGaps)
        {

            CheckRecordCollection checkRecords = new CheckRecordCollection();
            // A null dictionary gives an empty collection rather than an error.
            if (polygonGaps == null)
                return checkRecords;

            foreach (var item in polygonGaps.Keys)
            {
                string layer = "";
                // In merge mode every key is labelled with all dataset names joined by commas plus
                // a merge suffix, because the key itself is only the merged class name.
                if (PolygonGapsCheckMode == EnumPolygonGapsCheckMode.Merge)
                    layer = string.Join(",", UpdatedCheckObject.DatasetObjects.Select(d => d.Name)) + "合并";
                else
                    layer = item;

                List<IPolygon> boundaryErrors = polygonGaps[item];
                // FilterTopologyErrors never stores null lists, but
                // FilterTopologyErrorsWhenRuleNoGaps does, so this throws for a layer whose
                // topology result was null.
                if (boundaryErrors == null)
                    throw new Exception("层[" + layer + "]面裂隙检查失败");
                // A clean layer still gets one Info record saying it has no errors; otherwise each
                // gap polygon becomes its own Warning record carrying its shape.
                if (boundaryErrors.Count < 1)
                {
                    string message = "层[" + layer + "]没有错误";
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Info, enumFaultType.Attribute, message, 0);
                    checkRecords.Add(checkRecord);
                }
                else
                {
                    foreach (IPolygon item2 in boundaryErrors)
                    {

                        string message = "层[" + layer + "]此处存在面裂隙";
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.Shape, message, 1, item2);
                        checkRecords.Add(checkRecord);
                    }
                }
            }
            return checkRecords;
        }

        /// <summary>
        /// 过滤拓扑错误，每个拓扑规则按一个字典，独立检查时，键是检查层，合并模式下键为合并后的要素类名
        /// </summary>
        /// <param name="topologyErrors">拓扑错误</param>
        /// <param name="totalProgress">本步骤占用的进度</param>
        /// <param name="markPoint">基准点，不使用边界时使用，一般为外包矩形的左下角点，与该点相交的错误不输出</param>
        /// <returns></returns>
        protected virtual Dictionary<string, List<IPolygon>> FilterTopologyErrors(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, float totalProgress, IPoint markPoint)
        {

            // Keys are destination class names: each dataset name in independent mode, the merged
            // class name in merge mode; a repeated name starts a fresh list and drops its earlier
            // results.
            Dictionary<string, List<IPolygon>> polygonErrors = new Dictionary<string, List<IPolygon>>();

            foreach (TopologyRuleDescription ruleDes in topologyErrors.Keys) 
            {
                Log(enumOperatorState.Start, enumMessageType.Info, "开始过滤层[" + ruleDes.DestinationClassName + "]", (int)CurrentProgress);

                List<CustomTopologyErrorFeature> errors = topologyErrors[ruleDes];
                // A null list means the tool failed for this rule, and the whole filter step then
                // fails.
                if (errors == null)
                    throw new Exception("层[" + ruleDes.DestinationClassName + "]拓扑检查出现错误");

                //0 个错误
                if (errors.Count < 1)
                {
                    polygonErrors[ruleDes.DestinationClassName] = new List<IPolygon>();
                }
                else
                {
                    polygonErrors[ruleDes.DestinationClassName] = new List<IPolygon>();
                    foreach (CustomTopologyErrorFeature error in errors)
                    {
                        IGeometry geo = error.Shape;
                        // Only polygon errors are kept; other shapes are skipped without a record.
                        if (!(geo is IPolygon))
                            continue;
                        // Without a configured boundary, any error touching the mark point is the
                        // ring between the padded rectangle and the data, not a real gap, so it is
                        // dropped; the area and width filters then decide what remains.
                        IPolygon boundaryError = geo as IPolygon;

                        //不使用边界时，与mark点相交的错误是外包矩形与数据之间的区域，抛弃
                        if (!IsUseBoundary && !(boundaryError as IRelationalOperator).Disjoint(markPoint))
                            continue;

                        //面积过滤
                        if (!boundaryError.FilterByArea(PolygonAreaFilterMode, MinArea, MaxArea))
                            continue;

                        //宽度过滤
                        List<IPolygon> filteredPolygon;
                        // The width filter hands back a list of polygons, which is added whole
                        // when the filter passes.
                        if (boundaryError.FilterByWidth(PolygonWidthFilterMode, MinWidth, MaxWidth, out filteredPolygon))
                        {
                            polygonErrors[ruleDes.DestinationClassName].AddRange(filteredPolygon);
                        }
                    }
                }

                // Each rule adds an equal share; with 3 rules and 50 points that is about 16.67
                // each. The loop body never runs for an empty dictionary, so the division never
                // sees a zero count.
                CurrentProgress += totalProgress / topologyErrors.Keys.Count;
                Log(enumOperatorState.Start, enumMessageType.Info, "层[" + ruleDes.DestinationClassName + "]过滤完成", (int)CurrentProgress);
            }

            return polygonErrors;
        }
        /// <summary>
        /// 使用面无裂隙规则时过滤拓扑错误，每个拓扑规则按一个字典，键是源层名
        /// </summary>
        /// <param name="topologyErrors">拓扑错误</param>
        /// <param name="totalProgress">本步骤占用的进度</param>
        /// <param name="checkRecords">错误线的检查记录</param>
        /// <returns></returns>
        protected virtual Dictionary<string, List<IPolygon>> FilterTopologyErrorsWhenRuleNoGaps(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, float totalProgress, ref CheckRecordCollection checkRecords)
        {
            // Keys are origin class names here, unlike FilterTopologyErrors; a null error list is
            // stored as null, which GenerateCheckRecords turns into an exception.
            Dictionary<string, List<IPolygon>> polygonErrors = new Dictionary<string, List<IPolygon>>();

            foreach (var ruleDes in topologyErrors.Keys)
            {
                Log(enumOperatorState.Start, enumMessageType.Info, "开始过滤层[" + ruleDes.OriginClassName + "]", (int)CurrentProgress);

                List<CustomTopologyErrorFeature> errors = topologyErrors[ruleDes];
                if (errors == null)
                {
                    polygonErrors[ruleDes.OriginClassName] = null;
                }
                else if (errors.Count < 1)
                {
                    polygonErrors[ruleDes.OriginClassName] = new List<IPolygon>();
                }
                else
                {
                    polygonErrors[ruleDes.OriginClassName] = new List<IPolygon>();

                    List<IPolygon> polygons = new List<IPolygon>();
                    double maxArea = 0;
                    foreach (var error in errors)
                    {
                        IGeometry geo = error.Shape;
                        // This variant works on line errors; each one becomes a Warning record in
                        // the caller's collection even when it cannot become a gap polygon.
                        if (!(geo is IPolyline))
                            continue;

                        checkRecords.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.Shape, "错误线", 0, geo));

                        IPolyline polyError = geo as IPolyline;
                        // Only closed lines enclose an area, so open ones are kept only as line
                        // records.
                        if (!polyError.IsClosed)
                        {
                            continue;
                        }
                        //闭合的错误线才转为面。此处过滤掉面积最大的整体覆盖的面。
                        IPolygon poly = polyError.ToPolygon();
                        // maxArea tracks the largest closed ring, which is treated as the outer
                        // outline and excluded below.
                        if ((poly as IArea).Area > maxArea)
                            maxArea = (poly as IArea).Area;
                        polygons.Add(poly);
                    }
                    foreach (var poly in polygons)
                    {
                        // Uses >=, so rings tied for the largest are all dropped: areas 5, 200 and
                        // 200 leave only the 5.
                        if ((poly as IArea).Area >= maxArea)
                        {
                            continue;
                        }

                        //面积过滤
                        if (!poly.FilterByArea(PolygonAreaFilterMode, MinArea, MaxArea))
                            continue;

                        //宽度过滤
                        List<IPolygon> filteredPolygon;
                        if (poly.FilterByWidth(PolygonWidthFilterMode, MinWidth, MaxWidth, out filteredPolygon))
                        {
                            polygonErrors[ruleDes.OriginClassName].AddRange(filteredPolygon);
                        }
                    }
                }

                // Same equal per-rule progress share as in FilterTopologyErrors.
                CurrentProgress += totalProgress / topologyErrors.Keys.Count;
                Log(enumOperatorState.Start, enumMessageType.Info, "层[" + ruleDes.OriginClassName + "]过滤完成", (int)CurrentProgress);
            }

            return polygonErrors;
        }

        #endregion

        #region 算子功能方法

        /// <summary>
        /// 检查规则有效性
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity depends only on parsing the rule's parameters; the data sources are not
            // examined.
            if (ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 执行检查
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="ruleCollection"></param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // The data source is fixed for all rules of this call, while CurrentCheckRule changes
            // on each pass and is read by every step of PolygonGapsCheckFunc.
            CurrentCheckDataSource = checkDataSource;
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            foreach (ICheckRule checkRule in ruleCollection)
            {
                CurrentCheckRule = checkRule;
                string errorMsg;
                if (ParseRuleParameter(checkRule, out errorMsg))
                {
                    // Progress restarts at 0 for each rule so the percentages of one run do not
                    // carry into the next.
                    CurrentProgress = 0;
                    checkRecords.Add(PolygonGapsCheckFunc());
                }
                else
                {
                    // A rule whose parameters fail to parse is logged as an error and not run.
                    Log(enumOperatorState.End, enumMessageType.Error, errorMsg, 100);
                }

                // Records are written and cleared after every rule, so each write holds one rule's
                // results and none are written twice.
                CheckRecordWriter.Write(checkRecords);
                checkRecords.Clear();
            }

        }
        #endregion


        /// <summary>
        /// 常规设置
        /// </summary>
        [ParameterAttribute(
            name: "检查对象",
            valueType: typeof(GeoObjectValue),
            category: "常规设置",
            description: "待检对象名称及对象过滤条件\r\n",
            parameterType: enumParameterType.GeoObject,
            DisplayOrder = 1,
            CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeatureClass)]
        public GeoObjectValue CheckObject
        {
            // The requested datasets; PolygonGapsCheckFunc hands them to the pre-check and
            // afterwards works only from UpdatedCheckObject.
            get;
            set;
        }

        /// <summary>
        /// 常规设置
        /// </summary>
        [ParameterAttribute(
            name: "检查模式",
            valueType: typeof(EnumPolygonGapsCheckMode),
            category: "常规设置",
            description: "面裂隙的检查模式，每层独立指每个要素层独立检查面裂隙，互不相关；多层合并指多个要素层合并后检查合并要素层的面裂隙",
            parameterType: enumParameterType.Base,
            DisplayOrder = 2,
            CategoryDisplayOrder = 1
            )]
        [ParameterDefaultValue(EnumPolygonGapsCheckMode.Independent)]
        public EnumPolygonGapsCheckMode PolygonGapsCheckMode
        {
            // Read while building rules and records; GetTopoDesAndDatas may change it from merge
            // to independent.
            get;
            set;
        }


        /// <summary>
        /// 参数设置
        /// </summary>
        [ParameterAttribute(
            name: "使用边界",
            valueType: typeof(bool),
            category: "常规设置",
            description: "是否使用边界检查面裂隙\r\n" + "如果不使用边界，会检查被检对象内部的面裂隙；\r\n" +
                                                      "使用边界，会检查被检对象与边界对象相比存在的面裂隙",
            parameterType: enumParameterType.Base,
            DisplayOrder = 3,
            CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public override bool IsUseBoundary { get; set; }

        /// <summary>
        /// 参数设置
        /// </summary>
        [ParameterAttribute(
            name: "面积过滤",
            valueType: typeof(EnumPolygonAreaFilterMode),
            category: "过滤设置",
            description: "面裂隙的面积过滤模式，输出最小面积和最大面积之间的面裂隙",
            parameterType: enumParameterType.Base,
            DisplayOrder = 1,
            CategoryDisplayOrder = 2
            )]
        [ParameterDefaultValue(EnumPolygonAreaFilterMode.Both)]
        public EnumPolygonAreaFilterMode PolygonAreaFilterMode { get; set; }
        /// <summary>
        /// 面积范围
        /// </summary>
        [ParameterAttribute(
            name: "最小面积",
            valueType: typeof(double),
            parameterType: enumParameterType.Base,
            category: "过滤设置",
            description: "面裂隙的最小面积，只输出大于最小面积的面裂隙",
            DisplayOrder = 2,
            CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(0d)]
        [ParameterValueRange(0d, double.MaxValue)]
        [ParameterEnable(false, "PolygonAreaFilterMode", EnumPolygonAreaFilterMode.Bigger)]
        public double MinArea { get; set; }

        /// <summary>
        /// 面积范围
        /// </summary>
        [ParameterAttribute(
            name: "最大面积",
            valueType: typeof(double),
            parameterType: enumParameterType.Base,
            category: "过滤设置",
            description: "面裂隙的最大面积，只输出小于最大面积的面裂隙",
            DisplayOrder = 3,
            CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(0d)]
        [ParameterValueRange(0d, double.MaxValue)]
        [ParameterEnable(false, "PolygonAreaFilterMode", EnumPolygonAreaFilterMode.Smaller)]
        public double MaxArea { get; set; }

        /// <summary>
        /// 宽度过滤
        /// </summary>
        [ParameterAttribute(
            name: "宽度过滤",
            valueType: typeof(EnumPolygonWidthFilterMode),
            category: "过滤设置",
            description: "面裂隙的宽度过滤模式，输出最小宽度和最大宽度之间的面裂隙",
            parameterType: enumParameterType.Base,
            DisplayOrder = 4,
            CategoryDisplayOrder = 2
            )]
        [ParameterDefaultValue(EnumPolygonWidthFilterMode.Both)]
        public EnumPolygonWidthFilterMode PolygonWidthFilterMode { get; set; }

        /// <summary>
        /// 最小宽度
        /// </summary>
        [ParameterAttribute(name: "最小宽度", valueType: typeof(double), parameterType: enumParameterType.Base, category: "过滤设置", description: "面裂隙的最小宽度，只输出宽度大于最小宽度的面裂隙，默认值为8.983153E-08（1cm）", DisplayOrder = 5, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(8.983153E-08)]
        [ParameterValueRange(0d, double.MaxValue)]
        [ParameterEnable(false, "PolygonWidthFilterMode", EnumPolygonWidthFilterMode.Bigger)]
        public double MinWidth { get; set; }

        /// <summary>
        /// 最大宽度
        /// </summary>
        [ParameterAttribute(name: "最大宽度", valueType: typeof(double), parameterType: enumParameterType.Base, category: "过滤设置", description: "面裂隙的最大宽度，只输出宽度小于最大宽度的面裂隙", DisplayOrder = 6, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(0d)]
        [ParameterValueRange(0d, double.MaxValue)]
        [ParameterEnable(false, "PolygonWidthFilterMode", EnumPolygonWidthFilterMode.Smaller)]
        public double MaxWidth { get; set; }

    }
}
