/*
 * Describes how values are taken from one layer's fields: the layer name, the fields to read, the
 * calculation method, and a percentage and size threshold joined by an or/and flag. All properties
 * have private setters, so values are fixed once the constructor runs.
 */
using DRAMELIO.TS.HouseBuildingAndReference.Enum;
using System.Collections.Generic;

namespace DRAMELIO.TS.HouseBuildingAndReference.Entity
{
    //对指定图层的字段，按照指定方式计算值作为普通字段值。
    public class LayerFieldSourceConfig
    {
        public LayerFieldSourceConfig(
            bool fromCheckData,
            string layerName, List<string> fields, FieldCalculateMethodEnum fieldCalculateMethod,
            double percentageThreshold = -1, double sizeThreshold = -1, bool isOrThresholdRelation = true)
        {
            this.FromCheckData = fromCheckData;
            this.LayerName = layerName;
            // The caller's list is kept by reference, so later changes to it show through Fields.
            this.Fields = fields;
            this.FieldCalculateMethod = fieldCalculateMethod;
            this.PercentageThreshold = percentageThreshold;
            this.SizeThreshold = sizeThreshold;
            this.IsOrThresholdRelation = isOrThresholdRelation;
        }

        //是否来自检查数据
        public bool FromCheckData { get; private set; }
        //图层的名字
        public string LayerName { get; private set; }
        //取值字段
        public List<string> Fields { get; private set; }
        //字段计算方法
        public FieldCalculateMethodEnum FieldCalculateMethod { get; private set; }

        //比例阈值
        public double PercentageThreshold { get; private set; }

        //大小阈值
        public double SizeThreshold { get; private set; }

        //比例阈值和大小阈值之间的逻辑关系是或true，还是且false
        public bool IsOrThresholdRelation { get; private set; }
    }
}
