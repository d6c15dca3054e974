/*
 * Checks that features in check layers and in related layers, linked row by row through a relation
 * table, carry equal values in the fields they share. Execute runs once per rule. It parses the
 * layer groups and field lists and puts the relation table into the same workspace as the layers,
 * copying the data to a temporary folder when needed. It validates that table, then for each check
 * and related layer pair runs a three-way inner-join query and records each joined row whose
 * fields differ. State shared across these steps lives in _connectAttribute, the default-value
 * lists and the connectedRelationIds list that Execute passes by reference. Records collect in
 * RecordCollection, and OutMsg writes them in the finally block of each rule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Check;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.GP.Enum;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Table.AttributeConsistency.Entity;
using DRAMELIO.Table.AttributeConsistency.Enum;

namespace DRAMELIO.Table.AttributeConsistency
{
    [Operator("作者甲", "属性一致性检查（关联表）", "0e81e60f-985f-49ac-8875-3e6eb685fd5a", "FO1", "/", Remark = "根据关联表检查检查图层和相关属性是否一致", Category = "属性值对比")]
    [Version("作者甲", "20240402", "添加属性一致性检查（关联表）")]
    [Version("作者甲", "20240411", "添加关联表所属图层字段检查")]
    [Version("作者甲", "20240416", "添加关联表来源于外部数据库")]
    public class AttributeConsistency : CheckOperator
    {
        #region 参数定义

        /// <summary>
        /// Groups are split on ";" or "；", each group on ":" or "：" into exactly two parts, and
        /// each part on "," or "，". For example "ST:ST_P,ST_L,ST_A;SX:SX_P" yields two groups, and
        /// every check layer in a group is compared with every related layer in the same group.
        /// </summary>
        [Parameter("检查 - 相关图层对应关系", typeof(string), "常规设置", "检查图层和相关图层对应关系，如：ST:ST_P,ST_L;ST_A;SX:SX_P,SX_L,SX_A", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue("ST:ST_P,ST_L,ST_A;SX:SX_P,SX_L,SX_A")]
        public string LayerMatchRelation { get; set; }

        /// <summary>
        /// Joined in the query to ConnectFieldInRelationByCheck; when IgnoreCase is set, its values
        /// are rewritten to upper case in the working copy so the join matches regardless of case.
        /// </summary>
        [Parameter("检查图层连接字段", typeof(string), "常规设置", "检查图层中与关联表连接的字段", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue("EntityId")]
        public string ConnectFieldByCheck { get; set; }

        /// <summary>
        /// Lowercased in Execute when IgnoreCase is set and then split on ";" or "；". A differing
        /// pair counts as consistent when the check value is in this list and the related value is
        /// in DefaultValueByRelated.
        /// </summary>
        [Parameter("检查图层缺省值", typeof(string), "常规设置", "当检查图层字段缺省值和相关图层字段缺省值一致时认为属性一致（多个分号隔开）", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        public string DefaultValueByCheck { get; set; }

        /// <summary>
        /// Joined in the query to ConnectFieldInRelationByRelated, and used as the key column in
        /// the extra-feature check for related layers.
        /// </summary>
        [Parameter("相关图层连接字段", typeof(string), "常规设置", "相关图层中与关联表连接的字段", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue("ElemId")]
        public string ConnectFieldByRelated { get; set; }

        [Parameter("相关图层缺省值", typeof(string), "常规设置", "当检查图层字段缺省值和相关图层表字段缺省值一致时认为属性一致（多个分号隔开）", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        public string DefaultValueByRelated { get; set; }

        /// <summary>
        /// When empty, VerifyCheckOrRelatedTable takes every non-required field of the check layer
        /// except its connect field; named fields that a layer lacks are dropped without a record.
        /// </summary>
        [Parameter("检查字段", typeof(string), "常规设置", "需要检查的字段，为空时检查所有字段（多个字段用分号隔开）", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        public string CheckFields { get; set; }

        /// <summary>
        /// Removed from the parsed CheckFields list by exact, case-sensitive string match.
        /// </summary>
        [Parameter("忽略字段", typeof(string), "常规设置", "忽略字段（多个字段分号隔开），当检查字段和忽略字段同时包含时以忽略字段为主", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        public string IgnoreFields { get; set; }

        /// <summary>
        /// Besides the case-insensitive value comparison, this switches on the upper-case rewrite
        /// of all connect fields in a temporary copy of the data, and the lowercasing of both
        /// default-value lists.
        /// </summary>
        [Parameter("忽略大小写", typeof(bool), "常规设置", "对比属性时是否区分大小写", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 7)]
        public bool IgnoreCase { get; set; }

        /// <summary>
        /// When false, VerifyReltationTable returns before reading any link rows, so
        /// _connectAttribute stays empty, CheckMissDataAndSuperfluous returns at once, and the
        /// final missing-link pass has nothing to report.
        /// </summary>
        [Parameter("检查遗漏和多余", typeof(bool), "常规设置", "是否检查遗漏或多余要素", enumParameterType.Common, CategoryDisplayOrder = 1, DisplayOrder = 8)]
        [ParameterDefaultValue(false)]
        public bool CheckMissAndSuperfluous { get; set; }

        /// <summary>
        /// Entries are stored by dataset name in _filterInfoByMissAndSuperfluousCheck; a layer's
        /// where clause removes matching rows from the extra-feature report for that layer only.
        /// </summary>
        [Parameter("遗漏和多余检查过滤图层及条件", typeof(GeoObjectValue), "常规设置", "需要过滤的图层和过滤条件，图层过滤条件为空表示不过滤该图层", enumParameterType.DatasetObject, CategoryDisplayOrder = 1, DisplayOrder = 999)]
        [GeoObjectDefaultValue(allowFilter: true, alllowMulti: true, datasetType: (enumDatasetType.Table | enumDatasetType.FeatureClass))]
        [ParameterEnable(false, "CheckMissAndSuperfluous", true)]
        public GeoObjectValue MissAndSuperfluousFilter { get; set; }

        /// <summary>
        /// CheckData takes the relation table from the checked database through RelationTable;
        /// ExternalDatabase reads it by RelationLayerName from RelationDatabasePath and exports it
        /// into a copy of the checked database.
        /// </summary>
        [Parameter("关联表来源", typeof(EnumRelationSourceType), "关联表设置", "关联表来源类型", enumParameterType.Common, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [ParameterDefaultValue(EnumRelationSourceType.CheckData)]
        public EnumRelationSourceType RelationSourceType { get; set; }

        [Parameter("关联表数据库", typeof(string), "关联表设置", "关联表所在数据库", enumParameterType.FileGdbPoject, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterEnable(true, "RelationSourceType", EnumRelationSourceType.ExternalDatabase)]
        public string RelationDatabasePath { get; set; }
        
        /// <summary>
        /// Also forms the trace field name RelationLayerName + "_OID" that the exported copy
        /// carries the source row ids in.
        /// </summary>
        [Parameter("关联表名称", typeof(string), "关联表设置", "关联表的名称", enumParameterType.Common, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterDefaultValue("RELTABLE")]
        [ParameterEnable(false, "RelationSourceType", EnumRelationSourceType.ExternalDatabase)]
        public string RelationLayerName { get; set; }

        /// <summary>
        /// Its DefineDataFullPath is overwritten in Execute with the checked data path, or with the
        /// temporary copy when IgnoreCase is set.
        /// </summary>
        [Parameter("关联表名称", typeof(GeoObjectValue), "关联表设置", "关联表名称", enumParameterType.DatasetObject, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [GeoObjectDefaultValue(allowFilter: false, alllowMulti: false, datasetType: (enumDatasetType.Table | enumDatasetType.FeatureClass))]
        [ParameterEnable(true, "RelationSourceType", EnumRelationSourceType.CheckData)]
        public GeoObjectValue RelationTable { get; set; }

        [Parameter("检查图层连接字段", typeof(string), "关联表设置", "关联表中与检查图层连接的字段", enumParameterType.Common, CategoryDisplayOrder = 2, DisplayOrder = 4)]
        [ParameterDefaultValue("EntityId")]
        public string ConnectFieldInRelationByCheck { get; set; }

        [Parameter("相关图层连接字段", typeof(string), "关联表设置", "关联表中与相关图层连接的字段", enumParameterType.Common, CategoryDisplayOrder = 2, DisplayOrder = 5)]
        [ParameterDefaultValue("RelaElemId")]
        public string ConnectFieldInRelationByRelated { get; set; }

        /// <summary>
        /// The value in this relation-table field is compared, trimmed and case-insensitively, with
        /// the check layer name of each joined row; VerifyReltationTable blanks this property when
        /// the field is absent.
        /// </summary>
        [Parameter("所属检查图层名称", typeof(string), "关联表设置", "关联表中“所属实体图层名称”字段，不填写时表示不检查", enumParameterType.Common, CategoryDisplayOrder = 2, DisplayOrder = 6)]
        [ParameterDefaultValue("TYCM")]
        public string CheckLayerName { get; set; }

        [Parameter("所属相关图层名称", typeof(string), "关联表设置", "关联表中“所属图元图层名称”字段，不填写时表示不检查", enumParameterType.Common, CategoryDisplayOrder = 2, DisplayOrder = 7)]
        [ParameterDefaultValue("STBM")]
        public string RelatedLayerName { get; set; }
        
        #endregion

        #region Private Members

        /// <summary>
        /// One entry per relation row whose two connect values are both non-blank, filled only when
        /// CheckMissAndSuperfluous is set, and cleared at the end of each rule.
        /// </summary>
        private List<RelationConnectFieldValue> _connectAttribute;
        /// <summary>
        /// Requested field names minus ignored ones; an empty list means all fields of the check
        /// layer are compared.
        /// </summary>
        private List<string> _checkFields = new List<string>();
        /// <summary>
        /// Lowercase when IgnoreCase is set, since the source string is lowercased before
        /// splitting.
        /// </summary>
        private List<string> _defaultValueByCheck = new List<string>();
        private List<string> _defaultValueByRelated = new List<string>();
        /// <summary>
        /// Key is the dataset name, value carries the filter where clause read by
        /// CheckMissDataAndSuperfluous.
        /// </summary>
        private Dictionary<string, GeoObjectValue.DatasetObjectValue> _filterInfoByMissAndSuperfluousCheck = new Dictionary<string, GeoObjectValue.DatasetObjectValue>();
        /// <summary>
        /// Both GP helpers are created anew for each rule in Execute and released in its finally
        /// block.
        /// </summary>
        private SystemGp _systemGp;
        private PythonGP _pythonGP;

        /// <summary>
        /// Returns false when the table cannot be opened, has no rows, or throws; a thrown error
        /// (including a missing connect field) becomes a system-error record. On success oidField
        /// holds the table's OID field name and connectAttribute the link rows.
        /// </summary>
        private bool VerifyReltationTable(string databasePath, string inputLayer, int minprocess, out List<RelationConnectFieldValue> connectAttribute, out string oidField)
        {
            connectAttribute = new List<RelationConnectFieldValue>();
            oidField = "";
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    var table = OpenTable(databasePath, inputLayer, minprocess);
                    if (table == null) return false;
                    comReleaser.ManageLifetime(table);

                    oidField = table.OIDFieldName;
                    // Only an exported relation table carries the trace field, so for CheckData
                    // the index is forced to -1 and row.OID is used as the row id further down.
                    var traceFieldIndex = RelationSourceType == EnumRelationSourceType.CheckData ? -1 : table.FindField(RelationLayerName + "_OID");
                    var connectFieldIndex = table.FindField(ConnectFieldInRelationByCheck);
                    if (connectFieldIndex < 0) throw new Exception($"关联表{inputLayer}中检查数据连接字段“{ConnectFieldInRelationByCheck}”不存在");
                    var relatedConnectFieldIndex = table.FindField(ConnectFieldInRelationByRelated);
                    if (relatedConnectFieldIndex < 0) throw new Exception($"关联表{inputLayer}中相关数据连接字段“{ConnectFieldInRelationByRelated}”不存在");
                    // An empty relation table yields a warning and false, which makes Execute skip
                    // the rest of the rule.
                    if (table.RowCount(null) < 1)
                    {
                        Log(enumOperatorState.execute, enumMessageType.warning, $"关联表{inputLayer}要素数量为空。", minprocess);
                        return false;
                    }

                    //不存在检查图层名称或相关图层名称字段时不检查该信息
                    CheckLayerName = table.FindField(CheckLayerName ?? "") > -1 ? CheckLayerName : "";
                    // Because the properties themselves are overwritten, CheckAttributeConsistency
                    // later finds an empty name and leaves out both the extra select column and
                    // the layer-name comparison.
                    RelatedLayerName = table.FindField(RelatedLayerName ?? "") > -1 ? RelatedLayerName : "";
                    
                    // Link rows are only needed for the missing and extra feature checks, so
                    // reading them is skipped when those are off.
                    if (!CheckMissAndSuperfluous) return true;
                    IQueryFilter queryFilter = new QueryFilterClass();
                    // Restricting the columns to the OID, the two connect fields and the trace
                    // field (if any) keeps the scan narrow; connectFieldIndex and
                    // relatedConnectFieldIndex still point into the full field list.
                    queryFilter.SubFields = $"{table.OIDFieldName},{ConnectFieldInRelationByCheck},{ConnectFieldInRelationByRelated}" + (traceFieldIndex > -1 ? $",{table.Fields.Field[traceFieldIndex].Name}" : "");
                    comReleaser.ManageLifetime(queryFilter);
                    // A recycling cursor reuses one row object, so each value is turned into a
                    // string before the next NextRow call.
                    var cursor = table.Search(queryFilter, true);
                    comReleaser.ManageLifetime(cursor);
                    IRow row;
                    while ((row = cursor.NextRow()) != null)
                    {
                        var connectFieldValueByCheck = $"{row.Value[connectFieldIndex]}";
                        var connectFieldValueByRelated = $"{row.Value[relatedConnectFieldIndex]}";
                        // A row with either connect value blank is left out, so it can never
                        // appear in the missing-link report at the end of Execute.
                        if (string.IsNullOrWhiteSpace(connectFieldValueByCheck) || string.IsNullOrWhiteSpace(connectFieldValueByRelated)) continue;
                        // The link row's id (its OID, or the source OID from the trace field for an
                        // exported table) is stored as text so it can be matched against the
                        // relation ids collected from the join results in
                        // CheckAttributeConsistency.
                        var rowId = traceFieldIndex > -1 ? $"{row.Value[traceFieldIndex]}" : $"{row.OID}";
                        connectAttribute.Add(new RelationConnectFieldValue(rowId, connectFieldValueByCheck, connectFieldValueByRelated));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions thrown above for missing connect fields land here as well, so they
                // end validation with a record rather than stopping the rule loop.
                var error = $"关联表{inputLayer}验证异常：{ex.Message}";
                Log(enumOperatorState.execute, enumMessageType.wrong, error + "，" + ex.StackTrace + "。", minprocess);
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"{error}。"));
                return false;
            }
        }

        /// <summary>
        /// For a check layer it is called with _checkFields; for a related layer it is called with
        /// the check layer's result, so the output is the intersection. Example: check layer fields
        /// OBJECTID, EntityId, NAME, CODE with CheckFields empty gives [NAME, CODE]; a related
        /// layer having only NAME then gives [NAME].
        /// </summary>
        private bool VerifyCheckOrRelatedTable(string databasePath, string inputLayer, string connectField, List<string> checkFields, out string oidField, out List<string> existCheckFields, int minprocess)
        {
            existCheckFields = new List<string>();
            oidField = "";
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    var table = OpenTable(databasePath, inputLayer, minprocess);
                    if (table == null) return false;
                    comReleaser.ManageLifetime(table);
                    oidField = table.OIDFieldName;
                    // A missing connect field is thrown into the catch below, which records it and
                    // returns false.
                    if (table.FindField(connectField) < 0) throw new Exception($"连接字段“{connectField}”不存在");
                    // An empty layer returns false without any log or record, so the caller skips
                    // it.
                    if (table.RowCount(null) < 1) return false;
                    
                    if (checkFields.Count > 0)
                    {
                        foreach (var field in checkFields)
                        {
                            // The connect field is the join key and is left out of the compared
                            // fields.
                            if (field.Equals(connectField, StringComparison.OrdinalIgnoreCase)) continue;
                            if (table.FindField(field) > -1) existCheckFields.Add(field);
                        }
                        return true;
                    }
                    
                    // Reached only when no fields were requested; required fields, such as the OID
                    // field, are skipped along with the connect field.
                    for (int fieldIndex = 0; fieldIndex < table.Fields.FieldCount; fieldIndex++)
                    {
                        var field = table.Fields.Field[fieldIndex];
                        comReleaser.ManageLifetime(field);
                        if (field.Name.Equals(connectField, StringComparison.OrdinalIgnoreCase) || field.Required) continue;
                        existCheckFields.Add(field.Name);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                var error = $"图层{inputLayer}验证异常，{ex.Message}";
                Log(enumOperatorState.execute, enumMessageType.wrong, $"{error}，{ex.StackTrace}。", minprocess);
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"{error}。"));
                return false;
            }
        }

        /// <summary>
        /// Joins relation table, check layer and related layer in one query and compares the shared
        /// fields row by row. Each relation row id seen in the join is added to
        /// connectedIdByRelation, which Execute later uses to find link rows that matched nothing.
        /// </summary>
        private void CheckAttributeConsistency(string databasePath, List<string> checkFields, string checkLayer, string oidFieldByCheck, string relatedLayer, string oidFieldByRelated, string relationLayer, string oidFieldByRelation, int minprocess, ref List<string> connectedIdByRelation)
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(databasePath);
                    comReleaser.ManageLifetime(workspaceFactory);
                    // All three tables must sit in this one workspace, because the query
                    // definition is created from it; that is why Execute moves an external
                    // relation table into the working database first.
                    var workspace = WorkspaceFactoryExt.OpenOrCreateWorkspace(workspaceFactory, databasePath);
                    var featureWorkspace = workspace as IFeatureWorkspace;
                    comReleaser.ManageLifetime(featureWorkspace);
                    var queryDef = (IQueryDef2)featureWorkspace.CreateQueryDef();
                    comReleaser.ManageLifetime(queryDef);
                    // Columns are qualified with the table name so the same field name from both
                    // layers can be told apart. For checkLayer ST, related ST_P, relation RELTABLE
                    // and one field NAME the result is
                    // "ST.OBJECTID,ST.NAME,RELTABLE.OBJECTID,ST_P.OBJECTID,ST_P.NAME", assuming
                    // all three OID fields are called OBJECTID.
                    queryDef.SubFields = $"{checkLayer}.{oidFieldByCheck}";
                    checkFields.ForEach(v=> queryDef.SubFields = $"{queryDef.SubFields},{checkLayer}.{v}");
                    queryDef.SubFields = $"{queryDef.SubFields},{relationLayer}.{oidFieldByRelation}";
                    queryDef.SubFields = $"{queryDef.SubFields},{relatedLayer}.{oidFieldByRelated}";
                    checkFields.ForEach(v=> queryDef.SubFields = $"{queryDef.SubFields},{relatedLayer}.{v}");
                    // The layer-name columns are appended unqualified, and they are looked up
                    // below by the same bare names.
                    if (!string.IsNullOrWhiteSpace(CheckLayerName)) queryDef.SubFields = $"{queryDef.SubFields},{CheckLayerName}";
                    if (!string.IsNullOrWhiteSpace(RelatedLayerName)) queryDef.SubFields = $"{queryDef.SubFields},{RelatedLayerName}";
                    // Both joins are inner joins, so a relation row without a matching feature on
                    // either side yields no joined row and its id is never added to
                    // connectedIdByRelation.
                    queryDef.Tables = $"{relationLayer} INNER JOIN {checkLayer} ON {checkLayer}.{ConnectFieldByCheck}={relationLayer}.{ConnectFieldInRelationByCheck}";
                    queryDef.Tables = $"{queryDef.Tables} INNER JOIN {relatedLayer} ON {relatedLayer}.{ConnectFieldByRelated}={relationLayer}.{ConnectFieldInRelationByRelated}";
                    IQueryName2 queryName = new TableQueryNameClass();
                    // The empty primary key means no column is designated as the key of the query
                    // table.
                    queryName.PrimaryKey = string.Empty;
                    queryName.QueryDef = queryDef;
                    comReleaser.ManageLifetime(queryName);

                    IDataset dataset = (IDataset)workspace;
                    comReleaser.ManageLifetime(dataset);
                    IWorkspaceName workspaceName = (IWorkspaceName)dataset.FullName;
                    comReleaser.ManageLifetime(workspaceName);

                    IDatasetName datasetName = (IDatasetName)queryName;
                    comReleaser.ManageLifetime(datasetName);
                    datasetName.WorkspaceName = workspaceName;
                    // The name given here only labels the query table.
                    datasetName.Name = "join_table";
                    IName name = (IName)datasetName;
                    comReleaser.ManageLifetime(name);
                    var table = (ITable)name.Open();
                    comReleaser.ManageLifetime(table);

                    // Each pair holds the check-side and related-side column index of one field,
                    // in the same order as checkFields, so checkFields[i] names the field of pair
                    // i.
                    List<KeyValuePair<int, int>> constrastAttrIndexes = new List<KeyValuePair<int, int>>();
                    foreach (var fieldName in checkFields)
                    {
                        KeyValuePair<int, int> item = new KeyValuePair<int, int>(table.FindField($"{checkLayer}.{fieldName}"), table.FindField($"{relatedLayer}.{fieldName}"));
                        constrastAttrIndexes.Add(item);
                    }
                    var cursor = table.Search(null, true);
                    comReleaser.ManageLifetime(cursor);

                    var checkLayerIdIndex = table.FindField($"{checkLayer}.{oidFieldByCheck}");
                    var relatedLayerIdIndex = table.FindField($"{relatedLayer}.{oidFieldByRelated}");
                    var relationLayerIdIndex = table.FindField($"{relationLayer}.{oidFieldByRelation}");
                    //缺陷2：检查图层名称
                    var checkLayerNameIndex = table.FindField(CheckLayerName ?? "");
                    //缺陷2：测绘行业图层名称
                    var relatedLayerNameIndex = table.FindField(RelatedLayerName ?? "");

                    // One joined row is one link between a check feature and a related feature, so
                    // a feature linked twice is compared twice.
                    IRow record;
                    while ((record = cursor.NextRow()) != null)
                    {
                        var relationRelationId = $"{record.Value[relationLayerIdIndex]}";
                        // When the relation table was exported, oidFieldByRelation is the trace
                        // field, so these ids match the row ids stored in _connectAttribute by
                        // VerifyReltationTable.
                        if (!connectedIdByRelation.Contains(relationRelationId)) connectedIdByRelation.Add($"{record.Value[relationLayerIdIndex]}");

                        #region 缺陷2：图层名称是否填写错误
                        // Both checks compare the trimmed stored name with the layer name
                        // case-insensitively, and each mismatch gets its own record.
                        if (checkLayerNameIndex > -1 && !checkLayer.Equals($"{record.Value[checkLayerNameIndex]}".Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.格式不匹配, enumFaultType.无, $"图层{relationLayer}要素{relationRelationId}字段[{CheckLayerName}={record.Value[checkLayerNameIndex]}]填写错误，所属图层应为“{checkLayer}”。"));
                        }
                        if (relatedLayerNameIndex > -1 && !relatedLayer.Equals($"{record.Value[relatedLayerNameIndex]}".Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.格式不匹配, enumFaultType.无, $"图层{relationLayer}要素{relationRelationId}字段[{RelatedLayerName}={record.Value[relatedLayerNameIndex]}]填写错误，所属图层应为“{relatedLayer}”。"));
                        }
                        #endregion

                        List<string> inConsistentFields = new List<string>();
                        for (int i = 0; i < constrastAttrIndexes.Count; i++)
                        {
                            // A null value formats as an empty string, and because empty entries
                            // are dropped from the default lists, an empty value never matches a
                            // default.
                            var checkAttr = $"{record.Value[constrastAttrIndexes[i].Key]}".Trim();
                            var relatedAttr = $"{record.Value[constrastAttrIndexes[i].Value]}".Trim();
                            // Values are trimmed before comparing, so "abc " equals "abc"; "abc"
                            // and "ABC" count as equal only when IgnoreCase is set.
                            if (checkAttr.Equals(relatedAttr) || (IgnoreCase && checkAttr.Equals(relatedAttr, StringComparison.OrdinalIgnoreCase))) continue;
                            // When IgnoreCase is set the default lists are lowercase, so the
                            // second clause lowercases both values. Example: defaults "NONE" and
                            // "-" become ["none"] and ["-"]; check "None" with related "-" is then
                            // treated as consistent.
                            if (_defaultValueByCheck.Contains(checkAttr) && _defaultValueByRelated.Contains(relatedAttr) || (IgnoreCase && _defaultValueByCheck.Contains(checkAttr.ToLower()) && _defaultValueByRelated.Contains(relatedAttr.ToLower()))) continue;
                            inConsistentFields.Add(checkFields[i]);
                        }

                        // Rows without mismatches produce nothing; otherwise a single record lists
                        // every mismatched field of that joined row.
                        if (inConsistentFields.Count < 1) continue;
                        var checkLayerIdValue = $"{record.Value[checkLayerIdIndex]}";
                        var relatedLayerIdValue = $"{record.Value[relatedLayerIdIndex]}";
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.格式不匹配, enumFaultType.无, $"图层{checkLayer}要素{checkLayerIdValue}与图层{relatedLayer}要素{relatedLayerIdValue}字段“{string.Join("、", inConsistentFields)}”属性值不一致。"));
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the ids already added to connectedIdByRelation stay in the list, and
                // the rule goes on with the next pair.
                var error = $"图层{checkLayer}与图层{relatedLayer}属性一致性检查异常，{ex.Message}";
                Log(enumOperatorState.execute, enumMessageType.wrong, $"{ex}，{ex.StackTrace}。", minprocess);
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"{error}。"));
            }
        }

        /// <summary>
        /// Reports features of a layer whose connect value appears in no relation row, using the
        /// values gathered in _connectAttribute; isCheckLayer chooses which side of the link rows
        /// supplies the values and which connect field is tested.
        /// </summary>
        private void CheckMissDataAndSuperfluous(string inputDatabasePath, string inputLayer, bool isCheckLayer, int minprocess)
        {
            if (!CheckMissAndSuperfluous) return;
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    var connectField = isCheckLayer ? ConnectFieldByCheck : ConnectFieldByRelated;
                    var connectFieldValues = isCheckLayer ? _connectAttribute.Select(v => v.FieldValueByCheck).ToList() : _connectAttribute.Select(v => v.FieldValueByRelated).ToList();
                    var table = OpenTable(inputDatabasePath, inputLayer, minprocess);
                    if (table == null) return;
                    comReleaser.ManageLifetime(table);
                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);
                    queryFilter.SubFields = $"{table.OIDFieldName},{connectField}";
                    var fieldIndex = table.FindField(connectField);
                    // fieldIndex is not checked for -1 here; the connect field was found earlier
                    // by VerifyCheckOrRelatedTable for the same layer.
                    var field = table.Fields.Field[fieldIndex];
                    // String values are quoted and single quotes doubled, numeric values are
                    // joined bare. Example: values ["A1","B'2"] on a text field EntityId give
                    // "EntityId not in ('A1','B''2')"; values [3,8] on a numeric ElemId give
                    // "ElemId not in (3,8)".
                    queryFilter.WhereClause = field.Type == esriFieldType.esriFieldTypeString ? $"{connectField} not in ('{string.Join("','", connectFieldValues.Select(v => v.Replace("'", "''")))}')" : $"{connectField} not in ({string.Join(",", connectFieldValues)})";
                    // A layer with a non-blank filter where clause gets it negated and appended,
                    // e.g. "(EntityId not in ('A1')) and not (TYPE = 1)", so rows matching the
                    // filter are never reported.
                    queryFilter.WhereClause = _filterInfoByMissAndSuperfluousCheck.ContainsKey(inputLayer) && !string.IsNullOrWhiteSpace(_filterInfoByMissAndSuperfluousCheck[inputLayer].Wherecause) ? $"({queryFilter.WhereClause}) and not ({_filterInfoByMissAndSuperfluousCheck[inputLayer].Wherecause})" : queryFilter.WhereClause;

                    var cursor = table.Search(queryFilter, true);
                    comReleaser.ManageLifetime(cursor);
                    IRow row;
                    // Every row the query returns is reported as superfluous, one record per
                    // feature.
                    while ((row = cursor.NextRow()) != null)
                    {
                        var info = $"图层{inputLayer}要素{row.OID}关联字段({connectField}={row.Value[fieldIndex]})多余，未在关联表中找到关联关系。";
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.格式不匹配, enumFaultType.无, info));
                    }
                }
            }
            catch (Exception ex)
            {
                var error = $"图层{inputLayer}遗漏或多余检查异常，{ex.Message}";
                Log(enumOperatorState.execute, enumMessageType.wrong, $"{error}，{ex.StackTrace}。", minprocess);
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"{error}。"));
            }
        }

        /// <summary>
        /// Makes sure the relation table and the layers share one database. For CheckData the
        /// checked path is returned as is. Otherwise the checked database directory is copied to
        /// the temporary folder and the external table is exported into that copy, with traceField
        /// naming the column that holds the source row ids.
        /// </summary>
        private bool ExportRelationTableToSameDatabase(string checkDatabasePath, int minProcess, out string outputDatabasePath, out string traceField)
        {
            outputDatabasePath = string.Empty;
            traceField = string.Empty;
            try
            {
                if (RelationSourceType == EnumRelationSourceType.CheckData) //检查数据关联表
                {
                    outputDatabasePath = checkDatabasePath;
                    return true;
                }

                // The copy is named after the checked data's file name inside TempDirectory;
                // CopyDirectory removes any earlier copy at that path first.
                outputDatabasePath = TempDirectory + $"\\{Path.GetFileName(CurrentCheckDataSource.FullPath)}";
                CopyDirectory(checkDatabasePath, outputDatabasePath);
                var relationFieldName = RelationLayerName;
                _pythonGP.ModifyProcess(minProcess, minProcess);
                // The same name pattern is rebuilt in VerifyReltationTable to locate the trace
                // field in the exported table.
                traceField = relationFieldName + "_OID";
                GeoObjectValue data = new GeoObjectValue(true, true, enumDatasetType.FileGDBTable | enumDatasetType.ShapeFileDirectory | enumDatasetType.FileGDBFeatureClass);
                data.DefineDataFullPath = RelationDatabasePath;
                data.AddDatasetObjValue(relationFieldName, enumDatasetType.FileGDBTable | enumDatasetType.ShapeFileDirectory | enumDatasetType.FileGDBFeatureClass);
                // outputDatabasePath is passed by reference, so the export may replace it with the
                // path it actually wrote to.
                if (!_pythonGP.ExportLayersTo(new List<GeoObjectValue>() { data }, ref outputDatabasePath, traceField))
                {
                    var message = "关联表导出异常，详情请查看检查日志。";
                    Log(enumOperatorState.execute, enumMessageType.wrong, message, minProcess);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, message));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                var error = $"合并数据到同一数据库异常，原因：" + ex.Message;
                Log(enumOperatorState.execute, enumMessageType.wrong, error + "，" + ex.StackTrace + "。", minProcess);
                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"{error}。"));
                return false;
            }
        }

        #endregion

        #region Overide Methods

        /// <summary>
        /// Every rule passes here; the parameter checks happen in Execute, where a bad rule is
        /// logged or recorded and skipped.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// For each rule: parse parameters, prepare the working database, validate the relation
        /// table, compare every check and related layer pair, then report link rows that no join
        /// used. Every "continue" still runs the finally block, which writes the rule's records and
        /// releases the GP helpers.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule checkRule in ruleCollection)
            {
                CurrentCheckDataSource = checkDataSource;
                CurrentCheckRule = checkRule;

                // Records of the previous rule were already written and cleared by OutMsg, so each
                // rule starts with an empty collection.
                RecordCollection.Clear();
                Log(enumOperatorState.execute, enumMessageType.informant, $"规则{checkRule.Name}开始执行...");
                _systemGp = new SystemGp(Log);
                _pythonGP = new PythonGP(Log);
                try
                {
                    #region 解析参数

                    Log(enumOperatorState.execute, enumMessageType.informant, $"开始解析规则参数...", 1);
                    string message;
                    if (!ParseRuleParameter(checkRule, out message))
                    {
                        Log(enumOperatorState.error, enumMessageType.wrong, "规则参数解析失败，退出检查! 失败原因:" + message + "。", 80);
                        continue;
                    }

                    // For CheckData the relation table is read from the data under check, whatever
                    // path the rule carried.
                    if (RelationSourceType == EnumRelationSourceType.CheckData) RelationTable.DefineDataFullPath = CurrentCheckDataSource.FullPath;
                    #endregion

                    #region 解析&验证图层对应关系
                    Log(enumOperatorState.execute, enumMessageType.informant, $"开始验证规则参数...", 2);
                    // A null or empty mapping produces no groups and is rejected after the loop; a
                    // group without exactly one colon throws, and the throw ends the whole rule
                    // through the outer catch.
                    var relationsStr = (LayerMatchRelation ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries);
                    List<CheckInfo> checkInfos = new List<CheckInfo>();
                    foreach (var relationStr in relationsStr)
                    {
                        var relations = (relationStr ?? "").Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries);
                        if (relations.Length != 2) throw new Exception($"参数“图层对应关系”中“{relationStr}”解析异常。");
                        var checkLayers = relations[0].Split(new string[] { ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                        if (checkLayers.Length < 1) throw new Exception($"参数“图层对应关系”中“{relations[0]}”解析异常。");
                        var relatedLayers = relations[1].Split(new string[] { ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                        if (relatedLayers.Length < 1) throw new Exception($"参数“图层对应关系”中“{relations[1]}”解析异常。");
                        checkInfos.Add(new CheckInfo(checkLayers.ToList(), relatedLayers.ToList()));
                    }

                    if (checkInfos.Count < 1) throw new Exception($"参数“图层对应关系配置错误”，不能为空。");
                    #endregion

                    #region 检查字段转小写
                    // Field names are split on ";" or "；" with empty entries dropped, so
                    // "NAME;;CODE" gives [NAME, CODE].
                    _checkFields = (CheckFields ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    var ignoreFields = (IgnoreFields ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    _checkFields.RemoveAll(v => ignoreFields.Contains(v));

                    // Lowercasing the raw strings before splitting makes the stored defaults match
                    // the lowercased values tested in CheckAttributeConsistency.
                    DefaultValueByCheck = IgnoreCase ? (DefaultValueByCheck ?? "").ToLower() : (DefaultValueByCheck ?? "");
                    DefaultValueByRelated = IgnoreCase ? (DefaultValueByRelated ?? "").ToLower() : (DefaultValueByRelated ?? "");

                    _defaultValueByCheck = (DefaultValueByCheck ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    _defaultValueByRelated = (DefaultValueByRelated ?? "").Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    #endregion

                    #region 解析数据路径
                    var workDatabasePath = CurrentCheckDataSource.FullPath;//检查数据路径
                    var newFieldNameByTrace = string.Empty;
                    // workDatabasePath is replaced through the out parameter: unchanged for
                    // CheckData, the temporary copy for an external relation table.
                    if (!ExportRelationTableToSameDatabase(workDatabasePath, 2, out workDatabasePath, out newFieldNameByTrace))
                    {
                        continue;
                    }
                    // For CheckData the relation layer is the first dataset chosen in
                    // RelationTable; for an external source it is the exported table's name.
                    var relationLayer = RelationSourceType == EnumRelationSourceType.CheckData ? GetFirstGeoData(RelationTable).Name : RelationLayerName;
                    if (IgnoreCase)
                    {
                        //为忽略大小写情况下转换部分为大写
                        if (RelationSourceType == EnumRelationSourceType.CheckData)
                        {
                            //数据转到缓存目录后执行后续操作
                            workDatabasePath = $"{TempDirectory}\\{Path.GetFileName(CurrentCheckDataSource.FullPath)}";
                            // The upper-case rewrite below changes field values, so it runs on a
                            // copy; for an external source workDatabasePath already points to a
                            // copy made during the export.
                            CopyDirectory(CurrentCheckDataSource.FullPath, workDatabasePath);
                            RelationTable.DefineDataFullPath = workDatabasePath;
                            _systemGp.SetTempFolder(workDatabasePath);
                        }

                        _systemGp.ModifyProcess(4, 5);
                        GeoObjectValue data = new GeoObjectValue(false, false, enumDatasetType.FileGDBTable | enumDatasetType.ShapeFileDirectory | enumDatasetType.FileGDBFeatureClass);
                        data.DefineDataFullPath = workDatabasePath;
                        data.AddDatasetObjValue(relationLayer, enumDatasetType.FileGDBTable | enumDatasetType.ShapeFileDirectory | enumDatasetType.FileGDBFeatureClass);
                        // The Python expression uppercases the field in place, e.g.
                        // "!EntityId!.upper()" for connect field EntityId. A failed calculation
                        // records an error and skips the rule.
                        if (!_systemGp.CalculateField(data, ConnectFieldInRelationByCheck, "!" + ConnectFieldInRelationByCheck + "!.upper()", EnumExpressionType.Python, ""))
                        {
                            var tmpError = $"关联表{relationLayer}字段计算异常，详情请查看算子日志。";
                            var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, tmpError ?? "");
                            RecordCollection.Add(errorRecord);
                            continue;
                        }
                        if (!_systemGp.CalculateField(data, ConnectFieldInRelationByRelated, "!" + ConnectFieldInRelationByRelated + "!.upper()", EnumExpressionType.Python, ""))
                        {
                            var tmpError = $"关联表{relationLayer}字段计算异常，详情请查看算子日志。";
                            var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, tmpError ?? "");
                            RecordCollection.Add(errorRecord);
                            continue;
                        }
                    }

                    #region 验证关联表
                    // A false result skips the rule; failures inside were already logged or
                    // recorded by VerifyReltationTable.
                    if (!VerifyReltationTable(workDatabasePath, relationLayer, 5, out _connectAttribute, out var oidByReaction))
                    {
                        continue;
                    }
                    // For an exported table the trace field stands in for the OID, so the join
                    // reports the same ids that VerifyReltationTable stored.
                    oidByReaction = RelationSourceType == EnumRelationSourceType.CheckData ? oidByReaction : newFieldNameByTrace;
                    
                    #endregion

                    #region 检查过滤表
                    // Cleared per rule so filters of an earlier rule do not carry over; a second
                    // dataset with the same name replaces the first.
                    _filterInfoByMissAndSuperfluousCheck.Clear();
                    var filterObjects = MissAndSuperfluousFilter?.DatasetObjects?.GetEnumerator();
                    if (filterObjects != null)
                    {
                        filterObjects.Reset();
                        while (filterObjects.MoveNext())
                        {
                            _filterInfoByMissAndSuperfluousCheck[filterObjects.Current.Name] = filterObjects.Current;
                        }
                    }
                    #endregion
                    #endregion

                    #region 检查对应关系组
                    Log(enumOperatorState.execute, enumMessageType.informant, $"开始检查图层...", 5);
                    var minProcess = 5;
                    // The 75 progress points are shared evenly among the groups, rounded down: 2
                    // groups give 37 each, 4 groups give 18, starting at 5.
                    var step = (int)Math.Floor((double)75 / checkInfos.Count);
                    // Shared across all pairs of all groups, so a link row counts as used once any
                    // pair joins it.
                    List<string> connectedRelationIds = new List<string>();
                    foreach (var checkInfo in checkInfos)
                    {
                        #region 检查图层
                        Log(enumOperatorState.execute, enumMessageType.informant, $"开始检查图层{string.Join("、", checkInfo.CheckLayers)}...", minProcess);
                        foreach (var checkLayer in checkInfo.CheckLayers)
                        {
                            // A check layer that is missing, empty or lacks its connect field is
                            // skipped together with all its related layers.
                            if (!VerifyCheckOrRelatedTable(workDatabasePath, checkLayer, ConnectFieldByCheck, _checkFields, out var oidByCheck, out var existCheckFieldsByCheck, minProcess))
                            {
                                continue;
                            }
                            
                            if (IgnoreCase)
                            {
                                _systemGp.ModifyProcess(minProcess, minProcess);
                                GeoObjectValue data = new GeoObjectValue(false, false, enumDatasetType.FileGDBTable | enumDatasetType.ShapeFileDirectory | enumDatasetType.FileGDBFeatureClass);
                                data.DefineDataFullPath = workDatabasePath;
                                data.AddDatasetObjValue(checkLayer, enumDatasetType.FileGDBTable | enumDatasetType.ShapeFileDirectory | enumDatasetType.FileGDBFeatureClass);
                                if (!_systemGp.CalculateField(data, ConnectFieldByCheck, $"!{ConnectFieldByCheck}!.upper()", EnumExpressionType.Python, ""))
                                {
                                    var tmpError = $"检查图层{checkLayer}字段计算异常，详情请查看算子日志。";
                                    var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, tmpError ?? "");
                                    RecordCollection.Add(errorRecord);
                                    // A failed rewrite skips this check layer's related layers and
                                    // its extra-feature check.
                                    continue;
                                }
                            }
                            
                            foreach (var relatedLayer in checkInfo.RelatedLayers)
                            {
                                // The check layer's existing fields are passed in, so only fields
                                // present in both layers are compared.
                                if (!VerifyCheckOrRelatedTable(workDatabasePath, relatedLayer, ConnectFieldByRelated, existCheckFieldsByCheck, out var oidByRelated, out var existCheckFieldsByRelated, minProcess))
                                {
                                    minProcess += step;
                                    continue;
                                }
                                
                                if (IgnoreCase)
                                {
                                    _systemGp.ModifyProcess(minProcess, minProcess);
                                    GeoObjectValue data = new GeoObjectValue(false, false, enumDatasetType.FileGDBTable | enumDatasetType.ShapeFileDirectory | enumDatasetType.FileGDBFeatureClass);
                                    data.DefineDataFullPath = workDatabasePath;
                                    data.AddDatasetObjValue(relatedLayer, enumDatasetType.FileGDBTable | enumDatasetType.ShapeFileDirectory | enumDatasetType.FileGDBFeatureClass);
                                    if (!_systemGp.CalculateField(data, ConnectFieldByRelated, $"!{ConnectFieldByRelated}!.upper()", EnumExpressionType.Python, ""))
                                    {
                                        var tmpError = $"相关图层{relatedLayer}字段计算异常，详情请查看算子日志。";
                                        var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, tmpError ?? "");
                                        RecordCollection.Add(errorRecord);
                                        continue;
                                    }
                                }
                                // The upper-case rewrites above must run before this join, or
                                // connect values that differ only in case would not match.
                                CheckAttributeConsistency(workDatabasePath, existCheckFieldsByRelated, checkLayer, oidByCheck, relatedLayer, oidByRelated, relationLayer, oidByReaction, minProcess, ref connectedRelationIds);
                                // This runs inside the pair loop, so a related layer is scanned
                                // once for each check layer in its group.
                                CheckMissDataAndSuperfluous(workDatabasePath, relatedLayer, false, minProcess);
                            }

                            // Runs after all related layers of this check layer, once per check
                            // layer.
                            CheckMissDataAndSuperfluous(workDatabasePath, checkLayer, true, minProcess);
                        }

                        //检查图层进度
                        minProcess += step;
                        #endregion
                    }

                    Log(enumOperatorState.execute, enumMessageType.informant, $"开始检查图层是否存在遗漏或多余...", 81);
                    //检查是否存在关联表关系图层中未出现的要素
                    var connectedRelations = _connectAttribute.FindAll(v => !connectedRelationIds.Contains(v.Id));
                    foreach (var connectedRelation in connectedRelations)
                    {
                        var info = $"根据关联表{relationLayer}，检查或相关图层中缺失({ConnectFieldByCheck}={connectedRelation.FieldValueByCheck}、{ConnectFieldByRelated}={connectedRelation.FieldValueByRelated})的要素。";
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.格式不匹配, enumFaultType.无, info));
                    }
                    // Emptied so the next rule starts without this rule's link rows.
                    _connectAttribute.Clear();
                    #endregion
                }
                catch (Exception ex)
                {
                    // Also catches the parse errors thrown for the layer mapping, so one bad rule
                    // does not stop later rules.
                    var error = $"规则[{checkRule.Name}]执行异常：{ex.Message}";
                    Log(enumOperatorState.execute, enumMessageType.wrong, $"{error}, 位置:{ex.StackTrace}。", 81);
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"{error}。");
                    RecordCollection.Add(record);
                }
                finally
                {
                    // Runs for every rule, including those left early by "continue", so each
                    // rule's records are written and the helpers released.
                    OutMsg(CurrentCheckRule.Name);
                    _systemGp?.Release();
                    _pythonGP?.Release();
                }
            }
        }

        /// <summary>
        /// Copies a directory tree recursively, deleting any existing target first; paths are
        /// joined with a backslash.
        /// </summary>
        public static void CopyDirectory(string sourceDirPath, string saveDirPath)
        {
            if (Directory.Exists(saveDirPath)) Directory.Delete(saveDirPath, true);
            Directory.CreateDirectory(saveDirPath);
            string[] srcFiles = Directory.GetFiles(sourceDirPath);
            foreach (string srcFile in srcFiles)
            {
                string saveFileName = saveDirPath + @"\" + Path.GetFileName(srcFile);
                if (File.Exists(saveFileName))
                {
                    continue;
                }

                File.Copy(srcFile, saveFileName, true);
            }

            string[] subdirs = Directory.GetDirectories(sourceDirPath);
            foreach (string subdir in subdirs)
            {
                CopyDirectory(subdir, saveDirPath + @"\" + Path.GetFileName(subdir));
            }
        }

        /// <summary>
        /// Adds a pass record when the rule produced none, writes all records, then clears the
        /// collection for the next rule.
        /// </summary>
        private void OutMsg(string ruleName)
        {
            if (RecordCollection.RecordCount == 0)
            {
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.合格记录, enumFaultType.无, "没有错误。", 0, null);
                RecordCollection.Add(record);
            }

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.execute, enumMessageType.informant, string.Format("开始输出{0}检查意见。", RecordCollection.RecordCount), 90);
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.finish, enumMessageType.informant, "完成" + ruleName + "的执行。", 100);
        }

        #endregion
        #region 数据读取及
        /// <summary>
        /// Opens a table or feature class as an ITable. On a workspace that is not a feature
        /// workspace, or a blank or missing layer name, it logs, adds a system-error record and
        /// returns null, which callers take as failure.
        /// </summary>
        private ITable OpenTable(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "")
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                var workspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, dataBasePath);
                var featureWorkspace = workspace as IFeatureWorkspace;
                if (featureWorkspace == null)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.execute, enumMessageType.wrong, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", minProcess);
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！");
                    RecordCollection.Add(record);
                    return null;
                }

                comReleaser.ManageLifetime(workspace);
                comReleaser.ManageLifetime(workspaceFactory);
                comReleaser.ManageLifetime(featureWorkspace);
                // A layer counts as present when it exists either as a table or as a feature
                // class.
                if (string.IsNullOrWhiteSpace(layer) || (!WorkspaceExt.ExistsDataset(workspace, layer, esriDatasetType.esriDTTable) && !WorkspaceExt.ExistsDataset(workspace, layer, esriDatasetType.esriDTFeatureClass)))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.execute, enumMessageType.warning, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", minProcess);
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。");
                    RecordCollection.Add(record);
                    return null;
                }

                var result = featureWorkspace.OpenTable(layer);
                return result;
            }
        }

        /// <summary>
        /// Same checks and reporting as OpenTable, but only a feature class is accepted.
        /// </summary>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "")
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                var workspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, dataBasePath);
                var featureWorkspace = workspace as IFeatureWorkspace;
                if (featureWorkspace == null)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.execute, enumMessageType.wrong, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", minProcess);
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！");
                    RecordCollection.Add(record);
                    return null;
                }

                comReleaser.ManageLifetime(workspace);
                comReleaser.ManageLifetime(workspaceFactory);
                comReleaser.ManageLifetime(featureWorkspace);
                if (string.IsNullOrWhiteSpace(layer) || (!WorkspaceExt.ExistsDataset(workspace, layer, esriDatasetType.esriDTFeatureClass)))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.execute, enumMessageType.warning, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", minProcess);
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统运行错误, enumFaultType.无, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。");
                    RecordCollection.Add(record);
                    return null;
                }

                var result = featureWorkspace.OpenFeatureClass(layer);
                return result;
            }
        }

        /// <summary>
        /// Returns the first dataset entry, or null when there is none; the enumerator is reset
        /// before returning so later enumerations start from the beginning.
        /// </summary>
        protected GeoObjectValue.DatasetObjectValue GetFirstGeoData(GeoObjectValue geoObject)
        {
            var enumerator = geoObject.DatasetObjects.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                enumerator.Reset();
                return current;
            }

            return null;
        }

        /// <summary>
        /// A point is returned as is; a polyline gives the point halfway along its length (length
        /// 10 gives the point at distance 5, since the distance is absolute, not a ratio); an area
        /// goes to GetAreaCenter; any other geometry gives null.
        /// </summary>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            //1.点
            if (geometry is Point point) return point;
            //2.线
            if (geometry is IPolyline polyLine)
            {
                var len = polyLine.Length;
                IPoint point0 = new PointClass();
                polyLine.QueryPoint(esriSegmentExtension.esriNoExtension, len / 2, false, point0);
                return point0;
            }

            //3.面
            if (geometry is IArea area)
            {
                return this.GetAreaCenter(area);
            }

            return null;
        }

        /// <summary>
        /// Tries the label point first and falls back to the centroid if that throws; null when the
        /// area is null or both throw.
        /// </summary>
        private IPoint GetAreaCenter(IArea area)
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
        #endregion
    }
}
