/*
 * Compares attribute values between check features and reference features that sit at the same
 * place, and stores each mismatch as a check record. Execute runs once per rule: it parses the
 * rule's parameters, sets the current rule and data source, and calls ValueContrastCheckFunc.
 * ValueContrastCheckFunc validates the data, opens the workspaces, builds a ValueCheckParam from
 * the operator's properties and passes it to CheckValue. CheckValue filters both feature classes
 * by where clause and distance, matches features through ContrastChkTool, and compares the paired
 * fields. All these methods share RecordCollection, which Execute clears before each rule and
 * writes out after it.
 */
#region 引用

using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using DRAMELIO.Check.ValueOrLocationContrast;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;

using DRAMELIO.Check;

#endregion

namespace DRAMELIO.Vector.AttributeValueContrast
{
    /// <summary>
    /// 属性数据与参考数据检查算子
    /// 
    /// 备注：检查数据集与参考数据集具有相同空间位置的要素属性值是否一致
    /// </summary>
    [Operator("开发者甲", "属性一致性检查", "0E2330F3-00C2-441C-A475-D6AC42D0B309", "F01", @"/", Category = "属性值对比", Remark = "检查数据集与参考数据集具有相同空间位置的要素属性值是否一致")]
    [Version("开发者甲", "20201229", "检查数据集与参考数据集具有相同空间位置的要素属性值是否一致")]
    [Version("开发者甲", "20210421", "修改问题：对应字段填写错误异常结束，错误定位实体转换异常结束")]
    [Version("开发者甲", "20210610", "修改问题：一个检查数据对应多个标准数据，一对属性一致即为正确；错误记录无数据集名称；并增加错误要素ID信息")]
    [Version("开发者甲", "20220111", "修改问题：参考对象添加过滤条件，结果集合为0，异常报错无法继续运行")]
    [Version("开发者乙", "20240429", "修改问题：修复意见信息异常的情况")]
    public class AttributeValueContrastOp : CheckOperator
    {
        // 检查参数
        #region 参数

        /// <summary>
        /// 检查数据集对象
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置",
            "需要进行检查的数据集",
            enumParameterType.GeoObjectContainer,
            CategoryDisplayOrder = 1,
            DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, (enumDatasetType.FeatureClass))]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 参考数据集对象
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "常规设置",
            "与检查图层对应的相关参考数据集",
            enumParameterType.GeoObjectContainer,
            CategoryDisplayOrder = 1,
            DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, (enumDatasetType.FeatureClass))]
        public GeoObjectValue StdObject { get; set; }

        /// <summary>
        /// 检查字段与参考字段的对应关系
        /// </summary>
        [Parameter("检查字段", typeof(string), "常规设置",
            "检查数据中的字段名称与参考数据中字段名称对应关系,用等号标识,多个关系之间用逗号分隔。 如 CheckNAME=BaseNAME,CheckID=BaseID", CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(null)]
        public string ChkToStdFieldNames { get; set; }

        /// <summary>
        /// 坐标容错位置阈值
        /// </summary>
        [Parameter("位置判断阈值", typeof(double), "常规设置", "判断两个要素为同一要素的距离值(1米=0.00001度)", CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(0.0d)]
        public double DistTolerance { get; set; }


        /// <summary>
        /// 重叠比例阈值
        /// </summary>
        [Parameter("重叠比例阈值", typeof(double), "常规设置", "两个要素重叠部分的比例达到此值时,视为为同一要素", CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(1.0d)]
        [ParameterValueRange(0.0d, 1.0d)]
        public double RateTolerance { get; set; }

        /// <summary>
        /// 错误过滤阈值
        /// </summary>
        [Parameter("错误过滤阈值", typeof(double), "常规设置", "当错误要素的长度小于此值时，不认为是错误", CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue(0.0d)]
        public double MinErrGeometryValue { get; set; }

        /// <summary>
        /// 最终匹配方式
        /// </summary>
        [Parameter("属性值匹配方式", typeof(enumCompareType), "常规设置", "精确表示字段值必须相等标准字段值, 模糊表示检查字段值包含、包含于或等于标准字段值", CategoryDisplayOrder = 1, DisplayOrder = 7)]
        [ParameterDefaultValue(enumCompareType.Vague)]
        public enumCompareType MatchMethod { get; set; }

        /// <summary>
        /// 属性值一致性检查
        /// </summary>
        protected virtual bool ValueContrastCheckFunc()
        {
            #region 数据有效性检查
            // A failed validity check returns false, which makes Execute treat the run as ended
            // abnormally. Any messages the validation produced have already been added to
            // RecordCollection.
            if (!CheckDataValidity())
                return false;
            #endregion

            #region 打开检查数据库工作空间
            IWorkspace checkWorkspace = null;
            IWorkspace stdWorkspace = null;
            ValueCheckParam pCheckParam;
            try
            {
                // The factory type is chosen from the data source path. Both the check workspace
                // and the reference workspace are then opened from that same path.
                IWorkspaceFactory pWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                checkWorkspace = pWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                stdWorkspace = pWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                // Once both workspaces are open, the factory is unlocked and released. The
                // workspaces themselves stay open until the end of this method.
                pWorkspaceFactory.UnLock();
                if (pWorkspaceFactory != null) ComReleaser.ReleaseCOMObject(pWorkspaceFactory);
            }
            catch (Exception e)
            {
                // A failure to open either workspace is logged, and the method returns false so
                // Execute writes its abnormal-end record.
                base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, e.Message, 95);
                return false;
            }
            #endregion

            #region 参数初始化

            pCheckParam = new ValueCheckParam();

            // Each pass overwrites the feature class and where clause. If the container holds
            // several dataset objects, the last one is the one checked.
            foreach (var geoObject in this.CheckObject.DatasetObjects)
            {
                pCheckParam.ChkFeatureClass = checkWorkspace.OpenFeatureClass(geoObject.Name);
                pCheckParam.ChkWhereCause = geoObject.Wherecause;
            }

            // The reference side follows the same overwrite rule, so the last reference dataset
            // object wins.
            foreach (var geoObject in this.StdObject.DatasetObjects)
            {
                pCheckParam.StdFeatureClass = stdWorkspace.OpenFeatureClass(geoObject.Name);
                pCheckParam.StdWhereCause = geoObject.Wherecause;
            }
            base.Log(enumOperatorState.Processing, enumMessageType.Information, "数据初始化完成，开始检查数据中是否存在相同位置属性不一致的错误", 10);

            #region 参数设置

            try
            {
                // For "CheckNAME=BaseNAME,CheckID=BaseID" this gives two pairs: check fields
                // {CheckNAME, CheckID} and reference fields {BaseNAME, BaseID}. Index i links each
                // check field to its reference field.
                var fieldArray = this.ChkToStdFieldNames.Split(",".ToArray());
                pCheckParam.StdFieldNameArray = new string[fieldArray.Length];
                pCheckParam.ChkFiledNameArray = new string[fieldArray.Length];
                for (int i = 0; i < fieldArray.Length; i++)
                {
                    // A pair without "=" leaves temp with one element, so temp[1] throws. A null
                    // field mapping throws on Split. Both cases land in the catch below.
                    var temp = fieldArray[i].Split("=".ToArray());
                    pCheckParam.ChkFiledNameArray[i] = temp[0].Trim();
                    pCheckParam.StdFieldNameArray[i] = temp[1].Trim();
                }
            }
            catch
            {
                //出错直接返回，进行下一个检查
                string strMsg = string.Format(@"字段对应关系设置错误，停止检查");
                // A bad field mapping is stored as an error record, and the method returns true.
                // Execute then writes this record instead of "没有错误", because the collection is no
                // longer empty.
                CheckRecord pErrChkInfo = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                    enumFaultType.Missing, strMsg, 11, null);
                RecordCollection.Add(pErrChkInfo);

                return true;
            }
            base.Log(enumOperatorState.Processing, enumMessageType.Information, "获取字段对应关系", 11);

            pCheckParam.DistTolerance = Convert.ToDouble(this.DistTolerance);
            pCheckParam.RateTolerance = Convert.ToDouble(this.RateTolerance);

            pCheckParam.MinErrGeometryValue = Convert.ToDouble(this.MinErrGeometryValue);
            pCheckParam.MatchMethod = this.MatchMethod;

            #endregion
            #endregion

            // CheckValue adds its findings straight to RecordCollection. This method returns true
            // whether or not mismatches were found.
            CheckValue(pCheckParam);

            base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Processing, enumMessageType.Information, "检查结束，下一步记录写入数据库", 95);

            // The workspaces are released only after CheckValue has finished reading features
            // through them.
            if (checkWorkspace != null) ComReleaser.ReleaseCOMObject(checkWorkspace);
            if (stdWorkspace != null) ComReleaser.ReleaseCOMObject(stdWorkspace);

            return true;
        }

        /// <summary>
        /// 属性值对比检查：匹配相同位置的检查要素与参考要素，并比较对应字段的值
        /// </summary>
        public void CheckValue(ValueCheckParam pCheckParam)
        {
            base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Processing, enumMessageType.Information, "开始匹配检查", 12);
            // The tool receives the same parameter object, so it sees the rewritten where clauses
            // below.
            ContrastChkTool checkTool = new ContrastChkTool(CurrentCheckDataSource, CurrentCheckRule, pCheckParam);
            IFeatureClass chkFeatureClass = pCheckParam.ChkFeatureClass;
            IFeatureClass stdFeatureClass = pCheckParam.StdFeatureClass;

            // Square brackets in the where clauses become single quotes before any query runs. For
            // example, NAME=[A] becomes NAME='A'.
            pCheckParam.ChkWhereCause = pCheckParam.ChkWhereCause.Replace("[", "'");
            pCheckParam.ChkWhereCause = pCheckParam.ChkWhereCause.Replace("]", "'");

            pCheckParam.StdWhereCause = pCheckParam.StdWhereCause.Replace("[", "'");
            pCheckParam.StdWhereCause = pCheckParam.StdWhereCause.Replace("]", "'");

            // If the check class has no features at all, the method returns without any record.
            // Execute then reports "没有错误".
            if (chkFeatureClass.FeatureCount(null) < 1)
            {
                //如果图层中没有要素，不检查
                return;
            }

            string chkName = (chkFeatureClass as IDataset).Name;
            string stdName = (stdFeatureClass as IDataset).Name;

            #region 验证检查字段是否以存在

            base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Processing, enumMessageType.Information, "验证检查字段是否存在", 13);
            // ValueContrastCheckFunc creates both arrays with the same length, so for that caller
            // this branch is always taken. The else branch reports params whose arrays differ in
            // length.
            if (pCheckParam.StdFieldNameArray.Count() == pCheckParam.ChkFiledNameArray.Count())
            {
                int intFieldCount = pCheckParam.ChkFiledNameArray.Count();
                StringBuilder strErrChk = new StringBuilder();
                StringBuilder strErrStd = new StringBuilder();
                for (int i = 0; i < intFieldCount; i++)
                {
                    // FindField returns a negative index for a missing field. Missing names are
                    // collected with ";" separators, so all of them are reported in one message.
                    if (pCheckParam.ChkFeatureClass.Fields.FindField(pCheckParam.ChkFiledNameArray[i]) < 0)
                    {
                        strErrChk.Append(pCheckParam.ChkFiledNameArray[i] + ";");

                    }

                    if (pCheckParam.StdFeatureClass.Fields.FindField(pCheckParam.StdFieldNameArray[i]) < 0)
                    {
                        strErrStd.Append(pCheckParam.StdFieldNameArray[i] + ";");
                    }
                }

                // Missing check fields are reported first and end the check. If fields are missing
                // on both sides, only the check-side message is recorded.
                if (strErrChk.Length > 0)
                {
                    string strChkMsg = string.Format("检查数据层{0}不存在字段:{1}。", chkName, strErrChk.ToString());
                    CheckRecord pErrChkInfo = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.Missing, strChkMsg, 1, null);
                    RecordCollection.Add(pErrChkInfo);
                    return;
                }
                if (strErrStd.Length > 0)
                {
                    string strStdMsg = string.Format("参考数据层{0}不存在字段:{1}。", stdName, strErrStd.ToString());
                    CheckRecord pErrChkInfo = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.Missing, strStdMsg, 1, null);
                    RecordCollection.Add(pErrChkInfo);
                    return;
                }
            }
            else
            {
                string strMsg = string.Format("比较字段参数设置错误,数目不同。");
                CheckRecord pErrChkInfo = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                    enumFaultType.Missing, strMsg, 1, null);
                RecordCollection.Add(pErrChkInfo);
                return;
            }
            #endregion

            // 检查数据集过滤
            ISelectionSet chkSelectionSet = chkFeatureClass.GetSelectionSet(pCheckParam.ChkWhereCause);
            // An empty where-clause selection on either side ends the check with no record.
            if (chkSelectionSet.Count < 1)
            {
                return;
            }

            // 参考数据集过滤
            ISelectionSet stdSelectionSet = stdFeatureClass.GetSelectionSet(pCheckParam.StdWhereCause);
            if (stdSelectionSet.Count < 1)
            {
                return;
            }

            // 按空间位置相互过滤检查要素与参考要素
            try
            {
                // The result replaces the reference selection. It holds the reference features
                // found near check features within DistTolerance, with both where clauses applied.
                stdSelectionSet = chkFeatureClass.GetSelectionSetByFeatureRelation(pCheckParam.ChkWhereCause, stdFeatureClass, pCheckParam.StdWhereCause, esriLayerSelectionMethod.esriLayerSelectWithinADistance, pCheckParam.DistTolerance);
                int stdfeatureNumber = stdSelectionSet.Count;
                if (stdfeatureNumber < 1)
                {
                    return;
                }

                base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Processing, enumMessageType.Information, "经检查要素过滤后的参考要素数量:" + stdfeatureNumber.ToString(), 14);

                // Going the other way, the filtered reference set selects the check features that
                // lie within the distance of them. Only these check features take part in
                // matching.
                chkSelectionSet = stdFeatureClass.GetSelectionSetByFeatureRelation(stdSelectionSet, chkFeatureClass, pCheckParam.ChkWhereCause, esriLayerSelectionMethod.esriLayerSelectWithinADistance, pCheckParam.DistTolerance);
                int chkfeatureNumber = chkSelectionSet.Count;
                base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Processing, enumMessageType.Information, "与参考要素匹配的检查要素数量:" + chkfeatureNumber.ToString(), 17);
            }
            catch (Exception ex)
            {
                // If the first call throws, matching runs on the plain where-clause selections. If
                // only the second call throws, matching runs on the filtered reference set and the
                // unfiltered check set.
                base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Information, ex.Message, 17);
            }

            // 匹配检查要素与参考要素
            var featureMatchDictionary = checkTool.MatchFeatureOnSelectionSet(chkSelectionSet, stdSelectionSet, pCheckParam, RecordCollection);

            // Keys are check feature OIDs. Each value is either one reference OID (int) or several
            // (List<int>). A value of any other type is passed over below without a record.
            base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Processing, enumMessageType.Information, "要素匹配字典数量:" + featureMatchDictionary.Count.ToString(), 50);

            // The selection sets can be released here because the dictionary holds only OIDs.
            // Features are fetched again by OID in the loop.
            ComReleaser.ReleaseCOMObject(stdSelectionSet);
            ComReleaser.ReleaseCOMObject(chkSelectionSet);
            foreach (var key in featureMatchDictionary.Keys)
            {
                try
                {
                    IFeature fChk = pCheckParam.ChkFeatureClass.GetFeature(key);
                    // Single-match case: a non-null result from CheckOneFeature means the paired
                    // values differ. That result becomes the record.
                    if (featureMatchDictionary[key] is int)
                    {
                        IFeature fStd = pCheckParam.StdFeatureClass.GetFeature((int)featureMatchDictionary[key]);//标准数据集
                        // Here the reference shape is given the check shape's spatial reference.
                        // It is not projected into it.
                        fStd.Shape.SpatialReference = fChk.Shape.SpatialReference;
                        // When CheckTopological returns false for either feature, the pair is
                        // skipped with no value comparison.
                        if (!checkTool.CheckTopological(fChk, "检查数据", RecordCollection)) continue;
                        if (!checkTool.CheckTopological(fStd, "标准数据", RecordCollection)) continue;

                        CheckRecord chkInfo = null;
                        try
                        {
                            chkInfo = checkTool.CheckOneFeature(fStd, fChk,
                                                                pCheckParam.StdFieldNameArray, pCheckParam.ChkFiledNameArray, pCheckParam.MatchMethod);
                        }
                        catch (Exception ex)
                        {
                            // An exception while comparing becomes an error record located at a
                            // copy of the check feature's shape. The record names the feature's
                            // OID.
                            chkInfo = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                enumFaultType.Missing, "异常(" + ex.Message + "), 检查失败, 请人工核查, FeatureID = " + fChk.OID,
                                1, fChk.ShapeCopy);
                        }
                        finally
                        {
                            // The finally block runs after a normal result and after the catch, so
                            // both kinds of record pass the size filter. With MinErrGeometryValue
                            // = 5, a location geometry measuring 3 is dropped.
                            if (chkInfo != null)
                            {
                                byte[] geoByte = chkInfo.LocationGeometry as byte[];
                                // The record's location is stored as bytes, and it is converted
                                // back into a geometry so its size can be measured. If the
                                // location is not a byte array, geoByte is null.
                                IGeometry locationGeometry = CheckRecord._LocationGeometryConverter.ConvertFrom(geoByte) as IGeometry;
                                if (checkTool.CalGeometryValue(locationGeometry) >= pCheckParam.MinErrGeometryValue)
                                    RecordCollection.Add(chkInfo);
                            }
                        }

                    }
                    else if (featureMatchDictionary[key] is List<int>)
                    {
                        // Multi-match case: the check feature passes if any one reference feature
                        // gives a null result.
                        List<int> listStdID = featureMatchDictionary[key] as List<int>;
                        CheckRecord chkInfo = null;
                        // chkInfo carries over between passes. A skipped pair leaves the previous
                        // result in place. If all pairs differ, the record from the last one
                        // compared is kept. If every pair is skipped, nothing is recorded.
                        foreach (var fid in listStdID)
                        {
                            IFeature fStd = pCheckParam.StdFeatureClass.GetFeature(fid);//标准数据集
                            // Each reference shape is projected into the check shape's spatial
                            // reference before topology and value checks.
                            fStd.Shape.Project(fChk.Shape.SpatialReference);
                            if (!checkTool.CheckTopological(fChk, "检查数据", RecordCollection)) continue;
                            if (!checkTool.CheckTopological(fStd, "标准数据", RecordCollection)) continue;
                            try
                            {
                                chkInfo = checkTool.CheckOneFeature(fStd, fChk,
                                                                pCheckParam.StdFieldNameArray,
                                                                pCheckParam.ChkFiledNameArray,
                                                                pCheckParam.MatchMethod);
                                if (chkInfo == null)
                                {
                                    // The first matching reference feature sets chkInfo to null
                                    // and ends the loop, so no record is added for this check
                                    // feature.
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                chkInfo = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                    enumFaultType.Missing, "异常(" + ex.Message + "), 检查失败, 请人工核查, FeatureID = " + fChk.OID,
                                    1, fChk.ShapeCopy);
                            }
                        }
                        // The single outcome for this check feature goes through the same size
                        // filter as the single-match branch.
                        if (chkInfo != null)
                        {
                            byte[] geoByte = chkInfo.LocationGeometry as byte[];
                            IGeometry locationGeometry = CheckRecord._LocationGeometryConverter.ConvertFrom(geoByte) as IGeometry;
                            if (checkTool.CalGeometryValue(locationGeometry) >= pCheckParam.MinErrGeometryValue)
                                RecordCollection.Add(chkInfo);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // A failure on one check feature is only logged with its OID and stack trace.
                    // The loop goes on with the next key.
                    base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Processing, enumMessageType.Information,
                        "检查出现异常, FeatureID = " + key + ", 异常信息：" + ex.Message + "\n" + ex.StackTrace, 50);
                }
            }
            // The dictionary is released and a collection is forced once every pair has been
            // processed.
            ComReleaser.ReleaseCOMObject(featureMatchDictionary);
            //系统垃圾回收,回收资源
            GC.Collect();
        }

        //对检查的数据集数据有效性检查
        protected virtual bool CheckDataValidity()
        {
            CheckRecordCollection message = new CheckRecordCollection();
            bool result;
            GeoObjectValue geoObjectvalue;
            // The check object is validated against the data source path. Any resulting records
            // are collected in message, whatever the outcome.
            result = DRAMELIO.Check.PriorCheck.PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref message, out geoObjectvalue, false);

            // The validation messages are added before the result is tested, so they are written
            // even when validation fails.
            RecordCollection.Add(message);

            if (result)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rule validity depends only on whether the rule's parameters can be parsed. The parse
        /// error text is returned through error_msg.
        /// </summary>
        public override bool CheckRuleValidity(DRAMELIO.Check.ICheckRule checkRule, DRAMELIO.Check.ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            if (ParseRuleParameter(checkRule, out error_msg))
                return true;

            return false;
        }

        public override void Execute(DRAMELIO.Check.ICheckDataSource checkDataSource, DRAMELIO.Check.ICheckDataSourceCollection checkDataSources, DRAMELIO.Check.ICheckRuleCollection ruleCollection)
        {
            // RecordCollection is cleared here, and again before and after each rule. This keeps
            // one rule's records from mixing with another's.
            RecordCollection.Clear();
            foreach (ICheckRule r in ruleCollection)
            {
                bool isSuccessful = true;
                string result_msg;
                // A rule whose parameters do not parse is logged as an error and skipped. Nothing
                // is written for it.
                if (ParseRuleParameter(r, out result_msg))
                {
                    // The current rule and data source are set before the check runs. Log calls
                    // and CheckRecord.Create calls inside the check read them.
                    CurrentCheckRule = r;
                    CurrentCheckDataSource = checkDataSource;
                    #region 执行检查

                    RecordCollection.Clear();
                    isSuccessful = ValueContrastCheckFunc();

                    #endregion
                }
                else
                {
                    base.Log(CurrentCheckDataSource, r, enumOperatorState.Error, enumMessageType.Error,
                            result_msg, 100);
                    continue;
                }
                if (isSuccessful)
                {
                    // A successful run with no records gets one result record, "没有错误", with value
                    // 0. Every successful rule therefore writes at least one record.
                    if (RecordCollection.RecordCount == 0)
                    {
                        // 如果检查结果中没有发现错误，就写一个“没有错误”信息
                        string _errMsg = "没有错误";
                        CheckRecord _resultInfo = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Result,
                            enumFaultType.Missing, _errMsg, 0, null);
                        RecordCollection.Add(_resultInfo);
                    }
                    // Records are written per rule and then cleared, so the next rule starts
                    // empty.
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    base.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Successful, enumMessageType.Information, "属性一致性检查结束", 100);

                }
                else
                {
                    // A failed run gets the abnormal-end record with value 1 only when nothing
                    // else was recorded. Validation messages, if any, are written in its place.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string _errMsg = "异常结束，请参考日志获取异常信息";
                        CheckRecord _resultInfo = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Result,
                            enumFaultType.Missing, _errMsg, 1, null);
                        RecordCollection.Add(_resultInfo);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                }
            }
        }

        #endregion
    }
}
