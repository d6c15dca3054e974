using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Precision.Enum
{
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum EnumDataType
    {
        /// <summary>
        /// 所有数据
        /// </summary>
        ALL = 0,

        /// <summary>
        /// Dlg数据
        /// </summary>
        DLG = 2,

        /// <summary>
        /// Dem数据
        /// </summary>
        DEM = 4,

        /// <summary>
        /// Lidar数据
        /// </summary>
        LiDAR = 8,

        /// <summary>
        /// 矢量图层（同DLG）
        /// </summary>
        Vector = DLG,

        /// <summary>
        /// 栅格图层（同DEM）
        /// </summary>
        Raster = DEM,

        /// <summary>
        /// 点云/TIN图层（同LiDAR）
        /// </summary>
        TIN = LiDAR
    }

    /// <summary>
    /// 检核方法
    /// </summary>
    public enum EnumDetectionMethod
    {
        /// <summary>
        /// GB24356
        /// </summary>
        [Display(Name = "GB24356")]
        GB24356 = 0,

        /// <summary>
        /// GB18316
        /// </summary>
        [Display(Name = "GB18316")]
        GB18316 = 1
    }

    /// <summary>
    /// 评估方式
    /// </summary>
    public enum EnumEvaluationMethod
    {
        /// <summary>
        /// 高精度
        /// </summary>
        [Display(Name = "高精度")]
        Height = 0,

        /// <summary>
        /// 同精度
        /// </summary>
        [Display(Name = "同精度")]
        Equal = 1
    }

    /// <summary>
    /// 图幅评估方式
    /// </summary>
    public enum EnumSheetMethod
    {
        /// <summary>
        /// 不根据图幅自动生成结果
        /// </summary>
        None,

        /// <summary>
        /// 根据图层根据生成结果作为检查点
        /// </summary>
        ByLayer,

        /// <summary>
        /// 按参考图层分幅（导入检查点时勾选“按图层分幅”，同ByLayer）
        /// </summary>
        RefM = ByLayer,

        /// <summary>
        /// 按坐标，不分幅（同None）
        /// </summary>
        XYM = None
    }

    /// <summary>
    /// 鼠标状态
    /// </summary>
    public enum EnumMouseState
    {
        /// <summary>
        /// 默认状态
        /// </summary>
        Default,

        /// <summary>
        /// 平面精度采集工作状态
        /// </summary>
        PlaneCollect,

        /// <summary>
        /// 高程精度采集工作状态
        /// </summary>
        HeightManualCollect,

        /// <summary>
        /// 画采集范围状态
        /// </summary>
        DrawCollectRange
    }

    
    
    /// <summary>
    /// 采集方式
    /// </summary>
    public enum EnumCollectMethod
    {

        /// <summary>
        /// 自动采集
        /// </summary>
        Auto,

        /// <summary>
        /// 最近点采集
        /// </summary>
        Nearest,

        /// <summary>
        /// 人工(手工利用点工具)采集
        /// </summary>
        Manual,

        /// <summary>
        /// 同名点采集
        /// </summary>
        SamePoint

    }
}
