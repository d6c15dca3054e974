using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;

namespace DRAMELIO.Vector.RepeatFeature
{
    /// <summary>
    /// 要素信息
    /// </summary>
    public class FeatureInfo
    {
        /// <summary>
        /// Holds the layer name so a duplicate pair can be reported by layer after the features
        /// leave the cursor loop.
        /// </summary>
        public string FeatureClassName {  get; set; }
        /// <summary>
        /// 要素ID
        /// </summary>
        public int FeatureId {  get; set; }
        /// <summary>
        /// 几何信息
        /// </summary>
        public string Info { get; set; }
        /// <summary>
        /// 备用几何信息 用于线的头尾互反
        /// </summary>
        public string InfoRemark { get; set; }
        /// <summary>
        /// 字段值
        /// </summary>
        public Dictionary<string,object> FieldValues { get; set; }

    }
}
