/*
 * Runs a standard map-sheet edge-match check on vector data. For each rule, Execute parses the
 * parameters, copies them onto MatchCheckWorkflow and calls Check. Check first calls
 * ParseNeighborData, which derives the four neighbour sheet numbers from the checked sheet's
 * number and searches NeighborDataFolder for matching files or .gdb folders. It then calls
 * ParseEdge, which builds four border polylines from the sheet extent, projected into the
 * coordinate system that GetCheckDataGCS works out. Check runs MatchCheckWorkflow.Execute once for
 * each direction that has both a neighbour path and a border line, and the currentProgress field
 * carries the running progress into LogAction, the logger handed to the workflow.
 */
using DRAMELIO.Check;
using DRAMELIO.Check.MapNameRef;
using DRAMELIO.Check.VectorEdgeMatch;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ADF;

using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.BasicMapEdgeMatch
{
    /// <summary>
    /// Registers the operator with its display name, identifier and category; the Remark says it
    /// checks both attribute and position matching along sheet boundaries.
    /// </summary>
    [OperatorAttribute("李明", "标准图幅接边检查", "07c64899-798f-4cc0-8948-6a9d65a4c10b", "F01", "/",
        Remark = "基于图幅边界检查数据属性和位置是否接边",
        Category = "接边检查")]
    [VersionAttribute("李明", "20210520", "新增矢量数据类型的标准图幅位置接边和属性接边检查")]
    public class BasicMapEdgeMatchOp : CheckOperator
    {
        /// <summary>
        /// 相邻数据目录
        /// </summary>
        [Parameter("相邻数据源目录", typeof(string), "设置相邻数据源", "相邻数据源目录,查找相邻数据源的文件夹", enumParameterType.Folder,
            CategoryDisplayOrder = 0,
            DisplayOrder = 1
            )]
        public string NeighborDataFolder{get;set;}

        /// <summary>
        /// 检查要素集名称集合
        /// </summary>
        [Parameter("检查要素集名称", typeof(string), "设置检查要素集", "检查要素集名称集合,要素集名称之间用逗号分隔", enumParameterType.Input, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        public string CheckFeatureClassNames { get; set; }

        /// <summary>
        /// 忽略要素集名称集合
        /// </summary>
        [Parameter("忽略要素集名称", typeof(string), "设置检查要素集", "检查要素集为空时有效,不进行接边检查的要素集名称,要素集名称之间用逗号分隔", enumParameterType.Input, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public string IgnoreFeatureClassNames { get; set; }

        /// <summary>
        /// 接边容差
        /// </summary>
        [Parameter("接边容差", typeof(double), "设置接边容差", "接边容差值,接边线两侧要素间距离小于此值时,认为位置接边,否则认为位置不接边;当小于数据的拓扑容差时,取数据拓扑容差作为接边容差", enumParameterType.Input,
            CategoryDisplayOrder = 2,
            DisplayOrder = 1)]
        public double Tolerance { get; set; }

        /// <summary>
        /// Execute copies this value unchanged into MatchCheckWorkflow._SearchBufferDistance for
        /// each rule, alongside Tolerance.
        /// </summary>
        [Parameter("边界要素查找缓冲距离", typeof(double), "设置接边容差", "边界要素查找缓冲距离,接边线两侧要素间距离小于此值时,认为需要进行接边;一般为接边容差的10倍，当小于数据的拓扑容差时,取数据拓扑容差的10倍值", enumParameterType.Input,
            CategoryDisplayOrder = 2,
            DisplayOrder = 2)]
        public double SearchBufferDistance { get; set; }

        /// <summary>
        /// 检查字段名称集合
        /// </summary>
        [Parameter("检查字段名称", typeof(string), "设置属性接边字段", "检查字段名称名称集合,用逗号分隔", enumParameterType.Input, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        public string CheckFieldNames { get; set; }

        /// <summary>
        /// 忽略字段名称集合
        /// </summary>
        [Parameter("忽略字段名称", typeof(string), "设置属性接边字段", "检查字段名称为空时有效,忽略字段名称,用逗号分隔", enumParameterType.Input, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        public string IgnoreFieldNames { get; set; }


        /// <summary>
        /// 是否包含等值线图层
        /// </summary>
        [Parameter("是否包含等值线图层", typeof(bool), "设置等值线参数", "等值线参数", enumParameterType.Input, CategoryDisplayOrder = 4, DisplayOrder = 2)]
        [ParameterDefaultValue(true)]
        public bool ContainContourDataset { get; set; }

        /// <summary>
        /// 等值线要素集名称
        /// </summary>
        [Parameter("等值线要素集名称", typeof(string), "设置等值线参数", "等值线要素集名称"
            , enumParameterType.Input,
            CategoryDisplayOrder = 4,
            DisplayOrder = 2)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "ContainContourDataset", true)]
        public string ContourDatasetName { get; set; }

        /// <summary>
        /// 等值线值字段名称
        /// </summary>
        [Parameter("等值线值字段名称", typeof(string), "设置等值线参数", "等值线值字段名称"
            , enumParameterType.Input,
            CategoryDisplayOrder = 4,
            DisplayOrder = 2)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "ContainContourDataset", true)]
        public string ContourFieldName { get; set; }
        
        /// <summary>
        /// Consulted only by GetCheckDataGCS, and only when the first feature class's reference is
        /// neither projected nor geographic; GCRS then selects GCS below and PCRS selects PCS.
        /// </summary>
        [Parameter("数据坐标系统类型", typeof(enumCRSType), "空间参考配置", "数据坐标系统类型", enumParameterType.Input,
            CategoryDisplayOrder = 5,
            DisplayOrder = 1)]
        [ParameterDefaultValue(enumCRSType.PCRS)]
        public enumCRSType CRSType{get;set;}

        /// <summary>
        /// When CRSType is GCRS, this picks CGCS2000 or WGS1984 as both the geographic reference
        /// and the data reference; any other value makes GetCheckDataGCS throw.
        /// </summary>
        [Parameter("地理坐标系统类型", typeof(enumGeographicReference), "空间参考配置", "地理坐标系统类型", enumParameterType.Input,
            CategoryDisplayOrder =5,
            DisplayOrder = 2)]
        [ParameterEnable(false, "CRSType", enumCRSType.GCRS)]
        public enumGeographicReference GCS{get;set;}

        /// <summary>
        /// Chooses 3-degree or 6-degree Gauss-Kruger on CGCS2000, or UTM on WGS1984, with the
        /// central meridian taken from the data's file name; Unknown has no branch, so
        /// GetCheckDataGCS throws.
        /// </summary>
        [Parameter("投影坐标系统类型", typeof(enumProjectedReference), "空间参考配置", "投影坐标系统类型", enumParameterType.Input,
            CategoryDisplayOrder =5,
            DisplayOrder = 3)]
        [ParameterEnable(false, "CRSType", enumCRSType.PCRS)]
        public enumProjectedReference PCS{get;set;}


        /// <summary>
        /// Passed only to the Gauss-Kruger constructors; the UTM branch does not use it.
        /// </summary>
        [Parameter("数据坐标是否含带号", typeof(bool), "空间参考配置", "数据坐标是否含带号", enumParameterType.Input,
            CategoryDisplayOrder = 5,
            DisplayOrder = 4)]
        [ParameterEnable(false, "CRSType", enumCRSType.PCRS)]
        [ParameterDefaultValue(true)]
        public bool CoordinateWithZoneNum{get;set;}

        /// <summary>
        /// Check sets this before each direction, and LogAction reports the workflow's messages at
        /// this value, so they appear under the direction being run.
        /// </summary>
        int currentProgress = 0;
        /// <summary>
        /// Splits its range into six steps past progress. With Execute's start of 5 and step of 15,
        /// neighbour parsing logs at 20, edge building at 35, and east, south, west and north at
        /// 50, 65, 80 and 95. A direction is skipped when no neighbour path was found or its edge
        /// is null, so the result can be empty.
        /// </summary>
        public CheckRecordCollection Check(ICheckDataSource checkDataSource, ICheckDataSourceCollection neighborDataSources, ICheckRule checkRule, int progress,int progressStep)
        {
            CheckRecordCollection resultCollection = new CheckRecordCollection();

            Log(enumOperatorState.Running, enumMessageType.Info, "开始解析相邻数据...", progress + progressStep);
            string eastPath, southPath, westPath, northPath;
            // A path stays null for each sheet with no match in NeighborDataFolder; the search
            // throws if that folder does not exist.
            ParseNeighborData(checkDataSource, progress + progressStep, out eastPath, out southPath, out westPath, out northPath);
            
            Log(enumOperatorState.Running, enumMessageType.Info, "开始构造接边线...", progress + 2 * progressStep);
            IPolyline eastEdge, southEdge, westEdge, northEdge;
            // An exception from GetCheckDataGCS, raised when the reference is unknown and the
            // parameters define none, is not caught here or in Execute.
            ParseEdge(checkDataSource,out eastEdge, out southEdge, out westEdge, out northEdge, progress + 2 * progressStep);

            if (eastPath != null && eastEdge != null)
            {
                // Used only in the log message; it is upper-cased to match the names built in
                // ParseNeighborData.
                string eastMapName = Path.GetFileNameWithoutExtension(eastPath).ToUpper();
                Log(enumOperatorState.Running, enumMessageType.Info, checkDataSource.Name + "与" + eastMapName + "(东方向)接边检查开始执行...", progress + 3 * progressStep);
                currentProgress = progress + 3 * progressStep;
                // Records are appended in the order east, south, west, north.
                resultCollection.Add(MatchCheckWorkflow.Execute(checkDataSource, eastPath, checkRule, eastEdge));
            }
            if (southPath != null && southEdge != null)
            {
                string southMapName = Path.GetFileNameWithoutExtension(southPath).ToUpper();
                Log(enumOperatorState.Running, enumMessageType.Info, checkDataSource.Name + "与" + southMapName + "(南方向)接边检查开始执行...", progress + 4 * progressStep);
                currentProgress = progress + 4 * progressStep;
                resultCollection.Add(MatchCheckWorkflow.Execute(checkDataSource, southPath, checkRule, southEdge));

            }
            if (westPath != null && westEdge != null)
            {
                string westMapName = Path.GetFileNameWithoutExtension(westPath).ToUpper();
                Log(enumOperatorState.Running, enumMessageType.Info, checkDataSource.Name + "与" + westMapName + "(西方向)接边检查开始执行...", progress + 5 * progressStep);
                currentProgress = progress + 5 * progressStep;
                resultCollection.Add(MatchCheckWorkflow.Execute(checkDataSource, westPath, checkRule, westEdge));
            }
            if (northPath != null && northEdge != null)
            {
                string northMapName = Path.GetFileNameWithoutExtension(northPath).ToUpper();
                Log(enumOperatorState.Running, enumMessageType.Info, checkDataSource.Name + "与" + northMapName + "(北方向)接边检查开始执行...", progress + 6 * progressStep);
                currentProgress = progress + 6 * progressStep;
                resultCollection.Add(MatchCheckWorkflow.Execute(checkDataSource, northPath, checkRule, northEdge));
            }

            return resultCollection;
        }
       
        /// <summary>
        /// 解析相邻数据
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="progress"></param>
        public void ParseNeighborData(ICheckDataSource checkDataSource, int progress, out string eastData, out string southData, out string westData, out string northData)
        {
            // All four outputs start as null, so a direction with no matching file stays null and
            // Check skips it.
            eastData = null;
            southData = null;
            westData = null;
            northData = null;

            //1、解析图幅名称
            string stdMapName = ParseStandardDataName(checkDataSource);
            // stdMapName is null when the data source has no path, and the neighbour calculations
            // below receive that value as is.
            Log(enumOperatorState.Running, enumMessageType.Info, "检查数据图幅号=" + stdMapName, progress);
            
            // Each neighbour number is upper-cased because the file names below are compared in
            // upper case.
            string eastMap = BasicMapName.CalculateNeighborMapName(stdMapName, enumMapDirection.E).ToUpper();
            Log(enumOperatorState.Running, enumMessageType.Info, "东侧相邻数据图幅号=" + eastMap, progress);
                         
            string southMap = BasicMapName.CalculateNeighborMapName(stdMapName, enumMapDirection.S).ToUpper();
            Log(enumOperatorState.Running, enumMessageType.Info, "南侧相邻数据图幅号=" + southMap, progress);
          
            string westMap = BasicMapName.CalculateNeighborMapName(stdMapName, enumMapDirection.W).ToUpper();
            Log(enumOperatorState.Running, enumMessageType.Info, "西侧相邻数据图幅号=" + westMap, progress);
           
            string northMap = BasicMapName.CalculateNeighborMapName(stdMapName, enumMapDirection.N).ToUpper();
            Log(enumOperatorState.Running, enumMessageType.Info, "北侧相邻数据图幅号=" + northMap, progress);

            //2、查找相邻数据
            List<string> neighborMapNames = new List<string>() { eastMap, westMap, southMap, northMap };
            // Format supplies the file extension, so only files in the checked data's own format
            // match, plus any folder whose name contains .GDB.
            List<string> foundFiles = SearchNeighborDatas("*." + checkDataSource.Format, neighborMapNames);
            // A file is assigned by substring match, so one file can fill several directions; when
            // several files match the same direction, the last one in search order is kept.
            foreach (string foundFile in foundFiles)
            {
                string mapName = Path.GetFileNameWithoutExtension(foundFile).ToUpper();
                if (mapName.Contains(eastMap))
                {
                    eastData = foundFile;
                }
                if (mapName.Contains(westMap))
                {
                    westData = foundFile;
                }
                if (mapName.Contains(southMap))
                {
                    southData = foundFile;
                }
                if (mapName.Contains(northMap))
                {
                    northData = foundFile;
                }
            }
        }

        /// <summary>
        /// Starts the recursive search: it throws DirectoryNotFoundException if NeighborDataFolder
        /// is missing, then walks that folder from the top.
        /// </summary>
        public List<string> SearchNeighborDatas(string pattern, List<string> neighborMapNames)
        {
            if (!Directory.Exists(NeighborDataFolder))
                throw new DirectoryNotFoundException("相邻数据目录不存在:" + NeighborDataFolder);

            List<string> filefolders = new List<string>();
            DirectoryInfo dirInfo = new DirectoryInfo(NeighborDataFolder);
            filefolders.AddRange(SearchNeighborDatas(dirInfo, pattern, neighborMapNames));
            return filefolders;
        }

        /// <summary>
        /// 根据提供的模式对目录进行搜索,返回检索到的相邻数据文件及GDB文件夹集合.
        /// </summary>
        /// <param name="directoryInfo"></param>
        /// <param name="pattern"></param>
        /// <param name="neighborMapNames"></param>
        /// <returns>检索到的数据文件及文件夹集合</returns>
        public List<string> SearchNeighborDatas(DirectoryInfo directoryInfo, string pattern, List<string> neighborMapNames)
        {
            List<string> filefolders = new List<string>();
            // A folder whose name contains .GDB is treated as one dataset: it is matched by name,
            // and its contents are not searched.
            if (directoryInfo.Name.ToUpper().Contains(".GDB"))
            {
                // GetFileNameWithoutExtension drops the .gdb suffix, e.g. a folder named abc.gdb
                // is compared as ABC.
                string fileName = Path.GetFileNameWithoutExtension(directoryInfo.FullName).ToUpper();
                foreach (string neighborMapName in neighborMapNames)
                {
                    // A name that merely contains a neighbour number, for example one with a
                    // prefix or suffix, is accepted; break keeps a path from being added twice
                    // when it matches more than one neighbour.
                    if (fileName.Equals(neighborMapName.ToUpper()) || fileName.Contains(neighborMapName.ToUpper()))
                    {
                        filefolders.Add(directoryInfo.FullName);
                        break;
                    }
                }
            }
            else
            {
                // GetFiles with this pattern searches only the current folder; deeper levels are
                // reached through the recursion below.
                FileInfo[] files = directoryInfo.GetFiles(pattern);
                foreach (FileInfo file in files)
                {
                    string fileName = Path.GetFileNameWithoutExtension(file.FullName).ToUpper();
                    foreach (string neighborMapName in neighborMapNames)
                    {
                        if (fileName.Equals(neighborMapName.ToUpper()) || fileName.Contains(neighborMapName.ToUpper()))
                        {
                            filefolders.Add(file.FullName);
                            break;
                        }
                    }
                }
                DirectoryInfo[] subDirectories = directoryInfo.GetDirectories();
                foreach (DirectoryInfo subDir in subDirectories)
                {
                    if ((subDir.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        continue; //不进行隐藏文件夹的检索
                    }
                    if ((subDir.Attributes & FileAttributes.System) == FileAttributes.System)
                    {
                        continue; //不进行系统文件夹的检索
                    }
                    // Results build up depth-first, with a folder's files before those of its
                    // subfolders, and this order decides which match ParseNeighborData keeps last.
                    filefolders.AddRange(SearchNeighborDatas(subDir, pattern, neighborMapNames));
                }
            }

            return filefolders;
        }

        /// <summary>
        /// Builds the four border polylines of the checked sheet in the data's coordinate system.
        /// The extent from BasicMapName is in geographic coordinates, so each corner is tagged with
        /// the geographic reference returned by GetCheckDataGCS and then projected into pcs_src,
        /// the data's own reference.
        /// </summary>
        public void ParseEdge(ICheckDataSource checkDataSource, out IPolyline eastEdge, out IPolyline southEdge, out IPolyline westEdge, out IPolyline northEdge,int proress)
        {
            string mapName = ParseStandardDataName(checkDataSource);

            ISpatialReference gcs, pcs_src;
            gcs = GetCheckDataGCS(checkDataSource, out pcs_src);
            // GetCheckDataGCS returns an unknown reference, in both outputs, only when the data
            // has no feature class; the lines below still run with that reference.
            if (gcs is IUnknownCoordinateSystem)
            {
                Log(enumOperatorState.Running, enumMessageType.Warn, "检查数据" + checkDataSource.FullPath + "的空间参考信息未定义, 将采用参数配置的空间参考信息进行检查", proress);
            }
            //空间参考已确定，先投影到地理坐标系上构造，然后再投影到PCS
            //1、计算地理坐标系下左下和右上坐标
            List<double> ex = BasicMapName.CalculateExtentByMapName(mapName);

            // ex is read as four X,Y pairs at indices 0-1, 2-3, 4-5 and 6-7, so
            // CalculateExtentByMapName must return at least eight values.
            PointClass leftTop = new PointClass() { X = ex[0], Y = ex[1] };
            // The reference has to be set before Project, because Project converts from the
            // point's current reference into pcs_src.
            leftTop.SpatialReference = gcs;
            leftTop.Project(pcs_src);

            PointClass rightBottom = new PointClass() { X = ex[2], Y = ex[3] };
            rightBottom.SpatialReference = gcs;
            rightBottom.Project(pcs_src);

            PointClass rightTop = new PointClass() { X = ex[4], Y = ex[5] };
            rightTop.SpatialReference = gcs;
            rightTop.Project(pcs_src);

            PointClass leftBottom = new PointClass() { X = ex[6], Y = ex[7] };
            leftBottom.SpatialReference = gcs;
            leftBottom.Project(pcs_src);

            // Type.Missing fills AddPoint's optional before and after arguments, so each point is
            // appended at the end.
            object missValue = Type.Missing;

            // The four lines join the points in the cycle of ex pairs 0→1→2→3→0 and are named
            // west, north, east and south; each has exactly two vertices.
            westEdge = GeometryUtil.CreatePolyline(pcs_src);
            (westEdge as IPointCollection).AddPoint(leftTop, ref missValue, ref missValue);
            (westEdge as IPointCollection).AddPoint(rightBottom, ref missValue, ref missValue);
            westEdge.SimplifyNetwork();

            northEdge = GeometryUtil.CreatePolyline(pcs_src);
            (northEdge as IPointCollection).AddPoint(rightBottom, ref missValue, ref missValue);
            (northEdge as IPointCollection).AddPoint(rightTop, ref missValue, ref missValue);
            northEdge.SimplifyNetwork();

            eastEdge = GeometryUtil.CreatePolyline(pcs_src);
            (eastEdge as IPointCollection).AddPoint(rightTop, ref missValue, ref missValue);
            (eastEdge as IPointCollection).AddPoint(leftBottom, ref missValue, ref missValue);
            eastEdge.SimplifyNetwork();

            southEdge = GeometryUtil.CreatePolyline(pcs_src);
            (southEdge as IPointCollection).AddPoint(leftBottom, ref missValue, ref missValue);
            (southEdge as IPointCollection).AddPoint(leftTop, ref missValue, ref missValue);
            southEdge.SimplifyNetwork();
        }


        /// <summary>
        /// 解析标准图幅名称
        /// </summary>
        /// <param name="checkData"></param>
        /// <returns></returns>
        protected string ParseStandardDataName(ICheckDataSource checkData)
        {
            string mapName = string.Empty;
            string path = checkData.FullPath;
            // A null or empty path returns null, and callers pass that null on to the neighbour
            // and extent calculations.
            if (string.IsNullOrEmpty(path)) return null;
            mapName = Path.GetFileNameWithoutExtension(path);
            // MapNameValidate overwrites mapName through its out argument, so the second attempt
            // starts from the parent folder's name and not from this result.
            if (!BasicMapName.MapNameValidate(mapName, out mapName))  //可能是属性数据,文件名称不是标准图幅号
            {
                // Falls back to the parent folder's name with its extension dropped, e.g. a file
                // inside abc.gdb gives abc; the second validation's output is returned whether or
                // not it succeeds.
                mapName = Path.GetFileNameWithoutExtension(Path.GetDirectoryName(path));
                BasicMapName.MapNameValidate(mapName, out mapName);
            }

            return mapName;
        }

        /// <summary>
        /// 获取所有种邻数据图幅号
        /// </summary>
        /// <param name="mapName"></param>
        /// <returns></returns>
        protected List<string> GetNeighborMapNames(string mapName)
        {
            // Same four neighbours as ParseNeighborData builds, but listed as east, south, west,
            // north.
            List<string> nighborMapNames = new List<string>();
            nighborMapNames.Add(BasicMapName.CalculateNeighborMapName(mapName, enumMapDirection.E).ToUpper());
            nighborMapNames.Add(BasicMapName.CalculateNeighborMapName(mapName, enumMapDirection.S).ToUpper());
            nighborMapNames.Add(BasicMapName.CalculateNeighborMapName(mapName, enumMapDirection.W).ToUpper());
            nighborMapNames.Add(BasicMapName.CalculateNeighborMapName(mapName, enumMapDirection.N).ToUpper());
            return nighborMapNames;
        }

        private ISpatialReference GetCheckDataGCS(ICheckDataSource checkDataSource, out ISpatialReference dataSRS)
        {
            // ComReleaser frees the workspace factory and the workspace when the using block ends,
            // including on the early return and on the throw.
            using (ComReleaser Releaser = new ComReleaser())
            {
                IWorkspaceFactory boundaryWSF = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                Releaser.ManageLifetime(boundaryWSF);

                IWorkspace boundaryWS = boundaryWSF.OpenWorkspace(checkDataSource.FullPath);
                Releaser.ManageLifetime(boundaryWS);

                DatasetCache boundaryDSCache = boundaryWS.CacheDataset();

                #region 检查一下空间参考信息
                // With no feature class there is no reference to read, so an unknown reference is
                // returned both as the data reference and as the result.
                if (boundaryDSCache.QueryFeatureClass().Count < 1)
                {
                    dataSRS = SpatialReferenceUtil.CreateUnKnownSRS();
                    return dataSRS;
                }

                // Only the first cached feature class decides the reference; the other feature
                // classes in the workspace are not examined.
                IFeatureClass boundaryFC = boundaryDSCache.QueryFeatureClass()[0];
                dataSRS = (boundaryFC as IGeoDataset).SpatialReference;
                // The cache is cleared right after the reference is read, before any of the
                // returns below.
                boundaryDSCache.Clear(true);

                if (dataSRS is IProjectedCoordinateSystem)//如果是投影坐标系统，取投影坐标系统内的地理坐标系统构造接边要素
                {
                    return (dataSRS as IProjectedCoordinateSystem).GeographicCoordinateSystem;
                }
                else if (dataSRS is IGeographicCoordinateSystem)
                {
                    // For geographic data the result and dataSRS are the same reference, so
                    // ParseEdge projects the corners into that same reference.
                    return dataSRS;
                }
                else
                {
                    // Reached only for a reference that is neither projected nor geographic, such
                    // as an unknown one; the operator parameters then define it.
                    switch (CRSType)
                    {
                        case enumCRSType.GCRS:
                            switch (GCS)
                            {
                                case enumGeographicReference.CGCS2000:
                                    dataSRS = SpatialReferenceUtil.CreateCGCS2000();
                                    return dataSRS;
                                case enumGeographicReference.WGS1984:
                                    dataSRS = SpatialReferenceUtil.CreateWGS1984();
                                    return dataSRS;
                                default:
                                    break;
                            }
                            break;

                        case enumCRSType.PCRS:

                            // The zone and hemisphere come straight from the file name, without
                            // the parent-folder fallback that ParseStandardDataName uses.
                            string mapName = Path.GetFileNameWithoutExtension(checkDataSource.FullPath);
                            // The hemisphere is used only by the UTM branch.
                            bool north = BasicMapName.GetEarthDirection(mapName) == enumEarthDirection.N;

                            switch (PCS)
                            {
                                case enumProjectedReference.GaussKruger_3_Degree:
                                    // The 3-degree zone passes true to GetCentralMeridian,
                                    // while the 6-degree zone and UTM pass false.
                                    // The projected results are CGCS2000 based, except UTM, which
                                    // is WGS1984 based.
                                    double centralMeridian_Zone3 = BasicMapName.GetCentralMeridian(mapName, true);
                                    // dataSRS becomes the projected reference that ParseEdge
                                    // projects the corners into, and the returned geographic
                                    // reference is the one the corners are tagged with.
                                    dataSRS = SpatialReferenceUtil.CreateCGCS2000_GK(centralMeridian_Zone3, enumGKProjectZoneType.Degree_3, CoordinateWithZoneNum);
                                    return SpatialReferenceUtil.CreateCGCS2000();

                                case enumProjectedReference.GaussKruger_6_Degree:
                                    double centralMeridian_Zone6 = BasicMapName.GetCentralMeridian(mapName, false);
                                    dataSRS = SpatialReferenceUtil.CreateCGCS2000_GK(centralMeridian_Zone6, enumGKProjectZoneType.Degree_6, CoordinateWithZoneNum);
                                    return SpatialReferenceUtil.CreateCGCS2000();

                                case enumProjectedReference.UTM:
                                    double centralMeridian_Utm = BasicMapName.GetCentralMeridian(mapName, false);
                                    dataSRS = SpatialReferenceUtil.CreateWGS1984_UTM(centralMeridian_Utm, north);
                                    return SpatialReferenceUtil.CreateWGS1984();

                                default:
                                    break;
                            }
                            break;

                        default:
                            break;
                    }

                }

                // Reached when the reference is unknown and CRSType, GCS or PCS has no matching
                // branch, for example when PCS is Unknown.
                throw new Exception("检查数据" + checkDataSource.FullPath + "的空间参考信息未知且未有效定义相关参数,无法构造接边线");
                #endregion
            }
        }

        /// <summary>
        /// Given to the workflow as its logger; it logs against the data source and rule stored by
        /// Execute, at the progress value Check set last.
        /// </summary>
        public void LogAction(string msg)
        {
            base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, msg, currentProgress);
        }
        
        /// <summary>
        /// 检查规则的有效性,主要是对规则参数进行有效性检查,
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule,
           ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Valid exactly when the base class can parse the rule's parameters; errorMsg comes
            // from that parse.
            if (base.ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs each rule in turn against one data source. CurrentCheckDataSource and
        /// CurrentCheckRule are set first because LogAction reads them, and RecordCollection is
        /// cleared so each rule writes only its own records.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources,
                               ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule cr in ruleCollection)
            {
                CurrentCheckDataSource = checkDataSource;
                CurrentCheckRule = cr;
                RecordCollection.Clear();

                Log(enumOperatorState.Running, enumMessageType.Info, "规则" + cr.Name + "开始执行...", 0);
                //5、解析规则参数
                Log(enumOperatorState.Running, enumMessageType.Info, "开始解析规则参数...", 1);
                string errorMsg;
                // On failure the method returns, so the later rules in the collection do not run
                // either.
                if (!ParseRuleParameter(cr, out errorMsg))
                {
                    Log(enumOperatorState.Error, enumMessageType.Err, "规则参数解析失败，退出检查! 失败原因:" + errorMsg, 100);
                    return;
                }

                // Splits on commas without trimming, so "A, B" gives "A" and " B"; blank or
                // whitespace-only text gives an empty array.
                MatchCheckWorkflow.CheckFeatureClassNameArray = string.IsNullOrWhiteSpace(CheckFeatureClassNames) ? new string[] { } : CheckFeatureClassNames.Split(",".ToArray());
                MatchCheckWorkflow.IgnoreFeatureClassNameArray = string.IsNullOrWhiteSpace(IgnoreFeatureClassNames) ? new string[] { } : IgnoreFeatureClassNames.Split(",".ToArray());
                // These workflow settings are all assigned before Check, which calls
                // MatchCheckWorkflow.Execute for each direction.
                MatchCheckWorkflow._Tolerance = Tolerance;
                MatchCheckWorkflow._SearchBufferDistance = SearchBufferDistance;

                MatchCheckWorkflow.CheckFieldNameArray = string.IsNullOrWhiteSpace(CheckFieldNames) ? new string[] { } : CheckFieldNames.Split(",".ToArray());
                MatchCheckWorkflow.IgnoreFieldNameArray = string.IsNullOrWhiteSpace(IgnoreFieldNames) ? new string[] { } : IgnoreFieldNames.Split(",".ToArray());
                
                MatchCheckWorkflow._Logger = LogAction;

                // When contour handling is off, both contour names are set to empty strings.
                MatchCheckWorkflow.ContourFieldName = ContainContourDataset ? ContourFieldName : "";
                MatchCheckWorkflow.ContourFCName = ContainContourDataset ? ContourDatasetName : "";

                //6、执行检查
                int start = 5;
                // A start of 5 and a step of 15 place Check's six progress points from 20 to 95;
                // the finish message uses 100.
                int step = 15;
                RecordCollection.Add(Check(checkDataSource, allCheckDataSources, cr,start,step));
                // An empty result still gets one informational "no error" record, so each rule
                // that runs writes output.
                if (RecordCollection.RecordCount < 1)
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, cr, enumRecordType.Info, enumFaultType.UnReport, "没有错误", 0, null));

                //写入结果文件
                CheckRecordWriter.Write(RecordCollection);

                Log(enumOperatorState.Running, enumMessageType.Info, "规则" + cr.Name + "执行完成...", 100);
            }
        }
        
    }
    /// <summary>
    /// Marked as Flags, but GetCheckDataGCS matches exact values only, so the combined value 3
    /// falls through to its exception.
    /// </summary>
    [Flags]
    public enum enumCRSType
    {
        [Display(Name = "地理坐标系")]
        GCRS = 0x01,
        [Display(Name = "投影坐标系")]
        PCRS = 0x02
    }
    /// <summary>
    /// 地理坐标编号
    /// </summary>
    public enum enumGeographicReference
    {
        /// <summary>
        /// Picked through GCS when CRSType is GCRS: WGS1984 maps to CreateWGS1984 and CGCS2000 to
        /// CreateCGCS2000.
        /// </summary>
        [Display(Name = "WGS1984")]
        WGS1984 = 0x01,
        [Display(Name = "CGCS2000")]
        CGCS2000 = 0x02
    }
    /// <summary>
    /// 投影坐标编号
    /// </summary>
    public enum enumProjectedReference
    {
        /// <summary>
        /// Selected through PCS when CRSType is PCRS; each value builds its projection with a
        /// central meridian derived from the sheet number.
        /// </summary>
        [Display(Name = "高斯克吕格投影3度分带")]
        GaussKruger_3_Degree = 0x01,
        [Display(Name = "高斯克吕格投影6度分带")]
        GaussKruger_6_Degree = 0x02,
        [Display(Name = "通用横轴墨卡托投影")]
        UTM = 0x04,
        /// <summary>
        /// GetCheckDataGCS has no branch for this value, so choosing it for data with an unknown
        /// reference leads to the exception.
        /// </summary>
        [Display(Name = "未投影")]
        Unknown = 0x08
    }
}
