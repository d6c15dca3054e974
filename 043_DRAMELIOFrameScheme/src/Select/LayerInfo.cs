using System.Collections.Generic;
using DRAMELIO.Frame.Base.Enum;

namespace DRAMELIO.Frame.Scheme.Select
{
    /// <summary>
    /// 图层模型
    /// </summary>
    public class LayerInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// PID
        /// </summary>
        public string Pid { get; set; }

        /// <summary>
        /// 图层的全名
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// 图层名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 查询条件
        /// </summary>
        public string Where { get; set; }

        /// <summary>
        /// 浏览名
        /// </summary>
        public string BrowseName { get; set; }

        /// <summary>
        /// 空间类型
        /// </summary>
        public EnumGeoType GeoType { get; set; }

        /// <summary>
        /// 是否数据集
        /// </summary>
        public bool IsDataset { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 字段信息列表
        /// </summary>
        public List<FieldInfo> FieldInfos { get; set; }
    }
}
