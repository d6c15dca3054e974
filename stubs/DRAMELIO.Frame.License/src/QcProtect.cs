// Stand-in for the product's licence client (licence server or dongle, not available here): the protection device
// (dongle) reader. No device is present, so it gives no serial number.
using DRAMELIO.Frame.License.QcNet.通信层;

namespace DRAMELIO.Frame.License
{
    /// <summary>
    /// 加密锁读取
    /// </summary>
    public class QcProtect
    {
        private readonly bool _opened;

        /// <summary>
        /// 创建加密锁读取对象
        /// </summary>
        /// <param name="open">是否立即查找加密锁</param>
        public QcProtect(bool open)
        {
            if (open)
            {
                QcLog.Write("查找加密锁失败：未找到加密锁设备。");
            }
            _opened = false;
        }

        /// <summary>
        /// 获取加密锁序列号；未找到加密锁时为空
        /// </summary>
        public string GetSn()
        {
            if (!_opened)
            {
                QcLog.Write("读取加密锁序列号失败：加密锁未打开。");
            }
            return string.Empty;
        }
    }
}
