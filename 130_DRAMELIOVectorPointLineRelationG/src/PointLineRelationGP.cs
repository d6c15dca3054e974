/*
 * Runs a point-to-line spatial relation check for each rule by handing the rule's parameters to an
 * external Python script and turning the script's output lines into check records. Execute opens
 * the workspace and both feature classes. PointLineCheck then encodes the parameters into a
 * fixed-order argument array and runs the script. WritePythonResult parses the script's messages
 * and builds error records with geometry, then deletes the temporary feature classes
 * "checkPointFC" and "relatedPointFC" from the workspace. RecordCollection is shared state: it is
 * cleared at the start of each rule and written through CheckRecordWriter before the next rule
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DRAMELIO.Check;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.PriorCheck;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using System.IO;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.PointLineRelationGP
{
    /// <summary>
    /// 检查点线要素关系。
    /// </summary>
    [Operator("张明", "点线关系GP", "00ebc2f1-0575-43ab-addc-ce0884efc6f9", "F01", "检查点线要素空间关系的合理性", Category = "要素关系")]
    [Version("张明", "20240125", "新增检查点线要素空间关系的合理性功能")]
    [Version("张明", "20240306", "修复筛选条件中存在空格导致的检查异常和临时文件未成功删除情况。")]
    [Version("张明", "20240307", "点与节点对应时，报出信息逻辑调整为报出不符合要素和要素的不符合节点的位置。")]
    public class PointLineRelationGP : CheckOperator
    {
        /// <summary>
        /// 待检查的对象（图层）
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "点线关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.Point | enumDatasetType.Polyline)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 相关的对象（图层）
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "点线关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.Point | enumDatasetType.Polyline)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        ///  检查对象与相关对象的空间关系
        /// </summary>
        [Parameter("空间关系", typeof(enumPointLineRelation), "点线关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(null)]
        public enumPointLineRelation SpatialRelation { get; set; }

        /// <summary>
        /// 检查缓冲值
        /// </summary>
        [Parameter("检查缓冲值", typeof(double), "点线关系检查参数", "将检查要素按照此值进行缓冲。缺省值为-1.0，表示按照拓扑容忍精度检查", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(-1.0)]
        public double CheckBuffer { get; set; }

        /// <summary>
        /// 判断点要素是否与相关要素必须对应相关线要素的节点
        /// </summary>
        [Parameter("点与线节点是否对应", typeof(bool), "点与线节点对应参数", "确认每个点要素是否必须对应线要素的节点", enumParameterType.Default, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        [ParameterEnable(false, "SpatialRelation", enumPointLineRelation.Overlap)]
        public bool PointCorresponding { get; set; }

        /// <summary>
        /// 节点范围
        /// </summary>
        [Parameter("节点范围", typeof(enumLineNodeType), "点与线节点对应参数", "节点范围", enumParameterType.Default, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(enumLineNodeType.VertexNodes)]
        [ParameterEnable(false, "PointCorresponding", true)]
        public enumLineNodeType LineNodeType { get; set; }

        /// <summary>
        /// 检查与节点对应关系
        /// </summary>
        [Parameter("点与节点对应关系", typeof(enumPointLineCorrespondenceType), "点与线节点对应参数", "点与节点对应关系", enumParameterType.Default, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterDefaultValue(enumPointLineCorrespondenceType.BeIncludedCorrespondence)]
        [ParameterEnable(false, "PointCorresponding", true)]
        public enumPointLineCorrespondenceType PointLineCorrespondenceType { get; set; }

        /// <summary>
        /// 过滤对象
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "结果过滤参数", "过滤检查结果的要素集", enumParameterType.GeoObject, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.Point | enumDatasetType.Polygon | enumDatasetType.Polyline)]
        public GeoObjectValue FilterObject { get; set; }

        /// <summary>
        /// 过滤缓冲值
        /// </summary>
        [Parameter("过滤缓冲值", typeof(double), "结果过滤参数", "检查要素与过滤要素的距离小于此值时，将会被过滤掉。缺省值为-1.0，表示按照拓扑容忍精度检查", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(-1.0)]
        public double FilterBuffer { get; set; }

        /// <summary>
        /// 结果输出限制条数
        /// </summary>
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Default, CategoryDisplayOrder = 4, DisplayOrder = 2)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { get; set; }

        /// <summary>
        /// 此值用于过滤检查线对象长度
        /// 大于该值的线进行检查，小于该值的线过滤掉
        /// </summary>
        [Parameter("长度过滤", typeof(double), "结果输出限制参数", "当长度小于该值时，不再输出相关要素。仅当检查要素为线要素时有效", enumParameterType.Default, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        [ParameterDefaultValue(-1.0)]
        public double MinAreaOrLength { get; set; }

        /// <summary>
        /// Turns the parameters into the string arguments the script expects, runs it, and passes
        /// its collected messages to WritePythonResult. The workspace and both feature classes are
        /// passed through so that results can be resolved to features and geometries.
        /// </summary>
        private void PointLineCheck(string dbPath, string checkLayerName, string checkLayerWhere, string relatedLayerName, string relatedLayerWhere, double checkBuffer, enumPointLineRelation relation, enumLineNodeType nodeType, enumPointLineCorrespondenceType condition, GeoObjectValue filterObject, double filterBuffer, IFeatureClass checkFeatureClass, IFeatureClass relatedFeatureClass, IFeatureWorkspace featureWorkspace)
        {
            // Enum values travel as their Display names, not as numbers; for example, Overlap is
            // sent as "重叠" and Disjoint as "相离".
            var relationString = GetDisplay(relation);
            var nodeTypeString = GetDisplay(nodeType);
            var conditionString = GetDisplay(condition);
            // The PythonGP instance gathers the script's output in LogMsg, which is read once the
            // script has run.
            var python = new PythonGP("", true);
            if (string.IsNullOrWhiteSpace(checkLayerWhere))
            {
                checkLayerWhere = "None";
            }
            else
            {
                // Spaces are sent as "!?", and the script turns "!?" back into spaces. Blank
                // clauses become the literal "None", which the script reads as no clause.
                checkLayerWhere = checkLayerWhere.Replace(" ", "!?");
            }
            // The related layer's clause uses the same "None" and space encoding as the check
            // layer's clause.
            if (string.IsNullOrWhiteSpace(relatedLayerWhere))
            {
                relatedLayerWhere = "None";
            }
            else
            {
                relatedLayerWhere = relatedLayerWhere.Replace(" ", "!?");
            }
            //非检查点与节点对应的赋为"None"
            if (!this.PointCorresponding)
            {
                // When the node check is off, both node slots hold "None" whatever LineNodeType
                // and PointLineCorrespondenceType are set to, so those values never reach the
                // script.
                nodeTypeString = "None";
                conditionString = "None";
            }
            //当缓冲值小于0时，认为是0
            if (checkBuffer < 0)
            {
                // Any negative buffer, including the default -1.0, is sent as 0.
                checkBuffer = 0;
            }
            if (filterBuffer < 0)
            {
                filterBuffer = 0;
            }
            // Filter datasets are packed into one argument as "Name:clause" pairs joined by ";".
            // For example, Roads with "TYPE = 1" followed by Rivers with no clause becomes
            // "Roads:TYPE!?=!?1;Rivers:None".
            string filterStr = "";
            int filterIndex = 0;
            foreach (var item in filterObject.DatasetObjects)
            {
                filterIndex++;
                string tempWhere = "";
                if (string.IsNullOrWhiteSpace(item.Wherecause))
                {
                    tempWhere = "None";
                }
                else
                {
                    tempWhere = item.Wherecause.Replace(" ", "!?");
                }
                filterStr += item.Name + ":" + tempWhere;
                // The separator goes after every pair except the last. Count() is evaluated again
                // on each pass and compared with the running one-based index.
                if (filterObject.DatasetObjects.Count() != filterIndex)
                {
                    filterStr += ";";
                }
            }
            // No filter datasets leaves the string empty, so it falls back to "None", which the
            // script reads as no filter.
            if (string.IsNullOrWhiteSpace(filterStr))
                filterStr = "None";
            // The script gets each value as one argument, and the order of the values here is its
            // contract. With no filters, no node check and default buffers, a call could look like
            // "D:\a.gdb" "CheckFc" "None" "RelFc" "CODE=!?1" "重叠" "None" "None" "0" "None" "0" "500".
            // Every slot always holds a value, either a real one or "None", and a path with a
            // space stays one argument, so positions never shift.
            string[] param = { dbPath, checkLayerName, checkLayerWhere, relatedLayerName, relatedLayerWhere, relationString, nodeTypeString, conditionString, checkBuffer.ToString(), filterStr, filterBuffer.ToString(), MaxAllowResultNum.ToString() };
               
            // The script is located by its base name, then run with the argument array.
            string strFileName = python.GetPythonFile("PointLineRelation");
            python.ExcutePython(strFileName, param);
            // The results are read through the same workspace, which is where the temporary
            // "checkPointFC" and "relatedPointFC" classes are opened and deleted.
            WritePythonResult(python.LogMsg, checkFeatureClass, relatedFeatureClass, featureWorkspace);
            
        }

        /// <summary>
        /// Maps an enum value to the string sent to the script. A zero value, which none of these
        /// enums name, returns "None". Otherwise it returns the Name of the member's
        /// DisplayAttribute, or the member name when no attribute array comes back.
        /// </summary>
        private String GetDisplay(Enum e)
        {
            // A value with no named member formats as its number, so zero shows up here as "0".
            if (e.ToString() == "0")
            {
                return "None";
            }
            Type en = e.GetType();

            // The field is looked up by member name through reflection so that its attributes can
            // be read.
            System.Reflection.FieldInfo fd = en.GetField(e.ToString());

            DisplayAttribute[] attrs = fd.GetCustomAttributes(typeof(DisplayAttribute), true) as DisplayAttribute[];

            if (attrs == null)
                return e.ToString();

            return attrs[0].Name;
        }

        /// <summary>
        /// Sorts the script's messages into three lists using header lines as section markers. With
        /// no error lines, it creates one error record per reported feature. With error lines, it
        /// creates a single abnormity record. Either way, it deletes the temporary feature classes.
        /// </summary>
        private void WritePythonResult(List<string> resultMessages, IFeatureClass checkFeatureClass, IFeatureClass relatedFeatureClass, IFeatureWorkspace featureWorkspace)
        {
            List<string> errIDsCheckFC = new List<string>();
            List<string> errIDsRelatedFC = new List<string>();
            List<string> errMsg = new List<string>();
            // Status starts at 3, so any line that comes before the first header counts as an
            // error message and sends the run down the failure branch.
            int status = 3;
            
            //判断python文件执行是否异常，整理python返回的结果。
            foreach (var item in resultMessages)
            {
                // Header lines only switch the current section and are never stored themselves.
                if (item == "检查图层意见OID")
                    status = 1;
                else if (item == "相关图层意见OID")
                    status = 2;
                else if (item == "错误意见")
                    status = 3;
                else
                {
                    switch (status)
                    {
                        case 1:
                            // A duplicate entry is dropped, so a feature that is reported twice
                            // yields only one record.
                            if (!errIDsCheckFC.Contains(item))
                                errIDsCheckFC.Add(item);
                            break;
                        case 2:
                            if (!errIDsRelatedFC.Contains(item))
                                errIDsRelatedFC.Add(item);
                            break;
                        case 3:
                            // Error lines are kept in order, and duplicates are kept as well.
                            errMsg.Add(item);
                            break;
                    }
                }
            }
            // Success is judged only by the absence of error lines. Both ID lists may be empty, in
            // which case no records are added and Execute later writes a pass record.
            if (errMsg.Count == 0)//如果出错列表中的个数为0，则认为python文件正常执行
            {
                //以写数据库的方式输出检查结果
                IFeatureClass checkPointFC, relatedPointFC;
                // A temporary class that is missing or fails to open is left null. It is only read
                // for entries with two parts, and it is only deleted when it opened.
                try
                {
                    checkPointFC = featureWorkspace.OpenFeatureClass("checkPointFC");

                }
                catch (Exception)
                {
                    checkPointFC = null;
                }
                try
                {
                    relatedPointFC = featureWorkspace.OpenFeatureClass("relatedPointFC");
                }
                catch
                {
                    relatedPointFC = null;

                }
                // resultCount is shared by both loops, so MaxAllowResultNum caps the total. With
                // the default of 500 and 600 distinct check-layer entries, the related-layer loop
                // is never reached. A cap of 0 yields no records, and a negative cap never
                // matches, so no limit applies.
                int resultCount = 0;
                foreach (var item in errIDsCheckFC)
                {
                    if (resultCount == MaxAllowResultNum)
                    {
                        break;
                    }
                    // An entry is either "oid" or "oid,subID". For example, "12,3" reports ID 12
                    // in the message but takes its geometry from feature 3 of "checkPointFC",
                    // while "12" takes feature 12 of the check layer directly.
                    string[] temp = item.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    string errMessage;
                    IFeature errFeature; ;
                    if (temp.Length > 1)
                    {
                        // Convert.ToInt32 throws on text that is not a number, and that exception
                        // ends the rule in Execute's catch.
                        int oid = Convert.ToInt32(temp[0]);
                        int subID = Convert.ToInt32(temp[1]);
                        // With two parts, the geometry comes from the temporary class and not from
                        // the check layer.
                        errFeature = checkPointFC.GetFeature(subID);
                        if (errFeature.Shape.GeometryType==esriGeometryType.esriGeometryPolyline)
                        {
                            IPolyline polyline = errFeature.Shape as IPolyline;
                            //当线要素长度小于MinAreaOrLength时，不输出相关要素
                            if (polyline.Length <= MinAreaOrLength)
                            {
                                // A skipped feature is released here because the release at the
                                // bottom of the loop is bypassed. Skipped features do not count
                                // toward the cap. With the default of -1.0 no line is skipped,
                                // since a polyline's length is never negative.
                                ComReleaser.ReleaseCOMObject(errFeature);
                                continue;
                            }
                        }
                        // The message text depends on the configured relation. Disjoint says the
                        // feature should be apart from the related layer, and any other relation
                        // says no related feature was found.
                        if (SpatialRelation == enumPointLineRelation.Disjoint)
                        {
                            errMessage = String.Format("检查对象{0}中ID为{1}的要素与相关对象{2}的空间关系应是相离", checkFeatureClass.GetName(), oid, relatedFeatureClass.GetName());
                        }
                        else
                        {
                            errMessage = String.Format("检查对象{0}中ID为{1}的要素未在相关对象{2}中找到相关要素", checkFeatureClass.GetName(), oid, relatedFeatureClass.GetName());
                        }

                    }
                    else
                    {
                        int oid = Convert.ToInt32(item);
                        // A single value is an OID in the check layer itself.
                        errFeature = checkFeatureClass.GetFeature(oid);
                        if (errFeature.Shape.GeometryType == esriGeometryType.esriGeometryPolyline)
                        {
                            IPolyline polyline = errFeature.Shape as IPolyline;
                            //当线要素长度小于MinAreaOrLength时，不输出相关要素
                            if (polyline.Length <= MinAreaOrLength)
                            {
                                ComReleaser.ReleaseCOMObject(errFeature);
                                continue;
                            }
                        }
                        if (SpatialRelation == enumPointLineRelation.Disjoint)
                        {
                            errMessage = "检查对象" + checkFeatureClass.GetName() + "中ID为" + item + "的要素与相关对象" + relatedFeatureClass.GetName() + "的空间关系应是相离";
                        }
                        else
                        {
                            errMessage = "检查对象" + checkFeatureClass.GetName() + "中ID为" + item + "的要素未在相关对象" + relatedFeatureClass.GetName() + "中找到相关要素";
                        }

                    }
                    // ShapeCopy is taken before the feature is released, so the record keeps its
                    // own geometry. Each record carries a count of 1.
                    var cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.NoFault, errMessage, 1, errFeature.ShapeCopy);
                    this.RecordCollection.Add(cr);
                    resultCount++;
                    ComReleaser.ReleaseCOMObject(errFeature);
                }
                // The related-layer entries follow the same entry format and length filter. They
                // continue the shared count, so they get only the room that the check-layer
                // entries left under the cap.
                foreach (var item in errIDsRelatedFC)
                {
                    if (resultCount == MaxAllowResultNum)
                    {
                        break;
                    }
                    string[] temp = item.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    string errMessage;
                    IFeature errFeature; ;
                    if (temp.Length > 1)
                    {
                        int oid = Convert.ToInt32(temp[0]);
                        int subID = Convert.ToInt32(temp[1]);
                        // Two-part related entries take their geometry from the temporary
                        // "relatedPointFC" class.
                        errFeature = relatedPointFC.GetFeature(subID);
                        if (errFeature.Shape.GeometryType == esriGeometryType.esriGeometryPolyline)
                        {
                            IPolyline polyline = errFeature.Shape as IPolyline;
                            //当线要素长度小于MinAreaOrLength时，不输出相关要素
                            if (polyline.Length <= MinAreaOrLength)
                            {
                                ComReleaser.ReleaseCOMObject(errFeature);
                                continue;
                            }
                        }
                        // Related-layer messages read the same for both relations.
                        errMessage = String.Format("相关对象{0}中ID为{1}的要素未在检查对象{2}中找到相关要素", relatedFeatureClass.GetName(), oid, checkFeatureClass.GetName());
                    }
                    else
                    {
                        int oid = Convert.ToInt32(item);
                        errFeature = relatedFeatureClass.GetFeature(oid);
                        if (errFeature.Shape.GeometryType == esriGeometryType.esriGeometryPolyline)
                        {
                            IPolyline polyline = errFeature.Shape as IPolyline;
                            //当线要素长度小于MinAreaOrLength时，不输出相关要素
                            if (polyline.Length <= MinAreaOrLength)
                            {
                                ComReleaser.ReleaseCOMObject(errFeature);
                                continue;
                            }
                        }
                        errMessage = String.Format("相关对象{0}中ID为{1}的要素未在检查对象{2}中找到相关要素", relatedFeatureClass.GetName(), oid, checkFeatureClass.GetName());

                    }
                    var cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.NoFault, errMessage, 1, errFeature.ShapeCopy);
                    this.RecordCollection.Add(cr);
                    resultCount++;
                    ComReleaser.ReleaseCOMObject(errFeature);
                }
                //删除写入的临时数据库
                if (checkPointFC != null)
                {
                    IDataset pDataset = (IDataset)checkPointFC;
                    pDataset.Delete();
                    ComReleaser.ReleaseCOMObject(checkPointFC);
                }
                if (relatedPointFC != null)
                {
                    IDataset pDataset = (IDataset)relatedPointFC;
                    pDataset.Delete();
                    ComReleaser.ReleaseCOMObject(relatedPointFC);
                }

            }
            else//python文件执行异常
            {
                // The failure path also opens and deletes the temporary classes, so whatever the
                // script managed to write does not stay in the workspace.
                IFeatureClass checkPointFC, relatedPointFC;
                try
                {
                    checkPointFC = featureWorkspace.OpenFeatureClass("checkPointFC");

                }
                catch (Exception)
                {
                    checkPointFC = null;
                }
                try
                {
                    relatedPointFC = featureWorkspace.OpenFeatureClass("relatedPointFC");
                }
                catch
                {
                    relatedPointFC = null;

                }

                if (checkPointFC != null)
                {
                    IDataset pDataset = (IDataset)checkPointFC;
                    pDataset.Delete();
                    ComReleaser.ReleaseCOMObject(checkPointFC);
                }
                if (relatedPointFC != null)
                {
                    IDataset pDataset = (IDataset)relatedPointFC;
                    pDataset.Delete();
                    ComReleaser.ReleaseCOMObject(relatedPointFC);
                }
                // The error lines are joined with no separator between them.
                string strErrMessage = "";
                foreach (var item in errMsg)
                {
                    strErrMessage += item;
                }
                string errMessage = "python文件执行异常：" + strErrMessage + "。";
                // A script failure produces one abnormity record with no geometry in place of any
                // per-feature errors.
                var cr = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Abnormity, enumFaultType.NoFault, errMessage, 1, null);
                this.RecordCollection.Add(cr);
            }
        }

        /// <summary>
        /// 是否支持检查规则的可用性判断
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Only CheckObject is validated, against the current data source. The checkRule and
            // checkDataSources arguments are not read, and errorMsg is always null.
            var records = new CheckRecordCollection();
            bool bSucceed;
            GeoObjectValue goValue;
            bSucceed = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, this.CheckObject,
                    CurrentCheckDataSource, CurrentCheckRule, ref records, out goValue, false);
            // Validation records are added to RecordCollection whether or not the check succeeds.
            this.RecordCollection.Add(records);
            errorMsg = null;
            return bSucceed;
        }

        /// <summary>
        /// 执行规则检查
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule runs on its own. Its results are written and cleared before the next rule
            // starts, and an exception in one rule does not stop the loop.
            foreach (var rule in ruleCollection)
            {
                //清空结果
                RecordCollection.Clear();

                //设置当前规则
                CurrentCheckRule = rule;
                //记录开始日志
                Log(enumOperatorState.Running, enumMessageType.Info, "开始执行" + rule.Name + "...", 1);

                try
                {
                    string errorMsg;
                    // On a parameter parse failure, the rule gets an abnormity record, a write,
                    // and a finish log, and then the loop moves on to the next rule.
                    if (!ParseRuleParameter(rule, out errorMsg))
                    {
                        //规则参数解析错误，则跳过该规则检查
                        string errMsg = "规则参数解析失败，原因：" + errorMsg + "。";

                        Log(enumOperatorState.Exception, enumMessageType.Exception, errMsg, 10);
                        var cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Abnormity, enumFaultType.NoFault, errMsg, 0, null);
                        this.RecordCollection.Add(cr);

                        //写入检查结果
                        CheckRecordWriter.Write(this.RecordCollection);
                        //清空结果
                        RecordCollection.Clear();

                        //记录完成日志
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Finished, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                        //继续检查下一条规则
                        continue;
                    }

                    // The ComReleaser frees the objects it manages when the using block exits, and
                    // that includes exits through continue.
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        IWorkspaceFactory factory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IFeatureWorkspace lfws = factory.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;
                        // A workspace that does not open as a feature workspace skips the rule
                        // without producing a record or a log entry.
                        if (lfws == null)
                        {
                            continue;
                        }

                        comReleaser.ManageLifetime(factory);
                        comReleaser.ManageLifetime(lfws);
                        IFeatureClass checkFeatureClass, relatedFeatureClass;
                        try
                        {
                            // Only the first dataset object of CheckObject is used, and the same
                            // holds for RelatedObject.
                            checkFeatureClass = lfws.OpenFeatureClass(CheckObject.DatasetObjects.First().Name);
                        }
                       catch
                        {
                            // The failure record is written, but RecordCollection is not cleared
                            // here. The next rule's iteration clears it at its start.
                            string tempStr = "图层" + CheckObject.DatasetObjects.First().Name + "打开异常或图层缺失。";
                            var cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Abnormity, enumFaultType.NoFault, tempStr, 0, null);
                            this.RecordCollection.Add(cr);
                            CheckRecordWriter.Write(this.RecordCollection);
                            Log(enumOperatorState.Running, enumMessageType.Exception, tempStr, 5);
                            continue;
                        }
                        comReleaser.ManageLifetime(checkFeatureClass);
                        try
                        {
                            relatedFeatureClass = lfws.OpenFeatureClass(RelatedObject.DatasetObjects.First().Name);
                        }
                        catch (Exception)
                        {
                            string tempStr = "图层" + RelatedObject.DatasetObjects.First().Name + "打开异常或图层缺失。";
                            var cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Abnormity, enumFaultType.NoFault, tempStr, 0, null);
                            this.RecordCollection.Add(cr);
                            CheckRecordWriter.Write(this.RecordCollection);
                            Log(enumOperatorState.Running, enumMessageType.Exception, tempStr, 10);
                            continue;
                        }

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, "开始检查" + CheckObject.DatasetObjects.First().Name + "的拓扑关系...", 15);
                        // The name and clause of the first dataset of each object go to the
                        // script, and the opened classes and workspace are used for reading the
                        // results.
                        PointLineCheck(CurrentCheckDataSource.FullPath, CheckObject.DatasetObjects.First().Name, CheckObject.DatasetObjects.First().Wherecause, RelatedObject.DatasetObjects.First().Name, RelatedObject.DatasetObjects.First().Wherecause, CheckBuffer, SpatialRelation, LineNodeType, PointLineCorrespondenceType, FilterObject, FilterBuffer, checkFeatureClass, relatedFeatureClass, lfws);
                        // A rule that produced no records at all gets a single pass record.
                        if (this.RecordCollection.RecordCount == 0)
                        {
                            var cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Pass, enumFaultType.NoFault, "没有错误。", 0, null);
                            this.RecordCollection.Add(cr);
                        }
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, string.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);

                        //写入检查结果
                        CheckRecordWriter.Write(this.RecordCollection);
                        //清空结果
                        RecordCollection.Clear();

                        //记录完成日志
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Finished, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // The record carries only the exception message, while the log entry also
                    // includes the stack trace.
                    string InfoMsg = "规则[" + rule.Name + "]执行异常:" + ex.Message;
                    string errMsg = "规则[" + rule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;

                    var cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Abnormity, enumFaultType.NoFault, InfoMsg, 0, null);
                    this.RecordCollection.Add(cr);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Exception, errMsg, 100);

                    //写入检查结果
                    CheckRecordWriter.Write(this.RecordCollection);
                    //清空结果
                    RecordCollection.Clear();

                    //记录完成日志
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Finished, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                }
            }
        }

    }
    /// <summary>
    /// 检查对象的空间关系
    /// </summary>
    public enum enumPointLineRelation
    {
        /// <summary>
        /// 重叠
        /// </summary>
        [Display(Name = "重叠")]
        Overlap = 1,

        /// <summary>
        /// 相离
        /// </summary>
        [Display(Name = "相离")]
        Disjoint = 2
    }
    /// <summary>
    /// 检查点与线的节点的对应关系
    /// </summary>
    public enum enumPointLineCorrespondenceType
    {
        /// <summary>
        /// 一一对应
        /// </summary>
        [Display(Name = "一一对应")]
        FullyCorrespondence = 1,

        /// <summary>
        /// 被包含关系，点与被检查的线节点对应。符合“检查要素+空间关系+相关要素”时，还必须要满足检查图层的节点上存在要素
        /// </summary>
        [Display(Name = "被包含对应")]
        BeIncludedCorrespondence = 2,

        /// <summary>
        /// 包含关系，当相关图层中存在点要素时，点要素必须落在被检查图层的节点位置
        /// </summary>
        [Display(Name = "包含对应")]
        ContainCorrespondence = 4
    }

    /// <summary>
    /// 哪些节点要争取要素
    /// </summary>
    public enum enumLineNodeType
    {
        /// <summary>
        /// 全部节点
        /// </summary>
        [Display(Name = "全部节点")]
        AllNodes = 1,
        /// <summary>
        /// 内部节点
        /// </summary>
        [Display(Name = "内部节点")]
        VertexNodes = 2,
        /// <summary>
        /// 端点
        /// </summary>
        [Display(Name = "端点")]
        EndNodes = 4
    }
}
