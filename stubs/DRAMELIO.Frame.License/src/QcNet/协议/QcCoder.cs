// Stand-in for the product's licence client (licence server or dongle, not available here): licence data is
// encrypted with the vendor's key, which the stand-in does not have, so it cannot be decoded.
using System;
using DRAMELIO.Frame.License.QcNet.通信层;

namespace DRAMELIO.Frame.License.QcNet.协议
{
    /// <summary>
    /// 许可数据解码（需厂商密钥）
    /// </summary>
    public class QcCoder : Coder
    {
        public override string GetEncodingString(byte[] data, int index)
        {
            const string message = "许可数据解码失败：未提供厂商密钥。";
            QcLog.Write(message);
            throw new InvalidOperationException(message);
        }
    }
}
