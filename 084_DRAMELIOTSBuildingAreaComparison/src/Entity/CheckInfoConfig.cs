using System;
using System.Collections.Generic;
using System.Windows;

namespace DRAMELIO.TS.BuildingAreaComparison.Entity
{
    /// <summary>
    /// SourceConfig is kept as raw text in the syntax shown in its summary and is not parsed in
    /// this class.
    /// </summary>
    public class CheckInfoConfig
    {
        /// <summary>
        /// 检出字段
        /// </summary>
        public string CheckField { get; set; }

        /// <summary>
        /// 检出配置
        /// Add(PRC_TAG_CLASS="A1"|"A2",AreaByInsert,inputPath+"\\"+insert),
                        ///    Add(PRC_TAG_CLASS="A3",AreaByBase,basePath+"\\"+Base)
        /// </summary>
        public string SourceConfig { get; set; }
        
    }

    /// <summary>
    /// Pairs a tag condition, for example PRC_TAG_CLASS="A1"|"A2", with the values computed for
    /// features carrying that tag.
    /// </summary>
    public class SourceConfig
    {
        /// <summary>
        /// 标记属性和标记值,例如：PRC_TAG_CLASS="A1"|"A2"
        /// </summary>
        public string AttributeAndSourceTag { get; set; }

        /// <summary>
        /// 计算公式，例如AreaByInsert,inputPath+"//"insert，AreaByBase，basePath+"//"Base
        /// </summary>
        public List<CalculateValue> Values { get; set; }
    }
    /// <summary>
    /// 图层配置
    /// </summary>
    public class SouceLayerConfig
    {
        /// <summary>
        /// 是否来自检查数据库
        /// </summary>
        public bool FromCheckData { get; set; }

        /// <summary>
        /// 图层名称
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 字段配置
        /// List<字段> FieldCalculateMethodEnum.GeodeArea 面积计算
        /// List<字段,字段值，..> FieldCalculateMethodEnum.Value 值=字段值并...
        /// List<字段,字段...> FieldCalculateMethodEnum.Sum 值 = 字段值求和
        /// </summary>
        public Dictionary<List<string>, FieldCalculateMethodEnum> FieldsConfig { get; set; }
    }
    /// <summary>
    /// 字段值添加方式
    /// </summary>
    public enum FieldCalculateMethodEnum
    {
        /// <summary>
        /// The key list takes a different shape for each method, as shown on FieldsConfig.
        /// </summary>
        GeodeArea,
        Value,
        Sum
    }
    /// <summary>
    /// 计算式
    /// </summary>
    public class CalculateValue
    {
        /// <summary>
        /// 第一项值
        /// </summary>
        public CalculateValue A { get; set; }
        /// <summary>
        /// 第二项值
        /// </summary>
        public CalculateValue B { get; set; }

        /// <summary>
        /// 计算表达式
        /// 值1、值2可以是具体数值和计算式
        /// 0：值
        /// 1：计算公式
        /// </summary>
        public int ValueType { get; set; }

        /// <summary>
        /// 计算符号
        /// 0：加
        /// 1：减
        /// 2：乘
        /// 3：除
        /// </summary>
        public int Symbol { get; set; }

        /// <summary>
        /// 计算数值
        /// </summary>
        public double Value { private get; set; }

        /// <summary>
        /// 数据配置
        /// </summary>
        public SouceLayerConfig souceLayerConfig { get; set; }

        /// <summary>
        /// ValueType 0 returns Value; ValueType 1 combines the evaluated results of A and B,
        /// so nested formulas are evaluated; any other type returns 0.
        /// </summary>
        public double GetValue()
        {
            // These sample objects describe (a + b) / 3 and are not used in the result.
            CalculateValue a = new CalculateValue {ValueType=2,souceLayerConfig= new SouceLayerConfig() };
            CalculateValue b = new CalculateValue{ ValueType = 2, souceLayerConfig = new SouceLayerConfig() };
            CalculateValue ab = new CalculateValue { A = a, B = b, Symbol = 0 };
            CalculateValue C = new CalculateValue { ValueType = 0, Value = 3 };
            CalculateValue abC = new CalculateValue { A = ab, B = C, Symbol = 3 };
            if (this.ValueType == 0)
            {
                return Value;
            }
            else if (this.ValueType == 1)
            {
                switch (this.Symbol)
                {
                    case 0: return A.GetValue() + B.GetValue();
                    case 1: return A.GetValue() - B.GetValue();
                    case 2: return A.GetValue() * B.GetValue();
                    // When B evaluates to 0 this yields Infinity or NaN, since double division does
                    // not throw.
                    case 3: return A.GetValue() / B.GetValue();
                    default: return 0;
                }
            }
            else if (this.ValueType == 2)
            {

            }
            return 0;
        }
    }
    /// <summary>
    /// 错误记录
    /// </summary>
    public class ErrorrRecord
    {
        /// <summary>
        /// 错误关联ID
        /// </summary>
        public List<int> Ids { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public List<string> Messages { get; set; }

        /// <summary>
        /// 错误图形的中心点
        /// </summary>
        public List<Point> CenterPoints { get; set; }

        /// <summary>
        /// CenterPoints starts empty and is not filled from ids, so its count may differ from Ids.
        /// </summary>
        public ErrorrRecord(List<int> ids, List<string> msgs)
        {
            this.Ids = ids;
            this.Messages = msgs;
            this.CenterPoints = new List<Point>();
        }
    }
}
