// Stand-in for the product's licence client (licence server or dongle, not available here): its result codes. The
// stand-in never returns Success.
namespace DRAMELIO.Frame.License
{
    /// <summary>
    /// 许可验证结果
    /// </summary>
    public enum LicenseRetCode
    {
        Unknown,
        Success,
        NoDevice,
        NoLicense,
        ConnectFailed,
        VerifyFailed
    }
}
