using System.IO;
using DRAMELIO.Check;
using DRAMELIO.Frame.Utility.Helper;

namespace DRAMELIO.Frame.Check.Instance
{
    /// <summary>
    /// 检查数据源
    /// </summary>
    public class CheckDataSource : ICheckDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="filePath"></param>
        /// <param name="enumCheckDataSourceType"></param>
        /// <param name="format"></param>
        public CheckDataSource(string id, string filePath, enumCheckDataSourceType enumCheckDataSourceType, string format)
        {
            // Every value is fixed here except RelateDataSource, which is the only settable
            // property.
            Id = id;
            Type = enumCheckDataSourceType;
            Format = format;
            FullPath = filePath;
            // The name is the file name without folder or extension, so "C:\data\roads.shp" gives
            // "roads".
            Name = Path.GetFileNameWithoutExtension(filePath);
            // The size is read from the file when the object is built and does not follow later
            // changes to the file.
            Size = new FilePathInfo(filePath).Size;
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// 类型
        /// </summary>
        public enumCheckDataSourceType Type { get; }

        /// <summary>
        /// 格式
        /// </summary>
        public string Format { get; }

        /// <summary>
        /// 大小
        /// </summary>
        public double Size { get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 全路径名
        /// </summary>
        public string FullPath { get; }

        /// <summary>
        /// 关联数据源
        /// </summary>
        public ICheckDataSource RelateDataSource { get; set; }

        /// <summary>
        /// The ID and the type are written with nothing between them, and only a comma before the
        /// path.
        /// </summary>
        public override string ToString()
        {
            // For example, ID "7", type Shape and path "C:\a.shp" give "7Shape,C:\a.shp".
            return string.Format("{0}{1},{2}", Id, Type, FullPath);
        }
    }
}
