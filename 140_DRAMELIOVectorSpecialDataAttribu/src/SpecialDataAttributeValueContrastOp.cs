/*
 * Compares attribute values of check-data features with those of reference ("special") features
 * that lie at the same position, and records each mismatch or failure. Execute parses each rule,
 * sets the current rule and data source, and calls SpecialValueContrastCheckFunc. That method
 * opens both workspaces, fills a ValueCheckParam from the operator parameters and hands it to
 * CheckValue. CheckValue validates the field mapping and narrows both sides by their filters and a
 * within-distance selection; CheckSpecialData then pairs each remaining check feature with nearby
 * reference features and passes the geometry, topology and attribute comparisons to
 * ContrastChkTool. All results collect in the inherited RecordCollection, which Execute writes and
 * clears once per rule, so CurrentCheckRule and CurrentCheckDataSource must be set before the
 * check runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAMELIO.Check;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using DRAMELIO.Check.ValueOrLocationContrast;
using System.Diagnostics;
using DRAMELIO.Check.PriorCheck;

namespace DRAMELIO.Vector.SpecialDataAttributeValueContrast
{
    /// <summary>
    /// A check operator described to its host through attribute metadata; its state is the
    /// parameter properties at the end of the class plus the inherited current rule, data source
    /// and record collection.
    /// </summary>
    [OperatorAttribute("王明", "专题资料属性对比检查", "7DB690EA-07ED-4DDF-928A-D26B395905DE", "F01", "/", Category = "专题资料", Remark = ":检查数据与专题资料数据具有相同空间位置的要素属性值是否一致")]
    [VersionAttribute("王明", "20201231", ":检查数据与专题资料数据具有相同空间位置的要素属性值是否一致")]
    [VersionAttribute("王明", "20210421", "修改问题：无法进行检查")]
    [VersionAttribute("王明", "20210609", "修改问题：一个检查数据对应多个标准数据，一对属性一致即为正确")]
    [VersionAttribute("王明", "20210610", "修改问题：错误记录无数据集名称，并增加错误要素ID信息")]
    [VersionAttribute("王明", "20220111", "修改问题：专题对象添加过滤条件，结果集合为0，异常报错无法继续运行")]
    [VersionAttribute("王明", "20220421", "修改：取消重叠比例参数值范围")]
    [VersionAttribute("李强", "20231111", "修改：添加交叉位置判断阈值；通过空间判断一个检查数据对应一个标准数据；主要针对河流复杂情况")]
    public class SpecialDataAttributeValueContrastOp : CheckOperator
    {
        /// <summary>
        /// Prepares the inputs and runs one check for the current rule. It returns false only when
        /// the prior data check fails or a workspace cannot be opened; a bad field mapping is
        /// written as an error record and still returns true, so Execute writes that record through
        /// its normal success path.
        /// </summary>
        protected virtual bool SpecialValueContrastCheckFunc()
        {
            if (!CheckDataValidity()) return false;
            IWorkspace chkWorkspace = null;
            IWorkspace stdWorkspace = null;
            try
            {
                // The check workspace is opened from the current data source path and the
                // reference workspace from SpecialObject.DefineDataFullPath; any failure in this
                // block is logged as an abnormal end and stops the check before any feature is
                // read.
                IWorkspaceFactory chkFactory = WorkspaceFactoryUtil.CreateFromPath(base.CurrentCheckDataSource.FullPath);
                chkWorkspace = WorkspaceFactoryExt.OpenWorkspace(chkFactory, base.CurrentCheckDataSource.FullPath);
                IWorkspaceFactory stdFactory = WorkspaceFactoryUtil.CreateFromPath(SpecialObject.DefineDataFullPath);
                stdWorkspace = WorkspaceFactoryExt.OpenWorkspace(stdFactory, SpecialObject.DefineDataFullPath);
                //释放资源
                WorkspaceFactoryExt.UnLock(chkFactory);
                // The factories are needed only to open the workspaces, so they are unlocked and
                // released here; the two workspaces stay open until CheckValue returns and are
                // released at the end of this method.
                if (chkFactory != null) ComReleaser.ReleaseCOMObject(chkFactory);
                WorkspaceFactoryExt.UnLock(stdFactory);
                if (stdFactory != null) ComReleaser.ReleaseCOMObject(stdFactory);
            }
            catch (Exception ex)
            {
                Log(base.CurrentCheckDataSource, base.CurrentCheckRule, enumOperatorState.异常结束, enumMessageType.Error, ex.Message, 95);
                return false;
            }
            // Each dataset listed in CheckObject and SpecialObject overwrites the same fields, so
            // when several are listed only the last one of each side, with its filter, reaches
            // CheckValue.
            ValueCheckParam pVChkPar = new ValueCheckParam();
            foreach (GeoObjectValue.DatasetObjectValue datObj in this.CheckObject.DatasetObjects)
            {
                pVChkPar.ChkFeatureClass = WorkspaceExt.OpenFeatureClass(chkWorkspace, datObj.Name);
                pVChkPar.ChkWhereCause = datObj.Wherecause;
            }
            foreach (GeoObjectValue.DatasetObjectValue datObj in this.SpecialObject.DatasetObjects)
            {
                pVChkPar.StdFeatureClass = WorkspaceExt.OpenFeatureClass(stdWorkspace, datObj.Name);
                pVChkPar.StdWhereCause = datObj.Wherecause;
            }
            Log(enumOperatorState.进行中, enumMessageType.Info, "数据初始化完成，开始检查数据中是否存在相同位置属性不一致的错误", 10);
            //添加左右字段对应信息
            try
            {
                // Parses ContrastFieldNames such as "A=B,C=D" into two parallel arrays: index 0
                // pairs check field A with reference field B, index 1 pairs C with D. Names are
                // trimmed, so "A = B" also works, and both arrays are sized from the same split,
                // so they always have equal length.
                string[] fields = ContrastFieldNames.Split(",".ToArray());
                pVChkPar.StdFieldNameArray = new string[fields.Length];
                pVChkPar.ChkFiledNameArray = new string[fields.Length];
                for (int i = 0; i < fields.Length; i++)
                {
                    string[] contrastFields = fields[i].Split("=".ToArray());
                    pVChkPar.ChkFiledNameArray[i] = contrastFields[0].Trim();
                    pVChkPar.StdFieldNameArray[i] = contrastFields[1].Trim();
                }
            }
            catch
            {
                // A pair without "=" (for example "A=B,C") makes contrastFields[1] out of range,
                // and a null ContrastFieldNames fails on Split; both land here, add one error
                // record and return true without checking any feature.
                string errMsg = string.Format("字段对应关系设置错误，停止检查");
                CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.错误, enumFaultType.Unknown, errMsg, 1, null);
                RecordCollection.Add(record);
                return true;
            }
            Log(enumOperatorState.进行中, enumMessageType.Info, "获取字段对应关系", 11);

            // The tolerances are copied under the same names into the parameter object; the
            // comparison methods later read them into locals whose names are swapped, as noted in
            // CheckSpecialData.
            pVChkPar.r_DistTolerance = Convert.ToDouble(r_DistTolerance);
            pVChkPar.DistTolerance = Convert.ToDouble(DistTolerance);
            pVChkPar.RateTolerance = Convert.ToDouble(RateTolerance);
            pVChkPar.MinErrGeometryValue = Convert.ToDouble(MinErrGeometryValue);
            //匹配方式
            pVChkPar.MatchMethod = MatchMethod;
            // CheckValue does all feature work before returning, so when it ends the records are
            // in RecordCollection and the workspaces can be released.
            CheckValue(pVChkPar);
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.进行中, enumMessageType.Info, "检查结束，下一步记录写入数据库", 95);
            if (chkWorkspace != null) ComReleaser.ReleaseCOMObject(chkWorkspace);
            if (stdWorkspace != null) ComReleaser.ReleaseCOMObject(stdWorkspace);
            return true;
        }

        /// <summary>
        /// Validates the field mapping against both feature classes, then reduces the data to check
        /// features that have a reference neighbour before the pairwise comparison. It returns
        /// early without records when the check class is empty or a filter or distance selection
        /// yields nothing; missing fields or unequal mapping lengths produce one error record and
        /// stop.
        /// </summary>
        public void CheckValue(ValueCheckParam pCheckParam)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // 依次获取参数
            ContrastChkTool checkTool = new ContrastChkTool(base.CurrentCheckDataSource, base.CurrentCheckRule, pCheckParam);
            IFeatureClass chkFeatureClass = pCheckParam.ChkFeatureClass;
            IFeatureClass stdFeatureClass = pCheckParam.StdFeatureClass;
            //处理过滤条件
            pCheckParam.ChkWhereCause = pCheckParam.ChkWhereCause.Replace("[", "'");
            pCheckParam.ChkWhereCause = pCheckParam.ChkWhereCause.Replace("]", "'");
            pCheckParam.StdWhereCause = pCheckParam.StdWhereCause.Replace("[", "'");
            pCheckParam.StdWhereCause = pCheckParam.StdWhereCause.Replace("]", "'");

            //检查待检查数据中的要素个数，为0直接结束检查
            if (chkFeatureClass.FeatureCount(null) < 1) return;

            // The dataset names are read only for the missing-field messages below.
            string chkFeatureClassName = (chkFeatureClass as IDataset).Name;
            string stdFeatureClassName = (stdFeatureClass as IDataset).Name;

            //获取对比字段
            if (pCheckParam.StdFieldNameArray.Count() == pCheckParam.ChkFiledNameArray.Count())
            {
                int FieldCount = pCheckParam.ChkFiledNameArray.Count();
                StringBuilder sbChk = new StringBuilder();
                StringBuilder sbStd = new StringBuilder();
                for (int i = 0; i < FieldCount; i++)
                {
                    // FindField returns a negative index for an absent field; each missing name is
                    // appended with a trailing semicolon so one record can list them all, for
                    // example "A;C;".
                    if (pCheckParam.ChkFeatureClass.Fields.FindField(pCheckParam.ChkFiledNameArray[i])<0)
                    {
                        sbChk.Append(pCheckParam.ChkFiledNameArray[i] + ";");
                    }
                    if (pCheckParam.StdFeatureClass.Fields.FindField(pCheckParam.StdFieldNameArray[i])<0)
                    {
                        sbStd.Append(pCheckParam.StdFieldNameArray[i] + ";");
                    }
                }
                // Missing check fields are reported first; missing reference fields are reported
                // only when all check fields exist, so a run with both problems shows just the
                // check side.
                if (sbChk.Length>0)
                {
                    string errMsg =string.Format("检查数据层{0}不存在字段:{1}。",chkFeatureClassName, sbChk.ToString());
                    CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.错误, enumFaultType.Unknown, errMsg, 1, null);
                    RecordCollection.Add(record);
                    return;
                }
                else if (sbStd.Length>0)
                {
                    string errMsg = string.Format("参考数据层{0}不存在字段:{1}。", stdFeatureClassName,sbStd.ToString());
                    CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.错误, enumFaultType.Unknown, errMsg, 1, null);
                    RecordCollection.Add(record);
                    return;
                }
            }
            else
            {
                string errMsg = string.Format("比较字段参数设置错误,数目不同。");
                CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.错误, enumFaultType.Unknown, errMsg, 1, null);
                RecordCollection.Add(record);
                return;
            }
            //根据过滤条件获取检查要素
            ISelectionSet chkSelectionSet = chkFeatureClass.GetSelectionSet(pCheckParam.ChkWhereCause);
            // This first selection and the reference one below serve as emptiness tests; the
            // reference set is replaced inside the using block by a distance-based one.
            if (chkSelectionSet.Count < 1)
                return;
            //根据过滤条件获参考要素
            ISelectionSet stdSelectionSet = stdFeatureClass.GetSelectionSet(pCheckParam.StdWhereCause);
            if (stdSelectionSet.Count < 1)
                return;

            using (ComReleaser comReleaser = new ComReleaser())
            {
                //获取检查要素相同位置的参考要素
                stdSelectionSet = chkFeatureClass.GetSelectionSetByFeatureRelation(pCheckParam.ChkWhereCause, stdFeatureClass, pCheckParam.StdWhereCause, esriLayerSelectionMethod.esriLayerSelectWithinADistance, pCheckParam.DistTolerance);
                comReleaser.ManageLifetime(stdSelectionSet);
                int matchedStdCount = stdSelectionSet.Count;
                if (matchedStdCount < 1)
                    return;
                Log(enumOperatorState.进行中, enumMessageType.Info, "经检查要素过滤后的参考要素数量:" + matchedStdCount.ToString(), 14);
                //获取参考要素相同位置的检查要素
                chkSelectionSet = stdFeatureClass.GetSelectionSetByFeatureRelation(stdSelectionSet, chkFeatureClass, pCheckParam.ChkWhereCause, esriLayerSelectionMethod.esriLayerSelectWithinADistance, pCheckParam.DistTolerance);
                comReleaser.ManageLifetime(chkSelectionSet);
                int matchedChkCount = chkSelectionSet.Count;
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.进行中, enumMessageType.Info, "与参考要素匹配的检查要素数量:" + matchedChkCount.ToString(), 17);
                Log(enumOperatorState.进行中, enumMessageType.Info, "要素匹配结束,对比检查开始...", 20);
                // Loads the selection into a list so CheckSpecialData can loop over it while
                // running its own cursor searches on the reference class.
                List<IFeature> chkFeatures = ConvertSelectionToFeature(chkSelectionSet);
                //逐类检查
                CheckSpecialData(chkFeatures, pCheckParam, checkTool);
            }
            // Elapsed time goes only to the console, not to the operator log.
            sw.Stop();
            TimeSpan ts2 = sw.Elapsed;
            Console.WriteLine(string.Format("总执行时间：{0}(毫秒)", ts2.TotalMilliseconds));
        }

        /// <summary>
        /// Runs the shared prior check on CheckObject against the current data source.
        /// </summary>
        protected virtual bool CheckDataValidity()
        {
            CheckRecordCollection records = new CheckRecordCollection();

            bool flag;
            GeoObjectValue goValue;

            // The records it produces are added to RecordCollection whether or not it succeeds, so
            // Execute writes them even when the check stops here.
            flag = PriorCheckUtil.CheckGeoObjectValueWithRecords(base.CurrentCheckDataSource.FullPath, this.CheckObject, base.CurrentCheckDataSource, base.CurrentCheckRule, ref records, out goValue, false);

            this.RecordCollection.Add(records);

            if (!flag)
                return false;

            return true;
        }

        /// <summary>
        /// Reads every row of the selection through a non-recycling cursor (second argument false),
        /// so each IFeature in the list is a separate object that stays usable after the cursor is
        /// released; a null filter returns the whole selection.
        /// </summary>
        private List<IFeature> ConvertSelectionToFeature(ISelectionSet selectionSet)
        {
            List<IFeature> features = new List<IFeature>();
            ICursor cursor;
            selectionSet.Search(null, false, out cursor);
            IFeatureCursor featureCursor = cursor as IFeatureCursor;
            IFeature feature;
            while ((feature = featureCursor.NextFeature()) != null)
            {
                features.Add(feature);
            }
            ComReleaser.ReleaseCOMObject(featureCursor);
            return features;
        }

        /// <summary>
        /// Compares preloaded check and reference lists pairwise using the same screening as
        /// CheckSpecialData, and adds quarter and half progress messages. A failure for one check
        /// feature is caught per feature and written to the console, so the loop moves on; any
        /// other failure is logged with its stack trace.
        /// </summary>
        private void CheckMatchedFeatures(List<IFeature> chkFeatures, List<IFeature> stdFeatures, ValueCheckParam pVChkPar, ContrastChkTool tCheckTool, ICheckRecordCollection pChkRCol)
        {
            try
            {
                //平移容差
                double DistTolerance = pVChkPar.r_DistTolerance;
                //重叠判断容差
                double r_DistTolerance = pVChkPar.DistTolerance;
                //路面宽度判断容差（重叠部分的宽度）
                double RateTolerance = pVChkPar.RateTolerance;


                // The local DistTolerance holds the r_DistTolerance parameter and is the end-point
                // buffer radius; the local r_DistTolerance holds the DistTolerance parameter and
                // is the distance cut-off. checkedChkIds and checkedStdIds keep OIDs that already
                // produced a record so neither side is reported twice, and logPoints lets each
                // progress message fire once.
                List<int> checkedChkIds = new List<int>();
                List<int> checkedStdIds = new List<int>();
                List<int> logPoints = new List<int>();
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    foreach (IFeature chkFeature in chkFeatures)
                    {
                        // A check feature already recorded is skipped, as is one whose length or
                        // area from CalGeometryValue is below MinErrGeometryValue, which keeps
                        // small pieces out of the results.
                        if (checkedChkIds.Contains(chkFeature.OID)) continue;
                        //判断检查要素是否属于小线-控制错误数量和错误规模
                        if (tCheckTool.CalGeometryValue(chkFeature.Shape) < pVChkPar.MinErrGeometryValue)
                        {
                            continue;
                        }
                        try
                        {
                            Stopwatch sw = new Stopwatch();
                            sw.Start();
                            int stdNum = 0;//同一检查要素对应的标准数据
                            CheckRecord record = null;
                            foreach (IFeature stdFeature in stdFeatures)
                            {
                                // A reference feature already tied to a record is not offered to
                                // any later check feature.
                                if (checkedStdIds.Contains(stdFeature.OID)) continue;
                                //判断参考要素是否属于小线-控制错误数量和错误规模
                                if (tCheckTool.CalGeometryValue(stdFeature.Shape) < pVChkPar.MinErrGeometryValue)
                                {
                                    continue;
                                }
                                // The reference geometry is projected into the check feature's
                                // spatial reference before any relational or distance test, so
                                // both shapes are compared in the same coordinates and tolerance
                                // units.
                                stdFeature.Shape.Project(chkFeature.Shape.SpatialReference);
                                stdFeature.Shape.SpatialReference = chkFeature.Shape.SpatialReference;
                                #region 判断平行、交叉位置判断阈值
                                //复杂河流对应时，通过空间关系判断，避免交叉错误认为是对应关系
                                //判断两要素空间关系
                                if (chkFeature.Shape.GeometryType != esriGeometryType.esriGeometryPoint && stdFeature.Shape.GeometryType != esriGeometryType.esriGeometryPoint)
                                {
                                    // Pairs involving a point skip this block and go straight to
                                    // the location test; line and polygon pairs are first screened
                                    // so that shapes that merely cross or meet at one end are not
                                    // treated as the same feature.
                                    IRelationalOperator roper = chkFeature.Shape as IRelationalOperator;
                                    //不相交，通过缓冲区判断。通过空间硬距离值（硬判断，线段测试不准确，不合理，因为不是同一条线段）；端点交叉两个缓冲区算法；
                                    if (roper.Disjoint(stdFeature.Shape))
                                    {
                                        // A disjoint pair whose check shape is not a polyline is
                                        // dropped at once; only polylines may still match without
                                        // touching, such as two copies of one river drawn side by
                                        // side.
                                        if (chkFeature.Shape.GeometryType == esriGeometryType.esriGeometryPolyline)
                                        {
                                            // The nearest distance between the two lines must not
                                            // exceed the local r_DistTolerance, that is the
                                            // DistTolerance parameter; farther pairs are skipped.
                                            IProximityOperator proxO = chkFeature.Shape as IProximityOperator;
                                            //1.距离值太大，可以排除（用于排除复杂结果判断），不考虑了？不行，例如3到4的情况：3-4同一要素时，图形不相交，距离值很大，但还是同一要素
                                            //如果距离比较大，就直接平行处理。因为河流有较多相交的情况，不能直接判断条件满足
                                            if (proxO.ReturnDistance(stdFeature.Shape) > r_DistTolerance)
                                            {
                                                continue;
                                            }
                                            //忽略单点，河流多个要素通过图形判断（水系河流线，点到线距离小于等于0距离值相等，空间关系不相交情况）
                                            IPolyline chkPolyline = chkFeature.Shape as IPolyline;
                                            // Both ends of the check line are buffered by the
                                            // local DistTolerance. If exactly one end buffer
                                            // crosses the reference line while the other is clear
                                            // of it, the check line reaches the reference only at
                                            // one end, like a tributary meeting a main river, and
                                            // the pair is skipped.
                                            IPoint chkFromPoint = chkPolyline.FromPoint;
                                            IPoint chkToPoint = chkPolyline.ToPoint;

                                            //需要平移处理，测试线段也差不多（可以做端点缓冲区后测试线段，这样可以排除较大偏差的线段）
                                            IGeometry chkFromPointBuffer = (chkFromPoint as ITopologicalOperator).Buffer(DistTolerance);
                                            IGeometry chkToPointBuffer = (chkToPoint as ITopologicalOperator).Buffer(DistTolerance);

                                            if ((chkFromPointBuffer as IRelationalOperator).Crosses(stdFeature.Shape) && (chkToPointBuffer as IRelationalOperator).Disjoint(stdFeature.Shape) ||
                                              (chkFromPointBuffer as IRelationalOperator).Disjoint(stdFeature.Shape) && (chkToPointBuffer as IRelationalOperator).Crosses(stdFeature.Shape))
                                            {
                                                continue;
                                            }

                                            comReleaser.ManageLifetime(proxO);

                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    //相交，通过图形判断图斑关系
                                    else
                                    {
                                        // For touching shapes the 0-dimensional intersection gives
                                        // the points where they meet; exactly one point means a
                                        // single crossing or junction, and any other count goes
                                        // straight to the location test.
                                        ITopologicalOperator2 pInterTopOpe = chkFeature.Shape as ITopologicalOperator2;
                                        IGeometry pIntersectGeo = pInterTopOpe.Intersect(stdFeature.Shape, esriGeometryDimension.esriGeometry0Dimension);
                                        IPointCollection ptCol = pIntersectGeo as IPointCollection;
                                        if (ptCol.PointCount == 1)
                                        {
                                            //忽略一个点两个缓冲区判端点是否相交（水系河流线，点到线距离小于等于0距离值，空间关系不相交情况）
                                            IPolyline chkPolyline = chkFeature.Shape as IPolyline;
                                            // With one meeting point, the end buffers of both
                                            // lines are tested against the other line. Each flag
                                            // is true when one end's buffer crosses or overlaps
                                            // the other line while the opposite end's buffer is
                                            // disjoint from it, meaning the lines join only at
                                            // that end; any true flag skips the pair.
                                            IPoint chkFromPoint = chkPolyline.FromPoint;
                                            IPoint chkToPoint = chkPolyline.ToPoint;

                                            //需要平移处理，测试线段也差不多（可以做端点缓冲区后测试线段，这样可以排除较大偏差的线段）
                                            IGeometry chkFromPointBuffer = (chkFromPoint as ITopologicalOperator).Buffer(DistTolerance);
                                            IGeometry chkToPointBuffer = (chkToPoint as ITopologicalOperator).Buffer(DistTolerance);

                                            bool flagChk = ((chkFromPointBuffer as IRelationalOperator).Crosses(stdFeature.Shape) || (chkFromPointBuffer as IRelationalOperator).Overlaps(stdFeature.Shape)) &&
                                                (chkToPointBuffer as IRelationalOperator).Disjoint(stdFeature.Shape);
                                            bool flagChk1 = (chkFromPointBuffer as IRelationalOperator).Disjoint(stdFeature.Shape) &&
                                                ((chkToPointBuffer as IRelationalOperator).Crosses(stdFeature.Shape) || (chkToPointBuffer as IRelationalOperator).Overlaps(stdFeature.Shape));

                                            IPolyline stdPolyline = stdFeature.Shape as IPolyline;
                                            IPoint stdFromPoint = stdPolyline.FromPoint;
                                            IPoint stdToPoint = stdPolyline.ToPoint;
                                            //需要平移处理，测试线段也差不多（可以做端点缓冲区后测试线段，这样可以排除较大偏差的线段）
                                            IGeometry stdFromPointBuffer = (stdFromPoint as ITopologicalOperator).Buffer(DistTolerance);
                                            IGeometry stdToPointBuffer = (stdToPoint as ITopologicalOperator).Buffer(DistTolerance);

                                            bool flagStd = ((stdFromPointBuffer as IRelationalOperator).Crosses(chkFeature.Shape) || (stdFromPointBuffer as IRelationalOperator).Overlaps(chkFeature.Shape)) &&
                                                (stdToPointBuffer as IRelationalOperator).Disjoint(chkFeature.Shape);
                                            bool flagStd1 = (stdFromPointBuffer as IRelationalOperator).Disjoint(chkFeature.Shape) &&
                                                ((stdToPointBuffer as IRelationalOperator).Crosses(chkFeature.Shape) || (stdToPointBuffer as IRelationalOperator).Overlaps(chkFeature.Shape));
                                            if (flagChk || flagChk1 || flagStd || flagStd1)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                    //计算完成删除
                                    comReleaser.ManageLifetime(roper);
                                }
                                #endregion

                                #region 硬判断
                                // GeometryAtSameLocation decides whether the pair occupies the
                                // same position using the local r_DistTolerance and RateTolerance;
                                // RateTolerance is passed by reference, so any value the tool
                                // writes back carries over to every later pair.
                                bool flag = tCheckTool.GeometryAtSameLocation(chkFeature.Shape, stdFeature.Shape, r_DistTolerance, ref RateTolerance);//注意后面两个参数
                                //1.两个要素位置重合（依次比较，找不到时，发生矢量数据错位，立即分幅核查）
                                #endregion

                                if (flag)
                                {
                                    stdNum++;//同一检查要素对应的标准数据
                                    #region 两要素性质检查
                                    //2.两要素性质检查
                                    //2.1检查数据性质检查
                                    if (tCheckTool.CheckTopological(chkFeature, "检查数据", RecordCollection) && tCheckTool.CheckTopological(stdFeature, "标准数据", RecordCollection))
                                    {
                                        //3.两要素相同位置属性检查
                                        try
                                        {
                                            // CheckTopological runs on both features first and is
                                            // given RecordCollection; attributes are compared only
                                            // when both calls return true. CheckOneFeature
                                            // compares the mapped fields using MatchMethod and
                                            // returns a record or null.
                                            record = tCheckTool.CheckOneFeature(stdFeature, chkFeature, pVChkPar.StdFieldNameArray, pVChkPar.ChkFiledNameArray, pVChkPar.MatchMethod);
                                            if (record != null)
                                            {
                                                // A non-null record is stored, both OIDs are marked
                                                // and the inner loop breaks, so each check feature
                                                // yields at most one attribute record.
                                                RecordCollection.Add(record);
                                                checkedChkIds.Add(chkFeature.OID);
                                                checkedStdIds.Add(stdFeature.OID);
                                                // Integer division drives the progress messages:
                                                // with 100 check features, 100 / 21 = 4 fires the
                                                // quarter message at the 21st recorded feature and
                                                // 100 / 34 = 2 fires the half message at the 34th.
                                                // Only features that produced a record count, and
                                                // the count is at least 1 here because of the Add
                                                // just above.
                                                if (chkFeatures.Count / checkedChkIds.Count == 4 && !logPoints.Contains(4))
                                                {
                                                    logPoints.Add(4);
                                                    Log(enumOperatorState.进行中, enumMessageType.Info, "已完成四分之一匹配数据资料对比...", 40);
                                                }
                                                if (chkFeatures.Count / checkedChkIds.Count == 2 && !logPoints.Contains(2))
                                                {
                                                    logPoints.Add(2);
                                                    Log(enumOperatorState.进行中, enumMessageType.Info, "已完成二分之一匹配数据资料对比...", 60);
                                                }
                                                //属性错误时，不判断当前要素的其它相同位置的标准要素了
                                                break;
                                            }
                                        }
                                        catch (Exception innerEx)
                                        {
                                            // The message carries the exception text and the check
                                            // feature's OID, together with a copy of its shape.
                                            record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                                enumRecordType.错误, enumFaultType.Unknown, "异常(" + innerEx.Message + "), 检查失败, 请人工核查, " + "FeatureID = " + chkFeature.OID.ToString(), 1, chkFeature.ShapeCopy);
                                        }
                                    }
                                    #endregion
                                }
                                sw.Stop();
                                TimeSpan ts2 = sw.Elapsed;
                                Console.WriteLine(string.Format("{0}执行时间：{1}(毫秒)", chkFeature.OID, ts2.TotalMilliseconds));
                            }//stdfeature循环
                        }
                        catch (Exception)
                        {
                            // A failure anywhere in one check feature's comparisons is written to
                            // the console and the loop continues with the next check feature.
                            Console.WriteLine(string.Format("{0}的要素出现异常", chkFeature.OID));
                        }
                        // Each check feature is released after its pass over the reference list;
                        // its list entry is not used again.
                        ComReleaser.ReleaseCOMObject(chkFeature);
                    }//检查要素循环
                }
            }
            catch (Exception ex)
            {
                // Failures outside the per-feature catch are logged as info together with the
                // stack trace rather than thrown to Execute.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.进行中, enumMessageType.Info, "检查出现异常, 异常信息：" + ex.Message + "\n" + ex.StackTrace, 75);
            }
        }

        /// <summary>
        /// Pairs each check feature with reference features found by a spatial query instead of a
        /// preloaded list: its shape is buffered by the DistTolerance parameter, and each reference
        /// feature that intersects the buffer and passes StdWhereCause becomes a candidate.
        /// Candidates then go through the same screening, location, topology and attribute steps as
        /// in CheckMatchedFeatures.
        /// </summary>
        private void CheckSpecialData(List<IFeature> chkFeatures, ValueCheckParam pVChkPar, ContrastChkTool tCheckTool)
        {
            //平移容差
            double DistTolerance = pVChkPar.r_DistTolerance;
            //重叠判断容差
            double r_DistTolerance = pVChkPar.DistTolerance;
            //路面宽度判断容差（重叠部分的宽度）
            double RateTolerance = pVChkPar.RateTolerance;

            // As in CheckMatchedFeatures, the local DistTolerance is the end buffer radius and the
            // local r_DistTolerance the distance cut-off. checkedStdIds removes a reference
            // feature from later candidate sets once it has produced a record; no check feature is
            // visited twice because the outer loop runs once over the list.
            List<int> checkedChkIds = new List<int>();
            List<int> checkedStdIds = new List<int>();
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Counts only check features that pass the size filter; this count sets the
                // garbage collection interval below.
                int chkFeatureCount = 0;//检查要素实际计数，过滤后的，检查要素循环内部
                foreach (IFeature chkFeature in chkFeatures)
                {
                    //判断检查要素是否属于小线-控制错误数量和错误规模
                    if (tCheckTool.CalGeometryValue(chkFeature.Shape) < pVChkPar.MinErrGeometryValue)
                    {
                        continue;
                    }
                    chkFeatureCount++;
                    ITopologicalOperator Astopo = chkFeature.Shape as ITopologicalOperator;
                    IGeometry bfPolygon = Astopo.Buffer(pVChkPar.DistTolerance);

                    ISpatialFilter pFilter = new SpatialFilterClass();
                    pFilter.Geometry = bfPolygon;
                    pFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                    pFilter.WhereClause = pVChkPar.StdWhereCause;

                    // The cursor is recycling (true): each NextFeature call may reuse the same
                    // feature object, so candidates are handled one at a time and not kept.
                    IFeatureCursor pStdFeaCur = pVChkPar.StdFeatureClass.Search(pFilter, true);
                    //遍历出剖面中的要素。 
                    IFeature stdFeature = null;
                    CheckRecord record = null;
                    while ((stdFeature = pStdFeaCur.NextFeature()) != null)
                    {
                        if (checkedStdIds.Contains(stdFeature.OID)) continue;
                        //判断参考要素是否属于小线-控制错误数量和错误规模
                        if (tCheckTool.CalGeometryValue(stdFeature.Shape) < pVChkPar.MinErrGeometryValue)
                        {
                            continue;
                        }
                        // Projection into the check feature's spatial reference comes before every
                        // test, so distances and buffers use the check data units.
                        stdFeature.Shape.Project(chkFeature.Shape.SpatialReference);
                        stdFeature.Shape.SpatialReference = chkFeature.Shape.SpatialReference;
                        #region 判断平行、交叉位置判断阈值
                        //复杂河流对应时，通过空间关系判断，避免交叉错误认为是对应关系
                        //判断两要素空间关系
                        if (chkFeature.Shape.GeometryType != esriGeometryType.esriGeometryPoint && stdFeature.Shape.GeometryType != esriGeometryType.esriGeometryPoint)
                        {
                            IRelationalOperator roper = chkFeature.Shape as IRelationalOperator;
                            // A disjoint candidate can still arrive here because the search used a
                            // buffer, not the bare shape; it then faces the distance and
                            // end-buffer tests.
                            if (roper.Disjoint(stdFeature.Shape))
                            {
                                if (chkFeature.Shape.GeometryType == esriGeometryType.esriGeometryPolyline)
                                {
                                    // Lines farther apart than the local r_DistTolerance are
                                    // skipped; a disjoint non-polyline check shape is skipped in
                                    // the else branch.
                                    IProximityOperator proxO = chkFeature.Shape as IProximityOperator;
                                    //1.大于平行小于交叉--硬距离值判断
                                    if (proxO.ReturnDistance(stdFeature.Shape) > r_DistTolerance)
                                    {
                                        continue;
                                    }
                                    //2.忽略单点-硬距离值判断
                                    IPolyline chkPolyline = chkFeature.Shape as IPolyline;
                                    IPoint chkFromPoint = chkPolyline.FromPoint;
                                    IPoint chkToPoint = chkPolyline.ToPoint;

                                    // The end-buffer test matches CheckMatchedFeatures: one end
                                    // crossing the candidate while the other is clear marks a
                                    // one-ended junction, and the candidate is skipped.
                                    IGeometry chkFromPointBuffer = (chkFromPoint as ITopologicalOperator).Buffer(DistTolerance);
                                    IGeometry chkToPointBuffer = (chkToPoint as ITopologicalOperator).Buffer(DistTolerance);

                                    if ((chkFromPointBuffer as IRelationalOperator).Crosses(stdFeature.Shape) && (chkToPointBuffer as IRelationalOperator).Disjoint(stdFeature.Shape) ||
                                        (chkFromPointBuffer as IRelationalOperator).Disjoint(stdFeature.Shape) && (chkToPointBuffer as IRelationalOperator).Crosses(stdFeature.Shape))
                                    {
                                        continue;
                                    }

                                    comReleaser.ManageLifetime(proxO);

                                }
                                else
                                {
                                    continue;
                                }
                            }
                            //相交
                            else
                            {
                                ITopologicalOperator2 pInterTopOpe = chkFeature.Shape as ITopologicalOperator2;
                                IGeometry pIntersectGeo = pInterTopOpe.Intersect(stdFeature.Shape, esriGeometryDimension.esriGeometry0Dimension);
                                IPointCollection ptCol = pIntersectGeo as IPointCollection;
                                // Here the one-point case is handled only when both shapes are
                                // polylines; a polygon pair meeting at one point goes straight to
                                // the location test.
                                if (ptCol.PointCount == 1 && chkFeature.Shape is IPolyline && stdFeature.Shape is IPolyline)
                                {
                                    //忽略一个点两个缓冲区判端点是否相交
                                    IPolyline chkPolyline = chkFeature.Shape as IPolyline;
                                    IPoint chkFromPoint = chkPolyline.FromPoint;
                                    IPoint chkToPoint = chkPolyline.ToPoint;

                                    IGeometry chkFromPointBuffer = (chkFromPoint as ITopologicalOperator).Buffer(DistTolerance);
                                    IGeometry chkToPointBuffer = (chkToPoint as ITopologicalOperator).Buffer(DistTolerance);

                                    bool flagChk = ((chkFromPointBuffer as IRelationalOperator).Crosses(stdFeature.Shape) || (chkFromPointBuffer as IRelationalOperator).Overlaps(stdFeature.Shape)) &&
                                        (chkToPointBuffer as IRelationalOperator).Disjoint(stdFeature.Shape);
                                    bool flagChk1 = (chkFromPointBuffer as IRelationalOperator).Disjoint(stdFeature.Shape) &&
                                        ((chkToPointBuffer as IRelationalOperator).Crosses(stdFeature.Shape) || (chkToPointBuffer as IRelationalOperator).Overlaps(stdFeature.Shape));

                                    IPolyline stdPolyline = stdFeature.Shape as IPolyline;
                                    IPoint stdFromPoint = stdPolyline.FromPoint;
                                    IPoint stdToPoint = stdPolyline.ToPoint;

                                    IGeometry stdFromPointBuffer = (stdFromPoint as ITopologicalOperator).Buffer(DistTolerance);
                                    IGeometry stdToPointBuffer = (stdToPoint as ITopologicalOperator).Buffer(DistTolerance);

                                    bool flagStd = ((stdFromPointBuffer as IRelationalOperator).Crosses(chkFeature.Shape) || (stdFromPointBuffer as IRelationalOperator).Overlaps(chkFeature.Shape)) &&
                                        (stdToPointBuffer as IRelationalOperator).Disjoint(chkFeature.Shape);
                                    bool flagStd1 = (stdFromPointBuffer as IRelationalOperator).Disjoint(chkFeature.Shape) &&
                                        ((stdToPointBuffer as IRelationalOperator).Crosses(chkFeature.Shape) || (stdToPointBuffer as IRelationalOperator).Overlaps(chkFeature.Shape));
                                    if (flagChk || flagChk1 || flagStd || flagStd1)
                                    {
                                        continue;
                                    }
                                }
                            }
                            //计算完成删除
                            comReleaser.ManageLifetime(roper);
                        }
                        #endregion

                        #region 硬距离值判断
                        //2.两要素匹配（依次比较，找不到时，发生矢量数据错位，立即分幅核查）
                        bool flag = tCheckTool.GeometryAtSameLocation(chkFeature.Shape, stdFeature.Shape, r_DistTolerance, ref RateTolerance);
                        #endregion
                        // Only candidates accepted by GeometryAtSameLocation reach the topology
                        // and attribute checks; others are passed over without any record.
                        if (flag)
                        {
                            #region 两要素性质检查
                            //3.两要素相同位置性质检查
                            if (tCheckTool.CheckTopological(chkFeature, "检查数据", RecordCollection) && tCheckTool.CheckTopological(stdFeature, "标准数据", RecordCollection))
                            {
                                //3.两要素相同位置属性检查
                                try
                                {
                                    // Any record from CheckOneFeature is stored and ends the
                                    // candidate loop for this check feature; an exception instead
                                    // builds an error record text with the check feature OID, and
                                    // the loop continues with the next candidate.
                                    record = tCheckTool.CheckOneFeature(stdFeature, chkFeature, pVChkPar.StdFieldNameArray, pVChkPar.ChkFiledNameArray, pVChkPar.MatchMethod);
                                    if (record != null)
                                    {
                                        RecordCollection.Add(record);
                                        checkedChkIds.Add(chkFeature.OID);
                                        checkedStdIds.Add(stdFeature.OID);
                                        //属性错误时，不判断当前要素的其它相同位置的标准要素了
                                        break;
                                    }

                                }
                                catch (Exception innerEx)
                                {
                                    record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                        enumRecordType.错误, enumFaultType.Unknown, "异常(" + innerEx.Message + "), 检查失败, 请人工核查, " + "FeatureID = " + chkFeature.OID.ToString(), 1, chkFeature.ShapeCopy);
                                }
                            }
                            #endregion
                        }
                    }//stdfeature循环
                    // The buffer and cursor belong to this check feature and are released before
                    // the next one is processed.
                    ComReleaser.ReleaseCOMObject(bfPolygon);
                    ComReleaser.ReleaseCOMObject(pStdFeaCur);
                    //控制内存增长
                    if (chkFeatureCount % 1000 == 0)
                    {
                        // Every 1000 counted check features (at 1000, 2000, ...) a full collection
                        // and finalizer wait run to limit memory growth during the loop, and they
                        // run once more after the last feature.
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }
                }//检查要素循环
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Collects the features of featureClass2 returned by a query filter whose postfix clause
        /// appends AND (param), and releases the cursor afterwards.
        /// </summary>
        private List<IFeature> filterFeatures(IFeatureClass featureClass1, IFeatureClass featureClass2, string param)
        {
            List<IFeature> m_AreafeatureCollection = new List<IFeature>();
            IGeometry mgeometry = null;
            ISpatialFilter spatfilter = new SpatialFilterClass();
            spatfilter.Geometry = mgeometry;
            spatfilter.GeometryField = featureClass1.ShapeFieldName;
            spatfilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            IQueryFilterDefinition2 querydef = new QueryFilterClass();
            querydef.PostfixClause = "AND (" + param + ")";//填写SQL查询语句
            IFeatureCursor feacur = featureClass2.Search(querydef as IQueryFilter, true);
            IFeature feature = feacur.NextFeature();
            while (feature != null)
            {
                m_AreafeatureCollection.Add(feature);
                feature = feacur.NextFeature();
            }
            ComReleaser.ReleaseCOMObject(feacur);
            return m_AreafeatureCollection;
        }

        /// <summary>
        /// Validity depends only on ParseRuleParameter succeeding for the rule; the data source
        /// collection is not examined.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            if (base.ParseRuleParameter(checkRule, out error_msg))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 执行检查使用方法。
        /// </summary>
        /// <param name="checkDataSource">需要检查的数据源。</param>
        /// <param name="checkDataSources">所有检查的数据源。</param>
        /// <param name="ruleCollection">从XML文档反序列化得到的检查规则。</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {

            //清空检查记录
            this.RecordCollection.Clear();

            // Each rule runs on its own: parameters are parsed, and on success the rule and data
            // source become current and the record collection is emptied before the check. A rule
            // that fails to parse is logged with the parse error and skipped without writing
            // records.
            foreach (ICheckRule rule in ruleCollection)
            {
                bool successful = true;

                //转换规则参数。
                string error;

                if (base.ParseRuleParameter(rule, out error))
                {
                    //转换成功才设置当前的检查规则。
                    base.CurrentCheckRule = rule;
                    base.CurrentCheckDataSource = checkDataSource;
                    //清空检查记录
                    this.RecordCollection.Clear();
                    //运行检查方法。
                    successful = this.SpecialValueContrastCheckFunc();
                }
                else
                {
                    //转换规则失败，直接记录日志。
                    Log(base.CurrentCheckDataSource, rule, enumOperatorState.异常结束, enumMessageType.Error, error, 100);
                    continue;
                }

                // On success with no records, a single pass record reading no errors is added so
                // each rule leaves a written result; records are then written, cleared and the
                // success logged.
                if (successful)
                {
                    //记录映射错误
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        string errMsg = "没有错误";
                        CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                            enumRecordType.通过, enumFaultType.Unknown, errMsg, 0, null);
                        RecordCollection.Add(record);
                    }
                    //写入记录
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();

                    //写入日志。
                    Log(base.CurrentCheckDataSource, base.CurrentCheckRule, enumOperatorState.成功结束, enumMessageType.Info, "专题资料属性对比检查结束", 100);
                }
                else
                {
                    // After a failed run, the records written are those added before the failure,
                    // such as from CheckDataValidity; only when there are none is the message
                    // record added. Clearing after the write lets the next rule start empty.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        string err = "检查异常结束，请参考日志获取异常信息";
                        CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                            enumRecordType.通过, enumFaultType.Unknown, err, 1, null);
                        RecordCollection.Add(record);
                    }

                    //如果出现异常也需要写入错误记录
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                }
            }
        }

        #region 列表属性
        /// <summary>
        /// Check-side datasets: each entry's name is opened from the current data source workspace
        /// with its where clause, and the whole value is also given to the prior check.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集",
        enumParameterType.GeoObjectAll, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// Reference-side datasets; DefineDataFullPath supplies the workspace path and each entry's
        /// name and where clause select the reference class.
        /// </summary>
        [Parameter("专题资料对象", typeof(GeoObjectValue), "常规设置", "参与对比检查的专题资料数据集",
         enumParameterType.GeoObjectDefine, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureClass)]
        public GeoObjectValue SpecialObject { get; set; }

        /// <summary>
        /// The left side of each "=" is a check field and the right side a reference field; the
        /// default null stops the check at the mapping step with an error record.
        /// </summary>
        [Parameter("检查字段", typeof(string), "常规设置", "检查数据中的字段名称与专题数据中字段名称对应关系,用等号标识,多个关系之间用逗号分隔。 如 CheckNAME=SpecialNAME,CheckID=SpecialID",
        enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(null)]
        public string ContrastFieldNames { get; set; }

        /// <summary>
        /// Reaches the comparisons as the end-point buffer radius used to detect lines that meet
        /// only at one end.
        /// </summary>
        [Parameter("交叉位置判断阈值", typeof(double), "常规设置", "判断两个要素为同一要素的距离值(1米=0.00001度)",
        enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(0D)]
        public double r_DistTolerance { get; set; }

        /// <summary>
        /// Serves as the selection distance in CheckValue, the search buffer in CheckSpecialData,
        /// the largest gap allowed for disjoint lines and the distance given to
        /// GeometryAtSameLocation.
        /// </summary>
        [Parameter("平行位置判断阈值", typeof(double), "常规设置", "判断两个要素为同一要素的距离值(1米=0.00001度)",
         enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(0D)]
        public double DistTolerance { get; set; }

        /// <summary>
        /// Passed by reference to GeometryAtSameLocation for every candidate pair; default 1.
        /// </summary>
        [Parameter("重叠比例阈值", typeof(double), "常规设置", "两个要素重叠部分的比例达到此值时,视为为同一要素",
        enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue(1D)]
        public double RateTolerance { get; set; }

        /// <summary>
        /// Compared with CalGeometryValue on both check and reference features; with the default 0
        /// a feature is skipped only when its computed value is below zero.
        /// </summary>
        [Parameter("错误过滤阈值", typeof(double), "常规设置", "当错误要素的长度或面积小于此值时，不认为是错误",
        enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 7)]
        [ParameterDefaultValue(0D)]
        public double MinErrGeometryValue { get; set; }

        /// <summary>
        /// Passed unchanged to CheckOneFeature for every attribute comparison; the default is the
        /// 精确 value.
        /// </summary>
        [Parameter("属性值匹配方式", typeof(enumCompareType), "常规设置", "精确表示字段值必须相等标准字段值, 模糊表示检查字段值包含、被包含、等于标准字段值",
        enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 8)]
        [ParameterDefaultValue(enumCompareType.精确)]
        public enumCompareType MatchMethod { get; set; }

        #endregion
    }
}
