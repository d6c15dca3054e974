/*
 * Checks monitoring building polygons in three ways. It compares each polygon's recorded footprint
 * area with its geometry area. It compares building area, height and unit count with overlapping
 * polygons in a reference property shapefile. It checks an estimated building area and the
 * internal consistency of the area and unit-count attributes. For each rule, Execute validates the
 * check layer and, when the reference comparison is enabled, the mapped reference shapefile. It
 * then runs ShapeAndAttributeEqual, BaseAttributeCheck and CheckEstimateValueOrLogic in that fixed
 * order, and OutMsg writes the accumulated RecordCollection. BaseAttributeCheck must run before
 * the estimate check, because it fills GbareaEqualBase, which the estimate check reads. The
 * temporary geodatabase paths in the fields are shared by all steps and are deleted in Execute's
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DRAMELIO.Check;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geometry;
using System.Windows;
using DRAMELIO.TS.AreaHeightSets.Entity;
using DRAMELIO.TS.AreaHeightSets.Enum;
using ESRI.ArcGIS.Carto;
using Path = System.IO.Path;
using Point = System.Windows.Point;

namespace DRAMELIO.TS.AreaHeightSets
{
    /// <summary>
    /// The Operator and Version attributes register this check with the hosting framework. The
    /// Remark text is the rule description shown to users. The Parameter attributes further down
    /// group settings by category and display order, and ParameterEnable ties each reference-data
    /// setting to the CheckBuildingAreaEqual or CheckEstimateOrLogicAttribute switch.
    /// </summary>
    [Operator("李明远", "面积高度房屋套数检查（辽宁）", "2b785a35-2e76-4560-ae50-218487be67bf", "F01", "/", Category = "城市空间监测",
        Remark = @"检查监测数据图斑面积与本底数据面积、高度、房间套数是否一致：
1、监测数据占地面积 = 几何图形面积（测地线）；
2、监测数据数据来源为3（专题资料）：监测数据与专题资料建筑总面积、建筑高度、房屋套数一致性及反查；
3、监测数据数据来源为4（估算）（排除来源3）：建筑总面积 = 高度 <= 6 ？占地面积 ： ((向下取整)（高度 / 3）)* 占地面积，及反差；
4、监测数据属性值逻辑一致性（忽略可选字段缺省值）：占地面积 < 建筑总面积；总套数 = 商品住房套数 + 保障住房套数；商品住房面积 + 保障性住房面积 <= 建筑总面积")]
    [Version("李明远", "20231208", "检查监测数据图斑面积与本底数据面积、高度、房屋套数是否一致是否正确。")]
    [Version("李明远", "20240110", "建筑总面积估算值检查意见几何信息添加。")]
    [Version("李明远", "20240111", "添加属性值逻辑一致性检查。")]
    [Version("李明远", "20240112", "修改房屋套数反查误报及其它属性逻辑关系检查，添加房屋套数CZZZA图层过滤。")]
    public class AreaHeightSets : CheckOperator
    {
        //数据来源标记
        public string DataFromValue { get; set; } = "3";
        //属性值忽略值
        public string _attributeIgnoreValue = "-9999";
        //数据来源标记
        public string DataFromValueByEstimate { get; set; } = "4";
        /// <summary>
        /// The monitoring-layer field names below are fixed, unlike the reference-data field names,
        /// which are parameters. FAREA is compared with geometry area. PRCTAG holds the
        /// attribute-source tag tested by TagValueContains. HEIGHT, GBAREA and SETS are compared
        /// with the reference data. The SPZF and BZXZF variants are the sub-totals used by the
        /// logic checks.
        /// </summary>
        private string _fareaFieldName = "FAREA";
        private string _prctagFieldName = "PRCTAG";
        private string _heightFieldName = "HEIGHT";
        private string _gbareaFieldName = "GBAREA";
        private string _gbarea_spzfFieldName = "GBAREA_SPZF";
        private string _gbarea_bzxzfFieldName = "GBAREA_BZXZF";
        private string _setsFieldName = "SETS";
        private string _sets_spzfFieldName = "SETS_SPZF";
        private string _sets_bzxzfFieldName = "SETS_BZXZF";
        /// <summary>
        /// These content tags are prefixes that TagValueContains joins with a source value before
        /// searching the PRCTAG text. With the defaults, a building-area value claimed to come from
        /// source 3 must contain "33", a height must contain "13" and a unit count "43". An
        /// estimated building area must contain "34".
        /// </summary>
        private string HeightContentTag = "1";
        private string GbareaContentTag = "3";
        private string SetsContentTag = "4";
        /// <summary>
        /// Name of the layer that CheckEstimateValueOrLogic, through GetFeatureIdInCZZZA, opens
        /// from the same database as the check layer. Only check features lying within it get the
        /// total-units-versus-sub-totals test.
        /// </summary>
        private string CZZZALayer = "CZZZA";
        /// <summary>
        /// Each temporary path gets a new GUID name once, when the operator instance is created,
        /// and is not regenerated between rules. Execute deletes the data after every rule, so
        /// later rules write to the same paths again. _outputGeoData receives the union result as
        /// union_{baseLayer}.
        /// </summary>
        private string _outputGeoData = $@"{TempDirectory}/{Guid.NewGuid():N}.gdb";
        /// <summary>
        /// Target for the copy that ComputeGeodesicArea makes of the check database. That method
        /// replaces the extension with .mdb for a file source or .gdb for a folder source, which is
        /// why Execute's cleanup tests for both a file and a folder.
        /// </summary>
        private string _outputTempCheckData = $@"{TempDirectory}/{Guid.NewGuid():N}.gdb";
        /// <summary>
        /// Receives the reference layer filtered by district code, named base_{layer}, when
        /// BaseAttributeCheck filters the reference data.
        /// </summary>
        private string _outputTempBaseData = $@"{TempDirectory}/{Guid.NewGuid():N}.gdb";
        /// <summary>
        /// Double field added to the temporary copy by ComputeGeodesicArea and filled with the
        /// geodesic area. ShapeAndAttributeEqual then reads it instead of the planar shape area
        /// when the layer is in a geographic coordinate system.
        /// </summary>
        private string _ellipsoidAreaField = "ellipsoidArea";
        /// <summary>
        /// Output location of the spatial join that GetFeatureIdInCZZZA runs for layers of 10000
        /// features or more.
        /// </summary>
        private string _outputTempBaseDataBySpatialJoin = $@"{TempDirectory}/{Guid.NewGuid():N}.gdb";
        /// <summary>
        /// Id strings, in the checkIdStr form built by CheckAreaAndSets, whose total building area
        /// matched the reference data within AreaThreshold. CheckEstimateValueOrLogic looks up
        /// plain OIDs here to suppress source-tag reports. Only entries made for a single check id
        /// can match, because grouped entries are written as "(4,9,11...)". The list is never
        /// cleared in the shown code, so it carries over between rules.
        /// </summary>
        private List<string> GbareaEqualBase = new List<string>();

        #region 参数
        /// <summary>
        /// Execute uses only DatasetNames[0] as the check layer name and stops the rule with a
        /// result record when the array is empty.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "监测数据城区内房屋建筑面层（CQNFWJZA）", enumParameterType.GeoObject, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(false, false, enumDatasetType.Any)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// CheckAreaAndSets compares this value directly with the ratio of an intersection's area
        /// to a polygon's total area. The default 0.3 therefore means the overlap must cover 30% of
        /// at least one of the two polygons for the pair to be compared.
        /// </summary>
        [Parameter("图斑对应关系占比容差（百分比）", typeof(double), "常规设置", "图斑对应关系占比容差值：本底与监测相交部分面积占比，当小于此值时认为本底数据与图斑不对应，不纳入面积一致性对比的图斑。", enumParameterType.Text, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(0.3)]
        public double SpotRelationProportionThreshold { get; set; }

        /// <summary>
        /// The same tolerance serves three comparisons. FAREA against geometry area and the
        /// estimate check count a difference as equal only when it is strictly below the tolerance.
        /// The reference building-area comparison also counts a difference exactly equal to the
        /// tolerance as equal.
        /// </summary>
        [Parameter("面积容差", typeof(double), "常规设置", "监测数据和本底数据面积差值，小于此值时认为面积一致", enumParameterType.Text, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(0.5d)]
        public double AreaThreshold { get; set; }

        /// <summary>
        /// The absolute height difference counts as equal when it is no more than this tolerance,
        /// both for mismatch reports and for the wrong-source check.
        /// </summary>
        [Parameter("高度容差", typeof(double), "常规设置", "监测数据和本底数据高度差值，小于此值时认为面积一致", enumParameterType.Text, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(0.5d)]
        public double HeightThreshold { get; set; }

        /// <summary>
        /// When true, FAREA is required by VerifyCheckLayerField and ShapeAndAttributeEqual runs.
        /// When false, that method returns immediately.
        /// </summary>
        [Parameter("检查监测数据几何属性占地面积一致性", typeof(bool), "常规设置", "是否需要检查监测数据几何和属性占地面积的一致性（地理坐标系下由于采用测地线面积计算会更加耗时）", enumParameterType.Text, DisplayOrder = 5, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public bool CheckShapeAttributeEqual { get; set; }

        /// <summary>
        /// Gates the whole reference-data path. It requires the mapping file, opens and validates
        /// the reference shapefile and runs BaseAttributeCheck. It also makes HEIGHT, GBAREA and
        /// SETS part of the checked field list.
        /// </summary>
        [Parameter("检查监测数据和本底建筑总面积、建筑高度、房屋套数一致性", typeof(bool), "常规设置", "是否需要监测数据和本底建筑总面积、建筑高度、房屋套数一致性", enumParameterType.Text, DisplayOrder = 6, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public bool CheckBuildingAreaEqual { get; set; }

        /// <summary>
        /// Enables CheckEstimateValueOrLogic and adds all nine of its fields to the list verified
        /// on the check layer.
        /// </summary>
        [Parameter("检查监测数据估算值及属性逻辑一致性", typeof(bool), "常规设置", "是否需要检查监测数据建筑总面积估算值（（建筑高度/3）*占地面积）及相关属性逻辑一致性是否确", enumParameterType.Text, DisplayOrder = 7, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public bool CheckEstimateOrLogicAttribute { get; set; }

        /// <summary>
        /// Execute builds the reference path as this folder plus "\" plus the first mapped name
        /// plus ".shp". The shapefile's layer name is that mapped name.
        /// </summary>
        [Parameter("房产数据文件夹", typeof(string), "本底数据设置", "本底数据房产数据文件夹(shp文件)", enumParameterType.Folder, DisplayOrder = 1, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        public string BuildingFolder { get; set; }

        /// <summary>
        /// Execute requires this file to exist when CheckBuildingAreaEqual is on and asks
        /// OutterDataParseTool for names mapped to the check data source's Name.
        /// </summary>
        [Parameter("房产数据名称映射文件", typeof(string), "本底数据设置", "检查数据和本底房产数据名称映射配置文件", enumParameterType.File, DisplayOrder = 2, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("*.json")]
        public string DataNameMappingFile { get; set; }

        /// <summary>
        /// Used only to filter the reference layer in BaseAttributeCheck. Filtering happens when
        /// the reference layer has this field and the district code taken from the check file name
        /// does not end in "00". A blank value is skipped during field verification.
        /// </summary>
        [Parameter("行政区代码字段", typeof(string), "本底数据设置", "行政区代码字段名称（根据行政区代码过滤本底数据，优化检查效率），可为空。", enumParameterType.Text, DisplayOrder = 3, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("XZQDM")]
        public string XZQDMField { get; set; }

        /// <summary>
        /// When true, CheckAreaAndSets also reports the reverse case: a value that matches the
        /// reference data while its PRCTAG lacks the expected source tag.
        /// </summary>
        [Parameter("反查属性来源", typeof(bool), "本底数据设置", "是否反查属性来源，即属性值相同时，属性来源必须为所填值。", enumParameterType.Text, DisplayOrder = 4, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue(true)]
        public bool CheckDataFromValue { get; set; }

        /// <summary>
        /// Reference field for total building area. It is looked up by name in the union output and
        /// compared with GBAREA.
        /// </summary>
        [Parameter("建筑总面积字段", typeof(string), "本底数据设置", "本底数据建筑总面积字段名称", enumParameterType.Text, DisplayOrder = 5, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("DCMJ")]
        public string SareaBuildingFieldName { get; set; }

        /// <summary>
        /// Reference field for building height, compared with HEIGHT in the union output.
        /// </summary>
        [Parameter("建筑高度字段", typeof(string), "本底数据设置", "本底数据建筑高度字段", enumParameterType.Text, DisplayOrder = 5, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("gd")]
        public string GdFieldName { get; set; }

        /// <summary>
        /// Reference field for unit count. It is looked up with FindField and added to SubFields
        /// exactly as given, then compared with SETS as integers.
        /// </summary>
        [Parameter("房屋套数字段", typeof(string), "本底数据设置", "本底数据建筑总面积字段，多个字段以“;”分隔。", enumParameterType.Text, DisplayOrder = 7, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("taoshu_qg")]
        public string TaoShu_qgFieldName { get; set; }


        /// <summary>
        /// When true, CheckEstimateValueOrLogic reports features whose GBAREA matches the estimate
        /// but whose PRCTAG lacks the estimate source tag, unless the feature already matched the
        /// reference data.
        /// </summary>
        [Parameter("反查属性来源", typeof(bool), "估算值及属性逻辑一致性", "是否反查属性来源，即属性值相同时，属性来源必须为所填值。", enumParameterType.Text, DisplayOrder = 2, CategoryDisplayOrder = 3)]
        [ParameterEnable(false, "CheckEstimateOrLogicAttribute", true)]
        [ParameterDefaultValue(true)]
        public bool CheckDataFromValueByEstimate { get; set; }
        #endregion

        #region 验证
        /// <summary>
        /// 验证检查数据图层和字段是否存在
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        private bool VerifyCheckLayerField(string dataBasePath, string layer, int minProcess, out List<string> existField)
        {
            // existField receives every requested field that exists, possibly more than once,
            // because several names are added by more than one switch. Callers only test
            // membership, so duplicates have no effect.
            existField = new List<string>();
            try
            {
                var fields = new List<string>();
                // This assignment replaces the list rather than adding to it, so it has to come
                // before the other switches add their fields.
                if (CheckBuildingAreaEqual)
                    fields = new List<string>() { _heightFieldName, _gbareaFieldName, _setsFieldName };
                if (CheckShapeAttributeEqual)
                    fields.Add(_fareaFieldName);
                if (CheckEstimateOrLogicAttribute)
                {
                    fields.Add(_gbareaFieldName);
                    fields.Add(_heightFieldName);
                    fields.Add(_prctagFieldName);
                    fields.Add(_fareaFieldName);
                    fields.Add(_setsFieldName);
                    fields.Add(_sets_spzfFieldName);
                    fields.Add(_sets_bzxzfFieldName);
                    fields.Add(_gbarea_spzfFieldName);
                    fields.Add(_gbarea_bzxzfFieldName);
                }
                fields.Add(_prctagFieldName);
                // The data source may be a file, such as a personal geodatabase, or a folder, such
                // as a file geodatabase, so both are tested before opening.
                if (!File.Exists(dataBasePath) && !Directory.Exists(dataBasePath))
                {
                    string errorMsg = $"数据[{dataBasePath}]不存在。";
                    ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Fail, enumMessageType.Exception, errorMsg, minProcess);
                    return false;
                }
                using (var releaser = new ComReleaser())
                {
                    IFeatureClass featureClass = OpenFeatureClass(dataBasePath, layer, minProcess);
                    if (featureClass == null)
                        return false;
                    releaser.ManageLifetime(featureClass);
                    List<string> resFields = new List<string>();
                    foreach (string fieldName in fields)
                    {
                        // Skips blank names so they are neither looked up nor reported as missing.
                        if (string.IsNullOrWhiteSpace(fieldName))
                            continue;
                        if (featureClass.FindField(fieldName) > -1)
                        {
                            existField.Add(fieldName);
                            continue;
                        }
                        resFields.Add(fieldName);
                    }
                    // Missing optional fields only produce a result-info record and a log entry.
                    // Verification continues, and each later check tests existField itself and
                    // skips or reports its own part.
                    if (resFields.Count > 0)
                    {
                        ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, $"图层[{layer}]未找到字段“{string.Join("、", resFields)}”。");
                        RecordCollection.Add(record);
                        Log(enumOperatorState.Fail, enumMessageType.Exception, $"图层[{layer}]未找到字段“{string.Join("、", resFields)}”。", minProcess);
                    }
                    if (resFields.Contains(_prctagFieldName))
                    {
                        ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, $"图层[{layer}]未找到属性来源标记字段“{_prctagFieldName}”无法进行检查。");
                        RecordCollection.Add(record);
                        Log(enumOperatorState.Fail, enumMessageType.Error, $"图层[{layer}]未找到属性来源标记字段“{_prctagFieldName}”无法进行检查。", minProcess);
                        return false;
                    }
                    // An empty layer fails verification without adding a record, so for that rule
                    // OutMsg writes only the "no errors" result.
                    if (featureClass.FeatureCount(new QueryFilterClass()) < 1)
                        return false;
                }
            }
            catch (Exception ex)
            {
                string msg = $"检查数据图层、字段验证异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, msg);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Error, msg, minProcess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证本底数据图层和字段是否存在
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        private bool VerifyBaseLayerField(string dataBasePath, string layer, int minProcess, out List<string> existField)
        {
            // Unlike check-layer verification, a missing reference field never fails this method.
            // It only limits which comparisons FindSpotRelation and CheckAreaAndSets can make.
            existField = new List<string>();
            try
            {
                var fields = new List<string>();
                // XZQDMField is added even when it is blank. The IsNullOrWhiteSpace test in the
                // loop then drops it.
                if (CheckBuildingAreaEqual)
                    fields = new List<string>() { SareaBuildingFieldName, GdFieldName, TaoShu_qgFieldName };
                fields.Add(XZQDMField);
                // The reference path is the shapefile built by Execute, so it normally passes the
                // File.Exists test.
                if (!File.Exists(dataBasePath) && !Directory.Exists(dataBasePath))
                {
                    string errorMsg = $"数据[{dataBasePath}]不存在。";
                    ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Fail, enumMessageType.Exception, errorMsg, minProcess);
                    return false;
                }
                using (var releaser = new ComReleaser())
                {
                    IFeatureClass featureClass = OpenFeatureClass(dataBasePath, layer, minProcess);
                    if (featureClass == null)
                        return false;
                    releaser.ManageLifetime(featureClass);
                    List<string> resFields = new List<string>();
                    foreach (string fieldName in fields)
                    {
                        if (string.IsNullOrWhiteSpace(fieldName))
                            continue;
                        if (featureClass.FindField(fieldName) > -1)
                        {
                            existField.Add(fieldName);
                            continue;
                        }
                        resFields.Add(fieldName);
                    }
                    // Missing reference fields are only logged, not recorded. Each comparison
                    // later checks both field lists before running.
                    if (resFields.Count > 0)
                    {
                        Log(enumOperatorState.Fail, enumMessageType.Exception, $"图层[{layer}]未找到字段“{string.Join("、", resFields)}”，部分检查项无法进行检查。", minProcess);
                    }
                    // An empty reference layer returns false, and Execute then skips the rule with
                    // no further records.
                    if (featureClass.FeatureCount(new QueryFilterClass()) < 1)
                        return false;
                }
            }
            catch (Exception ex)
            {
                string msg = $"本底数据图层、字段验证异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, msg);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Error, msg, minProcess);
                return false;
            }
            return true;
        }
        #endregion

        #region 检查
        /// <summary>
        /// 图斑面积与属性一致性检查
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void ShapeAndAttributeEqual(string dataBasePath, string layerName, List<string> fieldsByCheck, int minProcess, int maxProcess)
        {
            try
            {
                // Half of the progress range goes to the optional geodesic area calculation. With
                // 10..30, the calculation is reported from 20.
                int timeCost = (maxProcess - minProcess) / 2;
                if (!CheckShapeAttributeEqual)
                    return;
                Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始检查图层占地面积与几何面积一致性...", 10);
                // FAREA may be absent when only other switches requested fields, so its absence is
                // reported here instead of failing verification.
                if (!fieldsByCheck.Contains(_fareaFieldName))
                {
                    string errorMsg = $"图层{layerName}占地面积字段“{_fareaFieldName}”，无法检查占地面积与几何面积一致性。";
                    Log(enumOperatorState.Fail, enumMessageType.Error, errorMsg, maxProcess);
                    ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                    RecordCollection.Add(res);
                    return;
                }
                using (var releaser = new ComReleaser())
                {
                    IFeatureClass featureClass = OpenFeatureClass(dataBasePath, layerName, minProcess);
                    if (featureClass == null)
                        return;
                    releaser.ManageLifetime(featureClass);
                    // By default the area is read from the geometry itself. The shape field name
                    // doubles as a marker for that choice in the loop below.
                    string areaField = featureClass.ShapeFieldName;
                    // Only polygon layers have an area to compare, so other geometry types produce
                    // a single result record and end this check.
                    if (featureClass.ShapeType != esriGeometryType.esriGeometryPolygon)
                    {
                        string errorMsg = $"图层{layerName}不是面图层，无法检查占地面积与几何面积一致性。";
                        Log(enumOperatorState.Fail, enumMessageType.Error, errorMsg, maxProcess);
                        ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                        RecordCollection.Add(res);
                        return;
                    }
                    ISpatialReference spatialReference = ((IGeoDataset)featureClass).SpatialReference;
                    releaser.ManageLifetime(spatialReference);
                    // In a geographic coordinate system, IArea.Area would be in square degrees.
                    // The geodesic area is computed into ellipsoidArea on a temporary copy
                    // instead, and reading switches to that copy, which holds the same layer name.
                    if ((spatialReference is IGeographicCoordinateSystem))
                    {
                        areaField = _ellipsoidAreaField;
                        if (!ComputeGeodesicArea(dataBasePath, layerName, minProcess + timeCost, "图形几何面积计算失败，无法检查占地面积与几何是否一致"))
                            return;
                        featureClass = OpenFeatureClass(_outputTempCheckData, layerName, minProcess);
                        releaser.ManageLifetime(featureClass);
                    }
                    // Progress moves past the half reserved for the geodesic calculation, whether
                    // or not that calculation ran.
                    minProcess += timeCost;
                    IQueryFilter queryFilter = new QueryFilterClass();
                    // When the planar path is used, areaField equals the shape field name, so the
                    // shape field appears twice in this list.
                    queryFilter.SubFields = featureClass.OIDFieldName + "," + _fareaFieldName + ", " + areaField + ", " + featureClass.ShapeFieldName;
                    releaser.ManageLifetime(queryFilter);
                    IEnumerable<IFeature> features = featureClass.QueryFeature(queryFilter, true);
                    int fareaIndex = featureClass.FindField(_fareaFieldName);
                    int areaFieldIndex = featureClass.FindField(areaField);
                    foreach (IFeature feature in features)
                    {
                        double shapeArea = 0.0d;
                        // Planar path: a feature with no geometry, or one that is not an IArea, is
                        // skipped without any record.
                        if (areaField.Equals(featureClass.ShapeFieldName))
                        {
                            if (feature.Shape == null || feature.Shape.IsEmpty)
                            {
                                ComReleaser.ReleaseCOMObject(feature);
                                continue;
                            }
                            IArea area = feature.ShapeCopy as IArea;
                            if (area == null)
                            {
                                ComReleaser.ReleaseCOMObject(feature);
                                continue;
                            }
                            shapeArea = area.Area;
                            ComReleaser.ReleaseCOMObject(area);
                        }
                        else
                        {
                            // Geodesic path: a null or unparsable ellipsoidArea leaves shapeArea
                            // at 0.
                            double.TryParse($"{feature.Value[areaFieldIndex]}", out shapeArea);
                        }
                        double areaValue = 0.0d;
                        // A null or non-numeric FAREA parses as 0, so that feature is reported
                        // whenever its geometry area reaches the tolerance.
                        double.TryParse($"{feature.Value[fareaIndex]}", out areaValue);
                        double differenceArea = Math.Abs(shapeArea - areaValue);
                        // With AreaThreshold 0.5: geometry 100.4 and FAREA 100.0 differ by 0.4 and
                        // pass. A geometry of 100.5 differs by exactly 0.5 and is reported,
                        // because the test is strictly less-than.
                        if (differenceArea < AreaThreshold)
                            ComReleaser.ReleaseCOMObject(feature);
                        else
                        {
                            // The record is placed at the polygon's label point from
                            // GetGeometryCenter, so it falls inside the feature.
                            IPoint centerPoint = GetGeometryCenter(feature.ShapeCopy);
                            string errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{feature.OID}占地面积({Math.Round(areaValue, 3)})与几何面积({shapeArea})相差{differenceArea}。";
                            ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, errorMsg, 0, centerPoint);
                            RecordCollection.Add(res);
                            ComReleaser.ReleaseCOMObject(feature);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = $"占地面积与几何面积一致性检查异常，原因：{ex.Message}, 位置:{ex.StackTrace}";
                Log(enumOperatorState.Fail, enumMessageType.Error, $"占地面积与几何面积一致性检查异常，原因：{ex.Message}, 位置:{ex.StackTrace}", maxProcess);
                ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                RecordCollection.Add(res);
            }
        }

        /// <summary>
        /// 计算几何面积（测地线）
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        private bool ComputeGeodesicArea(string dataPath, string layerName, int minProcess, string errorMsg = "")
        {
            try
            {
                // Both progress messages use the same minProcess, so progress does not advance
                // during the copy.
                Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始计算图层[{layerName}]几何面积...", minProcess);
                Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始导出检查数据到临时数据库...", minProcess);
                // The source database is copied so that adding and calculating the ellipsoidArea
                // field never alters the data under check. The temporary path's extension is
                // changed to match the kind of source.
                if (File.Exists(dataPath))
                {
                    _outputTempCheckData = Path.ChangeExtension(_outputTempCheckData, ".mdb");
                    File.Copy(dataPath, _outputTempCheckData, true);
                }
                else if (Directory.Exists(dataPath))
                {
                    _outputTempCheckData = Path.ChangeExtension(_outputTempCheckData, ".gdb");
                    CopyDirectory(dataPath, _outputTempCheckData);
                }
                using (var releaser = new ComReleaser())
                {
                    IFeatureClass featureClass = OpenFeatureClass(_outputTempCheckData, layerName, minProcess);
                    releaser.ManageLifetime(featureClass);
                    // The new field is a nullable double. Rows keep null until CalculateField
                    // fills them.
                    InsertField(featureClass, _ellipsoidAreaField, esriFieldType.esriFieldTypeDouble);

                    List<string> gpLogList = new List<string>();
                    Log(enumOperatorState.Fail, enumMessageType.Normal, "开始批量计算面积...", minProcess);
                    // The geoprocessing field calculation evaluates a Python expression that
                    // rounds each shape's geodesic area to four decimals. Tool messages are
                    // collected and written to the log only when the tool fails.
                    if (!GpTools.CalculateField(
                        _outputTempCheckData,
                        layerName,
                        _ellipsoidAreaField,
                        "round(!Shape.geodesicArea!,4)",
                        (s) => gpLogList.Add(s),
                        "PYTHON_9.3"))
                    {
                        // Failure adds a result record and returns false, and
                        // ShapeAndAttributeEqual then stops without comparing any areas.
                        gpLogList.ForEach(g => Log(enumOperatorState.Fail, enumMessageType.Normal, g, minProcess));
                        string msg = $"图层[{layerName}]几何面积计算异常";
                        ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, msg);
                        RecordCollection.Add(record);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Error, msg, minProcess);
                        return false;
                    }
                    Log(enumOperatorState.Fail, enumMessageType.Normal, "几何面积计算完成！", minProcess);
                }
            }
            catch (Exception ex)
            {
                string msg = $"图层{layerName}几何面积计算异常，原因：{ex.Message}, 位置:{ex.StackTrace}";
                Log(enumOperatorState.Fail, enumMessageType.Error, $"图层{layerName}几何面积计算异常，原因：{ex.Message}, 位置:{ex.StackTrace}", minProcess);
                ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, msg);
                RecordCollection.Add(record);
                return false;
            }

            return true;
        }


        /// <summary>
        /// 图斑对应关系查找
        /// </summary>
        /// <param name="dataBasePathByCheck"></param>
        /// <param name="layerName"></param>
        /// <param name="fieldsByCheck"></param>
        /// <param name="dataBasePathByRelated"></param>
        /// <param name="buildingLayerName"></param>
        /// <param name="fieldsByBase"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void BaseAttributeCheck(string dataBasePathByCheck, string checkLayer, List<string> fieldsByCheck, string dataBasePathByBase, string baseLayer, List<string> fieldsByRelated, int minProcess, int maxProcess)
        {
            try
            {
                // Nothing runs, including the district filtering and the union, unless the
                // reference comparison is enabled.
                if (!CheckBuildingAreaEqual)
                    return;

                // The progress range is split into fifths. With 30..60, the stages report at 30,
                // 36, 42 and 48, and the output stage logs a fixed 80.
                int timeCost = (maxProcess - minProcess) / 5;
                using (var releaser = new ComReleaser())
                {
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始获取检查数据对应的本底数据...", minProcess);
                    bool isAllDataBase = false;
                    int xzqdm = 0;
                    // The first six characters of the check file name are read as a district code.
                    // A code ending in "00", or a file with only a four-digit numeric prefix, uses
                    // all reference data without filtering, as does a name without a numeric
                    // prefix.
                    string checkFileName = Path.GetFileNameWithoutExtension(dataBasePathByCheck);
                    // Example: a file name starting "210102" gives xzqdm 210102. Its fifth and
                    // sixth digits "02" are not "00", so the reference data is filtered. A name
                    // starting "210100" uses all reference data.
                    if (checkFileName.Length >= 6 && int.TryParse(checkFileName.Substring(0, 6), out xzqdm))
                    {
                        string xzqdmTemp = $"{xzqdm}";
                        isAllDataBase = xzqdmTemp.Substring(4, 2) == "00";
                    }
                    else if (checkFileName.Length >= 4 && int.TryParse(checkFileName.Substring(0, 4), out xzqdm))
                    {
                        isAllDataBase = true;
                    }
                    else
                    {
                        isAllDataBase = true;
                    }
                    List<string> gpLogList = new List<string>();
                    // Filtering also requires the reference layer to actually have XZQDMField,
                    // because the where clause compares that field with the code as a quoted
                    // string, for example XZQDM = '210102'.
                    if (!isAllDataBase && fieldsByRelated.Contains(XZQDMField))
                    {
                        Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始过滤本底数据...", minProcess);
                        gpLogList = new List<string>();
                        if (!GpTools.Select(
                            dataBasePathByBase,
                            baseLayer,
                            $"{XZQDMField} = '{xzqdm}'",
                            _outputTempBaseData,
                            $"base_{baseLayer}",
                            (s) => gpLogList.Add(s)))
                        {
                            gpLogList.ForEach(g => Log(enumOperatorState.Fail, enumMessageType.Normal, g, minProcess));
                            string msg = $"本底数据图层[{baseLayer}]导出异常，无法过滤本底数据将使用使用所有数据检查。";
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Error, msg, minProcess);
                        }
                        // From here on, the reference input is base_{layer} in the temporary
                        // geodatabase. This also changes the union output name and the FID_ field
                        // name that FindSpotRelation looks for.
                        dataBasePathByBase = _outputTempBaseData;
                        baseLayer = $"base_{baseLayer}";
                    }
                    minProcess = minProcess + timeCost;
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"图层{checkLayer}与图层{baseLayer}开始进行联合操作...", minProcess);
                    gpLogList.Clear();
                    // The union splits both layers into non-overlapping pieces. Each piece carries
                    // FID_{checkLayer} and FID_{baseLayer}, with -1 where the piece lies outside
                    // one input. FindSpotRelation builds all pair and area statistics from these
                    // pieces.
                    if (!GpTools.LayerUnion(
                        dataBasePathByCheck,
                        checkLayer,
                        "",
                        dataBasePathByBase,
                        baseLayer,
                        "",
                        _outputGeoData,
                        $"union_{baseLayer}",
                        (s) => gpLogList.Add(s)))
                    {
                        // A failed union ends the reference comparison with a result record. The
                        // remaining checks in Execute still run.
                        gpLogList.ForEach(g => Log(enumOperatorState.Fail, enumMessageType.Normal, g, maxProcess));
                        string msg = $"图层[{checkLayer}]和本底房产数据图层[{baseLayer}]联合操作失败，详情请查看日志。";
                        ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, msg);
                        RecordCollection.Add(record);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Error, msg, maxProcess);
                        return;
                    }

                    minProcess = minProcess + timeCost;
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始查找图斑对应关系...", minProcess);
                    // On failure, FindSpotRelation has already added its own result record, so
                    // this step just returns.
                    if (!FindSpotRelation(
                        checkLayer,
                        fieldsByCheck,
                        baseLayer,
                        fieldsByRelated,
                        out var spotRelationDic,
                        out var checkSpotAreaDic,
                        out var relatedSpotAreaDic,
                        out var checkSpotRelation,
                        out var buildingSpotRelation,
                        minProcess,
                        minProcess + timeCost))
                    {
                        return;
                    }

                    minProcess = minProcess + timeCost;
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始检查属性一致性...", minProcess);
                    // Keys are comma-joined check-feature ids, so all messages about the same
                    // feature or group collect under one entry. OutputErrorRecordShapePoint later
                    // places them.
                    var errorRecords = new Dictionary<string, ErrorrRecord>();
                    CheckSpotAndBuildingAreaEqual(
                        ref errorRecords,
                        spotRelationDic,
                        checkSpotAreaDic,
                        relatedSpotAreaDic,
                        checkSpotRelation,
                        buildingSpotRelation,
                        fieldsByCheck,
                        fieldsByRelated,
                        minProcess,
                        maxProcess
                        );
                    minProcess = minProcess + timeCost;
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始输出监测数据与本底房产数据面积一致性检查结果...", 80);
                    // Records are built only after all comparisons, because each needs the center
                    // points of the check features named in its key.
                    OutputErrorRecordShapePoint(errorRecords, dataBasePathByCheck, checkLayer, minProcess);
                }

            }
            catch (Exception ex)
            {
                string errorMsg = $"执行检查异常，原因：{ex.Message}, 位置:{ex.StackTrace}";
                Log(enumOperatorState.Fail, enumMessageType.Error, $"规则{CurrentCheckRule.Name}执行检查异常，原因：{ex.Message}, 位置:{ex.StackTrace}", maxProcess);
                ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                RecordCollection.Add(record);
            }
        }

        /// <summary>
        /// 查找对应图斑编号对应当时和相关的关系
        /// </summary>
        /// <param name="checkLayerName"></param>
        /// <param name="fieldsByCheck"></param>
        /// <param name="buildingLayerName"></param>
        /// <param name="fieldsByBase"></param>
        /// <param name="spotRelationDic">图斑对应关系</param>
        /// <param name="checkSpotAreaDic">当时图斑面积统计</param>
        /// <param name="relatedSpotAreaDic">相关图斑面积统计</param>
        /// <param name="checkSpotRelation">当时图斑对应的相关图斑</param>
        /// <param name="buildingSpotRelation">相关图斑对应的当时图斑</param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <param name="checkedIds">已经被检查过的图斑ID（1对多关系无需再进行二次检查）</param>
        /// <returns></returns>
        private bool FindSpotRelation(
            string checkLayerName,
            List<string> fieldsByCheck,
            string buildingLayerName,
            List<string> fieldsByBase,
            out Dictionary<string, SpotRelation> spotRelationDic,
            out Dictionary<int, double> checkSpotAreaDic,
            out Dictionary<int, double> relatedSpotAreaDic,
            out Dictionary<int, List<int>> checkSpotRelation,
            out Dictionary<int, List<int>> buildingSpotRelation,
            int minProcess,
            int maxProcess,
            List<int> checkedIds = null)
        {
            // All outputs are created before the try block, so callers receive empty dictionaries
            // even when the method fails.
            spotRelationDic = new Dictionary<string, SpotRelation>();
            checkSpotAreaDic = new Dictionary<int, double>();
            relatedSpotAreaDic = new Dictionary<int, double>();
            checkSpotRelation = new Dictionary<int, List<int>>();
            buildingSpotRelation = new Dictionary<int, List<int>>();
            // BaseAttributeCheck passes no list, so no check id is excluded by this filter.
            checkedIds = checkedIds ?? new List<int>();
            //1、统计关系字典
            Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始查找监测数据与本底房产数据（{buildingLayerName}）图斑对应关系...", minProcess);
            try
            {
                using (var releaser = new ComReleaser())
                {
                    // The union output name and its FID_ field names follow the layer names passed
                    // in, so they must match what BaseAttributeCheck passed to LayerUnion.
                    IFeatureClass featureClass = OpenFeatureClass(_outputGeoData, $"union_{buildingLayerName}", minProcess);
                    releaser.ManageLifetime(featureClass);
                    if (featureClass == null) return false;
                    int fid_checkLayerIndex = featureClass.FindField($"FID_{checkLayerName}");
                    int fid_buildingLayerIndex = featureClass.FindField($"FID_{buildingLayerName}");
                    IQueryFilter queryFilter = new QueryFilterClass();
                    // The height, building-area and unit-count fields are requested only in pairs,
                    // and only when both the check layer and the reference layer have them.
                    // Missing indexes stay -1 below and the values stay 0.
                    queryFilter.SubFields = $"FID_{checkLayerName},FID_{buildingLayerName},{featureClass.ShapeFieldName},{_prctagFieldName}";
                    if (fieldsByCheck.Contains(_heightFieldName) && fieldsByBase.Contains(GdFieldName))
                        queryFilter.SubFields = $"{queryFilter.SubFields},{_heightFieldName}, {GdFieldName}";
                    if (fieldsByCheck.Contains(_gbareaFieldName) && fieldsByBase.Contains(SareaBuildingFieldName))
                        queryFilter.SubFields = $"{queryFilter.SubFields},{_gbareaFieldName}, {SareaBuildingFieldName}";
                    if (fieldsByCheck.Contains(_setsFieldName) && fieldsByBase.Contains(TaoShu_qgFieldName))
                        queryFilter.SubFields = $"{queryFilter.SubFields},{_setsFieldName}, {TaoShu_qgFieldName}";
                    // The first pass keeps only pieces covered by both a check polygon and a
                    // reference polygon, that is, the actual intersections.
                    queryFilter.WhereClause = $"FID_{checkLayerName} <> -1 AND FID_{buildingLayerName} <> -1";
                    int checkHeightIndex = featureClass.FindField(_heightFieldName);
                    int bulidingHeightIndex = featureClass.FindField(GdFieldName);
                    int checkSareaIndex = featureClass.FindField(_gbareaFieldName);
                    int buildingSareaIndex = featureClass.FindField(SareaBuildingFieldName);
                    int checkSetsIndex = featureClass.FindField(_setsFieldName);
                    int buildingSetsIndex = featureClass.FindField(TaoShu_qgFieldName);
                    int tagFieldindex = featureClass.FindField(_prctagFieldName);
                    releaser.ManageLifetime(queryFilter);
                    IEnumerable<IFeature> features = featureClass.QueryFeature(queryFilter, false);
                    foreach (IFeature feature in features)
                    {
                        releaser.ManageLifetime(feature);
                        if (!int.TryParse($"{feature.Value[fid_checkLayerIndex]}", out int checkId))
                            continue;
                        if (!int.TryParse($"{feature.Value[fid_buildingLayerIndex]}", out int buildingId))
                            continue;
                        if (checkedIds.Contains(checkId))
                            continue;
                        // The piece's area is the size of the intersection between one check
                        // polygon and one reference polygon.
                        double shapeArea = ((IArea)feature.ShapeCopy).Area;
                        double checkHeight = 0.0d;
                        double buildingHeight = 0.0d;
                        double checkSarea = 0.0d;
                        double buildingSarea = 0.0d;
                        int checkSets = 0;
                        int buildingSets = 0;
                        if (checkHeightIndex > -1)
                            double.TryParse($"{feature.Value[checkHeightIndex]}", out checkHeight);
                        if (bulidingHeightIndex > -1)
                            double.TryParse($"{feature.Value[bulidingHeightIndex]}", out buildingHeight);
                        if (checkSareaIndex > -1)
                            double.TryParse($"{feature.Value[checkSareaIndex]}", out checkSarea);
                        if (buildingSareaIndex > -1)
                            double.TryParse($"{feature.Value[buildingSareaIndex]}", out buildingSarea);
                        if (checkSetsIndex > -1)
                            int.TryParse($"{feature.Value[checkSetsIndex]}", out checkSets);
                        if (buildingSetsIndex > -1)
                            int.TryParse($"{feature.Value[buildingSetsIndex]}", out buildingSets);
                        //1.1图斑对应关系
                        if (spotRelationDic.ContainsKey($"{checkId}&{buildingId}"))
                        {
                            spotRelationDic[$"{checkId}&{buildingId}"].ShapeAreaByInsert += shapeArea;
                        }
                        else
                        {
                            var value = new SpotRelation()
                            {
                                Id = checkId,
                                HeightByCheck = checkHeight,
                                SumAreaByCheck = checkSarea,
                                SetsByCheck = checkSets,
                                RelatedId = buildingId,
                                HeightByRelated = buildingHeight,
                                SumAreaByRelated = buildingSarea,
                                SetsByRelated = buildingSets,
                                TagValue = $"{feature.Value[tagFieldindex]}",
                                ShapeAreaByInsert = shapeArea
                            };
                            spotRelationDic.Add($"{checkId}&{buildingId}", value);
                        }
                        //1.2当时图斑对应相交图斑集合
                        if (checkSpotRelation.ContainsKey(checkId) && !checkSpotRelation[checkId].Contains(buildingId))
                        {
                            checkSpotRelation[checkId].Add(buildingId);
                        }
                        else if (!checkSpotRelation.ContainsKey(checkId))
                        {
                            checkSpotRelation.Add(checkId, new List<int>() { buildingId });
                        }
                        //1.3相关图斑对应相交图斑集合
                        if (buildingSpotRelation.ContainsKey(buildingId) && !buildingSpotRelation[buildingId].Contains(checkId))
                        {
                            buildingSpotRelation[buildingId].Add(checkId);
                        }
                        else if (!buildingSpotRelation.ContainsKey(buildingId))
                        {
                            buildingSpotRelation.Add(buildingId, new List<int>() { checkId });
                        }
                        // Total areas are started at 0 only for ids that have some overlap, so the
                        // second pass sums areas only for polygons that take part in a relation.
                        if (!checkSpotAreaDic.ContainsKey(checkId))
                        {
                            checkSpotAreaDic.Add(checkId, 0.0d);
                        }
                        if (!relatedSpotAreaDic.ContainsKey(buildingId))
                        {
                            relatedSpotAreaDic.Add(buildingId, 0.0d);
                        }
                    }
                    features = null;
                    //没有关系也统计面积
                    IQueryFilter queryFilter2 = new QueryFilterClass();
                    queryFilter2.SubFields = $"FID_{checkLayerName},FID_{buildingLayerName},{featureClass.ShapeFieldName}";
                    releaser.ManageLifetime(queryFilter2);
                    IEnumerable<IFeature> features2 = featureClass.QueryFeature(queryFilter2, true);
                    foreach (IFeature feature in features2)
                    {
                        releaser.ManageLifetime(feature);
                        // Unlike the first pass, the FID values are cast directly to int rather
                        // than parsed.
                        int checkId = (int)feature.Value[fid_checkLayerIndex];
                        int buildingId = (int)feature.Value[fid_buildingLayerIndex];
                        double shapeArea = ((IArea)feature.ShapeCopy).Area;
                        if (checkSpotAreaDic.ContainsKey(checkId))
                        {
                            checkSpotAreaDic[checkId] += shapeArea;
                        }
                        if (relatedSpotAreaDic.ContainsKey(buildingId))
                        {
                            relatedSpotAreaDic[buildingId] += shapeArea;
                        }
                    }
                    features2 = null;
                }
            }
            catch (Exception ex)
            {
                Log(enumOperatorState.Fail, enumMessageType.Error, $"查找监测数据与本底房产数据({buildingLayerName})图斑对应关系异常:{ex.Message}, 位置:{ex.StackTrace}", maxProcess);
                string errorMsg = $"查找监测数据与本底房产数据({buildingLayerName})图斑对应关系异常:{ex.Message}";
                ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                RecordCollection.Add(record);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 图斑面积检查，图斑相关值检查
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <returns></returns>
        private void CheckSpotAndBuildingAreaEqual(
            ref Dictionary<string, ErrorrRecord> errorRecords,
            Dictionary<string, SpotRelation> spotRelationDic,
            Dictionary<int, double> checkSpotAreaDic,
            Dictionary<int, double> relatedSpotAreaDic,
            Dictionary<int, List<int>> checkSpotRelation,
            Dictionary<int, List<int>> buildingSpotRelation,
            List<string> fieldsByCheck,
            List<string> fieldsByBase,
            int minProcess,
            int maxProcess)
        {
            Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始检查监测数据与本底房产数据图斑面积一致性...", minProcess);
            try
            {
                //1、找出1:n的关系;1:1的关系;n:1的关系点集合
                //1.1 找出1:n的关系的要素集合
                var oneToN = buildingSpotRelation.Where(v => v.Value.Count > 1);
                var checkIdsN1 = oneToN.ToList().SelectMany(v => v.Value);
                checkIdsN1 = checkIdsN1 ?? new List<int>();
                //1.2 找出1:1的关系的要素集合
                var nTo1 = checkSpotRelation.Where(v => v.Value != null && v.Value.Count == 1 && !checkIdsN1.Contains(v.Key));
                //1.3 找出n:1的关系的关系集合
                var nTo1_2 = checkSpotRelation.Where(v => v.Value != null && v.Value.Count > 1);
                List<string> checkedIds = new List<string>();
                foreach (var v in oneToN)
                {
                    // For groups, the reference id is passed in the checkId position and the check
                    // ids as the related list, with isN1 true. CheckAreaAndSets reverses the key
                    // order to match.
                    CheckAreaAndSets(ref errorRecords, v.Key, v.Value, true,
                        spotRelationDic, checkSpotAreaDic, relatedSpotAreaDic,
                        fieldsByCheck, fieldsByBase, ref checkedIds
                        );
                }
                foreach (var v in nTo1)
                {
                    CheckAreaAndSets(ref errorRecords, v.Key, v.Value, false,
                       spotRelationDic, checkSpotAreaDic, relatedSpotAreaDic,
                       fieldsByCheck, fieldsByBase, ref checkedIds
                       );
                }
                foreach (var v in nTo1_2)
                {
                    CheckAreaAndSets(ref errorRecords, v.Key, v.Value, false,
                      spotRelationDic, checkSpotAreaDic, relatedSpotAreaDic,
                      fieldsByCheck, fieldsByBase, ref checkedIds
                      );
                }
                // The queries above are deferred LINQ over these dictionaries, so clearing must
                // wait until all three loops have run. The caller's dictionaries are emptied as
                // well, since the same instances are passed in.
                buildingSpotRelation.Clear();
                spotRelationDic.Clear();
                checkSpotAreaDic.Clear();
                relatedSpotAreaDic.Clear();
                checkSpotRelation.Clear();
                oneToN = null;
                nTo1 = null;
                nTo1_2 = null;
                checkIdsN1 = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                Log(enumOperatorState.Fail, enumMessageType.Error, $"检查监测数据与本底房产数据图斑面积一致性异常:{ex.Message}, 位置:{ex.StackTrace}", maxProcess);
                string errorMsg = $"检查监测数据与本底房产数据图斑面积一致性异常:{ex.Message}";
                ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                RecordCollection.Add(record);
            }
        }

        /// <summary>
        /// 图斑属性值检查：面积（1:1;1:N）、高度（1:1;1:N）
        /// </summary>
        /// <param name="errorRecords"></param>
        /// <param name="checkId"></param>
        /// <param name="relatedId"></param>
        /// <param name="isN1">判断一对多，多对一</param>
        /// <param name="spotRelationDic"></param>
        /// <param name="checkSpotAreaDic"></param>
        /// <param name="relatedSpotAreaDic"></param>
        /// <param name="fieldsByCheck"></param>
        /// <param name="fieldsByBase"></param>
        /// <param name="checkedIds"></param>
        /// <returns></returns>
        private Dictionary<int, string> CheckAreaAndSets(
            ref Dictionary<string, ErrorrRecord> errorRecords,
            int checkId, List<int> relatedId, bool isN1,
            Dictionary<string, SpotRelation> spotRelationDic,
            Dictionary<int, double> checkSpotAreaDic, Dictionary<int, double> relatedSpotAreaDic,
            List<string> fieldsByCheck, List<string> fieldsByBase,
            ref List<string> checkedIds)
        {
            var resultChecks = new Dictionary<int, string>();
            double checkSumArea = 0;//检查数据面积合计值
            double relatedSumArea = 0;//相关数据面积合计值
            double checkHeight = 0;//检查数据高度
            double relatedHeight = 0;//相关数据高度
            int checkSets = 0;//检查数据套数
            int relatedSets = 0;//相关数据套数
            string tagValue = "";//属性来源标记
            var existIds = new List<int>();
            foreach (var vId in relatedId)
            {
                SpotRelation spotRelation;
                // In group mode, checkId holds the reference id and vId a check id, so the pair
                // key is built as "vId&checkId" and the area dictionaries are indexed the other
                // way round.
                if (isN1)
                {
                    spotRelation = spotRelationDic[$"{vId}&{checkId}"];
                    //处理边界误叠套问题------以大拆小中占单个小图斑超过0.3% 0.3是常规值，可配合关系容差值同时调整
                    if (spotRelation.ShapeAreaByInsert / checkSpotAreaDic[vId] < SpotRelationProportionThreshold
                        && spotRelation.ShapeAreaByInsert / relatedSpotAreaDic[checkId] < SpotRelationProportionThreshold)
                        continue;
                    existIds.Add(vId);
                    // Group mode adds up the building areas of the check polygons that share one
                    // reference building. Example: 400 + 600 = 1000 against reference 1000 is
                    // equal. The reference area is assigned, not summed. Height, units and tag
                    // come from the last kept pair.
                    checkSumArea += spotRelation.SumAreaByCheck;
                    relatedSumArea = spotRelation.SumAreaByRelated;
                    checkHeight = spotRelation.HeightByCheck;
                    relatedHeight = spotRelation.HeightByRelated;
                    checkSets = spotRelation.SetsByCheck;
                    relatedSets = spotRelation.SetsByRelated;
                    tagValue = spotRelation.TagValue;
                }
                else
                {
                    spotRelation = spotRelationDic[$"{checkId}&{vId}"];
                    if (spotRelation.ShapeAreaByInsert / relatedSpotAreaDic[vId] < SpotRelationProportionThreshold
                        && spotRelation.ShapeAreaByInsert / checkSpotAreaDic[checkId] < SpotRelationProportionThreshold)
                        continue;
                    existIds.Add(vId);
                    // The other mode keeps the single check polygon's area and adds up the
                    // reference areas it overlaps. Height, units and tag again come from the last
                    // kept pair.
                    checkSumArea = spotRelation.SumAreaByCheck;
                    relatedSumArea += spotRelation.SumAreaByRelated;
                    checkHeight = spotRelation.HeightByCheck;
                    relatedHeight = spotRelation.HeightByRelated;
                    checkSets = spotRelation.SetsByCheck;
                    relatedSets = spotRelation.SetsByRelated;
                    tagValue = spotRelation.TagValue;
                }
            }
            // If every pair fell below the overlap threshold, nothing is compared for this
            // polygon.
            if (existIds.Count < 1)
                return resultChecks;
            //1、面积属性检查
            string checkIdStr = isN1 ? existIds.Count > 3 ? $"{string.Join(",", existIds.GetRange(0, 3))}..." : $"{string.Join(",", existIds)}" : $"{checkId}";
            checkIdStr = checkIdStr.Contains(",") ? $"({checkIdStr})" : checkIdStr;
            string relatedIdStr = isN1 ? $"{checkId}" : existIds.Count > 3 ? $"{string.Join(",", existIds.GetRange(0, 3))}..." : $"{string.Join(",", existIds)}";
            relatedIdStr = relatedIdStr.Contains(",") ? $"({relatedIdStr})" : relatedIdStr;
            // Prevents the same check polygon or group from being reported again when it is
            // reached from another relation list.
            if (checkedIds.Contains(checkIdStr))
                return resultChecks;
            checkedIds.Add(checkIdStr);

            // The area comparison needs both area fields. It is also skipped when the reference
            // total is -1 or less.
            if (fieldsByCheck.Contains(_gbareaFieldName) && fieldsByBase.Contains(SareaBuildingFieldName) && relatedSumArea > -1)
            {
                if (Math.Abs(checkSumArea - relatedSumArea) <= AreaThreshold)
                {
                    GbareaEqualBase.Add(checkIdStr);
                }
                // With DataFromValue blank, any difference beyond AreaThreshold is reported.
                // Otherwise it is reported only when PRCTAG claims the building area came from
                // that source, for example when it contains "33".
                if ((string.IsNullOrWhiteSpace(DataFromValue) && Math.Abs(checkSumArea - relatedSumArea) > AreaThreshold)
                    || (!string.IsNullOrWhiteSpace(DataFromValue) && TagValueContains(tagValue, DataFromValue, GbareaContentTag) && Math.Abs(checkSumArea - relatedSumArea) > AreaThreshold))
                {
                    string errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{checkIdStr}建筑总面积({Math.Round(checkSumArea, 3)})与本底房产数据要素{relatedIdStr}({Math.Round(relatedSumArea, 3)})相差{Math.Round(Math.Abs(checkSumArea - relatedSumArea), 3)}。";
                    // Group errors are keyed by all kept check ids, not the shortened display
                    // string, so OutputErrorRecordShapePoint can find every member's geometry.
                    var errorKeys = isN1 ? new List<int>(existIds) : new List<int> { checkId };
                    if (errorRecords.ContainsKey(string.Join(",", errorKeys)))
                    {
                        errorRecords[string.Join(",", errorKeys)].Messages.Add(errorMsg);
                    }
                    else
                    {
                        errorRecords.Add(string.Join(",", errorKeys), new ErrorrRecord(errorKeys, new List<string> { errorMsg }));
                    }
                }

                // The reverse case: the areas agree, yet PRCTAG does not name the source, so the
                // source tag is reported as wrong.
                if (CheckDataFromValue && Math.Abs(checkSumArea - relatedSumArea) <= AreaThreshold && !TagValueContains(tagValue, DataFromValue, GbareaContentTag))
                {
                    string errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{checkIdStr}建筑总面积({Math.Round(checkSumArea, 3)})与本底房产数据要素{relatedIdStr}({Math.Round(relatedSumArea,3)})一致，属性数据来源错为“{tagValue}”。";
                    var errorKeys = isN1 ? new List<int>(existIds) : new List<int> { checkId };
                    if (errorRecords.ContainsKey(string.Join(",", errorKeys)))
                    {
                        errorRecords[string.Join(",", errorKeys)].Messages.Add(errorMsg);
                    }
                    else
                    {
                        errorRecords.Add(string.Join(",", errorKeys), new ErrorrRecord(errorKeys, new List<string> { errorMsg }));
                    }
                }
            }
            //3、高度属性检查
            if (fieldsByCheck.Contains(_heightFieldName) && fieldsByBase.Contains(GdFieldName))
            {
                // Same rule as for area, using HeightContentTag. With defaults, a height
                // difference above HeightThreshold is reported only when PRCTAG contains "13".
                if ((string.IsNullOrWhiteSpace(DataFromValue) && Math.Abs(checkHeight - relatedHeight) > HeightThreshold)
                    || (!string.IsNullOrWhiteSpace(DataFromValue) && TagValueContains(tagValue, DataFromValue, HeightContentTag) && Math.Abs(checkHeight - relatedHeight) > HeightThreshold))
                {
                    string errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{checkIdStr}建筑高度{Math.Round(checkHeight, 3)}与本底房产数据要素{relatedIdStr}{Math.Round(relatedHeight, 3)}相差{Math.Round(Math.Abs(checkHeight - relatedHeight), 3)}。";
                    var errorKeys = isN1 ? new List<int>(existIds) : new List<int> { checkId };
                    if (errorRecords.ContainsKey(string.Join(",", errorKeys)))
                    {
                        errorRecords[string.Join(",", errorKeys)].Messages.Add(errorMsg);
                    }
                    else
                    {
                        errorRecords.Add(string.Join(",", errorKeys), new ErrorrRecord(errorKeys, new List<string> { errorMsg }));
                    }
                }

                // Heights agree within tolerance but the tag lacks the height source, so the tag
                // is reported as wrong.
                if (CheckDataFromValue && Math.Abs(checkHeight - relatedHeight) <= HeightThreshold && !TagValueContains(tagValue, DataFromValue, HeightContentTag))
                {
                    string errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{checkIdStr}建筑高度({Math.Round(checkHeight, 3)})与本底房产数据要素{relatedIdStr}({Math.Round(relatedHeight,3)})一致，属性数据来源错为“{tagValue}”。";
                    var errorKeys = isN1 ? new List<int>(existIds) : new List<int> { checkId };
                    if (errorRecords.ContainsKey(string.Join(",", errorKeys)))
                    {
                        errorRecords[string.Join(",", errorKeys)].Messages.Add(errorMsg);
                    }
                    else
                    {
                        errorRecords.Add(string.Join(",", errorKeys), new ErrorrRecord(errorKeys, new List<string> { errorMsg }));
                    }
                }
            }
            //4、套数属性检查
            var attributeIgnoreValues = _attributeIgnoreValue.Contains(";") ? _attributeIgnoreValue.Split(';').ToList() : _attributeIgnoreValue.Split('；').ToList();
            if (!attributeIgnoreValues.Contains($"{checkSets}") && fieldsByCheck.Contains(_setsFieldName) && fieldsByBase.Contains(TaoShu_qgFieldName))
            {
                // Unit counts are integers and are compared exactly, with no tolerance. Any
                // difference is a mismatch when the source rule applies.
                if ((string.IsNullOrWhiteSpace(DataFromValue) && checkSets != relatedSets)
                    || (!string.IsNullOrWhiteSpace(DataFromValue) && TagValueContains(tagValue, DataFromValue, SetsContentTag) && checkSets != relatedSets))
                {
                    string errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{checkIdStr}房屋套数({checkSets})与本底房产数据要素{relatedIdStr}({relatedSets})不一致。";
                    var errorKeys = isN1 ? new List<int>(existIds) : new List<int> { checkId };
                    if (errorRecords.ContainsKey(string.Join(",", errorKeys)))
                    {
                        errorRecords[string.Join(",", errorKeys)].Messages.Add(errorMsg);
                    }
                    else
                    {
                        errorRecords.Add(string.Join(",", errorKeys), new ErrorrRecord(errorKeys, new List<string> { errorMsg }));
                    }
                }

                // Equal unit counts with a tag lacking the units source are reported as a wrong
                // source.
                if (CheckDataFromValue && checkSets == relatedSets && !TagValueContains(tagValue, DataFromValue, SetsContentTag))
                {
                    string errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{checkIdStr}房屋套数({checkSets})与本底房产数据要素{relatedIdStr}({relatedSets})一致，属性数据来源错为“{tagValue}”。";
                    var errorKeys = isN1 ? new List<int>(existIds) : new List<int> { checkId };
                    if (errorRecords.ContainsKey(string.Join(",", errorKeys)))
                    {
                        errorRecords[string.Join(",", errorKeys)].Messages.Add(errorMsg);
                    }
                    else
                    {
                        errorRecords.Add(string.Join(",", errorKeys), new ErrorrRecord(errorKeys, new List<string> { errorMsg }));
                    }
                }
            }
            return resultChecks;
        }

        /// <summary>
        /// 判断属性来源标记字段
        /// </summary>
        /// <param name="tagValue"></param>
        /// <param name="tagValuesStr"></param>
        /// <param name="contentTag"></param>
        /// <returns></returns>
        private bool TagValueContains(string tagValue, string tagValuesStr, string contentTag)
        {
            // Both the source list and the tag use a plain substring test. Example: tagValuesStr
            // "3;5" with contentTag "4" returns true if the tag contains "43" or "45" anywhere.
            var tagValues = tagValuesStr.Contains(';') ? tagValuesStr.Split(';') : tagValuesStr.Split('；');
            foreach (var value in tagValues)
            {
                if (tagValue.Contains($"{contentTag}{value}"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 输出属性不一致点要素
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="errorRecords"></param>
        private void OutputErrorRecordShapePoint(Dictionary<string, ErrorrRecord> errorRecords, string dataPath, string layerName, int minProcess)
        {
            // No errors from the reference comparison means there is no need to reopen and scan
            // the check layer.
            if (errorRecords.Count < 1)
                return;
            //1、计算中心点
            using (var releaser = new ComReleaser())
            {
                IFeatureClass featureClass = OpenFeatureClass(dataPath, layerName, minProcess);
                releaser.ManageLifetime(featureClass);
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.SubFields = $"{featureClass.OIDFieldName}, {featureClass.ShapeFieldName}";
                releaser.ManageLifetime(queryFilter);
                // Every check feature is scanned once. Each one is matched against the error keys
                // that contain its OID.
                IEnumerable<IFeature> features = featureClass.QueryFeature(queryFilter, true);
                foreach (var feature in features)
                {
                    releaser.ManageLifetime(feature);
                    string id = $"{feature.OID}";
                    // Keys are split on commas so that id 9 matches the group key "4,9,11,15" but
                    // not "19".
                    var keys = errorRecords.Keys.Where(v => v.Split(',').ToList().Contains(id)).ToList();
                    if (!keys.Any() || feature.Shape == null || feature.Shape.IsEmpty)
                        continue;

                    IPoint centerPoint = GetGeometryCenter(feature.ShapeCopy);
                    releaser.ManageLifetime(centerPoint);

                    if (centerPoint == null)
                        continue;
                    keys.ForEach(v =>
                    {
                        var pointTemp = new Point(centerPoint.X, centerPoint.Y);
                        // Center points closer than 0.00001 in both X and Y count as the same and
                        // are stored only once.
                        if (errorRecords[v].CenterPoints.FindIndex(p => Math.Abs(p.X - pointTemp.X) < 0.00001 && Math.Abs(p.Y - pointTemp.Y) < 0.00001) < 0)
                        {
                            errorRecords[v].CenterPoints.Add(pointTemp);
                        }
                    });
                }

                //2、输出中心点
                foreach (var temp in errorRecords.Values)
                {
                    // Records with no located feature are written without geometry. Records with
                    // several points get a new multipoint per message. A single point is shared by
                    // all of that entry's messages.
                    if (temp.CenterPoints.Count < 1)
                    {
                        temp.Messages.ForEach(v =>
                        {
                            ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, v);
                            RecordCollection.Add(res);
                        });
                    }
                    else if (temp.CenterPoints.Count > 1)
                    {
                        temp.Messages.ForEach(v =>
                        {
                            MultipointClass multipointClass = new MultipointClass();
                            temp.CenterPoints.ForEach(p =>
                            {
                                IPoint point = new PointClass();
                                point.PutCoords(p.X, p.Y);
                                multipointClass.AddPoint(point);
                            });
                            ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, v, 0, multipointClass);
                            RecordCollection.Add(res);
                        });
                    }
                    else
                    {
                        IPoint centerPoint = new PointClass();
                        centerPoint.PutCoords(temp.CenterPoints[0].X, temp.CenterPoints[0].Y);
                        temp.Messages.ForEach(v =>
                        {
                            ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, v, 0, centerPoint);
                            RecordCollection.Add(res);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 建筑总面积估算值检查（（高度/3) *  占地面积）
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckEstimateValueOrLogic(string dataBasePath, string layerName, List<string> fieldsByCheck, int minProcess, int maxProcess)
        {
            try
            {
                // The whole method, including the CZZZA lookup, is skipped when the switch is off.
                if (!CheckEstimateOrLogicAttribute)
                    return;

                #region 逻辑关系检查
                // The logic checks need all seven area and unit fields. If any is missing, the
                // method reports and returns, which also skips the estimate check.
                if (!fieldsByCheck.Contains(_gbareaFieldName) 
                    || !fieldsByCheck.Contains(_fareaFieldName)
                    || !fieldsByCheck.Contains(_setsFieldName)
                    || !fieldsByCheck.Contains(_sets_spzfFieldName)
                    || !fieldsByCheck.Contains(_sets_bzxzfFieldName) 
                    || !fieldsByCheck.Contains(_gbarea_spzfFieldName) 
                    || !fieldsByCheck.Contains(_gbarea_bzxzfFieldName))
                {
                    string errorMsg = $"属性值逻辑一致性检查失败，图层{layerName}未包含字段{_gbareaFieldName}、{_fareaFieldName}、{_setsFieldName}、{_sets_spzfFieldName}、{_sets_bzxzfFieldName}、{_gbarea_spzfFieldName}、{_gbarea_bzxzfFieldName}，无法进行检查。";
                    Log(enumOperatorState.Fail, enumMessageType.Error, errorMsg, maxProcess);
                    ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                    RecordCollection.Add(res);
                    return;
                }
                #endregion

                #region 估算值检查
                // The estimate check also needs HEIGHT and PRCTAG. Missing them ends the method
                // after the field tests above have passed.
                if (!fieldsByCheck.Contains(_gbareaFieldName)
                    || !fieldsByCheck.Contains(_heightFieldName)
                    || !fieldsByCheck.Contains(_prctagFieldName)
                    || !fieldsByCheck.Contains(_fareaFieldName))
                {
                    string errorMsg = $"建筑总面积估算值检查失败，图层{layerName}未包含字段{_gbareaFieldName}、{_heightFieldName}、{_prctagFieldName}、{_fareaFieldName}，无法进行检查。";
                    Log(enumOperatorState.Fail, enumMessageType.Error, errorMsg, maxProcess);
                    ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                    RecordCollection.Add(res);
                    return;
                }
                #endregion
                // If the CZZZA layer cannot be opened or the spatial query fails, the logic and
                // estimate checks are both skipped. OpenFeatureClass or the query code has already
                // added a result record.
                if (!GetFeatureIdInCZZZA(dataBasePath, layerName, minProcess, out List<string> featureIds))
                    return;
                using (var releaser = new ComReleaser())
                {
                    IFeatureClass featureClass = OpenFeatureClass(dataBasePath, layerName, minProcess);
                    if (featureClass == null)
                        return;
                    releaser.ManageLifetime(featureClass);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    releaser.ManageLifetime(queryFilter);
                    queryFilter.SubFields = $"{featureClass.OIDFieldName},{featureClass.ShapeFieldName},{_gbareaFieldName},{_heightFieldName},{_prctagFieldName},{_fareaFieldName},{_setsFieldName},{_sets_spzfFieldName},{_sets_bzxzfFieldName},{_gbarea_spzfFieldName},{_gbarea_bzxzfFieldName}";
                    IEnumerable<IFeature> features = featureClass.QueryFeature(queryFilter, false);
                    int gbareaFieldIndex =featureClass.FindField(_gbareaFieldName);
                    int heightFieldIndex = featureClass.FindField(_heightFieldName);
                   int prctagFieldIndex = featureClass.FindField(_prctagFieldName);
                    int fareaFieldIndex = featureClass.FindField(_fareaFieldName);
                    int setsFieldIndex = featureClass.FindField(_setsFieldName);
                    int sets_spzfFieldIndex = featureClass.FindField(_sets_spzfFieldName);
                    int sets_bzxzfFieldIndex = featureClass.FindField(_sets_bzxzfFieldName);
                    int gbarea_spzfFieldIndex = featureClass.FindField(_gbarea_spzfFieldName);
                    int gbarea_bzxzfFieldIndex = featureClass.FindField(_gbarea_bzxzfFieldName);
                    foreach (IFeature feature in features)
                    {
                        // Null or non-numeric values parse as 0, so an empty GBAREA counts as zero
                        // building area in every comparison below.
                        double.TryParse($"{feature.Value[gbareaFieldIndex]}",out double gbarea);
                        double.TryParse($"{feature.Value[heightFieldIndex]}", out double height);
                        double.TryParse($"{feature.Value[fareaFieldIndex]}", out double farea);
                        double.TryParse($"{feature.Value[setsFieldIndex]}", out double sets);
                        double.TryParse($"{feature.Value[sets_spzfFieldIndex]}", out double sets_spzf);
                        // Optional sub-totals holding the ignore value count as 0. Example:
                        // SETS_SPZF -9999 formats as "-9999", equals the ignore value and becomes
                        // 0.
                        sets_spzf= $"{sets_spzf}".Equals(_attributeIgnoreValue) ? 0 : sets_spzf;//由于可选填忽略缺省值
                        double.TryParse($"{feature.Value[sets_bzxzfFieldIndex]}", out double sets_bzxzf);
                        sets_bzxzf = $"{sets_bzxzf}".Equals(_attributeIgnoreValue) ? 0 : sets_bzxzf;//由于可选填忽略缺省值
                        double.TryParse($"{feature.Value[gbarea_spzfFieldIndex]}", out double gbarea_spzf);
                        gbarea_spzf= $"{gbarea_spzf}".Equals(_attributeIgnoreValue) ? 0 : gbarea_spzf;//由于可选填忽略缺省值
                        double.TryParse($"{feature.Value[gbarea_bzxzfFieldIndex]}", out double gbarea_bzxzf);
                        gbarea_bzxzf = $"{gbarea_bzxzf}".Equals(_attributeIgnoreValue) ? 0 : gbarea_bzxzf;//由于可选填忽略缺省值
                        string prctag = $"{feature.Value[prctagFieldIndex]}";
                        IPoint point = GetGeometryCenter(feature.Shape);

                        // Integer truncation gives the storey count used by both the logic and
                        // estimate rules. Height 7.5 gives 2, and height 5.9 gives 1.
                        int read = (int)(height / 3);
                        #region 逻辑
                        //1-孤立属性检查：占地面积<建筑总面积
                        if (read > 1 && farea > gbarea)
                        {
                            ICheckRecord res1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, $"图层[{layerName}]要素{feature.OID}占地面积({farea})大于建筑总面积({gbarea})。", 0, point);
                            RecordCollection.Add(res1);
                        }
                        //2-属性间检查总套数=商品房套数+保障性套数
                        double checkSets = farea * 0.6;
                        if (read < 2 && checkSets > gbarea)
                        {
                            ICheckRecord res1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, $"图层[{layerName}]要素{feature.OID}占地面积({farea}*0.6)大于建筑总面积({gbarea})。", 0, point);
                            RecordCollection.Add(res1);
                        }
                        // The units rule applies only to features within CZZZA whose total is not
                        // the ignore value. Example: SETS 10, SETS_SPZF -9999 (counted as 0),
                        // SETS_BZXZF 4 gives 10 ≠ 4, which is reported.
                        if (featureIds.Contains($"{feature.OID}") && !$"{sets}".Equals(_attributeIgnoreValue) && sets != (sets_spzf + sets_bzxzf))
                        {
                            ICheckRecord res2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, $"图层[{layerName}]要素{feature.OID}房屋套数({sets})和商品住房套数({sets_spzf})+保障住房套数({sets_bzxzf})不一致。", 0, point);
                            RecordCollection.Add(res2);
                        }
                        //3-属性间检查总面积≥商品房面积+保障房面积
                        if ((gbarea_spzf + gbarea_bzxzf) > gbarea)
                        {
                            ICheckRecord res3 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, $"图层[{layerName}]要素{feature.OID}商品住房面积({gbarea_spzf})+保障性住房面积({gbarea_bzxzf})大于建筑总面积({gbarea})。", 0, point);
                            RecordCollection.Add(res3);
                        }
                        #endregion

                        //4-估算值检查
                        double esArea = (int)(height / 3) < 1 ? farea : (int)(height / 3) * farea;
                        double differenceValue = Math.Abs(gbarea - esArea);
                        bool isSame = differenceValue < AreaThreshold;
                        // A mismatch is reported only when PRCTAG claims the area is an estimate,
                        // which with defaults means it contains "34".
                        if (!isSame && TagValueContains(prctag, DataFromValueByEstimate, GbareaContentTag))
                        {
                            ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, $"图层[{layerName}]要素{feature.OID}建筑总面积估算值({gbarea})与实际({esArea})相差{Math.Round(differenceValue,3)}。", 0, point);
                            RecordCollection.Add(res);
                        }
                        // A matching estimate without the estimate tag is reported, unless this
                        // OID already matched the reference data in CheckAreaAndSets, since its
                        // value is then explained by the reference source.
                        if (CheckDataFromValueByEstimate
                            && !GbareaEqualBase.Contains($"{feature.OID}")
                            && isSame
                            && !TagValueContains(prctag, DataFromValueByEstimate, GbareaContentTag))
                        {
                            ICheckRecord res = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Check, enumFaultType.Unknown, $"图层[{layerName}]要素{feature.OID}建筑总面积估算值({gbarea})与实际({esArea})一致，属性来源标记错为“{prctag}”。", 0, point);
                            RecordCollection.Add(res);
                        }
                        ComReleaser.ReleaseCOMObject(feature);
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = $"建筑总面积估算值检查异常，原因：{ex.Message}, 位置:{ex.StackTrace}";
                Log(enumOperatorState.Fail, enumMessageType.Error, $"建筑总面积估算值检查异常，原因：{ex.Message}, 位置:{ex.StackTrace}", maxProcess);
                ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                RecordCollection.Add(record);
            }
        }

        /// <summary>
        /// 获得图层在CZZZA图层内的要素Id
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="minProcess"></param>
        /// <param name="featureIds"></param>
        /// <returns></returns>
        private bool GetFeatureIdInCZZZA(string databasePath, string layerName, int minProcess, out List<string> featureIds)
        {
            featureIds = new List<string>();
            using (var releaser = new ComReleaser())
            {
                IFeatureClass featureClass = OpenFeatureClass(databasePath, layerName, minProcess);
                if (featureClass == null)
                    return false;
                // CZZZA must be in the same database as the check layer. If it is absent,
                // OpenFeatureClass records that and the method returns false.
                IFeatureClass simpleFeatureClass = OpenFeatureClass(databasePath, CZZZALayer, minProcess);
                if (simpleFeatureClass == null)
                    return false;
                IQueryFilter queryFilter = new QueryFilterClass();
                // The condition holds for every row, so featureCount is the full feature count
                // that chooses between the two query methods.
                queryFilter.WhereClause = $"{featureClass.OIDFieldName} is not null";
                releaser.ManageLifetime(queryFilter);
                var featureCount = featureClass.FeatureCount(queryFilter);
                // Below 10000 features, a layer query selects features within CZZZA, as the
                // spatial join with Within does for larger layers.
                if (featureCount < 10000)
                {
                    IFeatureLayer sourceLayer = new FeatureLayerClass();
                    sourceLayer.FeatureClass = featureClass;
                    releaser.ManageLifetime(sourceLayer);
                    IFeatureLayer simpleLayer = new FeatureLayerClass();
                    simpleLayer.FeatureClass = simpleFeatureClass;
                    releaser.ManageLifetime(simpleLayer);
                    IQueryByLayer queryByLayer = new QueryByLayerClass();
                    queryByLayer.FromLayer = sourceLayer;
                    queryByLayer.ByLayer = simpleLayer;
                    // ContainedBy selects check features that lie inside a CZZZA feature, the same
                    // relation the spatial join uses with Within.
                    queryByLayer.LayerSelectionMethod = esriLayerSelectionMethod.esriLayerSelectContainedBy;
                    queryByLayer.UseSelectedFeatures = false;
                    queryByLayer.ResultType = esriSelectionResultEnum.esriSelectionResultNew;
                    releaser.ManageLifetime(queryByLayer);
                    ISelectionSet selectionSet = queryByLayer.Select();
                    releaser.ManageLifetime(selectionSet);
                    IEnumIDs ids = selectionSet.IDs;
                    releaser.ManageLifetime(ids);
                    int temp = -1;
                    // IEnumIDs.Next returns -1 after the last id, which ends the loop.
                    while ((temp = ids.Next()) >= 0)
                    {
                        featureIds.Add($"{temp}");
                    }
                    return true;
                }

                string outputPath = $"spatialJoin_{layerName}_{CZZZALayer}";
                List<string> gpLogList = new List<string>();
                // The join writes its output into its own temporary geodatabase. Tool messages are
                // logged only on failure.
                if (!GpTools.SpatialJoin(
                    featureClass,
                    simpleFeatureClass,
                    false,
                    true,
                    EnumSpatialJoinRelation.Within,
                    _outputTempBaseDataBySpatialJoin,
                    $"spatialJoin_{layerName}_{CZZZALayer}",
                    (s) => gpLogList.Add(s),
                    -1d))
                {
                    string msg = $"图层[{layerName}]和图层[{CZZZALayer}]空间关系查询异常，详情请查看日志。";
                    ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, msg);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Error, msg, minProcess);
                    gpLogList.ForEach(g => Log(enumOperatorState.Fail, enumMessageType.Error, g, minProcess));
                    return false;
                }
                IFeatureClass outputFeatureClass = OpenFeatureClass(_outputTempBaseDataBySpatialJoin, outputPath, minProcess);
                if (outputFeatureClass == null)
                    return false;
                // Rows whose JOIN_FID is -1 found no containing CZZZA feature. TARGET_FID is the
                // original OID of the check feature, which CheckEstimateValueOrLogic compares as a
                // string.
                queryFilter.WhereClause = "JOIN_FID <> -1";
                queryFilter.SubFields = "TARGET_FID,JOIN_FID";
                IFeatureCursor cursor = outputFeatureClass.Search(queryFilter, true);
                releaser.ManageLifetime(cursor);
                int outPutIndex = outputFeatureClass.FindField("TARGET_FID");
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    featureIds.Add($"{feature.Value[outPutIndex]}");
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 输出信息
        /// </summary>
        /// <param name="ruleName"></param>
        private void OutMsg(string ruleName)
        {
            // A rule that produced no records at all, including one that stopped early without
            // recording anything, still gets a "no errors" result.
            if (RecordCollection.RecordCount == 0)
            {
                ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Result, enumFaultType.Unknown, "没有错误。");
                RecordCollection.Add(record);
            }

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Normal, $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
            // Records are written once per rule and then cleared, so the next rule starts with an
            // empty collection.
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.Normal, $"完成{ruleName}的执行。", 100);
        }

        #region 工具函数
        /// <summary>
        /// 数据打开
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layer"></param>
        /// <param name="minProcess"></param>
        /// <param name="extraErrorMsg"></param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "")
        {
            using (var releaser = new ComReleaser())
            {
                // The workspace factory is chosen from the path, so the same call opens file
                // geodatabases, personal geodatabases and shapefile folders.
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                IWorkspace workspace = workspaceFactory.OpenWorkspace(dataBasePath);
                IFeatureWorkspace featureWorkspace = workspace as IFeatureWorkspace;
                if (featureWorkspace == null)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Error, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", minProcess);
                    ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！");
                    RecordCollection.Add(record);
                    return null;
                }
                // The workspace and factory are released when this method returns. The returned
                // feature class belongs to the caller, and each caller registers it with its own
                // releaser.
                releaser.ManageLifetime(workspace);
                releaser.ManageLifetime(workspaceFactory);
                releaser.ManageLifetime(featureWorkspace);
                // A blank layer name or a missing feature class adds a result record and returns
                // null. Callers return on null without adding another record.
                if (string.IsNullOrWhiteSpace(layer) || !workspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Exception, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", minProcess);
                    ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。");
                    RecordCollection.Add(record);
                    return null;
                }
                IFeatureClass featureClass = featureWorkspace.OpenFeatureClass(layer);
                return featureClass;
            }
        }

        /// <summary>
        /// 拷贝文件夹
        /// </summary>
        /// <param name="sourceDirPath"></param>
        /// <param name="saveDirPath"></param>
        public static void CopyDirectory(string sourceDirPath, string saveDirPath)
        {
            // The copy is recursive. Files already present in the target are skipped rather than
            // overwritten, even though File.Copy is called with overwrite enabled.
            if (!Directory.Exists(saveDirPath))
            {
                Directory.CreateDirectory(saveDirPath);
            }
            string[] files = Directory.GetFiles(sourceDirPath);
            foreach (string file in files)
            {
                string pFilePath = saveDirPath + "\\" + Path.GetFileName(file);
                if (File.Exists(pFilePath))
                    continue;
                File.Copy(file, pFilePath, true);
            }
            string[] directorys = Directory.GetDirectories(sourceDirPath);
            foreach (string directory in directorys)
            {
                CopyDirectory(directory, saveDirPath + "\\" + Path.GetFileName(directory));
            }
        }

        /// <summary>
        /// 插入字段
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldType"></param>
        /// <param name="fieldAliasName"></param>
        public static void InsertField(IFeatureClass featureClass, string fieldName, esriFieldType fieldType, string fieldAliasName = "")
        {
            using (var releaser = new ComReleaser())
            {
                // The field is created nullable and editable so that rows added before any value
                // is calculated remain valid.
                IFieldEdit newField = new FieldClass();
                releaser.ManageLifetime(newField);
                newField.Name_2 = fieldName;
                newField.AliasName_2 = fieldAliasName;
                newField.Type_2 = fieldType;
                newField.IsNullable_2 = true;
                newField.Editable_2 = true;
                featureClass.AddField(newField);
            }
        }

        /// <summary>
        /// 获得图斑所在的 X 和 Y 坐标并返回点对象。
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            if (geometry == null)
                return null;
            using (var releaser = new ComReleaser())
            {
                // A point is returned as-is, a polyline gives the point halfway along its length,
                // and a polygon gives its label point. Any other geometry yields null.
                IPoint result = geometry as IPoint;
                if (result != null)
                {
                    return result;
                }
                IPolyline line = geometry as IPolyline;
                if (line != null)
                {
                    var lenth = line.Length;
                    IPoint pointTemp = new PointClass();
                    line.QueryPoint(esriSegmentExtension.esriNoExtension, lenth / 2, false, pointTemp);
                    releaser.ManageLifetime(line);
                    return pointTemp;
                }
                IArea area = geometry as IArea;
                if (area != null)
                {
                    releaser.ManageLifetime(area);
                    return GetAreaCenter(area);
                }
                return null;
            }
        }

        /// <summary>
        /// 获取面图形的中心（核心-内点法）
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        private IPoint GetAreaCenter(IArea area)
        {
            try
            {
                // LabelPoint lies inside the polygon even when the polygon is concave. If it
                // throws, Centroid is tried, and if that also throws, null is returned.
                return area?.LabelPoint;
            }
            catch
            {
                try
                {
                    return area?.Centroid;
                }
                catch
                {
                    return null;
                }
            }
        }
        #endregion
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Rule validity depends only on the rule's parameters parsing successfully. The data
            // sources are not examined here.
            return ParseRuleParameter(checkRule, out errorMsg);
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            this.CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule checkRule in ruleCollection)
            {
                // Each rule starts with an empty record collection. The finally block's OutMsg
                // writes whatever that rule produced, even when the rule was skipped with
                // continue.
                RecordCollection.Clear();
                this.CurrentCheckRule = checkRule;
                Log(enumOperatorState.Fail, enumMessageType.Normal, $"规则{checkRule.Name}开始执行...", 0);
                try
                {
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始解析规则参数...", 1);

                    // A parameter failure is logged but adds no record, so OutMsg writes the "no
                    // errors" result for that rule.
                    if (!ParseRuleParameter(checkRule, out string msg))
                    {
                        Log(enumOperatorState.Error, enumMessageType.Error, $"规则参数解析失败，退出检查! 失败原因:{msg}", 100);
                        continue;
                    }

                    if (CheckObject.DatasetNames.Length < 1)
                    {
                        string errorMsg = $"检查图层为空，检查停止。";
                        ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg, 2);
                        Log(enumOperatorState.Fail, enumMessageType.Exception, errorMsg, 2);
                        RecordCollection.Add(record);
                        continue;
                    }

                    /*------------检查字段验证------------*/
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始验证检查图层...", 3);
                    // The returned field list decides which parts of the three checks can run on
                    // this layer.
                    if (!VerifyCheckLayerField(checkDataSource.FullPath, CheckObject.DatasetNames[0], 3, out List<string> checkFields))
                    {
                        continue;
                    }
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始验证本底数据...", 3);
                    if (CheckBuildingAreaEqual && !File.Exists(DataNameMappingFile))
                    {
                        string errorMsg = $"本底房产数据名称映射文件[{DataNameMappingFile}]不存在。";
                        ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg, 4);
                        Log(enumOperatorState.Fail, enumMessageType.Exception, errorMsg, 1);
                        RecordCollection.Add(record);
                        continue;
                    }
                    //2、查找本底数据名称
                    string fileName = "";
                    List<string> baseFields = new List<string>();
                    if (CheckBuildingAreaEqual && File.Exists(DataNameMappingFile))
                    {
                        // Only the first mapped name is used. It becomes both the shapefile name
                        // and its layer name.
                        var layerNames = OutterDataParseTool.GetOutterMappingName(DataNameMappingFile, checkDataSource.Name);
                        if (layerNames == null || layerNames.Count < 1)
                        {
                            string errorMsg = $"检查数据[{Path.GetFileName(checkDataSource.Name)}]未在房产数据名称映射文件中找到对应的本底房产数据";
                            ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg, 5);
                            Log(enumOperatorState.Fail, enumMessageType.Exception, errorMsg, 1);
                            RecordCollection.Add(record);
                            continue;
                        }
                        fileName = BuildingFolder + "\\" + layerNames[0] + ".shp";
                        if (!VerifyBaseLayerField(fileName, layerNames[0], 4, out baseFields))
                        {
                            continue;
                        }
                    }

                    // With the reference comparison off, fileName stays empty and baseFields
                    // empty. BaseAttributeCheck then returns at its own switch test before using
                    // them.
                    Log(enumOperatorState.Fail, enumMessageType.Normal, $"开始检查图层" + CheckObject.DatasetNames[0] + "...", 10);
                    //3、监测数据与专题资料建筑总面积一致性检查
                    ShapeAndAttributeEqual(checkDataSource.FullPath, CheckObject.DatasetNames[0], checkFields, 10, 30);
                    //4、图斑对应关系查找
                    BaseAttributeCheck(checkDataSource.FullPath, CheckObject.DatasetNames[0], checkFields, fileName, Path.GetFileNameWithoutExtension(fileName), baseFields, 30, 60);
                    //5、建筑总面积估算值检查（（高度/3) *  占地面积）
                    CheckEstimateValueOrLogic(checkDataSource.FullPath, CheckObject.DatasetNames[0], checkFields, 60, 80);
                }
                catch (Exception ex)
                {
                    string errorMsg = $"规则[{checkRule.Name}]执行异常:{ex.Message}, 位置:{ex.StackTrace}";
                    Log(enumOperatorState.Fail, enumMessageType.Error, $"规则{checkRule.Name}执行异常:{ex.Message}, 位置:{ex.StackTrace}", 100);
                    ICheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ResultInfo, enumFaultType.Unknown, errorMsg);
                    RecordCollection.Add(record);
                }
                finally
                {
                    // Cleanup runs after every rule, even a failed one. Any temporary data left
                    // from the previous steps is deleted, and deletion errors are swallowed so
                    // they cannot stop the next rule.
                    OutMsg(checkRule.Name);
                    try
                    {
                        if (Directory.Exists(_outputGeoData))
                            Directory.Delete(_outputGeoData, true);
                        if (File.Exists(_outputTempCheckData))
                            File.Delete(_outputTempCheckData);
                        else if (Directory.Exists(_outputTempCheckData))
                            Directory.Delete(_outputTempCheckData, true);
                        if (Directory.Exists(_outputTempBaseData))
                            Directory.Delete(_outputTempBaseData, true);
                        if (Directory.Exists(_outputTempBaseDataBySpatialJoin))
                            Directory.Delete(_outputTempBaseDataBySpatialJoin, true);
                    }
                    catch { }
                }
            }
        }
    }
}
