using System;
using System.Drawing;
using DRAMELIO.Frame.Precision.Enum;

namespace DRAMELIO.Frame.Precision.Util
{
    /// <summary>
    /// 精度评价设置：精度参数、采集方式、点位样式及报告信息（设置窗体修改，统计与导出读取）
    /// </summary>
    public static class AccuracySettingManager
    {
        #region 精度参数

        /// <summary>
        /// 允许中误差（米）
        /// </summary>
        public static double AllowMeanSquareError { get; set; } = 0.5;

        /// <summary>
        /// 粗差限差倍数（粗差限差=倍数×允许中误差）
        /// </summary>
        public static double MeanSquareErrorRate { get; set; } = 2;

        /// <summary>
        /// 允许粗差率
        /// </summary>
        public static double AllowGrossErrorRate { get; set; } = 0.05;

        /// <summary>
        /// 点数阈值：有效点数不大于该值时用平均误差，大于时用中误差（均方根）
        /// </summary>
        public static int PointNumThreshold { get; set; } = 19;

        /// <summary>
        /// 检测标准
        /// </summary>
        public static EnumDetectionMethod DetectionMethod { get; set; } = EnumDetectionMethod.GB24356;

        /// <summary>
        /// 评价方法（高精度/同精度检测）
        /// </summary>
        public static EnumEvaluationMethod EvaluationMethod { get; set; } = EnumEvaluationMethod.Height;

        #endregion

        #region 采集方式

        /// <summary>
        /// 高程采集数据类型
        /// </summary>
        public static EnumDataType CollectDataType { get; set; } = EnumDataType.ALL;

        /// <summary>
        /// 平面采集方式
        /// </summary>
        public static EnumCollectMethod PlaneCollectMethod { get; set; } = EnumCollectMethod.Manual;

        /// <summary>
        /// 高程采集方式
        /// </summary>
        public static EnumCollectMethod HeightCollectMethod { get; set; } = EnumCollectMethod.Auto;

        /// <summary>
        /// 只采集选中的检查点
        /// </summary>
        public static bool CollectSelectPoint { get; set; }

        /// <summary>
        /// DLG高程字段名称
        /// </summary>
        public static string HeightFieldName { get; set; } = "";

        /// <summary>
        /// 最近点搜索距离（米）
        /// </summary>
        public static double NearPointSearchDistance { get; set; } = 5;

        /// <summary>
        /// 点云搜索距离（米）
        /// </summary>
        public static double LasDataSearchDistance { get; set; } = 1;

        #endregion

        #region 点位样式

        /// <summary>
        /// 检查点颜色
        /// </summary>
        public static Color CheckPointColor { get; set; } = Color.Red;

        /// <summary>
        /// 检查点大小
        /// </summary>
        public static double CheckPointSize { get; set; } = 8;

        /// <summary>
        /// 图上点颜色
        /// </summary>
        public static Color GraphicPointColor { get; set; } = Color.Blue;

        /// <summary>
        /// 图上点大小
        /// </summary>
        public static double GraphicPointSize { get; set; } = 8;

        #endregion

        #region 报告信息

        /// <summary>
        /// 项目名称
        /// </summary>
        public static string ProjectName { get; set; } = "";

        /// <summary>
        /// 版本号
        /// </summary>
        public static string VersionNum { get; set; } = "";

        /// <summary>
        /// 比例尺
        /// </summary>
        public static string Scale { get; set; } = "";

        /// <summary>
        /// 数据名称（图幅号）
        /// </summary>
        public static string DataName { get; set; } = "";

        /// <summary>
        /// 检测方法
        /// </summary>
        public static string CheckMethod { get; set; } = "";

        /// <summary>
        /// 长度单位
        /// </summary>
        public static string LengthUnit { get; set; } = "m";

        /// <summary>
        /// 仪器名称
        /// </summary>
        public static string InstrumnetName { get; set; } = "";

        /// <summary>
        /// 仪器编号
        /// </summary>
        public static string InstrumentNum { get; set; } = "";

        /// <summary>
        /// 检查人
        /// </summary>
        public static string Checker { get; set; } = "";

        /// <summary>
        /// 检查日期
        /// </summary>
        public static DateTime CheckTime { get; set; } = DateTime.Today;

        #endregion
    }
}
