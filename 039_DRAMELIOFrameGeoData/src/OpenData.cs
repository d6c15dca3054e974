/*
 * Opens ArcObjects data sources from paths and connection details: file and personal geodatabases,
 * SDE connection files, CAD drawings, shapefiles and folders, and from them tables, feature
 * classes, feature datasets and raster datasets. The path-based openers share one rule that maps
 * the path's ending to a workspace factory resolved by ProgID. OpenTable, OpenFeatureClass,
 * OpenFeatureDataset and OpenRasterDataset parse their argument with DataPathInfo, open the
 * workspace part through OpenWorkspace and then open the named item in it. Two further methods
 * open SDE databases from connection parameters and build an empty in-memory feature class with a
 * caller-defined schema.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// 打开数据
    /// </summary>
    public class OpenData
    {
        /// <summary>
        /// 根据路径打开矢量工作空间
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="isRasterWorkspace">是否是栅格工作空间，默认为矢量工作空间</param>
        /// <returns>工作空间</returns>
        public static IWorkspace OpenWorkspace(string path, bool isRasterWorkspace = false)
        {
            // A null, empty or whitespace-only path is rejected before any factory is created.
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException("工作空间路径不能为空!");
            }
            IWorkspaceFactory workspaceFactory;
            // Endings are compared case-insensitively and tested in this order, so the first match
            // decides the factory; e.g. Roads.GDB lowercases to end in .gdb and opens as a file
            // geodatabase.
            if (path.ToLower().EndsWith(".gdb"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesGDB.FileGDBWorkspaceFactory");
                // Activator.CreateInstance throws if the ProgID lookup returned null, so a factory
                // that cannot be resolved surfaces here as an exception.
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".mdb"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesGDB.AccessWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".sde"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesGDB.SdeWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".dwg"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesFile.CadWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".shp"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesFile.ShapefileWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                // Shapefile workspaces are folders, so a .shp path is replaced by its directory
                // before opening and the file name itself is dropped.
                path = Path.GetDirectoryName(path);
            }
            else if (Directory.Exists(path))
            {
                if (isRasterWorkspace)
                {
                    Type type = GetTypeFromProgID("esriDataSourcesRaster.RasterWorkspaceFactory");
                    workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                }
                else
                {
                    Type type = GetTypeFromProgID("esriDataSourcesFile.ShapefileWorkspaceFactory");
                    workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                }
            }
            else
            {
                throw new Exception($"不支持工作空间{path}!");
            }
            // The second argument is the window handle for any dialog the factory may show; 0
            // means none.
            return workspaceFactory.OpenFromFile(path, 0);
        }
        /// <summary>
        /// 根据本地路径获取工作空间工厂，如果路径存储，但文件不存在，则创建一个空库
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="isRasterWorkspace">是否是栅格工作空间，默认为矢量工作空间</param>
        /// <returns>工作空间工厂</returns>
        public static IWorkspaceFactory GetWorkspaceFactory(string path, bool isRasterWorkspace = false)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException("工作空间路径不能为空!");
            }
            IWorkspaceFactory workspaceFactory;
            // Same ending-to-factory mapping as OpenWorkspace, but nothing is opened or created
            // and a .shp path is left unchanged, since only the factory is returned.
            if (path.ToLower().EndsWith(".gdb"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesGDB.FileGDBWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".mdb"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesGDB.AccessWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".sde"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesGDB.SdeWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".dwg"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesFile.CadWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".shp"))
            {
                Type type = GetTypeFromProgID("esriDataSourcesFile.ShapefileWorkspaceFactory");
                workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (Directory.Exists(path))
            {
                if (isRasterWorkspace)
                {
                    Type type = GetTypeFromProgID("esriDataSourcesRaster.RasterWorkspaceFactory");
                    workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                }
                else
                {
                    Type type = GetTypeFromProgID("esriDataSourcesFile.ShapefileWorkspaceFactory");
                    workspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                }
            }
            else
            {
                throw new Exception($"不支持工作空间{path}!");
            }
            return workspaceFactory;
        }
        /// <summary>
        /// 禁用Schema锁
        /// </summary>
        /// <param name="path">文件路径</param>
        public static void DisableSchemaLock(string path)
        {
            // The factory is chosen exactly as GetWorkspaceFactory does with the raster flag left
            // false, so a plain folder maps to the shapefile factory.
            var workspaceFactory = GetWorkspaceFactory(path);
            // The cast throws InvalidCastException if the factory for this path does not implement
            // IWorkspaceFactoryLockControl; locking is disabled only when it is currently enabled.
            IWorkspaceFactoryLockControl workspaceFactryLockControl = (IWorkspaceFactoryLockControl)workspaceFactory;
            if (workspaceFactryLockControl.SchemaLockingEnabled)
            {
                workspaceFactryLockControl.DisableSchemaLocking();
            }
        }
        /// <summary>
        /// 根据SDE连接信息打开工作空间
        /// </summary>
        /// <param name="dbClient">数据库类型，可以用枚举值esriDatabaseClient替代。esriDatabaseClient.DB2</param>
        /// <param name="ip">数据库的IP地址</param>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="database">要连接的数据库名称，默认为sde 。 如果没有特别设置，当使用sde服务数据库，必须使用默认的sde数据库，否则连接不上服务数据库</param>
        /// <returns></returns>
        public static IWorkspace OpenWorkspace(string dbClient, string ip, string userName, string password, string database = "sde")
        {
            IWorkspaceFactory2 workspaceFactory = null;
            IPropertySet propertySet = new PropertySetClass();
            // Builds a DBMS-authenticated connection with the given user and password; INSTANCE is
            // derived from the client name by CreateInstance.
            propertySet.SetProperty("DBCLIENT", dbClient);
            propertySet.SetProperty("SERVER", ip);
            propertySet.SetProperty("INSTANCE", CreateInstance(dbClient, ip));
            propertySet.SetProperty("AUTHENTICATION_MODE", "DBMS");
            propertySet.SetProperty("USER", userName);
            propertySet.SetProperty("PASSWORD", password);
            propertySet.SetProperty("DATABASE", database);//默认就是sde
            // Opens with the SDE factory class directly, not through the ProgID lookup the
            // path-based overload uses; 0 is again the window handle.
            workspaceFactory = new ESRI.ArcGIS.DataSourcesGDB.SdeWorkspaceFactoryClass();
            return workspaceFactory.Open(propertySet, 0);
        }
        /// <summary>
        /// 创建sde连接的instance，
        /// </summary>
        /// <param name="dbClient"></param>
        /// <param name="ip"></param>

        private static string CreateInstance(string dbClient, string ip)
        {
            // The client name is matched case-insensitively by substring; e.g. PostgreSQL gives
            // sde:postgresql: followed by the server value, while any other client yields
            // string.Empty for INSTANCE.
            if (dbClient.ToLower().Contains("postgresql"))
            {
                return $"sde:postgresql:{ip}";
            }
            return string.Empty;
        }
        /// <summary>
        /// 打开属性表
        /// </summary>
        /// <param name="data">数据地址：工作空间路径\数据名称</param>
        /// <returns></returns>
        public static ITable OpenTable(string data)
        {
            DataPathInfo pDataPath = new DataPathInfo(data);
            // A workspace that is not an IFeatureWorkspace leaves pWorkspace null here.
            IFeatureWorkspace pWorkspace = OpenWorkspace(pDataPath.WorkspacePath) as IFeatureWorkspace;
            return pWorkspace.OpenTable(pDataPath.DataName);
        }
        /// <summary>
        /// 打开矢量要素集
        /// </summary>
        /// <param name="data">数据地址：工作空间路径\数据名称</param>
        /// <returns></returns>
        public static IFeatureClass OpenFeatureClass(string data)
        {
            DataPathInfo pDataPath = new DataPathInfo(data);
            IFeatureWorkspace pFeatureWorkspace = OpenWorkspace(pDataPath.WorkspacePath) as IFeatureWorkspace;
            return pFeatureWorkspace.OpenFeatureClass(pDataPath.DataName);

        }
        /// <summary>
        /// 打开要素数据集
        /// </summary>
        /// <param name="path">数据地址：工作空间路径\数据集名称</param>
        /// <returns></returns>
        public static IFeatureDataset OpenFeatureDataset(string path)
        {
            // An extra temp child segment is appended before parsing, and the name passed on is
            // DatasetPath rather than DataName.
            path = System.IO.Path.Combine(path, "temp");
            DataPathInfo pDataPath = new DataPathInfo(path);
            IFeatureWorkspace pFeatureWorkspace = OpenWorkspace(pDataPath.WorkspacePath) as IFeatureWorkspace;

            return pFeatureWorkspace.OpenFeatureDataset(pDataPath.DatasetPath);
        }
        /// <summary>
        /// 创建内存矢量要素集
        /// </summary>
        /// <param name="fieldDic">字段列表</param>
        /// <returns>矢量要素集</returns>
        public static IFeatureClass OpenMemoryFeatureClass(Dictionary<string, Type> fieldDic, ISpatialReference spatialReference, esriGeometryType geometryType)
        {
            IWorkspaceFactory wsf = new ESRI.ArcGIS.DataSourcesGDB.InMemoryWorkspaceFactoryClass();
            // Each call creates a new in-memory workspace, and the feature class made inside it is
            // named Temp.
            IWorkspaceName workspaceName = wsf.Create("", "Temp", null, 0);
            IName name = (IName)workspaceName;
            IWorkspace inMemoryWorkspace = (IWorkspace)name.Open();

            IField pField = new FieldClass();
            IFields pFields = new FieldsClass();
            IFieldsEdit pFieldsEdit = pFields as IFieldsEdit;
            IFieldEdit pFieldEdit = pField as IFieldEdit;
            // The fixed schema starts with a non-null OBJECTID field of OID type and a SHAPE
            // field; the dictionary's fields follow in enumeration order.
            pFieldEdit.Name_2 = "OBJECTID";
            pFieldEdit.Type_2 = esriFieldType.esriFieldTypeOID;
            pFieldEdit.IsNullable_2 = false;
            pFieldEdit.Required_2 = false;
            pFieldsEdit.AddField(pField);

            pField = new FieldClass();
            pFieldEdit = pField as IFieldEdit;
            IGeometryDef geometryDef = new GeometryDefClass();
            var geometryDefEdit = (IGeometryDefEdit)geometryDef;
            geometryDefEdit.AvgNumPoints_2 = 5;
            // The geometry definition fixes the caller's geometry type and spatial reference and
            // has neither Z nor M values.
            geometryDefEdit.GeometryType_2 = geometryType;
            geometryDefEdit.GridCount_2 = 1;
            geometryDefEdit.HasM_2 = false;
            geometryDefEdit.HasZ_2 = false;
            geometryDefEdit.SpatialReference_2 = spatialReference;
            pFieldEdit.Name_2 = "SHAPE";
            pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
            pFieldEdit.GeometryDef_2 = geometryDef;
            pFieldEdit.IsNullable_2 = true;
            pFieldEdit.Required_2 = true;
            pFieldsEdit.AddField(pField);

            foreach (KeyValuePair<string, Type> item in fieldDic)
            {
                pField = new FieldClass();
                pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Name_2 = item.Key;
                // Each .NET type is mapped to a field type by ToEsriFieldType; a key named
                // OBJECTID or SHAPE would repeat a name already in the schema.
                pFieldEdit.Type_2 = item.Value.ToEsriFieldType();
                pFieldEdit.IsNullable_2 = true;
                pFieldsEdit.AddField(pField);
            }
            IFeatureWorkspace indFeaturespace = (IFeatureWorkspace)inMemoryWorkspace;
            //创建要素类    
            IFeatureClass pNewFeatureClass = indFeaturespace.CreateFeatureClass("Temp", pFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");
            return pNewFeatureClass;
        }
        /// <summary>
        /// 打开栅格数据集
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static IRasterDataset OpenRasterDataset(string filePath)
        {
            DataPathInfo pDataPath = new DataPathInfo(filePath);
            // File-type raster workspaces need the extension in the dataset name, while other
            // workspace types open the raster by its bare name through IRasterWorkspaceEx.
            if (pDataPath.WorkspaceType == WorkspaceType.File)
            {
                // Passing true selects the raster factory when the workspace path is a folder.
                IRasterWorkspace rectorWs = OpenWorkspace(pDataPath.WorkspacePath, true) as IRasterWorkspace;
                return rectorWs.OpenRasterDataset(pDataPath.DataName + pDataPath.Extension);
            }
            else
            {
                IRasterWorkspaceEx rectorWs = OpenWorkspace(pDataPath.WorkspacePath, true) as IRasterWorkspaceEx;
                return rectorWs.OpenRasterDataset(pDataPath.DataName);
            }
        }
        /// <summary>
        /// 按ProgID查找工厂类(Mono无COM注册表，按类上的[ProgId]查找)
        /// </summary>
        /// <param name="progID">ProgID</param>
        /// <returns>类型，找不到返回null</returns>
        internal static Type GetTypeFromProgID(string progID)
        {
            // Every ProgID lookup in this class goes through here, so each path-based opener
            // depends on it resolving the factory names used above.
            return DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID(progID);
        }
    }
}
