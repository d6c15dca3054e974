namespace DRAMELIO.Data.Entity
{
    /// <summary>
    /// 边界设置参数的显示顺序
    /// </summary>
    public enum enumBoundaryParameterDisplayOrder
    {
        /// <summary>
        /// 边界来源类型
        /// </summary>
        BoundarySourceType = 1,
        /// <summary>
        /// 边界对象
        /// </summary>
        BoundaryObject = 2,
        /// <summary>
        /// 边界数据名称
        /// </summary>
        BoundaryDataName = 3,
        /// <summary>
        /// 边界要素类名称
        /// </summary>
        BoundaryDataFeatureClassName = 4,
        /// <summary>
        /// 边界字段名称
        /// </summary>
        BoundaryDataFieldName = 5,
        /// <summary>
        /// 数据名与字段值映射模板
        /// </summary>
        BoundaryDataFieldValueMappingFile = 6,
        /// <summary>
        /// 边界文件目录
        /// </summary>
        BoundaryFileDirectory = 7,
        /// <summary>
        /// 数据名与边界文件映射模板
        /// </summary>
        BoundaryFileNameMappingFile = 8,
        /// <summary>
        /// 边界文件数据格式
        /// </summary>
        BoundaryFileFormat = 9,
        /// <summary>
        /// 边界文件边界对象
        /// </summary>
        BoundaryFileBoundaryObject = 10,
    }
}
