/*
 * Derives query syntax and format information from a workspace path's extension, and makes unique
 * temporary geodatabase names. GetWorkspaceType goes through GetDataSourceFormat, which throws on
 * blank paths, missing extensions and unknown formats. GetQueryFieldNameEncloseSign depends on it
 * and throws in the same cases, whereas GetQueryWildcard returns an empty string for any path it
 * cannot classify.
 */
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.IO;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 工作空间的通用类
    /// </summary>
    public static class WorkspaceUtil
    {
        /// <summary>
        /// 获取查询的通配符
        /// </summary>
        /// <param name="workspaceFullName">工作空间的全路径</param>
        /// <returns>查询是用的通配符</returns>
        public static string GetQueryWildcard(string workspaceFullName)
        {
            // A path without an extension yields an empty string, so Substring is skipped for it.
            string extension = System.IO.Path.GetExtension(workspaceFullName);
            string format = string.IsNullOrEmpty(extension) ? "" : extension.Substring(1);
            enumDataSourceFormat f;
            // Uses the upper-cased extension: .gdb gets %, while .mdb, .shp and .sde get *; any
            // other parsed format gets an empty string.
            if (Enum.TryParse<enumDataSourceFormat>(format.ToUpper(), out f))
            {
                switch (f)
                {
                    case enumDataSourceFormat.GDB:
                        return "%";

                    case enumDataSourceFormat.MDB:
                        return "*";

                    case enumDataSourceFormat.SHP:
                        return "*";

                    case enumDataSourceFormat.SDE:
                        return "*";

                    default:
                        return "";
                }
            }
            // Unparsed extensions, a missing one included, also give an empty string.
            return "";
        }

        /// <summary>
        /// 获取字段名包含字段的两个符号
        /// </summary>
        /// <param name="workspaceFullName">工作空间的完整路径</param>
        /// <param name="leftSign">左符号</param>
        /// <param name="rightSign">右符号</param>
        public static void GetQueryFieldNameEncloseSign(string workspaceFullName, out string leftSign, out string rightSign)
        {
            enumWorkspaceType workspaceType = GetWorkspaceType(workspaceFullName);
            // Personal geodatabases use square brackets, SDE uses no delimiters, and every other
            // workspace type uses double quotes.
            switch (workspaceType)
            {
                case enumWorkspaceType.PGDB:
                    leftSign = "[";
                    rightSign = "]";
                    break;
                case enumWorkspaceType.SDE:
                    leftSign = "";
                    rightSign = "";
                    break;
                default:
                    leftSign = "\"";
                    rightSign = "\"";
                    break;
            }
        }

        /// <summary>
        /// 获取数据路径对应的数据格式类型
        /// </summary>
        /// <param name="workspaceFullName">数据路径</param>
        public static enumDataSourceFormat GetDataSourceFormat(string workspaceFullName)
        {
            if (string.IsNullOrWhiteSpace(workspaceFullName))
            {
                throw new Exception("工作空间路径为空,无法获取工作空间类型");
            }
            string extension = Path.GetExtension(workspaceFullName);
            string format = string.IsNullOrEmpty(extension) ? "" : extension.Substring(1);
            // format is empty when the path has no extension, so that case throws here rather than
            // reaching TryParse.
            if (string.IsNullOrWhiteSpace(format))
            {
                throw new Exception("工作空间后缀为空,无法获取工作空间类型");
            }
            enumDataSourceFormat f;
            // Matching is on the upper-cased extension, so a.Gdb resolves to GDB.
            if (Enum.TryParse<enumDataSourceFormat>(format.ToUpper(), out f))
            {
                return f;
            }
            else throw new Exception(format + "格式的数据不受支持");
        }

        /// <summary>
        /// 获取工作空间类型
        /// </summary>
        /// <param name="workspaceFullName">工作空间路径</param>
        /// <returns>工作空间类型</returns>
        public static enumWorkspaceType GetWorkspaceType(string workspaceFullName)
        {
            enumDataSourceFormat fmt = GetDataSourceFormat(workspaceFullName);
            return fmt.ToWorkspaceType();
        }

        /// <summary>
        /// 获取临时FileGDB的名称，唯一名
        /// </summary>
        /// <returns>临时GDB的名称</returns>
        public static string GetTempGdbName()
        {
            // The name is a, then the 32 hex digits of a new GUID with hyphens removed, then .gdb,
            // so repeated calls give distinct 37-character names.
            return "a" + Guid.NewGuid().ToString().Replace("-", "") + ".gdb";
        }

        /// <summary>
        /// 获取临时MDB的名称
        /// </summary>
        /// <returns>临时MDB的名称</returns>
        public static string GetTempMdbName()
        {
            //将首个字符设为字母,这是ArcGIS地理数据库对于名称的要求,Guid格式的数据可能以数字开头
            return "a" + Guid.NewGuid().ToString().Replace("-", "") + ".mdb";
        }

    }
}
