/*
 * Checks text values in geodatabase feature classes against naming rules read from an Excel
 * template. For each rule, Execute parses the rule parameters, confirms the template file exists,
 * loads "sheet1" into a DataTable, turns its rows into ValidInfo entries through ReadDataTable,
 * opens the data source as a feature workspace, and passes each listed layer to CheckNameValid.
 * All steps share RecordCollection: it is cleared when a rule starts, filled by the checks,
 * written through CheckRecordWriter, and cleared again. Each early exit and the outer catch also
 * write their record and log completion at progress 100 before the next rule.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace DRAMELIO.Table.NameValid
{
    /// <summary>
    /// 名称合理性检查
    /// </summary>
    [Operator("李明", "名称合理性检查", "8d73a18e-1171-4152-aaa5-c2fed1ef9371", "F01", "/", Category = "属性值定义类算子", Remark = "检查名称命名是符合模板文件中的配置信息。")]
    [Version("李明", "20240624", "检查名称命名是符合模板文件中的配置信息。")]
    public class NameValid : CheckOperator
    {
        /// <summary>
        /// 名称验证模板
        /// </summary>
        [Parameter("名称验证模板", typeof(string), "常规设置", "检查名称合理性的模板文件", enumParameterType.PathOpenFile, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue("*.xlsx")]
        public string NameTemplateFile { set; get; }

        /// <summary>
        /// 检测核查规则的有效性。
        /// 子类覆盖此方法，以检测核查规则的有效性
        /// 如果规则无效，错误信息写入<paramref name="errorMsg"/>，并返回False
        /// </summary>
        /// <param name="checkRule">核查规则</param>
        /// <param name="checkDataSources">核查数据源集合</param>
        /// <param name="errorMsg">用于输出错误信息</param>
        /// <returns>检测核查规则的有效性，核查规则无效返回False，否则返回True</returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Returns true without looking at the rule or the data sources. Bad rule parameters
            // are caught later, by ParseRuleParameter inside Execute.
            errorMsg = null; // 初始化输出变量
            return true; // 核查规则有效
        }

        /// <summary>
        /// Runs every rule in the collection against the same data source. A failure in one rule
        /// becomes a record, and the loop moves on to the next rule instead of stopping.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Declared outside the loop so each ParseRuleParameter call overwrites the previous
            // rule's message.
            string errorMsg = default;
            foreach (var rule in ruleCollection)
            {
                // 清除错误记录缓存
                this.RecordCollection.Clear();
                // 设置当前执行的检查规则
                this.CurrentCheckRule = rule;
                // 记录日志
                this.Log(enumOperatorState.Running, enumMessageType.Info, $"开始执行{rule.Name}...", 1);

                // Anything not handled by the inner branches, such as a COM error while searching
                // features, lands in the catch below as an ExecutingException record.
                try
                {
                    // 解析规则参数
                    if (!this.ParseRuleParameter(rule, out errorMsg))
                    {
                        // Each setup failure follows the same sequence: build an Exception record,
                        // write and clear the collection, log AllEnd at 100, then continue with
                        // the next rule.
                        string message = $"规则参数解析失败，原因：{errorMsg}。";
                        Log(enumOperatorState.EndError, enumMessageType.Error, message, 10);

                        // 记录规则参数解析失败
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, message, 0, null);
                        this.RecordCollection.Add(checkRecord); // 添加错误记录

                        // 输出错误记录
                        this.CheckRecordWriter.Write(this.RecordCollection);
                        // 清除错误记录缓存
                        this.RecordCollection.Clear();
                        this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.AllEnd, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);

                        continue;
                    }

                    // 检查名称命名合规性模板文件是否存在
                    if(!File.Exists(NameTemplateFile))
                    {
                        // File.Exists also returns false for a null or empty path, so an unset
                        // template parameter ends up in this branch.
                        string message = $"名称验证模板文件'{NameTemplateFile}'不存在，无法检查。";
                        Log(enumOperatorState.EndError, enumMessageType.Error, message, 10);

                        // 记录模板文件不存在
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, message, 0, null);
                        this.RecordCollection.Add(checkRecord); // 添加错误记录

                        // 输出错误记录
                        this.CheckRecordWriter.Write(this.RecordCollection);
                        // 清除错误记录缓存
                        this.RecordCollection.Clear();
                        this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.AllEnd, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                        continue;
                    }

                    // 读取命名验证模板文件
                    this.Log(enumOperatorState.Running, enumMessageType.Info, "开始读取名称验证模板文件...", 1);

                    // 读取 名称命名合规性模板文件 中各图层配置信息
                    DataTable dataTable;
                    // Every exception from ImportExcel is reported as a missing "sheet1", whatever
                    // its real cause, and the rule ends there.
                    try
                    {
                        // 读取 名称命名合规性模板文件 中各图层配置信息
                        dataTable = ExcelHelper.ImportExcel(NameTemplateFile, "sheet1", true);
                    }
                    catch (Exception ex)
                    {
                        string message = $"名称验证模板{NameTemplateFile}]中'sheet1'不存在";

                        this.Log(enumOperatorState.EndError, enumMessageType.Error, message, 100);

                        // 记录模板读取失败
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, message, 0, null);
                        this.RecordCollection.Add(record);

                        // 输出错误记录
                        this.CheckRecordWriter.Write(this.RecordCollection);
                        // 清除错误记录缓存
                        this.RecordCollection.Clear();
                        this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.AllEnd, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);

                        continue;
                    }
                    // An empty list skips the layer loop entirely, and the rule ends with a single
                    // "no errors" Qualified record.
                    List<ValidInfo> list = ReadDataTable(dataTable);

                    // 为检查数据源计算访问工作空间
                    using (ComReleaser releaser = new ComReleaser())
                    {
                        // The factory is chosen from the path. The "as" cast gives null when the
                        // opened workspace is not a feature workspace, and the check below handles
                        // that case.
                        IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IFeatureWorkspace featureWorkspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, checkDataSource.FullPath) as IFeatureWorkspace;
                        if (featureWorkspace == null)
                        {
                            string message = $"数据源'{checkDataSource.FullPath}'无法打开为要素工作空间。";
                            Log(enumOperatorState.EndError, enumMessageType.Error, message, 10);

                            // 记录工作空间打开失败
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, message, 0, null);
                            this.RecordCollection.Add(checkRecord); // 添加错误记录

                            // 输出错误记录
                            this.CheckRecordWriter.Write(this.RecordCollection);
                            // 清除错误记录缓存
                            this.RecordCollection.Clear();
                            this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.AllEnd, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                            continue;
                        }
                        // The factory and workspace are registered only after the null check.
                        // Disposing the releaser at the end of the using block frees them,
                        // together with every feature class opened below.
                        releaser.ManageLifetime(workspaceFactory);
                        releaser.ManageLifetime(featureWorkspace);

                        // 计算进度
                        int i = 0;
                        // count is used as a divisor only inside the loop, so an empty list never
                        // divides by zero.
                        int count = list.Count;
                        foreach (ValidInfo validInfo in list)
                        {
                            IFeatureClass featureClass;
                            // 打开图层
                            try
                            {
                                // OpenFeatureClass throws when the layer is absent or cannot be
                                // opened. The catch records that and moves to the next entry
                                // without calling CheckNameValid.
                                featureClass = featureWorkspace.OpenFeatureClass(validInfo.LayerName);
                            }
                            catch
                            {
                                string message = $"图层{validInfo.LayerName}打开异常或图层缺失。";
                                // 记录图层不存在
                                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, message, 0, null);
                                this.RecordCollection.Add(checkRecord);

                                // Integer division runs first. With 10 layers, 94/10 is 9, so the
                                // layer at i = 3 reports 1 + 27 = 28. With more than 94 layers,
                                // 94/count is 0 and progress stays at 1. Values stay below the 96
                                // used for output.
                                Log(enumOperatorState.Running, enumMessageType.Error, message, 1 + 94 / count * i);
                                continue;
                            }

                            // Registered here so the feature class is released when the workspace
                            // block ends, not when the loop iteration ends.
                            releaser.ManageLifetime(featureClass);

                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, $"开始检查{validInfo.LayerName}...", 1 + 94 / count * i);
                            // CheckNameValid only adds records to RecordCollection. Writing them
                            // happens once, after all layers are checked.
                            CheckNameValid(featureClass, validInfo, 1 + 94 / count * i);

                            i++;
                        }

                        // Zero means no layer failed to open and CheckNameValid found nothing. The
                        // Qualified record means the output for this rule is not empty.
                        if (this.RecordCollection.RecordCount == 0)
                        {
                            // 记录无错误
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Qualified, enumFaultType.None, $"没有错误。", 0, null);
                            this.RecordCollection.Add(record);
                        }

                        // 96 marks the output phase, after the per-layer progress values.
                        this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, $"开始输出{this.RecordCollection.RecordCount}条检查意见。", 96);
                        // 输出错误记录
                        this.CheckRecordWriter.Write(this.RecordCollection);
                        // 清除错误记录缓存
                        this.RecordCollection.Clear();

                        this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.AllEnd, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // The record holds only the exception message. The stack trace goes into the
                    // log text alone.
                    string errorMessage = $"规则[{rule.Name}]执行异常:" + ex.Message;
                    string logMessage = $"规则[{rule.Name}]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    // 记录规则执行异常
                    CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.ExecutingException, enumFaultType.None, errorMessage, 0, null);
                    // 添加错误记录
                    this.RecordCollection.Add(checkRecord);

                    // Logged with state Running. The AllEnd entry after the write closes the rule.
                    this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, logMessage, 100);
                    // 输出错误记录
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    // 清除错误记录缓存
                    this.RecordCollection.Clear();
                    this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.AllEnd, enumMessageType.Info, "完成" + rule.Name + "的执行。", 100);
                }
            }
        }

        /// <summary>
        /// Maps template rows to ValidInfo by column position: layer, where clause, field,
        /// keywords, avoided words, description, ignore flag. A sheet with fewer than seven columns
        /// makes the row indexer throw, and Execute's outer catch handles that.
        /// </summary>
        private List<ValidInfo> ReadDataTable(DataTable dataTable)
        {
            List<ValidInfo> list = new List<ValidInfo>();
            // i only matters on the first row, where it decides whether that row is a caption row.
            int i = 0;
            foreach (DataRow row in dataTable.Rows)
            {
                // DBNull cells turn into an empty string through ToString, and null cells through
                // the ?? fallback, so every field below is non-null.
                string layerName =  row[0]?.ToString()??"";
                string whereClause = row[1]?.ToString() ?? "";
                string fileName = row[2]?.ToString() ?? "";
                string keyWord = row[3]?.ToString() ?? "";
                string avoidedWord = row[4]?.ToString() ?? "";
                string description = row[5]?.ToString() ?? "";
                string isIgnoreAvoidedWord = row[6]?.ToString() ?? "";

                // 判断是否时标题行
                if(i == 0)
                {
                    // The first row is skipped if any of these cells contains one of the captions
                    // as a substring. Otherwise the first row is kept as data like any other.
                    if(layerName.Contains("图层名称") || whereClause.Contains("过滤条件") || keyWord.Contains("关键词") || 
                        avoidedWord.Contains("避免词") || description.Contains("描述") || keyWord.Contains("字段名称") || avoidedWord.Contains("是否忽略避免词"))
                    {
                        ++i;
                        continue;
                    }
                }

                // Keyword and avoided-word cells are split on both ASCII and full-width commas,
                // with empty pieces dropped. For example, "河,江，，湖" gives ["河","江","湖"]. Pieces are
                // not trimmed, so "河, 江" yields " 江". A blank cell gives an empty list, which
                // switches that check off.
                list.Add(new ValidInfo
                {
                    LayerName = layerName,
                    WhereClause = whereClause,
                    FieldName = fileName,
                    KeyWord = keyWord.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).ToList(), // 分割关键词为列表
                    AvoidedWord = avoidedWord.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).ToList(), // 分割避免词为列表
                    Description = description,
                    IsIgnoreAvoidedWord = isIgnoreAvoidedWord,
                });
                ++i;
            }

            return list;
        }

        /// <summary>
        /// Scans one layer and adds an Error record for each feature whose field value fails the
        /// keyword or avoided-word test. process is only passed through to the log calls.
        /// </summary>
        private void CheckNameValid(IFeatureClass featureClass, ValidInfo validInfo, int process)
        {
            // A null feature class only logs a warning. No record is added, so this alone does not
            // count as an error.
            if (featureClass == null)
            {
                Log(enumOperatorState.AllEnd, enumMessageType.Warning, $"{CurrentCheckRule.Name}检查图层为空。", process);
                return;
            }
            // name is null when the class is not an IDataset, and it then interpolates as empty
            // text in messages.
            var name = (featureClass as IDataset)?.Name;
            // 检查图层是否存在指定字段
            var fieldIndex = featureClass.FindField(validInfo.FieldName);
            // FindField returns -1 for a missing field. The layer then gets one Exception record
            // and no features are scanned.
            if(fieldIndex == -1)
            {
                var message = $"检查图层{name}缺失名称字段{validInfo.FieldName}。";
                Log(enumOperatorState.AllEnd, enumMessageType.Warning, message, process);

                // 输出检查错误日志
                CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType.None, message, 1, null);
                this.RecordCollection.Add(checkRecord); // 添加错误记录

                return;
            }


            using (ComReleaser releaser = new ComReleaser())
            {

                // The where clause comes straight from the template. An empty clause selects all
                // features.
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = validInfo.WhereClause;
                // Recycling is false, so each NextFeature returns a separate object, which is
                // released at the end of each iteration.
                IFeatureCursor cursor = featureClass.Search(queryFilter, false);
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    // A null field value is treated as empty text, which contains no keyword and
                    // no avoided word.
                    var nameValue = feature.get_Value(fieldIndex)?.ToString() ?? "";

                    string errorMessage = $"{name}图层要素{feature.OID}字段{validInfo.FieldName}值“{nameValue}”";

                    string keyWordMessage = "";
                    string avoidedWordMessage = "";

                    // 判断名称是否包含关键词，只需包含其中一个关键词
                    if (validInfo.KeyWord.Count > 0)
                    {
                        // The value passes if it contains any one keyword, using case-sensitive
                        // substring matching. The message lists at most three: for [A,B,C,D] it
                        // reads 应包含关键词“A”“B”“C”等.
                        if (validInfo.KeyWord.Find(s => nameValue.Contains(s)) == null)
                        {
                            keyWordMessage += $"应包含关键词";
                            for(int i = 0; i < validInfo.KeyWord.Count; ++i)
                            {
                                if (i == 3)
                                {
                                    keyWordMessage += $"等"; // 关键词列表过长，只取前3个
                                    break;
                                }
                                keyWordMessage += $"“{validInfo.KeyWord[i]}”"; // 关键词列表过长，只取前3个
                            }
                        }
                    }

                    // 判断名称是否包含避免词，只需包含其中一个避免词
                    if (validInfo.AvoidedWord.Count > 0)
                    {
                        // One matching avoided word is enough to fail. The message lists the first
                        // three configured words, not the ones that actually matched.
                        if (validInfo.AvoidedWord.Find(s => nameValue.Contains(s)) != null)
                        {
                            avoidedWordMessage += $"应不包含避免词";
                            for (int i = 0; i < validInfo.AvoidedWord.Count; ++i)
                            {
                                if (i == 3)
                                {
                                    avoidedWordMessage += $"等"; // 避免词列表过长，只取前3个
                                    break;
                                }
                                avoidedWordMessage += $"“{validInfo.AvoidedWord[i]}”"; // 避免词列表过长，只取前3个
                            }
                        }
                    }

                    // When keywords are configured and matched, a flag of exactly "是" drops the
                    // avoided-word failure. With no keywords configured, the flag has no effect.
                    if(validInfo.KeyWord.Count > 0 && keyWordMessage == "" && validInfo.IsIgnoreAvoidedWord == "是")
                    {
                        avoidedWordMessage = "";
                    }

                    if(keyWordMessage != "" || avoidedWordMessage != "")
                    {
                        // Parts are joined with full-width commas. With both failures and
                        // description D, the text reads 应包含关键词“A”，应不包含避免词“X”，D。 With only a
                        // keyword failure and no description, it reads 应包含关键词“A”。
                        if (keyWordMessage != "" && (avoidedWordMessage != "" || validInfo.Description != ""))
                        {
                            keyWordMessage += "，";
                        }

                        if (avoidedWordMessage != "" && validInfo.Description != "")
                        {
                            avoidedWordMessage += "，";
                        }

                        // The description is appended only to failing features. Passing features
                        // add nothing.
                        errorMessage += keyWordMessage + avoidedWordMessage + validInfo.Description + "。";

                        // 输出检查错误日志
                        CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errorMessage, 1, null);
                        this.RecordCollection.Add(checkRecord); // 添加错误记录
                    }

                    // 释放
                    ComReleaser.ReleaseCOMObject(feature);
                }
                // Features are released inside the loop. The filter is released here, once the
                // scan is done.
                ComReleaser.ReleaseCOMObject(queryFilter);
            }
        }
    }

    /// <summary>
    /// Holds one template row. ReadDataTable always fills both word lists, possibly empty, and
    /// keeps the ignore flag as raw text that is compared with "是".
    /// </summary>
    class ValidInfo
    {
        /// <summary>
        /// 图层名称
        /// </summary>
        public string LayerName { set; get; }
        /// <summary>
        /// 过滤条件
        /// </summary>
        public string WhereClause { set; get; }
        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName { set; get; }
        /// <summary>
        /// 关键词
        /// </summary>
        public List<string> KeyWord { set; get; }
        /// <summary>
        /// 避免词
        /// </summary>
        public List<string> AvoidedWord { set; get; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { set; get; }

        /// <summary>
        /// 是否忽略避免词
        /// </summary>
        public string IsIgnoreAvoidedWord { set; get; }
    }
}
