/*
 * Checks that each feature in the selected layers of a check geodatabase agrees with the baseline
 * land-use layer it overlaps, and writes issue records per rule. Execute parses parameters,
 * validates the baseline (found through a name-mapping file) and the check layers, and optionally
 * indexes proof files. It then calls StartCheck per layer, which intersects the layer with the
 * baseline and groups overlapping baseline pieces by check-feature OID before handing them to
 * OutResult. OutResult emits code-mismatch, straddling, expansion, IFCON and proof-file issues,
 * and UnRefineSpotCheck then looks for baseline features that no layer touched.
 * OriginDataFieldCheck must run first because it rewrites OriginalData to the dataset path that
 * later steps open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check.GP;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System.IO;
using System.Text;
using DRAMELIO.Check.GP.Enum;
using System.Runtime.InteropServices;
using System.Reflection;
using ESRI.ArcGIS.ADF;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DRAMELIO.TS.ChangeLogic.Entity;

namespace DRAMELIO.TS.ChangeLogic
{
    /// <summary>
    /// Rule operator whose per-run state lives in instance fields: temp paths, the proof-file list,
    /// the allowed-mismatch layers, the mismatch output file and the geoprocessing helpers. The
    /// order in which Execute sets these up therefore matters to every later step.
    /// </summary>
    [Operator("王明", "图斑变化逻辑一致性", "72f81a88-3cb0-41a7-9873-fe7dbd88fea5", "F01", "/", Category = "城市空间监测", Remark = "检查内容：\r\n1、转换前编码与本底数据编码是否一致；\r\n2、是否允许扩张采集（公园、绿地、广场；公共停车场（地面）、停车楼（地上）、公共交通场站）。不允许扩张：对应本底数据的所有图斑编码只能是指定编码；允许扩张：对应本底数据的最大图斑编码必须是指定编码；\r\n3、检查IFCON字段填写是否正确（地类二级类一致需要填写“是”；不一致需要填写“否”或“-9999”）；\r\n4、检查举证文件是否存在（IFCON填写“否”外业举证文件必须存在）；\r\n5、漏采集检查（公园与绿地、交通服务场站必须采集）。")]
    [Version("王明", "20221107", "检查要素变化前细化代码是否一致及特殊细化代码公园与绿地（0810A、081001、081002 对应本底代码只能为0810）、交通服务场站用地（100501、100502 对应本底代码只能为1005）、城镇住宅用地细化（070101、070102 对应本底代码只能为0701）是否正确。")]
    [Version("王明", "20221122", "gp 日志输出修改，只有算子异常时输出日志。")]
    [Version("王明", "20221126", "去除本底数据漏细化的检查，添加特殊细化代码的检查。")]
    [Version("王明", "20221130", "转换后代码与本底代码关系检查、漏细化检查添加。")]
    [Version("王明", "20221221", "超出范围输出意见描述修改。")]
    [Version("王明", "20230728", "国土变更地类编码细化一致性检查添加。")]
    [Version("王明", "20230908", "更新国土变更地类编码。")]
    [Version("王明", "20230919", "举证文件检查修改。")]
    [Version("王明", "20230922", "允许细化前代码不一致添加。")]
    [Version("王明", "20230927", "举证材料文件格式参数填写。")]
    [Version("王明", "20230927", "漏采集检查，城区监测范围不存在不再进行检查")]
    [Version("王明", "20240613", "24年监测数据检查内容更新")]
    [Version("王明", "20240722", "添加举证文件缺失检查")]
    [Version("王明", "20240807", "点图层举证文件和IFCON检查修改")]
    [Version("王明", "20240808", "添加地类二级类不一致填写为“是”的要素id输出到临时目录")]
    class ChangeLogic : CheckOperator
    {
        /// <summary>
        /// 地类二级类不一致地类id输出文件
        /// </summary>
        private string _outputFile = null;
        /// <summary>
        /// Path of a fresh .gdb under _tempFolder, assigned in Execute before the layer loop.
        /// StartCheck starts from it but replaces it with the directory of the path the intersect
        /// actually returns.
        /// </summary>
        private string _tempDataBase = null;

        /// <summary>
        /// 举证文件列表
        /// </summary>
        private List<string> _proofFiles = null;
        /// <summary>
        /// 是否允许地类二级类不一致
        /// </summary>
        private List<string> _allowDlbmNotSameLayers = new List<string>();

        /// <summary>
        /// When true, codes are upper-cased before comparison in OutResult, so 0810a and 0810A
        /// match. The relation tables built by ParseCodeRelation are upper-cased to suit.
        /// </summary>
        private bool _ignoreCase = true;
        /// <summary>
        /// 相交后临时文件夹
        /// </summary>
        private readonly string _tempFolder = $"{CheckOperator.TempDirectory}\\{Guid.NewGuid():N}\\";
        /// <summary>
        /// Created on first use by StartCheck, which happens only when the baseline has more than
        /// 50000 features, and reused for later layers. Execute's finally block releases it after
        /// every rule.
        /// </summary>
        public PythonGP _pythonGP = null;
        /// <summary>
        /// Created on first use for the intersect and kept for all later layers and rules of this
        /// instance.
        /// </summary>
        public SystemGp _systemGP = null;

        /// <summary>
        /// 检查对象（图层：不需要字段）
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要检查的图层", enumParameterType.GeoObjectValue, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, false, datasetType: enumDatasetType.PointClass | enumDatasetType.PolylineClass | enumDatasetType.RecordClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 本底数据图层名称
        /// </summary>
        public string OriginalDataLayer = "DLTB";

        /// <summary>
        /// 本底地类编码字段
        /// </summary>
        public string OriginalDataCodeField = "DLBM";
        /// <summary>
        /// 本底数据格式
        /// </summary>
        public EnumDataFormat OriginalDataType { get; set; } = EnumDataFormat.GDB;

        /// <summary>
        /// 细化后编码字段名称
        /// </summary>
        public string ConvertAfterCodeField = "CC";

        /// <summary>
        /// 面积公差（当相交后的要素存在任何边和任何边小于此公差时会被剔除）
        /// </summary>
        public double AreaTolerance = 0.1;
        /// <summary>
        /// 长度公差
        /// </summary>
        public double LengthTolerance = 0.01;

        /// <summary>
        /// 变化前编码字段名称
        /// </summary>
        public string _convertBeforeCodeField = "DLBM";
        /// <summary>
        /// Names of the check-layer fields read by OutResult. IFCON holds the consistency flag, and
        /// FEATID both forms the proof-file name prefix and is the id written to the mismatch list.
        /// </summary>
        private string _IFCON_FieldName = "IFCON";
        private string _FEATID_FieldName = "FEATID";
        /// <summary>
        /// IFCON value required when the refined code maps to the dominant baseline code in
        /// _DLBM_RefineRelation.
        /// </summary>
        private string _IFCON_Consistent = "是";
        /// <summary>
        /// Values accepted for polygon and line layers when the codes differ. Point layers accept
        /// only -9999, a rule enforced separately in OutResult.
        /// </summary>
        private List<string> _IFCON_Not_Consistent = new List<string>() { "否", "-9999" };
        /// <summary>
        /// Only features whose trimmed IFCON equals this value need a matching proof file.
        /// </summary>
        private string _IFCON_Proof = "否";


        /// <summary>
        /// File extensions parsed from ProofFormat in Execute. A proof file counts only if its path
        /// ends with one of them, compared case-insensitively.
        /// </summary>
        private List<string> _proofFileFonmat = new List<string>();

        /// <summary>
        /// 地类二级类与细化对应关系
        /// 细化后代码域
        /// </summary>
        private Dictionary<string, List<string>> _DLBM_RefineRelation = new Dictionary<string, List<string>>()
        {
            {"070101",new List<string>(){ "0701"} },
            {"070102",new List<string>(){ "0701"} },
            {"08H101",new List<string>(){ "08H1"} },
            {"08H201",new List<string>(){"08H2","08H2A"} },
            {"08H211",new List<string>(){"08H2","08H2A"} },
            {"08H212",new List<string>(){"08H2","08H2A"} },
            {"08H213",new List<string>(){"08H2","08H2A"} },
            {"08H214",new List<string>(){"08H2","08H2A"} },
            {"08H215",new List<string>(){"08H2","08H2A"} },
            {"08H216",new List<string>(){"08H2","08H2A"} },
            {"08H221",new List<string>(){"08H2","08H2A"} },
            {"08H221A",new List<string>(){"08H2","08H2A"} },
            {"08H222",new List<string>(){"08H2","08H2A"} },
            {"08H223",new List<string>(){"08H2","08H2A"} },
            {"08H226",new List<string>(){"08H2","08H2A"} },
            {"08H227",new List<string>(){"08H2","08H2A"} },
            {"08H224",new List<string>(){"08H2","08H2A"} },
            {"08H225",new List<string>(){"08H2","08H2A"} },
            {"080901",new List<string>(){ "0809"} },
            {"080902",new List<string>(){ "0809"} },
            {"080903",new List<string>(){ "0809"} },
            {"080904",new List<string>(){ "0809"} },
            {"080905",new List<string>(){ "0809"} },
            {"080906",new List<string>(){ "0809"} },
            {"0810A",new List<string>(){ "0810","0810A"} },
            {"081001",new List<string>(){ "0810","0810A" } },
            {"081002",new List<string>(){ "0810" ,"0810A"} },
            {"090001",new List<string>(){ "09"} },
            {"100201",new List<string>(){ "1002"} },
            {"100301",new List<string>(){ "1003"} },
            {"100501",new List<string>(){ "1005"} },
            {"100502",new List<string>(){ "1005"} },
            {"100503",new List<string>(){ "1005"} },
            {"100504",new List<string>(){ "1005"} },
            {"100701",new List<string>(){ "1007"} },
            {"110901",new List<string>(){ "1109"} },
        };
        /// <summary>
        /// 允许继续细化（公园与绿地）
        /// </summary>
        public string EnableExpansionCodesRelation = "0810A：0810A；0810A：0810；081001：0810；081002：0810；100501：1005；100502：1005；100504：1005";

        /// <summary>
        /// 禁止细化（不出口岸码头）
        /// </summary>
        public string DisableExpansionCodesRelation { get; set; }
        /// <summary>
        /// 是否检查转换后代码与本底代码关系
        /// </summary>
        [Parameter("检查是否允许扩张采集（公园、绿地...只能在对应代码细化）", typeof(bool), "常规设置", "是否检查转换后代码与本底代码关系，即公园与绿地、交通服务场站用地只能在对应代码中细化", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue(true)]
        public bool CheckCodeRelation { get; set; }
        /// <summary>
        /// 是否检查IFCON字段填写正确性
        /// </summary>
        [Parameter("检查IFCON字段填写是否正确", typeof(bool), "常规设置", "地类二级类一致IFCON需要填写“是”；\r\n地类二级类一致IFCON需要填写“否”或“-9999”。", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(true)]
        public bool CheckIFCON { get; set; }

        /// <summary>
        /// 检查举证文件(当使用2.0时，举证文件检查）
        /// </summary>
        [Parameter("检查举证文件（IFCON为“否”举证文件必须存在）", typeof(bool), "常规设置", "IFCON填写为“否”时，举证文件必须存在", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(false)]
        public bool CheckProof { get; set; } = false;

        /// <summary>
        /// 检查漏细化图斑(当使用2.0时，漏采集检查）
        /// </summary>
        public bool CheckMissingCode { get; set; } = false;

        /// <summary>
        /// 本底数据存放文件夹（新增）
        /// </summary>
        [Parameter("本底数据文件夹", typeof(string), "本底数据设置", "本底数据存放的文件夹", enumParameterType.Folder, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        public string OriginalData { get; set; }
        /// <summary>
        /// 本底数据对应映射文件（新增）
        /// </summary>
        [Parameter("本底数据映射文件", typeof(string), "本底数据设置", "本底数据映射文件（[{\"Name\":\"检查数据名称无扩展名\",\"Value\":\"本底数据名称无扩展名\"},]）", enumParameterType.File, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue("*.json")]
        public string OriginalDataMappingFile { get; set; }
        /// <summary>
        /// 是否启用边界
        /// </summary>
        [ParameterEnable(false, "CheckMissingCode", true)]
        public bool IsUseBoundary { get; set; } = false;
        /// <summary>
        /// 允许在细化范围外细化的图层（2.0由于修改了对应关系，举证文件缺失检查范围内是否需要细化不存在检查，用不上了）
        /// </summary>
        public string RefineCodes { get; set; }
        /// <summary>
        /// 不允许横跨相交检查的图层(2.0直接取变化前编码进行检查)
        /// </summary>
        public string NotAcrossSpotLayers { get; set; }

        #region 2.0添加检查内容
        /// <summary>
        /// 举证文件目录
        /// </summary>
        [Parameter("举证文件目录", typeof(string), "举证文件检查设置", "举证文件存放的文件夹", enumParameterType.Folder, CategoryDisplayOrder = 5, DisplayOrder = 1)]
        [ParameterEnable(false, "CheckProof", true)]
        public string ProofFolder { get; set; }

        /// <summary>
        /// 举证文件格式
        /// </summary>
        [Parameter("举证文件格式", typeof(string), "举证文件检查设置", "举证材料文件格式，多个用逗号或顿号分隔不区分中英文（.pdf、png）", enumParameterType.Default, CategoryDisplayOrder = 5, DisplayOrder = 2)]
        [ParameterEnable(false, "CheckProof", true)]
        [ParameterDefaultValue(".pdf、.png、.jpg、.doc、.docx、.zip、.tif")]
        public string ProofFormat { get; set; }

        /// <summary>
        /// 允许地类二级类不一致的图层名称(2.0取“细化前地类编码”原来的“地类二级类不一致的图层名称”）
        /// </summary>
        public string AllowDlbmNotSameLayer { get; set; }
        #endregion

        /// <summary>
        /// 特殊细化代码图层对应代码列表
        /// </summary>
        private Dictionary<string, string> _SpecialLayerRefineCode = new Dictionary<string, string>() { 
            {"WYCGA","08H201" },
            {"WYCGP","08H201" },
            {"WHHDA","08H224" },
            {"WHHDP","08H224" },
            {"TYHDA","08H225" },
            {"TYHDP","08H225" },
            {"BZSSA","090001" },
            { "SDZA","110901" }
        };

        /// <summary>
        /// Multiplier for AreaTolerance, applied in StartCheck only when the intersect output is
        /// not in a projected coordinate system. In a projected system the tolerance is used
        /// unchanged.
        /// </summary>
        public double _areaUnit = 8.983153000000000E-11;
        /// <summary>
        /// Length counterpart of _areaUnit, multiplied into LengthTolerance under the same
        /// condition.
        /// </summary>
        public double _lengthUnit = 8.983153000000000E-06;

        /// <summary>
        /// 检查图层有效性检查（图层是否存在、字段是否存在、是否空图层）
        /// </summary>
        /// <param name="checkGeoDataPath">检查数据路径</param>
        /// <param name="minProcess"></param>
        /// <param name="checkLayer">需要检查的图层及其几何类型</param>
        /// <returns></returns>
        private bool CheckLayerFieldCheck(string checkGeoDataPath, int minProcess, out Dictionary<string, esriGeometryType> checkLayer)
        {
            // Returns false only if the workspace cannot be opened or an exception occurs. A
            // missing layer or a missing before-change code field records a message and skips just
            // that layer, so the method can return true with an empty checkLayer; Execute treats
            // that as a reason to stop the rule.
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Info, "开始验证检查图层字段...", minProcess);
            // Initialised before the try so the out value is never null, even on the exception
            // path.
            checkLayer = new Dictionary<string, esriGeometryType>();
            try
            {
                // Only names and shape types leave this method, so every COM object opened here
                // can be released when the using block ends.
                using (var comReleaser = new ComReleaser())
                {
                    var wsf = WorkspaceFactoryUtil.CreateFromPath(checkGeoDataPath);
                    var ws = WorkspaceFactoryExt.OpenWorkspace(wsf, checkGeoDataPath);
                    var checkWorkspace = ws as IFeatureWorkspace;
                    comReleaser.ManageLifetime(wsf);
                    comReleaser.ManageLifetime(checkWorkspace);
                    if (checkWorkspace == null)
                    {
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, $"检查数据[{checkGeoDataPath}]打开失败！", minProcess);
                        CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, $"检查数据[{checkGeoDataPath}]打开失败！", 0);
                        RecordCollection.Add(ce);
                        return false;
                    }

                    // Each configured dataset is tested independently. Only layers that pass the
                    // existence and field tests and hold at least one feature reach checkLayer,
                    // keyed by name with their shape type.
                    foreach (GeoObjectValue.DatasetObjectValue datasetObject in CheckObject.DatasetObjects)
                    {
                        // A layer absent from the check data becomes an operation message, and the
                        // loop moves on to the next dataset.
                        if (!WorkspaceExt.ExistsDataset(ws, datasetObject.Name, esriDatasetType.esriDTFeatureClass))
                        {
                            string errorMsg = $"检查数据中未找到图层[{datasetObject.Name}]。";
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                            CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                            RecordCollection.Add(ce);
                            continue;
                        }

                        var featureClass = checkWorkspace.OpenFeatureClass(datasetObject.Name);
                        comReleaser.ManageLifetime(featureClass);
                        // Without the before-change code field the layer cannot be compared with
                        // the baseline at all, so it is left out of checkLayer.
                        if (featureClass.FindField(_convertBeforeCodeField) < 0)
                        {
                            string errorMsg = $"图层[{datasetObject.Name}]未包含字段“{_convertBeforeCodeField}”，停止检查。";
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                            CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                            RecordCollection.Add(ce);
                            continue;
                        }

                        // Missing IFCON or FEATID fields do not drop the layer. OutResult looks
                        // the field indexes up again and skips the IFCON or proof checks for that
                        // layer.
                        if (CheckIFCON && featureClass.FindField(_IFCON_FieldName) < 0)
                        {
                            string errorMsg = $"图层[{datasetObject.Name}]未包含字段“{_IFCON_FieldName}”，无法进行IFCON字段填写正确性检查。";
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                            CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                            RecordCollection.Add(ce);
                        }
                        if (CheckProof && featureClass.FindField(_FEATID_FieldName) < 0)
                        {
                            string errorMsg = $"图层[{datasetObject.Name}]未包含字段“{_FEATID_FieldName}”，无法进行举证文件缺失检查。";
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                            CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                            RecordCollection.Add(ce);
                        }

                        //空图层不参与检查
                        if (featureClass.FeatureCount(null) < 1)
                        {
                            // Empty layers get only a warning, not a record, and are left out, so
                            // StartCheck never intersects them. A duplicate dataset name in
                            // CheckObject would make the dictionary Add throw and land in the
                            // catch, returning false.
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Warning, $"图层[{datasetObject.Name}]是空图层。", minProcess);
                        }
                        else checkLayer.Add(datasetObject.Name, featureClass.ShapeType);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                string errorMsg = $"图层字段检查异常，原因：{e.Message}，位置：{e.StackTrace}。";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                return false;
            }
        }

        /// <summary>
        /// 本底数据有效性检查（映射、图层、地类编码字段）
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        private bool OriginDataFieldCheck(ICheckDataSource checkDataSource, int minProcess)
        {
            // Resolves the baseline dataset for the current check data through the mapping file,
            // then confirms that it opens and contains OriginalDataLayer with
            // OriginalDataCodeField. Any failure records a message and returns false, which makes
            // Execute skip the rule.
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Info, "开始验证本底数据...", minProcess);
            try
            {
                // The check data's file name without extension is the mapping key, and only the
                // first mapped name is used.
                string checkDataName = Path.GetFileNameWithoutExtension(checkDataSource.FullPath);
                List<string> originNames = OutterDataParseTool.GetOutterMappingName(OriginalDataMappingFile, checkDataName);
                if (originNames == null || originNames.Count < 1)
                {
                    string errorMsg = $"未在映射文件中找到数据[{checkDataName}]对应的本底数据名称，停止检查。";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                    RecordCollection.Add(ce);
                    return false;
                }

                // Example: an OriginalData folder named base and a mapped name 110101, with the
                // default GDB format, give base\110101.GDB, the enum name serving as the
                // extension. The result is accepted if it exists either as a file or as a
                // directory.
                string originDataPath = $"{OriginalData}\\{originNames[0]}.{OriginalDataType}";
                if (string.IsNullOrWhiteSpace(originDataPath) || !File.Exists(originDataPath) && !Directory.Exists(originDataPath))
                {
                    string errorMsg = $"未在本底数据文件夹[{OriginalData}]找到名为“{Path.GetFileName(originDataPath)}”本底数据，停止检查。";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                    RecordCollection.Add(ce);
                    return false;
                }
                // Overwrites the folder parameter with the dataset path. StartCheck and
                // UnRefineSpotCheck open OriginalData afterwards, so this method must succeed
                // before them.
                OriginalData = originDataPath;

                using (var comReleaser = new ComReleaser())
                {
                    var wsf = WorkspaceFactoryUtil.CreateFromPath(OriginalData);
                    var ws = WorkspaceFactoryExt.OpenWorkspace(wsf, OriginalData);
                    IFeatureWorkspace originWorkspace = ws as IFeatureWorkspace;
                    comReleaser.ManageLifetime(wsf);
                    comReleaser.ManageLifetime(originWorkspace);
                    if (originWorkspace == null)
                    {
                        string errorMsg = $"本底数据[{OriginalData}]打开失败，停止检查。";
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                        CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                        RecordCollection.Add(ce);
                        return false;
                    }
                    // The dataset existence test runs before OpenFeatureClass, so a missing layer
                    // becomes a record instead of an exception.
                    if (!WorkspaceExt.ExistsDataset(ws, OriginalDataLayer, esriDatasetType.esriDTFeatureClass))
                    {
                        string errorMsg = $"本底数据[{OriginalData}]未找到图层[{OriginalDataLayer}]，停止检查。";
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                        CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                        RecordCollection.Add(ce);
                        return false;
                    }
                    // The field lookup is the last gate; StartCheck and UnRefineSpotCheck read
                    // this same field by name.
                    var originFeatureClass = originWorkspace.OpenFeatureClass(OriginalDataLayer);
                    if (originFeatureClass.FindField(OriginalDataCodeField) < 0)
                    {
                        string errorMsg = $"本底数据图层[{OriginalDataLayer}]未找到地类编码字段“{OriginalDataCodeField}”，停止检查。";
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                        CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                        RecordCollection.Add(ce);
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = $"本底数据字段检查异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                return false;
            }
        }

        /// <summary>
        /// 检查主函数
        /// </summary>
        /// <param name="checkGeoDataPath">检查数据路径（是一个gdb格式数据库的路径）</param>
        /// <param name="layer">需要相交的本底图层名称</param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <param name="intersectOriginFeatureId"></param>
        private void StartCheck(string checkGeoDataPath, string layer, List<string> notAcrossSpotLayers, Dictionary<string, List<string>> disableExpansionCodes, Dictionary<string, List<string>> enableExpansionCodes, int minProcess, int maxProcess, ref List<string> intersectOriginFeatureId)
        {
            // Intersects one check layer with the baseline layer, groups the overlapping baseline
            // pieces by check-feature OID and passes them to OutResult. Progress is split into
            // thirds of the minProcess to maxProcess span. Every baseline OID met in the intersect
            // is appended to intersectOriginFeatureId, which the caller shares across layers for
            // UnRefineSpotCheck.
            Log(enumOperatorState.Start, enumMessageType.Info, $"开始检查图层[{layer}]...", minProcess);

            // Example: minProcess 10 and maxProcess 33 give a checkTime of 7 by integer division,
            // so progress reads 10, then 17, then 24.
            int checkTime = (maxProcess - minProcess) / 3;
            // Guarantees a list for the appends below even if the caller passes null.
            intersectOriginFeatureId = intersectOriginFeatureId ?? new List<string>();
            try
            {
                // Starting values only; both are replaced from the path the intersect returns.
                string intersectDatabase = _tempDataBase;//存储的临时文件夹（是一个gdb格式的数据库）
                string intersectFilePath = $"{layer}_intersect";//存储临时数据的名称
                string selectBySpatialWhere = "";//查询与本底数据相交的
                // Opened only to count features and read the OID field name, then released below.
                // A null return means OpenFeatureClass has already logged and recorded the
                // problem.
                IFeatureClass originFeatureClass1 = OpenFeatureClass(OriginalData, OriginalDataLayer, minProcess);
                if (originFeatureClass1 == null) return;

                // Wrappers describing the baseline and check layers for the geoprocessing helpers.
                // The baseline wrapper later receives a where clause that limits which baseline
                // features take part.
                GeoObjectValue orginObjectValue = new GeoObjectValue(false, false, enumDatasetType.PointClass | enumDatasetType.PolylineClass | enumDatasetType.RecordClass | enumDatasetType.PolygonClass | enumDatasetType.RecordClass);
                orginObjectValue.DefineDataFullPath = OriginalData;
                orginObjectValue.AddDatasetObjValue(OriginalDataLayer, enumDatasetType.RecordClass);
                GeoObjectValue checkObjectValue = new GeoObjectValue(false, false, enumDatasetType.PointClass | enumDatasetType.PolylineClass | enumDatasetType.RecordClass | enumDatasetType.PolygonClass | enumDatasetType.RecordClass);
                checkObjectValue.DefineDataFullPath = checkGeoDataPath;
                checkObjectValue.AddDatasetObjValue(layer, enumDatasetType.RecordClass);

                // For baselines above 50000 features, a spatial selection first finds the baseline
                // OIDs that intersect the check layer, so the intersect reads only those. Smaller
                // baselines keep an empty where clause and are intersected whole.
                if (originFeatureClass1.FeatureCount(null) > 50000)
                {
                    Log(enumOperatorState.Start, enumMessageType.Info, $"图层[{OriginalDataLayer}]查询与本底[{layer}]相交的要素...", minProcess);
                    _pythonGP = _pythonGP ?? new PythonGP(Log);
                    _pythonGP.ModifyProcess(minProcess, maxProcess);
                    List<string> OIDs;
                    if (!_pythonGP.SelectByLayer(orginObjectValue, checkObjectValue, EnumSpatialRelation.Intersect, out OIDs))
                    {
                        string errorMsg = $"检查数据图层{layer}与本底数据{OriginalDataLayer}执行空间查询异常，详情请查看检查日志";
                        Log(enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0));
                        return;
                    }

                    // Example OID lists: none gives OBJECTID < 0, which no row satisfies; [7]
                    // gives OBJECTID = 7; [3, 7, 9] gives OBJECTID in (3,7,9).
                    if (OIDs.Count < 1)
                    {
                        selectBySpatialWhere = $"{originFeatureClass1.OIDFieldName} < 0";
                    }
                    else if (OIDs.Count == 1)
                    {
                        selectBySpatialWhere = $"{originFeatureClass1.OIDFieldName} = {OIDs[0]}";
                    }
                    else
                    {
                        selectBySpatialWhere = $"{originFeatureClass1.OIDFieldName} in ({string.Join(",", OIDs)})";
                    }

                    // Frees the OID list and forces a collection before the intersect, releasing
                    // memory and pending COM finalizers left over from the selection.
                    OIDs.Clear();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                // The count and the OID field name are all that was needed, so the class is
                // released before the long intersect.
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(originFeatureClass1);

                Log(enumOperatorState.Start, enumMessageType.Info, $"图层[{layer}]开始执行相交...", minProcess);

                _systemGP = _systemGP ?? new SystemGp(Log);
                _systemGP.ModifyProcess(minProcess, maxProcess);
                // Empty unless the large-baseline branch ran; an empty where clause leaves the
                // baseline unfiltered.
                orginObjectValue[OriginalDataLayer].Wherecause = selectBySpatialWhere;
                string intersectOutputPath;
                // The check layer is the first input and the baseline the second. KeepFid keeps an
                // FId_ column for each input, and the query below relies on those columns to tie
                // every piece back to both source features.
                if (!_systemGP.Intersect(new List<GeoObjectValue> { checkObjectValue, orginObjectValue }, out intersectOutputPath, DRAMELIO.Check.GP.Enum.EnumConnectAttribute.KeepFid, DRAMELIO.Check.GP.Enum.EnumOutputType.Intersection, ""))
                {
                    string errorMsg = $"检查数据图层{layer}与本底数据{OriginalDataLayer}执行相交常，详情请查看检查日志";
                    Log(enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0));
                    return;
                }

                // The helper chooses the output location, so the workspace and class name are
                // taken from its returned path.
                intersectFilePath = Path.GetFileName(intersectOutputPath);
                intersectDatabase = Path.GetDirectoryName(intersectOutputPath);

                minProcess += checkTime;

                Log(enumOperatorState.Start, enumMessageType.Info, $"图层[{layer}]执行相交完成，开始获取变化前代码...", minProcess);

                //代码详细信息集合
                Dictionary<string, CodeInfo> orginCodes = new Dictionary<string, CodeInfo>();
                // The intersect workspace and cursor are scoped to this block. Only plain strings,
                // numbers and centre coordinates are copied into orginCodes, so nothing COM
                // outlives it.
                using (var comReleaser = new ComReleaser())
                {
                    var wsf = WorkspaceFactoryUtil.CreateFromPath(intersectDatabase);
                    var ws = WorkspaceFactoryExt.OpenWorkspace(wsf, intersectDatabase);
                    var intersectWorkspace = ws as IFeatureWorkspace;
                    comReleaser.ManageLifetime(wsf);
                    comReleaser.ManageLifetime(intersectWorkspace);
                    if (intersectWorkspace == null)
                    {
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, $"图层[{layer}]相交后的数据打开失败！", minProcess);
                        CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, $"图层[{layer}]相交后的数据打开失败！", minProcess);
                        RecordCollection.Add(ce);
                        return;
                    }


                    var intersectFeatureClass = intersectWorkspace.OpenFeatureClass(intersectFilePath);
                    comReleaser.ManageLifetime(intersectFeatureClass);

                    // When the before-change field and the baseline code field share a name, as
                    // both default to DLBM, the baseline copy is read as DLBM_1. Despite its
                    // variable name, this column holds the baseline code and is stored below in
                    // orginCode.
                    string convertAfterCodeTmpField = _convertBeforeCodeField.Equals(OriginalDataCodeField) ? $"{OriginalDataCodeField}_1" : OriginalDataCodeField;
                    // In the same way, a check layer named like the baseline layer makes the
                    // baseline FID column FId_DLTB_1.
                    string originDataLayerTmpName = layer.Equals(OriginalDataLayer) ? $"{OriginalDataLayer}_1" : OriginalDataLayer;
                    //查询条件
                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);
                    queryFilter.SubFields = $"{intersectFeatureClass.OIDFieldName},{intersectFeatureClass.ShapeFieldName}, FId_{layer}, FId_{originDataLayerTmpName}, {_convertBeforeCodeField}, {convertAfterCodeTmpField}";
                    // Rows with a negative FID on either side are skipped, so every row read links
                    // one check feature to one baseline feature.
                    queryFilter.WhereClause = $" FId_{layer} > -1 and FId_{originDataLayerTmpName} > -1";
                    //获取符合条件的要素集
                    var featureCurcor = intersectFeatureClass.Search(queryFilter, true);
                    comReleaser.ManageLifetime(featureCurcor);

                    IFeature feature = null;
                    int fidChekFieldIndex = intersectFeatureClass.FindField($"FId_{layer}");//变化图层要素id
                    int fidOriginFieldIndex = intersectFeatureClass.FindField($"FId_{originDataLayerTmpName}");//本底图层要素id
                    int convertBeforeCodeFieldIndex = intersectFeatureClass.FindField(_convertBeforeCodeField);
                    int convertAfterCodeFieldIndex = intersectFeatureClass.FindField(convertAfterCodeTmpField);

                    // Geographic coordinate system created from factory code 4490. Centre points
                    // in a projected system are projected into it, so record locations are
                    // geographic.
                    ISpatialReferenceFactory srf = Activator.CreateInstance(WorkspaceFactoryUtil.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment")) as ISpatialReferenceFactory;
                    comReleaser.ManageLifetime(srf);
                    var test = srf.CreateGeographicCoordinateSystem(4490);
                    comReleaser.ManageLifetime(test);
                    // Example: in a projected output, a 0.05 polygon piece is below the 0.1
                    // AreaTolerance and is dropped. In a geographic output both tolerances are
                    // first multiplied by _areaUnit and _lengthUnit.
                    bool isProject = (intersectFeatureClass as IGeoDataset).SpatialReference is IProjectedCoordinateSystem;
                    var lengthTolerance = isProject ? LengthTolerance : LengthTolerance * _lengthUnit;
                    var areaTolerance = isProject ? AreaTolerance : AreaTolerance * _areaUnit;
                    // Recycling cursor: each feature is handed to the releaser and only its values
                    // are kept.
                    while ((feature = featureCurcor.NextFeature()) != null)
                    {
                        comReleaser.ManageLifetime(feature);

                        string currentId = $"{ feature.get_Value(fidChekFieldIndex)}";
                        string originId = $"{feature.get_Value(fidOriginFieldIndex)}";

                        // Baseline OIDs are recorded before the tolerance filter, so a baseline
                        // feature touched only by a dropped sliver still counts as covered in
                        // UnRefineSpotCheck. Contains on a list makes this check linear for every
                        // row.
                        if (!intersectOriginFeatureId.Contains(originId))
                        {
                            intersectOriginFeatureId.Add(originId);
                        }

                        // currentCode is the check feature's before-change code, and orginCode is
                        // the baseline code carried into the intersect row.
                        string currentCode = $"{feature.get_Value(convertBeforeCodeFieldIndex)}";
                        string orginCode = $"{feature.get_Value(convertAfterCodeFieldIndex)}";

                        //相交长度或面积判断（横跨过滤）
                        double shareSize = 0;
                        // Polygon pieces with a positive area below the tolerance are dropped,
                        // zero-area pieces are kept, and an AreaTolerance of zero or less disables
                        // the filter. Polyline pieces shorter than the tolerance are dropped,
                        // including zero-length ones. Points are never filtered and keep a size of
                        // 0.
                        switch (intersectFeatureClass.ShapeType)
                        {
                            case esriGeometryType.esriGeometryPolygon:
                                var area = feature.Shape as IArea;
                                if (area != null)
                                {
                                    shareSize = area.Area;
                                    comReleaser.ManageLifetime(area);
                                }
                                if (shareSize > 0 && AreaTolerance > 0 && shareSize < areaTolerance)
                                {
                                    continue;
                                }
                                break;
                            case esriGeometryType.esriGeometryPolyline:
                                var line = feature.Shape as IPolyline;
                                if (line != null)
                                {
                                    shareSize = line.Length;
                                    comReleaser.ManageLifetime(line);
                                }
                                if (shareSize < lengthTolerance)
                                {
                                    continue;
                                }
                                break;
                            case esriGeometryType.esriGeometryPoint:
                                break;
                        }

                        // The piece's point, line midpoint or polygon label point marks the
                        // baseline piece in later straddle and expansion records.
                        var center = GetGeometryCenter(feature.ShapeCopy);
                        if (center != null && center.SpatialReference is ProjectedCoordinateSystem)
                        {
                            center.Project(test);
                        }
                        comReleaser.ManageLifetime(center);
                        CodeAreaInfo originInfo = new CodeAreaInfo(originId, shareSize, orginCode, center.X, center.Y);

                        // A check feature crossing several baseline features gets one entry per
                        // baseline OID. If the same baseline feature yields several pieces, only
                        // the first piece's size and centre are kept.
                        if (orginCodes.ContainsKey(currentId))
                        {
                            if (orginCodes[currentId].OriginDataCodeInfos.FindIndex(v => originId.Equals(v.Id)) < 0)
                            {
                                orginCodes[currentId].OriginDataCodeInfos.Add(originInfo);
                            }
                        }
                        else
                        {
                            // The before-change code is taken from the first row seen for the
                            // feature and trimmed, with null treated as empty.
                            CodeInfo codeInfo = new CodeInfo() { CurrentId = currentId, CurrentCode = (currentCode ?? "").Trim(), OriginDataCodeInfos = new List<CodeAreaInfo>() { originInfo } };
                            orginCodes.Add(currentId, codeInfo);
                        }
                    }
                }
                // Advances to the last third of the span for the output phase.
                minProcess += checkTime;

                Log(enumOperatorState.Start, enumMessageType.Info, $"图层[{layer}]找到{orginCodes.Count}个相交要素，开始输出结果...", minProcess);
                // orginCodes holds only the check features that kept at least one piece after
                // filtering, and OutResult skips all others.
                OutResult(checkGeoDataPath, layer, notAcrossSpotLayers, minProcess, orginCodes, disableExpansionCodes, enableExpansionCodes);

                Log(enumOperatorState.Start, enumMessageType.Info, $"图层[{layer}]检查完成！", maxProcess);
            }
            catch (Exception e)
            {
                // Any failure is recorded and swallowed, so Execute carries on with the next
                // layer.
                string errorMsg = $"图层[{layer}]检查异常，原因：{e.Message}，位置：{e.StackTrace}。";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
            }
        }
        /// <summary>
        /// Walks every feature of the check layer. For each one present in codeInfos it applies, in
        /// order, either the straddle test for NotAcrossSpotLayers or the before-change code
        /// comparison, disallowed expansion, allowed expansion source, IFCON value and proof-file
        /// presence. FEATIDs of features whose codes differ are gathered and written at the end.
        /// </summary>
        private void OutResult(string checkGeoDataPath, string layer, List<string> notAcrossSpotLayers, int minProcess, Dictionary<string, CodeInfo> codeInfos, Dictionary<string, List<string>> disableExpansionCodes, Dictionary<string, List<string>> enableExpansionCodes)
        {
            using (var comReleaser = new ComReleaser())
            {
                Dictionary<string, CodeInfo> orginCodes = codeInfos;

                var wsf = WorkspaceFactoryUtil.CreateFromPath(checkGeoDataPath);
                var ws = WorkspaceFactoryExt.OpenWorkspace(wsf, checkGeoDataPath);
                var checkWorkspace = ws as IFeatureWorkspace;
                comReleaser.ManageLifetime(wsf);
                comReleaser.ManageLifetime(checkWorkspace);
                if (checkWorkspace == null)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, $"图层[{layer}]打开失败！", minProcess);
                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, $"图层[{layer}]打开失败！", 0);
                    RecordCollection.Add(ce);
                    return;
                }


                var checkFeatureClass = checkWorkspace.OpenFeatureClass(layer);
                comReleaser.ManageLifetime(checkFeatureClass);
                // The refined-code field is optional. Without it, layers listed in
                // _SpecialLayerRefineCode supply a fixed refined code, and other layers skip the
                // expansion and IFCON checks.
                var convertAfterCodeFieldIndex = checkFeatureClass.FindField(ConvertAfterCodeField ?? "");
                IQueryFilter queryFilter = new QueryFilterClass();
                comReleaser.ManageLifetime(queryFilter);
                queryFilter.SubFields = $"{checkFeatureClass.OIDFieldName}, {checkFeatureClass.ShapeFieldName}, {_convertBeforeCodeField}";
                queryFilter.SubFields = convertAfterCodeFieldIndex > -1 ? $"{queryFilter.SubFields},{ConvertAfterCodeField}" : queryFilter.SubFields;
                var iFCONCodeFieldIndex = checkFeatureClass.FindField(_IFCON_FieldName ?? "");//IFCON
                // IFCON and FEATID are fetched only when a check that needs them is enabled and
                // the field exists, so the later index tests double as switches.
                queryFilter.SubFields = (CheckIFCON || CheckProof) && iFCONCodeFieldIndex > -1 ? $"{queryFilter.SubFields},{_IFCON_FieldName}" : queryFilter.SubFields;
                var iFEATIDCodeFieldIndex = checkFeatureClass.FindField(_FEATID_FieldName ?? "");
                queryFilter.SubFields = (CheckIFCON || CheckProof) && iFEATIDCodeFieldIndex > -1 ? $"{queryFilter.SubFields},{_FEATID_FieldName}" : queryFilter.SubFields;
                // A recycling cursor reads every feature of the layer, not only the intersected
                // ones; the dictionary lookup below filters them.
                var featureCurcor = checkFeatureClass.Search(queryFilter, true);
                comReleaser.ManageLifetime(featureCurcor);
                IFeature feature = null;
                List<string> notConsistentOriginLayerFeatIdList = new List<string>();
                // Collects FEATIDs for OutputNotConsistentOuterFile across the whole layer.
                while ((feature = featureCurcor.NextFeature()) != null)
                {
                    comReleaser.ManageLifetime(feature);

                    // Check features with no surviving intersect piece are reported by none of the
                    // checks here.
                    if (!orginCodes.ContainsKey($"{feature.OID}"))
                        continue;
                    // The maximum-area helper's first entry supplies the baseline code used in the
                    // comparison and in the IFCON check, and every id it returns is listed in the
                    // mismatch message.
                    var layerCodes = orginCodes[$"{feature.OID}"];

                    //获取本底数据中面积最大的图斑对应的地类编码
                    List<CodeAreaInfo> dlbmMaxArea = CodeAreaInfos.GetMaxAreaByCode(layerCodes.OriginDataCodeInfos);

                    // For layers listed in NotAcrossSpotLayers, touching more than one baseline
                    // feature is itself the issue, marked by a multipoint of the baseline piece
                    // centres. All other checks are skipped for that feature.
                    if (notAcrossSpotLayers.Contains(layer) && layerCodes.OriginDataCodeInfos.Count > 1)
                    {
                        MultipointClass multipointClass = new MultipointClass();
                        layerCodes.OriginDataCodeInfos.ForEach(v => { IPoint point = new PointClass(); point.PutCoords(v.CenterX, v.CenterY); object before = Type.Missing; object after = Type.Missing; multipointClass.AddPoint(point, ref before, ref after); });
                        string pointTip = checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint ? $"点图层[{layer}]" : $"图层[{layer}]";
                        CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Issue, enumFaultType.Other, $"{pointTip}要素{feature.OID}错误，横跨了本底数据要素[{string.Join("、", layerCodes.OriginDataCodeInfos.ConvertAll(v => v.Id))}]。", 0, multipointClass);
                        RecordCollection.Add(ce);
                    }
                    else
                    {
                        //检查不在过滤范围内的变化检查
                        if (!(_ignoreCase ? layerCodes.CurrentCode.ToUpper().Equals(dlbmMaxArea[0].Code.ToUpper()) : layerCodes.CurrentCode.Equals(dlbmMaxArea[0].Code)) && !_allowDlbmNotSameLayers.Contains(layer))
                        {
                            // Reported when the before-change code differs from the dominant
                            // baseline code, case-insensitively by default, unless the layer is
                            // named in AllowDlbmNotSameLayer.
                            CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Issue, enumFaultType.Other,
                                $"图层[{layer}]要素{feature.OID}变化前编码[{_convertBeforeCodeField}={layerCodes.CurrentCode}]和本底数据要素{string.Join("、", dlbmMaxArea.ConvertAll(v => v.Id))}地类编码[{OriginalDataCodeField}={dlbmMaxArea[0].Code}]不一致。", 0, GetGeometryCenter(feature.ShapeCopy));
                            RecordCollection.Add(ce);
                        }

                        //扩张越界检查
                        if (convertAfterCodeFieldIndex > -1 || _SpecialLayerRefineCode.ContainsKey(layer.ToUpper()))
                        {
                            // Example: layer WHHDA without a CC field takes 08H224 from
                            // _SpecialLayerRefineCode. When the field exists its value is used
                            // even if empty, and an empty code matches no relation key.
                            string afterCode = convertAfterCodeFieldIndex > -1 ? $"{feature.get_Value(convertAfterCodeFieldIndex)}" : _SpecialLayerRefineCode[layer.ToUpper()];
                            afterCode = _ignoreCase ? afterCode.ToUpper() : afterCode;
                            //不允许扩张检查
                            if (disableExpansionCodes.ContainsKey(afterCode))
                            {
                                // Disallowed expansion collects every baseline piece whose code is
                                // outside the allowed list for afterCode. For example, an allowed
                                // list of [1005] with pieces 1005, 0701 and 0702 marks the last
                                // two. Baseline codes are compared as stored, while the list
                                // entries were upper-cased by ParseCodeRelation.
                                MultipointClass multipointClass = new MultipointClass();
                                List<string> codeAreaInfosId = new List<string>();
                                foreach (CodeAreaInfo item in layerCodes.OriginDataCodeInfos)
                                {
                                    if (disableExpansionCodes[afterCode].Contains(item.Code))
                                    {
                                        continue;
                                    }
                                    IPoint point = new PointClass();
                                    point.PutCoords(item.CenterX, item.CenterY);
                                    object before = Type.Missing;
                                    object after = Type.Missing;
                                    multipointClass.AddPoint(point, ref before, ref after);
                                    codeAreaInfosId.Add(item.Id);
                                }
                                // Example: 7 offending ids list the first 5 followed by the count
                                // 7; 5 or fewer are all listed.
                                string codeAreaInfosIdDesc = codeAreaInfosId.Count > 5 ? $"横跨了国土变更数据id为{string.Join("、", codeAreaInfosId.GetRange(0, 5))}等{codeAreaInfosId.Count}个要素" : $"横跨了国土变更数据要素{string.Join("、", codeAreaInfosId)}";
                                // No offending piece means no record, and the unused multipoint is
                                // released.
                                if (multipointClass.PointCount > 0)
                                {
                                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Issue, enumFaultType.Other,
                                        $"图层[{layer}]要素{feature.OID}（{ConvertAfterCodeField}={afterCode}）超出国土变更地类为{string.Join("、", disableExpansionCodes[afterCode])}的范围({codeAreaInfosIdDesc})。", 0, multipointClass);
                                    RecordCollection.Add(ce);
                                }
                                else
                                {
                                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(multipointClass);
                                }
                            }
                        }

                        //允许扩张的代码是否正确
                        if (convertAfterCodeFieldIndex > -1 || _SpecialLayerRefineCode.ContainsKey(layer.ToUpper()))
                        {
                            // The refined code is resolved again in the same way as for the
                            // disallowed check.
                            string afterCode = convertAfterCodeFieldIndex > -1 ? $"{feature.get_Value(convertAfterCodeFieldIndex)}" : _SpecialLayerRefineCode[layer.ToUpper()];
                            afterCode = _ignoreCase ? afterCode.ToUpper() : afterCode;
                            // Allowed expansion passes if any one baseline piece has a listed
                            // code. With the default relation, 0810A accepts baseline 0810A or
                            // 0810, and 100501 accepts 1005, so pieces 1005 and 0701 under a
                            // 100501 feature pass.
                            if (enableExpansionCodes.ContainsKey(afterCode))
                            {
                                // Baseline codes are upper-cased only in the ignore-case branch,
                                // matching the upper-cased relation values.
                                bool isContain = _ignoreCase ? layerCodes.OriginDataCodeInfos.FindIndex(v => enableExpansionCodes[afterCode].Contains(v.Code.ToUpper())) > -1 : layerCodes.OriginDataCodeInfos.FindIndex(v => enableExpansionCodes[afterCode].Contains(v.Code)) > -1;
                                if (!isContain)
                                {
                                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Issue, enumFaultType.Other, $"图层[{layer}]要素{feature.OID}字段[{ConvertAfterCodeField}={afterCode}]填写错误（“{afterCode}”只能从本底代码“{string.Join("、", enableExpansionCodes[afterCode])}”细化而来）。", 0, GetGeometryCenter(feature.ShapeCopy));
                                    RecordCollection.Add(ce);
                                }
                            }
                        }

                        //IFCON代码是否填写正确
                        if (CheckIFCON && iFCONCodeFieldIndex > -1)
                        {
                            // dblmCode comes from the dominant baseline piece only, not from every
                            // piece.
                            string dblmCode = _ignoreCase ? dlbmMaxArea[0].Code.ToUpper() : dlbmMaxArea[0].Code;
                            string afterCode = "";
                            if (convertAfterCodeFieldIndex > -1)
                            {
                                afterCode = $"{feature.get_Value(convertAfterCodeFieldIndex)}";
                            }
                            else if (_SpecialLayerRefineCode.ContainsKey(layer.ToUpper()))
                            {
                                afterCode = _SpecialLayerRefineCode[layer.ToUpper()];
                            }
                            afterCode = _ignoreCase ? afterCode.ToUpper() : afterCode;
                            // An empty refined code, or one absent from _DLBM_RefineRelation, ends
                            // processing of this feature with continue. That also skips the
                            // proof-file check below for it.
                            if (afterCode == "" || !_DLBM_RefineRelation.ContainsKey(afterCode)) continue;
                            // Example: afterCode 081001 maps to 0810 and 0810A, so a dominant
                            // baseline code of 0810 is consistent and IFCON must be 是. A baseline
                            // code of 0701 is inconsistent.
                            bool isConsistent = _DLBM_RefineRelation[afterCode].FindIndex(v => v.Equals(dblmCode, StringComparison.OrdinalIgnoreCase)) > -1;
                            string iFCONCode = $"{feature.get_Value(iFCONCodeFieldIndex)}".Trim();

                            //记录地类二级类不一致的要素id
                            if (!isConsistent && iFEATIDCodeFieldIndex > -1 && !"-9999".Equals(iFCONCode)
                                && checkFeatureClass.ShapeType != esriGeometryType.esriGeometryPoint)
                            {
                                // Collected only for inconsistent non-point features whose IFCON
                                // is not -9999 and whose layer has a FEATID field. The value
                                // written is the FEATID, not the OID.
                                notConsistentOriginLayerFeatIdList.Add($"{ feature.get_Value(iFEATIDCodeFieldIndex)}");
                            }

                            // A consistent feature is reported for any IFCON other than 是,
                            // including an empty one.
                            if (isConsistent && !_IFCON_Consistent.Equals(iFCONCode))
                            {
                                CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Issue, enumFaultType.Other,
                                        $"图层[{layer}]要素{feature.OID}细化后编码“{afterCode}”与国土变更调查二级类“{dblmCode}”地类一致，字段{_IFCON_FieldName}不应填写“{iFCONCode}”应为“{_IFCON_Consistent}”。", 0, GetGeometryCenter(feature.ShapeCopy));
                                RecordCollection.Add(ce);
                            }
                            // Inconsistent polygon and line features may carry 否 or -9999, while
                            // point features may carry only -9999, so a point with 否 is reported
                            // too.
                            if (!isConsistent && (!_IFCON_Not_Consistent.Contains(iFCONCode) || checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint && !"-9999".Equals(iFCONCode)))
                            {
                                // The message names the values allowed for this geometry type.
                                string errorTip = checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint ? $"“-9999”(点图层不一致只能填-9999)" : $"“{string.Join("”或“", _IFCON_Not_Consistent)}”";
                                CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Issue, enumFaultType.Other,
                                       $"图层[{layer}]要素{feature.OID}字段[{_IFCON_FieldName}={iFCONCode}]填写错误，细化后编码“{afterCode}”与国土变更调查二级类“{dblmCode}”地类不一致，需要在字段{_IFCON_FieldName}处标注{errorTip}。", 0, GetGeometryCenter(feature.ShapeCopy));
                                RecordCollection.Add(ce);
                            }
                        }

                        //举证文件缺失检查
                        if (CheckProof && iFCONCodeFieldIndex > -1 && iFEATIDCodeFieldIndex > -1 && checkFeatureClass.ShapeType != esriGeometryType.esriGeometryPoint)
                        {
                            // The proof check applies to non-point layers that have both fields,
                            // and only when IFCON equals 否.
                            string iFCONCode = $"{feature.get_Value(iFCONCodeFieldIndex)}".Trim();
                            //是外业举证文件缺失
                            if (iFCONCode.Equals(_IFCON_Proof))
                            {
                                // FEATID is trimmed so that stray spaces do not break the
                                // file-name prefix.
                                string featId = $"{feature.get_Value(iFEATIDCodeFieldIndex)}".Trim();
                                string filePre = $"{layer}_{featId}";
                                // Matching uses a file-name prefix: layer WYCGA with FEATID 12
                                // accepts WYCGA_12.pdf and WYCGA_12_a.jpg, and also WYCGA_123.pdf.
                                // _proofFiles was already filtered by extension in Execute.
                                List<string> containFilePres = _proofFiles.FindAll(v => Path.GetFileNameWithoutExtension(v).StartsWith(filePre));
                                if (containFilePres.Count < 1)
                                {
                                    string errorMsg2 = $"字段[{_IFCON_FieldName}={iFCONCode}]，举证文件未找到(举证文件名称必须以“{filePre}”开头)";
                                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Issue, enumFaultType.Other,
                                       $"图层[{layer}]要素{feature.OID}{errorMsg2}。", 0, GetGeometryCenter(feature.ShapeCopy));
                                    RecordCollection.Add(ce);
                                }
                            }
                        }
                    }
                }

                // Written once per layer, after the cursor loop has finished.
                OutputNotConsistentOuterFile(layer, notConsistentOriginLayerFeatIdList);
            }
        }

        /// <summary>
        /// 输出地类二级类不一致的地类id到临时目录中
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="featIds"></param>
        private void OutputNotConsistentOuterFile(string layer, List<string> featIds)
        {
            // Nothing is written for an empty list, so the file is not created until some layer
            // has ids.
            if (featIds.Count < 1) return;

            string desktopPath = CheckOperator.TempDirectory + "\\地类二级类不一致\\";
            string wrap = "";
            // _outputFile is computed, and any old file deleted, on the first write for this
            // instance. It is never reset, so later layers and rules on the same instance append
            // to the same file, each block preceded by a blank line.
            if (string.IsNullOrWhiteSpace(_outputFile))
            {
                if (!Directory.Exists(desktopPath))
                    Directory.CreateDirectory(desktopPath);
                _outputFile = desktopPath;
                _outputFile = desktopPath + "\\" + Path.GetFileNameWithoutExtension(CurrentCheckDataSource.Name) + ".txt";
                if (File.Exists(_outputFile)) File.Delete(_outputFile);
            }
            else
            {
                wrap = "\r\n";
            }

            //将要素id写入到临时文件中
            string content = $"{wrap}{layer}：\r\n{string.Join("、", featIds)}\r\n";
            // Appended in UTF-8 so the Chinese layer separators survive.
            File.AppendAllText(_outputFile, content, Encoding.UTF8);
        }

        #region 检查未细化图斑
        /// <summary>
        /// 检查未细化的图斑
        /// </summary>
        /// <param name="refineFeatures"></param>
        /// <param name="minProcess"></param>
        private void UnRefineSpotCheck(List<string> refineFeatures, int minProcess)
        {
            // Reports baseline features whose code is listed in RefineCodes, that no check layer
            // intersected, and that lie within the city monitoring boundary. It proceeds only with
            // CheckMissingCode on, a non-empty RefineCodes and a boundary polygon; without the
            // polygon it returns before opening the baseline.
            if (!CheckMissingCode)
                return;
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Info, $"开始输出漏细化图斑(已细化{refineFeatures.Count})...", minProcess);

            // Example: 0810;1005 and 0810；1005 both give [0810, 1005].
            List<string> refineCodesList = (RefineCodes ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (refineCodesList.Count < 1) { return; }

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Format, $"细化采集编码：{string.Join("、", refineCodesList)}...", minProcess);

            IPolygon cityMonitoringRangeBoundaryPolygon;
            GetCityMonitoringRangeBoundary(minProcess, out cityMonitoringRangeBoundaryPolygon);
            //城区监测范围不存在时不再执行后面的代码
            if (cityMonitoringRangeBoundaryPolygon == null)
            {
                return;
            }

            Log(enumOperatorState.Run, enumMessageType.Info, "开始检查漏采集图斑...", minProcess);

            try
            {
                using (var comReleaser = new ComReleaser())
                {
                    //缓存图斑查询
                    var wsf = WorkspaceFactoryUtil.CreateFromPath(OriginalData);
                    var ws = WorkspaceFactoryExt.OpenWorkspace(wsf, OriginalData);
                    IFeatureWorkspace originWorkspace = ws as IFeatureWorkspace;
                    comReleaser.ManageLifetime(wsf);
                    comReleaser.ManageLifetime(originWorkspace);
                    if (originWorkspace == null)
                    {
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, $"本底数据[{OriginalData}]打开失败！", minProcess);
                        CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, $"本底数据[{OriginalData}]打开失败！", 0);
                        RecordCollection.Add(ce);
                        return;
                    }

                    // A null class throws into the catch below, which records the failure.
                    var originFeatureClass = originWorkspace.OpenFeatureClass(OriginalDataLayer);
                    if (originFeatureClass == null) throw new Exception($"本底数据图层{OriginalDataLayer}打开失败");
                    comReleaser.ManageLifetime(originFeatureClass);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);
                    queryFilter.SubFields = $"{originFeatureClass.OIDFieldName}, {originFeatureClass.ShapeFieldName}, {OriginalDataCodeField}";
                    //获取符合条件的要素集
                    ESRI.ArcGIS.Geodatabase.IFeatureCursor featureCurcor = originFeatureClass.Search(queryFilter, true);
                    comReleaser.ManageLifetime(featureCurcor);

                    int dlmcCodeFieldIndex = originFeatureClass.FindField(OriginalDataCodeField);//本底地类字段
                    Type srType = WorkspaceFactoryUtil.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment");
                    ISpatialReferenceFactory srf = Activator.CreateInstance(srType) as ISpatialReferenceFactory;
                    comReleaser.ManageLifetime(srf);
                    var test = srf.CreateGeographicCoordinateSystem(4490);
                    comReleaser.ManageLifetime(test);

                    ESRI.ArcGIS.Geodatabase.IFeature feature = null;
                    // Recycling cursor over the whole baseline; each feature is filtered by code,
                    // coverage and boundary before any record is made.
                    while ((feature = featureCurcor.NextFeature()) != null)
                    {
                        //判断是否有Shape
                        if (feature.ShapeCopy == null)
                            continue;
                        // Spaces are removed from the baseline code before matching, so 08 10
                        // matches 0810.
                        string orginCode = $"{feature.get_Value(dlmcCodeFieldIndex)}".Replace(" ", "");
                        //只检查“漏细化”的编码
                        if (!refineCodesList.Contains(orginCode))
                            continue;

                        // refineFeatures holds baseline OIDs from every layer's intersect, so
                        // coverage by any one layer suppresses the report.
                        if (refineFeatures.Contains($"{feature.OID}"))
                            continue;

                        //边界检查
                        if (cityMonitoringRangeBoundaryPolygon != null)
                        {
                            // The boundary is projected in place into a feature's spatial
                            // reference whenever the two differ, so it stays in the last system
                            // projected to.
                            if (!feature.Shape.SpatialReference.Equals(cityMonitoringRangeBoundaryPolygon.SpatialReference))
                                cityMonitoringRangeBoundaryPolygon.Project(feature.Shape.SpatialReference);
                            IRelationalOperator pRelationalOperator = cityMonitoringRangeBoundaryPolygon as IRelationalOperator;
                            // Skipped when entirely outside the boundary, or when it touches the
                            // boundary without being contained.
                            if (pRelationalOperator.Disjoint(feature.ShapeCopy) || (pRelationalOperator.Touches(feature.ShapeCopy) && !pRelationalOperator.Contains(feature.ShapeCopy)))
                                continue;
                        }

                        // The record's point is a geographic centre, built as in StartCheck.
                        var center = GetGeometryCenter(feature.ShapeCopy);
                        if (center != null && center.SpatialReference is ProjectedCoordinateSystem)
                        {
                            center.Project(test);
                        }
                        CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Issue, enumFaultType.Other, $"本底数据[{OriginalDataLayer}]要素{feature.OID}字段[{OriginalDataCodeField}={orginCode}]未采集对应到图层中。", 0, center);
                        RecordCollection.Add(ce);
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = $"未细化图斑检查检查异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
            }
        }
        #endregion

        /// <summary>
        /// 获取要素的中心点
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // Point input is returned as the same object. Polylines give the point at half their
            // length, and polygons give their label point, any error there leaving null. Any other
            // geometry type returns null. Callers pass ShapeCopy, so a returned point belongs to
            // that copy.
            IPoint pCenter = null;
            if (geometry is IPoint)
            {
                pCenter = geometry as IPoint;
            }
            else if (geometry is IPolyline)
            {
                IPolyline pLine = geometry as IPolyline;
                double length = pLine.Length;
                pCenter = new PointClass();
                pLine.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, pCenter);
            }
            else if (geometry is IPolygon)
            {
                IPolygon pPolygon = geometry as IPolygon;
                IArea area = pPolygon as IArea;
                if (area != null)
                {
                    try
                    {
                        pCenter = area.LabelPoint;
                    }
                    catch { }
                }
            }

            return pCenter;
        }


        /// <summary>
        /// 解析代码关系
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="codesRelation"></param>
        /// <returns></returns>
        private bool ParseCodeRelation(string parameter, int minProcess, out Dictionary<string, List<string>> codesRelation)
        {
            // Returns an empty dictionary and true when CheckCodeRelation is off, which disables
            // both expansion checks in OutResult.
            codesRelation = new Dictionary<string, List<string>>();
            try
            {
                if (!CheckCodeRelation) return true;

                // Pairs are split on ; or ；, and each pair on : or ：. Keys and values are
                // upper-cased, and a repeated key collects several baseline codes. The default
                // enable relation yields 0810A to [0810A, 0810], 081001 to [0810], 100501 to
                // [1005] and so on.
                var containsPs = (parameter ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var containsP in containsPs)
                {
                    var values = containsP.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries);
                    // A pair without exactly two parts, such as 0810A alone or a:b:c, throws; the
                    // error is recorded and Execute skips the rule.
                    if (values.Length != 2) throw new Exception($"参数“{parameter}”配置错误，应为：转换后代码:本底代码;转换后代码:本底代码");
                    if (codesRelation.ContainsKey(values[0].ToUpper()))
                    {
                        codesRelation[values[0].ToUpper()].Add(values[1].ToUpper());
                    }
                    else codesRelation.Add(values[0].ToUpper(), new List<string>() { values[1].ToUpper() });
                }
            }
            catch (Exception ex)
            {
                string errorMsg = $"转换后代码与本底代码关系解析异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, errorMsg, minProcess);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取城市监测范围边界（范围外的图斑不执行漏细化图斑检查）
        /// </summary>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        private bool GetCityMonitoringRangeBoundary(int minProcess, out IPolygon cityMonitoringRangeBoundaryPolygon)
        {
            // The out polygon starts as null so every return path leaves it assigned.
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Info, "开始获取城区监测范围数据...", minProcess);
            cityMonitoringRangeBoundaryPolygon = null;
            try
            {
                if (!IsUseBoundary) return true;

                //使用边界
                cityMonitoringRangeBoundaryPolygon = null;
                return true;
            }
            catch (Exception e)
            {
                // Failure here gives only a warning and no record.
                string errorMsg = $"城区监测范围边界数据获取失败（如无须检查漏采集问题请忽略），原因：{e.Message}，位置：{e.StackTrace}。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Warning, errorMsg, minProcess);
                cityMonitoringRangeBoundaryPolygon = null;
                return false;
            }
        }
        /// <summary>
        /// 打开要素图层
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layer"></param>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "", bool outputRecord = true)
        {
            // Returns null after logging and recording when the workspace cannot be opened, or,
            // with outputRecord set, when the layer name is blank or missing. With outputRecord
            // false the layer is opened without the existence test.
            using (var comReleaser = new ComReleaser())
            {
                //缓存图斑查询
                var wsf = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                var ws = WorkspaceFactoryExt.OpenWorkspace(wsf, dataBasePath);
                IFeatureWorkspace originWorkspace = ws as IFeatureWorkspace;
                if (originWorkspace == null)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Error, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", minProcess);
                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", 0);
                    RecordCollection.Add(ce);
                    return null;
                }
                comReleaser.ManageLifetime(ws);
                comReleaser.ManageLifetime(wsf);
                comReleaser.ManageLifetime(originWorkspace);
                if (outputRecord && (string.IsNullOrWhiteSpace(layer) || !WorkspaceExt.ExistsDataset(ws, layer, esriDatasetType.esriDTFeatureClass)))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Warning, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", minProcess);
                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", 0);
                    RecordCollection.Add(ce);
                    return null;
                }
                var originLayer = originWorkspace.OpenFeatureClass(layer);
                return originLayer;
            }
        }
        /// <summary>
        /// Ends a rule: it adds a no-error result record when nothing was recorded, writes all
        /// records, clears the collection and logs completion at 100.
        /// </summary>
        private void OutMsg(string ruleName)
        {
            // Any record counts here, including operation messages, so those also suppress the
            // no-error record.
            if (RecordCollection.RecordCount == 0)
            {
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Result, enumFaultType.Other, "没有错误。", 0);
                RecordCollection.Add(record);
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Info, $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
            //输出意见
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Stop, enumMessageType.Info, $"完成{ruleName}的执行。", 100);
        }
        /// <summary>
        /// Delegates the prior check of CheckObject against the current data source, copies its
        /// records into RecordCollection and returns its verdict. errorMsg is always null.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            bool isValid = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref recordCollection, out _);
            RecordCollection.Add(recordCollection);
            errorMsg = null;
            return isValid;
        }
        /// <summary>
        /// Runs each rule in turn on a freshly cleared RecordCollection. The finally block writes
        /// the records, releases the Python helper and deletes the temp folder even when a step
        /// breaks off with continue.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule rule in ruleCollection)
            {
                RecordCollection.Clear();
                CurrentCheckRule = rule;
                Log(enumOperatorState.Run, enumMessageType.Info, $"开始执行{rule.Name}...", 1);
                try
                {
                    //解析参数
                    string errorMsg;
                    // Every later step reads the parameter properties filled here.
                    if (!ParseRuleParameter(rule, out errorMsg))
                    {
                        Log(enumOperatorState.Start, enumMessageType.Error, $"规则参数解析失败，原因:{errorMsg}", 100);
                        continue;
                    }
                    //解析不允许横跨本底图斑的图层
                    List<string> notAcrossSpotLayers = (NotAcrossSpotLayers ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    //解析变化前细化代码与本底细化代码关系
                    Dictionary<string, List<string>> disableExpansionCodes;
                    // Relations are parsed before any data is opened, so a malformed relation
                    // skips the rule cheaply. The disable relation is empty unless
                    // DisableExpansionCodesRelation is set.
                    if (!ParseCodeRelation(DisableExpansionCodesRelation, 2, out disableExpansionCodes))
                    {
                        continue;
                    }
                    //解析变化前细化代码与本底细化代码关系
                    Dictionary<string, List<string>> enableExpansionCodes;
                    if (!ParseCodeRelation(EnableExpansionCodesRelation, 2, out enableExpansionCodes))
                    {
                        continue;
                    }
                    // Must precede CheckLayerFieldCheck and StartCheck, because it sets
                    // OriginalData to the dataset path.
                    if (!OriginDataFieldCheck(checkDataSource, 2))
                    {
                        continue;
                    }
                    //检查图层有效性检查
                    Dictionary<string, esriGeometryType> checkLayers;
                    // A rule with no usable non-empty layer stops here; records already added are
                    // still written by the finally block.
                    if (!CheckLayerFieldCheck(checkDataSource.FullPath, 5, out checkLayers) || checkLayers.Count < 1)
                    {
                        continue;
                    }


                    if (CheckProof)
                    {
                        //解析举证文件格式
                        _proofFileFonmat = (ProofFormat ?? "").Split(new char[] { '、', '，', ',', ';', '；' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        if (_proofFileFonmat.Count < 1)
                        {
                            string errorMsg2 = $"举证材料文件格式参数“{ ProofFormat }”为空，无法进行举证文件缺失检查。";
                            CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg2, 0);
                            RecordCollection.Add(ce);
                            Log(enumOperatorState.Run, enumMessageType.Warning, errorMsg2, 6);
                        }
                        // Reset per rule so no file list from an earlier rule is reused.
                        _proofFiles = new List<string>();
                        var checkDataName = Path.GetFileNameWithoutExtension(CurrentCheckDataSource.FullPath);
                        // The first six characters of the check data name form the proof folder
                        // name, SMP followed by that prefix.
                        if (checkDataName.Length < 6)
                        {
                            string errorMsg3 = $"检查数据名称[{checkDataName}]非法，需要包含6为行政区划代码。";
                            CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg3, 0);
                            RecordCollection.Add(ce);
                            Log(enumOperatorState.Run, enumMessageType.Error, errorMsg3, 6);
                            continue;
                        }
                        //检查举证文件夹
                        string temp = "";
                        if (Directory.Exists(ProofFolder))
                        {
                            // The folder is searched recursively under ProofFolder first, then
                            // under the check data's own directory, and the first match wins.
                            // Example: check data 110101xx looks for a folder named SMP110101,
                            // case-insensitively.
                            var dirs = Directory.EnumerateDirectories(ProofFolder, "*.*", SearchOption.AllDirectories).Where(v => Path.GetFileNameWithoutExtension(v).Equals($"SMP{checkDataName.Substring(0, 6)}", StringComparison.OrdinalIgnoreCase));
                            if (dirs.Count() > 0)
                            {
                                temp = dirs.ToList()[0];
                            }
                        }
                        if (!Directory.Exists(temp))
                        {
                            var dirs = Directory.EnumerateDirectories(Path.GetDirectoryName(CurrentCheckDataSource.FullPath), "*.*", SearchOption.AllDirectories).Where(v => Path.GetFileNameWithoutExtension(v).Equals($"SMP{checkDataName.Substring(0, 6)}", StringComparison.OrdinalIgnoreCase));
                            if (dirs.Count() > 0)
                            {
                                temp = dirs.ToList()[0];
                            }
                        }
                        // ProofFolder is overwritten with the folder found, or with an empty
                        // string when none was found.
                        ProofFolder = temp;
                        if (!Directory.Exists(ProofFolder))
                        {
                            string errorMsg3 = $"举证文件目录[SMP{checkDataName.Substring(0, 6)}]不存在，无法进行举证文件缺失检查。";
                            CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg3, 0);
                            RecordCollection.Add(ce);
                            Log(enumOperatorState.Run, enumMessageType.Error, errorMsg3, 6);
                            // Turning CheckProof off here disables the proof check and the
                            // IFCON/FEATID fetch it needs for the remaining layers of this rule.
                            CheckProof = false;
                        }
                        else
                        {
                            //获取变迁文件夹的所有文件
                            Log(enumOperatorState.Run, enumMessageType.Info, $"开始获取举证文件夹：{ProofFolder}，下面所有文件...", 6);
                            // All files under the folder are listed once per rule and filtered by
                            // extension, so OutResult only does prefix matches on names.
                            _proofFiles = Directory.EnumerateFiles(ProofFolder, "*.*", SearchOption.AllDirectories).ToList();

                            //按文件格式过滤
                            _proofFiles = _proofFiles.FindAll(v => _proofFileFonmat.FindIndex(f => v.EndsWith(f, StringComparison.OrdinalIgnoreCase)) > -1);
                        }

                    }


                    //切换为数组，方便处理数据（这样写是为了如果名称中带; 或者 ；都可以）
                    _allowDlbmNotSameLayers = (AllowDlbmNotSameLayer ?? "").Contains(";") ? (AllowDlbmNotSameLayer ?? "").Split(';').ToList() : (AllowDlbmNotSameLayer ?? "").Split('；').ToList();

                    // _allowDlbmNotSameLayers above splits on ; when one is present, otherwise on
                    // ；, so both A;B and A；B give [A, B] and a blank value gives one empty entry.
                    // Layers share a 70-point progress span: 3 layers give q = 23, so the layers
                    // start at 10, 33 and 56.
                    int q = 70 / checkLayers.Count;
                    int minProcess = 10;
                    // One intersect database path per rule under the instance temp folder.
                    _tempDataBase = $"{_tempFolder}{Guid.NewGuid():N}.gdb";
                    // Shared across all layers so UnRefineSpotCheck sees every baseline OID that
                    // any layer intersected.
                    List<string> disFeatures = new List<string>();
                    foreach (var item in checkLayers)
                    {
                        StartCheck(checkDataSource.FullPath, item.Key, notAcrossSpotLayers, disableExpansionCodes, enableExpansionCodes, minProcess, minProcess + q, ref disFeatures);
                        minProcess += q;
                    }

                    // Proof files are dropped before the missing-capture check, which does not use
                    // them.
                    _proofFiles?.Clear();
                    _proofFiles = null;
                    UnRefineSpotCheck(disFeatures, 80);
                }
                catch (Exception ex)
                {
                    string errorMsg = $"规则[{rule.Name}]执行异常:{ex.Message}, 位置:{ex.StackTrace}。";
                    CheckRecord ce = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OperationMsg, enumFaultType.Other, errorMsg, 0);
                    RecordCollection.Add(ce);
                    Log(enumOperatorState.Run, enumMessageType.Error, errorMsg, 100);
                }
                finally
                {
                    // Records are written here even after a continue or an exception.
                    OutMsg(rule.Name);
                    _pythonGP?.Release();
                    try
                    {
                        // Removes the instance temp folder and everything in it; a failed delete
                        // is ignored so the next rule still runs.
                        Directory.Delete(_tempFolder, true);
                    }
                    catch { }
                }
            }
        }
    }
}
