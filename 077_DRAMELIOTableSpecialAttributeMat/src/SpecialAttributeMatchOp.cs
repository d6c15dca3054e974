/*
 * Compares the features or table rows of each selected check layer with reference rows read either
 * from an Excel sheet or from one mapped external feature class, and records extra, missing,
 * ambiguous, attribute-mismatched and position-mismatched items. Execute runs each rule in turn:
 * it parses the match and compare field pairs, builds _boundaryPolygon when a boundary is used,
 * loads the reference rows into a list of SpecialTopicDataRow, then calls CheckLayer once per
 * layer with its own progress slice. CheckLayer sets a Matched flag on the reference rows, and
 * together with _isContainXY (set by the reader) that flag decides which rows are reported missing
 * and whether positions are compared. The boundary must exist before a reader runs, because both
 * readers use it to drop rows outside it; it is released in the rule's finally block. Records
 * collect in RecordCollection and OutMsg writes them once per rule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.GP.Enum;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using DRAMELIO.Data.Office;
using DRAMELIO.Table.SpecialAttributeMatch.Entity;

namespace DRAMELIO.Table.SpecialAttributeMatch
{
    /// <summary>
    ///     专题资料属性匹配对比检查
    /// </summary>
    [Operator("王志远", "专题资料属性匹配对比检查",
        "92cc1c33-5238-4b2a-a6da-b4713e21620e", "F01",
        "/", Remark =
            "检查专题数据和检查数据(点、线、面或表)在给定匹配字段的情况下,比较字段的值是否一致;是否有多余记录;是否有缺失记录",
        Category = "属性值对比")]
    [Version("王志远", "20221219", "检查专题数据和检查数据(点、线、面或表)之间,在给定匹配字段的情况下,比较字段的值是否一致,是否有多余记录,是否有缺失记录的检查功能")]
    [Version("王志远", "20230814", "日志消息输出进度修改")]
    [Version("王志远", "20240429", "添加边界范围验证")]
    public class SpecialAttributeMatchOp : BoundaryApplyCheckOperator
    {
        /// <summary>
        /// 专题数据是否包含坐标列X、Y
        /// </summary>
        private bool _isContainXY = false;
        /// <summary>
        /// 专题数据中坐标X的字段名
        /// </summary>
        private string _specialTopicTableXColumn = "x";
        /// <summary>
        /// 专题数据中坐标Y的字段名
        /// </summary>
        private string _specialTopicTableYColumn = "y";

        /// <summary>
        /// 边界面数据
        /// </summary>
        private IPolygon _boundaryPolygon;
        /// <summary>
        /// GP工具构造器
        /// </summary>
        private PythonGP _pythonGP = null;

        #region 参数

        /// <summary>
        /// 检查对象
        /// </summary>
        [Parameter("检查对象", typeof (GeoObjectValue), "常规设置",
            "支持点、线、面、表。",
            enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.enumDatasetTypeGeoAll)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 匹配字段
        /// </summary>
        [Parameter("匹配字段", typeof(string), "常规设置",
            "检查数据与专题数据相匹配的字段，当不存在时无法检查(可以是多个,不区分大小写)，格式：检查数据字段=专题数据字段；检查数据字段2=专题数据字段2。",
            enumParameterType.TextBox, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public string MachedField { get; set; }

        /// <summary>
        /// 匹配模式
        /// </summary>
        [Parameter("匹配模式", typeof(EnumMatchMethod), "常规设置",
            "检查数据与专题数据匹配的方法，精确：专题数据和检查数据字段完全一致时认为匹配上；模糊：专题数据和检查数据字段完全一致、检查数据字段被专题数据字段包含、检查数据字段包含专题数据字段都认为匹配上。",
            enumParameterType.TextBox, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        public EnumMatchMethod MatchMethod { get; set; }

        /// <summary>
        /// 对比字段
        /// </summary>
        [Parameter("对比字段", typeof(string), "常规设置",
            "需要进行对比检查的字段集合，只有指定字段值全部相同时,才认为属性值一致(可以是多个,不区分大小写)，格式：检查数据字段=专题数据字段；检查数据字段2=专题数据字段2。",
            enumParameterType.TextBox, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        public string CompareField { get; set; }
        /// <summary>
        /// 专题资料位置检查容差
        /// </summary>
        [Parameter("专题资料位置检查容差", typeof(double), "常规设置",
            "当检查数据为点数据时，专题数据点位信息与检查数据点位置判断为一致时的容差。(单位为度，默认为0)",
            enumParameterType.TextBox, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(0)]
        public double Tolerance { get; set; }

        /// <summary>
        /// 是否合并所有检查图层再检查
        /// </summary>
        [Parameter("是否合并检查", typeof(bool), "常规设置",
            "是否合并所有检查图层再检查。选中：多个图层合并检查;不选中（默认）：每个图层单独检查。",
            enumParameterType.TextBox, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue(false)]
        public bool IsMergeCheckObject { get; set; }

        /// <summary>
        /// 当检查数据的要素未在专题数据中找到对应记录时是否报错误
        /// </summary>
        [Parameter("是否检查多余", typeof(bool), "常规设置",
            "当检查数据的要素未在专题数据中找到对应记录时是否报出错误。", enumParameterType.TextBox, CategoryDisplayOrder = 1,
            DisplayOrder = 7)]
        [ParameterDefaultValue(false)]
        public bool IsCheckSurplus { get; set; }

        /// <summary>
        /// Missing rows are reported in one of two places. When layers are checked separately,
        /// CheckLayer reports them after each layer; when IsMergeCheckObject is set, Execute
        /// reports them after all layers. Either way this flag must be true.
        /// </summary>
        [Parameter("是否检查缺失", typeof(bool), "常规设置",
            "当专题数据的记录未在检查数据中找到对应记录时是否报出错误。", enumParameterType.TextBox, CategoryDisplayOrder = 1,
            DisplayOrder = 8)]
        [ParameterDefaultValue(false)]
        public bool IsCheckMissing { get; set; }

        /// <summary>
        ///使用边界
        /// </summary>
        [Parameter("使用边界", typeof(bool), "常规设置",
            "是否使用边界进行检查，使用边界则只检查落在边界范围内的数据(专题资料和检查数据，专题资料需要包含坐标值列X、Y)", enumParameterType.TextBox,
            CategoryDisplayOrder = 1, DisplayOrder = 9)]
        [ParameterDefaultValue(false)]
        public override bool IsUseBoundary { get; set; }

        /// <summary>
        ///专题数据来源
        /// </summary>
        [Parameter("专题资料来源类型", typeof(EnumSpecialDataType), "专题数据设置",
            "专题资料来源类型",
            enumParameterType.TextBox, DisplayOrder = 1, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(EnumSpecialDataType.SpecialDataFromExcel)]
        public virtual EnumSpecialDataType SpecialDataType { get; set; }
        /// <summary>
        /// 专题文件目录
        /// </summary>
        [Parameter("专题文件目录", typeof(string), "专题数据设置",
            "使用外部文件作为专题资料，众多专题资料存储的目录文件夹",
            enumParameterType.FileFolder, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromVector)]
        public string SpecialFileDirectory { get; set; }

        /// <summary>
        /// 数据名-专题矢量文件映射模板
        /// </summary>
        [Parameter("数据名<>专题矢量文件映射模板", typeof(string), "专题数据设置",
            "检查数据名称与专题数据文件名称的映射关系模板文件",
            enumParameterType.File, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromVector)]
        public string SpecialFileNameMappingFile { get; set; }

        /// <summary>
        /// 专题文件数据格式
        /// </summary>
        [Parameter("专题文件数据格式", typeof(string), "专题数据设置",
            "专题数据文件的数据格式(例如: *.mdb 、 *.gdb 、*.shp等)",
            enumParameterType.TextBox, CategoryDisplayOrder = 2, DisplayOrder = 4)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromVector)]
        public string SpecialFileFormat { get; set; }

        /// <summary>
        /// 专题文件对象名称
        /// </summary>
        [Parameter("专题文件名称", typeof(string), "专题数据设置",
            "使用外部文件作为专题时，外部文件中的要素类对象名称",
            enumParameterType.TextBox, DisplayOrder = 5, CategoryDisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.enumDatasetTypeFeatureClass)]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromVector)]
        public string SpecialDataObjectName { get; set; }

        /// <summary>
        /// 专题文件过滤字段
        /// </summary>
        [Parameter("专题文件过滤字段", typeof(string), "专题数据设置",
            "使用外部矢量文件作为专题时，专题文件图层的过滤字段",
            enumParameterType.TextBox,DisplayOrder = 6, CategoryDisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.enumDatasetTypeFeatureClass)]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromVector)]
        public string SpecialDataObjectFilterField { get; set; }

        /// <summary>
        /// 专题资料数据
        /// </summary>
        [Parameter("专题数据", typeof(string), "专题数据设置",
            "匹配对比的专题资料数据（Excel文件）",
            enumParameterType.ExcelFile, CategoryDisplayOrder = 2, DisplayOrder = 4)]
        [ParameterDefaultValue("*.xlsx")]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromExcel)]
        public string SpecialTopicFile { get; set; }

        /// <summary>
        /// 专题资料表名称
        /// </summary>
        [Parameter("工作表名称", typeof(string), "专题数据设置",
            "匹配对比的专题资料表名称（为空时取第一个工作表检查）",
            enumParameterType.TextBox, CategoryDisplayOrder = 2, DisplayOrder = 5)]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromExcel)]
        public string SheetName { get; set; }

        /// <summary>
        /// 专题资料中映射表
        /// </summary>
        [Parameter("数据名称映射关系表", typeof(string), "专题数据设置",
            "主题资料中需要检查的数据和检查数据的映射关系（json文件，当不填写默认使用检查数据名称），格式：[{\"Name\":检查数据名称,\"Value\":专题数据},]。",
            enumParameterType.File, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromExcel)]
        public string MappingReltionTable { get; set; }

        /// <summary>
        /// 专题资料中映射关系的字段名称
        /// </summary>
        [Parameter("数据名称映射关系字段", typeof(string), "专题数据设置",
            "专题资料中映射关系的字段名称，映射字段为空时则不进行过滤，检查专题资料表中所有数据。",
            enumParameterType.TextBox, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterEnable(false, nameof(SpecialDataType), EnumSpecialDataType.SpecialDataFromExcel)]
        public string MappingField { get; set; }

        #endregion

        /// <summary>
        /// 规则验证
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Always accepts the rule. Field-format problems only surface when Execute parses the
            // parameters, and they become exception records there.
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// 检查执行入口
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Set before the rule loop because every record created during the run reads
            // CurrentCheckDataSource, including records made inside the helper methods.
            CurrentCheckDataSource = checkDataSource;
            foreach (var rule in ruleCollection)
            {
                CurrentCheckRule = rule;
                // Each rule starts with an empty collection, so the zero-count test in OutMsg
                // reflects only this rule's records.
                RecordCollection.Clear();
                Log(enumOperatorState.Runing, enumMessageType.Information, $"规则{rule.Name}开始执行...", 0);

                try
                {
                    #region 预处理
                    // Progress values are fixed per stage here (1, 2, 5, 10, 15), and failure
                    // messages report 85 as their progress.
                    Log(enumOperatorState.Runing, enumMessageType.Information, "开始解析规则参数...", 1);
                    // A continue skips only this rule, so later rules in the collection still
                    // run. The finally block still writes this rule's records.
                    if (!ParseRuleParameter(rule, out var errorMsg))
                    {
                        Log(enumOperatorState.End, enumMessageType.Error, $"规则参数解析失败，退出检查! 失败原因:{errorMsg}", 85);
                        continue;
                    }

                    Log(enumOperatorState.Runing, enumMessageType.Information, "开始解析匹配字段...", 2);
                    // ParseMatchOrCompareField records and logs its own failure, so this rule only
                    // needs to move on.
                    if (!ParseMatchOrCompareField(MachedField, out var matchFields, 2, 85))
                    {
                        continue;
                    }

                    // An empty or whitespace-only MachedField parses into an empty dictionary
                    // without error, so the empty case is rejected here. The throw lands in the
                    // catch below and becomes one exception record for this rule.
                    if (matchFields.Count < 1)
                        throw new Exception($"匹配字段“{MachedField}”格式错误，匹配字段不能为空，未找到匹配字段");

                    // The boundary is built before the reference data is read because both readers
                    // use _boundaryPolygon to keep only rows inside or on it. If it were built
                    // later, the reference rows would go unfiltered.
                    if (IsUseBoundary)
                    {
                        try
                        {
                            // GetBoundaryGeometries throws when the boundary parameters, feature
                            // class or selection cannot be used. The catch turns that into a
                            // single error record and skips the rule, leaving _boundaryPolygon
                            // null.
                            _boundaryPolygon = GetBoundaryGeometries();
                        }
                        catch (Exception e)
                        {
                            var errmsg = "边界图层数据获取异常，" + e.Message;
                            Log(enumOperatorState.Runing, enumMessageType.Error, errmsg + "，" + e.StackTrace + "。", 4);
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                enumFaultType.Other, errmsg + "。"));
                            continue;
                        }
                    }

                    Log(enumOperatorState.Runing, enumMessageType.Information, "开始解析对比字段...", 5);
                    // Compare fields may be empty. A blank CompareField yields no pairs, and then
                    // only matching and positions are checked.
                    if (!ParseMatchOrCompareField(CompareField, out var compareFields, 5, 85))
                    {
                        continue;
                    }


                    // Starts empty, so a SpecialDataType that is neither handled value loads no
                    // reference rows, and every feature then takes the no-match branch in
                    // CheckLayer.
                    var specialTopicData = new List<SpecialTopicDataRow>();
                    
                    if (SpecialDataType == EnumSpecialDataType.SpecialDataFromExcel)
                    {
                        Log(enumOperatorState.Runing, enumMessageType.Information, "开始读取映射关系表...", 10);
                        // The mapped name comes from the file name of checkDataSource.FullPath
                        // without its extension. It selects which sheet rows belong to this data
                        // set.
                        if (!ReadMappingReation(MappingReltionTable, checkDataSource.FullPath, out var specialTopicDataName, 10, 85))
                        {
                            continue;
                        }
                        Log(enumOperatorState.Runing, enumMessageType.Information, "开始读取专题数据...", 15);
                        // The reader can write the sheet it actually used back into SheetName. It
                        // also sets _isContainXY according to whether the sheet has x and y
                        // columns.
                        if (!ReadSpecialTopicData(SpecialTopicFile, SheetName, specialTopicDataName,
                            MappingField, matchFields, compareFields, checkDataSource, out specialTopicData, 15, 85))
                        {
                            continue;
                        }
                    }
                    else if (SpecialDataType == EnumSpecialDataType.SpecialDataFromVector)
                    {
                        // The vector reader throws when settings are missing instead of returning
                        // false. Those throws reach this method's catch and end the rule with an
                        // exception record.
                        if (!ReadSpecialTopicDataFromVector(compareFields, matchFields, 15, 85, out specialTopicData))
                        {
                            continue;
                        }
                    }
                    #endregion

                    #region 检查
                    //每检查一个图层消耗进度 = (90-20)/n
                    var minProcess = (90 - 20) / CheckObject.DatasetNames.Length;
                    // The per-layer span above uses integer division. With 3 layers it is 70 / 3 =
                    // 23, giving slices 20–43, 43–66 and 66–89. With no dataset names the division
                    // throws, and the rule ends in the catch below.
                    var maxProcess = 20;

                    // One workspace for the whole check data source is opened per rule, shared by
                    // every layer in the loop, and released after it.
                    var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                    var workspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, checkDataSource.FullPath);
                    foreach (var layer in CheckObject.DatasetObjects)
                    {
                        Log(enumOperatorState.Runing, enumMessageType.Information, "开始检查图层" + layer.Name + "...",
                            maxProcess);//20开始进度
                        // Each layer passes its own where clause. CheckLayer catches its own
                        // errors, so a failing layer does not stop the rest.
                        CheckLayer(workspace, layer.Name, layer.Wherecause, specialTopicData, matchFields, compareFields, maxProcess, maxProcess + minProcess);
                        maxProcess = maxProcess + minProcess;
                    }
                    ComReleaser.ReleaseCOMObject(workspace);
                    ComReleaser.ReleaseCOMObject(workspaceFactory);
                    #endregion

                    #region 后处理
                    //如果未读取专题数据名称则读取对象名称
                    if (string.IsNullOrWhiteSpace(SheetName))
                    {
                        // SheetName appears in the missing-row messages below. The vector reader
                        // never sets it, so the reference feature class name is shown instead. The
                        // assignment stays on the operator for later rules.
                        SheetName = SpecialDataObjectName;
                    }

                    //合并所有图层检查后再检查缺失要素
                    if (!IsCheckMissing || !IsMergeCheckObject)
                    {
                        // With merging off, CheckLayer has already reported missing rows per
                        // layer, so only the merged case goes on. In that case Matched reflects
                        // matches from any layer.
                        continue;
                    }

                    // maxProcess now points past the last layer slice (89 with three layers), so
                    // this step logs about 91.
                    Log(enumOperatorState.Runing, enumMessageType.Information, "开始检查缺失要素...", maxProcess + 2);
                    // A row is flagged when one feature matched it uniquely and also when it was
                    // one of several rows matched by a feature. Only rows that no feature matched
                    // at all are reported.
                    var noMatchSpecialTopicData = specialTopicData.FindAll(v => !v.Matched);
                    foreach (var row in noMatchSpecialTopicData)
                    {
                        var filterInfo = "匹配字段：";
                        foreach (var column in matchFields)
                        {
                            // Builds a summary from the reference side, such as 匹配字段：mc=A、bh=7、,
                            // using each match pair's reference column name and this row's value.
                            filterInfo = filterInfo + column.Value + "=" + row.Data[column.Value] + "、";
                        }

                        // The point is built from the row's X and Y, which the readers fill only
                        // when coordinates are available.
                        IPoint geometry = new PointClass();
                        geometry.PutCoords(row.X, row.Y);
                        // The summary is shown only for one or two match fields; with three or
                        // more it is dropped from the message. Trim removes the trailing 、
                        // separator.
                        filterInfo = matchFields.Count > 0 && matchFields.Count < 3
                            ? $"（{filterInfo.Trim(new char[] { '、' })}）"
                            : "";
                        // RowIndex is the sheet row index for Excel data and the feature OID for
                        // vector data.
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"专题数据[{SheetName}]第{row.RowIndex}行{filterInfo}未在检查图层中找到对应记录。", geometry: geometry);
                        RecordCollection.Add(record);
                        ComReleaser.ReleaseCOMObject(geometry);
                    }
                    #endregion

                }
                catch (Exception e)
                {
                    // Any exception inside the rule becomes one exception record, including the
                    // deliberate throws above and in the vector reader. Records already collected
                    // are kept and written by the finally block.
                    var msg = "规则[" + rule.Name + "]执行异常，原因：" + e.Message;
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, msg + "。");
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Runing, enumMessageType.Error, msg + ", 位置:" + e.StackTrace + "。", 85);
                }
                finally
                {
                    // Runs after each continue and after exceptions, so every rule writes its
                    // records (or a single no-error record) and logs completion.
                    OutMsg(rule.Name);
                    // The boundary belongs to one rule. Releasing and nulling it here makes the
                    // next rule rebuild it, and stops the readers from filtering with it when that
                    // rule has IsUseBoundary off.
                    if (null != _boundaryPolygon)
                    {
                        ComReleaser.ReleaseCOMObject(_boundaryPolygon);
                        _boundaryPolygon = null;
                    }
                }
            }
        }

        /// <summary>
        /// 验证图层和字段在当前检查数据中的存在性
        /// </summary>
        /// <param name="dataBasePath">数据库路径</param>
        /// <param name="layer">图层名称</param>
        /// <param name="fields">字段列表</param>
        /// <param name="minProcess">进度</param>
        /// <param name="existField">输出指定图层存在的字段</param>
        /// <param name="verifyField">是否验证字段</param>
        /// <param name="extraErrorMsg">附加错误信息</param>
        /// <returns></returns>
        private bool VerifyLayerField(string dataBasePath, string layer, List<string> fields, int minProcess,out List<string> existField, bool verifyField = true, string extraErrorMsg = "")
        {
            // Assigned first, so callers get an empty list on every early return.
            existField = new List<string>();
            try
            {
                #region 检查文件
                // A path is accepted when it names either a file or a directory; anything else is
                // recorded as missing data.
                if (!File.Exists(dataBasePath) && !Directory.Exists(dataBasePath))
                {
                    var errorMsg = $"数据[{dataBasePath}]不存在{extraErrorMsg}。";
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, errorMsg);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Runing, enumMessageType.Warning, errorMsg, minProcess);
                    return false;
                }
                #endregion

                // The feature class opened below is released when this block ends, so only field
                // names leave the method.
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // OpenFeatureClass already records and logs its own failures, so a null here
                    // only needs to return false.
                    var inputFeatureClass = OpenFeatureClass(dataBasePath, layer, minProcess, extraErrorMsg);
                    if (null == inputFeatureClass)
                        return false;
                    comReleaser.ManageLifetime(inputFeatureClass);

                    #region 匹配字段验证
                    var noExitFields = new List<string>();
                    foreach (var field in fields)
                    {
                        // Blank names are skipped and end up in neither list.
                        if (string.IsNullOrWhiteSpace(field))
                        {
                            continue;
                        }
                        // FindField returns -1 when the layer has no field of that name.
                        if (inputFeatureClass.FindField(field)>-1)
                        {
                            existField.Add(field);
                        }
                        else
                        {
                            noExitFields.Add(field);
                        }
                    }

                    // With verifyField false, absent fields only shrink existField, and the method
                    // still returns true.
                    if (verifyField && noExitFields.Count>0)
                    {
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, $"图层[{layer}]未找到字段“{string.Join("、", noExitFields)}”{extraErrorMsg}。");
                        RecordCollection.Add(record);
                        Log(enumOperatorState.Runing, enumMessageType.Warning, $"图层[{layer}]未找到字段“{string.Join("、", noExitFields)}”{extraErrorMsg}。", minProcess);
                        return false;
                    }
                    #endregion
                }
            }
            catch (Exception e)
            {
                // Failures from opening or reading are recorded with extraErrorMsg appended, so
                // the record shows which stage was being checked.
                var errMsg =  $"图层、字段验证异常{extraErrorMsg}，原因：{e.Message}，位置：{e.StackTrace}。";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, errMsg);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Runing, enumMessageType.Error, errMsg, minProcess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 解析匹配字段
        /// </summary>
        /// <returns></returns>
        private bool ParseMatchOrCompareField(string parameter, out Dictionary<string, string> fields, int minProcess,int maxProcess)
        {
            // Produces a dictionary from lowercased check-layer field to lowercased reference
            // field. It is assigned first so that a failure still leaves a non-null, empty result.
            fields = new Dictionary<string, string>();
            try
            {
                //格式：检查数据字段1=专题数据字段1;检查数据字段2=专题数据字段2
                var fieldPairs = parameter.Split(new string[]{";","；"},StringSplitOptions.RemoveEmptyEntries);
                // Both the ASCII ';' and the full-width '；' separate pairs, and empty pieces from
                // doubled separators are dropped. For example, "DLMC = Name；BSM=id;" gives {dlmc:
                // name, bsm: id}.
                foreach (var pair in fieldPairs)
                {
                    // Pieces made only of spaces survive the split but are skipped here.
                    if (string.IsNullOrWhiteSpace(pair))
                    {
                        continue;
                    }
                    if (!pair.Contains("="))
                        throw new Exception($"参数“{pair}”未包含“=”，格式应为：检查数据字段名称=专题数据字段名称");
                    // Splitting on every '=' means a pair such as a=b=c yields three parts and is
                    // rejected by the length test.
                    var column = pair.Split('=');
                    if (column.Length != 2 || string.IsNullOrWhiteSpace(column[0].Trim()) ||
                        string.IsNullOrWhiteSpace(column[1].Trim()))
                        throw new Exception($"参数“{pair}”格式错误，应为：检查数据字段名称=专题数据字段名称");
                    // Keys are lowercased before the duplicate test, so BSM=a and bsm=b collide.
                    // The same reference field may still appear under two different keys.
                    if (fields.ContainsKey(column[0].Trim().ToLower()))
                        throw new Exception($"参数“{pair}”错误，字段重复出现");
                    fields.Add(column[0].Trim().ToLower(),column[1].Trim().ToLower());
                }
            }
            catch (Exception e)
            {
                // A null parameter also ends up here, through the Split call, and yields a failure
                // record instead of an empty dictionary.
                var msg = "参数[" + parameter + "]解析异常，原因：" + e.Message;
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, msg + "。");
                RecordCollection.Add(record);
                Log(enumOperatorState.Runing, enumMessageType.Error, msg + ", 位置：" + e.StackTrace + "。", maxProcess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取映射关系
        /// </summary>
        /// <param name="mappingFile">映射文件</param>
        /// <param name="checkDataName">检查数据名字</param>
        /// <param name="minPreocess"></param>
        /// <param name="specialTopicDataName"></param>
        /// <param name="maxProcess"></param>
        private bool ReadMappingReation(string mappingFile, string checkDataName, out string specialTopicDataName,
            int minPreocess, int maxProcess)
        {
            specialTopicDataName = "";
            try
            {
                // Without a mapping file, the check data's own file name without its extension is
                // the mapped name, so ABC.gdb maps to ABC.
                if (string.IsNullOrWhiteSpace(mappingFile))
                {
                    specialTopicDataName = Path.GetFileNameWithoutExtension(checkDataName);
                    return true;
                }
                //映射文件为Json文件
                var list = OutterDataParseTool.GetOutterMappingName(mappingFile, Path.GetFileNameWithoutExtension(checkDataName));
                // Only the first name returned by the mapping file is used. A null or empty result
                // is recorded but not logged, and it stops the rule.
                if (list == null || list.Count < 1)
                {
                    var record =
                        CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception,
                            enumFaultType.Other,
                            "未在映射文件中找到数据[" + Path.GetFileNameWithoutExtension(checkDataName) + "]对应的专题数据名称！");
                    RecordCollection.Add(record);
                    return false;
                }
                specialTopicDataName = list[0];
            }
            catch (Exception e)
            {
                var msg = "映射关系表读取异常，原因：" + e.Message;
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType.Other, msg + "。");
                RecordCollection.Add(record);
                Log(enumOperatorState.Runing, enumMessageType.Error, msg + ", 位置：" + e.StackTrace + "。", maxProcess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取专题数据
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="tableName">表/工作簿名称</param>
        /// <param name="specialTopicDataName">专题数据文件中的名称（专题数据中用于标识属于本检查数据的记录的值）</param>
        /// <param name="mappingField">专题数据中映射关系对应的字段</param>
        /// <param name="matchedFields">关联字段（额外读取用于特殊的检查）</param>
        /// <param name="compareFields">对比字段（只有指定字段值全部相同时,才认为属性值一致）</param>
        /// <param name="dataSource">被检查数据</param>
        /// <param name="specialTopicData">被读取的专题资料数据</param>
        /// <param name="minProcess">实时进度值</param>
        /// <param name="maxProcess">最大进度值</param>
        /// <returns></returns>
        private bool ReadSpecialTopicData(string filePath, string tableName, string specialTopicDataName, string mappingField,
            Dictionary<string, string> matchedFields, Dictionary<string, string> compareFields, ICheckDataSource dataSource, out List<SpecialTopicDataRow> specialTopicData, int minProcess, int maxProcess)
        {
            // Created first, so every return path leaves a non-null list.
            specialTopicData = new List<SpecialTopicDataRow>();
            try
            {
                #region 验证表格是否存在、表格内数据正确性
                //映射列也需要读取用于对比
                var columns = !string.IsNullOrWhiteSpace(mappingField) ? new List<string>() { mappingField.ToLower() } : new List<string>();
                //匹配列也需要读取用于对比
                foreach (var column in matchedFields.Values)
                {
                    // Only the mapping column and the reference side of the match pairs must
                    // appear in the header test below. Compare columns join later and are checked
                    // after reading.
                    columns.Add(column.ToLower());
                }
                //验证匹配及对比字段是否存在
                if (!ExcelHelper.ContainColumns(filePath, ref tableName, columns, out var missColumns))
                {
                    // tableName is passed by ref, so the message shows the sheet name the helper
                    // resolved.
                    var errMsg = $"专题数据[{filePath}]表[{tableName}]缺失列：{string.Join("、", missColumns)}。";
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, errMsg);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Runing, enumMessageType.Error, errMsg, maxProcess);
                    return false;
                }
                //验证X、Y是否存在
                _isContainXY = false;
                // The x and y columns are optional. When both exist they are read, and
                // _isContainXY turns on coordinate validation, boundary filtering and position
                // comparison; if either is absent, no positions are used.
                if (ExcelHelper.ContainColumns(filePath, ref tableName, new List<string>() { _specialTopicTableXColumn, _specialTopicTableYColumn }, out _))
                {
                    columns.Add(_specialTopicTableXColumn);
                    columns.Add(_specialTopicTableYColumn);
                    _isContainXY = true;
                }
                //记录实际读取的工作表名称
                SheetName = tableName;
                
                // Compare columns are added only now, so a missing compare column is caught by
                // missFields after reading rather than by the header test above.
                foreach (var column in compareFields.Values)
                {
                    columns.Add(column.ToLower());
                }

                #endregion

                //创建缺失字段列表
                var missFields = new List<string>(columns);
                // Cells arrive one at a time through the callback, so rows are assembled in a
                // dictionary keyed by row index before filtering.
                var specialTopicDataTemp = new Dictionary<int, SpecialTopicDataRow>();

                // tableName is again passed by ref; the resolved name is used in the messages that
                // follow.
                ExcelHelper.ReadExcelByRowIndex(filePath, ref tableName,
                                               (rowIndex, column, value) =>
                                               {
                                                   // Every row the helper delivers gets an entry, even
                                                   // when none of its cells belongs to a requested
                                                   // column.
                                                   var rowInstance = specialTopicDataTemp.ContainsKey(rowIndex) ? specialTopicDataTemp[rowIndex] : new SpecialTopicDataRow(rowIndex);
                                                   if (!specialTopicDataTemp.ContainsKey(rowIndex))
                                                   {
                       specialTopicDataTemp.Add(rowIndex, rowInstance);
                   }
                   // Column names are compared without regard to case and stored lowercased, so
                   // later lookups use lowercase names such as x, y and the lowered match columns.
                   if (!columns.Contains(column, StringComparer.OrdinalIgnoreCase)) return;
                   // A requested column leaves missFields as soon as any cell of it appears.
                   // Columns that never appear remain in the list and fail the read.
                   missFields.Remove(column.ToLower());
                   if (rowInstance.Data.ContainsKey(column))
                   {
                       rowInstance.Data[column] = value;
                   }
                   else
                   {
                       rowInstance.Data.Add(column.ToLower(), value);
                   }
               }
                                               , true);
                
                #region 专题数据字段验证
                // Checked after reading, so it also catches compare columns, which the header test
                // above did not cover.
                if (missFields.Count > 0)
                {
                    var msg = $"专题数据[{tableName}]缺失字段：{string.Join("、", missFields)}。";
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception,
                        enumFaultType.Other, msg);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Runing, enumMessageType.Warning, msg, maxProcess);
                    return false;
                }

                #endregion
               
                
                #region 读取数据对象数据
                //过滤数据
                foreach (var sepcialTopicDataTemp in specialTopicDataTemp)
                {
                    // A fresh row object keeps the same row index; it takes over the assembled
                    // row's Data dictionary below.
                    var rowData = new SpecialTopicDataRow(sepcialTopicDataTemp.Key);
                    // With no mapping field, every row is kept. Otherwise the row's mapping value
                    // must equal specialTopicDataName exactly, including case: ABC keeps rows
                    // holding ABC but not rows holding abc.
                    var filtered = string.IsNullOrWhiteSpace(mappingField) ||
                                   (!string.IsNullOrWhiteSpace(mappingField) &&
                                    specialTopicDataName.Equals(sepcialTopicDataTemp.Value.Data[mappingField.ToLower()]));
                    //map == null 或者 专题数据名称与检查图层名称相同
                    if (!filtered)
                    {
                        continue;
                    }

                    // Coordinates are validated only when the sheet has x and y. A row that fails
                    // any test gets one error record per failed test and is left out of the
                    // reference data.
                    if (_isContainXY)
                    {
                        var isPassCheck = false;
                        if (!double.TryParse(sepcialTopicDataTemp.Value.Data[_specialTopicTableXColumn],out double x))
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"专题数据[{tableName}]行{sepcialTopicDataTemp.Key}坐标数据[{_specialTopicTableXColumn}={sepcialTopicDataTemp.Value.Data[_specialTopicTableXColumn]}]不是数字类型。"));
                            isPassCheck = true;
                        }

                        if (!double.TryParse(sepcialTopicDataTemp.Value.Data[_specialTopicTableYColumn],out double y))
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"专题数据[{tableName}]行{sepcialTopicDataTemp.Key}坐标数据[{_specialTopicTableYColumn}={sepcialTopicDataTemp.Value.Data[_specialTopicTableYColumn]}]不是数字类型。"));
                            isPassCheck = true;
                        }

                        // Zero and negative coordinates are rejected, so a row with x = 0 or y =
                        // -5 is excluded.
                        if (x <= 0)
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"专题数据[{tableName}]行{sepcialTopicDataTemp.Key}坐标数据[{_specialTopicTableXColumn}={sepcialTopicDataTemp.Value.Data[_specialTopicTableXColumn]}]数据非法，坐标值必须大于0。"));
                            isPassCheck = true;
                        }
                        if (y <= 0)
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"专题数据[{tableName}]行{sepcialTopicDataTemp.Key}坐标数据[{_specialTopicTableYColumn}={sepcialTopicDataTemp.Value.Data[_specialTopicTableYColumn]}]数据非法，坐标值必须大于0。"));
                            isPassCheck = true;
                        }

                        if (isPassCheck)
                        {
                            continue;
                        }

                        // Only rows that pass every coordinate test carry X and Y into the point
                        // and boundary tests.
                        rowData.X = x;
                        rowData.Y = y;
                    }

                    rowData.Data = sepcialTopicDataTemp.Value.Data;
                    specialTopicData.Add(rowData);

                } 

                //如果没有数据则报错
                if (specialTopicData.Count < 1)
                {
                    // This empty test runs before boundary filtering. An empty sheet, or a mapping
                    // value that selects no rows, ends the rule here with an exception record.
                    var msg =
                        $"检查数据[{Path.GetFileNameWithoutExtension(dataSource.FullPath)}]对应的专题数据[{tableName}，{mappingField}={specialTopicDataName}]为空。";
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other,msg);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Runing, enumMessageType.Warning, msg, maxProcess);
                    return false;
                }
                // Without a boundary polygon, or without coordinates, the filtered rows are
                // returned as they are.
                if (null == _boundaryPolygon)
                {
                    return true;
                }

                //使用边界数据提取出符合要求的坐标点
                if (!_isContainXY)
                {
                    return true;
                }
                // Rows are kept when their point is not disjoint from the boundary, meaning inside
                // it or on its edge. This runs after the empty test, so a boundary that excludes
                // every row returns true with an empty list.
                IRelationalOperator geometryRelationOperator = _boundaryPolygon as IRelationalOperator;
                var containBoudnaryPoint = new List<SpecialTopicDataRow>();
                foreach (var t in specialTopicData)
                {
                    // A temporary point is built for each row and released right after its test.
                    IPoint geometry = new PointClass();
                    geometry.PutCoords(t.X, t.Y);
                    if (!geometryRelationOperator.Disjoint(geometry))
                    {
                        containBoudnaryPoint.Add(t);
                    }
                    ComReleaser.ReleaseCOMObject(geometry);
                }
                // The list is refilled in place because it is the out list the caller receives.
                specialTopicData.Clear();
                specialTopicData.AddRange(containBoudnaryPoint);
                #endregion
            }
            catch (Exception e)
            {
                var msg = $"专题数据[{filePath}]读取异常，原因：{e.Message}";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, msg + "。");
                RecordCollection.Add(record);
                Log(enumOperatorState.Runing, enumMessageType.Error, msg + ", 位置：" + e.StackTrace + "。", maxProcess);
                return false;
            }

            return true;


        }

        /// <summary>
        /// Loads reference rows from one feature class in an external file that the mapping
        /// template selects by the current data source name. Each row is keyed by its feature OID
        /// and carries string values for the compare and match columns, plus a position from
        /// GetGeometryCenter. Missing settings and ambiguous mappings throw, and Execute catches
        /// them; absent fields are recorded and return false. When a boundary polygon exists, the
        /// rows are narrowed to those inside or on it.
        /// </summary>
        private bool ReadSpecialTopicDataFromVector(Dictionary<string, string> compareFields, Dictionary<string, string> matchedFields, int minProcess, int maxProcess, out List<SpecialTopicDataRow> specialTopicData)
        {
            // Positions always come from geometry here, so CheckLayer compares positions for every
            // unique match made against vector reference data.
            _isContainXY = true;
            specialTopicData = new List<SpecialTopicDataRow>();
            //解析专题文件目录
            if (string.IsNullOrWhiteSpace(SpecialFileDirectory))
                throw new Exception($"专题资料来自外部文件，但专题文件目录未设置");
            //解析文件映射模板
            if(string.IsNullOrWhiteSpace(SpecialFileNameMappingFile))
                throw new Exception("专题资料来自外部文件，但专题文件映射模板文件未设置");
            //解析文件映射关系
            if(string.IsNullOrWhiteSpace(SpecialFileFormat))
                throw new Exception("专题来自外部文件，但专题文件数据格式未设置");

            // The mapping template resolves files of SpecialFileFormat in SpecialFileDirectory for
            // CurrentCheckDataSource.Name. Exactly one file must result; zero or several throw.
            var list = OutterDataParseTool.GetOutterMappingFiles(SpecialFileDirectory, SpecialFileNameMappingFile, CurrentCheckDataSource.Name, SpecialFileFormat);
            if(list.Count==0)
                throw new Exception($"根据映射文件[{SpecialFileNameMappingFile}]，当前数据[{CurrentCheckDataSource.Name}]没有映射文件");
            if(list.Count>1)
                throw new Exception($"根据映射文件[{SpecialFileNameMappingFile}]，当前数据[{CurrentCheckDataSource.Name}]有多个映射文件[{string.Join(",",list)}]");

            var specialTopicDataFilePath = list[0];
            // The same feature class name is opened in whichever file the mapping selected.
            var specialTopicDataFeatureClassName = SpecialDataObjectName;
            var wherecause = string.Empty;
            //过滤字段存在时按照字段过滤
            if (!string.IsNullOrWhiteSpace(SpecialDataObjectFilterField))
            {
                // Restricts the reference layer to features whose filter field equals the data
                // source name. Single quotes are doubled, so the name A'B becomes 'A''B'. Without
                // a filter field, every feature is read.
                wherecause = SpecialDataObjectFilterField + " = '" + (CurrentCheckDataSource.Name ?? "").Replace("'", "''") + "'";
            }
            //创建专题文件字段列表集合
            var specialTopicFieldColumns = new List<string>();
            // Compare columns come first, then match columns. A column in both lists appears
            // twice, and the ContainsKey test below tolerates that.
            foreach (var column in compareFields.Values)
            {
                specialTopicFieldColumns.Add(column.ToLower());
            }

            foreach (var column in matchedFields.Values)
            {
                specialTopicFieldColumns.Add(column.ToLower());
            }

            // Each COM object registered here is released when the block ends, including on the
            // early return for missing fields.
            using (ComReleaser dataSourceComReleaser = new ComReleaser())
            {
                //读取专题数据文件
                var dataSourceFactory = WorkspaceFactoryUtil.CreateFromPath(specialTopicDataFilePath);
                dataSourceComReleaser.ManageLifetime(dataSourceFactory);
                // The workspace is opened straight from the factory with the mapped file path.
                var dataSourceSpace = dataSourceFactory.OpenWorkspace(specialTopicDataFilePath);
                dataSourceComReleaser.ManageLifetime(dataSourceSpace);
                var specialTopicFeatureClass = WorkspaceExt.OpenFeatureClass(dataSourceSpace, specialTopicDataFeatureClassName);
                dataSourceComReleaser.ManageLifetime(specialTopicFeatureClass);
                var queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = wherecause;
                dataSourceComReleaser.ManageLifetime(queryFilter);
                //创建缺失字段列表
                var emptyFieldColumns = new List<string>();
                for (var i=0;i<specialTopicFieldColumns.Count;i++)
                {
                    // FindField gives a negative index for absent fields. All absent names are
                    // gathered so that one record lists them together.
                    if (specialTopicFeatureClass.FindField(specialTopicFieldColumns[i]) < 0)
                    {
                        emptyFieldColumns.Add(specialTopicFieldColumns[i]);
                    }
                }
                //验证专题数据中是否存在指定字段
                if (emptyFieldColumns.Count > 0)
                {
                    var errMsg = $"专题数据[{specialTopicDataFilePath}]图层[{specialTopicFeatureClass}]缺失字段：{string.Join("、", emptyFieldColumns)}。";
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, errMsg);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Runing, enumMessageType.Error, errMsg, maxProcess);
                    return false;
                }

                // A recycling cursor reuses one feature object. For that reason values are copied
                // into strings and the position is copied into X and Y within the same iteration.
                var specialTopicFeatureCursor=specialTopicFeatureClass.Search(queryFilter, true);
                dataSourceComReleaser.ManageLifetime(specialTopicFeatureCursor);
                IFeature specialTopicFeature = null;
                while ((specialTopicFeature = specialTopicFeatureCursor.NextFeature()) != null)
                {
                    // The OID serves as the row index, so messages for vector data name reference
                    // feature ids.
                    var row = new SpecialTopicDataRow(specialTopicFeature.OID);
                    var dataRow = new Dictionary<string, string>();
                    foreach (var column in specialTopicFieldColumns)
                    {
                        // The index is looked up for each column and feature. Every column is
                        // known to exist because of the field check above.
                        var index = specialTopicFeatureClass.FindField(column);
                        if (dataRow.ContainsKey(column))
                        {
                            dataRow[column] = specialTopicFeature.Value[index].ForceToString(false);
                        }
                        else
                        {
                            dataRow.Add(column, specialTopicFeature.Value[index].ForceToString(false));
                        }
                    }

                    // Point features give their own point, lines their midpoint by length, and
                    // areas their centroid. A feature with no obtainable position is recorded and
                    // skipped.
                    var geometry = GetGeometryCenter(specialTopicFeature.Shape);
                    if (null == geometry)
                    {
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"专题数据要素[{specialTopicFeature.OID}]无法获取位置。"));
                        ComReleaser.ReleaseCOMObject(specialTopicFeature);
                        continue;
                    }
                    row.X = geometry.X;
                    row.Y = geometry.Y;
                    row.Data = dataRow;
                    specialTopicData.Add(row);
                    ComReleaser.ReleaseCOMObject(specialTopicFeature);
                }
                #region 使用边界数据提取出符合要求的坐标点
                // Without a boundary, every read feature is kept. Unlike the Excel reader, there
                // is no empty-result check, so an empty reference layer returns true.
                if (null == _boundaryPolygon)
                {
                    return true;
                }
                IRelationalOperator geometryRelationOperator = _boundaryPolygon as IRelationalOperator;
                var containBoudnaryPoint = new List<SpecialTopicDataRow>();
                //缩小范围
                var envelopeX0 = _boundaryPolygon.Envelope.XMax;
                var envelopeX1 = _boundaryPolygon.Envelope.XMin;
                var envelopeY0 = _boundaryPolygon.Envelope.YMax;
                var envelopeY1 = _boundaryPolygon.Envelope.YMin;
                // The cheap envelope test drops points outside the boundary's bounding box before
                // the costlier Disjoint test; a point with X below XMin never reaches it.
                var tmpData = specialTopicData.Where(t => t.X >= envelopeX1 && t.X <= envelopeX0 && t.Y >= envelopeY1 && t.Y <= envelopeY0).ToList();
                foreach (var t in tmpData)
                {
                    IPoint geometry = new PointClass();
                    geometry.PutCoords(t.X, t.Y);
                    // Not disjoint means the point lies inside the boundary or on its edge.
                    if (!geometryRelationOperator.Disjoint(geometry))
                    {
                        containBoudnaryPoint.Add(t);
                    }
                    ComReleaser.ReleaseCOMObject(geometry);
                }
                // Refilled in place because it is the caller's out list.
                specialTopicData.Clear();
                specialTopicData.AddRange(containBoudnaryPoint);

                #endregion
            }

            return true;
        }

        /// <summary>
        /// 检查指定图层
        /// </summary>
        /// <param name="checkWorkspace">检查对象空间数据库连接</param>
        /// <param name="layer">图层名称</param>
        /// <param name="whereClause">过滤语句</param>
        /// <param name="specialTopicData">专题资料数据</param>
        /// <param name="matchedFields">匹配字段</param>
        /// <param name="compareFields">对比字段</param>
        /// <param name="minProcess">实时进度</param>
        /// <param name="maxProcess">最大进度</param>
        /// <returns></returns>
        private void CheckLayer(IWorkspace checkWorkspace, string layer, string  whereClause,List<SpecialTopicDataRow> specialTopicData, Dictionary<string, string> matchedFields, Dictionary<string, string> compareFields, int minProcess,int maxProcess)
        {
            try
            {
                // Splits the layer's slice in thirds. For the slice 20–43 this is 7, and the
                // cursor start below is logged at 27.
                var progressEqual = (maxProcess - minProcess) / 3;
                #region 清空匹配标识
                //不合并检查对象,每次检查前清空匹配标识
                if (!IsMergeCheckObject)
                {
                    // When layers are checked separately, each layer starts with every row
                    // unmatched, so missing rows are judged per layer. When merging, the flags
                    // carry across layers and Execute reports what remains.
                    specialTopicData.ForEach(v => v.Matched = false);
                }
                #endregion

                using (var comReleaser = new ComReleaser())
                {
                    // The workspace is used through its feature-workspace interface to open the
                    // layer below.
                    var checkSpace = checkWorkspace as IFeatureWorkspace;

                    //没找到数据
                    if (!WorkspaceExt.ExistsDataset(checkWorkspace, layer, esriDatasetType.esriDTTable) &&
                        !WorkspaceExt.ExistsDataset(checkWorkspace, layer, esriDatasetType.esriDTFeatureClass))
                    {
                        // A name that is neither a table nor a feature class is recorded and the
                        // layer is skipped. Returning here also skips this layer's missing-row
                        // report.
                        var errMsg = $"图层[{layer}]不存在。";
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception,
                            enumFaultType.Other, errMsg);
                        RecordCollection.Add(record);
                        Log(enumOperatorState.Runing, enumMessageType.Error, errMsg, maxProcess);
                        return;
                    }

                    //根据边界过滤检查数据
                    var filterIds = new List<string>();
                    // The boundary selection runs only when IsUseBoundary is on; otherwise the &&
                    // stops it and filterIds stays empty.
                    var boundaryFiltered = IsUseBoundary && FilterCheckDataByBoundary(layer, whereClause, out filterIds, minProcess);
                    // A failed boundary filter leaves filterIds empty and boundaryFiltered false,
                    // so the layer is then checked with no boundary restriction.
                    if (IsUseBoundary && !boundaryFiltered)
                    {
                        Log(enumOperatorState.Runing, enumMessageType.Warning, "边界数据过滤失败。", minProcess);
                    }

                    // Opened as a feature class even when the existence test matched a table. An
                    // open failure is caught below and recorded for the layer.
                    var featureClass = checkSpace.OpenFeatureClass(layer);
                    comReleaser.ManageLifetime(featureClass);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    if (!string.IsNullOrWhiteSpace(whereClause))
                    {
                        // The layer's own where clause is set first and later combined with any
                        // OID restriction.
                        queryFilter.WhereClause = whereClause;
                    }
                    // Blank ids are removed before joining. With ids 3, 7 and an empty entry, and
                    // an OID field named OBJECTID, the clause becomes OBJECTID in (3,7).
                    filterIds.RemoveAll(string.IsNullOrWhiteSpace);
                    // An empty id list adds no OID condition, unless the boundary filter succeeded,
                    // in which case no feature is selected. When it is not empty, the layer's
                    // own where clause and the OID list are joined with "and".
                    var idWhereClause = filterIds.Count > 0
                        ? $"{featureClass.OIDFieldName} in ({string.Join(",", filterIds)})"
                        : boundaryFiltered ? $"{featureClass.OIDFieldName} < 0" : "";
                    queryFilter.WhereClause = string.IsNullOrWhiteSpace(queryFilter.WhereClause)
                        ? idWhereClause
                        : string.IsNullOrWhiteSpace(idWhereClause)
                            ? queryFilter.WhereClause
                            : $"({queryFilter.WhereClause}) and ({idWhereClause})";
                    // Only the OID, the shape and the match and compare fields found below are
                    // fetched.
                    queryFilter.SubFields = featureClass.OIDFieldName + "," + featureClass.ShapeFieldName;

                    //匹配字段验证
                    var missMatchFields = new List<string>();
                    // Match keys are the lowercased check-layer names from the parameter;
                    // FindField resolves them against this layer.
                    foreach (var key in matchedFields.Keys)
                    {
                        if (featureClass.FindField(key) < 0)
                        {
                            missMatchFields.Add(key);
                        }
                        else
                        {
                            queryFilter.SubFields = queryFilter.SubFields + "," + key;
                        }
                    }
                    // Without every match field the layer cannot be matched at all, so it is
                    // recorded and skipped.
                    if (missMatchFields.Count > 0)
                    {
                        var errMsg = $"图层[{layer}]未包含匹配字段：{string.Join("、", missMatchFields)}。";
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception,
                            enumFaultType.Other, errMsg);
                        RecordCollection.Add(record);
                        Log(enumOperatorState.Runing, enumMessageType.Error, errMsg, maxProcess);
                        return;
                    }

                    //对比字段验证
                    var missCompareFields = new List<string>();
                    foreach (var key in compareFields.Keys)
                    {
                        if (featureClass.FindField(key) < 0)
                        {
                            missCompareFields.Add(key);
                        }
                        else
                        {
                            queryFilter.SubFields = queryFilter.SubFields + "," + key;
                        }
                    }
                    // Absent compare fields are recorded, but checking continues. Those fields are
                    // skipped later by the index test in the comparison loop.
                    if (missCompareFields.Count > 0)
                    {
                        var errMsg = $"图层[{layer}]未找到对比字段：{string.Join("、", missCompareFields)}。";
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception,
                            enumFaultType.Other, errMsg);
                        RecordCollection.Add(record);
                        Log(enumOperatorState.Runing, enumMessageType.Error, errMsg, minProcess);
                    }

                    // A recycling cursor, so each feature's values are read before the next
                    // NextFeature call.
                    var featureCursor = featureClass.Search(queryFilter, true);
                    comReleaser.ManageLifetime(featureCursor);

                    minProcess = minProcess + progressEqual;
                    Log(enumOperatorState.Runing, enumMessageType.Information, $"开始遍历图层{layer}检查属性...", minProcess);
                    #region 检查
                    IFeature feature;
                    while ((feature = featureCursor.NextFeature()) != null)
                    {
                        comReleaser.ManageLifetime(feature);

                        //从专题数据中找出匹配的行，若无匹配则为多余
                        //生成匹配数据
                        var matchedData = new Dictionary<string, string>();
                        // Values are turned into strings by interpolation. A DBNull field renders
                        // as an empty string, so it can match a blank reference cell through the
                        // blank rule below.
                        foreach (var key in matchedFields.Keys)
                        {
                            var fieldIndex = featureClass.FindField(key);
                            matchedData.Add(key, $"{feature.Value[fieldIndex]}");
                        }
                        // Collects every reference row this feature matches. Each feature scans
                        // the whole reference list, so the work grows with features times rows.
                        var matchedSpecialTopicData = new List<SpecialTopicDataRow>();

                        //遍历专题数据，匹配专题数据和检查数据记录
                        foreach (var specialTopicRow in specialTopicData)
                        {
                            // Rows without a data dictionary are never matched.
                            if (null == specialTopicRow.Data)
                                continue;
                            //遍历专题数据字段，检查数据为[匹配的检查字段]，专题数据为[映射数据中记录的名称]
                            var existMatchData = true;
                            // A row matches only when every pair matches. Precise mode needs
                            // ordinal, case-sensitive equality. Fuzzy mode accepts either string
                            // containing the other, so ABC1 and ABC match; an empty check value is
                            // contained in every string, so it matches any reference value on that
                            // pair.
                            foreach (var match in matchedFields)
                            {
                                //匹配时null视为空（存在某些字段为null但是检查数据字段值为空的情况，故此处判断特殊处理为true）
                                var columnMatched =
                                   EnumMatchMethod.Precise.Equals(MatchMethod)
                                       ? (specialTopicRow.Data[match.Value] ?? "").Equals(matchedData[match.Key])//精确匹配
                                       :(specialTopicRow.Data[match.Value]??"").Contains(matchedData[match.Key]) //模糊匹配
                                        || (matchedData[match.Key] ?? "").Contains(specialTopicRow.Data[match.Value] ?? "");
                                // Two blank values count as a match in both modes, for example a
                                // reference cell of spaces and an empty field value.
                                columnMatched = (string.IsNullOrWhiteSpace(specialTopicRow.Data[match.Value] ?? "")
                                                 && string.IsNullOrWhiteSpace(matchedData[match.Key]))
                                                || columnMatched;
                                if (!columnMatched)
                                {
                                    existMatchData = false;
                                    break;
                                }
                            }
                            if (existMatchData)
                            {
                                matchedSpecialTopicData.Add(specialTopicRow);
                            }
                        }
                        // This summary uses the check layer's field names and this feature's
                        // values.
                        var filterInfo = "匹配字段：";
                        foreach (var key in matchedFields.Keys)
                        {
                            filterInfo =
                                $"{filterInfo}{key}={feature.Value[featureClass.FindField(key)]}、";
                        }
                        // Shown only for one or two match fields, with the trailing 、 trimmed, as
                        // in Execute.
                        filterInfo = matchedFields.Count > 0 && matchedFields.Count < 3
                                ? $"（{filterInfo.Trim(new char[] { '、' })}）"
                                : "";
                        //情况1:不存在匹配记录，报错(检查数据中存在某个要素在专题数据中查找不到匹配的记录)
                        if (matchedSpecialTopicData.Count < 1)
                        {
                            // A feature with no matching row is passed over silently unless
                            // surplus checking is on.
                            if (!IsCheckSurplus)
                            {
                                continue;
                            }

                            // The record carries the feature's shape so that the error can be
                            // located on the map.
                            var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"图层[{layer}]要素{feature.OID}{filterInfo}多余，未在专题数据中匹配到数据。", geometry: feature.Shape);
                            RecordCollection.Add(record);
                            continue;
                        }

                        //情况2:超过一条匹配记录，报错(检查数据中某个要素在专题数据中查找到多条匹配的记录)
                        if (matchedSpecialTopicData.Count > 1)
                        {
                            // Every matched row is flagged, so none of them is later reported
                            // missing. An ambiguous match gets no attribute or position
                            // comparison.
                            matchedSpecialTopicData.ForEach(v => v.Matched = true);
                            // These are sheet row indexes for Excel data and feature OIDs for
                            // vector data, which is why there are two message forms.
                            var filterRows = matchedSpecialTopicData.ConvertAll(v => v.RowIndex);

                            if (SpecialDataType == EnumSpecialDataType.SpecialDataFromExcel)
                            {
                                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.Error, enumFaultType.Other,
                                    $"图层[{layer}]要素{feature.OID}{filterInfo}在专题数据中匹配到{matchedSpecialTopicData.Count}条记录（第{string.Join("、", filterRows)}行）。", geometry: feature.Shape);
                                RecordCollection.Add(record);
                            }
                            else
                            {
                                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.Error, enumFaultType.Other,
                                    $"图层[{layer}]要素{feature.OID}{filterInfo}在专题数据中匹配到{matchedSpecialTopicData.Count}条记录（专题资料要素要素[{string.Join("、", filterRows)}]）。", geometry: feature.Shape);
                                RecordCollection.Add(record);
                            }

                        }
                        //情况3:存在唯一匹配记录，检查数据与专题数据属性对比（比较属性值是否一致、是否有缺失、是否有多余）
                        else
                        {
                            // Exactly one row matched. It is flagged and then compared field by
                            // field and by position.
                            matchedSpecialTopicData[0].Matched = true;
                            var specialRow = matchedSpecialTopicData[0];
                            var specialFilterInfo = "匹配字段：";
                            // This summary shows the reference side's column names and values,
                            // while filterInfo shows the check layer's.
                            foreach (var column in matchedFields.Values)
                            {
                                specialFilterInfo = specialFilterInfo + column + "=" + specialRow.Data[column] + "、";
                            }
                            specialFilterInfo = matchedFields.Count > 0 && matchedFields.Count < 3
                                ? $"（{specialFilterInfo.Trim(new char[] { '、' })}）"
                                : "";
                            //比较属性值
                            //比较非几何数据=比较每一个对比字段对应的数据值
                            foreach (var pair in compareFields)
                            {
                                // A row lacks a column when its cell was never delivered by the
                                // reader; such columns are skipped for that row.
                                if (!specialRow.Data.ContainsKey(pair.Value))
                                {
                                    continue;
                                }

                                // Compare fields missing from the layer were recorded before the
                                // loop and are skipped here.
                                var index = featureClass.FindField(pair.Key);
                                if (index<0)
                                {
                                    continue;
                                }
                                // The reference value is compared untrimmed and with case against
                                // the trimmed feature value. A cell holding 1.0 against a double
                                // field holding 1, which formats as 1, counts as a mismatch.
                                var value = specialRow.Data[pair.Value];
                                //与专题数据中检查字段KEY
                                if (value.Equals($"{feature.Value[index]}".Trim()))
                                {
                                    continue;
                                }

                                // Excel messages cite the sheet row; vector messages cite the
                                // reference feature id.
                                if (SpecialDataType == EnumSpecialDataType.SpecialDataFromExcel)
                                {
                                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"图层[{layer}]要素{feature.OID}字段[{pair.Key}={feature.Value[index]}]与专题数据第{specialRow.RowIndex}行{specialFilterInfo}字段[{pair.Value}={value}]不一致。", geometry: feature.Shape);
                                    RecordCollection.Add(record);
                                }
                                else
                                {
                                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"图层[{layer}]要素{feature.OID}字段[{pair.Key}={feature.Value[index]}]与专题数据要素[{specialRow.RowIndex}]{specialFilterInfo}字段[{pair.Value}={value}]不一致。", geometry: feature.Shape);
                                    RecordCollection.Add(record);
                                }

                            }
                            //比较几何数据
                            if (_isContainXY)
                            {
                                //检查图层是点图层时按容差比较距离
                                if (featureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                                {
                                    // On point layers, the distance between the feature and the
                                    // reference point must not exceed Tolerance. With the default
                                    // 0, any nonzero distance is recorded.
                                    var checkPointGeometry = feature.Shape as IPoint;
                                    var pppc = checkPointGeometry as IProximityOperator;
                                    comReleaser.ManageLifetime(pppc);
                                    IPoint pPoint = new PointClass();
                                    pPoint.PutCoords(specialRow.X, specialRow.Y);
                                    if (pppc.ReturnDistance(pPoint) > Tolerance)
                                    {
                                        if (SpecialDataType == EnumSpecialDataType.SpecialDataFromExcel)
                                        {
                                            var record =
                                                CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                    enumRecordType.Error, enumFaultType.Other,
                                                    $"图层[{layer}]要素{feature.OID}{filterInfo}与专题数据第{specialRow.RowIndex}行{specialFilterInfo}位置不匹配。", geometry: checkPointGeometry);
                                            RecordCollection.Add(record);
                                        }
                                        else
                                        {
                                            var record =
                                                CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                    enumRecordType.Error, enumFaultType.Other,
                                                    $"图层[{layer}]要素{feature.OID}{filterInfo}与专题数据要素[{specialRow.RowIndex}]{specialFilterInfo}位置不匹配。", geometry: checkPointGeometry);
                                            RecordCollection.Add(record);
                                        }
                                    }
                                    
                                }
                                else
                                {

                                    // For lines and polygons, the reference point must touch or
                                    // fall inside the feature. A disjoint point is recorded with
                                    // the feature's shape.
                                    var checkGeometry = feature.Shape;
                                    var gr = checkGeometry as IRelationalOperator;
                                    comReleaser.ManageLifetime(gr);
                                    IPoint pPoint = new PointClass();
                                    pPoint.PutCoords(specialRow.X, specialRow.Y);
                                    var isDisjoint = gr.Disjoint(pPoint);
                                    if (isDisjoint)
                                    {
                                        if (SpecialDataType == EnumSpecialDataType.SpecialDataFromExcel)
                                        {
                                            var record =
                                                CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                                    enumRecordType.Error, enumFaultType.Other,
                                                    $"图层[{layer}]要素{feature.OID}{filterInfo}与专题数据第{specialRow.RowIndex}行{specialFilterInfo}位置不匹配。", geometry: checkGeometry);
                                            RecordCollection.Add(record);
                                        }
                                        else
                                        {
                                            var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Other, $"图层[{layer}]要素{feature.OID}{filterInfo}与专题数据要素[{specialRow.RowIndex}]{specialFilterInfo}位置不匹配。", geometry: checkGeometry);
                                            RecordCollection.Add(record);
                                        }
                                    }
                                }
                            }
                        }
                     
                    }
                    #endregion

                }

                //不合并检查图层时，每个图层检查后即进行缺失检查
                if (IsCheckMissing && !IsMergeCheckObject)
                {
                    // Runs after the cursor block, and only if no early return skipped the layer.
                    // The flags were reset at the start, so these are rows that no feature of this
                    // layer matched.
                    var noMatchSpecialTopicData = specialTopicData.FindAll(v => !v.Matched);
                    noMatchSpecialTopicData.ForEach(v =>
                    {
                        var filterInfo = "匹配字段：";
                        foreach (var column in matchedFields.Values)
                        {
                            filterInfo = filterInfo + column + "=" + v.Data[column] + "、";
                        }

                        IPoint geometry = new PointClass();
                        geometry.PutCoords(v.X, v.Y);
                        filterInfo = matchedFields.Count > 0 && matchedFields.Count < 3
                            ? $"（{filterInfo.Trim(new char[] { '、' })}）"
                            : "";
                        // Unlike the merged report in Execute, this message names the layer rather
                        // than the sheet.
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                             enumFaultType.Other,
                            $"专题数据第{v.RowIndex}行{filterInfo}未在图层[{layer}]中找到对应记录。", geometry: geometry);
                        RecordCollection.Add(record);
                        ComReleaser.ReleaseCOMObject(geometry);
                    });
                }
            }
            catch (Exception e)
            {
                // Errors in one layer are recorded here and do not stop the remaining layers.
                var msg = $"图层[{layer}]检查异常，原因：{e.Message}";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType.Other, msg + "。");
                RecordCollection.Add(record);
                Log(enumOperatorState.Runing, enumMessageType.Error, msg + ", 位置:" + e.StackTrace + "。", maxProcess);
            }
        }

        /// <summary>
        /// 使用指定边界过滤数据
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="whereClause"></param>
        /// <param name="featureIds"></param>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        private bool FilterCheckDataByBoundary(string layerName, string whereClause,out List<string> featureIds, int minProcess)
        {
            // An empty id list is what every failure path returns.
            featureIds = new List<string>();
            try
            {
                // The GP helper is created once per operator and reused for later layers and
                // rules. ModifyProcess pins its progress to this layer's starting value.
                _pythonGP=_pythonGP??new PythonGP(Log, 0, 0, "", true);
                _pythonGP.ModifyProcess(minProcess, minProcess);

                //待过滤的数据：只限输入数据中的已选图层
                GeoObjectValue inputChecObject=new GeoObjectValue(false, true, enumDatasetType.enumDatasetTypeAll);
                // The input is the chosen layer of the current data source with its own where
                // clause, so the selected ids already respect that filter.
                inputChecObject.DefineDataFullPath= CurrentCheckDataSource.FullPath;
                inputChecObject.AddDatasetObjValue(layerName, enumDatasetType.enumDatasetTypeAll, whereClause);

                //过滤数据：边界范围数据
                #region 边界检查范围类型解析
                GeoObjectValue boundaryGeoObject = new GeoObjectValue(false, true, enumDatasetType.enumDatasetTypeAll);
                //自定义边界格式的类型解析：边界数据类型为三个地理对象之一/数据库
                switch (BoundarySourceType)
                {
                    //自定义边界
                    case global::DRAMELIO.Check.BoundaryApplyCheckOperator.enumBoundarySourceType.enumCustomBoundary:
                        // A custom boundary is the first object of BoundaryObject, read inside the
                        // current data source. An empty object gives null, the access to Name
                        // throws, and the catch below handles it.
                        var boundaryDataset = GetFirstGeoData(BoundaryObject);
                        boundaryGeoObject.DefineDataFullPath = CurrentCheckDataSource.FullPath;  //边界对象数据源路径
                        boundaryGeoObject.AddDatasetObjValue(boundaryDataset.Name, enumDatasetType.enumDatasetTypeAll, boundaryDataset.Wherecause);              //边界图层名称
                        break;
                    //数据库边界
                    case global::DRAMELIO.Check.BoundaryApplyCheckOperator.enumBoundarySourceType.enumDatabaseBoundary:
                        // A database boundary uses a fixed path and feature class with no where
                        // clause.
                        boundaryGeoObject.DefineDataFullPath = BoundaryDataPath;  //边界对象数据源路径
                        boundaryGeoObject.AddDatasetObjValue(BoundaryDataFeatureClassName, enumDatasetType.enumDatasetTypeAll, null);              //边界图层名称
                        break;
                    //边界文件
                    case global::DRAMELIO.Check.BoundaryApplyCheckOperator.enumBoundarySourceType.enumBoundaryFile:
                        // A boundary file is resolved through the mapping template for the current
                        // data source name and must be unique, like the vector reference file.
                        var fileMappingPath = OutterDataParseTool.GetOutterMappingFiles(BoundaryFileDirectory, BoundaryFileNameMappingFile, CurrentCheckDataSource.Name, BoundaryFileFormat);
                        if (fileMappingPath.Count == 0)
                            throw new Exception($"根据映射文件[{BoundaryFileNameMappingFile}]，当前数据[{CurrentCheckDataSource.Name}]没有映射文件");
                        if (fileMappingPath.Count > 1)
                            throw new Exception($"根据映射文件[{BoundaryFileNameMappingFile}]，当前数据[{CurrentCheckDataSource.Name}]有多个映射文件[{string.Join(",", fileMappingPath)}]");
                        boundaryDataset = GetFirstGeoData(BoundaryFileBoundaryObject);
                        boundaryGeoObject.DefineDataFullPath = fileMappingPath[0];  //边界对象数据源路径
                        boundaryGeoObject.AddDatasetObjValue(boundaryDataset.Name, enumDatasetType.enumDatasetTypeAll, boundaryDataset.Wherecause);              //边界图层名称
                        break;
                }
                #endregion
                // Selects input features that intersect the boundary; on success, featureIds holds
                // the ids that CheckLayer puts into its OID clause.
                if (!_pythonGP.SelectByLayer(inputChecObject, boundaryGeoObject, EnumSpatialRelation.Intersect, out featureIds))
                {
                    var errMsg = $"图层{layerName}边界过滤异常，详情请查看检查日志";
                    Log(enumOperatorState.Runing, enumMessageType.Warning, errMsg, minProcess);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.Exception, enumFaultType.Other, errMsg));
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                // Exceptions, including the mapping throws above, are logged as warnings and
                // recorded. The caller then checks the layer unfiltered.
                var errMsg = $"图层{layerName}边界数据过滤异常，原因：{e.Message}";
                Log(enumOperatorState.Runing, enumMessageType.Warning, $"{errMsg}，{e.StackTrace}。", minProcess);
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Exception, enumFaultType.Other, $"{errMsg}。"));
                return false;
            }
        }

        /// <summary>
        /// 打开要素类
        /// </summary>
        /// <param name="dataBasePath">数据库文件路径</param>
        /// <param name="layer">图层名称</param>
        /// <param name="minProcess">最小处理进度</param>
        /// <param name="extraErrorMsg">额外的异常信息</param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg="")
        {
            // Objects registered with this releaser are freed when the block ends. The returned
            // feature class is not registered and passes to the caller.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                #region 打开数据库
                var datasourceWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                var datasourceWorkspace = datasourceWorkspaceFactory.OpenWorkspace(dataBasePath);
                var datasourceFeatureWorkspace = datasourceWorkspace as IFeatureWorkspace;
                // A workspace that is not a feature workspace is logged and recorded, and null is
                // returned.
                if (null == datasourceFeatureWorkspace)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Runing, enumMessageType.Error, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", minProcess);
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！");
                    RecordCollection.Add(record);
                    return null;
                }
                comReleaser.ManageLifetime(datasourceWorkspace);
                comReleaser.ManageLifetime(datasourceWorkspaceFactory);
                comReleaser.ManageLifetime(datasourceFeatureWorkspace);
                #endregion


                // A blank name, or a name that is not a feature class in this workspace, yields
                // null after a warning and a record.
                if (string.IsNullOrWhiteSpace(layer)
                    || !WorkspaceExt.ExistsDataset(datasourceWorkspace, layer, esriDatasetType.esriDTFeatureClass))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Runing, enumMessageType.Warning, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", minProcess);
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.Other, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。");
                    RecordCollection.Add(record);
                    return null;
                }
                var inputFeatureClass = datasourceFeatureWorkspace.OpenFeatureClass(layer);
                return inputFeatureClass;
            }

        }

        /// <summary>
        /// Returns the first dataset object of a GeoObjectValue, or null when it has none. The loop
        /// body returns on its first pass after resetting the enumerator.
        /// </summary>
        protected GeoObjectValue.DatasetObjectValue GetFirstGeoData(GeoObjectValue geoObject)
        {
            var geoEnum = geoObject.DatasetObjects.GetEnumerator();
            geoEnum.Reset();
            while (geoEnum.MoveNext())
            {
                var geoData = geoEnum.Current;

                geoEnum.Reset();
                return geoData;
            }

            return null;
        }

        /// <summary>
        /// Writes the rule's records and then clears them. When the rule produced none, one
        /// no-error record is added first, so every rule leaves at least one record in the output.
        /// </summary>
        private void OutMsg(string ruleName)
        {
            if (RecordCollection.RecordCount == 0)
            {
                //检查记录数量为0时添加无错误记录：规则组-数据-规则-记录
                var noErrorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.NoError, enumFaultType.Other, "没有错误。");
                RecordCollection.Add(noErrorRecord);
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Runing,
                enumMessageType.Information, $"开始输出{RecordCollection.RecordCount}检查意见。",90);
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Complete,
                enumMessageType.Information, "完成" + ruleName + "的执行。",100);
        }

        /// <summary>
        /// 获取要素的中心点:点要素返回点要素本身，线要素返回线长度一半处的点，面要素返回质心(质心可能在要素外)
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // Type patterns do not match null, so a null shape falls through to default and
            // returns null.
            switch (geometry)
            {
                case IPoint p:
                    return p;
                // QueryPoint with asRatio false takes an absolute distance, so a line of length 10
                // gives the point 5 units along it.
                case IPolyline pl:
                    var points = pl.Length;
                    IPoint pt = new PointClass(); 
                    pl.QueryPoint(esriSegmentExtension.esriNoExtension, points * 0.5, false, pt);
                    return pt;
                // Polygons and other IArea shapes return their centroid, which can lie outside a
                // concave shape. A failure while reading it returns null.
                case IArea pg:
                    try
                    {
                        return pg?.Centroid;
                    }
                    catch 
                    {
                        return null;
                    }
                // Multipoints and any other types yield no position, and the vector reader then
                // records the feature.
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取边界范围数据几何要素
        /// </summary>
        protected IPolygon GetBoundaryGeometries()
        {
            //获取边界参数
            ParseBoundaryParameters(out var boundaryFilePath, out var boundaryLayerName, out var boundaryWhereClause);
            // ParseBoundaryParameters supplies the path, the layer and the where clause. A blank
            // path or layer stops here.
            if (string.IsNullOrWhiteSpace(boundaryFilePath) || string.IsNullOrWhiteSpace(boundaryLayerName))
                throw new Exception("未能成功解析边界参数");
            IWorkspaceFactory factory = null;
            IFeatureWorkspace workspace = null;
            IFeatureClass featureClass = null;
            IQueryFilter queryFilter = null;
            IEnumGeometry enumGeometry = null;
            try
            {
                factory = WorkspaceFactoryUtil.CreateFromPath(boundaryFilePath);
                workspace =
                    factory?.OpenWorkspace(boundaryFilePath)
                    as IFeatureWorkspace;
                featureClass = workspace?.OpenFeatureClass(boundaryLayerName);
                // Only polygon or polyline boundaries are accepted. A null feature class fails
                // both tests and raises the same exception.
                if (!(featureClass?.ShapeType == esriGeometryType.esriGeometryPolygon) &&
                    !(featureClass?.ShapeType == esriGeometryType.esriGeometryPolyline))
                    throw new Exception("边界要素类不是线要素或面要素，无法提取边界");
                queryFilter = new QueryFilterClass()
                {
                    WhereClause = boundaryWhereClause
                };
                // The count uses the same where clause as the selection. Zero features gives a
                // message that names either the empty class or the unmatched where clause.
                var count = featureClass.FeatureCount(queryFilter);
                if (count < 1)
                {
                    var errMsg = string.IsNullOrWhiteSpace(boundaryWhereClause) ? $"数据[{boundaryFilePath}]要素类[{boundaryLayerName}]中的要素数量为0" : $"数据[{boundaryFilePath}]要素类[{boundaryLayerName}]中没有符合[{boundaryWhereClause}]的边界几何要素";
                    throw new Exception(errMsg);
                }

                // An ID-set selection feeds the geometry enumerator, which yields the shape of
                // each selected feature.
                var pFeatureSelect = featureClass.Select(queryFilter, esriSelectionType.esriSelectionTypeIDSet,
                    esriSelectionOption.esriSelectionOptionNormal, null);
                enumGeometry = new EnumFeatureGeometryClass();
                var pEnumGeometryBind = (IEnumGeometryBind)enumGeometry;
                pEnumGeometryBind.BindGeometrySource(null, pFeatureSelect);
                // An empty geometry of the class's shape type receives the union of all selected
                // shapes, so several boundary parts become one geometry.
                new GeometryEnvironmentClass()
                    .CreateEmptyGeometryByType(featureClass.ShapeType, out var geometry);
                (geometry as ITopologicalOperator).ConstructUnion(enumGeometry);
                switch (geometry.GeometryType)
                {
                    case esriGeometryType.esriGeometryPolygon:
                        return geometry as IPolygon;
                    case esriGeometryType.esriGeometryPolyline:
                        // A polyline union is converted with ToPolygon, and the intermediate line
                        // is released.
                        var polygon = (geometry as IPolyline).ToPolygon();
                        ComReleaser.ReleaseCOMObject(geometry);
                        return polygon;
                    default:
                        return null;
                }
            }
            catch
            {
                // Rethrows unchanged; Execute's boundary catch turns it into a record and skips
                // the rule.
                throw;
            }
            finally
            {
                // These releases run on success and on failure. The returned polygon is not
                // released here; Execute's finally block frees it.
                if (null != enumGeometry) ComReleaser.ReleaseCOMObject(enumGeometry);
                if (null != queryFilter) ComReleaser.ReleaseCOMObject(queryFilter);
                if (null != featureClass) ComReleaser.ReleaseCOMObject(featureClass);
                if (null != workspace) ComReleaser.ReleaseCOMObject(workspace);

                if (null != factory)
                {
                    factory.UnLock();
                    ComReleaser.ReleaseCOMObject(factory);
                }
                // Forces a collection after the COM releases above.
                GC.Collect();
            }
        }
    }
}
