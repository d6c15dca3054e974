using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.GP.Entity;
using DRAMELIO.Check.GP.Enum;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.TS.HouseBuildingAndReference.Entity;
using DRAMELIO.TS.HouseBuildingAndReference.Enum;
using DRAMELIO.TS.HouseBuildingAndReference.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static DRAMELIO.TS.HouseBuildingAndReference.Util.ExcelUtil;
namespace DRAMELIO.TS.HouseBuildingAndReference
{
    /// <summary>
    /// Operator metadata: display name, identifier, code and category. The remark tells users that
    /// reference values below 1 are ignored.
    /// </summary>
    [Operator("王明",
     "房屋建筑与专题资料属性对比检查",
     "a1a3d2d4-2565-4a7f-b721-da7cfd8304c6",
      "F01",
      "/",
      Category = "城市空间监测",
     Remark = "检查房屋建筑与专题资料属性是否一致（专题资料中小于1的属性值自动忽略）")]
    [Version("王明", "20240704", "房屋建筑与专题资料属性对比检查添加")]
    [Version("王明", "20240717", "添加整体采集检查")]
    [Version("王明", "20240730", "添加房屋面专题数据预处理，兼容专题资料存在要素重叠")]
    [Version("王明", "20240805", "添加参数“估算值未找到专题资料(或属性无效)时不进行检查”")]
    public class HouseBuildingAndReferenceOp : CheckOperator
    {
        #region "参数"

        /// <summary>
        /// Only DatasetNames[0] is checked. During a run DefineDataFullPath is moved between the
        /// original source and the temporary copy, because both the geoprocessing calls and
        /// QueryInCZZZAFeatureIds read it.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "监测数据城区内房屋建筑面层（CQNFWJZA）", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, false, enumDatasetType.GeoDataset)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// Used by FindSpotRelation. A check and reference pair is kept when the intersection area
        /// divided by either polygon's area is above this value. Example with the default 0.3:
        /// check area 100, reference area 400 and intersection 25 give ratios 0.25 and 0.0625, so
        /// the pair is dropped.
        /// </summary>
        [Parameter("图斑对应关系容差", typeof(double), "常规设置", "图斑对应关系容差值：本底与监测相交部分面积占比，当小于此值时认为本底数据与图斑不对应，不纳入面积一致性对比的图斑", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue(0.3)]
        public double SpotRelationThreshold { get; set; }

        /// <summary>
        /// Tolerance for every compared field that is not in _heightField, including the geodesic
        /// area comparison. A difference strictly below it counts as equal. Example: input 120.3
        /// against reference 120.0 differs by 0.3, which is below 0.5, so the value is consistent.
        /// </summary>
        [Parameter("面积容差", typeof(double), "常规设置", "监测数据和本底数据面积差值，小于此值时认为面积一致", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(0.5)]
        public double AreaThreshold { get; set; }

        /// <summary>
        /// Applied only when the field name is in _heightField. CheckAttribute matches the
        /// configured key exactly, while the geodesic comparison upper-cases the key first.
        /// </summary>
        [Parameter("高度容差", typeof(double), "常规设置", "监测数据和本底数据高度差值，小于此值时认为高度一致", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(0.5)]
        public double HeightThreshold { get; set; }

        /// <summary>
        /// When true, Execute parses AttributeSourceByWholeCollect, CheckAttribute runs the
        /// floor-spread test, and VerifyCheckLayer requires a CZZZA layer in the check database.
        /// </summary>
        [Parameter("检查是否应该整体采集", typeof(bool), "常规设置", "检查单体建筑面是否应该整体采集，如果存在部分图斑楼层数较高并且面积占比太小，图斑不能作为整块采集", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(false)]
        public bool CheckWholeCollect { get; set; }

        /// <summary>
        /// When true, PreprocessingHouseArea runs after the reference layers are found and before
        /// any comparison. A false return from it ends the rule.
        /// </summary>
        [Parameter("预处理专题资料数据", typeof(bool), "常规设置", "预处理专题资料中的图层（房屋面，按楼层重复采集问题）", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue(false)]
        public bool PreprocessingReference { get; set; }

        /// <summary>
        /// Suppresses the "no basis" messages: the one for a tagged field with no usable reference
        /// value in CheckAttribute, and the one for a missing or invalid reference in
        /// OutputErrorAndCheckGeodeArea.
        /// </summary>
        [Parameter("未找到专题资料(或专题资料属性无效)时不进行检查", typeof(bool), "常规设置", "当属性值需要使用专题资料数据，但未找到对应专题资料(或专题资料属性无效)不进行检查", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 7)]
        [ParameterDefaultValue(false)]
        public bool NotCheckWhenMissReferenceOrInvalid { get; set; }

        /// <summary>
        /// When true, features whose input value is below 1 are skipped in the comparisons.
        /// CheckDefaultValue also returns at once, so no -9999 default check is made.
        /// </summary>
        [Parameter("检查数据属性无效时不进行检查", typeof(bool), "常规设置", "当检查数据属性值无效（小于1）时，不进行检查", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 8)]
        [ParameterDefaultValue(false)]
        public bool NotCheckWhenInvalidValue { get; set; }

        /// <summary>
        /// Folder that holds the reference databases. Execute opens ReferenceFolder\&lt;first
        /// mapped name&gt;.gdb.
        /// </summary>
        [Parameter("专题资料数据文件夹", typeof(string), "专题资料设置", "本底数据房产数据文件夹（gdb数据库）", enumParameterType.Folder, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        public string ReferenceFolder { get; set; }

        /// <summary>
        /// Read by OutterDataParseTool.GetOutterMappingName with the data source name. Only the
        /// first mapped name is used.
        /// </summary>
        [Parameter("专题资料名称映射文件", typeof(string), "专题资料设置", "检查数据和专题资料数据名称映射配置文件", enumParameterType.File, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue("*.json")]
        public string DataNameMappingFile { get; set; }

        /// <summary>
        /// Must end in .xlsx or .xls. ParseReferenceConfigFile picks the sheet whose name starts
        /// with a prefix of the data source name.
        /// </summary>
        [Parameter("专题资料信息配置文件", typeof(string), "专题资料设置", "专题资料信息配置文件，配置了检查字段及字段来源信息", enumParameterType.File, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterDefaultValue("*.xlsx")]
        public string ReferenceConfig { get; set; }

        /// <summary>
        /// Split on ASCII or full-width semicolons into _invalidValue at the start of each rule. A
        /// null value reads as empty, and entries that do not parse become 0.
        /// </summary>
        public string ReferenceDataAttributeInvalidValue { get; set; }

        /// <summary>
        /// When a check feature matches more than one point in a point reference layer, one review
        /// message is written per feature and no value comparison is made for that feature against
        /// that layer.
        /// </summary>
        [Parameter("输出对应专题资料多个点要素的图斑", typeof(bool), "专题资料设置", "当检查图层要素在专题资料中找到多个点要素时，是否直接输出错误意见", enumParameterType.Default, CategoryDisplayOrder = 2, DisplayOrder = 5)]
        [ParameterDefaultValue(true)]
        public bool MultipleReferencePointIsError { get; set; }

        /// <summary>
        /// Upper-cased and split on semicolons into LAYER.FIELD pairs, grouped per layer in
        /// _wholeCollectAttributeSource. Within a layer the first field that exists is used. With
        /// the default value, SCZRZ, 自然幢 and 房屋面 each get one floor field.
        /// </summary>
        [Parameter("楼层数属性来源", typeof(string), "建筑整体采集配置", "楼层数属性的数据来源，格式为：图层名称1.字段名称1;图层名称2.字段名称2...（多个楼层属性来源用分号隔开，不区分中英文，优先级为填写顺序）。", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterEnable(false, "CheckWholeCollect", true)]
        [ParameterDefaultValue("SCZRZ.DSCS;自然幢.DSCS;房屋面.LOUCSM")]
        public string AttributeSourceByWholeCollect { get; set; }

        /// <summary>
        /// The floor spread is the highest minus the lowest valid floor count among the related
        /// reference polygons. A spread above this value starts the area test. Example: floors 6
        /// and 2 with threshold 1 give a spread of 4, which exceeds 1.
        /// </summary>
        [Parameter("楼层数最大差值", typeof(double), "建筑整体采集配置", "最高楼层数与最大楼层数的差值", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterEnable(false, "CheckWholeCollect", true)]
        [ParameterDefaultValue(1d)]
        public double FloorThreshold { get; set; }

        /// <summary>
        /// Execute caps this value at 1. A check feature is reported when the summed area of its
        /// highest-floor reference polygons divided by its own area is below this value, and always
        /// when the value is negative. Example: 60 / 1000 = 0.06, which is below 0.1, so the
        /// feature is reported.
        /// </summary>
        [Parameter("最高楼层面积最小占比阈值", typeof(double), "建筑整体采集配置", "最高楼层面积最小的占比阈值，小于此值时才会报出(填写范围0-1)", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 3)]
        [ParameterEnable(false, "CheckWholeCollect", true)]
        [ParameterDefaultValue(0.10d)]
        public double PercentageThresholdByWholeCollect { get; set; }

        /// <summary>
        /// Layer merged by PreprocessingHouseArea. The same name is also copied to
        /// AttributeValue.HouseAreaLayerName.
        /// </summary>
        [Parameter("房屋面图层名称", typeof(string), "专题资料预处理设置", "房屋面图层的名称", enumParameterType.Default, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        [ParameterEnable(false, "PreprocessingReference", true)]
        [ParameterDefaultValue("房屋面")]
        public string HouseAreaLayerName { get; set; }

        /// <summary>
        /// Floor-count field of the house layer. If it is missing, preprocessing writes a Fault
        /// record and the check continues without merging.
        /// </summary>
        [Parameter("房屋面图层楼层字段名称", typeof(string), "专题资料预处理设置", "房屋面图层楼层字段的名称", enumParameterType.Default, CategoryDisplayOrder = 4, DisplayOrder = 2)]
        [ParameterEnable(false, "PreprocessingReference", true)]
        [ParameterDefaultValue("LOUCSM")]
        public string FloorFieldByHouseArea { get; set; }

        /// <summary>
        /// Looked up with FindField. When the field is absent, each feature's floor info reads as
        /// an empty string.
        /// </summary>
        [Parameter("房屋面图层楼层信息字段名称", typeof(string), "专题资料预处理设置", "房屋面图层楼层信息字段的名称，只有楼层信息不同时，才会把楼层数相加;楼层信息为空也不会进行相加(没有该字段时可以不填)", enumParameterType.Default, CategoryDisplayOrder = 4, DisplayOrder = 3)]
        [ParameterEnable(false, "PreprocessingReference", true)]
        [ParameterDefaultValue("LOUCXX")]
        public string FloorInfoFieldByHouseArea { get; set; }
        #endregion

        /// <summary>
        /// Source tag field of the check layer. Tags are matched by substring: a PRCTAG value
        /// "1314" contains both the tag "13" and the tag "14".
        /// </summary>
        private readonly string _prctagFieldName = "PRCTAG";

        /// <summary>
        /// Layer in the check database. It is used to select features that fall inside it, and
        /// VerifyCheckLayer requires it whenever a config filters by CZZZA or the whole-collect
        /// check is on.
        /// </summary>
        private readonly string _CZZZALayerName = "CZZZA";

        /// <summary>
        /// Created lazily inside a rule and released and set to null in finally, so every rule
        /// creates a fresh instance.
        /// </summary>
        private ISpatialReference _spatialReference4490;
        /// <summary>
        /// Unique temporary gdb path, fixed when the operator is constructed. The finally block
        /// deletes it if it exists.
        /// </summary>
        private string _outputGeoData = string.Format("{0}/{1:N}.gdb", TempDirectory, Guid.NewGuid());
        /// <summary>
        /// Target of the copy used for the geodesic area. Its extension becomes .mdb for a file
        /// source or .gdb for a folder source. The base name is chosen once per operator instance,
        /// so every rule reuses it.
        /// </summary>
        private string _outputTempCheckData = string.Format("{0}/{1:N}.gdb", TempDirectory, Guid.NewGuid());

        /// <summary>
        /// Created anew for each rule and released in finally. It runs the topology, intersect and
        /// field-calculation tools.
        /// </summary>
        private SystemGp _systemGp;

        /// <summary>
        /// Double field added to the temporary copy and filled with the rounded geodesic area. If
        /// no copy was made, FindField returns -1 and the geodesic comparisons are skipped.
        /// </summary>
        private string _ellipsoidAreaField = "ellipsoidArea";
        /// <summary>
        /// OIDs already reported for matching several reference points. This keeps it to one
        /// message per feature across all reference layers of a rule.
        /// </summary>
        private List<int> multipleReferenceCheckIds = new List<int>();
        private double _areaUnit = 8.0697037821409e-11;
        /// <summary>
        /// The reference layers that were found, plus the whole-collect layers. CheckAttribute
        /// counts the AttributeValues that name a layer outside this list, since those values can
        /// never be attempted.
        /// </summary>
        private List<string> _referenceLayers = new List<string>();
        /// <summary>
        /// Invalid values parsed from ReferenceDataAttributeInvalidValue and passed to every value
        /// getter.
        /// </summary>
        private List<double> _invalidValue = new List<double>();
        /// <summary>
        /// Input values for which no "consistent but tag missing" message is ever written.
        /// </summary>
        private List<double> _ignoreValueByCheck = new List<double>() { -9999 };
        /// <summary>
        /// Field names that use HeightThreshold instead of AreaThreshold.
        /// </summary>
        private List<string> _heightField = new List<string>() { "HEIGHT" };
        /// <summary>
        /// OIDs of check features that intersect CZZZA. It is filled only when some AttributeValue
        /// has a CheckInCZZZA setting other than NotCheck.
        /// </summary>
        private List<int> _idsByInCZZZA = new List<int>();
        /// <summary>
        /// Excel header names, matched case-insensitively. The columns after the check-field column
        /// attach to the field most recently read and to its last SourceConfig and AttributeValue.
        /// </summary>
        private const string CheckFieldColumnName = "检查字段";
        private const string PrcTagColumnName = "属性来源标记";
        private const string SourceConfigColumnName = "属性来源配置";
        private const string GetMehtodColumnName = "检查方式";
        private const string MessageDescribeColumnName = "数据来源描述";
        private const string CZZZAFiterColumnName = "图斑在CZZZA内";
        /// <summary>
        /// Maps an upper-cased layer name to its candidate floor fields in priority order.
        /// CheckAttribute looks it up with the upper-cased reference layer name.
        /// </summary>
        private Dictionary<string, List<string>> _wholeCollectAttributeSource = new Dictionary<string, List<string>>();
        /// <summary>
        /// OIDs already settled by the whole-collect test, so each feature is judged against the
        /// first sorted reference layer that gives it valid floor counts.
        /// </summary>
        private List<int> _checkedIdsByWholeCollect = new List<int>();
        /// <summary>
        /// Check OIDs that kept at least one reference match in any layer. The output step uses it
        /// to word a message as "invalid reference value" rather than "no matching reference
        /// feature".
        /// </summary>
        private List<int> _checkRelationId = new List<int>();
        /// <summary>
        /// Maps a field name to the OIDs holding -9999 without the default tag. Those features are
        /// skipped for that field in every later comparison.
        /// </summary>
        private Dictionary<string, List<int>> _checkFieldFeatureIds = new Dictionary<string, List<int>>();
        /// <summary>
        /// Keys are lists of house OIDs and values are summed floor counts, shared through
        /// AttributeValue.PreprocessingResultByHouseArea. List keys compare by reference, so only
        /// these exact list instances find an entry.
        /// </summary>
        private Dictionary<List<int>, double> _preprocessingResultByHouseArea = new Dictionary<List<int>, double>();

        /// <summary>
        /// Accepts every rule without checks. All validation happens inside Execute, where each
        /// failure adds a Fault record.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// Each rule runs on its own: any early continue or exception still reaches finally, which
        /// releases COM objects, clears the rule's state, writes the records and deletes the
        /// temporary data.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule rule in ruleCollection)
            {
                //检查结果重置
                RecordCollection.Clear();
                // Every CheckRecord.Create and Log call in the helper methods reads
                // CurrentCheckRule and CurrentCheckDataSource, so they must be set before any
                // helper runs.
                CurrentCheckRule = rule;
                Log(enumOperatorState.Print, enumMessageType.Process, "规则" + rule.Name + "开始执行...", 0);
                // Declared outside the try block so that finally can release it whatever path the
                // rule takes.
                IFeatureClass featureClassByCheck = null;
                try
                {
                    string databasePath = "";
                    // A fresh tool runner per rule. It is released in finally together with the
                    // temporary data.
                    _systemGp = new SystemGp(Log, 0, 0, "", true);

                    Log(enumOperatorState.Print, enumMessageType.Process, "开始解析规则参数...", 1);
                    string errMsg;
                    //规则参数解析--做一些简单的判断,具体在方法内判断
                    if (!ParseRuleParameter(rule, out errMsg))
                    {
                        // Stops this rule only. OutMsg in finally adds a "没有错误" record when the
                        // collection is empty, unless ParseRuleParameter has added one.
                        Log(enumOperatorState.Failed, enumMessageType.Error, "规则参数解析失败，退出检查! 失败原因:" + errMsg, 100);
                        continue;
                    }

                    // Each precondition below adds a Fault record and moves to the next rule. The
                    // codes passed to CheckRecord.Create differ by cause.
                    if (CheckObject.DatasetNames.Length < 1)
                    {
                        string errorMsg5 = "检查图层为空，检查停止。";
                        var record5 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg5, 2, null);
                        Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg5, 2);
                        RecordCollection.Add(record5);
                        continue;
                    }
                    // File and folder checks run before the mapping lookup, because the lookup
                    // reads the mapping file.
                    if (!File.Exists(DataNameMappingFile))
                    {
                        string errorMsg5 = $"专题资料数据名称映射文件[{DataNameMappingFile}]不存在，停止检查。";
                        var record5 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg5, 4, null);
                        Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg5, 1);
                        RecordCollection.Add(record5);
                        continue;
                    }
                    if (!Directory.Exists(ReferenceFolder))
                    {
                        string errorMsg5 = $"专题资料数据所在文件夹[{ReferenceFolder}]不存在，停止检查。";
                        var record5 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg5, 4, null);
                        Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg5, 1);
                        RecordCollection.Add(record5);
                        continue;
                    }
                    // A null or empty result means the data source has no reference database. Only
                    // the first name is used.
                    var referenceNames = OutterDataParseTool.GetOutterMappingName(DataNameMappingFile, checkDataSource.Name);
                    if (referenceNames == null || referenceNames.Count < 1)
                    {
                        string errorMsg2 = $"检查数据[{Path.GetFileName(checkDataSource.Name)}]未在专题资料数据名称映射文件中找到对应的专题资料";
                        var record2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg2, 5, null);
                        Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg2, 1);
                        RecordCollection.Add(record2);
                        continue;
                    }
                    // Backslash-joined path. A missing folder at this path is reported instead of
                    // opened.
                    databasePath = $@"{ReferenceFolder}\{referenceNames[0]}.gdb";
                    if (!Directory.Exists(databasePath))
                    {
                        string errorMsg2 = $"检查数据[{Path.GetFileName(checkDataSource.Name)}]未在专题资料数据文件夹中找到对应的专题资料[{referenceNames[0]}.gdb]。";
                        var record2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg2, 5, null);
                        Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg2, 1);
                        RecordCollection.Add(record2);
                        continue;
                    }

                    // Example: "0;abc；-1" splits into "0", "abc" and "-1", which become 0, 0 and
                    // -1.
                    _invalidValue = (ReferenceDataAttributeInvalidValue ?? "").Split(new[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries).ToList().ConvertAll(v => double.TryParse(v, out double d) ? double.Parse(v) : 0);
                    Dictionary<string, List<SourceConfig>> sourceConfigs;
                    // Returns false after writing its own Fault record, so the rule just moves on.
                    if (!ParseReferenceConfigFile(ReferenceConfig, out sourceConfigs, CheckObject.DatasetNames[0], 3)) continue;

                    // May remove configured fields that the layer lacks from sourceConfigs. It
                    // also hands back the opened layer, which finally releases.
                    if (!VerifyCheckLayer(checkDataSource.FullPath, CheckObject.DatasetNames[0], ref sourceConfigs, out featureClassByCheck, 5, 6)) continue;
                    // The spatial reference is created for each rule and shared through the static
                    // AttributeValue.SpatialReference for area calculation.
                    if (_spatialReference4490 == null)
                    {
                        // The spatial reference environment is created by ProgID through
                        // reflection. Only the factory is released here; the created reference is
                        // kept until finally.
                        var spatialReferenceEvenType = WorkspaceFactoryUtil.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment");
                        var spatialReferenceEven = Activator.CreateInstance(spatialReferenceEvenType);
                        var s = spatialReferenceEven as ISpatialReferenceFactory3;
                        _spatialReference4490 = s.CreateSpatialReference(4490); //4490 是定义的 CGCS2000地理坐标系
                        AttributeValue.SpatialReference = _spatialReference4490;
                        ComReleaser.ReleaseCOMObject(s);
                    }
                    if (CheckWholeCollect)
                    {
                        // Rebuilt on every rule, so sources from an earlier rule do not carry
                        // over.
                        _wholeCollectAttributeSource = new Dictionary<string, List<string>>();
                        // Example: "SCZRZ.DSCS;自然幢.DSCS;房屋面.LOUCSM" splits into three LAYER.FIELD
                        // items.
                        string[] attributeSources = (AttributeSourceByWholeCollect ?? "").ToUpper().Split(new[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries);
                        bool isSourceError = false;
                        foreach (string sources in attributeSources)
                        {
                            // Empty parts are removed, so "A..B" still yields two parts, while
                            // "A.B.C" yields three and is rejected.
                            var infos = sources.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                            if (infos.Length != 2)
                            {
                                string errorMsg = $"楼层数属性来源参数“{AttributeSourceByWholeCollect}”配置错误，格式应为：图层名称1.字段名称1;图层名称2.字段名称2";
                                Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg, 6);
                                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg, 0, null));
                                // A malformed source ends this rule; the next rule still runs.
                                isSourceError = true;
                                break;
                            }
                            // Repeating a layer adds another field in the order written, which is
                            // the priority CheckAttribute follows.
                            if (_wholeCollectAttributeSource.ContainsKey(infos[0]))
                            {
                                _wholeCollectAttributeSource[infos[0]].Add(infos[1]);
                            }
                            else
                            {
                                _wholeCollectAttributeSource.Add(infos[0], new List<string>() { infos[1] });
                            }
                        }
                        if (isSourceError) continue;
                        // Values above 1 are capped at 1 because an area share cannot exceed 1.
                        PercentageThresholdByWholeCollect = PercentageThresholdByWholeCollect > 1 ? 1 : PercentageThresholdByWholeCollect;
                    }
                    //根据ReferenceConfig找到检查字段对应的专题资料图层名称
                    List<string> referenceLayers = new List<string>();
                    // Layers that failed to open, listed in the error message when no layer at all
                    // is found.
                    List<string> noFindLayers = new List<string>();
                    // Every layer named by any AttributeValue is probed once, so later reads can
                    // rely on the accepted layers existing.
                    foreach (var configList in sourceConfigs.Values)
                    {
                        foreach (var config in configList)
                        {
                            foreach (var attributeValue in config.AttributeValues)
                            {
                                var layerNames = attributeValue.GetReferenceLayerName();
                                // Layers accepted earlier are filtered out before probing.
                                layerNames = layerNames.Where(v => !referenceLayers.Contains(v)).ToList();
                                foreach (var layerName in layerNames)
                                {
                                    if (referenceLayers.Contains(layerName) || noFindLayers.Contains(layerName)) continue;
                                    IFeatureClass referenceFeatureClass = null;
                                    try
                                    {
                                        // With outputRecord false, the existence check is skipped
                                        // and a missing layer surfaces as an exception that the
                                        // empty catch turns into null, so no per-layer record is
                                        // written.
                                        referenceFeatureClass = OpenFeatureClass(databasePath, layerName, 10, "", false);
                                    }
                                    catch { }
                                    if (referenceFeatureClass == null)
                                    {
                                        if (!noFindLayers.Contains(layerName)) noFindLayers.Add(layerName);
                                    }
                                    else
                                    {
                                        // Opened only to prove the layer exists.
                                        // ReferenceLayerAttributeCheck opens it again for the real
                                        // work.
                                        ComReleaser.ReleaseCOMObject(referenceFeatureClass);
                                        referenceLayers.Add(layerName);
                                    }
                                }
                            }
                        }
                    }
                    // The rule stops only when none of the layers open. Partly missing layers
                    // produce no record here.
                    if (referenceLayers.Count < 1)
                    {
                        var record4 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, $"专题资料数据[{databasePath}]中未找到图层：{string.Join("、", noFindLayers)}", 0, null);
                        RecordCollection.Add(record4);
                        continue;
                    }
                    // Whole-collect layers are appended without probing. If one is absent,
                    // ReferenceLayerAttributeCheck records the failure and the loop goes on.
                    _referenceLayers = new List<string>(referenceLayers);
                    foreach (var layerName in _wholeCollectAttributeSource.Keys)
                    {
                        if (_referenceLayers.Contains(layerName)) continue;
                        _referenceLayers.Add(layerName);
                        referenceLayers.Add(layerName);
                    }
                    // Runs before the comparisons because AttributeValue reads the merged floor
                    // counts through the static dictionary.
                    if (PreprocessingReference && !PreprocessingHouseArea(databasePath, 10, 10))
                    {
                        string errorMsg1 = $"专题资料图层[{HouseAreaLayerName}]楼层数预处理执行失败，停止检查。";
                        Log(enumOperatorState.Print, enumMessageType.Error, errorMsg1, 10);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg1, 0, null));
                        continue;
                    }

                    // True when any AttributeValue filters by CZZZA. In that case _idsByInCZZZA
                    // must be filled before CheckAttribute uses it.
                    bool containsSC = sourceConfigs.Where(v => v.Value.FindIndex(s => s.AttributeValues.FindIndex(a => a.CheckInCZZZA != EnumCheckInCZZZA.NotCheck) > -1) > -1).Count() > 0;
                    if (containsSC)
                    {
                        // A failed selection already wrote a Fault record, so the rule just ends.
                        if (!QueryInCZZZAFeatureIds(out _idsByInCZZZA, 10, 10)) continue;
                    }
                    //检查缺省值填写情况
                    CheckDefaultValue(featureClassByCheck, ref sourceConfigs, 10);

                    // CheckDefaultValue has already filled _checkFieldFeatureIds above, which the
                    // comparisons and the output step rely on. This dictionary gathers messages
                    // per check OID across all reference layers.
                    Dictionary<int, ErrorrRecord> errorRecords = new Dictionary<int, ErrorrRecord>();
                    // Check-layer areas, computed on the first polygon reference layer and reused
                    // for the following ones through ref.
                    Dictionary<int, double> checkLayerArea = new Dictionary<int, double>();
                    int minProgress = 10;
                    // Integer division of the 50-point progress span. Example: three layers give
                    // 16 each, so progress ends at 58 before being set to 60 below.
                    int step = 50 / referenceLayers.Count;
                    // Ordinal-independent default string sort. The last layer in this order gets
                    // isLastReferenceData set, which turns deferred cases into final messages. The
                    // order also decides which layer is used for the whole-collect test.
                    referenceLayers.Sort();
                    for (int i = 0; i < referenceLayers.Count; i++)
                    {
                        // A failure on one layer does not stop the loop; both results just advance
                        // progress.
                        if (!ReferenceLayerAttributeCheck(ref errorRecords, databasePath, referenceLayers[i], ref sourceConfigs, featureClassByCheck, i == referenceLayers.Count - 1, ref checkLayerArea, minProgress, minProgress + step))
                        {
                            minProgress += step;
                        }
                        else
                        {
                            minProgress += step;
                        }
                    }
                    // The area cache is dropped and memory reclaimed before the copy and output
                    // steps.
                    checkLayerArea.Clear();
                    checkLayerArea = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    minProgress = 60;

                    // True when any config needs the geodesic area of the check features
                    // themselves. Only then is the data copied and the area field calculated.
                    bool geoAreaIsNaN = sourceConfigs.Values.Where(v => v.FindIndex(s => s.AttributeValues.FindIndex(a => a.IsCalclateCheckDataGeodeArea()) > -1) > -1).Count() > 0;
                    var layerPath = checkDataSource.FullPath;
                    //导出工作图层到临时数据库计算椭球面积
                    if (geoAreaIsNaN)
                    {
                        Log(enumOperatorState.Print, enumMessageType.Process, "开始导出检查数据到临时数据库...", minProgress);
                        // The source is copied so the new area field never touches the original
                        // data. A file source is treated as an mdb, and a folder source as a gdb
                        // copied recursively.
                        if (File.Exists(CurrentCheckDataSource.FullPath))
                        {
                            // Path.ChangeExtension swaps the extension, so "x.gdb" becomes
                            // "x.mdb".
                            _outputTempCheckData = Path.ChangeExtension(_outputTempCheckData, ".mdb");
                            File.Copy(CurrentCheckDataSource.FullPath, _outputTempCheckData, true);
                        }
                        else if (Directory.Exists(CurrentCheckDataSource.FullPath))
                        {
                            _outputTempCheckData = Path.ChangeExtension(_outputTempCheckData, ".gdb");
                            CopyDirectory(CurrentCheckDataSource.FullPath, _outputTempCheckData);
                        }
                        Log(enumOperatorState.Print, enumMessageType.Process, "开始计算图层椭球面积...", minProgress);
                        layerPath = _outputTempCheckData;
                        // CheckObject is pointed at the copy so CalculateField writes into it.
                        // ReferenceLayerAttributeCheck and QueryInCZZZAFeatureIds set it back for
                        // later rules.
                        CheckObject.DefineDataFullPath = _outputTempCheckData;
                        List<string> gpMessages = new List<string>();
                        var featureClass = OpenFeatureClass(layerPath, CheckObject.DatasetNames[0], minProgress);
                        // The field is added through an opened handle, which is released before
                        // the geoprocessing tool opens the same data.
                        InsertField(featureClass, _ellipsoidAreaField, esriFieldType.esriFieldTypeDouble);
                        ComReleaser.ReleaseCOMObject(featureClass);
                        // The Python expression stores the shape's geodesic area rounded to four
                        // decimals. On failure the rule writes a Fault record and ends without
                        // output.
                        if (!_systemGp.CalculateField(CheckObject, _ellipsoidAreaField, "round(!Shape.geodesicArea!,4)", EnumExpressionType.PYTHON, "", true))
                        {
                            gpMessages.ForEach(g => Log(enumOperatorState.Print, enumMessageType.Process, g, minProgress));
                            var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]椭球（测地线）面积计算失败，详情请查看日志。";
                            var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg, 0, null);
                            RecordCollection.Add(record);
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Error, errorMsg, minProgress);
                            continue;
                        }
                    }

                    minProgress = 65;
                    Log(enumOperatorState.Print, enumMessageType.Process, "开始输出错误意见...", minProgress);
                    // Reads from layerPath, which is the copy when geodesic values are needed. The
                    // copy's OIDs must match the original ones, since errorRecords is keyed by
                    // OID.
                    OutputErrorAndCheckGeodeArea(errorRecords, layerPath, CheckObject.DatasetNames[0], sourceConfigs, minProgress, minProgress);


                    // Per-rule structures are released before the next rule runs.
                    sourceConfigs.Clear();
                    sourceConfigs = null;
                    errorRecords.Clear();
                    errorRecords = null;
                }
                catch (Exception ex)
                {
                    //写错误数据
                    string errorMsg = $"规则[{rule.Name}]执行异常:{ex.Message}";
                    // Any unexpected exception becomes one Fault record plus a stack-trace log
                    // line, and then finally runs as usual.
                    Log(enumOperatorState.Print, enumMessageType.Error, errorMsg + ", 位置:" + ex.StackTrace, 80);
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg + "。", 0, null);
                    RecordCollection.Add(record);
                }
                finally
                {
                    // Releases the check layer even when it is still null, then the per-rule
                    // spatial reference.
                    ComReleaser.ReleaseCOMObject(featureClassByCheck);
                    ComReleaser.ReleaseCOMObject(_spatialReference4490);
                    _spatialReference4490 = null;
                    // These collections hold per-rule state that the next rule must not inherit.
                    _preprocessingResultByHouseArea.Clear();
                    multipleReferenceCheckIds.Clear();
                    _checkedIdsByWholeCollect.Clear();
                    _checkRelationId.Clear();
                    _checkFieldFeatureIds.Clear();
                    _wholeCollectAttributeSource.Clear();
                    // Records are written before the temporary data is deleted.
                    OutMsg(rule.Name);
                    try
                    {
                        // Cleanup errors are swallowed so that a locked temporary file cannot hide
                        // the rule's results.
                        if (Directory.Exists(_outputGeoData))
                            Directory.Delete(_outputGeoData, true);
                        if (File.Exists(_outputTempCheckData))
                            File.Delete(_outputTempCheckData);
                        else if (Directory.Exists(_outputTempCheckData))
                            Directory.Delete(_outputTempCheckData, true);
                        // The tool runner is released inside the same guarded block.
                        _systemGp?.Release();
                    }
                    catch
                    {
                    }
                    // Forces collection so that COM wrappers left by the rule are finalized.
                    GC.Collect();
                }
            }
        }
        /// <summary>
        /// 预处理专题资料数据(筛选出楼层数预处理的结果，楼层数相加的结果集)
        /// </summary>
        /// <returns></returns>
        private bool PreprocessingHouseArea(string referenceDatabasePath, int minProgress, int maxProgress)
        {
            // Finds house polygons captured once per floor. It runs a no-overlap topology on the
            // house layer, sums the overlap area per pair of OIDs, and for each origin adds the
            // floor counts of neighbours whose overlap covers at least 70 percent of either
            // polygon. Groups of two or more are stored, and then any group sharing an OID with a
            // larger group is removed. Returns true when the layer is missing, not a polygon
            // layer, or lacks the floor field; returns false on topology failure or an exception.
            try
            {
                // The static links are set before any early return, so AttributeValue always sees
                // this rule's dictionary, even when it stays empty.
                AttributeValue.FloorFieldByHouseArea = FloorFieldByHouseArea;
                AttributeValue.PreprocessingResultByHouseArea = _preprocessingResultByHouseArea;
                AttributeValue.HouseAreaLayerName = HouseAreaLayerName;
                using (var release = new ComReleaser())
                {
                    Log(enumOperatorState.Print, enumMessageType.Process, $"开始对专题资料数据{HouseAreaLayerName}楼层数进行预处理...", minProgress);
                    var featureClass = OpenFeatureClass(referenceDatabasePath, HouseAreaLayerName, minProgress);
                    release.ManageLifetime(featureClass);
                    // OpenFeatureClass has already recorded the missing layer. Returning true lets
                    // the check run without merging.
                    if (featureClass == null) return true;
                    // Only polygon layers are preprocessed; other geometry types pass through
                    // unchanged.
                    if (!(featureClass.ShapeType == esriGeometryType.esriGeometryPolygon)) return true;
                    int indexFloor = featureClass.FindField(FloorFieldByHouseArea);
                    if (indexFloor < 0)
                    {
                        string errorMsg = $"专题资料图层[{HouseAreaLayerName}]字段“{FloorFieldByHouseArea}”不存在，无法对楼层数进行预处理。";
                        Log(enumOperatorState.Print, enumMessageType.Error, errorMsg, minProgress);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg, 0, null));
                        // A missing floor field is reported, but returning true keeps the rule
                        // going.
                        return true;
                    }
                    int indexFloorInfo = featureClass.FindField(FloorInfoFieldByHouseArea);
                    // Moves the tool's progress reports into this method's range.
                    _systemGp.ModifyProcess(minProgress, maxProgress);
                    GeoObjectValue topologyData = new GeoObjectValue(false, false, enumDatasetType.GeoDataset);
                    topologyData.DefineDataFullPath = referenceDatabasePath;
                    topologyData.AddDatasetObjValue(HouseAreaLayerName, enumDatasetType.GeoDataset, null);
                    // The topology errors list the overlapping pairs. A tool failure is the only
                    // topology result that stops the rule.
                    if (!_systemGp.Topology(new Dictionary<List<GeoObjectValue>, EnumTopologyRuleType>() { { new List<GeoObjectValue>() { topologyData }, EnumTopologyRuleType.MUST_NOT_OVERLAP} }, out string errorTopologyPath, out string errorName, true))
                    {
                        string errorMsg3 = $"图层[{HouseAreaLayerName}]执行拓扑查询异常({EnumTool.GetDisplayDescription(EnumTopologyRuleType.MUST_NOT_OVERLAP)})，详情请查看检查日志。";
                        Log(enumOperatorState.Print, enumMessageType.Error, errorMsg3, minProgress);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg3, 0, null));
                        return false;
                    }
                    Dictionary<int, Dictionary<int, double>> results = new Dictionary<int, Dictionary<int, double>>();
                    // Each error gives an origin OID, a destination OID and the overlap geometry.
                    var errorTopologys = _systemGp.GetTopologyErrors(errorTopologyPath, errorName);
                    foreach (var v in errorTopologys)
                    {
                        // Errors between a feature and itself carry no pair.
                        if (v.OriginOID == v.DestinationOID) continue;
                        var geometry = v.Geometry;
                        double area = 0;
                        // Non-area error geometries count as 0 overlap.
                        if (geometry is IArea areaGeometry)
                        {
                            area = areaGeometry.Area;
                        }

                        // Overlap pieces of the same pair are summed. Example: pieces of 30 and 20
                        // between origin 5 and destination 9 give 50.
                        if (!results.ContainsKey(v.OriginOID))
                        {
                            results.Add(v.OriginOID, new Dictionary<int, double>() { { v.DestinationOID,area} });
                        }
                        else if (results.ContainsKey(v.OriginOID) && !results[v.OriginOID].ContainsKey(v.DestinationOID))
                        {
                            results[v.OriginOID].Add(v.DestinationOID,area);
                        }
                        else if (results.ContainsKey(v.OriginOID) && results[v.OriginOID].ContainsKey(v.DestinationOID))
                        {
                            results[v.OriginOID][v.DestinationOID] += area;
                        }
                        ComReleaser.ReleaseCOMObject(geometry);
                    }
                    //重叠面积占任一要素面积的比例不小于0.7时，认为是按楼层重复采集的，楼层数相加
                    double percentage = 0.7;
                    // Opened again to read the floors. Features are fetched by OID, so the map
                    // only needs the OIDs.
                    featureClass = OpenFeatureClass(referenceDatabasePath, HouseAreaLayerName, minProgress);
                    foreach (var result in results)
                    {
                        // Empty origin shapes are skipped and produce no group.
                        var feature = featureClass.GetFeature(result.Key);
                        if (feature.Shape == null || feature.Shape.IsEmpty)
                        {
                            ComReleaser.ReleaseCOMObject(feature);
                            continue;
                        }
                        // Planar area in the layer's units, which is also the unit of the topology
                        // overlap.
                        double area1 = (feature.Shape as IArea).Area;
                        // An unparsable origin floor count reads as 0. Unlike the neighbours, the
                        // origin's floor is not filtered for values below 1.
                        double.TryParse($"{feature.get_Value(indexFloor)}", out double floor);
                        string floorInfo = indexFloorInfo > -1 ? $"{feature.get_Value(indexFloorInfo)}" : "";
                        List<int> keys = new List<int>() { result.Key };
                        List<string> floors = new List<string>();
                        if(!string.IsNullOrWhiteSpace(floorInfo)) floors.Add(floorInfo);
                        foreach (var overlap in result.Value)
                        {
                            var overlapFeature = featureClass.GetFeature(overlap.Key);
                            if (overlapFeature.Shape == null || overlapFeature.Shape.IsEmpty)
                            {
                                ComReleaser.ReleaseCOMObject(overlapFeature);
                                continue;
                            }
                            double area2 = (overlapFeature.Shape as IArea).Area;
                            // A pair is skipped only when the overlap is below 70 percent of both
                            // polygons. Example: areas 100 and 200 with overlap 80 give 0.8 and
                            // 0.4; since 0.8 ≥ 0.7, the pair is kept.
                            if (overlap.Value / area1 < percentage && overlap.Value / area2 < percentage)
                            {
                                ComReleaser.ReleaseCOMObject(overlapFeature);
                                continue;
                            }
                            double.TryParse($"{overlapFeature.get_Value(indexFloor)}", out double overLapFloor);
                            // A neighbour with no usable floor count (below 1) is not merged.
                            if (overLapFloor < 1)
                            {
                                ComReleaser.ReleaseCOMObject(overlapFeature);
                                continue;
                            }
                            // Example: origin with 3 floors and a qualifying neighbour with 2
                            // floors gives keys [origin, neighbour] and 5 floors.
                            floor += overLapFloor;
                            keys.Add(overlap.Key);
                        }
                        // A single OID is not a merge, so lone features are not stored.
                        if(keys.Count > 1) _preprocessingResultByHouseArea.Add(keys, floor);
                        ComReleaser.ReleaseCOMObject(feature);
                    }

                    // Largest groups first, so when groups overlap the larger one survives.
                    var keysOfResults = _preprocessingResultByHouseArea.Keys.ToList();
                    keysOfResults.Sort((v1, v2) => v2.Count.CompareTo(v1.Count));
                    List<List<int>> removeList = new List<List<int>>();
                    var keysOfResultsTemp = new List<List<int>>(keysOfResults);
                    foreach (var keys in keysOfResults)
                    {
                        if (removeList.Contains(keys)) continue;
                        // A group is removed when it shares any OID with the current group.
                        // Example: [1,2,3] is kept and [2,3] is dropped, while [4,5] is untouched.
                        // Equals here compares list identity.
                        var inListItems = keysOfResultsTemp.FindAll(v => !v.Equals(keys) && keys.FindIndex(v2 => v.Contains(v2)) > -1);
                        foreach (var item in inListItems)
                        {
                            if (removeList.Contains(item)) continue;
                            removeList.Add(item);
                            keysOfResultsTemp.Remove(item);
                        }
                    }
                    // The removed groups are taken out of the same dictionary instance that
                    // AttributeValue holds.
                    removeList.ForEach(v => _preprocessingResultByHouseArea.Remove(v));
                    return true;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = $"图层[{HouseAreaLayerName}]预处理出现异常，原因：{ex.Message}";
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg, 0, null));
                Log(enumOperatorState.Print, enumMessageType.Error, errorMsg + "，位置：" + ex.StackTrace + "。", minProgress);
                return false;
            }
        }
        /// <summary>
        /// 检查数据是否有效（有无图层，是否有对应属性字段等）
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="sourceConfigs"></param>
        /// <returns></returns>
        private bool VerifyCheckLayer(string databasePath, string layerName, ref Dictionary<string, List<SourceConfig>> sourceConfigs, out IFeatureClass featureClass, int minProcess, int maxProcess)
        {
            // Returns false, in most cases with a Fault record, when the data path is missing, the
            // layer cannot be opened, PRCTAG is absent, no configured field remains, or CZZZA is
            // needed but missing. An empty layer also returns false, with only a warning log.
            // Configured fields missing from the layer are reported and removed from
            // sourceConfigs, and checking continues with the remaining fields.
            featureClass = null;
            try
            {

                // Accepts either a file (such as an mdb) or a folder (such as a gdb).
                if (!File.Exists(databasePath) && !Directory.Exists(databasePath))
                {
                    string errorMsg1 = $"数据[{databasePath}]不存在。";
                    var record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg1, 0, null);
                    RecordCollection.Add(record1);
                    Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg1, minProcess);
                    return false;
                }
                using (var release = new ComReleaser())
                {
                    // The out parameter is not handed to the releaser here; Execute releases it in
                    // finally.
                    featureClass = OpenFeatureClass(databasePath, layerName, minProcess);
                    if (featureClass == null) return false;

                    //验证检查图层的属性标志字段PrcTag、在SourceConfig中的所有字段是否存在
                    if (featureClass.FindField(_prctagFieldName) < 0)
                    {
                        // Without PRCTAG no tag can be compared, so the whole layer is rejected.
                        var errorMsg1 = $"检查图层[{layerName}]属性来源标记字段“{_prctagFieldName}”不存在，无法继续检查。";
                        var record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg1, 0, null);
                        RecordCollection.Add(record1);
                        Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg1, minProcess);
                        return false;
                    }
                    // Missing fields are collected first so they go into one record, and are
                    // removed after the loop because the dictionary cannot change while it is
                    // enumerated.
                    List<string> invalidField = new List<string>();
                    foreach (string field in sourceConfigs.Keys)
                    {
                        if (featureClass.FindField(field) > -1) continue;
                        invalidField.Add(field);
                    }
                    if (invalidField.Count > 0)
                    {
                        var errorMsg1 = $"检查图层[{layerName}]字段“{string.Join("、", invalidField)}”不存在，无法检查字段属性填写是否正确。";
                        var record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg1, 0, null);
                        RecordCollection.Add(record1);
                        Log(enumOperatorState.Print, enumMessageType.Warning, errorMsg1, minProcess);
                    }
                    foreach (var fieldName in invalidField)
                    {
                        sourceConfigs.Remove(fieldName);
                    }
                    // When every configured field is missing, nothing is left to check.
                    if (sourceConfigs.Count < 1) return false;
                    // A count over an empty filter counts every feature. An empty layer stops the
                    // rule without a record.
                    if (featureClass.FeatureCount(new QueryFilterClass()) < 1)
                    {
                        Log(enumOperatorState.Print, enumMessageType.Warning, $"图层[{layerName}]要素数量为空。", minProcess);
                        return false;
                    }
                    // CZZZA is required both for CZZZA-filtered values and for the whole-collect
                    // test.
                    var containsSC = CheckWholeCollect || sourceConfigs.Where(v => v.Value.FindIndex(s => s.AttributeValues.FindIndex(a => a.CheckInCZZZA != EnumCheckInCZZZA.NotCheck) > -1) > -1).Count() > 0;
                    if (containsSC)
                    {
                        // Opened only to prove the layer exists. When it is absent,
                        // OpenFeatureClass writes the record.
                        IFeatureClass featureClassOfCzzza = OpenFeatureClass(databasePath, _CZZZALayerName, minProcess);
                        if (featureClassOfCzzza == null) return false;
                    }
                }
                // Reaching here means the layer exists and at least one configured field is
                // present.
                return true;
            }
            catch (Exception ex)
            {
                string errorMsg2 = $"图层[{layerName}]验证异常，原因：{ex.Message}";
                CheckRecord record2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg2 + "。", 0, null);
                RecordCollection.Add(record2);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Error, errorMsg2 + "，位置：" + ex.StackTrace + "。", minProcess);
                return false;
            }
        }
        /// <summary>
        /// 解析专题资料配置文件的多个sheet
        /// 根据检查数据名称匹配合适的sheet(以检查数据名称前6、4、3位匹配)
        /// 如果匹配不到就读取第一个sheet
        /// 将sheet里面内容转成Dictionary
        /// Key:检查字段名称
        /// Value:List<SourceConfig>: 检查字段的属性来源配置
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool ParseReferenceConfigFile(string configPath, out Dictionary<string, List<SourceConfig>> result, string checkLayerName, int minProgress)
        {
            // Reads the Excel file through ReadExcelByRowIndex, using a sheet selector and a
            // per-cell callback. The check-field cell opens or continues a field. A PRCTAG cell
            // starts a new SourceConfig unless it repeats the last tag of that field. A
            // source-config cell adds an AttributeValue to the last SourceConfig. The method,
            // description and CZZZA cells set properties on the last AttributeValue. Any
            // exception, including a required cell left blank, fails the whole parse.
            result = new Dictionary<string, List<SourceConfig>>();
            try
            {
                if (!File.Exists(configPath)) throw new Exception($"专题资料配置文件[{configPath}]不存在");
                // Only the extension is checked; a corrupt workbook fails later inside the reader.
                if (!configPath.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) && !configPath.EndsWith(".xls", StringComparison.OrdinalIgnoreCase)) throw new Exception($"专题资料配置文件[{configPath}]不是excel文件");
                string checkFieldName = "";
                string prctagValue = "";
                Dictionary<string, List<SourceConfig>> configInfo = new Dictionary<string, List<SourceConfig>>();
                string sheetName = "";
                // The sheet name is stored for the empty-result message.
                ReadExcelByRowIndex(configPath,
                    sheets =>
                    {
                        //选择和数据名称对应的sheet页
                        foreach (var sheet in sheets)
                        {
                            {
                                // A sheet is accepted if its name starts with the first 6, 4 or 3
                                // characters of the data source name, and the first such sheet
                                // wins. A name shorter than six characters makes Substring throw,
                                // which the catch reports as a parse failure.
                                if (!sheet.Name.StartsWith(CurrentCheckDataSource.Name.Substring(0, 6)) && !sheet.Name.StartsWith(CurrentCheckDataSource.Name.Substring(0, 4)) && !sheet.Name.StartsWith(CurrentCheckDataSource.Name.Substring(0, 3)))
                                {
                                    continue;
                                }
                                sheetName = sheet.Name;
                                return sheet.Name;
                            }
                        }
                        // After this warning an empty sheet name is returned.
                        Log(enumOperatorState.Print, enumMessageType.Warning, $"未在专题资料配置文件[{configPath}]中找到数据[{Path.GetFileNameWithoutExtension(CurrentCheckDataSource.Name)}]所对应的配置，将读取第一个表({sheets[0].Name})作为配置文件。", minProgress);
                        return "";
                    },
                    (rowIndex, columnName, cellValue) =>
                    {
                        // A blank check-field cell clears checkFieldName, so the rest of that row
                        // is ignored.
                        if (columnName.Equals(CheckFieldColumnName, StringComparison.OrdinalIgnoreCase))//检查字段
                        {
                            checkFieldName = cellValue;
                            // The warning names the row; the row is then dropped and not treated
                            // as a failure.
                            if (string.IsNullOrWhiteSpace(cellValue))
                            {
                                Log(enumOperatorState.Print, enumMessageType.Warning, string.Format("专题资料配置文件[{0}]第{1}读取异常，列“{2}”不能为空", configPath, rowIndex, CheckFieldColumnName), minProgress);
                                return;
                            }
                            // A field spread over several rows keeps adding to one list.
                            if (!configInfo.ContainsKey(checkFieldName)) configInfo.Add(checkFieldName, new List<SourceConfig>());
                            return;
                        }
                        // Guards the rows whose check-field cell was blank.
                        if (string.IsNullOrWhiteSpace(checkFieldName))
                        {
                            return;
                        }
                        if (columnName.Equals(PrcTagColumnName, StringComparison.OrdinalIgnoreCase))//属性来源标记
                        {
                            // A blank tag throws, failing the whole configuration.
                            if (string.IsNullOrWhiteSpace(cellValue)) throw new Exception(string.Format("专题资料配置文件[{0}]第{1}读取异常，{2}不能为空", configPath, rowIndex, PrcTagColumnName));
                            // Only consecutive duplicates merge. Example: rows tagged 13, 13, 14
                            // for HEIGHT give one "13" config with two values and one "14" config,
                            // while 13, 14, 13 give three configs.
                            if (configInfo[checkFieldName].Count < 1 || (!configInfo[checkFieldName][configInfo[checkFieldName].Count - 1].AttributeAndSourceTag.Equals(cellValue)))
                            {
                                prctagValue = cellValue;
                                configInfo[checkFieldName].Add(new SourceConfig(cellValue));
                            }
                        }
                        else if (columnName.Equals(SourceConfigColumnName, StringComparison.OrdinalIgnoreCase))//属性来源配置
                        {
                            if (string.IsNullOrWhiteSpace(cellValue)) throw new Exception(string.Format("专题资料配置文件[{0}]第{1}读取异常，{2}不能为空", configPath, rowIndex, SourceConfigColumnName));
                            // Parsed with the check layer's name so that values can refer to the
                            // check layer itself.
                            var attributeValue = AttributeValue.FromString(cellValue, checkLayerName);
                            // Needs a SourceConfig already created for this field. Without one the
                            // index is out of range and the parse fails.
                            configInfo[checkFieldName][configInfo[checkFieldName].Count - 1].AttributeValues.Add(attributeValue);
                        }
                        else if (columnName.Equals(GetMehtodColumnName, StringComparison.OrdinalIgnoreCase))//检查方式
                        {
                            if (configInfo[checkFieldName].Count > 0)
                            {
                                // The cell "1" selects FristExist; any other text, including an
                                // empty cell, selects AnyExist.
                                configInfo[checkFieldName][configInfo[checkFieldName].Count - 1].AttributeValues[configInfo[checkFieldName][configInfo[checkFieldName].Count - 1].AttributeValues.Count - 1].GetValueMethod = (cellValue.Equals("1") ? GetValueMethodEnum.FristExist : GetValueMethodEnum.AnyExist);
                            }
                        }
                        else if (columnName.Equals(MessageDescribeColumnName, StringComparison.OrdinalIgnoreCase))//数据来源描述
                        {
                            if (configInfo[checkFieldName].Count > 0)
                            {
                                configInfo[checkFieldName][configInfo[checkFieldName].Count - 1].AttributeValues[configInfo[checkFieldName][configInfo[checkFieldName].Count - 1].AttributeValues.Count - 1].MessageDescribe = cellValue;
                            }
                        }
                        else if (columnName.Equals(CZZZAFiterColumnName, StringComparison.OrdinalIgnoreCase))//取值时是否筛选在CZZZA内图斑
                        {
                            if (configInfo[checkFieldName].Count > 0)
                            {
                                // An unparsable cell becomes 0, which CheckAttribute treats as
                                // "use only for features inside CZZZA".
                                int.TryParse(cellValue, out int value);
                                configInfo[checkFieldName][configInfo[checkFieldName].Count - 1].AttributeValues[configInfo[checkFieldName][configInfo[checkFieldName].Count - 1].AttributeValues.Count - 1].CheckInCZZZA = (EnumCheckInCZZZA)value;
                            }
                        }
                    }
                    ,true
                    );
                result = new Dictionary<string, List<SourceConfig>>(configInfo);
                // An empty result would leave nothing to check, so the rule stops with a Fault
                // record.
                if (result.Count < 1)
                {
                    string errorMsg5 = $"专题资料配置文件[{configPath}]中表“{sheetName}”读取结果为空，专题资料配置错误，停止检查。";
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg5, 0, null));
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Error, errorMsg5, minProgress);
                    return false;
                }
                //按属性来源标记排序
                foreach (var configItem in result)
                {
                    // Sorting by tag puts a tag ending in 3 ahead of the matching tag ending in 4
                    // (for example "13" before "14"). CheckAttribute relies on this when it skips
                    // a 4-tag config once the 3-tag config has settled the feature.
                    configItem.Value.Sort((v1, v2) => v1.AttributeAndSourceTag.CompareTo(v2.AttributeAndSourceTag));
                }
            }
            catch (Exception ex)
            {
                string errorMsg2 = $"专题资料配置文件[{configPath}]解析异常，原因：{ex.Message}";
                CheckRecord record2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg2 + "。", 0, null);
                RecordCollection.Add(record2);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Error, errorMsg2 + "，位置：" + ex.StackTrace + "。", minProgress);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查数据和专题资料的属性一致性执行方法
        /// </summary>
        /// <param name="errorRecords"></param>
        /// <param name="referenceDatabasePath"></param>
        /// <param name="referenceLayerName"></param>
        /// <param name="sourceConfigs"></param>
        /// <param name="featureClassByCheck"></param>
        /// <param name="isLastReferenceData"></param>
        /// <param name="checkLayerArea"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <returns></returns>
        private bool ReferenceLayerAttributeCheck(ref Dictionary<int, ErrorrRecord> errorRecords, string referenceDatabasePath, string referenceLayerName, ref Dictionary<string, List<SourceConfig>> sourceConfigs, IFeatureClass featureClassByCheck, bool isLastReferenceData, ref Dictionary<int, double> checkLayerArea, int minProcess, int maxProcess)
        {
            // For one reference layer: rejects geometry types other than point and polygon, gets
            // areas for polygon layers, intersects the check layer with the reference layer, pairs
            // features through FindSpotRelation, records the matched check OIDs, and runs the
            // comparisons. Returns false on any failure after writing a record. Execute uses the
            // result only for progress.
            try
            {
                using (var release = new ComReleaser())
                {
                    //打开专题资料数据图层
                    IFeatureClass featureClassByReference = OpenFeatureClass(referenceDatabasePath, referenceLayerName, minProcess);
                    // OpenFeatureClass has already written the record for a missing layer.
                    if (featureClassByReference == null) return false;

                    var dss = featureClassByCheck as IDataset;
                    var checkLayerName = dss.Name;
                    // Lines and other geometry types cannot be related by area or position here,
                    // so the layer is rejected.
                    if (featureClassByReference.ShapeType != esriGeometryType.esriGeometryPolygon && featureClassByReference.ShapeType != esriGeometryType.esriGeometryPoint)
                    {
                        string errorMsg0 = $"专题资料图层[{referenceLayerName}]不是面图层或点图层，无法进行检查。";
                        Log(enumOperatorState.Print, enumMessageType.Error, errorMsg0, maxProcess);
                        CheckRecord record0 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg0, 0, null);
                        RecordCollection.Add(record0);
                        return false;
                    }

                    Dictionary<int, double> referenceLayerArea = new Dictionary<int, double>();
                    if (featureClassByReference.ShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        // Point layers leave referenceLayerArea empty, which makes
                        // FindSpotRelation keep every intersecting pair.
                        referenceLayerArea = GetLayerArea(featureClassByReference);
                        // Computed only on the first polygon layer; later calls reuse the cached
                        // dictionary.
                        checkLayerArea = (checkLayerArea == null || checkLayerArea.Count < 1) ? GetLayerArea(featureClassByCheck) : checkLayerArea;
                    }
                    // Progress is split into three parts: intersect, relation building, and
                    // comparison.
                    int perStep = (maxProcess - minProcess) / 3;
                    Log(enumOperatorState.Print, enumMessageType.Process, $"图层{checkLayerName}与图层{referenceLayerName}开始进行相交操作...", minProcess);
                    _systemGp.ModifyProcess(minProcess, minProcess + perStep);
                    // Undoes the temporary-copy path left by an earlier rule so the intersect
                    // reads the original check data.
                    CheckObject.DefineDataFullPath = CurrentCheckDataSource.FullPath;
                    GeoObjectValue intersectResult = new GeoObjectValue(false, false, enumDatasetType.GeoDataset | enumDatasetType.FeatureClass | enumDatasetType.Table);
                    intersectResult.AddDatasetObjValue(referenceLayerName, enumDatasetType.GeoDataset | enumDatasetType.FeatureClass | enumDatasetType.Table, null);
                    intersectResult.DefineDataFullPath = referenceDatabasePath;
                    //进行相交操作，结果在gpResultDataPath中
                    List<string> msgs = new List<string>();
                    // The output path comes back through gpResultDataPath and is split into folder
                    // and layer name for FindSpotRelation.
                    if (!_systemGp.Intersect(new List<GeoObjectValue>() { CheckObject, intersectResult }, out string gpResultDataPath, EnumConnectAttribute.JOIN_ONE_TO_ONE, EnumOutputType.INPUT, "", -1, true))
                    {
                        msgs.ForEach(g => Log(enumOperatorState.Print, enumMessageType.Process, g, maxProcess));
                        string errorMsg2 = $"图层[{checkLayerName}]和专题资料图层[{referenceLayerName}]标识操作失败，详情请查看日志。";
                        CheckRecord record2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg2, 0, null);
                        RecordCollection.Add(record2);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Error, errorMsg2, maxProcess);
                        return false;
                    }
                    minProcess += perStep;
                    Log(enumOperatorState.Print, enumMessageType.Process, $"开始查找检查数据与专题资料（{referenceLayerName}）图斑对应关系...", minProcess);
                    // Relations come back as check OID → (reference OID → intersection area) and
                    // as reference OID → check OIDs.
                    FindSpotRelation(checkLayerName, referenceDatabasePath, referenceLayerName, Path.GetDirectoryName(gpResultDataPath), Path.GetFileName(gpResultDataPath), checkLayerArea, referenceLayerArea, out var checkSpotRelation, out var referenceSpotRelation, minProcess, minProcess + perStep);
                    var checkId = checkSpotRelation.Keys.ToList();
                    // Accumulates across layers, so a feature matched in any layer counts as
                    // having a reference.
                    checkId.ForEach(v =>
                    {
                        if (_checkRelationId.Contains(v)) return;
                        _checkRelationId.Add(v);
                    });
                    minProcess += perStep;
                    Log(enumOperatorState.Print, enumMessageType.Process, $"开始检查与专题资料数据图层{referenceLayerName}的属性一致性...", minProcess);
                    // Reference areas are not needed past this point.
                    referenceLayerArea.Clear();
                    referenceLayerArea = null;
                    CheckReferenceAttributeEqual(ref errorRecords, ref sourceConfigs, checkSpotRelation, referenceSpotRelation, featureClassByCheck, featureClassByReference, isLastReferenceData, minProcess, maxProcess);

                    checkSpotRelation.Clear();
                    checkSpotRelation = null;
                    referenceSpotRelation.Clear();
                    referenceSpotRelation = null;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = $"执行检查异常，原因：{ex.Message}";
                Log(enumOperatorState.Print, enumMessageType.Error, errorMsg + ", 位置:" + ex.StackTrace, maxProcess);
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg + "。", 0, null);
                RecordCollection.Add(record);
                return false;
            }


            return true;
        }

        /// <summary>
        /// 获取图层各要素的面积
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        private Dictionary<int, double> GetLayerArea(IFeatureClass featureClass)
        {
            // Returns OID → area through AttributeValue.GetArea. Empty and non-area shapes get 0,
            // so every OID has an entry.
            Dictionary<int, double> result = null;
            using (var release = new ComReleaser())
            {
                IQueryFilter queryFilter = new QueryFilterClass();
                release.ManageLifetime(queryFilter);
                // Only the OID and shape are fetched, which keeps the scan light.
                queryFilter.SubFields = $"{featureClass.OIDFieldName},{featureClass.ShapeFieldName}";
                result = new Dictionary<int, double>(featureClass.FeatureCount(queryFilter));
                // Recycling cursor: each feature is read before the next call reuses the object.
                IFeatureCursor featureCursor = featureClass.Search(queryFilter, true);
                release.ManageLifetime(featureCursor);
                IFeature feature = null;
                while ((feature = featureCursor.NextFeature()) != null)
                {
                    // Empty shapes get an explicit 0, so later lookups by OID find an entry.
                    if (feature.Shape == null || feature.Shape.IsEmpty)
                    {
                        result.Add(feature.OID, 0);
                    }
                    else if (feature.Shape is IArea area)
                    {
                        result.Add(feature.OID, AttributeValue.GetArea(feature.Shape));
                        ComReleaser.ReleaseCOMObject(area);
                    }
                    else
                    {
                        result.Add(feature.OID, 0);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 查找检查数据和待检查数据的要素对应关系
        /// </summary>
        /// <param name="checkLayerName"></param>
        /// <param name="referencePath"></param>
        /// <param name="referenceLayerName"></param>
        /// <param name="gpResultDataPath"></param>
        /// <param name="gpResultLayerName"></param>
        /// <param name="checkSpotRelation"></param>
        /// <param name="referenceSpotRelation"></param>
        /// <param name="minProgress"></param>
        /// <param name="maxProgress"></param>
        private void FindSpotRelation(string checkLayerName, string referencePath, string referenceLayerName, string gpResultDataPath, string gpResultLayerName, Dictionary<int, double> checkLayerArea, Dictionary<int, double> referenceLayerArea, out Dictionary<int, Dictionary<int, double>> checkSpotRelation, out Dictionary<int, List<int>> referenceSpotRelation, int minProgress, int maxProgress)
        {
            // Builds the pairs from the intersect output, then drops the weak pairs and, where
            // other matches exist, the larger reference polygons that swallow a check polygon.
            // Check OIDs left with no pair are removed. For point layers every intersecting pair
            // is kept.
            checkSpotRelation = new Dictionary<int, Dictionary<int, double>>();
            referenceSpotRelation = new Dictionary<int, List<int>>();

            using (var release = new ComReleaser())
            {
                //获取相交结果的FID_checkLayerName，FID_referenceLayerName字段
                IFeatureClass gpResultDataClass = OpenFeatureClass(gpResultDataPath, gpResultLayerName, minProgress);
                if (gpResultDataClass == null) return;

                // Field names follow the FID_<layer> pattern of the intersect output.
                var indexCheckLayerId = gpResultDataClass.FindField($"FID_{checkLayerName}");
                var indexReferenceLayerId = gpResultDataClass.FindField($"FID_{referenceLayerName}");
                IQueryFilter queryFilter = new QueryFilterClass();
                release.ManageLifetime(queryFilter);
                queryFilter.SubFields = $"{gpResultDataClass.OIDFieldName},FID_{checkLayerName},FID_{referenceLayerName},{gpResultDataClass.ShapeFieldName}";
                // Rows where either side is -1 have no partner on that side and are excluded.
                queryFilter.WhereClause = $"FID_{checkLayerName} <> -1 AND FID_{referenceLayerName} <> -1";
                var featureCursor = gpResultDataClass.Search(queryFilter, true);
                release.ManageLifetime(featureCursor);
                while (featureCursor.NextFeature() is IFeature feature)
                {
                    // Rows whose ids do not parse as integers are skipped.
                    if (!int.TryParse($"{feature.get_Value(indexCheckLayerId)}", out int checkId)) continue;
                    if (!int.TryParse($"{feature.get_Value(indexReferenceLayerId)}", out int referenceId)) continue;
                    double area = 0;
                    // Point outputs contribute 0 area, which is harmless because point layers skip
                    // the area ratios.
                    if (gpResultDataClass.ShapeType == esriGeometryType.esriGeometryPolygon && feature.Shape is IArea areaIntersect)
                    {
                        area = AttributeValue.GetArea(feature.Shape);
                    }
                    // Multipart intersections are summed. Example: check 7 and reference 3 meeting
                    // in pieces of 10 and 5 give 15.
                    if (checkSpotRelation.ContainsKey(checkId) && !checkSpotRelation[checkId].ContainsKey(referenceId))
                    {
                        checkSpotRelation[checkId].Add(referenceId, area);
                    }
                    else if (checkSpotRelation.ContainsKey(checkId) && checkSpotRelation[checkId].ContainsKey(referenceId))
                    {
                        checkSpotRelation[checkId][referenceId] += area;
                    }
                    else if (!checkSpotRelation.ContainsKey(checkId))
                    {
                        checkSpotRelation.Add(checkId, new Dictionary<int, double>() { { referenceId, area } });
                    }
                }
                // Removals are collected first because the dictionaries cannot change while they
                // are enumerated.
                Dictionary<int, List<int>> removeIds = new Dictionary<int, List<int>>();
                foreach (var checkInfo in checkSpotRelation)
                {
                    List<int> removeFromCheckSpotRelation = new List<int>();
                    List<int> hasBiggerCompareToCheck = new List<int>();//比对图层图斑比待检查图层图斑大，并且相交部分大于待检查图斑面积的98%
                    foreach (var referenceInfo in checkInfo.Value)
                    {
                        // Example with threshold 0.3: check area 200, reference area 50,
                        // intersection 40 give 0.2 and 0.8; since 0.8 exceeds 0.3, the pair is
                        // kept.
                        bool isRelationSpot = referenceLayerArea.Count < 1 || referenceInfo.Value / checkLayerArea[checkInfo.Key] > SpotRelationThreshold || referenceInfo.Value / referenceLayerArea[referenceInfo.Key] > SpotRelationThreshold;
                        if (isRelationSpot)
                        {
                            //同一个待检查图层图斑对应的多个比对图层要素
                            if (referenceSpotRelation.ContainsKey(referenceInfo.Key) && !referenceSpotRelation[referenceInfo.Key].Contains(checkInfo.Key))
                            {
                                referenceSpotRelation[referenceInfo.Key].Add(checkInfo.Key);
                            }
                            else if (!referenceSpotRelation.ContainsKey(referenceInfo.Key))
                            {
                                referenceSpotRelation.Add(referenceInfo.Key, new List<int> { checkInfo.Key });
                            }
                        }
                        //判断是否无对应关系，移除
                        else if (!isRelationSpot)
                        {
                            // Weak pairs are removed from checkSpotRelation only; they were never
                            // added to referenceSpotRelation.
                            removeFromCheckSpotRelation.Add(referenceInfo.Key);
                        }
                        //相交部分大于待检查图斑面积的98%，且比对图斑面积大于待检查图斑面积
                        if (isRelationSpot && referenceLayerArea.Count > 0)
                        {
                            // Example: check area 100, reference area 500, intersection 99 give
                            // 0.99 > 0.98 and a ratio of 5 > 1, so the reference is a covering
                            // candidate.
                            if (referenceInfo.Value / checkLayerArea[checkInfo.Key] > 0.98 && (referenceLayerArea[referenceInfo.Key] / checkLayerArea[checkInfo.Key]) > 1)
                            {
                                hasBiggerCompareToCheck.Add(referenceInfo.Key);
                            }
                        }
                    }
                    //除去上述比对图斑后仍存在其他对应图斑时，移除这些比对图斑
                    if (removeFromCheckSpotRelation.Count < checkInfo.Value.Count && (removeFromCheckSpotRelation.Count + hasBiggerCompareToCheck.Count < checkInfo.Value.Count))
                    {
                        // Covering candidates are dropped only while some other pair remains.
                        // Example: pairs A (covering), B and C with nothing weak give 0 + 1 < 3,
                        // so A is dropped. When A is the only pair, it stays. A dropped reference
                        // disappears from referenceSpotRelation for every check feature.
                        removeFromCheckSpotRelation.AddRange(hasBiggerCompareToCheck);
                        foreach (var referenceId in hasBiggerCompareToCheck)
                        {
                            if (!referenceSpotRelation.ContainsKey(referenceId)) continue;
                            referenceSpotRelation.Remove(referenceId);
                        }
                    }
                    // Only check OIDs with something to drop are recorded.
                    if (removeFromCheckSpotRelation.Count > 0) removeIds.Add(checkInfo.Key, removeFromCheckSpotRelation);
                }
                // Removals are applied after enumeration.
                foreach (var remove in removeIds)
                {
                    foreach (var referenceId in remove.Value)
                    {
                        checkSpotRelation[remove.Key].Remove(referenceId);
                    }
                }
                // Check features left with no pair are not compared against this layer.
                var ks = new List<int>(checkSpotRelation.Where(v => v.Value.Count < 1).Select(v => v.Key).ToList());
                foreach (var key in ks)
                {
                    checkSpotRelation.Remove(key);
                }
            }
        }

        /// <summary>
        /// 检查数据和专题资料的属性一致性执行方法
        /// </summary>
        /// <param name="referenceSpotRelation"></param>
        /// <param name="errorRecords"></param>
        /// <param name="featureClassByCheck"></param>
        /// <param name="featureClassByReference"></param>
        /// <param name="minProgress"></param>
        /// <param name="maxProgress"></param>
        private void CheckReferenceAttributeEqual(ref Dictionary<int, ErrorrRecord> errorRecords, ref Dictionary<string, List<SourceConfig>> sourceConfigs, Dictionary<int, Dictionary<int, double>> checkSpotRelation, Dictionary<int, List<int>> referenceSpotRelation, IFeatureClass featureClassByCheck, IFeatureClass featureClassByReference, bool isLastReferenceData, int minProgress, int maxProgress)
        {
            // Compares in three passes: one reference polygon shared by several check features,
            // one-to-one pairs, and one check feature with several references. The shared
            // checkedIds list ensures each check feature is handled once per reference layer, in
            // the first pass that reaches it.
            int perStep = (maxProgress - minProgress) / 3;
            // Deferred query: references related to more than one check feature.
            var relationN1 = referenceSpotRelation.Where(v => v.Value.Count > 1);//多检查图斑对应一个专题资料图斑

            //加该判断是为了满足一对空
            var checkIdsN1 = relationN1.ToList().SelectMany(v => v.Value) ?? new List<int>();

            // Check features already covered by the many-to-one group are excluded from the
            // one-to-one pass.
            var relation11 = checkSpotRelation.Where(v => v.Value != null && v.Value.Count == 1 && !checkIdsN1.Contains(v.Key)); //对应关系为一对一的
            // A check feature with several references may also appear in the many-to-one group.
            // checkedIds then skips it here.
            var relationN = checkSpotRelation.Where(v => v.Value != null && v.Value.Count > 1); //对应关系为一对多的
            var checkIds = featureClassByCheck as IDataset;
            var referenceIds = featureClassByReference as IDataset;
            Log(enumOperatorState.Print, enumMessageType.Process, $"开始检查图层{checkIds.Name}与{referenceIds.Name}多对一关系要素...", minProgress);
            // Shared by reference across the three passes.
            List<string> checkedIds = new List<string>();
            foreach (var kv in relationN1)
            {
                // For the shared reference, maps each related check OID to its intersection area
                // with that reference.
                var dic = new Dictionary<int, double>();
                foreach (var ks in kv.Value)
                {
                    var dic3 = checkSpotRelation[ks];
                    dic.Add(ks, dic3[kv.Key]);
                }
                // In this pass the reference OID is passed as checkId and isN1 is true.
                CheckAttribute(ref errorRecords, ref sourceConfigs, kv.Key, dic, true, featureClassByCheck, featureClassByReference, isLastReferenceData, ref checkedIds);
            }
            minProgress += perStep;
            Log(enumOperatorState.Print, enumMessageType.Process, $"开始检查图层{checkIds.Name}与{referenceIds.Name}一对一关系要素...", minProgress + perStep);
            // Here checkId is the check OID and the dictionary holds its single reference.
            foreach (var kv in relation11)
            {
                CheckAttribute(ref errorRecords, ref sourceConfigs, kv.Key, kv.Value, false, featureClassByCheck, featureClassByReference, isLastReferenceData, ref checkedIds);
            }
            minProgress += perStep;
            Log(enumOperatorState.Print, enumMessageType.Process, $"开始检查图层{checkIds.Name}与{referenceIds.Name}一对多关系要素...", minProgress + perStep);
            // Here checkId is the check OID and the dictionary holds several references with their
            // areas.
            foreach (var kv in relationN)
            {
                CheckAttribute(ref errorRecords, ref sourceConfigs, kv.Key, kv.Value, false, featureClassByCheck, featureClassByReference, isLastReferenceData, ref checkedIds);
            }
            checkedIds.Clear();
            // These are the caller's instances; the caller clears them again.
            checkSpotRelation.Clear();
            referenceSpotRelation.Clear();
            relationN1 = null;
            relation11 = null;
            relationN = null;
            checkIdsN1 = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }



        /// <summary>
        /// 属性一致性检查关系类别数据的方法
        /// </summary>
        /// <param name="errorRecords"></param>
        /// <param name="checkId"></param>
        /// <param name="relatedIdIntersectSize"></param>
        /// <param name="isN1"></param>
        private Dictionary<int, string> CheckAttribute(ref Dictionary<int, ErrorrRecord> errorRecords, ref Dictionary<string, List<SourceConfig>> sourceConfigs, int checkId, Dictionary<int, double> relatedIdIntersectSize, bool isN1, IFeatureClass featureClassByCheck, IFeatureClass featureClassByReference, bool isLastReferenceData, ref List<string> checkedIds)
        {
            // With isN1 set, checkId is a reference OID and the dictionary keys are check OIDs;
            // otherwise checkId is the check OID and the keys are reference OIDs. For each check
            // feature not yet seen on this layer it runs the optional whole-collect test, then,
            // for each field and SourceConfig, gathers the values of AttributeValues that refer to
            // this layer and compares them with the input value. Depending on the tag, on whether
            // more layers remain and on whether more values are pending, it writes a message,
            // stores a pending message, defers the decision, or marks the feature as decided.
            Dictionary<int, string> result = new Dictionary<int, string>();
            var checkDs = featureClassByCheck as IDataset;
            var referenceDs = featureClassByReference as IDataset;
            string checkLayerName = checkDs.Name.ToUpper();
            string referenceLayerName = referenceDs.Name.ToUpper();
            var currentCheckFeatures = new List<IFeature>();
            var referenceFeatures = new List<IFeature>();
            try
            {
                //多个的图斑只检查一次，省得重复输出检查记录
                List<int> currentCheckIds = !isN1 ? new List<int>() { checkId } : new List<int>(relatedIdIntersectSize.Keys);
                // The checkedIds filter works on strings, so OIDs are stored as text.
                List<int> removeCheckIds = new List<int>();
                foreach (int currentCheckId in currentCheckIds)
                {
                    if (checkedIds.Contains($"{currentCheckId}"))
                    {
                        removeCheckIds.Add(currentCheckId);
                        continue;
                    }
                    else
                    {
                        checkedIds.Add($"{currentCheckId}");
                    }
                }
                // Only check features new to this layer stay in the list.
                removeCheckIds.ForEach(v => currentCheckIds.Remove(v));
                // Nothing new to check, so the result comes back empty.
                if (currentCheckIds.Count < 1) return result;

                // The reference OIDs related to the current check features.
                List<int> relationIds = !isN1 ? new List<int>(relatedIdIntersectSize.Keys) : new List<int>() { checkId };
                // Message text shows at most five OIDs. Example: ids 1 to 7 give "1、2、3、4、5...".
                string referenceIdsStr = relationIds.Count > 5 ? $"{string.Join<int>("、", relationIds.GetRange(0, 5))}..." : string.Join<int>("、", relationIds);
                // Fewer than 10 OIDs are fetched here and released in finally. For 10 or more an
                // empty list is passed, and AttributeValue.GetFeature works from the OID list
                // instead.
                currentCheckFeatures = currentCheckIds.Count < 10 ? currentCheckIds.ConvertAll<IFeature>(v => featureClassByCheck.GetFeature(v)) : new List<IFeature>();
                referenceFeatures = relationIds.Count < 10 ? relationIds.ConvertAll<IFeature>(v => featureClassByReference.GetFeature(v)) : new List<IFeature>();


                //多个检查图斑对应一个专题图斑
                foreach (var feature in AttributeValue.GetFeature(currentCheckFeatures, featureClassByCheck, currentCheckIds))
                {

                    // OID used as the key in errorRecords.
                    int checkFeatureId = feature.OID;
                    if (feature.Shape == null || feature.Shape.IsEmpty) continue;


                    Dictionary<int, double> currentRelationIdIntersectSize = new Dictionary<int, double>();
                    //多个检查图斑对应一个专题图斑中的一个专题图斑要素
                    if (isN1)
                    {
                        // One reference with this check feature's intersection area, taken from
                        // the many-to-one map.
                        currentRelationIdIntersectSize.Add(relationIds[0], relatedIdIntersectSize[feature.OID]);
                    }
                    else
                    {
                        // A copy, so the value getters cannot change the caller's map.
                        currentRelationIdIntersectSize = new Dictionary<int, double>(relatedIdIntersectSize);
                    }
                    // Runs at most once per check feature, and only for polygon reference layers
                    // that have whole-collect sources.
                    if (_wholeCollectAttributeSource.ContainsKey(referenceLayerName) && !_checkedIdsByWholeCollect.Contains(feature.OID) && featureClassByReference.ShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        var floorsByReference = new Dictionary<int, double>();
                        var areaOfReference = new Dictionary<int, double>();
                        //读取楼层数数值
                        int indexField = -1;
                        string selectFieldName = "";
                        //这个循环是为了取楼层数属性
                        foreach (var selectField in _wholeCollectAttributeSource[referenceLayerName])
                        {
                            // The first configured field that exists wins. If none exists,
                            // indexField stays -1 and the test is skipped.
                            indexField = featureClassByReference.FindField(selectField);
                            selectFieldName = selectField;
                            if (indexField > -1) break;
                        }
                        // Floors are read for every related reference polygon.
                        if (indexField > -1)
                        {
                            foreach (var referenceFeature in AttributeValue.GetFeature(referenceFeatures, featureClassByReference, relationIds))
                            {
                                // An unparsable floor count becomes 0. The area is stored before
                                // the floor filter, so polygons without a valid floor still have
                                // an area.
                                double.TryParse($"{referenceFeature.get_Value(indexField)}", out double floor);
                                if (referenceFeature.Shape is IArea)
                                {
                                    areaOfReference.Add(referenceFeature.OID, AttributeValue.GetArea(referenceFeature.Shape));
                                }

                                // Floors below 1 are treated as invalid and take no part in the
                                // spread.
                                if (floor < 1)
                                {
                                    continue;
                                }
                                floorsByReference.Add(referenceFeature.OID, floor);
                            }
                            // Example: floors A=6, B=6, C=2 with threshold 1 give a spread of 4 >
                            // 1. A and B are the highest, and their summed area is tested against
                            // the check area.
                            if (floorsByReference.Count > 0 && floorsByReference.Max(v => v.Value) - floorsByReference.Min(v => v.Value) > FloorThreshold)
                            {
                                // Every reference polygon at the highest floor count adds to the
                                // area; the one at the lowest count is used only in the message.
                                var keyValuePairsMax = floorsByReference.Where(v => v.Value == floorsByReference.Max(e => e.Value));
                                var keyValuePairsMin = floorsByReference.Where(v => v.Value == floorsByReference.Min(e => e.Value));
                                double checkAreaMax = 0;
                                List<int> ids = new List<int>();
                                foreach (var maxPair in keyValuePairsMax)
                                {
                                    checkAreaMax += areaOfReference[maxPair.Key];
                                    ids.Add(maxPair.Key);
                                }

                                // Example with threshold 0.1: check area 1000 and highest-floor
                                // area 80 give 0.08 < 0.1, so the feature is reported.
                                if (feature.Shape is IArea areaOfCheck && (PercentageThresholdByWholeCollect < 0 || checkAreaMax / AttributeValue.GetArea(feature.Shape) < PercentageThresholdByWholeCollect))
                                {
                                    string errorMsgWholeCollect = $"图层[{checkLayerName}]要素{feature.OID}不应整体采集，对应专题资料[{referenceLayerName}]要素{keyValuePairsMax.First().Key}最高层数[{selectFieldName}={floorsByReference.Max(v => v.Value)}]与要素{keyValuePairsMin.First().Key}最低层数[{selectFieldName}={floorsByReference.Min(v => v.Value)}]差值大于阈值{FloorThreshold}。";

                                    if (errorRecords.ContainsKey(checkFeatureId))
                                    {
                                        errorRecords[checkFeatureId].Messages.Add(errorMsgWholeCollect);
                                    }
                                    else
                                    {
                                        errorRecords.Add(checkFeatureId, new ErrorrRecord(checkFeatureId, new List<string>() { errorMsgWholeCollect }));
                                    }
                                }
                                // Marked as done whether or not a message was written. A feature
                                // with no valid floors is not marked and can be tested on a later
                                // layer.
                                _checkedIdsByWholeCollect.Add(feature.OID);
                            }
                            else if (floorsByReference.Count > 0 && floorsByReference.Max(v => v.Value) - floorsByReference.Min(v => v.Value) <= FloorThreshold)
                            {
                                // A spread within the threshold also settles the feature, so later
                                // layers skip it.
                                _checkedIdsByWholeCollect.Add(feature.OID);
                            }
                        }
                    }
                    foreach (var fieldConfig in sourceConfigs)
                    {
                        // Features flagged by CheckDefaultValue for this field are skipped.
                        if (_checkFieldFeatureIds.ContainsKey(fieldConfig.Key) && _checkFieldFeatureIds[fieldConfig.Key].Contains(feature.OID)) continue;
                        var indexField = featureClassByCheck.FindField(fieldConfig.Key);
                        if (indexField < 0) continue;
                        var indexPrctagField = featureClassByCheck.FindField(_prctagFieldName);
                        if (indexPrctagField < 0) continue;
                        // The threshold is chosen by exact field-name match.
                        double threhold = _heightField.Contains(fieldConfig.Key) ? HeightThreshold : AreaThreshold;

                        foreach (var sourceConfig in fieldConfig.Value)
                        {
                            // Once a feature has been recorded, the next line's continue skips
                            // every SourceConfig of every field for this feature on this layer, so
                            // it gets no value comparison here.
                            if (MultipleReferencePointIsError && featureClassByReference.ShapeType == esriGeometryType.esriGeometryPoint && relationIds.Count > 1)
                            {
                                string errorMsg1 = $"图层[{checkLayerName}]要素{feature.OID}对应专题资料图层{referenceLayerName}中多个点要素{referenceIdsStr}，请人工核实属性值填写是否正确。";

                                // Keeps it to one review message per feature across all reference
                                // layers.
                                if (multipleReferenceCheckIds.Contains(feature.OID)) continue;
                                if (!multipleReferenceCheckIds.Contains(feature.OID))
                                {
                                    multipleReferenceCheckIds.Add(feature.OID);
                                }

                                if (errorRecords.ContainsKey(checkFeatureId))
                                {
                                    errorRecords[checkFeatureId].Messages.Add(errorMsg1);
                                }
                                else
                                {
                                    errorRecords.Add(checkFeatureId, new ErrorrRecord(checkFeatureId, new List<string>() { errorMsg1 }));
                                }

                                continue;
                            }

                            //如果要取的属性值牵扯到图斑几何面积，直接导出到临时数据库计算
                            if (sourceConfig.AttributeValues.FindIndex(v => v.IsCalclateCheckDataGeodeArea()) > -1)
                            {
                                // Configs that need the feature's own geodesic area are settled in
                                // OutputErrorAndCheckGeodeArea.
                                continue;
                            }
                            if (sourceConfig.AttributeValues.Count < 1)
                            {
                                continue;
                            }
                            var errMsgs = "";
                            // Value lists from AnyExist sources go here, keyed by the list
                            // instance.
                            Dictionary<List<double>, GetValueMethodEnum> valuesByGeoArea = new Dictionary<List<double>, GetValueMethodEnum>();
                            // Value lists from FristExist sources go here.
                            Dictionary<List<double>, GetValueMethodEnum> valuesByGeoArea13 = new Dictionary<List<double>, GetValueMethodEnum>();
                            // Set when a source refers only to the check layer itself; it changes
                            // the message wording to "检查图层要素".
                            var containsWhatever = false;
                            //第一优先级的CZZZA状态,同一属性的需要满足同一个优先级状态，不同的属性值可以取不同状态下的
                            var czzzaType = EnumCheckInCZZZA.NotCheck;
                            List<AttributeValue> getAttributeValues = new List<AttributeValue>();
                            foreach (var att in sourceConfig.AttributeValues)
                            {
                                Dictionary<List<double>, GetValueMethodEnum> currentValues = new Dictionary<List<double>, GetValueMethodEnum>();
                                List<string> referenceLayers = att.GetReferenceLayerName();
                                // Evaluated before the layer filter, so sources skipped below
                                // still count.
                                containsWhatever = containsWhatever || (referenceLayers.Count == 1 && referenceLayers.Contains(checkLayerName));

                                // Only sources that read this reference layer are attempted here;
                                // other layers handle the rest.
                                if (!referenceLayers.Contains(referenceLayerName)) continue;
                                // Value 0 means the source applies only to features inside CZZZA;
                                // External means only to features outside it.
                                if (att.CheckInCZZZA == 0 && !_idsByInCZZZA.Contains(feature.OID)) continue;
                                if (att.CheckInCZZZA == EnumCheckInCZZZA.External && _idsByInCZZZA.Contains(feature.OID)) continue; //属性值取值筛选CZZZA要素外部要素，并且图斑要素在CZZZA内，跳过

                                //标记这个属性需要检查
                                if (!sourceConfig.CheckedAttributeValue.ContainsKey(feature.OID))
                                {
                                    // Records one attempt per source for this feature. The count
                                    // accumulates across layers and is compared later to tell
                                    // whether more sources may still supply values.
                                    sourceConfig.CheckedAttributeValue.Add(feature.OID, new List<bool>() { true });
                                }
                                else
                                {
                                    sourceConfig.CheckedAttributeValue[feature.OID].Add(true);
                                }

                                if (att.ValueType == ValueTypeEnum.Constant)
                                {
                                    currentValues.Add(new List<double>() { att.ConstantValue }, GetValueMethodEnum.FristExist);
                                }
                                if (att.ValueType == ValueTypeEnum.LayerField)
                                {
                                    // Values come from fields of the related reference or check
                                    // features, skipping values listed in _invalidValue.
                                    currentValues = att.GetValueFromLayerField(featureClassByCheck, featureClassByReference, new List<int>() { feature.OID }, new List<IFeature>() { feature }, relationIds, referenceFeatures, currentRelationIdIntersectSize, _invalidValue, feature, false);
                                }
                                if (att.ValueType == ValueTypeEnum.Expression)
                                {
                                    currentValues = att.GetValueFromExpression(featureClassByCheck, featureClassByReference, new List<int> { feature.OID }, new List<IFeature>() { feature }, relationIds, referenceFeatures, currentRelationIdIntersectSize, _invalidValue, feature, false);
                                }
                                // Sources that produced no values leave the candidate sets
                                // unchanged.
                                if (currentValues.Count > 0)
                                {
                                    getAttributeValues.Add(att);
                                    // The source's own method decides which set its values join.
                                    var targetValues = att.GetValueMethod == GetValueMethodEnum.FristExist ? valuesByGeoArea13 : valuesByGeoArea;
                                    foreach (var item in currentValues)
                                    {
                                        // A list is skipped when an existing list of the same
                                        // length contains all its elements. Example: [6,5] is
                                        // skipped after [5,6], while [5] is added.
                                        if (targetValues.Where(v => item.Key.Where(d => v.Key.Contains(d)).Count() == v.Key.Count && item.Key.Count == v.Key.Count).Count() > 0) continue;
                                        targetValues.Add(item.Key, item.Value);
                                    }
                                    // Descriptions are joined with "或". Example: "A" then "B"
                                    // gives "A或B", and a repeated "A" adds nothing.
                                    errMsgs = !string.IsNullOrWhiteSpace(errMsgs) && !errMsgs.Equals(att.MessageDescribe) ? $"{errMsgs}或{att.MessageDescribe}" : (att.MessageDescribe ?? "");
                                    czzzaType = att.CheckInCZZZA;
                                    // When the config's first source is FristExist, the first
                                    // FristExist value ends the gathering.
                                    if (sourceConfig.AttributeValues[0].GetValueMethod == GetValueMethodEnum.FristExist && valuesByGeoArea13.Count > 0) break;
                                }
                            }
                            // The values that will actually be compared.
                            var comparedValues = new Dictionary<List<double>, GetValueMethodEnum>();
                            // The method of the first source that produced values decides the
                            // order: FristExist compares only the first FristExist list and falls
                            // back to all AnyExist lists.
                            bool a13Flag = sourceConfig.AttributeValues.Count > 0 && getAttributeValues.Count > 0 && getAttributeValues[0].GetValueMethod == GetValueMethodEnum.FristExist;
                            if (a13Flag)
                            {
                                if (valuesByGeoArea13.Count > 0)
                                {
                                    comparedValues.Add(valuesByGeoArea13.First().Key, valuesByGeoArea13.First().Value);
                                }
                                else if (valuesByGeoArea13.Count < 1 && valuesByGeoArea.Count > 0)
                                {
                                    comparedValues = new Dictionary<List<double>, GetValueMethodEnum>(valuesByGeoArea);
                                }
                            }
                            else if (sourceConfig.AttributeValues.Count > 0 && getAttributeValues.Count > 0 && getAttributeValues[0].GetValueMethod == GetValueMethodEnum.AnyExist)
                            {
                                // AnyExist compares all AnyExist lists and falls back to the first
                                // FristExist list.
                                if (valuesByGeoArea.Count > 0)
                                {
                                    comparedValues = new Dictionary<List<double>, GetValueMethodEnum>(valuesByGeoArea);
                                }
                                else if (valuesByGeoArea.Count < 1 && valuesByGeoArea13.Count > 0)
                                {
                                    comparedValues.Add(valuesByGeoArea13.First().Key, valuesByGeoArea13.First().Value);
                                }
                            }

                            // No source was attempted for this feature, so there is nothing to
                            // judge.
                            if (!sourceConfig.CheckedAttributeValue.ContainsKey(feature.OID)) continue;
                            // Already decided on an earlier layer.
                            if (sourceConfig.CheckedFeatureIds.Contains(feature.OID)) continue;
                            // Works because configs are sorted by tag, so the 3-tag config is seen
                            // before its 4-tag sibling.
                            if (sourceConfig.AttributeAndSourceTag.EndsWith("4") && fieldConfig.Value.FindAll(v => v.AttributeAndSourceTag.EndsWith("3") && v.CheckedFeatureIds.Contains(feature.OID)).Count > 0) continue;//兼容可以使用外部数据无法检查的情况
                            string prctagValue = $"{feature.get_Value(indexPrctagField)}";
                            // Null or non-numeric input is skipped, as is input below 1 when that
                            // option is set.
                            if (!double.TryParse($"{feature.get_Value(indexField)}", out double inputValue) || (NotCheckWhenInvalidValue && inputValue < 1))
                            {
                                continue;
                            }

                            string errorMsgInHouseBD = string.Empty;
                            // Example: seven related references give "对应专题资料图层[L]中要素1、2、3、4、5等".
                            string relationIdsStr = containsWhatever ? "检查图层要素" : (relationIds.Count > 5 ? $"对应专题资料图层[{referenceLayerName}]中要素{string.Join<int>("、", relationIds.GetRange(0, 5))}等" : $"对应专题资料图层[{referenceLayerName}]中要素{string.Join<int>("、", relationIds)}");
                            errMsgs = string.IsNullOrWhiteSpace(errMsgs) ? "" : $"({errMsgs})";
                            // Counts the sources that can never be attempted because they name
                            // layers outside _referenceLayers, limited to those matching the
                            // feature's CZZZA status.
                            int findInCzzza = 0;
                            // Without a CZZZA filter, every such source counts.
                            if (czzzaType == EnumCheckInCZZZA.NotCheck)
                            {
                                findInCzzza = sourceConfig.AttributeValues.Count(v => v.GetReferenceLayerName().FindIndex(l => !_referenceLayers.Contains(l)) > -1);
                            }
                            else if (_idsByInCZZZA.Contains(feature.OID))
                            {
                                findInCzzza = sourceConfig.AttributeValues.Where(v => v.CheckInCZZZA == EnumCheckInCZZZA.Inside).Count(v => v.GetReferenceLayerName().FindIndex(l => !_referenceLayers.Contains(l)) > -1);
                            }
                            else if (!_idsByInCZZZA.Contains(feature.OID))
                            {
                                findInCzzza = sourceConfig.AttributeValues.Where(v => v.CheckInCZZZA == EnumCheckInCZZZA.External).Count(v => v.GetReferenceLayerName().FindIndex(l => !_referenceLayers.Contains(l)) > -1);
                            }
                            // True while the attempts fall short of the reachable sources.
                            // Example: three sources, one naming a missing layer, need two
                            // attempts; after one attempt the value is true and the decision
                            // waits, after two it is false.
                            bool lastValue = !(sourceConfig.CheckedAttributeValue[feature.OID].Count == (sourceConfig.AttributeValues.Count - findInCzzza));
                            // A tagged feature with no values yet waits for later layers and
                            // sources before any message is written.
                            if (prctagValue.Contains(sourceConfig.AttributeAndSourceTag) && comparedValues.Count < 1 && !isLastReferenceData && lastValue)
                            {
                                continue;
                            }
                            // Tagged but with no usable value at the end, so the value has no
                            // supporting reference.
                            if (prctagValue.Contains(sourceConfig.AttributeAndSourceTag) && comparedValues.Count < 1)
                            {
                                if (!NotCheckWhenMissReferenceOrInvalid)
                                {
                                    //prctag中标识的属性没有对应的值，无法检查
                                    errorMsgInHouseBD = $"图层[{checkLayerName}]要素{feature.OID}字段{fieldConfig.Key}检查，属性来源标识字段[{_prctagFieldName}={sourceConfig.AttributeAndSourceTag}]填写疑似错误，属性({inputValue})无依据（{relationIdsStr}属性值无效{errMsgs}）。";
                                }
                            }
                            else if (comparedValues.Count > 0)
                            {
                                // canCheck becomes true when any compared value is within the
                                // threshold.
                                bool canCheck = false;
                                string canCheckStr = "";
                                List<double> haveValue = new List<double>();
                                foreach (var item in comparedValues)
                                {
                                    // FristExist entries compare only their first element.
                                    if (item.Value == GetValueMethodEnum.FristExist)
                                    {
                                        // Example with threshold 0.5: input 100.3 against 100
                                        // differs by 0.3, so the values match.
                                        canCheck = Math.Abs(Math.Max(inputValue, item.Key[0]) - Math.Min(inputValue, item.Key[0])) < threhold;
                                    }
                                    else if (item.Value == GetValueMethodEnum.AnyExist)
                                    {
                                        // AnyExist entries match when any element is within the
                                        // threshold.
                                        foreach (var value in item.Key)
                                        {
                                            bool canCheckTemp = Math.Abs(Math.Max(inputValue, value) - Math.Min(inputValue, value)) < threhold;
                                            if (canCheckTemp)
                                            {
                                                canCheck = canCheckTemp;
                                                break;
                                            }
                                        }
                                    }
                                    // Collects the values seen so far for the message.
                                    if (item.Value == GetValueMethodEnum.FristExist)
                                        haveValue.Add(item.Key[0]);
                                    else
                                        haveValue.AddRange(item.Key);

                                    // Stops at the first matching entry, so haveValue may not list
                                    // later entries.
                                    if (canCheck) break;
                                }
                                // Distinct values are joined with "、" for the message.
                                canCheckStr = string.Join<double>("、", haveValue.Distinct());
                                // An AnyExist mismatch waits while other layers or sources may
                                // still supply a matching value.
                                if (!canCheck && !isLastReferenceData && lastValue && getAttributeValues[0].GetValueMethod == GetValueMethodEnum.AnyExist)
                                {
                                    continue;
                                }
                                //值不相等并且标记对应的
                                if (prctagValue.Contains(sourceConfig.AttributeAndSourceTag) && !canCheck)//不一致并且标记正确
                                {
                                    // Tag "14" stores its first mismatch as pending while more
                                    // sources remain. The output step emits it only if nothing
                                    // else settles the field.
                                    if (!isLastReferenceData && lastValue && sourceConfig.AttributeAndSourceTag == "14")
                                    {
                                        if (!(sourceConfig.WaithVerifyFeature.ContainsKey(feature.OID)))
                                        {
                                            sourceConfig.WaithVerifyFeature[feature.OID] = $"图层[{checkLayerName}]要素{feature.OID}[{fieldConfig.Key}={inputValue}]填写错误(属性来源标记为“{sourceConfig.AttributeAndSourceTag}”)，和{relationIdsStr}属性值“{canCheckStr}”不一致{errMsgs}。";
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        // Tagged, values present, and none within the threshold.
                                        errorMsgInHouseBD = $"图层[{checkLayerName}]要素{feature.OID}[{fieldConfig.Key}={inputValue}]填写错误(属性来源标记为“{sourceConfig.AttributeAndSourceTag}”)，和{relationIdsStr}属性值“{canCheckStr}”不一致{errMsgs}。";

                                    }
                                }
                                else if (canCheck && !_ignoreValueByCheck.Contains(inputValue) && !prctagValue.Contains(sourceConfig.AttributeAndSourceTag)) //一致但标记不对
                                {
                                    // The same pending handling, for a value that matches while
                                    // the tag is missing.
                                    if (!isLastReferenceData && lastValue && sourceConfig.AttributeAndSourceTag == "14")
                                    {
                                        if (!(sourceConfig.WaithVerifyFeature.ContainsKey(feature.OID)))
                                        {
                                            sourceConfig.WaithVerifyFeature[feature.OID] = $"图层[{checkLayerName}]要素{feature.OID}字段{fieldConfig.Key}检查，[{_prctagFieldName}={prctagValue}]填写错误，应包含“{sourceConfig.AttributeAndSourceTag}”(字段[{fieldConfig.Key}={inputValue}]和{relationIdsStr}属性值“{canCheckStr}”一致{errMsgs})。";
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        errorMsgInHouseBD = $"图层[{checkLayerName}]要素{feature.OID}字段{fieldConfig.Key}检查，[{_prctagFieldName}={prctagValue}]填写错误，应包含“{sourceConfig.AttributeAndSourceTag}”(字段[{fieldConfig.Key}={inputValue}]和{relationIdsStr}属性值“{canCheckStr}”一致{errMsgs})。";
                                    }
                                }
                            }
                            else
                            {
                                // An untagged feature with no values is left undecided, so later
                                // layers or the output step can still judge it.
                                continue;
                            }
                            //发现问题属性，输出检查记录
                            if (string.IsNullOrWhiteSpace(errorMsgInHouseBD))
                            {
                                // Reached without a message when the feature is tagged and
                                // matching, or untagged and not matching. Both settle the config.
                                sourceConfig.CheckedFeatureIds.Add(feature.OID);
                            }
                            else
                            {
                                sourceConfig.CheckedFeatureIds.Add(feature.OID);
                                if (errorRecords.ContainsKey(checkFeatureId))
                                {
                                    errorRecords[checkFeatureId].Messages.Add(errorMsgInHouseBD);
                                }
                                else
                                {
                                    errorRecords.Add(checkFeatureId, new ErrorrRecord(checkFeatureId, new List<string>() { errorMsgInHouseBD }));
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Releases only the features fetched eagerly above; features supplied by
                // AttributeValue.GetFeature are not in these lists.
                currentCheckFeatures.ForEach(v => ComReleaser.ReleaseCOMObject(v));
                currentCheckFeatures.Clear();
                referenceFeatures.ForEach(v => ComReleaser.ReleaseCOMObject(v));
                referenceFeatures.Clear();
            }

            return result;
        }
        /// <summary>
        /// 属性一致性检查完成后，检查未能对照专题资料的要素和需要与椭球面积对比的属性，并输出错误意见
        /// </summary>
        /// <param name="errorRecords"></param>
        /// <param name="databasePath"></param>
        /// <param name="checkLayerName"></param>
        /// <param name="sourceConfigs"></param>
        /// <param name="minProgress"></param>
        /// <param name="maxProgress"></param>
        private void OutputErrorAndCheckGeodeArea(Dictionary<int, ErrorrRecord> errorRecords, string databasePath, string checkLayerName, Dictionary<string, List<SourceConfig>> sourceConfigs, int minProgress, int maxProgress)
        {
            // Scans every check feature of the layer at databasePath. For each field with no
            // config that settled the feature, it reports tagged values whose reference was
            // missing or invalid, compares geodesic-area configs with the area field, and, when
            // the field is still undecided, emits the first pending message. Every message
            // gathered for the feature, including those from the comparisons, becomes an Error
            // record placed at its label point.
            try
            {
                using (var release = new ComReleaser())
                {
                    // A failed open has already recorded the problem, and no messages are written
                    // at all.
                    IFeatureClass featureClassByCheck = OpenFeatureClass(databasePath, checkLayerName, minProgress);
                    if (featureClassByCheck == null) return;
                    release.ManageLifetime(featureClassByCheck);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    release.ManageLifetime(queryFilter);
                    // Recycling cursor over all features; each feature's values are read before
                    // the next fetch.
                    IFeatureCursor featureCursor = featureClassByCheck.Search(queryFilter, true);
                    release.ManageLifetime(featureCursor);
                    IFeature feature = null;
                    // Is -1 unless the temporary copy with the area field is being read.
                    var indexGeoArea = featureClassByCheck.FindField(_ellipsoidAreaField);
                    var indexPrctagField = featureClassByCheck.FindField(_prctagFieldName);
                    // Messages for each feature are collected before its records are created.
                    while ((feature = featureCursor.NextFeature()) != null)
                    {
                        foreach (var fieldConfig in sourceConfigs)
                        {
                            int indexField = featureClassByCheck.FindField(fieldConfig.Key);
                            if (indexField < 0) continue;
                            if (!double.TryParse($"{feature.get_Value(indexField)}", out double inputValue)) continue;
                            string prctagValue = $"{feature.get_Value(indexPrctagField)}";
                            foreach (var sourceConfig in fieldConfig.Value)
                            {
                                string errorMsg = "";
                                // Features flagged by CheckDefaultValue for this field are
                                // skipped.
                                if (_checkFieldFeatureIds.ContainsKey(fieldConfig.Key) && _checkFieldFeatureIds[fieldConfig.Key].Contains(feature.OID)) continue;
                                // If any config of the field settled the feature, the field is
                                // done.
                                bool isChecked = fieldConfig.Value.FindIndex(v => v.CheckedFeatureIds.Contains(feature.OID)) > -1;
                                if (isChecked) continue;
                                if (sourceConfig.AttributeValues.Count > 0 && !isChecked && sourceConfig.AttributeValues.FindIndex(v => v.IsCalclateCheckDataGeodeArea()) < 0)
                                {
                                    //属性来源标记对应的专题资料未找到或属性无效
                                    if (!prctagValue.Contains(sourceConfig.AttributeAndSourceTag)) continue;
                                    // The option suppresses the missing-reference message
                                    // entirely.
                                    if (NotCheckWhenMissReferenceOrInvalid) continue;
                                    if (NotCheckWhenInvalidValue && inputValue < 1) continue;
                                    string describe = "";
                                    foreach (var att in sourceConfig.AttributeValues)
                                    {
                                        if (string.IsNullOrWhiteSpace(att.MessageDescribe)) continue;
                                        describe = string.IsNullOrWhiteSpace(describe) ? att.MessageDescribe : $"{describe}、{att.MessageDescribe}";
                                    }
                                    describe = string.IsNullOrWhiteSpace(describe) ? "" : $"({describe})";
                                    // _checkRelationId separates "reference found but value
                                    // invalid" from "no matching reference feature".
                                    string reason = _checkRelationId.Contains(feature.OID) ? $"但专题资料数据属性值无效{describe}" : $"但未在专题资料中找到对应要素{describe}";
                                    errorMsg = $"图层[{checkLayerName}]要素{feature.OID}字段{fieldConfig.Key}检查，属性来源标记为“{sourceConfig.AttributeAndSourceTag}”，{reason}。";
                                }
                                else if (indexGeoArea > -1 && sourceConfig.AttributeValues.FindIndex(v => v.IsCalclateCheckDataGeodeArea()) > -1)
                                {
                                    //与图形椭球面积对比
                                    if (!double.TryParse($"{feature.get_Value(indexGeoArea)}", out double geoArea)) continue;
                                    // Upper-cases the key before the height lookup.
                                    double threshold = _heightField.Contains(fieldConfig.Key.ToUpper()) ? HeightThreshold : AreaThreshold;
                                    // Example: input 250.0 against a geodesic area of 250.3
                                    // differs by 0.3, below the default 0.5, so they count as
                                    // equal.
                                    bool isEqual = Math.Max(inputValue, geoArea) - Math.Min(inputValue, geoArea) < threshold;
                                    // Tagged and different from the geometry's geodesic area.
                                    if (prctagValue.Contains(sourceConfig.AttributeAndSourceTag) && !isEqual)
                                    {
                                        errorMsg = $"图层[{checkLayerName}]要素{feature.OID}字段[{fieldConfig.Key}={inputValue}]填写错误(属性来源标记为“{sourceConfig.AttributeAndSourceTag}”)，和图形几何面积（{geoArea}）不一致。";
                                    }
                                    // Equal to the geodesic area but the tag lacks this config's
                                    // tag.
                                    if (isEqual && !sourceConfig.CheckedFeatureIds.Contains(feature.OID) && !prctagValue.Contains(sourceConfig.AttributeAndSourceTag))
                                    {
                                        errorMsg = $"图层[{checkLayerName}]要素{feature.OID}字段[{_prctagFieldName}={prctagValue}]填写错误，应包含“{sourceConfig.AttributeAndSourceTag}”(字段[{fieldConfig.Key}={inputValue}]和图形几何面积({geoArea})一致)。";
                                    }
                                }
                                // No message for this config.
                                if (string.IsNullOrWhiteSpace(errorMsg)) continue;
                                if (errorRecords.ContainsKey(feature.OID))
                                {
                                    errorRecords[feature.OID].Messages.Add(errorMsg);
                                }
                                else
                                {
                                    errorRecords.Add(feature.OID, new ErrorrRecord(feature.OID, new List<string>() { errorMsg }));
                                }
                            }
                            // Pending messages are shown only when no config of the field settled
                            // the feature.
                            bool hasChecked = fieldConfig.Value.Where(v => v.CheckedFeatureIds.Contains(feature.OID)).Count() > 0;
                            if (hasChecked) continue;
                            //输出待确认的检查意见
                            var waitVerifyConfigs = fieldConfig.Value.Where(v => v.AttributeAndSourceTag != "13" && v.WaithVerifyFeature.ContainsKey(feature.OID));
                            foreach (var waitVerifyConfig in waitVerifyConfigs)
                            {
                                string waitVerifyMsg = waitVerifyConfig.WaithVerifyFeature[feature.OID];
                                if (errorRecords.ContainsKey(feature.OID))
                                {
                                    errorRecords[feature.OID].Messages.Add(waitVerifyMsg);
                                }
                                else
                                {
                                    errorRecords.Add(feature.OID, new ErrorrRecord(feature.OID, new List<string>() { waitVerifyMsg }));
                                }
                                // At most one pending message per field.
                                break;
                            }
                        }

                        // Each message becomes its own Error record at the same point.
                        if (errorRecords.ContainsKey(feature.OID))
                        {
                            // Label point for polygons, midpoint for lines, or the point itself.
                            var checkPoint = GetGeometryCenter(feature.Shape);
                            foreach (var message in errorRecords[feature.OID].Messages)
                            {
                                var newRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Normal, message, 0, checkPoint);
                                RecordCollection.Add(newRecord);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = $"图层{checkLayerName}检查结果输出异常，原因：{ex.Message}";
                Log(enumOperatorState.Print, enumMessageType.Error, errorMsg + ", 位置:" + ex.StackTrace, maxProgress);
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg + "。", 0, null);
                RecordCollection.Add(record);
            }
        }
        /// <summary>
        /// 输出检查意见
        /// </summary>
        /// <param name="ruleName"></param>
        private void OutMsg(string ruleName)
        {
            // An empty result gets one IdentificationTips record, so every rule writes at least
            // one record.
            if (RecordCollection.RecordCount == 0)
            {
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.IdentificationTips, enumFaultType.Normal, $"没有错误。", 0, null);
                RecordCollection.Add(record);
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Process, $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
            // Writes the rule's records; the collection is then cleared for the next rule.
            this.CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.End, enumMessageType.Process, $"完成{ruleName}的执行。", 100);
        }
        /// <summary>
        /// 数据缺省值检查
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="sourceConfigs"></param>
        /// <returns></returns>
        private bool CheckDefaultValue(IFeatureClass featureClass, ref Dictionary<string, List<SourceConfig>> sourceConfigs, int minProgress)
        {
            // Finds features holding -9999 in any configured field and records, per field, those
            // whose PRCTAG lacks the default tag. It then writes one summary Error record per
            // field. Returns false when PRCTAG or every configured field is missing, or on an
            // exception.
            try
            {
                // An input of -9999 is below 1, so this option makes the default check moot.
                if (NotCheckWhenInvalidValue) return true;
                using (var release = new ComReleaser())
                {
                    IQueryFilter queryFilter = new QueryFilterClass();
                    release.ManageLifetime(queryFilter);
                    queryFilter.WhereClause = "";
                    var dataSourceInCheckDataFieldIndex = new Dictionary<string, int>();
                    // Only configured fields present in the layer join the query.
                    foreach (var fieldName in sourceConfigs.Keys)
                    {
                        int indexField = featureClass.FindField(fieldName);
                        if (indexField < 0) continue;
                        dataSourceInCheckDataFieldIndex.Add(fieldName, featureClass.FindField(fieldName));
                        // Example: numeric F1 and text F2 give "F1 = -9999 OR F2 = '-9999'".
                        var whereClip = featureClass.Fields.Field[indexField].Type == esriFieldType.esriFieldTypeString ? $"{fieldName} = '-9999'" : $"{fieldName} = -9999";
                        queryFilter.WhereClause = string.IsNullOrWhiteSpace(queryFilter.WhereClause) ? whereClip : $"{queryFilter.WhereClause} OR {whereClip}";
                    }
                    // The cursor opens before the index checks, which may still return false.
                    IFeatureCursor featureCursor = featureClass.Search(queryFilter, true);
                    release.ManageLifetime(featureCursor);
                    //遍历属性表，获取缺省值填写错误的记录
                    int indexPrctag = featureClass.FindField(_prctagFieldName);
                    // Without PRCTAG no default tag can be checked.
                    if (indexPrctag < 0) return false;
                    if (dataSourceInCheckDataFieldIndex.Count < 1) return false;
                    IPoint geoCenter = null;
                    IFeature feature;
                    while ((feature = featureCursor.NextFeature()) != null)
                    {
                        string prctagvalue = $"{feature.get_Value(indexPrctag)}";
                        // All summary records share the first non-empty feature's point.
                        if (feature.Shape != null && !feature.Shape.IsEmpty) geoCenter = geoCenter ?? GetGeometryCenter(feature.Shape);
                        foreach (var fieldIndex in dataSourceInCheckDataFieldIndex)
                        {
                            double.TryParse($"{feature.get_Value(fieldIndex.Value)}", out double value);
                            // The default tag is the first character of the field's first tag,
                            // followed by "0". Example: "13" gives "10".
                            string prctagVSourceTag = $"{sourceConfigs[fieldIndex.Key][0].AttributeAndSourceTag.Substring(0, 1)}0";
                            if (!prctagvalue.Contains(prctagVSourceTag) && value == -9999)
                            {
                                if (_checkFieldFeatureIds.ContainsKey(fieldIndex.Key))
                                {
                                    _checkFieldFeatureIds[fieldIndex.Key].Add(feature.OID);
                                }
                                else
                                {
                                    _checkFieldFeatureIds.Add(fieldIndex.Key, new List<int>() { feature.OID });
                                }
                            }
                        }
                    }
                    // No flagged feature means no summary record.
                    if (_checkFieldFeatureIds.Count < 1) return true;
                    foreach (var item in _checkFieldFeatureIds)
                    {
                        if (item.Value.Count < 1) continue;
                        // One record per field, giving the count of flagged features.
                        var errMsg = $"图层{(featureClass as IDataset).Name}有{item.Value.Count}个要素字段[{item.Key}=-9999]，但属性来源标记不为0的要素。";
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Normal, errMsg, 0, geoCenter));
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg3 = $"检查属性缺省值填写异常，原因：{ex.Message}";
                CheckRecord record3 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsg3 + "。", 0, null);
                RecordCollection.Add(record3);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Error, errorMsg3 + "，位置：" + ex.StackTrace + "。", minProgress);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 标记在CZZZA内的图斑
        /// </summary>
        private bool QueryInCZZZAFeatureIds(out List<int> list, int minProgress, int maxProgress)
        {
            // Selects the check features that intersect CZZZA in the same database and returns
            // their ids as integers. Returns false with a Fault record when the selection or the
            // parsing fails.
            list = new List<int>();
            // A separate Python tool runner, local to this call.
            PythonGP pythonGP = new PythonGP(Log, 0, 0, "", true);
            pythonGP.ModifyProcess(minProgress, maxProgress);
            try
            {
                // Resets both inputs to the original check data.
                CheckObject.DefineDataFullPath = CurrentCheckDataSource.FullPath;
                GeoObjectValue czzza = new GeoObjectValue(false, false, enumDatasetType.GeoDataset | enumDatasetType.FeatureClass | enumDatasetType.Table | enumDatasetType.FeatureDataset | enumDatasetType.RasterDataset | enumDatasetType.RasterCatalog);
                czzza.DefineDataFullPath = CurrentCheckDataSource.FullPath;
                czzza.AddDatasetObjValue(_CZZZALayerName, enumDatasetType.GeoDataset, null);
                //选择检查图层在czzza内的图斑
                if (!pythonGP.SelectByLayer(CheckObject, czzza, EnumSpatialRelation.INTERSECT, out var list_GlobalId, -1, false, null, -1))
                {
                    // A failed selection writes a record and stops the rule.
                    string errorMsgSelect = $"查询在CZZZA内的要素异常，详情请查看检查日志";
                    Log(enumOperatorState.Print, enumMessageType.Error, errorMsgSelect, minProgress);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsgSelect, 0, null));
                    return false;
                }
                // Each returned string must parse as an integer, or the catch reports a failure.
                list = list_GlobalId.ConvertAll(v => int.Parse(v));
            }
            catch (Exception ex)
            {
                string errorMsgSelect = $"查询在CZZZA内的要素异常，原因：{ex.Message}";
                CheckRecord recordSelect = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, errorMsgSelect + "。", 0, null);
                RecordCollection.Add(recordSelect);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Error, errorMsgSelect + "，位置：" + ex.StackTrace + "。", minProgress);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 打开要素类，失败时输出检查记录并返回null
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layer"></param>
        /// <param name="extraErrorMsg"></param>
        /// <param name="outputRecord"></param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "", bool outputRecord = true)
        {
            // Opens the workspace at the path and returns the named feature class, or null after
            // writing a Fault record. With outputRecord false the existence test is skipped, so a
            // missing layer throws instead. The workspace and factory are released on dispose, and
            // the caller owns the returned feature class.
            using (var release = new ComReleaser())
            {
                var d = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                var w = WorkspaceFactoryExt.OpenWorkspace(d, dataBasePath);
                var fw = w as IFeatureWorkspace;

                // A path that does not open as a feature workspace gives null after a log line and
                // a record.
                if (fw == null)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Error, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", minProcess);
                    var record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", 0, null);
                    RecordCollection.Add(record1);
                    return null;
                }

                // Registered only after the null check succeeds.
                release.ManageLifetime(w);
                release.ManageLifetime(d);
                release.ManageLifetime(fw);
                // A blank or missing layer name returns null with a warning and a record.
                if (outputRecord && (string.IsNullOrWhiteSpace(layer) || !w.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass)))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Print, enumMessageType.Warning, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", minProcess);
                    var record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Normal, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", 0, null);
                    RecordCollection.Add(record1);
                    return null;
                }
                // The returned object outlives the releaser, so callers release it.
                IFeatureClass features = fw.OpenFeatureClass(layer);
                return features;
            }
        }

        /// <summary>
        /// Points are returned as they are, lines give their midpoint, and area shapes give their
        /// label point. Any other geometry gives null, so the record has no location.
        /// </summary>
        IPoint GetGeometryCenter(IGeometry geometry)
        {
            if (geometry is IPoint) return (IPoint)geometry;
            if (geometry is IPolyline lineGeometry)
            {
                var length = lineGeometry.Length;
                IPoint p = new PointClass();
                // Example: a line of length 10 gives the point at distance 5 from its start.
                lineGeometry.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, p);
                return p;
            }
            if (geometry is IArea areaGeometry)
            {
                return GetAreaCenter(areaGeometry);
            }
            return null;
        }

        /// <summary>
        /// Tries the label point first, then the centroid, and returns null if both throw.
        /// </summary>
        IPoint GetAreaCenter(IArea area)
        {
            try
            {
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

        /// <summary>
        /// Recursive copy into a backslash-joined target. Files that already exist in the target
        /// are left as they are.
        /// </summary>
        public static void CopyDirectory(string sourceDirPath, string saveDirPath)
        {
            if (!Directory.Exists(saveDirPath))
            {
                Directory.CreateDirectory(saveDirPath);
            }
            string[] files = Directory.GetFiles(sourceDirPath);
            foreach (string file in files)
            {
                string pFileName = saveDirPath + "\\" + System.IO.Path.GetFileName(file);
                // Existing target files are skipped rather than overwritten.
                if (System.IO.File.Exists(pFileName))
                {
                    continue;
                }
                System.IO.File.Copy(file, pFileName, true);
            }
            string[] fileDirs = System.IO.Directory.GetDirectories(sourceDirPath);
            foreach (string fileDir in fileDirs)
            {
                CopyDirectory(fileDir, saveDirPath + "\\" + System.IO.Path.GetFileName(fileDir));
            }
        }
        /// <summary>
        /// 为矢量数据增加字段
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldType"></param>
        /// <param name="fieldAliasName"></param>
        public static void InsertField(IFeatureClass featureClass, string fieldName, esriFieldType fieldType, string fieldAliasName = "")
        {
            // Adds a nullable, editable field with an optional alias. Execute uses it to add the
            // geodesic area field to the temporary copy.
            using (var release = new ComReleaser())
            {
                //修改字段属性
                IFieldEdit oField = new FieldClass();
                release.ManageLifetime(oField);
                oField.Name_2 = fieldName;
                oField.AliasName_2 = fieldAliasName;
                oField.Type_2 = fieldType;
                oField.IsNullable_2 = true;
                oField.Editable_2 = true;
                //增加字段
                featureClass.AddField(oField);
            }
        }
    }
}
