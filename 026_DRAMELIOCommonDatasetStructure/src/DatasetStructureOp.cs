/*
 * Checks a geodatabase against a reference template database for surplus or missing datasets,
 * empty feature classes and tables, differing feature-dataset membership, and mismatched dataset,
 * feature, geometry and Z/M types. For each rule, Execute parses the rule parameters into the
 * properties below and loads both databases into DatasetCache snapshots through CacheDataset. It
 * then runs only the Check methods whose Allow switch is off, and adds each method's records to
 * the shared RecordCollection. Records are written to CheckRecordWriter once per rule, and the
 * collection is cleared between rules so that no record is written twice.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Linq;

namespace DRAMELIO.Common.DatasetStructure
{
    /// <summary>
    /// 数据集结构检查
    /// </summary>
    [Operator("开发者甲", "数据集结构检查", "96000222-d2c1-4b2e-af32-023bcea9dbaf", "F01", "对给定数据源的数据集组织结构进行检查,主要检查是否有多余数据集,是否有缺失数据集," +
        "同名数据集是否类型一致,是否存在空数据集,数据集组织结构是否一致", Category = "结构定义")]
    [Version("开发者甲", "20201229", "新增检查是否有多余数据集,是否有缺失数据集,同名数据集是否类型一致,是否存在空数据集,数据集组织结构是否一致")]
    [Version("开发者乙", "20230726", "修复M值检查结果相反的bug；增加Z值M值检查参数设置。")]
    [Version("开发者乙", "20230731", "增加空图层检查时排除层参数。")]
    [Version("开发者丙", "20230821", "增加模板文件参数未填写验证。")]
    public class DatasetStructureOp : CheckOperator
    {

        /// <summary>
        /// Path to the template database; Execute accepts it as either an existing file or an
        /// existing directory before opening it as a workspace.
        /// </summary>
        [Parameter(name: "模板数据", valueType: typeof(string), category: "常规设置", parameterType: enumParameterType.FileValue
          , description: "标准数据库参考模板文件，支持*.mdb或*.gdb格式。", DisplayOrder = 1)]
        [ParameterDefaultValue("*.mdb|*.gdb")]
        public string TemplateDataFile { get; set; }

        [Parameter("是否允许多余", typeof(bool), "常规设置", description: "选中：允许存在多余的数据集；未选中：不允许多余。", DisplayOrder = 2)]
        [ParameterDefaultValue(false)]
        public bool AllowSurplus { get; set; }

        /// <summary>
        /// When false, Execute runs CheckMissing; when true, no missing-dataset check runs at all.
        /// </summary>
        [Parameter("是否允许缺失", typeof(bool), "常规设置", description: "选中：允许缺失部分数据集（注意不是所有图层都允许缺失）；未选中：不允许缺失。", DisplayOrder = 3)]
        [ParameterDefaultValue(false)]
        public bool AllowMissing { get; set; }

        /// <summary>
        /// Read only by CheckMissing, which runs only when AllowMissing is false; names are split
        /// and matched exactly as described there.
        /// </summary>
        [Parameter("允许缺失的要素类", typeof(string), "常规设置",
            description: "当不允许缺失时，可设置允许缺失的例外图层，用逗号或分号隔开(不区分中英文)。", DisplayOrder = 4)]
        [ParameterDefaultValue(false)]
        [ParameterEnable(false, "AllowMissing", false)]
        public string MissingFeatureClassList { get; set; }

        /// <summary>
        /// When false, CheckEmpty reports every feature class with zero features, apart from those
        /// in EmptyFeatureClassList.
        /// </summary>
        [Parameter("是否允许空要素图层", typeof(bool), "常规设置",
            description: "选中：允许要素类为空（即保留空要素类）；未选中：不允许空要素类。", DisplayOrder = 5)]
        [ParameterDefaultValue(false)]
        public bool AllowEmptyFeatureClass { get; set; }

        /// <summary>
        /// Exception list for the empty feature class check, parsed in CheckEmpty the same way as
        /// MissingFeatureClassList.
        /// </summary>
        [Parameter("允许为空的要素类", typeof(string), "常规设置",
           description: "当不允许不空时，可设置允许不空的例外图层，用逗号或分号隔开(不区分中英文)。", DisplayOrder = 6)]
        [ParameterDefaultValue(false)]
        [ParameterEnable(false, "AllowEmptyFeatureClass", false)]
        public string EmptyFeatureClassList { get; set; }

        [Parameter("是否允许空表", typeof(bool), "常规设置",
            description: "选中：允许表为空（即保留空表）；未选中：不允许空表。", DisplayOrder = 7)]
        [ParameterDefaultValue(false)]
        public bool AllowEmptyTable { get; set; }

        /// <summary>
        /// Exception list for the empty table check, parsed in CheckEmpty the same way as the other
        /// lists.
        /// </summary>
        [Parameter("允许为空的表", typeof(string), "常规设置",
           description: "当不允许不空时，可设置允许不空的例外表，用逗号或分号隔开(不区分中英文)。", DisplayOrder = 8)]
        [ParameterDefaultValue(false)]
        [ParameterEnable(false, "AllowEmptyTable", false)]
        public string EmptyTableList { get; set; }

        /// <summary>
        /// When false, CheckStructure compares which feature dataset each same-named, same-typed
        /// dataset belongs to.
        /// </summary>
        [Parameter("是否允许数据集组织不一致", typeof(bool), "常规设置",
            description: "选中：允许数据集组织不一致；未选中：不允许数据集组织不一致。支持要素类、关系类、拓扑类和几何网络存储。（一般不允许）", DisplayOrder = 9)]
        [ParameterDefaultValue(false)]
        public bool AllowStructure { get; set; }

        [Parameter("是否允许要素类型（简单、几何网络等）不一致", typeof(bool), "常规设置",
            description: "选中：允许要素集要素类型不一致；未选中：不允许要素集要素类型不一致（一般不允许）", DisplayOrder = 10)]
        [ParameterDefaultValue(false)]
        public bool AllowFeatureType { get; set; }

        [Parameter("是否允许几何类型（点、线、面等）不一致", typeof(bool), "常规设置",
            description: "选中：允许要素集几何类型不一致；未选中：不允许要素集几何类型不一致（一般不允许）", DisplayOrder = 11)]
        [ParameterDefaultValue(false)]
        public bool AllowGeometryType { get; set; }

        /// <summary>
        /// When false, CheckDatasetType compares the HasZ and HasM flags with the template's shape
        /// field, so a missing Z or M is reported as well as an extra one.
        /// </summary>
        [Parameter("是否允许要素类存在Z值、M值", typeof(bool), "常规设置",
            description: "选中：许要素类存在Z值、M值；未选中：不允许要素类存在Z值、M值（一般不允许）。", DisplayOrder = 12)]
        [ParameterDefaultValue(false)]
        public bool AllowZmValue { get; set; }

        /// <summary>
        /// Opens the workspace at a path and snapshots its datasets into a cache; returns false
        /// with a null cache when any step throws, and Execute then records a data-source failure
        /// and moves on to the next rule.
        /// </summary>
        protected bool CacheDataset(string dataFullPath, out DatasetCache datasetCache)
        {
            // The releaser frees the factory and workspace COM objects when the block ends, so the
            // cache must be built before that happens.
            using (ComReleaser releaser = new ComReleaser())
            {
                try
                {
                    IWorkspaceFactory factory = WorkspaceFactoryUtil.CreateFromPath(dataFullPath);
                    releaser.ManageLifetime(factory);
                    IWorkspace workspace = factory.OpenWorkspace(dataFullPath);
                    releaser.ManageLifetime(workspace);
                    // The cache is built while the workspace is still open, because the workspace
                    // is released as soon as this method returns.
                    datasetCache = workspace.CacheDataset();
                    factory.UnLock();
                    return true;
                }
                catch (Exception ex)
                {
                    // The exception message and stack trace go only to the log; the caller adds
                    // its own shorter record that points the user to that log.
                    Log(enumOperatorState.ERROR, enumMessageType.Result, "获取数据集失败,原因:" + ex.Message + ",位置：" + ex.StackTrace, 95);
                    datasetCache = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Compares each dataset in the checked data with the same-named template dataset; names
        /// absent from the template are left to CheckSurplus. It reports a type mismatch, or, for
        /// feature classes, a differing feature type, geometry type, or Z/M flag, with each
        /// comparison gated by its Allow switch.
        /// </summary>
        protected virtual CheckRecordCollection CheckDatasetType(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache templateDatasetCache, DatasetCache checkDatasetCache)
        {
            CheckRecordCollection records = new CheckRecordCollection();
            foreach (IDataset item in checkDatasetCache.QueryDataset())
            {
                if (!templateDatasetCache.DatasetExists(item.Name))
                {
                    continue;
                }
                // A template dataset with the same name and type is preferred, so a name shared by
                // several types matches correctly; otherwise any dataset with that name is taken,
                // and a type mismatch is reported for it.
                IDataset templateDataset = templateDatasetCache.QueryDataset(item.Name, item.Type);
                if (templateDataset == null)
                    templateDataset = templateDatasetCache.QueryDataset(item.Name);
                if (item.Type == templateDataset.Type)
                {
                    // Feature type, geometry type and Z/M only apply to feature classes, so
                    // matching tables and other types need no further check.
                    if (item.Type != esriDatasetType.esriDTFeatureClass)
                    {
                        continue;
                    }
                    IFeatureClass templateClass = templateDataset as IFeatureClass;
                    IFeatureClass checkClass = item as IFeatureClass;
                    if (!this.AllowFeatureType && checkClass.FeatureType != templateClass.FeatureType)
                    {
                        string _msg = string.Format("{0}的要素类型应为{1},错为{2}", item.Name, templateClass.FeatureType, checkClass.FeatureType);
                        var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg,1);
                        records.Add(_record);
                    }
                    if (!this.AllowGeometryType && checkClass.ShapeType != templateClass.ShapeType)
                    {
                        // Example: a polygon template against a polyline class gives the Chinese
                        // name of each type followed by the enum name without its "esriGeometry"
                        // prefix, such as "(Polygon)" and "(Polyline)".
                        string _msg = item.Name + "的几何类型应为" + templateClass.ShapeType.ToString().ToChineseString()
                            + "(" + templateClass.ShapeType.ToString().Replace("esriGeometry", "")
                            + "),错为" + checkClass.ShapeType.ToString().ToChineseString()
                            + "(" + checkClass.ShapeType.ToString().Replace("esriGeometry", "") + ")";
                        var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg,1);
                        records.Add(_record);
                    }
                    if (!this.AllowZmValue)
                    {
                        // Z and M flags sit on the GeometryDef of the shape field, so that field's
                        // index is found first in both classes.
                        int templateShapeField = templateClass.FindField(templateClass.ShapeFieldName);
                        if (templateShapeField < 0)
                        {
                            Log(enumOperatorState.DOING, enumMessageType.Warning, "模板" + templateDataset.Name + "不存在几何对象字段,无法检查是否有Z值、Z值。");
                            // Without a shape field in the template there is nothing to compare,
                            // so this dataset is skipped after a warning; the type checks above
                            // have already run.
                            continue;
                        }
                        int checkShapeField = checkClass.FindField(checkClass.ShapeFieldName);
                        if (checkShapeField < 0)
                        {
                            Log(enumOperatorState.DOING, enumMessageType.Warning, "数据" + item.Name + "不存在几何对象字段,无法检查是否有Z值、Z值。");
                            continue;
                        }
                        bool templateHasZValue = templateClass.Fields.Field[templateShapeField].GeometryDef.HasZ;
                        bool templateHasMValue = templateClass.Fields.Field[templateShapeField].GeometryDef.HasM;

                        bool checkHasZValue = checkClass.Fields.Field[checkShapeField].GeometryDef.HasZ;
                        bool checkHasMValue = checkClass.Fields.Field[checkShapeField].GeometryDef.HasM;
                        if (templateHasZValue != checkHasZValue)
                        {
                            // Wording follows the checked data. If the data has Z and the template
                            // does not, the record says it should not have Z values; in the
                            // opposite case, it says it should have them.
                            string _TmpStr = checkHasZValue ? "不应有" : "应有";
                            string _msg = item.Name + _TmpStr + "Z值。";
                            var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg, 1);
                            records.Add(_record);
                        }
                        if (templateHasMValue != checkHasMValue)
                        {
                            string _TmpStr = checkHasMValue ? "不应有" : "应有";
                            string _msg = item.Name + _TmpStr + "M值。";
                            var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg, 1);
                            records.Add(_record);
                        }
                    }
                }
                else
                {
                    string _msg = item.Name + "类型应为" + templateDataset.TypeName() + ",错为" + item.TypeName();
                    var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg, 1);
                    records.Add(_record);
                }
            }
            return records;
        }

        /// <summary>
        /// Reports every dataset in the checked data whose name does not appear in the template.
        /// Matching is by name only, so a same-named dataset of another type is not counted as
        /// surplus here.
        /// </summary>
        protected virtual CheckRecordCollection CheckSurplus(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache templateDatasetCache, DatasetCache checkDatasetCache)
        {
            CheckRecordCollection records = new CheckRecordCollection();
            foreach (IDataset item in checkDatasetCache.QueryDataset())
            {
                if (!templateDatasetCache.DatasetExists(item.Name))
                {
                    string _msg = "多余图层" + item.TypeName() + item.Name + "。";
                    var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg,1);
                    records.Add(_record);
                }
            }
            return records;
        }

        /// <summary>
        /// Reports every template dataset whose name is absent from the checked data, unless it
        /// appears in MissingFeatureClassList.
        /// </summary>
        protected virtual CheckRecordCollection CheckMissing(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache templateDatasetCache, DatasetCache checkDatasetCache)
        {
            CheckRecordCollection records = new CheckRecordCollection();
            // Appending an empty string turns a null list into "". The code then changes
            // full-width semicolons and both kinds of comma to ";", removes spaces, and splits.
            // For example, "A，B；C" becomes A, B and C.
            string[] exceptFCs = (MissingFeatureClassList + "").Replace("；",";")
                .Replace(",", ";").Replace("，",";").Replace(" ", "").Split(';');
            foreach (IDataset item in templateDatasetCache.QueryDataset())
            {
                // Contains on a string array compares whole names exactly and case-sensitively, so
                // a partial name or one in a different case does not exempt a dataset.
                if (exceptFCs.Contains(item.Name))
                    continue;
                if (!checkDatasetCache.DatasetExists(item.Name))
                {
                    string _msg = "缺失图层" + item.TypeName() + item.Name + "。";
                    var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg,1);
                    records.Add(_record);
                }
            }
            return records;
        }

        /// <summary>
        /// Uses only the checked data. Feature classes and tables are counted with a null filter,
        /// so every row counts, and each part runs only when its Allow switch is off.
        /// </summary>
        protected virtual CheckRecordCollection CheckEmpty(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache checkDatasetCache)
        {
            CheckRecordCollection records = new CheckRecordCollection();

            if (!this.AllowEmptyFeatureClass)
            {
                string[] exceptFcs = (EmptyFeatureClassList + "").Replace("；",";")
                    .Replace(",", ";").Replace("，",";").Replace(" ", "").Split(';');
                foreach (IFeatureClass item in checkDatasetCache.QueryFeatureClass())
                {
                    // The exception list holds dataset names, so the feature class is cast to
                    // IDataset; a null name never matches the list.
                    if (exceptFcs.Contains((item as IDataset)?.Name))
                        continue;
                    // A null query filter counts every feature, so the class is reported only when
                    // it holds none.
                    if (item.FeatureCount(null) < 1)
                    {
                        string _msg = "空要素类" + item.GetName() + "。";
                        var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg, 1);
                        records.Add(_record);
                    }
                }
            }
            if (!this.AllowEmptyTable)
            {
                string[] exceptTbls = (EmptyTableList + "").Replace("；", ";")
                    .Replace(",", ";").Replace("，", ";").Replace(" ", "").Split(';');
                foreach (ITable item in checkDatasetCache.QueryTable())
                {
                    if (exceptTbls.Contains((item as IDataset)?.Name))
                        continue;
                    // Same rule as for feature classes: a null filter counts every row, and a
                    // count below one marks the table as empty.
                    if (item.RowCount(null) < 1)
                    {
                        string _msg = "空表" + (item as IDataset)?.Name + "。";
                        var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg, 1);
                        records.Add(_record);
                    }
                }
            }
            return records;
        }

        /// <summary>
        /// Walks the template and compares, for each dataset found in the checked data with the
        /// same name and type, the name of the feature dataset that holds it, where "" means it
        /// sits at the workspace root.
        /// </summary>
        protected virtual CheckRecordCollection CheckStructure(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache templateDatasetCache, DatasetCache checkDatasetCache)
        {
            CheckRecordCollection records = new CheckRecordCollection();
            foreach (IDataset item in templateDatasetCache.QueryDataset())
            {
                // Feature datasets are the containers being compared, so they are not checked as
                // members themselves.
                if (item.Type == esriDatasetType.esriDTFeatureDataset)
                {
                    continue;
                }
                if (checkDatasetCache.DatasetExists(item.Name, item.Type))
                {
                    IDataset checkDataset = checkDatasetCache.QueryDataset(item.Name, item.Type);
                    string owner1Name = "";
                    string owner2Name = "";
                    string _typeName = "";
                    switch (item.Type)
                    {
                        case esriDatasetType.esriDTFeatureClass:
                            {
                                _typeName = checkDataset.TypeName();
                                IFeatureClass _class1 = item as IFeatureClass;
                                IFeatureClass _class2 = checkDataset as IFeatureClass;
                                // owner1Name comes from the checked dataset and owner2Name from
                                // the template, matching how the two message halves below are
                                // built.
                                owner1Name = _class2.FeatureDataset == null ? "" : _class2.FeatureDataset.Name;
                                owner2Name = _class1.FeatureDataset == null ? "" : _class1.FeatureDataset.Name;
                            }
                            break;
                        case esriDatasetType.esriDTRelationshipClass:
                            {
                                _typeName = checkDataset.TypeName();
                                IRelationshipClass _class1 = item as IRelationshipClass;
                                IRelationshipClass _class2 = checkDataset as IRelationshipClass;
                                owner1Name = _class2.FeatureDataset == null ? "" : _class2.FeatureDataset.Name;
                                owner2Name = _class1.FeatureDataset == null ? "" : _class1.FeatureDataset.Name;
                            }
                            break;
                        case esriDatasetType.esriDTTopology:
                            {
                                _typeName = checkDataset.TypeName();
                                ITopology _class1 = item as ITopology;
                                ITopology _class2 = checkDataset as ITopology;
                                owner1Name = _class2.FeatureDataset == null ? "" : _class2.FeatureDataset.Name;
                                owner2Name = _class1.FeatureDataset == null ? "" : _class1.FeatureDataset.Name;
                            }
                            break;
                        case esriDatasetType.esriDTGeometricNetwork:
                            {
                                _typeName = checkDataset.TypeName();
                                IGeometricNetwork _class1 = item as IGeometricNetwork;
                                IGeometricNetwork _class2 = checkDataset as IGeometricNetwork;
                                owner1Name = _class2.FeatureDataset == null ? "" : _class2.FeatureDataset.Name;
                                owner2Name = _class1.FeatureDataset == null ? "" : _class1.FeatureDataset.Name;
                            }
                            break;
                        // Other dataset types leave _typeName empty, and the condition below then
                        // skips them, so only these four types are compared.
                        default:
                            break;
                    }
                    // Example: a template feature class inside feature dataset T, with a
                    // same-named class at the root of the checked data, gives owner1Name "" and
                    // owner2Name "T". The resulting message says the checked class belongs to no
                    // feature dataset while the template's belongs to T.
                    if (!string.IsNullOrWhiteSpace(_typeName) && !owner1Name.Equals(owner2Name))
                    {
                        string _msg1 = string.IsNullOrWhiteSpace(owner1Name) ? _typeName + checkDataset.Name + "的不属于任何要素集" : _typeName + checkDataset.Name + "属于要素集" + owner1Name;
                        string _msg2 = string.IsNullOrWhiteSpace(owner2Name) ? "对应模板" + _typeName + item.Name + "的不属于任何要素集" : "对应模板" + _typeName + item.Name + "属于要素集" + owner2Name;
                        string _msg = _msg1 + "," + _msg2 + ",不一致";
                        var _record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.MESSAGE, enumFaultType.Type, _msg, 1);
                        records.Add(_record);
                    }
                }
            }
            return records;
        }

        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            errorMsg = "功能暂未实现";
            return true;
        }

        /// <summary>
        /// Runs every rule against one data source. A failure to parse parameters, a missing
        /// template, or a failure to read either database adds a single record and skips to the
        /// next rule. Otherwise, each enabled check adds its records in turn.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule cRule in ruleCollection)
            {
                // The previous rule's records are written before the shared collection is cleared
                // for this rule; the last rule's records are written after the loop.
                if (RecordCollection.RecordCount > 0) CheckRecordWriter.Write(RecordCollection);
                RecordCollection.Clear();
                CurrentCheckRule = cRule;
                string errorMsg;
                // Parsing fills the parameter properties from the rule, so the template path and
                // every Allow switch used below depend on it succeeding.
                if (!ParseRuleParameter(cRule, out errorMsg))
                {
                    string _err = "规则参数解析失败，原因：" + errorMsg;
                    Log(enumOperatorState.ERROR, enumMessageType.Result, _err, 80);
                    var _record = CheckRecord.Create(checkDataSource, cRule, enumRecordType.OPERATOR, enumFaultType.Nil, _err, 80);
                    RecordCollection.Add(_record);
                    continue;
                }

                Log(enumOperatorState.DOING, enumMessageType.Information, "正在读取模板数据信息...", 10);
                // The template can be a file-based or a folder-based database, so either an
                // existing file or an existing directory is accepted.
                if (!System.IO.File.Exists(TemplateDataFile) && !System.IO.Directory.Exists(TemplateDataFile))
                {
                    string _msg = "模板文件：[" + TemplateDataFile + "]不存在，退出检查!";
                    Log(enumOperatorState.ERROR, enumMessageType.Result, _msg, 80);
                    var _record = CheckRecord.Create(
                                        checkDataSource, cRule, enumRecordType.DATASOURCE, enumFaultType.Nil, _msg, 80);
                    RecordCollection.Add(_record);
                    continue;
                }

                DatasetCache templateDatasetCache;
                if (!CacheDataset(TemplateDataFile, out templateDatasetCache))
                {
                    string _msg = "读取模板数据信息失败，详情请查看检查日志。";
                    var _record = CheckRecord.Create(checkDataSource, cRule, enumRecordType.DATASOURCE, enumFaultType.Nil, _msg, 80);
                    RecordCollection.Add(_record);
                    continue;
                }

                Log(enumOperatorState.DOING, enumMessageType.Information, "正在读取检查数据信息...", 20);
                DatasetCache checkDatasetCache;
                if (!CacheDataset(checkDataSource.FullPath, out checkDatasetCache))
                {
                    string _msg = "读取检查数据信息失败，详情请查看检查日志。";
                    var _record = CheckRecord.Create(checkDataSource, cRule, enumRecordType.DATASOURCE, enumFaultType.Nil, _msg, 80);
                    RecordCollection.Add(_record);
                    continue;
                }

                if (!AllowSurplus)
                {
                    Log(enumOperatorState.DOING, enumMessageType.Information, "正在检查数据集是否多余...", 30);
                    RecordCollection.Add(CheckSurplus(checkDataSource, cRule, templateDatasetCache, checkDatasetCache));
                }

                if (!AllowMissing)
                {
                    Log(enumOperatorState.DOING, enumMessageType.Information, "正在检查数据集是否缺失...", 40);
                    RecordCollection.Add(CheckMissing(checkDataSource, cRule, templateDatasetCache, checkDatasetCache));
                }

                // One call covers both empty checks; CheckEmpty itself skips whichever kind is
                // allowed.
                if (!AllowEmptyFeatureClass || !AllowEmptyTable)
                {
                    Log(enumOperatorState.DOING, enumMessageType.Information, "正在检查是否为空数据集...", 50);
                    RecordCollection.Add(CheckEmpty(checkDataSource, cRule, checkDatasetCache));
                }

                if (!AllowStructure)
                {
                    Log(enumOperatorState.DOING, enumMessageType.Information, "正在检查数据集组织是否不一致...", 60);
                    RecordCollection.Add(CheckStructure(checkDataSource, cRule, templateDatasetCache, checkDatasetCache));
                }

                // One call covers all three type comparisons; CheckDatasetType gates each
                // comparison with its own switch.
                if (!AllowFeatureType || !AllowGeometryType || !AllowZmValue)
                {
                    Log(enumOperatorState.DOING, enumMessageType.Information, "正在检查要素类型、几何类型及Z值M值...", 80);
                    RecordCollection.Add(CheckDatasetType(checkDataSource, cRule, templateDatasetCache, checkDatasetCache));
                }
            }
            // Earlier rules' records were already written and cleared inside the loop, so this
            // count reflects only the last rule. The "no problem" record is added when that rule
            // produced nothing, and it is tied to CurrentCheckRule, the last rule run.
            if (RecordCollection.RecordCount < 1)
            {
                string _msg = "没有问题。";
                var _record = CheckRecord.Create(checkDataSource, CurrentCheckRule, enumRecordType.OPERATOR, enumFaultType.Nil, _msg, 80);
                RecordCollection.Add(_record);
            }
            Log(enumOperatorState.DOING, enumMessageType.Information, string.Format("正在输出{0}检查意见...", RecordCollection.RecordCount), 90);
            // This write covers the last rule's records, together with the "no problem" record if
            // one was added.
            CheckRecordWriter.Write(RecordCollection);
            // Cleared after writing, so the next data source does not write these records again.
            RecordCollection.Clear();
            // Names only the last rule processed, since CurrentCheckRule holds whichever rule the
            // loop set last.
            Log(enumOperatorState.DOING, enumMessageType.Information, "规则" + CurrentCheckRule.Name + "执行完成。", 100);
        }
    }
}
