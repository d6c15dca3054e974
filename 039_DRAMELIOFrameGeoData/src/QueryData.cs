/*
 * Turns ArcObjects tables and feature classes into ADO.NET DataTables or lists of features, lists
 * the dataset names inside a workspace, and checks fields, where clauses and whether a dataset
 * exists. Each GetDataTable overload that takes a string or a geometry wraps it in a filter and
 * hands it to the overload that takes a filter. That overload builds the columns with
 * CreateDataTable, which also yields a map from column name to source field index. It then adapts
 * wildcard characters in the where clause to the workspace type that DataPathInfo reads from the
 * path, searches, and copies each row through WriteToDataTable using that map. The name-listing
 * methods open a workspace with OpenData.OpenWorkspace and walk its dataset-name enumerators, and
 * DataPathInfo splits a path into workspace, feature dataset and data name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataSourcesFile;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// 获取地图数据中的属性数据
    /// </summary>
    public class QueryData
    {

        /// <summary>
        /// The constructor is private, so the class can't be created from outside and its static
        /// members are used directly.
        /// </summary>
        private QueryData()
        { }


        /// <summary>
        /// 获取Table的所有属性值
        /// </summary>
        /// <param name="table"></param>
        /// <param name="simpleFields">简洁字段表；简洁字段表是否包含OBJECTID字段</param>
        /// <returns></returns>
        public static DataTable GetDataTable(ITable table, bool simpleFields = true)
        {
            // An empty where string gets past the blank check in the next overload, so no filter
            // is built and every row is returned.
            return GetDataTable(table, "", simpleFields);
        }

        /// <summary>
        /// 获取Table中满足SQL条件where的记录 
        /// </summary>
        /// <param name="table"></param>
        /// <param name="where">SQL语句中的where条件，不带where</param>
        /// <param name="simpleFields">简洁字段表</param>
        public static DataTable GetDataTable(ITable table, string where, bool simpleFields = true)
        {
            IQueryFilter filter = null;

            // A blank or whitespace-only condition leaves the filter null, and a search with a
            // null filter returns every row of the table.
            if (!string.IsNullOrWhiteSpace(where))
            {
                filter = new QueryFilterClass() { WhereClause = where };
            }

            return GetDataTable(table, filter, simpleFields);
        }

        /// <summary>
        /// 获取Table中满足queryFilter的记录
        /// </summary>
        /// <param name="table">查询的数据表</param>
        /// <param name="queryFilter">查询过滤器</param>       
        /// <param name="simpleFields">简洁字段表</param>
        /// <returns></returns>
        public static DataTable GetDataTable(ITable table, IQueryFilter queryFilter, bool simpleFields = true)
        {
            Dictionary<string, int> fieldDictionary;
            // fieldDictionary maps each column that was kept to its field index in table.Fields.
            // WriteToDataTable needs that index because skipped fields leave gaps between column
            // position and source position.
            DataTable dataTable = CreateDataTable(table, out fieldDictionary, simpleFields);

            // CreateDataTable returns null only when table is null, so a null table gives a null
            // result rather than an empty DataTable.
            if (dataTable == null)
            {
                return null;
            }

            //修改SQL条件字符，当前只支持数据库、sde
            if (queryFilter != null && !string.IsNullOrWhiteSpace(queryFilter.WhereClause))
            {
                // DataPathInfo treats its argument as the path of a dataset and takes the parent
                // folder as the workspace. Adding a dummy "temp" segment makes the workspace path
                // itself that parent. For example, D:\data\a.gdb becomes D:\data\a.gdb\temp, whose
                // parent D:\data\a.gdb is classified as Gdb.
                DataPathInfo pathInfo = new DataPathInfo(Path.Combine(((IDataset)table).Workspace.PathName, "temp"));
                // The rewritten WhereClause is stored back on the caller's filter object, so a
                // filter passed in a second time already holds the converted wildcards.
                if (pathInfo.WorkspaceType == WorkspaceType.File || pathInfo.WorkspaceType == WorkspaceType.Gdb || pathInfo.WorkspaceType == WorkspaceType.Sde) //gdb数据库中、sde数据库
                {
                    // For file, gdb and sde workspaces the whole clause is rewritten, including
                    // outside quotes. For example, NAME LIKE 'A?B*' becomes NAME LIKE 'A_B%'.
                    queryFilter.WhereClause = queryFilter.WhereClause.Replace('?', '_');
                    queryFilter.WhereClause = queryFilter.WhereClause.Replace('*', '%');
                }
                else if (pathInfo.WorkspaceType == WorkspaceType.Mdb)//mdb数据库中
                {
                    // For mdb the underscore becomes '?' only inside quoted literals, so field
                    // names such as ROAD_NAME keep their underscores. '%' becomes '*' everywhere,
                    // so ROAD_NAME LIKE 'X_%' becomes ROAD_NAME LIKE 'X?*'.
                    queryFilter.WhereClause = ReplaceInLiterals(queryFilter.WhereClause, '_', '?');
                    queryFilter.WhereClause = queryFilter.WhereClause.Replace('%', '*');
                }
            }

            // The second argument asks for a recycling cursor, which reuses one row object between
            // NextRow calls. That works here because WriteToDataTable copies each value into a new
            // DataRow before it advances.
            ICursor cursor = table.Search(queryFilter, true);

            WriteToDataTable(cursor, fieldDictionary, dataTable);

            // The cursor is released as soon as every row has been copied into the DataTable,
            // which holds the data from then on.
            ComReleaser.ReleaseCOMObject(cursor);

            return dataTable;
        }

        /// <summary>
        /// 获取FeatureClass的所有属性值       
        /// </summary>
        /// <param name="featureClass">FeatureClass对象</param>
        /// <param name="where">查询条件</param>
        /// <param name="simpleFields">指定是否返回简单字段,如不包含查询ID,SHAPE等字段</param>
        /// <returns>包含属性记录的DataTable</returns>
        public static DataTable GetDataTable(IFeatureClass featureClass, string where = null, bool simpleFields = true)
        {
            IQueryFilter filter = null;

            if (!string.IsNullOrWhiteSpace(where))
            {
                // A non-blank where string is wrapped in a filter and passed to the IFeatureClass
                // overload that takes a filter. With a null or blank string, every feature is
                // returned.
                filter = new ImageQueryFilterClass() { WhereClause = where };
            }

            return GetDataTable(featureClass, filter, simpleFields);
        }

        /// <summary>
        /// 获取FeatureClass与geoemtry相交的所有属性值       
        /// </summary>
        /// <param name="featureClass">FeatureClass对象</param>
        /// <param name="geometry">几何图形</param>
        /// <param name="spatialRel">空间关系</param>
        /// <param name="simpleFields">指定是否返回简单字段,如不包含查询ID,SHAPE等字段</param>
        /// <returns>包含属性记录的DataTable</returns>
        public static DataTable GetDataTable(IFeatureClass featureClass, IGeometry geometry, esriSpatialRelEnum spatialRel = esriSpatialRelEnum.esriSpatialRelIntersects, bool simpleFields = true)
        {
            ISpatialFilter filter = null;

            // A null or empty geometry leaves the filter null, so the search returns every feature
            // instead of none.
            if (geometry != null && !geometry.IsEmpty)
            {
                // spatialRel defaults to intersects. Other relations, such as within or contains,
                // are passed straight into the spatial filter.
                filter = new SpatialFilterClass() { Geometry = geometry, SpatialRel = spatialRel };
            }

            return GetDataTable(featureClass, filter, simpleFields);
        }

        /// <summary>
        /// 获取FeatureClass与filter相交的所有属性值       
        /// </summary>
        /// <param name="featureClass">FeatureClass对象</param>
        /// <param name="queryFilter">查询过滤器</param>
        /// <param name="simpleFields">指定是否返回简单字段,如不包含查询ID,SHAPE等字段</param>
        /// <returns>包含属性记录的DataTable</returns>
        public static DataTable GetDataTable(IFeatureClass featureClass, IQueryFilter queryFilter, bool simpleFields = true)
        {
            Dictionary<string, int> fieldDictionary;
            // The feature class version of CreateDataTable also skips the shape, length and area
            // fields when simpleFields is true. It sets a primary key only when the OID column is
            // kept.
            DataTable dataTable = CreateDataTable(featureClass, out fieldDictionary, simpleFields);

            if (dataTable == null)
            {
                return null;
            }

            //修改SQL条件字符，当前只支持数据库、sde
            if (queryFilter != null && !string.IsNullOrWhiteSpace(queryFilter.WhereClause))
            {
                // The same "temp" suffix trick lets the feature class's workspace path be
                // classified as Gdb, Mdb, Sde or File. Any other type leaves the where clause
                // unchanged.
                DataPathInfo pathInfo = new DataPathInfo(Path.Combine(((IDataset)featureClass).Workspace.PathName, "temp"));
                if (pathInfo.WorkspaceType == WorkspaceType.File || pathInfo.WorkspaceType == WorkspaceType.Gdb || pathInfo.WorkspaceType == WorkspaceType.Sde) //gdb数据库中、sde数据库
                {
                    queryFilter.WhereClause = queryFilter.WhereClause.Replace('?', '_');
                    queryFilter.WhereClause = queryFilter.WhereClause.Replace('*', '%');
                }
                else if (pathInfo.WorkspaceType == WorkspaceType.Mdb)//mdb数据库中
                {
                    queryFilter.WhereClause = ReplaceInLiterals(queryFilter.WhereClause, '_', '?');
                    queryFilter.WhereClause = queryFilter.WhereClause.Replace('%', '*');
                }
            }
            // A recycling cursor is enough here too, because each feature's values are copied out
            // before NextFeature is called again.
            IFeatureCursor featureCursor = featureClass.Search(queryFilter, true);

            WriteToDataTable(featureCursor, fieldDictionary, dataTable);

            // The cursor is released right after the copy. The returned DataTable holds no
            // reference to ArcObjects.
            ComReleaser.ReleaseCOMObject(featureCursor);

            return dataTable;
        }

        /// <summary>
        /// 获取FeatureClass的所有要素       
        /// </summary>
        /// <param name="featureClass">要素类对象</param>
        /// <param name="where">查询条件,为空表示不查询全部要素</param>
        /// <returns>要素列表</returns>
        public static IList<IFeature> GetFeatures(IFeatureClass featureClass, string where = null)
        {
            IQueryFilter filter = null;

            if (!string.IsNullOrWhiteSpace(where))
            {
                // A blank where leaves the filter null, so every feature in the class is
                // collected.
                filter = new ImageQueryFilterClass() { WhereClause = where };
            }

            return GetFeatures(featureClass, filter);
        }


        /// <summary>
        /// 获取FeatureClass的要素数量       
        /// </summary>
        /// <param name="featureClass">要素类对象</param>
        /// <param name="where">查询条件,为空表示不查询全部要素</param>
        /// <returns>要素数量</returns>
        public static int GetFeaturesCount(IFeatureClass featureClass, string where = null)
        {
            IQueryFilter filter = null;

            if (!string.IsNullOrWhiteSpace(where))
            {
                // A null filter makes FeatureCount count every feature in the class.
                filter = new ImageQueryFilterClass() { WhereClause = where };
            }

            return featureClass.FeatureCount(filter);
        }

        /// <summary>
        /// 获取FeatureClass的相交要素       
        /// </summary>
        /// <param name="featureClass">要素类对象</param>
        /// <param name="geometry">几何图形</param>
        /// <param name="spatialRel">空间关系</param>
        /// <returns>要素列表</returns>
        public static IList<IFeature> GetFeatures(IFeatureClass featureClass, IGeometry geometry, esriSpatialRelEnum spatialRel = esriSpatialRelEnum.esriSpatialRelIntersects)
        {
            ISpatialFilter filter = null;

            // A null or empty geometry means no spatial constraint, so every feature is returned.
            if (geometry != null && !geometry.IsEmpty)
            {
                filter = new SpatialFilterClass() { Geometry = geometry, SpatialRel = spatialRel };
            }

            return GetFeatures(featureClass, filter);
        }

        /// <summary>
        /// 获取FeatureClass的相交要素       
        /// </summary>
        /// <param name="featureClass">要素类对象</param>
        /// <param name="queryFilter">查询过滤器</param>
        /// <returns>要素列表</returns>
        public static IList<IFeature> GetFeatures(IFeatureClass featureClass, IQueryFilter queryFilter)
        {
            // A null feature class gives null, not an empty list. A search that matches nothing
            // gives an empty list.
            if (featureClass == null)
            {
                return null;
            }

            // The search runs with a non-recycling cursor, so each feature collected across calls
            // to NextFeature is a separate object.
            IFeatureCursor featureCursor = featureClass.Search(queryFilter, false);
            List<IFeature> features = new List<IFeature>();
            IFeature feature = null;
            while ((feature = featureCursor.NextFeature()) != null)
            {
                features.Add(feature);
            }

            return features;
        }
        /// <summary>
        /// 根据Workspace路径读取下属dataset名（featureClass、featureDataset、lib_geoTable等）
        /// </summary>
        /// <param name="path">Workspace路径</param>
        /// <returns></returns>
        public static List<string> GetDataNames(string path, esriDatasetType featureType = esriDatasetType.esriDTAny)
        {
            // featureType defaults to esriDTAny, so without it the names of every dataset type the
            // workspace reports are returned in enumerator order.
            List<string> dataNames = new List<string>();

            IWorkspace workspace = OpenData.OpenWorkspace(path);
            IEnumDatasetName enumDatasetName = workspace.get_DatasetNames(featureType);
            IDatasetName datasetName = null;
            while ((datasetName = enumDatasetName.Next()) != null)
            {

                dataNames.Add(datasetName.Name);
            }
            // Only the enumerator is released. The workspace object returned by
            // OpenData.OpenWorkspace is not passed to ComReleaser here.
            ComReleaser.ReleaseCOMObject(enumDatasetName);
            return dataNames;
        }

        /// <summary>
        /// 根据Workspace路径读取下属Table名（lib_table）
        /// </summary>
        /// <param name="path">Workspace路径</param>
        /// <returns></returns>
        public static List<string> GetTableNames(string path)
        {
            List<string> dataNames = new List<string>();

            IWorkspace workspace = OpenData.OpenWorkspace(path);
            // This asks only for esriDTTable, so feature classes and raster datasets are not
            // listed.
            var enumDatasetName = workspace.get_DatasetNames(esriDatasetType.esriDTTable);
            IDatasetName datasetName = null;
            while ((datasetName = enumDatasetName.Next()) != null)
            {
                dataNames.Add(datasetName.Name);
            }
            ComReleaser.ReleaseCOMObject(enumDatasetName);
            return dataNames;
        }

        /// <summary>
        /// 根据Workspace路径读取下属的featureClass名
        /// </summary>
        /// <param name="path">Workspace路径,支持featureClass、featureDataset、workspace</param>
        /// <returns>featureClass名列表</returns>
        public static List<string> GetFeatureNames(string path)
        {
            // Lists feature class names either inside one feature dataset or directly in a
            // workspace, chosen from the shape of the path.
            List<string> dataNames = new List<string>();

            //gdb支持featureClass、featureDataset(fd)、workspace
            //sde仅支持featureClass、fd,不支持workspace，

            //去除文件末尾的\
            if (path.EndsWith("\\"))
            {
                path = path.Substring(0, path.Length - 1);
            }

            int p1 = path.LastIndexOf('.');
            int p2 = path.LastIndexOf('\\');
            // A dot before the last backslash means the last segment lies below a workspace with
            // an extension. For example, in D:\a.gdb\fset, p1 is 4 and p2 is 8, so D:\a.gdb is
            // opened and fset is taken as the feature dataset name. For D:\a.gdb, p1 is 4 and p2
            // is 2, so the else branch opens the path as a workspace.
            if (p1 > 0 && p1 < p2)
            {
                //到featureClass一层，通过featuredataset读取，类似路径\xx.gdb\fset\fea
                IWorkspace workspace = OpenData.OpenWorkspace(path.Substring(0, p2));
                string fsetName = path.Substring(p2 + 1);

                IEnumDatasetName enumDatasetName = workspace.get_DatasetNames(esriDatasetType.esriDTFeatureDataset);
                IDatasetName datasetName = null;
                while ((datasetName = enumDatasetName.Next()) != null)
                {
                    // Names are compared case-sensitively. If no feature dataset matches, the loop
                    // ends and an empty list is returned.
                    if (datasetName.Name == fsetName)
                    {
                        IEnumDatasetName subsetNames = datasetName.SubsetNames;
                        while ((datasetName = subsetNames.Next()) != null)
                        {
                            dataNames.Add(datasetName.Name);
                        }
                        ComReleaser.ReleaseCOMObject(subsetNames);
                        // Once the matching feature dataset has been listed, the outer loop stops,
                        // because a feature dataset name can match at most once.
                        break;
                    }
                }
                ComReleaser.ReleaseCOMObject(enumDatasetName);
            }
            else
            {
                //直接读取workspace下的所有featureClass，类似路径\xx.gdb\[fset\]fea1 
                IWorkspace workspace = OpenData.OpenWorkspace(path);
                IEnumDatasetName enumDatasetName = workspace.get_DatasetNames(esriDatasetType.esriDTFeatureClass);
                IDatasetName datasetName = null;
                while ((datasetName = enumDatasetName.Next()) != null)
                {
                    dataNames.Add(datasetName.Name);
                }
                ComReleaser.ReleaseCOMObject(enumDatasetName);
            }

            return dataNames;
        }

        /// <summary>
        /// 获取featureClass、影像或table的名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static List<string> GetFeatureOrRasterOrTableNames(string path)
        {
            // The ComReleaser releases the workspace, the top-level enumerator and every dataset
            // name it was given when the using block ends, and that happens after return builds
            // the list.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                List<string> dataNames = new List<string>();

                IWorkspace workspace = OpenData.OpenWorkspace(path);
                comReleaser.ManageLifetime(workspace);

                IEnumDatasetName enumDatasetName = workspace.get_DatasetNames(esriDatasetType.esriDTAny);
                comReleaser.ManageLifetime(enumDatasetName);

                IDatasetName datasetName = null;
                while ((datasetName = enumDatasetName.Next()) != null)
                {
                    comReleaser.ManageLifetime(datasetName);
                    //只支持featureClass、影像或table
                    if (datasetName.Type == esriDatasetType.esriDTFeatureClass)
                    {
                        dataNames.Add(datasetName.Name);
                    }
                    else if (datasetName.Type == esriDatasetType.esriDTRasterDataset)
                    {
                        dataNames.Add(datasetName.Name);
                    }
                    else if (datasetName.Type == esriDatasetType.esriDTTable)
                    {
                        dataNames.Add(datasetName.Name);
                    }
                    else if (datasetName.Type == esriDatasetType.esriDTFeatureDataset)
                    {
                        IEnumDatasetName featureDatasetSubNames = datasetName.SubsetNames;
                        IDatasetName featureDatasetSubName = null;
                        while ((featureDatasetSubName = featureDatasetSubNames.Next()) != null)
                        {
                            if (featureDatasetSubName.Type == esriDatasetType.esriDTFeatureClass)
                            {
                                dataNames.Add(featureDatasetSubName.Name);
                            }
                            else if (featureDatasetSubName.Type == esriDatasetType.esriDTRasterDataset)
                            {
                                dataNames.Add(featureDatasetSubName.Name);
                            }
                            else if (featureDatasetSubName.Type == esriDatasetType.esriDTTable)
                            {
                                dataNames.Add(featureDatasetSubName.Name);
                            }
                            else { }
                        }
                    }             
                }

                return dataNames;
            }
        }

        /// <summary>
        /// Lazily yields the feature class, raster dataset and table names of a workspace,
        /// including those one level down inside feature datasets. Because the ComReleaser sits
        /// inside an iterator, it is disposed only when the enumeration ends or its enumerator is
        /// disposed. At that point it releases the workspace passed in and each top-level name it
        /// has managed.
        /// </summary>
        public static IEnumerable<IDatasetName> GetFeatureOrRasterOrTableDataset(IWorkspace workspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                comReleaser.ManageLifetime(workspace);

                IEnumDatasetName enumDatasetName = workspace.get_DatasetNames(esriDatasetType.esriDTAny);
                comReleaser.ManageLifetime(enumDatasetName);

                IDatasetName datasetName = null;
                while ((datasetName = enumDatasetName.Next()) != null)
                {
                    // A yielded name that is a top-level dataset is also registered with
                    // comReleaser, so it is released once the enumeration ends. Callers that keep
                    // it longer will be holding a released COM object.
                    comReleaser.ManageLifetime(datasetName);
                    //只支持featureClass、影像或table
                    if (datasetName.Type == esriDatasetType.esriDTFeatureClass)
                    {
                        yield return datasetName;
                    }
                    else if (datasetName.Type == esriDatasetType.esriDTRasterDataset)
                    {
                        yield return datasetName;
                    }
                    else if (datasetName.Type == esriDatasetType.esriDTTable)
                    {
                        yield return datasetName;
                    }
                    else if (datasetName.Type == esriDatasetType.esriDTFeatureDataset)
                    {
                        IEnumDatasetName featureDatasetSubNames = datasetName.SubsetNames;
                        IDatasetName featureDatasetSubName = null;
                        while ((featureDatasetSubName = featureDatasetSubNames.Next()) != null)
                        {
                            if (featureDatasetSubName.Type == esriDatasetType.esriDTFeatureClass)
                            {
                                yield return featureDatasetSubName;
                            }
                            else if (featureDatasetSubName.Type == esriDatasetType.esriDTRasterDataset)
                            {
                                yield return featureDatasetSubName;
                            }
                            else if (featureDatasetSubName.Type == esriDatasetType.esriDTTable)
                            {
                                yield return featureDatasetSubName;
                            }
                            else { }
                        }
                    }
                }

            }
        }
        
        /// <summary>
        /// 根据Workspace路径读取下属影像dataset名字
        /// </summary>
        /// <param name="path">Workspace路径</param>
        /// <returns></returns>
        public static List<string> GetDatasetNames(string path)
        {
            // Despite the general name, only raster dataset names are requested here.
            List<string> dataNames = new List<string>();

            IWorkspace workspace = OpenData.OpenWorkspace(path);

            IEnumDatasetName enumDatasetName2 = workspace.get_DatasetNames(esriDatasetType.esriDTRasterDataset);
            IDatasetName datasetName2 = null;
            while ((datasetName2 = enumDatasetName2.Next()) != null)
            {
                dataNames.Add(datasetName2.Name);
            }

            ComReleaser.ReleaseCOMObject(enumDatasetName2);

            return dataNames;
        }

        /// <summary>
        /// 根据Workspace路径读取下属的影像名
        /// </summary>
        /// <param name="path">Workspace路径</param>
        /// <returns></returns>
        public static List<string> GetRasterNames(string path)
        {
            List<string> rasterDs = new List<string>();

            // This differs from GetDatasetNames only in passing true as the second argument to
            // OpenData.OpenWorkspace. The enumeration and release steps are the same.
            IWorkspace workspace = OpenData.OpenWorkspace(path, true);

            IEnumDatasetName enumDatasetName = workspace.get_DatasetNames(esriDatasetType.esriDTRasterDataset);
            IDatasetName datasetName = null;
            while ((datasetName = enumDatasetName.Next()) != null)
            {

                rasterDs.Add(datasetName.Name);
            }
            ComReleaser.ReleaseCOMObject(enumDatasetName);

            return rasterDs;
        }

        /// <summary>
        /// Replaces a character only inside single-quoted string literals of a where clause.
        /// </summary>
        private static string ReplaceInLiterals(string clause, char oldChar, char newChar)
        {
            // A single pass flips inLiteral at each single quote. A doubled quote inside a literal
            // flips it twice and stays inside. For example, in 'it''s_x' the underscore is still
            // seen as inside the literal and is replaced.
            char[] chars = clause.ToCharArray();
            bool inLiteral = false;
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == '\'')
                {
                    inLiteral = !inLiteral;
                }
                else if (inLiteral && chars[i] == oldChar)
                {
                    chars[i] = newChar;
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// 创建数据表结构
        /// </summary>
        private static DataTable CreateDataTable(ITable table, out Dictionary<string, int> fieldDictionary, bool simpleFields)
        {
            // The dictionary is assigned before the null check, so callers always get a non-null,
            // possibly empty, map even when null is returned.
            fieldDictionary = new Dictionary<string, int>();
            if (table == null)
            {
                return null;
            }

            DataTable dataTable = new DataTable();

            //创建数据字段结构
            for (int i = 0; i < table.Fields.FieldCount; i++)
            {
                IField field = table.Fields.Field[i];

                // With simpleFields, only the OID field is dropped for a plain table. Unlike the
                // feature class version, no primary key is set here.
                if (simpleFields && field.Name == table.OIDFieldName)
                {
                    continue;
                }
                //Caption中文小标题
                DataColumn column = new DataColumn() { ColumnName = field.Name, Caption = field.AliasName, DataType = DataFieldTypeConvert.ToType(field.Type) };
                dataTable.Columns.Add(column);


                // The value is the source field index, not the column position. For example, with
                // fields OBJECTID(0), NAME(1) and CODE(2) and simpleFields true, NAME maps to 1
                // and CODE to 2, even though they are columns 0 and 1.
                fieldDictionary[field.Name] = i;
            }

            return dataTable;
        }

        /// <summary>
        /// 创建数据表结构
        /// </summary>
        private static DataTable CreateDataTable(IFeatureClass featureClass, out Dictionary<string, int> fieldDictionary, bool simpleFields)
        {
            fieldDictionary = new Dictionary<string, int>();
            if (featureClass == null)
            {
                return null;
            }

            // The DataTable is named after the feature class's dataset name, unlike the
            // plain-table version, which leaves TableName unset.
            DataTable dataTable = new DataTable() { TableName = ((IDataset)featureClass).Name };

            //创建数据字段结构
            for (int i = 0; i < featureClass.Fields.FieldCount; i++)
            {
                IField field = featureClass.Fields.Field[i];

                if (simpleFields)
                {
                    // A feature class may have no length or area field, for example a point class,
                    // so those properties are checked for null before their names are compared.
                    if ((field.Name == featureClass.OIDFieldName)
                        || (field.Name == featureClass.ShapeFieldName)
                        || (featureClass.LengthField != null && field.Name == featureClass.LengthField.Name)
                        || (featureClass.AreaField != null && field.Name == featureClass.AreaField.Name)
                        )
                    {
                        continue;
                    }
                }

                DataColumn column = new DataColumn()
                {
                    ColumnName = field.Name,
                    Caption = field.AliasName,
                    DataType = DataFieldTypeConvert.ToType(field.Type),
                };
                dataTable.Columns.Add(column);
                fieldDictionary[field.Name] = i;

                //主关键字
                if (field.Name == featureClass.OIDFieldName)
                {
                    dataTable.PrimaryKey = new DataColumn[] { column };
                }
            }

            return dataTable;
        }

        /// <summary>
        /// 将记录写入数据表
        /// </summary>
        private static void WriteToDataTable(ICursor cursor, Dictionary<string, int> fieldDictionary, DataTable dataTable)
        {
            // A null cursor leaves the DataTable empty instead of throwing.
            if (cursor == null)
            {
                return;
            }

            IRow row = null;
            while ((row = cursor.NextRow()) != null)
            {
                DataRow dataRow = dataTable.NewRow();
                foreach (var item in fieldDictionary)
                {
                    // item.Key is the column name and item.Value is the index in the source
                    // fields, so each DataRow cell is filled by name from the matching source
                    // field.
                    dataRow[item.Key] = row.get_Value(item.Value);
                }
                // Rows.Add checks the row against the table's constraints at the moment it is
                // added.
                dataTable.Rows.Add(dataRow);
            }



        }

        private static void WriteToDataTable(IFeatureCursor featureCursor, Dictionary<string, int> fieldDictionary, DataTable dataTable)
        {
            if (featureCursor == null)
            {
                return;
            }

            IFeature feature = null;
            while ((feature = featureCursor.NextFeature()) != null)
            {
                DataRow dataRow = dataTable.NewRow();

                foreach (var item in fieldDictionary)
                {
                    // The same name-to-index copy as for rows, read through IFeature, so the
                    // feature cursor overload fills the table the same way.
                    dataRow[item.Key] = feature.get_Value(item.Value);
                }
                dataTable.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// 判断一个图层是否包含指定的字段
        /// </summary>
        /// <param name="fields">图层字段集合</param>
        /// <param name="containFileds">需要包含的字段</param>
        /// <returns></returns>

        public static bool ContainFieldInfos(IFields fields, List<EsriFieldInfo> containFileds)
        {
            bool isContain = true;

            // A null field set, a null list or an empty list all give false, so at least one
            // required field must be named.
            if (fields == null || containFileds == null || containFileds.Count < 1)
                return false;

            foreach (var item in containFileds)
            {

                // fields.FindField(item.Name) 为什么返回值是 0 1 2 .答：字段是从0开始的，所以0代表这一个字段。

                int theIndex = fields.FindField(item.Name);

                //不存在，返回false

                if (theIndex < 0)
                    return false;

                IField field = fields.get_Field(theIndex);

                //数据类型校验，如果不在，返回false
                if (field.Type != item.FieldType)
                {
                    return false;
                }




            }

            return isContain;

        }


        /// <summary>
        /// 验证sql条件是否合法
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="tableName"></param>
        /// <param name="whereClause"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool VerifySqlWhere(string databasePath, string tableName, string whereClause, out string msg)
        {
            msg = "";

            using (ComReleaser comReleaser = new ComReleaser())
            {

                // Checks a where clause by running a row count against the named table. Any
                // exception from that count turns into false, with its message placed in msg.
                IWorkspace workspace = OpenData.OpenWorkspace(databasePath);
                comReleaser.ManageLifetime(workspace);

                IFeatureWorkspace featureWorkspace = workspace as IFeatureWorkspace;
                // The workspace must support IFeatureWorkspace so that a table can be opened by
                // name. Otherwise msg explains that the database could not be opened.
                if (featureWorkspace == null)
                {
                    msg = "数据库[" + databasePath + "]打开异常";
                    return false;
                }
                comReleaser.ManageLifetime(featureWorkspace);

                // OpenTable runs outside the try block, so an unknown table name throws out of
                // this method instead of being reported through msg.
                ITable pTable = featureWorkspace.OpenTable(tableName);
                comReleaser.ManageLifetime(pTable);

                //定义查询过滤器
                try
                {
                    IQueryFilter pQueryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(pQueryFilter);
                    pQueryFilter.WhereClause = whereClause;
                    // RowCount makes the data source evaluate the clause. Reaching the next
                    // statement means the clause parsed and ran against this table.
                    int rowCount = pTable.RowCount(pQueryFilter);

                    //sql可以执行

                    return true;
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    return false;
                }
            }



        }

        /// <summary>
        /// 验证指定数据集合是否存在,注意图层文件copy到数据库内会报错
        /// </summary>
        /// <param name="dataBase"></param>
        /// <param name="layer"></param>
        /// <param name="datasetType"></param>
        /// <returns></returns>
        public static bool ExistDataset(string dataBase, string layer, esriDatasetType datasetType)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspace workspace = OpenData.OpenWorkspace(dataBase);
                comReleaser.ManageLifetime(dataBase);

                // IWorkspace2.get_NameExists checks whether a dataset of the given type and name
                // exists, without opening it.
                return (workspace as IWorkspace2).get_NameExists(datasetType, layer);

            }
        }
    }

    /// <summary>
    /// Splits a dataset path into workspace path, an optional single feature dataset segment, the
    /// data name and its extension, and classifies the workspace as Gdb, Mdb, Sde, File or Unknown.
    /// QueryData uses WorkspaceType to choose how wildcards in a where clause are rewritten.
    /// </summary>
    class DataPathInfo
    {
        /// <summary>
        /// workspace类型
        /// </summary>
        public WorkspaceType WorkspaceType
        {
            get;
            private set;
        }

        /// <summary>
        /// 数据库路径
        /// </summary>
        public string WorkspacePath
        {
            get;
            private set;
        }

        /// <summary>
        /// featureDataset子路径
        /// </summary>
        public string DatasetPath
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否有子文件集
        /// </summary>
        public bool HasDatasetPath
        {
            get
            {
                // A path that named a feature dataset inside a .gdb, .mdb or .sde gives a
                // non-blank DatasetPath. Every other path leaves it null.
                return !string.IsNullOrWhiteSpace(DatasetPath);
            }
        }

        /// <summary>
        /// 要素类名称(不含后缀)
        /// </summary>
        public string DataName
        {
            get;
            private set;
        }

        /// <summary>
        /// 要素类后缀(shp,sde...)
        /// </summary>
        public string Extension
        {
            get;
            private set;
        }

        /// <summary>
        /// 解析数据路径信息
        /// </summary>
        /// <param name="fileName">数据文件路径,如：c:\test\test.shp ,c:\test\test.gdb\fd\test1</param>
        public DataPathInfo(string fileName)
        {

            // Every property is reset first, so an early return leaves a consistent Unknown result
            // with all parts null.
            WorkspaceType = WorkspaceType.Unknown;
            WorkspacePath = null;
            DatasetPath = null;
            DataName = null;
            Extension = null;

            // Paths without a backslash or slash stay Unknown with every part null, so relative bare names
            // are never classified.
            if (string.IsNullOrWhiteSpace(fileName) || fileName.IndexOfAny(new[] { '\\', '/' }) < 0)
            {
                return;
            }

            // For c:\test\test.shp this gives DataName "test", Extension ".shp" and WorkspacePath
            // "c:\test". For c:\test\test.gdb\fd\test1 the extension is empty and the parent is
            // c:\test\test.gdb\fd.
            DataName = Path.GetFileNameWithoutExtension(fileName);
            Extension = Path.GetExtension(fileName);
            WorkspacePath = Path.GetDirectoryName(fileName);

            // A path whose parent can't be taken, such as a bare root, stays Unknown even though
            // DataName and Extension were filled.
            if (string.IsNullOrWhiteSpace(WorkspacePath))
            {
                return;
            }
            //以下方法用于判断一个包含zz.gdb/fd/aaa.gdb、d:/aa.gdb的文件
            string wsPath = WorkspacePath.ToLower();
            if (wsPath.Contains(".gdb"))
            {
                WorkspaceType = WorkspaceType.Gdb;

                if (!wsPath.EndsWith(".gdb"))//重新确定Workspace路径和Feature dataset路径，Feature dataset仅支持1层
                {
                    // With a parent of c:\test\test.gdb\fd, DatasetPath becomes "fd" and
                    // WorkspacePath moves up to c:\test\test.gdb.
                    DatasetPath = Path.GetFileName(WorkspacePath);
                    WorkspacePath = Path.GetDirectoryName(WorkspacePath);
                }
            }
            else if (wsPath.Contains(".mdb"))
            {
                WorkspaceType = WorkspaceType.Mdb;

                if (!wsPath.EndsWith(".mdb"))//重新确定Workspace路径和Feature dataset路径，Feature dataset仅支持1层
                {
                    DatasetPath = Path.GetFileName(WorkspacePath);
                    WorkspacePath = Path.GetDirectoryName(WorkspacePath);
                }
            }
            else if (wsPath.Contains(".sde"))
            {
                WorkspaceType = WorkspaceType.Sde;

                if (!wsPath.EndsWith(".sde"))//重新确定Workspace路径和Feature dataset路径，Feature dataset仅支持1层
                {
                    DatasetPath = Path.GetFileName(WorkspacePath);
                    WorkspacePath = Path.GetDirectoryName(WorkspacePath);
                }
            }
            else if (Directory.Exists(WorkspacePath))
            {
                WorkspaceType = WorkspaceType.File;
            }

        }

    }

}
