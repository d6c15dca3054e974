/*
 * Connection modes as single-bit flags: Single is 1 and Network is 2, so a value holding both is
 * 3.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    [System.Flags]
    public enum EnumConnectionType {
        [Display(Name = "单机版", Description = "单机版，连接本地数据库。", GroupName = "连接类型")]
        Single = 1 << 0, //单机版

        [Display(Name = "网络版", Description = "网络版，连接网络数据库，可共享检查方案", GroupName = "连接类型")]
        Network = 1 << 1, //网络版
    }
}
