/*
 * Defines the shared column names and statistic keys for precision-evaluation tables, and builds
 * empty plane and height tables with a fixed layout. Both tables start with point number, sheet
 * number and an enabled flag. Their own coordinate and difference columns follow, then a remark
 * and two object columns for drawn elements, so code that addresses cells by these constants works
 * on either table. The statistic names are keys into a table's ExtendedProperties, not columns.
 * SheetMethod is a static, process-wide value that starts at None.
 */
using System.Collections.Generic;
using System.Data;
using DRAMELIO.Frame.Precision.Enum;

namespace DRAMELIO.Frame.Precision.Util
{
    /// <summary>
    /// 精度评价数据表管理：表格列名、统计结果名称及平面/高程精度数据表的创建
    /// </summary>
    public static class AccuracyDataManager
    {
        #region 列名

        /// <summary>
        /// 点号
        /// </summary>
        public const string PointNumColumn = "点号";

        /// <summary>
        /// 图幅号
        /// </summary>
        public const string SheetNumColumn = "图幅号";

        /// <summary>
        /// 是否参与精度计算
        /// </summary>
        public const string EnabledPointColumn = "参与计算";

        /// <summary>
        /// 检查点X坐标
        /// </summary>
        public const string CheckPointXCoordinateColumn = "检查点X";

        /// <summary>
        /// 检查点Y坐标
        /// </summary>
        public const string CheckPointYCoordinateColumn = "检查点Y";

        /// <summary>
        /// 检查点高程
        /// </summary>
        public const string CheckPointHCoordinateColumn = "检查点高程";

        /// <summary>
        /// 图上点X坐标
        /// </summary>
        public const string GraphicPointXCoordinateColumn = "图上点X";

        /// <summary>
        /// 图上点Y坐标
        /// </summary>
        public const string GraphicPointYCoordinateColumn = "图上点Y";

        /// <summary>
        /// 图上点高程
        /// </summary>
        public const string GraphicPointHCoordinateColumn = "图上点高程";

        /// <summary>
        /// X较差
        /// </summary>
        public const string XDifferenceColumn = "X较差";

        /// <summary>
        /// Y较差
        /// </summary>
        public const string YDifferenceColumn = "Y较差";

        /// <summary>
        /// 点位误差（平面）
        /// </summary>
        public const string ErrorValueColumn = "点位误差";

        /// <summary>
        /// 高程较差
        /// </summary>
        public const string HeightDifferenceColumn = "高程较差";

        /// <summary>
        /// 备注（粗差等）
        /// </summary>
        public const string RemarkColumn = "备注";

        /// <summary>
        /// 检查点图形元素（点及注记）
        /// </summary>
        public const string CheckPointElementColumn = "CheckPointElement";

        /// <summary>
        /// 图上点图形元素（点及注记）
        /// </summary>
        public const string GraphicPointElementColumn = "GraphicPointElement";

        #endregion

        #region 统计结果名称（数据表ExtendedProperties的键）

        /// <summary>
        /// 检查点数
        /// </summary>
        public const string CheckPointNumName = "检查点数";

        /// <summary>
        /// 中误差
        /// </summary>
        public const string MeanSquareErrorName = "中误差";

        /// <summary>
        /// 粗差数
        /// </summary>
        public const string GrossErrorCountName = "粗差数";

        /// <summary>
        /// 粗差率
        /// </summary>
        public const string GrossErrorRateName = "粗差率";

        /// <summary>
        /// 得分
        /// </summary>
        public const string ScoreName = "得分";

        /// <summary>
        /// 误差不大于允许中误差的点数
        /// </summary>
        public const string GrossErrorCount1Name = "一级误差点数";

        /// <summary>
        /// 误差大于允许中误差、不大于粗差限差的点数
        /// </summary>
        public const string GrossErrorCount2Name = "二级误差点数";

        /// <summary>
        /// 误差大于粗差限差的点数（粗差）
        /// </summary>
        public const string GrossErrorCount3Name = "三级误差点数";

        #endregion

        /// <summary>
        /// 图幅评估方式（导入检查点时设置）
        /// </summary>
        public static EnumSheetMethod SheetMethod { get; set; } = EnumSheetMethod.None;

        #region 创建数据表

        /// <summary>
        /// 创建平面精度数据表
        /// </summary>
        public static DataTable CreatePlaneDataTable()
        {
            // Gives 13 columns: the three leading ones, check and map X/Y, the X and Y
            // differences, the planar error, then the remark and the two element columns.
            return CreateDataTable(CheckPointXCoordinateColumn, CheckPointYCoordinateColumn,
                GraphicPointXCoordinateColumn, GraphicPointYCoordinateColumn,
                XDifferenceColumn, YDifferenceColumn, ErrorValueColumn);
        }

        /// <summary>
        /// 创建高程精度数据表
        /// </summary>
        public static DataTable CreateHeightDataTable()
        {
            // Also 13 columns; the middle block holds the heights of both points and the height
            // difference in place of the X/Y differences and planar error.
            return CreateDataTable(CheckPointXCoordinateColumn, CheckPointYCoordinateColumn, CheckPointHCoordinateColumn,
                GraphicPointXCoordinateColumn, GraphicPointYCoordinateColumn, GraphicPointHCoordinateColumn, HeightDifferenceColumn);
        }

        /// <summary>
        /// 列顺序：点号、图幅号、参与计算、各数值列、备注、图形元素列
        /// </summary>
        private static DataTable CreateDataTable(params string[] valueColumns)
        {
            // Columns are added by name, so valueColumns must not repeat each other or any fixed
            // name, or Add throws a DuplicateNameException.
            var dataTable = new DataTable();
            dataTable.Columns.Add(PointNumColumn, typeof(string));
            dataTable.Columns.Add(SheetNumColumn, typeof(string));
            // Rows made with NewRow start unchecked, so a point takes no part in the calculation
            // until the flag is set to true.
            dataTable.Columns.Add(EnabledPointColumn, typeof(bool)).DefaultValue = false;
            // Numeric values are kept as strings, so readers must parse them before any
            // arithmetic.
            foreach (var column in valueColumns)
                dataTable.Columns.Add(column, typeof(string));
            dataTable.Columns.Add(RemarkColumn, typeof(string));
            // Typed object so a drawn element (point plus label) can be stored with the row
            // without conversion.
            dataTable.Columns.Add(CheckPointElementColumn, typeof(object));
            dataTable.Columns.Add(GraphicPointElementColumn, typeof(object));
            return dataTable;
        }

        #endregion
    }
}
