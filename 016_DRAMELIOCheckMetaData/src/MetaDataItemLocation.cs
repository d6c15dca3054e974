using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据项定位信息类 。
    /// </summary>
    public abstract class MetaDataItemLocation
    { }

    /// <summary>
    /// Xml文件元数据项定位类 。
    /// </summary>
    public class XmlMetaDataItemLocation
    {
        /// <summary>
        /// 节点全路径 .
        /// 子节点路径分割符为半角逗号 ‘,’
        /// 属性名用 ‘#’引用
        /// </summary>
        public string NodeFullPath { get; set; }
    }

    /// <summary>
    /// Excel文件元数据项定位类 。
    /// </summary>
    public class ExcelMetaDataItemLocation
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
