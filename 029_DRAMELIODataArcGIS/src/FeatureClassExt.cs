/*
 * Extension methods on ArcObjects feature classes that read features, IDs and field values through
 * cursors, copy features into file or personal geodatabases or into in-memory classes, build
 * spatial indexes, and derive selection sets from attribute and spatial relations between two
 * feature classes. Most methods wrap COM objects in ComReleaser scopes and call GC.Collect
 * afterward, so cursors, buffers and layers are freed soon after use. Exporting runs through
 * ExportByFeatureBuffer, which prepares the target schema, and then ExportByBuffer, which locks
 * the target and bulk-inserts through a buffered insert cursor. The large-data selection methods
 * pull the source through CreateMemoryFeatureClassBaseFilterConditionForBigData in chunks, pass
 * one cursor between calls by ref, and union the selection set from each chunk. The negation
 * variants subtract a relation result from a where-clause selection of the same class.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// Holds no state; each method works only on its arguments, though the big-data methods pass a
    /// cursor or selection set from one call to the next.
    /// </summary>
    public static class FeatureClassExt
    {
        /// <summary>
        /// 获取要素类名称，然后是不带前缀和后缀的表名，只能是原生GDB内部的要素类名
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <returns>要素类名</returns>
        public static string GetName(this IFeatureClass featureClass)
        {
            // A null class yields an empty string instead of throwing, so the result can go
            // straight into messages and attribute values.
            if (featureClass == null)
            {
                return "";
            }

            // The cast works because a feature class object also implements IDataset; Name is the
            // dataset name without the workspace path, which is what ExportByBuffer writes into
            // the source class-name column.
            return ((IDataset)featureClass).Name;
        }

        /// <summary>
        /// 返回在此游标或要素类中检索的要素。要素在返回前可以选择性地进行循环使用。
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="queryFilter">查询过滤条件</param>
        /// <param name="recycling">当设为 true 时，应用程序必须处理多个要素引用，单个要素引用就会被回收。也就是说，在客户端代码保持单个要素引用时，该过程不返回要素，该过程会释放其拥有的要素的任何引用。</param>
        /// <returns>要素集合</returns>
        public static IEnumerable<IFeature> QueryFeature(this IFeatureClass featureClass, IQueryFilter queryFilter, bool recycling)
        {
            // Because this is an iterator, nothing below runs until the caller starts enumerating;
            // a null class simply produces an empty sequence.
            if (featureClass == null)
                yield break;

            // The using block sits inside the iterator, so the cursor stays open across yields and
            // is released when enumeration finishes or when the caller disposes the enumerator
            // early, for example by breaking out of a foreach.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // With recycling true the cursor hands back the same feature object each time,
                // refilled with the next row, so a caller that keeps yielded features must copy
                // what it needs before moving on; with false each row is its own object.
                IFeatureCursor cursor = featureClass.Search(queryFilter, recycling);
                comReleaser.ManageLifetime(cursor);

                IFeature feature = cursor.NextFeature();
                while (feature != null)
                {
                    // Control returns to the caller here with the cursor still open; the next
                    // NextFeature call happens only when the caller asks for the next element.
                    yield return feature;
                    feature = cursor.NextFeature();
                }
            }

            // Reached only when the sequence is read to its end; an enumeration stopped early
            // still disposes the releaser but skips this collection.
            GC.Collect();
        }

        /// <summary>
        /// 返回要素类中的全部要素
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <returns>要素集合</returns>
        public static IEnumerable<IFeature> QueryFeature(this IFeatureClass featureClass)
        {
            // A null filter returns every row, and false asks for a non-recycling cursor so each
            // yielded feature can be kept on its own.
            return QueryFeature(featureClass, null, false);
        }


        /// <summary>
        /// 根据查询条件查询目标字段的值的集合
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="wherecause">查询条件</param>
        /// <param name="fieldName">目标字段名</param>
        /// <returns>目标字段值的结合</returns>
        public static List<object> QueryFeatureValue(this IFeatureClass featureClass, string wherecause, string fieldName)
        {
            if (featureClass == null)
                return new List<object>();

            // The index is taken from the class schema once and reused on every returned feature;
            // an unknown field name gives -1, and the method then returns an empty list without
            // querying.
            int iFieldIndex = featureClass.FindField(fieldName);
            if (iFieldIndex < 0)
                return new List<object>();

            List<object> objList = new List<object>();
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IQueryFilter pQueryFilter = new QueryFilterClass();
                // Adds the target field to the filter's subfield list, narrowing what the cursor
                // fetches.
                pQueryFilter.AddField(fieldName);
                pQueryFilter.WhereClause = wherecause;
                // A non-recycling cursor is used, so each feature is a distinct COM object; each
                // is registered with the releaser below and freed when the using block ends.
                IFeatureCursor pFeatureCursor = featureClass.Search(pQueryFilter, false);
                comReleaser.ManageLifetime(pFeatureCursor);

                IFeature pFeature = pFeatureCursor.NextFeature();
                while (pFeature != null)
                {
                    comReleaser.ManageLifetime(pFeature);
                    // Values are appended in cursor order and can include DBNull for empty cells;
                    // duplicates are kept, so three rows holding 5, 5 and 7 give [5, 5, 7].
                    objList.Add(pFeature.get_Value(iFieldIndex));

                    pFeature = pFeatureCursor.NextFeature();
                }
            }
            GC.Collect();

            return objList;
        }

        /// <summary>
        /// 根据查询条件QueryFilter 获取满足查询条件的要素OID集合（基于效率最高的recycling搜索）
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="queryFilter">查询条件</param>
        /// <returns></returns>
        public static List<int> QueryIds(this IFeatureClass featureClass, IQueryFilter queryFilter)
        {
            // Unlike the other readers here, a null class is an error rather than an empty result.
            if (featureClass == null)
                throw new Exception("无法在空要素上进行查询");

            List<int> idList = new List<int>();
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Recycling is enough because only the OID is read from each row before the next
                // call refills the shared feature object.
                IFeatureCursor featureCursor = featureClass.Search(queryFilter, true);
                comReleaser.ManageLifetime(featureCursor);

                IFeature feature = featureCursor.NextFeature();
                while (feature != null)
                {
                    // A null filter makes Search return all rows, so the list then holds every OID
                    // of the class.
                    idList.Add(feature.OID);
                    feature = featureCursor.NextFeature();
                }
            }

            GC.Collect();
            return idList;
        }
        /// <summary>
        /// 将一个要素类导出到另外一个工作空间要素数据集中的要素类（性能较差）
        /// </summary>
        /// <param name="featureClass">待导出的源要素类</param>
        /// <param name="queryFilter">查询过滤条件</param>
        /// <param name="targetWorkspaceFullName">目标工作空间</param>
        /// <param name="targetFeatureDatasetName">目标要素数据集名称</param>
        /// <param name="targetFeatureClassName">目标要素类名称</param>
        /// <param name="targetWorkspaceType">目标工作空间类型</param>
        public static void Export(this IFeatureClass featureClass, IQueryFilter queryFilter, string targetWorkspaceFullName, string targetFeatureDatasetName, string targetFeatureClassName, enumWorkspaceType targetWorkspaceType)
        {
            // Only file and personal geodatabase targets are accepted; any other workspace type
            // stops here before anything is opened.
            if (targetWorkspaceType != enumWorkspaceType.FGDB && targetWorkspaceType != enumWorkspaceType.PGDB)
                throw new Exception(string.Format("系统只支持导出FeatureClass对象到Personal Geodatabase和File Geodatabase,不支持导出到{0}类型的工作空间中", targetWorkspaceType));

            using (ComReleaser comReleaser = new ComReleaser())
            {
                // WorkspaceFactoryUtil picks the factory for the workspace type, and
                // OpenOrCreateWorkspace yields the target workspace at the given path.
                IWorkspaceFactory targetWorkspaceFactory = WorkspaceFactoryUtil.Create(targetWorkspaceType);
                comReleaser.ManageLifetime(targetWorkspaceFactory);

                IWorkspace targetWorkspace = targetWorkspaceFactory.OpenOrCreateWorkspace(targetWorkspaceFullName);
                comReleaser.ManageLifetime(targetWorkspace);

                IFeatureDataConverter featureConvert = new FeatureDataConverterClass();
                comReleaser.ManageLifetime(featureConvert);

                // The source is described by its name object rather than the open class, because
                // FeatureDataConverter works from name objects on both sides.
                IFeatureClassName sourceFeatureClassName = (IFeatureClassName)((IDataset)featureClass).FullName;
                // The target name object copies the source feature type, shape type and shape
                // field name so the converted class keeps the same kind of geometry.
                IFeatureClassName targetFeatureClassNameObj = (IFeatureClassName)((IName)new FeatureClassNameClass());
                comReleaser.ManageLifetime(targetFeatureClassNameObj);
                targetFeatureClassNameObj.FeatureType = featureClass.FeatureType;
                targetFeatureClassNameObj.ShapeType = featureClass.ShapeType;
                targetFeatureClassNameObj.ShapeFieldName = featureClass.ShapeFieldName;
                IDatasetName datasetName = (IDatasetName)targetFeatureClassNameObj;

                datasetName.Name = targetFeatureClassName;
                IWorkspaceName workspaceName = new WorkspaceNameClass();
                comReleaser.ManageLifetime(workspaceName);

                // The workspace name is rebuilt from the opened workspace's path and the factory
                // ProgID, which together tell the converter where the new class goes.
                workspaceName.PathName = targetWorkspace.PathName;
                workspaceName.WorkspaceFactoryProgID = WorkspaceFactoryUtil.GenerateFactoryProgID(targetWorkspaceType);
                datasetName.WorkspaceName = workspaceName;

                // The feature dataset is opened or created in the target with the source spatial
                // reference, so the new class shares the source coordinate system.
                IFeatureDataset featureDataset = targetWorkspace.OpenOrCreateFeatureDataset(targetFeatureDatasetName, ((IGeoDataset)featureClass).SpatialReference);
                IFeatureDatasetName featureDatasetName = featureDataset.FullName as IFeatureDatasetName;
                targetFeatureClassNameObj.FeatureDatasetName = (IDatasetName)featureDatasetName;
                // The converter copies the rows that pass queryFilter into the new class; the null
                // geometry definition, field set and configuration keyword pass no override, and
                // the two zeros give no flush interval and no parent window.
                featureConvert.ConvertFeatureClass(sourceFeatureClassName, queryFilter, (IFeatureDatasetName)featureDataset.FullName, targetFeatureClassNameObj, null, null, null, 0, 0);
            }
        }

        /// <summary>
        ///  将一个要素类导出到另外一个工作空间要素数据集中的要素类（性能提高，但造成GC问题，且不支持导出时强制转换几何类型）
        /// </summary>
        /// <param name="featureClass">待导出的源要素类</param>
        /// <param name="queryFilter">查询过滤条件</param>
        /// <param name="targetWorkspaceFullName">目标工作空间</param>
        /// <param name="targetFeatureDatasetName">目标要素数据集名称</param>
        /// <param name="targetFeatureClassName">目标要素类名称</param>
        /// <param name="targetWorkspaceType">目标工作空间类型</param>
        /// <param name="isRetainSourceFields">是否保留原要素类的属性字段</param>
        /// <param name="isAddFCNameAndOIDFields">是否在目标要素类中添加原要素类名和OID字段</param>
        /// <param name="sourceOIDFieldName">原要素类OID字段名</param>
        /// <param name="sourceFCFieldName">原要素类类名字段名</param>
        /// <param name="keepZDefault">是否继承Z值设置（如果原始要素类Z为false,且KeepZDefault为True，则强制转换为含Z的要素类）</param>
        /// <param name="keepMDefault">是否继承M值设置（如果原始要素类M为false,且KeepMDefault为True，则强制转换为含M的要素类）</param>
        public static void ExportByFeatureBuffer(this IFeatureClass featureClass, IQueryFilter queryFilter, string targetWorkspaceFullName, string targetFeatureDatasetName, string targetFeatureClassName, enumWorkspaceType targetWorkspaceType, bool isRetainSourceFields = true, bool isAddFCNameAndOIDFields = false, string sourceOIDFieldName = "", string sourceFCFieldName = "",
            bool keepZDefault = true, bool keepMDefault = true)
        {
            // Same workspace-type rule as Export; nothing is opened if it fails.
            if (targetWorkspaceType != enumWorkspaceType.FGDB && targetWorkspaceType != enumWorkspaceType.PGDB)
                throw new Exception(string.Format("系统只支持导出FeatureClass对象到Personal Geodatabase和File Geodatabase,不支持导出到{0}类型的工作空间中", targetWorkspaceType));

            if (featureClass == null)
                throw new Exception("待导出的要素类不能为空");

            // Both names are required together because ExportByBuffer fills the two columns only
            // when it finds both.
            if (isAddFCNameAndOIDFields)
                if (string.IsNullOrWhiteSpace(sourceFCFieldName) || string.IsNullOrWhiteSpace(sourceOIDFieldName))
                    throw new Exception("sourceOIDFieldName、sourceFCFieldName不能为空");

            try
            {
                esriGeometryType shapeType = featureClass.ShapeType;
                ISpatialReference sourceSR = ((IGeoDataset)featureClass).SpatialReference;
                // The Z and M flags come from the geometry definition of the shape field, located
                // by its name.
                bool hasZ = featureClass.Fields.Field[featureClass.FindField(featureClass.ShapeFieldName)].GeometryDef.HasZ;
                bool hasM = featureClass.Fields.Field[featureClass.FindField(featureClass.ShapeFieldName)].GeometryDef.HasM;
                // keepZDefault can only clear the flag: false makes a class without Z, while true
                // keeps whatever the source has, so a source without Z stays without Z.
                if (!keepZDefault)
                {
                    hasZ = false;
                }
                // Same rule for M: false drops M from the target, true copies the source flag.
                if (!keepMDefault)
                {
                    hasM = false;
                }
                using (ComReleaser releaser = new ComReleaser())
                {
                    IWorkspaceFactory targetWSFactory = WorkspaceFactoryUtil.Create(targetWorkspaceType);
                    releaser.ManageLifetime(targetWSFactory);

                    // The null-conditional calls let a null factory or workspace fall through to
                    // the targetFC null check below instead of throwing here.
                    IWorkspace targetWS = targetWSFactory?.OpenOrCreateWorkspace(targetWorkspaceFullName);
                    releaser.ManageLifetime(targetWS);

                    // The target gets the source geometry type and spatial reference plus the Z
                    // and M flags worked out above; the geometry type has to match because
                    // ExportByBuffer rejects classes whose shape types differ.
                    IFeatureClass targetFC = targetWS?.OpenOrCreateFeatureClass(targetFeatureClassName, targetFeatureDatasetName, shapeType, sourceSR, hasZ, hasM);
                    if (targetFC == null)
                        throw new Exception("创建导入要素类失败");

                    releaser.ManageLifetime(targetFC);

                    // The two provenance columns are added before the source fields are copied, so
                    // a source custom field with the same name is skipped by the FindField check
                    // below.
                    if (isAddFCNameAndOIDFields)
                    {
                        IFieldEdit oidField = new FieldClass();
                        oidField.Name_2 = sourceOIDFieldName;
                        // Both columns are strings; the OID is later written as OID.ToString(), so
                        // an OID of 42 is stored as "42".
                        oidField.Type_2 = esriFieldType.esriFieldTypeString;
                        oidField.IsNullable_2 = true;
                        oidField.Editable_2 = true;
                        targetFC.AddField(oidField);

                        IFieldEdit fcNameField = new FieldClass();
                        fcNameField.Name_2 = sourceFCFieldName;
                        fcNameField.Type_2 = esriFieldType.esriFieldTypeString;
                        fcNameField.IsNullable_2 = true;
                        fcNameField.Editable_2 = true;
                        targetFC.AddField(fcNameField);
                    }

                    if (isRetainSourceFields)
                    {
                        // GetCustomFields is an ITable extension; only the fields it returns are
                        // carried into the target.
                        IList<IField> customFields = ((ITable)featureClass).GetCustomFields();  //查询要素类中已定义的所有自定义字段集
                        //将获取的字段集迁移到目标要素类中
                        foreach (IField field in customFields)
                        {
                            // Fields already in the target, whether created with it or added
                            // above, are not added a second time.
                            if (targetFC.Fields.FindField(field.Name) < 0)
                            {
                                // The clone keeps the source field's definition; the copy is then
                                // made nullable and editable so the Editable check in
                                // ExportByBuffer lets values through and rows with empty cells are
                                // accepted.
                                IFieldEdit newField = ((IClone)field).Clone() as IFieldEdit;
                                newField.IsNullable_2 = true;
                                newField.Editable_2 = true;
                                targetFC.AddField(newField);
                            }
                        }
                    }

                    // Rows are copied only after the schema is final, so the insert buffer created
                    // there already contains every added field.
                    ExportByBuffer(featureClass, queryFilter, targetFC, sourceOIDFieldName, sourceFCFieldName);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the checks inside ExportByBuffer, is rethrown as a new
                // exception whose message appends the original message; the original is not
                // attached as the inner exception.
                throw new Exception("导出要素类失败，原因：" + ex.Message);
            }
            finally
            {
                // Runs on success and failure alike, after the releaser has already freed the
                // workspace objects.
                GC.Collect();
            }
        }

        /// <summary>
        /// 将一个要素类导出到另外一个工作空间要素数据集中的要素类（性能提高，但造成GC问题，且不支持导出时强制转换几何类型）
        /// </summary>
        /// <param name="featureClass">待导出的源要素类</param>
        /// <param name="queryFilter">查询过滤条件</param>
        /// <param name="targetWorkspaceFullName">目标工作空间</param>
        /// <param name="targetFeatureDatasetName">目标要素数据集名称</param>
        /// <param name="targetFeatureClassName">目标要素类名称</param>
        /// <param name="targetWorkspaceType">目标工作空间类型</param>
        /// <param name="isRetainSourceFields">是否保留原要素类的属性字段</param>
        /// <param name="isAddFCNameAndOIDFields">是否在目标要素类中添加原要素类名和OID字段</param>
        /// <param name="sourceOIDFieldName">原要素类OID字段名</param>
        /// <param name="sourceFCFieldName">原要素类类名字段名</param>
        public static void ExportByFeatureBuffer(this IFeatureClass featureClass, IQueryFilter queryFilter, string targetWorkspaceFullName, string targetFeatureDatasetName, string targetFeatureClassName, enumWorkspaceType targetWorkspaceType, bool isRetainSourceFields = true, bool isAddFCNameAndOIDFields = false, string sourceOIDFieldName = "", string sourceFCFieldName = "")
        {
            // Same steps as the overload above, except that Z and M always follow the source and
            // cannot be dropped.
            if (targetWorkspaceType != enumWorkspaceType.FGDB && targetWorkspaceType != enumWorkspaceType.PGDB)
                throw new Exception(string.Format("系统只支持导出FeatureClass对象到Personal Geodatabase和File Geodatabase,不支持导出到{0}类型的工作空间中", targetWorkspaceType));

            if (featureClass == null)
                throw new Exception("待导出的要素类不能为空");

            if (isAddFCNameAndOIDFields)
                if (string.IsNullOrWhiteSpace(sourceFCFieldName) || string.IsNullOrWhiteSpace(sourceOIDFieldName))
                    throw new Exception("sourceOIDFieldName、sourceFCFieldName不能为空");

            try
            {
                esriGeometryType shapeType = featureClass.ShapeType;
                ISpatialReference sourceSR = ((IGeoDataset)featureClass).SpatialReference;
                // Z and M come straight from the source geometry definition, with no keep flags to
                // override them.
                bool hasZ = featureClass.Fields.Field[featureClass.FindField(featureClass.ShapeFieldName)].GeometryDef.HasZ;
                bool hasM = featureClass.Fields.Field[featureClass.FindField(featureClass.ShapeFieldName)].GeometryDef.HasM;
                using (ComReleaser releaser = new ComReleaser())
                {
                    IWorkspaceFactory targetWSFactory = WorkspaceFactoryUtil.Create(targetWorkspaceType);
                    releaser.ManageLifetime(targetWSFactory);

                    IWorkspace targetWS = targetWSFactory?.OpenOrCreateWorkspace(targetWorkspaceFullName);
                    releaser.ManageLifetime(targetWS);

                    IFeatureClass targetFC = targetWS?.OpenOrCreateFeatureClass(targetFeatureClassName, targetFeatureDatasetName, shapeType, sourceSR, hasZ, hasM);
                    if (targetFC == null)
                        throw new Exception("创建导入要素类失败");

                    releaser.ManageLifetime(targetFC);

                    if (isAddFCNameAndOIDFields)
                    {
                        IFieldEdit oidField = new FieldClass();
                        oidField.Name_2 = sourceOIDFieldName;
                        oidField.Type_2 = esriFieldType.esriFieldTypeString;
                        oidField.IsNullable_2 = true;
                        oidField.Editable_2 = true;
                        targetFC.AddField(oidField);

                        IFieldEdit fcNameField = new FieldClass();
                        fcNameField.Name_2 = sourceFCFieldName;
                        fcNameField.Type_2 = esriFieldType.esriFieldTypeString;
                        fcNameField.IsNullable_2 = true;
                        fcNameField.Editable_2 = true;
                        targetFC.AddField(fcNameField);
                    }

                    if (isRetainSourceFields)
                    {
                        IList<IField> customFields = ((ITable)featureClass).GetCustomFields();  //查询要素类中已定义的所有自定义字段集
                        //将获取的字段集迁移到目标要素类中
                        foreach (IField field in customFields)
                        {
                            if (targetFC.Fields.FindField(field.Name) < 0)
                            {
                                IFieldEdit newField = ((IClone)field).Clone() as IFieldEdit;
                                newField.IsNullable_2 = true;
                                newField.Editable_2 = true;
                                targetFC.AddField(newField);
                            }
                        }
                    }

                    // Same copy step as the other overload; ExportByBuffer applies the per-row
                    // rules.
                    ExportByBuffer(featureClass, queryFilter, targetFC, sourceOIDFieldName, sourceFCFieldName);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("导出要素类失败，原因：" + ex.Message);
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// 将一个要素类导出到另外一个要素类中（文件-文件）
        /// </summary>
        /// <param name="sourceFeatureClass">源要素类</param>
        /// <param name="queryFilter">查询过滤条件</param>
        /// <param name="targetFeatureClass">目标要素类</param>
        /// <param name="sourceOIDFieldName">原要素类OID名称</param>
        /// <param name="sourceFCFieldName">原要素类类名称</param>
        internal static void ExportByBuffer(this IFeatureClass sourceFeatureClass, IQueryFilter queryFilter, IFeatureClass targetFeatureClass, string sourceOIDFieldName = "", string sourceFCFieldName = "")
        {
            // Both classes are checked before any lock is taken, so these failures leave the
            // target untouched.
            if (sourceFeatureClass == null)
                throw new Exception("不能将空要素类导入到其他要素类中");

            if (targetFeatureClass == null)
                throw new Exception("不能将要素类导入到空要素类中");

            // Only an exact shape type match is accepted; a polyline source cannot go into a
            // polygon target, since shapes are copied as they are.
            if (targetFeatureClass.ShapeType != sourceFeatureClass.ShapeType)
                throw new Exception("源要素类和目标要素类几何类型不一致，无法导入");

            // Both interfaces are casts of the same target object; they are taken outside try so
            // the finally block can undo the lock and the load mode.
            IFeatureClassLoad featureClassLoad = (IFeatureClassLoad)targetFeatureClass;
            ISchemaLock schemaLock = (ISchemaLock)targetFeatureClass;

            try
            {
                // The exclusive lock comes first so the schema cannot change while load-only mode
                // is on; if the lock cannot be obtained the call throws and the finally block
                // still runs.
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);  //目标要素类排它锁定
                // Load-only mode lets bulk inserts skip index maintenance; it is switched off
                // again in finally.
                featureClassLoad.LoadOnlyMode = true; //加载模式生效

                using (ComReleaser releaser = new ComReleaser())
                {
                    // One buffer is reused for every row; each iteration overwrites its shape and
                    // the matched fields before insertion.
                    IFeatureBuffer targetFeatureBuffer = targetFeatureClass.CreateFeatureBuffer();
                    releaser.ManageLifetime(targetFeatureBuffer);

                    // true makes this an insert cursor that holds rows in a buffer until Flush
                    // writes them.
                    IFeatureCursor targetFeatCursor = targetFeatureClass.Insert(true);  //缓冲插入
                    releaser.ManageLifetime(targetFeatCursor);

                    // Recycling is fine because the shape is taken with ShapeCopy and values are
                    // copied into the buffer before the next row is fetched.
                    IFeatureCursor sourceFeatureCursor = sourceFeatureClass.Search(queryFilter, true);
                    releaser.ManageLifetime(sourceFeatureCursor);

                    IFeature sourceFeature = sourceFeatureCursor.NextFeature();
                    int i = 0;
                    while (sourceFeature != null)
                    {
                        // i counts rows read and drives the periodic flush below.
                        i++;
                        targetFeatureBuffer.Shape = sourceFeature.ShapeCopy;

                        for (int j = 0; j < sourceFeature.Fields.FieldCount; j++) //不能直接利用字段集合对象进行遍历，因为不同的要素类，其字段集的顺序不同
                        {
                            IField sourceField = sourceFeature.Fields.Field[j];
                            // Only custom fields are copied, which leaves OID and shape to the
                            // target; shape_length and shape_area are skipped in any letter case,
                            // since those are kept by the geodatabase itself.
                            if (sourceField.IsCustom() && sourceField.Name.ToLower() != "shape_length" && sourceField.Name.ToLower() != "shape_area")
                            {
                                // Fields are matched by name in the target, so a source field
                                // absent from the target is simply dropped.
                                int targetFieldIndex = targetFeatureBuffer.Fields.FindField(sourceField.Name);
                                if (targetFieldIndex >= 0 && targetFeatureBuffer.Fields.Field[targetFieldIndex].Editable) //判断目标要素是否包含原要素字段，以及目标要素中字段是否为可编辑状态
                                {
                                    targetFeatureBuffer.Value[targetFieldIndex] = sourceFeature.Value[j];
                                }
                            }
                        }

                        // Provenance is written only when both names are non-blank and both
                        // columns exist in the target; otherwise rows are copied without it and no
                        // error is raised.
                        if (!string.IsNullOrWhiteSpace(sourceFCFieldName) && !string.IsNullOrWhiteSpace(sourceOIDFieldName))
                        {
                            int sourceOIDfield = targetFeatureBuffer.Fields.FindField(sourceOIDFieldName);
                            int sourceFCfield = targetFeatureBuffer.Fields.FindField(sourceFCFieldName);
                            if (sourceFCfield >= 0 && sourceOIDfield >= 0)
                            {
                                targetFeatureBuffer.Value[sourceFCfield] = GetName(sourceFeatureClass);  //设置原要素类名字段(类名不带工作空间有无前缀后缀)
                                targetFeatureBuffer.Value[sourceOIDfield] = sourceFeature.OID.ToString();    //设置原要素OID字段
                            }
                        }

                        targetFeatCursor.InsertFeature(targetFeatureBuffer); //缓冲插入要素

                        // Every 1000th row forces a flush; with 2500 rows flushes happen after
                        // rows 1000 and 2000, and the last 500 go out with the final Flush below.
                        if (i % 1000 == 0)
                        {
                            targetFeatCursor.Flush();
                        }

                        sourceFeature = sourceFeatureCursor.NextFeature();
                    }
                    targetFeatCursor.Flush();

                    // The stored extent is recomputed after loading so it covers the inserted
                    // shapes.
                    IFeatureClassManage targetFCManage = (IFeatureClassManage)targetFeatureClass;
                    targetFCManage.UpdateExtent();
                }
            }
            catch (Exception ex)
            {
                // The wrapped message names both classes through GetName; the original exception
                // is not attached.
                throw new Exception(GetName(sourceFeatureClass) + "导出到" + GetName(targetFeatureClass) + "中失败，原因：" + ex.Message);
            }
            finally
            {
                // Load-only mode is turned off before the lock goes back to shared, undoing the
                // two setup steps in reverse order, whether loading succeeded or not.
                featureClassLoad.LoadOnlyMode = false;
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                GC.Collect();
            }
        }

        /// <summary>
        /// 创建要素类的空间索引
        /// </summary>
        /// <param name="featureClass">对象要素类</param>
        /// <param name="queryFilter">要素过滤条件</param>
        /// <returns>索引查询器</returns>
        public static IIndexQuery2 BuildIndex(this IFeatureClass featureClass, IQueryFilter queryFilter)
        {
            if (featureClass == null)
                throw new Exception("不能为空要素类创建空间索引");

            // The index is an in-memory FeatureIndex tied to the class; without a filter it covers
            // every feature, with one it covers only the rows of the filtered cursor.
            IFeatureIndex2 featureIndex = new FeatureIndexClass();
            featureIndex.FeatureClass = featureClass;
            IFeatureCursor cursor = null;

            if (queryFilter != null)
            {
                // A recycling cursor is enough because the index reads each row while it builds,
                // and the cursor is released only after Index returns.
                cursor = featureClass.Search(queryFilter, true);
                featureIndex.FeatureCursor = cursor;
            }

            // The class extent is padded below so features lying on its edge still fall inside the
            // indexed area.
            IEnvelope featClassEP = ((IGeoDataset)featureClass).Extent;
            double expand;
            // The padding suits the unit: 0.001 for geographic coordinates in degrees, 100 for
            // projected coordinates.
            if (featClassEP.SpatialReference is IGeographicCoordinateSystem)
                expand = 0.001;
            else if (featClassEP.SpatialReference is IProjectedCoordinateSystem)
                expand = 100;
            else
            {
                // With no recognised coordinate system, coordinates of 360 or more cannot be
                // degrees and are treated as projected; an extent with XMax 500000 gets 100, one
                // with XMax 120 gets 0.001.
                if (featClassEP.XMin >= 360.000 || featClassEP.XMax >= 360.000) //即使抽风，极大或者矿小的投影坐标系不会小于1度
                {
                    expand = 100;
                }
                else
                {
                    expand = 0.001;
                }
            }
            // Expand with false adds absolute amounts instead of a ratio, so a projected extent
            // from 0 to 1000 in x becomes -100 to 1100.
            featClassEP.Expand(expand, expand, false); //修补误差（散点图和直方图问题修复）
            // TrackCancelClass gives the build a cancel tracker that nothing here triggers.
            featureIndex.Index(new TrackCancelClass(), featClassEP);

            // The cursor and envelope are released only after Index has used them.
            if (cursor != null)
                ComReleaser.ReleaseCOMObject(cursor);

            if (featClassEP != null)
                ComReleaser.ReleaseCOMObject(featClassEP);

            GC.Collect();

            // FeatureIndex objects implement IIndexQuery2, so the cast hands back the built index
            // for spatial lookups.
            return featureIndex as IIndexQuery2;
        }

        /// <summary>
        /// 满足条件的要素总个数
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">SQL过滤语句</param>
        /// <returns>满足条件的要素总个数</returns>
        public static int FeatureCountByQueryFilter(this IFeatureClass featureClass, string whereClause)
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IQueryFilter queryFilter = new QueryFilterClass();
                    queryFilter.WhereClause = whereClause;
                    queryFilter.SubFields = featureClass.ShapeFieldName; //获取要素类的Shape
                    comReleaser.ManageLifetime(queryFilter);

                    // FeatureCount applies the where clause in the data source and returns the
                    // number without opening a cursor here; a blank clause counts all rows.
                    int featureCount = featureClass.FeatureCount(queryFilter);

                    return featureCount;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null class, is wrapped with the method name and keeps
                // the original as inner exception.
                throw new Exception("查询满足过滤条件的要素个数失败，函数名为[FeatureCountByQueryFilter]", ex);
            }
        }

        /// <summary>
        /// 利用几何和SQL语句获取过滤的要素ID集合（几何为空时返回空集合）
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">SQL过滤语句</param>
        /// <param name="filterGeometry">过滤集合</param>
        /// <param name="spatialRelation">要素与过滤集合的关系</param>
        /// <returns>满足过滤条件的要素集合</returns>
        public static List<int> QueryFilterToFeatureIDList(this IFeatureClass featureClass, string whereClause, IGeometry filterGeometry, esriSpatialRelEnum spatialRelation)
        {
            try
            {
                List<int> filterFIDList = new List<int>();

                // A null geometry skips the search entirely, so the where clause alone never
                // produces results here and the list stays empty.
                if (filterGeometry != null)
                {
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        ISpatialFilter spatialFilter = new SpatialFilterClass();
                        spatialFilter.Geometry = filterGeometry;
                        spatialFilter.WhereClause = whereClause;
                        spatialFilter.SpatialRel = spatialRelation;
                        comReleaser.ManageLifetime(spatialFilter);

                        // A non-recycling cursor gives a new feature object per row, which the
                        // inner releaser frees right after its OID is read.
                        IFeatureCursor featureCursor = featureClass.Search(spatialFilter, false);
                        comReleaser.ManageLifetime(featureCursor);

                        IFeature feat = null;
                        while ((feat = featureCursor.NextFeature()) != null)
                        {
                            using (ComReleaser comReleaser1 = new ComReleaser())
                            {
                                filterFIDList.Add(feat.OID);
                                comReleaser1.ManageLifetime(feat);
                            }

                        }
                    }
                }
                return filterFIDList;
            }
            catch (Exception ex)
            {
                throw new Exception("利用几何和SQL语句过滤要素集失败，函数名为[QueryFilterToFeatureIDList]", ex);
            }
        }
        /// <summary>
        /// 满足SQL语句的要素集合获取要素类（分割）
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">SQL过滤语句</param>
        /// <returns>满足SQL条件的要素类</returns>
        public static IFeatureLayer QueryFilterToFeatureLayer(this IFeatureClass featureClass, string whereClause)
        {
            // The returned layer still points at the whole class; only its selection reflects the
            // where clause, and a blank clause selects every row, which the big-data methods use
            // when they pass "".
            IFeatureLayer pOutFeatureLayer = new FeatureLayerClass();
            pOutFeatureLayer.FeatureClass = featureClass;
            try
            {
                IFeatureSelection tmpFeatureSelection = pOutFeatureLayer as IFeatureSelection;
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = whereClause;

                // esriSelectionResultNew replaces any earlier selection, and false means the
                // selection is not limited to a single feature.
                tmpFeatureSelection.SelectFeatures(queryFilter, esriSelectionResultEnum.esriSelectionResultNew, false);

                return pOutFeatureLayer;
            }
            catch (Exception ex)
            {
                throw new Exception("获取要素类中所有要素的集合失败，原因为" + ex.Message, ex);
            }
        }
        /// <summary>
        /// 满足SQL语句的要素集合获取要素类（新建要素类）
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">SQL过滤语句</param>
        /// <returns>满足SQL条件的要素类</returns>
        public static IFeatureLayer QueryFilterToNewFeatureLayer(this IFeatureClass featureClass, string whereClause)
        {
            IFeatureLayer pOutFeatureLayer = new FeatureLayerClass();
            pOutFeatureLayer.FeatureClass = featureClass;
            try
            {
                IFeatureSelection tmpFeatureSelection = pOutFeatureLayer as IFeatureSelection;
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = whereClause;

                tmpFeatureSelection.SelectFeatures(queryFilter, esriSelectionResultEnum.esriSelectionResultNew, false);

                IFeatureLayer pNewFeatureLayer = new FeatureLayerClass();
                // With no matches the blank layer created here is returned, with no feature class
                // set.
                if (tmpFeatureSelection.SelectionSet.Count > 0)
                {
                    IFeatureLayerDefinition tmpFLD = pOutFeatureLayer as IFeatureLayerDefinition;
                    // CreateSelectionLayer builds a separate layer limited to the selected rows
                    // and named after the class alias; true makes it use the current selection.
                    pNewFeatureLayer = tmpFLD.CreateSelectionLayer(featureClass.AliasName, true, null, null);
                }
                return pNewFeatureLayer;
            }
            catch (Exception ex)
            {
                throw new Exception("获取要素类中所有要素的集合失败", ex);
            }
        }

        /// <summary>
        /// 满足过滤条件的要素集合获取几何集
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">SQL过滤语句</param>
        /// <param name="geometry">过滤集合</param>
        /// <param name="spatialRelation">要素与过滤集合的关系</param>
        /// <returns></returns>
        public static IGeometryBag QueryFilterToGeometryBag(this IFeatureClass featureClass, string whereClause, IGeometry geometry, esriSpatialRelEnum spatialRelation)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IGeometryBag geometryBag = new GeometryBagClass();
                // The bag takes the class spatial reference so the shapes added below share one
                // coordinate system.
                geometryBag.SpatialReference = ((IGeoDataset)featureClass).SpatialReference;
                IFeatureLayer pOutFeatureLayer = new FeatureLayerClass();
                comReleaser.ManageLifetime(pOutFeatureLayer);

                pOutFeatureLayer.FeatureClass = featureClass;
                try
                {
                    IFeatureSelection tmpFeatureSelection = pOutFeatureLayer as IFeatureSelection;
                    comReleaser.ManageLifetime(tmpFeatureSelection);

                    ISpatialFilter spatialFilter = new SpatialFilterClass();
                    spatialFilter.Geometry = geometry;
                    // Attribute search order evaluates the where clause before the spatial test.
                    spatialFilter.SearchOrder = esriSearchOrder.esriSearchOrderAttribute;
                    spatialFilter.WhereClause = whereClause;
                    spatialFilter.SpatialRel = spatialRelation;
                    comReleaser.ManageLifetime(spatialFilter);

                    tmpFeatureSelection.SelectFeatures(spatialFilter, esriSelectionResultEnum.esriSelectionResultNew, false);
                    if (tmpFeatureSelection.SelectionSet.Count > 0)
                    {
                        IEnumIDs tmpEnumIDS = tmpFeatureSelection.SelectionSet.IDs;
                        comReleaser.ManageLifetime(tmpEnumIDS);

                        // Reset puts the enumerator before the first ID, and Next returns -1 once
                        // the IDs run out.
                        tmpEnumIDS.Reset();
                        int iD;
                        while ((iD = tmpEnumIDS.Next()) != -1)
                        {
                            using (ComReleaser comReleaser1 = new ComReleaser())
                            {
                                // Each feature is fetched by ID and freed after its ShapeCopy is
                                // added, so the bag owns independent copies.
                                IFeature feat = featureClass.GetFeature(iD);
                                comReleaser1.ManageLifetime(feat);

                                object Missing = Type.Missing;
                                (geometryBag as IGeometryCollection).AddGeometry(feat.ShapeCopy, ref Missing, ref Missing);
                            }
                        }
                    }

                    // The bag is not registered with the releaser, so it survives the using block
                    // and is returned, empty when nothing matched.
                    return geometryBag;
                }
                catch (Exception ex)
                {
                    throw new Exception("获取要素类中所有要素的集合失败", ex);
                }
            }
        }
        /// <summary>
        /// 满足过滤条件的要素集合获取几何集(基于SearchFeature遍历，+空间索引，缺点过高，不推荐使用)
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">过滤条件</param>
        /// <param name="geometry">几何体</param>
        /// <param name="spatialRelation">空间关系</param>
        /// <returns></returns>
        public static IGeometryBag QueryFilterToGeometryBagBySearch(this IFeatureClass featureClass, string whereClause, IGeometry geometry, esriSpatialRelEnum spatialRelation)
        {
            IGeometryBag geometryBag = new GeometryBagClass();
            geometryBag.SpatialReference = ((IGeoDataset)featureClass).SpatialReference;

            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    ISpatialFilter spatialFilter = new SpatialFilterClass();
                    spatialFilter.Geometry = geometry;
                    spatialFilter.SearchOrder = esriSearchOrder.esriSearchOrderAttribute;
                    spatialFilter.WhereClause = whereClause;
                    spatialFilter.SpatialRel = spatialRelation;
                    comReleaser.ManageLifetime(spatialFilter);

                    // Reads shapes straight from a non-recycling cursor instead of building a
                    // selection and fetching each feature by ID as QueryFilterToGeometryBag does.
                    IFeatureCursor featureCursor = featureClass.Search(spatialFilter, false);
                    comReleaser.ManageLifetime(featureCursor);
                    IFeature feat = null;
                    while ((feat = featureCursor.NextFeature()) != null)
                    {
                        using (ComReleaser comReleaser1 = new ComReleaser())
                        {
                            comReleaser1.ManageLifetime(feat);
                            object Missing = Type.Missing;
                            (geometryBag as IGeometryCollection).AddGeometry(feat.ShapeCopy, ref Missing, ref Missing);
                        }

                    }
                    // Returned from inside the using block; the releaser frees the filter and
                    // cursor but not the bag.
                    return geometryBag;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("获取要素类中所有要素的集合失败", ex);
            }
        }

        /// <summary>
        /// 满足过滤条件的要素集合获取几何集(基于ArcGIS选择集，虽快，但ArcGIS达到一定数模型量瓶颈，不推荐使用)
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">SQL过滤语句</param>
        /// <param name="filterGeometry">过滤集合</param>
        /// <param name="spatialRelation">要素与过滤集合的关系</param>
        /// <returns></returns>
        public static IGeometry QueryFilterToGeometryBagBySelection(this IFeatureClass featureClass, string whereClause, IGeometry filterGeometry, esriSpatialRelEnum spatialRelation)
        {
            // Stays null when nothing is selected, so callers get null rather than an empty
            // geometry.
            IGeometry geoCollect = null;
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IFeatureLayer tempFeatLayer = new FeatureLayerClass();
                    tempFeatLayer.FeatureClass = featureClass;
                    comReleaser.ManageLifetime(tempFeatLayer);

                    IFeatureSelection tempFeatSelection = tempFeatLayer as IFeatureSelection;
                    tempFeatSelection.Clear();

                    ISpatialFilter spatialFilter = new SpatialFilterClass();
                    spatialFilter.Geometry = filterGeometry;
                    spatialFilter.SearchOrder = esriSearchOrder.esriSearchOrderAttribute;
                    spatialFilter.WhereClause = whereClause;
                    spatialFilter.SpatialRel = spatialRelation;
                    comReleaser.ManageLifetime(spatialFilter);

                    tempFeatSelection.SelectFeatures(spatialFilter, esriSelectionResultEnum.esriSelectionResultNew, false);
                    if (tempFeatSelection.SelectionSet.Count > 0)
                    {
                        ISelectionSet tempSelectionSet = tempFeatSelection.SelectionSet;
                        IEnumGeometry TempEnumGeo = new EnumFeatureGeometryClass();
                        IEnumGeometryBind TempEnumGeoBind = TempEnumGeo as IEnumGeometryBind;
                        // Binding the enumerator to the selection set makes it walk the shapes of
                        // the selected features; the null filter adds no further condition.
                        TempEnumGeoBind.BindGeometrySource(null, tempSelectionSet);
                        comReleaser.ManageLifetime(TempEnumGeoBind);

                        IGeometryFactory geometryFactory = new GeometryEnvironmentClass();
                        comReleaser.ManageLifetime(geometryFactory);
                        try
                        {
                            // CreateGeometryFromEnumerator turns all enumerated shapes into a
                            // single geometry object.
                            geoCollect = geometryFactory.CreateGeometryFromEnumerator(TempEnumGeo);
                        }
                        catch (Exception ex)
                        {
                            // A failure here is wrapped twice: once with this message and again by
                            // the outer catch.
                            throw new Exception("创建集合对象失败" + ex.Message, ex);
                        }
                    }
                }
                return geoCollect;
            }
            catch (Exception ex)
            {
                throw new Exception("获取要素类中所有要素的集合失败", ex);
            }
        }

        /// <summary>
        /// 满足过滤条件的要素集合获取相应要素类边界几何体
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">SQL过滤语句</param>
        /// <param name="geometry">过滤集合</param>
        /// <param name="spatialRelation">要素与过滤集合的关系</param>
        /// <returns></returns>
        public static IGeometryBag QueryFilterPolygonBoundaryToGeometryBag(this IFeatureClass featureClass, string whereClause, IGeometry geometry, esriSpatialRelEnum spatialRelation)
        {
            IGeometryBag filterBoundaryGeometryBag = new GeometryBagClass();
            filterBoundaryGeometryBag.SpatialReference = ((IGeoDataset)featureClass).SpatialReference;

            if (featureClass.ShapeType != esriGeometryType.esriGeometryPolygon) //只有面要素可以获取边界
            {
                // The empty bag already carries the spatial reference, so callers get a usable
                // empty result for non-polygon classes.
                return filterBoundaryGeometryBag;
            }

            IFeatureLayer pOutFeatureLayer = new FeatureLayerClass();
            pOutFeatureLayer.FeatureClass = featureClass;
            try
            {
                IFeatureSelection tmpFeatureSelection = pOutFeatureLayer as IFeatureSelection;
                ISpatialFilter spatialFilter = new SpatialFilterClass();
                spatialFilter.Geometry = geometry;
                spatialFilter.SearchOrder = esriSearchOrder.esriSearchOrderAttribute;
                spatialFilter.WhereClause = whereClause;
                spatialFilter.SpatialRel = spatialRelation;
                tmpFeatureSelection.SelectFeatures(spatialFilter, esriSelectionResultEnum.esriSelectionResultNew, false);
                if (tmpFeatureSelection.SelectionSet.Count > 0)
                {
                    IEnumIDs tmpEnumIDS = tmpFeatureSelection.SelectionSet.IDs;
                    tmpEnumIDS.Reset();
                    int iD;
                    while ((iD = tmpEnumIDS.Next()) != -1)
                    {
                        // The boundary of a polygon is a polyline, so the bag ends up with one
                        // polyline per selected polygon, covering all of its rings.
                        ITopologicalOperator polygonTo = featureClass.GetFeature(iD).Shape as ITopologicalOperator;
                        ((IGeometryCollection)filterBoundaryGeometryBag).AddGeometry(polygonTo.Boundary as IPolyline, System.Type.Missing, System.Type.Missing);
                    }

                    if (tmpEnumIDS != null)
                        ComReleaser.ReleaseCOMObject(tmpEnumIDS);
                }

                if (pOutFeatureLayer != null)
                    ComReleaser.ReleaseCOMObject(pOutFeatureLayer);
                if (spatialFilter != null)
                    ComReleaser.ReleaseCOMObject(spatialFilter);
                return filterBoundaryGeometryBag;
            }
            catch (Exception ex)
            {
                throw new Exception("获取要素类中所有要素的集合失败，原因为" + ex.Message, ex);
            }
        }
        /// <summary>
        /// 满足SQL语句的要素集合
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereClause">SQL</param>
        /// <returns>要素类所有要素</returns>
        public static ISelectionSet GetSelectionSet(this IFeatureClass featureClass, string whereClause)
        {
            // The set is read from the temporary layer and belongs to featureClass, so it can be
            // combined with other sets on the same class, as the negation methods do.
            IFeatureLayer pOutFeatureLayer = new FeatureLayerClass();
            pOutFeatureLayer.FeatureClass = featureClass;
            try
            {
                IFeatureSelection tmpFeatureSelection = pOutFeatureLayer as IFeatureSelection;
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = whereClause;

                tmpFeatureSelection.SelectFeatures(queryFilter, esriSelectionResultEnum.esriSelectionResultNew, false);

                return tmpFeatureSelection.SelectionSet;
            }
            catch (Exception ex)
            {
                throw new Exception("获取要素类中所有要素的集合失败，原因为" + ex.Message, ex);
            }
        }



        /// <summary>
        /// 通过需要过滤的要素类名以及过滤规则创建过滤要素类集（内存）
        /// </summary>
        /// <param name="featureClass">过滤要素类</param>
        /// <param name="filterWhereCause">过滤器</param>
        /// <returns>已过滤要素类</returns>
        public static IFeatureClass CreateMemoryFeatureClassBaseFilterCondition(this IFeatureClass featureClass, string filterWhereCause)
        {
            bool hasZ = false;
            // hasZ follows the source shape field and is passed on to CreateInMemeoryFeatureClass.
            if (featureClass.Fields.Field[featureClass.FindField(featureClass.ShapeFieldName)].GeometryDef.HasZ)
            {
                hasZ = true;
            }
            IFeatureClass memoryFeatureClass = FeatureClassUtil.CreateInMemeoryFeatureClass("InMemeoryFeatureClass", ((IGeoDataset)featureClass).SpatialReference, featureClass.ShapeType, null, hasZ, false);
            IFeatureBuffer memoryFeatureBuffer = memoryFeatureClass.CreateFeatureBuffer();
            IFeatureCursor memeoryFeatureCursor = memoryFeatureClass.Insert(true);

            IQueryFilter queryFilter = new QueryFilterClass();
            // Only the shape field is requested since nothing else is copied; the in-memory rows
            // carry geometry but no source attributes.
            queryFilter.SubFields = featureClass.ShapeFieldName;
            queryFilter.WhereClause = filterWhereCause;
            // Recycling is safe because ShapeCopy detaches each geometry before the buffer is
            // inserted.
            IFeatureCursor featureCursor = featureClass.Search(queryFilter, true);

            IFeature feature = null;
            while ((feature = featureCursor.NextFeature()) != null)
            {
                memoryFeatureBuffer.Shape = feature.ShapeCopy;
                memeoryFeatureCursor.InsertFeature(memoryFeatureBuffer);
            }
            // The final flush pushes any rows still held by the buffered insert cursor before the
            // class is handed back.
            memeoryFeatureCursor.Flush();

            if (memeoryFeatureCursor != null)
                ComReleaser.ReleaseCOMObject(memeoryFeatureCursor);

            if (memoryFeatureBuffer != null)
                ComReleaser.ReleaseCOMObject(memoryFeatureBuffer);

            return memoryFeatureClass;
        }
        /// <summary>
        /// 通过需要过滤的要素类名以及过滤规则创建过滤要素类集（内存 大数据分块）
        /// </summary>
        /// <param name="featureClass">过滤要素类</param>
        /// <param name="filterWhereCause">过滤器</param>
        /// <param name="filterFeatureCursor">过滤器游标（根据此游标判断当前处理状态，如果存在继续使用此游标作为提取过滤框的结果）</param>
        /// <param name="completeState">完成状态</param>
        /// <returns></returns>
        public static IFeatureClass CreateMemoryFeatureClassBaseFilterConditionForBigData(this IFeatureClass featureClass, string filterWhereCause, ref IFeatureCursor filterFeatureCursor, out bool completeState, bool isAddOIDFields = false)
        {
            // Counts rows added in this call only, so each call restarts the chunk limit; the
            // stored OIDs are never read back.
            List<int> pTempProcessedFeatureOIDS = new List<int>();

            // Starts as true and becomes false only when a chunk limit stops the loop early,
            // telling the caller to call again with the same cursor.
            completeState = true; //包含所有要素
            bool hasZ = false;
            if (featureClass.Fields.Field[featureClass.FindField(featureClass.ShapeFieldName)].GeometryDef.HasZ)
            {
                hasZ = true;
            }

            using (ComReleaser comReleaser = new ComReleaser())
            {
                IFeatureClass memoryFeatureClass = FeatureClassUtil.CreateInMemeoryFeatureClass("InMemeoryFeatureClass", ((IGeoDataset)featureClass).SpatialReference, featureClass.ShapeType, null, isAddOIDFields, hasZ);
                IFeatureBuffer memoryFeatureBuffer = memoryFeatureClass.CreateFeatureBuffer(); //在内存要素类中创建要素游标
                comReleaser.ManageLifetime(memoryFeatureBuffer);

                IFeatureCursor memeoryFeatureCursor = memoryFeatureClass.Insert(true);  //缓冲写入
                comReleaser.ManageLifetime(memeoryFeatureCursor);

                // The sourceOID field is looked up by name; if it is missing or not editable, OID
                // copying is turned off for this call whatever the caller asked.
                var sourceFieldIndex = memoryFeatureBuffer.Fields.FindField("sourceOID");
                if (sourceFieldIndex < 0 || !memoryFeatureBuffer.Fields.Field[sourceFieldIndex].Editable)
                {
                    isAddOIDFields = false;
                }

                IQueryFilter queryFilter = new QueryFilterClass();
                // Only OID and shape are fetched, which is all this method writes.
                queryFilter.SubFields = featureClass.OIDFieldName + "," + featureClass.ShapeFieldName;
                queryFilter.WhereClause = filterWhereCause;
                comReleaser.ManageLifetime(queryFilter);

                // A null cursor starts a new search; a non-null one is the cursor left by the
                // previous call and continues after the last row read. The caller holds the cursor
                // between calls and releases it when done.
                if (filterFeatureCursor == null)
                    filterFeatureCursor = featureClass.Search(queryFilter, true);

                IFeature feature = null;
                while ((feature = filterFeatureCursor.NextFeature()) != null)
                {
                    using (ComReleaser comReleaser1 = new ComReleaser())
                    {
                        memoryFeatureBuffer.Shape = feature.ShapeCopy;
                        comReleaser1.ManageLifetime(feature);

                        if (isAddOIDFields)
                        {
                            // The cursor recycles its feature object, but OID and ShapeCopy are
                            // read before the next row is fetched.
                            memoryFeatureBuffer.Value[sourceFieldIndex] = feature.OID;
                        }
                        memeoryFeatureCursor.InsertFeature(memoryFeatureBuffer);

                        pTempProcessedFeatureOIDS.Add(feature.OID);

                        // Chunk limits per shape type: a polygon chunk ends after its 2001st row,
                        // a polyline chunk after its 50001st, a point chunk after its 100001st;
                        // other shape types never stop early and take all remaining rows.
                        if (featureClass.ShapeType == esriGeometryType.esriGeometryPolygon && pTempProcessedFeatureOIDS.Count > 2000 || featureClass.ShapeType == esriGeometryType.esriGeometryPolyline && pTempProcessedFeatureOIDS.Count > 50000 || featureClass.ShapeType == esriGeometryType.esriGeometryPoint && pTempProcessedFeatureOIDS.Count > 100000)
                        {
                            // If the source holds exactly 2001 polygons, the first call returns
                            // all of them with false, and the next call reads no row, returns an
                            // empty class and true.
                            pTempProcessedFeatureOIDS.Clear();
                            completeState = false; //返回状态具有不完整性质
                            break; //当满足以上条件时，1.内存要素类中所包含的实体个数已经够多,但是还有未循环的要素，所以不保证已经到了最后一个（适用于文件要素类）
                        }
                    }
                }

                memeoryFeatureCursor.Flush();
                // The in-memory class is not registered with the releaser, so it outlives the
                // using block; the buffer and insert cursor are freed when it ends.
                return memoryFeatureClass;
            }
        }

        /// <summary>
        /// 要素类到要素类的空间关系获取多边形集
        /// </summary>
        /// <param name="pointFeatureClass">点要素类</param>
        /// <param name="CheckBuffer">缓冲半径</param>
        /// <returns>多边形要素类</returns>
        public static IFeatureClass PointFeatureClassToPolygonFeatureClass(this IFeatureClass pointFeatureClass, string whereclause, double CheckBuffer, out Dictionary<object, int> objectIDPair)
        {
            // The dictionary is created first so the out parameter is set even when the method
            // returns null.
            objectIDPair = new Dictionary<object, int>();

            // Any non-polygon class, lines as well as points, is buffered into polygons; a polygon
            // class returns null.
            if (pointFeatureClass.ShapeType != esriGeometryType.esriGeometryPolygon)
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    double checkBuffer = 0;
                    // -1 is a sentinel that derives the distance from the source XY tolerance, so
                    // a tolerance of 0.001 gives 0.003; any other value, 0 included, is used as
                    // given.
                    if (CheckBuffer == -1)
                    {
                        var tempTolerance = ((IGeoDataset)pointFeatureClass).SpatialReference as ISpatialReferenceTolerance;
                        checkBuffer = tempTolerance.XYTolerance * 3; //对几何对象预处理的缓冲区支持对实体的偏移和圈入，按照XY分辨率的3倍确定，可以这么做法，但可能会有导出要素和要求的要素不一致的情况（减小偏移，删除重复点带来的实体不呈递减问题（空间操作 手动导出时 设置为 0））
                    }
                    else
                        checkBuffer = CheckBuffer;
                    // The output is an in-memory polygon class in the source spatial reference.
                    IFeatureClass polygonFeatureClass = FeatureClassUtil.CreateInMemeoryFeatureClass("InMemeoryFeatureClass", ((IGeoDataset)pointFeatureClass).SpatialReference, esriGeometryType.esriGeometryPolygon, null, false, false);
                    IFeatureBuffer polygonFeatureBuffer = polygonFeatureClass.CreateFeatureBuffer();
                    comReleaser.ManageLifetime(polygonFeatureBuffer);

                    IFeatureCursor polygonFeatCursor = polygonFeatureClass.Insert(true);  //点转多边形的要素缓冲区缓冲插入
                    comReleaser.ManageLifetime(polygonFeatCursor);
                    IQueryFilter pQueryFilter = new QueryFilterClass();
                    pQueryFilter.WhereClause = whereclause;
                    comReleaser.ManageLifetime(pQueryFilter);

                    // Recycling is fine because each geometry is buffered into a new polygon
                    // before the next row is fetched.
                    IFeatureCursor pointFeatureCursor = pointFeatureClass.Search(pQueryFilter, true);  //反向查询点要素类
                    comReleaser.ManageLifetime(pointFeatureCursor);

                    IFeature pointFeature = null;

                    ITopologicalOperator tmpPointTo;

                    while ((pointFeature = pointFeatureCursor.NextFeature()) != null)
                    {
                        using (ComReleaser comReleaser1 = new ComReleaser())
                        {
                            IGeometry pointGeo = pointFeature.Shape;
                            // Null or empty shapes produce no polygon and no dictionary entry.
                            if (pointGeo == null || pointGeo.IsEmpty)
                            {
                                continue;
                            }
                            tmpPointTo = pointGeo as ITopologicalOperator;
                            comReleaser1.ManageLifetime(tmpPointTo);

                            // Buffer returns a new polygon around the shape at the chosen
                            // distance, leaving the source geometry unchanged.
                            polygonFeatureBuffer.Shape = tmpPointTo.Buffer(checkBuffer);

                            // The value returned by InsertFeature serves as the new polygon's ID
                            // and is mapped to the source OID, so each polygon can be traced back
                            // to its source feature.
                            object objID = polygonFeatCursor.InsertFeature(polygonFeatureBuffer);
                            objectIDPair.Add(objID, pointFeature.OID);
                            comReleaser1.ManageLifetime(pointFeature);
                        }
                    }

                    polygonFeatCursor.Flush();//要素缓冲去单条插入不及时问题解决
                    return polygonFeatureClass;
                }
            }
            else
                return null;
        }

        /// <summary>
        ///  要素类到要素类的空间关系获取选择集（适用于简单的小数据范围查询）
        /// </summary>
        /// <param name="byFeatureClass">for屈要素类，为空间关系的主题</param>
        /// <param name="byWhereClause">for屈要素类的sql条件查询</param>
        /// <param name="fromFeatureClass">from要素类，也是绘制查询结果的要素类</param>
        /// <param name="fromWhereClause">from要素类的查询条件</param>
        /// <param name="selectionMethod">选择集获取方式（基于空间关系）</param>
        /// <returns>对于from要素类的选择集</returns>
        public static ISelectionSet GetSelectionSetByFeatureRelation(this IFeatureClass byFeatureClass, string byWhereClause, IFeatureClass fromFeatureClass, string fromWhereClause, esriLayerSelectionMethod selectionMethod, double CheckBuffer)
        {
            try
            {
                // fromLayer is a selection layer of the matching from-rows, or a blank layer when
                // none match; byLayer covers the whole by-class with the where clause as its
                // selection.
                IFeatureLayer fromLayer = fromFeatureClass.QueryFilterToNewFeatureLayer(fromWhereClause);
                IFeatureLayer byLayer = byFeatureClass.QueryFilterToFeatureLayer(byWhereClause);
                // QueryToSelectionSet is a layer extension given both layers, the selection
                // method, the buffer distance and true; its result is returned as it comes.
                ISelectionSet returnSelectSet = byLayer.QueryToSelectionSet(fromLayer, selectionMethod, CheckBuffer, true);

                // The temporary layers are released only after the selection set has been
                // produced.
                if (fromLayer != null)
                    ComReleaser.ReleaseCOMObject(fromLayer);
                if (byLayer != null)
                    ComReleaser.ReleaseCOMObject(byLayer);
                return returnSelectSet;
            }
            catch (Exception ex)
            {
                throw new Exception("利用要素的空间关系查询获得选择集失败[函数名：getSelectionSetByFeatureRelation]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        ///  要素类到要素类的空间关系获取选择集（适用于简单的小数据范围查询）
        /// </summary>
        /// <param name="byFeatureClass">for屈要素类，为空间关系的主题</param>
        /// <param name="bySelectionSet">for屈要素集在for屈要素类中的选择集</param>
        /// <param name="fromFeatureClass">from要素类，也是绘制查询结果的要素类</param>
        /// <param name="fromWhereClause">from要素类的查询条件</param>
        /// <param name="selectionMethod">选择集获取方式（基于空间关系）</param>
        /// <returns>对于from要素类的选择集</returns>
        public static ISelectionSet GetSelectionSetByFeatureRelation(this IFeatureClass byFeatureClass, ISelectionSet bySelectionSet, IFeatureClass fromFeatureClass, string fromWhereClause, esriLayerSelectionMethod selectionMethod, double CheckBuffer)
        {
            try
            {
                IFeatureLayer fromLayer = fromFeatureClass.QueryFilterToNewFeatureLayer(fromWhereClause);

                // Instead of a where clause, the given selection set is placed on a fresh layer
                // over byFeatureClass, so that set has to come from the same class.
                IFeatureLayer TempFeatLaye = new FeatureLayerClass();
                TempFeatLaye.FeatureClass = byFeatureClass;
                IFeatureSelection TempFeatSel = TempFeatLaye as IFeatureSelection;
                TempFeatSel.SelectionSet = bySelectionSet;
                // The cast yields the same layer object, now carrying bySelectionSet.
                IFeatureLayer byLayer = TempFeatSel as IFeatureLayer;

                ISelectionSet returnSelectSet = byLayer.QueryToSelectionSet(fromLayer, selectionMethod, CheckBuffer, true);

                if (fromLayer != null)
                    ComReleaser.ReleaseCOMObject(fromLayer);
                if (byLayer != null)
                    ComReleaser.ReleaseCOMObject(byLayer);
                return returnSelectSet;
            }
            catch (Exception ex)
            {
                throw new Exception("利用要素的空间关系查询获得选择集失败[函数名：getSelectionSetByFeatureRelation]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        ///  要素类到要素类的空间关系获取对不满足空间关系的选择集（适用于简单的小数据范围查询）
        /// </summary>
        /// <param name="byFeatureClass">for屈要素类，为空间关系的主题</param>
        /// <param name="byWhereClause">for屈要素类的sql条件查询</param>
        /// <param name="fromFeatureClass">from要素类，也是绘制查询结果的要素类</param>
        /// <param name="fromWhereClause">from要素类的查询条件</param>
        /// <param name="selectionMethod">选择集获取方式（基于空间关系）</param>
        /// <returns>对于from要素类对对不满足空间关系的选择集</returns>
        public static ISelectionSet GetNegationSelectionSetByFeatureRelation(this IFeatureClass byFeatureClass, string byWhereClause, IFeatureClass fromFeatureClass, string fromWhereClause, esriLayerSelectionMethod selectionMethod, double CheckBuffer)
        {
            try
            {
                IFeatureLayer fromLayer = fromFeatureClass.QueryFilterToNewFeatureLayer(fromWhereClause);
                IFeatureLayer byLayer = byFeatureClass.QueryFilterToFeatureLayer(byWhereClause);
                ISelectionSet returnSelectSet = byLayer.QueryToSelectionSet(fromLayer, selectionMethod, CheckBuffer, true);
                // allSelect is every from-row passing fromWhereClause, a blank clause meaning all
                // rows.
                ISelectionSet allSelect = fromFeatureClass.GetSelectionSet(fromWhereClause);

                ISelectionSet negitiveSelect;
                // Set difference keeps rows of allSelect absent from the relation result; with
                // allSelect {1, 2, 3, 4} and a result {2, 4}, the output is {1, 3}.
                allSelect.Combine(returnSelectSet, esriSetOperation.esriSetDifference, out negitiveSelect);

                if (fromLayer != null)
                    ComReleaser.ReleaseCOMObject(fromLayer);
                if (byLayer != null)
                    ComReleaser.ReleaseCOMObject(byLayer);
                return negitiveSelect;
            }
            catch (Exception ex)
            {
                throw new Exception("利用要素的空间关系查询获得选择集失败[函数名：getSelectionSetByFeatureRelation]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 要素类到要素类的空间关系获取选择集（基于分块的大数据查询）
        /// </summary>
        /// <param name="relatedObjectFeatureClass">被关联要素类</param>
        /// <param name="relatedObjectWhereCause">被管理要素类的SQL语句过滤</param>
        /// <param name="checkFeatureClass">关联对象要素类（检查的绘制对象）</param>
        /// <param name="checkObjectWhereCause">关联对象过滤条件</param>
        /// <param name="selectionMethod">选择集获取方式</param>
        /// <param name="queryBuffer">查找半径</param>
        /// <returns>关联对象要素的选择集</returns>
        public static ISelectionSet GetSelectionSetByFeatureRelationForBigData(this IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IFeatureClass checkFeatureClass, string checkObjectWhereCause, esriLayerSelectionMethod selectionMethod, double queryBuffer)
        {
            try
            {
                ISelectionSet returnSelectionSet = null;
                // The check side is loaded once as a selection layer and reused for every chunk.
                IFeatureLayer checkObjectFLayer = checkFeatureClass.QueryFilterToNewFeatureLayer(checkObjectWhereCause);
                // Starts null so the first chunk call opens the search; the same cursor is then
                // passed by ref so each call continues where the previous one stopped.
                IFeatureCursor proceedFeatureCursor = null;

                bool indicator = true;

                while (true)
                {
                    // Each call returns an in-memory class with the next chunk of related features
                    // and sets indicator to true once the source is exhausted.
                    IFeatureClass relatedObjectFeatureClass_memory = relatedObjectFeatureClass.CreateMemoryFeatureClassBaseFilterConditionForBigData(relatedObjectWhereCause, ref proceedFeatureCursor, out indicator);
                    // A blank where clause selects every row of the chunk class.
                    IFeatureLayer relatedObjectFLayer = relatedObjectFeatureClass_memory.QueryFilterToFeatureLayer("");

                    ISelectionSet selectionset_segmentQuery = relatedObjectFLayer.QueryToSelectionSet(checkObjectFLayer, selectionMethod, queryBuffer, true);
                    if (returnSelectionSet == null)
                        returnSelectionSet = selectionset_segmentQuery;
                    else
                    {
                        // Union merges this chunk's hits into the running result, so a check
                        // feature matched by two chunks appears once.
                        returnSelectionSet.Combine(selectionset_segmentQuery, esriSetOperation.esriSetUnion, out returnSelectionSet);
                    }

                    if (relatedObjectFeatureClass_memory != null)
                        ComReleaser.ReleaseCOMObject(relatedObjectFeatureClass_memory);
                    if (relatedObjectFLayer != null)
                        ComReleaser.ReleaseCOMObject(relatedObjectFLayer);

                    // For 4500 related polygons the chunks hold 2001, 2001 and 498 rows; the first
                    // two leave indicator false, the third sets it true and the loop ends after
                    // three queries.
                    if (indicator) //查询复数时每次反向游标没有结束（当满足占位条件时，indicator为false，否则为true，共用局部变量indicator）
                    {
                        break;
                    }
                }

                if (checkObjectFLayer != null)
                    ComReleaser.ReleaseCOMObject(checkObjectFLayer);
                // The shared cursor is released here, after the last chunk.
                if (proceedFeatureCursor != null)
                    ComReleaser.ReleaseCOMObject(proceedFeatureCursor);

                return returnSelectionSet;
            }
            catch (Exception ex)
            {
                throw new Exception("利用要素的空间关系查询获得选择集【大数据分段查询】[函数名：GetSelectionSetByFeatureRelationForBigData]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 要素类到要素类的空间关系获取选择集(采用GeometryBag中转方式，不适用于大数据范围查询)
        /// </summary>
        /// <param name="byFeatureClass">for屈要素类，即被管理的对象要素</param>
        /// <param name="byWhereClause">for屈要素类的sql条件查询语句</param>
        /// <param name="fromFeatureClass">from要素类，即管理对象要素</param>
        /// <param name="fromWhereClause">from要素类的查询条件</param>
        /// <param name="spatialRelation">空间关系（岛上）</param>
        /// <returns>对于from要素类的选择集</returns>
        public static ISelectionSet GetSelectionSetByFeatureRelationAndGeometryBag(this IFeatureClass byFeatureClass, string byWhereClause, IFeatureClass fromFeatureClass, string fromWhereClause, esriSpatialRelEnum spatialRelation)
        {
            try
            {
                IGeometryBag byGeometryBag = new GeometryBagClass();
                IGeometryCollection byGeometryCollection = byGeometryBag as IGeometryCollection;
                // All by-shapes go into one bag in the by-class spatial reference, so memory grows
                // with the size of the by-selection.
                byGeometryBag.SpatialReference = ((IGeoDataset)byFeatureClass).SpatialReference;

                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.SubFields = byFeatureClass.ShapeFieldName;
                queryFilter.WhereClause = byWhereClause;
                IFeatureCursor byFeatureCursor = byFeatureClass.Search(queryFilter, true);
                IFeature feature = null;

                while ((feature = byFeatureCursor.NextFeature()) != null)
                {
                    // ShapeCopy keeps each bag member independent of the recycled feature object.
                    byGeometryCollection.AddGeometry(feature.ShapeCopy);
                }
                // Turning on indexing and invalidating the bag makes it build a spatial index over
                // its members, which speeds up the relation test against many from-features.
                ISpatialIndex pSpatialIndex = byGeometryBag as ISpatialIndex;
                pSpatialIndex.AllowIndexing = true;
                pSpatialIndex.Invalidate();

                ISpatialFilter spatialFilter = new SpatialFilterClass();
                spatialFilter.Geometry = byGeometryBag;
                // The relation is tested against the from-class shape field, and fromWhereClause
                // limits which from-rows can be selected.
                spatialFilter.GeometryField = fromFeatureClass.ShapeFieldName;
                spatialFilter.WhereClause = fromWhereClause;
                spatialFilter.SpatialRel = spatialRelation;

                IFeatureLayer pOutFeatureLayer = new FeatureLayerClass();
                pOutFeatureLayer.FeatureClass = fromFeatureClass;
                IFeatureSelection tmpFeatureSelection = pOutFeatureLayer as IFeatureSelection;
                tmpFeatureSelection.SelectFeatures(spatialFilter, esriSelectionResultEnum.esriSelectionResultNew, false);
                // The result is a selection on fromFeatureClass, read from the temporary layer
                // before that layer is released below.
                ISelectionSet retunrSelectionSet = tmpFeatureSelection.SelectionSet;

                if (byGeometryBag != null)
                    ComReleaser.ReleaseCOMObject(byGeometryBag);
                if (byFeatureCursor != null)
                    ComReleaser.ReleaseCOMObject(byFeatureCursor);
                if (spatialFilter != null)
                    ComReleaser.ReleaseCOMObject(spatialFilter);
                if (pSpatialIndex != null)
                    ComReleaser.ReleaseCOMObject(pSpatialIndex);
                if (pOutFeatureLayer != null)
                    ComReleaser.ReleaseCOMObject(pOutFeatureLayer);

                return retunrSelectionSet;
            }
            catch (Exception ex)
            {
                throw new Exception("利用几何集和空间索引获取选择集失败[函数名：GetSelectionSetByFeatureRelationAndGeometryBag]，原因为" + ex.Message, ex);
            }

        }

        /// <summary>
        /// 要素类到要素类的空间关系获取选择集（采用要素类中转方式，适用于大数据范围查询）
        /// </summary>
        /// <param name="byFeatureClass">for屈要素类</param>
        /// <param name="byWhereClause">for屈要素类的sql条件查询</param>
        /// <param name="fromFeatureClass">from要素类</param>
        /// <param name="fromWhereClause">from要素类的查询条件</param>
        /// <param name="spatialRelation">空间关系（岛上）</param>
        /// <param name="spatialRelDescription">空间关系曲面关系描述</param>
        /// <returns>对于from要素类的选择集</returns>
        public static ISelectionSet GetSelectionSetByFeatureRelationAndGeometryBagForBigData(this IFeatureClass byFeatureClass, string byWhereClause, IFeatureClass fromFeatureClass, string fromWhereClause, esriSpatialRelEnum spatialRelation, string spatialRelDescription = "")
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {

                    ISelectionSet retunrSelectionSet = null;

                    IFeatureLayer pOutFeatureLayer = new FeatureLayerClass();
                    pOutFeatureLayer.FeatureClass = fromFeatureClass;
                    comReleaser.ManageLifetime(pOutFeatureLayer);

                    IFeatureSelection tmpFeatureSelection = pOutFeatureLayer as IFeatureSelection;
                    // Starts from an empty selection because every batch below adds to it with
                    // esriSelectionResultAdd.
                    tmpFeatureSelection.Clear();

                    IGeometryBag byGeometryBag = new GeometryBagClass();
                    IGeometryCollection byGeometryCollection = byGeometryBag as IGeometryCollection;
                    comReleaser.ManageLifetime(byGeometryCollection); //geometrybag和IGeometryCollection是同一个东西

                    byGeometryBag.SpatialReference = ((IGeoDataset)byFeatureClass).SpatialReference;
                    comReleaser.ManageLifetime(byGeometryBag);

                    IQueryFilter queryFilter = new QueryFilterClass();
                    queryFilter.SubFields = byFeatureClass.ShapeFieldName;
                    queryFilter.WhereClause = byWhereClause;

                    IFeatureCursor byFeatureCursor = byFeatureClass.Search(queryFilter, true);
                    comReleaser.ManageLifetime(byFeatureCursor);

                    IFeature feature = null;
                    while ((feature = byFeatureCursor.NextFeature()) != null)
                    {
                        using (ComReleaser comReleaser1 = new ComReleaser())
                        {
                            comReleaser1.ManageLifetime(feature);
                            object missingType = Type.Missing;
                            byGeometryCollection.AddGeometry(feature.ShapeCopy, ref missingType, ref missingType);

                            var tempGeometryType = byFeatureClass.ShapeType;
                            // Batch limits: once the bag passes 20000 polygons, 80000 polylines or
                            // 500000 points, it is indexed, used as a filter and replaced; other
                            // shape types never trigger a batch and are handled only by the final
                            // step.
                            if (byFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon && byGeometryCollection.GeometryCount > 20000 || byFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline && byGeometryCollection.GeometryCount > 80000 || byFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint && byGeometryCollection.GeometryCount > 500000)
                            {
                                ISpatialIndex pSpatialIndex = byGeometryBag as ISpatialIndex;  //geometrybag和spatialindex也是同一种东西
                                pSpatialIndex.AllowIndexing = true;
                                pSpatialIndex.Invalidate();
                                ISpatialFilter spatialFilter = new SpatialFilterClass();
                                spatialFilter.Geometry = byGeometryBag;
                                spatialFilter.GeometryField = fromFeatureClass.ShapeFieldName;
                                spatialFilter.WhereClause = fromWhereClause;
                                spatialFilter.SpatialRel = spatialRelation;
                                // A description is applied only when longer than one character, so
                                // the default empty string leaves the plain SpatialRel test.
                                if (spatialRelDescription.Length > 1)
                                    spatialFilter.SpatialRelDescription = spatialRelDescription;
                                tmpFeatureSelection.SelectFeatures(spatialFilter, esriSelectionResultEnum.esriSelectionResultAdd, false); //增量方式结算选择集
                                if (byGeometryCollection != null)
                                {
                                    ComReleaser.ReleaseCOMObject(byGeometryCollection);
                                    if (byGeometryBag != null)
                                        ComReleaser.ReleaseCOMObject(byGeometryBag);
                                    GC.Collect();

                                    // A fresh bag with the same spatial reference replaces the
                                    // released one, and the next feature starts a new batch.
                                    byGeometryBag = new GeometryBagClass();
                                    byGeometryCollection = byGeometryBag as IGeometryCollection;
                                    byGeometryBag.SpatialReference = ((IGeoDataset)byFeatureClass).SpatialReference;
                                }
                            }
                        }
                    }

                    // Handles whatever is left after the loop; with exactly 20001 polygons the
                    // only batch ran inside the loop and this final filter uses an empty bag.
                    ISpatialIndex pSpatialIndex1 = byGeometryBag as ISpatialIndex; //最后一次执行
                    pSpatialIndex1.AllowIndexing = true;
                    pSpatialIndex1.Invalidate();
                    comReleaser.ManageLifetime(pSpatialIndex1);
                    ISpatialFilter spatialFilter1 = new SpatialFilterClass();
                    spatialFilter1.Geometry = byGeometryBag;
                    spatialFilter1.GeometryField = fromFeatureClass.ShapeFieldName;
                    spatialFilter1.WhereClause = fromWhereClause;
                    spatialFilter1.SpatialRel = spatialRelation;
                    if (spatialRelDescription.Length > 1)
                        spatialFilter1.SpatialRelDescription = spatialRelDescription;
                    comReleaser.ManageLifetime(spatialFilter1);
                    tmpFeatureSelection.SelectFeatures(spatialFilter1, esriSelectionResultEnum.esriSelectionResultAdd, false);
                    // The selection gathered across batches is on fromFeatureClass; a row matched
                    // by several batches is selected once.
                    retunrSelectionSet = tmpFeatureSelection.SelectionSet;

                    return retunrSelectionSet;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("利用几何集和空间索引获取选择集失败[函数名：GetSelectionSetByFeatureRelationAndGeometryBagForBigData]，原因为" + ex.Message, ex);
            }

        }

        /// <summary>
        /// 要素类到要素类的空间关系获取对应于获取不满足要素与检查要素的选择集（基于分块的大数据查询）
        /// </summary>
        /// <param name="byFeatureClass">for屈要素类，即被管理的对象要素</param>
        /// <param name="byWhereClause">for屈要素类的sql条件查询语句</param>
        /// <param name="fromFeatureClass">from要素类，即管理对象要素</param>
        /// <param name="fromWhereClause">from要素类的查询条件</param>
        /// <param name="spatialRelation">空间关系（岛上）</param>
        /// <param name="spatialRelDescription">空间关系曲面关系描述</param>
        /// <returns>对于from要素类的选择集</returns>
        public static ISelectionSet GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(this IFeatureClass byFeatureClass, string byWhereClause, IFeatureClass fromFeatureClass, string fromWhereClause, esriSpatialRelEnum spatialRelation, string spatialRelDescription = "")
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    ISelectionSet retunrSelectionSet = null;

                    IFeatureLayer pOutFeatureLayer = new FeatureLayerClass();
                    pOutFeatureLayer.FeatureClass = fromFeatureClass;
                    comReleaser.ManageLifetime(pOutFeatureLayer);
                    IFeatureSelection tmpFeatureSelection = pOutFeatureLayer as IFeatureSelection;
                    tmpFeatureSelection.Clear();

                    IGeometryBag byGeometryBag = new GeometryBagClass();
                    IGeometryCollection byGeometryCollection = byGeometryBag as IGeometryCollection;
                    byGeometryBag.SpatialReference = ((IGeoDataset)byFeatureClass).SpatialReference;
                    comReleaser.ManageLifetime(byGeometryBag);
                    comReleaser.ManageLifetime(byGeometryCollection);
                    //geometrybag和IGeometryCollection是同一个东西

                    IQueryFilter queryFilter = new QueryFilterClass();
                    queryFilter.SubFields = byFeatureClass.ShapeFieldName;
                    queryFilter.WhereClause = byWhereClause;
                    comReleaser.ManageLifetime(queryFilter);

                    IFeatureCursor byFeatureCursor = byFeatureClass.Search(queryFilter, true);
                    comReleaser.ManageLifetime(byFeatureCursor);

                    IFeature feature = null;
                    // Same batching as GetSelectionSetByFeatureRelationAndGeometryBagForBigData,
                    // each batch adding to one selection on the from-class.
                    while ((feature = byFeatureCursor.NextFeature()) != null)
                    {
                        using (ComReleaser comReleaser1 = new ComReleaser())
                        {
                            comReleaser1.ManageLifetime(feature);
                            object missingType = Type.Missing;
                            byGeometryCollection.AddGeometry(feature.ShapeCopy, ref missingType, ref missingType);

                            var tempGeometryType = byFeatureClass.ShapeType;
                            if (byFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon && byGeometryCollection.GeometryCount > 20000 || byFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline && byGeometryCollection.GeometryCount > 80000 || byFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint && byGeometryCollection.GeometryCount > 500000)
                            {
                                ISpatialIndex pSpatialIndex = byGeometryBag as ISpatialIndex;  //geometrybag和spatialindex也是同一种东西
                                pSpatialIndex.AllowIndexing = true;
                                pSpatialIndex.Invalidate();
                                comReleaser1.ManageLifetime(pSpatialIndex);

                                ISpatialFilter spatialFilter = new SpatialFilterClass();
                                spatialFilter.Geometry = byGeometryBag;
                                spatialFilter.GeometryField = fromFeatureClass.ShapeFieldName;
                                spatialFilter.WhereClause = fromWhereClause;
                                spatialFilter.SpatialRel = spatialRelation;
                                if (spatialRelDescription.Length > 1)
                                    spatialFilter.SpatialRelDescription = spatialRelDescription;
                                comReleaser1.ManageLifetime(spatialFilter);

                                tmpFeatureSelection.SelectFeatures(spatialFilter, esriSelectionResultEnum.esriSelectionResultAdd, false); //增量方式结算选择集

                                if (byGeometryCollection != null)
                                {
                                    ComReleaser.ReleaseCOMObject(byGeometryCollection);
                                    if (byGeometryBag != null)
                                        ComReleaser.ReleaseCOMObject(byGeometryBag);
                                    GC.Collect();
                                    byGeometryBag = new GeometryBagClass();
                                    byGeometryCollection = byGeometryBag as IGeometryCollection;
                                    byGeometryBag.SpatialReference = ((IGeoDataset)byFeatureClass).SpatialReference;
                                }
                            }
                        }
                    }

                    ISpatialIndex pSpatialIndex1 = byGeometryBag as ISpatialIndex; //最后一次执行
                    pSpatialIndex1.AllowIndexing = true;
                    pSpatialIndex1.Invalidate();
                    comReleaser.ManageLifetime(pSpatialIndex1);

                    ISpatialFilter spatialFilter1 = new SpatialFilterClass();
                    spatialFilter1.Geometry = byGeometryBag;
                    spatialFilter1.GeometryField = fromFeatureClass.ShapeFieldName;
                    spatialFilter1.WhereClause = fromWhereClause;
                    spatialFilter1.SpatialRel = spatialRelation;
                    if (spatialRelDescription.Length > 1)
                        spatialFilter1.SpatialRelDescription = spatialRelDescription;
                    comReleaser.ManageLifetime(spatialFilter1);

                    tmpFeatureSelection.SelectFeatures(spatialFilter1, esriSelectionResultEnum.esriSelectionResultAdd, false);
                    // allSelect holds every from-row passing fromWhereClause.
                    ISelectionSet allSelect = fromFeatureClass.GetSelectionSet(fromWhereClause);

                    // Difference leaves the from-rows that no batch selected; with allSelect {1,
                    // 2, 3} and a gathered selection {2}, the result is {1, 3}.
                    allSelect.Combine(tmpFeatureSelection.SelectionSet, esriSetOperation.esriSetDifference, out retunrSelectionSet);

                    return retunrSelectionSet;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("利用几何集和空间索引获取选择集失败[函数名：GetSelectionSetByFeatureRelationAndGeometryBagForBigData]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 要素类到要素类的空间关系获取对原要素类的过滤要素类的选择集（基于分块的大数据查询）
        /// </summary>
        /// <param name="checkFeatureClass">被过滤的检查要素类</param>
        /// <param name="checkSelectionSet">被过滤的检查要素类</param>
        /// <param name="filterObjectFeatureClass">用来过滤的要素类</param>
        /// <param name="filterObjectWhereCause">过滤要素类的过滤条件</param>
        /// <param name="FilterBuffer">缓冲区</param>
        /// <param name="selectionMethod">选择方式默认为 相交</param>
        /// <returns>检查要素在检查条件下的选择集</returns>
        public static ISelectionSet GetSelectionSetByFilterForBigData(this IFeatureClass checkFeatureClass, ISelectionSet checkSelectionSet, IFeatureClass filterObjectFeatureClass, string filterObjectWhereCause, double FilterBuffer, esriLayerSelectionMethod selectionMethod = esriLayerSelectionMethod.esriLayerSelectIntersect)
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    ISelectionSet returnSelectionSet = null;

                    IFeatureLayer checkObjectFLayer = new FeatureLayerClass();
                    checkObjectFLayer.FeatureClass = checkFeatureClass;
                    comReleaser.ManageLifetime(checkObjectFLayer);

                    // FilterFeatureLayer is a layer extension given checkSelectionSet; its result
                    // is the check side for every chunk query.
                    IFeatureLayer checkObjectLayer_filter = checkObjectFLayer.FilterFeatureLayer(checkSelectionSet);
                    comReleaser.ManageLifetime(checkObjectLayer_filter);

                    IFeatureCursor proceedFeatureCursor = null; //用于存储过滤对象要素类的退出游标
                    comReleaser.ManageLifetime(proceedFeatureCursor);

                    bool indicator = true;
                    while (true)
                    {
                        using (ComReleaser comReleaser1 = new ComReleaser())
                        {
                            // Chunks of the filter class arrive through the shared cursor as in
                            // GetSelectionSetByFeatureRelationForBigData; each chunk class and
                            // layer is released at the end of its iteration.
                            IFeatureClass filterObjectFClass_memory = filterObjectFeatureClass.CreateMemoryFeatureClassBaseFilterConditionForBigData(filterObjectWhereCause, ref proceedFeatureCursor, out indicator);
                            comReleaser1.ManageLifetime(filterObjectFClass_memory);

                            IFeatureLayer filterObjectFLayer = filterObjectFClass_memory.QueryFilterToFeatureLayer("");
                            comReleaser1.ManageLifetime(filterObjectFLayer);

                            ISelectionSet selectionset_segmentQuery = filterObjectFLayer.QueryToSelectionSet(checkObjectLayer_filter, selectionMethod, FilterBuffer, true);
                            if (returnSelectionSet == null)
                                returnSelectionSet = selectionset_segmentQuery; //首次运行使用selection
                            else returnSelectionSet.Combine(selectionset_segmentQuery, esriSetOperation.esriSetUnion, out returnSelectionSet);
                        }

                        if (indicator) //查询复数时每次反向游标没有结束（当满足条件时，indicator为false，否则为true）
                        {
                            break;
                        }
                    }
                    // Intersection keeps only IDs present in the original check selection; with
                    // checkSelectionSet {1..10} and a union {3, 5, 12}, the result is {3, 5}.
                    checkSelectionSet.Combine(returnSelectionSet, esriSetOperation.esriSetIntersection, out returnSelectionSet);

                    return returnSelectionSet;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("利用结果过滤要素集过滤检查结果[函数名：GetSelectionSetByFilterForBigData]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        ///  要素类到要素类的空间关系获取选择集（基于分块的大数据查询）
        /// </summary>
        /// <param name="relatedObjectFeatureClass">被关联要素类</param>
        /// <param name="relatedObjectWhereCause">被管理要素类的SQL语句过滤</param>
        /// <param name="checkFeatureClass">关联对象要素类（检查的绘制对象，绘制要素类）</param>
        /// <param name="checkObjectWhereCause">关联对象过滤条件</param>
        /// <param name="selectionMethod">选择集获取方式</param>
        /// <param name="queryBuffer">查找半径</param>
        /// <returns>对于关联对象要素的选择集</returns>
        public static ISelectionSet GetNegationSelectionSetByFeatureRelationForBigData(this IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IFeatureClass checkFeatureClass, string checkObjectWhereCause, esriLayerSelectionMethod selectionMethod, double queryBuffer)
        {
            try
            {
                // Whatever the local name suggests, this is the positive related set from the
                // chunked search.
                ISelectionSet tempNegationalSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(relatedObjectWhereCause, checkFeatureClass, checkObjectWhereCause, selectionMethod, queryBuffer);
                ISelectionSet allSelect = checkFeatureClass.GetSelectionSet(checkObjectWhereCause);
                ISelectionSet negitiveSelect;
                // Subtracting it from every check row passing checkObjectWhereCause leaves the
                // rows with no relation.
                allSelect.Combine(tempNegationalSelectionSet, esriSetOperation.esriSetDifference, out negitiveSelect);

                // Both inputs are released once Combine has produced the new set.
                if (tempNegationalSelectionSet != null) ComReleaser.ReleaseCOMObject(tempNegationalSelectionSet);
                if (allSelect != null) ComReleaser.ReleaseCOMObject(allSelect);
                return negitiveSelect;
            }
            catch (Exception ex)
            {
                throw new Exception("利用要素的空间关系查询获得取反后的选择集【大数据分段查询】[函数名：GetNegationSelectionSetByFeatureRelationForBigData]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        ///  要素类到要素类的空间关系获取选择集（不支持简单的小数据范围查询，已经想要使用selectionSet常规查询，推荐使用GetSelectionSetByFeatureRelation）
        /// </summary>
        /// <param name="byFeatureClass">for屈要素类，为空间关系的主题</param>
        /// <param name="byWhereClause">for屈要素类的sql条件查询</param>
        /// <param name="fromFeatureClass">from要素类，也是绘制查询结果的要素类</param>
        /// <param name="fromWhereClause">from要素类的查询条件</param>
        /// <param name="selectionMethod">选择集获取方式（基于空间关系）</param>
        /// <returns>对于from要素类的选择集</returns>
        public static ISelectionSet GetNegationSelectionSet(this IFeatureClass byFeatureClass, string byWhereClause, IFeatureClass fromFeatureClass, string fromWhereClause, esriLayerSelectionMethod selectionMethod, double CheckBuffer)
        {
            try
            {
                // The steps match the where-clause overload of GetSelectionSetByFeatureRelation,
                // and the result of QueryToSelectionSet is returned without a set difference.
                IFeatureLayer fromLayer = fromFeatureClass.QueryFilterToNewFeatureLayer(fromWhereClause);
                IFeatureLayer byLayer = byFeatureClass.QueryFilterToFeatureLayer(byWhereClause);
                ISelectionSet returnSelectSet = byLayer.QueryToSelectionSet(fromLayer, selectionMethod, CheckBuffer, true);

                if (fromLayer != null)
                    ComReleaser.ReleaseCOMObject(fromLayer);
                if (byLayer != null)
                    ComReleaser.ReleaseCOMObject(byLayer);

                return returnSelectSet;
            }
            catch (Exception ex)
            {
                throw new Exception("利用要素的空间关系查询获得选择集失败[函数名：getSelectionSetByFeatureRelation]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取要素类自定义字段集合(区分大小写)
        /// </summary>
        /// <param name="pFeatureclass">要素类</param>
        /// <param name="checkFields">需要检查是否存在的字段数组，当此参数存在时，仅当要素类中包含此参数中指定名称的字段时，才会被添加到返回结果中</param>
        /// <param name="excludeFields">排除的字段集合，当此参数存在时，指定名称的字段将不会被添加到返回结果中</param>
        /// <returns>字段集合</returns>
        public static IList<string> GetCustomFieldNames(this IFeatureClass pFeatureclass, string[] checkFields = null, string[] excludeFields = null)
        {
            // Feature classes implement ITable, so the name filtering is handed to the ITable
            // extension with the same arguments.
            ITable pTable = pFeatureclass as ITable;

            return pTable.GetCustomFieldNames(checkFields, excludeFields);
        }




        /// <summary>
        /// 在要素类中插入几何（效率较高）
        /// </summary>
        /// <param name="targetFeatureClass">目标要素类</param>
        /// <param name="geometries">几何列表</param>
        public static void InsertGeometries(this IFeatureClass targetFeatureClass, List<IGeometry> geometries)
        {
            if (targetFeatureClass == null)
                throw new Exception("不能在空要素类中插入几何");

            // Taken outside try so the finally block can restore load mode and the shared lock.
            IFeatureClassLoad featureClassLoad = (IFeatureClassLoad)targetFeatureClass;
            ISchemaLock schemaLock = (ISchemaLock)targetFeatureClass;

            try
            {
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);  //目标要素类排它锁定
                featureClassLoad.LoadOnlyMode = true;

                using (ComReleaser releaser = new ComReleaser())
                {
                    IFeatureBuffer targetFeatureBuffer = targetFeatureClass.CreateFeatureBuffer();
                    releaser.ManageLifetime(targetFeatureBuffer);

                    IFeatureCursor targetFeatCursor = targetFeatureClass.Insert(true);  //缓冲插入
                    releaser.ManageLifetime(targetFeatCursor);

                    int i = 0;
                    foreach (IGeometry geo in geometries)
                    {
                        // Geometries of another type are skipped without error; a polygon class
                        // given 10 polygons and 3 points gets 10 rows.
                        if (geo.GeometryType != targetFeatureClass.ShapeType)
                        {
                            continue;
                        }
                        // i counts inserted geometries only, so skipped ones do not shift the
                        // flush points.
                        i++;
                        // A clone is inserted so the caller's geometry objects are not attached to
                        // the new rows.
                        targetFeatureBuffer.Shape = (IGeometry)((IClone)geo).Clone();

                        targetFeatCursor.InsertFeature(targetFeatureBuffer); //缓冲插入要素

                        // Flushes every 1000 inserted rows; the last partial batch goes out with
                        // the Flush after the loop.
                        if (i % 1000 == 0)
                        {
                            targetFeatCursor.Flush();
                        }
                    }

                    targetFeatCursor.Flush();

                    IFeatureClassManage targetFCManage = (IFeatureClassManage)targetFeatureClass;
                    // The extent is recomputed so it covers the new shapes.
                    targetFCManage.UpdateExtent();
                }
            }
            catch (Exception ex)
            {
                // The original exception is reduced to its message text.
                throw new Exception("在要素类中插入几何失败，" + ex.Message);
            }
            finally
            {
                // Runs even when insertion fails part way, returning the class to normal mode and
                // a shared lock.
                featureClassLoad.LoadOnlyMode = false;
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                GC.Collect();
            }
        }
    }
}
