/*
 * Builds the program's folder layout and keeps it, along with database paths, connection strings
 * and the globals for the current task, scheme, rule and license, in static properties. Given a
 * project type, the constructor creates a per-user workspace and temp folder plus several folders
 * under the program directory, most with a subfolder named by the type's display name. It then
 * lets an INI setting replace the temp folder and finally works out the product version. Because
 * the constructor assigns these statics, one AppInfo must be built before anything reads
 * WorkspaceDir, ConfigDir, DatabaseDir or the paths derived from them, and building another
 * reassigns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Helper;

namespace DRAMELIO.Frame.Base.Info
{
    /// <summary>
    /// 程序全局常量
    /// </summary>
    public class AppInfo
    {
        /// <summary>
        /// 程序全局变量类构造函数(通过不同的枚举类型来指定相应的工作空间)
        /// </summary>
        /// <param name="enumProjectType">全局路径参数类</param>
        public AppInfo(EnumProjectType enumProjectType)
        {
            #region 初始化用户目录

            // ProjectType must be set first: its DisplayName() names every per-project subfolder
            // below, and GetProductVersion reads it to choose the version format.
            ProjectType = enumProjectType;

            // 1.存储检查方案、任务、表单等参数的路径  eg.) 我的文档\数字城市\数据预检查
            var tempDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\DRAMELIO";
            // The parent folder is created before the per-project folder. Each folder below
            // follows the same pattern of creating it only when it does not yet exist.
            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
            // The trailing backslash is part of the value. Derived paths such as UserDb append a
            // bare file name, e.g. "...\DRAMELIO\<DisplayName>\数据库.db".
            WorkspaceDir = tempDir + "\\" + ProjectType.DisplayName() + "\\";
            if (!Directory.Exists(WorkspaceDir)) Directory.CreateDirectory(WorkspaceDir);

            // 2.临时文件目录 eg.) 本地磁盘(C):\Users\admin\AppData\Local\DRAMELIO\DataCheck\TempData
            tempDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\DRAMELIO";
            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
            // This is only the default temp folder. It is replaced a few lines down when the user
            // setting names a folder that exists.
            TempDataDir = tempDir + "\\" + ProjectType.DisplayName() + "\\";
            if (!Directory.Exists(TempDataDir)) Directory.CreateDirectory(TempDataDir);

            #endregion

            #region 系统文件目录

            // 1.临时文件目录(用户配置) eg.) 本地磁盘(C):\Users\admin\AppData\Local\DRAMELIO\DataCheck\TempData
            string strTempDataDir = IniHelper.GetValue(UserInfo.AppSettingFilePath, "保存", "临时文件文件目录");
            // A missing, empty or non-existent configured folder leaves the default in place,
            // because Directory.Exists returns false for null or empty paths. A configured folder
            // is used as written: it is neither created nor given a trailing backslash.
            if (Directory.Exists(strTempDataDir)) TempDataDir = strTempDataDir;

            // 2.算子配置文件目录
            OperatorFileDir = ApplicationDir + "\\AutoBase\\";
            if (!Directory.Exists(OperatorFileDir)) Directory.CreateDirectory(OperatorFileDir);

            // 3.软件配置目录  eg.) D:\Program\DataCheck\Config
            tempDir = ApplicationDir + "\\Config";
            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
            // ConfigDir is the base for VersionDir and ExportSpatialReference, so it must be
            // assigned before GetProductVersion runs at the end of the constructor.
            ConfigDir = tempDir + "\\" + ProjectType.DisplayName() + "\\";
            if (!Directory.Exists(ConfigDir)) Directory.CreateDirectory(ConfigDir);

            // 4.软件数据库目录  eg.) D:\Program\DataCheck\Database
            tempDir = ApplicationDir + "\\Database";
            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
            // DatabaseDir is the base for LocalDb, TemplateDb and LocalConnectionStr. Those
            // properties only append a file name, which relies on the trailing backslash added
            // here.
            DatabaseDir = tempDir + "\\" + ProjectType.DisplayName() + "\\";
            if (!Directory.Exists(DatabaseDir)) Directory.CreateDirectory(DatabaseDir);

            // 5.授权文件根目录
            tempDir = ApplicationDir + "\\Lic";
            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
            LicDir = tempDir + "\\" + ProjectType.DisplayName() + "\\";
            if (!Directory.Exists(LicDir)) Directory.CreateDirectory(LicDir);

            // 6.软件帮助目录  eg.) D:\Program\DataCheck\Help
            tempDir = ApplicationDir + "\\帮助";
            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
            HelpDir = tempDir + "\\" + ProjectType.DisplayName();
            if (!Directory.Exists(HelpDir)) Directory.CreateDirectory(HelpDir);

            // 7.软件示例目录 eg.) D:\Program\DataCheck\Sample
            SampleDir = ApplicationDir + "\\示例\\";

            // 8.检查模板目录  eg.) D:\Program\DataCheck\Template
            tempDir = ApplicationDir + "\\模板";
            if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
            TemplateDir = tempDir + "\\" + ProjectType.DisplayName() + "\\";
            if (!Directory.Exists(TemplateDir)) Directory.CreateDirectory(TemplateDir);

            #endregion

            // This call must come last because the version is read through VersionDir, which
            // depends on the ConfigDir assigned above.
            ProductVersion = GetProductVersion();   //获取版本
        }

        #region 目录设置

        /// <summary>
        /// 程序目录
        /// </summary>
        public static string ApplicationDir => Application.StartupPath;
        /// <summary>
        /// 工作空间
        /// </summary>
        public static string WorkspaceDir { get; private set; }

        /// <summary>
        /// 本地磁盘(C):\Users\admin\AppData\Local\DRAMELIO\X\TempData
        /// </summary>
        public static string TempDataDir { get; set; }
        /// <summary>
        /// 算子配置文件目录
        /// </summary>
        public static string OperatorFileDir { get; set; }

        /// <summary>
        /// 配置文件夹(本地磁盘(D):\Program\X\Config)(放置注册码、检查项…)
        /// </summary>
        public static string ConfigDir { get; set; }

        /// <summary>
        /// 本地数据库文件夹(本地磁盘(D):\Program\X\Database\X)
        /// </summary>
        public static string DatabaseDir { get; set; }

        /// <summary>
        /// 帮助文件目录
        /// </summary>
        public static string HelpDir { get; set; }

        /// <summary>
        /// 授权文件目录
        /// </summary>
        public static string LicDir { get; set; }

        /// <summary>
        /// log文件夹 (本地磁盘(D):\Program\X\日志)
        /// </summary>
        public static string LogDir => ApplicationDir + "\\日志";

        /// <summary>
        /// 示例目录
        /// </summary>
        public static string SampleDir { get; set; }

        /// <summary>
        /// Style
        /// </summary>
        public static string StyleDir { get; set; }

        /// <summary>
        /// 模板目录
        /// </summary>
        public static string TemplateDir { get; set; }

        /// <summary>
        /// 版本文件目录
        /// </summary>
        public static string VersionDir => ConfigDir + "\\Version\\";

        /// <summary>
        /// 检查方案数据库路径(检查方案.db)
        /// </summary>
        public static string LocalDb => DatabaseDir + "检查方案.db";

        /// <summary>
        /// 模板数据库路径(数据库_模板.db)
        /// </summary>
        public static string TemplateDb => DatabaseDir + "数据库_模板.db";

        /// <summary>
        /// 账户数据库路径(数据库.db)
        /// </summary>
        public static string UserDb => WorkspaceDir + "数据库.db";

        /// <summary>
        /// 日志数据库路径
        /// </summary>
        public static string LogDb => ApplicationDir + "\\日志.db";

        /// <summary>
        /// 临时数据库文件
        /// </summary>
        public static string TempDb { get; set; }

        /// <summary>
        /// 账户全局参数路径(用户全局参数.ini)
        /// </summary>
        public static string UserConfigFile { get => WorkspaceDir + "\\用户全局参数.ini"; }

        /// <summary>
        /// 默认输出空间参考(prj文件路径)
        /// </summary>
        public static string ExportSpatialReference => ConfigDir + "\\默认输出空间参考.prj";

        /// <summary>
        /// 数据库连接字符串
        /// 数据空间检查方案数据库连接字符串
        /// </summary>
        public static string LocalConnectionStr => "Data Source=" + LocalDb + ";Version=3;Pooling = true;";

        /// <summary>
        /// 质检服务数据库连接字符串(用户设置[保存]节的"质检服务数据库连接字符串"，未设置时为本机默认库)
        /// </summary>
        public static string ServiceConnectionStr
        {
            get
            {
                // The INI file is read again on every get with no caching, so a changed setting
                // takes effect on the next read.
                var value = IniHelper.GetValue(UserInfo.AppSettingFilePath, "保存", "质检服务数据库连接字符串");
                // Both a missing key and an empty value fall back to the built-in default
                // connection string.
                return string.IsNullOrEmpty(value) ? "Server=127.0.0.1;Database=dramelio;Uid=root;Pwd=;" : value;
            }
        }

        /// <summary>
        /// 账户数据库连接字符串
        /// </summary>
        public static string UserDbConnectionStr => "Data Source=" + UserDb + ";Version=3;Pooling = true";

        /// <summary>
        /// 日志数据库连接字符串
        /// </summary>
        public static string LogDbConnectionStr => "Data Source=" + LogDb + ";Version=3;Pooling = true";

        /// <summary>
        /// 临时数据库连接字符串
        /// </summary>
        public static string TempDbConnectionStr => "Data Source=" + TempDb + ";Version=3;Pooling=true;";
        #endregion

        #region 属性设置

        /// <summary>
        /// 可执行文件名(不包含拓展名)
        /// </summary>
        public static string ExeName => Path.GetFileNameWithoutExtension(Application.ExecutablePath);

        /// <summary>
        /// 项目类型
        /// </summary>
        public static EnumProjectType ProjectType { get; private set; }

        /// <summary>
        /// 版本号(.X.XXX)
        /// 系统规则版本.算子动态库版本.数据规则版本
        /// </summary>
        public static string ProductVersion { get; private set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        public static EnumProductType ProductType { get; set; }

        /// <summary>
        /// 权限类型
        /// </summary>
        public static EnumPermissionType PermissionType { get; set; }

        /// <summary>
        /// 文件格式
        /// </summary>
        public static EnumFileFormat FileFormat { get; set; }

        /// <summary>
        /// 连接类型(File\Oracle\Mysql)
        /// </summary>
        public static EnumConnectionType ConnectionType { get; set; }

        /// <summary>
        /// 授权类型
        /// </summary>
        public static EnumLicenseType LicenseType { get; set; }

        /// <summary>
        /// 是否为标准版
        /// </summary>
        public static bool IsBaseVersion { get; set; }

        /// <summary>
        /// 是否是规则加密
        /// </summary>
        public static bool IsRuleEncrypt { get; set; }

        /// <summary>
        /// 主窗口标题
        /// </summary>
        public static string Title { get; set; }

        /// <summary>
        /// 启动窗口标题
        /// </summary>
        public static string StartTitle { get; set; }

        /// <summary>
        /// 启动窗口子标题
        /// </summary>
        public static string StartSubTitle { get; set; }

        /// <summary>
        /// 版权信息
        /// </summary>
        public static string Copyright { get; set; }

        /// <summary>
        /// 公司信息
        /// </summary>
        public static string Company { get; set; }

        /// <summary>
        /// 样式颜色
        /// </summary>
        public static Color ThemeColor { get; set; }

        /// <summary>
        /// 当前任务id
        /// </summary>
        public static string CurTaskId { get; set; }

        /// <summary>
        /// 当前任务名
        /// </summary>
        public static string CurTaskName { get; set; }
        /// <summary>
        /// 当前任务对象
        /// </summary>
        public static CheckTask CurCheckTask { get; set; }

        /// <summary>
        /// 当前方案id
        /// </summary>
        public static string CurSchemeId { get; set; }

        /// <summary>
        /// 当前检查方案
        /// </summary>
        public static CheckScheme CurCheckScheme { get; set; }

        /// <summary>
        /// 当前检查对象
        /// </summary>
        public static CheckObject CurCheckObject { get; set; }

        /// <summary>
        /// 当前数据源id
        /// </summary>
        public static string CurDataId { get; set; }

        /// <summary>
        /// 当前检查对象集合
        /// </summary>
        public static List<CheckObject> CurCheckObjects { get; set; }

        /// <summary>
        /// 当前规则id
        /// </summary>
        public static string CurRuleId { get; set; }

        /// <summary>
        /// 当前规则类
        /// </summary>
        public static CheckRule CurRule { get; set; }

        /// <summary>
        /// 授权状态(是否已授权)
        /// </summary>
        public static bool LicenseState { get; set; }

        #endregion

        #region 获取版本信息

        /// <summary>
        /// 获取产品版本
        /// </summary>
        /// <returns></returns>
        private static string GetProductVersion()
        {
            // A missing version subfolder makes Directory.GetFiles throw inside GetMaxVersion.
            // That exception lands in the catch below, so the whole version becomes the fallback
            // text rather than a partial number.
            try
            {
                string coreDir = VersionDir + "\\System";           //系统规则版本目录
                string opDir = VersionDir + "\\Operator";           //算子动态库版本目录
                string dataDir = VersionDir + "\\Scheme";             //数据规则版本目录

                // When the Version folder itself is absent, this returns a different fallback text
                // from the one in the catch block, without reading any subfolder.
                if (!Directory.Exists(VersionDir))
                {
                    return "未知版本";
                }

                //获取最大版本
                string version = GetMaxVersion(coreDir) + "." + GetMaxVersion(opDir) + "." + GetMaxVersion(dataDir); //版本号 = 系统规则版本.算子动态库版本.数据规则版本

                // For this project type, only the system-rule part is kept and the other two parts
                // are discarded.
                if (ProjectType == EnumProjectType.TS)    //授时
                {
                    version = GetMaxVersion(coreDir);
                }

                version = "V" + version.Replace("V", "").Replace("v", "").Replace(" ", "").Trim('.');
                return version;
            }
            catch (System.Exception ex)
            {
                // The error is only written to the console, and the caller receives the fallback
                // text instead of an exception.
                Console.WriteLine("获取版本异常:" + ex.Message);
                return "未知";
            }

        }

        /// <summary>
        /// 获取单个目录版本
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        private static string GetMaxVersion(string dir)
        {
            List<string> versionInfo = new List<string>();
            // Only .txt files directly in the folder count, and the version is each file's name
            // without its extension. The file contents are never read.
            List<string> txtFiles = Directory.GetFiles(dir, "*.txt", SearchOption.TopDirectoryOnly).ToList();
            foreach (string fileName in txtFiles)
            {
                versionInfo.Add(Path.GetFileNameWithoutExtension(fileName));
            }

            // The order comes entirely from CompareStringExComparer, so the version treated as
            // highest is whichever name that comparer sorts last.
            versionInfo.Sort(new CompareStringExComparer());
            // An empty folder yields "0", so that part of the combined version reads as 0 instead
            // of being left out.
            if (versionInfo.Count > 0) return versionInfo.Last();
            return "0";
        }

        #endregion
    }
}
