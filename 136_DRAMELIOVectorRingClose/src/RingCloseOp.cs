/*
 * Checks polygon layers for interior rings that touch, or lie closer than a metre tolerance to,
 * the exterior ring that holds them, and records each such spot. Execute runs once per rule: it
 * parses parameters, narrows CheckObject to usable layers through CheckDataValidity, opens the
 * data source's workspace, then passes each layer to CheckRingClose. CheckRingClose turns every
 * exterior ring into a polyline and measures its distance to each interior ring it holds. All
 * methods add results to the base RecordCollection, mostly through OutPutLogOrRecord and
 * OutPutException, and that collection is written and cleared at the end of each rule.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Linq;

namespace DRAMELIO.Vector.RingClose
{
    /// <summary>
    /// 几何环粘连检查
    /// </summary>
    [OperatorAttribute("作者甲", "几何环粘连", "f710a0bd-21d6-410b-b51b-6078044156a5", "F01", "/", Category = "几何错漏", Remark = "检查面数据中是否存在内外环粘连")]
    [Version("作者甲", "20230809", "检查面数据中是否存在内外环粘连")]
    [Version("作者乙", "20230825", "图层验证、空几何检测修改")]
    [Version("作者甲", "20240430", "增加空几何要素信息输出")]
    public class RingCloseOp : CheckOperator
    {
        #region 自动处理参数
        /// <summary>
        /// Converts the metre tolerance into degrees and is used only for geographic spatial
        /// references; for example, MinValue 10 gives a tolerance of 8.983153E-05 degrees.
        /// </summary>
        private const double ONE_M_T0_DEGREES = 8.983153E-06d;
        #endregion


        /// <summary>
        /// 此规则是否可以检查指定的数据
        /// </summary>
        /// <param name="checkRule">规则对象</param>
        /// <param name="checkDataSources">检查数据源集合</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Accepts any rule without inspecting it; parameter and data checks happen per rule
            // inside Execute.
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// 检查数据
        /// </summary>
        /// <param name="checkDataSource">检查数据源</param>
        /// <param name="allCheckDataSources">所有检查数据源集合，用以对比操作</param>
        /// <param name="ruleCollection">规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Stored on the instance because CheckDataValidity, CheckRingClose and the output
            // helpers read CurrentCheckDataSource instead of taking it as an argument.
            this.CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule rule in ruleCollection)
            {
                // Records are gathered per rule, so clearing here keeps an earlier rule's results
                // out of this rule's output.
                base.RecordCollection.Clear();
                CurrentCheckRule = rule;
                Log(enumOperatorState.Working, enumMessageType.Normal, "开始执行" + rule.Name + "...", 0);
                // Declared outside the try so the finally block can release them on every exit
                // path.
                IWorkspace ws = null;
                IFeatureWorkspace featureWs = null;
                try
                {
                    //开始执行具体检查工作。
                    #region 读取规则参数
                    Log(enumOperatorState.Working, enumMessageType.Normal, "开始解析规则参数...", 1);
                    string errorMsg = string.Empty;
                    // A parse failure records an exception and moves to the next rule; because
                    // continue leaves the try, the finally block still writes records and logs
                    // completion.
                    if (!ParseRuleParameter(rule, out errorMsg))
                    {
                        OutPutLogOrRecord(string.Format("规则参数解析失败，退出检查。原因：{0}。", errorMsg), 80, null, enumRecordType.Exception);
                        continue;
                    }
                    //检查对象
                    GeoObjectValue geoObjectUpdated;
                    // On success geoObjectUpdated holds only the layers that can be checked; on
                    // failure the rule is skipped and the finally block still runs.
                    if (!CheckDataValidity(out geoObjectUpdated, 2))
                    {
                        continue;
                    }
                    // The tolerance is in metres and may be zero; a negative value is recorded as
                    // an error and the rule is skipped.
                    if (MinValue < 0)
                    {
                        OutPutLogOrRecord($"参数“内外环距离限差”({MinValue})不能小于0", 2, null, enumRecordType.Error);
                        continue;
                    }
                    try
                    {
                        // The factory is chosen from the data path and is unlocked and released
                        // right after opening, while the workspace itself is kept until the
                        // finally block.
                        IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                        ws = workspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                        WorkspaceFactoryExt.UnLock(workspaceFactory);
                        if (workspaceFactory != null) ComReleaser.ReleaseCOMObject(workspaceFactory);

                        // The bare exceptions send a null workspace, or one that is not a feature
                        // workspace, into the catch below so it is reported like any other open
                        // failure.
                        if (ws == null) throw new Exception();
                        featureWs = ws as IFeatureWorkspace;
                        if (featureWs == null) throw new Exception();
                    }
                    catch (Exception e)
                    {
                        OutPutException("数据[" + CurrentCheckDataSource.FullPath + "]打开异常", e, 3);
                    }
                    // Progress starts at 5 and splits 75 points among the layers by integer
                    // division; for example, 3 layers give steps of 25, so they start at 5, 30 and
                    // 55.
                    int process = 5;
                    int increment = 75 / geoObjectUpdated.DatasetObjCount;
                    foreach (var layer in geoObjectUpdated.DatasetObjects)
                    {
                        Log(enumOperatorState.Working, enumMessageType.Normal, "开始检查图层" + layer.Name + "...", process);
                        CheckRingClose(featureWs, layer, process);
                        process += increment;
                    }

                    #endregion
                }
                catch (Exception e)
                {
                    OutPutException("规则[" + rule.Name + "]执行异常", e, 80);
                }
                finally
                {
                    if (ws != null) ComReleaser.ReleaseCOMObject(ws);
                    if (featureWs != null) ComReleaser.ReleaseCOMObject(featureWs);
                    // A rule that produced no records still gets one NoError record, so each rule
                    // that reaches this point leaves at least one entry.
                    if (base.RecordCollection.RecordCount == 0)
                    {
                        OutPutLogOrRecord("没有错误。", recordType: enumRecordType.NoError, outPutLog: false);
                    }
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Working, enumMessageType.Normal, $"开始输出{base.RecordCollection.RecordCount}条检查意见...", 90);
                    // Writes this rule's records, then clears them before the next rule.
                    base.CheckRecordWriter.Write(base.RecordCollection);
                    base.RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Free, enumMessageType.Normal, rule.Name + "检查完成。", 100);
                }
            }
        }

        #region 检查参数

        /// <summary>
        /// 检查对象
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的面图层", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1),
        GeoObjectDefaultValueAttribute(true, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }


        [ParameterAttribute("内外环距离限差", typeof(double), "常规设置", "内外环粘连差值，如果小于限差，则认定为粘连(单位：米)", enumParameterType.Number, CategoryDisplayOrder = 1, DisplayOrder = 2),
        ParameterDefaultValue(0.0)]
        public double MinValue { get; set; }


        /// <summary>
        /// 检查检查对象是否有效
        /// </summary>
        /// <param name="updatedCheckObject"></param>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        protected virtual bool CheckDataValidity(out GeoObjectValue updatedCheckObject, int minProcess)
        {
            updatedCheckObject = null;
            try
            {
                // An empty parameter stops the rule before the data is opened.
                if (CheckObject == null || CheckObject.DatasetObjCount < 1)
                {
                    Log(enumOperatorState.Working, enumMessageType.Error, "参数“检查对象”为空，停止检查。", minProcess);
                    return false;
                }

                string[] notfoundLyrs; string[] errorWhereclauseLyrs; string[] errorFieldLyrs;
                // Compares the configured layers with the data at FullPath, returns the layers to
                // check in updatedCheckObject, and reports by name the layers that were missing or
                // had bad filters.
                PriorCheckUtil.CheckGeoObjectValue(CheckObject, base.CurrentCheckDataSource.FullPath, out updatedCheckObject, out notfoundLyrs, out errorWhereclauseLyrs, out errorFieldLyrs, true);
                // Missing layers are only logged; filter errors below become exception records
                // instead.
                foreach (string item in notfoundLyrs)
                {
                    Log(enumOperatorState.Working, enumMessageType.Error, "数据中" + base.CurrentCheckDataSource.Name + "图层" + item + "不存在。", minProcess);
                }
                foreach (string item in errorWhereclauseLyrs)
                {
                    OutPutLogOrRecord("数据" + base.CurrentCheckDataSource.Name + "中图层" + item + "过滤条件“" + CheckObject[item].Wherecause + "”有误。", 0, null, enumRecordType.Exception, false);
                }
                // Nothing is left to check when every configured layer was rejected.
                if (updatedCheckObject.DatasetObjCount < 1)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                OutPutException("检查对象验证异常", e, minProcess);
                return false;
            }
        }
        #endregion

        #region 规则执行过程方法
        /// <summary>
        /// 检查面是否存在粘连缺陷
        /// </summary>
        /// <param name="featureworkspace"></param>
        /// <param name="checkLayer"></param>
        /// <param name="minProgress"></param>
        void CheckRingClose(IFeatureWorkspace featureworkspace, GeoObjectValue.DatasetObjectValue checkLayer, int minProgress)
        {
            try
            {
                // The ComReleaser frees the feature class, spatial reference, filter and cursor
                // when the block ends, even on exceptions; geometries created for each feature are
                // released by hand below.
                using (ComReleaser cr2 = new ComReleaser())
                {
                    IFeatureClass pfc = featureworkspace.OpenFeatureClass(checkLayer.Name);
                    cr2.ManageLifetime(pfc);
                    ISpatialReference pSpatialRef = (pfc as IGeoDataset).SpatialReference;
                    cr2.ManageLifetime(pSpatialRef);
                    // Distances cannot be interpreted without a known coordinate system, so the
                    // layer is recorded as an exception and skipped.
                    if (pSpatialRef == null || pSpatialRef is IUnknownCoordinateSystem)
                    {
                        OutPutLogOrRecord($"图层{checkLayer.Name}空间参考未知，无法进行检查。", recordType: enumRecordType.Exception, outPutLog: false);
                        return;
                    }
                    // Projected data uses MinValue directly in map units, while geographic data is
                    // scaled to degrees.
                    double tol = MinValue;
                    if (pSpatialRef is IGeographicCoordinateSystem)
                    {
                        tol = MinValue * ONE_M_T0_DEGREES;
                    }
                    #region 提取数据
                    IQueryFilter qf = new QueryFilterClass();
                    cr2.ManageLifetime(qf);
                    if (!string.IsNullOrWhiteSpace(checkLayer.Wherecause))//设置过滤条件
                    {
                        qf.WhereClause = checkLayer.Wherecause;
                    }
                    // Only the OID and shape are fetched because nothing else is read.
                    qf.AddField(pfc.OIDFieldName);
                    qf.AddField(pfc.ShapeFieldName);
                    // The recycling cursor reuses one feature object on each NextFeature, so a
                    // feature is used only within its own iteration.
                    IFeatureCursor featureCursor = pfc.Search(qf, true);
                    cr2.ManageLifetime(featureCursor);
                    IFeature pFeature;
                    int count = 0;
                    while ((pFeature = featureCursor.NextFeature()) != null)
                    {
                        // The count includes features skipped below and drives the periodic
                        // garbage collection at the end of the loop.
                        count++;
                        if (pFeature.Shape == null || pFeature.Shape.IsEmpty)
                            continue;
                        // IPolygon4 exposes ring bags that tie each interior ring to the exterior
                        // ring containing it; a shape that is not a polygon becomes null and is
                        // skipped.
                        IPolygon4 pPolygon = pFeature.Shape as IPolygon4;
                        if (pPolygon == null || pPolygon.ExteriorRingBag == null) { ComReleaser.ReleaseCOMObject(pPolygon); continue; }

                        IGeometryCollection pExRingCol = pPolygon?.ExteriorRingBag as IGeometryCollection;
                        if (pExRingCol == null)
                        {
                            OutPutLogOrRecord($"图层{checkLayer.Name}要素{pFeature.OID}获取外环失败，无法进行检查。", geometry: pFeature.ShapeCopy, recordType: enumRecordType.Exception, outPutLog: false);
                            ComReleaser.ReleaseCOMObject(pPolygon); ComReleaser.ReleaseCOMObject(pExRingCol);
                            continue;
                        }
                        // Each exterior ring is handled separately, so in a multipart polygon
                        // interior rings are compared only with their own exterior ring.
                        for (int i = 0; i < pExRingCol.GeometryCount; i++)
                        {
                            IRing pExternalRing = pExRingCol.Geometry[i] as IRing;
                            // Exterior rings without holes need no check.
                            if (pPolygon.get_InteriorRingCount(pExternalRing) < 1)
                            {
                                ComReleaser.ReleaseCOMObject(pExternalRing);
                                continue;
                            }
                            IGeometryCollection pInRingCol = pPolygon.get_InteriorRingBag(pExternalRing) as IGeometryCollection;
                            if (pInRingCol == null)
                            {
                                OutPutLogOrRecord($"图层{checkLayer.Name}要素{pFeature.OID}获取内环失败，无法进行检查。", geometry: pFeature.ShapeCopy, recordType: enumRecordType.Exception, outPutLog: false);
                                ComReleaser.ReleaseCOMObject(pExternalRing); ComReleaser.ReleaseCOMObject(pInRingCol);
                                continue;
                            }
                            // The exterior ring is copied into a polyline so distance is measured
                            // to its boundary; measured to the enclosed area, any hole inside it
                            // would be at distance 0. Project on the empty new geometry gives it
                            // the polygon's spatial reference.
                            IPolyline pExRingLine = new PolylineClass();
                            pExRingLine.Project(pPolygon.SpatialReference);
                            (pExRingLine as IPointCollection).AddPointCollection(pExternalRing as IPointCollection);
                            (pExRingLine as ITopologicalOperator).Simplify();
                            IProximityOperator pExRingProp = pExRingLine as IProximityOperator;

                            #region 检查内环
                            for (int j = 0; j < pInRingCol.GeometryCount; j++)
                            {
                                // Each hole becomes a polygon of its own; its orientation is
                                // reversed because interior rings run opposite to exterior rings,
                                // and Simplify then settles it as an outer ring with positive
                                // area.
                                IPolygon pInPolygon = new PolygonClass();
                                pInPolygon.Project(pPolygon.SpatialReference);
                                IRing pInRing = pInRingCol.Geometry[j] as IRing;
                                pInRing.ReverseOrientation();
                                (pInPolygon as IGeometryCollection).AddGeometry(pInRing, Type.Missing, Type.Missing);
                                (pInPolygon as ITopologicalOperator).Simplify();
                                double area = ((IArea)pInPolygon).Area;
                                // A non-positive area means the ring did not form a valid area
                                // after Simplify, so it is recorded as an exception and not
                                // measured.
                                if (area <= 0)
                                {
                                    OutPutLogOrRecord($"图层{checkLayer.Name}要素[{pFeature.OID}]内环异常，面积小于0。", geometry: pFeature.ShapeCopy, recordType: enumRecordType.Exception, outPutLog: false);
                                    ComReleaser.ReleaseCOMObject(pInPolygon); ComReleaser.ReleaseCOMObject(pInRing);
                                    continue;
                                }
                                // Shortest distance between the exterior boundary line and the
                                // hole polygon.
                                var reVal = pExRingProp.ReturnDistance(pInPolygon);
                                //筛选内外环距离超过minvalue米的要素
                                if (reVal > 0 && reVal >= tol)
                                {
                                    ComReleaser.ReleaseCOMObject(pInPolygon);
                                    ComReleaser.ReleaseCOMObject(pInRing);
                                    continue;
                                }
                                //留存内外环距离
                                IPolygon pInBuffer = (pInPolygon as ITopologicalOperator).Buffer(tol) as IPolygon;
                                IGeometry geo = (pInBuffer as ITopologicalOperator)?.Intersect(pExRingLine, esriGeometryDimension.esriGeometry1Dimension);
                                OutPutLogOrRecord($"图层{checkLayer.Name}要素[{pFeature.OID}]此处存在内外环粘连。", geometry: geo, outPutLog: false);
                                ComReleaser.ReleaseCOMObject(pInPolygon); ComReleaser.ReleaseCOMObject(pInRing); ComReleaser.ReleaseCOMObject(pInBuffer);
                            }
                            // Releases the objects belonging to this exterior ring before moving
                            // to the next one.
                            ComReleaser.ReleaseCOMObject(pExternalRing);
                            ComReleaser.ReleaseCOMObject(pInRingCol);
                            ComReleaser.ReleaseCOMObject(pExRingLine);
                            ComReleaser.ReleaseCOMObject(pExRingProp);
                            #endregion
                        }
                        ComReleaser.ReleaseCOMObject(pPolygon);
                        ComReleaser.ReleaseCOMObject(pExRingCol);
                        // Every 10,000 fetched features, a full collection and a wait for
                        // finalizers free COM wrappers left behind during long scans.
                        if (count != 0 && count % 10000 == 0)
                        {
                            System.GC.Collect();
                            System.GC.WaitForPendingFinalizers();
                        }
                    }

                    #endregion
                }
            }
            catch (Exception e)
            {
                // An error stops only this layer; Execute then moves on to the next one.
                OutPutException("图层" + checkLayer.Name + "检查异常", e, minProgress);
            }
        }

        #endregion
        #region 输出信息
        /// <summary>
        /// Logs the message with its stack trace as a fatal error and adds an exception record that
        /// carries only the message and reason, with no geometry.
        /// </summary>
        private void OutPutException(string message, Exception exception, int process)
        {
            message += "，原因：" + exception.Message;
            Log(enumOperatorState.Error, enumMessageType.FatalError, message + "，位置：" + exception.StackTrace + "。", process);
            base.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, message + "。", 0, null));
        }

        /// <summary>
        /// Every call adds a record to RecordCollection; the log line is optional, and when written
        /// it is logged at fatal-error level whatever recordType is.
        /// </summary>
        private void OutPutLogOrRecord(string message, int process = 0, IGeometry geometry = null, enumRecordType recordType = enumRecordType.Error, bool outPutLog = true)
        {
            if (outPutLog)
                Log(enumOperatorState.Error, enumMessageType.FatalError, message, process);
            base.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, recordType, enumFaultType.Other, message, 0, geometry));
        }

        #endregion
    }
}
