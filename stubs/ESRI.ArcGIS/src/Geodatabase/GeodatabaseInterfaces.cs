// Stand-in for ArcGIS Engine (not available here): interfaces and enums of ESRI.ArcGIS.Geodatabase.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// Declares the Geodatabase enums and interfaces as bare contracts with no behaviour. Several
    /// enums keep fewer members than ArcGIS Engine's, though the values they do keep match the
    /// library's. esriSpatialRelEnum has no esriSpatialRelUndefined (0). esriSelectionType has no
    /// snapshot type (2). esriDomainType has no string domain type (3). Code that reads one of
    /// those missing values from the real library has no name for it here.
    /// </summary>
    public enum esriDatasetType
    {
        esriDTAny = 1, esriDTContainer = 2, esriDTFeatureDataset = 4, esriDTFeatureClass = 5,
        esriDTGeometricNetwork = 7, esriDTTopology = 8, esriDTTable = 10, esriDTRelationshipClass = 11,
        esriDTRasterDataset = 12 }

    public enum esriFieldType
    {
        esriFieldTypeSmallInteger = 0, esriFieldTypeInteger = 1, esriFieldTypeSingle = 2, esriFieldTypeDouble = 3, esriFieldTypeString = 4,
        esriFieldTypeDate = 5, esriFieldTypeOID = 6, esriFieldTypeGeometry = 7, esriFieldTypeBlob = 8, esriFieldTypeRaster = 9,
        esriFieldTypeGUID = 10, esriFieldTypeGlobalID = 11, esriFieldTypeXML = 12
    }

    /// <summary>
    /// Only the simple feature type exists here, whereas ArcGIS Engine also defines junction, edge,
    /// annotation and dimension feature types.
    /// </summary>
    public enum esriFeatureType { esriFTSimple = 1 }

    public enum esriSpatialRelEnum
    { esriSpatialRelIntersects = 1, esriSpatialRelEnvelopeIntersects = 2, esriSpatialRelIndexIntersects = 3,
        esriSpatialRelTouches = 4, esriSpatialRelOverlaps = 5, esriSpatialRelCrosses = 6, esriSpatialRelWithin = 7, esriSpatialRelContains = 8,
        esriSpatialRelRelation = 9
    }

    /// <summary>
    /// Only the attribute search order is declared, whereas ArcGIS Engine also has
    /// esriSearchOrderSpatial.
    /// </summary>
    public enum esriSearchOrder { esriSearchOrderAttribute = 1 }
    public enum esriSelectionType { esriSelectionTypeIDSet = 1, esriSelectionTypeHybrid = 3 }
    public enum esriSelectionOption { esriSelectionOptionNormal = 1, esriSelectionOptionOnlyOne = 2, esriSelectionOptionEmpty = 3 }
    public enum esriSetOperation { esriSetUnion = 1, esriSetIntersection = 2, esriSetDifference = 3, esriSetSymDifference = 4 }
    public enum esriSchemaLock { esriSharedSchemaLock = 1, esriExclusiveSchemaLock = 2 }
    public enum esriWorkspaceType { esriFileSystemWorkspace = 0, esriLocalDatabaseWorkspace = 1, esriRemoteDatabaseWorkspace = 2 }

    public interface IDataset
    {
        string Name { get; }
        string BrowseName { get; set; }
        esriDatasetType Type { get; }
        string Category { get; }
        IWorkspace Workspace { get; }
        IName FullName { get; }
        IEnumDataset Subsets { get; }
        bool CanCopy();
        IDataset Copy(string copyName, IWorkspace copyWorkspace);
        bool CanDelete();
        void Delete();
        bool CanRename();
        void Rename(string name);
    }

    public interface IGeoDataset
    {
        ISpatialReference SpatialReference { get; }
        IEnvelope Extent { get; }
    }

    public interface IGeoDatasetSchemaEdit
    {
        bool CanAlterSpatialReference { get; }
        void AlterSpatialReference(ISpatialReference spatialReference);
    }

    public interface IEnumDataset { IDataset Next(); void Reset(); }
    public interface IEnumDatasetName { IDatasetName Next(); void Reset(); }

    public interface IDatasetName
    {
        string Name { get; set; }
        esriDatasetType Type { get; }
        string Category { get; set; }
        IWorkspaceName WorkspaceName { get; set; }
        IEnumDatasetName SubsetNames { get; }
    }

    public interface IFeatureClassName
    {
        esriFeatureType FeatureType { get; set; }
        esriGeometryType ShapeType { get; set; }
        string ShapeFieldName { get; set; }
        IDatasetName FeatureDatasetName { get; set; }
    }

    public interface IFeatureDatasetName { IEnumDatasetName FeatureClassNames { get; } }
    public interface ITableName { }

    public interface IWorkspaceName
    {
        string PathName { get; set; }
        string WorkspaceFactoryProgID { get; set; }
        string BrowseName { get; set; }
        esriWorkspaceType Type { get; }
        IWorkspaceFactory WorkspaceFactory { get; }
        IPropertySet ConnectionProperties { get; set; }
    }

    public interface IField
    {
        string Name { get; }
        string AliasName { get; }
        esriFieldType Type { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        bool IsNullable { get; }
        bool Editable { get; }
        bool Required { get; }
        object DefaultValue { get; }
        IGeometryDef GeometryDef { get; }
        IDomain Domain { get; }
    }

    public interface IFieldEdit : IField
    {
        new string Name { get; set; }
        new string AliasName { get; set; }
        new esriFieldType Type { get; set; }
        new int Length { get; set; }
        new int Precision { get; set; }
        new int Scale { get; set; }
        new bool IsNullable { get; set; }
        new bool Editable { get; set; }
        new bool Required { get; set; }
        new object DefaultValue { get; set; }
        new IGeometryDef GeometryDef { get; set; }
        new IDomain Domain { get; set; }
        string Name_2 { set; }
        string AliasName_2 { set; }
        esriFieldType Type_2 { set; }
        int Length_2 { set; }
        int Precision_2 { set; }
        int Scale_2 { set; }
        bool IsNullable_2 { set; }
        bool Editable_2 { set; }
        bool Required_2 { set; }
        object DefaultValue_2 { set; }
        IGeometryDef GeometryDef_2 { set; }
        IDomain Domain_2 { set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        IndexedProperty<IField> Field { get; }
        int FindField(string name);
        int FindFieldByAliasName(string name);
    }

    public interface IFieldsEdit : IFields
    {
        void AddField(IField field);
        void DeleteField(IField field);
        int FieldCount_2 { set; }
        void set_Field(int index, IField field);
    }

    public interface IGeometryDef
    {
        esriGeometryType GeometryType { get; }
        bool HasZ { get; }
        bool HasM { get; }
        ISpatialReference SpatialReference { get; }
        int AvgNumPoints { get; }
        int GridCount { get; }
        double get_GridSize(int index);
    }

    public interface IGeometryDefEdit : IGeometryDef
    {
        new esriGeometryType GeometryType { get; set; }
        new bool HasZ { get; set; }
        new bool HasM { get; set; }
        new ISpatialReference SpatialReference { get; set; }
        new int AvgNumPoints { get; set; }
        new int GridCount { get; set; }
        esriGeometryType GeometryType_2 { set; }
        bool HasZ_2 { set; }
        bool HasM_2 { set; }
        ISpatialReference SpatialReference_2 { set; }
        int AvgNumPoints_2 { set; }
        int GridCount_2 { set; }
        void set_GridSize(int index, double size);
    }

    public enum esriDomainType { esriDTCodedValue = 1, esriDTRange = 2 }

    public interface IDomain
    {
        esriDomainType Type { get; }
        string Name { get; set; }
        string Description { get; set; }
        esriFieldType FieldType { get; set; }
    }

    public interface ICodedValueDomain : IDomain
    {
        int CodeCount { get; }
        object get_Value(int index);
        string get_Name(int index);
    }

    public interface IRelationshipClass { IFeatureDataset FeatureDataset { get; } }
    public interface IGeometricNetwork { IFeatureDataset FeatureDataset { get; } }

    public interface IEnumDomain { IDomain Next(); void Reset(); }

    public interface IWorkspaceDomains
    {
        IEnumDomain Domains { get; }
        IDomain get_DomainByName(string domainName);
        int AddDomain(IDomain domain);
        void DeleteDomain(string domainName);
    }

    public interface ISaveAs
    {
        bool CanSaveAs(string formatName);
        IDataset SaveAs(string name, IWorkspace workspace, string format);
    }

    public interface IStatisticsResults
    {
        int Count { get; }
        double Minimum { get; }
        double Maximum { get; }
        double Sum { get; }
        double Mean { get; }
        double StandardDeviation { get; }
    }

    public interface IDataStatistics
    {
        string Field { get; set; }
        ICursor Cursor { set; }
        System.Collections.IEnumerator UniqueValues { get; }
        int UniqueValueCount { get; }
        IStatisticsResults Statistics { get; }
    }

    public interface IClass
    {
        IFields Fields { get; }
        int FindField(string name);
        bool HasOID { get; }
        string OIDFieldName { get; }
        void AddField(IField field);
        void DeleteField(IField field);
    }

    public interface IObjectClass : IClass
    {
        int ObjectClassID { get; }
        string AliasName { get; }
    }

    public interface ITable : IClass
    {
        IRow CreateRow();
        IRow GetRow(int oid);
        IRowBuffer CreateRowBuffer();
        ICursor Insert(bool useBuffering);
        ICursor Search(IQueryFilter queryFilter, bool recycling);
        ICursor Update(IQueryFilter queryFilter, bool recycling);
        int RowCount(IQueryFilter queryFilter);
        ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
        void DeleteSearchedRows(IQueryFilter queryFilter);
    }

    public interface IFeatureClass : IObjectClass
    {
        esriGeometryType ShapeType { get; }
        string ShapeFieldName { get; }
        esriFeatureType FeatureType { get; }
        int FeatureClassID { get; }
        IField AreaField { get; }
        IField LengthField { get; }
        IFeatureDataset FeatureDataset { get; }
        IFeature CreateFeature();
        IFeature GetFeature(int id);
        IFeatureBuffer CreateFeatureBuffer();
        IFeatureCursor Insert(bool useBuffering);
        IFeatureCursor Search(IQueryFilter filter, bool recycling);
        IFeatureCursor Update(IQueryFilter filter, bool recycling);
        int FeatureCount(IQueryFilter queryFilter);
        ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
    }

    public interface IFeatureClassLoad { bool LoadOnlyMode { get; set; } }
    public interface IFeatureClassManage { void UpdateExtent(); }
    public interface ISchemaLock { void ChangeSchemaLock(esriSchemaLock schemaLock); }

    public interface IRowBuffer
    {
        object get_Value(int index);
        void set_Value(int index, object value);
        IndexedProperty<object> Value { get; }
        IFields Fields { get; }
    }

    public interface IRow : IRowBuffer
    {
        bool HasOID { get; }
        int OID { get; }
        ITable Table { get; }
        void Store();
        void Delete();
    }

    public interface IObject : IRow { IObjectClass Class { get; } }

    public interface IFeatureBuffer : IRowBuffer { IGeometry Shape { get; set; } }

    public interface IFeature : IObject
    {
        IGeometry Shape { get; set; }
        IGeometry ShapeCopy { get; }
        IEnvelope Extent { get; }
        esriFeatureType FeatureType { get; }
    }

    public interface ICursor
    {
        IRow NextRow();
        object InsertRow(IRowBuffer buffer);
        void UpdateRow(IRow row);
        void DeleteRow();
        void Flush();
        IFields Fields { get; }
        int FindField(string name);
    }

    public interface IFeatureCursor
    {
        IFeature NextFeature();
        object InsertFeature(IFeatureBuffer buffer);
        void UpdateFeature(IFeature feature);
        void DeleteFeature();
        void Flush();
        IFields Fields { get; }
        int FindField(string name);
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
        string SubFields { get; set; }
        void AddField(string subField);
        ISpatialReference get_OutputSpatialReference(string fieldName);
        void set_OutputSpatialReference(string fieldName, ISpatialReference outputSpatialReference);
    }

    public interface IQueryFilterDefinition { string PostfixClause { get; set; } }
    public interface IQueryFilterDefinition2 : IQueryFilterDefinition { }

    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        string GeometryField { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
        string SpatialRelDescription { get; set; }
        esriSearchOrder SearchOrder { get; set; }
    }

    public interface ISelectionSet
    {
        int Count { get; }
        IEnumIDs IDs { get; }
        ITable Target { get; }
        void Add(int oid);
        void AddList(int count, ref int oidList);
        void RemoveList(int count, ref int oidList);
        void Search(IQueryFilter queryFilter, bool recycling, out ICursor cursor);
        void Combine(ISelectionSet otherSet, esriSetOperation setOp, out ISelectionSet resultSet);
        ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
        void Refresh();
        void MakePermanent();
    }

    public interface IEnumIDs { int Next(); void Reset(); }

    public interface IWorkspace
    {
        string PathName { get; }
        esriWorkspaceType Type { get; }
        IWorkspaceFactory WorkspaceFactory { get; }
        IPropertySet ConnectionProperties { get; }
        IEnumDataset get_Datasets(esriDatasetType datasetType);
        IEnumDatasetName get_DatasetNames(esriDatasetType datasetType);
        IndexedProperty<esriDatasetType, IEnumDataset> Datasets { get; }
        bool Exists();
        bool IsDirectory();
        void ExecuteSQL(string sqlStmt);
    }

    public interface IWorkspace2
    {
        bool get_NameExists(esriDatasetType type, string name);
        IndexedProperty<esriDatasetType, string, bool> NameExists { get; }
    }

    public interface IFeatureWorkspace
    {
        IFeatureClass OpenFeatureClass(string name);
        ITable OpenTable(string name);
        IFeatureDataset OpenFeatureDataset(string name);
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
        ITable CreateTable(string name, IFields fields, UID clsid, UID extclsid, string configKeyword);
        IFeatureDataset CreateFeatureDataset(string name, ISpatialReference spatialReference);
        IQueryDef CreateQueryDef();
    }

    public interface IQueryDef
    {
        string Tables { get; set; }
        string SubFields { get; set; }
        string WhereClause { get; set; }
        ICursor Evaluate();
    }

    public interface IQueryDef2 : IQueryDef
    {
        string PrefixClause { get; set; }
        string PostfixClause { get; set; }
    }

    public interface IQueryName2
    {
        IQueryDef QueryDef { get; set; }
        string PrimaryKey { get; set; }
    }

    public interface IFeatureWorkspaceManage { void DeleteByName(IDatasetName name); }

    public interface IWorkspaceEdit
    {
        void StartEditing(bool withUndoRedo);
        void StopEditing(bool saveEdits);
        void StartEditOperation();
        void StopEditOperation();
        void AbortEditOperation();
        bool IsBeingEdited();
    }

    public interface IWorkspaceFactory
    {
        IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd);
        IWorkspace OpenFromFile(string fileName, int hWnd);
        IWorkspace Open(IPropertySet connectionProperties, int hWnd);
        bool IsWorkspace(string fileName);
        esriWorkspaceType WorkspaceType { get; }
    }

    public interface IWorkspaceFactory2 : IWorkspaceFactory { IWorkspace OpenFromString(string connectStr, int hWnd); }

    public interface IWorkspaceFactoryLockControl
    {
        bool SchemaLockingEnabled { get; }
        void DisableSchemaLocking();
        void EnableSchemaLocking();
    }

    public interface IFeatureDataset : IDataset
    {
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
    }

    public interface IObjectClassDescription
    {
        IFields RequiredFields { get; }
        UID InstanceCLSID { get; }
        UID ClassExtensionCLSID { get; }
        string AliasName { get; }
    }

    public interface IFeatureClassDescription { string ShapeFieldName { get; } }

    /// <summary>
    /// Values 1 (SQL reserved word) and 4 (invalid field name length) of the ArcGIS Engine enum are
    /// not declared here, so a checker result carrying them would have no named member.
    /// </summary>
    public enum esriFieldNameErrorType { esriNoFieldError = 0, esriDuplicatedFieldName = 2, esriInvalidCharacter = 3 }
    public interface IFieldError { int FieldIndex { get; } esriFieldNameErrorType FieldError { get; } }
    public interface IEnumFieldError { IFieldError Next(); void Reset(); }

    public interface IFieldChecker
    {
        IWorkspace ValidateWorkspace { get; set; }
        IWorkspace InputWorkspace { get; set; }
        void Validate(IFields fields, out IEnumFieldError error, out IFields fixedFields);
        int ValidateTableName(string tableName, out string fixedName);
    }

    public interface IEnumInvalidObject { object Next(); void Reset(); }

    public interface IFeatureDataConverter
    {
        IEnumInvalidObject ConvertFeatureClass(IFeatureClassName inputDatasetName, IQueryFilter inputQueryFilter, IFeatureDatasetName outputFDatasetName,
            IFeatureClassName outputFClassName, IGeometryDef outputGeometryDef, IFields outputFields, string configKey, int flushInterval, int parentHWnd);
    }

    public interface IFeatureIndex
    {
        IFeatureClass FeatureClass { get; set; }
        IFeatureCursor FeatureCursor { get; set; }
        void Index(ITrackCancel trackCancel, IEnvelope extent);
    }

    public interface IFeatureIndex2 : IFeatureIndex { }

    public interface IIndexQuery
    {
        void IntersectedFeatures(IGeometry geometry, out object fids);
        void NearestFeature(IPoint location, out int fid, out double distance);
    }

    public interface IIndexQuery2 : IIndexQuery
    {
        void WithinDistance(IGeometry geometry, double distance, out object fids);
        int WithinFeature(IPoint location);
    }

    public interface IGeoDatabaseBridge
    {
        IFeatureCursor GetFeatures(IFeatureClass featureClass, ref int[] fids, bool recycling);
    }

    public interface IEnumGeometryBind { void BindGeometrySource(IQueryFilter outputFilter, object source); }
}
