namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// Excel文件元数据项关键字类 。
    /// 用于Excel文件结构元数据操作定义中的元数据关键字定位。
    /// </summary>
    public class ExcelMetaDataItemKey
    {
        /// <summary>
        /// 行索引起始位置
        /// </summary>
        public int RowIndex;
        /// <summary>
        /// 列索引起始位置
        /// </summary>
        public int ColIndex;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width;
        /// <summary>
        /// 高度
        /// </summary>
        public int Height;
    }
}
