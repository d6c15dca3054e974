/*
 * Runs a point-to-polygon spatial relation check for each rule by handing the work to an external
 * Python script and turning its printed output into check records. Execute opens the workspace and
 * the first dataset of the check and related objects, and accepts only a point/polygon pair in
 * either order. PointAreaCheck encodes the parameters as script arguments, runs the script and
 * passes its log lines to WritePythonResult. That method sorts the lines into check-layer OIDs,
 * related-layer OIDs and error text, then builds fault records. RecordCollection and
 * CurrentCheckRule are shared by all three steps and are cleared and written once per rule.
 */
using DRAMELIO.Check;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.PriorCheck;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DRAMELIO.Vector.PointAreaRelationGP
{
    //> 空间关系枚举参数
    [Flags]
    public enum enumPointAreaRelation
    {
        /// <summary>
        /// GetDisplay sends these Display names to the Python script instead of the bit values, so
        /// renaming one changes what the script receives.
        /// </summary>
        [Display(Name = "相交(不含边界)")]
        IntersectInner = 0x0001,

        [Display(Name = "相交(含边界)")]
        IntersectBoundary = 0x0002,

        [Display(Name = "相接")]
        Touches = 0x0004,

        [Display(Name = "相离")]
        Disjoint = 0x0008,

        [Display(Name = "不相交(相接或相离)")]
        NotCompleteContains = 0x0010
    }
    /// <summary>
    /// The parameter properties below, together with the inherited RecordCollection,
    /// CurrentCheckRule and CurrentCheckDataSource, are read by Execute and the helpers after
    /// ParseRuleParameter succeeds.
    /// </summary>
    [Operator("李明", "点面关系GP",
        "ab24611c-dd5f-49d0-bd10-1135cf73383a", "F01",
        "检查点面要素空间关系的合理性", Category = "要素关系")]
    [Version("李明", "20240125", "检查点面要素空间关系的合理性")]
    [Version("李明", "20240306", "修复筛选条件中存在空格导致的检查异常。")]
    public class PointAreaRelationGP : CheckOperator
    {
        /// <summary>
        /// Builds the script's positional argument list, runs the script and records its result.
        /// The two feature classes are passed in only so WritePythonResult can fetch features by
        /// the OIDs the script reports.
        /// </summary>
        void PointAreaCheck(string dbPath, string checkLayerName, string checkLayerWhere, string relatedLayerName, string relatedLayerWhere,
            double checkBuffer, enumPointAreaRelation relation, GeoObjectValue filterObject, double filterBuffer,
            IFeatureClass checkFeatureClass, IFeatureClass relatedFeatureClass)
        {
            // The relation goes to the script as its Display name text, not as the numeric flag
            // value.
            var relation_str = GetDisplay(relation);
            PythonGP gp = new PythonGP("", true);
            if (string.IsNullOrWhiteSpace(checkLayerWhere))
            {
                // The literal "None" stands for "no filter" in the script.
                checkLayerWhere = "None";
            }
            else
            {
                // Spaces are sent as "!?", and the script turns "!?" back into spaces.
                checkLayerWhere = checkLayerWhere.Replace(" ", "!?");
            }
            // The related-layer filter uses the same "None" and "!?" encoding as the check-layer
            // filter.
            if (string.IsNullOrWhiteSpace(relatedLayerWhere))
            {
                relatedLayerWhere = "None";
            } else
            {
                relatedLayerWhere = relatedLayerWhere.Replace(" ", "!?");
            }
            // Both buffer parameters default to -1, and negative values are sent as 0. For
            // example, -1 becomes the argument "0", so the script never receives a negative
            // distance.
            if (checkBuffer < 0)
            {
                checkBuffer = 0;
            }
            if (filterBuffer < 0)
            {
                filterBuffer = 0;
            }
            // Joins every filter dataset into "name:where" pairs separated by ";" with no trailing
            // separator. For example, A with no filter and B with "x = 1" give "A:None;B:x!?=!?1".
            string filter_pairs = "";
            int i = 0;
            foreach (var fli in filterObject.DatasetObjects)
            {
                i += 1;
                string v_format = "";
                if (string.IsNullOrWhiteSpace(fli.Wherecause))
                {
                    v_format = "None";
                }
                else
                {
                    v_format = fli.Wherecause.Replace(" ", "!?");
                }
                filter_pairs = filter_pairs + fli.Name + ":" + v_format;
                // The ";" goes after every pair except the one where the running counter equals
                // the dataset count, which is the last pair.
                if (filterObject.DatasetObjects.Count() != i)
                {
                    filter_pairs += ";";
                }
            }
            // If there are no filter datasets the loop adds nothing, so the script receives "None"
            // in this position as well.
            if (string.IsNullOrWhiteSpace(filter_pairs)) filter_pairs = "None";
            // Argument order is path, check layer, check where, related layer, related where,
            // relation display name, check buffer, filter pairs, filter buffer, result limit.
            // Each value is one argument, so a path with a space stays whole. For example, "db"
            // "L1" "None" "L2" "a!?=!?1" "相接" "0" "F1:None" "0" "500".
            var arg = new[] { dbPath, checkLayerName, checkLayerWhere, relatedLayerName, relatedLayerWhere, relation_str, checkBuffer.ToString(), filter_pairs, filterBuffer.ToString(), MaxAllowResultNum.ToString() };
            // WritePythonResult must run after ExcutePython because it reads the log lines
            // gathered while the script ran.
            var pfile = gp.GetPythonFile(fileName: "PointAreaRelation");
            gp.ExcutePython(pythonFile: pfile, parameters: arg);
            WritePythonResult(gp.LogMsg, checkFeatureClass, relatedFeatureClass);
        }
        /// <summary>
        /// Finds the enum member's field by its name through reflection and returns the Name of its
        /// Display attribute. For example, Touches returns "相接".
        /// </summary>
        private string GetDisplay(Enum e)
        {
            Type type = e.GetType();

            // 获取指定的字段（即具体的枚举项）
            FieldInfo fieldInfo = type.GetField(e.ToString());

            // 获取这个字段的DisplayAttribute属性
            DisplayAttribute attribute = fieldInfo.GetCustomAttributes(typeof(DisplayAttribute), true)[0] as DisplayAttribute;

            // 如果没有设置Display属性,返回枚举项的名称，否则返回Display的Name
            return attribute == null ? e.ToString() : attribute.Name;
        }
        /// <summary>
        /// Reads the script output as a small state machine. The three marker lines switch which
        /// list the following lines go into, and any other line is added to the current list.
        /// msgType starts at 3, so lines printed before any marker are treated as error text.
        /// </summary>
        private void WritePythonResult(List<string> resultMessages, IFeatureClass checkFeatureClass,
            IFeatureClass relatedFeatureClass)
        {
            var Fid_01 = new List<string>();
            var Fid_02 = new List<string>();
            var errMsg = new List<string>();
            int msgType = 3;
            foreach (var msg in resultMessages)
            {
                if (msg == "检查图层意见OID")
                {
                    msgType = 1;
                }
                else if (msg == "相关图层意见OID")
                {
                    msgType = 2;
                }
                else if (msg == "错误意见")
                {
                    msgType = 3;
                }
                else
                {
                    switch (msgType)
                    {
                        case 1:
                            Fid_01.Add(msg);
                            break;
                        case 2:
                            Fid_02.Add(msg);
                            break;
                        case 3:
                            errMsg.Add(msg);
                            break;
                    }
                }
            }
            // Error text takes priority. If the script printed any, no fault records are made from
            // the OID lists, and only one System record is written.
            if (errMsg.Count == 0)
            {
                // record_count is shared by both loops, so the cap covers check-layer and
                // related-layer records together. With a cap of 500 and 480 check-layer records
                // written, at most 20 related-layer records follow. A cap of 0 returns before any
                // record is written.
                int record_count = 0;
                foreach (var oid in Fid_01)
                {
                    if (record_count == MaxAllowResultNum)
                    {
                        return;
                    }
                    // An OID line that is not an integer, or an OID with no feature, throws here.
                    // The exception leaves PointAreaCheck and is turned into a System record by
                    // the catch in Execute.
                    int val_oid = Convert.ToInt32(oid);
                    var feature = checkFeatureClass.GetFeature(val_oid);
                    // 如果检查要素为面，且面积小于指定值，则跳过该要素
                    if (feature.Shape.GeometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                    {
                        IPolygon pol = feature.Shape as IPolygon;
                        IArea iarea = pol as IArea;
                        // Skipped polygons are released and do not count toward the cap. With the
                        // default MinAreaOrLength of -1, no polygon area is <= -1, so none are
                        // skipped.
                        if (iarea.Area <= MinAreaOrLength)
                        {
                            ComReleaser.ReleaseCOMObject(feature);
                            continue;
                        }
                    }
                    string desText;
                    // Only the Disjoint relation gets the "should be disjoint" wording. Every
                    // other relation reports that no matching related feature was found.
                    if (SpatialRelation == enumPointAreaRelation.Disjoint)
                    {
                        desText = "检查对象" + checkFeatureClass.GetName() + "中ID为" + oid +
                                  "的要素与相关对象" + relatedFeatureClass.GetName() + "的空间关系应是相离";

                    }
                    else
                    {
                        desText = "检查对象" + checkFeatureClass.GetName() + "中ID为" + oid +
                                  "的要素未在相关对象" + relatedFeatureClass.GetName() + "中找到相关要素";
                    }
                    // ShapeCopy is taken before the feature is released on the next lines, so the
                    // record keeps its own geometry.
                    var record = CheckRecord.Create(CurrentCheckDataSource,
                        CurrentCheckRule, enumRecordType.Fault, enumFaultType.Other,
                        desText, 1, feature.ShapeCopy);
                    RecordCollection.Add(record);
                    record_count += 1;
                    ComReleaser.ReleaseCOMObject(feature);
                }
                foreach (var oid in Fid_02)
                {
                    if (record_count == MaxAllowResultNum)
                    {
                        return;
                    }
                    int val_oid = Convert.ToInt32(oid);
                    // These OIDs belong to the related layer, so features come from
                    // relatedFeatureClass and the text is phrased from the related object's side.
                    var feature = relatedFeatureClass.GetFeature(val_oid);
                    // 如果检查要素为面，且面积小于指定值，则跳过该要素
                    if (feature.Shape.GeometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                    {
                        IPolygon pol = feature.Shape as IPolygon;
                        IArea iarea = pol as IArea;
                        if (iarea.Area <= MinAreaOrLength)
                        {
                            ComReleaser.ReleaseCOMObject(feature);
                            continue;
                        }
                    }
                    string desText = $"相关对象{relatedFeatureClass.GetName()}中ID为{val_oid}" +
                              $"的要素未在检查对象{checkFeatureClass.GetName()}中找到相关要素";
                    var record = CheckRecord.Create(CurrentCheckDataSource,
                        CurrentCheckRule, enumRecordType.Fault, enumFaultType.Other,
                        desText, 1, feature.ShapeCopy);
                    RecordCollection.Add(record);
                    record_count += 1;
                    ComReleaser.ReleaseCOMObject(feature);
                }
            }
            else
            {
                // Error lines are joined with no separator into one message.
                string errMsg_str = "";
                foreach (string s in errMsg)
                {
                    errMsg_str += s;
                }
                string desText = "python文件执行异常：" + errMsg_str + "。";
                var record = CheckRecord.Create(CurrentCheckDataSource,
                    CurrentCheckRule, enumRecordType.System, enumFaultType.Other,
                    desText, 1, null);
                RecordCollection.Add(record);
            }
        }
        #region//参数
        //-----------------------------------------
        //> 待检查的要素类
        [Parameter("检查对象", typeof(GeoObjectValue), "点面关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.Geography)]
        public GeoObjectValue CheckObject { get; set; }

        //> 相关图层对象

        [Parameter("相关对象", typeof(GeoObjectValue), "点面关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.Geography)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        /// The chosen value is passed to the script as its Display name. It also decides the
        /// wording of check-layer fault records.
        /// </summary>
        [Parameter("空间关系", typeof(enumPointAreaRelation), "点面关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Option, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(null)]
        public enumPointAreaRelation SpatialRelation { get; set; }

        /// <summary>
        /// Its enabled state is tied to SpatialRelation through the combined IntersectBoundary |
        /// Disjoint mask, which needs the enum's Flags bit values.
        /// </summary>
        [Parameter("检查缓冲值", typeof(double), "点面关系检查参数", "两个要素的距离小于此值时参与检测，缺省值为-1", enumParameterType.Option, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(-1d)]
        [ParameterEnable(false, "SpatialRelation", DRAMELIO.Vector.PointAreaRelationGP.enumPointAreaRelation.IntersectBoundary | DRAMELIO.Vector.PointAreaRelationGP.enumPointAreaRelation.Disjoint)]
        public double CheckBuffer { get; set; }

        /// <summary>
        /// Every dataset listed here is sent to the script in the filter pairs argument, not only
        /// the first one.
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "结果过滤参数", "过滤检查结果的要素集", enumParameterType.GeoObject, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, (enumDatasetType)14)]
        public GeoObjectValue FilterObject { get; set; }

        /// <summary>
        /// A negative value, including the default, is sent to the script as 0.
        /// </summary>
        [Parameter("过滤缓冲值", typeof(double), "结果过滤参数", "检查要素与过滤要素的距离小于此值时，将会被过滤掉，缺省值为-1", enumParameterType.Option, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1d)]
        public double FilterBuffer { get; set; }


        /// <summary>
        /// Used twice. It is sent to the script as the last argument, and it caps how many fault
        /// records WritePythonResult adds.
        /// </summary>
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Option, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { get; set; }

        /// <summary>
        /// Compared only against polygon area in WritePythonResult. Point features are never
        /// filtered by it.
        /// </summary>
        [Parameter("面积过滤", typeof(double), "结果输出限制参数", "当面积小于该值时，不再输出相关要素。仅当检查要素为面要素时有效", enumParameterType.Option, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(-1d)]
        public double MinAreaOrLength { get; set; }
        #endregion
        #region
        /// <summary>
        /// Validates only CheckObject through PriorCheckUtil and adds the resulting records to
        /// RecordCollection. RelatedObject and FilterObject are not checked here.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            //> 初始化错误信息
            var errCollection = new CheckRecordCollection();

            //> 检查数据集是否存在，要素类是否存在，要素类是否为同一几何类型，且几何类型是否正确，默认检查全部图层
            var checkResult = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource,
                CurrentCheckRule, ref errCollection, out var _, false);

            //> 输出检查意见信息
            RecordCollection.Add(errCollection);

            // errorMsg is always null. Failure details travel as records, and the caller sees only
            // the boolean.
            errorMsg = null;
            return checkResult;
        }
        /// <summary>
        /// Processes each rule on its own. Every path writes that rule's records through
        /// CheckRecordWriter before moving on.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (var rule in ruleCollection)
            {
                // Clearing at the start of each rule also clears records left by the error
                // branches below, which write but do not clear before continuing.
                RecordCollection.Clear();

                CurrentCheckRule = rule;

                Log(enumOperatorState.DoingCurrent, enumMessageType.Info, $"开始执行{rule.Name}...", 1);

                try
                {
                    //> 检查规则参数是否正确
                    if (!ParseRuleParameter(rule, out string ruleError))
                    {
                        var parserRuleError = $"规则参数解析失败，原因：{ruleError}。";
                        Log(enumOperatorState.Error, enumMessageType.Error, parserRuleError, 10);

                        //> 写入规则解析错误信息
                        var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.System, enumFaultType.Other, parserRuleError, 0, null);
                        RecordCollection.Add(errorRecord);

                        CheckRecordWriter.Write(RecordCollection);

                        RecordCollection.Clear();

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Info, $"完成{rule.Name}的执行。", 100);

                        continue;
                    }

                    //> 打开数据
                    using (var argUtil = new ComReleaser())
                    {
                        // The factory is chosen from checkDataSource's path, while PointAreaCheck
                        // passes CurrentCheckDataSource.FullPath to the script.
                        var wsFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);

                        var fws = wsFactory.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;
                        // If the workspace does not open as a feature workspace, the rule is
                        // skipped with no record and no completion log.
                        if (fws == null) { continue; }

                        // argUtil releases these COM objects when the using block ends, including
                        // when a continue leaves the block early.
                        argUtil.ManageLifetime(wsFactory);
                        argUtil.ManageLifetime(fws);

                        IFeatureClass fc1,fc2;
                        //> 打开图层
                        try
                        {
                            // Only the first dataset entry of CheckObject is opened and checked.
                            // The same holds for RelatedObject below.
                            fc1 = fws.OpenFeatureClass(CheckObject.DatasetObjects.First().Name);
                        }
                        catch
                        {
                            var msg = $"图层{CheckObject.DatasetObjects.First().Name}打开异常或图层缺失。";
                            var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.System, enumFaultType.Other, msg, 0, null);
                            RecordCollection.Add(errorRecord);
                            CheckRecordWriter.Write(RecordCollection);
                            Log(enumOperatorState.DoingCurrent, enumMessageType.Error, msg, 5);
                            // Leaving the rule here writes only the error record. The Pass record
                            // and completion log further down are never reached.
                            continue;
                        }
                        argUtil.ManageLifetime(fc1);

                        try
                        {
                            fc2 = fws.OpenFeatureClass(RelatedObject.DatasetObjects.First().Name);
                        }
                        catch (Exception)
                        {
                            var msg = $"图层{RelatedObject.DatasetObjects.First().Name}打开异常或图层缺失。";
                            var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.System, enumFaultType.Other, msg, 0, null);
                            RecordCollection.Add(errorRecord);
                            CheckRecordWriter.Write(RecordCollection);
                            Log(enumOperatorState.DoingCurrent, enumMessageType.Error, msg, 10);
                            continue;
                        }

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.DoingCurrent, enumMessageType.Info, $"开始检查{CheckObject.DatasetObjects.First().Name}的拓扑关系...", 15);

                        // 判断是否符合类型要求
                        if (!((fc1.ShapeType == esriGeometryType.esriGeometryPoint && fc2.ShapeType == esriGeometryType.esriGeometryPolygon) ||
                            (fc1.ShapeType == esriGeometryType.esriGeometryPolygon && fc2.ShapeType == esriGeometryType.esriGeometryPoint)))
                        {
                            var msg = $"不支持检查图层几何类型[{fc1.ShapeType}]和相关图层几何类型[{fc2.ShapeType}]的检查。";
                            var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.System, enumFaultType.Other, msg, 0, null);
                            RecordCollection.Add(errorRecord);
                            CheckRecordWriter.Write(RecordCollection);
                            Log(enumOperatorState.DoingCurrent, enumMessageType.Error, msg, 10);
                            continue;
                        }
                        else 
                        {      
                            // > 执行点面关系检查
                            PointAreaCheck(CurrentCheckDataSource.FullPath, CheckObject.DatasetObjects.First().Name,
                               CheckObject.DatasetObjects.First().Wherecause,
                               RelatedObject.DatasetObjects.First().Name,
                               RelatedObject.DatasetObjects.First().Wherecause, CheckBuffer, SpatialRelation,
                               FilterObject, FilterBuffer, fc1, fc2);
                        }
                        
                        //> 若无记录产生，则输出“没有错误”
                        if (RecordCollection.RecordCount == 0)
                        {
                            var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Pass, enumFaultType.Other, "没有错误。", 0, null);
                            RecordCollection.Add(record);
                        }

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.DoingCurrent, enumMessageType.Info, $"开始输出{RecordCollection.RecordCount}条检查意见。", 96);

                        //> 输出检查结果
                        this.CheckRecordWriter.Write(RecordCollection);

                        //> 清空检查结果
                        RecordCollection.Clear();

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Info, $"完成{rule.Name}的执行。", 100);
                    }
                }
                catch (Exception err)
                {
                    string infoStr = $"规则[{rule.Name}]执行异常:{err.Message}";
                    string logString = $"规则[{rule.Name}]执行异常:{err.Message}, 位置:{err.StackTrace}";

                    var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.System, enumFaultType.Other, infoStr, 0, null);
                    RecordCollection.Add(errorRecord);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.DoingCurrent, enumMessageType.Error, logString, 100);

                    this.CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Info, $"完成{rule.Name}的执行。", 100);

                    continue;
                }
            }
        }
        #endregion
    }
}
