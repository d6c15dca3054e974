using DRAMELIO.Frame.Base.Helper;

namespace DRAMELIO.Frame.Base.Info
{
    /// <summary>
    /// 本机信息
    /// </summary>
    public class EnvInfo
    {
        #region 系统信息

        /// <summary>
        /// 计算机名称
        /// </summary>
        public static string MachineName => System.Environment.MachineName;

        /// <summary>
        /// 计算机登录账户名
        /// </summary>
        public static string UserName => System.Environment.UserName;

        /// <summary>
        /// Platform
        /// </summary>
        public static string Platform => System.Environment.Is64BitOperatingSystem ? "x64" : "x32";

        /// <summary>
        /// 系统名称(英文)
        /// </summary>
        public static string OsBaseName => OsVersion.GetSystemName();

        /// <summary>
        /// 系统全名
        /// </summary>
        public static string OsFullName => OsBaseName + " " + Platform;

        /// <summary>
        /// .NetFramework版本信息
        /// </summary>
        public static string Framework => System.Environment.Version.ToString();

        /// <summary>
        /// GIS产品名称
        /// </summary>
        public static string BindGisProduct { get; set; }

        /// <summary>
        /// GIS产品版本
        /// </summary>
        public static string BindGisVersion { get; set; }

        /// <summary>
        /// GIS安装目录
        /// </summary>
        public static string BindGisPath { get; set; }

        /// <summary>
        /// GIS标识
        /// </summary>
        public static string GisVersion => BindGisProduct + BindGisVersion;
        #endregion
    }
}
