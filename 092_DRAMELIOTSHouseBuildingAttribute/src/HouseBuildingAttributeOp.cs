/*
 * Checks a building layer and a residential parcel layer for attribute consistency and reports
 * each finding as a check record. Execute runs once per rule: it parses parameters, validates both
 * layer parameters, then StartCheck opens the building layer, confirms the required fields and
 * runs the enabled sub-checks in a fixed order across the 10–80 progress range. Spatial selections
 * go through an external Python select-by-location script that writes to a temporary file
 * geodatabase. Intersect, identity, union and field calculations go through Geoprocessor tools.
 * Sub-checks append to the shared RecordCollection, which Execute writes out and clears after each
 * rule.
 */
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Check;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ESRI.ArcGIS.ADF;

namespace DRAMELIO.TS.HouseBuildingAttribute
{   
    /// <summary>
    /// 房屋建筑属性检查算子。
    /// </summary>
    [Operator("李明", "房屋建筑属性检查", "0420bd15-9718-4b92-831e-d7a76f4a08d7", "F01", "/", Category = "城市空间监测",
        Remark = "城区内房屋建筑面层(CQNFWJZA)属性填写是否正确：\t\n" +
                 "房屋套（间）数 >= 商品住房房屋套（间）数 + 保障性住房房屋套（间）数，缺省值不参与检查；")]
    [Version("李明", "20240521", "添加房屋建筑属性检查")]
    [Version("王强", "20240619", "增加城镇住宅面筛选和字段值不为空检查")]
    [Version("王强", "20250519", "增加占地面积，建筑总面积属性逻辑检查，增加CZZZA内单体建筑属性来源检查")]
    [Version("王强", "20250529", "调用gp执行提升运行速度")]
    public class HouseBuildingAttributeOp : CheckOperator
    {   
        #region 字段
        /// <summary>
        /// Attribute names read from the building layer. StartCheck stops the rule when HEIGHT,
        /// GBAREA, PRCTAG or any of the five SETS/GBAREA housing fields is absent. Across the
        /// checks, -9999 marks a value that was not filled in and is mostly counted as 0. PRCTAG
        /// holds slash-separated source tokens. Going by the check messages, a token's first digit
        /// selects the attribute and a trailing 0 marks a source of 0.
        /// </summary>
        private const string HEIGHT_FIELD = "HEIGHT";
        private const string FAREA_FIELD = "FAREA";
        private const string GBAREA_FIELD = "GBAREA";
        private const string SETS_FIELD = "SETS";
        private const string GBAREA_SPZF_FIELD = "GBAREA_SPZF";
        private const string SETS_SPZF_FIELD = "SETS_SPZF";
        private const string GBAREA_BZXZF_FIELD = "GBAREA_BZXZF";
        private const string SETS_BZXZF_FIELD = "SETS_BZXZF";
        private const string TAG_FIELD = "PRCTAG";
        /// <summary>
        /// Code field of the parcel layer. CheckCC reads it both from the identity output and from
        /// the parcel class itself, and compares the parcel's own value.
        /// </summary>
        private const string CC_FIELD = "CC";
        #endregion

        #region 参数

        /// <summary>
        /// The building layer. Execute validates it through CheckDataValidity and passes only its
        /// first dataset on. StartCheck then opens that dataset by name from the current data
        /// source's workspace, not through the parameter object.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "检查对象（城区内房屋建筑面层：CQNFWJZA）",
            enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// The parcel layer. It is the selecting side in the no-building check, the spatial filter
        /// in the inside and outside building checks, and the input of the identity in the CC
        /// check.
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "常规设置", "相关对象（城镇住宅用地面层：CZZZA）",
            enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject_CZZZA { get; set; }

        /// <summary>
        /// When set, StartCheck runs SelectGp before any other sub-check. If that call returns
        /// false, the remaining sub-checks of the rule are skipped.
        /// </summary>
        [Parameter("是否检查不含单体建筑的城镇住宅面", typeof(bool), "常规设置", "勾选后，检查不含单体建筑的城镇住宅面",
    enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(true)]
        public bool IsCheckNoBuildingCZZZA { get; set; }

        /// <summary>
        /// When set, StartCheck runs SelectBuildingGp. A false result stops the later sub-checks,
        /// just as with the no-building check.
        /// </summary>
        [Parameter("是否检查城镇住宅面内单体建筑属性", typeof(bool), "常规设置", "勾选后，检查城镇住宅面内单体建筑属性",
    enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(true)]
        public bool IsCheckInCZZZABuilding { get; set; }

        /// <summary>
        /// In code this flag enables the footprint-versus-floor-area comparisons in
        /// CheckBuildDoubtAttr. Buildings whose FAREA or GBAREA is -9999 are excluded from them.
        /// </summary>
        [Parameter("是否检查所有单体建筑属性填写正确性", typeof(bool), "常规设置", "检查城区内房屋建筑面建筑高度。建筑总面积为-9999的单体建筑属性来源是否为0",
    enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(true)]
        public bool IsCheckAllBuilding { get; set; }

        /// <summary>
        /// When set, StartCheck runs SelectHouseGp on the buildings that the selection leaves
        /// outside the parcel layer. It checks their five housing values and their source tokens 4
        /// to 8.
        /// </summary>
        [Parameter("是否CZZZA范围外单体建筑属性来源", typeof(bool), "常规设置", "检查CZZZA层外的单体建筑4-8项属性来源是否为0，4-8项值是否为默认值或者-9999",
enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue(false)]
        public bool IsCheckOutCZZZA { get; set; }

        /// <summary>
        /// When set, StartCheck runs CheckBuildingTAG_FIELD, but only for data sources whose name
        /// begins with "62". Other sources pass this stage with no log entry.
        /// </summary>
        [Parameter("是否检查建筑高度，建筑总面积为-9999的单体建筑属性来源", typeof(bool), "常规设置", "检查城区内房屋建筑面建筑高度。建筑总面积为-9999的单体建筑属性来源是否为0",
            enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 7)]
        [ParameterDefaultValue(false)]
        public bool IsCheckBuilding { get; set; }

        /// <summary>
        /// Enables the MinArea to MaxHeight thresholds. It also makes CheckBuildDoubtAttr scan a
        /// temporary copy that carries a computed geodesic area, and adds the CC check as the last
        /// stage.
        /// </summary>
        [Parameter("是否细致检查单体建筑属性", typeof(bool), "常规设置", "勾选后，检查单体建筑的最小上图面积，限高，套均面积等是否符合规范",
            enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 8)]
        [ParameterDefaultValue(false)]
        public bool IsCheckCareful { get; set; }

        /// <summary>
        /// Compared with shapeSize2 / shapeSize1 in SelectBuildingGp, that is, the overlapped part
        /// of a building against the whole building. Example: a 500 m² building with 80 m² inside a
        /// parcel gives 0.16, which is below 0.2, so its attributes are not checked there.
        /// </summary>
        [Parameter("城区内房屋建筑面面积容差", typeof(double), "常规设置", "判定单体处于城镇住宅面层内的面积容差，默认值为0.2（20%），当单体与城镇住宅面相交面积对比原单体面积小于该比例时，则认为该单体在城镇住宅面外",
            enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder =9)]
        [ParameterDefaultValue(0.2)]
        public double AreaRatio { get; set; }

        /// <summary>
        /// Compared with the geodesic area in square meters computed into shapeSize, not with the
        /// FAREA attribute. A shape of 150 m² is reported under the default 200.
        /// </summary>
        [Parameter("单体房屋最小上图面积", typeof(double), "常规设置", "单体房屋最小上图面积，图斑面积小于该值，则报出意见。（单位默认平方米）",
enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 10)]
        [ParameterEnable(false, "IsCheckCareful", true)]
        [ParameterDefaultValue(200.0)]
        public double MinArea { get; set; }

        /// <summary>
        /// Lower bound for area per unit, which is GBAREA_SPZF / SETS_SPZF and GBAREA_BZXZF /
        /// SETS_BZXZF. It applies only when both values of a pair are positive after -9999 is
        /// mapped to 0.
        /// </summary>
        [Parameter("单体房屋最小套均面积", typeof(double), "常规设置", "单体房屋最小套均面积面积，套均面积（建筑面积/套件数）面积小于该值，则报出意见。（单位默认平方米）",
    enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 11)]
        [ParameterEnable(false, "IsCheckCareful", true)]
        [ParameterDefaultValue(10.0)]
        public double MinSetArea { get; set; }

        /// <summary>
        /// Upper bound for the same ratio, and strictly greater is reported. Example: 1200 m² over
        /// 4 units gives 300 and passes; 1210 m² gives 302.5 and is reported.
        /// </summary>
        [Parameter("单体房屋最大套均面积", typeof(double), "常规设置", "单体房屋最大套均面积面积，套均面积（建筑面积/套件数）面积大于该值，则报出意见。（单位默认平方米）",
    enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 12)]
        [ParameterEnable(false, "IsCheckCareful", true)]
        [ParameterDefaultValue(300.0)]
        public double MaxSetArea { get; set; }

        /// <summary>
        /// A building is reported when FAREA &gt; shape × (1 + r) or FAREA × (1 + r) &lt; shape.
        /// With r = 0.2 and a 100 m² shape, FAREA above 120 or below about 83.3 is reported. FAREA
        /// of 0 or less is not tested.
        /// </summary>
        [Parameter("占地面积与图形面积差异容差", typeof(double), "常规设置", "单体房屋占地面积与图形面积差异比例大于该值，则报出意见。默认为0.2（20%）",
enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 13)]
        [ParameterEnable(false, "IsCheckCareful", true)]
        [ParameterDefaultValue(0.2)]
        public double DiffAreaRatio { get; set; }
        /// <summary>
        /// Only heights strictly above this value are reported, so a HEIGHT of -9999 never triggers
        /// it.
        /// </summary>
        [Parameter("单体房屋限高", typeof(double), "常规设置", "单体房屋单体房屋高度大于该值，则报出意见。（单位默认米）",
enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 14)]
        [ParameterEnable(false, "IsCheckCareful", true)]
        [ParameterDefaultValue(200.0)]
        public double MaxHeight { get; set; }

        /// <summary>
        /// Chooses the branch in CheckBuildDoubtAttr once floor area exceeds footprint by an
        /// implausible factor. Heights below it get the single-floor ratio test. Other heights get
        /// the estimated per-floor-height test.
        /// </summary>
        [Parameter("单层建筑最大高度", typeof(double), "常规设置", "当单体建筑被视为单层时的建筑高度，超过设置高度，不视为单层建筑。（单位默认米）",
enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder =15)]
        [ParameterDefaultValue(10.0)]
        public double SingleFloorHeight { get; set; }

        /// <summary>
        /// Threshold on (GBAREA − FAREA) / GBAREA for low buildings. Example at height 9: FAREA 100
        /// and GBAREA 120 give 0.167 and pass, while GBAREA 150 gives 0.333 and is reported.
        /// </summary>
        [Parameter("占地面积与建筑面积近似容差", typeof(double), "常规设置", "占地面积与建筑面积近似容差，当面积差值在这个范围内时，判断楼层情况是否应该视为单层建筑。默认为0.2（20%）",
enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 16)]
        [ParameterDefaultValue(0.2)]
        public double F_GBAtraRatio { get; set; }

        #endregion
        
        //添加参数验证方法
        protected virtual bool CheckDataValidity(GeoObjectValue objectValue, string name, out GeoObjectValue updatedCheckObject, int minProcess)
        {
            // Validates one layer parameter against the current data source. It returns false,
            // which ends this rule in Execute, when the parameter is null or empty, when no usable
            // dataset remains after PriorCheckUtil, or on any exception. In the first case the out
            // value stays null.
            updatedCheckObject = null;
            try
            {
                if (objectValue == null || objectValue.DatasetObjCount < 1)
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warning, "参数“检查对象" + name + "”为空，停止检查。", progress: minProcess);
                    return false;
                }

                // Produces the filtered parameter plus three name lists: layers absent from the
                // data source, layers whose where clause fails, and layers with no features. The
                // lists are only reported here; the decision rests on the dataset count of the
                // returned value.
                PriorCheckUtil.CheckGeoObjectValue(objectValue, this.CurrentCheckDataSource.FullPath, out updatedCheckObject, out string[] message1, out string[] messag2, out string[] message3, true);

                foreach (string m in message1)
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warning, "数据" + this.CurrentCheckDataSource.Name + "中图层" + m + "不存在。", progress: minProcess);
                    continue;
                }
                foreach (string m in messag2)
                {
                    // A broken filter becomes an Exception record with no log line. Missing or
                    // empty layers are only logged as warnings and add no record.
                    this.OutPutErrorInfo("数据" + this.CurrentCheckDataSource.Name + "中图层" + m + "过滤条件“" + objectValue[m].Wherecause + "”有误。", 0, null, enumRecordType.Exception, false);
                    continue;
                }
                foreach (string m in message3)
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Warning, "数据" + this.CurrentCheckDataSource.Name + "中图层" + m + "要素数量小于1。", progress: minProcess);
                    continue;
                }
                // The rule stops only when every listed dataset was dropped. A parameter with some
                // valid datasets goes on.
                if (updatedCheckObject.DatasetObjCount < 1)
                {
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                // Uses the exception overload, so the log carries the stack trace and an Exception
                // record is added.
                this.OutPutErrorInfo("检查对象验证异常", ex, minProcess);
                return false;
            }
        }

        /// <summary>
        /// Runs the enabled sub-checks for one building layer and one parcel layer, strictly in the
        /// order below. Each sub-check reopens the data source itself. An exception escaping any
        /// stage is caught once at the end and recorded at maxProgress, so the stages after it do
        /// not run.
        /// </summary>
        private void StartCheck(GeoObjectValue.DatasetObjectValue checkLayer, GeoObjectValue.DatasetObjectValue czzzaLayer, int minProgress, int maxProgress)
        {
            try
            {
                using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
                {
                    // Integer step for the progress bar. Execute passes 10 and 80, so split is 70
                    // / 8 = 8 and each finished stage moves progress by 8.
                    int split = (maxProgress - minProgress) / 8;

                    this.Log(enumOperatorState.Start, enumMessageType.Info, "正在打开图层" + checkLayer.Name + "...", progress: minProgress);

                    //打开要检查图层要素类
                    IWorkspace checkWorkspace = null;
                    try
                    {
                        // The workspace opened here is used only to confirm the layer and its
                        // fields; the sub-checks open their own workspaces from the same path. Any
                        // failure to open it is reported and ends this layer's checks quietly,
                        // without reaching the outer catch.
                        IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                        checkWorkspace = workspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);
                        workspaceFactory.UnLock();

                        if (checkWorkspace == null)
                            throw new Exception();
                        if (workspaceFactory != null)
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspaceFactory);

                    }
                    catch (Exception ex)
                    {
                        this.OutPutErrorInfo("打开数据[" + this.CurrentCheckDataSource.FullPath + "]失败", ex, minProgress);
                        return;
                    }
                    // The ComReleaser frees the workspace and feature class when the using block
                    // ends, after all stages have run.
                    comReleaser.ManageLifetime(checkWorkspace);

                    IFeatureClass checkFeatureClass = checkWorkspace.OpenFeatureClass(checkLayer.Name);

                    if (checkFeatureClass == null)
                        throw new Exception("图层打开失败");

                    comReleaser.ManageLifetime(checkFeatureClass);

                    minProgress += split;

                    this.Log(enumOperatorState.Start, enumMessageType.Info, "开始验证图层" + checkLayer.Name + "字段是否存在...", progress: minProgress);

                    // Every name that FindField cannot resolve (an index below 0) is collected
                    // first, so one Error record lists all missing fields at once, joined with
                    // "、".
                    List<string> requireFields = new List<string> { HEIGHT_FIELD, GBAREA_FIELD, TAG_FIELD, SETS_FIELD, SETS_SPZF_FIELD, SETS_BZXZF_FIELD, GBAREA_SPZF_FIELD, GBAREA_BZXZF_FIELD };
                    List<string> lackFields = new List<string>();

                    foreach (string rfield in requireFields)
                    {
                        if (checkFeatureClass.FindField(rfield) < 0)
                        {
                            lackFields.Add(rfield);
                        }
                    }

                    if (lackFields.Count > 0)
                    {
                        this.OutPutErrorInfo("图层" + checkLayer.Name + "缺失字段“" + string.Join("、", lackFields) + "”，无法检查。", process: minProgress, recordType: enumRecordType.Error, outPutLog: false);
                        return;
                    }

                    minProgress += split;

                    //检查不含单体建筑属性的城镇住宅面
                    if (IsCheckNoBuildingCZZZA)
                    {
                        // SelectGp receives the parcel layer first and the building layer second,
                        // the reverse of the two building checks below.
                        this.Log(enumOperatorState.Start, enumMessageType.Info, "开始检查不含单体建筑的城镇住宅范围要素...", progress: minProgress);
                        //调用gp
                        bool isSuccessful = this.SelectGp(czzzaLayer, checkLayer, minProgress);
                        if (!isSuccessful)
                        {
                            return;
                        }
                        minProgress += split;
                    }

                    //检查城区内在城镇住宅面范围内单体建筑属性是否一致
                    if (IsCheckInCZZZABuilding)
                    {
                        this.Log(enumOperatorState.Start, enumMessageType.Info, "开始检查在城镇住宅面范围内单体建筑属性...", progress: minProgress);

                        // Here the building layer is the selected side, and parcels are the
                        // selecting side.
                        bool isSuccessful = this.SelectBuildingGp(checkLayer, czzzaLayer, minProgress);
                        if (!isSuccessful)
                        {
                            return;
                        }

                        minProgress += split;
                    }
                    //检查CZZZA外单体属性来源
                    if (IsCheckOutCZZZA)
                    {
                        this.Log(enumOperatorState.Start, enumMessageType.Info, "开始检查在城镇住宅面范围外单体建筑属性来源...", progress: minProgress);
                        // Same argument order as SelectBuildingGp, but that method asks the script
                        // to remove intersecting buildings, so the check runs on the buildings
                        // left outside the parcels.
                        bool isSuccessful = this.SelectHouseGp(checkLayer, czzzaLayer, minProgress);
                        minProgress += split;
                    }
                    //检查建筑高度，建筑总面积为-9999属性来源是否为0
                    if (IsCheckBuilding)
                    {
                        // Progress advances before this stage's log entry. When the name test
                        // fails, neither the stage nor its progress step happens.
                        if (this.CurrentCheckDataSource.Name.StartsWith("62"))
                        {
                            minProgress += split;
                            this.Log(enumOperatorState.Start, enumMessageType.Info, "开始检查单体建筑建筑高度，建筑面积为-9999时属性来源...", progress: minProgress);
                            this.CheckBuildingTAG_FIELD(this.CurrentCheckDataSource.FullPath, checkLayer.Name);
                        }
                    }

                    //检查所有单体
                    if (IsCheckAllBuilding || IsCheckCareful)
                    {
                        this.Log(enumOperatorState.Start, enumMessageType.Info, "开始检查所有单体属性可疑异常值...", progress: minProgress);
                        // CheckBuildDoubtAttr itself decides which checks run from
                        // IsCheckAllBuilding and IsCheckCareful, so calling it for either flag is
                        // enough.
                        this.CheckBuildDoubtAttr(this.CurrentCheckDataSource.FullPath, checkLayer.Name, minProgress);
                        minProgress += split;
                    }

                    //检查城镇住宅面CC值
                    if (IsCheckCareful)
                    {
                        this.Log(enumOperatorState.Start, enumMessageType.Info, "开始检查城镇住宅面层CC值是否一致...", progress: minProgress);
                        // Takes the parcel and building layer names, because the identity output's
                        // FID field names are built from them.
                        this.CheckCZZZACCValue(this.CurrentCheckDataSource.FullPath, czzzaLayer.Name, checkLayer.Name, minProgress);
                        minProgress += split;
                    }

                }

            }
            catch (Exception ex)
            {
                // Uses maxProgress, so a failed layer still moves the progress bar to the end of
                // its window.
                this.OutPutErrorInfo("图层" + checkLayer.Name + "检查异常", ex, maxProgress);
            }

        }

        /// <summary>
        /// Returns the first dataset object of the parameter, or null when it has none. Execute
        /// calls this only after CheckDataValidity has confirmed at least one dataset.
        /// </summary>
        protected GeoObjectValue.DatasetObjectValue GetFirstGeoData(GeoObjectValue geoObject)
        {
            IEnumerator<GeoObjectValue.DatasetObjectValue> enumerator = geoObject.DatasetObjects.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                GeoObjectValue.DatasetObjectValue curDatasetObjectValue = enumerator.Current;
                enumerator.Reset();
                return curDatasetObjectValue;
            }
            return null;
        }

        /// <summary>
        /// Gives a record its location. Points are returned as they are, polylines give the point
        /// at half their length, and polygons give an interior label point. Any other geometry
        /// gives null, and the record then carries no location.
        /// </summary>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // 如果是点，返回点本身
            if (geometry is Point point)
            {
                return point;
            }

            // 如果是线，返回线段中点
            if (geometry is IPolyline polyline)
            {
                double length = polyline.Length;
                Point midPoint = new PointClass();
                // asRatio is false, so length / 2 is a distance along the line. For a 100 m
                // polyline, the point lies 50 m from its start.
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, midPoint);
                return midPoint;
            }

            // 如果是面，返回面重心
            if (geometry is IArea area)
            {
                // Polygons implement IArea, so building and parcel shapes take this branch.
                return GetAreaCenter(area);
            }
            return null; // 其他情况返回 null
        }

        private IPoint GetAreaCenter(IArea area)
        {
            // LabelPoint lies inside the polygon. If reading it throws, the centroid is tried
            // next, which may fall outside. A null area gives null through the null-conditional
            // operator.
            try
            {
                // 使用LabelPoint属性（保证在多边形内部）
                return area?.LabelPoint;
            }
            catch
            {
                try
                {
                    // 使用Centroid属性（可能在多边形外）
                    return area?.Centroid;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// For exceptions: the log line carries the stack trace, but the record keeps only the
        /// message and reason. The record type is Exception.
        /// </summary>
        private void OutPutErrorInfo(string message, Exception exception, int process)
        {
            message += "，原因：" + exception.Message;
            this.Log(enumOperatorState.Error, enumMessageType.Error, message + "，位置：" + exception.StackTrace + "。", progress: process);
            this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType.TaskFailed, message + "。",0, null));

        }

        /// <summary>
        /// Per-finding overload. It defaults to an Error record with no geometry. Callers pass
        /// outPutLog false to add many feature records without one log line each.
        /// </summary>
        private void OutPutErrorInfo(string message, int process = 0, IGeometry geometry = null, enumRecordType recordType = enumRecordType.Error, bool outPutLog = true)
        {
            if(outPutLog)
                this.Log(enumOperatorState.Error, enumMessageType.Error, message, progress: process);

            // The fault type is TaskFailed whatever recordType is passed, including the Pass
            // record Execute writes.
            this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, recordType, enumFaultType.TaskFailed, message, 0, geometry)); ;

        }

        /// <summary>
        /// Reports parcels that intersect no building. Each feature the script leaves in
        /// selectFeaClass becomes one Error record at its label point. It returns false, which
        /// stops StartCheck, when the result class cannot be opened or any exception occurs; each
        /// failure adds a Failed record.
        /// </summary>
        protected virtual bool SelectGp(GeoObjectValue.DatasetObjectValue checkObject, GeoObjectValue.DatasetObjectValue relateObject, int minProcess)
        {
            try
            {
                // The script writes its output into this geodatabase, and the same path is
                // reopened below to read the result. Both sides must therefore use exactly this
                // value.
                string gdbPath = PythonGP.CreateTempGDB();
                string workspace = CurrentCheckDataSource.FullPath;
                string checkObjectName = checkObject.Name;
                string[] expression = null;
                PythonGP pyGP = new PythonGP("", true);
                string checkObjectWhere = checkObject.Wherecause;
                if (string.IsNullOrWhiteSpace(checkObjectWhere))
                {
                    checkObjectWhere = "empty";
                }
                // Each value is handed to the script as one argument. Spaces inside a where clause
                // or path are written as "empty", and a missing clause is written as "empty"; the
                // script turns "empty" back into spaces.
                checkObjectWhere = checkObjectWhere.Replace(" ", "empty");
                string relateObjectWhere = relateObject.Wherecause;
                if (string.IsNullOrWhiteSpace(relateObjectWhere))
                {
                    relateObjectWhere = "empty";
                }
                relateObjectWhere = relateObjectWhere.Replace(" ", "empty");
                workspace = workspace.Replace(" ", "empty");

                // The search distance is 0. The caller passes the parcel layer as
                // checkObject and the building layer as relateObject, so the features left in
                // selectFeaClass are parcels reported as containing no building.
                expression = new[] { workspace, checkObjectName, checkObjectWhere, workspace + "\\" + relateObject.Name, relateObjectWhere, "0", gdbPath,
                    "REMOVE_FROM_SELECTION", "selectFeaClass", "INTERSECT" };
                // The script is located by name, and its result class is opened right after this
                // call. The output must therefore be complete when ExcutePython returns.
                string pyFile = pyGP.GetPythonFile("selectbylocation");
                pyGP.ExcutePython(pyFile, expression);
                using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
                {
                    string LayerName = "selectFeaClass";
                    IWorkspaceFactory resultWsFactory = WorkspaceFactoryUtil.CreateFromPath(gdbPath);
                    IWorkspace resultWs = resultWsFactory.OpenWorkspace(gdbPath);
                    comReleaser.ManageLifetime(resultWsFactory);
                    comReleaser.ManageLifetime(resultWs);
                    IFeatureClass resultC = null;
                    try
                    {
                        // A missing output class counts as a tool failure, not as zero findings.
                        // It adds a Failed record instead of reporting nothing.
                        resultC = resultWs.OpenFeatureClass(LayerName);
                    }
                    catch
                    {
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning, "调用Gp工具生成结果失败，未能生成结果图层。", progress: minProcess);

                        CheckRecord error = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Failed,
                       enumFaultType.TaskFailed, "调用Gp工具生成结果失败，未能生成结果图层", 1, null);
                        this.RecordCollection.Add(error);
                        return false;
                    }
                    comReleaser.ManageLifetime(resultC);
                    IFeature feature = null;
                    // With a recycling cursor each NextFeature call reuses one row object. The id
                    // and shape are therefore read before the next call.
                    IFeatureCursor featureCursor = resultC.Search(null, true);
                    while ((feature = featureCursor.NextFeature()) != null)
                    {
                        // The reported id comes from the checkFeaId field of the script's output,
                        // not from the output's own OID.
                        string errDesc = string.Format("图层{0}要素{1}内不包含任何城区内房屋建筑面，请核实。",
                            checkObjectName, feature.GetValue("checkFeaId"));
                        CheckRecord outErr = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                       enumFaultType.TaskFailed, errDesc, 1, GetGeometryCenter(feature.Shape));
                        this.RecordCollection.Add(outErr);
                        ComReleaser.ReleaseCOMObject(feature);
                    }
                    if (featureCursor != null)
                    {
                        ComReleaser.ReleaseCOMObject(featureCursor);
                    }


                }

                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning,
                    checkObject.Name + "检查失败。原因：" + ex.Message + ";位置：" + ex.StackTrace, progress: minProcess);
                CheckRecord error = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Failed,
                       enumFaultType.TaskFailed, "规则[" + this.CurrentCheckRule.Name + "]执行异常。", 1, null);
                this.RecordCollection.Add(error);

                return false;
            }

        }

        protected virtual bool SelectBuildingGp(GeoObjectValue.DatasetObjectValue checkObject, GeoObjectValue.DatasetObjectValue relateObject, int minProcess)
        {
            try
            {
                // Checks buildings that overlap a parcel. The script selects them into
                // selectFeaClass. An Intersect of the full building and parcel classes gives the
                // overlap pieces. shapeSize1 holds each selected building's area and shapeSize2
                // each piece's area. Identity then splits every selected building by those pieces,
                // and only pieces from an overlap that cover at least AreaRatio of their building
                // are tested. Sum violations are recorded per feature; -9999 values, an all-zero
                // SETS column and PRCTAG problems are summarised once per layer.
                string gdbPath = PythonGP.CreateTempGDB();
                string workspace = CurrentCheckDataSource.FullPath;
                string checkObjectName = checkObject.Name;
                string[] expression = null;
                PythonGP pyGP = new PythonGP("", true);
                string checkObjectWhere = checkObject.Wherecause;
                if (string.IsNullOrWhiteSpace(checkObjectWhere))
                {
                    checkObjectWhere = "empty";
                }
                checkObjectWhere = checkObjectWhere.Replace(" ", "empty");
                string relateObjectWhere = relateObject.Wherecause;
                if (string.IsNullOrWhiteSpace(relateObjectWhere))
                {
                    relateObjectWhere = "empty";
                }
                relateObjectWhere = relateObjectWhere.Replace(" ", "empty");
                workspace = workspace.Replace(" ", "empty");
                expression = new[] { workspace, checkObjectName, checkObjectWhere, workspace + "\\" + relateObject.Name, relateObjectWhere, "0", gdbPath,
                                   "NEW_SELECTION", "selectFeaClass", "INTERSECT" };
                this.Log(enumOperatorState.Start, enumMessageType.Info, "执行gp工具...", progress: minProcess);
                string pyFile = pyGP.GetPythonFile("selectbylocation");

                pyGP.ExcutePython(pyFile, expression);
                using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
                {
                    string LayerName = "selectFeaClass";
                    IWorkspaceFactory resultWsFactory = WorkspaceFactoryUtil.CreateFromPath(gdbPath);
                    IWorkspace resultWs = resultWsFactory.OpenWorkspace(gdbPath);
                    comReleaser.ManageLifetime(resultWsFactory);
                    comReleaser.ManageLifetime(resultWs);
                    IFeatureClass resultC = null;
                    try
                    {
                        resultC = resultWs.OpenFeatureClass(LayerName);
                    }
                    catch
                    {
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning, "调用Gp工具生成结果失败，未能生成结果图层。", progress: minProcess);

                        CheckRecord error = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Failed,
                       enumFaultType.TaskFailed, "调用Gp工具生成结果失败，未能生成结果图层。", 1, null);
                        this.RecordCollection.Add(error);
                        return false;
                    }
                    comReleaser.ManageLifetime(resultC);
                    //检查城镇住宅用地面范围内的单体相应属性是否与设置的一致，不一致则输出错误记录
                    //获取两个图层相交后的图层对应的字段
                    IWorkspaceFactory workFac = WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                    // The Intersect uses the complete building and parcel classes opened from the
                    // data source, without the where clauses given to the script.
                    IFeatureWorkspace fw = workFac?.OpenWorkspace(this.CurrentCheckDataSource.FullPath) as IFeatureWorkspace;
                    IFeatureClass czzzaFC = fw?.OpenFeatureClass(relateObject.Name);
                    IFeatureClass hbaFC = fw?.OpenFeatureClass(checkObject.Name);
                    //确认相交图层名称
                    string outLayerName = string.Concat(LayerName, "_ist");
                    // The intersect output goes into the same temporary geodatabase, so resultWs
                    // can open it by name below.
                    var intersectLayer = Path.Combine(gdbPath, outLayerName);
                    //需要相交的图层
                    List<IFeatureClass> intersectCandidates = new List<IFeatureClass>() { hbaFC, czzzaFC };
                    // ExcuteIntersectGP throws instead of returning false on failure. That
                    // exception lands in this method's catch, which logs it and adds a Failed
                    // record.
                    bool isSuccessful = this.ExcuteIntersectGP(intersectCandidates, intersectLayer);
                    if (!isSuccessful)
                        return false;
                    IFeatureClass intersectFeatureClass = null;
                    try
                    {
                        intersectFeatureClass = resultWs.OpenFeatureClass(outLayerName);
                    }
                    catch
                    {
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning, "调用Gp工具生成结果失败，未能生成结果图层。", progress: minProcess);
                        CheckRecord error = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Failed,
                       enumFaultType.TaskFailed, "调用Gp工具生成结果失败，未能生成结果图层。", 1, null);
                        this.RecordCollection.Add(error);
                        return false;
                    }
                    this.Log(enumOperatorState.Start, enumMessageType.Info, "计算相交情况和面积占比...", progress: minProcess);
                    // Geodesic area in square meters of each whole selected building. It is added
                    // to selectFeaClass after the Intersect ran, so the intersect output does not
                    // carry this field.
                    isSuccessful = this.ExcuteCalGp(resultC, "shapeSize1", "!shape.geodesicArea@meters!", minProcess);
                    if (!isSuccessful)
                        return false;
                    // Geodesic area of each overlap piece. Identity later joins it onto the
                    // matching part of each building, next to shapeSize1.
                    isSuccessful = this.ExcuteCalGp(intersectFeatureClass, "shapeSize2", "!shape.geodesicArea@meters!", minProcess);
                    if (!isSuccessful)
                        return false;
                    var identityLayer = Path.Combine(gdbPath, LayerName + "_iden");

                    // Identity keeps each selected building whole in area but cuts it where
                    // overlap pieces lie. Parts covered by no piece get -1 in the
                    // FID_selectFeaClass_ist field.
                    isSuccessful = this.ExcuteIdentityGp(resultC, intersectFeatureClass, identityLayer, minProcess);
                    if (!isSuccessful)
                        return false;
                    IFeatureClass identFc = null;
                    try
                    {
                        identFc = resultWs.OpenFeatureClass(LayerName + "_iden");
                    }
                    catch
                    {
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning, "调用Gp工具生成结果失败，未能生成结果图层。", progress: minProcess);
                        CheckRecord error = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Failed,
                       enumFaultType.TaskFailed, "调用Gp工具生成结果失败，未能生成结果图层。", 1, null);
                        this.RecordCollection.Add(error);
                        return false;
                    }
                    this.Log(enumOperatorState.Start, enumMessageType.Info, $"开始遍历{relateObject.Name}范围内的{checkObjectName}要素...", progress: minProcess);
                    IFeatureCursor identifyCursor = identFc.Search(null, true);
                    comReleaser.ManageLifetime(identifyCursor);
                    int heightFieldIndex = identFc.FindField(HEIGHT_FIELD);
                    int heightErrorCount = 0;
                    int fareaFieldIndex = identFc.FindField(FAREA_FIELD);
                    int fareaErrorCount = 0;
                    int gbAreaFieldIndex = identFc.FindField(GBAREA_FIELD);
                    int gbAreaErrorCount = 0;
                    int setFieldIndex = identFc.FindField(SETS_FIELD);
                    int spzfSetFieldIndex = identFc.FindField(SETS_SPZF_FIELD);
                    int bzxzfSetFieldIndex = identFc.FindField(SETS_BZXZF_FIELD);
                    int spzfGbAreaFieldIndex = identFc.FindField(GBAREA_SPZF_FIELD);
                    int bzxzfArea_FieldIndex = identFc.FindField(GBAREA_BZXZF_FIELD);
                    int prcTagErrCount = 0;
                    int ccIndex = identFc.FindField(CC_FIELD);
                    //数据集的SpatialReference
                    ISpatialReference ipSpaRef = (resultC as IGeoDataset).SpatialReference;
                    IFeature feature = null;
                    int count = 0;
                    // Starts true and flips on the first piece with a nonzero SETS after -9999 is
                    // mapped to 0. If no piece passes the filters it stays true, and the
                    // layer-level "all 0 or -9999" record is written then too.
                    bool allSetsValueIsNoValue = true;
                    while ((feature = identifyCursor.NextFeature()) != null)
                    {
                        count++;
                        // Every 1000 features a collection is forced and finalizers are awaited.
                        // This limits how many runtime wrappers for COM objects pile up during a
                        // long scan.
                        if (count % 1000 == 0)
                        {
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        // An FID of -1 or an empty value means this part of the building lies
                        // under no overlap piece, so it is skipped.
                        string fid = feature.GetValue($"FID_{outLayerName}").ForceToString();
                        if (fid == "-1" || string.IsNullOrWhiteSpace(fid))
                        {
                            ComReleaser.ReleaseCOMObject(feature);
                            continue;
                        }

                        // Example: a building part with shapeSize1 = 500 and shapeSize2 = 120
                        // gives 0.24, which is at or above the 0.2 default, so it is checked.
                        double shapeSize1 = Convert.ToDouble(feature.GetValue("shapeSize1"));
                        double shapeSize2 = Convert.ToDouble(feature.GetValue("shapeSize2"));
                        // A piece whose computed area is exactly 0 bypasses the AreaRatio filter
                        // and is checked.
                        if (shapeSize2 != 0)
                        {
                            if ((shapeSize2 / shapeSize1) < AreaRatio)
                            {
                                ComReleaser.ReleaseCOMObject(feature);
                                continue;
                            }
                        }

                        double height = 0;
                        // A failed parse leaves 0, so an empty or non-numeric value is neither
                        // counted as -9999 nor reported.
                        double.TryParse($"{feature.Value[heightFieldIndex]}", out height);
                        if (height == -9999)
                        {
                            heightErrorCount++;
                        }
                        double farea = 0;
                        double.TryParse($"{feature.Value[fareaFieldIndex]}", out farea);
                        if (farea == -9999)
                        {
                            fareaErrorCount++;
                        }
                        double gbarea = 0;
                        double.TryParse($"{feature.Value[gbAreaFieldIndex]}", out gbarea);
                        if (gbarea == -9999)
                        {
                            gbAreaErrorCount++;
                        }
                        string set = $"{feature.Value[setFieldIndex]}";
                        string spzfSet = $"{feature.Value[spzfSetFieldIndex]}";
                        string bzxzfSet = $"{feature.Value[bzxzfSetFieldIndex]}";
                        string spzfArea = $"{feature.Value[spzfGbAreaFieldIndex]}";
                        string bzxzfArea = $"{feature.Value[bzxzfArea_FieldIndex]}";

                        double setValue = 0;
                        double.TryParse(set, out setValue);
                        double spzfValue = 0;
                        double.TryParse(spzfSet, out spzfValue);
                        double bzxzfValue = 0;
                        double.TryParse(bzxzfSet, out bzxzfValue);
                        // -9999 becomes 0 so that unfilled values do not distort the sum. Example:
                        // SETS = -9999 and SETS_SPZF = 3 give 3 − 0 > 0, which is reported.
                        setValue = setValue == -9999 ? 0 : setValue;
                        spzfValue = spzfValue == -9999 ? 0 : spzfValue;
                        bzxzfValue = bzxzfValue == -9999 ? 0 : bzxzfValue;
                        // Reports when SETS_SPZF + SETS_BZXZF exceeds SETS by more than 1e-8.
                        // Example: 6 + 5 − 10 = 1, so it is reported; 4 + 6 − 10 = 0 passes.
                        if (spzfValue + bzxzfValue - setValue > 1e-8)
                        {
                            OutPutErrorInfo($"图层{checkObjectName}要素{feature.GetValue("checkFeaId")}字段[{SETS_FIELD}={set}]小于" +
                                $"商品住房房屋套（间）数({spzfSet}) + 保障性住房房屋套（间）数({bzxzfSet})。", 0,
                                GetGeometryCenter(feature.Shape), enumRecordType.Error, false);

                        }
                        double spzfArea_Value = 0;
                        double.TryParse(spzfArea, out spzfArea_Value);
                        double bzxzfArea_Value = 0;
                        double.TryParse(bzxzfArea, out bzxzfArea_Value);
                        // GBAREA is set to 0 only after it was counted as -9999 above. The message
                        // below then shows 0 for an unfilled total.
                        gbarea = gbarea == -9999 ? 0 : gbarea;
                        spzfArea_Value = spzfArea_Value == -9999 ? 0 : spzfArea_Value;
                        bzxzfArea_Value = bzxzfArea_Value == -9999 ? 0 : bzxzfArea_Value;
                        // Same rule as the unit counts: GBAREA_SPZF + GBAREA_BZXZF may not exceed
                        // GBAREA. Example: 80 + 30 against 100 is reported.
                        if (spzfArea_Value + bzxzfArea_Value - gbarea > 1e-8)
                        {
                            OutPutErrorInfo($"图层{checkObjectName}要素{feature.GetValue("checkFeaId")}字段[{GBAREA_FIELD}={gbarea}]小于" +
                                $"商品住房建筑面积({spzfArea_Value}) + 保障性住房建筑面积({bzxzfArea_Value})。", 0,
                                GetGeometryCenter(feature.Shape), enumRecordType.Error, false);

                        }

                        // The flag ends up true only if every checked piece had SETS equal to 0,
                        // -9999 or an unparsable value.
                        if (allSetsValueIsNoValue && setValue != 0)
                        {
                            allSetsValueIsNoValue = false;
                        }
                        List<string> errs = new List<string>();
                        // An empty PRCTAG is recorded per feature with a location. A filled PRCTAG
                        // is only counted, and the count goes into a single layer-level record.
                        string prcTag = (feature.GetValue("PRCTAG")).ForceToString();
                        if (string.IsNullOrWhiteSpace(prcTag))
                        {
                            string message = $"图层{checkObjectName}要素{feature.GetValue("checkFeaId")}字段{"PRCTAG"}属性为空。";
                            CheckRecord outPut = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.TaskFailed, message, 1, GetGeometryCenter(feature.Shape));
                            this.RecordCollection.Add(outPut);
                        }
                        else
                        {
                            List<string> allFuncs = prcTag.Split('/').ToList();
                            // Only tokens ending in "0" are kept, and a kept token starting with 4
                            // to 8 marks a forbidden source of 0. Example: "11/21/31/40/51" keeps
                            // "40", so the unit-count source is flagged; "51" ends in 1 and is
                            // ignored.
                            List<string> funcs = allFuncs.Where(t => t.EndsWith("0")).ToList();
                            if (funcs.Find(t => t.StartsWith("4")) != null)
                            {
                                errs.Add("房屋套（间）数");
                            }
                            if (funcs.Find(t => t.StartsWith("5")) != null)
                            {
                                errs.Add("商品住房建筑面积");
                            }
                            if (funcs.Find(t => t.StartsWith("6")) != null)
                            {
                                errs.Add("商品住房房屋套（间）数");
                            }
                            if (funcs.Find(t => t.StartsWith("7")) != null)
                            {
                                errs.Add("保障性住房建筑面积");
                            }
                            if (funcs.Find(t => t.StartsWith("8")) != null)
                            {
                                errs.Add("保障性住房房屋套（间）数");
                            }
                        }
                        //报错记录
                        string errMsg = string.Empty;

                        // The count is per feature, not per token. A feature with several flagged
                        // sources adds 1.
                        if (errs.Count > 0)
                        {
                            prcTagErrCount++;
                        }

                        ComReleaser.ReleaseCOMObject(feature);
                    }
                    // These summaries carry no geometry, because they describe the layer rather
                    // than one feature.
                    if (heightErrorCount > 0)
                    {
                        CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                       enumFaultType.TaskFailed, $"图层{checkObjectName}位于CZZZA层内有{heightErrorCount}个要素属性{HEIGHT_FIELD}值为-9999。", 1, null);
                        this.RecordCollection.Add(outt);
                    }
                    if (fareaErrorCount > 0)
                    {
                        CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                      enumFaultType.TaskFailed, $"图层{checkObjectName}位于CZZZA层内有{fareaErrorCount}个要素属性{FAREA_FIELD}值为-9999。", 1, null);
                        this.RecordCollection.Add(outt);
                    }
                    if (gbAreaErrorCount > 0)
                    {
                        CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                      enumFaultType.TaskFailed, $"图层{checkObjectName}位于CZZZA层内有{gbAreaErrorCount}个要素属性{GBAREA_FIELD}值为-9999。", 1, null);
                        this.RecordCollection.Add(outt);
                    }
                    if (allSetsValueIsNoValue)
                    {
                        CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                      enumFaultType.TaskFailed, $"图层{checkObjectName}位于CZZZA层所有要素属性{SETS_FIELD}值均为0或-9999，请核查。", 1, null);
                        this.RecordCollection.Add(outt);
                    }
                    if (prcTagErrCount > 0)
                    {
                        //输出记录，这种情况直接反馈图层，反馈要素会有点多
                        CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                      enumFaultType.TaskFailed, $"图层{checkObjectName}位于CZZZA层内有{prcTagErrCount}个要素属性{TAG_FIELD}填写有误，其房屋套（间）数、商品住房建筑面" +
                      $"积、商品住房房屋套（间）数、保障性住房建筑面积、保障性住房房屋套（间）数的属性来源都不能填0。", 1, null);
                        this.RecordCollection.Add(outt);
                    }
                }
                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Error,
                    checkObject.Name + "检查失败。原因：" + ex.Message + ";位置：" + ex.StackTrace, progress: minProcess);
                CheckRecord error = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Failed,
                       enumFaultType.TaskFailed, "规则[" + this.CurrentCheckRule.Name + "]执行异常。", 1, null);
                this.RecordCollection.Add(error);
                return false;
            }
        }

        //检查CZZZA范围外单体属性来源
        protected virtual bool SelectHouseGp(GeoObjectValue.DatasetObjectValue checkObject, GeoObjectValue.DatasetObjectValue relateObject, int minProcess)
        {
            // Checks buildings left outside the parcel layer; the messages below state that
            // location. For each building, any of the five housing values other than "-9999" or
            // "0" is listed. Any of sources 4 to 8 without a kept trailing-0 token is listed too,
            // and both lists are merged into at most one record per building.
            try
            {
                string gdbPath = PythonGP.CreateTempGDB();
                string workspace = CurrentCheckDataSource.FullPath;
                string checkObjectName = checkObject.Name;
                string[] expression = null;
                PythonGP pyGP = new PythonGP("", true);
                string checkObjectWhere = checkObject.Wherecause;
                if (string.IsNullOrWhiteSpace(checkObjectWhere))
                {
                    checkObjectWhere = "empty";
                }
                checkObjectWhere = checkObjectWhere.Replace(" ", "empty");
                string relateObjectWhere = relateObject.Wherecause;
                if (string.IsNullOrWhiteSpace(relateObjectWhere))
                {
                    relateObjectWhere = "empty";
                }
                relateObjectWhere = relateObjectWhere.Replace(" ", "empty");
                workspace = workspace.Replace(" ", "empty");
                // REMOVE_FROM_SELECTION mirrors SelectGp: buildings that intersect a parcel are
                // dropped, and the rest are written to selectFeaClass.
                expression = new[] { workspace, checkObjectName, checkObjectWhere, workspace + "\\" + relateObject.Name, relateObjectWhere, "0", gdbPath,
                    "REMOVE_FROM_SELECTION", "selectFeaClass", "INTERSECT" };
                string pyFile = pyGP.GetPythonFile("selectbylocation");

                pyGP.ExcutePython(pyFile, expression);
                using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
                {
                    string LayerName = "selectFeaClass";
                    IWorkspaceFactory resultWsFactory = WorkspaceFactoryUtil.CreateFromPath(gdbPath);
                    IWorkspace resultWs = resultWsFactory.OpenWorkspace(gdbPath);
                    comReleaser.ManageLifetime(resultWsFactory);
                    comReleaser.ManageLifetime(resultWs);
                    IFeatureClass resultC = null;
                    comReleaser.ManageLifetime(resultC);

                    try
                    {
                        resultC = resultWs.OpenFeatureClass(LayerName);
                    }
                    catch
                    {
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning, "调用Gp工具生成结果失败，未能生成结果图层。", progress: minProcess);

                        CheckRecord error = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Failed,
                       enumFaultType.TaskFailed, "调用Gp工具生成结果失败，未能生成结果图层", 1, null);
                        this.RecordCollection.Add(error);
                        return false;
                    }
                    //获取属性索引
                    int setFieldIndex = resultC.FindField(SETS_FIELD);
                    int spzfSetFieldIndex = resultC.FindField(SETS_SPZF_FIELD);
                    int bzxzfSetFieldIndex = resultC.FindField(SETS_BZXZF_FIELD);
                    int spzfgbArea_FieldIndex = resultC.FindField(GBAREA_SPZF_FIELD);
                    int bzxzfArea_FieldIndex = resultC.FindField(GBAREA_BZXZF_FIELD);
                    int prcTagFieldIndex = resultC.FindField(TAG_FIELD);
                    IFeature feature = null;
                    // The cursor's lifetime is handed to the ComReleaser, so it is freed when the
                    // using block ends.
                    IFeatureCursor featurCursor = resultC.Search(null, true);
                    comReleaser.ManageLifetime(featurCursor);
                    while ((feature = featurCursor.NextFeature()) != null)
                    {


                        // Values are compared as formatted text, so only values that format
                        // exactly as "-9999" or "0" pass. A null value formats as an empty string
                        // and is listed.
                        var setFieldValue = $"{feature.Value[setFieldIndex]}";
                        var spzfSetFieldValue = $"{feature.Value[spzfSetFieldIndex]}";
                        var bzxzfSetFieldValue = $"{feature.Value[bzxzfSetFieldIndex]}";
                        var spzfgbArea_FieldValue = $"{feature.Value[spzfgbArea_FieldIndex]}";
                        var bzxzfArea_FieldValue = $"{feature.Value[bzxzfArea_FieldIndex]}";
                        List<string> errs = new List<string>();
                        // Each field that fails is added under its field name. Those names are
                        // joined into the "should be -9999 or 0" part of the message.
                        if (setFieldValue != "-9999" && setFieldValue != "0")
                        {
                            errs.Add(SETS_FIELD);
                        }
                        if (spzfSetFieldValue != "-9999" && spzfSetFieldValue != "0")
                        {
                            errs.Add(SETS_SPZF_FIELD);
                        }
                        if (bzxzfSetFieldValue != "-9999" && bzxzfSetFieldValue != "0")
                        {
                            errs.Add(SETS_BZXZF_FIELD);
                        }
                        if (spzfgbArea_FieldValue != "-9999" && spzfgbArea_FieldValue != "0")
                        {
                            errs.Add(GBAREA_SPZF_FIELD);
                        }
                        if (bzxzfArea_FieldValue != "-9999" && bzxzfArea_FieldValue != "0")
                        {
                            errs.Add(GBAREA_BZXZF_FIELD);
                        }
                        //检查属性来源字段，4-8项属性来源应为0
                        List<string> errSources = new List<string>();
                        var prcTag = (feature.GetValue(TAG_FIELD)).ForceToString();
                        // An empty PRCTAG gives its own record. With no tokens there are no source
                        // findings, so a second record appears only if some housing values are
                        // filled.
                        if (string.IsNullOrWhiteSpace(prcTag))
                        {
                            string message = $"图层{checkObjectName}要素{feature.GetValue("checkFeaId")}字段{TAG_FIELD}属性为空。";
                            CheckRecord outPut = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.TaskFailed, message, 1, GetGeometryCenter(feature.Shape));
                            this.RecordCollection.Add(outPut);
                        }
                        else
                        {
                            List<string> allFuncs = prcTag.Split('/').ToList();
                            List<string> funcs = allFuncs.Where(t => t.EndsWith("0")).ToList();
                            // Here the logic is reversed from SelectBuildingGp: a source 4 to 8 is
                            // an error when it lacks a token that ends in 0. Example:
                            // "40/51/60/70/80" flags only the commercial floor-area source,
                            // because "51" is dropped.
                            if (funcs.Find(t => t.StartsWith("4")) == null)
                            {
                                errSources.Add("房屋套（间）数");
                            }
                            if (funcs.Find(t => t.StartsWith("5")) == null)
                            {
                                errSources.Add("商品住房建筑面积");
                            }
                            if (funcs.Find(t => t.StartsWith("6")) == null)
                            {
                                errSources.Add("商品住房房屋套（间）数");
                            }
                            if (funcs.Find(t => t.StartsWith("7")) == null)
                            {
                                errSources.Add("保障性住房建筑面积");
                            }
                            if (funcs.Find(t => t.StartsWith("8")) == null)
                            {
                                errSources.Add("保障性住房房屋套（间）数");
                            }
                        }
                        string errMsg = string.Empty;
                        if (errSources.Count > 0)
                        {
                            errMsg = $"字段{TAG_FIELD}中" + string.Join("，", errSources) + $"属性来源填写错误，应填写0";
                        }
                        // The source part comes first, and the field part is appended after a
                        // comma. A building failing both tests still yields one record.
                        if (errs.Count > 0)
                        {
                            errMsg = string.IsNullOrWhiteSpace(errMsg) ? $"字段" + string.Join("，", errs) + "应填写默认值-9999或0"
                                : errMsg + $",字段" + string.Join("，", errs) + "应填写默认值-9999或0";
                        }
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            errMsg = $"图层{checkObjectName}要素{feature.GetValue("checkFeaId")}位于图层CZZZA范围外，{errMsg}。";
                            CheckRecord outPut = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.TaskFailed, errMsg, 1, GetGeometryCenter(feature.Shape));
                            this.RecordCollection.Add(outPut);
                            ComReleaser.ReleaseCOMObject(feature);
                        }
                    }
                }
                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning,
                    checkObject.Name + "检查失败。原因：" + ex.Message + ";位置：" + ex.StackTrace, progress: minProcess);
                CheckRecord error = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Failed,
                       enumFaultType.TaskFailed, "规则[" + this.CurrentCheckRule.Name + "]执行异常。", 1, null);
                this.RecordCollection.Add(error);
                return false;
            }


        }

        /// <summary>
        /// Fetches only buildings whose HEIGHT or GBAREA is -9999 and requires a source of 0 for
        /// each unfilled value. HEIGHT needs a kept token starting with 1; GBAREA needs one
        /// starting with 3. Example: both -9999 with PRCTAG "10/21/31" passes height, but "31" is
        /// dropped, so only the GBAREA message is written.
        /// </summary>
        protected virtual void CheckBuildingTAG_FIELD(string gdbPath, string featureClassName)
        {
            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                IWorkspaceFactory workFac = WorkspaceFactoryUtil.CreateFromPath(gdbPath);
                IWorkspace workspace = workFac.OpenWorkspace(gdbPath);
                comReleaser.ManageLifetime(workFac);
                comReleaser.ManageLifetime(workspace);
                IFeatureClass featureClass = workspace.OpenFeatureClass(featureClassName);
                comReleaser.ManageLifetime(featureClass);

                var HEIGHT_FieldIndex = featureClass.FindField(HEIGHT_FIELD);
                var GBAREA_FieldIndex = featureClass.FindField(GBAREA_FIELD);
                var prcTag_FieldIndex = featureClass.FindField(TAG_FIELD);
                IQueryFilter queryFilter = new QueryFilterClass();
                // The filter runs in the database on numeric fields. The string comparisons below
                // still depend on -9999 formatting as "-9999".
                queryFilter.WhereClause = $"{HEIGHT_FIELD} = -9999 or {GBAREA_FIELD} = -9999";

                IFeature feature = null;
                IFeatureCursor fCursor = featureClass.Search(queryFilter, true);
                comReleaser.ManageLifetime(fCursor);
                while ((feature = fCursor.NextFeature()) != null)
                {
                    string prcTag = feature.GetValue(TAG_FIELD).ForceToString();
                    if (string.IsNullOrWhiteSpace(prcTag))
                    {
                        // Reports by the source OID, because this reads the building class
                        // directly rather than a script output with checkFeaId.
                        string message = $"图层{featureClassName}要素{feature.OID}字段{TAG_FIELD}属性[{prcTag}]为空。";
                        CheckRecord outPut = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.TaskFailed, message, 1, GetGeometryCenter(feature.Shape));
                        this.RecordCollection.Add(outPut);
                    }
                    else
                    {
                        var heightValue = feature.GetValue(HEIGHT_FIELD).ForceToString();
                        var areaValue = feature.GetValue(GBAREA_FIELD).ForceToString();
                        List<string> allFuncs = prcTag.Split('/').ToList();
                        List<string> errFuncs = new List<string>();
                        // Kept tokens are those ending in "0". Only their first character is
                        // matched against the attribute code.
                        List<string> funcs = allFuncs.Where(t => t.EndsWith("0")).ToList();
                        //检查建筑高度
                        var message = string.Empty;
                        if (heightValue == "-9999")
                        {
                            if (funcs.Find(t => t.StartsWith("1")) == null)
                            {
                                message = $"图层{featureClassName}要素{feature.OID}字段{HEIGHT_FIELD}值为-9999，字段{TAG_FIELD}中建筑高度属性来源应填写0。";

                            }
                        }
                        if (areaValue == "-9999")
                        {
                            if (funcs.Find(t => t.StartsWith("3")) == null)
                            {
                                // When the height message is already set, it is replaced by one
                                // combined message. The feature therefore yields at most one
                                // record.
                                if (string.IsNullOrWhiteSpace(message))
                                {
                                    message = $"图层{featureClassName}要素{feature.OID}字段{GBAREA_FIELD}值为-9999，字段{TAG_FIELD}中建筑总面积属性来源应填写0。";
                                }
                                else
                                {
                                    message = $"图层{featureClassName}要素{feature.OID}字段{HEIGHT_FIELD}、{GBAREA_FIELD}值均为-9999，字段{TAG_FIELD}中建筑高度、建筑总面积属性来源均应填写0。";

                                }
                            }

                        }
                        //添加报错记录
                        if (!string.IsNullOrWhiteSpace(message))
                        {
                            CheckRecord outPut = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                                enumFaultType.TaskFailed, message, 1, GetGeometryCenter(feature.Shape));
                            this.RecordCollection.Add(outPut);
                        }
                        ComReleaser.ReleaseCOMObject(feature);
                    }
                }
            }
        }

        //检查占地面积，建筑面积等不合理高度和面积，调用gp
        protected virtual void CheckBuildDoubtAttr(string gdbPath, string featureClassName, int process)
        {
            // Scans every building once. With IsCheckCareful set, the scan runs over a copy in a
            // temporary geodatabase that carries a shapeSize geodesic area field. Otherwise it
            // reads the source class directly, and only the IsCheckAllBuilding comparisons can
            // fire.
            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                IWorkspaceFactory workFac = WorkspaceFactoryUtil.CreateFromPath(gdbPath);
                IWorkspace workspace = workFac.OpenWorkspace(gdbPath);
                comReleaser.ManageLifetime(workFac);
                comReleaser.ManageLifetime(workspace);
                IFeatureClass featureClass = workspace.OpenFeatureClass(featureClassName);
                comReleaser.ManageLifetime(featureClass);
                ISpatialReference srs = (featureClass as IGeoDataset).SpatialReference;
                comReleaser.ManageLifetime(srs);
                IFeature feature;
                IFeatureCursor fCursor;

                //由于处理几百万底单工要素，puthon处理相对有优势，需将图斑面积计算出来
                if (IsCheckCareful)
                {
                    //先按照处理几百万底单工要素，puthon依次计算图斑面积
                    string tempGdb = PythonGP.CreateTempGDB();
                    string calFypeLyrName = featureClassName + "_Area";
                    string calTypeLyr = Path.Combine(tempGdb, calFypeLyrName);
                    // Copies the whole layer into <layer>_Area and fills shapeSize in square
                    // meters there. If that fails, the method returns before any check, including
                    // the general ones.
                    bool successful = ExcuteCalGp(featureClass, "shapeSize", "!shape.geodesicArea@meters!", calTypeLyr, process);
                    if (!successful)
                    {
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning, featureClassName + "执行计算字段Gp失败。", progress: process);
                        return;
                    }
                    IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(tempGdb);
                    IWorkspace resultWorkspace = workspaceFactory.OpenWorkspace(tempGdb);
                    comReleaser.ManageLifetime(workspaceFactory);
                    comReleaser.ManageLifetime(resultWorkspace);
                    // From here the copy is scanned, so the OIDs in the messages are those of the
                    // copy.
                    featureClass = resultWorkspace.OpenFeatureClass(calFypeLyrName);
                }
                comReleaser.ManageLifetime(featureClass);

                feature = null;
                // A recycling cursor over every feature, with no filter. Each value is read before
                // the next NextFeature call.
                fCursor = featureClass.Search(null, true);
                comReleaser.ManageLifetime(fCursor);

                var count = 0;
                while ((feature = fCursor.NextFeature()) != null)
                {
                    //检查占地面积，建筑面积单体
                    count++;
                    // A building whose FAREA, GBAREA or HEIGHT does not parse is skipped entirely,
                    // before both the general and the detailed checks.
                    var FAREA_Value = feature.GetValue(FAREA_FIELD).ForceToString();
                    var isSuccessful = double.TryParse(FAREA_Value, out double FAREA_value);
                    if (!isSuccessful)
                    {
                        continue;
                    }
                    var GBAREA_Value = feature.GetValue(GBAREA_FIELD).ForceToString();
                    isSuccessful = double.TryParse(GBAREA_Value, out double GBAREA_value);
                    if (!isSuccessful)
                    {
                        continue;
                    }
                    var HEIGHT_Value = feature.GetValue(HEIGHT_FIELD).ForceToString();
                    isSuccessful = double.TryParse(HEIGHT_Value, out double HEIGHT_value);
                    if (!isSuccessful)
                    {
                        continue;
                    }
                    //一般检查，仅检查单体占地面积和建筑总面积是否过大，不管单体是否处于城镇住宅面内
                    if (IsCheckAllBuilding && FAREA_value != -9999 && GBAREA_value != -9999)
                    {
                        //占地面积大于建筑总面积，也存在占地面积和建筑总面积都为默认值
                        //GIS中面积默认双精度，会存在属性占地面积值为79228162514264340000000000000，但图形没有这么大面积，
                        if (FAREA_value > GBAREA_value)
                        {
                            // Footprint above floor area is reported only when GBAREA < 0.85 ×
                            // FAREA. Example: FAREA 100 and GBAREA 80 give (90 − 80) / 100 = 0.1 >
                            // 0.05, so it is reported; GBAREA 86 gives 0.04 and passes.
                            if (((FAREA_value * 0.9) - GBAREA_value) / FAREA_value > 0.05)
                            {
                                CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                       enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}占地面积 = [{FAREA_value}]平方米，" +
                       $"建筑总面积 = [{GBAREA_value}]平方米，其占地面积大于建筑总面积太多，请核查。", 1, GetGeometryCenter(feature.Shape));
                                this.RecordCollection.Add(outt);
                            }
                        }
                        if (FAREA_value < GBAREA_value)
                        {
                            // rs is an estimated floor count at 3 m per floor, with at least 1.
                            // Example: height 12 gives rs = 4, and height 2 keeps rs = 1.
                            double rs = 1;
                            if (HEIGHT_value > 3)
                            {
                                rs = Math.Floor(HEIGHT_value / 3);
                            }
                            // Flags a building when footprint × estimated floors falls outside
                            // half to one and a half times GBAREA. Example: FAREA 100, GBAREA 900,
                            // height 12 gives 400 / 900 = 0.44, so it is flagged.
                            bool f = ((rs * FAREA_value) / GBAREA_value > 1.5) || ((rs * FAREA_value) / GBAREA_value < 0.5);
                            if (f)
                            {
                                var value = (GBAREA_value - FAREA_value) / GBAREA_value;
                                // Low buildings are reported only when (GBAREA − FAREA) / GBAREA
                                // exceeds F_GBAtraRatio. Example: height 9, FAREA 100, GBAREA 150
                                // gives rs 3, 300 / 150 = 2 and value 0.333, so it is reported.
                                if (HEIGHT_value < SingleFloorHeight)
                                {
                                    if (value > (F_GBAtraRatio))
                                    {
                                        CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                       enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}占地面积 = [{FAREA_value}]平方米，" +
                       $"建筑总面积 = [{GBAREA_value}]平方米，高度 =[{HEIGHT_value}]小于{SingleFloorHeight}，占地面积与建筑面积差异过大{value}，请核查。", 1, GetGeometryCenter(feature.Shape));
                                        this.RecordCollection.Add(outt);
                                    }
                                }
                                else
                                {
                                    string message = ($"占地面积与建筑面积差异过大" + $",差异百分比：{value}，请核查。");
                                    // floor is the floor count implied by the areas, and HEIGHT /
                                    // floor is the implied height of one floor. Example: FAREA
                                    // 100, GBAREA 300, height 60 gives 60 / 3 = 20 > 5, so the
                                    // per-floor-height message is used.
                                    var floor = GBAREA_value / FAREA_value;
                                    // Both branches report the building. They differ only in
                                    // whether the message mentions an implied floor height above
                                    // 5.
                                    if ((HEIGHT_value / floor) > 5)
                                    {
                                        CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                       enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}" +
                       $"占地面积 = [{FAREA_Value}]平方米，" +
                       $"建筑总面积 = [{GBAREA_Value}]平方米，" +
                       $"高度=[{HEIGHT_Value}]，{message}，" +
                       $"估算层高大于5，可能存在属性信息错误，请核查。", 1, GetGeometryCenter(feature.Shape));
                                        this.RecordCollection.Add(outt);
                                    }
                                    else
                                    {
                                        CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                      enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}占地面积 = " +
                      $"[{FAREA_value}]平方米，建筑总面积 = [{GBAREA_value}]平方米，高度 =[{HEIGHT_value}]，" +
                      $"占地面积与建筑面积差异过大{value}，可能存在属性信息错误，请核查。", 1,
                      GetGeometryCenter(feature.Shape));
                                        this.RecordCollection.Add(outt);
                                    }
                                }

                            }
                        }
                    }


                    if (IsCheckCareful)
                    {

                        // shapeSize exists only on the copy made above, which is always scanned
                        // when this block runs.
                        var shapeSize = feature.GetValue("shapeSize").ForceToString();
                        isSuccessful = double.TryParse(shapeSize, out double shapeSizeValue);
                        if (isSuccessful)
                        {
                            //检查面积是否过小（小于200平方米）
                            if (shapeSizeValue < MinArea)
                            {
                                // Every building below MinArea is reported, whatever its
                                // attributes.
                                CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}图斑面积 = [{shapeSizeValue}]平方米，" +
                        $"小于最小上图面积{MinArea}平方米，请核查。", 1, GetGeometryCenter(feature.Shape));
                                this.RecordCollection.Add(outt);
                            }
                            // FAREA of 0 or less, which includes -9999, skips the comparison.
                            // Example with r = 0.2: a shape of 100 and FAREA 130 is reported,
                            // because 130 > 120.
                            if (FAREA_value > 0 && ((FAREA_value > shapeSizeValue * (1 + DiffAreaRatio)) || (FAREA_value * (1 + DiffAreaRatio)) < shapeSizeValue))
                            {
                                CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                       enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}字段{FAREA_FIELD} = [{FAREA_Value}]与图斑面积" +
                       $"[{shapeSizeValue}]差异较大，请核查。", 1, GetGeometryCenter(feature.Shape));
                                this.RecordCollection.Add(outt);
                            }
                        }


                        //检查高度是否超过限高
                        if (HEIGHT_value > MaxHeight)
                        {
                            // Both the parsed HEIGHT and the raw text appear in the check. The
                            // text is what is shown in the message.
                            CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                      enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}字段{HEIGHT_FIELD} = [{HEIGHT_Value}]，大于设置最大高度" +
                      $"{MaxHeight}，请核查。", 1, GetGeometryCenter(feature.Shape));
                            this.RecordCollection.Add(outt);
                        }
                        //检查套均面积是否过大或过小
                        var spzfSetValue = feature.GetValue(SETS_SPZF_FIELD).ForceToString();
                        // A failed parse leaves 0, and -9999 is also mapped to 0. Either one then
                        // fails the > 0 guards below, so that type's area-per-unit test is
                        // skipped.
                        double.TryParse(spzfSetValue, out double spzfSetvalue);
                        spzfSetvalue = spzfSetvalue == -9999 ? 0 : spzfSetvalue;
                        var bzxzfSetValue = feature.GetValue(SETS_BZXZF_FIELD).ForceToString();
                        double.TryParse(bzxzfSetValue, out double bzxzfSetvalue);
                        bzxzfSetvalue = bzxzfSetvalue == -9999 ? 0 : bzxzfSetvalue;
                        var spzfAreaValue = feature.GetValue(GBAREA_SPZF_FIELD).ForceToString();
                        double.TryParse(spzfAreaValue, out double spzfAreavalue);
                        spzfAreavalue = spzfAreavalue == -9999 ? 0 : spzfAreavalue;
                        var bzxzfAreaValue = feature.GetValue(GBAREA_BZXZF_FIELD).ForceToString();
                        double.TryParse(bzxzfAreaValue, out double bzxzfAreavalue);
                        bzxzfAreavalue = bzxzfAreavalue == -9999 ? 0 : bzxzfAreavalue;

                        // Example: GBAREA_SPZF 1200 over SETS_SPZF 10 gives 120 m² per unit, which
                        // lies within the default 10 to 300.
                        if (spzfSetvalue > 0 && spzfAreavalue > 0)
                        {
                            var area_set = (spzfAreavalue) / spzfSetvalue;
                            if (area_set < MinSetArea || area_set > MaxSetArea)
                            {
                                CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}字段{SETS_SPZF_FIELD} = [{spzfSetValue}],{GBAREA_SPZF_FIELD}=[{spzfAreaValue}]，商品住房套均面积[{area_set}]不在设定范围值[{MinSetArea},{MaxSetArea}]内，请核查。", 1, GetGeometryCenter(feature.Shape));
                                this.RecordCollection.Add(outt);
                            }
                        }
                        if (bzxzfSetvalue > 0 && bzxzfAreavalue > 0)
                        {
                            var area_set = (bzxzfAreavalue) / bzxzfSetvalue;
                            if (area_set < MinSetArea || area_set > MaxSetArea)
                            {
                                CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.TaskFailed, $"图层{featureClassName}要素{feature.OID}字段{SETS_BZXZF_FIELD} = [{bzxzfSetValue}],{GBAREA_BZXZF_FIELD}=[{bzxzfAreaValue}]，保障性住房套均面积[{area_set}]不在设定范围值[{MinSetArea},{MaxSetArea}]内，请核查。", 1, GetGeometryCenter(feature.Shape));
                                this.RecordCollection.Add(outt);
                            }
                        }

                    }
                    ComReleaser.ReleaseCOMObject(feature);
                    // The collection is forced only on features that reached this point. Count
                    // still includes features skipped by a failed parse.
                    if (count % 1000 == 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
        }

        /// <summary>
        /// Runs Identity with the parcels as input and the buildings as identity features. The
        /// output goes to a temporary layer named &lt;parcel&gt;_&lt;building&gt;, and CheckCC then
        /// judges each parcel's CC by the housing mix of the buildings overlapping it. If Identity
        /// fails, only a warning is logged; opening its missing output then throws, and
        /// StartCheck's catch records that.
        /// </summary>
        protected virtual void CheckCZZZACCValue(string gdbPath, string czzzaName, string cqnfwjzaName, int process)
        {
            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                IWorkspaceFactory workFac = WorkspaceFactoryUtil.CreateFromPath(gdbPath);
                IWorkspace workspace = workFac.OpenWorkspace(gdbPath);
                comReleaser.ManageLifetime(workFac);
                comReleaser.ManageLifetime(workspace);
                IFeatureClass czzzaFeaClass = workspace.OpenFeatureClass(czzzaName);
                IFeatureClass cqnfwjzaFeaClass = workspace.OpenFeatureClass(cqnfwjzaName);
                //先将城镇住宅用地图层与城区内房屋建筑面层裁切
                string tempGdb = PythonGP.CreateTempGDB();
                // Identity names its FID fields after the input class names, so this output name
                // and the FID_ fields below follow the two layer names.
                string outLayerName = czzzaName + "_" + cqnfwjzaName;
                string outLayer = Path.Combine(tempGdb, outLayerName);

                bool isSuccessful = this.ExcuteIdentityGp(czzzaFeaClass, cqnfwjzaFeaClass, outLayer, process);
                //上面的gp不报错一般不会出现异常，主要用于检查其他面层也是用的同一个方法，避免某个图层生成结果时跳过后面检查的情况
                if (!isSuccessful)
                {
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning, "Gp工具执行异常。", progress: process);
                }

                IWorkspaceFactory resultWorkfac = WorkspaceFactoryUtil.CreateFromPath(tempGdb);
                IWorkspace resultWorkspace = resultWorkfac.OpenWorkspace(tempGdb);
                comReleaser.ManageLifetime(resultWorkfac);
                comReleaser.ManageLifetime(resultWorkspace);
                //执行裁切后产生的图层
                var resultFeaClass = resultWorkspace.OpenFeatureClass(outLayerName);
                comReleaser.ManageLifetime(resultFeaClass);
                // Keeps only identity pieces that overlap a building. Pieces where the building
                // FID is -1 carry no housing values.
                CheckCC(resultFeaClass, "FID_" + cqnfwjzaName + " <> -1", czzzaFeaClass);
            }
        }

        //填写正确性检查
        protected virtual void CheckCC(IFeatureClass featureClass, string whereClause, IFeatureClass czzzaFeaClass)
        {
            // Groups parcel ids by the housing mix of their buildings, then checks CC on the
            // parcel class. Parcels whose buildings have only commercial sets must have CC
            // "070101", and parcels with only affordable sets "070102". Parcels with a mixed
            // building, with both kinds across buildings, or with neither are not checked.
            List<string> excludeFieldNames = new List<string>() { featureClass.ShapeFieldName.ToUpper(), "GID", "STIME", "ETIME", "SHAPE_LENGTH", "SHAPE_AREA" };
            List<string> bzxzfIds = new List<string>();
            List<string> spzfIds = new List<string>();
            List<string> otherIds = new List<string>();

            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                ISpatialReference srs = (featureClass as IGeoDataset).SpatialReference;
                comReleaser.ManageLifetime(srs);
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = whereClause;
                //获取字段CC是否为070101
                queryFilter.SubFields = $"{CC_FIELD},{SETS_BZXZF_FIELD},{SETS_SPZF_FIELD},FID_CZZZA,FID_CQNFWJZA";
                // The sub-field list names FID_CZZZA and FID_CQNFWJZA literally. These reads
                // resolve only when the two layers carry exactly those names.
                IFeatureCursor featureCursor = featureClass.Search(queryFilter, true);
                List<Dictionary<String, Object>> outputData = new List<Dictionary<string, object>>();
                IFeature feature = featureCursor.NextFeature();
                var index = 0;

                while (feature != null)
                {
                    index++;
                    var cc = feature.GetValue(CC_FIELD).ForceToString();
                    var bzxzf = feature.GetValue(SETS_BZXZF_FIELD).ForceToString();
                    var spzf = feature.GetValue(SETS_SPZF_FIELD).ForceToString();
                    var czzzaId = feature.GetValue("FID_CZZZA").ForceToString();
                    var cqnfwjzaId = feature.GetValue("FID_CQNFWJZA").ForceToString();
                    //声明出来避免一些设置了-9999的情景
                    double.TryParse(spzf, out double spzfC);
                    // Any negative value, including -9999, counts as 0 units. Example: -9999
                    // commercial with 4 affordable makes the building affordable-only.
                    spzfC = spzfC < 0 ? 0 : spzfC;
                    double.TryParse(bzxzf, out double bzxzfC);
                    bzxzfC = bzxzfC < 0 ? 0 : bzxzfC;

                    //这一步旨在找出裁切图斑内的单体数据里哪些存在保障性和商品的情况
                    if (spzfC > 0 && bzxzfC > 0)
                    {
                        // A building with both kinds puts its parcel in the mixed list. A building
                        // with only one kind adds the parcel to that kind's list. A building with
                        // neither adds nothing, and duplicates are removed below.
                        otherIds.Add(czzzaId);
                    }
                    if (spzfC > 0 && bzxzfC == 0)
                    {
                        spzfIds.Add(czzzaId);
                    }
                    if (spzfC == 0 && bzxzfC > 0)
                    {
                        bzxzfIds.Add(czzzaId);
                    }
                    feature = featureCursor.NextFeature();
                    if (index % 1000 == 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
                if (feature != null)
                {
                    ComReleaser.ReleaseCOMObject(feature);
                }
                if (featureCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(featureCursor);
                }
                otherIds = otherIds.Distinct().ToList();
                spzfIds = spzfIds.Distinct().ToList();
                bzxzfIds = bzxzfIds.Distinct().ToList();
                //复制列表，防止报错，lamda表达式无法直接处理
                List<string> list = spzfIds.Select(s => s).ToList();
                List<string> list2 = bzxzfIds.Select(s => s).ToList();


                //从商品住房列表中移除同时包含在其他列表中的id（去重）
                list.RemoveAll(t => otherIds.Contains(t) || bzxzfIds.Contains(t));
                //从保障性住房列表中移除同时包含在其他列表中的id（去重）
                list2.RemoveAll(t => otherIds.Contains(t) || spzfIds.Contains(t));
                // 开始查询城镇住宅用地（czzza）
                var polygonCursor = czzzaFeaClass.Search(null, true);
                // Parcels are matched by OID text against the FID values taken from the identity
                // output, which Identity copies from the parcels' OIDs.
                IFeature polygonFeature = null;
                while ((polygonFeature = polygonCursor.NextFeature()) != null)
                {
                    var polygonCzzzaId = polygonFeature.OID.ToString();
                    var cc = polygonFeature.GetValue(CC_FIELD).ForceToString();
                    if (list.Contains(polygonCzzzaId))
                    {
                        if (cc != "070101")
                        {
                            CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                      enumFaultType.TaskFailed, $"图层{czzzaFeaClass.GetName()}要素{polygonCzzzaId}" +
                      $"图斑范围内只有商品住房套数，字段CC = " + cc + "填写错误，应为070101.", 1, null);
                            this.RecordCollection.Add(outt);
                        }
                    }

                    if (list2.Contains(polygonCzzzaId))
                    {
                        if (cc != "070102")
                        {
                            CheckRecord outt = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error,
                     enumFaultType.TaskFailed, $"图层{czzzaFeaClass.GetName()}要素{polygonCzzzaId}" +
                     $"图斑范围内只有保障性住房套数，字段CC = " + cc + "填写错误，应为070102.", 1, null);
                            this.RecordCollection.Add(outt);
                        }
                    }


                    ComReleaser.ReleaseCOMObject(polygonFeature);

                }
                if (polygonCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(polygonCursor);
                }

            }
        }
        #region 执行gp工具
        /// <summary>
        /// Copies every feature of the class to outLayer with Select, adds a DOUBLE field there,
        /// and fills it with a Python expression. The source class is left unchanged. Any tool
        /// failure is logged together with the Geoprocessor's messages and returns false.
        /// </summary>
        protected virtual bool ExcuteCalGp(IFeatureClass featureClass, string fieldName, string calStr, string outLayer, int process)
        {
            Geoprocessor gp = new Geoprocessor();
            object messages = null;
            try
            {
                Select select = new Select();
                select.in_features = featureClass;
                select.out_feature_class = outLayer;
                gp.Execute(select, null);

                AddField addField = new AddField();
                addField.in_table = outLayer;
                addField.field_name = fieldName;
                addField.field_type = "DOUBLE";
                gp.Execute(addField, null);

                CalculateField calculateField = new CalculateField();
                calculateField.in_table = outLayer;
                calculateField.field = fieldName;
                calculateField.expression = calStr;
                // PYTHON_9.3 matches the !shape.geodesicArea@meters! syntax the callers pass,
                // which yields area in square meters.
                calculateField.expression_type = "PYTHON_9.3";
                gp.Execute(calculateField, null);
                return true;
            }
            catch (Exception ex)
            {
                string excuteMessage = "错误消息：" + ex.Message + "GP工具消息：" + gp.GetMessages(ref messages);

                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Error,
                  excuteMessage, progress: process);
                return false;
            }
        }

        /// <summary>
        /// In-place variant: it changes the schema and values of the class passed in.
        /// SelectBuildingGp applies it only to classes in its temporary geodatabase.
        /// </summary>
        protected virtual bool ExcuteCalGp(IFeatureClass featureClass, string fieldName, string calStr, int process)
        {
            Geoprocessor gp = new Geoprocessor();
            object messages = null;
            try
            {
                AddField addField = new AddField();
                addField.in_table = featureClass;
                addField.field_name = fieldName;
                addField.field_type = "DOUBLE";
                gp.Execute(addField, null);

                CalculateField calculateField = new CalculateField();
                calculateField.in_table = featureClass;
                calculateField.field = fieldName;
                calculateField.expression = calStr;
                calculateField.expression_type = "PYTHON_9.3";
                gp.Execute(calculateField, null);
                return true;
            }
            catch (Exception ex)
            {
                string excuteMessage = "错误消息：" + ex.Message + "GP工具消息：" + gp.GetMessages(ref messages);

                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Error,
                  excuteMessage, progress: process);
                return false;
            }
           
        }

        protected virtual bool ExcuteUnionGp(IFeatureClass featureClass1, IFeatureClass featureClass2, string outLayer, int process)
        {
            Geoprocessor gp = new Geoprocessor();
            object messages = null;
            try
            {
                Union union = new Union();
                IGpValueTableObject valueTable = new GpValueTableObjectClass();
                // OverwriteOutput lets the tool replace an existing output at outLayer. Each input
                // class is one row of the value table.
                gp.OverwriteOutput = true;
                valueTable.SetColumns(2);
                object fea1 = featureClass1;
                valueTable.AddRow(ref fea1);
                object fea2 = featureClass2;
                valueTable.AddRow(ref fea2);
                union.in_features = valueTable;
                union.join_attributes = "ALL";
                union.out_feature_class = outLayer;
                gp.Execute(union, null);
                return true;
            }
            catch (Exception ex)
            {
                string excuteMessage = "错误消息：" + ex.Message + "GP工具消息：" + gp.GetMessages(ref messages);

                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Error,
                  excuteMessage, progress: process);
                return false;
            }

        }

        //调用 Identity 工具进行图层叠加分析，生成叠加后的矢量图层
        protected virtual bool ExcuteIdentityGp(IFeatureClass infeatures, IFeatureClass identityFeatures, string outputLayer, int process)
        {
            // Identity keeps the full area of each input feature and splits it where identity
            // features overlap. With join ALL both attribute sets are carried along, and
            // FID_<identity layer> is -1 where nothing overlapped. SelectBuildingGp and CheckCC
            // filter on that -1.
            Geoprocessor gp = new Geoprocessor();
            object messages = null;
            try
            {
                //    # 创建 Identity 工具实例
                Identity identity = new Identity();
                identity.in_features = infeatures;
                identity.identity_features = identityFeatures;
                identity.join_attributes = "ALL";
                identity.out_feature_class = outputLayer;
                //    # 执行 Identity 操作
                gp.Execute(identity, null);
                return true;
            }
            catch (Exception ex)
            {
                string excuteMessage = "错误消息：" + ex.Message + "GP工具消息：" + gp.GetMessages(ref messages);
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Warning,
                 excuteMessage, progress: process);

                return false;
            }
        }

        /// <summary>
        /// Intersects all listed classes in one tool call. Unlike the other tool wrappers it throws
        /// on failure, and the message carries the tool's messages.
        /// </summary>
        private bool ExcuteIntersectGP(List<IFeatureClass> featureClassList, string outputFeatureClassFullPath)
        {
            IGpValueTableObject gPValueTableObject = new GpValueTableObjectClass();
            gPValueTableObject.SetColumns(featureClassList.Count);
            foreach (IFeatureClass featureClass in featureClassList)
            {
                object val = featureClass;
                gPValueTableObject.AddRow(ref val);
            }

            Geoprocessor gp = new Geoprocessor();
            object messages = null;
            try
            {
                Intersect intersect = new Intersect();
                intersect.in_features = gPValueTableObject;
                // INPUT keeps the output at the geometry type of the lowest-dimension input. With
                // two polygon classes the output is polygon overlap pieces.
                intersect.output_type = "INPUT";
                intersect.join_attributes = "ALL";
                intersect.out_feature_class = outputFeatureClassFullPath;
                gp.Execute(intersect, null);
                return true;
            }
            catch (Exception ex)
            {
                string text = "错误消息：" + ex.Message + "GP工具消息：" + gp.GetMessages(ref messages);
                throw new Exception("执行Intersect工具失败：" + text);
            }
        }
        #endregion
        /// <summary>
        /// Accepts every rule up front. Parameter and layer problems surface at run time through
        /// ParseRuleParameter and CheckDataValidity.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            errorMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Set once per operator instance from TempDirectory and a new GUID in N format, which is
        /// 32 hex digits without hyphens. Execute tries to delete it after each rule.
        /// </summary>
        private string _tempFolder = $"{TempDirectory}\\{Guid.NewGuid():N}\\";
        /// <summary>
        /// Runs each rule against one data source. Records are cleared before and after each rule,
        /// so findings never carry over between rules. A failed parse, an invalid layer or an
        /// exception ends only the current rule. The finally block still runs on those paths, so
        /// the rule's records are written, and a rule with none gets one Pass record.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            this.CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule rule in ruleCollection)
            {
                this.RecordCollection.Clear();
                this.CurrentCheckRule = rule;

                this.Log(enumOperatorState.Start, enumMessageType.Info, "开始执行" + rule.Name + "...", progress: 1);
                try
                {
                    this.Log(enumOperatorState.Start, enumMessageType.Info, "开始解析规则参数...", progress: 1);

                    string message;
                    //解析规则参数
                    if (!this.ParseRuleParameter(rule, out message))
                    {
                        // A parse failure is both logged and recorded as an Exception. The
                        // continue still passes through the finally block, which writes that
                        // record.
                        this.OutPutErrorInfo("规则参数解析失败，退出检查。原因：" + message + "。", process: 80, recordType: enumRecordType.Exception, outPutLog: true);
                        continue;
                    }
                    this.Log(enumOperatorState.Start, enumMessageType.Info, "开始验证图层...", progress: 2);
                    // The minProcess values 2 and 3 only set the progress shown in log lines; they
                    // do not affect the check.
                    if (!CheckDataValidity(CheckObject, "城区内房屋建筑面", out GeoObjectValue checkObjectValue, minProcess: 2))
                    {
                        continue;
                    }
                    if (!CheckDataValidity(CheckObject_CZZZA, "城镇住宅面", out GeoObjectValue CheckObject_CZZZAValue, minProcess: 3))
                    {
                        continue;
                    }
                    // Only the first dataset of each parameter is checked, with progress running
                    // from 10 to 80.
                    this.StartCheck(this.GetFirstGeoData(checkObjectValue), this.GetFirstGeoData(CheckObject_CZZZAValue), 10, 80);
                }
                catch (Exception ex)
                {
                    this.OutPutErrorInfo("规则[" + rule.Name + "]执行异常", ex, 80);
                }
                finally
                {
                    // Runs after continue as well. A rule stopped by an empty parameter, which
                    // logs but adds no record, therefore also receives the "no errors" Pass
                    // record.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        this.OutPutErrorInfo("没有错误。",0,null,enumRecordType.Pass,false);
                    }
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Start, enumMessageType.Info, string.Format("开始输出{0}条检查意见...", this.RecordCollection.RecordCount), progress: 90);
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Stop, enumMessageType.Info, "完成" + rule.Name + "的检查。", progress: 100);
                    try
                    {
                        // Directory.Delete throws when the folder does not exist or cannot be
                        // removed. The empty catch keeps that from interrupting the remaining
                        // rules.
                        Directory.Delete(_tempFolder, true);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }

}
