/*
 * Copies the chosen feature classes from each source workspace, filtered by their where clauses,
 * into one feature dataset of a new temporary file geodatabase. It then builds a topology there
 * from the rule descriptions, validates it and collects each rule's errors as
 * CustomTopologyErrorFeature objects. Check drives the run and sets TempWorkspaceFullPath before
 * ExportToTempWorkspace writes into it. TraceOid can map temporary OIDs back to source OIDs
 * through a field written during export. COM objects are released through ComReleaser scopes,
 * except the error shapes, which stay alive in the result until FinalReleaseTopologyError is
 * called.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Check.Topology
{
    /// <summary>
    /// 拓扑检查工具：把各工作空间中参与检查的要素类（按过滤条件）导出到临时文件地理数据库的同一要素数据集，
    /// 按拓扑规则描述建立拓扑并验证，返回每条规则的拓扑错误
    /// </summary>
    public class TopologyCheckTool
    {
        #region 日志方法 Log
        /// <summary>
        /// 日志回调，参数与CheckOperator.Log一致，数据源和规则取自构造时传入的值
        /// </summary>
        public delegate void Log(ICheckDataSource checkDataSource, ICheckRule checkRule, enumOperatorState operatorState, enumMessageType msgType, string msg, int progress);
        #endregion

        #region 字段与属性
        /// <summary>
        /// 临时数据库中的要素数据集名称
        /// </summary>
        protected const string TempDatasetName = "TopoDS";
        /// <summary>
        /// 临时数据库中的拓扑名称
        /// </summary>
        protected const string TopologyName = "Topology";
        /// <summary>
        /// 溯源时记录原要素OID的字段名
        /// </summary>
        protected const string SourceOidFieldName = "TopoSrcOID";
        /// <summary>
        /// 溯源时记录原要素类名的字段名
        /// </summary>
        protected const string SourceFcFieldName = "TopoSrcFC";

        /// <summary>
        /// Keyed by workspace path. Each value's DatasetObjects lists layer names, and these must
        /// match the class names used in the rule descriptions.
        /// </summary>
        private readonly Dictionary<string, GeoObjectValue> _dataPaths;
        private readonly string _tempDirectory;
        private readonly TopologyRuleDescriptionCollection _ruleDescriptions;
        private readonly Log _log;
        /// <summary>
        /// Together with _minProgress, this bounds the progress values passed to the log; Check
        /// splits the span into four equal steps.
        /// </summary>
        private readonly float _minProgress;
        private readonly float _maxProgress;
        private readonly ICheckDataSource _checkDataSource;
        private readonly ICheckRule _checkRule;
        /// <summary>
        /// When true, export carries the source OID and Check translates each error's OIDs through
        /// TraceOid.
        /// </summary>
        private readonly bool _isTraceSource;
        /// <summary>
        /// Used only when it is positive and the topology has a projected or geographic spatial
        /// reference; otherwise the whole extent is validated in one pass.
        /// </summary>
        private readonly double _blockDistance;

        /// <summary>
        /// 临时工作空间（文件地理数据库）完整路径，Check之后可用；不溯源时错误的OID指向其中的要素
        /// </summary>
        public string TempWorkspaceFullPath { get; private set; }
        #endregion

        /// <summary>
        /// 初始化拓扑检查工具
        /// </summary>
        /// <param name="dataPaths">&lt;工作空间路径,检查对象&gt;，检查对象中的图层名即拓扑规则描述中的要素类名</param>
        /// <param name="tempDirectory">临时文件夹，临时数据库建在其中</param>
        /// <param name="ruleDescriptions">拓扑规则描述集合</param>
        /// <param name="log">日志回调</param>
        /// <param name="minProgress">起始进度</param>
        /// <param name="maxProgress">结束进度</param>
        /// <param name="checkDataSource">当前检查数据源</param>
        /// <param name="checkRule">当前检查规则</param>
        /// <param name="isTraceSource">是否溯源：true时错误的OID为输入数据中的要素OID，false时为临时数据库中的要素OID</param>
        /// <param name="blockDistance">分块验证的块长度（与空间参考单位有关），小于等于0时整体验证</param>
        public TopologyCheckTool(Dictionary<string, GeoObjectValue> dataPaths, string tempDirectory, TopologyRuleDescriptionCollection ruleDescriptions, Log log,
            float minProgress, float maxProgress, ICheckDataSource checkDataSource, ICheckRule checkRule, bool isTraceSource = true, double blockDistance = -1)
        {
            // Only stores the arguments; nothing is validated or opened until Check runs.
            _dataPaths = dataPaths;
            _tempDirectory = tempDirectory;
            _ruleDescriptions = ruleDescriptions;
            _log = log;
            _minProgress = minProgress;
            _maxProgress = maxProgress;
            _checkDataSource = checkDataSource;
            _checkRule = checkRule;
            _isTraceSource = isTraceSource;
            _blockDistance = blockDistance;
        }

        #region 公开方法
        /// <summary>
        /// 执行拓扑检查
        /// </summary>
        /// <returns>&lt;拓扑规则描述,拓扑错误&gt;，某条规则的错误读取失败时其值为null</returns>
        public Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> Check()
        {
            // Both inputs are checked before any file is created, so an empty rule set or data set
            // fails without leaving a temporary database behind.
            if (_ruleDescriptions == null || _ruleDescriptions.DescriptionCollection.Count < 1) throw new Exception("拓扑规则描述为空，无法进行拓扑检查");
            if (_dataPaths == null || _dataPaths.Count < 1) throw new Exception("拓扑检查数据为空，无法进行拓扑检查");

            // The progress range is split in four: export, building the topology, validation and
            // reading the errors.
            var delta = (_maxProgress - _minProgress) / 4;
            // With _minProgress 20 and _maxProgress 60, delta is 10. The four stages log at 20,
            // 30, 40 and 50, and completion logs at 60.
            var result = new Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>>();

            // Everything registered with this releaser (factory, workspace, dataset, classes,
            // topology) is released when the block ends, even on an exception. The error shapes
            // placed in the result are not registered with it.
            using (var releaser = new ComReleaser())
            {
                //导出数据到临时数据库
                TempWorkspaceFullPath = _tempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();
                WriteLog("开始导出拓扑检查数据到临时数据库[" + TempWorkspaceFullPath + "]...", _minProgress);
                // ExportToTempWorkspace writes into TempWorkspaceFullPath, so the path must be
                // assigned first. It returns the class names opened below and throws when no class
                // was exported.
                var featureClasses = ExportToTempWorkspace();

                // The temporary database is opened as a file geodatabase whatever the source
                // formats were.
                var workspaceFactory = WorkspaceFactoryUtil.Create(enumWorkspaceType.FGDB);
                releaser.ManageLifetime(workspaceFactory);
                var workspace = workspaceFactory.OpenWorkspace(TempWorkspaceFullPath) as IFeatureWorkspace;
                releaser.ManageLifetime(workspace);
                var featureDataset = workspace.OpenFeatureDataset(TempDatasetName);
                releaser.ManageLifetime(featureDataset);

                // Class IDs are mapped back to names, since topology errors name their classes by
                // ID only.
                var classNames = new Dictionary<int, string>();
                // Names are matched case-insensitively, so rule descriptions may differ from the
                // layer names in case only.
                var tempClasses = new Dictionary<string, IFeatureClass>(StringComparer.OrdinalIgnoreCase);
                foreach (var name in featureClasses)
                {
                    var fc = workspace.OpenFeatureClass(name);
                    releaser.ManageLifetime(fc);
                    tempClasses[name] = fc;
                    // FeatureClassID is the key that topology errors carry in OriginClassID and
                    // DestinationClassID.
                    classNames[fc.FeatureClassID] = name;
                }

                //创建拓扑
                WriteLog("开始创建拓扑...", _minProgress + delta);
                // Every exported class is added to the topology, including any that no rule uses,
                // before the rule loop refers to them.
                var topology = featureDataset.CreateTopology(TopologyName);
                releaser.ManageLifetime(topology);
                foreach (var fc in tempClasses.Values)
                {
                    topology.AddClass(fc);
                }

                foreach (var description in _ruleDescriptions.DescriptionCollection)
                {
                    // GetTempClass throws for an origin missing from the exported data, so a rule
                    // on an unknown class stops the whole check instead of being skipped.
                    var origin = GetTempClass(tempClasses, description.OriginClassName, description.RuleName);
                    // A blank destination selects the one-class overload; otherwise the
                    // destination class must also have been exported.
                    if (string.IsNullOrWhiteSpace(description.DestinationClassName))
                    {
                        topology.AddRuleToTopology(description.RuleType, description.RuleName, origin);
                    }
                    else
                    {
                        topology.AddRuleToTopology(description.RuleType, description.RuleName, origin, GetTempClass(tempClasses, description.DestinationClassName, description.RuleName));
                    }
                }

                //验证拓扑
                WriteLog("开始验证拓扑...", _minProgress + 2 * delta);
                var spatialReference = (topology as IGeoDataset).SpatialReference;
                // Block validation needs a real coordinate system to size the blocks; without one
                // the whole topology is validated at once.
                if (_blockDistance > 0 && (spatialReference is IProjectedCoordinateSystem || spatialReference is IGeographicCoordinateSystem))
                {
                    topology.BlockValidateByDist(_blockDistance);
                }
                else
                {
                    topology.EntireValidate();
                }

                //读取拓扑错误
                WriteLog("开始读取拓扑错误...", _minProgress + 3 * delta);
                // Per-class maps from temporary OID to source OID. TraceOid fills them lazily, and
                // they are shared across all rules, so each class is scanned at most once per
                // check.
                var sourceOids = new Dictionary<string, Dictionary<int, int>>(StringComparer.OrdinalIgnoreCase);
                foreach (var description in _ruleDescriptions.DescriptionCollection)
                {
                    // Rules are looked up by name, so rule names need to be unique for each
                    // description to find its own rule.
                    var rule = topology.GetTopologyRuleByRuleName(description.RuleName);
                    var errorFeatures = rule == null ? null : topology.GetErrorFeaturesForRule(rule);
                    // A missing rule or a null error set does not stop the check: the description
                    // gets null in the result and a warning is logged.
                    if (errorFeatures == null)
                    {
                        WriteLog("拓扑规则[" + description.RuleName + "]的错误读取失败", _minProgress + 3 * delta, enumMessageType.Warning);
                        result[description] = null;
                        continue;
                    }

                    var errors = new List<CustomTopologyErrorFeature>();
                    foreach (var errorFeature in errorFeatures)
                    {
                        string originName;
                        // If the origin class ID is not among the exported classes, the rule's own
                        // origin name is used instead.
                        if (!classNames.TryGetValue(errorFeature.OriginClassID, out originName)) originName = description.OriginClassName;
                        string destinationName;
                        // A one-class rule names no destination class, while its errors may still
                        // point at a second feature of the origin class.
                        if (!classNames.TryGetValue(errorFeature.DestinationClassID, out destinationName)) destinationName = errorFeature.DestinationOID > 0 ? originName : "";

                        var originOid = errorFeature.OriginOID;
                        var destinationOid = errorFeature.DestinationOID;
                        if (_isTraceSource)
                        {
                            // TraceOid leaves OIDs of 0 or less and blank class names unchanged,
                            // so a destination OID of 0 stays 0 when the error has no destination
                            // feature.
                            originOid = TraceOid(tempClasses, sourceOids, originName, originOid);
                            destinationOid = TraceOid(tempClasses, sourceOids, destinationName, destinationOid);
                        }

                        // The shape is taken before the error feature is released. The caller
                        // later releases these shapes with FinalReleaseTopologyError.
                        errors.Add(new CustomTopologyErrorFeature(originName, originOid, destinationName, destinationOid,
                            errorFeature.ShapeType, (errorFeature as IFeature).Shape, errorFeature.TopologyRuleType));
                        // Each error feature is released as soon as it has been read, so a long
                        // error list does not keep every feature's COM object alive.
                        ComReleaser.ReleaseCOMObject(errorFeature);
                    }

                    result[description] = errors;
                    WriteLog("拓扑规则[" + description.RuleName + "]共有拓扑错误" + errors.Count + "个", _minProgress + 3 * delta);
                }
            }

            // Reached only when no step threw. Any exception from export, topology building or
            // tracing propagates to the caller, and Check itself does not delete the temporary
            // database.
            WriteLog("拓扑检查完成", _maxProgress);
            return result;
        }

        /// <summary>
        /// 释放拓扑错误中的几何对象
        /// </summary>
        /// <param name="topologyErrors">拓扑错误</param>
        public static void FinalReleaseTopologyError(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors)
        {
            // Null maps, null lists from failed rules, and null entries or shapes are skipped, so
            // the result of any Check call can be passed in as it is.
            if (topologyErrors == null) return;
            foreach (var errors in topologyErrors.Values)
            {
                if (errors == null) continue;
                foreach (var error in errors)
                {
                    // After release, the shapes in these errors can no longer be used, so call
                    // this only once the errors have been consumed.
                    if (error?.Shape != null) ComReleaser.ReleaseCOMObject(error.Shape);
                }
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 把各工作空间中的检查图层（按过滤条件）导出到临时数据库的要素数据集中，要素类名不变
        /// </summary>
        /// <returns>导出的要素类名</returns>
        private List<string> ExportToTempWorkspace()
        {
            // Names are collected across all workspaces in export order; a workspace entry with a
            // null value is skipped.
            var names = new List<string>();
            foreach (var kv in _dataPaths)
            {
                if (kv.Value == null) continue;
                using (var releaser = new ComReleaser())
                {
                    // The factory type is chosen from the path itself, and the same path is then
                    // opened with it.
                    var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(kv.Key);
                    releaser.ManageLifetime(workspaceFactory);
                    var workspace = workspaceFactory.OpenWorkspace(kv.Key) as IFeatureWorkspace;
                    releaser.ManageLifetime(workspace);
                    // A path that does not open as a feature workspace aborts the whole check.
                    if (workspace == null) throw new Exception("数据[" + kv.Key + "]打开失败");

                    foreach (var datasetObject in kv.Value.DatasetObjects)
                    {
                        // All classes share one feature dataset of the temporary database, so
                        // equal names from different workspaces cannot both take part.
                        if (names.Exists(n => n.Equals(datasetObject.Name, StringComparison.OrdinalIgnoreCase)))
                            throw new Exception("拓扑检查的要素类[" + datasetObject.Name + "]重名");

                        // For example, Road from one workspace and ROAD from another would already
                        // have thrown above, because the name comparison ignores case.
                        var sourceClass = workspace.OpenFeatureClass(datasetObject.Name);
                        releaser.ManageLifetime(sourceClass);
                        IQueryFilter queryFilter = new QueryFilterClass();
                        // A null where clause becomes an empty one, so every feature of the layer
                        // is exported.
                        queryFilter.WhereClause = datasetObject.Wherecause ?? "";
                        releaser.ManageLifetime(queryFilter);

                        // The source OID is written into the copy only when errors are to be
                        // traced back, so the copy otherwise carries just the source fields.
                        sourceClass.ExportByFeatureBuffer(queryFilter, TempWorkspaceFullPath, TempDatasetName, datasetObject.Name, enumWorkspaceType.FGDB,
                            true, _isTraceSource, SourceOidFieldName, SourceFcFieldName);
                        // The name is recorded only after its export returns, so the duplicate
                        // test compares against classes already exported.
                        names.Add(datasetObject.Name);
                    }
                }
            }

            // Raised when every entry was null or listed no dataset objects.
            if (names.Count < 1) throw new Exception("没有可进行拓扑检查的要素类");
            return names;
        }

        /// <summary>
        /// 按名称取临时数据库中的要素类
        /// </summary>
        private static IFeatureClass GetTempClass(Dictionary<string, IFeatureClass> tempClasses, string className, string ruleName)
        {
            IFeatureClass featureClass;
            // A blank name is rejected in the same way as an unknown one, which is why Check sends
            // only non-blank destinations here.
            if (string.IsNullOrWhiteSpace(className) || !tempClasses.TryGetValue(className, out featureClass))
                throw new Exception("拓扑规则[" + ruleName + "]的要素类[" + className + "]不在拓扑检查数据中");
            return featureClass;
        }

        /// <summary>
        /// 把临时要素OID换成输入数据中的要素OID，每个要素类的对照表只读取一次
        /// </summary>
        private static int TraceOid(Dictionary<string, IFeatureClass> tempClasses, Dictionary<string, Dictionary<int, int>> sourceOids, string className, int oid)
        {
            // An OID of 0 or less means no feature, as for an error without a destination, and is
            // returned unchanged.
            if (oid <= 0 || string.IsNullOrWhiteSpace(className)) return oid;
            Dictionary<int, int> map;
            // The first lookup for a class reads every feature of that class into a map once;
            // later lookups for the same class reuse the map.
            if (!sourceOids.TryGetValue(className, out map))
            {
                map = new Dictionary<int, int>();
                // The class name must be one of the exported classes; names taken from the class
                // ID map or from a rule's origin are.
                var featureClass = tempClasses[className];
                var index = featureClass.FindField(SourceOidFieldName);
                using (var releaser = new ComReleaser())
                {
                    var cursor = featureClass.Search(null, false);
                    releaser.ManageLifetime(cursor);
                    IFeature feature;
                    while ((feature = cursor.NextFeature()) != null)
                    {
                        int sourceOid;
                        // Features whose source value is null or not an integer are left out of
                        // the map, so those features later fail to trace.
                        if (int.TryParse(Convert.ToString(feature.get_Value(index)), out sourceOid)) map[feature.OID] = sourceOid;
                        ComReleaser.ReleaseCOMObject(feature);
                    }
                }
                sourceOids[className] = map;
            }

            int traced;
            // An OID with no source entry makes the whole check fail instead of reporting an
            // untraced error.
            if (!map.TryGetValue(oid, out traced)) throw new Exception("要素类[" + className + "]中要素" + oid + "无法溯源");
            return traced;
        }

        /// <summary>
        /// 输出日志
        /// </summary>
        private void WriteLog(string msg, float progress, enumMessageType msgType = enumMessageType.Information)
        {
            // Every message is sent with the Running state. Progress is truncated to an int, so
            // 37.9 is reported as 37.
            _log?.Invoke(_checkDataSource, _checkRule, enumOperatorState.Running, msgType, msg, (int)progress);
        }
        #endregion
    }
}
