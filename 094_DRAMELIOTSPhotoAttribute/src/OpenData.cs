/*
 * Maps a path to an ArcGIS workspace factory by its lowercase ending (.gdb, .mdb, .sde, .dwg,
 * .shp) or, for an existing folder, to a raster or shapefile factory, and opens workspaces,
 * tables, feature classes and feature datasets through it. OpenTable, OpenFeatureClass and
 * OpenFeatureDataset first split their argument with DataPathInfo. They pass the workspace part to
 * OpenWorkspace and then open the named item from the resulting IFeatureWorkspace. Every factory
 * is created from a ProgID through WorkspaceFactoryUtil and Activator.CreateInstance.
 * GetWorkspaceFactory makes the same choice as OpenWorkspace without opening anything, and
 * DisableSchemaLock relies on it.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.TS.PhotoAttribute
{
    /// <summary>
    ///数据打开 
    /// </summary>
    public class OpenData
    {
        /// <summary>
        /// The tests run in order, so a name ending in .gdb is matched before the folder test, and
        /// a path that matches no ending and is not an existing folder throws. Because the ending
        /// is compared after ToLower, "D:\Data.GDB" opens as a file geodatabase. A null path, such
        /// as the WorkspacePath that DataPathInfo leaves for a bare name without slashes, throws
        /// ArgumentNullException here.
        /// </summary>
        public static IWorkspace OpenWorkspace(String path, bool isRasterWorkspace = false)
        {
            if (String.IsNullOrWhiteSpace(path))
                throw new ArgumentNullException("工作空间路径不能为空!");
            IWorkspaceFactory pWorkspaceFactory;
            if (path.ToLower().EndsWith(".gdb"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesGDB.FileGDBWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".mdb"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesGDB.AccessWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".sde"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesFile.SdeWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".dwg"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesFile.CadWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".shp"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesFile.ShapefileWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                // The shapefile factory opens the containing folder, not the file, so
                // "D:\data\roads.shp" becomes "D:\data"; the shapefile name itself plays no part
                // in the returned workspace.
                path = System.IO.Path.GetDirectoryName(path);
            }
            else if (System.IO.Directory.Exists(path))
            {
                // isRasterWorkspace is only consulted here, for a plain folder; every suffix
                // branch above ignores it.
                if (isRasterWorkspace)
                {
                    Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesRaster.RasterWorkspaceFactory");
                    pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                }
                else
                {
                    Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesFile.ShapefileWorkspaceFactory");
                    pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                }
            }
            else
            {
                throw new Exception("不支持工作空间" + path + "!");
            }
            // The second argument is the window handle for any prompt the factory may show; 0
            // means no parent window.
            return pWorkspaceFactory.OpenFromFile(path, 0);
        }

        /// <summary>
        /// 根据路径获取工作空间工厂，如果路径为.gdb或.mdb，则不管isRasterWorkspace为何值，都将获取对应的gdb或mdb的工厂
        /// </summary>
        /// <param name="path">工作空间路径</param>
        /// <param name="isRasterWorkspace">如果为文件夹时，判断是否是栅格工作空间</param>
        /// <returns>返回工作空间工厂。</returns>
        public static IWorkspaceFactory GetWorkspaceFactory(String path, bool isRasterWorkspace = false)
        {
            if (String.IsNullOrWhiteSpace(path))
                throw new ArgumentNullException("工作空间路径不能为空!");
            IWorkspaceFactory pWorkspaceFactory;
            if (path.ToLower().EndsWith(".gdb"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesGDB.FileGDBWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".mdb"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesGDB.AccessWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".sde"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesFile.SdeWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".dwg"))
            {
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesFile.CadWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (path.ToLower().EndsWith(".shp"))
            {
                // Unlike OpenWorkspace, the .shp path is not cut down to its folder, since the
                // factory is only returned and nothing is opened with the path.
                Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesFile.ShapefileWorkspaceFactory");
                pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
            }
            else if (System.IO.Directory.Exists(path))
            {
                if (isRasterWorkspace)
                {
                    Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesRaster.RasterWorkspaceFactory");
                    pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                }
                else
                {
                    Type type = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriDataSourcesFile.ShapefileWorkspaceFactory");
                    pWorkspaceFactory = (IWorkspaceFactory)Activator.CreateInstance(type);
                }
            }
            else
            {
                throw new Exception("不支持工作空间" + path + "!");
            }
            return pWorkspaceFactory;
        }

        /// <summary>
        /// 禁用schema锁(和arcmap脱钩操作)
        /// </summary>
        /// <param name="path"></param>
        public static void DisableSchemaLock(string path)
        {
            // Schema locking is controlled on the factory, so the factory picked from the path is
            // enough and no workspace is opened. The cast requires that factory to implement
            // IWorkspaceFactoryLockControl.
            IWorkspaceFactory wf = GetWorkspaceFactory(path, false);
            IWorkspaceFactoryLockControl wflock = (IWorkspaceFactoryLockControl)wf;
            if (wflock.SchemaLockingEnabled)
                wflock.DisableSchemaLocking();
        }


        /// <summary>
        /// 创建SDE链接
        /// </summary>
        /// <param name="dbClient">数据库类型</param>
        /// <param name="ip">数据库主机</param>
        /// <returns>SDE连接的地址</returns>
        private static string CreateInstance(string dbClient, string ip)
        {
            // The match ignores case and finds the word anywhere, so a client string such as
            // "PostgreSQL client" yields "sde:postgresql:" followed by the host; any other client
            // yields an empty string.
            if (dbClient.ToLower().Contains("postgresql"))
            {
                return "sde:postgresql:" + ip;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 打开Arcgis格式的ITable对象
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ITable OpenTable(String data)
        {
            // For "D:\x.gdb\ds\roads", DataPathInfo gives WorkspacePath "D:\x.gdb" and DataName
            // "roads". The dataset segment is not used, because the table is opened by name from
            // the workspace.
            DataPathInfo dataPathInfo = new DataPathInfo(data);
            IFeatureWorkspace pFeatWorksp = (IFeatureWorkspace)OpenWorkspace(dataPathInfo.WorkspacePath);
            return pFeatWorksp.OpenTable(dataPathInfo.DataName);
        }

        /// <summary>
        /// 打开Arcgis格式的要素集
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IFeatureClass OpenFeatureClass(String data)
        {
            // For "D:\shp\roads.shp", WorkspacePath is "D:\shp", an existing folder and so the
            // shapefile factory, and DataName is "roads" without its extension.
            DataPathInfo dataPathInfo = new DataPathInfo(data);
            IFeatureWorkspace pFeatWorksp = (IFeatureWorkspace)OpenWorkspace(dataPathInfo.WorkspacePath);
            return pFeatWorksp.OpenFeatureClass(dataPathInfo.DataName);
        }


        /// <summary>
        /// 打开一个FeatureDataset 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static IFeatureDataset OpenFeatureDataset(String path)
        {
            // An extra last segment named temp is appended so that DataPathInfo treats the whole
            // given path as the folder part. "D:\x.gdb\ds" becomes "D:\x.gdb\ds\temp", which gives
            // WorkspacePath "D:\x.gdb" and DatasetPath "ds". If the path ends at the .gdb itself,
            // DatasetPath stays null.
            path = System.IO.Path.Combine(path, "temp");
            DataPathInfo dataPathInfo = new DataPathInfo(path);
            IFeatureWorkspace pFeatWorksp = (IFeatureWorkspace)OpenWorkspace(dataPathInfo.WorkspacePath);
            return pFeatWorksp.OpenFeatureDataset(dataPathInfo.DatasetPath);
        }
    }
}
