// Stand-in for the product's licence client (licence server or dongle, not available here): the decoder of licence
// data.
namespace DRAMELIO.Frame.License.QcNet.协议
{
    /// <summary>
    /// 许可数据解码
    /// </summary>
    public abstract class Coder
    {
        /// <summary>
        /// 从许可数据的指定位置起解码为文本
        /// </summary>
        public abstract string GetEncodingString(byte[] data, int index);
    }
}
