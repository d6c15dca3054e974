/*
 * Counts, for each result geodatabase, the features whose TAG is 'BG' across all its feature
 * classes except LCPA and LCCA, and keeps one record per DataName in a static dictionary. Read
 * resolves the DataName from the file name, builds a record, lets ReadNum sum the counts, and
 * stores the record; a file that fails is logged and skipped. The dictionary is not cleared
 * between calls, so a later read of the same name replaces the earlier record while other entries
 * remain.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.IO;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 变化要素总数
    /// </summary>
    public class DataNumRecord
    {
        /// <summary>
        /// 实体名-实体记录
        /// </summary>
        static internal Dictionary<DataName, DataNumRecord> DataNumDic = new Dictionary<DataName, DataNumRecord>();
        /// <summary>
        /// 所有数据
        /// </summary>
        static internal IEnumerable<DataNumRecord> DataNumRecords
        {
            get { return DataNumDic.Values; }
        }

        /// <summary>
        /// 读取变化要素数
        /// </summary>
        /// <param name="dataFiles"></param>
        static internal void Read(List<string> dataFiles)
        {
            foreach (var item in dataFiles)
            {
                try
                {
                    var dataName = DataName.FileName2DataName(Path.GetFileNameWithoutExtension(item));
                    Logger.Log("开始读取" + dataName.ToString() + "的变化要素总数...");
                    DataNumRecord record = new DataNumRecord(dataName);
                    record.ReadNum(item);
                    // The record is stored only after ReadNum returns, so a file that fails
                    // partway through leaves no entry.
                    DataNumDic[dataName] = record;
                    Logger.Log( dataName.ToString() + "的变化要素总数读取完成");
                }
                catch(Exception ex)
                {
                    Logger.Log(ex.Message ?? "");
                }
            }
        }
        /// <summary>
        /// 数据名,编码
        /// </summary>
        internal DataName Name { get; set; }
        /// <summary>
        /// 变化要素数
        /// </summary>
        internal int Num { get; set; }

        private DataNumRecord(DataName dataName)
        {
            Name = dataName;
            Num = 0;
        }
        /// <summary>
        /// 统计挂核和挂其他图斑数量
        /// </summary>
        /// <param name="dataFileFullName"></param>
        public void ReadNum(string dataFileFullName)
        {
            using (ComReleaser cr = new ComReleaser())
            {
                IWorkspaceFactory esriWorspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataFileFullName);
                cr.ManageLifetime(esriWorspaceFactory);
                IWorkspace dataWorkspace = WorkspaceFactoryExt.OpenWorkspace(esriWorspaceFactory, dataFileFullName);
                cr.ManageLifetime(dataWorkspace);
                // Counts are added to Num rather than replacing it, so calling ReadNum twice on
                // one record doubles its count.
                foreach (var featureClass in dataWorkspace.CacheDataset().QueryFeatureClass())
                {
                    // 跳过地物类，地类
                    if (((featureClass) as IDataset).Name.Equals("LCPA") || ((featureClass) as IDataset).Name.Equals("LCCA")) continue;
                    // 条件查询语句  TAG='BG'
                    IQueryFilter queryFilter = new QueryFilterClass() { WhereClause = "TAG = 'BG'" };
                    cr.ManageLifetime(queryFilter);
                    Num += featureClass.FeatureCount(queryFilter);
                }
            }
        }
    }
}
