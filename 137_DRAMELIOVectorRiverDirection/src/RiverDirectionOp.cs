/*
 * Finds flow-direction conflicts in river line layers by checking each point where several line
 * features meet. Execute runs once per rule. It parses the parameters, opens the data source as a
 * feature workspace and calls CheckRiverDirection for every layer listed in CheckObject.
 * CheckRiverDirection turns each feature's two endpoints into rounded coordinate strings and
 * groups the features that share a point. It flags a point when every feature there starts at it,
 * or every feature ends at it. All findings collect in the shared RecordCollection, which is
 * cleared at the start of each rule and written out once that rule finishes.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.PriorCheck;



namespace DRAMELIO.Vector.RiverDirection
{
    [Operator("张三", "河流方向检查", "8f1d29b54-4d58-0fa0-266c-41de422eda6a", "F01", "/", Category = "拓扑关系", Remark = "检查单图层中河流方向存在的逻辑错误。")]
    [Version("张三", "20230710", "检查单图层中河流方向存在的逻辑错误。")]
    [Version("张三", "20230718", "河流方向算法修改。")]

    public class RiverDirectionOp : DRAMELIO.Check.BoundaryApplyCheckOperator.BoundaryApplyCheckOperator
    {
        #region 参数设置
        /// <summary>
        /// Layers to check. Execute uses each dataset object's Name to open the feature class and
        /// its Wherecause to filter the features.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "检查图层", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, false, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        [Parameter("是否使用边界", typeof(bool), "常规设置", "是否使用边界检查\r\n如果使用边界，忽略与边界相交的changeType字段检查；\r\n不使用边界，直接进行检查", enumParameterType.Boolean, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(false)]
        public override bool IsUseBoundary { get; set; }
        #endregion

        #region 检查逻辑
        /// <summary>
        /// Validates CheckObject against the current data source and appends any records the prior
        /// check produces to RecordCollection. errorMsg is always null, so callers must rely on the
        /// return value. The method reads CurrentCheckDataSource and CurrentCheckRule, not its own
        /// parameters.
        /// </summary>
        public override bool CheckRuleValidity(DRAMELIO.Check.ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            CheckRecordCollection checkRecordCollection1 = new CheckRecordCollection();
            bool isValid = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkRecordCollection1, out GeoObjectValue _, false);
            RecordCollection.Add(checkRecordCollection1);
            errorMsg = null;
            return isValid;
        }

        /// <summary>
        /// Every rule is isolated: a failure in parsing, opening or checking writes an exception
        /// record for that rule and moves on to the next one.
        /// </summary>
        public override void Execute(DRAMELIO.Check.ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {

            foreach (ICheckRule checkRule in ruleCollection)
            {
                // Clearing here stops records left over from the previous rule from being written
                // under this rule.
                RecordCollection.Clear();
                CurrentCheckRule = checkRule;
                Log(enumOperatorState.Runing, enumMessageType.Info, "开始执行" + checkRule.Name + "...", 1);

                
                try
                {
                    //解析规则参数
                    if (!ParseRuleParameter(checkRule, out string errorMsg))
                    {
                        Log(enumOperatorState.Error, enumMessageType.Error, "规则参数解析失败，原因:" + errorMsg, 100);
                        
                        // The failure record is written at once because continue skips the normal
                        // write at the end of the loop body.
                        CheckRecord record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, "规则参数解析失败，原因:" + errorMsg);
                        RecordCollection.Add(record1);
                        CheckRecordWriter.Write(RecordCollection);
                        continue;
                    }

                    // The releaser frees the workspace factory, the workspace and every feature
                    // class opened below when this block ends, including on early continue.
                    using (var releaser = new ComReleaser())
                    {
                        IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IFeatureWorkspace checkWS = workspaceFactory.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;
                        // A source that is not a feature workspace becomes an exception record for
                        // this rule.
                        if (checkWS == null)
                        {
                            string msg1 = "规则[" + checkRule.Name + "]:数据库“" + checkDataSource.FullPath + "”无法打开。";
                            Log(enumOperatorState.Error, enumMessageType.Error, msg1, 100);
                            CheckRecord record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, msg1);
                            RecordCollection.Add(record1);
                            CheckRecordWriter.Write(RecordCollection);
                            continue;
                        }
                        releaser.ManageLifetime(workspaceFactory);
                        releaser.ManageLifetime(checkWS);

                        int checkCount = 0;

                        // num is used only as a divisor for progress. If it is zero the loop body
                        // never runs, so no division by zero happens.
                        int num = CheckObject.DatasetObjects.Count();
                        foreach (var item in CheckObject.DatasetObjects)
                        {
                            IFeatureClass checkFeatureClass = null;
                            try
                            {
                                checkFeatureClass = checkWS.OpenFeatureClass(item.Name);
                            }
                            catch
                            {
                                string msg1 = "图层" + item.Name+ "打开异常或图层缺失。";
                                CheckRecord record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, msg1);
                                RecordCollection.Add(record1);

                                // Progress uses integer division before multiplying. With num = 3,
                                // 94 / 3 = 31, so the layers report 1, 32 and 63. When num is
                                // above 94 the quotient is 0 and progress stays at 1.
                                Log(enumOperatorState.Runing, enumMessageType.Error, msg1, 1 + 94 / num * checkCount);
                                // A layer that fails to open is skipped without incrementing
                                // checkCount, so the next layer reports the same progress value.
                                continue;
                            }
                            releaser.ManageLifetime(checkFeatureClass);

                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Runing, enumMessageType.Info, "开始检查" + item.Name + "...", 1 + 94 / num * checkCount);
                            CheckRiverDirection(checkFeatureClass, item.Wherecause, false, 1 + 94 / num * checkCount);
                            checkCount++;

                        }

                        // With no findings, a "no errors" record is added so the rule's output is
                        // never empty.
                        if (RecordCollection.RecordCount == 0)
                        {
                            CheckRecord record3 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Proccol, enumFaultType.None, "没有错误。");
                            RecordCollection.Add(record3);
                        }

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Runing, enumMessageType.Info, string.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Info, "完成" + checkRule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // The stored record gets only the message; the full stack trace goes to the
                    // log through msg2.
                    string msg = "规则[" + checkRule.Name + "]执行异常:" + ex.Message;
                    string msg2 = "规则[" + checkRule.Name + "]执行异常:" + ex.Message+ ", 位置:"+ ex.StackTrace;
                    CheckRecord record3 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, msg );
                    RecordCollection.Add(record3);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Runing, enumMessageType.Error, msg2, 100);

                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Info, "完成" + checkRule.Name + "的执行。", 100);
                    
                    continue;
                }
            }
        }

        /// <summary>
        /// 检查单图层中河流方向存在的逻辑错误
        /// </summary>
        /// <param name="checkFeatureClass">被检查要素类（可选）</param>
        /// <param name="whereClause">Where语句</param>
        /// <param name="isIgnoreSingleRiver">是否忽略该图层单个流向要素检查（当前未使用）</param>
        public void CheckRiverDirection(IFeatureClass checkFeatureClass, string whereClause, bool isIgnoreSingleRiver, int progress)
        {
            //单图层检查
            #region 输出检查信息
            if (checkFeatureClass == null || checkFeatureClass.FeatureCount(null) == 0)
            {
                // The null-conditional yields an empty name when the class is null or not an
                // IDataset.
                string msg = (checkFeatureClass as IDataset)?.Name + "为空图层，无法检查。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Runing, enumMessageType.Warning, msg, progress);
                return;
            }
            #endregion


            //字典结构：<Key, Value>==<点, 要素OID列表>（Key相同【即多个要素的首尾均为同一点】时候，Value为要素OID列表；否则Value的元素个数为1，可以不作考虑）
            Dictionary<string, List<int>> dictVertex = new Dictionary<string, List<int>>();
            //字典结构：<Key, Value>==<要素OID, 要素的两个端点>
            Dictionary<int, string[]> dictFeatureVertex = new Dictionary<int, string[]>();
            using (var releaser = new ComReleaser())
            {
                // The caller's where clause limits both the count and the cursor to the same
                // features.
                IQueryFilter queryFilter = new QueryFilterClass
                {
                    WhereClause = whereClause
                };

                int count = checkFeatureClass.FeatureCount(queryFilter);
                if (count == 0)
                {
                    string msg = checkFeatureClass.AliasName + "层符合检查条件的要素个数为0。";
                    Log(enumOperatorState.Completed, enumMessageType.Warning, msg, progress);
                    return;
                }

                Log(enumOperatorState.Runing, enumMessageType.Info, string.Format("层{0}包含{1}个要素。", checkFeatureClass.AliasName, count), progress);
                
                // A recycling cursor is used. ShapeCopy below gives each row its own geometry to
                // read endpoints from while the cursor moves on.
                IFeatureCursor featureCursor = checkFeatureClass.Search(queryFilter, true);
                IFeature feature = featureCursor.NextFeature();
                // Only the first feature object is registered with the releaser. Later rows come
                // from the same recycling cursor.
                releaser.ManageLifetime(feature);
                int sigLen = 0;
                while (feature!=null)
                {
                    // Non-curve or empty shapes have no endpoints and are skipped.
                    ICurve featureCurve = feature.ShapeCopy as ICurve;
                    if (featureCurve == null || featureCurve.IsEmpty)
                    {
                        feature = featureCursor.NextFeature();
                        continue;
                    }
                    if (featureCurve.FromPoint == null || featureCurve.ToPoint==null)
                    {
                        feature = featureCursor.NextFeature();
                        ComReleaser.ReleaseCOMObject(featureCurve);
                        continue;
                    }
                    // Precision is fixed once, from the first usable feature, and reused for the
                    // whole layer. An X above 180 cannot be a longitude in degrees, so it gets 6
                    // decimals; otherwise 10 are used. For example, X = 500000.12345678 formats as
                    // 500000.123457. Endpoints that agree after this rounding count as the same
                    // point.
                    if(sigLen == 0) sigLen = featureCurve.FromPoint.X > 180 ? 6: 10;
                    string fromPoint = featureCurve.FromPoint.X.ToString(string.Format("F{0}", sigLen)) + "," + featureCurve.FromPoint.Y.ToString(string.Format("F{0}", sigLen));
                    string toPoint = featureCurve.ToPoint.X.ToString(string.Format("F{0}", sigLen)) + "," + featureCurve.ToPoint.Y.ToString(string.Format("F{0}", sigLen));
                    // A feature whose start and end round to the same point is a closed loop and
                    // is left out of the vertex maps.
                    if (fromPoint.Equals(toPoint))
                    {
                        feature = featureCursor.NextFeature();
                        ComReleaser.ReleaseCOMObject(featureCurve);
                        continue;
                    }
                    //字典结构：<Key, Value>==<点, 要素OID列表>
                    if (!dictVertex.ContainsKey(fromPoint))
                        dictVertex.Add(fromPoint, new List<int> { feature.OID });
                    else
                    {
                        dictVertex[fromPoint].Add(feature.OID);
                    }

                    // Both endpoints are registered, so every key lists all features that touch
                    // that point in either role.
                    if (!dictVertex.ContainsKey(toPoint))
                        dictVertex.Add(toPoint, new List<int> { feature.OID });
                    else
                    {
                        dictVertex[toPoint].Add(feature.OID);
                    }
                    //字典结构：<Key, Value>==<要素OID, 要素的两个端点>
                    dictFeatureVertex.Add(feature.OID, new string[] { fromPoint, toPoint });
                    // The next row is fetched before the current curve is released.
                    feature = featureCursor.NextFeature();
                    ComReleaser.ReleaseCOMObject(featureCurve);
                }
            }
            foreach (KeyValuePair<string, List<int>> item in dictVertex)
            {
                // A point used by only one feature is a free end and is never checked.
                if (item.Value.Count > 1)
                {
                    // Each endpoint array holds the start at index 0 and the end at index 1, so
                    // equal indexes mean both features start or both end at this point. Example: A
                    // runs P→Q and B runs P→R, so both give 0 and P is flagged. If A ends at P and
                    // B starts at P, the indexes are 1 and 0 and P passes.
                    if (item.Value.Count == 2)
                    {
                        List<string> firstList = dictFeatureVertex[item.Value[0]].ToList();
                        List<string> lastList = dictFeatureVertex[item.Value[1]].ToList();
                        if (firstList.IndexOf(item.Key) == lastList.IndexOf(item.Key))
                        {
                            string msg = string.Format("{0}层（要素{1}、要素{2}）该点河流方向异常。", (checkFeatureClass as IDataset)?.Name, item.Value[0], item.Value[1]);
                            // The record's location is rebuilt from the rounded key, so it carries
                            // the rounded coordinates, not the original vertex.
                            string[] xy = item.Key.Split(',');
                            IPoint point = new PointClass
                            {
                                X = Convert.ToDouble(xy[0]),
                                Y = Convert.ToDouble(xy[1])
                            };
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, msg, 0, point));
                        }
                    }
                    else
                    {
                        // With three or more features, the endpoint pairs are gathered and an OID
                        // list is built for the message.
                        List<List<string>> thirdList = new List<List<string>>();
                        string msg = "";
                        foreach (int item2 in item.Value)
                        {
                            thirdList.Add(dictFeatureVertex[item2].ToList());
                            // IndexOf finds the first position of the OID, and a feature appears
                            // only once per point. Every entry except the last gets a trailing
                            // separator, so the text reads like 要素1、要素2、要素3.
                            if (item.Value.IndexOf(item2) != item.Value.Count - 1)
                            {
                                msg = msg + "要素" + item2.ToString() + "、";
                            }
                            else
                            {
                                msg = msg + "要素" + item2.ToString();
                            }

                        }
                        // The point is flagged only when every feature starts here or every
                        // feature ends here. Mixed directions pass: with two starting and one
                        // ending, neither count equals 3, so no record is made. The
                        // non-short-circuit | evaluates both counts.
                        if ((thirdList.Count(s => s[0].Equals(item.Key)) == thirdList.Count)| (thirdList.Count(s => s[1].Equals(item.Key)) == thirdList.Count))
                        {
                            string msg1 = (checkFeatureClass as IDataset)?.Name + "层（" + msg + "）该点河流方向异常。";
                            string[] xy = item.Key.Split(',');
                            IPoint point = new PointClass
                            {
                                X = Convert.ToDouble(xy[0]),
                                Y = Convert.ToDouble(xy[1])
                            };
                            // The warning carries the meeting point as its geometry so the finding
                            // can be located on the map.
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, msg1, 0, point));

                        }

                    }
                }
            }
        }
        #endregion
    }

}
