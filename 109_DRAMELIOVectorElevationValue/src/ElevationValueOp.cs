/*
 * Checks contour elevation values in one feature layer and records inconsistencies as check
 * records. Execute parses each rule's parameters and runs ElevationValueCheckFunc, which validates
 * the layer and opens its workspace before calling CheckValue. CheckValue gathers the elevations
 * of intermediate and index contours and derives or keeps the contour interval. It then reports
 * gaps in the sorted elevation sequence and matches each feature's elevation against its contour
 * type code. The interval and the index-contour multiplier (scnum) are shared fields, so Getelev
 * must run before CheckGBtoValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.PriorCheck;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Vector.ElevationValue
{
    /// <summary>
    /// 高程值检查
    /// </summary>
    [Operator("王晓明", "高程值检查", "78A07746-2501-4158-85EC-DF0DF9522CEC", "F01", "/", Category = "属性值对比", Remark = "检查等高线高程值的正确性")]
    [Version("王晓明", "20220506", "修改非递变高程值计算错误问题")]
    [Version("王晓明", "20220510", "修改问题:当高程字段为double型，读取高程值存在小数点，造成异常报错")]
    public class ElevationValueOp : CheckOperator
    {
        #region  参数设置

        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集", enumParameterType.DatasetObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.GeoFeatureLayer)]
        public GeoObjectValue CheckObject { get; set; }

        [Parameter("高程值字段", typeof(string), "常规设置", "设置高程值的属性字段", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue("ELEV")]
        public string ElevationField { get; set; }

        /// <summary>
        /// Zero means the interval is inferred in Getelev as the most frequent gap between distinct
        /// elevations. The inferred value is written back to this property and used by both later
        /// checks.
        /// </summary>
        [Parameter("等高距", typeof(double), "常规设置", "设置等高线的等高距。默认值为0，系统自动判断等高距", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(0d)]
        public double ContourInterval { get; set; }

        [Parameter("等高线分类字段", typeof(string), "常规设置", "设置等高线分类字段", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [ParameterDefaultValue("GB")]
        public string TypeField { get; set; }

        /// <summary>
        /// Each code parameter is one comma-separated string, and membership is tested with string
        /// Contains against the whole string rather than against split items.
        /// </summary>
        [Parameter("首曲线代码", typeof(string), "常规设置", "设置首曲线代码", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue("710101,710201,710301,730101")]
        public string Intermediate_Contour { get; set; }

        [Parameter("计曲线代码", typeof(string), "常规设置", "设置计曲线代码", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterDefaultValue("710102,710202,710302,730102")]
        public string Index_Contour { get; set; }

        [Parameter("间曲线代码", typeof(string), "常规设置", "设置间曲线代码", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 4)]
        [ParameterDefaultValue("710103,710203,710303,730103")]
        public string Half_Interval_Contour { get; set; }

        [Parameter("助曲线代码", typeof(string), "常规设置", "设置助曲线代码", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 5)]
        [ParameterDefaultValue("710104")]
        public string Extra_Contour { get; set; }

        #endregion

        #region 变量
        /// <summary>
        /// Multiplier giving the index-contour spacing as ContourInterval * scnum; Getelev sets it
        /// to 4 when the interval is 2.5 and to 5 otherwise.
        /// </summary>
        int scnum = 5;
        protected float _currentProgress;
        
        /// <summary>
        /// The setter clamps to 0..100, so -5 stores 0 and 150 stores 100; the accumulated
        /// increments in CheckGBtoValue cannot push the logged progress past 100.
        /// </summary>
        protected float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                if (value < 0) _currentProgress = 0;
                if (value > 100) _currentProgress = 100;
                if (value >= 0 && value <= 100) _currentProgress = value;
            }
        }

        /// <summary>
        /// Pairs an object id, kept as text, with an elevation.
        /// </summary>
        public class OIDInfo
        {
            public string ObjectID { get; set; }
            public double Height { get; set; }
        }

        #endregion
        /// <summary>
        /// Returns false if the prior data check fails or the workspace cannot be opened, and true
        /// once the checks have run. Faults found by the checks go to RecordCollection and do not
        /// affect the return value.
        /// </summary>
        protected virtual bool ElevationValueCheckFunc()
        {
            if (!CheckDataValidity())
                return false;

            IWorkspace iws = null;
            IWorkspace iws_SDE = null;
            try
            {
                IWorkspaceFactory iwf = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                iws = DRAMELIO.Data.ArcGIS.WorkspaceFactoryExt.OpenWorkspace(iwf, CurrentCheckDataSource.FullPath);
                iws_SDE = DRAMELIO.Data.ArcGIS.WorkspaceFactoryExt.OpenWorkspace(iwf, CurrentCheckDataSource.FullPath);
                // The factory is unlocked and released right after opening; the opened workspaces
                // stay in use until the release step at the end.
                DRAMELIO.Data.ArcGIS.WorkspaceFactoryExt.UnLock(iwf);
                if (iwf != null)
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(iwf);
            }
            catch (Exception ex)
            {
                // A failed open is logged as a critical abnormal end at progress 95, and returning
                // false makes Execute write the fallback log record.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.异常结束, enumMessageType.Critical, ex.Message, 95);
                return false;
            }
            CurrentProgress = 10;
            IFeatureClass ifc = null;
            string whereCause = null;
            #region 1:初始化环境
            foreach (GeoObjectValue.DatasetObjectValue pDatasetObject in CheckObject.DatasetObjects)
            {
                ifc = iws.OpenFeatureClass(pDatasetObject.Name);
                whereCause = pDatasetObject.Wherecause;
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正在执行, enumMessageType.Info, "检查数据初始化完成", (int)CurrentProgress);
            #endregion

            #region 2:高程值正确性检查

            // Runs both elevation checks on the feature class opened above, filtered by its
            // dataset where clause.
            CheckValue(ifc, whereCause);
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正在执行, enumMessageType.Info, "检查结束，下一步记录写入数据库", 95);
            #endregion

            #region 3:释放对象
            if (iws != null)
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(iws);
            if (iws_SDE != null)
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(iws_SDE);
            #endregion

            return true;
        }

        #region 核心算法
        /// <summary>
        /// 获取外图框多边形
        /// </summary>
        /// <param name="pFeatureCs">图框</param>
        /// <param name="pWhereCause">过滤条件</param>
        /// <returns></returns>
        public IList<IPolygon> GetFramPolygon(IFeatureClass pFeatureCs, string pWhereCause)
        {
            IList<IPolygon> _polygonElements = new List<IPolygon>();
            IQueryFilter pQueryFilter = new QueryFilterClass();
            pQueryFilter.WhereClause =pWhereCause;
            foreach (IFeature tTempFeat in pFeatureCs.QueryFeature(pQueryFilter, true))
            {
                ISegmentCollection tRing;
                IGeometryCollection tPolygon = new PolygonClass();
                // Type.Missing fills the optional before/after arguments so the ring is appended
                // at the end of the polygon.
                object obj = Type.Missing;
                tRing = new RingClass();
                tRing.AddSegmentCollection(tTempFeat.Shape as ISegmentCollection);
                tPolygon.AddGeometry(tRing as IGeometry, ref obj, ref obj);
                _polygonElements.Add(tPolygon as IPolygon);
            }
           
            return _polygonElements;
        }

        /// <summary>
        /// 等高线检查算法
        /// </summary>
        /// <param name="CFeatureClass">等高线要素类</param>
        /// <param name="CWhereCause">过滤条件</param>
        public void CheckValue(IFeatureClass CFeatureClass, string CWhereCause)
        {
            List<double> elev_list = GetUniqueValue(CFeatureClass, CWhereCause);
            Getelev(CFeatureClass, elev_list);
            CurrentProgress += 20;
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正在执行, enumMessageType.Info, "等高距检查结束", (int)CurrentProgress);
            CheckGBtoValue(CFeatureClass, CWhereCause);
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正在执行, enumMessageType.Info, "高程值与等高线类型代码匹配检查结束", 90);
        }

        /// <summary>
        /// 读取等高线高程字段值
        /// </summary>
        /// <param name="pFeatureCs"></param>
        /// <param name="pWhereCause"></param>
        /// <returns></returns>
        private List<double> GetUniqueValue(IFeatureClass pFeatureCs, string pWhereCause)
        {
            List<double> elevValueList = new List<double>();
            IQueryFilter pQueryFilter = new QueryFilterClass();
            pQueryFilter.WhereClause = pWhereCause;
            try
            {
                IFields pFields = pFeatureCs.Fields;
                int i_ELEV = pFields.FindField(ElevationField);
                int i_GB = pFields.FindField(TypeField);
                double d = double.MinValue;
                foreach (IFeature tTempFeat in pFeatureCs.QueryFeature(pQueryFilter, true))
                {
                    if (double.TryParse(tTempFeat.get_Value(i_ELEV).ToString(), out d))
                    {
                        string gbvalue = tTempFeat.get_Value(i_GB).ToString();
                        string objid = tTempFeat.get_Value(tTempFeat.Fields.FindField("OBJECTID")).ToString();
                        if (Intermediate_Contour.Contains(gbvalue) || Index_Contour.Contains(gbvalue))
                        {
                            elevValueList.Add(d);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message carries the original
                // message and stack trace.
                throw new Exception("执行失败:" + ex.Message + "位置:" + ex.StackTrace);
            }

            return elevValueList;
        }


        /// <summary>
        /// Sorts the distinct elevations, infers the interval if none was set, picks scnum, and
        /// passes the sorted list on to the gap check. Example: elevations 100, 110, 120 and 140
        /// give gaps 10, 10 and 20, so the interval becomes 10 with count 2.
        /// </summary>
        private void Getelev(IFeatureClass tFeatureClass, List<double> pElevlist)
        {
            List<double> sortelevlist = pElevlist.Distinct().ToList();
            sortelevlist.Sort();
            if (ContourInterval == 0)
            {
                List<double> difflist = new List<double>();
                // With fewer than two distinct elevations difflist stays empty, so ContourInterval
                // remains 0.
                for (int i = 0; i < sortelevlist.Count - 1; i++)
                {
                    difflist.Add(Math.Abs(sortelevlist[i] - sortelevlist[i + 1]));
                }
                List<double> distincetlist = difflist.Distinct().ToList();
                int maxcount = 0;
                foreach (var item in distincetlist)
                {
                    int count = 0;
                    foreach (var item1 in difflist)
                    {
                        if (item1 == item)
                        {
                            count++;
                        }
                    }
                    // Strict greater-than keeps the first gap value reached in a tie, and distinct
                    // gaps are visited in the order they first appear along the sorted list.
                    if (count > maxcount)
                    {
                        maxcount = count;
                        ContourInterval = item;
                    }
                }
            }
            // An interval of 2.5 puts index contours every 10 units (2.5 * 4); any other interval
            // uses five steps, for example 10 * 5 = 50.
            if (ContourInterval == 2.5)
            {
                scnum = 4;
            }
            else
            {
                scnum = 5;
            }
            CheckContourErr(tFeatureClass, sortelevlist);
        }

        /// <summary>
        /// Expects an ascending list. Every neighbouring pair whose difference is not exactly
        /// ContourInterval gets one logical-consistency record without geometry. For example, 100,
        /// 110 and 130 with interval 10 report only the pair 100 and 130.
        /// </summary>
        private void CheckContourErr(IFeatureClass tFeatureClass, List<double> pElevValuelist)
        {
            List<double> listelev = new List<double>();
            for (int i = 0; i < pElevValuelist.Count - 1; i++)
            {
                double difer = pElevValuelist[i + 1] - pElevValuelist[i];
                // The comparison uses exact floating-point equality, so a gap that differs from
                // the interval by any amount is reported.
                if (difer != ContourInterval)
                {
                    double smallelev = pElevValuelist[i];
                    double bigElev = pElevValuelist[i + 1];
                    listelev.Add(smallelev);
                    listelev.Add(bigElev);

                }
            }
            // listelev holds the lower and upper value of each reported pair side by side, so
            // stepping by two pairs them up again.
            for (int j = 0; j < listelev.Count; j = j + 2)
            {
                string errormsg = string.Format("检查数据集{0}中{1}和{2}非递变", ((IDataset)tFeatureClass).Name, listelev[j], listelev[j + 1]);
                CheckRecord checkrecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.检测, enumFaultType.逻辑一致性错误, errormsg, 1, null);
                RecordCollection.Add(checkrecord);
            }
            return;
        }

        /// <summary>
        /// Checks every filtered feature's type code against the contour class implied by its
        /// elevation and reports mismatches with the feature's shape. Features whose code is in
        /// none of the four lists are never reported.
        /// </summary>
        private void CheckGBtoValue(IFeatureClass pFeatureCs, string pWhereCause)
        {
            IQueryFilter pQueryFilter = new QueryFilterClass();
            pQueryFilter.WhereClause = pWhereCause;
            try
            {
                IFields pFields = pFeatureCs.Fields;
                int i_ELEV = pFields.FindField(ElevationField);
                int i_GB = pFields.FindField(TypeField);
                int count = 0;
                int totalcount = pFeatureCs.FeatureCount(pQueryFilter);
                foreach (IFeature tTempFeat in pFeatureCs.QueryFeature(pQueryFilter, true))
                {
                    count++;
                    // Each feature adds 60 / totalcount, so a full pass adds about 60 points on
                    // top of the earlier progress.
                    CurrentProgress += (float)(60d / totalcount);
                    // Every 5000 features the count is logged and a garbage collection is forced.
                    if (count % 5000 == 0)
                    {
                        Log(enumOperatorState.正在执行, enumMessageType.Info, "已检查等高线要素个数: " + count.ToString(), (int)CurrentProgress);
                        GC.Collect();
                    }
                    bool flag = false;
                    double d = 0;
                    // An empty elevation value leaves d at 0, and 0 is a multiple of every
                    // spacing, so such a feature is expected to carry an index code.
                    if (tTempFeat.get_Value(i_ELEV).ToString() != string.Empty)
                    {
                        d = Convert.ToDouble(tTempFeat.get_Value(i_ELEV));
                    }
                    string gbvalue = tTempFeat.get_Value(i_GB).ToString();
                    if (Intermediate_Contour.Contains(gbvalue) || Index_Contour.Contains(gbvalue) || Half_Interval_Contour .Contains(gbvalue)|| Extra_Contour.Contains(gbvalue))
                    {
                        // The most specific class is tested first. With interval 10 and scnum 5:
                        // 150 must be an index code, 120 an intermediate code, 125 a half-interval
                        // code, 122.5 an extra code, and 121 is reported whatever its code.
                        if (d % (ContourInterval * scnum) == 0)
                        {
                            if (!Index_Contour.Contains(gbvalue))
                            {
                                flag = true;
                            }
                        }
                        else if (d % ContourInterval == 0)
                        {
                            if (!Intermediate_Contour.Contains(gbvalue))
                            {
                                flag = true;
                            }
                        }
                        else if (d % (ContourInterval / 2) == 0)
                        {
                            if (!Half_Interval_Contour.Contains(gbvalue))
                            {
                                flag = true;
                            }
                        }
                        else if (d % (ContourInterval / 4) == 0)
                        {
                            if (!Extra_Contour.Contains(gbvalue))
                            {
                                flag = true;
                            }
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    // The record text includes the dataset name, the OID, the elevation read, and
                    // the type code.
                    if (flag == true)
                    {
                        string errormsg = string.Format("检查数据集{0}中要素(OID={1})的高程值:{2}与GB={3}不匹配", ((IDataset)pFeatureCs).Name, tTempFeat.OID, d, gbvalue);
                        CheckRecord checkrecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.检测, enumFaultType.逻辑一致性错误, errormsg, 1, tTempFeat.Shape);
                        RecordCollection.Add(checkrecord);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("执行失败:" + ex.Message + "位置:" + ex.StackTrace);
            }

        }
        #endregion
        #region 过程方法
        /// <summary>
        /// Runs the shared prior check on the configured layers. Its records are always added to
        /// RecordCollection, and its consistency result is returned unchanged.
        /// </summary>
        protected virtual bool CheckDataValidity()
        {
            CheckRecordCollection records = new CheckRecordCollection();
            bool hasConsisent;
            GeoObjectValue consistentChecklayers;
            hasConsisent = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource,
                CurrentCheckRule, ref records, out consistentChecklayers, false);
            RecordCollection.Add(records);
            if (hasConsisent)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 检查框架实现
        /// <summary>
        /// A rule counts as valid exactly when its parameters parse; the error text comes from
        /// ParseRuleParameter.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            //规则参数的解析
            if (ParseRuleParameter(checkRule, out error_msg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Processes the rules one at a time against a single data source. Each rule's records are
        /// written and cleared before the next rule starts, so records never carry over between
        /// rules.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            RecordCollection.Clear();
            foreach (ICheckRule checkRule in ruleCollection)//遍历该检查项的每个检查规则
            {
                //规则参数的解析
                //如果参数解析错误，报告检查日志
                bool result = true;
                string error_msg;
                if (ParseRuleParameter(checkRule, out error_msg))
                {
                    CurrentCheckRule = checkRule;
                    CurrentCheckDataSource = checkDataSource;
                    RecordCollection.Clear();
                    result = ElevationValueCheckFunc();
                }
                else
                {
                    // A parse failure is logged as a critical abnormal end, and the loop moves on
                    // to the next rule without writing records.
                    Log(CurrentCheckDataSource, checkRule, enumOperatorState.异常结束,
                        enumMessageType.Critical, error_msg, 100);
                    continue;
                }
                if (result)
                {
                    // A successful run with no findings still writes one log record marked as no
                    // error, so every checked rule leaves a trace.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string log = "没有错误";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.日志, enumFaultType.无错误, log, 0, null);
                        RecordCollection.Add(record);
                    }

                    //写入检查记录
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正常结束,enumMessageType.Info, "高程值检查结束", 100);
                }
                else
                {
                    // On failure, existing records such as prior-check results are written as they
                    // are. Only when there are none is a fallback record added, pointing to the
                    // log for details.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string log = "异常结束，请参考日志获取异常信息";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.日志, enumFaultType.无错误, log, 1, null);
                        RecordCollection.Add(record);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                }
            }
        }
        #endregion
    }
}
