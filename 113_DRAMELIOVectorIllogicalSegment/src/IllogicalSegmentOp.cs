/*
 * Checks the line or polygon feature classes chosen in CheckObject and reports three kinds of
 * segment problems: segments that are parametric curves, segments shorter than NodeDistance, and
 * vertices where two neighbouring segments meet at an angle under AngleTolerance. Execute handles
 * one rule at a time. It parses the parameters, optionally builds a bag of boundary geometries
 * through ParseBoundaryParameters and GetBoundaryGeometryBag, opens the checked workspace and
 * calls CheckIllogicalSegment once per selected dataset. CheckIllogicalSegment walks every segment
 * and measures fold angles with CalculateAngle. It either adds records straight to the shared
 * RecordCollection or, when boundary filtering is on, holds fold errors until the scan ends and
 * then drops those at the boundary. RecordCollection is cleared at the start of each rule and
 * again after writing, so everything added in between belongs to that one rule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.PriorCheck;

namespace DRAMELIO.Vector.IllogicalSegment
{
    // 检查元数据：用于检查元数据自动获取及编写
    [Operator("张明", "不合理弧段", "A784385D-DB5C-41ED-ACC5-7B7348E09CAD", "F01", "/", Category = "几何错漏", Remark = ":检查数据中是否存在不合理弧段")]
    // 版本历史信息：用于记录检查算子的版本修改信息，可添加多个版本历史信息。
    [Version("张明", "20210305", ":检查数据中是否存在不合理弧段。")]
    [Version("张明", "20210421", "修改问题：无法进行异常折线检查")]
    [Version("张明", "20210607", "修改参数：节点距离单位与数据保持一致，不在程序中进行转换。")]
    [Version("张明", "20210608", "修改：检查异常折线为False,只检查弧段；为Ture，检查弧段和折线。")]
    [Version("李华", "20230804", "重写不合理弧段检查算子。")]
    [Version("李华", "20230807", "边界过滤，只过滤折刺检查错误点在边界上的错误。")]
    [Version("王强", "20230823", "错误意见描述修改。")]
    public class IllogicalSegmentOp : BoundaryApplyCheckOperator
    {

        #region 规则算子属性参数设置
        /////////////////////////////////////////////////////////////
        // 规则参数属性设置
        /////////////////////////////////////////////////////////////

        #region 规则属性 - 常规设置
        private const int conRuleCategoryDisplayOrder = 1;


        /// <summary>
        /// Datasets to check; the default-value attribute offers only polygon and line datasets.
        /// Execute iterates its DatasetObjects, opening a feature class by each Name and passing
        /// each Wherecause to CheckIllogicalSegment as the attribute filter.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "要检查的要素类，支持线或面图层"
            , enumParameterType.GeoObject, CategoryDisplayOrder = conRuleCategoryDisplayOrder, DisplayOrder = conRuleCategoryDisplayOrder)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.esriDTPolygon | enumDatasetType.esriDTLine)]
        public GeoObjectValue CheckObject { get; set; }
        #endregion

        #region 规则属性 - 检查设置
        /// <summary>
        /// 是否检查参数曲线
        /// </summary>
        [Parameter("是否检查参数曲线（弧段、正切曲线、贝塞尔曲线）", typeof(bool), "检查设置", "是否检查参数曲线（弧段、正切曲线段、贝塞尔曲线）", enumParameterType.Boolean, CategoryDisplayOrder = conRuleCategoryDisplayOrder + 1, DisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public bool IsCheckCurve { get; set; }
        /// <summary>
        /// 是否检查节点距离
        /// </summary>
        [Parameter("是否检查节点距离", typeof(bool), "检查设置", "是否检查节点距离，小于节点距离阈值视为错误。", enumParameterType.Boolean, CategoryDisplayOrder = conRuleCategoryDisplayOrder + 1, DisplayOrder = 2)]
        [ParameterDefaultValue(true)]
        public bool IsCheckNode { get; set; }
        /// <summary>
        /// 节点距离阈值
        /// </summary>
        [Parameter("节点距离阈值", typeof(double), "检查设置", "线要素、面要素相邻节点距离应大于该值。", enumParameterType.Boolean, CategoryDisplayOrder = conRuleCategoryDisplayOrder + 1, DisplayOrder = 3)]
        [ParameterDefaultValue(0d)]
        [ParameterEnable(false, "IsCheckNode", true)]
        public double NodeDistance { get; set; }
        /// <summary>
        /// 是否检查急锐角
        /// </summary>
        [Parameter("是否检查急锐角", typeof(bool), "检查设置", "是否检查急锐角，小于角度阈值视为错误。", enumParameterType.Boolean, CategoryDisplayOrder = conRuleCategoryDisplayOrder + 1, DisplayOrder = 4)]
        [ParameterDefaultValue(true)]
        public bool IsCheckExFoldLine { get; set; }
        /// <summary>
        /// 角度阈值
        /// </summary>
        [Parameter("角度阈值", typeof(double), "检查设置", "当相邻两条线段的夹角小于此角度时, 判为异常折线", enumParameterType.Boolean, CategoryDisplayOrder = conRuleCategoryDisplayOrder + 1, DisplayOrder = 5)]
        [ParameterDefaultValue(1)]
        [ParameterEnable(false, "IsCheckExFoldLine", true)]
        public double AngleTolerance { get; set; }
        /// <summary>
        /// 长度阈值
        /// </summary>
        [Parameter("长度阈值", typeof(double), "检查设置", "当连接两条线段的线段总长度小于此值时, 将这两条线段作为相邻线段处理", enumParameterType.Boolean, CategoryDisplayOrder = conRuleCategoryDisplayOrder + 1, DisplayOrder = 6)]
        [ParameterDefaultValue(0d)]
        [ParameterEnable(false, "IsCheckExFoldLine", true)]
        public double LengthTolerance { get; set; }
        #endregion

        #region 规则属性 - 边界设置
        /// <summary>
        /// 是否使用边界
        /// </summary>
        [Parameter("是否使用边界", typeof(bool), "边界设置", "是否使用边界检查\r\n如果使用边界，忽略与边界相交的异常折线错误；\r\n不使用边界，直接进行检查",
            enumParameterType.Boolean, CategoryDisplayOrder = conRuleCategoryDisplayOrder + 2, DisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public override bool IsUseBoundary { get; set; }
        /// <summary>
        /// 边界过滤阈值
        /// </summary>
        [Parameter("边界过滤阈值", typeof(double), "边界设置", "异常折线错误位置到边界的距离小于此值时, 忽略此错误"
            , enumParameterType.Boolean, CategoryDisplayOrder = conRuleCategoryDisplayOrder + 2, DisplayOrder = 2)]
        [ParameterDefaultValue(0d)]
        [ParameterEnable(false, "IsUseBoundary", true)]
        public double BoundaryTolerance { get; set; }
        #endregion

        #endregion

        #region 检查数据有效性

        //----------------------
        /// <summary>
        /// 数据有效性检查
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckDataValidity()
        {
            // Runs the same prior validation on CheckObject as CheckRuleValidity, collecting the
            // records it produces in a local collection first so they can be appended to the
            // operator's RecordCollection in one step.
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();

            // Validates CheckObject against the current data source's path. The resolved
            // GeoObjectValue output is discarded; only the boolean result and the filled record
            // collection are used.
            bool Result = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject,
                              CurrentCheckDataSource, CurrentCheckRule, ref checkRecordCollection, out GeoObjectValue _, false);

            // Validation records are added whether the check passed or failed, so a failed
            // validation still leaves its explanation in the batch that Execute writes.
            this.RecordCollection.Add(checkRecordCollection);

            // The validation outcome is returned unchanged.
            if (Result)
                return true;
            else
                return false;
        }

        #endregion

        #region 算子算法实现
        /// <summary>
        /// 不合理弧段
        /// </summary>
        private void CheckIllogicalSegment(IFeatureClass featureClass, string whereClause, IGeometryBag boundaryGeometryBag, float minProgress)
        {
            // A null feature class is only logged as a warning at the caller's progress value; no
            // check record is produced for it.
            if (featureClass == null)
            {
                this.Log(enumOperatorState.Running, enumMessageType.Warning, this.CurrentCheckRule.Name + "检查图层为空。", (int)minProgress);
                return;
            }

            // The ComReleaser releases the spatial filter and cursor registered with it when the
            // using block ends, including when an exception leaves the block.
            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                //设置查询条件
                ISpatialFilter spatialFilter = new SpatialFilterClass();
                comReleaser.ManageLifetime(spatialFilter);
                spatialFilter.WhereClause = whereClause;
                // Only the where clause, the relation and the subfield list are set on this
                // filter; no query geometry is assigned to it.
                spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                // Limiting the subfields to the object ID and the shape keeps each fetched row
                // small; the loop reads nothing but feature.OID and feature.Shape.
                spatialFilter.AddField(featureClass.OIDFieldName);
                spatialFilter.AddField(featureClass.ShapeFieldName);

                // The count uses the same filter the cursor will use, so it both reports the layer
                // size and stops the method early when the selection is empty.
                int listCount = featureClass.FeatureCount(spatialFilter);

                if (listCount == 0)
                {
                    // The where clause is shown in parentheses only when one is set; with an empty
                    // clause, nothing is inserted between the layer name and the rest of the
                    // message.
                    string strWhere = string.IsNullOrWhiteSpace(whereClause) ? "" : "(" + whereClause + ")";
                    string dsName = (featureClass as IDataset)?.Name;
                    string errMsg = dsName + "层" + strWhere + "的要素个数为0。";
                    this.Log(enumOperatorState.Running, enumMessageType.Warning, errMsg, (int)minProgress);
                    return;
                }
                else
                {
                    // Logs the selected feature count at the progress value the caller passed in;
                    // this method never advances progress itself.
                    this.Log(enumOperatorState.Running, enumMessageType.Progress, string.Format("层{0}包含{1}个要素。", (featureClass as IDataset)?.Name, listCount), (int)minProgress);
                }

                // A recycling cursor (true) reuses one feature object for each NextFeature call,
                // so everything needed from a feature is read before the next one is fetched.
                IFeatureCursor featureCursor = featureClass.Search(spatialFilter, true);
                comReleaser.ManageLifetime(featureCursor);

                // Fold errors wait here only when IsUseBoundary is true and are tested against the
                // boundary after the cursor is exhausted. Curve, node-distance and
                // uncomputable-angle records never enter this list and are never filtered by the
                // boundary.
                List<ErrorPoint> errorPoint = new List<ErrorPoint>();
                IFeature feature = null;
                int iFea = 0;
                // NextFeature returns null at the end of the cursor, which ends the loop.
                while ((feature = featureCursor.NextFeature()) != null)
                {
                    iFea++;
                    // Every 3000th feature forces a full garbage collection and a finalizer pass,
                    // for example after features 3000, 6000 and 9000. Memory freed in earlier
                    // iterations is then reclaimed during a long scan rather than only at the end.
                    if (iFea % 3000 == 0)
                    {
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }

                    // Null or empty shapes skip all checks but still reach the release calls at
                    // the bottom of the loop.
                    IGeometry geo = feature.Shape;
                    if (geo != null && !geo.IsEmpty)
                    {
                        // 线要素
                        if (featureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                        {
                            // The polyline is read in two ways: as one segment collection whose
                            // indices run across all paths, and as a collection of paths used only
                            // to find where each path ends.
                            IPolyline polyline = geo as IPolyline;
                            ISegmentCollection segmentCollection = polyline as ISegmentCollection;
                            HashSet<int> partEndIndexes = new HashSet<int>();
                            IGeometryCollection pathCollection = polyline as IGeometryCollection;
                            int segIndex = 0;
                            // Stores the global index of each path's last segment. For example,
                            // paths of 3 and 4 segments give running totals 3 and 7 and stored
                            // indices 2 and 6.
                            for (int p = 0; p < pathCollection.GeometryCount; p++)
                            {
                                segIndex += (pathCollection.get_Geometry(p) as ISegmentCollection).SegmentCount;
                                partEndIndexes.Add(segIndex - 1);
                            }
                            // Each segment is tested on its own for curve type and length. For
                            // fold detection it is then paired with the next segment of the same
                            // path.
                            for (int i = 0; i < segmentCollection.SegmentCount; i++)
                            {
                                //检查参数曲线（弧、正切曲线、贝塞尔曲线）
                                if (this.IsCheckCurve)
                                {
                                    // A segment whose geometry type is not a straight line, such
                                    // as a circular arc, elliptic arc or Bezier curve, is reported
                                    // at its start point, with the type name converted by
                                    // ShapeType.ToZh.
                                    if (segmentCollection.Segment[i].GeometryType != esriGeometryType.esriGeometryLine)
                                    {
                                        string curvErrMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}存在参数曲线，几何类型为：{ShapeType.ToZh(segmentCollection.Segment[i].GeometryType)}。";
                                        CheckRecord curveCheckRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, curvErrMsg,
                                            1, segmentCollection.Segment[i].FromPoint);
                                        this.RecordCollection.Add(curveCheckRecord);
                                    }
                                }
                                //检查节点距离
                                if (this.IsCheckNode)
                                {
                                    // Compares the segment length, in the data's own units, with
                                    // NodeDistance. Since no length is below the default of 0,
                                    // nothing is reported until a positive threshold is set.
                                    if (segmentCollection.Segment[i].Length < NodeDistance)
                                    {
                                        string nodeErrMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}此处节点距离小于{NodeDistance}。";
                                        CheckRecord nodeCheckRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, nodeErrMsg,
                                            1, segmentCollection.Segment[i].FromPoint);
                                        this.RecordCollection.Add(nodeCheckRecord);
                                    }
                                }
                                //检查异常折线
                                if (this.IsCheckExFoldLine)
                                {
                                    //检查最后一条线段
                                    if (i == segmentCollection.SegmentCount - 1 || partEndIndexes.Contains(i))
                                        continue;
                                    //检查参数曲线
                                    if (segmentCollection.Segment[i].GeometryType != esriGeometryType.esriGeometryLine
                                        && this.LengthTolerance > 0 && segmentCollection.Segment[i].Length < this.LengthTolerance)
                                        continue;
                                    // At this point segment i has a successor in the same path.
                                    // The last segment overall and the last segment of every path
                                    // were skipped above, because index i + 1 would not exist or
                                    // would lie in another path. Curved segments shorter than a
                                    // positive LengthTolerance were also skipped and produce no
                                    // fold record.
                                    ILine line1 = segmentCollection.Segment[i] as ILine;
                                    ILine line2 = segmentCollection.Segment[i + 1] as ILine;
                                    // The as-casts give null for curved segments, which have no
                                    // single direction. Such a pair is reported at the end of
                                    // segment i, the vertex between the two segments, and then
                                    // skipped.
                                    if (line1 == null || line2 == null)
                                    {
                                        string errMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}此处存在参数曲线,无法计算夹角。";
                                        CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, errMsg,
                                            1, segmentCollection.Segment[i].ToPoint);
                                        this.RecordCollection.Add(checkRecord);
                                        continue;
                                    }
                                    double angle = CalculateAngle(line1, line2);
                                    // Reports angles below AngleTolerance but above 0.0000001
                                    // degrees. With the default of 1, a 0.5° vertex is reported;
                                    // an exact reversal, where CalculateAngle returns 0, and a
                                    // straight continuation, where it returns 180, are not.
                                    if (angle < this.AngleTolerance && angle > 0.0000001)
                                    {
                                        string errMsg = $"图层{(featureClass as IDataset)?.Name}层要素{feature.OID}此处存在异常折线（夹角度数为{angle:0.00}°）。";
                                        CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, errMsg,
                                            1, segmentCollection.Segment[i].ToPoint);
                                        // With boundary filtering on, the record is held together
                                        // with its vertex for the boundary test after the scan
                                        // instead of being added now.
                                        if (this.IsUseBoundary)
                                        {
                                            errorPoint.Add(new ErrorPoint() { CheckRecord = checkRecord, Point = segmentCollection.Segment[i].ToPoint });
                                        }
                                        else
                                        {
                                            this.RecordCollection.Add(checkRecord);
                                        }
                                    }
                                }
                            }
                        }
                        // 面要素
                        else if (featureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                        {
                            // Any exception while reading this polygon's rings becomes one Warning
                            // record placed on the whole shape, and scanning continues with the
                            // next feature.
                            try
                            {
                                IPolygon polygon = geo as IPolygon;
                                // IPolygon4 gives the exterior rings and, for each exterior ring,
                                // the interior rings it contains, so each ring is checked as its
                                // own closed chain of segments.
                                IPolygon4 polygon4 = polygon as IPolygon4;
                                //外环
                                IGeometryBag exRingGeometryBag = polygon4.ExteriorRingBag;
                                IGeometryCollection exRingGeometryCollection = exRingGeometryBag as IGeometryCollection;
                                // Each exterior ring is scanned, then its own interior rings,
                                // before the next exterior ring.
                                for (int ix = 0; ix < exRingGeometryCollection.GeometryCount; ix++)
                                {
                                    IRing exRing = exRingGeometryCollection.get_Geometry(ix) as IRing;
                                    ISegmentCollection exRingSegmentCollection = exRing as ISegmentCollection;
                                    // Ring segments get the same curve and node-distance tests as
                                    // polyline segments; only the fold pairing differs, because a
                                    // ring is closed.
                                    for (int i = 0; i < exRingSegmentCollection.SegmentCount; i++)
                                    {
                                        //检查参数曲线（弧、正切曲线、贝塞尔曲线）
                                        if (this.IsCheckCurve)
                                        {
                                            // As with polylines, a curved ring segment is reported
                                            // at its start point.
                                            if (exRingSegmentCollection.Segment[i].GeometryType != esriGeometryType.esriGeometryLine)
                                            {
                                                string curvErrMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}存在参数曲线，几何类型为：{ShapeType.ToZh(exRingSegmentCollection.Segment[i].GeometryType)}。";
                                                CheckRecord curveCheckRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, curvErrMsg,
                                                    1, exRingSegmentCollection.Segment[i].FromPoint);
                                                this.RecordCollection.Add(curveCheckRecord);
                                            }
                                        }
                                        //检查节点距离
                                        if (this.IsCheckNode)
                                        {
                                            // This uses the same threshold as the polyline test.
                                            // The exterior-ring message gives only the threshold,
                                            // while the interior-ring message also gives the
                                            // measured length.
                                            if (exRingSegmentCollection.Segment[i].Length < NodeDistance)
                                            {
                                                string nodeErrMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}此处节点距离小于{NodeDistance}。";
                                                CheckRecord nodeCheckRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, nodeErrMsg,
                                                    1, exRingSegmentCollection.Segment[i].FromPoint);
                                                this.RecordCollection.Add(nodeCheckRecord);
                                            }
                                        }
                                        //检查异常折线
                                        if (this.IsCheckExFoldLine)
                                        {
                                            //检查参数曲线
                                            if (exRingSegmentCollection.Segment[i].GeometryType != esriGeometryType.esriGeometryLine
                                        && this.LengthTolerance > 0 && exRingSegmentCollection.Segment[i].Length < this.LengthTolerance)
                                                continue;
                                            // No ring segment is skipped at the end of the ring. A
                                            // closed ring's last segment ends where segment 0
                                            // begins, so pairing them tests the angle at the
                                            // ring's start vertex; for 4 segments the pairs are
                                            // (0,1), (1,2), (2,3) and (3,0).
                                            ILine line1;
                                            ILine line2;
                                            if (i == exRingSegmentCollection.SegmentCount - 1)
                                            {
                                                line1 = exRingSegmentCollection.Segment[i] as ILine;
                                                line2 = exRingSegmentCollection.Segment[0] as ILine;
                                            }
                                            else
                                            {
                                                line1 = exRingSegmentCollection.Segment[i] as ILine;
                                                line2 = exRingSegmentCollection.Segment[i + 1] as ILine;
                                            }
                                            // A curved neighbour cannot be measured, so the record
                                            // is placed at the end of segment i, the vertex shared
                                            // by the pair.
                                            if (line1 == null || line2 == null)
                                            {
                                                string errMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}此处存在参数曲线,无法计算夹角。";
                                                CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, errMsg,
                                                    1, exRingSegmentCollection.Segment[i].ToPoint);
                                                this.RecordCollection.Add(checkRecord);
                                                continue;
                                            }
                                            // Same thresholds as for polylines; for the
                                            // wrap-around pair, the reported vertex is the ring's
                                            // start point.
                                            double angle = CalculateAngle(line1, line2);
                                            if (angle < this.AngleTolerance && angle > 0.0000001)
                                            {
                                                string errMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}此处存在异常折线（夹角度数为{angle:0.00}°）。";
                                                CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, errMsg,
                                                    1, exRingSegmentCollection.Segment[i].ToPoint);
                                                // Held for boundary filtering, like polyline fold
                                                // errors.
                                                if (this.IsUseBoundary)
                                                {
                                                    errorPoint.Add(new ErrorPoint() { CheckRecord = checkRecord, Point = exRingSegmentCollection.Segment[i].ToPoint });
                                                }
                                                else
                                                {
                                                    this.RecordCollection.Add(checkRecord);
                                                }
                                            }
                                        }
                                    }

                                    //内环
                                    IGeometryBag inRingGeometryBag = polygon4.get_InteriorRingBag(exRing);
                                    // This bag holds only the holes that belong to the current
                                    // exterior ring, so each hole is visited once, under the ring
                                    // that encloses it.
                                    IGeometryCollection inRingGeometryCollection = inRingGeometryBag as IGeometryCollection;
                                    for (int j = 0; j < inRingGeometryCollection.GeometryCount; j++)
                                    {
                                        IRing inRing = inRingGeometryCollection.get_Geometry(j) as IRing;
                                        ISegmentCollection inRingSegmentCollection = inRing as ISegmentCollection;
                                        // Interior rings are checked with the same rules as
                                        // exterior rings, including the wrap-around pair of the
                                        // last and first segments.
                                        for (int i = 0; i < inRingSegmentCollection.SegmentCount; i++)
                                        {
                                            //检查参数曲线（弧、正切曲线、贝塞尔曲线）
                                            if (this.IsCheckCurve)
                                            {
                                                if (inRingSegmentCollection.Segment[i].GeometryType != esriGeometryType.esriGeometryLine)
                                                {
                                                    string curvErrMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}存在参数曲线，几何类型为：{ShapeType.ToZh(inRingSegmentCollection.Segment[i].GeometryType)}。";
                                                    CheckRecord curveCheckRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, curvErrMsg,
                                                        1, inRingSegmentCollection.Segment[i].FromPoint);
                                                    this.RecordCollection.Add(curveCheckRecord);
                                                }
                                            }
                                            //检查节点距离
                                            if (this.IsCheckNode)
                                            {
                                                if (inRingSegmentCollection.Segment[i].Length < NodeDistance)
                                                {
                                                    // Unlike the other node messages, this one includes
                                                    // the measured length, for example 0.35 against a
                                                    // threshold of 0.5.
                                                    string nodeErrMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}此处节点距离{inRingSegmentCollection.Segment[i].Length}小于{NodeDistance}。";
                                                    CheckRecord nodeCheckRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, nodeErrMsg,
                                                        1, inRingSegmentCollection.Segment[i].FromPoint);
                                                    this.RecordCollection.Add(nodeCheckRecord);
                                                }
                                            }
                                            //检查异常折线
                                            if (this.IsCheckExFoldLine)
                                            {
                                                //检查参数曲线
                                                if (inRingSegmentCollection.Segment[i].GeometryType != esriGeometryType.esriGeometryLine
                                            && this.LengthTolerance > 0 && inRingSegmentCollection.Segment[i].Length < this.LengthTolerance)
                                                    continue;
                                                ILine line1;
                                                ILine line2;
                                                // The last segment wraps around to segment 0,
                                                // exactly as for exterior rings.
                                                if (i == inRingSegmentCollection.SegmentCount - 1)
                                                {
                                                    line1 = inRingSegmentCollection.Segment[i] as ILine;
                                                    line2 = inRingSegmentCollection.Segment[0] as ILine;
                                                }
                                                else
                                                {
                                                    line1 = inRingSegmentCollection.Segment[i] as ILine;
                                                    line2 = inRingSegmentCollection.Segment[i + 1] as ILine;
                                                }

                                                if (line1 == null || line2 == null)
                                                {
                                                    string errMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}此处存在参数曲线，无法计算夹角。";
                                                    CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, errMsg,
                                                        1, inRingSegmentCollection.Segment[i].ToPoint);
                                                    this.RecordCollection.Add(checkRecord);
                                                    continue;
                                                }
                                                double angle = CalculateAngle(line1, line2);
                                                if (angle < this.AngleTolerance && angle > 0.0000001)
                                                {
                                                    string errMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}此处存在异常折线（夹角度数为{angle:0.00}°）。";
                                                    CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Result, errMsg,
                                                        1, inRingSegmentCollection.Segment[i].ToPoint);
                                                    if (this.IsUseBoundary)
                                                    {
                                                        errorPoint.Add(new ErrorPoint() { CheckRecord = checkRecord, Point = inRingSegmentCollection.Segment[i].ToPoint });
                                                    }
                                                    else
                                                    {
                                                        this.RecordCollection.Add(checkRecord);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            catch (Exception ex)
                            {
                                // ex.Message is included so the warning shows why the polygon
                                // could not be analysed. Records already added for this polygon
                                // before the exception stay in the collection.
                                string errMsg = $"图层{(featureClass as IDataset)?.Name}要素{feature.OID}无法分析，原因{ex.Message}。";
                                CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Warning, enumFaultType.Result, errMsg,
                                    1, feature.Shape);
                                this.RecordCollection.Add(checkRecord);
                            }
                        }
                    }

                    // The geometry and feature references are released explicitly on every pass,
                    // including for null or empty shapes.
                    if (geo != null)
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(geo);
                    if (feature != null)
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
                }

                //过滤边界上的检查错误
                if (this.IsUseBoundary)
                {
                    // This runs once per call, after every feature has been read, over the fold
                    // errors held in errorPoint. If boundary retrieval failed, Execute has already
                    // cleared IsUseBoundary, so nothing was held and this block is skipped.
                    IGeometryCollection boundaryGeometryCollection = boundaryGeometryBag as IGeometryCollection;
                    foreach (var error in errorPoint)
                    {
                        // Both interfaces come from the error vertex: Touches tests contact with a
                        // boundary geometry itself, and ReturnDistance measures the gap for the
                        // tolerance test.
                        IRelationalOperator relationalOperator = error.Point as IRelationalOperator;
                        IProximityOperator proximityOperator = error.Point as IProximityOperator;
                        int n = 0;
                        for (int i = 0; i < boundaryGeometryCollection.GeometryCount; i++)
                        {
                            IGeometry boundaryGeometry = boundaryGeometryCollection.Geometry[i];
                            // Touches is tested first; the distance test runs only when the point
                            // does not touch this geometry and BoundaryTolerance is positive.
                            if (relationalOperator.Touches(boundaryGeometry))
                            {
                                n++;
                            }
                            else if (this.BoundaryTolerance > 0 && proximityOperator.ReturnDistance(
                                boundaryGeometry is IPolygon ? (boundaryGeometry as ITopologicalOperator).Boundary : boundaryGeometry) < this.BoundaryTolerance)
                            {
                                // For a polygon boundary, the distance is measured to its outline
                                // through ITopologicalOperator.Boundary rather than to its area. A
                                // vertex deep inside the polygon is therefore not counted as near
                                // it. With a tolerance of 0.5, a gap of 0.3 to the outline counts
                                // as a hit.
                                n++;
                            }
                        }
                        // A spike is dropped only when it touches, or lies within BoundaryTolerance
                        // of, exactly one boundary geometry. Otherwise it is still reported.
                        if (n == 1)
                        { continue; }
                        else
                        {
                            // Held records are added in the order the scan found them.
                            this.RecordCollection.Add(error.CheckRecord);
                        }
                    }
                }
                // A final forced collection and finalizer pass after the scan and the boundary
                // filtering, before the ComReleaser disposes of the filter and cursor.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
        /// <summary>
        /// 计算相邻两条线的夹角
        /// </summary>
        private double CalculateAngle(ILine line1, ILine line2)
        {
            // ILine.Angle gives each segment's direction in radians, measured from the positive x
            // axis. The absolute difference of the two directions is turned into the angle between
            // the segments at their shared vertex, in degrees. For example, directions 0 and 170°
            // (about 2.967 rad) give dis 2.967 and a result of 10°; directions 170° and -170° give
            // dis 5.934 and a result of 160°.
            double ressultAngle;
            double angle1 = line1.Angle;
            double angle2 = line2.Angle;
            double dis = Math.Abs(angle1 - angle2);
            double angle = 0.0;
            // A straight continuation (dis 0) gives 180°. An exact reversal (dis π) falls into the
            // else branch and gives 0°, which the caller's lower bound of 0.0000001 excludes.
            if (dis < Math.PI)
                angle = (Math.PI - dis) * 180 / Math.PI;
            else
                angle = (dis - Math.PI) * 180 / Math.PI;
            ressultAngle = angle;
            return ressultAngle;
        }
        protected IGeometryBag GetBoundaryGeometryBag()
        {
            // Finds where the boundary data lives. ParseBoundaryParameters throws for a
            // misconfigured source, and an empty path or class name in its result is rejected here
            // as well.
            ParseBoundaryParameters(
                out string workspaceFullPath,
                out string featureClassName,
                out string whereCause);
            if (string.IsNullOrWhiteSpace(workspaceFullPath) || string.IsNullOrWhiteSpace(featureClassName))
                throw new Exception("未能成功解析边界参数");

            // The bag is created before the try block and returned to the caller, which registers
            // it for release. Everything used to read the boundary is released in the finally
            // block.
            IGeometryBag boundaryGeometryBag = new GeometryBagClass();
            IWorkspaceFactory workspaceFactory = null;
            IFeatureWorkspace boundaryFeatWorkspace = null;
            IFeatureClass boundaryFeatureClass = null;
            IQueryFilter queryFilter = null;
            IFeatureCursor featureCursor = null;

            try
            {
                //1.获取WorkspaceFactory
                workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(workspaceFullPath);

                // A null factory, or a workspace that is not a feature workspace, leaves
                // boundaryFeatWorkspace null; the null-conditional call below then gives a null
                // feature class.
                boundaryFeatWorkspace = (workspaceFactory != null ? WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, workspaceFullPath) : null) as IFeatureWorkspace;

                boundaryFeatureClass = boundaryFeatWorkspace?.OpenFeatureClass(featureClassName);

                // Only polygon or polyline classes are accepted. A null class makes both halves of
                // the condition true and is rejected with the same message.
                if ((boundaryFeatureClass == null || boundaryFeatureClass.ShapeType != esriGeometryType.esriGeometryPolygon) && (boundaryFeatureClass == null || boundaryFeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline))
                    throw new Exception("边界要素类不是线要素或面要素，无法提取边界");

                // The where clause comes from ParseBoundaryParameters; an empty clause selects
                // every feature.
                queryFilter = new QueryFilterClass() { WhereClause = whereCause };

                // Zero matching features throws. The message names the workspace and class, and
                // the filter when one is set, so the caller's warning record shows why no boundary
                // was found.
                int geoCount = boundaryFeatureClass.FeatureCount(queryFilter);
                if (geoCount < 1)
                {
                    string errMsg = string.IsNullOrWhiteSpace(whereCause) ? "数据[" + workspaceFullPath + "]要素类[" + featureClassName + "]中的要素数量为0" : "数据[" + workspaceFullPath + "]要素类[" + featureClassName + "]中没有符合[" + whereCause + "]的边界几何要素";
                    throw new Exception(errMsg);
                }
                // A non-recycling cursor (false) gives each row its own feature object, so each
                // Shape added to the bag stays distinct and is not overwritten by the next row.
                featureCursor = boundaryFeatureClass.Search(queryFilter, false);
                
                //2.遍历数据获取边界几何
                IFeature boundaryFeature = null;
                while ((boundaryFeature = featureCursor.NextFeature()) != null)
                {
                    (boundaryGeometryBag as IGeometryCollection).AddGeometry(boundaryFeature.Shape);
                    // Each feature is released once its shape is in the bag; the bag keeps its
                    // reference to the shape.
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(boundaryFeature);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with only its message. Execute turns that message into a
                // Warning record and continues without boundary filtering.
                throw new Exception(ex.Message ?? "");
            }
            finally
            {
                // This runs on success and on failure. It releases the cursor, filter, class,
                // workspace and factory, unlocks the factory before releasing it, and then forces
                // a collection.
                if (featureCursor != null)
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                if (queryFilter != null)
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(queryFilter);
                if (boundaryFeatureClass != null)
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(boundaryFeatureClass);
                if (boundaryFeatWorkspace != null)
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(boundaryFeatWorkspace);
                if (workspaceFactory != null)
                {
                    WorkspaceFactoryExt.UnLock(workspaceFactory);
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspaceFactory);
                }
                System.GC.Collect();

            }
            return boundaryGeometryBag;
        }
        /// <summary>
        /// 解析边界参数
        /// </summary>
        /// <param name="workspaceFullPath">边界数据-工作空间完整路径</param>
        /// <param name="featureClassName">边界数据-要素类名称</param>
        /// <param name="whereCause">边界数据-过滤条件</param>
        protected void ParseBoundaryParameters(
            out string workspaceFullPath,
            out string featureClassName,
            out string whereCause)
        {
            //输出参数定义
            workspaceFullPath = string.Empty;
            // All three outputs start empty, so every path through the switch leaves them set.
            // GetBoundaryGeometryBag treats an empty path or class name as a failure.
            featureClassName = string.Empty;
            whereCause = string.Empty;

            //根据边界来源类型解析
            switch (this.BoundarySourceType)
            {
                // The boundary is a layer of the data being checked. Exactly one configured
                // dataset is required, and the checked data source's own path becomes the
                // workspace.
                case enumBoundarySourceType.BoundaryFromCheckDataset:
                    if (this.BoundaryObject == null || this.BoundaryObject.DatasetObjCount != 1)
                        throw new Exception("边界是检查数据某层，但是规则参数未设置或数量不为1");
                    workspaceFullPath = this.CurrentCheckDataSource.FullPath;
                    featureClassName = this.BoundaryObject.DatasetNames[0];
                    whereCause = this.BoundaryObject.DatasetObjects.ElementAt(0).Wherecause;
                    break;
                // The boundary is an external feature class filtered by one attribute value. The
                // mapping file must map the current data source's name to exactly one value; zero
                // or several values throw.
                case enumBoundarySourceType.BoundaryFromOutterData:
                    if (string.IsNullOrWhiteSpace(this.BoundaryDataPath))
                        throw new Exception("边界来自外部要素，但边界数据名称未设置");
                    if (string.IsNullOrWhiteSpace(this.BoundaryDataFieldName))
                        throw new Exception("边界来自外部要素，但边界字段名称未设置");
                    if (string.IsNullOrWhiteSpace(this.BoundaryDataFieldValueMappingFile))
                        throw new Exception("边界来自外部要素，但字段属性值映射模板文件未设置");
                    List<string> fieldValueResultList = this.OutterDataParseTool.GetOutterMappingName(this.BoundaryDataFieldValueMappingFile, this.CurrentCheckDataSource.Name);
                    if (fieldValueResultList.Count == 0)
                        throw new Exception("根据映射文件[" + this.BoundaryDataFieldValueMappingFile + "]，当前数据[" + this.CurrentCheckDataSource.Name + "]没有映射值");
                    if (fieldValueResultList.Count > 1)
                        throw new Exception("根据映射文件[" + this.BoundaryDataFieldValueMappingFile + "]，当前数据[" + this.CurrentCheckDataSource.Name + "]有多个映射值[" + string.Join(",", fieldValueResultList) + "]");
                    // Single quotes in the mapped value are doubled for the SQL literal. For
                    // example, field CODE and value a'b give CODE = 'a''b'; a null value becomes
                    // an empty literal.
                    whereCause = this.BoundaryDataFieldName + " = '" + (fieldValueResultList[0] ?? "").Replace("'", "''") + "'";
                    // A path whose extension contains SHP, in any letter case, is treated as a
                    // shapefile. The file path itself becomes the workspace path and the file name
                    // without its extension becomes the class name, so area.shp gives class area.
                    if (Path.GetExtension(this.BoundaryDataPath).ToUpper().Contains("SHP"))
                    {
                        workspaceFullPath = this.BoundaryDataPath;
                        featureClassName = Path.GetFileNameWithoutExtension(this.BoundaryDataPath);
                    }
                    else
                    {
                        // For any other format, the feature class name must be configured
                        // separately.
                        if (string.IsNullOrWhiteSpace(this.BoundaryDataFeatureClassName))
                            throw new Exception("边界来自外部要素，但边界要素类名称未设置");
                        workspaceFullPath = this.BoundaryDataPath;
                        featureClassName = this.BoundaryDataFeatureClassName;
                    }
                    break;
                // The boundary is a single file found in a directory through a name mapping.
                // Exactly one file of the given format must match the current data source's name.
                case enumBoundarySourceType.BoundaryFromOutterDataSetFile:
                    if (string.IsNullOrWhiteSpace(this.BoundaryFileDirectory))
                        throw new Exception("边界来自外部文件，但边界文件目录未设置");
                    if (string.IsNullOrWhiteSpace(this.BoundaryFileNameMappingFile))
                        throw new Exception("边界来自外部文件，但边界文件映射模板文件未设置");
                    if (string.IsNullOrWhiteSpace(this.BoundaryFileFormat))
                        throw new Exception("边界来自外部文件，但边界文件数据格式未设置");
                    var boundaryFilesResult = this.OutterDataParseTool.GetOutterMappingFiles(this.BoundaryFileDirectory, this.BoundaryFileNameMappingFile, this.CurrentCheckDataSource.Name, this.BoundaryFileFormat);
                    if (boundaryFilesResult.Count == 0)
                        throw new Exception("根据映射文件[" + this.BoundaryFileNameMappingFile + "]，当前数据[" + this.CurrentCheckDataSource.Name + "]没有映射文件");
                    if (boundaryFilesResult.Count > 1)
                        throw new Exception("根据映射文件[" + this.BoundaryFileNameMappingFile + "]，当前数据[" + this.CurrentCheckDataSource.Name + "]有多个映射文件[" + string.Join(",", boundaryFilesResult) + "]");
                    workspaceFullPath = boundaryFilesResult[0];
                    // Shapefiles use all their features, with an empty filter and the class name
                    // taken from the file name. Other formats take the layer name and filter from
                    // BoundaryFileBoundaryObject, which must hold exactly one dataset.
                    if (this.BoundaryFileFormat.ToUpper().Contains("SHP"))
                    {
                        featureClassName = Path.GetFileNameWithoutExtension(workspaceFullPath);
                        whereCause = string.Empty;
                    }
                    else
                    {
                        if (this.BoundaryFileBoundaryObject == null || this.BoundaryFileBoundaryObject.DatasetObjCount != 1)
                            throw new Exception("边界是外部文件某层时，但是规则参数未设置或数量不为1");
                        featureClassName = this.BoundaryFileBoundaryObject.DatasetNames[0];
                        whereCause = this.BoundaryFileBoundaryObject.DatasetObjects.ElementAt(0).Wherecause;
                    }
                    break;
                default:
                    // Any other source type throws, and since this is called before the try block
                    // in GetBoundaryGeometryBag, the exception reaches Execute directly.
                    throw new Exception("边界来源类型设置不正确");
            }
        }
        #endregion

        #region 实现基类检查抽象方法

        /// <summary>
        /// 实现基类 - 【规则检查有效性】方法
        /// </summary>
        /// <param name="checkRule">检查规则元数据</param>
        /// <param name="checkDataSources">检查数据源集合（已加载的）</param>
        /// <returns>有有效性（true，继续执行检查规则算子） / 无有效性（false，不执行规则检查算子）</returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // The checkRule and checkDataSources arguments are not read; CheckObject is validated
            // against CurrentCheckDataSource, which is dereferenced here. Validation records go
            // straight into RecordCollection.
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();

            bool Result = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject,
                              CurrentCheckDataSource, CurrentCheckRule, ref checkRecordCollection, out GeoObjectValue _, false);

            this.RecordCollection.Add(checkRecordCollection);

            // errorMsg is always null; the details of a failure are carried only by the validation
            // records.
            errorMsg = null;

            return Result;
        }

        /// <summary>
        /// 实现基类 - 【执行检查规则】抽象方法
        /// </summary>
        /// <param name="checkDataSource">要检查的目标检查数据对象（已打开的数据源）</param>
        /// <param name="allCheckDataSources">当前检查项（一条检查数据，多个检查规则）所有检查数据对象集合（已打开的数据源）</param>
        /// <param name="ruleCollection">已加载检查规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule runs inside its own try block, so a failure in one rule is written as a
            // Warning record and the loop moves on to the next rule.
            foreach (var rule in ruleCollection)
            {
                //清空临时检查记录的集合，该集合用于分批输出检查记录，减少内存消耗
                this.RecordCollection.Clear();
                // Set before any other step, because every later record and log call in this
                // iteration passes CurrentCheckRule.
                this.CurrentCheckRule = rule;

                this.Log(enumOperatorState.Running, enumMessageType.Progress, "开始执行" + rule.Name + "...", 1);
                try
                {
                    #region[5]-解析规则属性

                    // When ParseRuleParameter reports a failure, the rule is logged as an error at
                    // progress 100 and skipped, and no records are written for it.
                    if (!ParseRuleParameter(rule, out string parseErrMsg))//错误信息）

                    {
                        this.Log(enumOperatorState.Error, enumMessageType.Error, "规则参数解析失败，原因:" + parseErrMsg + "。", 100);
                        continue;
                    }
                    #endregion

                    using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
                    {
                        // Stays null when boundaries are off or retrieval fails;
                        // CheckIllogicalSegment uses it only while IsUseBoundary is true.
                        IGeometryBag boundaryGeometryBag = null;
                        this.Log(enumOperatorState.Running, enumMessageType.Progress, "开始解析边界数据...", 1);
                        //获取边界几何
                        if (IsUseBoundary)
                        {
                            try
                            {
                                // Registered with the ComReleaser only after it has been obtained,
                                // so it is released when this rule's using block ends.
                                boundaryGeometryBag = GetBoundaryGeometryBag();
                                this.Log(enumOperatorState.Running, enumMessageType.Progress, "获取边界对象成功。", 1);
                                comReleaser.ManageLifetime(boundaryGeometryBag);
                            }
                            catch (Exception ex)
                            {
                                // A boundary failure does not stop the rule. A Warning record is
                                // added, and clearing IsUseBoundary makes fold errors go straight
                                // into the records instead of being held for filtering.
                                string errorMsg = "获取边界对象失败，无法过滤结果，原因：" + ex.Message + "。";
                                CheckRecord errorRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Warning, enumFaultType.Result, errorMsg);
                                this.RecordCollection.Add(errorRecord);
                                this.Log(enumOperatorState.Error, enumMessageType.Warning, errorMsg, 1);
                                //不使用边界继续执行
                                IsUseBoundary = false;
                            }
                        }
                        //打开检查数据
                        IWorkspaceFactory srcWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IWorkspace srcWorkspace = WorkspaceFactoryExt.OpenWorkspace(srcWorkspaceFactory, checkDataSource.FullPath);
                        // If the checked workspace is not a feature workspace, the rule ends here
                        // by continue, before any dataset is checked and without writing records.
                        if (!(srcWorkspace is IFeatureWorkspace srcFeatWorkspace))
                        {
                            continue;
                        }
                        // The workspace, its factory and its feature-workspace view are released
                        // when the using block ends, together with every feature class opened
                        // below.
                        comReleaser.ManageLifetime(srcWorkspace);
                        comReleaser.ManageLifetime(srcWorkspaceFactory);
                        comReleaser.ManageLifetime(srcFeatWorkspace);

                        //遍历需要检查的数据
                        int i = 0;
                        // Progress for dataset i is 1 + (94 / totalCount * i) in integer
                        // arithmetic; 4 datasets give 94/4 = 23 and the values 1, 24, 47 and 70.
                        // With no datasets the loop never runs, so the division is never reached.
                        int totalCount = this.CheckObject.DatasetObjects.Count();
                        //遍历待检查数据
                        foreach (var datasetObj in this.CheckObject.DatasetObjects)
                        {
                            //打开数据集中指定的数据集，判断是此数据下面的要素类是否存在
                            if (!srcWorkspace.ExistsDataset(datasetObj.Name, esriDatasetType.esriDTFeatureClass))
                            {
                                string errMsg = "图层" + datasetObj.Name + "不存在。";
                                CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Warning, enumFaultType.Result, errMsg);
                                this.RecordCollection.Add(record);
                                // A missing dataset becomes a Warning record and is skipped. i is
                                // not advanced, so the next dataset reuses the same progress
                                // value.
                                this.Log(enumOperatorState.Running, enumMessageType.Error, errMsg, 1 + (94 / totalCount * i));
                                continue;
                            }

                            IFeatureClass featureClass;
                            try
                            {
                                // Opening can throw even when the dataset exists; that case is
                                // also turned into a Warning record rather than ending the rule.
                                featureClass = srcFeatWorkspace.OpenFeatureClass(datasetObj.Name);
                            }
                            catch
                            {
                                string errMsg = "图层" + datasetObj.Name + "打开异常。";
                                CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Warning, enumFaultType.Result, errMsg);
                                this.RecordCollection.Add(record);
                                this.Log(enumOperatorState.Running, enumMessageType.Error, errMsg, 1 + (94 / totalCount * i));
                                continue;
                            }

                            // Each opened feature class is released when the rule's using block
                            // ends, not right after its own check.
                            comReleaser.ManageLifetime(featureClass);

                            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Progress
                                , "开始检查" + datasetObj.Name + "...", 1 + (94 / totalCount * i));

                            //程序算法
                            CheckIllogicalSegment(featureClass, datasetObj.Wherecause, boundaryGeometryBag, 1 + (94 / totalCount * i));

                            // i counts only the datasets that were actually checked.
                            i++;
                        }

                        //没有错误
                        if (this.RecordCollection.RecordCount == 0)
                        {
                            // The OK record is added only when the rule produced no record of any
                            // kind, so a warning such as a missing layer or a failed boundary also
                            // prevents it.
                            CheckRecord tmpRecord =
                                CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.OK, enumFaultType.Result, "没有错误。");
                            this.RecordCollection.Add(tmpRecord);
                        }

                        // Records are written once per rule, after all datasets; 96 marks the
                        // start of output and 100 the finish.
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Progress
                            , $"开始输出{this.RecordCollection.RecordCount}条检查意见。", 96);

                        //输出检查记录
                        this.CheckRecordWriter.Write(this.RecordCollection);

                        //清空检查记录
                        this.RecordCollection.Clear();

                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Finished, enumMessageType.Progress, "完成" + rule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // The full stack trace goes only into the log; the Warning record carries just
                    // the message.
                    string errMsg = "规则[" + rule.Name + "]执行异常：" + ex.Message + ", 位置:" + ex.StackTrace + "。";
                    string checkInfo = "规则[" + rule.Name + "]执行异常：" + ex.Message + "。";

                    // Records gathered before the exception stay in the collection and are written
                    // together with this warning before the collection is cleared.
                    CheckRecord errRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Warning, enumFaultType.Result, checkInfo);
                    this.RecordCollection.Add(errRecord);

                    this.Log(enumOperatorState.Running, enumMessageType.Error, errMsg, 100);

                    //输出检查记录
                    this.CheckRecordWriter.Write(this.RecordCollection);

                    //清空检查记录
                    this.RecordCollection.Clear();
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Finished, enumMessageType.Progress, "完成" + rule.Name + "的执行。", 100);
                }
            }
        }


        #endregion
    }
}
