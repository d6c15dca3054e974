/*
 * Runs a point-to-point spatial relationship check as a check operator. For each rule it parses
 * the rule's parameters and opens the check and related point feature classes from the data
 * source's workspace. It then passes layer names, filters, buffers and the chosen relation to an
 * external Python script through PythonGP. The script's output lines are sorted into object IDs of
 * failing check features, object IDs of failing related features, and error text, and each is
 * turned into a check record. Records collect in the shared RecordCollection, which is cleared at
 * the start of each rule and written through CheckRecordWriter, so each rule's results are written
 * separately.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using DRAMELIO.Check.GP;

namespace DRAMELIO.Vector.PointPointRelationGP
{
    /// <summary>
    /// The operator metadata registers this check by its ID and category. The properties below are
    /// filled from the rule by ParseRuleParameter before Execute reads them.
    /// </summary>
    [Operator("李明", "点点关系GP", "e70915b1-2236-49a7-841a-c12395ca6d5c", "F01", "/", Remark = "检查点点要素之间的关系", Category = "要素关系")]
    [Version("李明", "20240125", "新增点点要素关系GP检查功能。")]
    [Version("李明", "20240306", "修复筛选条件中存在空格导致的检查异常。")]
    public class PointPointRelationGP : CheckOperator
    {
        #region Properties

        /// <summary>
        /// 检查对象
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "点点关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.ESRI_FeatureClass_Point)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 相关对象
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "点点关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.ESRI_FeatureClass_Point)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        /// 空间关系
        /// </summary>
        [Parameter("空间关系", typeof(enumPointPointRelation), "点点关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(null)]
        public enumPointPointRelation SpatialRelation { get; set; }

        /// <summary>
        /// 点点对应关系
        /// </summary>
        [Parameter("点点对应关系", typeof(enumPointPointConstraintCondition), "点点关系检查参数", "点点对应关系", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(null)]
        [ParameterEnable(false, "SpatialRelation", enumPointPointRelation.Overlap)]
        public enumPointPointConstraintCondition ConstraintCondition { get; set; }

        /// <summary>
        /// 检查缓冲值
        /// </summary>
        [Parameter("检查缓冲值", typeof(Double), "点点关系检查参数", "两个要素的距离小于此值时参与检测，缺省值为-1。当两个图层的容差值不一致时，可以为该参数赋予一个比最大容差稍大点的值", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(-1d)]
        public double CheckBuffer { get; set; }

        /// <summary>
        /// 过滤对象
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "结果过滤参数", "过滤检查结果的要素集", enumParameterType.GeoObject, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.ESRI_FeatureDataset)]
        public GeoObjectValue FilterObject { get; set; }

        /// <summary>
        /// 过滤缓冲值
        /// </summary>
        [Parameter("过滤缓冲值", typeof(Double), "结果过滤参数", "检查要素与过滤要素的距离小于此值时，将会被过滤掉，缺省值为-1", enumParameterType.Default, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1d)]
        public double FilterBuffer { get; set; }

        /// <summary>
        /// 结果限制条数
        /// </summary>
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// 检查检查规则的合法性。
        /// </summary>
        /// <param name="checkRule">检查规则。</param>
        /// <param name="checkDataSources">数据源集合。</param>
        /// <param name="errorMsg">错误信息。</param>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            var records = new CheckRecordCollection();
            GeoObjectValue checkedValue;
            // Validation runs on CheckObject only, against the operator's current data source and
            // rule state. Any prior-check records are appended to the shared RecordCollection. The
            // returned flag is the only outcome, since errorMsg is always null.
            var flag = PriorCheckUtil.CheckGeoObjectValueWithRecords(this.CurrentCheckDataSource.FullPath, this.CheckObject, this.CurrentCheckDataSource, this.CurrentCheckRule, ref records, out checkedValue, false);
            this.RecordCollection.Add(records);
            errorMsg = null;
            return flag;
        }

        /// <summary>
        /// 执行检查操作。
        /// </summary>
        /// <param name="checkDataSource">数据源。</param>
        /// <param name="allCheckDataSources">数据源集合。</param>
        /// <param name="ruleCollection">规则集合。</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule is handled on its own inside a try block, so an exception in one rule is
            // logged and recorded, and the loop goes on to the next rule.
            foreach (var checkRule in ruleCollection)
            {
                // Clearing here drops records left over from the previous rule, such as those from
                // the layer-open failure paths, which write without clearing.
                RecordCollection.Clear();
                // CurrentCheckRule must be set before any record is created, because every
                // CheckRecord.Create call and the logging overloads read it.
                CurrentCheckRule = checkRule;

                // The trailing number rises over a rule's run, from 1 here to 100 when the rule
                // completes.
                Log(enumOperatorState.Running, enumMessageType.Info, "开始执行" + checkRule.Name + "...", 1);

                try
                {
                    #region 规则参数解析

                    string matchMessage;

                    // On a parse failure, a system record carrying the reason is written and a
                    // completion log is emitted before moving to the next rule, so the properties
                    // are never used with unparsed values.
                    if (!ParseRuleParameter(checkRule, out matchMessage))
                    {
                        string message = "规则参数解析失败，原因：" + matchMessage + "。";
                        Log(enumOperatorState.Error, enumMessageType.Error, message, 10);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Execute, enumFaultType.System, message, 0, null);
                        RecordCollection.Add(record);

                        //写入日志
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Info, "完成" + checkRule.Name + "的执行。", 100);
                        continue;
                    }

                    #endregion

                    // Objects registered with the ComReleaser are released when this block ends,
                    // including when a continue leaves it early.
                    using (var rm = new ComReleaser())
                    {
                        var factory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        var workspace = factory.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;
                        if (workspace == null)
                        {
                            continue;
                        }

                        // Registration happens only after the null check, so only a workspace that
                        // opened as a feature workspace is managed here.
                        rm.ManageLifetime(factory);
                        rm.ManageLifetime(workspace);

                        #region 打开图层

                        IFeatureClass checkFeatureClass;
                        IFeatureClass relatedFeatureClass;
                        try
                        {
                            // Only the first dataset object of CheckObject is opened and checked;
                            // any further entries are not read anywhere in this method.
                            checkFeatureClass = workspace.OpenFeatureClass(CheckObject.DatasetObjects.First().Name);
                        }
                        catch
                        {
                            string info1 = "图层" + CheckObject.DatasetObjects.First().Name + "打开异常或图层缺失。";
                            var record1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Execute, enumFaultType.System, info1, 0, null);
                            RecordCollection.Add(record1);
                            Log(enumOperatorState.Running, enumMessageType.Error, info1, 5);
                            CheckRecordWriter.Write(RecordCollection);
                            // On an open failure, one system record is written and the rule is
                            // skipped. The collection is not cleared here; the Clear at the start
                            // of the next rule handles that.
                            continue;
                        }

                        rm.ManageLifetime(checkFeatureClass);

                        try
                        {
                            // The related layer also uses only the first dataset object of
                            // RelatedObject, with the same failure handling as the check layer.
                            relatedFeatureClass = workspace.OpenFeatureClass(RelatedObject.DatasetObjects.First().Name);
                        }
                        catch (Exception)
                        {
                            string info2 = "图层" + RelatedObject.DatasetObjects.First().Name + "打开异常或图层缺失。";
                            var record2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Execute, enumFaultType.System, info2, 0, null);
                            RecordCollection.Add(record2);
                            Log(enumOperatorState.Running, enumMessageType.Error, info2, 10);
                            CheckRecordWriter.Write(RecordCollection);
                            continue;
                        }

                        #endregion 

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, "开始检查" + CheckObject.DatasetObjects.First().Name + "的拓扑关系...", 15);
                        // The feature classes are passed along so that the object IDs the script
                        // reports can be resolved to features and shapes.
                        PointPointCheck(CurrentCheckDataSource.FullPath, CheckObject.DatasetObjects.First().Name, CheckObject.DatasetObjects.First().Wherecause, RelatedObject.DatasetObjects.First().Name, RelatedObject.DatasetObjects.First().Wherecause, CheckBuffer, SpatialRelation, ConstraintCondition, FilterObject, FilterBuffer, checkFeatureClass, relatedFeatureClass);
                        // When the script yields no findings and no error, a Normal record saying
                        // there are no errors is added, so every completed rule writes at least
                        // one record.
                        if (RecordCollection.RecordCount == 0)
                        {
                            var record3 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.System, "没有错误。", 0, null);
                            RecordCollection.Add(record3);
                        }

                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, String.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);
                        //写入日志
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Info, "完成" + checkRule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // The record's title carries only the exception message, while the logged
                    // description also includes the stack trace.
                    string issueTitle = "规则[" + checkRule.Name + "]执行异常:" + ex.Message;
                    string issueDes = "规则[" + checkRule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Execute, enumFaultType.System, issueTitle, 0, null);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, issueDes, 100);
                    //写入日志
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Info, "完成" + checkRule.Name + "的执行。", 100);
                }
            }
        }

        /// <summary>
        /// Python检查方法
        /// </summary>
        /// <param name="dbPath">数据库路径</param>
        /// <param name="checkLayerName">检查图层名称</param>
        /// <param name="checkLayerWhere">检查图层过滤条件</param>
        /// <param name="relatedLayerName">相关图层名称</param>
        /// <param name="relatedLayerWhere">相关图层过滤条件</param>
        /// <param name="checkBuffer">检查缓冲值</param>
        /// <param name="relation">空间关系</param>
        /// <param name="condition">点点对应关系</param>
        /// <param name="filterObject">过滤图层</param>
        /// <param name="filterBuffer">过滤缓冲</param>
        /// <param name="checkFeatureClass">检查图层要素类</param>
        /// <param name="relatedFeatureClass">相关图层要素类</param>
        private void PointPointCheck(string dbPath, string checkLayerName, string checkLayerWhere, string relatedLayerName, string relatedLayerWhere, double checkBuffer, enumPointPointRelation relation, enumPointPointConstraintCondition condition, GeoObjectValue filterObject, double filterBuffer, IFeatureClass checkFeatureClass, IFeatureClass relatedFeatureClass)
        {
            // The script receives the Display names of the enum values rather than the member
            // names. For example, Overlap is sent as 重叠 and Disjoint as 相离.
            string relationName = GetDisplay(relation);
            string conditionName = GetDisplay(condition);
            PythonGP pyGp = new PythonGP("", true);

            if (string.IsNullOrWhiteSpace(checkLayerWhere))
            {
                // "None" stands for "no filter" in the script.
                checkLayerWhere = "None";
            }
            else
            {
                // Spaces are sent as "!?", and the script turns "!?" back into spaces.
                checkLayerWhere = checkLayerWhere.Replace(" ", "!?");
            }
            // The related filter is encoded the same way as the check filter: empty becomes
            // "None", and spaces become "!?".
            if (string.IsNullOrWhiteSpace(relatedLayerWhere))
            {
                relatedLayerWhere = "None";
            }
            else
            {
                relatedLayerWhere = relatedLayerWhere.Replace(" ", "!?");
            }

            // Negative buffers, including the default of -1, are sent as 0. For example, a
            // CheckBuffer of -1 is sent as "0".
            if (checkBuffer < 0)
            {
                checkBuffer = 0;
            }

            if (filterBuffer < 0)
            {
                filterBuffer = 0;
            }

            #region 过滤要素参数处理
            // The filter layers are packed into one argument of the form name:where, joined by
            // semicolons. For example, dataset A with no filter and dataset B with "X = 1" give
            // "A:None;B:X!?=!?1".
            string filterLayer = "";
            int cnt = 0;
            foreach (var d in filterObject.DatasetObjects)
            {
                cnt++;
                string _filterWhere = "";
                if (string.IsNullOrWhiteSpace(d.Wherecause))
                {
                    _filterWhere = "None";
                }
                else
                {
                    _filterWhere = d.Wherecause.Replace(" ", "!?");
                }
                filterLayer = filterLayer + d.Name + ":" + _filterWhere;
                // cnt counts the entries visited so far, so the separator is left off after the
                // last entry. Count() enumerates DatasetObjects again on every pass.
                if (filterObject.DatasetObjects.Count() != cnt)
                {
                    filterLayer = filterLayer + ";";
                }
            }
            // When FilterObject has no dataset objects, the loop builds nothing and the argument
            // becomes "None".
            if (string.IsNullOrWhiteSpace(filterLayer)) filterLayer = "None";
            #endregion 过滤要素参数处理

            // The script reads its arguments by position in this order: database, check layer,
            // check filter, related layer, related filter, relation, condition, check buffer,
            // filter layers, filter buffer, result limit. Each value is one argument, so a path
            // with a space stays whole. Reordering these values or adding one here needs the
            // same change in the script.
            string[] argsCmd = { dbPath, checkLayerName, checkLayerWhere, relatedLayerName, relatedLayerWhere,
                                 relationName, conditionName, checkBuffer.ToString(), filterLayer, filterBuffer.ToString(), MaxAllowResultNum.ToString() };
            
            // The script is found by name and run with the argument array. Its output lines end up
            // in pyGp.LogMsg, which WritePythonResult then parses.
            var scriptPath = pyGp.GetPythonFile("PointPointRelation");
            pyGp.ExcutePython(scriptPath, argsCmd);
            WritePythonResult(pyGp.LogMsg, checkFeatureClass, relatedFeatureClass);
        }

        /// <summary>
        /// 基于枚举值获取中文注释
        /// </summary>
        private string GetDisplay(Enum e)
        {
            // The enum value's name selects its field, and the first DisplayAttribute on that
            // field supplies the name. Every member of both enums in this file carries one; for
            // example, FullyCorrespondence gives 一一对应. If the found attribute does not cast to
            // DisplayAttribute, the member name is returned instead.
            Type type = e.GetType();
            var r = type.GetField(e.ToString());
            DisplayAttribute attribute = r.GetCustomAttributes(typeof(DisplayAttribute), true)[0] as DisplayAttribute;
            if (attribute == null)
                return e.ToString();
            return attribute.Name;
        }

        /// <summary>
        /// 输出python运算结果
        /// </summary>
        private void WritePythonResult(List<string> resultMessages, IFeatureClass checkFeatureClass, IFeatureClass relatedFeatureClass)
        {
            // The output is split into three buckets: check layer object IDs, related layer object
            // IDs, and error text.
            List<string> checkKeyInfo = new List<string>();
            List<string> relatedKeyInfo = new List<string>();
            List<string> errorInfo = new List<string>();
            // Starting in bucket 3 means any lines printed before the first header line count as
            // error text.
            int condition = 3;

            foreach (var message in resultMessages)
            {
                // Header lines only switch the bucket and are not stored themselves. For example,
                // the lines "检查图层意见OID", "5", "7", "相关图层意见OID", "9" give check IDs 5 and 7,
                // related ID 9, and no error text.
                if (message == "检查图层意见OID")
                {
                    condition = 1;
                }
                else if (message == "相关图层意见OID")
                {
                    condition = 2;
                }
                else if (message == "错误意见")
                {
                    condition = 3;
                }
                else
                {
                    switch (condition)
                    {
                        case 1:
                            checkKeyInfo.Add(message);
                            break;
                        case 2:
                            relatedKeyInfo.Add(message);
                            break;
                        case 3:
                            errorInfo.Add(message);
                            break;
                    }
                }
            }

            // Object IDs are reported only when the script printed no error text. Otherwise, all
            // IDs are discarded and a single execution record is written instead.
            if (errorInfo.Count == 0)
            {
                int finished = 0;
                foreach (var info in checkKeyInfo)
                {
                    // finished is shared by both loops, so MaxAllowResultNum caps the two lists
                    // together. For example, with a limit of 500, 498 check IDs and 10 related
                    // IDs, only 2 related features are reported before the method returns.
                    if (finished == MaxAllowResultNum)
                    {
                        return;
                    }
                    // Each line in an ID bucket must parse as an integer. Any other text makes
                    // Convert.ToInt32 throw, and Execute's catch turns that into a rule execution
                    // record.
                    var sourceOID = System.Convert.ToInt32(info);
                    // The record keeps sourceFeature.ShapeCopy, a geometry copy, so the feature
                    // can be released right after the record is added.
                    IFeature sourceFeature = checkFeatureClass.GetFeature(sourceOID);
                    string issueDes;
                    // For Disjoint, a reported check feature is one that should be disjoint from
                    // the related layer. For Overlap, it is one with no matching related feature.
                    if (SpatialRelation == enumPointPointRelation.Disjoint)
                    {
                        issueDes = "检查对象" + FeatureClassExt.GetName(checkFeatureClass) + "中ID为" + info + "的要素与相关对象" + FeatureClassExt.GetName(relatedFeatureClass) + "的空间关系应是相离";
                    }
                    else
                    {
                        issueDes = "检查对象" + FeatureClassExt.GetName(checkFeatureClass) + "中ID为" + info + "的要素未在相关对象" + FeatureClassExt.GetName(relatedFeatureClass) + "中找到相关要素";
                    }
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.FaultRespective, enumFaultType.System, issueDes, 1, sourceFeature.ShapeCopy);
                    RecordCollection.Add(record);
                    finished++;
                    ComReleaser.ReleaseCOMObject(sourceFeature);
                }
                // Related features are reported as having no counterpart in the check layer. The
                // message text is the same whichever relation is chosen.
                foreach (var info in relatedKeyInfo)
                {
                    if (finished == MaxAllowResultNum)
                    {
                        return;
                    }
                    var sourceOID = System.Convert.ToInt32(info);
                    IFeature sourceFeature = relatedFeatureClass.GetFeature(sourceOID);
                    string issueDes = string.Format("相关对象{0}中ID为{1}的要素未在检查对象{2}中找到相关要素", FeatureClassExt.GetName(relatedFeatureClass), sourceOID, FeatureClassExt.GetName(checkFeatureClass));
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.FaultRespective, enumFaultType.System, issueDes, 1, sourceFeature.ShapeCopy);
                    RecordCollection.Add(record);
                    finished++;
                    ComReleaser.ReleaseCOMObject(sourceFeature);
                }
            }
            else
            {
                // The error lines are joined with no separator into a single message, and the
                // record has no geometry attached.
                var info = "";
                foreach (var e in errorInfo)
                {
                    info = info + e;
                }
                string issueDes = "python文件执行异常：" + info + "。";
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Execute, enumFaultType.System, issueDes, 1, null);
                RecordCollection.Add(record);
            }
        }
        #endregion
    }
    /// <summary>
    /// 点点对应关系
    /// </summary>
    public enum enumPointPointConstraintCondition
    {
        /// <summary>
        /// These Display names are what GetDisplay sends to the script as the condition argument,
        /// so changing one changes the argument the script receives.
        /// </summary>
        [Display(Name = "一一对应")]
        FullyCorrespondence = 1,
        [Display(Name = "包含对应")]
        ContainsCorrespondence = 2,
        [Display(Name = "被包含对应")]
        BeIncludedCorrespondence = 4
    }

    /// <summary>
    /// 空间关系
    /// </summary>
    public enum enumPointPointRelation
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
}
