using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 栅格像素类型
    /// </summary>
    public enum enumRasterPixelType
    {
        /// <summary>
        /// uchar无符号8位
        /// </summary>
        [Display(Name = "uchar无符号8位")]
        GDT_Byte = 1,
        /// <summary>
        /// ushort无符号16位
        /// </summary>
        [Display(Name = "ushort无符号16位")]
        GDT_UInt16 = 2,
        /// <summary>
        /// short有符号16位
        /// </summary>
        [Display(Name = "short有符号16位")]
        GDT_Int16 = 4,
        /// <summary>
        /// uint32无符号32位
        /// </summary>
        [Display(Name = "uint32无符号32位")]
        GDT_UInt32 = 8,
        /// <summary>
        /// int32有符号32位
        /// </summary>
        [Display(Name = "int32有符号32位")]
        GDT_Int32 = 16,
        /// <summary>
        /// float32浮点32位
        /// </summary>
        [Display(Name = "float32浮点32位")]
        GDT_Float32 = 32,
        /// <summary>
        /// unknown未知类型
        /// </summary>
        [Display(Name = "未知像素类型")]
        GDT_Unknown =64
    }
    /// <summary>
    /// 栅格空间坐标类型
    /// </summary>
    public enum enumRasterSpatialType
    {
        /// <summary>
        /// 未知坐标
        /// </summary>
        [Display(Name = "未知坐标")]
        Unknown = 1,
        /// <summary>
        /// 地理坐标
        /// </summary>
        [Display(Name = "地理坐标")]
        Geographic = 2,
        /// <summary>
        /// 投影坐标
        /// </summary>
        [Display(Name = "投影坐标")]
        Projected = 4,
    }
    /// <summary>
    /// 栅格重采样方法
    /// </summary>
    public enum enumRasterResampleType
    {
        /// <summary>
        /// 最近邻采样
        /// </summary>
        [Display(Name = "最近邻采样")]
        Nearest = 1, 
        /// <summary>
        /// 双线性内插值
        /// </summary>
        [Display(Name = "双线性采样")]
        Blilinear = 2,
        /// <summary>
        /// 三次卷积采样
        /// </summary>
        [Display(Name = "三次卷积采样")]
        Cubic = 4,
        /// <summary>
        /// 众数采样
        /// </summary>
        [Display(Name = "众数采样")]
        Majority = 8,
        /// <summary>
        /// 未知
        /// </summary>
        [Display(Name = "未知")]
        Unknown = 16,
    }
}
