using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MapNameRef
{
    /// <summary>
    /// 制图字段类型
    /// </summary>
    public enum enumItemType
    {
        /// <summary>
        /// 未定义类型.
        /// </summary>
        [Display(Name = "未定义类型")]
        ItemUndef = 1,

        /// <summary>
        /// 32位整型.
        /// </summary>
        [Display(Name = "32位整型")]
        ItemInt32 = 2,

        /// <summary>
        /// 64位整型.
        /// </summary>
        [Display(Name = "64位整型")]
        ItemInt64 = 4,

        /// <summary>
        /// 单精度浮点型.
        /// </summary>
        [Display(Name = "单精度浮点型")]
        ItemFloat = 8,

        /// <summary>
        /// 双精度浮点型.
        /// </summary>
        [Display(Name = "双精度浮点型")]
        ItemDouble = 16,

        /// <summary>
        /// 字符串类型.
        /// </summary>
        [Display(Name = "字符串")]
        ItemString = 32,

        /// <summary>
        /// 布尔型.
        /// </summary>
        [Display(Name = "布尔型")]
        ItemBool = 64
    }
    /// <summary>
    /// 边缘方向
    /// </summary>
    public enum enumEdgeDirection
    {
        /// <summary>
        /// 半方向
        /// </summary>
        [Display(Name = "半方向")]
        HalfDirection = 1,
        /// <summary>
        /// 全方向
        /// </summary>
        [Display(Name = "全方向")]
        AllDirection = 2,
    }// 边缘方向
    /// <summary>
    /// 制图方向(全方向)
    /// </summary>
    public enum enumMapDirection
    {
        /// <summary>
        /// 东
        /// </summary>
        [Display(Name = "东")]
        E = 1,
        /// <summary>
        /// 东北
        /// </summary>
        [Display(Name = "东北")]
        NE = 2,
        /// <summary>
        /// 北
        /// </summary>
        [Display(Name = "北")]
        N = 4,
        /// <summary>
        /// 西北
        /// </summary>
        [Display(Name = "西北")]
        NW = 8,
        /// <summary>
        /// 西
        /// </summary>
        [Display(Name = "西")]
        W = 16,
        /// <summary>
        /// 西南
        /// </summary>
        [Display(Name = "西南")]
        SW = 32,
        /// <summary>
        /// 南
        /// </summary>
        [Display(Name = "南")]
        S = 64,
        /// <summary>
        /// 东南
        /// </summary>
        [Display(Name = "东南")]
        SE = 128,
        [Display(Name = "西")] Left = W,
        [Display(Name = "西南")] LeftDown = SW,
        [Display(Name = "西北")] LeftUp = NW,
        [Display(Name = "南")] Down = S,
        [Display(Name = "北")] Up = N,
        [Display(Name = "东")] Right = E,
        [Display(Name = "东北")] RightUp = NE,
        [Display(Name = "东南")] RightDown = SE
    }// 制图方向
    /// <summary>
    /// 分比率
    /// </summary>
    [Flags]
    public enum enumMapScale
    {
        /// <summary>
        /// 五十万
        /// </summary>
        [Display(Name = "50万")]
        B = 1,
        /// <summary>
        /// 二十五万
        /// </summary>
        [Display(Name = "25万")]
        C = 2,
        /// <summary>
        /// 十万
        /// </summary>
        [Display(Name = "10万")]
        D = 4,
        /// <summary>
        /// 五万
        /// </summary>
        [Display(Name = "5万")]
        E = 8,
        /// <summary>
        /// 二点五万
        /// </summary>
        [Display(Name = "2.5万")]
        F = 16,
        /// <summary>
        /// 一万
        /// </summary>
        [Display(Name = "1万")]
        G = 32,
        /// <summary>
        /// 五千
        /// </summary>
        [Display(Name = "5千")]
        H = 64,
        /// <summary>
        /// 二千
        /// </summary>
        [Display(Name = "2千")]
        I = 128,
        /// <summary>
        /// 一千
        /// </summary>
        [Display(Name = "1千")]
        J = 256,
        /// <summary>
        /// 五百
        /// </summary>
        [Display(Name = "5百")]
        K = 512,
    }
    /// <summary>
    /// 地球方向
    /// </summary>
    public enum enumEarthDirection
    {
        /// <summary>
        /// 北半球
        /// </summary>
        [Display(Name = "北半球")]
        N = 1,
        /// <summary>
        /// 南半球
        /// </summary>
        [Display(Name = "南半球")]
        S = 2,
    }

    /// <summary>
    /// 图幅分幅类型
    /// </summary>
    public enum enumMapFrameType
    {
        /// <summary>
        /// 正方形分幅
        /// </summary>
        [Display(Name = "正方形分幅")]
        Square = 1,
        /// <summary>
        /// 矩形分幅
        /// </summary>
        [Display(Name = "矩形分幅")]
        Rectangle = 2
    }
    /// <summary>
    /// 图幅范围类型
    /// </summary>
    public enum enumExtensionType
    {
        /// <summary>
        /// 图廓角点中心坐标X最小值
        /// </summary>
        [Display(Name = "图廓角点中心坐标X最小值")]
        Xmin = 1,
        /// <summary>
        /// 图廓角点中心坐标X最大值
        /// </summary>
        [Display(Name = "图廓角点中心坐标X最大值")]
        Xmax = 2,
        /// <summary>
        /// 图廓角点中心坐标Y最小值
        /// </summary>
        [Display(Name = "图廓角点中心坐标Y最小值")]
        Ymin = 4,
        /// <summary>
        /// 图廓角点中心坐标Y最大值
        /// </summary>
        [Display(Name = "图廓角点中心坐标Y最大值")]
        Ymax = 8,
        /// <summary>
        /// 未知
        /// </summary>
        [Display(Name = "未知数据")]
        Unknow = 16,
    }
}
