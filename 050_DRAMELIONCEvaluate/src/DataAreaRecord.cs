/*
 * Measures, for each result geodatabase, the area of selected polygons compared against the
 * matching issued geodatabase, and keeps one record per DataName in a static dictionary. Read
 * pairs each result file with the issued file named after its task region code, gets a record from
 * CreateRecord, lets that record's ReadArea set Area, and stores it. Evaluation then reads the
 * records through DataAreaRecords or GetDataAreaRecord. For LCPA, ReadArea unions the result and
 * issued LCPA classes into a temporary geodatabase under TempDirectory and sums the projected area
 * of the union pieces that pass an attribute filter, so TempDirectory and the FeatureClassReader
 * projection must be set before Read.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// The dictionary below is shared by all subclasses and Read does not clear it. Records from an
    /// earlier Read remain, and a later read of the same DataName replaces its entry.
    /// </summary>
    public abstract class DataAreaRecord
    {
        /// <summary>
        /// 数据名称
        /// </summary>
        internal DataName Name { get; set; }
        /// <summary>
        /// 数据面积
        /// </summary>
        internal double Area { get; set; }

        /// <summary>
        /// 读取面积
        /// </summary>
        /// <param name="dataFileFullName"></param>
        public abstract void ReadArea(string dataFileFullName, string XFDataFileFullName);

        /// <summary>
        /// <para>数据名称-数据面积记录</para>
        /// </summary>
        static private Dictionary<DataName, DataAreaRecord> DataAreaDic = new Dictionary<DataName, DataAreaRecord>();
        /// <summary>
        /// 所有数据的面积记录
        /// </summary>
        static internal IEnumerable<DataAreaRecord> DataAreaRecords
        {
            get { return DataAreaDic.Values; }
        }
        /// <summary>
        /// 临时GDB工作目录
        /// </summary>
        static internal string TempDirectory { get; set; }

        /// <summary>
        /// 读取数据要素类的面积
        /// </summary>
        /// <param name="dataFiles"></param>
        /// <param name="xfDataFiles"></param>
        /// <param name="evaluateTarget"></param>
        static internal void Read(List<string> dataFiles, List<string> xfDataFiles, enumEvaluateTarget evaluateTarget)
        {
            foreach (var item in dataFiles)
            {
                try
                {
                    // The file name without extension, such as A01 for a path ending in A01.gdb,
                    // must be a FileName in the mapping; otherwise FileName2DataName throws, and
                    // the catch logs it and moves to the next file.
                    var dataName = DataName.FileName2DataName(Path.GetFileNameWithoutExtension(item));
                    Logger.Log("开始读取" + dataName.ToString() + "的数据面积...");
                    string xfDataFile = "";
                    foreach (var xf in xfDataFiles)
                    {
                        // Only the issued file's name is upper-cased, so it matches only a code
                        // stored in upper case: xyz.gdb matches XYZ but not xyz. The first match
                        // wins.
                        if (Path.GetFileNameWithoutExtension(xf).ToUpper() == dataName.TaskRegionCode)
                        {
                            xfDataFile = xf;
                            break;
                        }
                    }
                    // With no existing issued match, the result file is skipped with a log line
                    // and gets no record, so it drops out of the evaluation.
                    if (string.IsNullOrWhiteSpace(xfDataFile) || !xfDataFile.IsExistsGeoData())
                    {
                        Logger.Log("数据" + dataName.ToString() + "没有找到对应的下发数据");
                        continue;
                    }
                    DataAreaRecord record = CreateRecord(evaluateTarget, dataName);
                    record.ReadArea(item, xfDataFile);
                    // The record is stored only after ReadArea returns, so a file that fails adds
                    // no entry.
                    DataAreaDic[dataName] = record;
                    Logger.Log( dataName.ToString() + "的数据面积读取完成");
                }
                catch (Exception ex)
                {
                    // A failure in one file is only logged, so the remaining files are still read.
                    Logger.Log(ex.Message ?? "");
                }
            }
        }
        /// <summary>
        /// 创建数据面积记录对象
        /// </summary>
        /// <param name="evaluateTarget"></param>
        /// <param name="dataName"></param>
        /// <returns></returns>
        static private DataAreaRecord CreateRecord(enumEvaluateTarget evaluateTarget, DataName dataName)
        {
            // Chooses the record subclass that measures the given evaluation target.
            switch (evaluateTarget)
            {
                case enumEvaluateTarget.City:
                    return null;
                case enumEvaluateTarget.LCCA:
                    return null;
                case enumEvaluateTarget.LCPA:
                    return new LCPADataAreaRecord() { Name = dataName };
                default:
                    return null;
            }
        }
        /// <summary>
        /// 获取指定数据的面积
        /// </summary>
        /// <param name="dataName"></param>
        /// <returns></returns>
        static internal DataAreaRecord GetDataAreaRecord(DataName dataName)
        {
            if (DataAreaDic.ContainsKey(dataName))
            {
                 return DataAreaDic[dataName];
            }
            else
            {
                // Throws rather than returning null, so the caller's message names the data that
                // has no area.
                throw new Exception("不存在" + dataName.ToString() + "的数据成果面积信息");
            }
        }
    }
    /// <summary>
    /// LCPA的数据面积记录
    /// </summary>
    public class LCPADataAreaRecord : DataAreaRecord
    {
        /// <summary>
        /// 挂地面积
        /// </summary>
        internal double GDArea { get; set; }
        /// <summary>
        /// 读取变化图斑数据面积，
        /// </summary>
        /// <param name="dataFileFullName">变化图斑数据文件</param>
        /// <param name="xfDataFileFullName">下发数据文件</param>
        public override void ReadArea(String dataFileFullName, string xfDataFileFullName)
        {
            using (ComReleaser cr = new ComReleaser())
            {
                IWorkspaceFactory esriWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataFileFullName);
                cr.ManageLifetime(esriWorkspaceFactory);
                // Both factories are created from the result file's path, so the issued file is
                // opened with the same kind of factory as the result file.
                IWorkspaceFactory temWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataFileFullName);
                cr.ManageLifetime(temWorkspaceFactory);
                IFeatureWorkspace dataFeatureWorkspace = WorkspaceFactoryExt.OpenWorkspace(esriWorkspaceFactory, dataFileFullName) as IFeatureWorkspace;
                IFeatureWorkspace xfDataFeatureWorkspace = WorkspaceFactoryExt.OpenWorkspace(temWorkspaceFactory, xfDataFileFullName) as IFeatureWorkspace;
                cr.ManageLifetime(dataFeatureWorkspace); cr.ManageLifetime(xfDataFeatureWorkspace);
                IFeatureClass dataFeatureClass = dataFeatureWorkspace.OpenFeatureClass("LCPA");
                IFeatureClass xfDataFeatureClass = xfDataFeatureWorkspace.OpenFeatureClass("LCPA");
                cr.ManageLifetime(dataFeatureClass); cr.ManageLifetime(dataFeatureClass);
                // A new temporary geodatabase, named by WorkspaceUtil.GetTempGdbName, is created
                // under TempDirectory on each call to hold the union output.
                string tempGDBPath = TempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();
                WorkspaceFactoryExt.CreateWorkspace(esriWorkspaceFactory, tempGDBPath);
                // Union cuts both LCPA layers at each other's edges. With ALL join attributes
                // every piece carries both layers' fields, and the issued layer's clashing names
                // get a _1 suffix.
                UnionFeatureClass(dataFeatureClass, xfDataFeatureClass, tempGDBPath + "\\LCPA_Union");
                IFeatureWorkspace unionResultWorkspace = WorkspaceFactoryExt.OpenWorkspace(esriWorkspaceFactory, tempGDBPath) as IFeatureWorkspace;
                IFeatureClass unionResultFeatureClass = unionResultWorkspace.OpenFeatureClass("LCPA_Union");
                cr.ManageLifetime(unionResultWorkspace); cr.ManageLifetime(unionResultFeatureClass);
                IQueryFilter filter = new QueryFilterClass(); cr.ManageLifetime(filter);
                // The TAG test follows the type of the result class's TAG field: a numeric field
                // only excludes nulls, while a text field also excludes empty strings.
                var tagExpression = FieldExt.IsNumeric(dataFeatureClass.Fields.Field[dataFeatureClass.FindField("TAG")]) ? "TAG IS NOT NULL" : "TAG IS NOT NULL AND TAG <> ''";
                // A piece counts when NCC is filled, or when TAG is set and OCC differs from the
                // issued OCC_1. Pieces whose DLBM starts with 01 never count.
                filter.WhereClause = "((NCC IS NOT NULL AND NCC <> '') OR ((" + tagExpression + ") AND OCC <> OCC_1)) AND DLBM NOT LIKE '01%'";
                // Area becomes the summed projected area of the selected pieces, or -1 if the
                // union output is not a polygon class.
                Area = FeatureClassReader.ReadArea(unionResultFeatureClass, filter);
                //释放资源
                WorkspaceFactoryExt.UnLock(esriWorkspaceFactory);
                WorkspaceFactoryExt.UnLock(temWorkspaceFactory);
            }
        }

        /// <summary>
        /// 要素类的拓扑联合分析
        /// in_features:节点要素类1，节点要素类2，……，节点要素类n
        /// join_attributes:保留的属性(ALL,NO_FID,ONLY_FID)
        /// out_feature_class:结果输出目录
        /// </summary>
        /// <param name="checkFeatureClass"></param>
        /// <param name="XFFeatureClass"></param>
        /// <param name="unionResultFullName"></param>
        /// <returns></returns>
        public static string UnionFeatureClass(IFeatureClass checkFeatureClass, IFeatureClass XFFeatureClass, string unionResultFullName)
        {
            // Returns the tool's messages on success. On failure, the exception text and the
            // tool's messages are both put into a new exception. OverwriteOutput lets an existing
            // output of the same name be replaced, and listing the checked class first keeps its
            // field names unchanged.
            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            object message = null;
            try
            {
                ESRI.ArcGIS.AnalysisTools.Union union = new ESRI.ArcGIS.AnalysisTools.Union();
                ESRI.ArcGIS.Geoprocessing.IGpValueTableObject valueTable = new ESRI.ArcGIS.Geoprocessing.GpValueTableObjectClass();
                valueTable.SetColumns(2);
                object in_feature1 = checkFeatureClass;
                object in_feature2 = XFFeatureClass;
                valueTable.AddRow(ref in_feature1);
                valueTable.AddRow(ref in_feature2);
                union.in_features = valueTable;
                union.join_attributes = "ALL";
                union.out_feature_class = unionResultFullName;
                gp.Execute(union, null);
                return gp.GetMessages(ref message);
            }
            catch (Exception ex)
            {
                string gpMessage = "错误消息：" + ex.Message + "GP工具消息：" + gp.GetMessages(ref message);
                throw new Exception("执行union工具失败：" + gpMessage);
            }
        }
    }
}
