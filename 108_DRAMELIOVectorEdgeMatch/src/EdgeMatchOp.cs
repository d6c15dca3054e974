/*
 * Runs a vector edge-matching check for each rule: it parses the rule parameters, copies them into
 * static settings on MatchCheckWorkflow and FieldValueMatchCheckTool, builds the boundary line of
 * the check data, finds neighbouring datasets, and passes each neighbour with its shared boundary
 * stretch to MatchCheckWorkflow.Execute. Neighbours come from a name-mapping file when one exists,
 * otherwise from a recursive folder search filtered by a buffer around the boundary line. How the
 * boundary of a neighbour is read depends on BoundarySourceType: a layer inside each dataset, an
 * external feature class keyed by a mapped field value, or mapped boundary files. Those static
 * settings are shared and are overwritten for each rule before Check runs, and LogAction reports
 * workflow messages at the progress held in currentProgress.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Check.VectorEdgeMatch;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace DRAMELIO.Vector.EdgeMatch
{
    /// <summary>
    /// These attributes describe the operator to the host framework. The class reads boundary
    /// configuration it does not declare, such as BoundaryObject, BoundaryDataPath,
    /// BoundaryDataFieldName and the mapping-file members, from its BoundaryApplyCheckOperator
    /// base.
    /// </summary>
    [OperatorAttribute("李华", "自由边界接边检查", "07c64899-798f-4cc0-8948-6a9d65a4c10b", "F01", "/", Remark = "基于配置的接边线检查数据属性和位置是否接边", Category = "接边检查")]
    [VersionAttribute("李华", "20210520", "新增自由边界矢量数据类型的位置接边和属性接边检查")]
    [VersionAttribute("李华", "20240813", "相邻数据解析异常问题修复")]
    public class EdgeMatchOp : BoundaryApplyCheckOperator
    {
        #region 规则参数
        /// <summary>
        /// Chooses which branch ParseNeighborDataBoundaryParameters and ParseNeighborDatas take.
        /// Automatic neighbour search handles only the data-layer and external-feature-class
        /// sources; the file source throws there and is caught, which yields no neighbours.
        /// </summary>
        [ParameterAttribute("边界来源类型", typeof(enumBoundarySourceType), "边界设置", "边界数据来源类型", enumParameterType.None, DisplayOrder = 1, CategoryDisplayOrder = 999)]
        [ParameterDefaultValue(enumBoundarySourceType.BoundaryFromDataFeatureClass)]    // 默认 检查数据某层
        public override enumBoundarySourceType BoundarySourceType
        {
            get;
            set;
        }

        /// <summary>
        /// Root folder for both modes: the mapping-file lookup resolves names under it, and
        /// SearchNeighborDatas walks it recursively. A folder that does not exist makes the
        /// automatic search throw, and that exception is logged as a warning.
        /// </summary>
        [ParameterAttribute("相邻数据源目录", typeof(string), "设置相邻数据源", "相邻数据源目录,查找相邻数据源的文件夹", enumParameterType.Folder, CategoryDisplayOrder = 0, DisplayOrder = 1)]
        public string NeighborDataFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Mapping mode is used only when this path is non-blank and the file exists. Any other
        /// value, including a path to a missing file, falls through to the automatic boundary-based
        /// search in Check.
        /// </summary>
        [ParameterAttribute("相邻数据映射模板文件", typeof(string), "设置相邻数据源", "检查数据名称与下发数据名称的映射关系模板文件", enumParameterType.File, CategoryDisplayOrder = 0, DisplayOrder = 2)]
        [ParameterDefaultValue("")]  // 默认值为空 通过接边线自动查找相邻数据
        public string DataNameMappingFile
        {
            get;
            set;
        }

        /// <summary>
        /// Split on ASCII commas into MatchCheckWorkflow.CheckFeatureClassNameArray; a blank value
        /// becomes an empty array.
        /// </summary>
        [ParameterAttribute("检查要素集名称", typeof(string), "设置检查要素集", "检查要素集名称集合,要素集名称之间用逗号分隔", enumParameterType.None, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        public string CheckFeatureClassNames
        {
            get;
            set;
        }

        /// <summary>
        /// Split the same way into IgnoreFeatureClassNameArray. Per its description it only matters
        /// when the check list is empty; that rule is applied by the workflow, not here.
        /// </summary>
        [ParameterAttribute("忽略要素集名称", typeof(string), "设置检查要素集", "检查要素集为空时有效,不进行接边检查的要素集名称,要素集名称之间用逗号分隔", enumParameterType.None, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public string IgnoreFeatureClassNames
        {
            get;
            set;
        }

        /// <summary>
        /// Copied unchanged into MatchCheckWorkflow._Tolerance. The fallback to the data's topology
        /// tolerance named in the description is not applied in this class.
        /// </summary>
        [ParameterAttribute("接边容差", typeof(Double), "设置接边容差", "接边容差值,接边线两侧要素间距离小于此值时,认为位置接边,否则认为位置不接边;当小于数据的拓扑容差时,取数据拓扑容差作为接边容差", enumParameterType.None, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        public double Tolerance
        {
            get;
            set;
        }
        /// <summary>
        /// Used directly as the buffer radius around the boundary line in ParseNeighborDatas, so
        /// only boundary features within this distance pick a neighbour. The value is also handed
        /// to the workflow.
        /// </summary>
        [ParameterAttribute("边界要素查找缓冲距离", typeof(Double), "设置接边容差", "边界要素查找缓冲距离,接边线两侧要素间距离小于此值时,认为需要进行接边;一般为接边容差的10倍，当小于数据的拓扑容差时,取数据拓扑容差的10倍值", enumParameterType.None, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        public double SearchBufferDistance
        {
            get;
            set;
        }

        /// <summary>
        /// Split on ASCII commas into MatchCheckWorkflow.CheckFieldNameArray, and ignore names
        /// likewise into IgnoreFieldNameArray.
        /// </summary>
        [ParameterAttribute("检查字段名称", typeof(string), "设置属性接边字段", "检查字段名称名称集合,用逗号分隔", enumParameterType.None, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        public string CheckFieldNames
        {
            get;
            set;
        }

        [ParameterAttribute("忽略字段名称", typeof(string), "设置属性接边字段", "检查字段名称为空时有效,忽略字段名称,用逗号分隔", enumParameterType.None, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        public string IgnoreFieldNames
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the name lists, this is split on both the ASCII comma and the full-width comma.
        /// For example "0,，-1" gives three entries, the middle one empty. Only null becomes an
        /// empty array; a blank string does not.
        /// </summary>
        [ParameterAttribute("字段缺省值集合", typeof(string), "设置字段缺省值接边规则", "设置属性接边字段的缺省值取值集合,用逗号分隔", enumParameterType.None, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        public string DefaultValues
        {
            get;
            set;
        }

        [ParameterAttribute("不同缺省值是否认为接边", typeof(bool), "设置字段缺省值接边规则", "不同缺省值是否认为接边", enumParameterType.None, CategoryDisplayOrder = 4, DisplayOrder = 2)]
        [ParameterDefaultValue(true)]
        public bool DiffDefaultValueIsEqual
        {
            get;
            set;
        }

        /// <summary>
        /// When false, Execute passes empty strings for the contour layer and field names.
        /// ContourDatasetName and ContourFieldName are then ignored whatever they hold.
        /// </summary>
        [ParameterAttribute("是否包含等值线图层", typeof(bool), "设置等值线参数", "等值线参数", enumParameterType.None, CategoryDisplayOrder = 5, DisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public bool ContainContourDataset
        {
            get;
            set;
        }

        [ParameterAttribute("等值线要素集名称", typeof(string), "设置等值线参数", "等值线要素集名称", enumParameterType.None, CategoryDisplayOrder = 5, DisplayOrder = 2)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "ContainContourDataset", true)]
        public string ContourDatasetName
        {
            get;
            set;
        }

        [ParameterAttribute("等值线值字段名称", typeof(string), "设置等值线参数", "等值线值字段名称", enumParameterType.None, CategoryDisplayOrder = 5, DisplayOrder = 3)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "ContainContourDataset", true)]
        public string ContourFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// Passed unchanged to MatchCheckWorkflow.IsIgnoreSinglePoint, which decides how a polygon
        /// touching the boundary at a single vertex is treated.
        /// </summary>
        [ParameterAttribute("是否检查接边处单顶点", typeof(bool), "接边处是否忽略单顶点", "针对面接边，接边处只有单个顶点，是否忽略单个顶点的接边", enumParameterType.None, CategoryDisplayOrder = 6, DisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public bool IsIgnoreSinglePoint
        {
            get;
            set;
        }
        #endregion

        #region 是否使用边界
        /// <summary>
        /// 强制使用边界
        /// </summary>
        public override bool IsUseBoundary
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 输出日志的进度（当正在计算位置接边中的相邻要素集数据时，进度值采用currentProgress）
        /// </summary>
        private int currentProgress = -1;

        /// <summary>
        /// Forces boundary use on creation; callers can still change IsUseBoundary through the
        /// public setter afterwards.
        /// </summary>
        public EdgeMatchOp()
        {
            IsUseBoundary = true;
        }
        /// <summary>
        /// 检查规则参数有效性
        /// </summary>
        /// <param name="checkRule">检查规则</param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity is exactly whether ParseRuleParameter succeeds. The data sources are not
            // inspected, and errorMsg comes straight from the parser.
            if (this.ParseRuleParameter(checkRule, out errorMsg))
            {

                return true;

            }
            else
            {

                return false;

            }
        }
        /// <summary>
        /// 执行检查
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="allCheckDataSources"></param>
        /// <param name="ruleCollection"></param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {

            // Each rule is handled on its own: the current source and rule are set for logging,
            // the record collection is cleared, parameters are re-parsed, and the shared static
            // settings are overwritten before Check runs.
            foreach (ICheckRule checkRule in ruleCollection)
            {

                this.CurrentCheckDataSource = checkDataSource;
                this.CurrentCheckRule = checkRule;

                // 检查记录清空
                this.RecordCollection.Clear();

                // 检查状态
                this.Log(enumOperatorState.Info, enumMessageType.Job, string.Format("规则{0}开始执行...", checkRule.Name), 0);

                this.Log(enumOperatorState.Info, enumMessageType.Job, string.Format("开始解析规则参数..."), 1);
                string strMsg;
                // A parse failure uses return rather than continue, so any later rules in
                // ruleCollection are not executed for this data source.
                if (!this.ParseRuleParameter(checkRule, out strMsg))
                {
                    Log(enumOperatorState.Error, enumMessageType.Error, "规则参数解析失败，退出检查! 失败原因:" + strMsg, 100);
                    return;
                }
              
                // These assignments go into static members, so they are shared across every use of
                // MatchCheckWorkflow. They must happen before Check, which calls
                // MatchCheckWorkflow.Execute for each neighbour.
                MatchCheckWorkflow.CheckFeatureClassNameArray = string.IsNullOrWhiteSpace(CheckFeatureClassNames) ? new string[] { } : CheckFeatureClassNames.Split(",".ToArray());
                MatchCheckWorkflow.IgnoreFeatureClassNameArray = string.IsNullOrWhiteSpace(IgnoreFeatureClassNames) ? new string[] { } : IgnoreFeatureClassNames.Split(",".ToArray());
                MatchCheckWorkflow._Tolerance = Tolerance;
                MatchCheckWorkflow._SearchBufferDistance = SearchBufferDistance;
                MatchCheckWorkflow.CheckFieldNameArray = string.IsNullOrWhiteSpace(CheckFieldNames) ? new string[] { } : CheckFieldNames.Split(",".ToArray());
                MatchCheckWorkflow.IgnoreFieldNameArray = string.IsNullOrWhiteSpace(IgnoreFieldNames) ? new string[] { } : IgnoreFieldNames.Split(",".ToArray());
                // Hands the workflow a delegate back into this instance. Its messages are
                // therefore logged against CurrentCheckDataSource and CurrentCheckRule at
                // currentProgress.
                MatchCheckWorkflow._Logger = LogAction;

                MatchCheckWorkflow.ContourFieldName = ContainContourDataset ? ContourFieldName : "";
                MatchCheckWorkflow.ContourFCName = ContainContourDataset ? ContourDatasetName : "";
                MatchCheckWorkflow.IsIgnoreSinglePoint = IsIgnoreSinglePoint;
                FieldValueMatchCheckTool.DefaultValueArray = (DefaultValues == null ? new string[] { } : DefaultValues.Split(new char[] { ',', '，' }));
                FieldValueMatchCheckTool.DifferentDefaultValueIsEqual = DiffDefaultValueIsEqual;

                // Base progress value. Check adds fixed offsets to it (+5, +10, +11, +13, +15) and
                // spreads the remaining range up to 85 across the neighbours.
                int progress = 5;
                this.RecordCollection.Add(this.Check(checkDataSource, checkRule, progress));


                // 写入检查结果
                if (this.RecordCollection.RecordCount < 1)
                {    // 无错记录
                    this.RecordCollection.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ResultInfo, enumFaultType.NoError, string.Format("没有错误"), 0, null));
                }
                CheckRecordWriter.Write(this.RecordCollection);

                this.Log(enumOperatorState.Info, enumMessageType.Job, string.Format("规则{0}执行完成...", checkRule.Name), 100);
            }

        }

        /// <summary>
        /// 自定义的日志输出方法
        /// </summary>
        /// <param name="msg"></param>
        public void LogAction(string msg)
        {
            // Uses the overload that takes the source and rule explicitly, with the field
            // currentProgress rather than a passed-in value. Each callback is tagged with the
            // latest progress that Check has set.
            this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Info, enumMessageType.Job, msg, currentProgress);
        }

        /// <summary>
        /// 进行接边检查
        /// </summary>
        /// <param name="checkDataSource">检查数据源</param>
        /// <param name="checkRule">检查规则</param>
        /// <param name="progress">进度</param>
        /// <returns>检查记录集</returns>
        public CheckRecordCollection Check(ICheckDataSource checkDataSource, ICheckRule checkRule, int progress)
        {
            // The ComReleaser releases every COM object handed to ManageLifetime when the block
            // ends. That covers the boundary geometries and each neighbour match line that reaches
            // the loop below.
            using (ComReleaser comReleaser = new ComReleaser())
            {

                CheckRecordCollection records = new CheckRecordCollection();

                Log(enumOperatorState.Info, enumMessageType.Job, "开始构造数据边界线...", progress + 5);

                // 边界线
                var boundaryGeo = GetUnionBoundaryGeometriey();
                // The boundary line is the shared input for both neighbour strategies. Every
                // neighbour match line is the part of a neighbour boundary geometry that
                // intersects this line.
                var boundaryLine = GetUnionBoundaryLine();
                comReleaser.ManageLifetime(boundaryGeo);
                comReleaser.ManageLifetime(boundaryLine);


                Log(enumOperatorState.Info, enumMessageType.Job, "开始解析相邻数据...", progress + 10);

                // 一、先解析需要接边的相邻数据源，多个数据源
                List<string> neighborDatas = null;

                // 外部相邻数据关系表文件目录。如果为空，则表示需要根据边界线查找相邻数据
                Dictionary<string, IPolyline> tileMatchLine = new Dictionary<string, IPolyline>();   // 目标图幅与匹配线

                // Mapping mode: neighbour paths come from the mapping file for this data source's
                // name, limited to .gdb or .mdb data. Each neighbour's match line is then built by
                // ParseMatchLine.
                if (!string.IsNullOrWhiteSpace(DataNameMappingFile) && File.Exists(DataNameMappingFile))
                {
                    neighborDatas = OutterDataParseTool.GetOutterMappingFiles(NeighborDataFolder, DataNameMappingFile, checkDataSource.Name, "*.gdb|*.mdb");
                    // An empty mapping result is reported as one Fail record with the rule's fault
                    // type, and the check stops at once with nothing compared.
                    if (neighborDatas.Count < 1)
                    {
                        records.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Fail, checkRule.FaultType, $"依据{DataNameMappingFile},数据{checkDataSource.Name}在{NeighborDataFolder}不存在对应的相邻数据", 1, null));
                        return records;
                    }
                    ParseMatchLine(boundaryLine, neighborDatas, progress + 11, out tileMatchLine);
                }
                else
                {
                    Log(enumOperatorState.Info, enumMessageType.Warning, string.Format("相邻数据配置文件未设置,将利用接边线自动查找相邻数据..."), progress + 11);
                    // Automatic mode returns only neighbours whose boundary features fell inside
                    // the search buffer. The dictionary holds a match line for each one returned.
                    neighborDatas = ParseNeighborDatas(checkDataSource, boundaryLine, progress + 12, out tileMatchLine);
                }
                Log(enumOperatorState.Info, enumMessageType.Job, string.Format("共{0}个相邻数据...", neighborDatas.Count), progress + 13);

               
                // 三、进行接边检查
                Log(enumOperatorState.Info, enumMessageType.Job, "开始接边检查...", progress + 15);

                // 进度步长
                int progressStepLength = neighborDatas.Count > 0 ? (85 - progress) / neighborDatas.Count : 0;
                currentProgress = progress + 15;

                foreach (string neighborData in neighborDatas)
                {
                    // In mapping mode a neighbour gets no entry when its boundary query matched no
                    // feature or its parsing threw. Such neighbours are skipped with a warning
                    // instead of failing the whole check.
                    if (!tileMatchLine.ContainsKey(neighborData))
                    {
                        Log(enumOperatorState.Info, enumMessageType.Warning, $"接边数据{neighborData}未获取到对应的边界数据(或取边界数据为空)，请检查数据...", currentProgress);
                        continue;
                    }

                    // The match line is registered for release before the self-comparison below,
                    // so it is released even when this neighbour is skipped.
                    comReleaser.ManageLifetime(tileMatchLine[neighborData]);

                    // Names are compared without extension and case-sensitively. For example
                    // "H50.gdb" is skipped when the check data is "H50.mdb", because both reduce
                    // to "H50".
                    if (Path.GetFileNameWithoutExtension(neighborData).Equals(Path.GetFileNameWithoutExtension(checkDataSource.FullPath)))
                    {   // 相邻数据与检查数据一致
                        continue;
                    }

                    // The upper-case name is used only in the log message. The record collection
                    // returned by the workflow for each pair is merged into the result.
                    currentProgress = progress + progressStepLength;
                    string matchDataName = Path.GetFileNameWithoutExtension(neighborData).ToUpper();
                    Log(enumOperatorState.Info, enumMessageType.Job, checkDataSource.Name + "与" + matchDataName + "接边检查开始执行...", currentProgress);
                    records.Add(MatchCheckWorkflow.Execute(checkDataSource, neighborData, checkRule, tileMatchLine[neighborData]));
                }

                tileMatchLine.Clear();

                return records;
            }
        }

        /// <summary>
        /// 解析外部相邻数据文件模式下的接边线
        /// </summary>
        /// <param name="boundaryLine">边界线</param>
        /// <param name="neighborDatas">相邻数据集合</param>
        /// <param name="progress">进度</param>
        /// <param name="matchLineDict">相邻数据对应的接边线集合</param>
        public void ParseMatchLine(IPolyline boundaryLine, List<string> neighborDatas, int progress, out Dictionary<string, IPolyline> matchLineDict)
        {
            // A single filter is reused for every neighbour, with only WhereClause replaced each
            // time. No geometry is set on it, so the whole boundary class is selected by
            // attribute, not by location.
            matchLineDict = new Dictionary<string, IPolyline>();
            IQueryFilter queryFilter = new SpatialFilterClass();
            foreach (var item in neighborDatas)
            {
                try
                {
                    // Any exception here, such as missing boundary settings or an ambiguous
                    // mapping, is caught below for this neighbour only, and processing moves to
                    // the next one.
                    ParseNeighborDataBoundaryParameters(item, out string outUoundaryFullPath, out string outFeatureClassName, out string outWhereCause);
                    queryFilter.WhereClause = outWhereCause;

                    this.Log(enumOperatorState.Info, enumMessageType.Job, "开始解析相邻数据" + item + "...", progress + 11);
                    IWorkspace workspace = WorkspaceFactoryExt.OpenWorkspace(WorkspaceFactoryUtil.CreateFromPath(outUoundaryFullPath), outUoundaryFullPath);
                    IFeatureClass featureClass = (workspace as IFeatureWorkspace).OpenFeatureClass(outFeatureClassName);
                    // A neighbour whose filter matches no feature gets no dictionary entry. Check
                    // later skips it with a warning.
                    if (featureClass.FeatureCount(queryFilter) > 0)
                    {
                        IEnumGeometry geometries = new EnumFeatureGeometryClass();
                        // The selected object IDs feed an enumerator bound to the selection set.
                        // ConstructUnion then merges all selected shapes into one geometry.
                        ISelectionSet selectionSet = featureClass.Select(queryFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
                        IEnumGeometryBind bind = geometries as IEnumGeometryBind;
                        bind.BindGeometrySource(null, selectionSet);
                        // 构造几何体
                        IGeometry geo;
                        // The empty target geometry takes the feature class's shape type, so the
                        // union of polygons stays a polygon and the union of lines stays a
                        // polyline.
                        new GeometryEnvironmentClass().CreateEmptyGeometryByType(featureClass.ShapeType, out geo);
                        (geo as ITopologicalOperator).ConstructUnion(geometries);
                        // The union is projected into the boundary line's spatial reference before
                        // intersecting, so both inputs of Intersect share one coordinate system.
                        geo.Project(boundaryLine.SpatialReference);

                        // The one-dimensional intersection keeps only the linear stretches where
                        // the neighbour's boundary overlaps the check data's boundary line. That
                        // stretch becomes the match line for this neighbour.
                        matchLineDict[item] = (geo as ITopologicalOperator).Intersect(boundaryLine, esriGeometryDimension.esriGeometryDimension1Dimension) as IPolyline;

                    }
                }
                catch (Exception ex)
                {
                    this.Log(enumOperatorState.Info, enumMessageType.Warning, "相邻数据" + item + "解析异常。原因：" + ex.Message + ",位置：" + ex.StackTrace, progress + 11);
                    continue; 
                }
            }
        }

        /// <summary>
        /// 解析相邻数据
        /// </summary>
        /// <param name="checkDataSource">当前检查数据源</param>
        /// <param name="boundaryLine">边界线</param>
        /// <param name="progress">进度</param>
        /// <param name="matchLineDict">相邻数据对应的接边线集合</param>
        /// <returns></returns>
        public List<string> ParseNeighborDatas(ICheckDataSource checkDataSource, IPolyline boundaryLine, int progress, out Dictionary<string, IPolyline> matchLineDict)
        {
            List<string> outNeighborDatas = new List<string>();
            matchLineDict = new Dictionary<string, IPolyline>();
            try
            {
                // The pattern comes from the data source format; for example the format "gdb"
                // gives "*.gdb". For that format the recursive search returns whole .gdb
                // directories rather than files.
                List<string> allNeighborDatas = SearchNeighborDatas("*." + CurrentCheckDataSource.Format);

                ITopologicalOperator topo = boundaryLine as ITopologicalOperator;
                // Buffers the boundary line by SearchBufferDistance, and the spatial filter keeps
                // only boundary features intersecting that band. Neighbours whose boundary lies
                // farther away are never selected.
                IGeometry bufferbuffer = topo.Buffer(SearchBufferDistance);
                ISpatialFilter queryFilter = new SpatialFilterClass();
                queryFilter.Geometry = bufferbuffer;  // 获取边界线两侧设置距离的buffer内的数据
                queryFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                switch (BoundarySourceType)
                {
                    
                    // 边界数据是数据集的数据某层
                    case enumBoundarySourceType.BoundaryFromDataFeatureClass:

                        foreach (var neighborData in allNeighborDatas)
                        {
                            // The check data itself is excluded by name without extension, the
                            // same rule Check applies later.
                            if (Path.GetFileNameWithoutExtension(neighborData).Equals(Path.GetFileNameWithoutExtension(checkDataSource.FullPath)))
                            {
                                continue;
                            }
                            try
                            {
                                // In this case the boundary path is the neighbour dataset itself,
                                // and the layer name and where clause come from the single
                                // configured BoundaryObject.
                                ParseNeighborDataBoundaryParameters(neighborData, out string outUoundaryFullPath, out string outFeatureClassName, out string outWhereCause);
                                queryFilter.WhereClause = outWhereCause;
                                Log(enumOperatorState.Info, enumMessageType.Job, $"开始解析相邻数据{neighborData}...", progress + 11);
                                IWorkspace workspace = WorkspaceFactoryExt.OpenWorkspace(WorkspaceFactoryUtil.CreateFromPath(outUoundaryFullPath), outUoundaryFullPath);
                                IFeatureClass featureClass = (workspace as IFeatureWorkspace).OpenFeatureClass(outFeatureClassName);
                                // Only neighbours with at least one boundary feature in the buffer
                                // are added to both the list and the dictionary, so each returned
                                // path has a match line.
                                if (featureClass.FeatureCount(queryFilter) > 0)
                                {
                                    IEnumGeometry geometries = new EnumFeatureGeometryClass();
                                    ISelectionSet selectionSet = featureClass.Select(queryFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
                                    IEnumGeometryBind bind = geometries as IEnumGeometryBind;
                                    bind.BindGeometrySource(null, selectionSet);
                                    // 构造几何体
                                    IGeometry geo;
                                    new GeometryEnvironmentClass().CreateEmptyGeometryByType(featureClass.ShapeType, out geo);
                                    (geo as ITopologicalOperator).ConstructUnion(geometries);
                                    ITopologicalOperator topol = geo as ITopologicalOperator;   // 获匹配数据与边界线的相交线
                                    matchLineDict[neighborData] = topol.Intersect(boundaryLine, esriGeometryDimension.esriGeometryDimension1Dimension) as IPolyline;
                                    outNeighborDatas.Add(neighborData);
                                }
                            }
                            catch (Exception ex)
                            {
                                this.Log(enumOperatorState.Info, enumMessageType.Warning, $"相邻数据{neighborData}解析异常。原因：" + ex.Message + ",位置：" + ex.StackTrace, progress + 11);
                                continue;
                            }
                        }



                        break;
                    // 边界数据是数据集图幅内的某个属性
                    case enumBoundarySourceType.BoundaryFromOtherDataFeatureClass:

                        // The boundary class is shared by all datasets, so it is opened once. The
                        // where clause comes from the check data's own mapping and excludes the
                        // check data's own value of the boundary field.
                        ParseNeighborDataBoundaryParameters(CurrentCheckDataSource.FullPath, out string outBoundaryFullPath, out string outBoundaryFeatureClassName, out string outBoundaryWhereCause);
                        queryFilter.WhereClause = outBoundaryWhereCause;
                        IWorkspace boundaryWorkspace = WorkspaceFactoryExt.OpenWorkspace(WorkspaceFactoryUtil.CreateFromPath(outBoundaryFullPath), outBoundaryFullPath);
                        IFeatureClass boundaryFeatureClass = (boundaryWorkspace as IFeatureWorkspace).OpenFeatureClass(outBoundaryFeatureClassName);

                        // Maps each neighbour's single mapped field value to its path. If two
                        // neighbours map to the same value, the later one overwrites the earlier.
                        Dictionary<string, string> names = new Dictionary<string, string>();   // 映射编号与数据名

                        foreach (var neighborData in allNeighborDatas)
                        {
                            if (Path.GetFileNameWithoutExtension(neighborData).Equals(Path.GetFileNameWithoutExtension(checkDataSource.FullPath)))
                            {
                                continue;
                            }
                            
                            List<string> tileNames = OutterDataParseTool.GetOutterMappingName(this.BoundaryDataFieldValueMappingFile, Path.GetFileNameWithoutExtension(neighborData));
                            // A neighbour with zero or several mapped values throws. The outer
                            // catch then ends the search, logs a warning and returns the
                            // neighbours collected so far.
                            if (tileNames.Count == 0) throw new Exception($"根据映射文件[{BoundaryDataFieldValueMappingFile}]，相邻数据[{neighborData}]没有映射值");
                            else if (tileNames.Count > 1) throw new Exception($"根据映射文件[{BoundaryDataFieldValueMappingFile}]，相邻数据[{neighborData}]有多个映射值[{string.Join(",", tileNames)}]");
                            names[tileNames[0]] = neighborData;
                        }

                        // 边界要素类边界字段的字段名
                        int fieldIndex = boundaryFeatureClass.FindField(BoundaryDataFieldName);
                        if (fieldIndex < 0) throw new Exception($"边界数据中[{outBoundaryFullPath}]，数据集不存在字段[{BoundaryDataFieldName}]");
                        var features = boundaryFeatureClass.QueryFeature(queryFilter, true);
                        foreach (var feature in features)
                        {
                            // A null field value is treated as the empty string. It then matches a
                            // neighbour only if one was mapped to "".
                            string tile = feature.Value[fieldIndex] == null ? "" : feature.Value[fieldIndex].ToString();
                            if (names.ContainsKey(tile))
                            {
                                ITopologicalOperator topol = feature.Shape as ITopologicalOperator;   // 获匹配数据与边界线的相交线
                                // The match line is the part of this boundary feature's shape that
                                // overlaps the check data's boundary line. The neighbour path is
                                // added to the result.
                                matchLineDict[names[tile]] = topol.Intersect(boundaryLine, esriGeometryDimension.esriGeometryDimension1Dimension) as IPolyline;
                                outNeighborDatas.Add(names[tile]);
                            }
                            else
                            {
                                // Boundary features whose value maps to no neighbour dataset in
                                // the folder are only reported, not treated as errors.
                                Log(enumOperatorState.Info, enumMessageType.Warning, $"边界数据中记录的名称为{tile}的数据在相邻数据目录中找不到对应数据源...", progress);
                            }
                        }


                        break;
                    // 边界文件是外部的形状文件
                    case enumBoundarySourceType.BoundaryFromFile:
                        // Boundary files are not supported in automatic mode. This exception
                        // becomes a warning and an empty neighbour list.
                        throw new Exception($"尚不支持{enumBoundarySourceType.BoundaryFromFile.ToDisplayName()}");
                   
                }

            }
            catch (Exception ex)
            {
                // Any exception from the search or the switch ends neighbour discovery here and
                // returns whatever was gathered before it. Per-neighbour errors in the data-layer
                // case are already caught inside its loop.
                Log(enumOperatorState.Info, enumMessageType.Warning, $"接边线获取相邻数据异常。原因：" + ex.Message + ",位置：" + ex.StackTrace, progress );
                return outNeighborDatas;
            }
            return outNeighborDatas;
        }

        /// <summary>
        /// 检索相邻数据
        /// </summary>
        /// <param name="pattern">模式</param>
        /// <returns>相邻数据集合</returns>
        public List<string> SearchNeighborDatas(string pattern)
        {
            // A missing folder throws rather than returning an empty list. ParseNeighborDatas
            // catches it and logs a warning.
            if (!Directory.Exists(NeighborDataFolder)) throw new DirectoryNotFoundException("相邻数据目录不存在:" + NeighborDataFolder);
            List<string> neighborDatas = new List<string>();
            DirectoryInfo outterDataFolder = new DirectoryInfo(NeighborDataFolder);
            neighborDatas.AddRange(SearchNeighborDatas(outterDataFolder, pattern));
            return neighborDatas;
        }

        /// <summary>
        /// 使用指定要素路径模式检索相邻数据
        /// </summary>
        /// <param name="directoryInfo">文件夹信息</param>
        /// <param name="pattern">数据模式</param>
        /// <returns>邻近数据列表</returns>
        public List<string> SearchNeighborDatas(DirectoryInfo directoryInfo, string pattern)
        {
            List<string> neighborDatas = new List<string>();
            // A directory whose name contains ".GDB" counts as a single dataset when the check
            // format is GDB. It is returned without listing or descending into its contents.
            if (directoryInfo.Name.ToUpper().Contains(".GDB") && CurrentCheckDataSource.Format.ToUpper() == "GDB")   // 格式为gdb
            {
                neighborDatas.Add(directoryInfo.FullName);
                return neighborDatas;
            }
            // Files matching the pattern in this directory are listed first, then each
            // subdirectory is searched recursively.
            FileInfo[] filesInfo = directoryInfo.GetFiles(pattern);
            foreach (var fileInfo in filesInfo)
                neighborDatas.Add(fileInfo.FullName);
            DirectoryInfo[] subDeirInfos = directoryInfo.GetDirectories();
            foreach (DirectoryInfo subdirInfo in subDeirInfos)
            {
                //排除隐藏系统文件夹  
                if ((subdirInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    continue;
                }

                if ((subdirInfo.Attributes & FileAttributes.System) == FileAttributes.System)
                {
                    continue;
                }

                neighborDatas.AddRange(SearchNeighborDatas(subdirInfo, pattern));
            }
            return neighborDatas;
        }

        /// <summary>
        /// 解析相邻数据名的边界参数
        /// </summary>
        /// <param name="dataFullName">相邻数据名</param>
        /// <param name="neighborBoundaryFullPath">相邻数据的边界数据的完全路径</param>
        /// <param name="neighborBoundaryFeatureClassName">相邻数据的边界数据的要素类名</param>
        /// <param name="neighborBoundaryWhereCause">相邻数据的边界数据的过滤器条件</param>
        private void ParseNeighborDataBoundaryParameters(string dataFullName, out string neighborBoundaryFullPath, out string neighborBoundaryFeatureClassName, out string neighborBoundaryWhereCause)
        {

            // Every output starts empty so each one is assigned on every path. Branches that need
            // no filter leave the where clause empty.
            neighborBoundaryFullPath = string.Empty;
            neighborBoundaryFeatureClassName = string.Empty;
            neighborBoundaryWhereCause = string.Empty;

            switch (BoundarySourceType)
            {
               
                case enumBoundarySourceType.BoundaryFromDataFeatureClass:

                    // The data-layer source requires exactly one configured layer. Its name and
                    // where clause are read from the first and only dataset object.
                    if (BoundaryObject == null || BoundaryObject.DatasetObjCount != 1) throw new Exception("边界是检查数据某层，但是规则参数未设置或数量不为1");
                    // The boundary is read from the given dataset itself, so each neighbour
                    // supplies its own boundary layer.
                    neighborBoundaryFullPath = dataFullName;
                    neighborBoundaryFeatureClassName = BoundaryObject.DatasetNames[0];
                    neighborBoundaryWhereCause = BoundaryObject.DatasetObjects.ElementAt(0).Wherecause;
                    break;

                case enumBoundarySourceType.BoundaryFromOtherDataFeatureClass:

                    // External-feature-class mode needs the boundary data path, the field name and
                    // the value-mapping file. Each missing setting throws with its own message.
                    if (string.IsNullOrWhiteSpace(BoundaryDataPath)) throw new Exception("边界来自外部要素，但边界数据名称未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryDataFieldName)) throw new Exception("边界来自外部要素，但边界字段名称未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryDataFieldValueMappingFile)) throw new Exception("边界来自外部要素，但字段属性值映射模板文件未设置");
                    // The data name without extension must map to exactly one field value; zero or
                    // several values throw.
                    List<string> names = OutterDataParseTool.GetOutterMappingName(this.BoundaryDataFieldValueMappingFile, Path.GetFileNameWithoutExtension(dataFullName));
                    if (names.Count == 0) throw new Exception($"根据映射文件[{BoundaryDataFieldValueMappingFile}]，当前数据[{dataFullName}]没有映射值");
                    else if (names.Count > 1) throw new Exception($"根据映射文件[{BoundaryDataFieldValueMappingFile}]，当前数据[{dataFullName}]有多个映射值[{string.Join(",", names)}]");
                    // Builds an inequality filter that excludes the mapped value, with single
                    // quotes doubled for SQL. For example field "TILE" and value "A'1" give TILE
                    // <> 'A''1'.
                    neighborBoundaryWhereCause = $"{BoundaryDataFieldName} <> '{(names[0] ?? string.Empty).Replace("'", "''")}'";
                    // For a shapefile path the layer name is the file name without extension.
                    // Otherwise BoundaryDataFeatureClassName must also be set.
                    if (Path.GetExtension(BoundaryDataPath).ToUpper().Contains("SHP"))
                    {

                        neighborBoundaryFullPath = BoundaryDataPath;
                        neighborBoundaryFeatureClassName = Path.GetFileNameWithoutExtension(BoundaryDataPath);
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(BoundaryDataFeatureClassName)) throw new Exception("边界来自外部要素，但边界要素类名称未设置");
                        neighborBoundaryFullPath = BoundaryDataPath;
                        neighborBoundaryFeatureClassName = BoundaryDataFeatureClassName;
                    }

                    break;
                case enumBoundarySourceType.BoundaryFromFile:

                    if (string.IsNullOrWhiteSpace(BoundaryFileDirectory)) throw new Exception("边界来自外部文件，但边界文件目录未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryFileNameMappingFile)) throw new Exception("边界来自外部文件，但边界文件映射模板文件未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryFileFormat)) throw new Exception("边界来自外部文件，但边界文件数据格式未设置");
                    // Boundary-file mode maps the data name to exactly one file of
                    // BoundaryFileFormat in BoundaryFileDirectory. Zero or several matches throw.
                    List<string> files = OutterDataParseTool.GetOutterMappingFiles(BoundaryFileDirectory, BoundaryFileNameMappingFile, Path.GetFileNameWithoutExtension(dataFullName), BoundaryFileFormat);
                    if (files.Count == 0) throw new Exception($"根据映射文件[{BoundaryFileNameMappingFile}]，数据[{dataFullName}]没有映射文件");
                    else if (files.Count > 1) throw new Exception($"根据映射文件[{BoundaryFileNameMappingFile}]，数据[{dataFullName}]有多个映射文件[{string.Join(",", files)}]");
                    neighborBoundaryFullPath = files[0];
                    // A shapefile boundary uses its whole file with no filter. Any other format
                    // must name exactly one layer and where clause through
                    // BoundaryFileBoundaryObject.
                    if (BoundaryFileFormat.ToUpper().Contains("SHP"))
                    {
                        neighborBoundaryFeatureClassName = Path.GetFileNameWithoutExtension(neighborBoundaryFullPath);
                        neighborBoundaryWhereCause = "";  
                    }
                    else
                    {
                        if (BoundaryFileBoundaryObject == null || BoundaryFileBoundaryObject.DatasetObjCount != 1) throw new Exception("边界是外部文件某层时，但是规则参数未设置或数量不为1");
                        neighborBoundaryFeatureClassName = BoundaryFileBoundaryObject.DatasetNames[0];
                        neighborBoundaryWhereCause = BoundaryFileBoundaryObject.DatasetObjects.ElementAt(0).Wherecause;
                    }

                    break;
                // Any other source type throws, and the caller's catch turns this into a
                // per-neighbour or per-search warning.
                default:
                    throw new Exception("边界来源类型设置不正确");
            }

        }
    }
}
