/*
 * Runs the edge-matching check between one dataset and its neighbour along a shared edge line and
 * turns the outcome into check records. Execute opens both workspaces, buffers the edge line into
 * a search polygon and calls Check for each polygon or polyline feature class present under the
 * same name on both sides. Check wraps both classes, parses the features inside the search
 * polygon, matches the checked class against the neighbour and reports location and attribute
 * mismatches. Settings are static and partly stored on MatchCheckObject, and Execute sets the data
 * source, rule and tag that Check reads when creating records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Check;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using System.IO;
namespace DRAMELIO.Check.VectorEdgeMatch
{
    public static class MatchCheckWorkflow
    {
        /// <summary>
        /// Invoked without a null check in Execute, and in Check for contour classes, so it must be
        /// assigned before a run.
        /// </summary>
        public static Action<string> _Logger { get; set; }

        /// <summary>
        /// Buffer distance around the edge line for the search polygon;
        /// UpdateToleranceAndSearchBufferDistance raises it to ten XY tolerances when smaller than
        /// one.
        /// </summary>
        public static double _SearchBufferDistance { internal get; set; }

        /// <summary>
        /// Forwards to MatchCheckObject._Tolerance, the value the matching classes compare
        /// distances against.
        /// </summary>
        public static double _Tolerance { internal get { return MatchCheckObject._Tolerance; } set { MatchCheckObject._Tolerance = value; } } 

        public static enumFeatureDirection CheckFeatureDirection = enumFeatureDirection.All;
        public static enumFeatureDirection NeighborFeatureDirection = enumFeatureDirection.All; 

        /// <summary>
        /// Field names compared once two geometries match in location; stored on MatchCheckObject.
        /// </summary>
        public static string[] CheckFieldNameArray{get{ return MatchCheckObject.ParamCheckFieldNameArray; }set{ MatchCheckObject.ParamCheckFieldNameArray = value; }}

        public static string[] IgnoreFieldNameArray { get { return MatchCheckObject.ParamIgnoreFieldNameArray; } set { MatchCheckObject.ParamIgnoreFieldNameArray = value; } }

        /// <summary>
        /// Read only when CheckFeatureClassNameArray is empty, to skip the named classes.
        /// </summary>
        public static string[] IgnoreFeatureClassNameArray{get;set;}
        /// <summary>
        /// When non-empty, only these classes are checked; must not be null, since Execute reads
        /// its Length.
        /// </summary>
        public static string[] CheckFeatureClassNameArray{get;set;} 

        /// <summary>
        /// A checked class with this name is handled as a contour class using ContourFieldName.
        /// </summary>
        public static string ContourFCName { internal get;set; }
        public static string ContourFieldName { internal get;set;}
        public static bool IsIgnoreSinglePoint{get;set;}

        /// <summary>
        /// Set by Execute and read by Check when creating records.
        /// </summary>
        private static ICheckDataSource CurrentCheckDataSource { get; set; }
        private static ICheckRule currentRule { get; set; }
        private static string MatchDataTag { get; set; }

        #region 具体某两个要素类之间的接边检查
        /// <summary>
        /// 用于某两个要素类之间的接边检查
        /// </summary>
        /// <param name="checkFeatureClass"></param>
        /// <param name="neighborFeatureClass"></param>
        /// <param name="edgeLine"></param>
        /// <param name="searchPolygon"></param>
        /// <returns></returns>
        public static CheckRecordCollection Check(IFeatureClass checkFeatureClass, IFeatureClass neighborFeatureClass, IPolyline edgeLine, IPolygon searchPolygon)
        {
            // TempPoint is created once, at the origin in the checked class's spatial reference,
            // and kept for later calls.
            if (MatchCheckObject.TempPoint == null)
            {
                MatchCheckObject.TempPoint = GeometryUtil.CreatePoint((checkFeatureClass as IGeoDataset).SpatialReference, 0.0, 0.0);
            }
            CheckRecordCollection records = new CheckRecordCollection();

            // Both classes are applied, so the shared tolerance ends up at least the larger XY
            // tolerance of the two.
            UpdateToleranceAndSearchBufferDistance(checkFeatureClass);
            UpdateToleranceAndSearchBufferDistance(neighborFeatureClass);

            MatchCheckFeatureClass checkMatchFeatureClass = null;
            MatchCheckFeatureClass neighborMatchFeatureClass = null; 

            // The contour wrapper is chosen for both sides by the checked class's name alone.
            if ((checkFeatureClass as IDataset).Name.Equals(ContourFCName)) //如果是等值线要素类则要解析等值距离
            {
                checkMatchFeatureClass = new MatchCheckContourFeatureClass(checkFeatureClass, ContourFieldName); //用于接边检查的成果数据的要素
                (checkMatchFeatureClass as MatchCheckContourFeatureClass).IsIgnoreSinlePoint = IsIgnoreSinglePoint;
                neighborMatchFeatureClass = new MatchCheckContourFeatureClass(neighborFeatureClass, ContourFieldName); //用于检查的相邻数据要素
                (neighborMatchFeatureClass as MatchCheckContourFeatureClass).IsIgnoreSinlePoint = IsIgnoreSinglePoint;
            }
            else
            {
                checkMatchFeatureClass = new MatchCheckFeatureClass(checkFeatureClass); //用于接边检查的成果数据的要素
                checkMatchFeatureClass.IsIgnoreSinlePoint = IsIgnoreSinglePoint;
                neighborMatchFeatureClass = new MatchCheckFeatureClass(neighborFeatureClass); //用于检查的相邻数据要素
                neighborMatchFeatureClass.IsIgnoreSinlePoint = IsIgnoreSinglePoint;
            }

            // Each side parses with its own direction setting, over the same search polygon and
            // edge line.
            checkMatchFeatureClass.ParseMatchCheckFeatures(searchPolygon, edgeLine, CheckFeatureDirection);
            neighborMatchFeatureClass.ParseMatchCheckFeatures(searchPolygon, edgeLine, NeighborFeatureDirection);
            // With no neighbour features inside the search area, one location record is written on
            // the edge line and matching is skipped.
            if (neighborMatchFeatureClass.MatchCheckFeatures.Count < 1)
            {
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.地理位置不符, enumFaultType.错误, MatchDataTag + ",相邻数据的" + (neighborFeatureClass as IDataset).Name + "没有要素", 1, edgeLine);
                records.Add(record);
                return records;
            }
            // Matching runs from checked to neighbour; neighbour points receive Matched flags
            // along the way, which the second report loop reads.
            checkMatchFeatureClass.MatchCheck(neighborMatchFeatureClass);
            if ((checkFeatureClass as IDataset).Name.Equals(ContourFCName)) _Logger(string.Format("等值距离:{0},{1}", (checkMatchFeatureClass as MatchCheckContourFeatureClass).Interval, (neighborMatchFeatureClass as MatchCheckContourFeatureClass).Interval));
            // Checked side: a location match with differing fields gives one attribute record on
            // the geometry; a location miss gives one record per unmatched point, noting when it
            // does not reach the edge, plus one per check point left without a partner.
            foreach (MatchCheckGeometry geometry in checkMatchFeatureClass.MatchCheckGeometrys)
            {
                if (geometry.LocationMatched)
                {
                    if (geometry.AttributeMatched) continue;

                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.属性不符, enumFaultType.错误, string.Format("{0},成果数据{1}要素{2}属性不接边:{3}", MatchDataTag, (checkFeatureClass as IDataset).Name, geometry.Feature.OID, geometry.AttributeUnMatchedMsg), 1, geometry.Geometry);
                    records.Add(record);
                }
                else
                {
                    foreach (MatchCheckPoint point in geometry.UnMatchedPoints)
                    {
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.地理位置不符, enumFaultType.错误, string.Format("{0},成果数据{1}要素{2}位置不接边{3}", MatchDataTag, (checkFeatureClass as IDataset).Name, geometry.Feature.OID, point.TouchBoundary ? "" : "(未到接边线)"), 1, point.Point);
                        records.Add(record);
                    }

                    foreach (MatchCheckPoint point in geometry.CheckPointCollection.Where(r => r.Matched == false))
                    {
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.地理位置不符, enumFaultType.错误, string.Format("{0},成果数据{1}要素{2}位置不接边", MatchDataTag, (checkFeatureClass as IDataset).Name, geometry.Feature.OID), 1, point.Point);
                        records.Add(record);
                    }
                }
            }

            // Neighbour side reports only location problems: its unmatched points and the check
            // points no checked point paired with.
            foreach (MatchCheckGeometry geometry in neighborMatchFeatureClass.MatchCheckGeometrys)
            {
                if (geometry.LocationMatched) continue;

                foreach (MatchCheckPoint point in geometry.UnMatchedPoints)
                {
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.地理位置不符, enumFaultType.错误, string.Format("{0},接边数据{1}要素{2}位置不接边{3}", MatchDataTag, (checkFeatureClass as IDataset).Name, geometry.Feature.OID, point.TouchBoundary ? "" : "(未到接边线)"), 1, point.Point);
                    records.Add(record);
                }

                foreach (MatchCheckPoint point in geometry.CheckPointCollection.Where(r => r.Matched == false))
                {
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.地理位置不符, enumFaultType.错误, string.Format("{0},接边数据{1}要素{2}位置不接边", MatchDataTag, (checkFeatureClass as IDataset).Name, geometry.Feature.OID), 1, point.Point);
                    records.Add(record);
                }
            }
            return records;
        }
        #endregion

        /// <summary>
        /// 执行接边检查
        /// </summary>
        /// <param name="checkDataSource">要检查的数据</param>
        /// <param name="neighborDataFullName">相邻数据全名(文件全路径)</param>
        /// <param name="checkRule">检查规则</param>
        /// <param name="edgeLine">接边线</param>
        /// <returns></returns>
        public static CheckRecordCollection Execute(ICheckDataSource checkDataSource, string neighborDataFullName, ICheckRule checkRule, IPolyline edgeLine)
        {
            // Stays empty when the opposite pairing was already checked.
            CheckRecordCollection records = new CheckRecordCollection();

            String checkDataName = Path.GetFileNameWithoutExtension(checkDataSource.FullPath);
            String neighborDataName = Path.GetFileNameWithoutExtension(neighborDataFullName);
            if (JudgeMatched(checkDataName, neighborDataName)) return records;

            CurrentCheckDataSource = checkDataSource;  
            currentRule = checkRule; 

            // Prefix for record messages, naming both datasets.
            MatchDataTag = checkDataSource.Name + "接边" + Path.GetFileNameWithoutExtension(neighborDataFullName); 

            // COM objects registered with the releaser are released when the using block ends,
            // early returns included.
            using (ComReleaser releaser = new ComReleaser())
            {
                IWorkspaceFactory checkWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                releaser.ManageLifetime(checkWorkspaceFactory);

                IWorkspaceFactory neighborWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(neighborDataFullName);
                releaser.ManageLifetime(neighborWorkspaceFactory);

                IWorkspace checkWorkspace = checkWorkspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                releaser.ManageLifetime(checkWorkspace);
                IWorkspace neighborWorkspace = neighborWorkspaceFactory.OpenWorkspace(neighborDataFullName);
                releaser.ManageLifetime(neighborWorkspace);

                DatasetCache checkWorkspaceDatasetCache = checkWorkspace.CacheDataset();
                DatasetCache neighborWorkspaceDatasetCache = neighborWorkspace.CacheDataset();

                // An empty dataset on either side, or a null or empty edge line, yields a single
                // record without geometry and ends the run.
                if (checkWorkspaceDatasetCache.DatasetCollection.Count < 1)
                {
                    _Logger("检查数据" + checkDataSource.FullPath + "中没有要素类");
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.属性不符, enumFaultType.错误, "检查数据" + checkDataSource.FullPath + "中没有要素类", 1, null);
                    records.Add(record);
                    return records;
                }

                if (neighborWorkspaceDatasetCache.DatasetCollection.Count < 1)
                {
                    _Logger("相邻数据" + neighborDataFullName + "中没有要素类");
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.属性不符, enumFaultType.错误, "相邻数据" + neighborDataFullName + "中没有要素类", 1, null);
                    records.Add(record);
                    return records;
                }

                if (edgeLine == null || edgeLine.IsEmpty)
                {
                    _Logger("接边数据范围与相邻数据范围没有接边。");
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, currentRule, enumRecordType.属性不符, enumFaultType.错误, "接边数据范围与相邻数据范围没有接边。", 1, null);
                    records.Add(record);
                    return records;
                }

                

                // Project changes edgeLine in place, so the caller's geometry is converted too;
                // the first dataset's spatial reference is used before buffering.
                edgeLine.Project((checkWorkspaceDatasetCache.DatasetCollection[0] as IGeoDataset).SpatialReference);

                var @operator = edgeLine as ITopologicalOperator;
                // The search polygon is the edge line buffered by _SearchBufferDistance in that
                // reference.
                IPolygon searchPolygon = @operator.Buffer(_SearchBufferDistance) as IPolygon;
                releaser.ManageLifetime(searchPolygon);

                List<IFeatureClass> featureClassCache = checkWorkspaceDatasetCache.QueryFeatureClass();

                foreach (IFeatureClass checkFeatureClass in featureClassCache.Where(f => f.ShapeType == esriGeometryType.esriGeometryPolygon || f.ShapeType == esriGeometryType.esriGeometryPolyline)) //只有面、线需要进行接边检查,点要素没有接边要求
                {
                    string checkFeatureClassName = (checkFeatureClass as IDataset).Name;
                    
                    // Name filter: with a non-empty check list only listed classes run, otherwise
                    // ignored classes are skipped. Example: check list empty, ignore list {A};
                    // class A is skipped and B checked.
                    if (CheckFeatureClassNameArray.Length>0 && !CheckFeatureClassNameArray.Contains(checkFeatureClassName)) continue; //如果要求检查的要素不在xml文件中，跳过

                    if (CheckFeatureClassNameArray.Length < 1 && IgnoreFeatureClassNameArray.Contains(checkFeatureClassName)) continue; //不检查
                    
                    _Logger("开始对" + checkFeatureClassName + "进行接边检查");
                    // A failure in one class is logged with its stack trace and the loop continues
                    // with the next class.
                    try
                    {
                        if (neighborWorkspaceDatasetCache.DatasetExists(checkFeatureClassName, esriDatasetType.esriDTFeatureClass))
                        {
                            // Edge line and search polygon are reprojected to each class's own
                            // spatial reference before Check.
                            edgeLine.Project((checkFeatureClass as IGeoDataset).SpatialReference);
                            searchPolygon.Project((checkFeatureClass as IGeoDataset).SpatialReference);
                            IFeatureClass neighborFeatureClass = neighborWorkspaceDatasetCache.QueryFeatureClass(checkFeatureClassName);
                            records.Add(Check(checkFeatureClass, neighborFeatureClass, edgeLine, searchPolygon));
                        }
                        else
                        {
                            _Logger(neighborDataFullName + "中不存在" + checkFeatureClassName);
                        }
                    }
                    catch (Exception exc)
                    {
                        _Logger("(" + checkFeatureClassName + ")接边检查异常:" + exc.Message + ", 位置:" + exc.StackTrace);
                    }
                }
                
                // Cached datasets are cleared and both factories unlocked before the releaser
                // disposes them.
                checkWorkspaceDatasetCache.Clear(true);
                neighborWorkspaceDatasetCache.Clear(true);
                checkWorkspaceFactory.UnLock();
                neighborWorkspaceFactory.UnLock();
            }
            return records;
        }

        private static void UpdateToleranceAndSearchBufferDistance(IFeatureClass featureClass)
        {
            // The feature class must be a geodataset whose spatial reference supports
            // ISpatialReferenceTolerance.
            ISpatialReference spatialReference = (featureClass as IGeoDataset).SpatialReference;
            var spatialReferenceTolerance = spatialReference as ISpatialReferenceTolerance;
            double tolerance = spatialReferenceTolerance.XYTolerance;
            // Tolerance only grows. Example: _Tolerance 0 with XY tolerance 0.001 becomes 0.001; a
            // buffer distance of 0 becomes 0.01, while 5 stays 5.
            if (_Tolerance < tolerance) _Tolerance = tolerance;
            if (_SearchBufferDistance < tolerance) _SearchBufferDistance = tolerance * 10;
        }

        private static bool JudgeMatched(String checkDataName, String neighborDataName)
        {
            // Without the temp directory nothing is recorded and every pairing is checked.
            if (Directory.Exists(CheckOperator.TempDirectory))
            {
                List<String> historyRecords = new List<string>();
                String tempFile = CheckOperator.TempDirectory + "\\edge_match.history";
                if (File.Exists(tempFile))
                {
                    StreamReader reader = new StreamReader(tempFile);
                    String line = reader.ReadLine();
                    while (line != null)
                    {
                        historyRecords.Add(line);
                        line = reader.ReadLine();
                    }
                    reader.Close();
                }
                // History lines read check_matched_neighbor. Checking A against B writes
                // A_matched_B; a later B-against-A run finds that line and is skipped, while
                // repeating A against B adds another A_matched_B line.
                if (historyRecords.Contains(neighborDataName + "_matched_" + checkDataName))//相反的检查数据已经接边检查过
                {
                    return true;
                }
                else//第一次接边检查
                {
                    historyRecords.Add(checkDataName + "_matched_" + neighborDataName);
                    // The whole history is rewritten, not appended.
                    StreamWriter sw = new StreamWriter(tempFile);
                    foreach (String rc in historyRecords) sw.WriteLine(rc);
                    sw.Close();
                    return false;
                }
            }
            return false;
        }

    }
}
