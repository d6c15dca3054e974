/*
 * Reads fault and missing counts from fault geodatabases into a static dictionary keyed by
 * DataName. The public Read clears the dictionary and hands each file to the per-file Read, which
 * opens the workspace and passes every feature class to the per-class Read. That method resolves
 * the class name to a DataName through ParseDataName and counts features with FaultType 1 as
 * faults and 2 as missing. GetFaultNumRecord then serves the evaluation and throws when a name was
 * never read.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using DRAMELIO.Data.ArcGIS.Extension;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 错漏数量数据
    /// </summary>
    public class FaultNumRecord
    {
        /// <summary>
        /// 实体名-错漏数量记录
        /// </summary>
        static private Dictionary<DataName,FaultNumRecord> FaultNumRecordDic = new Dictionary<DataName,FaultNumRecord>();
        /// <summary>
        /// 错漏数量数据
        /// </summary>
        static  public IEnumerable<FaultNumRecord> FaultNumRecords
        {
            get { return FaultNumRecordDic.Values; }
        }
        /// <summary>
        /// 错漏数量记录类型的字段名
        /// </summary>
        private const string FaultAreaTypeFieldName = "FaultType";
        /// <summary>
        /// 遗漏类型值
        /// </summary>
        private const string MissingTypeValue = "2";
        /// <summary>
        /// 错误类型值
        /// </summary>
        private const string FaultTypeValue = "1";
        /// <summary>
        /// 读取错漏数量数据
        /// </summary>
        /// <param name="faultNumFiles"></param>
        static public void Read(List<string> faultNumFiles)
        {
            // Clearing first means a name absent from the current files cannot pick up counts from
            // an earlier run.
            FaultNumRecordDic.Clear();
            foreach (var item in faultNumFiles)
            {
                Read(item);
            }
        }
        /// <summary>
        /// 读取错漏数量数据
        /// </summary>
        /// <param name="faultNumFile"></param>
        static private void Read(string faultNumFile)
        {
            // A path that is not existing geodata is logged and skipped instead of throwing, so
            // the other files still load.
            if (!faultNumFile.IsExistsGeoData())
            {
                Logger.Log("错漏数量文件" + faultNumFile + "不存在");
                return;
            }
            using (ComReleaser cr = new ComReleaser())
            {
                IWorkspaceFactory esriWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(faultNumFile);
                cr.ManageLifetime(esriWorkspaceFactory);
                IWorkspace dataWorkspace = WorkspaceFactoryExt.OpenWorkspace(esriWorkspaceFactory, faultNumFile);
                cr.ManageLifetime(dataWorkspace);
                foreach (var item in dataWorkspace.CacheDataset().QueryFeatureClass())
                {
                    Read(item, faultNumFile);
                }
                WorkspaceFactoryExt.UnLock(esriWorkspaceFactory);
            }
        }
        /// <summary>
        /// 读取错漏数量数据
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="workspaceFileName"></param>
        static private void Read(IFeatureClass featureClass, string workspaceFileName)
        {
            string featureClassName = ((featureClass as IDataset).Name);
            DataName dataName;
            try
            {
                // The class name may be a data file name, a task region name or a code. A class
                // matching none of them is logged and skipped, so unrelated classes can share the
                // workspace.
                dataName = DRAMELIO.NC.Evaluate.DataName.ParseDataName(featureClassName);
            }
            catch (Exception ex)
            {
                Logger.Log("未读取错漏数量件:" + workspaceFileName + "中的要素类" + featureClassName + ",原因:" + ex.Message);
                return;
            }
            Logger.Log("开始读取"+dataName.ToString()+"的错漏数量");
            using (ComReleaser cr = new ComReleaser())
            {
                IQueryFilter queryFilter = new QueryFilterClass();
                cr.ManageLifetime(queryFilter);
                int fieldIndex = featureClass.FindField(FaultAreaTypeFieldName);
                // The sign returned for the FaultType field wraps both values, so the clauses have
                // the form FaultType=2 and FaultType=1 with that sign on each side of the value.
                string enclosedStr = featureClass.Fields.Field[fieldIndex].GetValEncloseSign();
                string missingWhereClause = FaultAreaTypeFieldName + "=" + enclosedStr + MissingTypeValue + enclosedStr;
                string faultWhereClause = FaultAreaTypeFieldName + "=" + enclosedStr + FaultTypeValue + enclosedStr;
                queryFilter.WhereClause = missingWhereClause;
                // Counts are kept as doubles, so the later ratios divide in floating point.
                double missingNum = featureClass.FeatureCount(queryFilter);
                queryFilter.WhereClause = faultWhereClause;
                double faultNum = featureClass.FeatureCount(queryFilter);
                var record = new FaultNumRecord() { DataName = dataName, MissingNum = missingNum, FaultNum = faultNum  };
                // If several classes, in one file or several, resolve to the same DataName, the
                // last one read replaces the others instead of being added to them.
                FaultNumRecordDic[dataName] = record;
            }
            Logger.Log(dataName.ToString()+"的错漏数量读取完成");
        }
        /// <summary>
        /// 根据编码获取错漏数量
        /// </summary>
        /// <param name="dataName"></param>
        /// <returns></returns>
        static public FaultNumRecord GetFaultNumRecord(DataName dataName)
        {
            if(FaultNumRecordDic.ContainsKey(dataName))
            {
                return FaultNumRecordDic[dataName];
            }
            else
            {
                throw new Exception("错漏数量数据中不存在" + dataName.ToString() + "的数据");
            }
        }
        /// <summary>
        /// 任务区编码
        /// </summary>
        public DataName DataName { get; private set; }
        /// <summary>
        /// 遗漏个数
        /// </summary>
        public double MissingNum { get; set; }
        /// <summary>
        /// 错误个数
        /// </summary>
        public double FaultNum { get; set; }

    }
}
