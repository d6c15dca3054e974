/*
 * Checks whether each feature's update-time field, and its change-type field when one exists,
 * agrees with how the feature differs from a matching background dataset. Execute resolves the
 * background geodatabase and layer through two mapping files. For each checked layer it then runs
 * a fixed chain: field verification, compare-field parsing, a geoprocessing Identity into a
 * temporary file geodatabase, overlap and size maps built from that output, classification of each
 * feature as new, shape-changed, attribute-changed or unchanged, and output of located records.
 * Each step logs and adds a record on failure and returns false, and Execute then moves on to the
 * next layer. The steps share the operator's temporary folder, the per-rule `_tempDataBase` path
 * and the inherited RecordCollection, which OutMsg writes and clears at the end of every rule.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.TS.ChangeTime.Entity;
using DRAMELIO.TS.ChangeTime.Enum;
using DRAMELIO.TS.ChangeTime.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.TS.ChangeTime
{
    [Operator("李明", "变化时间逻辑一致性检查", "", "F01", "/", Category = "城市空间监测", Remark = "检查图斑变化更新时间、变化类型是否填写正确。")]
    [Version("李明", "20230925", "添加图斑变化更新时间、变化类型检查。")]
    [Version("李明", "20231010", "图斑更新时间检查修改（允许变化类型字段不存在）。")]
    class ChangeTimeOp : CheckOperator
    {
        /// <summary>
        /// Fixed once per operator instance and shared by all rules. The finally block in Execute
        /// deletes it after every rule, and later rules build new paths beneath it again.
        /// </summary>
        private readonly string _tempFolder = $"{TempDirectory}\\{Guid.NewGuid():N}\\"; //临时文件夹
        /// <summary>
        /// Reassigned for each rule in Execute. LayerIdentity writes the identity output here, and
        /// FindFeatureRelation reopens that output and may add the size field to it.
        /// </summary>
        private string _tempDataBase; //临时数据库
        /// <summary>
        /// Name of the double field that holds geodesic area in square meters. It is added only to
        /// polygon layers in a geographic coordinate system, and GetFetureSize then reads it
        /// instead of computing planar area.
        /// </summary>
        private string _shapeSizeField = "shapeSize"; //图形大小字段
        /// <summary>
        /// CheckIdentityResult compares the change-type value against this placeholder to decide
        /// which update-time values are accepted for a feature whose shape and attributes did not
        /// change.
        /// </summary>
        private string _defaultValue = "-"; //本底数据属性默认缺省值
        /// <summary>
        /// The expected change-type codes are compared as strings with the interpolated field
        /// value, so an integer field holding 0 formats as "0" and matches.
        /// </summary>
        private string _attributeChange = "0"; //变化类型属性变化值
        private string _shapeChange = "1"; //变化类型图形变化值
        private string _newborn = "2"; //变化类型新增值
        /// <summary>
        /// Update times are tested with string Contains, so any value that contains this substring,
        /// such as a longer date text, counts as a match.
        /// </summary>
        private string _gxzjValueByCurrent = "2023"; //图斑更新时间填写值（基于当前年份，图层为当前年份新增）
        private string _gxzjValueByLast22 = "2022"; //图斑更新时间填写值（基于上一年份，2023年没有变化）
        private string _gxzjValueByLast20 = "2022"; //图斑更新时间填写值（基于（之前年份），和2023以前相比没有变化）

        /// <summary>
        /// Execute iterates this object's DatasetObjects. Each dataset name serves both as the
        /// layer name inside the check data source and as the lookup key in the layer mapping file.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的图层", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, false, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// The only field VerifyLayerField requires. A layer without it is skipped entirely.
        /// </summary>
        [Parameter("更新时间字段", typeof(string), "常规设置", "更新时间字段名称", enumParameterType.Text, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue("GXSJ")]
        public string GXSJField { get; set; }

        /// <summary>
        /// When FindField returns -1 for this name, CheckIdentityResult skips every change-type
        /// test and applies only the looser update-time rule.
        /// </summary>
        [Parameter("变化类型字段", typeof(string), "常规设置", "变化类型字段名称，可以不存在（但字段不存在是时，要素几何和属性未发生变化更新时间可以是2023或2022）。", enumParameterType.Text, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue("ChangeType")]
        public string ChangeTypeField { get; set; }

        /// <summary>
        /// ParseCompareFields splits entries on ASCII or full-width semicolons and splits each pair
        /// on ASCII or full-width colons.
        /// </summary>
        [Parameter("对比字段", typeof(string), "常规设置", "需要进行属性对比的字段，为空时默认对比检查图层所有字段（图层未找到配置的字段不会对比该字段的属性）。格式：检查数据字段：本底数据字段；检查数据字段1：本底数据字段2；", enumParameterType.Text, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue("")]
        public string CompareField { get; set; }

        /// <summary>
        /// Ignored names are matched case-insensitively, while configured compare fields are looked
        /// up through FindField.
        /// </summary>
        [Parameter("忽略字段", typeof(string), "常规设置", "进行属性对比时需要忽略的字段，当对比字段与忽略字段同时存在是以忽略字段为准（更新时间、变化类型字段默认不进行对比检查），多个以分号分隔。格式：检查数据忽略字段1；检查数据忽略字段2", enumParameterType.Text, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue("FEATID")]
        public string IgnoreField { get; set; }

        /// <summary>
        /// AttributeCompare splits this on every call, and it always adds the empty string to the
        /// list, so a blank value on one side counts as a default value.
        /// </summary>
        [Parameter("检查数据对比字段缺省值", typeof(string), "常规设置", "检查图层对比字段可以填写的缺省值（多个，分号隔开不区分大小写，空值可以不填写），当检查数据和国土变更数据对比字段填写的都是缺省值时，则认为属性值一致。", enumParameterType.Text, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue("-；-9；-99；-999；-9999")]
        public string CheckDataDefaultValue { get; set; }

        [Parameter("本底数据对比字段缺省值", typeof(string), "常规设置", "本底数据图层对比字段可以填写的缺省值（多个，分号隔开不区分大小写，空值可以不填写），当检查数据和国土变更数据对比字段填写的都是缺省值时，则认为属性值一致。", enumParameterType.Text, CategoryDisplayOrder = 1, DisplayOrder = 7)]
        [ParameterDefaultValue("-；-9；-99；-999；-9999")]
        public string OriginDataDefaultValue { get; set; }

        /// <summary>
        /// Applied to polylines as the absolute difference between summed lengths. For polylines in
        /// a geographic coordinate system, the difference is first converted from decimal degrees
        /// to meters.
        /// </summary>
        [Parameter("几何变化长度容差", typeof(double), "常规设置", "当本底数据一个要素和现状要素相交时，两者认定为要素几何无变化的阈值（默认5米，对比变化前后长度的差值）。", enumParameterType.Text, CategoryDisplayOrder = 1, DisplayOrder = 8)]
        [ParameterDefaultValue(5d)]
        public double ShapeChangeLengthThreshold { get; set; }

        /// <summary>
        /// Applied to every non-polyline type. Points have a size of 0 on both sides, so their
        /// difference is 0 and never exceeds a non-negative threshold.
        /// </summary>
        [Parameter("几何变化面积容差", typeof(double), "常规设置", "当本底数据一个要素和现状要素相交时，两者认定为要素几何无变化的阈值（默认1平方米（地理坐标系测地线面积），对比几何变化部分的面积差值）。", enumParameterType.Text, CategoryDisplayOrder = 1, DisplayOrder = 9)]
        [ParameterDefaultValue(1d)]
        public double ShapeChangeAreaThreshold { get; set; }

        /// <summary>
        /// Execute looks in this folder for a "&lt;name&gt;.gdb" directory for each mapped
        /// background name.
        /// </summary>
        [Parameter("本底数据目录", typeof(string), "本底数据设置", "本底数据（国情监测、2022城市监测）存在的文件夹", enumParameterType.Folder, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        public string OriginDataFolder { get; set; }

        /// <summary>
        /// Looked up with the check data source's file name without extension. The first mapped
        /// name whose .gdb folder exists is used.
        /// </summary>
        [Parameter("本底数据名称映射文件", typeof(string), "本底数据设置", "检查数据名称和本底数据名称映射文件", enumParameterType.File, CategoryDisplayOrder = 3, DisplayOrder = 3)]
        [ParameterDefaultValue("*.json")]
        public string OriginDataMappingFile { get; set; }

        /// <summary>
        /// Looked up with each checked layer's name. Only the first mapped layer name is used.
        /// </summary>
        [Parameter("本底数据图层名称映文件", typeof(string), "本底数据设置", "检查数据图层名和本底数据图层名称映射文件，shp文件可不填", enumParameterType.File, CategoryDisplayOrder = 3, DisplayOrder = 4)]
        [ParameterDefaultValue("*.json")]
        public string OriginDataLayerMappingFile { get; set; }

        /// <summary>
        /// Keyed by check-data field name. For a listed field, AttributeCompare rounds both values
        /// to this many decimals, so LENGTH 12.3456 and 12.3459 both become 12.346 and count as
        /// equal.
        /// </summary>
        private Dictionary<string, int> FieldDecimalPlaces { get; set; } = new Dictionary<string, int>//字段小数几何大小所需要的进位位数
        {
            ["WIDTH"] = 1,
            ["AHEIGHT"] = 1,
            ["PAREA"] = 2,
            ["LENGTH"] = 3,
            ["MHEIGHT"] = 1,
            ["VOL"] = 2
        };

        /// <summary>
        /// 验证图层及其字段是否存在
        /// </summary>
        /// <param name="dataBasePath">数据目录</param>
        /// <param name="layer">图层</param>
        /// <param name="fields">字段</param>
        /// <param name="minProcess">最小进度</param>
        /// <returns></returns>
        private bool VerifyLayerField(string dataBasePath, string layer, List<string> fields, int minProcess)
        {
            // Returns true only when the layer opens, has every listed field and holds at least
            // one feature. Missing fields produce both a log entry and a record, while an empty
            // layer only logs a warning.
            try
            {
                using(ComReleaser comReleaser = new ComReleaser())
                {
                    IFeatureClass featureClass = OpenFeatureClass(dataBasePath, layer, minProcess);
                    if (featureClass == null) return false;
                    comReleaser.ManageLifetime(featureClass);

                    List<string> notFindFields = new List<string>();
                    foreach(string field in fields)
                    {
                        // FindField returns -1 when the name is absent, so any non-negative index
                        // means the field exists.
                        if (featureClass.FindField(field) > -1) continue; //字段存在
                        notFindFields.Add(field);
                    }

                    if (notFindFields.Count > 0)
                    {
                        Log(CurrentCheckDataSource,CurrentCheckRule,enumOperatorState.Info,enumMessageType.Error, $"图层[{layer}]未找到字段“{string.Join("、",notFindFields)}”。",minProcess);
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal,enumFaultType.None, $"图层[{layer}]未找到字段“{string.Join("、", notFindFields)}”。",0,null);
                        RecordCollection.Add(checkRecord);
                        return false;
                    }

                    // A null filter counts all features. An empty layer is skipped because there
                    // would be nothing to compare.
                    if (featureClass.FeatureCount(null) < 1)
                    {
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Warring, $"图层[{layer}]是空图层。",minProcess);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is turned into a record plus an error log, and the caller sees
                // false and skips the layer.
                string msg = $"图层、字段验证异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                RecordCollection.Add(checkRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 解析属性对比所需字段
        /// </summary>
        /// <param name="dataBasePath">数据库目录</param>
        /// <param name="layer">图层名称</param>
        /// <param name="originDataPath">本底数据目录</param>
        /// <param name="originDataLayer">本底数据图层名称</param>
        /// <param name="compareFieldStr">对比字段字符串</param>
        /// <param name="ignoreFieldStr">忽略字段字符串</param>
        /// <param name="minProcess">最小进度</param>
        /// <param name="compareFields">解析的对比字段</param>
        /// <returns></returns>
        private bool ParseCompareFields(string dataBasePath, string layer, string originDataPath, string originDataLayer, string compareFieldStr, string ignoreFieldStr, int minProcess, out Dictionary<string, string> compareFields)
        {
            // Assigned before the try block, so the finally block and the caller always receive a
            // dictionary, even on early returns.
            compareFields = new Dictionary<string, string>();
            Log(enumOperatorState.Info, enumMessageType.Info, $"开始解析图层[{layer}]的对比字段...", minProcess);
            // Both feature classes are opened only to look up field names. They are released when
            // the using block ends.
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IFeatureClass checkDataFeatureClass = OpenFeatureClass(dataBasePath, layer, minProcess);
                    comReleaser.ManageLifetime(checkDataFeatureClass);
                    if (checkDataFeatureClass == null) return false;

                    IFeatureClass originFeatureClass = OpenFeatureClass(originDataPath, originDataLayer, minProcess);
                    comReleaser.ManageLifetime(originFeatureClass);
                    if (originFeatureClass == null) return false;

                    //解析配置的对比字段
                    List<string> compareFieldsParse = (compareFieldStr ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    List<string> ignoreFieldsParse = (ignoreFieldStr ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // Automatic mode: every check field that is not required, is neither the
                    // update-time nor the change-type field, also exists in the background layer
                    // and is not ignored is compared with the background field of the same name.
                    if(compareFieldsParse.Count < 1) //如果没有配置对比字段，则检查调价中字段是本底数据字段则认为是对比字段
                    {
                        for (int i = 0; i < checkDataFeatureClass.Fields.FieldCount; i++)
                        {
                            // These two name tests use case-sensitive Equals, while the ignore
                            // test below is case-insensitive.
                            if (checkDataFeatureClass.Fields.Field[i].Required || checkDataFeatureClass.Fields.Field[i].Name.Equals(GXSJField ?? "") || checkDataFeatureClass.Fields.Field[i].Name.Equals(ChangeTypeField ?? "")) continue;

                            string checkFieldName = checkDataFeatureClass.Fields.Field[i].Name;
                            if (originFeatureClass.FindField(checkFieldName) < 0) continue;
                            if (ignoreFieldsParse.Contains(checkFieldName, StringComparer.OrdinalIgnoreCase)) continue;

                            compareFields.Add(checkFieldName, checkFieldName);
                        }
                        // Returns true here even if no field matched. The finally block still adds
                        // the warning record for an empty result.
                        return true;
                    }
                    //解析每一个配置的对比字段
                    foreach (string compareFieldStrItem in compareFieldsParse)
                    {
                        // For example "DLMC：DLMC_OLD" gives ["DLMC","DLMC_OLD"]. Empty pieces are
                        // removed, so "DLMC:" gives one piece and is reported as a format error.
                        string[] compareStr = compareFieldStrItem.Split(new string[] { "：", ":" }, StringSplitOptions.RemoveEmptyEntries);
                        if(compareStr.Length != 2)
                        {
                            // The message quotes the whole configured string, not just the bad
                            // entry, and parsing continues with the remaining entries.
                            string msg = $"参数对比字段“{compareFieldStr}”配置错误，无法对比该字段属性，格式应为：检查数据字段：本底数据字段；检查数据字段1：本底数据字段2。";
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                            RecordCollection.Add(checkRecord);
                            continue;
                        }

                        // A pair is dropped silently when either side is missing from its layer.
                        if(checkDataFeatureClass.FindField(compareStr[0]) < 0 || originFeatureClass.FindField(compareStr[1]) < 0) continue;  //如果配置字段在图层中找不到则忽略该字段
                        // The first pair for a check field wins, because a dictionary key cannot
                        // be added twice.
                        if (compareFields.ContainsKey(compareStr[0])) continue; //已包含该字段
                        if (ignoreFieldsParse.Contains(compareStr[0], StringComparer.OrdinalIgnoreCase)) continue; //如果配置的对比字段包含了忽略字段则忽略该对比字段

                        compareFields.Add(compareStr[0], compareStr[1]);
                    }
                    
                }
                
            }
            catch(Exception ex)
            {
                string msg = $"对比字段解析异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                RecordCollection.Add(checkRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                return false;
            }
            finally
            {
                // The finally block runs on every exit, including early returns after a failed
                // open and after the catch, so an empty result always produces a warning record as
                // well.
                if(compareFields.Count < 1)
                {
                    string msg = $"图层{layer}和{originDataLayer}属性对比字段为空。";
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                    RecordCollection.Add(checkRecord);
                    Log(enumOperatorState.Info, enumMessageType.Warring, msg, minProcess);
                }
            }
            // Only reached from the explicit-configuration path. It succeeds only when at least
            // one pair survived the checks above.
            return compareFields.Count > 0;
        }

        /// <summary>
        /// 进行图层的标识操作
        /// </summary>
        /// <param name="checkPath">检查数据库路径</param>
        /// <param name="checkLayer">检查图层</param>
        /// <param name="relatedPath">被标识数据库路径</param>
        /// <param name="relatedLayer">被标识图层</param>
        /// <param name="outPutLayer">输出标识图层</param>
        /// <param name="minProcess">最小进度</param>
        /// <param name="maxProcess">最大进度</param>
        /// <returns></returns>
        private bool LayerIdentity(string checkPath, string checkLayer, string relatedPath, string relatedLayer, out string outPutLayer, int minProcess, int maxProcess)
        {
            // The output name is set before the tool runs. Execute passes it on to
            // FindFeatureRelation as the identity layer inside `_tempDataBase`.
            outPutLayer = $"{checkLayer}_{relatedLayer}_identity";
            try
            {
                List<string> gpLogList = new List<string>();
                // Joins all attributes, so the output carries the FID_<layer> columns
                // FindFeatureRelation reads. Tool messages are buffered and logged as Info on
                // failure or Detail on success.
                if (!GpTool.Identity(checkPath, checkLayer, relatedPath, relatedLayer, EnumConnectAttribute.ALL, _tempDataBase, outPutLayer,
                    (m) => gpLogList.Add(m), -1d))
                {
                    gpLogList.ForEach(g => Log(enumOperatorState.Info, enumMessageType.Info, g, minProcess));
                    string msg = $"检查图层[{checkLayer}]与本底数据图层[{relatedLayer}]标识操作执行失败，详情请查看日志。";
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, maxProcess, 0);
                    RecordCollection.Add(checkRecord);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                    return false;
                }
                else gpLogList.ForEach(g => Log(enumOperatorState.Info, enumMessageType.Detail, g, minProcess));
                
            }
            catch (Exception ex)
            {
                string msg = $"检查图层[{checkLayer}]与本底数据图层[{relatedLayer}]标识操作异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, maxProcess, 0);
                RecordCollection.Add(checkRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 查找检查数据和本底数据是每个要素的关系
        /// </summary>
        /// <param name="checkLayer">检查图层名称</param>
        /// <param name="relatedDataPath">本底数据库路径</param>
        /// <param name="relatedLayer">本底数据图层</param>
        /// <param name="identityLayer">检查和本底数据标识图层</param>
        /// <param name="checkRelatedRelation">检查数据EXSI与本底数据EXSI字典</param>
        /// <param name="relatedCheckRelation">本底数据EXSI与检查EXSI字典</param>
        /// <param name="checkFeaturesArea">检查要素面积字典</param>
        /// <param name="relatedFeaturesArea">本底数据要素面积字典</param>
        /// <param name="minProcess">最小进度</param>
        /// <param name="maxProcess">最大进度</param>
        /// <returns></returns>
        private bool FindFeatureRelation(string checkLayer, string relatedDataPath, string relatedLayer, string identityLayer,
            out Dictionary<string, List<string>> checkRelatedRelation, out Dictionary<string, List<string>> relatedCheckRelation,
            out Dictionary<string, double> checkFeaturesArea, out Dictionary<string, double> relatedFeaturesArea, 
            int minProcess, int maxProcess)
        {
            // Splits the progress range into halves, or into thirds when geodesic area is
            // computed. For example, min 30 and max 40 give an interval of 10, with steps of 5 or
            // 3.
            int processInterval = maxProcess - minProcess;
            int processAverageValue = processInterval / 2;

            checkRelatedRelation = new Dictionary<string, List<string>>();
            relatedCheckRelation = new Dictionary<string, List<string>>();
            checkFeaturesArea = new Dictionary<string, double>();
            relatedFeaturesArea = new Dictionary<string, double>();
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    //标识图层
                    IFeatureClass identityFeatureClass = OpenFeatureClass(_tempDataBase, identityLayer, minProcess);
                    comReleaser.ManageLifetime(identityFeatureClass);
                    ISpatialReference identitySpatialReference = ((IGeoDataset)identityFeatureClass).SpatialReference;
                    comReleaser.ManageLifetime(identitySpatialReference);

                    //如果是地理坐标系，标识图层的面积重新计算
                    if (identitySpatialReference is IGeographicCoordinateSystem && identityFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        // In a geographic coordinate system a planar area would be in square
                        // degrees. Geodesic area in square meters is written into the size field
                        // so that the area threshold applies in meters.
                        processAverageValue = processInterval / 3;
                        Log(enumOperatorState.Info, enumMessageType.Info, $"检查图层[{checkLayer}]开始计算测地线面积...", minProcess);
                        // The field must exist before CalculateField can fill it. The calculation
                        // uses a Python expression over the shape's geodesic area in meters.
                        InsertField(identityFeatureClass, _shapeSizeField, esriFieldType.esriFieldTypeDouble);
                        List<string> gpLogList = new List<string>();
                        if (!GpTool.CalculateField(_tempDataBase, identityLayer, _shapeSizeField, @"!shape.geodesicArea@meters!",
                            (m) => gpLogList.Add(m), "PYTHON_9.3"))
                        {
                            gpLogList.ForEach(g => Log(enumOperatorState.Info, enumMessageType.Info, g, minProcess));
                            string msg = $"图层[{checkLayer}]检查测地线面积计算失败，详情请查看日志。";
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                            RecordCollection.Add(checkRecord);
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                            return false;
                        }
                        // Reopened after the geoprocessing tool changed the schema, so that
                        // FindField below can see the new size field.
                        identityFeatureClass = OpenFeatureClass(_tempDataBase, identityLayer, minProcess);
                        comReleaser.ManageLifetime(identityFeatureClass);

                        minProcess += processAverageValue;
                        Log(enumOperatorState.Info, enumMessageType.Info, $"检查图层[{checkLayer}]测地线面积计算完成！", minProcess);
                    }

                    // Identity names the source OID columns FID_<input name>. When both inputs
                    // share a name, the second input's column gets a "_1" suffix.
                    string checkLayerIdenKey = $"FID_{checkLayer}";
                    // For example, checking layer "ROAD" against background "ROAD" reads
                    // "FID_ROAD" and "FID_ROAD_1".
                    string relatedLayerTemp = relatedLayer.Equals(checkLayer) ? $"{relatedLayer}_1" : relatedLayer;
                    string relatedLayerIdenKey = $"FID_{relatedLayerTemp}";
                    int checkLayerIndex = identityFeatureClass.FindField(checkLayerIdenKey);
                    int relatedLayerIndex = identityFeatureClass.FindField(relatedLayerIdenKey);
                    int shapeSizeIndex = identityFeatureClass.FindField(_shapeSizeField);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    queryFilter.SubFields = $"{identityFeatureClass.OIDFieldName},{identityFeatureClass.ShapeFieldName},{checkLayerIdenKey},{relatedLayerIdenKey}";
                    // The size field is added to SubFields only when it exists, so layers in a
                    // projected coordinate system query just the OID, shape and FID columns.
                    queryFilter.SubFields = shapeSizeIndex > -1 ? $"{queryFilter.SubFields}, {_shapeSizeField}" : queryFilter.SubFields;
                    comReleaser.ManageLifetime(queryFilter);
                    // A non-recycling cursor gives each row its own feature object, which matches
                    // registering every feature with the ComReleaser.
                    IFeatureCursor featureCursor = identityFeatureClass.Search(queryFilter, false);
                    comReleaser.ManageLifetime(featureCursor);
                    IFeature identityFeature = null;
                    UnitConverter unitConverter = new UnitConverter();
                    comReleaser.ManageLifetime(unitConverter);
                    while ((identityFeature = featureCursor.NextFeature()) != null)
                    {
                        comReleaser.ManageLifetime(identityFeature);
                        //获取检查数据和本底数据要素的OID
                        string checkFeatureOID = $"{identityFeature.Value[checkLayerIndex]}";
                        string relatedFeatureOID = $"{identityFeature.Value[relatedLayerIndex]}";
                        // Identity writes -1 into the FID column of a piece with no overlapping
                        // background feature. A blank value is normalized to the same "-1".
                        relatedFeatureOID = string.IsNullOrWhiteSpace(relatedFeatureOID) ? "-1" : relatedFeatureOID;
                        //计算要素的大小
                        double fetureSize = GetFetureSize(identityFeature, identitySpatialReference, identityFeatureClass.ShapeType, shapeSizeIndex, identitySpatialReference, unitConverter);
                        //计算一个要素和多个要素相交时要素大小的和
                        if (checkFeaturesArea.ContainsKey(checkFeatureOID))
                        {
                            checkFeaturesArea[checkFeatureOID] = checkFeaturesArea[checkFeatureOID] + fetureSize;
                        }
                        else if (!"-1".Equals(checkFeatureOID))
                        {
                            checkFeaturesArea.Add(checkFeatureOID, fetureSize);
                        }

                        //检查图层和本底数据图层重叠关系（检查数据EXSI和本底数据EXSI集合）   FID为-1时是空值，是当前数据集OID不再集合中添加
                        if (!"-1".Equals(relatedFeatureOID) && checkRelatedRelation.ContainsKey(checkFeatureOID) && !checkRelatedRelation[checkFeatureOID].Contains(relatedFeatureOID))
                        {
                            // Pairs are only appended when not already listed. The else branch
                            // creates the list for a key the first time a real pair appears.
                            checkRelatedRelation[checkFeatureOID].Add(relatedFeatureOID);
                        }
                        else if (!"-1".Equals(checkFeatureOID) && !"-1".Equals(relatedFeatureOID) && !checkRelatedRelation.ContainsKey(checkFeatureOID))
                        {
                            // For example, check OID 5 overlapping background 8 and 9 ends as
                            // checkRelatedRelation["5"]=[8,9] and relatedCheckRelation["8"]=["5"],
                            // ["9"]=["5"].
                            checkRelatedRelation.Add(checkFeatureOID, new List<string>() { relatedFeatureOID });
                        }
                        //检查图层和本底数据图层重叠关系（本底EXSI和检查数据EXSI集合）    FID为-1时是空值，是当前数据集OID不再集合中添加
                        if (!"-1".Equals(checkFeatureOID) && relatedCheckRelation.ContainsKey(relatedFeatureOID) && !relatedCheckRelation[relatedFeatureOID].Contains(checkFeatureOID))
                        {
                            relatedCheckRelation[relatedFeatureOID].Add(checkFeatureOID);
                        }
                        else if (!"-1".Equals(checkFeatureOID) && !"-1".Equals(relatedFeatureOID) && !relatedCheckRelation.ContainsKey(relatedFeatureOID))
                        {
                            relatedCheckRelation.Add(relatedFeatureOID, new List<string>() { checkFeatureOID });
                        }
                    }

                    // Identity output is fully scanned at this point. The remaining share of
                    // progress covers background sizes.
                    minProcess += processAverageValue;
                    Log(enumOperatorState.Info, enumMessageType.Info, $"检查图层[{checkLayer}]开始计算对应的本底数据的要素大小...", minProcess);

                    //获取被标识图层要素的大小
                    if (identityFeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline && identityFeatureClass.ShapeType != esriGeometryType.esriGeometryPolygon) return true; //点类型数据忽略面积大小
                    // Background sizes are computed on a copy in the temporary folder, because
                    // GetFeatureClassShapeSize may add and fill a field in the dataset it opens.
                    // The copy is made only once per path.
                    string relatedDataPathTemp = $"{_tempFolder}{Path.GetFileName(relatedDataPath)}";
                    if(!File.Exists(relatedDataPathTemp) && !Directory.Exists(relatedDataPathTemp)) CopyDirectory(relatedDataPath, relatedDataPathTemp);
                    // Passing the identity layer's spatial reference projects background
                    // geometries into it when factory codes differ, so both size maps share units.
                    GetFeatureClassShapeSize(relatedDataPathTemp, relatedLayer, identitySpatialReference, out relatedFeaturesArea, minProcess);
                    
                }
            }
            catch (Exception ex)
            {
                string msg = $"检查图层[{checkLayer}]与本底数据图层[{relatedLayer}]要素关系查找异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, maxProcess, 0);
                RecordCollection.Add(checkRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查数据和本底数据相似面的判定和错误信息获取
        /// </summary>
        /// <param name="checkDataPath">检查图层数据集</param>
        /// <param name="checkLayer">检查图层</param>
        /// <param name="compareFields">对比字段</param>
        /// <param name="relatedDataPath">本底数据集</param>
        /// <param name="relatedLayer">本底数据图层</param>
        /// <param name="checkRelatedRelation">检查图层和本底图层关系字典</param>
        /// <param name="relatedCheckRelation">本底图层和检查图层关系字典</param>
        /// <param name="checkFeaturesArea">检查图层要素大小</param>
        /// <param name="relatedFeaturesArea">本底数据要素大小</param>
        /// <param name="errorInfos">检查数据与本底数据错误消息字典</param>
        /// <param name="minProcess">最小进度</param>
        /// <param name="maxProcess">最大进度</param>
        /// <returns></returns>
        private bool CheckIdentityResult(string checkDataPath, string checkLayer, Dictionary<string, string> compareFields,
            string relatedDataPath, string relatedLayer,
            Dictionary<string, List<string>> checkRelatedRelation, Dictionary<string, List<string>> relatedCheckRelation,
            Dictionary<string, double> checkFeaturesArea, Dictionary<string, double> relatedFeaturesArea,
            out Dictionary<string, List<ErrorInfo>> errorInfos, int minProcess, int maxProcess)
        {
            // Assigned before the try block, so callers always get a dictionary keyed by
            // check-feature OID string.
            errorInfos = new Dictionary<string, List<ErrorInfo>>();
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IFeatureClass checkFeatureClass = OpenFeatureClass(checkDataPath, checkLayer, minProcess);
                    comReleaser.ManageLifetime(checkFeatureClass);
                    ISpatialReference checkSpatialReference = ((IGeoDataset)checkFeatureClass).SpatialReference;
                    comReleaser.ManageLifetime(checkSpatialReference);
                    UnitConverter unitConverter = new UnitConverter();
                    comReleaser.ManageLifetime(unitConverter);

                    IFeatureClass relatedFeatureClass = OpenFeatureClass(relatedDataPath, relatedLayer, minProcess);
                    comReleaser.ManageLifetime(relatedFeatureClass);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);
                    // All background features are loaded into memory once so they can be looked up
                    // by OID string, matching the keys built from the identity FID columns.
                    List<IFeature> allRelatedFeature = relatedFeatureClass.QueryFeature(queryFilter, false).ToList();
                    Dictionary<string, IFeature> relatedFeatureRelation = allRelatedFeature.ToDictionary(v => $"{v.OID}", v => v);

                    //获取分割要素和非相似要素的关系 字典（key：检查图层要素OID，value：本底数据相似要素OID）
                    Dictionary<string, List<string>> fragmentationFeature = new Dictionary<string, List<string>>();

                    // Progress is split in two: one half for finding split groups and the other
                    // half for the per-feature check.
                    int intervalValue = (maxProcess - minProcess) / 2;
                    Log(enumOperatorState.Info, enumMessageType.Info, $"检查图层[{checkLayer}]开始查找分割图形要素...", minProcess);
                    //先查找分割图形要素
                    foreach (var keyValuePair in relatedCheckRelation.Where(v => v.Value.Count > 1))
                    {
                        // A background feature overlapped by several check features counts as
                        // split when their summed sizes match its size within the threshold. For
                        // example, background 100 against pieces 60.4 and 39.8 gives a difference
                        // of 0.2, which is within 1, so it is split.
                        string relatedFeatureOID = keyValuePair.Key;
                        // Point layers never get background sizes, so each background size is 0
                        // here.
                        double relatedFeatureArea = relatedFeaturesArea.TryGetValue(relatedFeatureOID, out double relatedAreaTemp) ? relatedAreaTemp : 0; //点类型数据未计算大小，按0处理
                        double areaByCheckTemp = 0;
                        // Reads check sizes by direct index. Every check OID in
                        // relatedCheckRelation also has an entry in checkFeaturesArea from the
                        // same identity scan.
                        keyValuePair.Value.ForEach(v => areaByCheckTemp += checkFeaturesArea[v]);
                        double shapeSameValue = Math.Abs(areaByCheckTemp - relatedFeatureArea);
                        if(checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline && checkSpatialReference is IGeographicCoordinateSystem)
                        {
                            // Polylines in a geographic coordinate system were measured in
                            // degrees. Polygon sizes in such a system are already geodesic meters,
                            // so they are not converted.
                            shapeSameValue = unitConverter.ConvertUnits(shapeSameValue, esriUnits.esriDecimalDegrees, esriUnits.esriMeters);
                        }
                        // Lines use the length threshold; every other shape type uses the area
                        // threshold.
                        bool isFragmentationFeature = checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline ? shapeSameValue <= ShapeChangeLengthThreshold : shapeSameValue <= ShapeChangeAreaThreshold;
                        if (!isFragmentationFeature) continue; //如果不是分割要素不保存其关系
                        fragmentationFeature.Add(keyValuePair.Key, keyValuePair.Value);
                    }

                    // From here on every check feature is visited once to build its error list.
                    minProcess += intervalValue;
                    Log(enumOperatorState.Info, enumMessageType.Info, $"检查图层[{checkLayer}]开始检查要素错误...", minProcess);

                    //遍历每一个检查数据要素，获取错误信息
                    IQueryFilter checkQueryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(checkQueryFilter);
                    IFeatureCursor featureCursor = checkFeatureClass.Search(checkQueryFilter, false);
                    comReleaser.ManageLifetime(featureCursor);
                    IFeature checkFeature = null;
                    // Either index can be -1. The update-time index is assumed to exist because
                    // VerifyLayerField already required that field.
                    int changTypeIndex = checkFeatureClass.FindField(ChangeTypeField);
                    int updataTimeIndex = checkFeatureClass.FindField(GXSJField);
                    while ((checkFeature = featureCursor.NextFeature()) != null)
                    {
                        comReleaser.ManageLifetime(checkFeature);
                        // Null means the layer has no change-type field, and every branch below
                        // then skips its change-type test.
                        string checkType = changTypeIndex > -1 ? $"{checkFeature.Value[changTypeIndex]}" : null;
                        // A null update time formats as an empty string, which contains none of
                        // the expected years.
                        string updateTime = $"{checkFeature.Value[updataTimeIndex]}";

                        //获取检查图层要素和本底数据相似（相交部分当做相似） 的本底数据要素
                        var fragmentationFeatureTemp = fragmentationFeature.Where(v => v.Value.Contains($"{checkFeature.OID}"));
                        IFeature relatedSimilarityFeature = null;
                        // A check feature inside a split group is compared with that group's
                        // background feature, skipping the shape test. If it belongs to several
                        // groups, the first one found is used.
                        if (fragmentationFeatureTemp.Count() > 0)
                        {
                            // The group key is a background OID string taken from the identity
                            // output, and relatedFeatureRelation holds every background feature.
                            relatedSimilarityFeature = relatedFeatureRelation[fragmentationFeatureTemp.First().Key];
                        }
                        else
                        {
                            //获取检查图层对应的本底图层                             
                            if (checkRelatedRelation.ContainsKey($"{checkFeature.OID}") && checkRelatedRelation[$"{checkFeature.OID}"].Count >= 1)
                            {
                                // Points take the first overlapping background feature without any
                                // size test.
                                if(checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                                {
                                    List<string> relatedMinIDs = checkRelatedRelation[$"{checkFeature.OID}"];
                                    relatedSimilarityFeature = relatedFeatureRelation[relatedMinIDs[0]];
                                }
                                else
                                {
                                    // The check feature's total size is compared with the summed
                                    // sizes of all background features it overlaps.
                                    List<string> relatedIDs = checkRelatedRelation[$"{checkFeature.OID}"];
                                    double areaByRelated = 0;
                                    // relatedFeaturesArea must hold every overlapping background
                                    // OID. It is filled from the same background layer for line
                                    // and polygon types.
                                    relatedIDs.ForEach(v => areaByRelated += relatedFeaturesArea[v]);
                                    List<string> relatedMinIDs = new List<string>(relatedIDs);
                                    double areaByCheck = checkFeaturesArea[$"{checkFeature.OID}"];
                                    // For example, check size 200 against backgrounds 150 and 48
                                    // gives 198, a difference of 2, which exceeds an area
                                    // threshold of 1.
                                    double shapeSameValue = Math.Abs(areaByCheck - areaByRelated);
                                    if (checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline && checkSpatialReference is IGeographicCoordinateSystem)
                                    {
                                        shapeSameValue = unitConverter.ConvertUnits(shapeSameValue, esriUnits.esriDecimalDegrees, esriUnits.esriMeters);
                                    }

                                    bool isSimilarity = checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline ? shapeSameValue <= ShapeChangeLengthThreshold : shapeSameValue <= ShapeChangeAreaThreshold;
                                    //检查图层为多边形时，两个要素可能存在从属关系，当本底图层与检查图层一对一相交时，相差面积达不到阈值，但是本底图层要素有多个时，记录本次关系为最能表现该要素相似关系的
                                    if (!isSimilarity && relatedIDs.Count > 1)
                                    {
                                        // Falls back to one-to-one matching. Continuing the
                                        // example, |200-150|=50 and |200-48|=152 both fail, so no
                                        // single background feature matches.
                                        foreach (string checkItem in relatedIDs)
                                        {
                                            areaByRelated = relatedFeaturesArea[checkItem];
                                            relatedMinIDs = new List<string>() { checkItem };
                                            shapeSameValue = Math.Abs(areaByCheck - areaByRelated);
                                            if (checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline && checkSpatialReference is IGeographicCoordinateSystem)
                                            {
                                                shapeSameValue = unitConverter.ConvertUnits(shapeSameValue, esriUnits.esriDecimalDegrees, esriUnits.esriMeters);
                                            }

                                            isSimilarity = checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline ? shapeSameValue <= ShapeChangeLengthThreshold : shapeSameValue <= ShapeChangeAreaThreshold;
                                            if (isSimilarity) break;
                                        }

                                        // When no single match passes, the first overlapping
                                        // background ID is kept only for the message, and the
                                        // feature is treated as shape-changed.
                                        if (!isSimilarity)
                                        {
                                            // The rounded size difference reported in the message
                                            // is the one from the last candidate tried.
                                            relatedMinIDs = new List<string>() { relatedIDs[0] };
                                        }
                                    }
                                    //如果图形发生了变化
                                    if (!isSimilarity)
                                    {
                                        // Shape-changed features must carry the shape-change code.
                                        // The background ID recorded in the ErrorInfo is the first
                                        // overlapping ID, while the message lists relatedMinIDs.
                                        if (changTypeIndex > -1 && !_shapeChange.Equals(checkType))
                                        {
                                            string msg = $"图层[{checkLayer}]要素{checkFeature.OID}变化类型字段[{ChangeTypeField}={checkType}]填写错误，应为“{_shapeChange}”（与本底图层{relatedLayer}要素{string.Join(",", relatedMinIDs)}相比图形发生了变化({Math.Round(shapeSameValue, 2)})）。";
                                            // ErrorInfos.AddErrorInfo groups entries under the
                                            // check OID. A feature can collect both a change-type
                                            // and an update-time error.
                                            ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.ShapeChange, msg, new List<string>() { checkRelatedRelation[$"{checkFeature.OID}"][0] ?? "" }, null));
                                        }
                                        // Any changed or new feature must have an update time
                                        // containing the current-year value.
                                        if (!updateTime.Contains(_gxzjValueByCurrent))
                                        {
                                            string msg = $"图层[{checkLayer}]要素{checkFeature.OID}更新时间字段[{GXSJField}={updateTime}]填写错误，应包含“{_gxzjValueByCurrent}”（与本底图层{relatedLayer}要素{string.Join(",", relatedMinIDs)}相比图形发生了变化({Math.Round(shapeSameValue, 2)})）。";
                                            ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.ShapeChange, msg, new List<string>() { checkRelatedRelation[$"{checkFeature.OID}"][0] ?? "" }, null));
                                        }

                                        // Shape-changed features skip the attribute comparison
                                        // below.
                                        continue;
                                    }

                                    // Similar features go on to the attribute comparison against
                                    // the single best background feature.
                                    relatedSimilarityFeature = relatedFeatureRelation[relatedMinIDs[0]];
                                }
                                
                            }
                            //检查数据图层要素为新增要素
                            else
                            {
                                // No overlap with any background feature means the feature is
                                // treated as new.
                                if (changTypeIndex > -1 && !_newborn.Equals(checkType))
                                {
                                    string msg = $"图层[{checkLayer}]要素{checkFeature.OID}变化类型字段[{ChangeTypeField}={checkType}]填写错误，应为“{_newborn}”（图层为新增要素）。";
                                    ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.Newborn, msg, new List<string>(), null));
                                }
                                // New features have no related background OIDs, so their ErrorInfo
                                // carries an empty list.
                                if (!updateTime.Contains(_gxzjValueByCurrent))
                                {
                                    string msg = $"图层[{checkLayer}]要素{checkFeature.OID}更新时间字段[{GXSJField}={updateTime}]填写错误，应包含“{_gxzjValueByCurrent}”（图层为2023新增要素）。";
                                    ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.Newborn, msg, new List<string>(), null));
                                }
                                continue;
                            }
                            
                        }

                        //对比相交要素的属性（图形发生变化时，取最小的本底数据要素）
                        bool differenceAttribute = AttributeCompare(checkFeature, relatedSimilarityFeature, compareFields, out List<string> attributeDiff);
                        // AttributeCompare returns true when at least one compared field differs,
                        // and it fills attributeDiff with those check-field names.
                        if (differenceAttribute)
                        {
                            // Attribute changes expect the attribute-change code.
                            if (changTypeIndex > -1 && !_attributeChange.Equals(checkType))
                            {
                                string msg = $"图层[{checkLayer}]要素{checkFeature.OID}变化类型字段[{ChangeTypeField}={checkType}]填写错误，应为“{_attributeChange}”（与本底图层{relatedLayer}要素{relatedSimilarityFeature.OID}相比属性[{string.Join("、", attributeDiff)}]发生变化）。";
                                ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.AttributeChange, msg, new List<string>() { $"{relatedSimilarityFeature.OID}" }, attributeDiff));
                            }
                            // A feature with a changed attribute must also carry the current-year
                            // value in its update time.
                            if (!updateTime.Contains(_gxzjValueByCurrent))
                            {
                                string msg = $"图层[{checkLayer}]要素{checkFeature.OID}更新时间字段[{GXSJField}={updateTime}]填写错误，应包含“{_gxzjValueByCurrent}”（与本底图层{relatedLayer}要素{relatedSimilarityFeature.OID}相比属性[{string.Join("、", attributeDiff)}]发生变化）。";
                                ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.AttributeChange, msg, new List<string>() { $"{relatedSimilarityFeature.OID}" }, attributeDiff));
                            }
                        }
                        //属性没有变化时，变化类型填写为非0时，认为是错误的
                        else if (changTypeIndex > -1 && !differenceAttribute)
                        {
                            // When the change-type field exists and attributes match: if the
                            // change type equals the "-" placeholder, the update time may contain
                            // any accepted year. Any other change type needs the value in
                            // _gxzjValueByLast22, so type "1" with "2023-05" is reported.
                            if (_defaultValue.Equals(checkType) && !updateTime.Contains(_gxzjValueByCurrent) && !updateTime.Contains(_gxzjValueByLast22) && !updateTime.Contains(_gxzjValueByLast20)) //属性未变化 且 变化类型为0时 更新时间为2023或2022时 则是正确的
                            {
                                string msg = $"图层[{checkLayer}]要素{checkFeature.OID}更新时间字段[{GXSJField}={updateTime}]填写错误，应包含“{_gxzjValueByCurrent}”或“{_gxzjValueByLast22}”或“{_gxzjValueByLast20}”（与本底图层{relatedLayer}要素{relatedSimilarityFeature.OID}相比图形及属性未发生变化）。";
                                ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.NotChange, msg, new List<string>() { $"{relatedSimilarityFeature.OID}" }, null));
                            }
                            // This branch is independent of the previous one, so for the
                            // placeholder only the first rule applies, and for every other value
                            // only this rule applies.
                            if (!_defaultValue.Equals(checkType) && !updateTime.Contains(_gxzjValueByLast22)) //属性未变化 且 变化类型非0时 更新时间为2022时 则是正确的
                            {
                                string msg = $"图层[{checkLayer}]要素{checkFeature.OID}更新时间字段[{GXSJField}={updateTime}]填写错误，应包含“{_gxzjValueByLast22}”（[{ChangeTypeField}={checkType}]与本底图层{relatedLayer}要素{relatedSimilarityFeature.OID}相比图形及属性未发生变化）。";
                                ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.NotChange, msg, new List<string>() { $"{relatedSimilarityFeature.OID}" }, null));
                            }
                        }
                        //属性没有变化且没有变化类型字段时
                        else if (changTypeIndex < 0 && !differenceAttribute)
                        {
                            // Without a change-type field, an unchanged feature only needs an
                            // update time containing one of the accepted year values.
                            if (!updateTime.Contains(_gxzjValueByCurrent) && !updateTime.Contains(_gxzjValueByLast22) && !updateTime.Contains(_gxzjValueByLast20))
                            {
                                string msg = $"图层[{checkLayer}]要素{checkFeature.OID}更新时间字段[{GXSJField}={updateTime}]填写错误，应包含“{_gxzjValueByCurrent}”或“{_gxzjValueByLast22}”或“{_gxzjValueByLast20}”（与本底图层{relatedLayer}要素{relatedSimilarityFeature.OID}相比图形及属性未发生变化）。";
                                ErrorInfos.AddErrorInfo(errorInfos, new ErrorInfo($"{checkFeature.OID}", checkType, EnumErrorType.NotChange, msg, new List<string>() { $"{relatedSimilarityFeature.OID}" }, null));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = $"检查图层[{checkLayer}]获取错误要素异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, maxProcess, 0);
                RecordCollection.Add(checkRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查意见输出
        /// </summary>
        /// <param name="checkDataBasePath">检查数据集</param>
        /// <param name="checkLayer">检查图层</param>
        /// <param name="originLayer">本底数据图层</param>
        /// <param name="errorInfos">错误信息</param>
        /// <param name="minProcess">最小进度</param>
        private void OutErrorInfo(string checkDataBasePath, string checkLayer, string originLayer, Dictionary<string, List<ErrorInfo>> errorInfos, int minProcess)
        {
            //选择并遍历每一个要素，根据要素判断是否需要输出错误意见
            try
            {
                // Only features with collected errors become Error records, each placed at a point
                // derived from the feature's own geometry.
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // Reads the original check layer, not the identity output, so the records
                    // point at the original geometries.
                    IFeatureClass featureClass = OpenFeatureClass(checkDataBasePath, checkLayer, minProcess);
                    // Throws into the catch below, which turns the failure into a Normal record
                    // and a log entry.
                    if (featureClass == null) throw new Exception($"检查数据图层{checkLayer}打开失败");
                    comReleaser.ManageLifetime(featureClass);

                    //遍历要素，根据要素是否需要输出检查意见。
                    IFeatureCursor iFeatureCursor = featureClass.Search(new QueryFilterClass(), true);
                    comReleaser.ManageLifetime(iFeatureCursor);
                    IFeature feature = null;
                    // The cursor is recycling, which is enough here because each feature's
                    // ShapeCopy is taken before the cursor moves on.
                    while ((feature = iFeatureCursor.NextFeature()) != null)
                    {
                        comReleaser.ManageLifetime(feature);
                        //如果没有错误或没有图形,则继续
                        if (!(errorInfos.ContainsKey($"{feature.OID}") && errorInfos[$"{feature.OID}"].Count >= 1 && feature.ShapeCopy != null) || feature.Shape.IsEmpty) continue;

                        // Every error record of a feature shares this one point.
                        IPoint point = GetGeometryCenter(feature.ShapeCopy);

                        foreach (var errorInfo in errorInfos[$"{feature.OID}"])
                        {

                            // Record type Error marks real findings, while processing problems
                            // elsewhere use Normal.
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errorInfo.ErrorMsg, 0, point);
                            RecordCollection.Add(checkRecord);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = $"检查意见输出异常，原因：{ex.Message}，位置：{ex.StackTrace}。";
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                RecordCollection.Add(checkRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
            }
        }

        /// <summary>
        /// 打开图层返回图层要素集
        /// </summary>
        /// <param name="dataBasePath">数据库路径</param>
        /// <param name="layer">图层名</param>
        /// <param name="minProcess">最小进度</param>
        /// <returns>图层要素集</returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess)
        {
            // Workspace and factory are released when the block ends. The returned feature class
            // is not registered here, so callers manage its lifetime.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Obtains a factory for the given path, which can be the check data source, the
                // background .gdb, the temporary .gdb or its copy.
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                IWorkspace workspace = workspaceFactory.OpenWorkspace(dataBasePath);
                IFeatureWorkspace featureWorkspace = workspace as IFeatureWorkspace;
                // A path whose workspace is not a feature workspace is logged and recorded, and
                // then returns null.
                if (featureWorkspace == null)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, $"数据[{dataBasePath}]打开失败！", minProcess);
                    CheckRecord errorOpenData = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, $"数据[{dataBasePath}]打开失败！", 0);
                    RecordCollection.Add(errorOpenData);
                    return null;
                }
                comReleaser.ManageLifetime(workspace);
                comReleaser.ManageLifetime(workspaceFactory);
                comReleaser.ManageLifetime(featureWorkspace);
                // Checking existence first turns a missing layer into a record and a null result
                // instead of an exception from OpenFeatureClass.
                if (!workspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass)) //图层检查
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, $"数据[{dataBasePath}]中未找到图层[{layer}]。", minProcess);
                    CheckRecord errorOpenData = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, $"数据[{dataBasePath}]中未找到图层[{layer}]。", 0);
                    RecordCollection.Add(errorOpenData);
                    return null;
                }

                IFeatureClass featureClass = featureWorkspace.OpenFeatureClass(layer);
                return featureClass;
            }
        }

        /// <summary>
        /// 复制文件夹及文件
        /// </summary>
        /// <param name="sourceDirPath">源文件路径</param>
        /// <param name="saveDirPath">目标文件路径</param>
        public static void CopyDirectory(string sourceDirPath, string saveDirPath)
        {

            // Copies recursively. Files already at the destination are kept, so repeated calls
            // only fill in missing files.
            if (!Directory.Exists(saveDirPath))
            {
                Directory.CreateDirectory(saveDirPath);
            }
            //得到原文件根目录下的所有文件
            string[] files = Directory.GetFiles(sourceDirPath);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string dest = saveDirPath + "\\" + name;
                // An existing destination file is skipped, even though File.Copy below is called
                // with overwrite set.
                if (File.Exists(dest))
                {
                    continue;
                }
                File.Copy(file, dest, true);//复制文件

            }
            //得到原文件根目录下的所有文件夹
            string[] folders = Directory.GetDirectories(sourceDirPath);
            // Subfolders are walked recursively, which is needed because a file geodatabase is
            // itself a folder.
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string dest = saveDirPath + "\\" + name;
                CopyDirectory(folder, dest);//构建目标路径,递归复制文件
            }
        }

        /// <summary>
        /// 新增字段
        /// </summary>
        /// <param name="featureClass">图层要素集</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="fieldType">字段类型</param>
        public static void InsertField(IFeatureClass featureClass, string fieldName, esriFieldType fieldType, string fieldAliasName = "")
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // The field is nullable, so existing rows hold null until CalculateField fills
                // them.
                IFieldEdit shapSizeField = new FieldClass();
                comReleaser.ManageLifetime(shapSizeField);
                shapSizeField.Name_2 = fieldName;
                shapSizeField.AliasName_2 = fieldAliasName;
                shapSizeField.Type_2 = fieldType;
                shapSizeField.IsNullable_2 = true;
                shapSizeField.Editable_2 = true;
                featureClass.AddField(shapSizeField);
            }
        }

        /// <summary>
        /// 获取要素大小
        /// </summary>
        /// <param name="dataBasePath">数据库路径</param>
        /// <param name="layerName">图层</param>
        /// <param name="spatialReferenceByOther">被计算的要素图层的坐标系</param>
        /// <param name="featuresArea">面积字典（key：要素OID；value：要素大小）</param>
        /// <param name="minProcess">最小进度</param>
        /// <returns>检查结果</returns>
        private bool GetFeatureClassShapeSize(string dataBasePath, string layerName, ISpatialReference spatialReferenceByOther, out Dictionary<string, double> featuresArea, int minProcess)
        {
            // A point layer returns an empty dictionary, which callers handle by treating
            // background sizes as 0.
            featuresArea = new Dictionary<string, double>();
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IFeatureClass featureClass = OpenFeatureClass(dataBasePath, layerName, minProcess);
                comReleaser.ManageLifetime(featureClass);

                // Only lines and polygons have a measurable size.
                if (featureClass.ShapeType != esriGeometryType.esriGeometryPolyline && featureClass.ShapeType != esriGeometryType.esriGeometryPolygon) return true; //点类型数据忽略面积大小

                ISpatialReference spatialReference = ((IGeoDataset)featureClass).SpatialReference;
                comReleaser.ManageLifetime(spatialReference);

                //如果图层坐标系是geographic需要先计算各要素的大小
                if (spatialReference is IGeographicCoordinateSystem && featureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                {
                    // Mirrors the geodesic branch in FindFeatureRelation and writes the field into
                    // this dataset, which FindFeatureRelation passes in as a temporary copy.
                    InsertField(featureClass, _shapeSizeField, esriFieldType.esriFieldTypeDouble);
                    List<string> gpLogList = new List<string>();
                    if (!GpTool.CalculateField(dataBasePath, layerName, _shapeSizeField, @"!shape.geodesicArea@meters!",
                        (m) => gpLogList.Add(m), "PYTHON_9.3"))
                    {
                        gpLogList.ForEach(g => Log(enumOperatorState.Info, enumMessageType.Info, g, minProcess));
                        string msg = $"本底数据检查测地线面积计算失败，详情请查看日志。";
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                        RecordCollection.Add(checkRecord);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, minProcess);
                        return false;
                    }
                    // Reopened so FindField sees the field just added by the geoprocessing tool.
                    featureClass = OpenFeatureClass(dataBasePath, layerName, minProcess);
                    comReleaser.ManageLifetime(featureClass);
                }

                int shapeSizeIndex = featureClass.FindField(_shapeSizeField);
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.SubFields = $"{featureClass.OIDFieldName},{featureClass.ShapeFieldName}";
                // The size column is queried only when present. Otherwise GetFetureSize computes
                // size from the shape.
                queryFilter.SubFields = shapeSizeIndex > -1 ? $"{queryFilter.SubFields}, {_shapeSizeField}" : queryFilter.SubFields;
                comReleaser.ManageLifetime(queryFilter);
                IFeatureCursor featureCursor = featureClass.Search(queryFilter, false);
                comReleaser.ManageLifetime(featureCursor);
                IFeature feature = null;
                IUnitConverter unitConverter = new UnitConverterClass();
                comReleaser.ManageLifetime(unitConverter);
                // Each feature is stored under its OID string, so keys match the FID values read
                // from the identity output.
                while ((feature = featureCursor.NextFeature()) != null)
                {
                    comReleaser.ManageLifetime(feature);

                    // The other layer's spatial reference is passed so sizes are measured in the
                    // same coordinate system as the identity output.
                    double fetureSize = GetFetureSize(feature, spatialReference, featureClass.ShapeType, shapeSizeIndex, spatialReferenceByOther, unitConverter);
                    featuresArea.Add($"{feature.OID}", fetureSize); //计算要素大小，并保存要素的OID和大小

                }
            }
            return true;
        }

        /// <summary>
        /// 获取要素大小
        /// </summary>
        /// <param name="feature">要素</param>
        /// <param name="spatialReference">要素所在图层坐标系</param>
        /// <param name="featureType">要素几何类型</param>
        /// <param name="shapeSizeIndex">要素大小字段下标</param>
        /// <param name="spatialReferenceByOther">被计算的要素图层的坐标系</param>
        /// <param name="unitConverter">单位转换工具</param>
        /// <returns>要素大小</returns>
        private double GetFetureSize(IFeature feature, ISpatialReference spatialReference, esriGeometryType featureType, int shapeSizeIndex, ISpatialReference spatialReferenceByOther, IUnitConverter unitConverter)
        {
            // Returns a size in the units of the target coordinate system: square meters from the
            // size field for geographic polygons, otherwise planar area or length.
            using(ComReleaser comReleaser = new ComReleaser())
            {
                // Points and other types have size 0.
                if (featureType != esriGeometryType.esriGeometryPolyline && featureType != esriGeometryType.esriGeometryPolygon) return 0;
                if (spatialReference is IGeographicCoordinateSystem && featureType == esriGeometryType.esriGeometryPolygon)
                {
                    // Geographic polygons read the precomputed geodesic area. A missing field
                    // gives 0, and the cast expects a stored double.
                    return shapeSizeIndex < 0 ? 0 : (double)feature.Value[shapeSizeIndex];
                }

                // ShapeCopy is used so projecting below does not change the feature's own shape.
                IGeometry geometry = feature.ShapeCopy;
                comReleaser.ManageLifetime(geometry);
                // A null or empty geometry has size 0.
                if (geometry == null || geometry.IsEmpty) return 0;
                // Projects only when factory codes differ. Lengths of geographic polylines
                // therefore stay in degrees and are converted later in CheckIdentityResult.
                if (!spatialReference.FactoryCode.Equals(spatialReferenceByOther.FactoryCode)) geometry.Project(spatialReferenceByOther);

                // Polygons report planar area through IArea.
                if (featureType == esriGeometryType.esriGeometryPolygon)
                {
                    IArea area = geometry as IArea;
                    if (area != null)
                    {
                        comReleaser.ManageLifetime(area);
                        return area.Area;
                    }
                }

                // Polylines report their length.
                if (featureType == esriGeometryType.esriGeometryPolyline)
                {
                    IPolyline polyline = geometry as IPolyline;
                    if (polyline == null) return 0;
                    comReleaser.ManageLifetime(polyline);
                    return polyline.Length;
                } 

                // Reached only when the geometry cannot be cast to the expected interface.
                return 0;
            }
        }

        /// <summary>
        /// 对比两个要素对应字段属性是否相同
        /// </summary>
        /// <param name="checkFeature">检查要素</param>
        /// <param name="originFeature">本底数据要素</param>
        /// <param name="compareFields">对比字段（key：检查数据字段；value：本底数据对应的字段）</param>
        /// <param name="attributeDiff">属性对比无法值不同的字段</param>
        /// <returns></returns>
        private bool AttributeCompare(IFeature checkFeature, IFeature originFeature, Dictionary<string, string> compareFields, out List<string> attributeDiff)
        {
            //缺省值设置
            List<string> checkDataDefaultValues = (CheckDataDefaultValue ?? "").Split(new string[] {"；",";"}, StringSplitOptions.RemoveEmptyEntries).ToList(); //国土变更数据默认值集合
            // The empty string is added, so an empty or null value on either side counts as a
            // default.
            checkDataDefaultValues.Add("");
            // Parsed on every call, once per check feature, from the current parameter value.
            List<string> originDataDefaultValues = (OriginDataDefaultValue ?? "").Split(new string[] { "；", ";" }, StringSplitOptions.RemoveEmptyEntries).ToList(); //本底数据默认值集合
            originDataDefaultValues.Add("");
            attributeDiff = new List<string>();
            //对比指定字段
            foreach (var compareField in compareFields)
            {
                // Both indexes come from the configured pair, checked to exist by
                // ParseCompareFields.
                int changeDateFeatureFiledIndex = checkFeature.Fields.FindField(compareField.Key); //查找字段下标
                int originDataFeatureFiledIndex = originFeature.Fields.FindField(compareField.Value);
                // When both arguments are the same feature, the background column is taken as the
                // "_1" copy created for a repeated name.
                originDataFeatureFiledIndex = checkFeature == originFeature ? originFeature.Fields.FindField(compareField.Key.Equals(compareField.Value) ? $"{compareField.Value}_1" : compareField.Value) : originDataFeatureFiledIndex;//当要素相同时 则获取第二个字段下标

                // Interpolation turns null into an empty string. Trimming makes values that differ
                // only in surrounding spaces compare equal.
                string changeDataAttribute = $"{checkFeature.Value[changeDateFeatureFiledIndex]}".Trim(); //获取属性值
                string originDataAttribute = $"{originFeature.Value[originDataFeatureFiledIndex]}".Trim();
                // Plain string equality is the result for any non-numeric check value.
                bool attributeSame = changeDataAttribute.Equals(originDataAttribute); //判断两个属性值是否相同
                //属性值都是数值时 根据变化时的属性小数点后的位数对初始属性值进行进位 再对比
                if (!string.IsNullOrWhiteSpace(changeDataAttribute) && double.TryParse(changeDataAttribute, out double result))
                {
                    // A numeric check value against a non-numeric background value counts as
                    // different, unless both turn out to be defaults below.
                    if (!double.TryParse(originDataAttribute, out double originValue))
                    {
                        attributeSame = false;
                    }
                    else
                    {
                        // Counts the digits after the first dot in the check text. For example,
                        // "3.500" gives 3 and "7" gives 0.
                        int digit = changeDataAttribute.Contains(".") ? changeDataAttribute.Substring(changeDataAttribute.IndexOf(".") + 1).Length : 0;
                        // Fields listed in FieldDecimalPlaces use their fixed precision. Otherwise
                        // the background value is rounded to the check value's written precision.
                        double originDataValue = FieldDecimalPlaces.ContainsKey(compareField.Key) ? Math.Round(originValue, FieldDecimalPlaces[compareField.Key]) : Math.Round(originValue, digit);
                        // The check value is rounded only for listed fields. For other fields it
                        // already has the precision it was written with.
                        result = FieldDecimalPlaces.ContainsKey(compareField.Key) ? Math.Round(result, FieldDecimalPlaces[compareField.Key]) : result;
                        // A small tolerance absorbs binary rounding noise left after Math.Round.
                        attributeSame = Math.Abs(result - originDataValue) < 0.000001;
                    }
                }
                //属性相同
                if (attributeSame) continue;
                //属性值都是默认值时 也认为属性值相同
                if (checkDataDefaultValues.Contains(changeDataAttribute) && originDataDefaultValues.Contains(originDataAttribute)) continue;

                attributeDiff.Add(compareField.Key);
            }

            // Returns true when any field differs, which is the opposite of "same".
            return attributeDiff.Count > 0;
        }

        /// <summary>
        /// 获取图形中心点
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // Points return themselves, lines their midpoint and polygons their label point. Any
            // other type keeps this empty point.
            IPoint center = new PointClass();
            if (geometry is IPoint point)
            {
                center = point;
            }
            else if (geometry is IPolyline polyline)
            {
                // The point at half the line's length, measured along the line, becomes the record
                // location.
                double length = polyline.Length; // 创建结果点对象
                // Fills the pre-created center point in place.
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, center); // 执行QueryPoint方法
            }
            else if (geometry is IPolygon polygon)
            {
                var area = polygon as IArea;
                if (area != null)
                {
                    try
                    {
                        // The label point lies inside the polygon. If reading it throws, the empty
                        // point created above is kept.
                        center = area.LabelPoint;
                    }
                    catch
                    {

                    }
                }
            }
            var result = center;
            // Guards against a null label point by returning a point at 0,0.
            if (center == null)
            {
                result = new PointClass();
                result.X = 0;
                result.Y = 0;
            }

            return result;
        }

        /// <summary>
        /// 输出检查意见表
        /// </summary>
        private void OutMsg()
        {
            // Adds a placeholder record when there are no records, so an empty result is still
            // written out.
            if (RecordCollection.RecordCount == 0)
            {
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OutputMsg, enumFaultType.None, "没有错误。", 0);
                RecordCollection.Add(record);
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Info,
                $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
            // All records collected for the current rule are written together.
            CheckRecordWriter.Write(RecordCollection);
            // Clearing here means the next rule starts with no records from this one.
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.Info,
                "完成" + CurrentCheckRule.Name + "的执行。", 100);
        }

        /// <summary>
        /// 检查规则参数
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Accepts every rule. Parameter problems surface later, when ParseRuleParameter runs
            // inside Execute.
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// shp矢量库“变化时间逻辑一致性”检查
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="allCheckDataSources"></param>
        /// <param name="ruleCollection"></param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Records are cleared once before the rule loop. After that, OutMsg clears them at the
            // end of each rule.
            base.RecordCollection.Clear();
            foreach (var rule in ruleCollection)
            {
                // The current source and rule are set before any step runs, because every Log and
                // CheckRecord call below reads them.
                CurrentCheckDataSource = checkDataSource;
                CurrentCheckRule = rule;
                Log(enumOperatorState.Info, enumMessageType.Info, "开始执行" + rule.Name + "...", 0);
                // A fresh .gdb name per rule inside the shared temporary folder, which the
                // previous rule's finally block deleted.
                _tempDataBase = $"{_tempFolder}{Guid.NewGuid():N}.gdb";
                try
                {
                    //参数解析
                    Log(enumOperatorState.Info, enumMessageType.Info, $"开始执行解析规则参数...", 1);
                    // Fills the parameter properties of this operator from the rule. On failure,
                    // continue still runs the finally block.
                    if (!ParseRuleParameter(rule, out string errorMsg))
                    {
                        Log(enumOperatorState.Error, enumMessageType.Error, "规则参数解析失败，原因:" + errorMsg, 80);
                        // Continue inside try still runs finally, so OutMsg and cleanup happen for
                        // every rule.
                        continue;
                    }

                    //非空判定
                    Log(enumOperatorState.Info, enumMessageType.Info, $"开始执行解析本底数据...", 5);
                    // The mapping is looked up with the check source's file name without
                    // extension.
                    List<string> originDataMappingNames = OutterDataParseTool.GetOutterMappingName(OriginDataMappingFile, Path.GetFileNameWithoutExtension(checkDataSource.FullPath));
                    if (originDataMappingNames == null || originDataMappingNames.Count < 1)
                    {
                        string msg = $"未在映射文件中找到数据[{Path.GetFileNameWithoutExtension(checkDataSource.FullPath)}]对应的本底数据名称！";
                        Log(enumOperatorState.Info, enumMessageType.Warring, msg, 80);
                        CheckRecord checkRecord1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                        RecordCollection.Add(checkRecord1);
                        continue;
                    }
                    // Picks the first mapped name whose .gdb folder exists in the background
                    // folder.
                    string originDataName = originDataMappingNames.Find(v => Directory.Exists($"{OriginDataFolder}\\{v}.gdb"));
                    if (string.IsNullOrWhiteSpace(originDataName))
                    {
                        string msg = $"本底数据目录下数据[{string.Join(".gdb或", originDataMappingNames)}.gdb]不存在！";
                        Log(enumOperatorState.Info, enumMessageType.Warring, msg, 80);
                        CheckRecord checkRecord1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                        RecordCollection.Add(checkRecord1);
                        continue;
                    }
                    // Every checked layer of this rule is compared against this one background
                    // database.
                    string originData = $"{OriginDataFolder}\\{originDataName}.gdb";

                    // Spreads 70 progress points evenly over the checked layers, starting at 10.
                    // For example, 3 layers give 23 points each with integer division.
                    int processCount = 70 / CheckObject.DatasetObjects.Count();
                    int currentProcess = 10;
                    foreach (var checkData in CheckObject.DatasetObjects)
                    {
                        // Each layer moves through 7 steps. Continuing the example, 23/7 gives 3
                        // points per step.
                        int processInterval = processCount / 7;
                        //验证图层及其必须包含的字段
                        Log(enumOperatorState.Info, enumMessageType.Info, $"开始验证图层{checkData.Name}...", currentProcess);
                        // Only the update-time field is required, because the change-type field
                        // may be absent.
                        if (!VerifyLayerField(checkDataSource.FullPath, checkData.Name, new List<string>() { GXSJField }, currentProcess))
                        {
                            continue;
                        }
                        currentProcess += processInterval;

                        //获取本底数据图层                        
                        Log(enumOperatorState.Info, enumMessageType.Info, $"开始解析图层[{checkData.Name}]对应的本底数据...", currentProcess);
                        // The layer mapping resolves the background layer name for this checked
                        // layer.
                        List<string> originDataLayers = OutterDataParseTool.GetOutterMappingName(OriginDataLayerMappingFile, checkData.Name);
                        if (originDataLayers == null || originDataLayers.Count < 1)
                        {
                            string msg = $"未在映射文件中找到图层[{checkData.Name}]对应的本底数据图层名称！";
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Error, msg, currentProcess);
                            CheckRecord checkRecord1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0, null);
                            RecordCollection.Add(checkRecord1);
                            continue;
                        }

                        // Only the first mapped background layer is used.
                        string originDataLayer = originDataLayers[0];
                        currentProcess += processInterval;

                        //解析两个数据都存在的对比字段
                        if (!ParseCompareFields(checkDataSource.FullPath, checkData.Name, originData, originDataLayer, CompareField, IgnoreField, currentProcess, out Dictionary<string, string> compareFields))
                            continue;

                        // Compare fields are ready. The geoprocessing Identity of the check layer
                        // against the background layer comes next.
                        currentProcess += processInterval;
                        //进行检查图层与被检查图层的标识操作
                        Log(enumOperatorState.Info, enumMessageType.Info, $"检查图层[{checkData.Name}]与本底数据[{originDataLayer}]开始进行标识操作...", currentProcess);
                        // The identity output name is returned through identityLayer and lives in
                        // `_tempDataBase`.
                        if (!LayerIdentity(checkDataSource.FullPath, checkData.Name, originData, originDataLayer, out string identityLayer, currentProcess, currentProcess + processInterval))
                            continue;

                        currentProcess += processInterval;
                        //上一步标识操作完成后，继续查找要素的那个和被标识图层的要素大小
                        Log(enumOperatorState.Info, enumMessageType.Info, $"开始查找检查图层[{checkData.Name}]与本底数据要素间的关系...", currentProcess);
                        // Builds the overlap maps and size sums that CheckIdentityResult needs,
                        // each keyed by OID string.
                        if (!FindFeatureRelation(checkData.Name, originData, originDataLayer, identityLayer, out Dictionary<string, List<string>> checkRelatedRelation, out Dictionary<string, List<string>> relatedCheckRelation,
                        out Dictionary<string, double> checkFeaturesArea, out var relatedFeaturesArea, currentProcess, currentProcess + processInterval))
                            continue;
                        // The relation maps are now complete, and each check feature is classified
                        // next.
                        currentProcess += processInterval;

                        //根据标识结果进行检查意见获取
                        if (!CheckIdentityResult(checkDataSource.FullPath, checkData.Name, compareFields, originData, originDataLayer,
                            checkRelatedRelation, relatedCheckRelation, checkFeaturesArea, relatedFeaturesArea, out var errorInfos, currentProcess, currentProcess + processInterval))
                            continue;

                        // Errors are collected per check OID. Only the final output step remains.
                        currentProcess += processInterval;

                        //输出错误信息到字段并添加到检查意见中
                        Log(enumOperatorState.Info, enumMessageType.Info, $"开始输出图层[{checkData.Name}]的检查结果...", currentProcess);
                        // Turns collected errors into located Error records. Failures inside are
                        // recorded and do not stop the loop.
                        OutErrorInfo(checkDataSource.FullPath, checkData.Name, originDataLayer, errorInfos, currentProcess);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception not caught by a step ends this rule's layer loop and becomes a
                    // Normal record.
                    string msg = $"规则[{rule.Name}]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    CheckRecord errorCheckRecord = CheckRecord.Create(base.CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, msg, 0);
                    base.RecordCollection.Add(errorCheckRecord);
                    Log(enumOperatorState.Info, enumMessageType.Error, msg, 80);
                }
                finally
                {
                    // Writes and clears this rule's records, then removes the temporary folder.
                    // Deletion failures, such as locked files, are ignored.
                    OutMsg();
                    try
                    {
                        // Recursive delete removes the temporary .gdb and any background copies
                        // made under the folder.
                        Directory.Delete(_tempFolder, true);
                    }
                    catch { }

                }
            }
        }

    }
}
