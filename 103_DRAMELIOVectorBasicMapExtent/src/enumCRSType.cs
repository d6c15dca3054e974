using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.BasicMapExtent
{
    /// <summary>
    /// Values are bit flags (GCRS 1, PCRS 2), but the operator compares them with equality, so a
    /// combined value matches neither branch. In enumProjectedReference, UTM is 4 and Unknown is 8.
    /// No case handles Unknown, so a data set with no spatial reference set to Unknown cannot be
    /// checked.
    /// </summary>
    [Flags]
    /// <summary>
    /// 坐标系统类型
    /// </summary>
    public enum enumCRSType
    {
        /// <summary>
        /// 地理坐标系
        /// </summary>
        [Display(Name = "地理坐标系")]
        GCRS= 1, 
         /// <summary>
         /// 投影坐标系
         /// </summary>
        [Display(Name = "投影坐标系")]
        PCRS=1<<1,
    }

    /// <summary>
    /// 地理坐标系统类型
    /// </summary>
    public enum enumGeographicReference
    {
        /// <summary>
        /// WGS1984
        /// </summary>
        [Display(Name = "WGS1984")]
        WGS1984 = 1,//WGS1984
        /// <summary>
        /// CGCS2000
        /// </summary>
        [Display(Name = "CGCS2000")]
        CGCS2000,//CGCS2000
    }

    /// <summary>
    /// 数据坐标系统模式
    /// </summary>
    public enum enumProjectedReference
    {
        /// <summary>
        /// 高斯克吕格投影3度分带
        /// </summary>
        [Display(Name = "高斯克吕格投影3度分带")]
        GaussKruger_3_Degree = 1 ,
        /// <summary>
        /// 高斯克吕格投影6度分带
        /// </summary>
        [Display(Name = "高斯克吕格投影6度分带")]
        GaussKruger_6_Degree,
        /// <summary>
        /// 通用横轴墨卡托投影
        /// </summary>
        [Display(Name = "通用横轴墨卡托投影")]
        UTM=1<<2,
        /// <summary>
        /// 未投影
        /// </summary>
        [Display(Name = "未投影")]
        Unknown = 1 << 3,
    }
}
