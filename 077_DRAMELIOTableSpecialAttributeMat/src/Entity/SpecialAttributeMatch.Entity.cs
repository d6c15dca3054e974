using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Table.SpecialAttributeMatch.Entity
{
    /// <summary>
    /// 专题数据行
    /// </summary>
    public class SpecialTopicDataRow
    {
        /// <summary>
        /// 表格行号
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// 专题资料是否已经被匹配
        /// </summary>
        public bool Matched { get; set; }

        /// <summary>
        /// 专题行资料
        /// </summary>
        public Dictionary<string, string> Data { get; set; }

        /// <summary>
        /// 专题资料位置坐标X值
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// 专题资料位置坐标Y值
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Rows built this way have no position: X and Y stay at 0.0, so a row at the origin cannot
        /// be told apart from one without coordinates.
        /// </summary>
        public SpecialTopicDataRow(int rowIndex)
        {
            this.RowIndex = rowIndex;
            // Data starts empty but never null, so callers can add cells without a null check.
            this.Data = new Dictionary<string, string>();
            // Every new row starts unmatched; matching code sets Matched to true once the row has
            // been assigned to a feature.
            this.Matched = false;
        }

        /// <summary>
        /// Used when the thematic row carries a location, for example a row read from vector map
        /// data.
        /// </summary>
        public SpecialTopicDataRow(int rowIndex, double x, double y)
        {
            this.RowIndex = rowIndex;
            this.Data = new Dictionary<string, string>();
            this.Matched = false;
            this.X = x;
            this.Y = y;
        }
    }

    /// <summary>
    /// 数据匹配方式
    /// </summary>
    public enum EnumMatchMethod
    {
        /// <summary>
        /// 精确
        /// </summary>
        [Display(Name = "精确")]
        Precise,

        /// <summary>
        /// 模糊
        /// </summary>
        [Display(Name = "模糊")]
        Vague
    }

    /// <summary>
    /// 专题数据类型
    /// </summary>
    public enum EnumSpecialDataType
    { 
         /// <summary>
         /// 来自于专题资料
         /// </summary>
        [Display(Name = "来自专题资料表格")]
        SpecialDataFromExcel = 1,

         /// <summary>
         /// 来自于矢量数据
         /// </summary>
        [Display(Name = "来自于矢量数据")]
        SpecialDataFromVector = 2
    }
}
