/*
 * Compares the datasets of a geodatabase under check with those of a template geodatabase and
 * turns each difference into a CheckRecord. CacheDataset opens a workspace from a path and returns
 * its DatasetCache. The check methods take two such caches, template and checked, and each builds
 * and returns its own new CheckRecordCollection. Datasets are matched between the caches by name,
 * and by type as well where a method asks for it. Messages go through WriteLog to the optional Log
 * delegate, together with the CurrentCheckDataSoure and CurrentCheckRule properties, so those two
 * should be set before logging is expected.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Check.StructureDef.ESRI
{
    public class DatasetStructureCheckUtil
    {
        /// <summary>
        /// Only WriteLog reads this property, passing it on to Log. The check methods take their
        /// own data source and rule parameters instead.
        /// </summary>
        public ICheckDataSource CurrentCheckDataSoure { get; set; }

        public ICheckRule CurrentCheckRule { get; set; }

        /// <summary>
        /// 缓存数据集
        /// </summary>
        /// <param name="dataFullPath">数据集路径</param>
        /// <param name="datasetCache">数据集缓存对象</param>
        /// <returns>成功返回true;否则返回false</returns>
        public bool CacheDataset(string dataFullPath,out DatasetCache datasetCache)
        {
            // ComReleaser releases the factory and workspace registered through ManageLifetime
            // when the using block ends, whether the block succeeds or throws.
            using (ComReleaser com = new ComReleaser())
            {
                try
                {
                    IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataFullPath);
                    com.ManageLifetime(workspaceFactory);
                    IWorkspace workspace = workspaceFactory.OpenWorkspace(dataFullPath);
                    com.ManageLifetime(workspace);
                    // The cache is built while the workspace is still open. UnLock and the release
                    // of the factory and workspace both come after it.
                    datasetCache = workspace.CacheDataset();
                    workspaceFactory.UnLock();
                    return true;
                }
                catch (Exception ex)
                {
                    // Any failure, from creating the factory to building the cache, is logged as
                    // an error at progress 95 and is not rethrown. The caller sees it only as the
                    // false return and a null cache.
                    this.WriteLog(enumOperatorState.Error, enumMessageType.error,
                           "获取数据集失败,检查终止;失败原因:" + ex.Message, 95);
                    datasetCache = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// 检查数据类型，对数据集及其结构性质的要求
        /// </summary>
        /// <param name="allowFeatureType">是否允许对要素类的特征类型要求(是否允许简单要素类、注记要素类、区域要素类、路线要素类、尺寸要素类、多点要素类、多路线要素类)</param>
        /// <param name="allowGeometryType">是否允许对要素类的几何类型进行要求(点、线、面、无(无几何数据))</param>
        public virtual CheckRecordCollection CheckDatasetType(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache templateDatasetCache, DatasetCache checkDatasetCache,bool allowFeatureType,bool allowGeometryType)
        {
            CheckRecordCollection crds = new CheckRecordCollection();
            // Only datasets whose names exist in both caches are compared here. Names absent from
            // the template are left to CheckSurplus.
            foreach (IDataset d in checkDatasetCache.QueryDataset())
            {
                if (!templateDatasetCache.DatasetExists(d.Name))
                {
                    continue;
                }
                // The lookup tries name plus type first. The name-only fallback can return a
                // template dataset of another type, which then falls to the else branch and gives
                // a type-mismatch record.
                IDataset td = templateDatasetCache.QueryDataset(d.Name, d.Type);
                if (td == null) td = templateDatasetCache.QueryDataset(d.Name);//如果根据数据集名称和类型未找到对应的数据集，则按照数据集名称查询
                if (d.Type == td.Type)
                {
                    if (d.Type == esriDatasetType.esriDTFeatureClass)
                    {
                        //要素类类型以及几何类型
                        IFeatureClass mfc = td as IFeatureClass;
                        IFeatureClass cfc = d as IFeatureClass;
                        // A true allow flag means a difference is tolerated, so feature type (and
                        // shape type below) is only compared when its flag is false.
                        if (!allowFeatureType && cfc.FeatureType != mfc.FeatureType)
                        {
                            string description = string.Format("{0}的要素类型应为{1},错为{2}", d.Name, mfc.FeatureType, cfc.FeatureType);
                            CheckRecord crd1 = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                    description, 1);
                            crds.Add(crd1);
                        }
                        if (!allowGeometryType && cfc.ShapeType != mfc.ShapeType)
                        {
                            string description = string.Format("{0}的几何类型应为{1},错为{2}", d.Name, mfc.ShapeType, cfc.ShapeType);
                            CheckRecord crd1 = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                    description, 1);
                            crds.Add(crd1);
                        }
                        // Z and M flags sit on the GeometryDef of the shape field, so both classes
                        // need that field. If either lacks it, a warning is logged and the loop
                        // goes on to the next dataset, skipping the Z and M comparison for this
                        // one.
                        int mindex = mfc.FindField(mfc.ShapeFieldName);
                        if (mindex < 0)
                        {
                            WriteLog(enumOperatorState.Error, enumMessageType.warning, "模板" + td.Name + "不存在几何对象字段,无法检查是否坐标值是否有Z值",progress:80);
                            continue;
                        }
                        int cindex = cfc.FindField(cfc.ShapeFieldName);
                        if (cindex < 0)
                        {
                            WriteLog(enumOperatorState.Error, enumMessageType.warning, "数据" + d.Name + "不存在几何对象字段,无法检查是否坐标值是否有Z值", progress: 80);
                            continue;
                        }
                        bool mHasZ = mfc.Fields.Field[mindex].GeometryDef.HasZ;
                        bool mHasM = mfc.Fields.Field[mindex].GeometryDef.HasM;
                        bool cHasZ = cfc.Fields.Field[cindex].GeometryDef.HasZ;
                        bool cHasM = cfc.Fields.Field[cindex].GeometryDef.HasM;
                        // The wording is from the checked data's side. A template without Z and
                        // data with Z gives "...不应有Z值"; the reverse gives "...应有Z值". M values
                        // follow the same pattern.
                        if (mHasZ != cHasZ)                           
                        {
                            string description1 = cHasZ ? "不应有" : "应有";
                            string description2 = d.Name + description1 + "Z值";
                            CheckRecord crd2 = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                    description2, 1);
                            crds.Add(crd2);
                        }
                        if (mHasM != cHasM)
                        {
                            string description1 = cHasM ? "不应有" : "应有";
                            string description2 = d.Name + description1 + "M值";
                            CheckRecord crd2 = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                    description2, 1);
                            crds.Add(crd2);
                        }
                    }
                }
                else
                {
                    // The record names the template's type as the expected one and the checked
                    // dataset's type as the actual one.
                    string description = d.Name + "类型应为" + td.TypeName() + ",错为" + d.TypeName();
                    CheckRecord crd = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                        description);
                    crds.Add(crd);
                }
            }
            return crds;
        }

        /// <summary>
        /// 检查待检查数据中相对模板多余的数据集
        /// </summary>
        /// <param name="templateDatasetCache">模板数据集缓存</param>
        /// <param name="checkDatasetCache">待检查数据集缓存</param>
        public virtual CheckRecordCollection CheckSurplus(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache templateDatasetCache, DatasetCache checkDatasetCache)
        {
            CheckRecordCollection crds = new CheckRecordCollection();
            // Membership is by name only, so a dataset found in the template under a different
            // type is not reported as surplus.
            foreach (IDataset d in checkDatasetCache.QueryDataset())
            {
                if (!templateDatasetCache.DatasetExists(d.Name))
                {
                    string description = "多余" + d.TypeName() + d.Name;
                    CheckRecord crd = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                    description);
                    crds.Add(crd);
                }
            }
            return crds;
        }

        /// <summary>
        /// 检查待检查数据中相对模板缺失的数据集
        /// </summary>
        /// <param name="templateDatasetCache">模板数据集缓存</param>
        /// <param name="checkDatasetCache">待检查数据集缓存</param>
        public virtual CheckRecordCollection CheckMissing(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache templateDatasetCache, DatasetCache checkDatasetCache)
        {
            CheckRecordCollection crds = new CheckRecordCollection();
            // Mirrors CheckSurplus: it walks the template and reports each name absent from the
            // checked cache, whatever its type.
            foreach (IDataset td in templateDatasetCache.QueryDataset())
            {
                if (!checkDatasetCache.DatasetExists(td.Name))
                {
                    string description = "缺失" + td.TypeName() + td.Name;
                    CheckRecord crd = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                    description);
                    crds.Add(crd);
                }
            }
            return crds;
        }

        /// <summary>
        /// 进行空要素类检查
        /// </summary>
        /// <param name="checkDatasetCache">待检查数据集缓存</param>
        /// <param name="allowEmptyFeatureClass">是否允许空要素类</param>
        /// <param name="allowEmptyTable">是否允许空表格类</param>
        public virtual CheckRecordCollection CheckEmpty(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache checkDatasetCache, bool allowEmptyFeatureClass, bool allowEmptyTable)
        {
            CheckRecordCollection crds = new CheckRecordCollection();
            // Each kind is checked only when its allow flag is false. With both flags true, the
            // result is an empty collection.
            if (!allowEmptyFeatureClass)
            {
                foreach (IFeatureClass fc in checkDatasetCache.QueryFeatureClass())
                {
                    // A null query filter counts every feature, so a class with zero features
                    // produces exactly one record.
                    if (fc.FeatureCount(null) < 1)//要素个数小于1，判别为空要素类
                    {
                        string description = fc.GetName() + "为空要素类";
                        CheckRecord crd = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                    description);
                        crds.Add(crd);
                    }
                }
            }
            if (!allowEmptyTable)
            {                
                foreach (ITable t in checkDatasetCache.QueryTable())
                {
                    if (t.RowCount(null) < 1)//要素个数小于1，判别为空数据表
                    {
                        string description = (t as IDataset).Name + "为空数据表";
                        CheckRecord crd = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                    description);
                        crds.Add(crd);
                    }
                }
            }
            return crds;
        }

        /// <summary>
        /// 检查数据集所属要素集是否与模板一致
        /// </summary>
        /// <param name="templateDatasetCache">模板数据集缓存</param>
        /// <param name="checkDatasetCache">待检查数据集缓存</param>
        public virtual CheckRecordCollection CheckStructure(ICheckDataSource checkDataSource, ICheckRule checkRule, DatasetCache templateDatasetCache, DatasetCache checkDatasetCache)
        {
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            // For each template dataset also present in the checked data with the same name and
            // type, compares the feature dataset that contains it. Feature datasets themselves are
            // skipped.
            foreach (IDataset d in templateDatasetCache.QueryDataset())
            {
                if (d.Type == esriDatasetType.esriDTFeatureDataset)
                    continue;
                if (!checkDatasetCache.DatasetExists(d.Name, d.Type)) continue;
                IDataset cDataset = checkDatasetCache.QueryDataset(d.Name, d.Type);
                string mFdsName = "";
                string cFdsName = "";
                string typeName = "";
                // Only feature classes, relationship classes, topologies and geometric networks
                // set typeName. Every other type leaves it empty and is passed over by the check
                // after the switch.
                switch (d.Type)
                {
                    case esriDatasetType.esriDTFeatureClass:
                        {
                            typeName = cDataset.TypeName();
                            IFeatureClass mFc = d as IFeatureClass;
                            IFeatureClass cFc = cDataset as IFeatureClass;
                            // Despite the prefixes, mFdsName takes the checked dataset's container
                            // and cFdsName the template's, and the messages below use them that
                            // way. An empty string means the dataset belongs to no feature
                            // dataset.
                            mFdsName = cFc.FeatureDataset == null ? "" : cFc.FeatureDataset.Name;
                            cFdsName = mFc.FeatureDataset == null ? "" : mFc.FeatureDataset.Name;
                        }
                        break;
                    case esriDatasetType.esriDTRelationshipClass:
                        {
                            typeName = cDataset.TypeName();
                            IRelationshipClass mRelfc = d as IRelationshipClass;
                            IRelationshipClass cRelfc = cDataset as IRelationshipClass;
                            mFdsName = cRelfc.FeatureDataset == null ? "" : cRelfc.FeatureDataset.Name;
                            cFdsName = mRelfc.FeatureDataset == null ? "" : mRelfc.FeatureDataset.Name;
                        }
                        break;
                    case esriDatasetType.esriDTTopology:
                        {
                            typeName = cDataset.TypeName();
                            ITopology mTopo = d as ITopology;
                            ITopology cTopo = cDataset as ITopology;
                            mFdsName = cTopo.FeatureDataset == null ? "" : cTopo.FeatureDataset.Name;
                            cFdsName = mTopo.FeatureDataset == null ? "" : mTopo.FeatureDataset.Name;
                        }
                        break;
                    case esriDatasetType.esriDTGeometricNetwork:
                        {
                            typeName = cDataset.TypeName();
                            IGeometricNetwork mNet = d as IGeometricNetwork;
                            IGeometricNetwork cNet = cDataset as IGeometricNetwork;
                            mFdsName = cNet.FeatureDataset == null ? "" : cNet.FeatureDataset.Name;
                            cFdsName = mNet.FeatureDataset == null ? "" : mNet.FeatureDataset.Name;
                        }
                        break;
                }

                if (!String.IsNullOrWhiteSpace(typeName))
                {
                    // The comparison is ordinal and case-sensitive. Example: template Roads inside
                    // Transport and checked Roads standalone give mFdsName "" and cFdsName
                    // "Transport". The record then says the checked class belongs to no feature
                    // dataset while the template one belongs to Transport.
                    if (!mFdsName.Equals(cFdsName))
                    {
                        string d1 = string.IsNullOrWhiteSpace(mFdsName) ? typeName + cDataset.Name + "的不属于任何要素集" : typeName + cDataset.Name + "属于要素集" + mFdsName;
                        string d2 = string.IsNullOrWhiteSpace(cFdsName) ? "对应模板" + typeName + d.Name + "的不属于任何要素集" : "对应模板" + typeName + d.Name + "属于要素集" + cFdsName;
                        string all = d1 + "," + d2 + ",不一致";
                        CheckRecord crd = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Error, enumFaultType.Structure,
                                all);
                        checkRecordCollection.Add(crd);
                    }
                }
            }
            return checkRecordCollection;
        }
        
        /// <summary>
        /// Does nothing when no Log delegate is attached. Otherwise it forwards the current data
        /// source and rule properties, not the parameters a check method was given.
        /// </summary>
        public void WriteLog(enumOperatorState operatorState, enumMessageType msgType, string msg, int progress)
        {
            if (this.Log != null)
            {
                Log(CurrentCheckDataSoure, CurrentCheckRule, operatorState, msgType, msg, progress);
            }
        }

        /// <summary>
        /// This is a public delegate field, so assigning it with = replaces any handler already
        /// attached.
        /// </summary>
        public Action<ICheckDataSource, ICheckRule, enumOperatorState, enumMessageType, string, int> Log;
    }
}
