/*
 * Extension methods on an ArcObjects ITopology that add feature classes and rules, read rules
 * back, validate the dirty area and collect the errors of one rule. The rule methods cast the
 * topology to ITopologyRuleContainer, the validate methods cast it to IGeoDataset and the error
 * methods cast it to IErrorFeatureContainer, so the object passed must implement each interface
 * that a method uses. The rule-adding overloads ask CanAddRule first and call AddRule only when it
 * agrees. A rule refers to its classes by FeatureClassID, so classes are normally added with
 * AddClass before the rules that name them. The three validate methods all start from the dirty
 * part of the dataset extent and differ only in how that area is cut into envelopes for
 * ValidateTopology.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF;
using DRAMELIO.Data.ArcGIS.Extension;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.AnalysisTools;
namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 拓扑扩展方法
    /// </summary>
    public static class TopologyExt
    {
        /// <summary>
        /// 添加一个规则到拓扑中
        /// </summary>
        /// <param name="topology">要素类所在要素数据集的拓扑</param>
        /// <param name="topologyRule">要添加的规则</param>
        public static void AddRuleToTopology(this ESRI.ArcGIS.Geodatabase.ITopology topology, ESRI.ArcGIS.Geodatabase.ITopologyRule topologyRule)
        {
            // Both arguments are checked before the cast and before the rule's properties are read
            // for messages; a null raises NullReferenceException, not ArgumentNullException.
            if (topology == null || topologyRule == null) throw new NullReferenceException("拓扑对象为空或规则为空");

            //拓扑规则管理
            ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer thisTopologyRuleContainer = (ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer)topology;
            //判断能否添加规则
            if (thisTopologyRuleContainer.get_CanAddRule(topologyRule))
            {
                //添加新规则
                try
                {
                    thisTopologyRuleContainer.AddRule(topologyRule);
                }
                catch (Exception ex)
                {
                    // A failure inside AddRule is wrapped in a plain Exception with the caught
                    // error as InnerException, while a rule refused by CanAddRule raises
                    // ArgumentException below, so callers can tell the two cases apart by type.
                    throw new Exception(string.Format("不能添加拓扑规则(规则类型：{0},规则名称：{1})到拓扑", topologyRule.TopologyRuleType, topologyRule.Name), ex);
                }
            }
            else
            {
                throw new ArgumentException(string.Format("不能添加拓扑规则(规则类型：{0},规则名称：{1})到拓扑", topologyRule.TopologyRuleType, topologyRule.Name));
            }
        }

        /// <summary>
        /// 添加一个拓扑规则
        /// </summary>
        /// <param name="ruleType">规则类型</param>
        /// <param name="ruleName">规则名称</param>
        /// <param name="featureClass">要素类</param>
        /// <param name="topology">拓扑</param>
        public static void AddRuleToTopology(this ESRI.ArcGIS.Geodatabase.ITopology topology, ESRI.ArcGIS.Geodatabase.esriTopologyRuleType ruleType, string ruleName, ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass)
        {
            // Only topology and featureClass are checked; ruleName may be null or repeat an
            // existing name, and GetTopologyRuleByRuleName then returns whichever matching rule
            // the enumeration yields first.
            if (topology == null) throw new NullReferenceException("不能再空拓扑中添加规则");
            if (featureClass == null) throw new NullReferenceException("不能在拓扑中添加空要素类");

            //创建一个拓扑规则
            ESRI.ArcGIS.Geodatabase.ITopologyRule topologyRule = new ESRI.ArcGIS.Geodatabase.TopologyRuleClass();
            // Each call builds a fresh TopologyRuleClass, so no settings carry over from an
            // earlier rule.
            topologyRule.TopologyRuleType = ruleType;//规则类型
            topologyRule.Name = ruleName;//规则名称

            //质检源类ID和子类
            topologyRule.OriginClassID = featureClass.FeatureClassID;
            // A single-class rule: only the origin side is set, and AllOriginSubtypes makes it
            // cover every subtype of the class rather than one chosen subtype.
            topologyRule.AllOriginSubtypes = true;

            //拓扑规则管理
            ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer thisTopologyRuleContainer = (ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer)topology;
            //判断能否添加规则
            if (thisTopologyRuleContainer.get_CanAddRule(topologyRule))
            {
                //添加新规则
                try
                {
                    thisTopologyRuleContainer.AddRule(topologyRule);
                }
                catch (Exception ex)
                {
                    // The message uses the ruleType and ruleName arguments, which are the values
                    // just copied onto the new rule.
                    throw new Exception(string.Format("不能添加拓扑规则(规则类型：{0},规则名称：{1})到拓扑", ruleType, ruleName), ex);
                }
            }
            else
            {
                throw new ArgumentException(string.Format("不能添加拓扑规则(规则类型：{0},规则名称：{1})到拓扑", ruleType, ruleName));
            }
        }

        /// <summary>
        /// 添加一个拓扑规则
        /// </summary>
        /// <param name="ruleType">规则类型</param>
        /// <param name="ruleName">规则名称</param>
        /// <param name="originClass">规则所关联的要素类1</param>
        /// <param name="destinationClass">规则所关联的要素类2</param>
        public static void AddRuleToTopology(this ESRI.ArcGIS.Geodatabase.ITopology topology, ESRI.ArcGIS.Geodatabase.esriTopologyRuleType ruleType, string ruleName, ESRI.ArcGIS.Geodatabase.IFeatureClass originClass, ESRI.ArcGIS.Geodatabase.IFeatureClass destinationClass)
        {
            // Only the topology is checked here; both classes are dereferenced for their
            // FeatureClassID just below.
            if (topology == null) throw new NullReferenceException("拓扑对象为空");

            //创建一个拓扑规则
            ESRI.ArcGIS.Geodatabase.ITopologyRule topologyRule = new ESRI.ArcGIS.Geodatabase.TopologyRuleClass();
            topologyRule.TopologyRuleType = ruleType;//规则类型
            topologyRule.Name = ruleName;//规则名称

            //起始和终止要素类ID和子类
            topologyRule.OriginClassID = originClass.FeatureClassID;
            topologyRule.AllOriginSubtypes = true;
            // The destination side is set the same way as the origin, with all subtypes on both
            // sides; passing one class twice gives a rule whose origin and destination carry the
            // same ID.
            topologyRule.DestinationClassID = destinationClass.FeatureClassID;
            topologyRule.AllDestinationSubtypes = true;

            //拓扑规则管理
            ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer thisTopologyRuleContainer = (ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer)topology;
            //判断能否添加规则
            if (thisTopologyRuleContainer.get_CanAddRule(topologyRule))
            {
                //添加新规则
                try
                {
                    thisTopologyRuleContainer.AddRule(topologyRule);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("不能添加拓扑规则(规则类型：{0},规则名称：{1})到拓扑", ruleType, ruleName), ex);
                }
            }
            else
            {
                // Unlike the other two overloads, a refused rule here raises a plain Exception
                // rather than ArgumentException.
                throw new Exception(string.Format("不能添加拓扑规则(规则类型：{0},规则名称：{1})到拓扑", ruleType, ruleName));
            }
        }
        /// <summary>
        /// 获取拓扑中的所有规则
        /// </summary>
        /// <param name="topology">要素类所在要素数据集的拓扑</param>
        /// <returns>拓扑规则集合</returns>
        public static IList<ESRI.ArcGIS.Geodatabase.ITopologyRule> GetTopologyRules(this ESRI.ArcGIS.Geodatabase.ITopology topology)
        {
            if (topology == null) throw new NullReferenceException("拓扑对象为空");

            // Rules gives an IEnumRule cursor; Next returns null after the last rule, which ends
            // the loop, and no rule is filtered out.
            ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer topologyRuleContainer = (ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer)topology;
            IList<ESRI.ArcGIS.Geodatabase.ITopologyRule> topologyRules = new List<ESRI.ArcGIS.Geodatabase.ITopologyRule>();
            ESRI.ArcGIS.Geodatabase.IEnumRule enumRules = topologyRuleContainer.Rules;
            ESRI.ArcGIS.Geodatabase.IRule rule = enumRules.Next();
            while (rule != null)
            {
                topologyRules.Add(rule as ESRI.ArcGIS.Geodatabase.ITopologyRule);
                rule = enumRules.Next();
            }
            // A topology with no rules gives an empty list, not null.
            return topologyRules;
        }

        /// <summary>
        /// 获取除容差外的拓扑拓扑规则
        /// </summary>
        /// <param name="topology">拓扑对象</param>
        /// <returns>除容差外的拓扑拓扑规则</returns>
        public static IList<ESRI.ArcGIS.Geodatabase.ITopologyRule> GetTopologyRulesExceptTolerance(this ESRI.ArcGIS.Geodatabase.ITopology topology)
        {
            if (topology == null) throw new NullReferenceException("拓扑对象为空");

            ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer topologyRuleContainer = (ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer)topology;
            IList<ESRI.ArcGIS.Geodatabase.ITopologyRule> topologyRules = new List<ESRI.ArcGIS.Geodatabase.ITopologyRule>();
            ESRI.ArcGIS.Geodatabase.IEnumRule enumRules = topologyRuleContainer.Rules;
            ESRI.ArcGIS.Geodatabase.IRule rule = enumRules.Next();
            while (rule != null)
            {
                // The as cast yields null for a rule that is not an ITopologyRule, and the null
                // check on the next line drops it.
                ESRI.ArcGIS.Geodatabase.ITopologyRule temRule = rule as ESRI.ArcGIS.Geodatabase.ITopologyRule;
                // Rules of the cluster-tolerance type are skipped as well; every other rule is
                // kept in enumeration order.
                if (temRule != null && temRule.TopologyRuleType != ESRI.ArcGIS.Geodatabase.esriTopologyRuleType.esriTRTFeatureLargerThanClusterTolerance)
                    topologyRules.Add(rule as ESRI.ArcGIS.Geodatabase.ITopologyRule);
                rule = enumRules.Next();
            }
            return topologyRules;
        }
        /// <summary>
        /// 通过规则名称获取规则对象
        /// </summary>
        /// <param name="topology">拓扑对象</param>
        /// <param name="rulename">规则名称</param>
        /// <returns>规则对象</returns>
        public static ESRI.ArcGIS.Geodatabase.ITopologyRule GetTopologyRuleByRuleName(this ESRI.ArcGIS.Geodatabase.ITopology topology, string rulename)
        {
            if (topology == null) throw new NullReferenceException("拓扑对象为空");

            ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer topologyRuleContainer = (ESRI.ArcGIS.Geodatabase.ITopologyRuleContainer)topology;
            ESRI.ArcGIS.Geodatabase.IEnumRule enumRules = topologyRuleContainer.Rules;
            ESRI.ArcGIS.Geodatabase.IRule rule = enumRules.Next();
            while (rule != null)
            {
                ESRI.ArcGIS.Geodatabase.ITopologyRule temRule = rule as ESRI.ArcGIS.Geodatabase.ITopologyRule;
                // The comparison is ordinal and case-sensitive, and the first match ends the
                // search; a null rulename matches only a rule whose Name is null.
                if (temRule.Name == rulename)
                    return temRule;
                rule = enumRules.Next();
            }
            // Reached when no rule has the name, so callers must check the result for null.
            return null;
        }

        /// <summary>
        /// 一次性验证整个拓扑
        /// </summary>
        /// <param name="topology">拓扑对象</param>
        public static void EntireValidate(this ESRI.ArcGIS.Geodatabase.ITopology topology)
        {
            // The validate methods check only the topology and raise a plain Exception for null,
            // unlike the NullReferenceException used by the rule methods.
            if (topology == null) throw new Exception("拓扑对象为空,无法验证拓扑");

            // The dataset extent is turned into a rectangular polygon because get_DirtyArea takes
            // a polygon, not an envelope.
            ESRI.ArcGIS.Geodatabase.IGeoDataset igeodataset = (ESRI.ArcGIS.Geodatabase.IGeoDataset)topology;
            ESRI.ArcGIS.Geometry.IEnvelope envelope = igeodataset.Extent;
            //创建多边形块
            ESRI.ArcGIS.Geometry.IPolygon polygonblock = new ESRI.ArcGIS.Geometry.PolygonClass();
            ESRI.ArcGIS.Geometry.ISegmentCollection segmentCollection = (ESRI.ArcGIS.Geometry.ISegmentCollection)polygonblock;
            segmentCollection.SetRectangle(envelope);//设置多边形快的范围与TOC->要素类元素范围一致

            // get_DirtyArea keeps only the part of that rectangle still marked dirty; its
            // envelope, not the full extent, is validated in one ValidateTopology call.
            ESRI.ArcGIS.Geometry.IPolygon polygon = topology.get_DirtyArea(polygonblock);
            ESRI.ArcGIS.Geometry.IEnvelope allenvelope = polygon.Envelope;
            ESRI.ArcGIS.Geometry.IEnvelope lastenvelope = topology.ValidateTopology(allenvelope);
        }
        /// <summary>
        /// 按照块的个数分块验证拓扑
        /// </summary>
        /// <param name="topology">拓扑对象</param>
        /// <param name="num">要分成的块的个数，一次分成 n^2个</param>
        public static void BlockValidateByNum(this ESRI.ArcGIS.Geodatabase.ITopology topology, int num)
        {
            if (topology == null) throw new Exception("拓扑对象为空,无法验证拓扑");

            ESRI.ArcGIS.Geodatabase.IGeoDataset igeodataset = (ESRI.ArcGIS.Geodatabase.IGeoDataset)topology;
            ESRI.ArcGIS.Geometry.IEnvelope envelope = igeodataset.Extent;
            string temstr = "LLX:" + envelope.LowerLeft.X + ",LLY:" + envelope.LowerLeft.Y + ".URX:" + envelope.UpperRight.X + ",URY:" + envelope.UpperRight.Y;
            //创建多边形块
            ESRI.ArcGIS.Geometry.IPolygon polygonblock = new ESRI.ArcGIS.Geometry.PolygonClass();
            ESRI.ArcGIS.Geometry.ISegmentCollection segmentCollection = (ESRI.ArcGIS.Geometry.ISegmentCollection)polygonblock;
            segmentCollection.SetRectangle(envelope);//设置多边形快的范围与TOC->要素类元素范围一致

            // The same dirty-area step as EntireValidate, so areas already validated are not
            // revisited.
            ESRI.ArcGIS.Geometry.IPolygon polygon = topology.get_DirtyArea(polygonblock);
            string temstr2 = "LLX:" + polygon.Envelope.LowerLeft.X + ",LLY:" + polygon.Envelope.LowerLeft.Y + ".URX:" + polygon.Envelope.UpperRight.X + ",URY:" + polygon.Envelope.UpperRight.Y;
            // The dirty envelope is split by the Divide extension with the same count on both
            // axes, so num = 3 asks for a 3 by 3 grid.
            List<ESRI.ArcGIS.Geometry.IEnvelope> envelopes = polygon.Envelope.Divide(num, num);//按照块数分块
            foreach (ESRI.ArcGIS.Geometry.IEnvelope item in envelopes)
            {
                // Each block gets its own ValidateTopology call, so the work is done one block at
                // a time in list order.
                topology.ValidateTopology(item);
            }
        }
        /// <summary>
        /// 按照距离分块验证
        /// </summary>
        /// <param name="topology">拓扑对象</param>
        /// <param name="dist">每块的长度，长款单位与空间参考有关</param>
        public static void BlockValidateByDist(this ESRI.ArcGIS.Geodatabase.ITopology topology, double dist)
        {
            if (topology == null) throw new Exception("拓扑对象为空,无法验证拓扑");

            ESRI.ArcGIS.Geodatabase.IGeoDataset igeodataset = (ESRI.ArcGIS.Geodatabase.IGeoDataset)topology;
            ESRI.ArcGIS.Geometry.IEnvelope envelope = igeodataset.Extent;
            string temstr = "LLX:" + envelope.LowerLeft.X + ",LLY:" + envelope.LowerLeft.Y + ".URX:" + envelope.UpperRight.X + ",URY:" + envelope.UpperRight.Y;
            //创建多边形块
            ESRI.ArcGIS.Geometry.IPolygon polygonblock = new ESRI.ArcGIS.Geometry.PolygonClass();
            ESRI.ArcGIS.Geometry.ISegmentCollection segmentCollection = (ESRI.ArcGIS.Geometry.ISegmentCollection)polygonblock;
            segmentCollection.SetRectangle(envelope);//设置多边形快的范围与TOC->要素类元素范围一致
            ESRI.ArcGIS.Geometry.IPolygon polygon = topology.get_DirtyArea(polygonblock);
            // The envelope of the dirty area, not the full extent, is what gets cut into blocks.
            ESRI.ArcGIS.Geometry.IEnvelope allenvelope = polygon.Envelope;
            string temstr2 = "LLX:" + allenvelope.LowerLeft.X + ",LLY:" + allenvelope.LowerLeft.Y + ".URX:" + allenvelope.UpperRight.X + ",URY:" + allenvelope.UpperRight.Y;
            // The spatial reference decides how dist is read: a geographic system scales it by
            // 0.00001, a projected one uses it as given, and any other kind, or none, throws
            // before any validation.
            ESRI.ArcGIS.Geometry.ISpatialReference spatialReference = (topology as ESRI.ArcGIS.Geodatabase.IGeoDataset).SpatialReference;
            if (spatialReference is ESRI.ArcGIS.Geometry.IGeographicCoordinateSystem) //判断是否为地理坐标系，按照像素个数给出的dist大一般来说比较小
                dist = dist * 0.00001;
            else if (!(spatialReference is ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem))
                throw new Exception("拓扑无空间参考，无法分成多个块进行验证");
            //进行分块
            int lblk = (int)((allenvelope.UpperRight.Y - allenvelope.LowerLeft.Y) / dist) + 1;//行
            // Rows and columns are each the floor of the envelope size over dist, plus one.
            // Example: a dirty envelope 250 high and 520 wide with dist 100 gives 2 + 1 = 3 rows
            // and 5 + 1 = 6 columns; one 300 high gives 4 rows. In a geographic system a dist of
            // 1000 becomes 0.01 before this step.
            int cblk = (int)((allenvelope.UpperRight.X - allenvelope.LowerLeft.X) / dist) + 1;//列
            List<ESRI.ArcGIS.Geometry.IEnvelope> envelopes = allenvelope.Divide(lblk, cblk);//按照Dist分块
            foreach (ESRI.ArcGIS.Geometry.IEnvelope item in envelopes)
            {
                // As in BlockValidateByNum, each block is validated by a separate call.
                topology.ValidateTopology(item);
            }
        }
        /// <summary>
        /// 获取某条规则产生的所有错误
        /// </summary>
        /// <param name="topology">拓扑对象</param>
        /// <param name="topologyRule">拓扑规则</param>
        /// <returns>若有错误返回错误几何体集合，没有返回null集合</returns>
        public static IList<ESRI.ArcGIS.Geometry.IGeometry> GetErrorGeometriesForRule(this ESRI.ArcGIS.Geodatabase.ITopology topology, ESRI.ArcGIS.Geodatabase.ITopologyRule topologyRule)
        {
            if (topology == null) throw new NullReferenceException("拓扑对象为空");

            // Created before the query, so a rule with no errors returns this empty list.
            IList<ESRI.ArcGIS.Geometry.IGeometry> geos = new List<ESRI.ArcGIS.Geometry.IGeometry>();
            ESRI.ArcGIS.Geodatabase.IErrorFeatureContainer errorFeatureContainer = (ESRI.ArcGIS.Geodatabase.IErrorFeatureContainer)topology;
            ESRI.ArcGIS.Geodatabase.IGeoDataset geoDataset = (ESRI.ArcGIS.Geodatabase.IGeoDataset)topology;

            ESRI.ArcGIS.Geometry.ISpatialReference spatialReference = (topology as ESRI.ArcGIS.Geodatabase.IGeoDataset).SpatialReference;

            try
            {
                // The last two flags ask for errors and not for exceptions, across the whole
                // dataset extent and in the topology's own spatial reference.
                ESRI.ArcGIS.Geodatabase.IEnumTopologyErrorFeature enumErrorFeature = errorFeatureContainer.get_ErrorFeatures(spatialReference, topologyRule, geoDataset.Extent, true, false);
                ESRI.ArcGIS.Geodatabase.ITopologyErrorFeature topologyErrorFeature = null;
                while ((topologyErrorFeature = enumErrorFeature.Next()) != null)
                {
                    // Each error feature is read through IFeature, and only its Shape is kept; the
                    // list follows the enumerator's order.
                    ESRI.ArcGIS.Geodatabase.IFeature feature = topologyErrorFeature as ESRI.ArcGIS.Geodatabase.IFeature;
                    ESRI.ArcGIS.Geometry.IGeometry geo = feature.Shape;
                    geos.Add(geo);
                }
                return geos;
            }
            catch
            {
                // Any failure during the query or the loop returns null instead of throwing, so
                // callers see three outcomes: a filled list, an empty list, or null.
                return null;
            }
        }
        /// <summary>
        /// 获取某条规则产生的所有错误
        /// </summary>
        /// <param name="topology">拓扑对象</param>
        /// <param name="topologyRule">拓扑规则</param>
        /// <returns>若有错误返回错误要素集合，没有返回null集合</returns>
        public static List<ESRI.ArcGIS.Geodatabase.ITopologyErrorFeature> GetErrorFeaturesForRule(this ESRI.ArcGIS.Geodatabase.ITopology topology, ESRI.ArcGIS.Geodatabase.ITopologyRule topologyRule)
        {
            if (topology == null) throw new NullReferenceException("拓扑对象为空");

            var topologyErrors = new List<ESRI.ArcGIS.Geodatabase.ITopologyErrorFeature>();
            ESRI.ArcGIS.Geodatabase.IErrorFeatureContainer errorFeatureContainer = (ESRI.ArcGIS.Geodatabase.IErrorFeatureContainer)topology;
            ESRI.ArcGIS.Geodatabase.IGeoDataset geoDataset = (ESRI.ArcGIS.Geodatabase.IGeoDataset)topology;

            ESRI.ArcGIS.Geometry.ISpatialReference spatialReference = (topology as ESRI.ArcGIS.Geodatabase.IGeoDataset).SpatialReference;

            try
            {
                ESRI.ArcGIS.Geodatabase.IEnumTopologyErrorFeature enumErrorFeature = errorFeatureContainer.get_ErrorFeatures(spatialReference, topologyRule, geoDataset.Extent, true, false);
                ESRI.ArcGIS.Geodatabase.ITopologyErrorFeature topologyErrorFeature = null;
                while ((topologyErrorFeature = enumErrorFeature.Next()) != null)
                {
                    // The error feature objects themselves are kept, unlike
                    // GetErrorGeometriesForRule, which keeps only their shapes.
                    topologyErrors.Add(topologyErrorFeature);
                }
                return topologyErrors;
            }
            catch
            {
                // Same null-on-failure contract as GetErrorGeometriesForRule.
                return null;
            }
        }

        /// <summary>
        /// 添加一个要素类到拓扑中
        /// </summary>
        /// <param name="ifClass">要素类对象</param>
        /// <param name="topology">拓扑对象</param>
        public static void AddClass(this ESRI.ArcGIS.Geodatabase.ITopology topology, ESRI.ArcGIS.Geodatabase.IFeatureClass ifClass)
        {
            // Null inputs raise a plain Exception here rather than NullReferenceException.
            if (topology == null) throw new Exception("不能在空拓扑中添加要素类");
            if (ifClass == null) throw new Exception("不能在拓扑中添加空要素类");

            try
            {
                // This resolves to ITopology's own five-argument AddClass, not to this
                // two-argument extension, so there is no recursion; every class added this way
                // gets the same fixed weight, rank and notification arguments.
                topology.AddClass(ifClass, 5, 1, 1, false);
            }
            catch (Exception ex)
            {
                // GetName comes from the referenced Extension namespace; the caught error stays
                // available as InnerException.
                throw new Exception("不能添加" + ifClass.GetName() + "到拓扑", ex);
            }
        }
    }
}
