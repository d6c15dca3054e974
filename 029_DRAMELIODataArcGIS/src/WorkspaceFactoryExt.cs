/*
 * Opens, creates and unlocks geodatabase workspaces through an IWorkspaceFactory supplied by the
 * caller. OpenOrCreateWorkspace calls OpenWorkspace when the path exists as a file or directory,
 * and CreateWorkspace otherwise. OpenWorkspace uses the path's extension to decide whether to open
 * the path itself or its parent directory. CreateWorkspace first removes any same-named file or
 * empty directory. Errors raised during opening or creation are wrapped in a new Exception that
 * carries the original as its inner exception.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS.Extension;
using System.Diagnostics;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;



namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 工作空间的扩展，工作空间打开与关闭
    /// 
    /// </summary>
     public static class WorkspaceFactoryExt
    {
         /// <summary>
         ///  持续打开锁，允许对数据进行删除
         /// </summary>
         /// <param name="workspaceFactory"></param>
        public static void UnLock(this IWorkspaceFactory workspaceFactory)
        {
            // Every error is swallowed, including a factory that does not implement
            // IWorkspaceFactoryLockControl (the cast then yields null). The caller is never told
            // whether locking was actually disabled.
            try
            {
                IWorkspaceFactoryLockControl workspaceFactoryLockControl =
                    workspaceFactory as IWorkspaceFactoryLockControl;
                // Locking is disabled only when it is currently enabled, so repeated calls do
                // nothing further.
                if (workspaceFactoryLockControl.SchemaLockingEnabled) workspaceFactoryLockControl.DisableSchemaLocking();

            }
            catch
            {
                
            }
            
        }

         /// <summary>
         /// 打开或者创建工作空间
         /// </summary>
         /// <param name="workspacefullName">工作空间文件路径</param>
         /// <param name="workspaceFactory"></param>
         /// <returns></returns>
        public static IWorkspace OpenOrCreateWorkspace(this IWorkspaceFactory workspaceFactory, string workspacefullName)
        {
            
            // An existing path is opened as it is and never overwritten here. A missing path is
            // created, which also creates any missing parent directory.
            if (File.Exists(workspacefullName) || Directory.Exists(workspacefullName))
            { 
                return OpenWorkspace(workspaceFactory, workspacefullName);
            }
            else
            {
                return CreateWorkspace(workspaceFactory,workspacefullName);
            }
        }
        
         /// <summary>
         /// 打开工作空间,如果打开失败抛出异常
         /// </summary>
         /// <param name="workspaceFullName"></param>
         /// <param name="workspaceFactory"></param>
         /// <returns></returns>
        public static IWorkspace OpenWorkspace(this IWorkspaceFactory workspaceFactory, string workspaceFullName)
        {
            if (File.Exists(workspaceFullName)||Directory.Exists(workspaceFullName))
            {
                
                //根据数据的类型进行返回工作空间
                try
                {
                    string extension = Path.GetExtension(workspaceFullName);
                    // A path with no extension, such as C:\data\grid1, is not opened itself; its
                    // parent, C:\data, is opened instead.
                    if (string.IsNullOrWhiteSpace(extension))
                    {
                        string directory = Path.GetDirectoryName(workspaceFullName);
                        //返回地理库
                        return workspaceFactory.OpenFromFile(directory, 0);
                    }
                    
                    
                    // The extension is stripped of its dot, upper-cased and parsed by name into
                    // enumDataSourceFormat. For C:\data\roads.shp the text SHP is parsed. An
                    // unrecognised extension leads to the unsupported-format exception.
                    string formatValue = extension.Substring(1).ToUpper();
                    enumDataSourceFormat dataSourceFormat;
                    if (Enum.TryParse(formatValue, out dataSourceFormat))
                    {

                        // Raster formats and shapefiles are files inside a folder workspace, so
                        // the containing directory is opened; for roads.shp that is C:\data. Any
                        // other recognised format is opened from the full path.
                        if ((enumDataSourceFormat.IMG | enumDataSourceFormat.TIF | enumDataSourceFormat.JPG | enumDataSourceFormat.TIFF
                            | enumDataSourceFormat.GRID | enumDataSourceFormat.BIL).HasFlag(dataSourceFormat)
                            || dataSourceFormat == enumDataSourceFormat.SHP)
                        {
                            string directory = Path.GetDirectoryName(workspaceFullName);
                            return workspaceFactory.OpenFromFile(directory, 0);
                        }
                        else
                        {
                            return workspaceFactory.OpenFromFile(workspaceFullName, 0);

                        }

                    }
                    else
                    {
                        // This exception is caught by the general catch below and rethrown
                        // wrapped, so callers see the open-failure message with this text inside
                        // it.
                        throw new Exception("不支持格式为"+formatValue+"的数据源");

                    }


                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    throw new Exception("工作空间存在,当无法正常打开:" + ex.Message+ ", 位置:" + ex.StackTrace +", 路径:"+workspaceFullName + ",位置:"+ex.StackTrace, ex);

                }
                catch (Exception ex)
                {
                    throw new Exception("工作空间存在,当无法正常打开:" + ex.Message + ", 位置" + ex.StackTrace +",路径:"+workspaceFullName + ",位置:"+ex.StackTrace, ex);

                }
         
        
            }
            else
            {
                // A missing path raises FileNotFoundException outside the try block, so it reaches
                // the caller unwrapped.
                throw new FileNotFoundException("文件" + workspaceFullName + "不存在", workspaceFullName);
            }

        }

         /// <summary>
         /// 创建工作空间
         /// </summary>
         /// <param name="workspacefullName">要创建的工作空间的完整名称，格式为PersonalGDB，filegdb的情况ws.gdb</param>
         /// <param name="workspaceFactory">空间库工作空间工厂对象,FileGDB,PersonalGDB</param>
         /// <returns>如果创建失败抛出异常</returns>
        public static IWorkspace CreateWorkspace(this IWorkspaceFactory workspaceFactory, string workspacefullName)
        {
            // An existing file at the target path is deleted first. If the delete fails, creation
            // stops and the cause is attached.
            if (File.Exists(workspacefullName))
            {
                try
                {
                    File.Delete(workspacefullName);
                }
                catch (Exception ex)
                {
                    throw new Exception("对象"+ workspacefullName+ "已经存在且无法删除,无法创建同名新对象", ex);
                }

            }
            if (Directory.Exists(workspacefullName))
            {
                try
                {
                    // Directory.Delete without the recursive flag removes only an empty directory.
                    // A non-empty one, such as an existing file geodatabase folder, throws and
                    // aborts creation.
                    Directory.Delete(workspacefullName);
                }
                catch (Exception ex)
                {
                    throw new Exception("对象" + workspacefullName + "已经存在且无法删除,无法创建同名新对象", ex);
                }

            }
            //目录
            string directory = Path.GetDirectoryName(workspacefullName);
            // The factory receives the folder and the bare name separately: D:\out\ws.gdb gives
            // the directory D:\out and the name ws.
            string fileName = Path.GetFileNameWithoutExtension(workspacefullName);

            //如果目录不存在创建目录
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (ComReleaser comReleaser=new ComReleaser())
            {
                try
                {
                    // Create returns a name object, not an open workspace. Opening it through
                    // IName gives the IWorkspace that is returned to the caller.
                    IWorkspaceName workspaceName = workspaceFactory.Create(directory, fileName, null, 0);
                    IWorkspace workspace = ((IName)workspaceName).Open() as IWorkspace;
                    return workspace;
                    
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    throw new Exception("创建工作空间对象失败:" + ex.Message, ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("创建工作空间对象失败:" + ex.Message, ex);
                }
                
            }
        }

         /// <summary>
         /// 创建内存工作空间
         /// </summary>
         /// <param name="memoryWorkspaceName"></param>
         /// <returns></returns>
        public static IWorkspace CreateInMemoryWorkspace(this IWorkspaceFactory workspaceFactory,string memoryWorkspaceName= "memoryWorkspace")
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                try
                {
                    // An empty path is passed because an in-memory workspace has no folder; only
                    // the name identifies it.
                    IWorkspaceName workspaceName = workspaceFactory.Create("", memoryWorkspaceName, null, 0); ;

                    IWorkspace workspace = ((IName) workspaceName).Open() as IWorkspace;
                    return workspace;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    throw new Exception("创建工作空间对象失败:" + ex.Message, ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("创建工作空间对象失败:" + ex.Message, ex);
                }
            }

        }



       



    }





}
