using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Frame.GeoData
{
    internal enum WorkspaceType
    {
        /// <summary>
        /// Not referenced by the shown methods.
        /// </summary>
        File,
        Gdb,
        Mdb,
        Sde,
        Unknown,
        /// <summary>
        /// 未知(同Unknown)
        /// </summary>
        UNKNOWN = Unknown
    }

    /// <summary>
    /// 工作空间扩展类
    /// </summary>
    public static class WorkspaceExt
    {
        /// <summary>
        /// Gets the feature classe.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns></returns>
        public static IList<IFeatureClass> GetFeatureClass(this IWorkspace workspace)
        {
            // Searches feature datasets as well as the top level; see GetObjectClass.
            return workspace.GetObjectClass<IFeatureClass>(esriDatasetType.esriDTFeatureClass);
        }

        /// <summary>
        /// Gets the table classe.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns></returns>
        public static IList<ITable> GetTables(this IWorkspace workspace)
        {
            // Lists feature classes (esriDTFeatureClass) viewed as ITable, not stand-alone tables;
            // GetEsriTables returns those.
            return workspace.GetObjectClass<ITable>(esriDatasetType.esriDTFeatureClass);
        }

        /// <summary>
        /// Gets the table obvious classe.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns></returns>
        public static IList<ITable> GetEsriTables(this IWorkspace workspace)
        {
            return workspace.GetObjectClass<ITable>(esriDatasetType.esriDTTable);
        }

        /// <summary>
        /// Gets the domains.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns></returns>
        public static IList<IDomain> GetDomains(this IWorkspace workspace)
        {
            List<IDomain> domains = new List<IDomain>();
            IWorkspaceDomains workspaceDomains = workspace as IWorkspaceDomains;
            if (workspaceDomains != null)
            {
                // The enumerator may be null, in which case an empty list is returned.
                IEnumDomain enumDomain = workspaceDomains.Domains;
                if (enumDomain != null)
                {
                    IDomain domain = enumDomain.Next();
                    while (domain != null)
                    {
                        domains.Add(domain);
                        domain = enumDomain.Next();
                    }
                }
            }

            return domains;
        }

        /// <summary>
        /// Gets the object classes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="workspace">The workspace.</param>
        /// <param name="esriDatasetType">Type of the esri dataset.</param>
        /// <returns></returns>
        private static IList<T> GetObjectClass<T>(this IWorkspace workspace, esriDatasetType esriDatasetType)
        {
            IList<T> list = new List<T>();
            IEnumDataset enumeDataset = workspace.get_Datasets(esriDatasetType == esriDatasetType.esriDTFeatureClass ? esriDatasetType.esriDTAny : esriDatasetType);
            IDataset dataset = enumeDataset.Next();
            while (dataset != null)
            {
                // Feature datasets are opened and their subsets added, so classes nested one level
                // deep are included. The dataset itself is also tested against T and the requested type afterwards.
                IFeatureDataset featureDataset = dataset as IFeatureDataset;
                if (featureDataset != null)
                {
                    IEnumDataset enumDataset = featureDataset.Subsets;
                    IDataset dataset1 = enumDataset.Next();
                    while (dataset1 != null)
                    {
                        {
                            // Subsets not implementing T, such as topologies, are skipped
                            // silently.
                            if (dataset1 is T)
                            {
                                var tdataset = (T)dataset1;
                                list.Add(tdataset);
                            }
                        }

                        dataset1 = enumDataset.Next();
                    }
                }

                if (dataset is T && dataset.Type == esriDatasetType)
                {
                    var tdataset = (T)dataset;
                    list.Add(tdataset);
                }

                dataset = enumeDataset.Next();
            }

            return list;
        }

        /// <summary>
        /// Uns the lock.
        /// </summary>
        /// <param name="workspaceFactory">The workspace factory.</param>
        public static void UnLock(this IWorkspaceFactory workspaceFactory)
        {
            try
            {
                // All exceptions are swallowed, so callers cannot tell whether schema locking was
                // actually disabled.
                IWorkspaceFactoryLockControl workspaceFactoryLockControl = workspaceFactory as IWorkspaceFactoryLockControl;
                if (workspaceFactoryLockControl != null && workspaceFactoryLockControl.SchemaLockingEnabled)
                {
                    workspaceFactoryLockControl.DisableSchemaLocking();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates the GDB.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public static void CreateGdb(string filePath)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspaceFactory workspaceFactory = new FileGDBWorkspaceFactoryClass();
                comReleaser.ManageLifetime(workspaceFactory);
                // An existing folder at the path counts as already created, so the call is a no-op
                // even if that folder is not a geodatabase.
                if (Directory.Exists(filePath))
                {
                    return;
                }

                // The parent folder and the name without extension are passed to the factory. For
                // "C:\data\a.gdb" this means "C:\data" and "a", and the factory adds the
                // extension.
                IWorkspaceName workspaceName = workspaceFactory.Create(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath), null, 0);
                comReleaser.ManageLifetime(workspaceName);
            }
        }
    }
}
