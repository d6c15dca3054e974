/*
 * Maps Environment.OSVersion to a readable English system name: on Windows NT the major and minor
 * version pick the release, Unix is reported as Linux, MacOSX as macOS, and any other platform
 * falls back to the enum member's name.
 */
using System;

namespace DRAMELIO.Frame.Base.Helper
{
    /// <summary>
    /// 操作系统版本信息
    /// </summary>
    public static class OsVersion
    {
        /// <summary>
        /// 获取操作系统名称（英文），如 Windows 10、Windows 7、Linux
        /// </summary>
        public static string GetSystemName()
        {
            var os = Environment.OSVersion;
            switch (os.Platform)
            {
                case PlatformID.Win32NT:
                    var v = os.Version;
                    // Windows 10 and 11 both report major version 10, so the build number splits
                    // them: 10.0.19045 gives Windows 10, while 10.0.22631 gives Windows 11.
                    if (v.Major == 10) return v.Build >= 22000 ? "Windows 11" : "Windows 10";
                    if (v.Major == 6 && v.Minor == 3) return "Windows 8.1";
                    if (v.Major == 6 && v.Minor == 2) return "Windows 8";
                    if (v.Major == 6 && v.Minor == 1) return "Windows 7";
                    if (v.Major == 6 && v.Minor == 0) return "Windows Vista";
                    if (v.Major == 5 && v.Minor == 2) return "Windows Server 2003";
                    if (v.Major == 5 && v.Minor == 1) return "Windows XP";
                    return "Windows NT " + v;
                case PlatformID.Unix:
                    return "Linux";
                case PlatformID.MacOSX:
                    return "macOS";
                default:
                    return os.Platform.ToString();
            }
        }
    }
}
