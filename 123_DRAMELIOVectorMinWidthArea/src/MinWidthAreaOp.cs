/*
 * Flags polygons that contain a section narrower than a width tolerance by shrinking each polygon
 * inward and counting the pieces that remain. For each checked dataset, Check exports the filtered
 * features to a temporary geodatabase. The export carries a field with each feature's source id.
 * Check then runs Buffer with a negative distance of half the tolerance and splits the result with
 * MultiToSingle. Finally it compares the piece count for each source id with the exported
 * polygon's exterior ring count. Execute runs Check once per rule, logs any exception instead of
 * rethrowing it, and writes the collected records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Geo.Extension;

namespace DRAMELIO.Vector.MinWidthArea
{
    /// <summary>
    /// Check reads CheckObjectValue and WidthTolerence, so Execute calls ParseRuleParameter for
    /// each rule before calling Check.
    /// </summary>
    [Operator("李明", "面最小宽度", "e3bb878c-d6b7-4da8-a2ce-834a947a8757", "F01", "/", Remark = "面要素任意边之间局部宽度是否大于给定的限差值", Category = "几何错漏")]
    [Version("李明", "20210813", "新增面要素任意边之间局部宽度是否大于给定的限差值检查功能")]
    public class MinWidthAreaOp : CheckOperator
    {
        #region 属性
        /// <summary>
        /// 检查对象属性框
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "检查的数据对象,只支持面类型", enumParameterType.Input, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.esriDTFeatureClass)] 
        public GeoObjectValue CheckObjectValue { get; set; }

        /// <summary>
        /// 允许最小的宽度
        /// </summary>
        [Parameter("允许最小的宽度", typeof(double), "常规设置", "任意边之间允许的最小宽度", CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public double WidthTolerence { get; set; }
        #endregion 属性

        /// <summary>
        /// Progress value passed to every log entry Check makes; it stays -1 until Execute sets it
        /// to 50, and Check never changes it.
        /// </summary>
        protected int mCurrentProgress = -1;
        protected IWorkspaceFactory GDBWSF = null;
        /// <summary>
        /// Name of the integer field that carries each feature's source object id through export,
        /// buffer and split; Check reads it from both the exported and the split class.
        /// </summary>
        protected string SRC_FID_FIELDNAME = "SRC_OID";

        /// <summary>
        /// Validity here depends only on whether the rule's parameters parse; the data sources are
        /// not inspected.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            return ParseRuleParameter(checkRule, out errorMsg);
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule is handled in its own pass with its own record set, parameter parse and
            // write.
            foreach (ICheckRule checkRule in ruleCollection)
            {
                //每个规则都必须重置检查记录集合
                RecordCollection.Clear();
                base.CurrentCheckDataSource = checkDataSource;
                base.CurrentCheckRule = checkRule;
                // Progress for each rule moves 0, 1, 50, 95, 100; a parse failure jumps straight
                // to 100.
                Log(enumOperatorState.Working, enumMessageType.Normal, "规则" + checkRule.Name + "开始执行...", 0);

                Log(enumOperatorState.Working, enumMessageType.Normal, "开始解析规则参数...", 1);
                string errorMsg;
                if (!ParseRuleParameter(checkRule, out errorMsg))
                {
                    Log(enumOperatorState.Failed, enumMessageType.Error, "规则参数解析失败，退出检查! 失败原因:" + errorMsg, 100);
                    // Only this rule is skipped; the remaining rules still run.
                    continue;
                }

                // Check failures are logged rather than rethrown, so the writer below still runs.
                // If nothing was recorded and the check did not fail, a "no error" record is written.
                bool checkFailed = false;
                try
                {
                    // Set before Check so that all of Check's preprocessing log entries report 50.
                    mCurrentProgress = 50;
                    RecordCollection.Add(Check(checkDataSource, checkRule));
                }
                catch (NullReferenceException nullEx)
                {
                    checkFailed = true;
                    // The null-reference branch differs only in also logging the exception's
                    // Source.
                    Log(enumOperatorState.Failed, enumMessageType.Error, "执行检查失败，退出检查! 消息:" + nullEx.Message + ",异常位置:" + nullEx.StackTrace + ", Object = " + nullEx.Source, 100);
                }
                catch (Exception ex)
                {
                    checkFailed = true;
                    Log(enumOperatorState.Failed, enumMessageType.Error, "执行检查失败，退出检查! 消息:" + ex.Message + ",异常位置:" + ex.StackTrace, 100);
                }

                // An empty result of a check that did not fail is turned into one correct-check
                // record.
                if (!checkFailed && RecordCollection.RecordCount < 1)
                {
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.CorrectCheck, enumFaultType.Default, "没有错误", 0, null));
                }

                // Records are written even when Check threw; in that case Add was never reached,
                // so nothing from Check is in the collection.
                CheckRecordWriter.Write(RecordCollection);
                Log(enumOperatorState.Working, enumMessageType.Normal, "输出检查记录完成", 95);
                Log(enumOperatorState.Working, enumMessageType.Normal, "规则" + checkRule.Name + "执行完成", 100);
            }
        }

        /// <summary>
        /// Returns one error record per source feature whose inward-shrunk shape lost or gained
        /// parts, with the records of all listed datasets merged into one collection.
        /// </summary>
        public CheckRecordCollection Check(ICheckDataSource checkDataSource, ICheckRule checkRule)
        {
            CheckRecordCollection records = new CheckRecordCollection();

            foreach (GeoObjectValue.DatasetObjectValue obj in CheckObjectValue.DatasetObjects)
            {
                // Every COM object registered with comReleaser is released when one dataset's pass
                // ends, so nothing opened here is reused across datasets.
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // The source workspace is reopened for each dataset object rather than shared
                    // between them.
                    IWorkspaceFactory codeSourceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                    comReleaser.ManageLifetime(codeSourceFactory);
                    IWorkspace codeSource = codeSourceFactory.OpenWorkspace(checkDataSource.FullPath);
                    comReleaser.ManageLifetime(codeSource);
                    IFeatureClass sourceClass = codeSource.OpenFeatureClass(obj.Name);
                    comReleaser.ManageLifetime(sourceClass);
                    //----------------- 预处理开始 -----------------

                    Log(enumOperatorState.Working, enumMessageType.Normal, "开始数据预处理...", mCurrentProgress);

                    //第一步 导出要素并记录原始FID
                    string temp_erase = CheckOperator.TempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();
                    // A null filter exports every feature; a where clause limits both the export
                    // and therefore everything checked afterwards.
                    IQueryFilter fcFilter = null;
                    if (!string.IsNullOrWhiteSpace(obj.Wherecause))
                    {
                        fcFilter = new QueryFilterClass();
                        fcFilter.WhereClause = obj.Wherecause;
                    }
                    // The source id field name is passed here so that the exported copy carries
                    // each feature's original object id, which is later read back from both
                    // temporary classes.
                    sourceClass.ExportByFeatureBufferNew(fcFilter, temp_erase, sourceClass.FeatureDataset == null ? "" : sourceClass.FeatureDataset.Name, obj.Name, enumWorkspaceType.Gdb, true, true, SRC_FID_FIELDNAME, "FC_NAME", false, true);

                    //预处理返回的数据文件，为了方便，直接读取返回数据文件的要素类名称
                    IWorkspaceFactory ws_temp_erase_Factoty = WorkspaceFactoryUtil.CreateFromPath(temp_erase);
                    comReleaser.ManageLifetime(ws_temp_erase_Factoty);
                    IWorkspace ws_temp_erase = ws_temp_erase_Factoty.OpenWorkspace(temp_erase);
                    comReleaser.ManageLifetime(ws_temp_erase);
                    IFeatureClass fc_temp_erase = ws_temp_erase.OpenFeatureClass(obj.Name);
                    comReleaser.ManageLifetime(fc_temp_erase);
                    Log(enumOperatorState.Working, enumMessageType.Normal, "数据预处理第一步完成, " + temp_erase, mCurrentProgress);



                    //第二步 缓冲区分析
                    string temp_buffer = CheckOperator.TempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();
                    // The buffer and split outputs go into a newly created file geodatabase,
                    // separate from the export geodatabase.
                    IWorkspaceFactory temp_bufferWokspacef = WorkspaceFactoryUtil.CreateFromFormat(enumDataSourceFormat.FGDB);
                    IWorkspace wt_temp_buffer = temp_bufferWokspacef.CreateWorkspace(temp_buffer);
                    comReleaser.ManageLifetime(wt_temp_buffer);
                    // Buffer returns only geoprocessor messages, which are logged; the output is
                    // found by its name, obj.Name plus "_buffer".
                    string buffer = Buffer(fc_temp_erase, temp_buffer + "\\" + obj.Name + "_buffer");
                    Log(enumOperatorState.Working, enumMessageType.Normal, "数据预处理第二步完成,"+buffer, mCurrentProgress);

                    //第三步 分解为单部件
                    IFeatureClass fc_temp_buffer = wt_temp_buffer.OpenFeatureClass(obj.Name+"_buffer");
                    comReleaser.ManageLifetime(fc_temp_buffer);
                    // The split output is written next to the buffer output in the same
                    // geodatabase and is reopened by name below.
                    string single = MultiToSingle(fc_temp_buffer, temp_buffer + "\\" + obj.Name + "_single");
                    Log(enumOperatorState.Working, enumMessageType.Normal, "数据预处理第三步完成," + single, mCurrentProgress);

                    Log(enumOperatorState.Working, enumMessageType.Normal, "数据预处理第完成", mCurrentProgress);



                    //----------------- 预处理结束 -----------------
                    IFeatureClass fc_temp_single = wt_temp_buffer.OpenFeatureClass(obj.Name + "_single");
                    comReleaser.ManageLifetime(fc_temp_single);
                    IQueryFilter sourceFilter = new QueryFilterClass();
                    // An object id above -1 matches every row, so both counts are totals that are
                    // only logged.
                    sourceFilter.WhereClause = fc_temp_erase.OIDFieldName + " > -1";
                    int count_sourceClass = fc_temp_erase.FeatureCount(sourceFilter);
                    Log(enumOperatorState.Working, enumMessageType.Normal, string.Format("处理前数据量{0}", count_sourceClass), mCurrentProgress);

                    IQueryFilter afterFilter = new QueryFilterClass();
                    afterFilter.WhereClause = fc_temp_single.OIDFieldName + " > -1";
                    int count_erase = fc_temp_single.FeatureCount(afterFilter);
                    Log(enumOperatorState.Working, enumMessageType.Normal, string.Format("处理后数据量{0}", count_erase), mCurrentProgress);
                    // Ids are always compared, since matching totals can hide a vanished polygon
                    // and a split one.
                    {
                        // Fetching just the source id field keeps the cursor light; its index is
                        // looked up on the split class, which inherits the field through buffer
                        // and split.
                        afterFilter.AddField(SRC_FID_FIELDNAME);
                        int field_fc_fty = fc_temp_single.FindField(SRC_FID_FIELDNAME);
                        int field_sourceClass = fc_temp_erase.FindField(SRC_FID_FIELDNAME);
                        if (field_sourceClass < 0)
                            throw new Exception("第一步预处理结果数据不包含字段" + SRC_FID_FIELDNAME);
                        // Maps each source id to the number of single-part pieces that survived
                        // shrinking.
                        Dictionary<int, int> dic = new Dictionary<int, int>();
                        foreach (IFeature feture in fc_temp_single.QueryFeature(afterFilter, true))
                        {
                            int _fid = Convert.ToInt32(feture.get_Value(field_fc_fty));
                            if (!dic.ContainsKey(_fid))
                                dic[_fid] = 0;
                            dic[_fid] += 1;
                        }
                        List<int> fids = new List<int>();
                        Dictionary<int, int> srcParts = new Dictionary<int, int>();
                        // A source id with no surviving piece means the whole polygon was narrower
                        // than the tolerance, so it is flagged at once.
                        foreach (IFeature feature in fc_temp_erase.QueryFeature(sourceFilter, true))
                        {
                            int _fid = Convert.ToInt32(feature.get_Value(field_sourceClass));
                            if (!dic.ContainsKey(_fid))
                                fids.Add(_fid);
                            else
                                srcParts[_fid] = (feature.Shape as IPolygon).ExteriorRingCount;
                        }
                        // A source id whose part count differs from its source part count means a
                        // narrow section split it or removed a part.
                        foreach (int fid in dic.Keys)
                        {
                            // Example: tolerance 2 gives a buffer of -1, so a polygon with one
                            // exterior ring and a neck 1.5 wide splits into 2 pieces, 2 is not 1,
                            // and it is flagged. A two-ring polygon whose rings are both wide
                            // yields 2 pieces and passes. Ids missing from the export are compared
                            // against 1.
                            if (dic[fid] != (srcParts.ContainsKey(fid) ? srcParts[fid] : 1))
                                fids.Add(fid);
                        }
                        // Called once per dataset even when no ids were flagged, in which case it
                        // adds an empty collection.
                        records.Add(CreateRecord(checkDataSource, checkRule, sourceClass, fids));
                    }
                    //删除字段
                    IField field = fc_temp_erase.Fields.get_Field(fc_temp_erase.FindField(SRC_FID_FIELDNAME));
                    fc_temp_erase.DeleteField(field);
                    WorkspaceFactoryExt.UnLock(temp_bufferWokspacef);
                }
            }
            return records;
        }

        /// <summary>
        /// 创建错检对象
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="checkRule"></param>
        /// <param name="featureClass"></param>
        /// <param name="ERROR_FIDS"></param>
        /// <returns></returns>
        public virtual CheckRecordCollection CreateRecord(ICheckDataSource checkDataSource, ICheckRule checkRule, IFeatureClass featureClass, List<int> ERROR_FIDS)
        {
            // Each id is looked up by object id in featureClass, so the ids must be object ids of
            // that class; Check passes the original source class together with source ids.
            CheckRecordCollection records = new CheckRecordCollection();

            for (int i = 0; i < ERROR_FIDS.Count; i++)
            {
                int oid = ERROR_FIDS[i];
                IFeature feature = featureClass.GetFeature(oid);
                // The message embeds the class name, the id and the tolerance, and the record's
                // geometry is the source feature's full shape.
                records.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorFeature, checkRule.FaultType, string.Format("{0}中ID为{1})的要素边与边的局部宽度小于{2}", (featureClass as IDataset).Name, oid, WidthTolerence), 1, feature.Shape));
            }
            return records;
        }

        /// <summary>
        /// 创建残存FID字段，计算该字段，在擦除操作之后识别哪些数据被改变了
        /// </summary>
        /// <param name="tempDataFullName"></param>
        /// <param name="featureClassName"></param>
        /// <returns></returns>
        public IFeatureClass CreateSourceFIDField(string tempDataFullName, string featureClassName)
        {
            // Adds the source id field to a class in the given workspace and fills it with each
            // row's object id.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspaceFactory codeSourceFactory = WorkspaceFactoryUtil.CreateFromPath(tempDataFullName);
                comReleaser.ManageLifetime(codeSourceFactory);
                IWorkspace codeSource = codeSourceFactory.OpenWorkspace(tempDataFullName);
                comReleaser.ManageLifetime(codeSource);
                // copyClass is not registered with comReleaser, so it stays usable by the caller
                // after the using block.
                IFeatureClass copyClass = codeSource.OpenFeatureClass(featureClassName);

                IFieldEdit field = new FieldClass();
                field.Name_2 = SRC_FID_FIELDNAME;
                field.Type_2 = esriFieldType.esriFieldTypeInteger;
                copyClass.AddField((IField)field);
                // The field must be added before the calculation, since CalculateSrcFID writes
                // into it by name.
                CalculateSrcFID(copyClass);
                WorkspaceFactoryExt.UnLock(codeSourceFactory);
                return copyClass;
            }
        }

        public string CopyDataSource(ICheckDataSource checkDataSource)
        {
            // The file extension picks the copy method: a ".gdb" path is treated as a directory,
            // an ".mdb" path as a single file, and any other extension throws.
            string extension = Path.GetExtension(checkDataSource.FullPath);
            if (extension.ToUpper().Contains("GDB"))
            {
                string tempName = WorkspaceUtil.GetTempGdbName();
                string tempPath = CheckOperator.TempDirectory + "\\" + tempName;
                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);
                DirectoryInfo dInfo = new DirectoryInfo(checkDataSource.FullPath);
                // Only top-level files are copied; subdirectories of the geodatabase folder are
                // not.
                foreach (FileInfo info in dInfo.GetFiles())
                {
                    // Files whose extension contains "LOCK" are left out of the copy.
                    if (info.Extension.ToUpper().Contains("LOCK"))
                    {
                        continue;
                    }
                    info.CopyTo(tempPath + "\\" + info.Name);
                }
                return tempPath;
            }
            else if (extension.ToUpper().Contains("MDB"))
            {
                string tempName = WorkspaceUtil.GetTempMdbName();
                string tempPath = CheckOperator.TempDirectory + "\\" + tempName;
                // The personal geodatabase is copied as one file under a new temporary name.
                File.Copy(checkDataSource.FullPath, tempPath);
                return tempPath;
            }
            else
            {
                throw new Exception("极窄面不支持" + extension + "格式的数据检查");
            }
        }

        /// <summary>
        /// 计算原始源FID字段
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        public string CalculateSrcFID(IFeatureClass featureClass)
        {
            // Copies each row's object id into the source id field with the Calculate Field tool
            // and returns the tool's messages.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Geoprocessor geoprocessor = new Geoprocessor();
                comReleaser.ManageLifetime(geoprocessor);

                geoprocessor.OverwriteOutput = true;
                object oMessages = null;
                try
                {
                    CalculateField calculateField = new CalculateField();
                    comReleaser.ManageLifetime(calculateField);
                    IGpValueTableObject valuetable = new GpValueTableObjectClass();
                    comReleaser.ManageLifetime(valuetable);

                    calculateField.in_table = featureClass;
                    calculateField.field = SRC_FID_FIELDNAME;
                    // The square-bracket form is the field calculator's VB expression syntax for
                    // reading another field, here the object id field.
                    calculateField.expression = "[" + featureClass.OIDFieldName + "]";
                    geoprocessor.Execute(calculateField, null);

                    return geoprocessor.GetMessages(ref oMessages);
                }
                catch (Exception ex)
                {
                    // On failure the geoprocessor's messages are appended, so the thrown exception
                    // carries the tool's own report as well as the .NET error.
                    string errorMsg = "错误消息：" + ex.Message + "处理消息：" + geoprocessor.GetMessages(ref oMessages);
                    throw new Exception("数据预处理第一步失败：" + errorMsg);
                }
            }
        }

        /// <summary>
        /// 缓冲区分析
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        public string Buffer(IFeatureClass featureClass,string bufferResultFullName)
        {
            // Writes an inward buffer of every polygon to bufferResultFullName and returns the
            // tool messages; the output class is opened by the caller.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Geoprocessor geoprocessor = new Geoprocessor();
                comReleaser.ManageLifetime(geoprocessor);

                geoprocessor.OverwriteOutput = true;
                object oMessages = null;
                try
                {
                    ESRI.ArcGIS.AnalysisTools.Buffer buffer = new ESRI.ArcGIS.AnalysisTools.Buffer();
                    comReleaser.ManageLifetime(buffer);
                    IGpValueTableObject valuetable = new GpValueTableObjectClass();
                    comReleaser.ManageLifetime(valuetable);

                    buffer.in_features = featureClass;
                    buffer.out_feature_class = bufferResultFullName;
                    // A negative distance shrinks polygons inward. Example: tolerance 10 gives -5,
                    // so a strip 8 wide loses 5 from each side and vanishes, while a strip 12 wide
                    // keeps a core 2 wide.
                    buffer.buffer_distance_or_field = -WidthTolerence / 2;
                    buffer.line_end_type = "ROUND";
                    // FULL applies the buffer to the whole polygon rather than to one side of its
                    // boundary.
                    buffer.line_side = "FULL";
                    // With no dissolve, each input gets its own output row with its attributes, so
                    // the source id field survives into the buffer output.
                    buffer.dissolve_option = "NONE";
                    geoprocessor.Execute(buffer, null);

                    return geoprocessor.GetMessages(ref oMessages);
                }
                catch (Exception ex)
                {
                    string errorMsg = "错误消息：" + ex.Message + "处理消息：" + geoprocessor.GetMessages(ref oMessages);
                    throw new Exception("数据预处理第二步失败：" + errorMsg);
                }
            }
        }

        /// <summary>
        /// 多部件转化为单部件类
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        public string MultiToSingle(IFeatureClass featureClass, string resultFullName)
        {
            // Writes one row per polygon part to resultFullName and returns the tool messages;
            // Check counts these rows per source id.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Geoprocessor geoprocessor = new Geoprocessor();
                comReleaser.ManageLifetime(geoprocessor);

                geoprocessor.OverwriteOutput = true;
                object oMessages = null;
                try
                {
                    MultipartToSinglepart multipartToSinglepart = new MultipartToSinglepart();
                    comReleaser.ManageLifetime(multipartToSinglepart);
                    IGpValueTableObject valuetable = new GpValueTableObjectClass();
                    comReleaser.ManageLifetime(valuetable);

                    // Each part of a multipart buffer result becomes its own row that keeps its
                    // parent's attributes, including the source id.
                    multipartToSinglepart.in_features = featureClass;
                    multipartToSinglepart.out_feature_class = resultFullName;
                    geoprocessor.Execute(multipartToSinglepart, null);

                    return geoprocessor.GetMessages(ref oMessages);
                }
                catch (Exception ex)
                {
                    string errorMsg = "错误消息：" + ex.Message + "处理消息：" + geoprocessor.GetMessages(ref oMessages);
                    // Failures are rethrown as the third preprocessing step so that the message
                    // logged by Execute names the stage that failed.
                    throw new Exception("数据预处理第三步失败：" + errorMsg);
                }
            }
        }
    }
}
