/*
 * Creates file geodatabases, field sets, feature classes and tables through ArcObjects.
 * CreateField turns EsriFieldInfo items into an IFields that ends with a shape field.
 * CreateFeatureClass takes such a set, drops its OID and geometry fields in favour of the class
 * description's required ones, and validates the result before creating the class. The other
 * creators start from the required fields of a feature or object class description, set the
 * geometry definition where there is one, append the caller's fields and create the class or
 * table. Most of them do this inside an edit session they open and close themselves, and no state
 * is kept between calls.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// Methods to create all kinds of data.
    /// </summary>
    public static class CreateData
    {
        #region Geodatabase
        /// <summary>
        /// Create geodatabase on filePath.
        /// </summary>
        /// <param name="filePath">Path</param>
        /// <returns>ESRI.ArcGIS.ESRI.ArcGIS.Geodatabase.IWorkspace</returns>
        public static IWorkspace CreateGeoDb(string filePath)
        {
            // An existing file or file geodatabase folder is opened, not recreated, so calling
            // this again is harmless.
            if (System.IO.File.Exists(filePath) || System.IO.Directory.Exists(filePath))
            {
                return OpenData.OpenWorkspace(filePath, false);
            }

            // Otherwise the factory is chosen from the path, and the workspace is created in the
            // parent folder under the file name without its extension. For example, data/city.gdb
            // creates "city" in "data", which is then opened from the path the factory returns.
            var workspaceFactory = OpenData.GetWorkspaceFactory(filePath,false);
            var workspaceName = workspaceFactory.Create(System.IO.Path.GetDirectoryName(filePath), System.IO.Path.GetFileNameWithoutExtension(filePath), null, 0);
            var workspace = workspaceFactory.OpenFromFile(workspaceName.PathName, 0);

            return workspace;
        }
        #endregion

        #region Create Shape
        /// <summary>
        /// 为创建shp文件创建传入ArcGIS的属性表
        /// </summary>
        /// <param name="fieldInfos">数据表列名</param>
        /// <param name="shapeField">几何图形列名</param>
        /// <param name="geometryType">几何图形类型</param>
        /// <param name="spatialReference">地理坐标参考系</param>
        /// <returns>属性字段集合</returns>       
        public static IFields CreateField(List<EsriFieldInfo> fieldInfos, string shapeField = "Shape", esriGeometryType geometryType = esriGeometryType.esriGeometryNull, ISpatialReference spatialReference = null)
        {
            // The caller's fields come first, in list order, and the shape field is appended last.
            IFields fields = new FieldsClass();
            IFieldsEdit fieldsEdit = (IFieldsEdit)fields;

            foreach (var fieldInfo in fieldInfos)
            {
                IField field = new FieldClass();
                IFieldEdit fieldEdit = (IFieldEdit)field;
                fieldEdit.Name = fieldInfo.Name;
                // An empty or whitespace alias falls back to the field name. Length is set only
                // for string fields, so other types keep their default length.
                fieldEdit.AliasName = string.IsNullOrWhiteSpace(fieldInfo.Alias) ? fieldInfo.Name : fieldInfo.Alias;
                fieldEdit.Type = fieldInfo.FieldType;

                if (fieldInfo.FieldType == esriFieldType.esriFieldTypeString)
                {
                    fieldEdit.Length = fieldInfo.Length;
                }

                fieldsEdit.AddField(field);
            }

            IField field1 = new FieldClass();
            IFieldEdit shapeFieldEdit = (IFieldEdit)field1;
            shapeFieldEdit.Name = shapeField;
            shapeFieldEdit.Type = esriFieldType.esriFieldTypeGeometry;

            // With the default esriGeometryNull, the shape field gets no geometry definition at
            // all. CreateFeatureClass drops this field and configures its own, so the definition
            // only matters to callers that use the set directly.
            if (geometryType != esriGeometryType.esriGeometryNull)
            {
                IGeometryDef geometryDef = new GeometryDefClass();
                IGeometryDefEdit geometryDefEdit = (IGeometryDefEdit)geometryDef;
 
                geometryDefEdit.GeometryType = geometryType;

                // A null spatialReference is passed through unchanged.
                geometryDefEdit.SpatialReference = spatialReference;

                shapeFieldEdit.GeometryDef = geometryDefEdit;
            }

            fieldsEdit.AddField(field1);

            return fields;
        }

        /// <summary>
        /// 创建shape文件的超类
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <param name="name">shape文件名</param>
        /// <param name="fields">属性表字段</param>
        /// <param name="geometryType">几何图形类型</param>
        /// <param name="spatialReference">地理坐标参考系</param>
        /// <returns>IFeatureClass</returns>
        public static IFeatureClass CreateFeatureClass(IWorkspace workspace, string name, IFields fields, esriGeometryType geometryType, ISpatialReference spatialReference)
        {
            IFeatureWorkspace featureWorkspace = (IFeatureWorkspace)workspace;
            IFeatureClassDescription featureClassDescription = new FeatureClassDescriptionClass();
            IObjectClassDescription objectClassDescription = (IObjectClassDescription)featureClassDescription;
            IFields requiredFields = objectClassDescription.RequiredFields;
            IFieldsEdit fieldsEdit = (IFieldsEdit)requiredFields;

            for (int i = 0; i < fields.FieldCount; i++)
            {
                // The caller's own OID and shape fields, e.g. the one CreateField adds, would
                // duplicate the required ones, so they are left out.
                if (fields.get_Field(i).Type == esriFieldType.esriFieldTypeOID || fields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry)
                {
                    continue;
                }
                fieldsEdit.AddField(fields.get_Field(i));
            }

            // Only the first geometry field in the required set is edited. Its type and spatial
            // reference come from the parameters, and it gets one grid of size 0.
            for (int i = 0; i < requiredFields.FieldCount; i++)
            {
                IField field = requiredFields.get_Field(i);

                if (field.Type == esriFieldType.esriFieldTypeGeometry)
                {
                    IGeometryDef geometryDef = field.GeometryDef;
                    IGeometryDefEdit geometryDefEdit = (IGeometryDefEdit)geometryDef;
                    geometryDefEdit.GeometryType = geometryType;
                    geometryDefEdit.GridCount = 1;
                    geometryDefEdit.set_GridSize(0, 0.0);
                    geometryDefEdit.SpatialReference = spatialReference;
                    break;
                }
            }

            // Validating against the target workspace yields fields2, with names and types
            // adjusted to what that workspace accepts. fields2, not requiredFields, is what the
            // class is created from.
            IFieldChecker fieldChecker = new FieldCheckerClass();
            fieldChecker.ValidateWorkspace = (IWorkspace)featureWorkspace;
            IEnumFieldError enumFieldError;
            IFields fields2;
            // requiredFields is checked, so the edited geometry definition and the required
            // OID/shape are carried into fields2.
            fieldChecker.Validate(requiredFields, out enumFieldError, out fields2);

            if (enumFieldError != null)
            {
                IFieldError fieldError;

                while ((fieldError = enumFieldError.Next()) != null)
                {
                    fieldError.FieldError.ToString();
                    fieldError.FieldIndex.ToString();
                }
            }

            // The class is created from fields2 inside an edit session that is saved when it
            // stops, with "Shape" given as the shape field name.
            IWorkspaceEdit workspaceEdit = (IWorkspaceEdit)workspace;
            workspaceEdit.StartEditing(true);
            workspaceEdit.StartEditOperation();
            IFeatureClass featureClass = featureWorkspace.CreateFeatureClass(name, fields2, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            workspaceEdit.StopEditOperation();
            workspaceEdit.StopEditing(true);

            return featureClass;
        }

        /// <summary>
        /// 创建ShapeFile和属性表字段
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <param name="name">名称</param>
        /// <param name="fields">字段名</param>
        /// <param name="geometryType">几何图形类型</param>
        /// <param name="spatialReference">地理坐标系统</param>
        /// <returns>IFeatureClass</returns>
        public static IFeatureClass CreateFeatureClassMdb(IWorkspace workspace, string name, IFields fields, esriGeometryType geometryType, ISpatialReference spatialReference = null)
        {
            // The edit session opens before the fields are built and closes, saving, after the
            // class is created.
            IWorkspaceEdit workspaceEdit = (IWorkspaceEdit)workspace;
            workspaceEdit.StartEditing(true);
            workspaceEdit.StartEditOperation();
            IFeatureClassDescription featureClassDescription = new FeatureClassDescriptionClass();
            IObjectClassDescription objectClassDescription = (IObjectClassDescription)featureClassDescription;
            IFields requiredFields = objectClassDescription.RequiredFields;
            IFieldsEdit fieldsEdit = (IFieldsEdit)requiredFields;

            for (int i = 0; i < requiredFields.FieldCount; i++)
            {
                if (requiredFields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry)
                {
                    IField field = requiredFields.get_Field(i);
                    IGeometryDef geometryDef = field.GeometryDef;
                    IGeometryDefEdit geometryDefEdit = (IGeometryDefEdit)geometryDef;
                    geometryDefEdit.GeometryType = geometryType;
                    // Every class made here is M-aware. It takes the given spatial reference, or
                    // the Beijing 1954 geographic system when none is given.
                    geometryDefEdit.HasM = true;
                    geometryDefEdit.GridCount = 1;
                    geometryDefEdit.set_GridSize(0, 0.0);
                    ISpatialReferenceFactory3 spatialReferenceFactory3 = new SpatialReferenceEnvironmentClass();
                    geometryDefEdit.SpatialReference = spatialReference ?? spatialReferenceFactory3.CreateGeographicCoordinateSystem((int)esriSRGeoCSType.esriSRGeoCS_Beijing1954);

                    break;
                }
            }

            // The caller's fields are appended unchanged after the required OID and shape fields.
            // Unlike CreateFeatureClass, no field check runs before creation.
            for (int i = 0; i < fields.FieldCount; i++)
            {
                fieldsEdit.AddField(fields.get_Field(i));
            }

            IFeatureWorkspace featureWorkspace = (IFeatureWorkspace)workspace;
            IFeatureClass featureClass = featureWorkspace.CreateFeatureClass(name, requiredFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");
            workspaceEdit.StopEditOperation();
            workspaceEdit.StopEditing(true);

            return featureClass;
        }

        /// <summary>
        /// 创建ShapeFile和属性表字段
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <param name="fieldInfos">数据表列名</param>
        /// <param name="name">名称</param>
        /// <param name="geometryType">几何图形类型</param>
        /// <param name="spatialReference">地理坐标系统</param>
        /// <returns>IFeatureClass</returns>
        public static IFeatureClass CreateFeatureClass2(IWorkspace workspace, List<EsriFieldInfo> fieldInfos, string name, esriGeometryType geometryType, ISpatialReference spatialReference = null)
        {
            // Unlike the other creators, this one opens no edit session.
            IFeatureClassDescription featureClassDescription = new FeatureClassDescriptionClass();
            IObjectClassDescription objectClassDescription = (IObjectClassDescription)featureClassDescription;
            IFields requiredFields = objectClassDescription.RequiredFields;
            IFieldsEdit fieldsEdit = (IFieldsEdit)requiredFields;

            for (int i = 0; i < requiredFields.FieldCount; i++)
            {
                if (requiredFields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry)
                {
                    IField field = requiredFields.get_Field(i);
                    IGeometryDef geometryDef = field.GeometryDef;
                    IGeometryDefEdit geometryDefEdit = (IGeometryDefEdit)geometryDef;
                    geometryDefEdit.GeometryType = geometryType;

                    ISpatialReference spatialReference1 = new UnknownCoordinateSystemClass();
                    // Without a given spatial reference, an unknown coordinate system is used, its
                    // domain running from -99,999,999 to 99,999,999 for XY, Z and M.
                    double maxNumber = Math.Pow(10, 8) - 1;
                    spatialReference1.SetDomain(-1 * maxNumber, maxNumber, -1 * maxNumber, maxNumber);
                    spatialReference1.SetZDomain(-1 * maxNumber, maxNumber);
                    spatialReference1.SetMDomain(-1 * maxNumber, maxNumber);

                    ISpatialReferenceFactory3 spatialReferenceFactory3 = new SpatialReferenceEnvironmentClass();
                    // The unknown coordinate system is built on every call but is only used when
                    // spatialReference is null.
                    geometryDefEdit.SpatialReference = spatialReference ?? spatialReference1;
                    break;
                }
            }

            foreach (var fieldInfo in fieldInfos)
            {
                IField field = new FieldClass();
                IFieldEdit fieldEdit = (IFieldEdit)field;
                fieldEdit.Name = fieldInfo.Name;
                // Alias is copied as given, without the fallback to the name that CreateField
                // applies, and every added field is marked nullable.
                fieldEdit.AliasName = fieldInfo.Alias;
                fieldEdit.Type = fieldInfo.FieldType;

                if (fieldInfo.FieldType == esriFieldType.esriFieldTypeString)
                {
                    fieldEdit.Length = fieldInfo.Length;
                }

                fieldEdit.IsNullable = true;
                fieldsEdit.AddField(field);
            }

            IFeatureWorkspace featureWorkspace = (IFeatureWorkspace)workspace;
            IFeatureClass featureClass = featureWorkspace.CreateFeatureClass(name, requiredFields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");

            return featureClass;
        }
        #endregion

        #region Create Table
        /// <summary>
        /// 创建Table和属性表字段
        /// </summary>
        /// <param name="workspace">工作空间，必须要是创建有要素类的空间，则空间有相应的编辑权限</param>
        /// <param name="fieldInfos">数据表属性</param>
        /// <param name="name">创建TABLE名称</param> 
        /// <returns>数据表</returns>
        public static ITable CreateTable(IWorkspace workspace, List<EsriFieldInfo> fieldInfos, string name)
        {
            // The table is created inside an edit session that is saved when it stops.
            IWorkspaceEdit workspaceEdit = (IWorkspaceEdit)workspace;
            workspaceEdit.StartEditing(true);
            workspaceEdit.StartEditOperation();
            // The object class description supplies the required fields, an OID with no shape
            // field, and the caller's fields are added after it.
            IObjectClassDescription objectClassDescription = new ObjectClassDescriptionClass();
            IFields requiredFields = objectClassDescription.RequiredFields;
            IFieldsEdit fieldsEdit = requiredFields as IFieldsEdit;

            foreach (var fieldInfo in fieldInfos)
            {
                IField field = new FieldClass();
                IFieldEdit fieldEdit = (IFieldEdit)field;
                fieldEdit.Name = fieldInfo.Name;
                fieldEdit.AliasName = fieldInfo.Alias;
                fieldEdit.Type = fieldInfo.FieldType;

                if (fieldInfo.FieldType == esriFieldType.esriFieldTypeString)
                {
                    fieldEdit.Length = fieldInfo.Length;
                }

                // If the required field set can't be cast to IFieldsEdit, every caller field is
                // skipped and the table gets only the required fields.
                if (fieldsEdit == null)
                {
                    continue;
                }

                fieldsEdit.AddField(field);
            }

            IFeatureWorkspace featureWorkspace = (IFeatureWorkspace)workspace;
            // No class extension is set, and an empty string is passed as the configuration
            // keyword.
            ITable table = featureWorkspace.CreateTable(name, requiredFields, null, null, string.Empty);
            workspaceEdit.StopEditOperation();
            workspaceEdit.StopEditing(true);

            return table;
        }
        #endregion
    }
}
