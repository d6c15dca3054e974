/*
 * Extension methods on IWorkspace that report facts about a workspace and that check for, open,
 * create and delete feature datasets, feature classes and tables. The four info methods pass only
 * PathName to WorkspaceUtil, so their answers depend on the path rather than on the open object.
 * Most open and create paths first call ExistsDataset, which asks IWorkspace2.get_NameExists, then
 * cast to IFeatureWorkspace, and they rethrow failures with the dataset name and, for COM errors,
 * the error code. OpenOrCreateFeatureClass ties the others together: it may delete by name through
 * the recursive DeleteDataset, may open or create a feature dataset, and then creates the class
 * there or at the workspace root.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 工作空间扩展类
    /// </summary>
    public static class WorkspaceExt
    {
        #region 工作间信息

        /// <summary>
        /// 获取工作空间的类型
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <returns>工作空间类型</returns>
        public static enumWorkspaceType GetWorkspaceType(this IWorkspace workspace)
        {
            // A null workspace throws NullReferenceException when PathName is read; none of the
            // four info methods checks for null.
            return WorkspaceUtil.GetWorkspaceType(workspace.PathName);
        }

        /// <summary>
        /// 获取数据源的格式类型
        /// </summary>
        /// <param name="workspace"></param>
        /// <returns></returns>
        public static enumDataSourceFormat GetDataSourceFormat(this IWorkspace workspace)
        {
            return WorkspaceUtil.GetDataSourceFormat(workspace.PathName);
        }

        /// <summary>
        /// 获取查询引擎所使用的字段查询左右侧包围符号
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="leftSign"></param>
        /// <param name="rightSign"></param>
        public static void GetQueryFieldNameEncloseSign(this IWorkspace workspace, out string leftSign, out string rightSign)
        {
            // Both out values are set by WorkspaceUtil from the path alone.
            WorkspaceUtil.GetQueryFieldNameEncloseSign(workspace.PathName, out leftSign, out rightSign);
        }

        /// <summary>
        /// 获取地理数据库的字符串匹配通配符
        /// </summary>
        /// <returns></returns>
        public static string GetQueryWildcard(this IWorkspace workspace)
        {
            return WorkspaceUtil.GetQueryWildcard(workspace.PathName);
        }

        #endregion

        #region 数据集(Dataset)访问

        /// <summary>
        /// 缓存工作空间下所有的数据集见-获取含有数据集的DatasetCache对象
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <returns>数据集</returns>
        public static DatasetCache CacheDataset(this ESRI.ArcGIS.Geodatabase.IWorkspace workspace)
        {
            // A null workspace yields null rather than an empty cache; otherwise each call builds
            // and fills a new DatasetCache, and nothing is reused between calls.
            if (workspace == null) return null;
            DatasetCache cache = new DatasetCache();
            cache.Cache(workspace);
            return cache;
        }

        /// <summary>
        /// 缓存工作空间下所有的数据集见-获取含有数据集的DatasetCache对象
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <returns>数据集</returns>
        public static DatasetCache QueryDataset(this ESRI.ArcGIS.Geodatabase.IWorkspace workspace)
        {
            // Same result as CacheDataset, including null for a null workspace.
            return CacheDataset(workspace);
        }

        /// <summary>
        /// 判断工作空间中某个名称和类型的数据集是否存在
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="datasetName"></param>
        /// <param name="datasetType"></param>
        /// <returns></returns>
        public static bool ExistsDataset(this IWorkspace workspace, string datasetName, esriDatasetType datasetType)
        {
            // A null workspace means false rather than an exception.
            if (workspace == null) return false;
            try
            {
                // A workspace that does not implement IWorkspace2 gives null here, and the
                // resulting NullReferenceException is caught by the second handler.
                ESRI.ArcGIS.Geodatabase.IWorkspace2 workspace2 = workspace as ESRI.ArcGIS.Geodatabase.IWorkspace2;
                return workspace2.get_NameExists(datasetType, datasetName);
            }
            catch (COMException ex)
            {
                // COM failures keep their error code and message in the new text; non-COM failures
                // are also rethrown as COMException, so callers need to catch only that type.
                throw new COMException(string.Format("判断数据集{0}是否存在失败,错误代码:{1},错误消息:{2}", datasetName, ex.ErrorCode,ex.Message), ex);
            }
            catch (Exception ex)
            {
                throw new COMException("判断数据集" + datasetName + "是否存在失败,错误消息:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 打开或新建要素集(FeatureDataset)
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="featureDatasetName">要素集名称</param>
        /// <param name="spatialReference">空间参考</param>
        /// <returns></returns>
        public static IFeatureDataset OpenOrCreateFeatureDataset(this IWorkspace workspace, string featureDatasetName, ISpatialReference spatialReference)
        {
            //检查名称
            if (string.IsNullOrWhiteSpace(featureDatasetName))
            {
                // Null, empty or whitespace names are refused before the workspace is touched.
                throw new Exception("无法打开或创建名称为空的要素数据集");
            }
            //检查是否已经存在
            bool exists = ExistsDataset(workspace, featureDatasetName, esriDatasetType.esriDTFeatureDataset);
            if (exists)
            {
                try
                {
                    // An existing dataset is opened as it is; spatialReference is ignored on this
                    // path, so the returned dataset may use a different reference.
                    return (workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace).OpenFeatureDataset(featureDatasetName);
                }
                catch (COMException ex)
                {
                    throw new COMException(string.Format("要素数据集{0}存在,但是打开失败,错误代码:{1}", featureDatasetName, ex.ErrorCode), ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("要素数据集" + featureDatasetName + "存在,但是打开失败", ex);
                }
            }
            else
            {
                try
                {
                    // With no reference given, SpatialReferenceUtil.CreateUnKnownSRS supplies one,
                    // so the new dataset is created with that reference instead of null.
                    if (spatialReference == null)
                    {
                        //创建数据集时，如果采用的空间参考并非非常重要，可以不指定，如只是用于工作空间集中管理的数据集，可以不指定空间参考
                        spatialReference = SpatialReferenceUtil.CreateUnKnownSRS();
                    }
                    return (workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace).CreateFeatureDataset(featureDatasetName, spatialReference);
                }
                catch (COMException ex)
                {
                    throw new COMException(string.Format("创建数据集(IFeatureDataset)失败,错误代码:{0}", ex.ErrorCode), ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("创建数据集(IFeatureDataset)失败", ex);
                }
            }
        }


        /// <summary>
        /// 打开要素集(FeatureDataset)
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="featureDatasetName">要素集名称</param>
        /// <returns></returns>
        public static IFeatureDataset OpenFeatureDataset(this IWorkspace workspace, string featureDatasetName)
        {
            // Every failure below, including the name check and the not-found case, passes through
            // the outer handlers and is wrapped a second time, so the caller sees the general
            // open-failure message with the specific reason in InnerException.
            try
            {
                //检查名称
                if (string.IsNullOrWhiteSpace(featureDatasetName))
                {
                    throw new Exception("无法名称为空的要素数据集");
                }
                //检查是否已经存在
                bool exists = ExistsDataset(workspace, featureDatasetName, esriDatasetType.esriDTFeatureDataset);
                if (exists)
                {
                    try
                    {
                        return (workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace).OpenFeatureDataset(featureDatasetName);
                    }
                    catch (COMException ex)
                    {
                        throw new COMException(string.Format("要素数据集{0}存在,但是打开失败,错误代码:{1}", featureDatasetName, ex.ErrorCode), ex);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("要素数据集" + featureDatasetName + "存在,但是打开失败", ex);
                    }
                }
                // Reached only when the dataset does not exist; this Exception is caught by the
                // outer handler just below.
                throw new Exception(workspace.PathName + "中不存在要素数据集" + featureDatasetName);
            }
            catch (COMException ex)
            {
                throw new COMException(string.Format("打开要素数据集{0}失败,错误代码:{1}", featureDatasetName, ex.ErrorCode), ex);
            }
            catch (Exception ex)
            {
                throw new Exception("打开要素数据集" + featureDatasetName + "失败", ex);
            }
        }

        /// <summary>
        /// 打开或新建要素集(FeatureClass)
        /// </summary>
        /// <param name="workspace">地理数据库文件地址</param>
        /// <param name="featureClassName">要素集名称</param>
        /// <param name="featureDatasetName">要素数据集名称</param>
        /// <param name="geometryType">几何类型</param>
        /// <param name="spatialReference">空间参考</param>
        /// <param name="hazZ">是否有Z</param>
        /// <param name="hasM">是否有M</param>
        /// <param name="force">是否强制删除已有数据集</param>
        /// <returns></returns>
        public static IFeatureClass OpenOrCreateFeatureClass(this IWorkspace workspace, string featureClassName, string featureDatasetName, esriGeometryType geometryType, ISpatialReference spatialReference, bool hazZ= false, bool hasM = false, bool force = false)
        {
            // Three cases: an existing class without force is opened; an existing class with force
            // is deleted and then created again; an absent class is created.
            bool exists = ExistsDataset(workspace, featureClassName, esriDatasetType.esriDTFeatureClass);
            if (exists && !force)
            {
                return OpenFeatureClass(workspace, featureClassName);
            }
            else
            {
                if (exists)
                {
                    // DeleteDataset removes every dataset of any type that has this exact name,
                    // including ones inside feature datasets, not only the feature class found
                    // above.
                    DeleteDataset(workspace, featureClassName);
                }
                
                //具有必须字段的数据集描述器
                IObjectClassDescription ocDesc = new FeatureClassDescriptionClass();
                // The required fields of a FeatureClassDescription are the object ID and shape
                // fields of a simple feature class; the shape field is found by the description's
                // ShapeFieldName, and its geometry definition is edited in place through
                // IGeometryDefEdit.
                IFields fields = ocDesc.RequiredFields;
                IFeatureClassDescription fDesc = ocDesc as IFeatureClassDescription;
                string shapefieldName = fDesc.ShapeFieldName;
                int index = fields.FindField(shapefieldName);
                IField field = fields.get_Field(index);
                IGeometryDef geoDef = field.GeometryDef;
                IGeometryDefEdit geoDefEdit = geoDef as IGeometryDefEdit;

                // Whether the caller gave a reference is recorded before the substitution below,
                // because the dataset branch later needs the caller's choice rather than the
                // substituted value.
                bool noSpatialReference = spatialReference == null;
                if (spatialReference == null)
                {
                    //创建数据集时，如果采用的空间参考并非非常重要，可以不指定，如只是用于工作空间集中管理的数据集，可以不指定空间参考
                    spatialReference = SpatialReferenceUtil.CreateUnKnownSRS();
                }

                // Geometry type and the Z and M flags go onto the shape field's definition; for
                // example, a point type with hazZ true gives a point class that stores Z values.
                geoDefEdit.SpatialReference_2 = spatialReference;
                geoDefEdit.GeometryType_2 = geometryType;
                geoDefEdit.HasZ_2 = hazZ;
                geoDefEdit.HasM_2 = hasM;

                IFieldChecker fieldChecker = new FieldCheckerClass();
                fieldChecker.ValidateWorkspace = workspace;
                IFeatureDataset featureDataset = null;
                IEnumFieldError enumError = null; IFields validateFields = null;
                // IFieldChecker checks the field set against this workspace, and its findings come
                // back through the two out parameters.
                fieldChecker.Validate(fields, out enumError, out validateFields);

                // No dataset name means a standalone class at the workspace root, with simple
                // feature type and the required fields.
                if (string.IsNullOrWhiteSpace(featureDatasetName))
                {
                    IFeatureWorkspace fwSpace = workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace;
                    return fwSpace.CreateFeatureClass(featureClassName, fields, ocDesc.InstanceCLSID, ocDesc.ClassExtensionCLSID, esriFeatureType.esriFTSimple, shapefieldName, "");
                }
                else
                {
                    // With a dataset name, the dataset is opened or created; a dataset created
                    // here takes spatialReference, which at this point may be the unknown
                    // reference substituted above.
                    featureDataset = workspace.OpenOrCreateFeatureDataset(featureDatasetName, spatialReference);
                    // When no dataset object comes back, the class is created at the workspace
                    // root rather than the call failing.
                    if (featureDataset == null)
                    {
                        try
                        {
                            IFeatureWorkspace fwSpace = workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace;
                            //返回要素类对象
                            return fwSpace.CreateFeatureClass(featureClassName, fields, ocDesc.InstanceCLSID, ocDesc.ClassExtensionCLSID, esriFeatureType.esriFTSimple, shapefieldName, "");
                        }
                        catch (COMException ex)
                        {
                            throw new COMException(string.Format("在{0}中创建要素集{1}失败,错误代码:{2}", workspace.PathName, featureClassName, ex.ErrorCode), ex);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("在" + workspace.PathName + "中创建要素集" + featureClassName + "失败", ex);
                        }
                    }
                    else
                    {

                        // The dataset's reference and the requested one are compared through
                        // IClone.IsEqual, which compares their values, not object identity.
                        ISpatialReference featureDatasetSpatialRef = (featureDataset as IGeoDataset).SpatialReference;
                        IClone cloneIDatasetSpatialRef = featureDatasetSpatialRef as IClone;
                        IClone cloneSpatialReference = spatialReference as IClone;
                        // An existing dataset must have an equal spatial reference unless none was
                        // given; a mismatch is refused because a feature class inside a dataset shares its reference.
                        if (noSpatialReference || cloneIDatasetSpatialRef.IsEqual(cloneSpatialReference))
                        {
                            try
                            {
                                // With no reference given, the shape field takes the dataset's
                                // reference in place of the substituted unknown one, so the class
                                // matches its dataset. For example, if the caller passes null and
                                // the dataset uses a projected system, the class is created in
                                // that projected system.
                                if (noSpatialReference) geoDefEdit.SpatialReference_2 = featureDatasetSpatialRef;
                                return featureDataset.CreateFeatureClass(featureClassName, fields, ocDesc.InstanceCLSID, ocDesc.ClassExtensionCLSID, esriFeatureType.esriFTSimple, shapefieldName, "");
                            }
                            catch (COMException ex)
                            {
                                throw new COMException(string.Format("在{0}的要素数据集{1}中创建要素集{2}失败,错误代码:{3}", workspace.PathName, featureDatasetName, featureClassName, ex.ErrorCode), ex);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("在" + workspace.PathName + "的要素数据集" + featureDatasetName + "中创建要素集" + featureClassName + "失败", ex);
                            }
                        }
                        else
                        {
                            throw new Exception("空间参考不一致,无法在数据集" + featureDatasetName + "中创建要素集" + featureClassName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 打开要素集(FeatureClass)
        /// </summary>
        /// <param name="workspace">地理数据库文件地址</param>
        /// <param name="featureClassName">要素集名称</param>
        /// <returns></returns>
        public static IFeatureClass OpenFeatureClass(this IWorkspace workspace, string featureClassName)
        {
            // Only a feature class of that name counts; a table or feature dataset with the same
            // name is reported as missing.
            bool exists = ExistsDataset(workspace, featureClassName, esriDatasetType.esriDTFeatureClass);
            if (exists)
            {
                try
                {
                    ESRI.ArcGIS.Geodatabase.IFeatureWorkspace fwSpace = workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace;
                    return fwSpace.OpenFeatureClass(featureClassName);
                }
                catch (COMException ex)
                {
                    throw new COMException(string.Format("要素集{0}存在,但是打开失败,错误代码:{1}, 错误消息:{2}", featureClassName, ex.ErrorCode, ex.Message), ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("要素集" + featureClassName + "存在,但是打开失败, 错误消息:" + ex.Message, ex);
                }
            }
            else
            {
                // A missing class is an error rather than a null return, and the message names the
                // workspace path.
                throw new Exception(workspace.PathName + "中不存在要素集" + featureClassName);
            }
        }

        #endregion

        #region 表格(Table)访问

        /// <summary>
        /// 打开或新建表(ITable)
        /// </summary>
        /// <param name="workspace">地理数据库文件地址</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static ITable OpenOrCreateTable(this IWorkspace workspace, string tableName)
        {
            // Existence is checked directly through IWorkspace2 here rather than through
            // ExistsDataset, so a null workspace or a COM error in this check is neither turned
            // into false nor wrapped.
            ESRI.ArcGIS.Geodatabase.IWorkspace2 workspace2 = workspace as ESRI.ArcGIS.Geodatabase.IWorkspace2;
            bool exists = workspace2.get_NameExists(esriDatasetType.esriDTTable, tableName);
            if (exists)
            {
                // OpenTable checks existence again before it opens the table.
                return OpenTable(workspace, tableName);
            }
            else
            {
                try
                {
                    // An ObjectClassDescription supplies only the required fields of a plain
                    // table, so a new table starts with just those.
                    IObjectClassDescription objectClassDescription = new ObjectClassDescriptionClass();
                    IFields fields = objectClassDescription.RequiredFields;
                    IFieldChecker fieldChecker = new FieldCheckerClass();
                    fieldChecker.ValidateWorkspace = workspace;
                    IEnumFieldError enumError; IFields validateFields;
                    fieldChecker.Validate(fields, out enumError, out validateFields);
                    ESRI.ArcGIS.Geodatabase.IFeatureWorkspace fWorkspace = workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace;
                    return fWorkspace.CreateTable(tableName, fields, objectClassDescription.InstanceCLSID, objectClassDescription.ClassExtensionCLSID, "");
                }
                catch (COMException ex)
                {
                    throw new COMException(string.Format("在{0}中创建数据表{1}失败,错误代码:{2}", workspace.PathName, tableName, ex.ErrorCode), ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("在" + workspace.PathName + "中创建数据表" + tableName + "失败", ex);
                }
            }
        }

        /// <summary>
        /// 打开表(ITable)
        /// </summary>
        /// <param name="workspace">地理数据库文件地址</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static ITable OpenTable(this IWorkspace workspace, string tableName)
        {
            // Only tables are looked for; a feature class with the same name does not count here.
            bool exists = ExistsDataset(workspace, tableName, esriDatasetType.esriDTTable);
            if (exists)
            {
                try
                {
                    IFeatureWorkspace fwSpace = workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace;
                    return fwSpace.OpenTable(tableName);
                }
                catch (COMException ex)
                {
                    throw new COMException(string.Format("数据表{0}存在,但是打开失败,错误代码:{1}", tableName, ex.ErrorCode), ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("数据表" + tableName + "存在,但是打开失败", ex);
                }
            }
            else
            {
                throw new Exception(workspace.PathName + "中不存在数据表" + tableName);
            }
        }

        #endregion

        #region 数据集(Dataset)操作

        /// <summary>
        /// 按照数据集名称删除数据集(跳过数据集的内部逐级访问)
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <param name="name">数据集名称</param>
        public static void DeleteDataset(this IWorkspace workspace, string name)
        {
            IEnumDatasetName enumDsName;
            esriDatasetType datatype;
            // esriDTAny makes the enumerator list top-level datasets of every type, so a match is
            // found whatever its type; classes inside feature datasets are reached by the
            // recursion in the other overload.
            datatype = esriDatasetType.esriDTAny;//删除所有类型的数据集
            enumDsName = workspace.get_DatasetNames(datatype);
            //调用递归
            DeleteDataset(workspace, enumDsName, name);
        }

        /// <summary>
        /// 删除工作空间下某种类型的数据集中名称为datasetName的数据集
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <param name="enumDsName">某类型数据集的名称的迭代器</param>
        /// <param name="datasetName">要删除的数据集名称</param>
        public static void DeleteDataset(this IWorkspace workspace, IEnumDatasetName enumDsName, string datasetName)
        {
            // Walks one level of names, and Next returns null at the end of the enumerator.
            for (IDatasetName iDName = enumDsName.Next(); iDName != null; iDName = enumDsName.Next())
            {
                // Equals is ordinal and case-sensitive, and every match is deleted, not just the
                // first; DeleteByName is reached through the workspace's IFeatureWorkspaceManage
                // interface.
                if (iDName.Name.Equals(datasetName))
                {
                    (workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspaceManage).DeleteByName(iDName);
                }
                // The SubsetNames of each feature dataset are searched the same way, so a class
                // held inside one is also found and deleted.
                if (iDName.Type == esriDatasetType.esriDTFeatureDataset)
                {
                    DeleteDataset(workspace, iDName.SubsetNames, datasetName);
                }
            }
        }

        #endregion
    }
}
