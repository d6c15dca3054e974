using System.IO;

namespace DRAMELIO.Frame.Evaluate
{
    /// <summary>
    /// 数据信息
    /// </summary>
    public class DataInfo
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName => Path.GetFileNameWithoutExtension(FilePath);
        /// <summary>
        /// 行政区代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 行政区名
        /// </summary>
        public string Name { get; set; }
    }
}
