/*
 * Checks each selected line layer for lines that overlap other lines in the same layer, and writes
 * one error record for each overlap that passes the filters. Execute parses each rule and calls
 * LineOverlapCheckFunc, which splits the field lists, runs a prior check that fills
 * UpdatedCheckObject, builds one no-overlap topology rule per layer and runs TopologyCheckTool.
 * FilterError then opens the tool's temporary workspace, drops error shapes rejected by the length
 * filter, and reports a pair only when both features compare equal on the chosen fields.
 * CurrentProgress carries progress across both steps: 0–80 for topology and 80–100 for filtering.
 */
using DRAMELIO.Check;
using DRAMELIO.Check.GeometryFilter;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Check.Topology;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DRAMELIO.Vector.LineOverlap
{
    /// <summary>
    /// Registers the operator with the check framework under the topology category; the GUID string
    /// identifies it, so changing it makes this a different operator.
    /// </summary>
    [OperatorAttribute("李明", "线重叠检查", "125a6c0f-3940-4f05-b57d-c3276440eb2b", "F01", "/", Remark = "检查线要素类内部是否存在重叠", Category = "拓扑关系")]
    [VersionAttribute("李明", "20210310", "新增检查线要素类内部是否存在重叠")]
    public class LineOverlapOp : CheckOperator
    {
        #region 要素参数	
        /// <summary>
        /// 待检查对象
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "常规设置", "待检对象名称及对象过滤条件，支持多个对象，多个对象时，只检查每个对象自身内部的重叠。使用建议：将相同参考系、相同拓扑容差的被检数据放在同一条规则下", enumParameterType.GeoObjectValue, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValueAttribute(true, true, enumDatasetType.Line)]
        public GeoObjectValue CheckObject { get; set; }
        
        /// <summary>
        /// 当检查线重叠时，是否需要对比相关属性字段的值，只当两要素位置重叠，且被对比字段的属性值相同时，检查员将其判定为重叠
        /// </summary>
        [ParameterAttribute("是否对比字段", typeof(bool), "常规设置", "是否需要对比字段的属性值", enumParameterType.Default, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public bool IsCheckFields { get; set; }

        /// <summary>
        /// 需要参与检查的字段
        /// </summary>
        [ParameterAttribute("检查字段", typeof(string), "常规设置", "表示需要对比的字段；多个字段之间用；分割\r\n\"忽略字段\"代表不需要对比的字段；\r\n如果两要素空间位置重叠且对比字段属性值一致，则认为两要素重叠；\r\n两者皆有值时，检查字段优先于忽略字段；\r\n两者皆为空,表示对比所有字段。", enumParameterType.Default, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        [ParameterEnableAttribute(false, "IsCheckFields", true)]
        public string FieldsToCheckStr { get; set; }

        /// <summary>
        /// 所有不参与检查的字段
        /// </summary>
        [ParameterAttribute("忽略字段", typeof(string), "常规设置", "表示不需要对比的字段；多个字段之间用；分割\r\n\"检查字段\"代表需要对比的字段；\r\n如果两要素空间位置重叠且对比字段属性值一致，则认为两要素重叠；\r\n两者皆有值时，检查字段优先于忽略字段；\r\n两者皆为空,表示对比所有字段。", enumParameterType.Default, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        [ParameterEnableAttribute(false, "IsCheckFields", true)]
        public string FieldsToExcludeStr { get; set; }
        #endregion

        #region 过滤参数
        [ParameterAttribute("长度过滤", typeof(EnumPolylineLengthFilterMode), "过滤设置", "线过滤模式，输出最小长度和最大长度之间的线", enumParameterType.Default, DisplayOrder = 1, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(EnumPolylineLengthFilterMode.GreaterThanMin)]
        public EnumPolylineLengthFilterMode LengthFilterMode { get; set; }

        /// <summary>
        /// The value is in the data's own length units and applies only when the mode is
        /// GreaterThanMin or MinToMax, per the enable attribute.
        /// </summary>
        [ParameterAttribute("最小长度", typeof(double), "过滤设置", "线的最小长度，默认值为8.983153E-08（1cm）", enumParameterType.Default, DisplayOrder = 2, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(0.00000008983153)]
        [ParameterValueRange(0, double.MaxValue, AllowEqualMin = true)]
        [ParameterEnableAttribute(false, "LengthFilterMode", EnumPolylineLengthFilterMode.GreaterThanMin | EnumPolylineLengthFilterMode.MinToMax)]
        public double MinLength { get; set; }

        /// <summary>
        /// Enabled only for LessThanMax or MinToMax; the range attribute rejects a value equal to
        /// double.MaxValue.
        /// </summary>
        [ParameterAttribute("最大长度", typeof(double), "过滤设置", "线的最大长度", enumParameterType.Default, DisplayOrder = 3, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(0d)]
        [ParameterValueRange(0, double.MaxValue, AllowEqualMax = false)]
        [ParameterEnableAttribute(false, "LengthFilterMode", EnumPolylineLengthFilterMode.LessThanMax | EnumPolylineLengthFilterMode.MinToMax)]
        public double MaxLength { get; set; }
        #endregion

        #region 字段定义

        /// <summary>
        /// Backing store for CurrentProgress; the setter clamps it to 0–100.
        /// </summary>
        protected float _currentProgress;
        /// <summary>
        /// Filled by the prior check inside LineOverlapCheckFunc and read again by FilterError, so
        /// FilterError is only meaningful after that check has succeeded.
        /// </summary>
        protected GeoObjectValue UpdatedCheckObject;
        /// <summary>
        /// Set only when IsCheckFields is true; otherwise they keep whatever an earlier rule left
        /// in them, and FilterError then does not read them.
        /// </summary>
        protected string[] FieldsToCheck;
        protected string[] FieldsToExclude;

        protected float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected: setting 120 stores 100 and
                // setting -5 stores 0; NaN fails every comparison and leaves the stored value
                // unchanged.
                if (value < 0)
                {
                    _currentProgress = 0;
                }
                if (value >100)
                {
                    _currentProgress=100;
                }
                if(value>= 0 && value<=100)
                {
                    _currentProgress = value;
                }
            }
        }

        #endregion

        #region 检查函数

        /// <summary>
        /// Runs one rule end to end and returns its records; every failure path returns a
        /// collection instead of throwing, so Execute can always write a result.
        /// </summary>
        protected virtual CheckRecordCollection LineOverlapCheckFunc()
        {
            CheckRecordCollection RecordCollection = 
                new CheckRecordCollection();
            try
            {
                if (IsCheckFields)
                {
                    // Splits on both the ASCII and the full-width semicolon and drops empty
                    // pieces, so "A；B;;C" gives A, B, C; only the whole string is trimmed, so " A;
                    // B" keeps the space in " B". A null parameter string throws here and is
                    // handled by the catch below.
                    FieldsToCheck = FieldsToCheckStr.Trim()
                    .Split(new char[] { ';', '；' }
                        ,StringSplitOptions.RemoveEmptyEntries);

                    FieldsToExclude = FieldsToExcludeStr.Trim()
                    .Split(new char[] { ';', '；' },
                     StringSplitOptions.RemoveEmptyEntries);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = "获取检查字段及排除字段失败。" + ex.Message + "," + ex.StackTrace;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMessage, true);
                RecordCollection.Clear();

                return RecordCollection;
            }

            try
            {
                // The prior check may add its own records through the ref collection and outputs
                // the filtered object list; a false result means no layer is left to check, and
                // those records are returned as they are.
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath,
                    CheckObject,
                    CurrentCheckDataSource,
                    CurrentCheckRule,
                    ref RecordCollection,
                    out UpdatedCheckObject,
                    false)
                    )
                {
                    this.Log(enumOperatorState.Finished, enumMessageType.Normal, "无检查图层，检查完成", 100);
                    return RecordCollection;
                }
            }
            catch (Exception ex)
            {
                StopByException(CurrentCheckDataSource, CurrentCheckRule, ex.Message, true);
                RecordCollection.Clear();

                return RecordCollection;
            }

            // Share of the progress bar given to the topology step; FilterError gets the remaining
            // 20.
            float totalProgress = 80;
            TopologyRuleDescriptionCollection topologyRuleDescriptions =
                new TopologyRuleDescriptionCollection();

            // One LineNoOverlap rule per layer, with an empty destination class, so each layer is
            // checked only against itself and never against another layer in the same rule.
            foreach (GeoObjectValue.DatasetObjectValue item in UpdatedCheckObject.DatasetObjects)
            {
                topologyRuleDescriptions.Add(new TopologyRuleDescription(
                    item.Name + "NotOverlap",
                    esriTopologyRuleType.esriTRTLineNoOverlap,
                    item.Name,
                    ""));
            }

            Dictionary<string, GeoObjectValue> geoObject = new
                        Dictionary<string, GeoObjectValue>();
            // The tool takes objects keyed by data source path; here there is only the current
            // source.
            geoObject[CurrentCheckDataSource.FullPath] = UpdatedCheckObject;

            // The tool is given the progress window from CurrentProgress to CurrentProgress + 80
            // for its own logging.
            TopologyCheckTool checkTool = new TopologyCheckTool(
                geoObject,
                CheckOperator.TempDirectory,
                topologyRuleDescriptions,
                Log,
                CurrentProgress,
                CurrentProgress + totalProgress,
                CurrentCheckDataSource,
                CurrentCheckRule,
                false,
                50000d);

            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors;

            try
            {
                Log(enumOperatorState.Running, enumMessageType.Normal, "开始调用拓扑工具进行检查", (int)CurrentProgress);
                topologyErrors = checkTool.Check();
                // The tool's internal progress is not read back, so the counter is advanced by the
                // full 80 once Check returns.
                CurrentProgress += totalProgress;
                Log(enumOperatorState.Running, enumMessageType.Normal, "拓扑工具检查完成", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string errorMessage = "拓扑工具检查出现错误，" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMessage, false);

                // Unlike the two earlier failures, this one returns a single Exception record, so
                // the written result shows why the rule produced no errors.
                RecordCollection.Clear();
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                        CurrentCheckRule,
                        enumRecordType.Exception,
                        enumFaultType.Other,
                        errorMessage,
                        0,
                        null);
                RecordCollection.Add(record);

                return RecordCollection;
            }
            #region 过滤错误
            try
            {
                Log(enumOperatorState.Running, enumMessageType.Normal, "开始过滤拓扑错误", (int)CurrentProgress);
                // FilterError receives 20 so that, after the topology step's 80, the counter ends
                // at 100.
                RecordCollection.Add(
                    FilterError(checkTool.TempWorkspaceFullPath,
                    topologyErrors,
                    20
                    )
                    );
                Log(enumOperatorState.Running, enumMessageType.Normal, "过滤拓扑错误成功", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string errorMessage = "过滤拓扑错误出现异常，" + ex.Message + "," + ex.StackTrace;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMessage, false);

                RecordCollection.Clear();
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                        CurrentCheckRule,
                        enumRecordType.Exception,
                        enumFaultType.Other,
                        errorMessage,
                        0,
                        null);
                RecordCollection.Add(record);

                return RecordCollection;
            }

            #endregion

            // Releases the error features returned by the tool once filtering has consumed them.
            TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);
            GC.Collect();
            CurrentProgress = 100;
            Log(enumOperatorState.Finished, enumMessageType.Normal,
                string.Format("线重叠检查完成，共有记录[{0}]个", RecordCollection.RecordCount)
                , (int)CurrentProgress);
            return RecordCollection;
        }

        /// <summary>
        /// Turns the raw topology errors into check records. An exception thrown here, for example
        /// a null error list or a non-line error shape, reaches the caller's catch and becomes one
        /// Exception record.
        /// </summary>
        protected virtual CheckRecordCollection FilterError(string workSpaceFullPath,
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, float totalProgress)
        {
            IFeatureWorkspace featureWorkspace;
            IWorkspaceFactory workspaceFactory;
            try
            {
                // The temporary workspace written by TopologyCheckTool holds the feature classes
                // whose OIDs the errors refer to, so features are looked up here and not in the
                // source data.
                workspaceFactory =
                    WorkspaceFactoryUtil.CreateFromPath(workSpaceFullPath);
                featureWorkspace =
                    workspaceFactory.OpenWorkspace(workSpaceFullPath) as IFeatureWorkspace;
            }
            catch (Exception ex)
            {
                throw new Exception("打开工作空间["
                    + workSpaceFullPath + "]失败." + ex.Message);
            }

            CheckRecordCollection RecordCollection = new CheckRecordCollection();

            foreach (var item in UpdatedCheckObject.DatasetObjects)
            {
                Log(enumOperatorState.Running, enumMessageType.Normal,
                    "开始输出[" + item.Name + "]层的错误", (int)CurrentProgress);
                foreach (var ruleDescription in topologyErrors.Keys)
                {
                    // Keys are matched by origin class name, so each layer only picks up the rule
                    // built for it.
                    if (item.Name != ruleDescription.OriginClassName)
                    {
                        continue;
                    }
                    List<CustomTopologyErrorFeature> list = topologyErrors[ruleDescription];
                    if (list == null)
                        throw new Exception("层[" + item.Name + "]检查失败");
                    // Empty lists are skipped before the feature class is opened, so a layer with
                    // no overlaps opens nothing.
                    if (list.Count < 1)
                    {
                        continue;
                    }

                    IFeatureClass featureClass = featureWorkspace?.OpenFeatureClass(item.Name);

                    // When field comparison is on, the check and exclude lists are resolved
                    // against the layer's fields; otherwise an empty list is passed to EqualTo.
                    var fieldLst = IsCheckFields
                         ? featureClass.GetCustomFieldNames(FieldsToCheck, FieldsToExclude)
                         : new List<string>();

                    foreach (var errorFeature in list)
                    {
                        IGeometry geo = errorFeature.Shape;
                        if (!(geo is IPolyline))
                            throw new Exception("检查出" + item.Name + "的一处拓扑错误不是线要素");
                        IPolyline polyline = geo as IPolyline;
                        
                        // The length filter is applied to the error shape, which is the
                        // overlapping part, not to either whole feature.
                        if (!GeometryFilter.FilterByLength(polyline, LengthFilterMode, MinLength, MaxLength))
                        {
                            continue;
                        }

                        // The origin and destination OIDs identify the two lines that share the
                        // overlap.
                        IFeature feature1 =
                            featureClass.GetFeature(errorFeature.OriginOID);
                        IFeature feature2 =
                            featureClass.GetFeature(errorFeature.DestinationOID);

                        // Only pairs that are equal on the resolved fields are reported; the
                        // record geometry is the overlap polyline.
                        if (feature1.EqualTo(feature2,fieldLst))
                        {
                            //检查到错误
                            string recordMessage = string.Format("图层[{0}]要素{1}和要素{2}存在线重叠。",
                                item.Name, errorFeature.OriginOID, errorFeature.DestinationOID);
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                CurrentCheckRule,
                                enumRecordType.Error,
                                enumFaultType.Intersected,
                                recordMessage,
                                1,
                                polyline);
                            RecordCollection.Add(record);
                        }

                        // Both features are released after every error, whether a record was made
                        // or not.
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature1);
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature2);
                    }
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureClass);
                }
                // Each layer advances progress by an equal share: with four layers, 20 / 4 = 5,
                // giving 85, 90, 95 and 100. Layers that have no errors still advance it.
                CurrentProgress += totalProgress / UpdatedCheckObject.DatasetObjCount;
                Log(enumOperatorState.Running, enumMessageType.Normal,
                    "输出[" + item.Name + "]层的错误完成", (int)CurrentProgress);

            }

            if (featureWorkspace != null
                )
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureWorkspace);

            if (workspaceFactory != null)
            {
                // The factory is unlocked before its COM object is released.
                WorkspaceFactoryExt.UnLock(workspaceFactory);
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspaceFactory);
            }

            return RecordCollection;

        }
        #endregion

        #region 重载父方法
        /// <summary>
        ///  规则有效性检查。InstallCheckOperator以后，安装程序会自动调用本方法。该方法用来定义对规则参数的有效性检查方法。
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="errorMsg">错误消息。InstallCheckOperator以后，安装程序会自动调用本方法。</param>
        /// <param name="checkDataSources">InstallCheckOperator以后，安装程序会自动调用本方法。</param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity is decided entirely by ParseRuleParameter, and its error message is passed
            // through unchanged.
            if (ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 执行检查

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // The data source is fixed once for the whole call, while the current rule changes on
            // each pass of the loop.
            base.CurrentCheckDataSource = checkDataSource;
            CheckRecordCollection CheckRecordCollection =
                            new CheckRecordCollection();
            //foreach循环体开始
            foreach (ICheckRule checkRule in ruleCollection)
            {
                // Set before parsing because LineOverlapCheckFunc and the record factory read
                // base.CurrentCheckRule.
                base.CurrentCheckRule = checkRule;
                string errorMsg;
                if (ParseRuleParameter(checkRule, out errorMsg))
                {
                    // Reset for each rule so that every rule's progress runs from 0 to 100.
                    CurrentProgress = 0;
                    CheckRecordCollection.Add(LineOverlapCheckFunc());

                }
                else
                {
                    Log(enumOperatorState.Exception, enumMessageType.Error, errorMsg, 100);
                }

                // A rule that yields no records still writes a Correct record with the message "no
                // error", so every rule leaves a result.
                if (CheckRecordCollection.RecordCount < 1)
                {
                    CheckRecord record = CheckRecord.Create(base.CurrentCheckDataSource,
                        base.CurrentCheckRule,
                        enumRecordType.Correct,
                        enumFaultType.Other,
                        "没有错误。",
                        0,
                        null);
                    CheckRecordCollection.Add(record);
                }
                #region 检查结果输出
                // Records are written and then cleared for each rule, so every write holds only
                // the current rule's records.
                base.CheckRecordWriter.Write(CheckRecordCollection);

                CheckRecordCollection.Clear();
                #endregion
            }
            //foreach循环体结束
        }

        #endregion
    }
}
