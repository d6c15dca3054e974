/*
 * Checks a building polygon layer against base property data and against its own attribute values.
 * For each rule, Execute validates the check layer and finds a base database through a
 * name-mapping file. It then passes every valid census and real-estate base layer to
 * BaseAttributeCheck, which unions it with the check layer, builds overlap maps in
 * FindSpotRelation, and compares height, footprint area, total floor area and unit counts through
 * CheckSpotAndBuildingAreaEqual and CheckAreaAndSets. Messages are gathered per check feature in a
 * dictionary shared across base layers, while the class-level id lists record which features are
 * already settled. CheckEstimateOrLogic then runs the geometric-area, estimate and logic checks,
 * and OutMsg writes the records.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.TS.BuildingAreaComparison.Entity;
using DRAMELIO.TS.BuildingAreaComparison.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.TS.BuildingAreaComparison
{
    /// <summary>
    /// 建筑面积对比检查
    /// </summary>
    [Operator(
        "李明",
        "建筑面积对比检查（甘肃）",
        "bdf6e0ad-1188-40d9-b5e1-a066d1d23a7d",
        "F01",
        "/",
        Category = "城市空间监测",
        Remark ="（甘肃）检查监测数据图斑面积与本底数据面积是否一致：\r\n" +
        "1、监测数据属性来源为3：建筑高度和房屋普查数据必须一致；（反查）监测数据与房屋普查数据建筑高度一致：属性来源只能是3；\r\n" +
        "2、监测数据属性来源为3：占地面积和不动产数据必须一致；（反查）监测数据与不动产数据占地面积一致：属性来源只能是3；\r\n" +
        "3、监测数据属性来源为3：建筑总面积和专题资料必须一致；（反查）监测数据与专题资料建筑总面积一致：属性来源只能是3；\r\n" +
        "4、监测数据属性来源为3：房屋套数和专题资料必须一致；（反查）监测数据与专题资料房屋套数一致：属性来源只能是3；（房屋套数缺省值（-9999）不参与检查）；\r\n" +
        "5、监测数据属性来源为4：占地面积=几何面积（测地线）；（反查）监测数据占地面积和几何面积一致，并且和不动产数据占地面积不一致：属性来源只能是4；\r\n" +
        "6、监测数据属性来源为4：建筑总面积= 高度 / 3< 1 ? 占地面积 :占地面积*（(高度/3).直接取整）；（反查）监测数据建筑总面积和计算的值一致，并且和专题资料建筑总面积不一致：属性来源只能是4；\r\n" +
        "7、建筑高度、占地总面积为-9999：属性来源必须为0；\r\n" +
        "8、占地面积 <= 建筑总面积；9、建筑总面积 >= 商品房建筑总面积 + 保障性住房建筑总面积（缺省值不参与检查）；\r\n" +
        "10、房屋套数 >=  商品房房屋套数 + 保障性住房房屋套数（缺省值不参与检查）。"
        )]
    [Version("李明", "20230727", "检查监测数据图斑面积与本底数据填写面积（占地面积、建筑总面积）是否一致、监测数据建筑总面积（占地面积 * （高度 / 3））、占地面积（占地面积=图斑几何面积）是否正确。")]
    [Version("李明", "20230802", "建筑总面积本底数据多图层检查、属性来源过滤添加。")]
    [Version("李明", "20230908", "修复数据联合后要素id可能获取异常的问题。")]
    [Version("李明", "20231218", "优化检查算法，添加高度、房屋套数检查。")]
    [Version("李明", "20240112", "修改相关属性逻辑正确性检查。")]
    [Version("李明", "20240115", "属性逻辑正确性面积房屋套数缺省值过滤添加。")]
    [Version("李明", "20240122", "楼层数计算修改。")]
    [Version("李明", "20240130", "一对多检查意见输出修改。")]
    [Version("李明", "20240724", "添加建筑高度不能大于100检查，修改建筑总面积和房屋总套数逻辑关系检查。")]
    public class BuildingAreaComparison : CheckOperator
    {
        /// <summary>
        /// 检查对象
        /// </summary>
        [Parameter("检查对象",
            typeof(GeoObjectValue),
            "常规设置",
            "监测数据城区内房屋建筑面层（CQNFWJZA）",
            enumParameterType.区划要素图层,
            CategoryDisplayOrder = 1,
            DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, false, enumDatasetType.行政区划)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 设置图斑对应关系最小交叠面积容差
        /// </summary>
        [Parameter("图斑对应关系容差",
            typeof(double),
            "常规设置",
            "图斑对应关系容差值：本底与监测相交部分面积占比，当小于此值时认为本底数据与图斑不对应，不纳入面积一致性对比的图斑",
            CategoryDisplayOrder = 1,
            DisplayOrder = 2)]
        [ParameterDefaultValue(0.3d)]
        public double SpotRelationThreshold { get; set; }

        /// <summary>
        /// 设置面积容差
        /// </summary>
        [Parameter("面积容差",
            typeof(double), 
            "常规设置",
            "监测数据和本底数据面积差值，小于此值时认为面积一致",
            CategoryDisplayOrder = 1,
            DisplayOrder = 3)]
        [ParameterDefaultValue(0.5d)]
        public double AreaThreshold { get; set; }

        /// <summary>
        /// 设置高度容差
        /// </summary>
        [Parameter("高度容差",
            typeof(double), 
            "常规设置",
            "监测数据和本底数据高度差值，小于此值时认为高度一致",
            CategoryDisplayOrder =1,
            DisplayOrder = 4)]
        [ParameterDefaultValue(0.5d)]
        public double HeightThreshold { get; set; }

        /// <summary>
        /// 设置最大高度
        /// </summary>
        [Parameter("建筑高度最高限制", typeof(double),
            "常规设置",
            "建筑高度最高限制，建筑高度属性大于此值时会报出“需要核实”（填写的值大于0时才会进行检查）",
            CategoryDisplayOrder =1,
            DisplayOrder =5)]
        [ParameterDefaultValue(100d)]
        public double MaxHeight { get; set; }

        #region 规则参数（本底数据属性比较）
        /// <summary>
        /// 检查建筑面积与本底是否一致
        /// </summary>
        public bool CheckEqualBase { get; set; } = true;


        /// <summary>
        /// 房产数据文件夹
        /// </summary>
        [Parameter("房产数据文件夹", typeof(string), "本底数据设置", "本底数据房产数据文件夹（gdb数据库）",
            enumParameterType.文件夹,
            CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        public string BuildingFolder { get; set; }

        /// <summary>
        /// 本底数据和老数据的关联关系文件
        /// </summary>
        [Parameter("房产数据名称映射文件", typeof(string), "本底数据设置", "检查数据和本底房产数据名称映射配置文件",
            enumParameterType.NonEditableFile,
            CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("*.json")]
        public string DataNameMappingFile { get; set; }

        /// <summary>
        /// 普查数据图层名称
        /// </summary>
        [Parameter("普查数据图层", typeof(string), "本底数据设置", "本底数据普查数据图层名称（允许多个，分号隔开；普查数据存在优先使用普查数据）",
            CategoryDisplayOrder = 2, DisplayOrder = 4)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("")]
        public string PuChLayerName { get; set; }

        /// <summary>
        /// 不动产数据图层名称
        /// </summary>
        [Parameter("不动产数据图层", typeof(string), "本底数据设置", "本底数据不动产数据图层名称（允许多个，分号隔开；普查数据存在优先使用普查数据）",
            CategoryDisplayOrder = 2, DisplayOrder = 5)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("")]
        public string BuDcLayerName { get; set; }

        /// <summary>
        /// 本底数据占地面积字段
        /// </summary>
        [Parameter("占地面积字段", typeof(string), "本底数据设置", "本底数据占地面积字段",
            CategoryDisplayOrder = 2, DisplayOrder = 6)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("ZZDMJ")]
        public string BaseZareaFieldName { get; set; }

        /// <summary>
        /// 本底数据建筑高度字段
        /// </summary>
        [Parameter("建筑高度字段", typeof(string), "本底数据设置", "本底数据建筑高度字段。",
            CategoryDisplayOrder = 2, DisplayOrder = 7)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("GD")]
        public string BaseBuildingHeightFieldName { get; set; }


        /// <summary>
        /// 本底数据建筑总面积字段
        /// </summary>
        [Parameter("建筑总面积字段", typeof(string), "本底数据设置", "本底数据建筑总面积字段（普查图层中建筑总面积字段；不动产图层建筑总面积字段）。",
            CategoryDisplayOrder = 2, DisplayOrder = 8)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("DCMJ；SCJZMJ")]
        public string BaseSareaFieldName { get; set; }

        /// <summary>
        /// 本底数据建筑房屋套数字段
        /// </summary>
        [Parameter("房屋套数字段", typeof(string), "本底数据设置", "本底数据房屋套数字段（普查图层房屋套数字段；不动产图层房屋套数字段）。",
            CategoryDisplayOrder = 2, DisplayOrder = 9)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("FWTS；ZTS")]
        public string BaseSetsFieldName { get; set; }


        /// <summary>
        /// 设置本底数据无效值
        /// </summary>
        [Parameter("本底数据属性无效值", typeof(string), "本底数据设置",
            "本底数据数据属性无效值，当字段属性值为此值时，会排除此值使用下一个专题资料中的属性进行对比检查（多个用分号隔开）。",
            CategoryDisplayOrder = 2,
            DisplayOrder =10)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue("-1；0")]
        public string BaseInvalidValue { get; set; }

        /// <summary>
        /// 建筑总面积与专题资料属性值偏差超过此值则认为专题资料属性无效
        /// </summary>
        [Parameter("专题资料建筑总面积无效阈值（占比）", typeof(double), "本底数据设置",
            "比较建筑总结面积时，专题资料中属性值与估算的值(检查数据占地面积*检查数据建筑高度/3)比较，差值占比大于此值时不使用此专题资料（取值范围0-1）。",
            CategoryDisplayOrder = 2,
            DisplayOrder =11)]
        [ParameterEnable(false, "CheckBuildingAreaEqual", true)]
        [ParameterDefaultValue(0.4d)]
        public double ReferenceGBAreaPercentageThreshold { get; set; }

        /// <summary>
        /// 其他属性相关检查
        /// </summary>
        public bool CheckEstimateAttribute { get; set; } = true;

        /// <summary>
        /// 属性的逻辑性检查
        /// </summary>
        public bool CheckLogicAttribute { get; set; }= true;
        #endregion

        #region 待获取私有属性
        /// <summary>
        /// 属性内容来源编码：来自本底数据
        /// </summary>
        public string DataFromValue { get; set; } = "3";

        // Default value meaning that an attribute is absent. The logic checks treat a sub-total
        // equal to it as 0 and skip a total equal to it. CheckAreaAndSets splits it on either
        // semicolon, so the string can hold several such values, and a check unit count equal to
        // any of them skips the unit-count comparison.
        public string _attributeIgnoreValue = "-9999";

        /// <summary>
        /// 属性内容来源编码：来自估算
        /// </summary>
        public string DataFromValueByEstimate { get; set; } = "4";

        // Attribute-source field of the check layer. TagValueContains searches its text for a
        // content tag immediately followed by a source code. For example, height tag 1 with source
        // code 3 is the substring 13, and footprint tag 2 with estimate code 4 is 24.
        private readonly string PrctagFieldName = "PRCTAG";

        // Check-layer footprint area. It is compared with the base footprint area and with the
        // geodesic area of the feature's shape, and it is the factor in the total-area estimate.
        private readonly string FareaFieldName = "FAREA";

        // Check-layer building height. Divided by 3 and truncated, it gives the floor count used
        // by the total-area estimate, with at least one floor.
        private readonly string HeightFieldName = "HEIGHT";

        // Check-layer total floor area. It is compared with the base total area and with footprint
        // × floors.
        private readonly string GbareaFieldName = "GBAREA";

        // Check-layer unit count. It is compared as an integer with the base count, so no
        // tolerance applies.
        private readonly string SetsFieldName = "SETS";

        // These four sub-total fields are required by VerifyCheckLayer and read by
        // CheckEstimateOrLogic only when CheckLogicAttribute is on. Their sums must not exceed the
        // total area and the total unit count.
        private readonly string GBAREA_SPZF = "GBAREA_SPZF";

        private readonly string GBAREA_BZXZF = "GBAREA_BZXZF";

        private readonly string SETS_SPZF = "SETS_SPZF";

        private readonly string SETS_BZXZF = "SETS_BZXZF";

        // Content tags that prefix a source code inside PRCTAG: height 1, footprint area 2, total
        // floor area 3, unit count 4. Each check passes its own tag to TagValueContains, so the
        // four values select which attribute a source code refers to.
        private readonly string HeightContentTag = "1";

        private readonly string FareaContentTag = "2";

        private readonly string GbareaContentTag = "3";
        private readonly string SetsContentTag = "4";


        /// <summary>
        /// 联合处理后的图层数据文件夹
        /// </summary>
        private string _outputGeoData = string.Format("{0}/{1:N}.gdb", TempDirectory, Guid.NewGuid());

        /// <summary>
        /// 检查数据图层复制到临时目录（用于计算几何面积，由于数据不是投影坐标，计算异常）
        /// </summary>
        private string _outputTempCheckData = string.Format("{0}/{1:N}.gdb", TempDirectory, Guid.NewGuid());

        /// <summary>
        /// 估算面积属性字段名称
        /// </summary>
        private string _ellipsoidAreaField = "ellipsoidArea";



        /// <summary>
        ///  保存占地面积和几何面积一致并且属性来源为“本底数据”的检查数据要素id
        /// </summary>
        private List<string> FareaFromBaseIds = new List<string>();

        /// <summary>
        /// 保存建筑总面积计算值与检查数据属性建筑总面积一致并且属性来源为“本底数据”的检查数据要素id
        /// </summary>
        private List<string> GbareaFromBaseIds = new List<string>();

        /// <summary>
        /// 建筑高度和有来自本底数据的属性值在执行过检查后添加的数据的标识（属性值按“监测数据图斑（，本底数据图斑）”拼装）
        /// </summary>
        private List<string> HeightFromBaseChecked = new List<string>();
        /// <summary>
        /// 占地面积和几何面积一致并且属性来源为“本底数据”在执行过检查后添加的数据的标识(属性值按“监测数据图斑（，本底数据图斑）”拼装)
        /// </summary>
        private List<string> FareaFromBaseChecked = new List<string>();
        /// <summary>
        /// 建筑总面积计算值与检查数据属性建筑总面积一致并且属性来源为“本底数据”在执行过检查后添加的数据的标识(属性值按“监测数据图斑（，本底数据图斑）”拼装)
        /// </summary>
        private List<string> GbarearFromBaseChecked = new List<string>();

        /// <summary>
        /// 房屋套数有属性并且属性来源为“本底数据”在执行过检查后添加的数据的标识(属性值按“监测数据图斑（，本底数据图斑）”拼装)
        /// </summary>
        private List<string> SetsFromBaseChecked = new List<string>();
        #endregion

        /// <summary>
        /// 检查待验证图层的属性及图层数据
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <returns></returns>
        private bool VerifyCheckLayer(string databasePath, string layerName, int minProcess, int maxProcess)
        {
            // Returns false at the first problem: the path exists neither as a file (mdb) nor as a
            // folder (gdb), the layer cannot be opened, a required field is missing, or the layer
            // is empty. Every failure is logged, and all but the empty-layer case also add a
            // validation record. Execute moves to the next rule when this returns false.
            try
            {
                // A personal database is a single file and a file geodatabase is a folder, so both
                // tests are needed before reporting the data as missing.
                if (!System.IO.File.Exists(databasePath) && !Directory.Exists(databasePath))
                {
                    string msgTemp = "数据[" + databasePath + "]不存在。";
                    // The record carries no geometry, so it shows up as a validation message for
                    // the whole data source.
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                       CurrentCheckRule,
                       enumRecordType.验证信息,
                       enumFaultType.无, msgTemp);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.正常退出, enumMessageType.错误, msgTemp, minProcess);
                    return false;
                }

                // The ComReleaser frees the feature class when the block ends, on the normal path
                // and on the early returns inside it.
                using (ComReleaser cr = new ComReleaser())
                {

                    // OpenFeatureClass has already logged and recorded the reason when it returns
                    // null, so no further message is needed here.
                    IFeatureClass featureClass = OpenFeatureClass(databasePath, layerName, minProcess);
                    if (featureClass == null) return false;
                    cr.ManageLifetime(featureClass);

                    // The core fields are always required. The sub-total fields are added only
                    // when the logic check will query them, so a layer without them still passes
                    // when that check is off.
                    List<string> existFields = new List<string> { PrctagFieldName, FareaFieldName, HeightFieldName, GbareaFieldName, SetsFieldName };
                    List<string> notExistFields = new List<string> { };
                    if (CheckLogicAttribute)
                    {
                        existFields.Add(GBAREA_SPZF);
                        existFields.Add(GBAREA_BZXZF);
                        existFields.Add(SETS_SPZF);
                        existFields.Add(SETS_BZXZF);
                    }

                    // Every missing field is collected rather than stopping at the first one, so a
                    // single message can list them all, joined with 、.
                    foreach (string existField in existFields)
                    {
                        if (featureClass.FindField(existField) > -1)
                        {
                            continue;
                        }
                        notExistFields.Add(existField);
                    }
                    // Missing fields are reported both as a validation record and as an error log
                    // entry, with the same text.
                    if (notExistFields.Count > 0)
                    {
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                       CurrentCheckRule,
                                       enumRecordType.验证信息,
                                       enumFaultType.无, "检查图层[" + layerName + "]未找到字段“" + string.Join("、", notExistFields) + "”，无法继续检查。", 0);
                        RecordCollection.Add(record);
                        Log(enumOperatorState.正常退出, enumMessageType.错误, "检查图层[" + layerName + "]未找到字段“" + string.Join("、", notExistFields) + "”，无法继续检查。", minProcess);
                        return false;
                    }
                    //验证数量
                    if (featureClass.FeatureCount(new QueryFilterClass()) < 1)
                    {
                        // An empty check layer is only logged. No validation record is added, so
                        // the written result for the rule falls back to the no-error record from
                        // OutMsg unless other records exist.
                        Log(enumOperatorState.正常退出, enumMessageType.错误, "图层[" + layerName + "]要素数量为空。", minProcess);
                        return false;
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception during validation, for example from opening the workspace, also
                // ends with false. The stack trace goes only to the log, not to the record.
                string errMsg = "图层[" + layerName + "]验证异常，原因：" + err.Message;
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                       CurrentCheckRule,
                                       enumRecordType.验证信息,
                                       enumFaultType.无, errMsg + "。", 0);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule,
                    enumOperatorState.正常退出, enumMessageType.系统级错误, errMsg + "，位置：" + err.StackTrace + "。", minProcess);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 验证本底图层和字段
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="existFields"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <returns></returns>
        private bool VerifyBaseLayer(string databasePath, string layerName, out List<string> existFields, int minProcess, int maxProcess)
        {
            // existFields receives only the base fields that actually exist. FindSpotRelation then
            // adds just those to its query and leaves the others unread, so a base layer may lack,
            // for example, a height field.
            existFields = new List<string>();
            try
            {
                using (ComReleaser cr = new ComReleaser())
                {
                    // 验证数据指定字段
                    IFeatureClass featureClass = OpenFeatureClass(databasePath, layerName, minProcess);
                    // A null feature class has already been recorded by OpenFeatureClass.
                    if (featureClass == null) return false;
                    cr.ManageLifetime(featureClass);

                    // Height and footprint fields come first, followed by every name from the
                    // total-area and unit-count parameters.
                    List<string> baseFields = new List<string> { BaseBuildingHeightFieldName, BaseZareaFieldName };
                    // Multi-value parameters are split on an ASCII semicolon when one is present,
                    // otherwise on the full-width one. With the default value, the full-width
                    // split gives two names: the census-layer field first, then the
                    // real-estate-layer field.
                    List<string> baseSareaList = BaseSareaFieldName.Contains(";") ? BaseSareaFieldName.Split(';').ToList() : BaseSareaFieldName.Split('；').ToList();
                    baseFields.AddRange(baseSareaList);
                    List<string> baseSetsList = BaseSetsFieldName.Contains(";") ? BaseSetsFieldName.Split(';').ToList() : BaseSetsFieldName.Split('；').ToList();
                    baseFields.AddRange(baseSetsList);
                    List<string> notExistFields2 = new List<string>();
                    foreach (string baseField in baseFields)
                    {
                        // A name that is found goes to existFields for the caller. A name that is
                        // not found is collected but not reported.
                        if (featureClass.FindField(baseField) > -1)
                        {
                            existFields.Add(baseField);

                        }
                        else
                        {
                            notExistFields2.Add(baseField);
                        }
                    }
                    if (baseFields.Count < 1)
                    {
                        Log(enumOperatorState.正常退出, enumMessageType.错误, "本底数据图层[" + layerName + "]未找到建筑高度(" + BaseBuildingHeightFieldName + ")、占地面积(" + BaseZareaFieldName + ")、建筑总面积(" + BaseSareaFieldName + ")、房屋套数字段(" + BaseSetsFieldName + ")，无法继续检查。", minProcess);
                        return false;
                    }

                    // 验证要素数量
                    if (featureClass.FeatureCount(new QueryFilterClass()) < 1)
                    {
                        // An empty base layer cannot overlap anything, so it is rejected before
                        // the union step.
                        Log(enumOperatorState.正常退出, enumMessageType.错误, "本底图层[" + layerName + "]要素数量为空，无法进行属性一致性对比。", minProcess);
                        return false;
                    }
                }
            }
            catch (Exception err)
            {
                // On an exception, the base layer is treated as invalid and the rule continues
                // with the other base layers.
                string errMsg = "本底图层[" + layerName + "]验证异常，原因：" + err.Message;
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                       CurrentCheckRule,
                                       enumRecordType.验证信息,
                                       enumFaultType.无, errMsg + "。", 0);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule,
                    enumOperatorState.正常退出, enumMessageType.系统级错误, errMsg + "，位置：" + err.StackTrace + "。", minProcess);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 输出意见结论并情况内存
        /// </summary>
        /// <param name="ruleName"></param>
        private void OutMsg(string ruleName)
        {
            // Called from Execute's finally block once per rule. When no record was added, a
            // single no-error result record is written, so every rule leaves some output.
            if (this.RecordCollection.RecordCount == 0)
            {
                CheckRecord resRecord = CheckRecord.Create(CurrentCheckDataSource,
                    CurrentCheckRule, enumRecordType.检查结果记录,
                    enumFaultType.无, "没有错误。");
                this.RecordCollection.Add(resRecord);
            }
            // The message reports how many records are about to be written.
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正常退出, enumMessageType.结论, string.Format("开始输出{0}检查意见。", this.RecordCollection.RecordCount), 90);
            // All records of the rule go to the writer in one call. Clearing afterwards lets the
            // next rule start with an empty collection.
            this.CheckRecordWriter.Write(this.RecordCollection);
            this.RecordCollection.Clear();

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.成功退出, enumMessageType.结论, "完成" + ruleName + "的执行。", 100);
        }

        /// <summary>
        /// 检查图斑面积、房屋与套数估算值，估算值与本底数据的属性值的差异
        /// </summary>
        private void CheckEstimateOrLogic(string databasePath, string layerName, int minProcess, int maxProcess)
        {
            // Runs the checks that need no base data, on a copy of the check database, because a
            // new area field must be added and filled. The estimate checks compare the footprint
            // with the geodesic shape area and the total area with footprint × floors. The logic
            // checks cover the -9999 defaults, area and count bounds, and the height limit.
            // Features whose footprint or total area already matched base data in CheckAreaAndSets
            // skip the matching estimate check.
            if (!CheckEstimateAttribute && !CheckLogicAttribute) return;
            try
            {
                // Half of the progress range covers the copy and half the checks. With the 60 to
                // 70 range passed by Execute, each step is 5.
                int progressStep = (maxProcess - minProcess) / 2;
                Log(enumOperatorState.正常退出, enumMessageType.结论, "开始检查图层" + layerName + "估算值及属性逻辑一致性...", minProcess);
                minProcess += progressStep;
                Log(enumOperatorState.正常退出, enumMessageType.结论, "开始导出检查数据到临时数据库...", minProcess);
                if (File.Exists(databasePath))
                {
                    // The temporary path gets the extension of the source kind. A file is copied
                    // as an mdb file, overwriting any existing one. A folder is copied recursively
                    // as a gdb. The cleanup in Execute tests File.Exists on this path to choose
                    // between deleting a file and a folder.
                    _outputTempCheckData = Path.ChangeExtension(_outputTempCheckData, ".mdb");
                    File.Copy(databasePath, _outputTempCheckData, true);
                }
                else if (Directory.Exists(databasePath))
                {
                    _outputTempCheckData = Path.ChangeExtension(_outputTempCheckData, ".gdb");
                    CopyDirectory(databasePath, _outputTempCheckData);
                }

                // If the path is neither a file nor a folder, nothing is copied and opening the
                // temporary data below reports the failure.
                minProcess += progressStep;
                using (ComReleaser cr = new ComReleaser())
                {
                    // The field is added to the copy, so the original check data is never changed.
                    IFeatureClass inputFeatureClass = OpenFeatureClass(_outputTempCheckData, layerName, minProcess);
                    cr.ManageLifetime(inputFeatureClass);
                    // 获取图层真实面积并写入字段
                    InsertField(inputFeatureClass, _ellipsoidAreaField, esriFieldType.esriFieldTypeDouble);
                    // The calculator expression stores each feature's geodesic area rounded to 4
                    // decimals. A geodesic area does not depend on the layer's coordinate system
                    // being projected.
                    List<string> gpLogList = new List<string>();
                    Log(enumOperatorState.正常退出, enumMessageType.结论, "开始批量计算面积...", minProcess);
                    if (!GpTools.CalculateField(_outputTempCheckData, layerName, _ellipsoidAreaField ?? "", "round(!Shape.geodesicArea!,4)", s => gpLogList.Add(s)))
                    {
                        // When the calculation fails, the tool's own log lines are forwarded
                        // first. A validation record is then added and the method returns, so
                        // neither the estimate checks nor the logic checks run.
                        gpLogList.ForEach(g => Log(enumOperatorState.正常退出, enumMessageType.结论, g, maxProcess));
                        string errMsg = "图层[" + layerName + "]字段计算器面积计算异常";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                   this.CurrentCheckRule,
                                   enumRecordType.验证信息,
                                   enumFaultType.无, errMsg);
                        RecordCollection.Add(record);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正常退出, enumMessageType.系统级错误, errMsg, maxProcess);
                        return;
                    }

                    Log(enumOperatorState.正常退出, enumMessageType.结论, "开始占地面积与几何一致性...", minProcess);
                    // The feature class is opened a second time after the calculation, and this
                    // second handle is the one queried for the filled area values.
                    IFeatureClass inputFeatureClassTemp = OpenFeatureClass(_outputTempCheckData, layerName, minProcess);
                    cr.ManageLifetime(inputFeatureClassTemp);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    // Sub-fields are limited to what the loop reads. The four sub-total fields are
                    // appended only under the logic check, which matches their -1 indexes when it
                    // is off.
                    queryFilter.SubFields = inputFeatureClassTemp.OIDFieldName + "," + inputFeatureClassTemp.ShapeFieldName + "," + FareaFieldName + "," + _ellipsoidAreaField + "," + PrctagFieldName + "," + GbareaFieldName + "," + SetsFieldName + "," + HeightFieldName + " ";
                    cr.ManageLifetime(queryFilter);
                    if (CheckLogicAttribute)
                    {
                        queryFilter.SubFields = queryFilter.SubFields + "," + GBAREA_SPZF + "," + GBAREA_BZXZF + "," + SETS_SPZF + "," + SETS_BZXZF;
                    }
                    // Recycling cursor: the feature object is reused between iterations, so all
                    // values are read inside the loop body and each feature is released at its
                    // end.
                    var features = inputFeatureClassTemp.QueryFeature(queryFilter, true);

                    int fareaIndex = inputFeatureClassTemp.FindField(FareaFieldName);
                    int ellipsoidAreaIndex = inputFeatureClassTemp.FindField(_ellipsoidAreaField);
                    int prctagFieldIndex = inputFeatureClassTemp.FindField(PrctagFieldName);
                    int gbareaIndex = inputFeatureClassTemp.FindField(GbareaFieldName);
                    int setsIndex = inputFeatureClassTemp.FindField(SetsFieldName);
                    int heightIndex = inputFeatureClassTemp.FindField(HeightFieldName);
                    // With the logic check off, these indexes stay -1 and the code that would read
                    // them never runs.
                    int gbarearSpzfIndex = CheckLogicAttribute ? inputFeatureClassTemp.FindField(GBAREA_SPZF) : -1;
                    int gbarearBzxzfIndex = CheckLogicAttribute ? inputFeatureClassTemp.FindField(GBAREA_BZXZF) : -1;
                    int setsSpzfIndex = CheckLogicAttribute ? inputFeatureClassTemp.FindField(SETS_SPZF) : -1;
                    int setsBzxzfIndex = CheckLogicAttribute ? inputFeatureClassTemp.FindField(SETS_BZXZF) : -1;
                    foreach (IFeature inputFeature in features)
                    {
                        // PRCTAG is formatted to a string, so a null value becomes empty text in
                        // which no tag can match.
                        string prcTagValue = $"{inputFeature.get_Value(prctagFieldIndex)}";
                        IPoint centerPoint = GetGeometryCenter(inputFeature.ShapeCopy);
                        // TryParse leaves 0 when the value is null or not numeric, so an empty
                        // attribute behaves as zero in every comparison below.
                        double.TryParse($"{inputFeature.get_Value(fareaIndex)}", out double sourceFarea);
                        double.TryParse($"{inputFeature.get_Value(heightIndex)}", out double height);
                        double.TryParse($"{inputFeature.get_Value(gbareaIndex)}", out double gbArea);
                        // 占地面积属性值内容检查
                        if (CheckEstimateAttribute && !FareaFromBaseIds.Contains($"{inputFeature.OID}"))
                        {
                            double.TryParse($"{inputFeature.get_Value(ellipsoidAreaIndex)}", out double ellipsoidArea);
                            // The difference is rounded to 3 decimals. For example, FAREA 120.4
                            // against a geodesic area of 120.1 gives 0.3, which is within the
                            // default 0.5 tolerance.
                            double subValue = Math.Round(Math.Abs(sourceFarea - ellipsoidArea), 3);
                            bool containFalg = TagValueContains(prcTagValue, DataFromValueByEstimate, FareaContentTag);//使用估算与图斑值正确
                            // A feature tagged as estimated (tag 2 with code 4) must match its
                            // geometric area. A larger difference is reported with the feature's
                            // label point as location.
                            if (containFalg && subValue > AreaThreshold)
                            {
                                string msgTemp = string.Format("图层[{0}]要素{1}占地面积({2})与几何面积({3})相差{4}。",
                                        CheckObject.DatasetNames[0],
                                        inputFeature.OID,
                                        Math.Round(sourceFarea, 3), ellipsoidArea, subValue);
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                            CurrentCheckRule, enumRecordType.错误记录,
                                            enumFaultType.无,
                                            msgTemp,
                                            0,
                                            centerPoint);
                                RecordCollection.Add(record);

                            }
                            // The reverse check: a match without the estimate tag is reported as a
                            // wrong source. The test is strictly less than the tolerance, so a
                            // difference exactly equal to it triggers neither message.
                            if (subValue < AreaThreshold && !containFalg)
                            {
                                string msgTemp = string.Format("图层[{0}]要素{1}字段[{2}={3}]，占地面积({4})与几何面积({5})一致属性内容来源应为“{6}”。",
                                        CheckObject.DatasetNames[0],
                                        inputFeature.OID,
                                        PrctagFieldName,
                                        prcTagValue,
                                        Math.Round(sourceFarea, 3),
                                        ellipsoidArea,
                                        DataFromValueByEstimate);
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                            CurrentCheckRule, enumRecordType.错误记录,
                                            enumFaultType.无,
                                            msgTemp,
                                            0, centerPoint);
                                RecordCollection.Add(record);
                            }
                        }

                        // 建筑总面积内容检查
                        if (CheckEstimateAttribute && !GbareaFromBaseIds.Contains($"{inputFeature.OID}"))
                        {
                            // The estimate code for total area is tag 3 followed by code 4.
                            bool isGbareaDataFromValuesContainFalg = TagValueContains(prcTagValue, DataFromValueByEstimate, GbareaContentTag);//使用估算与图斑值正确

                            // The estimate is footprint × floors, where floors is height / 3
                            // truncated, with at least one floor. Footprint 100 and height 10 give
                            // 10 / 3 = 3.33, truncated to 3, so the estimate is 300. Height 2
                            // gives 0.67, below 1, so the estimate is 100.
                            var gbareaTemp = height / 3 < 1 ? sourceFarea * 1 : sourceFarea * (int)(height / 3);
                            // This difference is not rounded, unlike the footprint difference
                            // above.
                            var gbareaSubValue = Math.Abs(gbareaTemp - gbArea);
                            if (isGbareaDataFromValuesContainFalg && gbareaSubValue > AreaThreshold)
                            {

                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                    CurrentCheckRule, enumRecordType.错误记录,
                                    enumFaultType.无,
                                    $"图层[{layerName}]要素{inputFeature.OID}建筑总面积({gbArea})与估算值({Math.Round(gbareaTemp, 3)})，相差{gbareaSubValue}。",
                                    0,
                                    centerPoint);
                                RecordCollection.Add(record);
                            }
                            // A matching estimate without the estimate tag is reported only when
                            // the total area is positive. A zero or unparsable total area never
                            // produces this message.
                            if (gbareaSubValue <= AreaThreshold && gbArea > 0 && !isGbareaDataFromValuesContainFalg)
                            {
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                    CurrentCheckRule, enumRecordType.错误记录,
                                    enumFaultType.无,
                                    $"图层[{layerName}]要素{inputFeature.OID}字段[{PrctagFieldName}={prcTagValue}]，建筑总面积({gbArea})与估算值({Math.Round(gbareaTemp, 3)})一致属性内容"
                                    + $"来源应为“{DataFromValueByEstimate}”。",
                                    0, centerPoint);
                                RecordCollection.Add(record);
                            }
                        }
                        // 属性逻辑性检查
                        if (CheckLogicAttribute)
                        {
                            // A height of exactly -9999 must carry source 0 for height, that is
                            // the substring 10 in PRCTAG. A total area of -9999 needs the
                            // substring 30.
                            if (height == -9999 && !TagValueContains(prcTagValue, "0", HeightContentTag))
                            {
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                    CurrentCheckRule, enumRecordType.错误记录,
                                    enumFaultType.无,
                                    $"图层[{layerName}]要素{inputFeature.OID}字段[{PrctagFieldName}={prcTagValue}]填写错误，建筑高度为“{inputFeature.get_Value(heightIndex)}”，属性来源应为“0”。",
                                    0, centerPoint);
                                RecordCollection.Add(record);
                            }
                            if (gbArea == -9999 && !TagValueContains(prcTagValue, "0", GbareaContentTag))
                            {
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                    CurrentCheckRule, enumRecordType.错误记录,
                                    enumFaultType.无,
                                    $"图层[{layerName}]要素{inputFeature.OID}字段[{PrctagFieldName}={prcTagValue}]填写错误，建筑总面积为“{inputFeature.get_Value(gbareaIndex)}”，属性来源应为“0”。",
                                    0, centerPoint);
                                RecordCollection.Add(record);
                            }
                            // Collects the footprint-versus-total message and the height-limit
                            // message, so one record per feature can carry both.
                            string gbareaMsg = "";
                            // 图斑建筑总面积不能小于占地面积
                            double.TryParse($"{inputFeature.get_Value(gbareaIndex)}", out double gbareaTemp);
                            double.TryParse($"{inputFeature.get_Value(fareaIndex)}", out double fareaTemp);
                            // Negative values, including -9999, are clamped to 0 before the bounds
                            // checks.
                            gbareaTemp = gbareaTemp < 0 ? 0 : gbareaTemp;
                            fareaTemp = fareaTemp < 0 ? 0 : fareaTemp;
                            // Floors are height / 3 truncated, with a minimum of 1. A footprint
                            // greater than the total area is flagged only for buildings of more
                            // than one floor: height 6 gives 2 floors and is checked, height 5
                            // gives 1 and is not.
                            var layerNumber = (int)(height / 3);//楼层数
                            layerNumber = layerNumber < 1 ? 1 : layerNumber;
                            if (layerNumber > 1 && fareaTemp > gbareaTemp)
                            {
                                gbareaMsg = $"占地面积({inputFeature.get_Value(fareaIndex)})大于建筑总面积({inputFeature.get_Value(gbareaIndex)})";
                            }

                            // 图斑建筑总面积不能小于（商品房+保障性住房）建筑总面积
                            string gbareaSpzfContent = $"{inputFeature.get_Value(gbarearSpzfIndex)}";
                            // A sub-total equal to -9999 counts as 0 in the sum. A value that does
                            // not parse also ends up as 0.
                            double.TryParse(gbareaSpzfContent, out double gbareaSpzf);
                            gbareaSpzf = gbareaSpzfContent.Equals(_attributeIgnoreValue) ? 0 : gbareaSpzf;

                            string gbareaBzxzfContent = $"{inputFeature.get_Value(gbarearBzxzfIndex)}";
                            double.TryParse(gbareaBzxzfContent, out double gbareaBzxzf);
                            gbareaBzxzf = gbareaBzxzfContent.Equals(_attributeIgnoreValue) ? 0 : gbareaBzxzf;
                            // The comparison is skipped when the total area itself is -9999.
                            // Otherwise the clamped total must be at least the sum of the two
                            // sub-totals. For example, total 500 with sub-totals 300 and 250 is
                            // reported.
                            if (!_attributeIgnoreValue.Equals($"{inputFeature.get_Value(gbareaIndex)}")
                                && gbareaTemp < (gbareaBzxzf + gbareaSpzf)
                                && (layerNumber > 0))
                            {
                                // The wording names only the sub-totals that were filled: just the
                                // affordable-housing value when the commercial one is -9999, just
                                // the commercial value when the other is -9999, and both
                                // otherwise.
                                string errorSlave = gbareaSpzfContent.Equals(_attributeIgnoreValue)
                                    ? $"保障性住房建筑面积({gbareaBzxzfContent})"
                                    : gbareaBzxzfContent.Equals(_attributeIgnoreValue)
                                        ? $"商品房建筑面积({gbareaSpzfContent})"
                                        : $"商品房建筑面积({gbareaSpzfContent})+保障性住房建筑面积({gbareaBzxzfContent})";
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                    CurrentCheckRule, enumRecordType.错误记录,
                                    enumFaultType.无,
                                    $"图层[{layerName}]要素{inputFeature.OID}建筑总面积({gbareaTemp})小于{errorSlave}。",
                                    0,
                                    centerPoint);
                                RecordCollection.Add(record);
                            }
                            // 图斑房屋套数不能小于（商品房+保障性住房）房屋套数
                            int.TryParse($"{inputFeature.get_Value(setsIndex)}", out int setsTemp);

                            string setsSpzfContent = $"{inputFeature.get_Value(setsSpzfIndex)}";
                            // int.TryParse fails on text with a decimal part, leaving 0, so a
                            // count stored as "12.5" takes part as 0.
                            int.TryParse(setsSpzfContent, out int setsSpzf);
                            setsSpzf = setsSpzfContent.Equals(_attributeIgnoreValue) ? 0 : setsSpzf;

                            string setsBzxzfContent = $"{inputFeature.get_Value(setsBzxzfIndex)}";
                            int.TryParse(setsBzxzfContent, out int setsBzxzf);
                            setsBzxzf = setsBzxzfContent.Equals(_attributeIgnoreValue) ? 0 : setsBzxzf;

                            // The default test uses the parsed total count, so a total of -9999
                            // skips the comparison. For example, total 20 with sub-counts 15 and 8
                            // is reported, because 20 < 23.
                            if (!_attributeIgnoreValue.Equals($"{setsTemp}")
                                && setsTemp < (setsSpzf + setsBzxzf)
                                && (layerNumber > 0))
                            {
                                string error = setsSpzfContent.Equals(_attributeIgnoreValue)
                                    ? $"保障性住房房屋套数({setsBzxzfContent})"
                                    : setsBzxzfContent.Equals(_attributeIgnoreValue)
                                        ? $"商品房建筑房屋套数({setsSpzfContent})"
                                        : $"商品房建筑房屋套数({setsSpzfContent})+保障性住房房屋套数({setsBzxzfContent})";


                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                    CurrentCheckRule, enumRecordType.错误记录,
                                    enumFaultType.无,
                                    $"图层[{layerName}]要素{inputFeature.OID}房屋套数({setsTemp})小于{error}。",
                                    0,
                                    centerPoint);
                                RecordCollection.Add(record);
                            }

                            // A limit of 0 or less turns the height check off. A height above the
                            // limit is appended to any footprint message rather than reported
                            // alone.
                            if (MaxHeight > 0 && height > MaxHeight)
                            {
                                gbareaMsg = string.IsNullOrWhiteSpace(gbareaMsg) ? $"字段[{HeightFieldName}={height}]，建筑高度大于{MaxHeight}，请核实" : $"{gbareaMsg}，字段[{HeightFieldName}={height}]，建筑高度大于{MaxHeight}，请核实";
                            }

                            // The combined message becomes one error record placed at the
                            // feature's label point.
                            if (!string.IsNullOrWhiteSpace(gbareaMsg))
                            {
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                    CurrentCheckRule, enumRecordType.错误记录,
                                    enumFaultType.无,
                                    $"图层[{layerName}]要素{inputFeature.OID}{gbareaMsg}。",
                                    0,
                                    centerPoint);
                                RecordCollection.Add(record);
                            }

                        }

                        // Each recycled feature is released before the cursor moves on.
                        ComReleaser.ReleaseCOMObject(inputFeature);
                    }
                }
            }
            catch (Exception err)
            {
                // An exception stops the remaining features. Records already added for earlier
                // features are kept and written by OutMsg.
                string errMsg = "图层[" + layerName + "]属性逻辑一致性及估算值检查异常，原因：" + err.Message;
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                       CurrentCheckRule,
                                       enumRecordType.验证信息,
                                       enumFaultType.无, errMsg + "。");
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule,
                    enumOperatorState.正常退出, enumMessageType.系统级错误, errMsg + "，位置：" + err.StackTrace + "。", minProcess);
            }
        }

        /// <summary>
        /// 检查本底数据的属性逻辑及格式
        /// </summary>
        /// <param name="errorRecords"></param>
        private void BaseAttributeCheck(
            ref Dictionary<string, Entity.ErrorrRecord> errorRecords,
            string dataBasePathByCheck, string checkLayer,
            string dataBasePathByBase, string baseLayer,
            bool isLastBaseLayer, bool isPuData,
            int minProcess, int maxProcess)
        {
            // Runs one base layer through the comparison pipeline: validate it, union it with the
            // check layer into the temporary geodatabase, derive the overlap maps, then compare
            // attributes. A failing step returns without comparing, and Execute still continues
            // with the next base layer. errorRecords collects messages per check feature across
            // all base layers of the rule.
            try
            {
                // The progress range is split into four equal parts: validation, union, relation
                // search and comparison.
                int progressStep = (maxProcess - minProcess) / 4;
                using (ComReleaser cr = new ComReleaser())
                {
                    //验证本底图层
                    Log(enumOperatorState.正常退出, enumMessageType.结论, "开始验证本底数据图层" + baseLayer + "...", minProcess);
                    // existFields tells FindSpotRelation which base fields it may query.
                    if (!VerifyBaseLayer(dataBasePathByBase, baseLayer, out List<string> existFields, minProcess, minProcess + progressStep))
                    {
                        return;
                    }

                    //执行图层联合
                    List<string> gpLogList = new List<string>();
                    minProcess += progressStep;
                    Log(enumOperatorState.正常退出, enumMessageType.结论, $"图层{checkLayer}与图层{baseLayer}开始进行联合操作...", minProcess);
                    gpLogList.Clear();
                    // The output name depends only on the base layer name. Each base layer
                    // therefore writes its own feature class in the same temporary geodatabase,
                    // and FindSpotRelation opens it by that name.
                    if (!GpTools.LayerUnion(dataBasePathByCheck,
                        checkLayer, "",
                        dataBasePathByBase, baseLayer, "",
                        _outputGeoData,
                        "union_" + baseLayer,
                        s => gpLogList.Add(s)))
                    {
                        // The geoprocessing log lines are forwarded so the cause of a failed union
                        // can be read in the log.
                        gpLogList.ForEach(g => Log(enumOperatorState.正常退出, enumMessageType.结论, g, maxProcess));
                        string errMsg = "图层[" + checkLayer + "]和本底房产数据图层[" + baseLayer + "]联合操作失败，详情请查看日志。";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                   this.CurrentCheckRule,
                                   enumRecordType.验证信息,
                                   enumFaultType.无, errMsg);
                        RecordCollection.Add(record);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正常退出, enumMessageType.系统级错误, errMsg, maxProcess);
                        return;
                    }

                    minProcess += progressStep;

                    // 查找图斑对应关系
                    Log(enumOperatorState.正常退出, enumMessageType.结论, "开始查找图斑对应关系...", minProcess);
                    // FindSpotRelation logs and records its own failures, so a false result just
                    // ends this base layer.
                    if (!FindSpotRelation(checkLayer, dataBasePathByBase, baseLayer, isPuData, existFields, out Dictionary<string, SpotRelation> spotRelationDic,
                        out Dictionary<int, double> checkSpotAreaDic, out Dictionary<int, double> relatedSpotAreaDic,
                        out Dictionary<int, List<int>> checkSpotRelation, out Dictionary<int, List<int>> buildingSpotRelation,
                         minProcess, minProcess + progressStep))
                    {
                        return;
                    }

                    minProcess = minProcess + progressStep;
                    Log(enumOperatorState.正常退出, enumMessageType.结论, "开始检查与本底图层" + baseLayer + "属性一致性...", minProcess);//#监测数据图斑与多个本底图斑属性一致性检查

                    // isLastBaseLayer lets CheckAreaAndSets report even when the base value is
                    // invalid, because no later base layer could supply a better one.
                    CheckSpotAndBuildingAreaEqual(ref errorRecords, baseLayer, isLastBaseLayer, isPuData, spotRelationDic, checkSpotAreaDic, relatedSpotAreaDic, checkSpotRelation, buildingSpotRelation, minProcess, maxProcess);

                }
            }
            catch (Exception err)
            {
                // An exception affects only this base layer. Execute continues with the remaining
                // ones and still outputs the gathered messages.
                string errMsg = "执行检查异常，原因：" + err.Message;
                Log(enumOperatorState.正常退出, enumMessageType.系统级错误, errMsg + ", 位置:" + err.StackTrace, maxProcess);
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                       CurrentCheckRule,
                                       enumRecordType.验证信息,
                                       enumFaultType.无, errMsg + "。");
                RecordCollection.Add(record);
            }
        }

        /// <summary>
        /// 查找对应关系
        /// </summary>
        /// <param name="checkLayerName"></param>
        /// <param name="dataBasePathByBase"></param>
        /// <param name="baseLayerName"></param>
        /// <param name="spotRelationDic"></param>
        /// <param name="checkSpotAreaDic"></param>
        /// <param name="relatedSpotAreaDic"></param>
        /// <param name="checkSpotRelation"></param>
        /// <param name="buildingSpotRelation"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <returns></returns>
        private bool FindSpotRelation(string checkLayerName, string dataBasePathByBase, string baseLayerName,bool isPuData,
            List<string> existFieldsByBase,
            out Dictionary<string, SpotRelation> spotRelationDic,
            out Dictionary<int, double> checkSpotAreaDic, out Dictionary<int, double> relatedSpotAreaDic,
            out Dictionary<int, List<int>> checkSpotRelation, out Dictionary<int, List<int>> buildingSpotRelation,
            int minProcess, int maxProcess)
        {
            // Builds all overlap data from the union output. spotRelationDic is keyed
            // "checkId&baseId" and holds both features' attributes plus the summed area of their
            // overlap pieces. checkSpotRelation and buildingSpotRelation list each side's
            // partners, and the two area maps give each feature's area for the overlap ratio. The
            // out dictionaries are created first, so they are never null, even on a false return.
            spotRelationDic = new Dictionary<string, SpotRelation>();
            checkSpotAreaDic = new Dictionary<int, double>();
            relatedSpotAreaDic = new Dictionary<int, double>();
            checkSpotRelation = new Dictionary<int, List<int>>();
            buildingSpotRelation = new Dictionary<int, List<int>>();
            Log(enumOperatorState.正常退出, enumMessageType.结论, $"开始查找监测数据与本底房产数据（{baseLayerName}）图斑对应关系...", minProcess);
            try
            {
                using (ComReleaser cr = new ComReleaser())
                {
                    // 获取关联关联对象
                    IFeatureClass newFeatureClass = OpenFeatureClass(_outputGeoData, "union_" + baseLayerName, minProcess);
                    cr.ManageLifetime(newFeatureClass);
                    if (newFeatureClass == null) return false;
                    // Union output keeps each input's object id in a FID_<layer> field, holding -1
                    // where a piece lies outside that input.
                    int checkFidFieldIndex = newFeatureClass.FindField("FID_" + checkLayerName);
                    int baseFidFieldIndex = newFeatureClass.FindField("FID_" + baseLayerName);

                    IQueryFilter queryFilter = new QueryFilterClass();
                    cr.ManageLifetime(queryFilter);

                    // Only the base fields found by VerifyBaseLayer are appended, so the query
                    // never names a missing column.
                    queryFilter.SubFields = "FID_" + checkLayerName + ",FID_" + baseLayerName + "," + newFeatureClass.ShapeFieldName + "," + PrctagFieldName + "," + HeightFieldName + "," + FareaFieldName + "," + GbareaFieldName + "," + SetsFieldName;
                    foreach (string existFieldByBase in existFieldsByBase)
                    {
                        queryFilter.SubFields = queryFilter.SubFields + "," + existFieldByBase;
                    }
                    // Only pieces lying in both layers form relations.
                    queryFilter.WhereClause = "FID_" + checkLayerName + " <> -1 AND FID_" + baseLayerName + " <> -1";

                    int checkHeightFieldindex = newFeatureClass.FindField(HeightFieldName);
                    // A base field that is missing leaves its index at -1, and the matching
                    // SpotRelation property is then not set.
                    int baseHeightFieldindex = existFieldsByBase.Contains(BaseBuildingHeightFieldName) ? newFeatureClass.FindField(BaseBuildingHeightFieldName) : -1;
                    int checkZareaFieldIndex = newFeatureClass.FindField(FareaFieldName);
                    int baseZareaFieldIndex = existFieldsByBase.Contains(BaseZareaFieldName) ? newFeatureClass.FindField(BaseZareaFieldName) : -1;
                    int checkSareaFieldIndex = newFeatureClass.FindField(GbareaFieldName);
                    int baseSareaFieldIndex = -1;
                    // Census layers read the first name of the split total-area parameter and
                    // real-estate layers the second. The unit-count parameter is handled the same
                    // way, so both parameters are expected to list the census name first.
                    var baseSareaTemp = BaseSareaFieldName.Contains(";") ? BaseSareaFieldName.Split(';') : BaseSareaFieldName.Split('；');
                    var tempName = isPuData? baseSareaTemp[0] : baseSareaTemp[1];
                    baseSareaFieldIndex = newFeatureClass.FindField(tempName);

                    int checkSetsFieldIndex = newFeatureClass.FindField(SetsFieldName);
                    int baseSetsFieldIndex = -1;
                    var baseSetsTemp = BaseSetsFieldName.Contains(";") ? BaseSetsFieldName.Split(';') : BaseSetsFieldName.Split('；');
                    var tempNameSets = isPuData? baseSetsTemp[0] : baseSetsTemp[1];
                    baseSetsFieldIndex = newFeatureClass.FindField(tempNameSets);
                    int prcTagFieldIndex = newFeatureClass.FindField(PrctagFieldName);
                    // Non-recycling cursor here, but each feature is still released explicitly.
                    var features = newFeatureClass.QueryFeature(queryFilter, false);
                    foreach (IFeature feature in features)
                    {

                        // Pieces whose ids do not parse as integers are skipped and do not appear
                        // in any map.
                        if (!int.TryParse($"{feature.get_Value(checkFidFieldIndex)}", out int checkId))
                        {
                            ComReleaser.ReleaseCOMObject(feature);
                            continue;
                        }
                        if (!int.TryParse($"{feature.get_Value(baseFidFieldIndex)}", out int baseId))
                        {
                            ComReleaser.ReleaseCOMObject(feature);
                            continue;
                        }
                        // Area is in the units of the union's coordinate system. A null shape or
                        // one that is not an area counts as 0.
                        double shapeArea = (feature.ShapeCopy as IArea)?.Area ?? 0.0d;
                        // A pair split into several union pieces sums its overlap areas. The
                        // attributes are taken only from the first piece found.
                        if (spotRelationDic.ContainsKey($"{checkId}&{baseId}"))
                        {
                            spotRelationDic[$"{checkId}&{baseId}"].ShapeAreaByInsert += shapeArea;
                        }
                        else
                        {
                            double.TryParse($"{feature.get_Value(checkHeightFieldindex)}", out double heightByCheck);
                            double.TryParse($"{feature.get_Value(checkZareaFieldIndex)}", out double zAreaByCheck);
                            double.TryParse($"{feature.get_Value(checkSareaFieldIndex)}", out double sAreaByCheck);
                            int.TryParse($"{feature.get_Value(checkSetsFieldIndex)}", out int setByCheck);
                            var spotRelation = new SpotRelation(
                                checkId,
                                heightByCheck,
                                zAreaByCheck,
                                sAreaByCheck,
                                setByCheck,
                                baseId,
                                shapeArea,
                                $"{feature.get_Value(prcTagFieldIndex)}");
                            // Base values are read only for fields the base layer has.
                            if (baseHeightFieldindex > -1)
                            {
                                double.TryParse($"{feature.get_Value(baseHeightFieldindex)}", out double heightByBase);
                                spotRelation.HeightByBase = heightByBase;
                            }
                            if (baseZareaFieldIndex > -1)
                            {
                                double.TryParse($"{feature.get_Value(baseZareaFieldIndex)}", out double zAreaByBase);
                                spotRelation.ZareaByBase = zAreaByBase;
                            }
                            if (baseSareaFieldIndex > -1)
                            {
                                double.TryParse($"{feature.get_Value(baseSareaFieldIndex)}", out double sAreaByBase);
                                spotRelation.SareaByBase = sAreaByBase;
                            }
                            if (baseSetsFieldIndex > -1)
                            {
                                int.TryParse($"{feature.get_Value(baseSetsFieldIndex)}", out int setByBase);
                                spotRelation.SetsByBase = setByBase;
                            }

                            spotRelationDic.Add($"{checkId}&{baseId}", spotRelation);
                        }
                        // Each partner list holds distinct ids, so a pair split into several
                        // pieces is listed once.
                        if (checkSpotRelation.ContainsKey(checkId) && !checkSpotRelation[checkId].Contains(baseId))
                        {
                            checkSpotRelation[checkId].Add(baseId);
                        }
                        else if (!checkSpotRelation.ContainsKey(checkId))
                        {
                            checkSpotRelation.Add(checkId, new List<int> { baseId });
                        }

                        if (buildingSpotRelation.ContainsKey(baseId) && !buildingSpotRelation[baseId].Contains(checkId))
                        {
                            buildingSpotRelation[baseId].Add(checkId);
                        }
                        else if (!buildingSpotRelation.ContainsKey(baseId))
                        {
                            buildingSpotRelation.Add(baseId, new List<int> { checkId });
                        }
                        // Area entries start at 0 and are filled by the two passes below. Only
                        // features that take part in some relation get an entry.
                        if (!checkSpotAreaDic.ContainsKey(checkId))
                        {
                            checkSpotAreaDic.Add(checkId, 0.0d);
                        }
                        if (!relatedSpotAreaDic.ContainsKey(baseId))
                        {
                            relatedSpotAreaDic.Add(baseId, 0.0d);
                        }
                        ComReleaser.ReleaseCOMObject(feature);
                    }
                    features = null;
                    // 获取监测图斑面积
                    IQueryFilter queryFilter2 = new QueryFilterClass();
                    // The second pass reads every piece of the check features, including pieces
                    // outside the base layer (base FID -1).
                    queryFilter2.SubFields = "FID_" + checkLayerName + ",FID_" + baseLayerName + "," + newFeatureClass.ShapeFieldName;
                    queryFilter2.WhereClause = "FID_" + checkLayerName + " <> -1";
                    cr.ManageLifetime(queryFilter2);
                    var features2 = newFeatureClass.QueryFeature(queryFilter2, true);
                    foreach (IFeature feature in features2)
                    {
                        // Direct casts are used here because the FID fields of the union hold
                        // integers.
                        int checkId = (int)feature.get_Value(checkFidFieldIndex);
                        int baseId = (int)feature.get_Value(baseFidFieldIndex);
                        var shapeArea = (feature.ShapeCopy as IArea)?.Area ?? 0.0d;
                        if (checkSpotAreaDic.ContainsKey(checkId))
                        {
                            // Census layers count only the overlapped pieces, while real-estate
                            // layers count the whole check feature. For example, a feature of area
                            // 100 with half of it outside the census layer counts as 50 against
                            // census data and 100 against real-estate data.
                            checkSpotAreaDic[checkId] += (isPuData && baseId == -1) ? 0 : shapeArea;
                        }
                    }
                    features2 = null;

                    // Base areas come from the original base layer, so each base feature's full
                    // shape is measured, not just its union pieces.
                    IFeatureClass inputFeatureClass = OpenFeatureClass(dataBasePathByBase, baseLayerName, minProcess);
                    if (inputFeatureClass == null) return false;
                    IQueryFilter queryFilter3 = new QueryFilterClass();
                    cr.ManageLifetime(queryFilter3);
                    queryFilter3.SubFields = inputFeatureClass.OIDFieldName + ", " + inputFeatureClass.ShapeFieldName;
                    IFeatureCursor cursor = inputFeatureClass.Search(queryFilter3, true);
                    cr.ManageLifetime(cursor);

                    ISpatialReference spatialReferenceTempNew = (newFeatureClass as IGeoDataset).SpatialReference;
                    cr.ManageLifetime(spatialReferenceTempNew);
                    // A base geometry is projected into the union's spatial reference only when
                    // exactly one of the two is projected. When both are of the same kind, the
                    // area is taken as stored.
                    bool isCurrentNewProject = spatialReferenceTempNew is IProjectedCoordinateSystem;
                    bool isCurrentBaseProject = (inputFeatureClass as IGeoDataset).SpatialReference is IProjectedCoordinateSystem;

                    IFeature tempFeature;
                    while ((tempFeature = cursor.NextFeature()) != null)
                    {
                        // Base features without any relation are ignored.
                        if (!relatedSpotAreaDic.ContainsKey(tempFeature.OID))
                        {
                            continue;
                        }
                        if (tempFeature.Shape == null || tempFeature.Shape.IsEmpty)
                        {
                            // An empty base shape gets area 0. In CheckAreaAndSets a division by
                            // it gives infinity or NaN, neither of which is below the threshold,
                            // so such pairs are never dropped by the base-side ratio.
                            relatedSpotAreaDic[tempFeature.OID] = 0.0d;
                            continue;
                        }
                        // 图形投影变换
                        IGeometry geometryTemp = tempFeature.Shape;
                        if (isCurrentNewProject != isCurrentBaseProject)
                        {
                            geometryTemp.Project(spatialReferenceTempNew);
                        }
                        // The projected geometry is released right after its area is read.
                        relatedSpotAreaDic[tempFeature.OID] = (geometryTemp as IArea).Area;
                        ComReleaser.ReleaseCOMObject(geometryTemp);
                    }
                }
            }
            catch (Exception error)
            {
                // The full stack trace goes only to the log. The record keeps the shorter message.
                Log(enumOperatorState.正常退出, enumMessageType.系统级错误, "查找监测数据与本底房产数据(" + baseLayerName + ")图斑对应关系异常，原因：" + error.Message + ", 位置:" + error.StackTrace + "。", maxProcess);
                string errMsg = "查找监测数据与本底房产数据(" + baseLayerName + ")图斑对应关系异常，原因：" + error.Message + "。";
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                       CurrentCheckRule,
                                       enumRecordType.验证信息,
                                       enumFaultType.无, errMsg);
                RecordCollection.Add(record);

                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查图斑面积一致性
        /// </summary>
        /// <param name="spotRelationDic"></param>
        /// <param name="checkSpotAreaDic"></param>
        /// <param name="relatedSpotAreaDic"></param>
        /// <param name="checkSpotRelation"></param>
        /// <param name="buildingSpotRelation"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckSpotAndBuildingAreaEqual(ref Dictionary<string, ErrorrRecord> errorRecords,
            string baseLayerName,
            bool isLastBaseData,
            bool isPuData,
            Dictionary<string, SpotRelation> spotRelationDic,
            Dictionary<int, double> checkSpotAreaDic,
            Dictionary<int, double> relatedSpotAreaDic,
            Dictionary<int, List<int>> checkSpotRelation,
            Dictionary<int, List<int>> buildingSpotRelation,
            int minProcess, int maxProcess)
        {
            // Classifies relations and compares them in a fixed order: many check features to one
            // base feature first, then one-to-one, then one check feature to many base features.
            // checkedIds and the class-level *Checked lists keep a check feature from being
            // compared twice, so the first group that handles it decides its messages for this
            // base layer.
            try
            {
                // The progress range is split into thirds, one for each relation group.
                int progressStep = (maxProcess - minProcess) / 3;
                IEnumerable<KeyValuePair<int, List<int>>> buildingSpotRelationN1 =
                    buildingSpotRelation.Where(v => v.Value.Count > 1);

                // These are check features that share a base feature with other check features.
                IEnumerable<int> checkIdsN1 = buildingSpotRelationN1.ToList().SelectMany(v => v.Value);
                checkIdsN1 = checkIdsN1 ?? new List<int>();
                // One-to-one means exactly one base partner, and the check feature must not be
                // part of any many-to-one group. For example, check 7 whose only partner is base
                // 3, where base 3 has no other check partner.
                IEnumerable<KeyValuePair<int, List<int>>> checkSpotRelation11 =
                    checkSpotRelation.Where(v => v.Value != null && v.Value.Count == 1 && !checkIdsN1.Contains(v.Key));

                // One-to-many means more than one base partner. This group can include check
                // features that were already handled as part of a many-to-one group.
                IEnumerable<KeyValuePair<int, List<int>>> checkSpotRelationN1 =
                    checkSpotRelation.Where(v => v.Value != null && v.Value.Count > 1);

                List<string> checkedIds = new List<string>();
                Log(enumOperatorState.正常退出, enumMessageType.结论, "开始检查图层多对一关系要素...", minProcess);
                foreach (KeyValuePair<int, List<int>> item in buildingSpotRelationN1)
                {
                    // For many-to-one, the base id is passed as checkId and its check partners as
                    // relatedId, with isN1 true. CheckAreaAndSets then reverses the dictionary key
                    // order.
                    CheckAreaAndSets(ref errorRecords, baseLayerName, isLastBaseData, isPuData, item.Key, item.Value, true, spotRelationDic, checkSpotAreaDic, relatedSpotAreaDic, ref checkedIds);

                }

                minProcess += progressStep;
                Log(enumOperatorState.正常退出, enumMessageType.结论, "开始检查图层一对一关系要素...", minProcess + progressStep);
                foreach (KeyValuePair<int, List<int>> item in checkSpotRelation11)
                {
                    CheckAreaAndSets(ref errorRecords, baseLayerName, isLastBaseData, isPuData, item.Key, item.Value, false, spotRelationDic, checkSpotAreaDic, relatedSpotAreaDic, ref checkedIds);
                }

                minProcess += progressStep;
                Log(enumOperatorState.正常退出, enumMessageType.结论, "开始检查图层一对多关系要素...",   minProcess + progressStep);
                foreach (KeyValuePair<int, List<int>> item in checkSpotRelationN1)
                {
                    CheckAreaAndSets(ref errorRecords, baseLayerName, isLastBaseData, isPuData, item.Key, item.Value, false, spotRelationDic, checkSpotAreaDic, relatedSpotAreaDic, ref checkedIds);
                }

                // The maps are cleared because FindSpotRelation builds a new set for each base
                // layer. This also empties the dictionaries the caller passed in.
                checkedIds.Clear();
                buildingSpotRelation.Clear();
                spotRelationDic.Clear();
                checkSpotAreaDic.Clear();
                relatedSpotAreaDic.Clear();
                checkSpotRelation.Clear();

                checkSpotRelation11 = null;
                checkSpotRelationN1 = null;
                buildingSpotRelationN1 = null;
                checkIdsN1 = null;
                // Forcing a collection and waiting for finalizers lets COM wrappers from this base
                // layer's queries be freed before the next union.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception error)
            {
                Log(enumOperatorState.正常退出, enumMessageType.系统级错误, "检查监测数据与本底房产数据图斑面积一致性异常，原因：" + error.Message + ", 位置:" + error.StackTrace, maxProcess);
                string errMsg = "检查监测数据与本底房产数据图斑面积一致性异常，原因：" + error.Message + "。";
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                       CurrentCheckRule,
                                       enumRecordType.验证信息,
                                       enumFaultType.无, errMsg);
                RecordCollection.Add(record);
            }
        }

        /// <summary>
        /// 对比检查图斑建筑高度/占地面积/建筑总面积是否一致
        /// </summary>
        /// <param name="checkedId"></param>
        /// <param name="relatedId"></param>
        /// <param name="spotRelationDic"></param>
        /// <param name="checkSpotAreaDic"></param>
        /// <param name="relatedSpotAreaDic"></param>
        /// <returns></returns>
        private Dictionary<int, string> CheckAreaAndSets(ref Dictionary<string, ErrorrRecord> errorRecords, string relatedLayerName, bool isLastBaeData, bool isPuData, int checkId, List<int> relatedId, bool isN1,
            Dictionary<string, SpotRelation> spotRelationDic,
            Dictionary<int, double> checkSpotAreaDic,
            Dictionary<int, double> relatedSpotAreaDic,
            ref List<string> checkedIds)
        {
            // Compares one group of related features for height, footprint area, total area and
            // unit count, adding messages to errorRecords keyed by check-feature id. With isN1,
            // checkId is a base feature and relatedId its check features; otherwise checkId is a
            // check feature and relatedId its base features. The returned dictionary is always
            // empty: the results live in errorRecords and in the class lists.
            Dictionary<int, string> messageDic = new Dictionary<int, string>();
            // 参与比较的变量
            double heightByCheck = 0.0d;
            double heightByBase = 0.0d;
            double zAreaByCheck = 0.0d;
            double zAreaByBase = 0.0d;
            double sAreaByCheck = 0.0d;
            double sAreaByBase = 0.0d;
            int setsByCheck = 0;
            int setsByBase = 0;
            string prcTagValue = "";
            // Values listed in BaseInvalidValue (default -1 and 0) are matched against formatted
            // numbers. For example, a footprint of 0 formats as "0" and is treated as absent.
            var invalidValues = BaseInvalidValue.Contains(";") ? BaseInvalidValue.Split(';').ToList() : BaseInvalidValue.Split('；').ToList();

            // Per-partner values and their ids are kept in parallel lists. With isN1 they hold the
            // check features' own values, otherwise the base features' values.
            List<int> checkFids = new List<int>();
            List<double> heightList = new List<double>();
            List<int> heightIds = new List<int>();
            List<double> setsList = new List<double>();
            List<int> setsIds = new List<int>();
            List<double> zAreaList = new List<double>();
            List<int> zAreaIds = new List<int>();
            List<double> sAreaList = new List<double>();
            List<int> sAreaIds = new List<int>();

            foreach (int id in relatedId)
            {
                if (isN1)
                {
                    // Keys always put the check id first, so for many-to-one the pair is
                    // id&checkId.
                    SpotRelation relation = spotRelationDic[$"{id}&{checkId}"];
                    // A pair is dropped only when the overlap is below SpotRelationThreshold
                    // relative to both features. For example, overlap 20, check area 100, base
                    // area 50 and threshold 0.3 give ratios 0.2 and 0.4, so the pair is kept
                    // because the base share passes.
                    if (relation.ShapeAreaByInsert / checkSpotAreaDic[id] < SpotRelationThreshold
                        && relation.ShapeAreaByInsert / relatedSpotAreaDic[checkId] < SpotRelationThreshold)
                    {
                        continue;
                    }
                    checkFids.Add(id);
                    // An invalid value keeps the previous partner's value. The check footprint and
                    // total area are summed over the check features, while the base values come
                    // from the single base feature.
                    heightByCheck = invalidValues.Contains($"{relation.HeightByCheck}") ? heightByCheck : relation.HeightByCheck;
                    heightByBase = invalidValues.Contains($"{relation.HeightByBase}") ? heightByBase : relation.HeightByBase;
                    zAreaByCheck = invalidValues.Contains($"{relation.ZareaByCheck}") ? zAreaByCheck : zAreaByCheck + relation.ZareaByCheck;
                    zAreaByBase = invalidValues.Contains($"{relation.ZareaByBase}") ? zAreaByBase : relation.ZareaByBase;
                    sAreaByCheck = invalidValues.Contains($"{relation.SareaByCheck}") ? sAreaByCheck : sAreaByCheck + relation.SareaByCheck;
                    sAreaByBase = invalidValues.Contains($"{relation.SareaByBase}") ? sAreaByBase : relation.SareaByBase;
                    setsByCheck = invalidValues.Contains($"{relation.SetsByCheck}") ? setsByCheck : relation.SetsByCheck;
                    setsByBase = invalidValues.Contains($"{relation.SetsByBase}") ? setsByBase : relation.SetsByBase;
                    // The PRCTAG of the last accepted partner is used for the whole group.
                    prcTagValue = relation.PrcTagValue;
                    // Check-side values go into the lists so each check feature can be compared on
                    // its own further down.
                    if (!invalidValues.Contains($"{relation.HeightByCheck}"))
                    {
                        heightList.Add(relation.HeightByCheck);
                        heightIds.Add(id);
                    }
                    if (!invalidValues.Contains($"{relation.SetsByCheck}"))
                    {
                        setsList.Add(relation.SetsByCheck);
                        setsIds.Add(id);
                    }
                    if (!invalidValues.Contains($"{relation.ZareaByCheck}"))
                    {
                        zAreaList.Add(relation.ZareaByCheck);
                        zAreaIds.Add(id);
                    }
                    if (!invalidValues.Contains($"{relation.SareaByCheck}"))
                    {
                        sAreaList.Add(relation.SareaByCheck);
                        sAreaIds.Add(id);
                    }
                }
                else
                {
                    // For one-to-one and one-to-many, the base footprint and total area are summed
                    // over the base partners. Height and unit count keep the last valid partner's
                    // value.
                    SpotRelation relation = spotRelationDic[$"{checkId}&{id}"];
                    if (relation.ShapeAreaByInsert / relatedSpotAreaDic[id] < SpotRelationThreshold
                        && relation.ShapeAreaByInsert / checkSpotAreaDic[checkId] < SpotRelationThreshold)
                    {
                        continue;
                    }
                    checkFids.Add(id);
                    heightByCheck = invalidValues.Contains($"{relation.HeightByCheck}") ? heightByCheck : relation.HeightByCheck;
                    heightByBase = invalidValues.Contains($"{relation.HeightByBase}") ? heightByBase : relation.HeightByBase;
                    zAreaByCheck = invalidValues.Contains($"{relation.ZareaByCheck}") ? zAreaByCheck : relation.ZareaByCheck;
                    zAreaByBase = invalidValues.Contains($"{relation.ZareaByBase}") ? zAreaByBase : zAreaByBase + relation.ZareaByBase;
                    sAreaByCheck = invalidValues.Contains($"{relation.SareaByCheck}") ? sAreaByCheck : relation.SareaByCheck;
                    sAreaByBase = invalidValues.Contains($"{relation.SareaByBase}") ? sAreaByBase : sAreaByBase + relation.SareaByBase;
                    setsByCheck = invalidValues.Contains($"{relation.SetsByCheck}") ? setsByCheck : relation.SetsByCheck;
                    setsByBase = invalidValues.Contains($"{relation.SetsByBase}") ? setsByBase : relation.SetsByBase;

                    prcTagValue = relation.PrcTagValue;
                    // Base-side values are kept per base feature, for the tallest-height choice
                    // and the sum-or-single matching.
                    if (!invalidValues.Contains($"{relation.HeightByBase}"))
                    {
                        heightList.Add(relation.HeightByBase);
                        heightIds.Add(id);
                    }
                    if (!invalidValues.Contains($"{relation.SetsByBase}"))
                    {
                        setsList.Add(relation.SetsByBase);
                        setsIds.Add(id);
                    }
                    if (!invalidValues.Contains($"{relation.ZareaByBase}"))
                    {
                        zAreaList.Add(relation.ZareaByBase);
                        zAreaIds.Add(id);
                    }
                    if (!invalidValues.Contains($"{relation.SareaByBase}"))
                    {
                        sAreaList.Add(relation.SareaByBase);
                        sAreaIds.Add(id);
                    }
                }
            }

            // When no partner passes the overlap filter, nothing is compared.
            if (checkFids.Count < 1)
            {
                return messageDic;
            }
            // Label of the check side: with isN1, up to three ids followed by "...", in
            // parentheses when more than one; otherwise just checkId. For example, checks 4, 5, 6
            // and 9 become (4,5,6...).
            var checkFidsStr = isN1 ? checkFids.Count > 3 ? string.Join<int>(",", checkFids.GetRange(0, 3)) + "..." : string.Join<int>(",", checkFids) : $"{checkId}";
            checkFidsStr = checkFidsStr.Contains(",") ? "(" + checkFidsStr + ")" : checkFidsStr;

            // These are the check features judged here: all accepted check features with isN1,
            // otherwise only checkId.
            List<int> currentCheckIds = isN1 ? checkFids : new List<int>() { checkId };
            List<string> currentIdsList = currentCheckIds.ConvertAll<string>(v => $"{v}").ToList();

            // The base-side label is built the same way, from the accepted partners or from
            // checkId.
            var relatedIdsStr = isN1 ? $"{checkId}" : checkFids.Count > 3 ? string.Join<int>(",", checkFids.GetRange(0, 3)) + "..." : string.Join<int>(",", checkFids);
            relatedIdsStr = relatedIdsStr.Contains(",") ? "(" + relatedIdsStr + ")" : relatedIdsStr;


            // checkedIds is created per base layer in CheckSpotAndBuildingAreaEqual, so this only
            // prevents a repeat within one base layer.
            if (checkedIds.Contains(checkFidsStr))
            {
                // 已经比较过或完成数据添加的数据不再重复比较
                return messageDic;
            }
            checkedIds.Add(checkFidsStr);
            // Height is compared only against census layers. It runs when the base height is valid
            // or this is the last base layer, and only if none of these check features was
            // height-compared against an earlier layer. The ids are marked before comparing, so a
            // mismatch is final and later layers do not retry it.
            if (isPuData && (!invalidValues.Contains($"{heightByBase}") || isLastBaeData) && !ListContainsList(HeightFromBaseChecked, currentCheckIds))
            {

                HeightFromBaseChecked.AddRange(currentIdsList);
                for (int i = 0; i < currentCheckIds.Count; i++)
                {
                    // A check feature whose own height is invalid is not compared.
                    if (isN1 && !heightIds.Contains(currentCheckIds[i]))
                    {
                        continue;
                    }
                    string baseIdsStrByCompareHeight = relatedIdsStr ?? "";
                    // With several base features, the tallest is used and named in the message.
                    // For example, base heights 9, 12 and 6 give 12, labelled with the second base
                    // id.
                    if (!isN1 && heightList.Count > 1)
                    {
                        heightByBase = heightList.Max();
                        baseIdsStrByCompareHeight = heightIds[heightList.IndexOf(heightByBase)] + "";
                    }
                    heightByCheck = isN1 ? heightList[heightIds.IndexOf(currentCheckIds[i])] : heightByCheck;
                    var heightAreaSubDivResult = Math.Abs(heightByCheck - heightByBase);
                    // When DataFromValue is empty, every mismatch is reported. Otherwise only
                    // features tagged as taking height from base data (tag 1 with code 3) are
                    // reported.
                    if (string.IsNullOrWhiteSpace(DataFromValue) && heightAreaSubDivResult > HeightThreshold
                        || (!string.IsNullOrWhiteSpace(DataFromValue) && TagValueContains(prcTagValue, DataFromValue, HeightContentTag) && heightAreaSubDivResult > HeightThreshold))
                    {
                        var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{currentCheckIds[i]}建筑高度({heightByCheck})与本底数据图层({relatedLayerName})要素{baseIdsStrByCompareHeight}建筑高度({heightByBase})相差{ Math.Abs(heightByCheck - heightByBase)}。";
                        if (errorRecords.ContainsKey($"{currentCheckIds[i]}"))
                        {
                            errorRecords[$"{currentCheckIds[i]}"].Messages.Add(errorMsg);
                        }
                        else
                        {
                            errorRecords.Add($"{currentCheckIds[i]}", new ErrorrRecord(new List<int> { currentCheckIds[i] }, new List<string> { errorMsg }));
                        }
                    }
                    // The reverse check: equal within HeightThreshold and positive, yet not tagged
                    // as taken from base data.
                    if (heightAreaSubDivResult <= HeightThreshold && heightByCheck > 0 && !TagValueContains(prcTagValue, DataFromValue, HeightContentTag))
                    {
                        var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{currentCheckIds[i]}建筑高度({heightByCheck})与本底数据图层({relatedLayerName})要素{baseIdsStrByCompareHeight}建筑高度({heightByBase})一致，" +
                            $"{PrctagFieldName}=[{prcTagValue}]填写错误，建筑高度属性来源应为“{HeightContentTag}{DataFromValue}”。";
                        if (errorRecords.ContainsKey($"{currentCheckIds[i]}"))
                        {
                            errorRecords[$"{currentCheckIds[i]}"].Messages.Add(errorMsg);
                        }
                        else
                        {
                            errorRecords.Add($"{currentCheckIds[i]}", new ErrorrRecord(new List<int> { currentCheckIds[i] }, new List<string> { errorMsg }));
                        }
                    }
                }
            }

            // Footprint area is compared only against real-estate layers, under the same
            // valid-or-last and not-yet-compared conditions as height.
            if (!isPuData && (!invalidValues.Contains($"{zAreaByBase}") || isLastBaeData) && !ListContainsList(FareaFromBaseChecked, currentCheckIds))
            {
                FareaFromBaseChecked.AddRange(currentIdsList);
                for (int i = 0; i < currentCheckIds.Count; i++)
                {
                    if (isN1 && !zAreaIds.Contains(currentCheckIds[i]))
                    {
                        continue;
                    }
                    // With isN1, each check feature is compared with its own footprint rather than
                    // the group sum.
                    zAreaByCheck = isN1 ? zAreaList[zAreaIds.IndexOf(currentCheckIds[i])] : zAreaByCheck;

                    bool zAreaSubDivResult = false;
                    string zAreaDataIds = "-1";
                    double zAreaDataValue = 0.0d;

                    bool zAreaSum = false;

                    // With several base features, the sum of the positive base footprints is tried
                    // first, then each single footprint. The first match within AreaThreshold
                    // (strictly less) wins. For example, check 150 against bases 100 and 50
                    // matches the sum, while check 100 matches the first base alone.
                    if (!isN1 && zAreaList.Count > 1)
                    {
                        double sumTemp = zAreaList.FindAll(v=>v>0).Sum();
                        zAreaSubDivResult = Math.Abs(zAreaByCheck - sumTemp) < AreaThreshold;

                        if (!zAreaSubDivResult)
                        {
                            for (int j=0;j< zAreaIds.Count;j++)
                            {
                                zAreaSubDivResult = Math.Abs(zAreaByCheck - zAreaList[j]) < AreaThreshold;
                                if (!zAreaSubDivResult)
                                {
                                    continue;
                                }
                                zAreaDataIds = zAreaIds[j] + "";
                                zAreaDataValue = zAreaList[j];
                                break;
                            }
                        }
                        else {
                            zAreaDataValue = sumTemp;
                            zAreaDataIds = $"{string.Join<int>("、", zAreaIds)}";
                            zAreaSum = true;
                        }
                    }
                    else
                    {
                        // A single base partner, or a many-to-one group, compares with
                        // zAreaByBase.
                        zAreaDataValue = zAreaByBase;
                        zAreaSubDivResult = Math.Abs(zAreaByCheck - zAreaByBase) < AreaThreshold;
                        zAreaDataIds = $"{string.Join<int>("、", zAreaIds)}";
                    }
                    // A match puts the feature into FareaFromBaseIds, so CheckEstimateOrLogic
                    // skips its geometric footprint check.
                    if (zAreaSubDivResult)
                    {
                        this.FareaFromBaseIds.Add($"{currentCheckIds[i]}");
                    }

                    // Mismatches are reported under the same DataFromValue rule as height, here
                    // with tag 2.
                    if (string.IsNullOrWhiteSpace(DataFromValue) && !zAreaSubDivResult
                        || (!string.IsNullOrWhiteSpace(DataFromValue) && TagValueContains(prcTagValue, DataFromValue, FareaContentTag) && !zAreaSubDivResult))
                    {
                        var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{currentCheckIds[i]}占地面积({zAreaByCheck})与本底数据图层({relatedLayerName})要素";

                        // For a single partner or with isN1, the message states the difference.
                        // Otherwise it lists every base footprint.
                        errorMsg = isN1 || zAreaList.Count <= 1 ? errorMsg + $"{relatedIdsStr}占地面积({zAreaDataValue})相差{Math.Abs(zAreaByCheck - zAreaDataValue)}。" : $"{errorMsg}{relatedIdsStr}占地面积(" + string.Join<double>("、", zAreaList) + ")不一致。";

                        if (errorRecords.ContainsKey($"{currentCheckIds[i]}"))
                        {
                            errorRecords[$"{currentCheckIds[i]}"].Messages.Add(errorMsg);
                        }
                        else
                        {
                            errorRecords.Add($"{currentCheckIds[i]}", new ErrorrRecord(new List<int> { currentCheckIds[i] }, new List<string> { errorMsg }));
                        }
                    }
                    // The reverse check. When the match came from the sum, the message uses a
                    // separate wording without the source-field part.
                    if (zAreaSubDivResult && zAreaByCheck > 0 && !TagValueContains(prcTagValue, DataFromValue, FareaContentTag))
                    {
                        var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{currentCheckIds[i]}占地面积({zAreaByCheck})与本底房产数据图层({relatedLayerName})要素";

                        errorMsg = zAreaSum? errorMsg + $"{zAreaDataIds}占地面积之和({zAreaDataValue})一致。" :
                            errorMsg + $"{zAreaDataIds}占地面积({zAreaDataValue})一致，" + $"{PrctagFieldName}=[{prcTagValue}]填写错误，占地面积属性来源应为“{DataFromValue}”。";

                        if (errorRecords.ContainsKey($"{currentCheckIds[i]}"))
                        {
                            errorRecords[$"{currentCheckIds[i]}"].Messages.Add(errorMsg);
                        }
                        else
                        {
                            errorRecords.Add($"{currentCheckIds[i]}", new ErrorrRecord(new List<int> { currentCheckIds[i] }, new List<string> { errorMsg }));
                        }
                    }
                }
            }

            // Total area is compared against both kinds of base layer, under the same
            // valid-or-last condition. Here the ids are marked only further down, once a result is
            // accepted.
            if ((!invalidValues.Contains($"{sAreaByBase}") || isLastBaeData) && !ListContainsList(GbarearFromBaseChecked, currentCheckIds))
            {
                for (int i = 0; i < currentCheckIds.Count; i++)
                {
                    if (isN1 && !sAreaIds.Contains(currentCheckIds[i]))
                    {
                        continue;
                    }
                    // With isN1, each check feature uses its own total area.
                    sAreaByCheck = isN1 ? sAreaList[sAreaIds.IndexOf(currentCheckIds[i])] : sAreaByCheck;

                    bool sAreaSubDivResult = false;
                    string sAreaDataIds = "-1";
                    double sAreaDataValue = 0.0d;
                    bool sAreaSum = false;
                    // The same sum-then-single matching as for footprint, but inclusive: a
                    // difference exactly equal to AreaThreshold counts as a match.
                    if (!isN1 && (sAreaList.Count > 1))
                    {
                        double sumTemp = sAreaList.FindAll(v=>v>0).Sum();

                        sAreaSubDivResult = Math.Abs(sAreaByCheck - sumTemp) <= AreaThreshold;
                        if (!sAreaSubDivResult)
                        {
                            for (int j = 0; j < sAreaIds.Count; j++)
                            {
                                sAreaSubDivResult = Math.Abs(sAreaByCheck - sAreaList[j]) <= AreaThreshold;
                                if (!sAreaSubDivResult)
                                {
                                    continue;
                                }
                                sAreaDataIds = sAreaIds[j] + "";
                                sAreaDataValue = sAreaList[j];
                                break;
                            }
                        }
                        else {
                            sAreaDataValue = sumTemp;
                            sAreaDataIds = $"{string.Join<int>("、", sAreaIds)}";
                            sAreaSum = true;
                        }
                    }
                    else
                    {
                        sAreaDataValue = sAreaByBase;
                        sAreaSubDivResult = Math.Abs(sAreaByCheck - sAreaByBase) <= AreaThreshold;
                        sAreaDataIds = $"{string.Join<int>("、", sAreaIds)}";
                    }
                    // A match puts the feature into GbareaFromBaseIds, so its estimate check is
                    // skipped later.
                    if (sAreaSubDivResult)
                    {
                        this.GbareaFromBaseIds.Add($"{currentCheckIds[i]}");
                    }

                    // On a mismatch with more base layers to come, an estimate is built as
                    // footprint × floors, with floors rounded down and at least one. If any base
                    // total differs from it by more than ReferenceGBAreaPercentageThreshold of the
                    // smaller value, the flag is set and the feature stays unmarked and
                    // unreported, so a later base layer can compare it. For example, estimate 300
                    // against base 500 gives 200 / 300 = 0.67 > 0.4, so the comparison waits.
                    bool isSAreaSameAsEstimateAndNoLastData = false;
                    if (!sAreaSubDivResult && !isLastBaeData)
                    {
                        // Any relation of this check feature serves here, because the check-side
                        // height and footprint are the same for all its relations.
                        var checkRelation = spotRelationDic.Where(v => v.Key.StartsWith($"{currentCheckIds[i]}&")).First().Value;
                        // A height or footprint below 1 gives no estimate, so the mismatch is
                        // reported now.
                        if (checkRelation.HeightByCheck < 1 || checkRelation.ZareaByCheck < 1)
                        {
                            isSAreaSameAsEstimateAndNoLastData = false;
                        }
                        else
                        {
                            double gbareaTempOld = (checkRelation.HeightByCheck / 3 < 1 ? checkRelation.ZareaByCheck * 1 : checkRelation.ZareaByCheck * Math.Floor(checkRelation.HeightByCheck / 3));
                            for (int j = 0; j < sAreaIds.Count; j++)
                            {
                                isSAreaSameAsEstimateAndNoLastData = Math.Abs(gbareaTempOld - (isN1 ? sAreaByBase : sAreaList[j])) / (Math.Min(gbareaTempOld, (isN1 ? sAreaByBase : sAreaList[j]))) > ReferenceGBAreaPercentageThreshold;
                                if (isSAreaSameAsEstimateAndNoLastData)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // Only at this point are the ids marked as compared and the messages produced,
                    // using tag 3.
                    if (!isSAreaSameAsEstimateAndNoLastData)
                    {
                        GbarearFromBaseChecked.AddRange(currentIdsList);
                        if (string.IsNullOrWhiteSpace(DataFromValue) && !sAreaSubDivResult ||
                            (!string.IsNullOrWhiteSpace(DataFromValue) && TagValueContains(prcTagValue, DataFromValue, GbareaContentTag) && !sAreaSubDivResult))
                        {
                            var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{currentCheckIds[i]}建筑总面积({sAreaByCheck})与本底数据图层({relatedLayerName})要素";

                            errorMsg = isN1 || sAreaList.Count <= 1 ? errorMsg + $"{relatedIdsStr}建筑总面积({sAreaDataValue})相差{Math.Abs(sAreaByCheck - sAreaDataValue)}。" : $"{errorMsg}{sAreaDataIds}建筑总面积(" + string.Join<double>("、", sAreaList) + ")不一致。";

                            if (errorRecords.ContainsKey($"{currentCheckIds[i]}"))
                            {
                                errorRecords[$"{currentCheckIds[i]}"].Messages.Add(errorMsg);
                            }
                            else
                            {
                                errorRecords.Add($"{currentCheckIds[i]}", new ErrorrRecord(new List<int> { currentCheckIds[i] }, new List<string> { errorMsg }));
                            }
                        }
                        // The reverse check, reported only for a positive check total area without
                        // the base-data tag.
                        if (sAreaSubDivResult && sAreaByCheck > 0 && !TagValueContains(prcTagValue, DataFromValue, GbareaContentTag))
                        {
                            var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{currentCheckIds[i]}建筑总面积({sAreaByCheck})与本底数据图层({relatedLayerName})要素";
                            errorMsg = sAreaSum? errorMsg +$"{sAreaDataIds}面积之和({sAreaDataValue})一致" : errorMsg + $"{relatedIdsStr}建筑总面积({sAreaByBase})一致，" + $"{PrctagFieldName}=[{prcTagValue}]填写错误，建筑总面积属性来源应为“{DataFromValue}”。";
                            if (errorRecords.ContainsKey($"{currentCheckIds[i]}"))
                            {
                                errorRecords[$"{currentCheckIds[i]}"].Messages.Add(errorMsg);
                            }
                            else
                            {
                                errorRecords.Add($"{currentCheckIds[i]}", new ErrorrRecord(new List<int> { currentCheckIds[i] }, new List<string> { errorMsg }));
                            }
                        }
                    }
                }
            }


            // The default unit-count value is split on either semicolon, the same way as the other
            // multi-value parameters.
            List<string> attributeIgnoreValueList = _attributeIgnoreValue.Contains(";") ? _attributeIgnoreValue.Split(';').ToList() : _attributeIgnoreValue.Split('；').ToList();
            // Unit counts are compared when the base count is valid or this is the last base
            // layer, when the check count is not the default, and when none of these check
            // features was compared before.
            if ((!invalidValues.Contains($"{setsByBase}") || isLastBaeData) && !attributeIgnoreValueList.Contains($"{setsByCheck}") && !ListContainsList(SetsFromBaseChecked, currentCheckIds))
            {
                // The ids are marked before comparing, as for height and footprint.
                SetsFromBaseChecked.AddRange(currentIdsList);
                for (int i = 0; i < currentCheckIds.Count; i++)
                {
                    if (isN1 && !setsIds.Contains(currentCheckIds[i]))
                    {
                        continue;
                    }
                    setsByCheck = isN1 ? (int)setsList[setsIds.IndexOf(currentCheckIds[i])] : setsByCheck;

                    bool setsSubDivResult = false;
                    string setsDataIds = "-1";
                    double setsDataValue = 0.0d;
                    bool setSum = false;

                    // Counts must match exactly: first the truncated sum of the positive base
                    // counts, then each single count. For example, check 30 against bases 20 and
                    // 10 matches the sum.
                    if (!isN1 && setsList.Count > 1)
                    {
                        double sumTemp = setsList.FindAll(v => v > 0).Sum();
                        setsSubDivResult = setsByCheck.Equals((int)sumTemp);
                        if (!setsSubDivResult)
                        {
                            for (int j = 0; j < setsIds.Count; j++)
                            {
                                setsSubDivResult = setsByCheck.Equals((int)setsList[j]);
                                if (!setsSubDivResult)
                                {
                                    continue;
                                }
                                setsDataIds = setsIds[j] + "";
                                setsDataValue = setsList[j];
                                break;
                            }
                        }
                        else {
                            setsDataIds = $"{string.Join<int>("、", setsIds)}";
                            setsDataValue = sumTemp;
                            setSum = true;
                        }
                    }
                    else
                    {
                        // A single partner, or a many-to-one group, compares with setsByBase.
                        setsSubDivResult = setsByCheck.Equals(setsByBase);
                        setsDataIds = $"{string.Join<int>("、", setsIds)}";
                        setsDataValue = setsByBase;
                    }

                    // Mismatches are reported under the DataFromValue rule with tag 4.
                    if (string.IsNullOrWhiteSpace(DataFromValue) && !setsSubDivResult  ||
                        (!string.IsNullOrWhiteSpace(DataFromValue) && TagValueContains(prcTagValue, DataFromValue, SetsContentTag) && !setsSubDivResult))
                    {
                        var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{currentCheckIds[i]}房屋套数({setsByCheck})与本底数据图层{relatedLayerName}。";
                        errorMsg = isN1 || setsList.Count <= 0 ? errorMsg + $"要素{relatedIdsStr}房屋套数({setsByBase})不一致" : $"{errorMsg}{setsDataIds}房屋套数(" + string.Join<double>("、", setsList) + ")不一致";
                        if (errorRecords.ContainsKey($"{currentCheckIds[i]}"))
                        {
                            errorRecords[$"{currentCheckIds[i]}"].Messages.Add(errorMsg);
                        }
                        else
                        {
                            errorRecords.Add($"{currentCheckIds[i]}", new ErrorrRecord(new List<int> { currentCheckIds[i] }, new List<string> { errorMsg }));
                        }
                    }

                    // The reverse check: equal and positive, but not tagged as taken from base
                    // data.
                    if (setsSubDivResult && setsByCheck > 0 && !TagValueContains(prcTagValue, DataFromValue, SetsContentTag))
                    {
                        var errorMsg = $"图层[{CheckObject.DatasetNames[0]}]要素{currentCheckIds[i]}房屋套数({setsByCheck})与本底数据图层({relatedLayerName})要素";
                        errorMsg = setSum ? errorMsg + $"{setsDataIds}房屋套数之和({setsDataValue})不一致。": errorMsg + $"{relatedIdsStr}房屋套数({setsByBase})一致，" + $"{PrctagFieldName}=[{prcTagValue}]填写错误，房屋套数属性来源应为“{DataFromValue}”。";
                        if (errorRecords.ContainsKey($"{currentCheckIds[i]}"))
                        {
                            errorRecords[$"{currentCheckIds[i]}"].Messages.Add(errorMsg);
                        }
                        else
                        {
                            errorRecords.Add($"{currentCheckIds[i]}", new ErrorrRecord(new List<int> { currentCheckIds[i] }, new List<string> { errorMsg }));
                        }
                    }
                }
                
            }

            // Callers ignore this value.
            return messageDic;
        }

        // Turns the per-feature messages into check records located on the original check layer. A
        // record with no point gets no geometry, one point gets that point, and several points get
        // a multipoint. Each message becomes its own record.
        private void OutputErrorRecordShapePoint(Dictionary<string, ErrorrRecord> errorRecords, string dataPath, string layerName, int minProcess)
        {
            // When no feature had messages, the check layer is not opened.
            if (errorRecords.Count < 1) return;
            using (ComReleaser cr = new ComReleaser())
            {
                IFeatureClass originInputFeatureClass = OpenFeatureClass(dataPath, layerName, minProcess);
                cr.ManageLifetime(originInputFeatureClass);
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.SubFields = originInputFeatureClass.OIDFieldName + ", " + originInputFeatureClass.ShapeFieldName;
                cr.ManageLifetime(queryFilter);
                var features = originInputFeatureClass.QueryFeature(queryFilter, true);
                // 获取要素中心
                foreach (IFeature feature in features)
                {
                    string id = $"{feature.OID}";
                    // Keys are split on commas and compared with the feature's OID. Keys created
                    // in CheckAreaAndSets hold a single id.
                    List<string> currentIds = errorRecords.Keys.Where(v => v.Split(',').ToList().Contains(id)).ToList();
                    // Features without messages, or with a null or empty shape, are skipped.
                    if (!currentIds.Any() || feature.Shape == null || feature.Shape.IsEmpty)
                    {
                        ComReleaser.ReleaseCOMObject(feature);
                        continue;
                    }

                    // The location is the polygon's label point, or its centroid if that fails.
                    IPoint centerPoint = GetGeometryCenter(feature.ShapeCopy);
                    cr.ManageLifetime(centerPoint);
                    if (centerPoint == null)
                    {
                        ComReleaser.ReleaseCOMObject(feature);
                        continue;
                    }
                    // Points are stored as System.Windows.Point values and are added only if not
                    // already present.
                    currentIds.ForEach(v => {
                        var pointtemp = new System.Windows.Point(centerPoint.X, centerPoint.Y);
                        if (errorRecords[v].CenterPoints.FindIndex(p => p.Equals(pointtemp)) < 0)
                        {
                            errorRecords[v].CenterPoints.Add(pointtemp);
                        }
                    });

                    ComReleaser.ReleaseCOMObject(feature);
                }
                foreach (ErrorrRecord temp in errorRecords.Values)
                {
                    // When no feature was found for a key, its messages are written without a
                    // location.
                    if (temp.CenterPoints.Count < 1)
                    {
                        temp.Messages.ForEach(v =>
                        {
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                CurrentCheckRule, enumRecordType.错误记录,
                                enumFaultType.无,
                                v,
                                0);
                            RecordCollection.Add(record);
                        });
                    }
                    else if (temp.CenterPoints.Count > 1)
                    {
                        temp.Messages.ForEach(v =>
                        {
                            // Each message gets its own multipoint, built from all the stored
                            // points.
                            MultipointClass tempMultipointClass = new MultipointClass();
                            temp.CenterPoints.ForEach(p =>
                            {
                                IPoint pointTemp = new PointClass();
                                pointTemp.PutCoords(p.X, p.Y);
                                tempMultipointClass.AddPoint(pointTemp);
                            });
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                               CurrentCheckRule, enumRecordType.错误记录,
                               enumFaultType.无,
                               v,
                               0,
                               tempMultipointClass);
                            RecordCollection.Add(record);

                        });
                    }
                    else
                    {
                        // The single point is built once and shared by all messages of this
                        // feature.
                        IPoint point = new PointClass();
                        point.PutCoords(temp.CenterPoints[0].X, temp.CenterPoints[0].Y);
                        temp.Messages.ForEach(v =>
                        {
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                               CurrentCheckRule, enumRecordType.错误记录,
                               enumFaultType.无,
                               v,
                               0,
                               point);
                            RecordCollection.Add(record);
                        });

                    }
                }

            }

        }


        /// <summary>
        /// 列表中是否包含内容值
        /// </summary>
        /// <param name="values"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private bool ListContainsList(List<string> values, List<int> content)
        {
            // Returns true when any id in content, formatted as text, is in values. An empty
            // content list gives false. It tells whether any feature of a group was already
            // compared.
            foreach (int c in content)
            {
                if (!values.Contains($"{c}")) continue;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 打开图层
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layer"></param>
        /// <param name="minProcess"></param>
        /// <param name="extraErrorMsg"></param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "")
        {
            // Opens a layer from an mdb or gdb path through a workspace factory chosen from the
            // path. On failure it logs, adds a validation record and returns null, so callers only
            // need to test for null.
            using (ComReleaser cr = new ComReleaser())
            {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                IWorkspace workspace = workspaceFactory.OpenWorkspace(dataBasePath);
                IFeatureWorkspace featureWorkspace = workspace as IFeatureWorkspace;
                if (featureWorkspace == null)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正常退出, enumMessageType.系统级错误, "数据[" + dataBasePath + "]打开失败" + extraErrorMsg + "！", minProcess);
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                               CurrentCheckRule,
                               enumRecordType.验证信息,
                               enumFaultType.无, "数据[" + dataBasePath + "]打开失败" + extraErrorMsg + "！", 0);
                    RecordCollection.Add(record);
                    return null;
                }
                cr.ManageLifetime(workspace);
                cr.ManageLifetime(workspaceFactory);
                cr.ManageLifetime(featureWorkspace);
                // A blank layer name and a missing feature class give the same null result.
                if (string.IsNullOrWhiteSpace(layer) || !workspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.正常退出, enumMessageType.错误, "数据[" + dataBasePath + "]中未找到图层[" + layer + "]" + extraErrorMsg + "。", minProcess);
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                               CurrentCheckRule,
                               enumRecordType.验证信息,
                               enumFaultType.无, "数据[" + dataBasePath + "]中未找到图层[" + layer + "]" + extraErrorMsg + "。", 0);
                    RecordCollection.Add(record);
                    return null;
                }

                IFeatureClass inputFeatureClass = featureWorkspace.OpenFeatureClass(layer);

                return inputFeatureClass;
            }
        }

        // Gives a record's location: the point itself, the midpoint along a polyline, or an
        // interior point of an area. Any other geometry gives null.
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            if (geometry is IPoint point)
            {
                return point;
            }
            else if (geometry is IPolyline polyline)
            {
                double length = polyline.Length;
                IPoint centerPoint = new PointClass();
                // The distance is absolute, since asRatio is false, so half the length is the
                // midpoint.
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, centerPoint);
                return centerPoint;
            }
            else if (geometry is IArea area)
            {
                return GetAreaCenter(area);
            }
            return null;
        }

        // Tries LabelPoint, which lies inside the polygon, then Centroid. It returns null when
        // both throw.
        private IPoint GetAreaCenter(IArea area)
        {
            try
            {
                return area?.LabelPoint ?? null;
            }
            catch
            {
                try
                {
                    return area?.Centroid ?? null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>  
        /// 复制文件夹及文件夹内文件
        /// </summary>  
        public static void CopyDirectory(string sourceDirPath, string saveDirPath)
        {
            // Recursively copies a folder such as a file geodatabase. Files already present in the
            // target are kept and are not overwritten.
            if (!Directory.Exists(saveDirPath))
            {
                Directory.CreateDirectory(saveDirPath);
            }

            string[] files = Directory.GetFiles(sourceDirPath);
            foreach (string sourceFileName in files)
            {
                // Target paths are built with a backslash separator.
                string destFileName = saveDirPath + "\\" + Path.GetFileName(sourceFileName);
                if (File.Exists(destFileName))
                {
                    continue;
                }
                File.Copy(sourceFileName, destFileName, true);
            }

            // 获得当前文件夹下的所有文件夹  
            string[] dirs = Directory.GetDirectories(sourceDirPath);
            foreach (string childDirPath in dirs)
            {
                // 递归转换下一级文件夹  
                CopyDirectory(childDirPath, saveDirPath + "\\" + Path.GetFileName(childDirPath));
            }
        }

        /// <summary>
        /// 字段管理--创建字段
        /// </summary>
        /// <param name="featureClass">字段</param>
        /// <param name="fieldName">字段名称，字段名称不能出现重复现象</param>
        /// <param name="fieldType">字段类型常量，为esriFiledType。字符型为esriFieldTypeString，文本型是esriFieldTypeSingle等</param>
        /// <param name="fieldAliasName">字段别名</param>
        public static void InsertField(IFeatureClass featureClass,
            string fieldName, esriFieldType fieldType, string fieldAliasName = "")
        {
            // Adds a nullable, editable field with the given name, alias and type to the feature
            // class. An exception from AddField propagates to the caller.
            using (ComReleaser cr = new ComReleaser())
            {
                IFieldEdit fieldEdit = new FieldClass();
                cr.ManageLifetime(fieldEdit);
                fieldEdit.Name_2 = fieldName;
                fieldEdit.AliasName_2 = fieldAliasName;
                fieldEdit.Type_2 = fieldType;
                fieldEdit.IsNullable_2 = true;
                fieldEdit.Editable_2 = true;
                featureClass.AddField(fieldEdit as IField);
            }
        }

        private bool TagValueContains(string tagValue, string dataFromValuesStr, string contentTag)
        {
            // Returns true when tagValue contains contentTag immediately followed by one of the
            // codes, which are split on either semicolon. For example, with tag "1" and code "3"
            // it looks for "13". A tag value holding "13" but not "23" gives true for height and
            // false for footprint.
            var dataFromValues = dataFromValuesStr.Contains(";") ? dataFromValuesStr.Split(';') : dataFromValuesStr.Split('；');
            foreach (var item in dataFromValues)
            {
                if (!tagValue.Contains(contentTag + item)) continue;
                return true;
            }
            return false;
        }

        // Validity here only means that the parameters parse. The data is checked in Execute.
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            return ParseRuleParameter(checkRule, out errorMsg);
        }



        // Runs every rule on one data source. For each rule it resets state, parses parameters,
        // validates the check layer, finds the base database, compares against each base layer,
        // outputs the located messages, and runs the estimate and logic checks. An early continue
        // still goes through finally, which writes the records and deletes the temporary
        // databases.
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule currentChkRule in ruleCollection)
            {
                // The two FromBaseIds lists are reset here, while the *Checked lists are reset
                // after the base comparisons, so all of them start empty for each rule.
                RecordCollection.Clear();
                FareaFromBaseIds.Clear();
                GbareaFromBaseIds.Clear();
                CurrentCheckRule = currentChkRule;
                Log(enumOperatorState.正常退出, enumMessageType.结论, "规则" + currentChkRule.Name + "开始执行...", 0);
                try
                {
                    Log(enumOperatorState.正常退出, enumMessageType.结论, "开始解析规则参数...", 1);
                    string errorMsg;
                    if (!ParseRuleParameter(currentChkRule, out errorMsg))
                    {
                        Log(enumOperatorState.异常退出, enumMessageType.系统级错误, "规则参数解析失败，退出检查! 失败原因:" + errorMsg, 100);
                        continue;
                    }

                    // Only the first dataset name of CheckObject is ever checked.
                    if (CheckObject.DatasetNames.Length < 1)
                    {
                        string errMsg1 = "检查图层为空，检查停止。";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                           CurrentCheckRule,
                                           enumRecordType.验证信息,
                                           enumFaultType.无, errMsg1, 2);
                        Log(enumOperatorState.正常退出, enumMessageType.错误, errMsg1, 2);
                        RecordCollection.Add(record);
                        continue;
                    }

                    // 检查图层属性、图层要素数量是否有效
                    if (!VerifyCheckLayer(checkDataSource.FullPath, CheckObject.DatasetNames[0], 2, 3))
                    {
                        continue;
                    }
                    // A missing mapping file stops this rule while base comparison is on.
                    if (CheckEqualBase && !File.Exists(DataNameMappingFile))
                    {
                        string errMsg1 = "本底房产数据名称映射文件[" + DataNameMappingFile + "]不存在。";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                           CurrentCheckRule,
                                           enumRecordType.验证信息,
                                           enumFaultType.无, errMsg1, 4);
                        Log(enumOperatorState.正常退出, enumMessageType.错误, errMsg1, 1);
                        RecordCollection.Add(record);
                        continue;
                    }
                    string dataBasePathByBase = "";
                    if (CheckEqualBase && File.Exists(DataNameMappingFile))
                    {
                        // The mapping returns base data names for this data source, and only the
                        // first name is used. The base database is looked for as that name with
                        // .mdb in BuildingFolder, then with .gdb.
                        List<string> buildingNameMapping = base.OutterDataParseTool.GetOutterMappingName(DataNameMappingFile, checkDataSource.Name);
                        if (buildingNameMapping == null || buildingNameMapping.Count < 1)
                        {
                            string errMsg1 = "检查数据[" + Path.GetFileName(checkDataSource.Name) + "]未在房产数据名称映射文件中找到对应的本底房产数据";
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                              CurrentCheckRule,
                                              enumRecordType.验证信息,
                                              enumFaultType.无, errMsg1, 5);
                            Log(enumOperatorState.正常退出, enumMessageType.错误, errMsg1, 1);
                            RecordCollection.Add(record);
                            continue;
                        }
                        dataBasePathByBase = this.BuildingFolder + "\\" + buildingNameMapping[0] + ".mdb";
                        dataBasePathByBase = File.Exists(dataBasePathByBase) ? dataBasePathByBase : this.BuildingFolder + "\\" + buildingNameMapping[0] + ".gdb";
                        if (dataBasePathByBase.EndsWith(".gdb") && !Directory.Exists(dataBasePathByBase))//mdb数据文件与gdb文件夹
                        {
                            string errMsg1 = "检查数据[" + Path.GetFileName(checkDataSource.Name) + "]未在房产数据文件夹中找到对应的本底房产数据[" + buildingNameMapping[0] + ".mdb或" + buildingNameMapping[0] + ".gdb]。";
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                              CurrentCheckRule,
                                              enumRecordType.验证信息,
                                              enumFaultType.无, errMsg1, 5);
                            Log(enumOperatorState.正常退出, enumMessageType.错误, errMsg1, 1);
                            RecordCollection.Add(record);
                            continue;
                        }
                    }

                    // Progress: the base comparisons share 5 to 60, the estimate and logic checks
                    // 60 to 70, and OutMsg reports 90 and 100.
                    int progress = 5;
                    if (CheckEqualBase)
                    {
                        Dictionary<string, Entity.ErrorrRecord> errorRecords = new Dictionary<string, ErrorrRecord>();
                        // Census layers are processed before real-estate layers. An empty
                        // parameter splits into one empty name, which OpenFeatureClass rejects, so
                        // it ends up among the invalid layers.
                        List<string> layerNamesPuCh = PuChLayerName.Contains(";") ? PuChLayerName.Split(';').ToList() : PuChLayerName.Split('；').ToList();
                        List<string> layerNamesBuDc = BuDcLayerName.Contains(";") ? BuDcLayerName.Split(';').ToList() : BuDcLayerName.Split('；').ToList();
                        List<string> layerNames = new List<string>();
                        layerNames.AddRange(layerNamesPuCh);
                        layerNames.AddRange(layerNamesBuDc);
                        List<string> invalidBaseNames = new List<string>();
                        for (int i=0;i< layerNames.Count;i++)
                        {
                            // Every base layer is validated up front so the number of valid layers
                            // is known before comparing. Progress does not advance here.
                            if (!VerifyBaseLayer(dataBasePathByBase, layerNames[i], out List<string> existFields, progress, progress))
                            {
                                invalidBaseNames.Add(layerNames[i]);
                                continue;
                            }
                        }
                        // Base layers that fail validation are skipped, and the remaining layers
                        // are still compared.
                        if (invalidBaseNames.Count > 0) {
                            Log(enumOperatorState.正常退出, enumMessageType.结论, "本底图层[" + string.Join("、", invalidBaseNames) + "]无效，跳过。", progress);
                        }
                        // The range 5 to 60 is divided among the valid layers plus one output
                        // step. For example, three valid layers give 55 / 4 = 13 each. With no
                        // valid layer the divisor is 1.
                        int progressStepTemp = (60 - progress) / (layerNames.Count - invalidBaseNames.Count + 1);

                        // validBaseIndex counts the valid layers handled so far, so
                        // isLastBaseLayer is true only for the final valid layer across both
                        // lists. The census loop increments it before the test and the real-estate
                        // loop after, hence the + 1 there.
                        int validBaseIndex = 0;
                        foreach(string layername in layerNamesPuCh)
                        {
                            if (invalidBaseNames.Contains(layername)) continue;
                            validBaseIndex++;
                            BaseAttributeCheck(ref errorRecords,
                           checkDataSource.FullPath,
                           CheckObject.DatasetNames[0],
                           dataBasePathByBase,
                           layername,
                           validBaseIndex == (layerNames.Count - invalidBaseNames.Count),true,
                           progress,
                           progress + progressStepTemp);
                            progress += progressStepTemp;
                        }
                        foreach (string layername in layerNamesBuDc)
                        {
                            if (invalidBaseNames.Contains(layername)) continue;
                            BaseAttributeCheck(ref errorRecords,
                            checkDataSource.FullPath,
                            CheckObject.DatasetNames[0],
                            dataBasePathByBase,
                            layername, validBaseIndex + 1 == (layerNames.Count - invalidBaseNames.Count),false,
                            progress,
                            progress + progressStepTemp);
                            validBaseIndex++;
                            progress += progressStepTemp;
                        }
                        

                        // 输出错误地图要素
                        Log(enumOperatorState.正常退出, enumMessageType.结论, "开始输出检查数据与本底属性一致性检查结果...", progress);
                        // Messages gathered from all base layers are written only now, once per
                        // check feature.
                        OutputErrorRecordShapePoint(errorRecords, checkDataSource.FullPath, CheckObject.DatasetNames[0], progress);
                        progress += progressStepTemp;
                        // The *Checked lists are cleared so the next rule starts without settled
                        // features.
                        HeightFromBaseChecked.Clear();
                        FareaFromBaseChecked.Clear();
                        GbarearFromBaseChecked.Clear();
                        SetsFromBaseChecked.Clear();
                        errorRecords.Clear();
                    }
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // The estimate and logic checks run last because they read FareaFromBaseIds
                    // and GbareaFromBaseIds, which the base comparisons fill.
                    CheckEstimateOrLogic(checkDataSource.FullPath, CheckObject.DatasetNames[0], 60, 70);

                }
                catch (Exception err)
                {
                    // Any unexpected exception ends the rule with a validation record, and finally
                    // still writes the output.
                    string errMsg = "规则[" + currentChkRule.Name + "]执行异常:" + err.Message;
                    Log(enumOperatorState.正常退出, enumMessageType.系统级错误, errMsg + ", 位置:" + err.StackTrace, 80);
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource,
                                       CurrentCheckRule,
                                       enumRecordType.验证信息,
                                       enumFaultType.无, errMsg + "。");
                    RecordCollection.Add(record);
                }
                finally
                {
                    // Records are written for every rule, including rules that stopped early.
                    OutMsg(currentChkRule.Name);
                    try
                    {
                        // Both temporary databases are deleted after each rule. One that was
                        // never created is skipped; other errors, e.g. a locked folder, are ignored.
                        if (System.IO.Directory.Exists(_outputGeoData))
                            System.IO.Directory.Delete(_outputGeoData, true);
                        // _outputTempCheckData carries the extension set by CheckEstimateOrLogic,
                        // so an mdb copy is deleted as a file and a gdb copy as a folder.
                        if (File.Exists(_outputTempCheckData)) File.Delete(_outputTempCheckData);
                        else System.IO.Directory.Delete(_outputTempCheckData, true);
                    }
                    catch { }

                }
            }
        }
    }
}
