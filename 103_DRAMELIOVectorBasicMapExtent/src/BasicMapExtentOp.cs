/*
 * Checks whether a map sheet's inner frame line (its neatline) matches the theoretical sheet
 * extent for a standard basic-scale map. The sheet name comes from the data source path. Execute
 * runs each rule; Check opens the workspace, unions the configured polyline features, and derives
 * four theoretical corners from the sheet name and spatial reference through
 * ParseCornerPointsFromStandardDataName and ParseGCS. Each corner is matched to the nearest vertex
 * of the merged line within Tolerance. Only when all four corners pass is the total line length
 * compared with the length of the theoretical frame. Execute must set CurrentCheckDataSource and
 * CurrentCheckRule before Check runs, because Check reads both.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.MapNameRef;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Vector.BasicMapExtent
{
    /// <summary>
    /// Registers the operator with the check framework under the basic-scale sheet extent category.
    /// </summary>
    [OperatorAttribute("王明", "矢量图幅范围", "D1A34A1E-0CEB-4FBE-98C3-87323531716B", "F01", "/", Category = "基本比例尺图幅范围", Remark = "字段定义是否与模板一致,以及字段是否多余、缺失检验功能")]
    [VersionAttribute("王明", "20210120", "新增基本比例尺矢量数据内图廓线范围是否与理论值一致")]
    public class BasicMapExtentOp : CheckOperator
    {
        #region Paramter
        /// <summary>
        /// Check uses only the first dataset object of this value, and its where clause filters
        /// which features form the frame.
        /// </summary>
        [ParameterAttribute("内图廓线对象", typeof(GeoObjectValue), "常规设置", "标识数据范围的内图廓线对象", enumParameterType.CheckItem, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValueAttribute(false, true, enumDatasetType.UnKnown | enumDatasetType.Fclass_Geometry)]
        public GeoObjectValue InnerOutLineObject { get; set; }

        /// <summary>
        /// Used in two ways: a corner passes only when its nearest vertex is strictly closer than
        /// this value, and the merged length may differ from the theoretical length by at most six
        /// times this value. With 0, no corner can pass.
        /// </summary>
        [ParameterAttribute("容许距离限差", typeof(double), "常规设置", "内图廓线角点与理论角点距离小于此值时,判断为相等", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public Double Tolerance { get; set; }

        /// <summary>
        /// ParseGCS reads this only when the data's spatial reference is neither projected nor
        /// geographic. It then selects whether GCS or PCS builds the reference.
        /// </summary>
        [ParameterAttribute("数据坐标系统类型", typeof(enumCRSType), "空间参考配置", "数据坐标系统类型", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [ParameterDefaultValueAttribute(enumCRSType.PCRS)]
        public enumCRSType CRSType { get; set; }

        /// <summary>
        /// Read by ParseGCS only when CRSType is GCRS; only CGCS2000 and WGS1984 are handled, and
        /// any other value ends in the exception at the end of ParseGCS.
        /// </summary>
        [ParameterAttribute("地理坐标系统类型", typeof(enumGeographicReference), "空间参考配置", "地理坐标系统类型", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterEnableAttribute(false, "CRSType", enumCRSType.GCRS)]
        public enumGeographicReference GCS { get; set; }

        /// <summary>
        /// Read by ParseGCS only when CRSType is PCRS; Unknown matches no case and leads to the
        /// exception.
        /// </summary>
        [ParameterAttribute("投影坐标系统类型", typeof(enumProjectedReference), "空间参考配置", "投影坐标系统类型", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterEnableAttribute(false, "CRSType", enumCRSType.PCRS)]
        public enumProjectedReference PCS { get; set; }

        /// <summary>
        /// Passed to the Gauss-Kruger reference builders only; the UTM case ignores it.
        /// </summary>
        [ParameterAttribute("数据坐标是否含带号", typeof(bool), "空间参考配置", "数据坐标是否含带号", enumParameterType.String, CategoryDisplayOrder = 5, DisplayOrder = 4)]
        [ParameterDefaultValueAttribute(false)]
       [ParameterEnableAttribute(false,"CRSType",enumCRSType.PCRS)]
        public Boolean CoordinateWithZoneNum { get; set; }
       

        #endregion
        /// <summary>
        /// Validity here depends only on whether the rule parameters parse; errorMsg carries the
        /// parser's message out.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule is run independently, with its own record collection written out at the
            // end of its iteration.
            foreach (ICheckRule rule in ruleCollection)
            {
                // Check reads these two properties, so they must be set before it is called.
                CurrentCheckDataSource = checkDataSource;
                CurrentCheckRule = rule;
                // Clearing keeps records from the previous rule out of this rule's output.
                RecordCollection.Clear();
                Log(enumOperatorState.Start, enumMessageType.Normal, "规则" + rule.Name + "开始执行...", 0);
                Log(enumOperatorState.Start, enumMessageType.Normal, "开始解析规则参数...", 1);
                string errmsg;
                if (!ParseRuleParameter(rule, out errmsg))
                {
                    Log(enumOperatorState.Error, enumMessageType.Error, "规则参数解析失败，退出检查! 失败原因:" + errmsg, 100);
                    // This return leaves the whole method, so rules after a failed one are not run
                    // either.
                    return;
                }
                Log(enumOperatorState.Start, enumMessageType.Normal, "开始检查...", 10);
                try
                {
                    RecordCollection.Add(this.Check());
                }
                catch (Exception ex)
                {
                    // Any exception from Check becomes an execution-log record instead of stopping
                    // the run.
                    Log(enumOperatorState.Start, enumMessageType.Normal, ex.Message, 80);
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, rule, enumRecordType.ExecuteLog, enumFaultType.Normal, ex.Message));
                }
                Log(enumOperatorState.Start, enumMessageType.Normal, "检查完成...", 80);
                Log(enumOperatorState.Start, enumMessageType.Normal, "开始输出检查记录...", 85);
                // An empty collection means no fault and no exception, so a single pass record is
                // written instead.
                if (RecordCollection.RecordCount < 1)
                {
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, rule, enumRecordType.Pass, enumFaultType.Normal, "没有错误"));
                }
                CheckRecordWriter.Write(RecordCollection);
                Log(enumOperatorState.Start, enumMessageType.Normal, "输出检查记录完成", 95);
                Log(enumOperatorState.Start, enumMessageType.Normal, "规则" + rule.Name + "执行完成", 100);
            }
        }

        /// <summary>
        /// 基于标准比例尺图幅对数据图幅范围进行检查
        /// </summary>
        /// <returns></returns>
        public CheckRecordCollection Check()
        {
            // An unset frame parameter is rejected before any workspace is opened.
            if (InnerOutLineObject.DatasetObjCount<1)
            {
                throw new Exception("没有指定内图廓线参数,无法检查");
            }
            // The releaser frees the COM objects registered below when the block exits, including
            // on the exception paths.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspaceFactory pWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                comReleaser.ManageLifetime(pWorkspaceFactory);
                IWorkspace pWorkspace = pWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                comReleaser.ManageLifetime(pWorkspace);
                // Only the first configured dataset object is used; DefaultIfEmpty(null) makes an
                // empty list yield null, which the next line turns into an exception.
                GeoObjectValue.DatasetObjectValue datasetObject = InnerOutLineObject.DatasetObjects.DefaultIfEmpty(null).FirstOrDefault();
                if (datasetObject == null) throw new Exception("内图廓线对象为空,无法检查");
                IFeatureClass featClass = pWorkspace.OpenFeatureClass(datasetObject.Name);
                comReleaser.ManageLifetime(featClass);
                if (featClass.ShapeType != esriGeometryType.esriGeometryPolyline)
                {
                    throw new Exception(string.Format("不支持几何类型为{0}内图廓线对象,无法检查",featClass.ShapeType));
                }
                // The dataset's where clause selects which features make up the frame.
                IQueryFilter queryFilter = new QueryFilterClass() { WhereClause = datasetObject.Wherecause };
                comReleaser.ManageLifetime(queryFilter);
                // Shape copies are registered with the releaser. The union merges all selected
                // frame features into one geometry.
                IGeometry mergeGeo = GeometryUtil.UnionGeometry(featClass.QueryFeature(queryFilter, true).Select(feature =>
                {
                    var geo = feature.ShapeCopy;
                    comReleaser.ManageLifetime(geo);
                    return geo;
                }));
                // No matching features, or a union with no content, stops the check here.
                if ( mergeGeo== null || mergeGeo.IsEmpty)
                {
                    string geoNullOrEmpty = mergeGeo == null ? "NULL" : "Empty";
                    throw new Exception("内图廓线对象合并后为"+geoNullOrEmpty+"为空,无法检查");
                }
                if(mergeGeo.GeometryType != esriGeometryType.esriGeometryPolyline)
                {
                    throw new Exception(string.Format("无法将内图廓线对象合并为线类型(实际合并为{0}),无法检查", mergeGeo.GeometryType));
                }
                IPolyline polyLine = mergeGeo as IPolyline;
                // SimplifyNetwork is applied before the vertices are scanned for corners.
                polyLine.SimplifyNetwork();
                // The sheet name drives both the theoretical extent and, for unknown references,
                // the zone and hemisphere.
                string mapName = ParseStandardDataName(CurrentCheckDataSource);
                IPoint stdPointLB, stdPointLU, stdPointRU, stdPointRB;
                // The corners come back already projected, but with a spatial reference derived
                // inside ParseGCS. Each is then projected again into the line's own reference so
                // that distances are measured in the same units as the data.
                ParseCornerPointsFromStandardDataName(mapName, polyLine.SpatialReference, out stdPointLB, out stdPointLU, out stdPointRU, out stdPointRB);
                stdPointLB.Project(polyLine.SpatialReference);
                stdPointLU.Project(polyLine.SpatialReference);
                stdPointRU.Project(polyLine.SpatialReference);
                stdPointRB.Project(polyLine.SpatialReference);
                //生成标准内图廓线
                IPolyline stdInnerOutLine = GeometryUtil.CreatePolyline(polyLine.SpatialReference);
                (stdInnerOutLine as IPointCollection).AddPoint(stdPointLB);
                (stdInnerOutLine as IPointCollection).AddPoint(stdPointLU);
                (stdInnerOutLine as IPointCollection).AddPoint(stdPointRU);
                (stdInnerOutLine as IPointCollection).AddPoint(stdPointRB);
                (stdInnerOutLine as IPointCollection).AddPoint(stdPointLB);
                // The theoretical frame is a closed polyline LB→LU→RU→RB→LB, and its length is
                // what the data line is compared against.
                stdInnerOutLine.SimplifyNetwork();
                comReleaser.ManageLifetime(stdInnerOutLine);
               
                // Corner faults are collected first; the length test below runs only when all four
                // corners matched.
                CheckRecordCollection recordCollection = Check(polyLine as IPointCollection, stdPointLB, stdPointLU, stdPointRU, stdPointRB);
                //数据内图廓线长度核查
                if(recordCollection.RecordCount<1 && Math.Abs(polyLine.Length - stdInnerOutLine.Length) >6*Tolerance)
                {
                    string leninfo= string.Format("标准内图廓线长度({0})与数据内图廓线长度({1})相差{2},核查数据内图廓线是否正确", stdInnerOutLine.Length, polyLine.Length, stdInnerOutLine.Length - polyLine.Length);
                    CheckRecord record=CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.PosError, enumFaultType.Normal, leninfo, 1, stdInnerOutLine);
                    recordCollection.Add(record);
                    return recordCollection;
                }
                // Unlocking the workspace factory lets later file operations on the data source
                // proceed.
                pWorkspaceFactory.UnLock();//释放工作空间，以便删除文件操作不受影响
                return recordCollection;
            }
            
        }

        /// <summary>
        /// Each corner is tested separately and adds at most one position record, so the result
        /// holds zero to four records. Each record's geometry is the data vertex nearest to that
        /// corner.
        /// </summary>
        public CheckRecordCollection Check(IPointCollection dataPointCollection, IPoint standardPointLB, IPoint standardPointLU, IPoint standardPointRU, IPoint standardPointRB)
        {
            CheckRecordCollection recordCollection = new CheckRecordCollection();
           
            IPoint nearestPoint;
            double distance;
            //检查左下角点
            if (!Check(dataPointCollection, standardPointLB, out nearestPoint, out distance))
            {
                string errorInfo = string.Format("内图廓线左下角点坐标({0},{1})与理论值({2},{3})不一致,距离相差{4}", nearestPoint.X, nearestPoint.Y, standardPointLB.X, standardPointLB.Y, distance);

                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.PosError, enumFaultType.Normal, errorInfo, 1, nearestPoint);
                recordCollection.Add(record);
            }
            //检查左上角点
            if (!Check(dataPointCollection, standardPointLU, out nearestPoint, out distance))

            {
                string errorInfo = string.Format("内图廓线左上角点坐标({0},{1})与理论值({2},{3})不一致,距离相差{4}", nearestPoint.X, nearestPoint.Y, standardPointLU.X, standardPointLU.Y, distance);
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.PosError, enumFaultType.Normal, errorInfo, 1, nearestPoint);
                recordCollection.Add(record);
            }
            //检查右上角点
            if (!Check(dataPointCollection, standardPointRU, out nearestPoint, out distance))
            {
                string errorInfo = string.Format("内图廓线右上角点坐标({0},{1})与理论值({2},{3})不一致,距离相差{4}", nearestPoint.X, nearestPoint.Y, standardPointRU.X, standardPointRU.Y, distance);
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.PosError, enumFaultType.Normal, errorInfo, 1, nearestPoint);
                recordCollection.Add(record);
            }
            //检查右下角点
            if (!Check(dataPointCollection, standardPointRB, out nearestPoint, out distance))
            {
                string errorInfo = string.Format("内图廓线右下角点坐标({0},{1})与理论值({2},{3})不一致,距离相差{4}", nearestPoint.X, nearestPoint.Y, standardPointRB.X, standardPointRB.Y, distance);
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.PosError, enumFaultType.Normal, errorInfo, 1, nearestPoint);
                recordCollection.Add(record);
            }

            return recordCollection;
        }

        /// <summary>
        /// Performs a linear scan over every vertex and keeps the first one with the smallest
        /// distance to the standard point, because the comparison is strict. With no vertices,
        /// nearestPoint stays null, nearestDistance stays double.MaxValue, and the result is false.
        /// </summary>
        public bool Check(IPointCollection dataPointCollection, IPoint standardPoint, out IPoint nearestPoint, out double nearestDistance)
        {
            // The distance is measured from the standard point, so it is in the units of that
            // point's spatial reference.
            IProximityOperator proximityOperator = standardPoint as IProximityOperator;
            nearestDistance = double.MaxValue;
            nearestPoint = null;
            for (int i = 0; i < dataPointCollection.PointCount; i++)
            {
                var distance=proximityOperator.ReturnDistance(dataPointCollection.get_Point(i));
                if(distance<nearestDistance)
                {
                    nearestDistance = distance;
                    nearestPoint = dataPointCollection.get_Point(i);
                }

            }
            // The comparison is strict: a vertex exactly Tolerance away counts as a mismatch.
            return nearestDistance < Tolerance;
        }

        #region UtilMethod
        //从图名中解析出对象图幅四个角坐标
        public void ParseCornerPointsFromStandardDataName(string dataName,ISpatialReference spatialReference, out IPoint pointLB, out IPoint pointLU, out IPoint pointRU, out IPoint pointRB)
        {
            // The extent array is read as four X,Y pairs in the order LB, LU, RU, RB, taken from
            // indices 0–1, 2–3, 4–5 and 6–7.
            var extent = BasicMapName.CalculateExtentByMapName(dataName);
            // ParseGCS may replace the local spatialReference with a reference built from the
            // sheet name. In that case the projections below target that built reference rather
            // than the caller's.
            ISpatialReference gcs = ParseGCS(dataName,ref spatialReference);
            // Each corner is created in the geographic reference and then projected, which is why
            // gcs is set before Project is called.
            pointLB = new PointClass() { X = extent[0], Y = extent[1] };
            pointLB.SpatialReference = gcs;
            pointLB.Project(spatialReference);
            pointLU = new PointClass() { X = extent[2], Y = extent[3] };
            pointLU.SpatialReference = gcs;
            pointLU.Project(spatialReference); 
            pointRU = new PointClass() { X = extent[4], Y = extent[5] };
            pointRU.SpatialReference = gcs;
            pointRU.Project(spatialReference);
            pointRB = new PointClass() { X = extent[6], Y = extent[7] };
            pointRB.SpatialReference = gcs;
            pointRB.Project(spatialReference);
        }

        //根据指定FeatureClass的SpatialReference和参数生成精确地理坐标系统
        private ISpatialReference ParseGCS(string dataName,ref ISpatialReference dataSRS)
        {
            // Returns the geographic reference in which the sheet-name extent is interpreted. For
            // an unknown data reference, it also writes a constructed data reference back through
            // dataSRS.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Projected data yields its underlying geographic system, and geographic data is
                // returned as is. In both cases the CRSType, GCS and PCS settings are not
                // consulted.
                if (dataSRS is IProjectedCoordinateSystem)
                {
                    return (dataSRS as IProjectedCoordinateSystem).GeographicCoordinateSystem;
                }
                else if(dataSRS is IGeographicCoordinateSystem)
                {
                    return dataSRS;
                }
                else
                {
                    if (CRSType == enumCRSType.GCRS)
                    {
                        switch (GCS)
                        {
                            case enumGeographicReference.CGCS2000:
                                // In the geographic case, the data reference and the returned
                                // reference are the same object.
                                dataSRS = SpatialReferenceUtil.CreateCGCS2000();
                                return dataSRS;
                            case enumGeographicReference.WGS1984:
                                dataSRS = SpatialReferenceUtil.CreateWGS1984();
                                return dataSRS;
                        }
                    }
                    else if(CRSType == enumCRSType.PCRS)
                    {
                        // This is only consumed by the UTM case; it is true when the sheet name's
                        // earth direction is N.
                        var isEarth2Sea=BasicMapName.GetEarthDirection(dataName)==enumEarthDirection.N;
                        switch (PCS)
                        {
                            case enumProjectedReference.GaussKruger_3_Degree:
                                // The 3-degree case passes true to GetCentralMeridian, and the
                                // 6-degree and UTM cases pass false. Keep that pairing if zones are
                                // added.
                                double centralMedian = BasicMapName.GetCentralMeridian(dataName, true);
                                // The data reference becomes a Gauss-Kruger projection centred on
                                // the sheet's meridian, while the returned geographic system is
                                // plain CGCS2000.
                                dataSRS = SpatialReferenceUtil.CreateCGCS2000_GK(centralMedian, enumGKProjectZoneType.Degree_3, CoordinateWithZoneNum);
                                 return SpatialReferenceUtil.CreateCGCS2000();

                            case enumProjectedReference.GaussKruger_6_Degree:
                                double centralMedian2 = BasicMapName.GetCentralMeridian(dataName, false);
                                dataSRS = SpatialReferenceUtil.CreateCGCS2000_GK(centralMedian2, enumGKProjectZoneType.Degree_6, CoordinateWithZoneNum);
                                return SpatialReferenceUtil.CreateCGCS2000();

                            case enumProjectedReference.UTM:
                                double centralMedian3 = BasicMapName.GetCentralMeridian(dataName, false);
                                // A UTM reference is built from the central meridian and the
                                // hemisphere flag, and corners are read in WGS1984.
                                dataSRS = SpatialReferenceUtil.CreateWGS1984_UTM(centralMedian3, isEarth2Sea);
                                return SpatialReferenceUtil.CreateWGS1984();

                        }
                    }
                }
                // Reached when the data reference is unknown and the settings match no case, for
                // example when CRSType is PCRS and PCS is Unknown.
                throw new Exception("内图廓对象空间参考类型为UnKnown且为配置有效空间参考参数,不支持检查图幅范围");
            }
        }

        //解析数据名称
        protected string ParseStandardDataName(ICheckDataSource checkDataSource)
        {
            // Starts from the file name, then falls back to the parent folder name. For a path
            // such as D:\a\X\abc.gdb, "abc" is tried first and "X" second.
            string mapName = string.Empty;
            var filePath = checkDataSource.FullPath;
            // A null or empty path yields null rather than a name.
            if (string.IsNullOrEmpty(filePath))
                return null;
            mapName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            // The out parameter overwrites mapName with the normalized form produced by the
            // validator.
            if (!BasicMapName.MapNameValidate(mapName, out mapName))
            {
                mapName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetDirectoryName(filePath));
                // The result of this second validation is not checked, so whatever it writes to
                // mapName is returned.
                BasicMapName.MapNameValidate(mapName, out mapName);
            }
            return mapName;
        }

        #endregion
    }
}
