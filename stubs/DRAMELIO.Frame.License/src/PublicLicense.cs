// Stand-in for the product's licence client (licence server or dongle, not available here): the entry that loads a
// licence (file, registry copy, licence server or dongle). Without the server, the dongle and the vendor's key
// nothing can be verified, so the loaded licence refuses every check.
using System;
using System.IO;
using DRAMELIO.Frame.License.QcNet.通信层;

namespace DRAMELIO.Frame.License
{
    /// <summary>
    /// 公共许可入口
    /// </summary>
    public static class PublicLicense
    {
        /// <summary>
        /// 当前许可
        /// </summary>
        public static QcLicense License { get; private set; }

        /// <summary>
        /// 按许可配置文件与许可文件初始许可；许可文件为空时使用授权服务器或加密锁
        /// </summary>
        public static void InitialLicense(string licenseSettingFile, string licFile)
        {
            if (licFile == null)
            {
                License = new QcLicense(LicenseRetCode.ConnectFailed, "无法连接授权服务器或加密锁");
            }
            else if (!File.Exists(licFile))
            {
                License = new QcLicense(LicenseRetCode.NoLicense, "许可文件不存在：" + licFile);
            }
            else
            {
                License = new QcLicense(LicenseRetCode.VerifyFailed, "许可文件签名无法验证：未提供厂商公钥");
            }
        }

        /// <summary>
        /// 按注册表中保存的许可信息初始许可
        /// </summary>
        public static void InitialLicenseByReg(string licenseType, object licenseInfo)
        {
            if (licenseInfo == null)
            {
                License = new QcLicense(LicenseRetCode.NoLicense, "注册表中没有" + licenseType + "许可信息");
            }
            else if (licenseInfo is string)
            {
                License = new QcLicense(LicenseRetCode.ConnectFailed, "无法连接授权服务器：" + licenseInfo);
            }
            else
            {
                License = new QcLicense(LicenseRetCode.VerifyFailed, "许可信息签名无法验证：未提供厂商公钥");
            }
        }
    }

    /// <summary>
    /// 已加载的许可；替身中每项验证都不通过
    /// </summary>
    public class QcLicense
    {
        private readonly LicenseRetCode _code;
        private readonly string _reason;

        internal QcLicense(LicenseRetCode code, string reason)
        {
            _code = code;
            _reason = reason;
        }

        /// <summary>
        /// 验证产品号
        /// </summary>
        public LicenseRetCode CheckProduct(string productName)
        {
            QcLog.Write(string.Format("产品[{0}]许可验证失败：{1}。", productName, _reason));
            return _code;
        }

        /// <summary>
        /// 注册本机
        /// </summary>
        public LicenseRetCode RegsiterPC(bool force)
        {
            QcLog.Write(string.Format("本机注册失败：{0}。", _reason));
            return _code;
        }
    }
}
