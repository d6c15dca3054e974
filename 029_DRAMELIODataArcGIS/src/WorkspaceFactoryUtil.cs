/*
 * Turns a data format, a path or a workspace type into an ArcObjects workspace factory. Paths are
 * reduced to their extension, extensions are parsed into enumDataSourceFormat, formats become
 * enumWorkspaceType through ToWorkspaceType, and that type selects a ProgID. The ProgID is
 * resolved by scanning the interop assembly for a class with a matching ProgId attribute, then
 * instantiated with Activator. The two constant flag sets list the raster formats and all formats
 * this component accepts.
 */
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.IO;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// WorkspaceFactory工具类
    /// </summary>
    public static class WorkspaceFactoryUtil
    {
        #region 字段与属性

        /// <summary>
        /// 支持的栅格数据格式
        /// </summary>
        public const enumDataSourceFormat _SupporttedRasterFileFormats = enumDataSourceFormat.IMG |
                                                                         enumDataSourceFormat.TIF |
                                                                         enumDataSourceFormat.JPG |
                                                                         enumDataSourceFormat.TIFF |
                                                                         enumDataSourceFormat.GRID |
                                                                         enumDataSourceFormat.BIL;
        /// <summary>
        /// 支持的数据格式
        /// </summary>
        public const enumDataSourceFormat _SupporttedFormats = enumDataSourceFormat.GDB |
                                                               enumDataSourceFormat.MDB |
                                                               enumDataSourceFormat.SDE |
                                                               enumDataSourceFormat.SHP |
                                                               enumDataSourceFormat.XLS |
                                                               enumDataSourceFormat.XLSX |
                                                               enumDataSourceFormat.IMG |
                                                               enumDataSourceFormat.TIF |
                                                               enumDataSourceFormat.JPG |
                                                               enumDataSourceFormat.TIFF |
                                                               enumDataSourceFormat.GRID |
                                                               enumDataSourceFormat.BIL;

        #endregion

        #region 公开方法
        /// <summary>
        /// 判断数据格式是否支持
        /// </summary>
        /// <param name="format">数据格式</param>
        /// <returns>支持返回true,否则返回false</returns>
        public static bool SupportFormat(enumDataSourceFormat format)
        {
            // HasFlag is true only when every bit of format lies in the supported set, so GDB |
            // SHP passes while a combination with any bit outside the set fails.
            return _SupporttedFormats.HasFlag(format);
        }

        /// <summary>
        /// 生成创建工作占地Factory的ProgID
        /// </summary>
        /// <param name="workspaceType">ArcGIS工作空间类型</param>
        /// <returns>Factory的ProgID</returns>
        public static string GenerateFactoryProgID(enumWorkspaceType workspaceType)
        {
            // Workspace types without a case keep the empty string, which Create turns into a null
            // factory.
            String progID = "";
            switch (workspaceType)
            {
                case enumWorkspaceType.FGDB:
                    progID = "esriDataSourcesGDB.FileGDBWorkspaceFactory";
                    break;
                case enumWorkspaceType.PGDB:
                    progID = "esriDataSourcesGDB.AccessWorkspaceFactory";
                    break;
                case enumWorkspaceType.SDE:
                    progID = "esriDataSourcesGDB.SdeWorkspaceFactory";
                    break;
                case enumWorkspaceType.SHP:
                    progID = "esriDataSourcesFile.ShapefileWorkspaceFactory";
                    break;
                case enumWorkspaceType.Raster:
                    progID = "esriDataSourcesRaster.RasterWorkspaceFactory";
                    break;
                case enumWorkspaceType.MemoryGDB:
                    progID = "esriDataSourcesGDB.InMemoryWorkspaceFactory";
                    break;
                case enumWorkspaceType.EXCEL:
                    progID = "esriDataSourcesOleDB.ExcelWorkspaceFactory";
                    break;
            }
            return progID;
        }

        /// <summary>
        /// 创建工作空间工厂
        /// </summary>
        /// <param name="workspaceType">工作空间类型</param>
        /// <returns>IWorkspaceFactory对象，对应不同的工作空间</returns>
        public static IWorkspaceFactory Create(enumWorkspaceType workspaceType)
        {
            String progID = GenerateFactoryProgID(workspaceType);
            if (String.IsNullOrWhiteSpace(progID)) return null;
            Type factoryType = GetTypeFromProgID(progID);
            // If no class carries the ProgID, factoryType is null and Activator.CreateInstance
            // throws ArgumentNullException rather than returning null.
            return (IWorkspaceFactory)Activator.CreateInstance(factoryType);
        }

        /// <summary>
        /// 按ProgId查找引擎类型（Mono下没有COM注册表，按类的ProgId特性查找）
        /// </summary>
        /// <param name="progID">ProgId</param>
        /// <returns>类型，未找到时为null</returns>
        public static Type GetTypeFromProgID(string progID)
        {
            // Scans every type in the assembly that defines IWorkspaceFactory and returns the
            // first whose ProgIdAttribute value equals progID exactly, case-sensitively; null when
            // none matches.
            return Array.Find(typeof(IWorkspaceFactory).Assembly.GetTypes(), t => Attribute.GetCustomAttribute(t, typeof(System.Runtime.InteropServices.ProgIdAttribute)) is System.Runtime.InteropServices.ProgIdAttribute p && p.Value == progID);
        }

        /// <summary>
        /// 使用工作空间完整路径创建工作空间工厂
        /// </summary>
        /// <param name="workspaceFullName">工作空间的完整路径</param>
        /// <returns>IWorkspaceFactory对象，对应不同的工作空间</returns>
        public static IWorkspaceFactory CreateFromPath(string workspaceFullName)
        {
            if (string.IsNullOrWhiteSpace(workspaceFullName))
            {
                throw new Exception("路径(" + workspaceFullName + ")为空,无法创建IWorkspaceFactory对象");
            }
            string extension = Path.GetExtension(workspaceFullName);
            // Extension-less paths are taken as GRID, so a plain folder path also gets the GRID
            // factory.
            if (string.IsNullOrWhiteSpace(extension))//无后缀名,认为是Grid栅格数据
                return CreateFromFormat(enumDataSourceFormat.GRID);

            // GetExtension keeps the dot and Substring(1) drops it, so roads.shp yields shp.
            String format = extension.Substring(1);
            return CreateFromFormat(format);
        }

        /// <summary>
        /// 使用工作空间格式创建工作空间Factory
        /// </summary>
        /// <param name="format">工作空间的格式</param>
        /// <returns>IWorkspaceFactory对象，对应不同的工作空间</returns>
        public static IWorkspaceFactory CreateFromFormat(string format)
        {
            enumDataSourceFormat f;
            // Parsing uses the upper-cased text, so shp and Shp both map to SHP; text TryParse
            // rejects throws FormatException.
            if (Enum.TryParse<enumDataSourceFormat>(format.ToUpper(), out f))
            {
                return CreateFromFormat(f);
            }
            else
            {
                throw new FormatException("GIS数据IO组件不支持读写" + format + "格式的数据");
            }
        }

        /// <summary>
        /// 使用工作空间格式创建工作空间Factory
        /// </summary>
        /// <param name="format">工作空间的格式</param>
        /// <returns>IWorkspaceFactory对象，对应不同的工作空间</returns>
        public static IWorkspaceFactory CreateFromFormat(enumDataSourceFormat format)
        {
            // The format-to-type mapping comes from the ToWorkspaceType extension, and the type
            // then goes through Create.
            enumWorkspaceType type = format.ToWorkspaceType();
            return Create(type);
        }
        #endregion
    }
}
