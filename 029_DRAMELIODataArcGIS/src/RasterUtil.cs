/*
 * Opens a raster file as a RasterData, choosing the workspace factory from an explicit format or
 * from the path's extension. Both overloads open the workspace on the full path and open the
 * dataset named by the last path component. They wrap it, unlock the factory, then let a
 * ComReleaser free the dataset, workspace and factory before forcing a garbage collection. For
 * GRID the format-based overload first swaps the path for the folder holding hdr.adf, found by a
 * recursive search.
 */
using System;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS.Extension;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 栅格数据文件操作的通用类
    /// </summary>
    public static class RasterUtil
    {
        /// <summary>
        /// 打开栅格文件
        /// </summary>
        /// <param name="rasterfullName">
        /// 栅格数据全名,对于数学文件格式为数据文件全名,与拓展名;
        /// 对于Grid格式,传入栅格数据所在目录(要比hdr.adf文件所在目录高一层),如果传入的是hdr.adf文件,则方法将搜寻文件夹
        /// </param>
        /// <param name="dataSourceFormat">栅格文件格式</param>
        /// <returns>RasterData类型的栅格数据对象</returns>
        public static RasterData OpenRaster(string rasterfullName, enumDataSourceFormat dataSourceFormat)
        {
            RasterData r = null;
            try
            {
                if (enumDataSourceFormat.GRID == dataSourceFormat)
                {
                    // For GRID the given path is searched as a directory; the folder holding the
                    // first hdr.adf becomes the workspace path, and its folder name becomes the
                    // dataset name.
                    rasterfullName = FindGridDataPath(rasterfullName);
                    if (null == rasterfullName)
                    {
                        throw new Exception("打开栅格数据失败:打开GRID格式栅格数据,查找hdr.adf文件失败,无法获得其上级文件夹路径");
                    }
                }
                using (ESRI.ArcGIS.ADF.ComReleaser cr = new ESRI.ArcGIS.ADF.ComReleaser())
                {
                    IWorkspaceFactory fact = WorkspaceFactoryUtil.CreateFromFormat(dataSourceFormat);
                    IWorkspace workspace = WorkspaceFactoryExt.OpenWorkspace(fact, rasterfullName);
                    String rasterName = Path.GetFileName(rasterfullName);
                    IRasterDataset rasterDataset = (workspace as IRasterWorkspace).OpenRasterDataset(rasterName);
                    r = new RasterData(rasterDataset);
                    WorkspaceFactoryExt.UnLock(fact);//很激烈的做法,解除文件占用,测试发现,不释放GRID格式,ArcGIS Server与程序无法打开同一目录下的不同数据
                    // ManageLifetime releases these COM objects when the using block is disposed;
                    // RasterData is constructed before that point.
                    cr.ManageLifetime(rasterDataset);
                    cr.ManageLifetime(workspace);
                    cr.ManageLifetime(fact);
                }
                // The forced collection runs after the ComReleaser is disposed, outside the using
                // block.
                GC.Collect();   //解除所有对栅格文件的占用
            }
            catch (Exception ex)
            {
                // Every failure, including the missing-hdr.adf case above, is rethrown as a plain
                // Exception carrying the inner message and stack trace as text; the original type
                // is lost.
                throw new Exception("打开栅格数据失败:" + ex.Message + ",异常位置:" + ex.StackTrace);
            }
            return r;
        }

        /// <summary>
        /// 打开栅格文件
        /// </summary>
        /// <param name="rasterfullName">栅格数据全名</param>
        /// <returns>RasterData类型的栅格数据对象</returns>
        public static RasterData OpenRaster(string rasterfullName)
        {
            RasterData r = null;
            try
            {
                using (ESRI.ArcGIS.ADF.ComReleaser cr = new ESRI.ArcGIS.ADF.ComReleaser())
                {
                    // Without an explicit format the factory comes from the extension; a path with
                    // none gets the GRID factory, but no hdr.adf search is made here.
                    IWorkspaceFactory fact = WorkspaceFactoryUtil.CreateFromPath(rasterfullName);
                    IWorkspace workspace = WorkspaceFactoryExt.OpenWorkspace(fact, rasterfullName);
                    String rasterName = Path.GetFileName(rasterfullName);
                    IRasterDataset rasterDataset = (workspace as IRasterWorkspace).OpenRasterDataset(rasterName);
                    r = new RasterData(rasterDataset);
                    WorkspaceFactoryExt.UnLock(fact);//很激烈的做法,解除文件占用,测试发现,不释放GRID格式,ArcGIS Server与程序无法打开同一目录下的不同数据
                    cr.ManageLifetime(rasterDataset);
                    cr.ManageLifetime(workspace);
                    cr.ManageLifetime(fact);
                }
                GC.Collect();   //解除所有对栅格文件的占用
            }
            catch (Exception ex)
            {
                throw new Exception("打开栅格数据失败:" + ex.Message + ",异常位置:" + ex.StackTrace);
            }
            return r;
        }

        /// <summary>
        /// 传入一个文件夹名称,寻找栅格数据的hdr.adf存储的目录
        /// </summary>
        /// <param name="fullPath">TIF对应的路径</param>
        /// <returns>
        /// 如果文件夹下存在后缀为.adf的文件,且文件名为hdr.adf,返回文件所在的文件夹路径;
        /// 如果未寻找到,返回null.
        /// </returns>
        private static String FindGridDataPath(String fullPath)
        {
            // Searches all subdirectories of fullPath; Directory.GetFiles throws if fullPath is
            // not an existing directory, and OpenRaster's catch rewraps that.
            String[] fileFullNames = System.IO.Directory.GetFiles(fullPath, "*.adf", SearchOption.AllDirectories);
            String folderPath = null;
            String nameNeedToCompare = "hdr.adf";
            //遍历哪些后缀名为*.adf的文件
            foreach (String fileFullName in fileFullNames)
            {
                //获取文件名并转换为大写,以方便字符串比较
                String fileName = Path.GetFileName(fileFullName).ToUpper();
                //判断是否为栅格数据存储信息文件
                if (fileName.Equals(nameNeedToCompare.ToUpper()))
                {
                    // Names are compared upper-cased, so HDR.ADF matches too; the first match in
                    // the order GetFiles returns wins.
                    folderPath = Path.GetDirectoryName(fileFullName);//记录存储文件的目录
                    break;
                }
            }//foreach循环结束
            // Null when no hdr.adf exists; OpenRaster turns that into an exception.
            return folderPath;
        }

    }

}
