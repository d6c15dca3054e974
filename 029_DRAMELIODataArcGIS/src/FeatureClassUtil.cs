/*
 * Static ArcObjects helpers that move data between workspaces. They open or create target
 * workspaces and feature classes through WorkspaceFactoryUtil and extension methods, and copy
 * geometries or filtered features into them. They also build in-memory feature classes, parse
 * field-mapping text, open named classes from a path and run the geoprocessing Union tool. The
 * export, merge and in-memory methods put their COM objects in a ComReleaser, which releases them
 * when its using block ends. Where failures are caught, they are rethrown as a plain Exception
 * whose message puts a description in front of the cause. The merge-by-query overload depends on
 * CanMerge confirming a common geometry type and spatial reference before anything is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.DataSourcesRaster;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.esriSystem;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 要素类操作常用方法
    /// </summary>
    public static class FeatureClassUtil
    {
        #region 导入数据

        /// <summary>
        /// 合并多个要素类到新建的Gdb数据库_FDB里
        /// </summary>
        /// <param name="featureClasses">待合并的要素类</param>
        /// <param name="workspaceType">工作空间类型</param>
        /// <param name="targetGeodatabaseFullPath">目标Gdb数据库_fgdb路径</param>
        /// <param name="featureDatasetName">要素集名称</param>
        /// <returns>合并结果</returns>
        public static bool MergeToGeodatabase(List<IFeatureClass> featureClasses, enumWorkspaceType workspaceType, string targetGeodatabaseFullPath, string featureDatasetName)
        {
            // The releaser releases the factory and workspace when the block ends, including on
            // the early return false path.
            using (ESRI.ArcGIS.ADF.ComReleaser releaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                // 创建要素集
                IWorkspaceFactory targetWorkspaceFactory = WorkspaceFactoryUtil.Create(workspaceType);
                releaser.ManageLifetime(targetWorkspaceFactory);

                IWorkspace targetWorkspace = targetWorkspaceFactory.OpenOrCreateWorkspace(targetGeodatabaseFullPath);
                releaser.ManageLifetime(targetWorkspace);

                // For each source, the target workspace is asked for a class with the source's
                // name, shape type and spatial reference under featureDatasetName; this method
                // copies no features.
                foreach (IFeatureClass featureClass in featureClasses)
                {
                    string tempFeatureClassName = featureClass.GetName();
                    ISpatialReference tempSpatialReference = (featureClass as IGeoDataset).SpatialReference;

                    IFeatureClass tempTarget = targetWorkspace.OpenOrCreateFeatureClass(tempFeatureClassName, featureDatasetName, featureClass.ShapeType, tempSpatialReference, false, false, false);
                    // A null result ends the loop at once, so classes handled before it stay in
                    // the target while the method reports false.
                    if (tempTarget == null)
                        return false;
                }
            }
            // Reached only on success, after the releaser has released its objects; the false path
            // returns before this collection.
            System.GC.Collect();
            return true;
        }

        /// <summary>
        /// 获得工作空间名称对象，从WorkspaceUtil中复制
        /// </summary>
        /// <param name="WorkspaceFactoryProgID">工作空间FactoryProgID</param>
        /// <param name="PathName">工作空间路径</param>
        /// <returns>工作空间名称对象</returns>
        static IWorkspaceName getWorkspaceName(string WorkspaceFactoryProgID, string PathName)
        {

            // Only a name object is built here; nothing is opened until the name is used.
            IWorkspaceName pWSName = new WorkspaceNameClass();
            pWSName.WorkspaceFactoryProgID = WorkspaceFactoryProgID;
            pWSName.PathName = PathName;
            return pWSName;
        }

        /// <summary>
        /// 导出Geometry对象列表到指定的要素类
        /// 如果要保存3维对象到矢量数据中可能会出现错误。获取和设置3维几何的Z值
        /// http://resources.esri.com/help/9.3/ArcGISDesktop/com/GeoPoint.htm
        /// </summary>
        /// <param name="geometries">geometry对象列表</param>
        /// <param name="targetWorkspaceType">工作空间类型</param>
        /// <param name="targetWorkspaceFullName">目标工作空间名称</param>
        /// <param name="targetFeatureDatasetName">目标要素集名称</param>
        /// <param name="targetFeatureClassName">目标要素类名称</param>
        public static void ExportGeometriesToGeodatabase(List<IGeometry> geometries, enumWorkspaceType targetWorkspaceType, string targetWorkspaceFullName, string targetFeatureDatasetName, string targetFeatureClassName)
        {
            // All validation runs before any workspace is touched, so a rejected list leaves the
            // target unchanged.
            if (geometries == null || geometries.Count == 0)
                throw new Exception("待导出几何为空，导出失败");

            foreach (IGeometry geometry in geometries)
            {
                // Every geometry is compared to the first, so a polygon list containing one
                // polyline fails here.
                if (geometry.GeometryType != geometries[0].GeometryType)
                    throw new Exception("待导出几何的几何类型不一致，导出失败");
            }

            foreach (IGeometry geometry in geometries)
            {
                // A null check comes before the IClone comparison below; if the first element's
                // reference is null, the first iteration already throws.
                if (geometry.SpatialReference == null)
                    throw new Exception("待导入几何的空间参考为空，导出失败");

                // IClone.IsEqual compares the two spatial references by value, so equal systems
                // held in separate objects pass.
                if (!(geometry.SpatialReference as IClone).IsEqual(geometries[0].SpatialReference as IClone))
                    throw new Exception("待导出几何的空间参考不一致，导出失败");
            }

            try
            {
                // The first geometry's type and spatial reference define the target class, which
                // is valid for all of them because the loops above matched them.
                esriGeometryType esriGeometryType = geometries[0].GeometryType;
                ISpatialReference spatialReference = geometries[0].SpatialReference;

                using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
                {
                    IWorkspaceFactory targetWorkspaceFactory = WorkspaceFactoryUtil.Create(targetWorkspaceType);
                    comReleaser.ManageLifetime(targetWorkspaceFactory);

                    IWorkspace targetWorkspace = targetWorkspaceFactory?.OpenOrCreateWorkspace(targetWorkspaceFullName);
                    comReleaser.ManageLifetime(targetWorkspace);

                    // hasZ is declared outside the retry so that the retry's error message can
                    // report what the Z-capable class actually had.
                    bool hasZ = false;
                    try
                    {
                        // The first attempt uses the plain flag set; any exception from opening
                        // the class or inserting into it falls through to the retry below.
                        IFeatureClass targetFeatureClass = targetWorkspace?.OpenOrCreateFeatureClass(targetFeatureClassName, targetFeatureDatasetName, esriGeometryType, spatialReference,false,false,false);
                        comReleaser.ManageLifetime(targetFeatureClass);
                        targetFeatureClass.InsertGeometries(geometries);
                    }
                    catch
                    {
                        try
                        {
                            // The retry opens the class with a different flag set. It then reads
                            // HasZ from the shape field's GeometryDef and inserts only if the
                            // class really accepts Z.
                            IFeatureClass targetFeatureClass = targetWorkspace?.OpenOrCreateFeatureClass(targetFeatureClassName, targetFeatureDatasetName, esriGeometryType, spatialReference, true, false, true);
                            hasZ = targetFeatureClass.Fields.get_Field(targetFeatureClass.FindField(targetFeatureClass.ShapeFieldName)).GeometryDef.HasZ;
                            if (!hasZ)
                                throw new Exception("创建带Z值的数据失败");
                            comReleaser.ManageLifetime(targetFeatureClass);
                            targetFeatureClass.InsertGeometries(geometries);
                        }
                        catch (Exception ex)
                        {
                            // This message carries the inner stack trace and is then prefixed
                            // again by the outer catch, so the caller sees both layers in one
                            // message.
                            throw new Exception("ExprotGeometriesToGeodatabase导入几何到要素类中失败,HasZ = " + hasZ.ToString() + "。" + ex.Message + " " + ex.StackTrace);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("ExprotGeometriesToGeodatabase导入几何到要素类中失败。" + ex.Message);
            }
            finally
            {
                // Runs on success and on failure, after the releaser has released the workspace
                // objects.
                System.GC.Collect();
            }
        }

        /// <summary>
        /// 获取要素类名称对象，从FeatureClassUtil中copy
        /// </summary>
        /// <param name="WorkspaceName">工作空间名称</param>
        /// <param name="Name">名称</param>
        /// <returns>要素类名称对象</returns>
        static IFeatureClassName getFeatureClassName(IWorkspaceName WorkspaceName, string Name)
        {
            // The same COM object is used through IDatasetName to set the name and workspace, then
            // returned through IFeatureClassName.
            IFeatureClassName pFcName = new FeatureClassNameClass();
            IDatasetName pDatasetName;
            pDatasetName = (IDatasetName)pFcName;
            pDatasetName.Name = Name;
            pDatasetName.WorkspaceName = WorkspaceName;

            return pFcName;
        }

        /// <summary>
        /// 判断一系列要素类是否可以合并
        /// </summary>
        /// <param name="featureClasses"></param>
        /// <returns></returns>
        private static bool CanMerge(IList<IFeatureClass> featureClasses)
        {
            // Null or empty input is reported as not mergeable instead of throwing.
            if (featureClasses == null || featureClasses.Count == 0)
                return false;
            esriGeometryType geometryType = featureClasses[0].ShapeType;
            // A class that does not expose IGeoDataset yields null through the null-conditional
            // and fails the check.
            ISpatialReference spatialReference = (featureClasses[0] as IGeoDataset)?.SpatialReference;
            if (spatialReference == null)
                return false;
            // The loop includes the first class, which trivially matches. For example, two polygon
            // classes in the same coordinate system return true, and adding a point class returns
            // false at the shape type test.
            foreach (IFeatureClass featureClass in featureClasses)
            {
                if (featureClass.ShapeType != geometryType)
                    return false;
                ISpatialReference tempSpatialReference = (featureClass as IGeoDataset)?.SpatialReference;
                if (tempSpatialReference == null)
                    return false;
                // Compared by value through IClone.IsEqual, the same way
                // ExportGeometriesToGeodatabase compares geometries.
                if (!(tempSpatialReference as IClone).IsEqual(spatialReference as IClone))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 合并几个要素类到文件地理数据库中
        /// 需要合并的要素类，按照queriedFeatureClasses的键来判定，值代表键要素类中参与合并的要素子集条件
        /// 合并要求任意要素类的几何类型和空间参考一致
        /// 导出前会检测要素类中是否有z信息，有z信息的话会导出有z信息的指定合并要素类
        /// queriedFeatureClasses应自行保证要素类和值的查询对象是匹配的
        /// </summary>
        /// <param name="queriedFeatureClasses">待合并的要素类直接以查询对象数组的形式传入</param>
        /// <param name="targetWorkspaceType">工作空间类型</param>
        /// <param name="targetWorkspaceFullName">合并到的工作空间路径</param>
        /// <param name="targetFeatureDatasetName">要素集名称</param>
        /// <param name="targetFeatureClassName">合并目标要素类名称</param>
        /// <param name="isRetainSourceFields">是否保留源要素类的自定义字段</param>
        /// <param name="isAddFCNameAndOIDFields">是否增加存储Union来自于哪个要素类和哪个OID值得字段</param>
        /// <param name="sourceOIDFieldName">原要素类oid字段名</param>
        /// <param name="sourceFCFieldName">原要素类名字段名</param>
        public static void MergeToGeodatabase(Dictionary<IFeatureClass, IQueryFilter> queriedFeatureClasses,  enumWorkspaceType targetWorkspaceType, string targetWorkspaceFullName, string targetFeatureDatasetName, string targetFeatureClassName, bool isRetainSourceFields = true, bool isAddFCNameAndOIDFields = false, string sourceOIDFieldName = "", string sourceFCFieldName = "")
        {

            // These checks throw before the try block, so their messages reach the caller without
            // the merge prefix.
            if (queriedFeatureClasses == null || queriedFeatureClasses.Count == 0)
                throw new Exception("待合并的要素类不能为空");

            // The order of the dictionary keys sets the order used for field collection and export
            // below.
            List<IFeatureClass> featureClassList = queriedFeatureClasses.Keys.ToList();
            if (!CanMerge(featureClassList))
                throw new Exception("要素类的几何类型或空间参考不一致，无法合并");
            if (isAddFCNameAndOIDFields)
            {
                // Both names are required together because both tracking fields are added in one
                // step.
                if (string.IsNullOrWhiteSpace(sourceFCFieldName) || string.IsNullOrWhiteSpace(sourceOIDFieldName))
                    throw new Exception("sourceOIDFieldName、sourceFCFieldName不能为空");
            }
            try
            {

               
                // 几何类型
                esriGeometryType mergeGeometryType = featureClassList[0].ShapeType;
                //空间参考
                ISpatialReference mergeSpatialReference = (featureClassList[0] as IGeoDataset).SpatialReference;
                // 几何包含的维度类型
                bool targetHasZ = featureClassList[0].Fields.get_Field(featureClassList[0].FindField(featureClassList[0].ShapeFieldName)).GeometryDef.HasZ;
                // The Z and M flags come only from the first class. CanMerge does not compare
                // them, so other sources' shape fields may differ.
                bool targetHasM = featureClassList[0].Fields.get_Field(featureClassList[0].FindField(featureClassList[0].ShapeFieldName)).GeometryDef.HasM;

                using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
                {

                    IWorkspaceFactory targetWorkspaceFactory = WorkspaceFactoryUtil.Create(targetWorkspaceType);
                    comReleaser.ManageLifetime(targetWorkspaceFactory);

                    IWorkspace targetWorkspace = targetWorkspaceFactory?.OpenOrCreateWorkspace(targetWorkspaceFullName);
                    comReleaser.ManageLifetime(targetWorkspace);

                    // 创建目标要素类
                    IFeatureClass targetFeatureClass = targetWorkspace?.OpenOrCreateFeatureClass(targetFeatureClassName, targetFeatureDatasetName, mergeGeometryType, mergeSpatialReference, targetHasZ, targetHasM, false);
                    if (targetFeatureClass == null)
                        throw new Exception("创建merge要素类失败");
                    comReleaser.ManageLifetime(targetFeatureClass);

                    // 添加“来自哪个要素类”和“来自哪个id”字段。
                    if (isAddFCNameAndOIDFields)
                    {
                        // Both tracking fields are nullable, editable string fields, so source
                        // OIDs are stored as text.
                        IFieldEdit sourceOIDFieldEdit = new FieldClass();                        
                        sourceOIDFieldEdit.Name_2 = sourceOIDFieldName;                        
                        sourceOIDFieldEdit.Type_2 = esriFieldType.esriFieldTypeString;
                        sourceOIDFieldEdit.IsNullable_2 = true;
                        sourceOIDFieldEdit.Editable_2 = true;
                        targetFeatureClass.AddField((IField)sourceOIDFieldEdit);

                        IFieldEdit sourceFCFieldEdit = new FieldClass();
                        sourceFCFieldEdit.Name_2 = sourceFCFieldName;                        
                        sourceFCFieldEdit.Type_2 = esriFieldType.esriFieldTypeString;
                        sourceFCFieldEdit.IsNullable_2 = true;
                        sourceFCFieldEdit.Editable_2 = true;
                        targetFeatureClass.AddField((IField)sourceFCFieldEdit);
                    }

                    // 添加结果中不重复的源要素类属性字段，只能添加自定义字段，并且过滤相同的字段
                    // 注意，这里默认不同的源要素类中的属性字段意义相同
                    // 添加字段时会修复警告006890 Field property domain/subtype inheritance rules being lost.
                    if (isRetainSourceFields)
                    {
                        // Fields are gathered class by class; when two sources share a field name,
                        // only the first definition met is added.
                        foreach (IFeatureClass featureClass in featureClassList)
                        {
                            IList<IField> customFields = ((ITable)featureClass).GetCustomFields(null, null);

                            foreach (IField currentField in customFields)
                            {
                                // The name lookup runs against the target's current fields, so it
                                // skips names already present, including the tracking fields and
                                // fields added from an earlier source.
                                if (targetFeatureClass.Fields.FindField(currentField.Name) < 0)
                                {
                                    // The source field is cloned instead of being added directly.
                                    // The clone is made nullable and editable so that rows from
                                    // sources without that field can still be written.
                                    IFieldEdit currentFieldEdit = (currentField as IClone)?.Clone() as IFieldEdit;
                                    currentFieldEdit.IsNullable_2 = true;
                                    currentFieldEdit.Editable_2 = true;
                                    targetFeatureClass.AddField((IField)currentFieldEdit);
                                }
                            }
                        }
                    }

                        // Each source's features, restricted by its own query filter from the
                        // dictionary, are written into the shared target together with the
                        // tracking field names.
                        foreach (IFeatureClass featureClass in featureClassList)
                        {
                            featureClass.ExportByBuffer(queriedFeatureClasses[featureClass], targetFeatureClass, sourceOIDFieldName, sourceFCFieldName);
                        }
                }
            }
            catch (Exception ex)
            {
                // Rows already exported before a failure are not removed here; the caller only
                // gets the merge prefix plus the cause.
                throw new Exception("merge失败，原因：" + ex.Message);
            }
            finally
            {
                System.GC.Collect();
            }
        }

        /// <summary>
        /// 创建一个内存IFeatureClass对象,不带属性字段shape
        /// </summary>
        /// <param name="dataSetName">要素类名称</param>
        /// <param name="spatialRef">要素类的空间参考</param>
        /// <param name="propertyFields">要素类的属性字段</param>
        /// <returns>内存要素类对象</returns>
        public static IFeatureClass CreateInMemeoryFeatureClass(string dataSetName, ISpatialReference spatialRef, esriGeometryType geometryType, IFields propertyFields, bool isAddOIDFields = false, bool isHasZ = false)
        {
            // Everything registered with this releaser is released when the using block ends,
            // which happens after the return statement has produced the feature class.
            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {

                IWorkspaceFactory pFact = WorkspaceFactoryUtil.Create(enumWorkspaceType.MemoryGDB);
                comReleaser.ManageLifetime(pFact);

                // Each call creates a separate in-memory workspace named "memoryWorkspace" through
                // the MemoryGDB factory.
                IWorkspace workspace = pFact.CreateInMemoryWorkspace("memoryWorkspace");
                comReleaser.ManageLifetime(workspace);

                IField field = new FieldClass();
                comReleaser.ManageLifetime(field);

                IFields fields = new FieldsClass();
                comReleaser.ManageLifetime(fields);

                IFieldsEdit fieldsEdit = null;
                comReleaser.ManageLifetime(fieldsEdit);

                IFieldEdit fieldEdit = null;
                comReleaser.ManageLifetime(fieldEdit);


                try
                {
                    fieldsEdit = fields as IFieldsEdit;
                    fieldEdit = field as IFieldEdit;

                    // propertyFields is optional; when it is given, each field object is added in
                    // order, ahead of the shape field.
                    if (propertyFields != null)
                    {
                        for (int i = 0; i < propertyFields.FieldCount; i++)
                            fieldsEdit.AddField(propertyFields.get_Field(i));
                    }


                    // The geometry definition fixes the type, Z support and spatial reference of
                    // the SHAPE field; M values are always off.
                    IGeometryDef geometryDef = new GeometryDefClass();
                    IGeometryDefEdit geometryDefEdit = (IGeometryDefEdit)geometryDef;

                    // Add Geometry Field to FieldsEdit of FeatureClass
                    geometryDefEdit.AvgNumPoints_2 = 5;
                    geometryDefEdit.GeometryType_2 = geometryType;
                    geometryDefEdit.GridCount_2 = 1;
                    geometryDefEdit.HasM_2 = false;

                    geometryDefEdit.HasZ_2 = isHasZ;
                    geometryDefEdit.SpatialReference_2 = spatialRef;
                    // The field name must match the "SHAPE" shape-field argument passed to
                    // CreateFeatureClass below.
                    fieldEdit.Name_2 = "SHAPE";
                    fieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
                    fieldEdit.GeometryDef_2 = geometryDef;
                    fieldEdit.IsNullable_2 = true;
                    fieldEdit.Required_2 = true;
                    fieldsEdit.AddField(field);

                    // The optional sourceOID field is an integer, unlike the string OID field that
                    // the merge method adds.
                    if (isAddOIDFields)
                    {
                        IField sourceOIDField = new FieldClass();
                        IFieldEdit sourceOIDFieldEdit = sourceOIDField as IFieldEdit;
                        sourceOIDFieldEdit.Name_2 = "sourceOID";
                        sourceOIDFieldEdit.Type_2 = esriFieldType.esriFieldTypeInteger;

                        sourceOIDFieldEdit.IsNullable_2 = true;
                        sourceOIDFieldEdit.Editable_2 = true;
                        fieldsEdit.AddField(sourceOIDField);
                    }

                    // Null class IDs are passed for the feature and extension classes, and the
                    // browse name is then set to the same name as the dataset.
                    IFeatureClass targetFeatureClass = ((IFeatureWorkspace)workspace).CreateFeatureClass(dataSetName,fields, null, null, esriFeatureType.esriFTSimple, "SHAPE", "");
                    ((IDataset)targetFeatureClass).BrowseName = dataSetName;

                    return targetFeatureClass;
                }
                catch (Exception ex)
                {
                    // Unlike most catches in this class, this one keeps the original exception as
                    // InnerException.
                    throw new Exception("创建内存要素类失败[函数：CreateInMemeoryFeatureClass]", ex);
                }
            }
        }

        /// <summary>
        /// 根据字符串生成字段对应json数组
        /// 字符串按逗号分隔，一个值对的构成为“类1字段1=类2字段2”
        /// 要素类1相当于源要素类，要素类2相当于目标要素类
        /// </summary>
        /// <param name="featureClass1"></param>
        /// <param name="featureClass2"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetFieldMapFromStr(IFeatureClass featureClass1, IFeatureClass featureClass2, string str)
        {
            string[] strArr = null;
            try
            {
                // Both ASCII and full-width commas separate pairs and empty entries are dropped,
                // so "A=B，C=D," gives two pairs. A null str makes Split throw, which is reported
                // through the message below.
                strArr = str.Split(new string[] { ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch(Exception ex)
            {
                throw new Exception("字段对应字符串[" + str + "]填写有误，无法用逗号分隔:" + ex.Message);
            }

            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            foreach (string curStr in strArr)
            {
                // The parts are not trimmed, so any spaces around '=' stay in the field names that
                // are looked up.
                string[] strArr2 = curStr.Split('=');
                // A pair with no '=' or with more than one is rejected; for example, "A=B=C"
                // splits into three parts.
                if (strArr2.Length != 2)
                    throw new Exception("[" + curStr + "]不符合“类1字段1=类2字段2”的格式");
                // Each source name must exist in featureClass1 and each target name in
                // featureClass2, checked with FindField before the pair is stored.
                if (featureClass1.FindField(strArr2[0]) < 0)
                    throw new Exception("字段对应关系填写有误，要素类[" + featureClass1.GetName() + "]没有字段[" + strArr2[0] + "]");
                if(featureClass2.FindField(strArr2[1]) < 0)
                    throw new Exception("字段对应关系填写有误，要素类[" + featureClass2.GetName() + "]没有字段[" + strArr2[1] + "]");

                // Indexer assignment means a repeated source field keeps its last mapping; for
                // example, "A=B,A=C" maps A to C.
                fieldMap[strArr2[0]] = strArr2[1];
            }

            return fieldMap;

        }
        #endregion

        #region 导出数据

        /// <summary>
        /// 获取文件地理数据库中的要素类
        /// </summary>
        /// <param name="workSpaceFullPath">文件地理数据库路径</param>
        /// <param name="datasetNames">需要获取的feature class名</param>
        /// <returns>结果数组</returns>
        public static Dictionary<string, IFeatureClass> GetFeatureClassDic(string workSpaceFullPath, string[] datasetNames)
        {
            Dictionary<string, IFeatureClass> featureClassDic = new Dictionary<string, IFeatureClass>();
            IWorkspaceFactory pFact = null;
            IFeatureWorkspace featureWorkspace = null;
            try
            {
                pFact = WorkspaceFactoryUtil.CreateFromPath(workSpaceFullPath);
                // Opening failures are reported before any class is read; the finally below
                // releases the factory and workspace only if they were assigned.
                featureWorkspace = WorkspaceFactoryExt.OpenWorkspace(pFact, workSpaceFullPath) as IFeatureWorkspace;
            }
            catch(Exception ex)
            {
                throw new Exception("无法打开数据[" + workSpaceFullPath + "]."+ex.Message+ex.StackTrace);
            }
            string tempLayerName = string.Empty;
            try
            {
                foreach (string datasetName in datasetNames)
                {
                    // tempLayerName records the name being opened so that the error message
                    // identifies the dataset that failed.
                    tempLayerName = datasetName;
                    // A repeated name overwrites its earlier entry, and the first name that fails
                    // aborts the whole call without returning a partial dictionary.
                    featureClassDic[datasetName] = featureWorkspace.OpenFeatureClass(datasetName);
                }
                return featureClassDic;

            }
            catch(Exception ex)
            {
                throw new Exception("数据[" + workSpaceFullPath + "]打开[" + tempLayerName + "]层失败."+ex.Message);
            }
            finally
            {
                // The finally runs after the return value is built, so the workspace is released
                // and the factory is unlocked and released even on success.
                if(featureWorkspace != null)
                    ComReleaser.ReleaseCOMObject(featureWorkspace);
                if (pFact != null)
                {
                    WorkspaceFactoryExt.UnLock(pFact);
                    ComReleaser.ReleaseCOMObject(pFact);
                }
            }
        }

        /// <summary>
        /// 执行union GP工具,注意要检查要素类的属性字段名是否重复，国家标准approvalNumber改为approvalNumber_1会导致数据库差异
        /// 待联合的要素类要保证他们的坐标系一致
        /// </summary>
        /// <param name="featureClasses"></param>
        /// <param name="unionFeatureClassFullPath"></param>
        public static string ExcuteUnionWithGP(List<IFeatureClass> featureClasses, string unionFeatureClassFullPath)
        {
            // A target such as "data.gdb/result" has no extension, so its directory "data.gdb" is
            // opened or created as a workspace first; a path ending in ".shp" skips this step.
            if (System.IO.Path.GetExtension(unionFeatureClassFullPath).ToLower().Contains("shp") == false)
            {
                string workspacePath = System.IO.Path.GetDirectoryName(unionFeatureClassFullPath);
                try
                {
                    IWorkspaceFactory pFact = WorkspaceFactoryUtil.CreateFromPath(workspacePath);
                    WorkspaceFactoryExt.OpenOrCreateWorkspace(pFact, workspacePath);
                }
                catch (Exception ex)
                {
                    throw new Exception("工作空间不存在或打开工作空间失败，工作空间路径[" + workspacePath + "]：" + ex.Message);
                }
            }

            // The geoprocessor is created outside the try so that its messages can still be read
            // in the catch after a failure.
            Geoprocessor geoprocessor = new Geoprocessor();
            object missing = null;
            try
            {
                Union union = new Union();
                IGpValueTableObject inputValueTableObject = new GpValueTableObjectClass();
                // OverwriteOutput lets the tool replace an existing output at the target path
                // instead of failing.
                geoprocessor.OverwriteOutput = true;
                // Each row fills only the first column with a feature class.
                inputValueTableObject.SetColumns(2);
                foreach (IFeatureClass featureClass in featureClasses)
                {
                    object tempFC = featureClass;
                    inputValueTableObject.AddRow(ref tempFC);
                }

                union.in_features = inputValueTableObject;
                // "ALL" carries every input's attributes into the output, which is where the
                // duplicate-field renaming warned about in the summary applies.
                union.join_attributes = "ALL";
                union.out_feature_class = unionFeatureClassFullPath;
                geoprocessor.Execute(union, null);
                // On success the tool's messages are returned as a string for the caller to log.
                return geoprocessor.GetMessages(ref missing);

            }
            catch (Exception ex)
            {
                string excuteMessage = "错误消息：" + ex.Message + "GP工具消息：" + geoprocessor.GetMessages(ref missing);
                throw new Exception("执行union工具失败：" + excuteMessage);
            }
        }
        #endregion
    }
}
