/*
 * Checks contour layers at a sheet edge while allowing the two sheets to use different contour
 * intervals. MatchCheck requires the neighbour to be a contour layer as well and estimates each
 * layer's interval from its elevation values. When the intervals differ, it removes from the layer
 * with the smaller interval the features whose elevation is not a multiple of the larger interval,
 * then runs the normal layer match. MatchCheckFeatures must already be filled, since the interval
 * is read only from features found near the edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    /// <summary>
    /// 等高线匹配检查图层
    /// </summary>
    public class MatchCheckContourFeatureClass : MatchCheckFeatureClass
    {
        /// <summary>
        /// 等高线高程字段名称
        /// </summary>
        public string ContourFieldName { get; private set; }
        /// <summary>
        /// 图层间距
        /// </summary>
        public double Interval { get; private set; }
        /// <summary>
        /// 等高线数值最大值
        /// </summary>
        public double MaxContourValue { get; private set; }
        /// <summary>
        /// 等高线数值最小值
        /// </summary>
        public double MinContourValue { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="featureClass">图层类</param>
        /// <param name="contourFieldName">等高线高程字段名称</param>
        public MatchCheckContourFeatureClass(IFeatureClass featureClass, string contourFieldName)
            : base(featureClass)
        {
            ContourFieldName = contourFieldName;
        }

        /// <summary>
        /// 确定等高线图层等高线间距
        /// </summary>
        public void ParseInterval()
        {
            // The field is looked up once on the class, and the index is reused for every feature.
            int index = this.FeatureClass.FindField(ContourFieldName);
            //等高线高程字段不存在
            if (index < 0) throw new Exception("等高线图层" + (this.FeatureClass as IDataset).Name + "的高程字段" + ContourFieldName + "不存在");
            //用来存放不重复等高线数值
            List<double> allContourValues = new List<double>();

            ///遍历查询到的每个要素，统计其中不重复的等高线值
            foreach (MatchCheckFeature mcf in MatchCheckFeatures)
            {
                //获取等高线值，并转化为double类型
                object value = mcf.Feature.get_Value(index);
                // Values that are null or do not parse are ignored, and duplicates are dropped by
                // exact double comparison.
                string valstr = value == null ? "" : value.ToString();
                double contourVal;
                if (Double.TryParse(valstr, out contourVal))
                {
                    if (!allContourValues.Contains(contourVal))
                        allContourValues.Add(contourVal);
                }
            }

            //统计完成后，先判断等高线数目是否大于2，否则会查询到的等高线要素数据间隔为0
            //如出错：序列中不包含元素
            if (allContourValues.Count < 2)
            {
                // With fewer than two distinct values no gap exists, so 1 is used, and
                // MaxContourValue and MinContourValue keep their previous values.
                Interval = 1;//设置间距为1
            }
            else
            {
                this.MaxContourValue = allContourValues.Max();
                this.MinContourValue = allContourValues.Min();

                //排序
                allContourValues.Sort();
                Dictionary<double, int> allInterval = new Dictionary<double, int>();
                for (int i = 0; i < allContourValues.Count - 1; i++)
                {
                    double cinterval = Math.Abs(allContourValues[i] - allContourValues[i + 1]);
                    allInterval[cinterval] = allInterval.ContainsKey(cinterval) ? allInterval[cinterval] + 1 : 1;
                }
                int maxFrequency = allInterval.Max(p => p.Value);
                // The interval is the most frequent gap between neighbouring sorted values: for 0,
                // 10, 20, 25 the gaps are 10, 10 and 5, giving 10. A tie goes to the first
                // matching gap in the dictionary's enumeration order.
                this.Interval = allInterval.Where(p => p.Value == maxFrequency).FirstOrDefault().Key;//获取出现次数最多的等高线间距
            }
        }

        /// <summary>
        /// 匹配检查
        /// </summary>
        /// <param name="neighborMCFC">匹配检查图层对象</param>
        public override void MatchCheck(MatchCheckFeatureClass neighborMCFC)
        {
            // A neighbour of any other layer type is not checked at all.
            if (neighborMCFC is MatchCheckContourFeatureClass)
            {
                MatchCheckContourFeatureClass neightborMCCFC = neighborMCFC as MatchCheckContourFeatureClass;
                this.ParseInterval();
                neightborMCCFC.ParseInterval();
                
                //当获取的等高线图层数据间隔不同时
                if (!this.Interval.Equals(neightborMCCFC.Interval))
                {
                    // The intervals are compared exactly, and the finer layer is thinned to the
                    // coarser grid. With 10 here and 5 in the neighbour, the neighbour's 5 and 15
                    // contours are dropped before matching.
                    if (this.Interval > neightborMCCFC.Interval)
                    {
                        neightborMCCFC.UpdateFeatures(this.MinContourValue, this.Interval);
                    }
                    else
                    {
                        this.UpdateFeatures(neightborMCCFC.MinContourValue, neightborMCCFC.Interval);
                    }
                }
                base.MatchCheck(neighborMCFC);
            }
        }

        /// <summary>
        /// Elevations that are null, unparsable, zero or negative are kept; only positive values
        /// off the interval grid are removed.
        /// </summary>
        private void UpdateFeatures(double neighborMinElev, double neighborInterval)
        {
            List<MatchCheckFeature> removeResult = new List<MatchCheckFeature>();
            foreach (MatchCheckFeature mcf in this)
            {
                object elevObj = mcf.Feature.GetValue(ContourFieldName);
                string elev = elevObj == null ? "-1" : elevObj.ToString();
                double elevDouble;
                //不匹配的等高线
                if (double.TryParse(elev, out elevDouble))  //过滤0值等高线
                    if (elevDouble > 0)
                    {
                        // Quotient compared with its nearest whole number within a small tolerance,
                        // so with an interval of 2.5 a value of
                        // 7.5 is kept and 8 is removed.
                        double ratio = elevDouble / neighborInterval;
                        if (Math.Abs(ratio - Math.Round(ratio)) > 1e-6)
                        {
                            removeResult.Add(mcf);
                        }
                    }
            }
            // Removal happens after the loop, because changing the list while enumerating it
            // throws.
            foreach (MatchCheckFeature mcf in removeResult)
            {
                this.MatchCheckFeatures.Remove(mcf);
            }
        }
    }
}
