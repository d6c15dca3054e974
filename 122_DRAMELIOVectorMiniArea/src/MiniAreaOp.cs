/*
 * Runs a check for polygons that are too small. For each configured rule it parses the parameters
 * and confirms that the polygon layers to check exist in the current data source. It then opens
 * the workspace and, layer by layer, reports polygons whose area is below MinValue square metres.
 * Execute calls CheckDataValidity and then MiniAreaCheckFunc, which loads an optional boundary
 * into the shared _BoundaryLine field before calling CheckMinArea for each layer. Layers in a
 * geographic reference are reprojected into a zone built from the layer's extent, or measured
 * geodetically when no zone can be built. Candidates touching the boundary or rejected by the
 * width filter are dropped, and the rest become error records written once per rule.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Check.GeometryFilter;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;

namespace DRAMELIO.Vector.MiniArea
{
    [Operator("张明", "极小面", "46B82338-DF14-4656-BE0E-A5AC4C16EF31", "F01", "/", Category = "几何错漏", Remark = ":检查数据中面要素面积大小的正确性"), DRAMELIO.Check.Version("张明", "20210224", "检查数据中面要素面积大小的正确性"), DRAMELIO.Check.Version("张明", "20210415", "修改问题：无法进行边界过滤，边界来源配置文件无法正常检查，检查对象为空异常结束检查，宽度参数无法输入小数位"), DRAMELIO.Check.Version("张明", "20210429", "修改问题：边界来源于配置文件时与测试数据的名称一致"), DRAMELIO.Check.Version("李华", "20240528", "要素层为地理坐标系时，无法计算投影坐标系时，计算要素的椭球面积")]
    public class MiniAreaOp : BoundaryApplyCheckOperator
    {
        /// <summary>
        /// 检查对象
        /// </summary>
        [DRAMELIO.Check.Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的面图层", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [DRAMELIO.Check.GeoObjectDefaultValue(true, true, enumDatasetType.Polygon)]
        public GeoObjectValue CheckObject
        {
            get;
            set;
        }

        /// <summary>
        /// 极小值限差（值）
        /// </summary>
        [DRAMELIO.Check.Parameter("极小值限差", typeof(double), "常规设置", "要素面积小于此值，则为错误（单位为平方米）。", CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [DRAMELIO.Check.ParameterDefaultValue(0.0)]
        public double MinValue
        {
            // Compared against areas in square metres; CheckMinArea also turns it into an
            // area-field SQL condition, scaling it first when the layer is not projected.
            get;
            set;
        }

        /// <summary>
        /// 是否使用数据库范围(是否使用检查范围）
        /// 检查范围在此意义上看来是作业范围
        /// </summary>
        [DRAMELIO.Check.Parameter("是否使用边界", typeof(bool), "常规设置", "如果使用边界，会忽略与边界相交的极短线错误；", CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [DRAMELIO.Check.ParameterDefaultValue(false)]
        public override bool IsUseBoundary
        {
            // When true, MiniAreaCheckFunc loads the boundary line and CheckMinArea skips any
            // small polygon that is not disjoint from it; the run switches it to false if the
            // boundary is null or cannot be obtained.
            get;
            set;
        }

        /// <summary>
        /// The mode, MinWidth and MaxWidth go unchanged to GeometryFilter.FilterByWidth, and a
        /// small polygon is reported only when that call returns true.
        /// </summary>
        [DRAMELIO.Check.Parameter("宽度过滤", typeof(EnumPolygonWidthFilterMode), "过滤设置", "极小面的宽度过滤模式，默认输出最小宽度和最大宽度之间的极小面", DisplayOrder = 1, CategoryDisplayOrder = 2)]
        [DRAMELIO.Check.ParameterDefaultValue(EnumPolygonWidthFilterMode.WidthBetweenMinWidthAndMaxWidth)]
        public EnumPolygonWidthFilterMode WidthFilterMode { get; set; }

        [DRAMELIO.Check.Parameter("最小宽度", typeof(double), "过滤设置", "极小面的最小宽度，只输出宽度大于最小宽度的极小面", DisplayOrder = 2, CategoryDisplayOrder = 2)]
        [DRAMELIO.Check.ParameterDefaultValue(0.0)]
        [DRAMELIO.Check.ParameterValueRange(0, double.MaxValue)]
        [DRAMELIO.Check.ParameterEnable(false, "WidthFilterMode", EnumPolygonWidthFilterMode.WidthLargerThanMinWidth)]
        public double MinWidth { get; set; }

        [DRAMELIO.Check.Parameter("最大宽度", typeof(double), "过滤设置", "极小面的最大宽度，只输出宽度小于最大宽度的极小面", DisplayOrder = 3, CategoryDisplayOrder = 2)]
        [DRAMELIO.Check.ParameterDefaultValue(0.0)]
        [DRAMELIO.Check.ParameterValueRange(0, double.MaxValue)]
        [DRAMELIO.Check.ParameterEnable(false, "WidthFilterMode", EnumPolygonWidthFilterMode.WidthSmallerThanMaxWidth)]
        public double MaxWidth { get; set; }

        /// <summary>
        /// Set per run by MiniAreaCheckFunc and reprojected in place by CheckMinArea into each
        /// layer's working reference, so its spatial reference follows the layer checked most
        /// recently; it is only read when IsUseBoundary is true.
        /// </summary>
        private IPolyline _BoundaryLine = null;

        /// <summary>
        /// 检查对象验证
        /// </summary>
        protected virtual bool CheckDataValidity(out GeoObjectValue updatedCheckObject, int minProgress)
        {
            // Assigned before the try so the out parameter is set on every return path, including
            // the early false returns.
            updatedCheckObject = null;

            try
            {
                #region 参数验证
                //检查对象验证
                if (CheckObject == null || CheckObject.DatasetObjCount < 1)
                {
                    // A missing or empty check object ends validation with an informational
                    // message rather than a fault record.
                    this.Log(enumOperatorState.Completed, enumMessageType.Inform, "参数“检查对象”为空，停止检查。", minProgress);
                    return false;
                }

                //验证图层是否存在
                string[] notExistLayer;
                string[] wrongCauseLayer;
                string[] notInDataSourceLayers;
                // Returns a reduced check object through updatedCheckObject, plus the names of
                // layers that are absent or whose filter condition is invalid; those names are
                // reported below.
                PriorCheckUtil.CheckGeoObjectValue(CheckObject, this.CurrentCheckDataSource.FullPath, out updatedCheckObject, out notExistLayer, out wrongCauseLayer, out notInDataSourceLayers, true);
                foreach (string item in notExistLayer)
                {
                    this.Log(enumOperatorState.Completed, enumMessageType.Inform, "数据中" + CurrentCheckDataSource.Name + "中图层[" + item + "]不存在。", minProgress);
                }

                foreach (string item in wrongCauseLayer)
                {
                    // Invalid filter conditions are looked up on the original CheckObject and
                    // stored as fault records without a log line.
                    this.OutPutErrorInfo("数据" + CurrentCheckDataSource.Name + "中图层[" + item + "]过滤条件“" + CheckObject[item].Wherecause + "”有误。", outPutLog: false);
                }
                // If no layer survives, the rule stops here; this also gives MiniAreaCheckFunc a
                // non-zero layer count for its progress division.
                if (updatedCheckObject.DatasetObjCount < 1)
                {
                    return false;
                }
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is recorded as a failure and treated as invalid data, so Execute
                // moves on to the next rule.
                this.OutPutErrorInfo("检查对象验证异常", ex, minProgress, enumMessageType.Failure);
                return false;
            }
        }

        protected virtual void MiniAreaCheckFunc(GeoObjectValue updatedCheckObject, int minProgress, int maxProgress)
        {
            // Progress budget: with the 5 to 80 range from Execute, tns is (80 - 5) / 5 = 15, so
            // the boundary step ends at 20 and the workspace step at 35.
            int tns = (maxProgress - minProgress) / 5;
            #region 获取边界对象
            if (this.IsUseBoundary)
            {
                this.Log(enumOperatorState.Completed, enumMessageType.Minor, "开始获取边界对象...", minProgress);
                try
                {
                    _BoundaryLine = this.GetUnionBoundaryLine();
                    if (_BoundaryLine == null)
                    {
                        this.Log(enumOperatorState.Completed, enumMessageType.Inform, "边界对象为空，无法进行边界过滤。", minProgress);
                        // Turning the flag off makes CheckMinArea skip both the boundary
                        // projection and the Disjoint test, which would otherwise run on a null
                        // line.
                        this.IsUseBoundary = false;
                    }
                    else
                    {
                        this.Log(enumOperatorState.Completed, enumMessageType.Minor, "获取边界对象成功。", minProgress);
                    }
                }
                catch (Exception ex)
                {
                    this.OutPutErrorInfo("获取边界对象失败，无法过滤结果", ex, minProgress, enumMessageType.Inform);
                    this.IsUseBoundary = false;
                }
            }
            #endregion
            minProgress += tns;

            #region 获取工作空间
            IWorkspace workspace = null;
            try
            {
                // The factory is created from the data source path, then unlocked and released
                // right after opening; only the workspace is kept for the layer loop.
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, CurrentCheckDataSource.FullPath);
                WorkspaceFactoryExt.UnLock(workspaceFactory);
                if (workspaceFactory != null) ComReleaser.ReleaseCOMObject(workspaceFactory);
                // A null workspace is turned into an exception so it gets the same failure record
                // and early return.
                if (workspace == null) throw new Exception();
            }
            catch (Exception ex)
            {
                this.OutPutErrorInfo("打开数据[" + CurrentCheckDataSource.FullPath + "]失败", ex, minProgress, enumMessageType.Failure);
                return;
            }
            #endregion

            minProgress += tns;
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Minor, "数据读取完成，开始检查极小面...", minProgress);

            // The remaining range is split evenly by layer with integer division, e.g. (80 - 35) /
            // 2 = 22 per layer for two layers; CheckDataValidity has ensured the count is at least
            // one.
            tns = (maxProgress - minProgress) / updatedCheckObject.DatasetObjCount;
            foreach (var checkLayer in updatedCheckObject.DatasetObjects)
            {
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Minor, "开始检查图层" + checkLayer.Name + "...", minProgress);
                this.CheckMinArea(workspace, checkLayer, this.MinValue, minProgress);
                minProgress += tns;
            }

            // Released only after every layer is checked, since CheckMinArea opens each feature
            // class from this workspace.
            if (workspace != null) ComReleaser.ReleaseCOMObject(workspace);

        }

        /// <summary>
        /// 检查极小面
        /// </summary>
        private void CheckMinArea(IWorkspace workspace, GeoObjectValue.DatasetObjectValue checkLayer, double minArea, int minProgress)
        {
            // All work sits inside a ComReleaser scope, so the feature class, query filter, area
            // field and polygon copies registered below are released when the layer is done,
            // including on early returns.
            try
            {
                // 加入ComReleaser管理生命周期，using结束后自动释放对象
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // 获取图层FeatureClass
                    IFeatureClass featureClass = workspace.OpenFeatureClass(checkLayer.Name);
                    if (featureClass == null) throw new Exception("图层" + checkLayer.Name + "打开失败");
                    // 加入ComReleaser管理生命周期，using结束后自动释放对象
                    comReleaser.ManageLifetime(featureClass);

                    if (featureClass.ShapeType != esriGeometryType.esriGeometryPolygon)
                    {
                        // Non-polygon layers produce one fault record and are not scanned.
                        this.OutPutErrorInfo("图层" + checkLayer.Name + "不是面图层。", outPutLog: false);
                        return;
                    }

                    // 创建空查询过滤器
                    IQueryFilter queryFilter = new QueryFilterClass();
                    // 加入ComReleaser管理生命周期，using结束后自动释放对象
                    comReleaser.ManageLifetime(queryFilter);

                    // 如果检查对象定义要素的过滤条件SQL，则添加到查询过滤器中
                    if (!string.IsNullOrWhiteSpace(checkLayer.Wherecause)) queryFilter.WhereClause = checkLayer.Wherecause;

                    // 判断要素数量是否为0
                    if (featureClass.FeatureCount(queryFilter) < 1) return;

                    // 是否投影坐标系
                    bool isProjectedCoordinateSystem = this.IsProjectedCoordinateSystem(featureClass);
                    ISpatialReference sr = null;
                    // minValue feeds only the SQL pre-filter; the per-feature tests below compare
                    // against the unscaled minArea.
                    double minValue = minArea;
                    if (!isProjectedCoordinateSystem)
                    {
                        sr = GetProjectedCoordinateSystem(featureClass);
                        // For non-projected layers the SQL threshold is minArea divided twice by
                        // this constant and then multiplied by 10; minArea 100 gives about
                        // 8.08e-8.
                        minValue = minArea / 111265.64673157164 / 111265.64673157164 * 10;

                        // 边界投影
                        if (this.IsUseBoundary && _BoundaryLine.SpatialReference != sr && sr != null)
                        {
                            // The shared boundary is projected in place into the zone reference,
                            // so the Disjoint test compares it with polygon copies in the same
                            // reference.
                            _BoundaryLine.Project(sr);
                        }
                    }
                    else if (this.IsUseBoundary)
                    {
                        IGeoDataset geoDataset = (IGeoDataset)featureClass;
                        if (geoDataset.SpatialReference != null)
                        {
                            // For projected layers the boundary is brought into the layer's own
                            // reference instead.
                            _BoundaryLine.Project(geoDataset.SpatialReference);
                        }
                    }

                    // AreaField can be null; the query then keeps only the layer's own condition,
                    // and every matching feature is tested in the loop.
                    IField field = featureClass.AreaField;

                    // 加入ComReleaser管理生命周期，using结束后自动释放对象
                    comReleaser.ManageLifetime(field);

                    string whereStr = checkLayer.Wherecause;
                    // Example: with condition TYPE = 1, area field SHAPE_Area and threshold 0.5
                    // the clause is (TYPE = 1) and (SHAPE_Area < 0.5); with no condition it is
                    // just SHAPE_Area < 0.5.
                    whereStr = field != null ? (string.IsNullOrWhiteSpace(whereStr) ? $"{field.Name} < {minValue}" : $"({whereStr}) and ({field.Name} < {minValue})") : whereStr;

                    queryFilter.WhereClause = whereStr;

                    // Null when the boundary is not loaded; it is only used behind the
                    // IsUseBoundary check.
                    IRelationalOperator relationalOperator = this._BoundaryLine as IRelationalOperator;

                    //遍历图层要素
                    foreach (IFeature pFeature in featureClass.QueryFeature(queryFilter, true))
                    {
                        // 要素为空或要素几何体为空则跳过该要素
                        IPolygon polygon = pFeature.ShapeCopy as IPolygon;
                        // The polygon that is projected and measured comes from ShapeCopy, while
                        // the emptiness test, the geodetic area and the report location use
                        // pFeature.Shape.
                        if (polygon == null || pFeature.Shape.IsEmpty) continue;
                        // 加入ComReleaser管理生命周期，using结束后自动释放对象
                        comReleaser.ManageLifetime(polygon);

                        // Geographic layers that received a zone reference are measured on the
                        // reprojected copy.
                        if (!isProjectedCoordinateSystem && sr != null)
                        {
                            polygon.Project(sr);
                        }

                        double area;
                        // For geographic data with no projected reference available, the area is
                        // taken geodetically from the unprojected shape and compared against the
                        // threshold in square metres; otherwise the copy's planar area is used.
                        if (!isProjectedCoordinateSystem && sr == null)
                        {
                            IAreaGeodetic areaGeodetic = pFeature.Shape as IAreaGeodetic;
                            if (areaGeodetic == null)
                            {
                                // Shapes that do not support geodetic area are skipped, not
                                // reported.
                                continue;
                            }
                            ILinearUnit linearUnit = new LinearUnitClass();
                            area = areaGeodetic.get_AreaGeodetic(esriGeodeticType.esriGeodeticTypeGeodesic, linearUnit);
                            // The geodetic area is compared with minArea directly, without the SQL
                            // scaling.
                            if (area >= minArea) continue;
                        }
                        else
                        {
                            IArea areInArea = polygon as IArea;
                            if (areInArea == null)
                            {
                                continue;
                            }
                            area = areInArea.Area;
                            // Projected layers, and geographic layers projected above, must have a
                            // planar area below minArea to go on; the reported area is rounded to
                            // four decimals away from zero, e.g. 2.71828 becomes 2.7183.
                            if (area >= minArea) continue;
                        }

                        // 如果使用了范围，并且极小面与范围相交，则不认为是错误
                        if (IsUseBoundary && !relationalOperator.Disjoint(polygon)) continue;

                        //极小面宽度过滤
                        if (GeometryFilter.FilterByWidth(polygon, WidthFilterMode, MinWidth, MaxWidth, out List<IPolygon> filteredGeometry))
                            this.OutPutErrorInfo($"图层{featureClass.GetName()}要素{pFeature.OID}为极小面，面积为{Math.Round(area,4,MidpointRounding.AwayFromZero)}。", geometry: this.GetGeometryCenter(pFeature.Shape), recordType: enumRecordType.Error, outPutLog: false);
                    }

                }
            }
            catch (Exception ex)
            {
                // The failure is recorded at this layer's starting progress, and the remaining
                // layers in MiniAreaCheckFunc still run.
                this.OutPutErrorInfo("图层" + checkLayer.Name + "检查异常", ex, minProgress, enumMessageType.Failure);
            }
        }

        /// <summary>
        /// A projected reference gives true and a geographic one false; an unknown reference gives
        /// true only when its XY tolerance exceeds 0.00001. Anything else, including a null
        /// reference or a class that is not an IGeoDataset, counts as projected.
        /// </summary>
        public bool IsProjectedCoordinateSystem(IFeatureClass featureClass)
        {
            IGeoDataset geoDataset = featureClass as IGeoDataset;
            if (geoDataset != null)
            {
                if (geoDataset.SpatialReference is IProjectedCoordinateSystem) return true;

                if (geoDataset.SpatialReference is IGeographicCoordinateSystem) return false;

                if (geoDataset.SpatialReference is IUnknownCoordinateSystem)
                {
                    ISpatialReferenceTolerance spatialReferenceTolerance = (ISpatialReferenceTolerance)geoDataset.SpatialReference;
                    return spatialReferenceTolerance.XYTolerance > 0.00001;
                }

            }
            return true;
        }

        /// <summary>
        /// Returns the layer's reference when it is projected. For a geographic reference, or an
        /// unknown one with XY tolerance above 0.00001, it builds a projected reference from the
        /// layer's extent. Otherwise, or on any exception, it returns null, which sends
        /// CheckMinArea to geodetic measurement.
        /// </summary>
        public ISpatialReference GetProjectedCoordinateSystem(IFeatureClass featureClass)
        {
            IGeoDataset geoDataset = featureClass as IGeoDataset;
            if (geoDataset != null)
            {
                try
                {
                    if (geoDataset.SpatialReference is IProjectedCoordinateSystem) return geoDataset.SpatialReference;

                    bool isMeetResult = geoDataset.SpatialReference is IGeographicCoordinateSystem;

                    if (geoDataset.SpatialReference is IUnknownCoordinateSystem)
                    {
                        ISpatialReferenceTolerance spatialReferenceTolerance = (ISpatialReferenceTolerance)geoDataset.SpatialReference;
                        if (spatialReferenceTolerance.XYTolerance > 0.00001)
                        {
                            isMeetResult = true;
                        }
                    }

                    IEnvelope envelope = GetEnvelope(featureClass);
                    if (isMeetResult && envelope != null)
                    {
                        // Example: an extent from 115.2 to 118.8 has centre x = 117, so i = 39 and
                        // j = 4534 + 39 - 25 = 4548, which is the code passed to
                        // CreateProjectedCoordinateSystem; a centre of 118.5 rounds 39.5 up to 40.
                        double x = (envelope.XMin + envelope.XMax) / 2;

                        //进位
                        int i = (int)Math.Round((x / 3), MidpointRounding.AwayFromZero);

                        //这儿我只做的高斯渡边的三度带
                        int j = 4534 + i - 25;

                        // The factory is created from its ProgID and released after the reference
                        // is made; if the cast fails, the method falls through to null.
                        Type type = WorkspaceFactoryUtil.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment");
                        object obj = Activator.CreateInstance(type);
                        ISpatialReferenceFactory spatialReferenceFactory = obj as ISpatialReferenceFactory;
                        if (spatialReferenceFactory != null)
                        {
                            IProjectedCoordinateSystem projectedCoordinateSystem = spatialReferenceFactory.CreateProjectedCoordinateSystem(j);
                            ComReleaser.ReleaseCOMObject(spatialReferenceFactory);
                            return projectedCoordinateSystem;
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every feature with an empty filter, ignoring the layer's condition, and unions
        /// their extents; the first feature's extent is the accumulator, and a layer with no
        /// features yields null.
        /// </summary>
        public IEnvelope GetEnvelope(IFeatureClass featureClass)
        {
            // 创建空查询过滤器进行要素查询
            IFeatureCursor featureCursor = featureClass.Search(new QueryFilterClass(), true);
            IFeature feature = featureCursor.NextFeature();
            IEnvelope resEnvelope = null;
            while (feature != null)
            {
                if (resEnvelope == null)
                {
                    resEnvelope = feature.Extent;
                }
                else
                {
                    if (feature.Extent != null)
                    {
                        resEnvelope.Union(feature.Extent);
                    }
                }
                // Each feature, and finally the cursor, is released explicitly as the scan goes.
                ComReleaser.ReleaseCOMObject(feature);
                feature = featureCursor.NextFeature();
            }
            ComReleaser.ReleaseCOMObject(featureCursor);
            return resEnvelope;
        }

        /// <summary>
        /// Appends the exception message as the reason, logs it with a failure state at the given
        /// message type, and always adds a fault record.
        /// </summary>
        private void OutPutErrorInfo(string message, Exception exception, int process, enumMessageType logType = enumMessageType.Failure)
        {
            message = message + "，原因：" + exception.Message;

            this.Log(enumOperatorState.Failure, logType, message + "。", process);

            this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Fault, enumFaultType.DataCheck, message + "。"));
        }

        /// <summary>
        /// Logs only when outPutLog is true, then adds a record of the given type, with geometry
        /// attached as its location when supplied.
        /// </summary>
        private void OutPutErrorInfo(string message, int process = 0, IGeometry geometry = null, enumRecordType recordType = enumRecordType.Fault, bool outPutLog = true)
        {
            if (outPutLog) this.Log(enumOperatorState.Failure, enumMessageType.Failure, message, process);
            this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, recordType, enumFaultType.DataCheck, message, geometry: geometry));
        }

        /// <summary>
        /// Points are returned as they are, polylines give the point halfway along their length,
        /// and area geometries go to GetAreaCenter; other types return null, so the record has no
        /// location.
        /// </summary>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            IPoint point = geometry as IPoint;
            if (point != null)
            {
                return point;
            }
            IPolyline polyline = geometry as IPolyline;
            if (polyline != null)
            {
                double distance = polyline.Length;
                IPoint resPoint = new ESRI.ArcGIS.Geometry.PointClass();
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, distance / 2.0, false, resPoint);
                return resPoint;
            }
            IArea area = geometry as IArea;
            if (area != null)
            {
                return GetAreaCenter(area);
            }
            return null;
        }

        private IPoint GetAreaCenter(IArea area)
        {
            // 因不是所有的IArea获取LabelPoint都不会异常, 捕获异常返回null
            try
            {
                // LabelPoint is tried first; if it throws, Centroid is tried, and null comes back
                // if both fail.
                return area?.LabelPoint;
            }
            catch
            {
                // LabelPoint获取失败，尝试获取Centroid
                try
                {
                    return area?.Centroid; ;
                }
                catch
                {
                    // 所有方式获取不到，返回null.
                    return null;
                }
            }
        }

        /// <summary>
        /// Always accepts the rule with an empty message.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            error_msg = "";
            //工程问题未定 默认正确
            return true;
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // The data source is fixed for the whole call; each rule then gets a cleared record
            // collection and its own parameter parse, validation and check, with progress running
            // from 0 to 100 per rule.
            this.CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule rule in ruleCollection)
            {
                this.RecordCollection.Clear();
                this.CurrentCheckRule = rule;
                this.Log(enumOperatorState.Completed, enumMessageType.Minor, "规则" + rule.Name + "开始执行...", 0);

                try
                {
                    #region 解析规则参数
                    this.Log(enumOperatorState.Completed, enumMessageType.Minor, "开始解析规则参数...", 1);
                    string error;
                    if (!this.ParseRuleParameter(rule, out error))
                    {
                        // A parse failure becomes a fault record at progress 80 and skips to the
                        // next rule, still passing through the finally block so the record is
                        // written.
                        this.OutPutErrorInfo("规则参数解析失败，退出检查。原因：" + error + "。", 80, null, enumRecordType.Fault);
                        continue;
                    }
                    #endregion

                    #region 检查对象验证
                    //检查对象验证
                    GeoObjectValue updatedCheckObject;
                    // Validation reports at progress 2, and the check then runs across 5 to 80.
                    if (!CheckDataValidity(out updatedCheckObject, 2)) continue;
                    #endregion

                    //图形属性-矢量-极小面
                    MiniAreaCheckFunc(updatedCheckObject, 5, 80);
                }
                catch (Exception ex)
                {
                    // An unexpected exception ends only the current rule; the records gathered so
                    // far are still written below.
                    this.OutPutErrorInfo("规则[" + rule.Name + "]执行异常", ex, 80, enumMessageType.Failure);
                }
                finally
                {
                    // A rule that produced no records gets a single Normal record, so every rule
                    // writes at least one record.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        this.OutPutErrorInfo("没有错误。", recordType: enumRecordType.Normal, outPutLog: false);
                    }
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Minor, $"开始输出{this.RecordCollection.RecordCount}条检查意见...", 90);
                    // Records are written and then cleared for each rule, so nothing carries over
                    // to the next one.
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Success, enumMessageType.Minor, "完成" + rule.Name + "的检查。", 100);
                }
            }
        }
    }
}
