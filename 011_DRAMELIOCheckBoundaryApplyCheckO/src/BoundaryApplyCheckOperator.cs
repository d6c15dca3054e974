/*
 * Turns a configured boundary source into geometries that derived check operators can test
 * against. The source is a layer of the data being checked, a feature class in external data, or
 * one file picked from a directory through a mapping template. ParseBoundaryParameters converts
 * the parameter properties into a workspace path, feature class name and where clause, and every
 * reader begins with it. The reader then opens the workspace, builds a union, a bag, per-feature
 * copies or shared district lines, and releases its COM objects in a finally block.
 * GetUnionBoundaryGeometriey fills a cached union that the line and polygon getters reuse, and
 * GetCommonPolyline clears it.
 */
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Data.Entity;
using ESRI.ArcGIS.ADF;
using DRAMELIO.Data.ArcGIS.Extension;

namespace DRAMELIO.Check.BoundaryApplyCheckOperator
{
    /// <summary>
    /// Abstract base for checks that need a boundary; derived classes supply IsUseBoundary and call
    /// the protected getters, which all depend on the boundary properties being set for the chosen
    /// source type.
    /// </summary>
    public abstract class BoundaryApplyCheckOperator : CheckOperator
    {
        /// <summary>
        /// True only after GetUnionBoundaryGeometriey succeeds; while true, GetUnionBoundaryLine
        /// and GetUnionBoundaryPolygon clone _unionGeometry instead of reopening the data. Cleared
        /// by a failed union and by GetCommonPolyline.
        /// </summary>
        bool _isInitialUnionGeometry = false;
        /// <summary>
        /// Private copy of the last union, kept apart from the geometry returned to callers so that
        /// they can release or change theirs without touching the cache.
        /// </summary>
        IGeometry _unionGeometry;
        /// <summary>
        /// Selects which case of ParseBoundaryParameters runs, and through the enable attributes
        /// below, which of the other boundary properties are in effect. It defaults to a layer of
        /// the check data, and its own enable attribute ties it to IsUseBoundary being true.
        /// </summary>
        [ParameterAttribute("边界来源类型", typeof(enumBoundarySourceType), "边界设置", "边界数据来源类型", enumParameterType.Choice, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundarySourceType, CategoryDisplayOrder = 999)]
        [ParameterDefaultValueAttribute(enumBoundarySourceType.BoundaryFromCheckData)]
        [ParameterEnableAttribute(false, "IsUseBoundary", true)]
        public virtual enumBoundarySourceType BoundarySourceType
        {
            get;
            set;
        }


        /// <summary>
        /// Used only for the check-data source; it must hold exactly one dataset, whose first name
        /// becomes the feature class and whose Wherecause becomes the filter.
        /// </summary>
        [ParameterAttribute("边界对象", typeof(GeoObjectValue), "边界设置", "使用检查数据中某层作为边界", enumParameterType.GeoObjectList, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryObject, CategoryDisplayOrder = 999)]
        [GeoObjectDefaultValueAttribute(false, true, enumDatasetType.FeatureClass)]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromCheckData)]
        public GeoObjectValue BoundaryObject
        {
            get;
            set;
        }


        /// <summary>
        /// Workspace path for the external-feature source; if its extension contains SHP in any
        /// case, the path itself is used and the class name is the file name without extension.
        /// </summary>
        [ParameterAttribute("边界数据名称", typeof(string), "边界设置", "使用外部要素作为边界时，配置文件中的边界数据名称，如果是SHP，请给SHP文件的全路径", enumParameterType.Text, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryDataName, CategoryDisplayOrder = 999)]
        [ParameterDefaultValueAttribute("")]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromOutterFeature)]
        public string BoundaryDataPath
        {
            get;
            set;
        }


        /// <summary>
        /// Required for the external-feature source unless BoundaryDataPath is a shapefile, in
        /// which case it is ignored.
        /// </summary>
        [ParameterAttribute("边界要素类名称", typeof(string), "边界设置", "使用外部要素作为边界时，边界数据中的边界要素类名称,shp文件不用设置；gdb、mdb需要设置", enumParameterType.EditableChoice, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryDataFeatureClassName, CategoryDisplayOrder = 999)]
        [ParameterDefaultValueAttribute("")]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromOutterFeature)]
        public string BoundaryDataFeatureClassName
        {
            get;
            set;
        }


        /// <summary>
        /// Field that the built where clause compares with the single mapped value for the current
        /// check data.
        /// </summary>
        [ParameterAttribute("边界字段名称", typeof(string), "边界设置", "使用外部要素作为边界时，边界数据边界要素类的边界字段名称", enumParameterType.EditableChoice, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryDataFieldName, CategoryDisplayOrder = 999)]
        [ParameterDefaultValueAttribute("")]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromOutterFeature)]
        public string BoundaryDataFieldName
        {
            get;
            set;
        }


        /// <summary>
        /// Template read by GetOutterMappingName together with the current data source name; it
        /// must give exactly one value, otherwise parsing throws.
        /// </summary>
        [ParameterAttribute("数据名<>字段值映射模板", typeof(string), "边界设置", "检查数据名称与字段属性值的映射关系模板文件", enumParameterType.FilePath, CategoryDisplayOrder = 999, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryDataFieldValueMappingFile)]
        [ParameterDefaultValueAttribute("")]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromOutterFeature)]
        public string BoundaryDataFieldValueMappingFile
        {
            get;
            set;
        }


        /// <summary>
        /// Directory searched by GetOutterMappingFiles for the boundary file of the current data;
        /// used only by the external-file source.
        /// </summary>
        [ParameterAttribute("边界文件目录", typeof(string), "边界设置", "使用外部文件作为边界，众多边界文件存储的目录文件夹", enumParameterType.DirPath, CategoryDisplayOrder = 999, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryFileDirectory)]
        [ParameterDefaultValueAttribute("")]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromOutterFile)]
        public string BoundaryFileDirectory
        {
            get;
            set;
        }


        /// <summary>
        /// Template that maps the current data source name to a boundary file; the lookup must give
        /// exactly one file.
        /// </summary>
        [ParameterAttribute("数据名<>边界文件映射模板", typeof(string), "边界设置", "检查数据名称与边界数据文件名称的映射关系模板文件", enumParameterType.FilePath, CategoryDisplayOrder = 999, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryFileNameMappingFile)]
        [ParameterDefaultValueAttribute("")]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromOutterFile)]
        public string BoundaryFileNameMappingFile
        {
            get;
            set;
        }


        /// <summary>
        /// Passed to the file lookup and also tested for SHP; a format containing SHP skips
        /// BoundaryFileBoundaryObject and applies no filter.
        /// </summary>
        [ParameterAttribute("边界文件数据格式", typeof(string), "边界设置", "边界数据文件的数据格式(例如: *.mdb 、 *.gdb 、*.shp等)", enumParameterType.Choice, CategoryDisplayOrder = 999, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryFileFormat)]
        [ParameterDefaultValueAttribute("")]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromOutterFile)]
        public string BoundaryFileFormat
        {
            get;
            set;
        }


        /// <summary>
        /// Needed for non-shapefile external files: exactly one dataset, which gives the class name
        /// and where clause inside the mapped file.
        /// </summary>
        [ParameterAttribute("边界文件边界对象", typeof(GeoObjectValue), "边界设置", "使用外部文件作为边界时，外部文件中的要素类对象，shp文件不用设置；gdb、mdb需要设置", enumParameterType.GeoObjectList, DisplayOrder = (int)enumBoundaryParameterDisplayOrder.BoundaryFileBoundaryObject, CategoryDisplayOrder = 999)]
        [GeoObjectDefaultValueAttribute(false, true, enumDatasetType.FeatureClass)]
        [ParameterEnableAttribute(false, "BoundarySourceType", enumBoundarySourceType.BoundaryFromOutterFile)]
        public GeoObjectValue BoundaryFileBoundaryObject
        {
            get;
            set;
        }
        /// <summary>
        ///     解析边界参数
        /// </summary>
        /// <param name="workspaceFullPath"></param>
        /// <param name="featureClassName"></param>
        /// <param name="whereCause"></param>
        /// <returns></returns>
        protected void ParseBoundaryParameters(out string workspaceFullPath, out string featureClassName, out string whereCause)
        {
            // All three outputs start empty so that every return leaves them assigned; the invalid
            // cases throw instead of returning.
            workspaceFullPath = string.Empty;
            featureClassName = string.Empty;
            whereCause = string.Empty;

            // Each case validates only its own properties. The where clause is built here only for
            // the external-feature source; the other sources take it from a GeoObjectValue or
            // leave it empty.
            switch (BoundarySourceType)
            {
                case enumBoundarySourceType.BoundaryFromCheckData:
                    // Null or a count other than one throws before the data source path is read.
                    if (BoundaryObject == null || BoundaryObject.DatasetObjCount != 1) throw new Exception("边界是检查数据某层，但是规则参数未设置或数量不为1");
                    workspaceFullPath = CurrentCheckDataSource.FullPath;
                    featureClassName = BoundaryObject.DatasetNames[0];
                    whereCause = BoundaryObject.DatasetObjects.ElementAt(0).Wherecause;
                    break;

                case enumBoundarySourceType.BoundaryFromOutterFeature:
                    if (string.IsNullOrWhiteSpace(BoundaryDataPath)) throw new Exception("边界来自外部要素，但边界数据名称未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryDataFieldName)) throw new Exception("边界来自外部要素，但边界字段名称未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryDataFieldValueMappingFile)) throw new Exception("边界来自外部要素，但字段属性值映射模板文件未设置");
                    // The mapping is keyed by the name of the data currently being checked, so the
                    // same rule resolves a different boundary value for each data source.
                    var boundaryValues = OutterDataParseTool.GetOutterMappingName(BoundaryDataFieldValueMappingFile, CurrentCheckDataSource.Name);
                    // Zero or several mapped values both throw; the several-value message lists
                    // them joined by commas.
                    if (boundaryValues.Count == 0) throw new Exception("根据映射文件[" + BoundaryDataFieldValueMappingFile + "]，当前数据[" + CurrentCheckDataSource.Name + "]没有映射值");
                    if (boundaryValues.Count > 1) throw new Exception("根据映射文件[" + BoundaryDataFieldValueMappingFile + "]，当前数据[" + CurrentCheckDataSource.Name + "]有多个映射值[" + string.Join(",", boundaryValues) + "]");
                    // Single quotes are doubled for the SQL literal and a null value becomes
                    // empty. Example: field XZQMC and value ab'c give XZQMC = 'ab''c'.
                    whereCause = BoundaryDataFieldName + " = '" + (boundaryValues[0] ?? string.Empty).Replace("'", "''") + "'";
                    // Example: a path ending in bound.shp gives workspace path bound.shp and
                    // feature class name bound, and BoundaryDataFeatureClassName is not checked.
                    if (Path.GetExtension(BoundaryDataPath).ToUpper().Contains("SHP"))
                    {
                        workspaceFullPath = BoundaryDataPath;
                        featureClassName = Path.GetFileNameWithoutExtension(BoundaryDataPath);
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(BoundaryDataFeatureClassName)) throw new Exception("边界来自外部要素，但边界要素类名称未设置");
                        workspaceFullPath = BoundaryDataPath;
                        featureClassName = BoundaryDataFeatureClassName;
                    }
                    break;

                case enumBoundarySourceType.BoundaryFromOutterFile:
                    if (string.IsNullOrWhiteSpace(BoundaryFileDirectory)) throw new Exception("边界来自外部文件，但边界文件目录未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryFileNameMappingFile)) throw new Exception("边界来自外部文件，但边界文件映射模板文件未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryFileFormat)) throw new Exception("边界来自外部文件，但边界文件数据格式未设置");
                    // Returns the candidate file paths for the current data name; exactly one is
                    // accepted and becomes the workspace path.
                    var maps = OutterDataParseTool.GetOutterMappingFiles(BoundaryFileDirectory, BoundaryFileNameMappingFile, CurrentCheckDataSource.Name, BoundaryFileFormat);
                    if (maps.Count == 0) throw new Exception("根据映射文件[" + BoundaryFileNameMappingFile + "]，当前数据[" + CurrentCheckDataSource.Name + "]没有映射文件");
                    if (maps.Count > 1) throw new Exception("根据映射文件[" + BoundaryFileNameMappingFile + "]，当前数据[" + CurrentCheckDataSource.Name + "]有多个映射文件[" + string.Join(",", maps) + "]");
                    workspaceFullPath = maps[0];
                    // Example: a format of *.shp contains SHP, so the mapped file itself is the
                    // class and every feature in it counts as boundary.
                    if (BoundaryFileFormat.ToUpper().Contains("SHP"))
                    {
                        featureClassName = Path.GetFileNameWithoutExtension(workspaceFullPath);
                        whereCause = string.Empty;
                    }
                    else
                    {
                        if (BoundaryFileBoundaryObject == null || BoundaryFileBoundaryObject.DatasetObjCount != 1) throw new Exception("边界是外部文件某层时，但是规则参数未设置或数量不为1");
                        featureClassName = BoundaryFileBoundaryObject.DatasetNames[0];
                        whereCause = BoundaryFileBoundaryObject.DatasetObjects.ElementAt(0).Wherecause;
                    }
                    break;

                default:
                    // Reached for any enum value outside the three handled sources.
                    throw new Exception("边界来源类型设置不正确");
            }
        }
        /// <summary>
        ///     获取边界几何包,多个要素之间没有像GetUnionBoundaryGeometriey合并任何要素
        /// </summary>
        /// <returns></returns>
        protected IGeometryBag GetBoundaryGeometryBag()
        {
            // ParseBoundaryParameters throws on bad settings, and the guard that follows catches a
            // source that resolved to an empty path or class name.
            ParseBoundaryParameters(out var workspaceFullPath, out var featureClassName, out var whereCause);
            if (string.IsNullOrWhiteSpace(workspaceFullPath) || string.IsNullOrWhiteSpace(featureClassName)) throw new Exception("未能成功解析边界参数");
            // Each matching feature's shape is added as its own member; nothing is unioned, so
            // overlapping or adjacent features stay separate.
            var boundaryGeometryBag = new GeometryBagClass();

            IWorkspaceFactory boundWorkspaceFactory = null;
            IFeatureWorkspace boundDataset = null;
            IFeatureClass boundFeatureClass = null;
            IQueryFilter queryFilter = null;
            IFeatureCursor cursor = null;
            try
            {
                boundWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(workspaceFullPath);
                boundDataset = boundWorkspaceFactory?.OpenWorkspace(workspaceFullPath) as IFeatureWorkspace;
                boundFeatureClass = boundDataset?.OpenFeatureClass(featureClassName);
                // If opening the class yielded null, both null-conditional comparisons are true,
                // so a null class is reported here as the wrong shape type.
                if (boundFeatureClass?.ShapeType != esriGeometryType.esriGeometryPolyline && boundFeatureClass?.ShapeType != esriGeometryType.esriGeometryPolygon) throw new Exception("边界要素类不是线要素或面要素，无法提取边界");
                queryFilter = new QueryFilterClass { WhereClause = whereCause };
                // An empty where clause counts every feature; zero matches throws before any
                // cursor is opened.
                var boundaryFeatureCount = boundFeatureClass.FeatureCount(queryFilter);
                if (boundaryFeatureCount < 1) throw new Exception("数据[" + workspaceFullPath + "]要素类[" + featureClassName + "]中没有符合[" + whereCause + "]的边界几何要素");
                // A non-recycling cursor gives a separate feature object for each row, so the
                // shape added from one row is not overwritten by the next.
                cursor = boundFeatureClass.Search(queryFilter, false);
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    ((IGeometryCollection)boundaryGeometryBag).AddGeometry(feature.Shape);
                    ComReleaser.ReleaseCOMObject(feature);
                }
            }
            catch (Exception e)
            {
                // Failures from opening, counting or reading are rethrown with a prefix, and only
                // the original message is carried into the new exception.
                throw new Exception("得到联合边界要素失败，" + e.Message);
            }
            finally
            {
                // Releases run in reverse order of creation and only for objects that were
                // actually created, so a failure partway through still releases what exists.
                if (cursor != null) ComReleaser.ReleaseCOMObject(cursor);
                if (queryFilter != null) ComReleaser.ReleaseCOMObject(queryFilter);
                if (boundFeatureClass != null) ComReleaser.ReleaseCOMObject(boundFeatureClass);
                if (boundDataset != null) ComReleaser.ReleaseCOMObject(boundDataset);
                if (boundWorkspaceFactory != null)
                {
                    boundWorkspaceFactory.UnLock();
                    ComReleaser.ReleaseCOMObject(boundWorkspaceFactory);
                }
                GC.Collect();
            }
            return boundaryGeometryBag;
        }
        /// <summary>
        ///     得到边界要素联合后的几何要素
        /// </summary>
        /// <returns></returns>
        protected IGeometry GetUnionBoundaryGeometriey()
        {
            // Same parsing and guard as GetBoundaryGeometryBag; the difference is that the
            // matching features are merged into one geometry.
            ParseBoundaryParameters(out var workspaceFullPath, out var featureClassName, out var whereCause);
            if (string.IsNullOrWhiteSpace(workspaceFullPath) || string.IsNullOrWhiteSpace(featureClassName)) throw new Exception("未能成功解析边界参数");

            IWorkspaceFactory boundWorkspaceFactory = null;
            IFeatureWorkspace boundDataset = null;
            IFeatureClass boundFeatureClass = null;
            IQueryFilter queryFilter = null;
            IEnumGeometry enumgeo = null;
            try
            {
                boundWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(workspaceFullPath);
                boundDataset = boundWorkspaceFactory?.OpenWorkspace(workspaceFullPath) as IFeatureWorkspace;
                boundFeatureClass = boundDataset?.OpenFeatureClass(featureClassName);

                if (boundFeatureClass?.ShapeType != esriGeometryType.esriGeometryPolyline && boundFeatureClass?.ShapeType != esriGeometryType.esriGeometryPolygon) throw new Exception("边界要素类不是线要素或面要素，无法提取边界");
                queryFilter = new QueryFilterClass { WhereClause = whereCause };
                var boundaryFeatureCount = boundFeatureClass.FeatureCount(queryFilter);
                if (boundaryFeatureCount < 1)
                {
                    // The message separates an unfiltered class that is empty from a filter that
                    // matches nothing.
                    var errorMessage = string.IsNullOrWhiteSpace(whereCause) ? "数据[" + workspaceFullPath + "]要素类[" + featureClassName + "]中的要素数量为0" : "数据[" + workspaceFullPath + "]要素类[" + featureClassName + "]中没有符合[" + whereCause + "]的边界几何要素";
                    throw new Exception(errorMessage);
                }
                // The ID-set selection holds the matching features that the enumerator below walks
                // for ConstructUnion.
                var boundarySelectionSet = boundFeatureClass.Select(queryFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
                enumgeo = new EnumFeatureGeometryClass();
                var enumgeoBind = (IEnumGeometryBind)enumgeo;
                enumgeoBind.BindGeometrySource(null, boundarySelectionSet);
                GeometryEnvironmentClass geoEnvClass = new GeometryEnvironmentClass();
                // The empty target has the class's own shape type, so a polyline class unions to a
                // polyline and a polygon class to a polygon.
                geoEnvClass.CreateEmptyGeometryByType(boundFeatureClass.ShapeType, out var unionGeometry);
                ((ITopologicalOperator)unionGeometry).ConstructUnion(enumgeo);
                // The cache gets a clone, so the geometry returned on the next line and the cached
                // one can be released independently.
                _unionGeometry = (IGeometry)((IClone)unionGeometry).Clone();
                _isInitialUnionGeometry = true;
                return unionGeometry;
            }
            catch (Exception e)
            {
                // A failed union leaves the cache marked unusable, so the next line or polygon
                // request retries the full read.
                _isInitialUnionGeometry = false;
                // Rethrown with the message alone, unlike the other readers, which add a prefix.
                throw new Exception(e.Message );
            }
            finally
            {
                if (enumgeo != null) ComReleaser.ReleaseCOMObject(enumgeo);
                if (queryFilter != null) ComReleaser.ReleaseCOMObject(queryFilter);
                if (boundFeatureClass != null) ComReleaser.ReleaseCOMObject(boundFeatureClass);
                if (boundDataset != null) ComReleaser.ReleaseCOMObject(boundDataset);
                if (boundWorkspaceFactory != null)
                {
                    boundWorkspaceFactory.UnLock();
                    ComReleaser.ReleaseCOMObject(boundWorkspaceFactory);
                }
                GC.Collect();
            }
        }
        /// <summary>
        ///     得到边界的线要素
        /// </summary>
        /// <returns></returns>
        protected IPolyline GetUnionBoundaryLine()
        {
            try
            {
                // A cache hit costs only a clone; a miss calls GetUnionBoundaryGeometriey, which
                // also fills the cache for later calls. Either way geo is separate from
                // _unionGeometry.
                var geo = _isInitialUnionGeometry ? (IGeometry)((IClone)_unionGeometry).Clone() : GetUnionBoundaryGeometriey();
                switch (geo.GeometryType)
                {
                    case esriGeometryType.esriGeometryPolygon:
                        // For a polygon union the outline polyline is taken and given a copy of
                        // the polygon's spatial reference before geo is released.
                        var lineFromPoly = ((ITopologicalOperator)geo).Boundary as IPolyline;
                        lineFromPoly.SpatialReference = (ISpatialReference)((IClone)geo.SpatialReference).Clone();
                        // Releasing geo is possible because it is never the cached object itself.
                        ComReleaser.ReleaseCOMObject(geo);
                        return lineFromPoly;

                    case esriGeometryType.esriGeometryPolyline:
                        // A polyline union is returned as it is, with no copy beyond the clone or
                        // fresh union above.
                        return geo as IPolyline;

                    default:
                        throw new Exception("边界几何不是线或面");
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message );
            }
        }
        /// <summary>
        ///     得到边界的面要素
        /// </summary>
        /// <returns></returns>
        protected IPolygon GetUnionBoundaryPolygon()
        {
            try
            {
                // Same cache-or-compute step as GetUnionBoundaryLine, so either getter can come
                // first.
                var geo = _isInitialUnionGeometry ? (IGeometry)((IClone)_unionGeometry).Clone() : GetUnionBoundaryGeometriey();
                switch (geo.GeometryType)
                {
                    case esriGeometryType.esriGeometryPolygon:
                        return geo as IPolygon;

                    case esriGeometryType.esriGeometryPolyline:
                        // Polyline boundaries are converted through the ToPolygon extension, and
                        // the source line is released once the polygon exists.
                        var polyFromLine = (geo as IPolyline).ToPolygon();
                        ComReleaser.ReleaseCOMObject(geo);
                        return polyFromLine;

                    default:
                        throw new Exception("边界几何不是线或面");
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message );
            }
        }

        /// <summary>
        /// Builds the lines shared between districts: it unions the features of each XZQDM value,
        /// takes each district's outline, then intersects every pair of outlines to keep their
        /// common edges.
        /// </summary>
        protected IGeometryBag GetCommonPolyline()
        {
            ParseBoundaryParameters(out var workspaceFullPath, out var featureClassName, out var whereCause);
            if (string.IsNullOrWhiteSpace(workspaceFullPath) || string.IsNullOrWhiteSpace(featureClassName)) throw new Exception("未能成功解析边界参数");

            IWorkspaceFactory boundWorkspaceFactory = null;
            IFeatureWorkspace boundDataset = null;
            IFeatureClass boundFeatureClass = null;
            IQueryFilter queryFilter = null;
            IEnumGeometry enumgeo = null;
            try
            {
                boundWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(workspaceFullPath);
                boundDataset = boundWorkspaceFactory?.OpenWorkspace(workspaceFullPath) as IFeatureWorkspace;
                boundFeatureClass = boundDataset?.OpenFeatureClass(featureClassName);
                if (boundFeatureClass?.ShapeType != esriGeometryType.esriGeometryPolyline && boundFeatureClass?.ShapeType != esriGeometryType.esriGeometryPolygon) throw new Exception("边界要素类不是线要素或面要素，无法提取边界");
                // The district code field name is fixed; a class without it throws before any
                // query.
                string areaCodeField = "XZQDM";
                if (boundFeatureClass?.FindField(areaCodeField) == -1) throw new Exception("边界要素类" + boundFeatureClass.FeatureDataset.Name + "没有XZQDM字段，无法提取区县边界的共边线");
                // Distinct codes are read from the whole class without the where clause, so codes
                // whose features the filter excludes are skipped by the count check below.
                var uniqueValueOfFields = GetUniqueValue(boundFeatureClass, areaCodeField);

                var boundaryGeometryBag = new GeometryBagClass();
                foreach (var uniqueValue in uniqueValueOfFields)
                {
                    if (!string.IsNullOrWhiteSpace(whereCause))
                    {
                        // The user's filter is wrapped in parentheses so its own OR terms cannot
                        // bind to the code test. Example: TYPE=1 and code 001 give (TYPE=1) and
                        // XZQDM = '001'.
                        queryFilter = new QueryFilterClass() { WhereClause = "(" + whereCause + ") and " + areaCodeField + " = '" + uniqueValue.Replace("'", "''") + "' " };
                    }
                    else
                    {
                        queryFilter = new QueryFilterClass() { WhereClause = areaCodeField + " = '" + uniqueValue.Replace("'", "''") + "' " };
                    }
                    var boundaryFeatureCount = boundFeatureClass.FeatureCount(queryFilter);
                    if (boundaryFeatureCount < 1)
                    {
                        // A code with no feature under the combined filter adds nothing to the
                        // bag.
                        continue;
                    }
                    var boundarySelectionSet = boundFeatureClass.Select(queryFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
                    // Each district gets its own enumerator over its own selection, and
                    // ConstructUnion merges that district's features into one geometry.
                    enumgeo = new EnumFeatureGeometryClass();
                    var enumgeoBind = (IEnumGeometryBind)enumgeo;
                    enumgeoBind.BindGeometrySource(null, boundarySelectionSet);
                    GeometryEnvironmentClass geoEnvClass = new GeometryEnvironmentClass();
                    geoEnvClass.CreateEmptyGeometryByType(boundFeatureClass.ShapeType, out var unionGeometry);
                    ((ITopologicalOperator)unionGeometry).ConstructUnion(enumgeo);
                    // The last district's union overwrites the cached outline. The cache flag is
                    // cleared after the loop, so GetUnionBoundaryLine and GetUnionBoundaryPolygon
                    // rebuild the whole boundary instead of using this single district.
                    _unionGeometry = (IGeometry)((IClone)unionGeometry).Clone();
                    // The district's outline becomes one polyline in the bag; the bag takes the
                    // spatial reference of each district in turn, ending with the last one.
                    var boundaryLine = (_unionGeometry as ITopologicalOperator).Boundary as IPolyline;
                    boundaryLine.SpatialReference = (ISpatialReference)((IClone)_unionGeometry.SpatialReference).Clone();
                    boundaryGeometryBag.SpatialReference = (ISpatialReference)((IClone)_unionGeometry.SpatialReference).Clone();
                    ((IGeometryCollection)boundaryGeometryBag).AddGeometry(boundaryLine);
                    ComReleaser.ReleaseCOMObject(queryFilter);
                    ComReleaser.ReleaseCOMObject(boundarySelectionSet);
                    ComReleaser.ReleaseCOMObject(enumgeoBind);
                }
                // The flag is cleared because the cached outline now holds only one district. A
                // failure inside the loop also leaves it false through the catch below.
                _isInitialUnionGeometry = false;

                // An empty bag means no code matched the filter, which is reported like the
                // empty-class case of the other readers.
                if (((IGeometryCollection)boundaryGeometryBag).GeometryCount == 0)
                {
                    throw new Exception("数据[" + workspaceFullPath + "]要素类[" + featureClassName + "]中没有符合[" + whereCause + "]的边界几何要素");
                }
                // The result bag holds only shared linework and reuses the spatial reference of
                // the last district processed.
                var boundaryLinesGeometryBag = new GeometryBagClass();
                var geometryCollection = boundaryGeometryBag as IGeometryCollection;
                boundaryLinesGeometryBag.SpatialReference = (ISpatialReference)((IClone)_unionGeometry.SpatialReference).Clone();
                // The inner index starts one past the outer, so each unordered pair is intersected
                // once. Example: three districts give pairs (0,1), (0,2) and (1,2), three
                // intersections in all.
                for (int i = 0; i < geometryCollection.GeometryCount - 1; i++)
                {
                    int j = i + 1;
                    while (j < geometryCollection.GeometryCount)
                    {
                        ITopologicalOperator TopoOperator = geometryCollection.Geometry[i] as ITopologicalOperator;
                        if (TopoOperator != null)
                        {
                            // Asking for a 1-dimension result keeps the linework two outlines have
                            // in common; every non-null result is added, so the bag has at most
                            // one entry per pair.
                            var intersectionObject = TopoOperator.Intersect(geometryCollection.Geometry[j], esriGeometryDimension.esriGeometry1Dimension);

                            if (intersectionObject != null)
                            {
                                ((IGeometryCollection)boundaryLinesGeometryBag).AddGeometry(intersectionObject);
                            }
                        }
                        j++;
                    }
                }
                return boundaryLinesGeometryBag;
            }
            catch (Exception e)
            {
                // The flag is cleared on this path as well, so a later union getter rebuilds from
                // the data.
                _isInitialUnionGeometry = false;
                throw new Exception("得到联合边界要素失败，" + e.Message );
            }
            finally
            {
                if (enumgeo != null) ComReleaser.ReleaseCOMObject(enumgeo);
                if (queryFilter != null) ComReleaser.ReleaseCOMObject(queryFilter);
                if (boundFeatureClass != null) ComReleaser.ReleaseCOMObject(boundFeatureClass);
                if (boundDataset != null) ComReleaser.ReleaseCOMObject(boundDataset);
                if (boundWorkspaceFactory != null)
                {
                    boundWorkspaceFactory.UnLock();
                    ComReleaser.ReleaseCOMObject(boundWorkspaceFactory);
                }
                GC.Collect();
            }
        }

        private List<string> GetUniqueValue(IFeatureClass featureClass, string fieldName)
        {
            // The releaser frees the filter, cursor, statistics object and enumerator when the
            // block ends, including when an exception escapes.
            using (var releaser = new ComReleaser())
            {
                IQueryFilter filter = new QueryFilterClass();
                releaser.ManageLifetime(filter);
                filter.AddField(fieldName);
                IFeatureCursor featureCur = featureClass.Search(filter, true);//第二个参数为true则只返回要素信息，提高查询性能
                releaser.ManageLifetime(featureCur);

                ICursor cur = featureCur as ICursor;
                IDataStatistics dataStatistics = new DataStatisticsClass();
                releaser.ManageLifetime(dataStatistics);
                dataStatistics.Field = fieldName;//注意此处为字段名，唯一值字段
                dataStatistics.Cursor = cur;
                // DataStatistics reads the whole cursor and yields each distinct value of the
                // field once, so the list has no duplicates.
                System.Collections.IEnumerator enumerator = dataStatistics.UniqueValues;
                releaser.ManageLifetime(enumerator);
                enumerator.Reset();
                var listValue = new List<string>();
                while (enumerator.MoveNext())
                    listValue.Add(enumerator.Current?.ToString() ?? "");
                return listValue;
            }
        }
        /// <summary>
        /// Returns an independent copy of each matching feature's shape without unioning them; the
        /// line and polygon enumerators below convert these one by one.
        /// </summary>
        private IEnumerable<IGeometry> GetEnumBoundaryGeometry()
        {
            ParseBoundaryParameters(out var workspaceFullPath, out var featureClassName, out var whereCause);
            IWorkspaceFactory boundWorkspaceFactory = null;
            IFeatureWorkspace boundDataset = null;
            IFeatureClass boundFeatureClass = null;
            IQueryFilter queryFilter = null;
            IEnumGeometry enumgeo = null;
            try
            {
                boundWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(workspaceFullPath);
                boundDataset = boundWorkspaceFactory?.OpenWorkspace(workspaceFullPath) as IFeatureWorkspace;
                boundFeatureClass = boundDataset?.OpenFeatureClass(featureClassName);
                if (boundFeatureClass?.ShapeType != esriGeometryType.esriGeometryPolyline && boundFeatureClass?.ShapeType != esriGeometryType.esriGeometryPolygon) throw new Exception("边界要素类不是线要素或面要素，无法提取边界");
                queryFilter = new QueryFilterClass { WhereClause = whereCause };
                // Same zero-match check as the other readers, done before any feature is read.
                var boundaryFeatureCount = boundFeatureClass?.FeatureCount(queryFilter);
                if (boundaryFeatureCount < 1) throw new Exception("数据[" + workspaceFullPath + "]要素类[" + featureClassName + "]中没有符合[" + whereCause + "]的边界几何要素");
                IEnumerable<IFeature> boundaryFeatures = boundFeatureClass?.QueryFeature(queryFilter, true);
                // ShapeCopy gives each geometry its own object, and ToList reads every shape
                // before the finally block releases the feature class and workspace.
                var boundaryGeometris = boundaryFeatures?.Select(f => f.ShapeCopy).ToList();
                return boundaryGeometris;
            }
            catch (Exception e)
            {
                throw new Exception("获取未联合的边界面要素，" + e.Message );
            }
            finally
            {
                if (enumgeo != null) ComReleaser.ReleaseCOMObject(enumgeo);
                if (queryFilter != null) ComReleaser.ReleaseCOMObject(queryFilter);
                if (boundFeatureClass != null) ComReleaser.ReleaseCOMObject(boundFeatureClass);
                if (boundDataset != null) ComReleaser.ReleaseCOMObject(boundDataset);
                if (boundWorkspaceFactory != null)
                {
                    boundWorkspaceFactory.UnLock();
                    ComReleaser.ReleaseCOMObject(boundWorkspaceFactory);
                }
                GC.Collect();
            }
        }

        /// <summary>
        ///     获取边界要素的面（有可能是边界要素类是面要素，也有可能是边界要素类是线要素）
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<IPolygon> GetEnumBoundaryPolygon()
        {
            // Being an iterator, this runs nothing until the caller first enumerates; parsing,
            // data opening and their exceptions all happen at that moment rather than at the call.
            var geos = GetEnumBoundaryGeometry();
            foreach (var geo in geos)
            {
                switch (geo.GeometryType)
                {
                    case esriGeometryType.esriGeometryPolyline:
                        // Polyline features are closed through the ToPolygon extension, one
                        // polygon per feature.
                        yield return (geo as IPolyline).ToPolygon();
                        break;

                    case esriGeometryType.esriGeometryPolygon:
                        yield return geo as IPolygon;
                        break;

                    default:
                        // An unexpected type throws partway through, after earlier polygons have
                        // already been yielded.
                        throw new Exception("边界几何不是线或面");
                }
            }
        }
        /// <summary>
        ///     获取边界要素的线（有可能是边界要素类是面要素，也可能是边界要素类是线要素）
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<IPolyline> GetEnumBoundaryLine()
        {
            // Deferred like GetEnumBoundaryPolygon: the boundary data is read only when
            // enumeration starts.
            var geos = GetEnumBoundaryGeometry();
            foreach (var geo in geos)
            {
                switch (geo.GeometryType)
                {
                    case esriGeometryType.esriGeometryPolyline:
                        yield return geo as IPolyline;
                        break;

                    case esriGeometryType.esriGeometryPolygon:
                        var lineFromPoly = ((ITopologicalOperator)geo).Boundary as IPolyline;
                        // The outline polyline gets a copy of its polygon's spatial reference,
                        // matching GetUnionBoundaryLine.
                        lineFromPoly.SpatialReference = (ISpatialReference)((IClone)geo.SpatialReference).Clone();
                        yield return lineFromPoly;

                        break;

                    default:
                        throw new Exception("边界几何不是线或面");
                }
            }
        }

        /// <summary>
        /// Derived operators decide whether the boundary is used; BoundarySourceType is enabled
        /// only when this property is true.
        /// </summary>
        public abstract bool IsUseBoundary { get; set; }
    }
}
