/*
 * Checks whether each river line crosses the contour lines in an elevation order that matches the
 * river's digitized direction. Execute runs each rule and parses its parameters. ContourRiverCheck
 * then opens the river and contour feature classes from the data source's workspace and confirms
 * the elevation field exists. GetContourRiverInsecPoint turns every river/contour crossing into a
 * distance along the river paired with that contour's elevation. CheckContourRiverInfo orders
 * those crossings by distance and flags rivers whose elevations do not fall steadily. All outcomes
 * are gathered in the shared RecordCollection, which Execute writes out and clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;

namespace DRAMELIO.Vector.ContourRiver
{
    /// <summary>
    /// 河流流向与等高线检查
    /// </summary>
    [Operator("李明", "河流与等高线检查", "07da9105-0563-47cb-b37c-2304901eb3ed", "F02", "/", Remark = "检查河流流向是否与等高线顺序一致", Category = "要素关系")]
    [Version("李明", "20240926", "河流与等高线检查")]
    public class ContourRiverOp : CheckOperator
    {
        #region 参数
        /// <summary>
        /// 待检查对象
        /// </summary>
        [Parameter("河流对象", typeof(GeoObjectValue), "常规设置", "待检查的河流要素类和要素过滤条件", enumParameterType.FeatureClass, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }
        /// <summary>
        /// 相关对象
        /// </summary>
        [Parameter("等高线对象", typeof(GeoObjectValue), "常规设置", "相关的等高线对象和要素过滤条件", enumParameterType.FeatureClass, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        /// Name of the contour elevation attribute; ContourRiverCheck rejects the rule if FindField
        /// cannot locate it, and GetContourRiverInsecPoint reads it by name from every contour
        /// feature.
        /// </summary>
        [Parameter("等高线高程字段", typeof(string), "常规设置", "等高线高程字段名称", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        public string ElevFieldName { get; set; }

        /// <summary>
        /// When true, a river whose crossings fail the downstream test is still accepted if its
        /// elevations never fall along the line, i.e. it is treated as digitized against the flow.
        /// </summary>
        [Parameter("是否忽略河流流向", typeof(System.Boolean), "常规设置", "是否忽略河流流向", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(false)]
        public bool IsIgnoreRiverDirec { get; set; }
        #endregion

        /// <summary>
        /// Returns false after recording an ErrorAlert when a feature class or the elevation field
        /// is missing, when intersection gathering fails, or on any exception. Returns true once
        /// the direction check has run, even if it added problem records; Execute uses this flag to
        /// choose the closing record.
        /// </summary>
        public bool ContourRiverCheck()
        {
            try
            {
                //获取要素
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                // Both feature classes are opened from this one workspace, so the river and
                // contour classes must live in the same data source.
                IWorkspace inputWorkspace = workspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);

                //获取河流图层
                string riverClassname = CheckObject.DatasetObjects.ToList()[0].Name;
                IFeatureClass riverFeaClass = null;
                try
                {
                    // OpenFeatureClass throws for an unknown name, so this inner catch turns that
                    // into a named alert instead of the generic one.
                    riverFeaClass = inputWorkspace.OpenFeatureClass(riverClassname);
                }
                catch
                {
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.运行中, enumMessageType.Error, "河流图层" + riverClassname + "不存在，请核查", progress: 15);
                    CheckRecord errRecord1 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ErrorAlert, enumFaultType.空间, "河流图层" + riverClassname + "不存在，请核查", 1, null);
                    RecordCollection.Add(errRecord1);
                    return false;
                }

                //获取等高线图层
                string contourFeaClassValue = RelatedObject.DatasetObjects.ToList()[0].Name;
                IFeatureClass contourFeaClass = null;
                try
                {
                    contourFeaClass = inputWorkspace.OpenFeatureClass(contourFeaClassValue);
                }
                catch
                {
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.运行中, enumMessageType.Error, "等高线图层" + contourFeaClassValue + "不存在，请核查", progress: 15);
                    CheckRecord errRecord2 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ErrorAlert, enumFaultType.空间, "等高线图层" + contourFeaClassValue + "不存在，请核查", 1, null);
                    RecordCollection.Add(errRecord2);
                    return false;
                }

                //判断等高线图层中高程字段是否存在
                int elevValueFieldIndex = contourFeaClass.FindField(ElevFieldName);
                if (elevValueFieldIndex < 0)
                {
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.运行中, enumMessageType.Error, "等高线高程字段" + ElevFieldName + "不存在，请核查", progress: 15);
                    CheckRecord errRecord3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ErrorAlert, enumFaultType.空间, "等高线高程字段" + ElevFieldName + "不存在，请核查", 1, null);
                    RecordCollection.Add(errRecord3);
                    return false;
                }

                //获取河流相关对象与其他线相交点的距离和高程值
                List<ContourRiverInfo> cRInfo = GetContourRiverInsecPoint(
                    riverFeaClass, CheckObject.DatasetObjects.ToList()[0].Wherecause,
                    contourFeaClass, RelatedObject.DatasetObjects.ToList()[0].Wherecause);

                // A null list means GetContourRiverInsecPoint has already recorded and logged its
                // own failure, so only the result is passed up.
                if (cRInfo == null)
                {
                    return false;
                }
                //河流流向检查
                CheckContourRiverInfo(cRInfo, riverClassname);
            }
            catch (Exception ex)
            {
                // Any other exception, including one from CheckContourRiverInfo, becomes a generic
                // alert record, while the message and stack trace go to the log.
                CheckRecord errRecord3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ErrorAlert, enumFaultType.空间, "检查异常结束。", 1, null);
                RecordCollection.Add(errRecord3);
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.运行中, enumMessageType.Error, "检查失败,原因:" + ex.Message + ",位置:" + ex.StackTrace, progress: 90);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取河流与其相交等高线的高程值，与等高线相交后的点几河流所在曲线的距离
        /// </summary>
        /// <param name="riverFeaClass"></param>
        /// <param name="riverWhereClause"></param> 
        /// <param name="contourFeaClass"></param>
        /// <param name="contourWhereClause"></param>
        /// <returns></returns>
        private List<ContourRiverInfo> GetContourRiverInsecPoint(IFeatureClass riverFeaClass, string riverWhereClause, IFeatureClass contourFeaClass, string contourWhereClause)
        {
            // Holds one entry per river feature that crosses at least one contour; rivers with no
            // crossings are left out and can never be flagged.
            List<ContourRiverInfo> cRInfos = new List<ContourRiverInfo>();
            try
            {
                //河流遍历
                IQueryFilter riverQueryFilter = new QueryFilterClass();
                riverQueryFilter.WhereClause = riverWhereClause;
                // A non-recycling cursor gives each river feature its own object, which stays
                // valid while the inner contour cursor runs and is released explicitly once that
                // river is finished.
                IFeatureCursor riverFeaCursor = riverFeaClass.Search(riverQueryFilter, false);
                IFeature riverFeature = null;
                while ((riverFeature = riverFeaCursor.NextFeature()) != null)
                {
                    //过滤不相关的几何类型
                    ITopologicalOperator riverGeoTopOpera = riverFeature.Shape as ITopologicalOperator;
                    // Shapes that cannot be intersected are skipped.
                    if (riverGeoTopOpera == null)
                    {
                        continue;
                    }
                    ISpatialFilter contourSpaFilter = new SpatialFilterClass();
                    contourSpaFilter.WhereClause = contourWhereClause;
                    contourSpaFilter.Geometry = riverFeature.Shape;
                    // The intersects filter limits the inner search to contours touching this
                    // river, on top of the contour where clause.
                    contourSpaFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                    // The recycling cursor is acceptable here because each contour's elevation and
                    // shape are used before the next call to NextFeature.
                    IFeatureCursor contourFeaCursor = contourFeaClass.Search(contourSpaFilter, true);
                    IFeature contourFeature = null;
                    List<IntersectPointInfo> insecPoiInfos = new List<IntersectPointInfo>();
                    while ((contourFeature = contourFeaCursor.NextFeature()) != null)
                    {
                        //获取等高线属性
                        string elevValueStr = contourFeature.GetValue(ElevFieldName)?.ToString() ?? "";
                        double elevValue;
                        double.TryParse(elevValueStr, out elevValue);
                        //过滤不相关的几何类型
                        IGeometry intersectGeometry = riverGeoTopOpera.Intersect(contourFeature.Shape, esriGeometryDimension.esriGeometry0Dimension);
                        if (intersectGeometry != null && !intersectGeometry.IsEmpty)
                        {
                            // One contour can cross a winding river several times, giving a
                            // multipoint; each point becomes its own entry with the same
                            // elevation. For example, a 100 contour crossed twice yields two
                            // entries, both at 100, at different distances.
                            if (intersectGeometry is Multipoint)
                            {
                                IPointCollection poiC = intersectGeometry as IPointCollection;
                                for (int i = 0; i < poiC.PointCount; i++)
                                {
                                    // QueryPointAndDistance with no extension and asRatio false
                                    // snaps the point onto the river and returns its length from
                                    // the river's start in map units; only that distance is kept.
                                    IPoint insectPoint = poiC.get_Point(i);
                                    IPoint pointOnCurve = new PointClass();
                                    double curveStartToPoiDistance = 0;
                                    double curveLeftToPoiDistance = 0;
                                    bool bIsLeft = false;
                                    (riverFeature.Shape as IPolyline).QueryPointAndDistance(
                                        esriSegmentExtension.esriNoExtension
                                        , insectPoint
                                        , false
                                        , pointOnCurve
                                        , ref curveStartToPoiDistance
                                        , ref curveLeftToPoiDistance
                                        , ref bIsLeft);
                                    IntersectPointInfo pointInfo = new IntersectPointInfo
                                    {
                                        Distance = curveStartToPoiDistance,
                                        ElevValue = elevValue,
                                    };
                                    insecPoiInfos.Add(pointInfo);
                                }
                            }
                            else
                            {
                                // Any non-multipoint result is handled as a single point and
                                // measured the same way.
                                IPoint insectPoint = intersectGeometry as IPoint;
                                IPoint pointOnCurve = new PointClass();
                                double curveStartToPoiDistance = 0;
                                double curveLeftToPoiDistance = 0;
                                bool bIsLeft = false;
                                (riverFeature.Shape as IPolyline).QueryPointAndDistance(
                                    esriSegmentExtension.esriNoExtension
                                    , insectPoint
                                    , false
                                    , pointOnCurve
                                    , ref curveStartToPoiDistance
                                    , ref curveLeftToPoiDistance
                                    , ref bIsLeft);
                                IntersectPointInfo pointInfo = new IntersectPointInfo
                                {
                                    Distance = curveStartToPoiDistance,
                                    ElevValue = elevValue,
                                };
                                insecPoiInfos.Add(pointInfo);
                            }
                        }
                        //释放对象
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(contourFeature);
                    }
                    // Only rivers with at least one measured crossing are passed on.
                    if (insecPoiInfos.Count > 0)
                    {
                        ContourRiverInfo cRInfo = new ContourRiverInfo
                        {
                            OID = riverFeature.OID,
                            intersectPointInfos = insecPoiInfos
                        };
                        cRInfos.Add(cRInfo);
                    }
                    // River feature, contour cursor and filter are released on each iteration so
                    // COM objects do not pile up over large classes.
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(riverFeature);
                    if (contourFeaCursor != null)
                    {
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(contourFeaCursor);
                    }
                    if (contourSpaFilter != null)
                    {
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(contourSpaFilter);
                    }
                }
                // Cursor and filter of the outer river search are released only after the whole
                // loop has finished normally.
                if (riverFeaCursor != null)
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(riverFeaCursor);
                }
                if (riverQueryFilter != null)
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(riverQueryFilter);
                }
                return cRInfos;
            }
            catch (Exception ex)
            {
                CheckRecord errRecord3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ErrorAlert, enumFaultType.空间, "获取河流与等高线相关信息失败。", 1, null);
                RecordCollection.Add(errRecord3);
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.运行中, enumMessageType.Error, "获取河流与等高线相关信息失败，原因:" + ex.Message + ",位置:" + ex.StackTrace, progress: 90);
                // Null, not an empty list, signals failure to ContourRiverCheck after the alert
                // record has been added.
                return null;
            }

        }

        /// <summary>
        ///  检查河流流向与其相交等高线的顺序的一致情况
        /// </summary>
        /// <param name="contourRiverInfos"></param>
        /// <param name="feaClassName"></param>
        private void CheckContourRiverInfo(List<ContourRiverInfo> contourRiverInfos, string feaClassName)
        {
            // Each river is judged independently and produces at most one problem record.
            foreach (ContourRiverInfo cri in contourRiverInfos)
            {
                List<IntersectPointInfo> oldIpInfo = cri.intersectPointInfos;
                // Sorting by distance puts crossings in digitized order from the river's start.
                // Example: (50, 100), (10, 120), (90, 80) becomes 120, 100, 80.
                List<IntersectPointInfo> newIpInfo = oldIpInfo.OrderBy(t => t.Distance).ToList();
                //判断等高线值顺序是否于流向顺序是一致的
                bool isCheckConsistent = true;
                // Walks backwards and fails as soon as a later crossing is higher than the one
                // before it, so elevations must never rise downstream; equal neighbours pass, and
                // a river with one crossing always passes because the loop body never runs.
                for (int i = newIpInfo.Count - 1; i > 0; i--)
                {
                    if (newIpInfo[i].ElevValue > newIpInfo[i - 1].ElevValue)
                    {
                        isCheckConsistent = false;
                        break;
                    }
                }
                // The reverse pass runs only when direction is ignored and the forward pass
                // failed. Example: 80, 100, 120 fails forward at 120 > 100 but passes here because
                // it never falls; 100, 80, 120 fails both passes.
                if (IsIgnoreRiverDirec && !isCheckConsistent)
                {
                    //再判断河流方向颠倒的情况
                    isCheckConsistent = true;
                    for (int i = newIpInfo.Count - 1; i > 0; i--)
                    {
                        if (newIpInfo[i].ElevValue < newIpInfo[i - 1].ElevValue)
                        {
                            isCheckConsistent = false;
                            break;
                        }
                    }
                }
                if (!isCheckConsistent)
                {
                    // Problem record naming the river class and the failing feature's OID.
                    CheckRecord errRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ProblemRecord, enumFaultType.空间, string.Format("图层{0}要素{1}与等高线高程情况不符，请核查。", feaClassName, cri.OID), 1, null);
                    RecordCollection.Add(errRecord);
                }
            }
        }

        /// <summary>
        /// Validity here means only that the rule's parameters parse; feature classes and fields
        /// are checked later, at run time.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (this.ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs each rule in turn against one data source. Records of an earlier rule are written
        /// and cleared before the next rule, and the success flag of the last rule decides the closing record.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            RecordCollection.Clear();
            this.CurrentCheckDataSource = checkDataSource;
            // Starts false, so a run in which no check completes ends with the failure record.
            bool hitparseSuccess = false;
            try
            {
                foreach (ICheckRule rule in ruleCollection)
                {
                    this.CurrentCheckRule = rule;
                    // Set again for each rule because ContourRiverCheck and the record helpers
                    // read these shared properties, not the method arguments.
                    this.CurrentCheckDataSource = checkDataSource;

                    // Records that an earlier rule in the same run produced are written before
                    // clearing, so they are kept.
                    if (RecordCollection.RecordCount > 0)
                    {
                        this.CheckRecordWriter.Write(RecordCollection);
                    }
                    RecordCollection.Clear();
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.运行中, enumMessageType.Note, "规则" + CurrentCheckRule.Name + "开始检查...");

                    string errMsg;
                    // A rule whose parameters fail to parse is recorded as a problem and skipped;
                    // the loop continues with the next rule.
                    if (ParseRuleParameter(rule, out errMsg))
                    {
                        hitparseSuccess = ContourRiverCheck();
                    }
                    else
                    {
                        string parseMeg = "参数解析异常，原因：" + errMsg;
                        CheckRecord errRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ProblemRecord, enumFaultType.空间, parseMeg, 1, null);
                        RecordCollection.Add(errRecord);
                        this.Log(this.CurrentCheckDataSource, rule, enumOperatorState.异常结束, enumMessageType.Error, parseMeg, 90);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here stops all remaining rules, and the alert is tied to whichever
                // rule was current when it was thrown.
                string exMeg = this.CurrentCheckRule.Name + "检查异常，原因：" + ex.Message;
                CheckRecord checkExprec = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ErrorAlert, enumFaultType.空间, exMeg + "。", 1, null);
                RecordCollection.Add(checkExprec);
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.异常结束, enumMessageType.Exception, exMeg + "，位置：" + ex.StackTrace + "。", 90);
            }
            // Closing records are added only when nothing was recorded: a success Note with fault
            // count 0 after a completed check, or a problem record pointing to the log otherwise.
            if (hitparseSuccess)
            {
                if (RecordCollection.RecordCount == 0)
                {
                    string okMsg = "没有错误";
                    CheckRecord okRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Note, enumFaultType.空间, okMsg, 0, null);
                    RecordCollection.Add(okRecord);
                }
            }
            else
            {
                if (RecordCollection.RecordCount == 0)
                {
                    string exMsg = "检查异常结束，请参考日志获取异常信息";
                    CheckRecord exRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ProblemRecord, enumFaultType.空间, exMsg, 1, null);
                    RecordCollection.Add(exRecord);
                }
            }
            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.完成, enumMessageType.Note, "规则" + CurrentCheckRule.Name + "检查结束", 100);
            // Final write and clear leave RecordCollection empty for the next call to Execute.
            this.CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
        }
    }

    /// <summary>
    /// 河流与等高线相交信息类
    /// </summary>
    public class ContourRiverInfo
    {
        /// <summary>
        /// 河流OID
        /// </summary>
        public int OID { get; set; }
        /// <summary>
        /// 河流交叉点对象
        /// </summary>
        public List<IntersectPointInfo> intersectPointInfos { get; set; }
    }

    /// <summary>
    /// 河流等高线交叉外信息对象类
    /// </summary>
    public class IntersectPointInfo
    {
        /// <summary>
        /// 河流等高线交叉点处的高程值
        /// </summary>
        public double ElevValue { get; set; }
        /// <summary>
        /// 交叉点与河流起点的曲线长度值
        /// </summary>
        public double Distance { get; set; }
    }
}
