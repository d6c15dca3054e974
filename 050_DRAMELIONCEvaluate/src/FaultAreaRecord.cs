/*
 * Loads fault-area geodatabases into a static table of per-dataset records, keyed by the data name
 * parsed from each feature class name. Read(list) empties the table and opens each workspace in
 * turn. Each feature class is queried three times by its FaultAreaType value (missing, surplus,
 * misclassified), and all three queries feed one shared area collection whose untagged entries are
 * labelled after each query. GetFaultAreaRecord then serves lookups, so the list overload must run
 * first, and calling it again discards earlier results.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
namespace DRAMELIO.NC.Evaluate
{
    #region 错漏面积
    /// <summary>
    /// 错漏面积数据
    /// </summary>
    public class FaultAreaRecord
    {
        #region 静态成员
        /// <summary>
        /// The value of this field, compared as "0", "1" or "2", decides which of the three areas a
        /// feature counts toward.
        /// </summary>
        private const string FaultAreaTypeFieldName = "FaultAreaType";
        /// <summary>
        /// 错漏类型，遗漏
        /// </summary>
        private const string MissingAreaTypeValue = "2";
        /// <summary>
        /// 错漏类型，错误
        /// </summary>
        private const string FaultClassifyAreaTypeValue = "1";
        /// <summary>
        /// 错漏类型，多余
        /// </summary>
        private const string SurplusAreaTypeValue = "0";
        /// <summary>
        /// 错漏面积数据字典
        /// </summary>
        private static Dictionary<DataName, FaultAreaRecord> FaultAreaRecordDic = new Dictionary<DataName, FaultAreaRecord>();

        /// <summary>
        /// 错漏面积数据集
        /// </summary>
        public static IEnumerable<FaultAreaRecord> FaultAreaRecords { get { return FaultAreaRecordDic.Values; } }

        /// <summary>
        /// 读取错漏面积数据
        /// </summary>
        /// <param name="faultAreaFiles"></param>
        public static void Read(List<string> faultAreaFiles)
        {
            // Clearing first means the table reflects only the files given in this call. A data
            // name found in several files keeps whichever was read last.
            FaultAreaRecordDic.Clear();
            foreach (var file in faultAreaFiles)
            {
                Read(file);
            }
        }

        /// <summary>
        /// 读取错漏面积数据
        /// </summary>
        /// <param name="faultAreaFile">错漏面积数据目录（*.gdb）,不支持读取错漏面积数据Shape文件</param>
        private static void Read(string faultAreaFile)
        {
            // A path that is not .gdb, .mdb or .shp, or does not exist, is logged and skipped, and
            // the remaining files are still read.
            if (!faultAreaFile.IsExistsGeoData())
            {
                Logger.Log("错漏面积文件" + faultAreaFile + "不存在");
                return;
            }
            using (ComReleaser crRelease = new ComReleaser())
            {
                var wsFect = WorkspaceFactoryUtil.CreateFromPath(faultAreaFile);
                crRelease.ManageLifetime(wsFect);
                var ws = wsFect.OpenWorkspace(faultAreaFile);
                crRelease.ManageLifetime(ws);
                // Each feature class in the workspace becomes its own record, so one workspace can
                // supply results for several data names.
                foreach (var fc in ws.CacheDataset().QueryFeatureClass())
                {
                    Read(fc, faultAreaFile);
                }
                wsFect.UnLock(); //解锁
            }
        }
        
        /// <summary>
        /// 读取错漏面积中的要素类数据
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="workspaceFileName"></param>
        private static void Read(IFeatureClass featureClass, string workspaceFileName)
        {
            #region 解析数据名
            string datasetName = (featureClass as IDataset).Name;
            DataName dataName;
            try
            {
                // A feature class whose name ParseDataName rejects is logged and skipped, and no
                // table entry is added for it.
                dataName = DataName.ParseDataName(datasetName);
            }
            catch (Exception ex)
            {
                Logger.Log("未读取错漏面积文件:" + workspaceFileName + "中的要素类" + datasetName + ",原因:" + ex.Message);
                return;
            }
            #endregion
            Logger.Log("开始读取" + dataName.ToString() + "的错漏面积");
            using (ComReleaser cr = new ComReleaser())
            {
                #region 查询方式：查遗漏、查错误、查多余
                IQueryFilter queryFilter = new QueryFilterClass();
                cr.ManageLifetime(queryFilter);
                int faultAreaTypeindex = featureClass.FindField(FaultAreaTypeFieldName);
                // The delimiter from GetValEncloseSign wraps the literal, which gives clauses of
                // the form FaultAreaType=<sign>2<sign>.
                string faultAreaTypeEncloseSign = featureClass.Fields.Field[faultAreaTypeindex].GetValEncloseSign();
                string searchMissing = string.Concat(FaultAreaTypeFieldName, "=", faultAreaTypeEncloseSign, MissingAreaTypeValue, faultAreaTypeEncloseSign);
                string searchSurplus = string.Concat(FaultAreaTypeFieldName, "=", faultAreaTypeEncloseSign, SurplusAreaTypeValue, faultAreaTypeEncloseSign);
                string searchFaultClassify = string.Concat(FaultAreaTypeFieldName, "=", faultAreaTypeEncloseSign, FaultClassifyAreaTypeValue, faultAreaTypeEncloseSign);
                #endregion
                // One collection, labelled with the dataset's task region code and name, gathers
                // the area records of all three queries. Only the returned totals are split by
                // type.
                var areaRecords = new AreaRecordCollection(dataName.TaskRegionCode, dataName.TaskRegionName); //矢量面积数据集
                #region 遗漏面积
                queryFilter.WhereClause = searchMissing;
                var missingArea = FeatureClassReader.ReadArea(featureClass, queryFilter, areaRecords);
                // This runs right after the missing-area query, so any record still untagged is
                // labelled 遗漏 (missing). Later loops skip records that already have a tag, so this
                // label is kept.
                foreach (var areaRecord in areaRecords)
                {
                    if (string.IsNullOrWhiteSpace(areaRecord.Tag))
                    {
                        areaRecord.Tag = "遗漏";
                    }
                }
                #endregion
                #region 多余面积
                queryFilter.WhereClause = searchSurplus;
                var surplusArea = FeatureClassReader.ReadArea(featureClass, queryFilter, areaRecords);
                // Surplus records get 错误 (wrong), the same label as the misclassified ones below,
                // so the tag alone does not tell the two apart.
                foreach (var areaRecord in areaRecords)
                {
                    if (string.IsNullOrWhiteSpace(areaRecord.Tag))
                    {
                        areaRecord.Tag = "错误";
                    }
                }
                #endregion
                #region 错误分类面积
                queryFilter.WhereClause = searchFaultClassify;
                var faultClassifyArea = FeatureClassReader.ReadArea(featureClass, queryFilter, areaRecords);
                foreach (var areaRecord in areaRecords)
                {
                    if (string.IsNullOrWhiteSpace(areaRecord.Tag))
                    {
                        areaRecord.Tag = "错误";
                    }
                }
                #endregion
                #region 错漏数据记录
                var faultAreaRecord = new FaultAreaRecord()
                {
                    DataName = dataName,
                    MissingArea = missingArea,
                    SurplusArea = surplusArea,
                    FaultClassifyArea = faultClassifyArea,
                    FaultAreas = areaRecords
                };
                // Indexer assignment replaces any record already stored for an equal data name
                // instead of throwing.
                FaultAreaRecordDic[dataName] = faultAreaRecord;
                #endregion
            }
            Logger.Log(dataName.ToString() + "的错漏面积读取完成");
        }

        /// <summary>
        /// 获取错漏面积数据记录
        /// </summary>
        /// <param name="dataName">数据名称</param>
        /// <returns></returns>
        public static FaultAreaRecord GetFaultAreaRecord(DataName dataName)
        {
            // Unlike the readers, this treats a missing entry as an error. The exception names the
            // data so the caller can report which dataset had no fault-area data.
            if (FaultAreaRecordDic.ContainsKey(dataName))
            {
                return FaultAreaRecordDic[dataName];
            }
            else
            {
                throw new Exception("错漏面积数据中不存在" + dataName.ToString() + "的数据");
            }
        }
        #endregion
        #region 成员
        /// <summary>
        /// 数据名
        /// </summary>
        public DataName DataName { get; private set; }
        /// <summary>
        /// 要素矢量面积数据集
        /// </summary>
        public AreaRecordCollection FaultAreas { get; private set; }
        /// <summary>
        /// 遗漏面积
        /// </summary>
        public double MissingArea { get; set; }
        /// <summary>
        /// 多余面积
        /// </summary>
        public double SurplusArea { get; set; }
        /// <summary>
        /// 错误面积
        /// </summary>
        public double FaultClassifyArea { get; set; }
        /// <summary>
        /// 错漏面积
        /// </summary>
        public double FaultArea
        {
            get
            {
                // Missing area is left out; only misclassified plus surplus area count. For
                // example, FaultClassifyArea 3.5 and SurplusArea 1.5 give 5.0, whatever
                // MissingArea holds.
                return FaultClassifyArea + SurplusArea;
            }
        }

        /// <summary>
        /// DataName and FaultAreas have private setters, so an instance built outside this class
        /// keeps both at their defaults.
        /// </summary>
        public FaultAreaRecord() { }
        #endregion
    }
    #endregion
}
