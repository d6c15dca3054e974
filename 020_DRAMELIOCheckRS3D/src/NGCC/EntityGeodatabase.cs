/*
 * Opens a geodatabase from a path, sorts its feature classes by name into two lookup dictionaries
 * and the CPTL property, and opens a combination table from a second workspace in a fixed folder
 * beside it. Open is the only way to create an instance: it opens the main workspace, runs Cache
 * to fill the lookups, then opens the second workspace with the same factory. The two lookup
 * methods return null for unknown names, and OpenEntityCombineTable opens its table once and
 * reuses it.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace DRAMELIO.Check.RS3D.NGCC
{
    /// <summary>
    /// 实体要素库
    /// </summary>
    public class EntityGeodatabase
    {
        #region 创建静态方法
        public static EntityGeodatabase Open(string entityGeoDbFullPath)
        {
            var eGeoDb = new EntityGeodatabase();
            // ComReleaser releases the COM objects it manages when the block ends; only the
            // factory is handed to it, so both workspaces stay open through the fields.
            using (ComReleaser entityWorkspaceCom = new ComReleaser())
            {
                //打开实体空间数据库工作空间
                IWorkspaceFactory NGCC_Entity_CreateWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(entityGeoDbFullPath);
                entityWorkspaceCom.ManageLifetime(NGCC_Entity_CreateWorkspaceFactory);
                eGeoDb.entityWorkspace = NGCC_Entity_CreateWorkspaceFactory.OpenWorkspace(entityGeoDbFullPath);
                // Cache reads entityWorkspace, so it must follow the assignment above.
                eGeoDb.Cache();

                //打开组合表数据库
                string combineDbPath = Path.GetDirectoryName(entityGeoDbFullPath) + @"\地理实体关系\TABLE_COM.gdb";
                // If this open throws, the exception leaves Open and no instance is returned.
                eGeoDb.combineRelWorkspace = NGCC_Entity_CreateWorkspaceFactory.OpenWorkspace(combineDbPath);
            }
            return eGeoDb;
        }
        #endregion
        #region 属性
        /// <summary>
        /// 图层描述表名称
        /// </summary>
        public ReadOnlyCollection<string> PrimitiveLayerNames
        {
            get
            {
                // Each read copies the current keys into a new list, so callers cannot change the
                // dictionary through it.
                return new ReadOnlyCollection<string>(primitiveEntityLayerDict.Keys.ToList());
            }
        }
        /// <summary>
        /// 图层描述表名称
        /// </summary>
        public ReadOnlyCollection<string> CombinedLayerNames
        {
            get
            {
                return new ReadOnlyCollection<string>(combinedEntityLayerDict.Keys.ToList());
            }
        }

        /// <summary>
        /// 居民地及设施地层要素层
        /// </summary>
        public IFeatureClass CPTL { get; private set; }
        #endregion

        #region 构造函数
        private EntityGeodatabase()
        {
            primitiveEntityLayerDict = new Dictionary<string, IFeatureClass>();
            combinedEntityLayerDict = new Dictionary<string, IFeatureClass>();
        }
        #endregion
        #region 变量
        private IWorkspace entityWorkspace = null;
        private IWorkspace combineRelWorkspace = null;
        private ITable combineTable = null;
        private Dictionary<string, IFeatureClass> primitiveEntityLayerDict = null;
        private Dictionary<string, IFeatureClass> combinedEntityLayerDict = null;
        #endregion
        #region 方法
        /// <summary>
        /// 缓存信息
        /// </summary>
        private void Cache()
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //缓存数据集
                DatasetCache featureClassCache = entityWorkspace.CacheDataset();
                foreach (IDataset dataset in featureClassCache.DatasetCollection)
                {
                    // Only feature classes count. The name checks run in order, so a name holding
                    // both "_PE" and "_CE" goes to the primitive lookup; a repeated name
                    // overwrites the earlier entry, and CPTL keeps the last match.
                    if (dataset.Type == esriDatasetType.esriDTFeatureClass)
                    {
                        if (dataset.Name.Contains("_PE"))
                        {
                            primitiveEntityLayerDict[dataset.Name] = dataset as IFeatureClass;
                        }
                        else if (dataset.Name.Contains("_CE"))
                        {
                            combinedEntityLayerDict[dataset.Name] = dataset as IFeatureClass;
                        }
                        else if (dataset.Name.Contains("CPTL"))
                        {
                            CPTL = dataset as IFeatureClass;
                        }
                        else
                        {
                            // Unmatched datasets go to the releaser and are freed when Cache ends;
                            // kept ones are not, because the dictionaries and CPTL still hold
                            // them.
                            comReleaser.ManageLifetime(dataset);
                        }
                    }
                }
                featureClassCache.Clear(false);
            }
        }
        /// <summary>
        /// 打开基本实体要素类
        /// </summary>
        /// <param name="name">实体名称</param>
        /// <returns></returns>
        public IFeatureClass OpenPrimitiveEntityFeatureClass(string name)
        {
            // An unknown name gives null rather than an exception; the dictionary's default string
            // comparer makes the lookup case-sensitive.
            if (primitiveEntityLayerDict.ContainsKey(name))
            {
                return primitiveEntityLayerDict[name];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 打开组合实体要素类
        /// </summary>
        /// <param name="name">实体名称</param>
        /// <returns></returns>
        public IFeatureClass OpenCombinedEntityFeatureClass(string name)
        {
            if (combinedEntityLayerDict.ContainsKey(name))
            {
                return combinedEntityLayerDict[name];

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 打开实体组合表
        /// </summary>
        /// <returns></returns>
        public ITable OpenEntityCombineTable()
        {
            // The table is opened on the first call and then reused; a failed open leaves the
            // field null, so the next call tries again.
            if (this.combineTable != null)
            {
                return combineTable;
            }
            //打开实体组合表
            try
            {
                combineTable = combineRelWorkspace.OpenTable("TABLE_COM");
                return combineTable;
            }
            catch (Exception ex)
            {
                // Only the original message is carried over; the caught exception is not attached
                // as the inner exception.
                throw new Exception("打开组合关系表(TABLE_COM)失败,异常消息:" + ex.Message);
            }
        } 
        #endregion
    }
}
