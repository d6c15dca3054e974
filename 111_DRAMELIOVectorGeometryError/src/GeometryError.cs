/*
 * Checks the feature classes chosen for a quality-check rule for abnormal geometry, such as empty
 * shapes, self-intersections, short segments and unclosed rings, and turns each finding into a
 * located fault record. Execute runs once per rule: it parses the parameters, opens the data
 * source and then sends every dataset either to the geoprocessing path or to the
 * topological-interface path. The geoprocessing path writes a problem table into a scratch file
 * geodatabase and reads it back. The interface path tests each feature's simplicity directly. Both
 * paths share RecordCollection, which Execute writes out and clears at the end of each rule.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.Vector.GeometryError
{
    //遵循地理信息公共服务平台质量检查算子开发规定开发的算子
    [Operator("开发者甲", "几何异常检查", "2a5c521e-5429-2f5d-8136-71b00f288847", "F01", @"/", Category = "几何错漏", Remark = "检查是否存在空几何、自相交、未闭合等异常情况。")]
    //新开发算子需要标明算子的开发者和启用日期
    [Version("开发者甲", "20221018", "检查是否存在空几何、自相交、未闭合等异常情况。")]
    //需要标明算子的修改历史
    [Version("开发者乙", "20221127", "修改日志和意见输出。")]
    [Version("开发者甲", "20240806", "增加gp检查几何算法。")]
    [Version("开发者甲", "20250527", "增加是否输出断线段选项。")]
    public partial class GeometryError : CheckOperator
    {
        #region 过程方法
        /// <summary>
        /// Geoprocessing path. The tool scans the whole layer, so no where clause reaches it. Each
        /// row of its output table is translated, filtered by the same output switches as the
        /// interface path, and reported against the original feature looked up by its ID.
        /// </summary>
        private void CheckGeometryErrorGP(IFeatureClass featureClass, string fcPath, IWorkspace tempWorkspace, string tempGDBPath, int minProgress)
        {
            // Holds the layer names allowed to report self-intersections. The split accepts both
            // ASCII and full-width commas and drops empty entries, so "a,,b" gives two names.
            string[] sps = new string[] { };
            if (CheckLayerName != null)
            {
                sps = CheckLayerName.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
            }

            using (ComReleaser comReleaser = new ComReleaser())
            {
                //查询要素个数
                int featCount = featureClass.FeatureCount(null);

                // A null filter counts every feature. An empty layer is logged as a warning and
                // never reaches the tool.
                if (featCount == 0)
                {
                    string msg = (featureClass as IDataset)?.Name + "层符合检查条件的要素个数为0。";
                    this.Log(enumOperatorState.Complete, enumMessageType.Warning, msg, minProgress);
                    return;
                }

                // The output table is named after the layer inside the scratch geodatabase. The
                // same name is used to open it below, so these two lines must stay in step.
                string outTable = tempGDBPath + "\\" + (featureClass as IDataset).Name;
                //检查几何
                bool bl = GPCheckGeometry(fcPath, outTable, minProgress);
                // A failed tool run has already been logged and recorded by GPCheckGeometry, so
                // the layer is simply skipped here.
                if (!bl)
                    return;

                ITable table = tempWorkspace.OpenTable((featureClass as IDataset).Name);
                // The search uses a non-recycling cursor. Each row is still released by hand on
                // every exit from the loop, so COM references do not pile up on large tables.
                var cursor = table.Search(null, false);

                comReleaser.ManageLifetime(table);
                comReleaser.ManageLifetime(cursor);
                IRow row;
                while ((row= cursor.NextRow()) != null)
                {
                    // FEATURE_ID and PROBLEM are columns of the tool's output table: the ID of the
                    // offending feature and the English description of its problem.
                    int oid = Convert.ToInt32(row.GetValue("FEATURE_ID"));
                    string proInfo = row.GetValue("PROBLEM")?.ToString() ?? "";
                    proInfo = TranslateInfo(proInfo);
                    // The test runs on the translated text. "short segment" has already become a
                    // string containing 短线段 at this point, so both spellings are caught.
                    if (!IsOutputShortSegment && proInfo.Contains("短线段"))
                    {
                        ComReleaser.ReleaseCOMObject(row);
                        continue;
                    }


                    if (!IsOutputSelfIntersection && proInfo.Contains("自相交"))
                    {
                        ComReleaser.ReleaseCOMObject(row);
                        continue;
                    }

                    // Self-intersections are kept only for layers named in CheckLayerName. When
                    // that list is blank, every layer keeps them. With CheckLayerName "A,B", a row
                    // from layer C is dropped here.
                    if (proInfo == "自相交" && IsOutputSelfIntersection && !string.IsNullOrWhiteSpace(CheckLayerName) && !sps.Contains((featureClass as IDataset)?.Name))
                    {
                        ComReleaser.ReleaseCOMObject(row);
                        continue;
                    }

                    // An ID in the problem table that no longer resolves to a feature is recorded
                    // as an exception, not a fault.
                    IFeature feature = featureClass.GetFeature(oid);
                    if (feature == null)
                    {
                        string msg = $"[{(featureClass as IDataset)?.Name}]层无法找到要素[{oid}]。";
                        CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, msg, minProgress);
                        RecordCollection.Add(record);
                        ComReleaser.ReleaseCOMObject(row);
                        continue;
                    }

                    string message = $"[{(featureClass as IDataset)?.Name}]层要素[{feature.OID}]是{proInfo}，请用ArcGIS的检查几何和修复几何工具处理。";
                    // The record carries a representative point of the shape, so the fault can be
                    // located on a map.
                    CheckRecord checkLog = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Fault, enumFaultType.Other, message, minProgress, GetGeometryCenter(feature.Shape));
                    this.RecordCollection.Add(checkLog);
                    ComReleaser.ReleaseCOMObject(row);
                    ComReleaser.ReleaseCOMObject(feature);
                }
            }
        }

        /// <summary>
        /// Runs the CheckGeometry tool from ArcGIS Data Management Tools. A false result means the
        /// tool threw; the tool's messages are logged and recorded as an exception, and the caller
        /// then skips the layer.
        /// </summary>
        private bool GPCheckGeometry(string in_features, string out_table, int process)
        {
            Geoprocessor gp = new Geoprocessor();
            // Overwriting lets a run replace a table of the same name left in the scratch
            // geodatabase.
            gp.OverwriteOutput = true;

            CheckGeometry cgtp = new CheckGeometry();
            cgtp.in_features = in_features;
            cgtp.out_table = out_table;
            try
            {
                // Tool failure is reported by an exception. The catch still reads the
                // geoprocessor's messages so the tool's own explanation ends up in the log and the
                // record.
                gp.Execute(cgtp, null);
                object SeverityTmp = null;
                Log(enumOperatorState.Running, enumMessageType.Info, "检查几何异常执行成功：" + gp.GetMessages(ref SeverityTmp) + "...", process);
            }
            catch (Exception)
            {
                object SeverityTmp = null;
                string failMsg = "[" + in_features + "]检查几何异常执行失败：" + gp.GetMessages(ref SeverityTmp);
                Log(enumOperatorState.Running, enumMessageType.Error, failMsg + "...", process);
                CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, failMsg, process);
                RecordCollection.Add(record);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the tool's English problem text to the Chinese wording used in messages. The
        /// Contains checks are tried in order, and any text that matches none of them is returned
        /// unchanged, so unknown problems still appear in the record.
        /// </summary>
        private string TranslateInfo(string info)
        {
            if (info.Contains("null geometry"))
            {
                return "空几何";
            }
            else if (info.Contains("self intersections"))
            {
                return "自相交";
            }
            else if (info.Contains("short segment"))
            {
                return "短线段（要素的节点距离过近）";
            }
            else if (info.Contains("短线段"))
            {
                return "短线段（要素的节点距离过近）";
            }

            return info;
        }

        /// <summary>
        /// Interface path. It honours the dataset's where clause and fetches only the OID and shape
        /// fields. Each feature is tested with the topological operator, and output is filtered by
        /// the self-intersection, short-segment and layer-list settings.
        /// </summary>
        private void CheckGeometryErrorInterface(IFeatureClass featureClass, string whereClause, bool isOutputSelfIntersection, float minProgress)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //检查几何
                IQueryFilter qf = new QueryFilterClass();
                comReleaser.ManageLifetime(qf);
                qf.WhereClause = whereClause;
                qf.AddField(featureClass.OIDFieldName);
                qf.AddField(featureClass.ShapeFieldName);
                //查询要素个数
                int featCount = featureClass.FeatureCount(qf);

                if (featCount == 0)
                {
                    string msg = (featureClass as IDataset)?.Name + "层符合检查条件的要素个数为0。";
                    this.Log(enumOperatorState.Complete, enumMessageType.Warning, msg, (int)minProgress);
                    return;
                }

                //查询
                string[] sps = new string[] { };
                if (CheckLayerName != null)
                {
                    sps = CheckLayerName.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
                }

                // A recycling cursor reuses one feature object. Every value is therefore read
                // before NextFeature is called again.
                IFeatureCursor fCursor = featureClass.Search(qf, true);
                comReleaser.ManageLifetime(fCursor);
                int count = 0;
                IFeature feature;
                while ((feature = fCursor.NextFeature()) != null)
                {
                    count++;

                    IGeometry geometry = feature.Shape;
                    // Null or empty shapes are recorded at once, without a location point, because
                    // there is nothing to place.
                    if (geometry == null || geometry.IsEmpty)
                    {
                        //空几何
                        string message = $"[{(featureClass as IDataset)?.Name}]层要素[{feature.OID}]是空几何。";
                        CheckRecord checkLog = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Fault, enumFaultType.Other, message, 1);
                        this.RecordCollection.Add(checkLog);
                        if (feature != null)
                            ComReleaser.ReleaseCOMObject(feature);
                        continue;
                    }

                    switch (geometry.GeometryType)
                    {
                        // Points are skipped. The simplicity reasons below apply to shapes built
                        // from parts and segments.
                        case esriGeometryType.esriGeometryPoint:
                            break;
                        default:
                            string failRes;//检查失败的原因
                            if (IsGeometryError(geometry, out failRes))
                            {
                                if (!isOutputSelfIntersection && failRes == "自相交")
                                {
                                    // Leaving the switch still runs the release and periodic
                                    // collection below, so the suppressed finding is just not
                                    // recorded.
                                    break;
                                }

                                if (!IsOutputShortSegment && failRes.Contains("短线段"))
                                {
                                    break;
                                }

                                // Same layer-list rule as the geoprocessing path: a
                                // self-intersection is reported only for layers named in
                                // CheckLayerName, unless that list is blank.
                                if (failRes == "自相交" && isOutputSelfIntersection && !string.IsNullOrWhiteSpace(CheckLayerName) && !sps.Contains((featureClass as IDataset)?.Name))
                                {
                                    ComReleaser.ReleaseCOMObject(feature);
                                    continue;
                                }

                                string message = $"[{(featureClass as IDataset)?.Name}]层要素[{feature.OID}]是{failRes}，请用ArcGIS的检查几何和修复几何工具处理。";
                                CheckRecord checkLog = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Fault, enumFaultType.Other, message, 1, GetGeometryCenter(feature.Shape));
                                this.RecordCollection.Add(checkLog);
                            }
                            break;
                    }

                    if (feature != null)
                        ComReleaser.ReleaseCOMObject(feature);

                    // Every 3000 features a full collection runs, so the runtime wrappers of
                    // released COM objects are finalized during long scans and not only at the
                    // end.
                    if (count % 3000 == 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
                if (fCursor != null) ComReleaser.ReleaseCOMObject(fCursor);
                // A final collection clears the wrappers left from the last partial batch of fewer
                // than 3000 features.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        #endregion

        #region 几何检查

        /// <summary>
        /// 几何检查
        /// </summary>
        /// <param name="geometry">几何形状</param>
        /// <param name="reasonStr">非简单要素原因</param>
        /// <returns>存在几何异常返回true</returns>
        public bool IsGeometryError(IGeometry geometry, out string reasonStr)
        {
            // The reason starts empty, so callers never get null, even when the geometry is simple
            // or cannot be tested.
            reasonStr = "";
            ITopologicalOperator3 topo = geometry as ITopologicalOperator3;
            // A geometry that does not support this interface is treated as having no error.
            if (topo == null) return false;

            // Clearing the flag makes the next call recompute simplicity rather than trust a flag
            // already set on the shape.
            topo.IsKnownSimple = false;

            esriNonSimpleReasonEnum nonSimpleReason;
            if (topo.get_IsSimpleEx(out nonSimpleReason)) return false;
            // Even a reported non-simple result is ignored when its reason is OK, so true is
            // returned only with a real reason.
            if (nonSimpleReason == esriNonSimpleReasonEnum.esriNonSimpleOK) return false;

            reasonStr = this.GetReasonStr(nonSimpleReason);

            return true;
        }

        /// <summary>
        /// 将esriNonSimpleReasonEnum枚举翻译成文字
        /// </summary>
        private string GetReasonStr(esriNonSimpleReasonEnum nonSimpleReason)
        {
            // Unlisted reasons fall to the default text, so a new enum member shows up as unknown
            // rather than failing.
            switch (nonSimpleReason)
            {
                case esriNonSimpleReasonEnum.esriNonSimpleDiscontinuousParts:
                    return "不连续的部分";
                case esriNonSimpleReasonEnum.esriNonSimpleDuplicateVertex:
                    return "重复折点";
                case esriNonSimpleReasonEnum.esriNonSimpleEmptyPart:
                    return "空的部分";
                case esriNonSimpleReasonEnum.esriNonSimpleEmptyZValues:
                    return "空的Z值";
                case esriNonSimpleReasonEnum.esriNonSimpleMismatchedAttributes:
                    return "不匹配的属性";
                case esriNonSimpleReasonEnum.esriNonSimpleRingOrientation:
                    return "不正确的环走向（外环应顺时针，内环应逆时针） ";
                case esriNonSimpleReasonEnum.esriNonSimpleSegmentOrientation:
                    return "不正确的线段方向";
                case esriNonSimpleReasonEnum.esriNonSimpleSelfIntersections:
                    return "自相交";
                case esriNonSimpleReasonEnum.esriNonSimpleShortSegments:
                    return "短线段";
                case esriNonSimpleReasonEnum.esriNonSimpleUnclosedRing:
                    return "非闭合环";
                default:
                    return "未知";
            }
        }

        /// <summary>
        /// 获取图形中心点
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            //设置中心点
            IPoint centerPoint = new PointClass();
            // A point is its own centre and is returned as the same object.
            IPoint checkPoint = geometry as IPoint;
            if (checkPoint != null)
            {
                centerPoint = checkPoint;
            }
            else
            {
                IPolyline polyline = geometry as IPolyline;
                if (polyline != null)
                {
                    double len = polyline.Length;
                    // With ratio false the distance is measured along the line. A line of length
                    // 10 yields the point 5 units from its start.
                    polyline.QueryPoint(esriSegmentExtension.esriNoExtension, len / 2, false, centerPoint);
                }
                else
                {
                    IPolygon polygon = geometry as IPolygon;
                    if (polygon != null)
                    {
                        IArea area = polygon as IArea;
                        if (area != null)
                        {
                            try
                            {
                                // The label point is used because it lies inside the polygon,
                                // whereas a centroid can fall outside concave shapes. Any failure
                                // leaves the new empty point in place.
                                centerPoint = area.LabelPoint;
                            }
                            catch { }
                        }
                    }
                }
            }

            IPoint point = centerPoint;
            // When no point could be found, a point at 0,0 is returned so the caller always gets a
            // non-null location. For other shape types, such as multipoints, the empty point
            // created at the top is returned instead.
            if (centerPoint == null)
            {
                point = new PointClass();
                point.X = 0;
                point.Y = 0;
            }

            return point;
        }

        #endregion

        #region 检查规则参数
        /// <summary>
        /// The datasets to check. Execute iterates its DatasetObjects and uses each one's name and
        /// where clause.
        /// </summary>
        [ParameterAttribute("检查对象",
            typeof(GeoObjectValue),
            "常规设置",
            "需要进行检查的数据集，当设置有检查对象时，以有检查对象为准",
            enumParameterType.GeoObject, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.GDB_FeatureClass)]
        public GeoObjectValue CheckObject { set; get; }

        /// <summary>
        /// Off by default. When off, both paths drop self-intersection findings.
        /// </summary>
        [ParameterAttribute("是否输出自相交", typeof(bool), "常规设置",
            "是否输出自相交的几何异常信息", enumParameterType.Default, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public bool IsOutputSelfIntersection { set; get; }

        /// <summary>
        /// Off by default. When off, both paths drop findings whose text contains 短线段.
        /// </summary>
        [ParameterAttribute("是否输出短线段", typeof(bool), "常规设置",
            "是否输出断线段的几何异常信息", enumParameterType.Default, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public bool IsOutputShortSegment { set; get; }


        /// <summary>
        /// Comma-separated layer list, ASCII or full-width commas. Its editability is tied to
        /// IsOutputSelfIntersection.
        /// </summary>
        [ParameterAttribute("自相交检查图层", typeof(string), "常规设置",
            "指定需要输出自相交意见的检查图层名称\n如果为空值，则全部图层都会输出;\n多个图层的情况，以“,”分割。", enumParameterType.Default, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        [ParameterEnable(false, "IsOutputSelfIntersection", true)]
        public string CheckLayerName { set; get; }

        /// <summary>
        /// Execute compares only against GP. Any other value, including the zero default of this
        /// enum, takes the interface path.
        /// </summary>
        [Parameter("使用算法", typeof(EnumCheckType), "常规设置",
            "GP算法：调用GP来检查几何错误，不支持要素条件过滤\n接口算法：调用拓扑接口来检查几何错误", enumParameterType.Default, 
            CategoryDisplayOrder = 5, DisplayOrder = 1)]
        public EnumCheckType CheckType { set; get; }
        #endregion

        #region 规则准备情况

        /// <summary>
        /// 检查规则是否能执行 - 规则参数检查优先检查
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Records produced by the prior check are gathered in a separate collection and then
            // added to the operator's records.
            CheckRecordCollection crc = new CheckRecordCollection();
            GeoObjectValue checkedObject;
            bool result = DRAMELIO.Check.PriorCheck.PriorCheckUtil.CheckGeoObjectValueWithRecords(base.CurrentCheckDataSource.FullPath, CheckObject, base.CurrentCheckDataSource, base.CurrentCheckRule, ref crc, out checkedObject, false);
            base.RecordCollection.Add(crc);

            // The result alone signals validity. errorMsg is always returned as null.
            errorMsg = null; //清空校验错误消息
            return result;
        }

        #endregion

        #region 执行规则
        /// <summary>
        /// For each rule it runs this sequence: clear records, parse parameters, open the
        /// workspace, check every dataset, then write and clear the records. The order matters
        /// because the no-error test and the writer both read the shared RecordCollection.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule checkRule in ruleCollection)
            {
                // Clearing first keeps records from the previous rule out of this one.
                RecordCollection.Clear();
                this.CurrentCheckRule = checkRule;
                this.Log(enumOperatorState.Running, enumMessageType.Info, "开始执行" + checkRule.Name + "...", 1);
                try
                {
                    string errorMsg;
                    if (!this.ParseRuleParameter(checkRule, out errorMsg))
                    {
                        this.Log(enumOperatorState.Failed, enumMessageType.Error, "规则参数解析失败，原因:" + errorMsg, 100);
                        continue;
                    }

                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IFeatureWorkspace featWorkspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;
                        if (featWorkspace == null)
                        {
                            // When the path does not open as a feature workspace, the rule is
                            // skipped with no record written.
                            continue;
                        }

                        comReleaser.ManageLifetime(workspaceFactory);
                        comReleaser.ManageLifetime(featWorkspace);

                        int i = 0;
                        // The dataset count is the divisor for progress. It is evaluated only
                        // inside the loop, so an empty list never divides by zero.
                        int j = CheckObject.DatasetObjects.Count();
                        string tempPath = "";
                        IWorkspaceFactory tempWorkspaceFactory = null;
                        IWorkspace tempWorkspace = null;
                        // The scratch geodatabase is created only for the geoprocessing path, once
                        // per rule, and is shared by all its layers.
                        if (CheckType == EnumCheckType.GP)
                        {
                            tempPath = TempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();
                           tempWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(tempPath);
                            tempWorkspace = tempWorkspaceFactory.CreateWorkspace(tempPath);
                            comReleaser.ManageLifetime(tempWorkspaceFactory);
                            comReleaser.ManageLifetime(tempWorkspace);
                        }

                        foreach (GeoObjectValue.DatasetObjectValue datasetObject in CheckObject.DatasetObjects)
                        {
                            IFeatureClass featureClass;
                            try
                            {
                                featureClass = featWorkspace.OpenFeatureClass(datasetObject.Name);
                            }
                            catch (Exception ex)
                            {
                                string msg = "图层" + datasetObject.Name + "打开异常或图层缺失:" + ex.Message;
                                CheckRecord cr = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, msg, 0);
                                RecordCollection.Add(cr);
                                // Progress uses integer division before multiplying. With j = 3,
                                // 94/3 = 31, so the layers start at 1, 32 and 63, and the last
                                // step before output is 96.
                                this.Log(enumOperatorState.Running, enumMessageType.Error, msg, 1 + 94 / j * i);
                                continue;
                            }

                            comReleaser.ManageLifetime(featureClass);

                            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, "开始检查" + datasetObject.Name + "...", 1 + 94 / j * i);

                            //检查几何
                            if (CheckType == EnumCheckType.GP)
                            {
                                // The tool needs a path, not an open class, so the dataset name is
                                // joined to the data source path.
                                CheckGeometryErrorGP(featureClass, checkDataSource.FullPath + "\\" + datasetObject.Name,
                                    tempWorkspace, tempPath, 1 + 94 / j * i);
                            }
                            else
                            {
                                CheckGeometryErrorInterface(featureClass, datasetObject.Wherecause, IsOutputSelfIntersection, 1 + 94 / j * i);
                            }
                            // The counter advances only after a layer opens, so a failed open
                            // keeps the next layer at the same progress value.
                            i++;
                        }

                        //没有错误的情况
                        if (base.RecordCollection.RecordCount == 0)
                        {
                            // Any record, including exception records for missing layers, prevents
                            // this no-error record.
                            CheckRecord cr = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.NoError, enumFaultType.Other, "没有错误。", 0);
                            base.RecordCollection.Add(cr);
                        }

                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, string.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);
                        base.CheckRecordWriter.Write(RecordCollection);
                        base.RecordCollection.Clear();

                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Complete, enumMessageType.Info, "完成" + checkRule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // The record keeps only the message, while the log also gets the stack trace.
                    // Records collected before the failure are still written and then cleared.
                    string msg = "规则[" + checkRule.Name + "]执行异常:" + ex.Message;
                    string logMsg = "规则[" + checkRule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    CheckRecord cr = CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, msg, 0);
                    RecordCollection.Add(cr);
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, logMsg, 100);
                    base.CheckRecordWriter.Write(RecordCollection);
                    base.RecordCollection.Clear();
                    this.Log(enumOperatorState.Running, enumMessageType.Info, logMsg, 100);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// The two checking algorithms. Display names are the labels shown to users.
    /// </summary>
    public enum EnumCheckType
    {
        [Display(Name = "GP算法")]
        GP = 1,
        [Display(Name = "接口算法")]
        Interface = 2,
    }
}
