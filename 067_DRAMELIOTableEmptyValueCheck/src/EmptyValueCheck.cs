/*
 * Checks attribute fields of feature classes and tables in a geodatabase workspace for empty
 * values, driven by an Excel template. For each check rule, Execute reads two template sheets into
 * FieldInfo and EmptyInfo lists, opens the data source's workspace, and passes both lists to
 * CheckEmptyValue. CheckEmptyValue turns each named empty-value rule into a SQL where clause, runs
 * it against the layer and adds fault records to the shared RecordCollection. OutputFinishMsg then
 * writes and clears that collection, so records never carry over from one rule to the next.
 * _isPersonalDatabase must be set before CheckEmptyValue runs, because it picks the LIKE wildcard
 * syntax.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using DRAMELIO.Table.EmptyValueCheck.Entity;

namespace DRAMELIO.Table.EmptyValueCheck
{
    /// <summary>
    /// The four public properties below are the operator's parameters. Execute reads only
    /// DefineTemplateFile directly, while CheckEmptyValue reads the other three for every field
    /// entry and every matched row.
    /// </summary>
    [OperatorAttribute("李明", "属性空值检查", "27e6964e-647b-4e02-bf5e-101b8f77d634", "F01", "/",
        Category = "属性值定义类算子", Remark = "检查属性值填写是否存在空值。")]
    [Version("李明", "20250603", "检查属性值填写是否存在空值(NULL、空字符串、空格)。")]
    public class EmptyValueCheck
        : CheckOperator
    {
        /// <summary>
        /// 空值检查模板。
        /// </summary>
        [Parameter("空值检查模板", typeof (string), "常规设置", "空值检查模板。",
            enumParameterType.File, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue("*.xls|*.xlsx")]
        public string DefineTemplateFile { get; set; }

        /// <summary>
        /// 是否允许填'NULL'、'<空>'。
        /// </summary>
        [Parameter("是否允许填'NULL'、'<空>'。", typeof (bool), "常规设置", "当字段为文本类型时，'NULL'、'<空>'是否正确。",
            enumParameterType.Bool, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public bool IsCheckSpecialStr { get; set; }

        /// <summary>
        /// 是否允许英文、拼音中包括空格。
        /// </summary>
        [Parameter("是否允许英文、拼音中包括空格。", typeof(bool), "常规设置", "当字段为文本类型时，是否允许英文、拼音中包括空格（字母间的空格）。",
            enumParameterType.Bool, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        public bool IsExceptEnglish { get; set; }

        /// <summary>
        /// 输出意见方式。
        /// </summary>
        [Parameter("输出意见方式", typeof (enumRecordExportType), "常规设置", "逐条输出：每一个错误输出一条意见；汇总输出：每一类错误输出一条意见（无定位）。",
            enumParameterType.Bool,
            CategoryDisplayOrder = 1, DisplayOrder = 4)]
        public enumRecordExportType RecordExportType { get; set; }

        /// <summary>
        /// These are the sheet and column names the template workbook must use. The field sheet
        /// needs the layer, field, value-type and empty-rule columns, and the rule sheet needs the
        /// rule, content, filter, prefix and suffix columns. EMPTY_SHEET_NAME and EMPTY_RULE hold
        /// the same text, but one names a sheet and the other a column.
        /// </summary>
        private string FIELD_SHEET_NAME = "图层字段";
        private string EMPTY_SHEET_NAME = "空值";
        private string LAYER_NAME = "图层名称";
        private string FIELD_NAME = "字段名称";
        private string VALUE_TYPE = "值类型";
        private string EMPTY_RULE = "空值";
        private string RULE_NAME = "规则";
        private string RULE_CONTENT = "内容";
        private string FILTER = "过滤条件";
        private string BEFORE_MSG = "输出前缀";
        private string AFTER_MSG = "输出后缀";

        /// <summary>
        /// 验证检查规则。
        /// <param name="checkRule">算子参数。</param>
        /// <param name="checkDataSources">数据源集合。</param>
        /// <param name="errorMsg">验证信息。</param>
        /// <returns>如果检查结果成功则返回true，否则返回false。</returns>
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule,
                                               ICheckDataSourceCollection checkDataSources,
                                               out string errorMsg)
        {
            // No validation is done up front. Template and data problems surface only while
            // Execute runs, either as logged tips or as an error record.
            errorMsg = null;
            return true;
        }

        /// <summary>
        /// 执行一次检查。
        /// <param name="checkDataSource">检查的数据源。</param>
        /// <param name="allCheckDataSources">检查的所有数据源。</param>
        /// <param name="ruleCollection">算子的参数集合。</param>
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource,
                                     ICheckDataSourceCollection allCheckDataSources,
                                     ICheckRuleCollection ruleCollection)
        {
            // Each rule is handled on its own. The collection is cleared and CurrentCheckRule set
            // first, because CheckEmptyValue and OutputFinishMsg build their records and log lines
            // from CurrentCheckRule.
            foreach (ICheckRule checkRule in ruleCollection)
            {
                RecordCollection.Clear();
                CurrentCheckRule = checkRule;
                Log(enumOperatorState.WithLog, enumMessageType.CheckStart, string.Concat("开始执行", checkRule.Name, "..."), 1);

                try
                {
                    string message;
                    //解析参数值，获取需要检查的图层字段
                    if(!ParseRuleParameter(checkRule, out message))
                    {
                        // A parse failure aborts only this rule, and the loop moves on to the next
                        // one.
                        Log(enumOperatorState.Abort, enumMessageType.Exception, string.Concat("规则参数解析失败，原因:", message), 100);
                        continue;
                    }

                    #region 第一步、读取模板的图层字段
                    Log(enumOperatorState.WithLog, enumMessageType.CheckStart, "开始读取模板的图层字段...", 2);
                    // Both readers open the same template file. An empty field list means either a
                    // missing column or no row with all four values filled, and in both cases the
                    // rule finishes with zero records written.
                    List<FieldInfo> fieldInfos = ReadFieldInfos(DefineTemplateFile, FIELD_SHEET_NAME);
                    if (fieldInfos.Count == 0)
                    {
                        Log(enumOperatorState.WithLog, enumMessageType.Tips, "未获取到需要检查的图层字段。", 2);
                        OutputFinishMsg(checkRule.Name);
                        // continue skips only this rule, so later rules in the collection still
                        // run.
                        continue;
                    }

                    //读取空值信息
                    Log(enumOperatorState.WithLog, enumMessageType.CheckStart, "开始读取空值规则信息...", 2);
                    // The rule sheet is read only after the field list is known to be non-empty,
                    // so a template with no usable fields never reaches the rule sheet.
                    List<EmptyInfo> emptyInfos = ReadEmptyInfos(DefineTemplateFile, EMPTY_SHEET_NAME);
                    if (emptyInfos.Count == 0)
                    {
                        Log(enumOperatorState.WithLog, enumMessageType.Tips, "未获取到空值规则信息。", 2);
                        OutputFinishMsg(checkRule.Name);
                        continue;
                    }
                    #endregion

                    #region 第二步、检查空值规则
                    //加载待检查数据
                    IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                    // The factory is chosen from the data source path, and the same path is then
                    // opened as the workspace. Both COM objects are released only after output has
                    // been written.
                    IWorkspace workspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                    // Only a .mdb extension, compared case-insensitively, counts as a personal
                    // database. For example, a.MDB sets the flag, while a .gdb folder clears it.
                    // The flag is set per rule, just before CheckEmptyValue reads it.
                    _isPersonalDatabase = string.Equals(Path.GetExtension(checkDataSource.FullPath), ".mdb", StringComparison.OrdinalIgnoreCase);

                    //检查空值规则
                    CheckEmptyValue(fieldInfos, emptyInfos, workspace);

                    //如果没有生成检查意见，生成一条正确性记录
                    if (RecordCollection.RecordCount == 0)
                    {
                        // A Success record is added only when no fault was found, so every rule
                        // that completes writes at least one record.
                        var record = CheckRecord.Create(
                            CurrentCheckDataSource, //数据提供者。
                            CurrentCheckRule, //检查规则。
                            enumRecordType.Success, //正确性的记录。
                            enumFaultType.Unknow,
                            "没有错误。",
                            0,
                            null
                        );
                        RecordCollection.Add(record);
                    }

                    //输出信息
                    OutputFinishMsg(checkRule.Name);

                    //释放资源
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspace);
                    // The workspace is released before the factory that created it.
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspaceFactory);

                    //垃圾回收。
                    GC.Collect();
                    // Forcing a collection and waiting for finalizers gives any remaining COM
                    // wrappers from cursors, rows and geometries a chance to be freed before the
                    // next rule opens the workspace again.
                    GC.WaitForPendingFinalizers();
                    #endregion
                }
                catch (Exception ex)
                {
                    //创建一条错误记录。
                    string errorMessage = "规则[" + checkRule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    // Any exception in this rule becomes a single Error record carrying the
                    // message and stack trace. It is written together with the records the rule
                    // had already collected, and the loop then continues with the next rule.
                    var record = CheckRecord.Create(
                        CurrentCheckDataSource, //数据提供者。
                        CurrentCheckRule, //检查规则。
                        enumRecordType.Error, //错误的记录。
                        enumFaultType.Unknow,
                        errorMessage,
                        0,
                        null
                    );
                    RecordCollection.Add(record);
                    CheckRecordWriter.Write(RecordCollection);

                    Log(enumOperatorState.WithLog, enumMessageType.CheckStart, errorMessage, 100);
                }
            }
        }

        /// <summary>
        /// 读取模板的图层字段。
        /// </summary>
        /// <param name="excelPath">文件的绝对路径。</param>
        /// <param name="sheetName">工作表的名称。</param>
        /// <returns>列表形式的图层字段信息。</returns>
        public List<FieldInfo> ReadFieldInfos(string excelPath, string sheetName)
        {
            // All four column checks run before any row is read. The first missing column ends the
            // read and returns an empty list.
            List<FieldInfo> fieldInfos = new List<FieldInfo>();

            //从Excel文件中读取数据
            DataTable dataTable = ExcelHelper.ImportExcel(excelPath, sheetName, true);

            //是否包括必需的字段
            if(!dataTable.Columns.Contains(LAYER_NAME))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + LAYER_NAME + "]列！", 2);
                return fieldInfos;
            }
            if (!dataTable.Columns.Contains(FIELD_NAME))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + FIELD_NAME + "]列！", 2);
                return fieldInfos;
            }
            if (!dataTable.Columns.Contains(VALUE_TYPE))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + VALUE_TYPE + "]列！", 2);
                return fieldInfos;
            }
            if (!dataTable.Columns.Contains(EMPTY_RULE))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + EMPTY_RULE + "]列！", 2);
                return fieldInfos;
            }

            //进行检查
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                // The ?. and ?? operators turn a null cell into an empty string, and a DBNull cell
                // also gives an empty string through ToString, so IsNullOrWhiteSpace catches both.
                // The row number in the log is the zero-based DataTable index i.
                string layerName = row[LAYER_NAME]?.ToString() ?? "";
                if(string.IsNullOrWhiteSpace(layerName))
                {
                    Log(enumOperatorState.WithLog, enumMessageType.Tips, string.Format("空值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, LAYER_NAME), 2);
                    continue;
                }

                string fieldName = row[FIELD_NAME]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    Log(enumOperatorState.WithLog, enumMessageType.Tips, string.Format("空值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, FIELD_NAME), 2);
                    continue;
                }

                string valueType = row[VALUE_TYPE]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(valueType))
                {
                    Log(enumOperatorState.WithLog, enumMessageType.Tips, string.Format("空值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, VALUE_TYPE), 2);
                    continue;
                }

                // Unlike the three columns above, a blank empty-rule cell skips the row without
                // any log message, so fields with no rule are simply not checked.
                string emptyRule = row[EMPTY_RULE]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(emptyRule))
                {
                    continue;
                }

                // Duplicate layer and field rows are not merged. Each row becomes its own entry
                // and is checked separately.
                fieldInfos.Add(new FieldInfo()
                {
                    LayerName = layerName,
                    FieldName = fieldName,
                    ValueType = valueType,
                    EmptyRule = emptyRule,
                });
            }
            return fieldInfos;
        }

        /// <summary>
        /// 读取空值信息。
        /// </summary>
        /// <param name="excelPath">文件的绝对路径。</param>
        /// <param name="sheetName">工作表的名称。</param>
        /// <returns>列表形式的空值规则配置信息。</returns>
        public List<EmptyInfo> ReadEmptyInfos(string excelPath, string sheetName)
        {
            // All five columns must exist, but only the rule name and content must be non-blank.
            // Filter, prefix and suffix may be empty strings, and SpecialValue is never set here.
            List<EmptyInfo> emptyInfos = new List<EmptyInfo>();

            //从Excel文件中读取数据
            DataTable dataTable = ExcelHelper.ImportExcel(excelPath, sheetName, true);

            //是否包括必需的字段
            if (!dataTable.Columns.Contains(RULE_NAME))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + RULE_NAME + "]列！", 2);
                return emptyInfos;
            }
            if (!dataTable.Columns.Contains(RULE_CONTENT))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + RULE_CONTENT + "]列！", 2);
                return emptyInfos;
            }
            if (!dataTable.Columns.Contains(FILTER))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + FILTER + "]列！", 2);
                return emptyInfos;
            }
            if (!dataTable.Columns.Contains(BEFORE_MSG))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + BEFORE_MSG + "]列！", 2);
                return emptyInfos;
            }
            if (!dataTable.Columns.Contains(AFTER_MSG))
            {
                Log(enumOperatorState.WithLog, enumMessageType.Exception, "空值检查模板工作表[" + sheetName + "]不存在[" + AFTER_MSG + "]列！", 2);
                return emptyInfos;
            }

            //进行检查
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                string ruleName = row[RULE_NAME]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(ruleName))
                {
                    Log(enumOperatorState.WithLog, enumMessageType.Tips, string.Format("空值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, RULE_NAME), 2);
                    continue;
                }

                string ruleContent = row[RULE_CONTENT]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(ruleContent))
                {
                    Log(enumOperatorState.WithLog, enumMessageType.Tips, string.Format("空值检查模板工作表[{0}]第{1}行[{2}]列的值为空，无法读取！", sheetName, i, RULE_CONTENT), 2);
                    continue;
                }

                // A blank filter later means the generated where clause is used alone. A non-blank
                // filter is ANDed in front of that clause.
                string filter = row[FILTER]?.ToString() ?? "";
                string beforeMsg = row[BEFORE_MSG]?.ToString() ?? "";
                string afterMsg = row[AFTER_MSG]?.ToString() ?? "";

                // Rule names are not checked for uniqueness. CheckEmptyValue looks them up with
                // Find, which returns the first entry with a given name.
                emptyInfos.Add(new EmptyInfo()
                {
                    RuleName = ruleName,
                    RuleContent = ruleContent,
                    Filter = filter,
                    BeforeMsg = beforeMsg,
                    AfterMsg = afterMsg,
                });
            }
            return emptyInfos;
        }

        /// <summary>
        /// Logs the pending record count, writes the collection and then clears it; the clear is
        /// what lets the next rule start empty. It logs against CurrentCheckDataSource and
        /// CurrentCheckRule, so it must run while the rule that produced the records is still
        /// current.
        /// </summary>
        public void OutputFinishMsg(string ruleName)
        {
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.WithLog, enumMessageType.CheckStart, string.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.CheckStart, string.Concat("完成", ruleName, "的执行。"), 100);
        }

        /// <summary>
        /// Set in Execute from the data source's file extension. True switches the LIKE patterns in
        /// CheckEmptyValue to the '*' and '?' wildcards used by personal (.mdb) databases, and
        /// false keeps the SQL '%' and '_'.
        /// </summary>
        private bool _isPersonalDatabase = false;

        /// <summary>
        /// 检查空值。
        /// </summary>
        /// <param name="fieldInfos">图层字段集合。</param>
        /// <param name="emptyInfos">空值规则集合。</param>
        /// <param name="workspace">工作区。</param>
        private void CheckEmptyValue(List<FieldInfo> fieldInfos, List<EmptyInfo> emptyInfos, IWorkspace workspace)
        {
            //进度信息提示。
            int currentNum = 0;
            // Progress runs from 20 toward 80 as 20 + currentNum * 60 / count. For example, 5 of
            // 10 entries gives 20 + 300 / 10 = 50. A progress line is logged every outputTotalNum
            // completed entries, which is count / 5 but at least 1: 10 entries log every 2nd one,
            // 3 entries log each one. count is never zero here, because Execute stops early on an
            // empty list.
            int totalNum = 5;
            int outputTotalNum = Math.Max(1, fieldInfos.Count / totalNum);
            int emptyProcess = 20;
            int iterProcess = 60;

            //先筛选出字段信息，之后再查询具体的图层要素
            List<string> outputLayerList = new List<string>();
            // Entries are processed one field at a time, so a layer listed for several fields is
            // opened again for each of its entries.
            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                //打开图层
                IClass pClass = null;
                // Feature classes are tried before plain tables. A name that is neither leaves
                // pClass null.
                if (workspace.ExistsDataset(fieldInfo.LayerName, esriDatasetType.esriDTFeatureClass))
                {
                    pClass = workspace.OpenFeatureClass(fieldInfo.LayerName);
                }
                else if (workspace.ExistsDataset(fieldInfo.LayerName, esriDatasetType.esriDTTable))
                {
                    pClass = workspace.OpenTable(fieldInfo.LayerName);
                }
                int process = emptyProcess + (currentNum * iterProcess / fieldInfos.Count);
                if (pClass == null)
                {
                    // A missing layer is logged only once, however many entries name it, because
                    // outputLayerList remembers which layers were already reported.
                    if (!outputLayerList.Contains(fieldInfo.LayerName))
                    {
                        Log(enumOperatorState.WithLog, enumMessageType.Tips, "图层" + fieldInfo.LayerName + "不存在，跳过检查。", process);
                        outputLayerList.Add(fieldInfo.LayerName);
                    }
                    continue;
                }

                //检查字段是否存在
                int pFieldIndex = pClass.FindField(fieldInfo.FieldName);
                // FindField returns a negative index for an unknown field. Unlike a missing layer,
                // this is logged for every entry that names it.
                if (pFieldIndex < 0)
                {
                    Log(enumOperatorState.WithLog, enumMessageType.Tips, "图层" + fieldInfo.LayerName + "字段" + fieldInfo.FieldName + "不存在，跳过检查。", process);
                    continue;
                }

                //空值规则可能有多条
                //模板的空值规则不支持"非NULL和空文本、非NULL和空格"、"非空文本和空格"、"非NULL和空文本和空格"，此处不处理
                string[] rules = fieldInfo.EmptyRule.Split(new[] {';', '；'}, StringSplitOptions.RemoveEmptyEntries);
                // Names are split on both the ASCII ';' and the full-width '；', and empty pieces
                // are dropped. For example, 'A；B;' yields A and B, while a cell made only of
                // separators yields nothing and the entry is skipped.
                if (rules.Length == 0)
                {
                    continue;
                }

                //从空值规则集合中查找到详细信息
                List<EmptyInfo> infos = new List<EmptyInfo>();
                foreach (string emptyRule in rules)
                {
                    // Names with no matching RuleName in the rule sheet are dropped without a log.
                    // The rules then run in the order they appear in the template cell.
                    EmptyInfo emptyInfo = emptyInfos.Find(s => s.RuleName == emptyRule);
                    if (emptyInfo != null)
                    {
                        infos.Add(emptyInfo);
                    }
                }

                IFeatureClass pFeatureClass = null;
                ITable table = null;
                // Exactly one of pFeatureClass and table ends up set. The feature-class test comes
                // first because a feature class also implements ITable.
                if (pClass is IFeatureClass)
                {
                    pFeatureClass = (IFeatureClass)pClass;
                }
                else if (pClass is ITable)
                {
                    table = (ITable)pClass;
                }

                //多条规则进行工作
                foreach (EmptyInfo info in infos)
                {
                    //检查空值
                    string whereClause = "";
                    string msg = "";
                    // RuleContent is compared as an exact string. Each supported value yields a
                    // where clause and a message, and anything else is logged as unsupported. Only
                    // 非NULL applies to every field type; the other rules are for text fields only.
                    if (info.RuleContent == "非NULL")
                    {
                        // When IsCheckSpecialStr is true, the text values 'null', 'NULL' and '<空>'
                        // are reported along with real NULLs.
                        if (IsCheckSpecialStr)
                        {
                            whereClause = string.Concat(" (", fieldInfo.FieldName, " is NULL OR ", fieldInfo.FieldName, " in ('null','NULL','<空>') )");
                            msg = "值不能为NULL、'NULL'、'<空>'";
                        }
                        else
                        {
                            whereClause = string.Concat(" (", fieldInfo.FieldName, " is NULL)");
                            msg = "值不能为NULL";
                        }
                    }
                    else if (info.RuleContent == "非空文本")
                    {
                        // Text-only rules need both the template value type to be 文本型 and the
                        // actual field to be a string field. Otherwise the rule is skipped
                        // silently for this field.
                        if (fieldInfo.ValueType != "文本型" ||
                            pClass.Fields.get_Field(pFieldIndex).Type != esriFieldType.esriFieldTypeString)
                        {
                            continue;
                        }
                        whereClause = string.Concat(" (", fieldInfo.FieldName, " = '')");
                        msg = "值不能为空文本";
                    }
                    else if (info.RuleContent == "非NULL和空文本")
                    {
                        if (fieldInfo.ValueType != "文本型" ||
                            pClass.Fields.get_Field(pFieldIndex).Type != esriFieldType.esriFieldTypeString)
                        {
                            continue;
                        }
                        whereClause = string.Concat(" ((", fieldInfo.FieldName, " is NULL) OR (", fieldInfo.FieldName, " = ''))");
                        msg = "值不能为NULL或空文本";
                    }
                    else if (info.RuleContent == "首尾非空格")
                    {
                        if (fieldInfo.ValueType != "文本型" ||
                            pClass.Fields.get_Field(pFieldIndex).Type != esriFieldType.esriFieldTypeString)
                        {
                            continue;
                        }
                        // Matches values that start or end with a space, excluding the value that
                        // is exactly one space. Personal databases use '*' as the any-characters
                        // wildcard and others use '%'. For example, ' ab' and 'ab ' match, while
                        // 'a b' does not.
                        whereClause = _isPersonalDatabase ? 
                            string.Concat("(", fieldInfo.FieldName, @" LIKE ' *' OR ", fieldInfo.FieldName, @" LIKE '* ' OR ", fieldInfo.FieldName, @" LIKE ' * ') AND (", fieldInfo.FieldName, " <> ' ')") : 
                            string.Concat("(", fieldInfo.FieldName, @" LIKE ' %' OR ", fieldInfo.FieldName, @" LIKE '% ' OR ", fieldInfo.FieldName, @" LIKE ' % ') AND (", fieldInfo.FieldName, " <> ' ')");
                        msg = "值首尾不能包含空格";
                    }
                    else if (info.RuleContent == "非空格")
                    {
                        if (fieldInfo.ValueType != "文本型" ||
                            pClass.Fields.get_Field(pFieldIndex).Type != esriFieldType.esriFieldTypeString)
                        {
                            continue;
                        }
                        // Adds to the leading and trailing test a check on the trimmed value for
                        // an inner space with at least one character on each side, where '?' or
                        // '_' stands for one character. For example, 'a b' matches and 'ab' does
                        // not. A value of exactly one space is excluded in both branches.
                        whereClause = _isPersonalDatabase ? 
                            string.Concat("((TRIM(BOTH ' ' FROM ", fieldInfo.FieldName, ") LIKE '*?* *?*') AND (", fieldInfo.FieldName, @" <> ' ') OR (", fieldInfo.FieldName, @" LIKE ' *' OR ", fieldInfo.FieldName, @" LIKE '* ' OR ", fieldInfo.FieldName, @" LIKE ' * ') AND (", fieldInfo.FieldName, " <> ' '))") : 
                            string.Concat("((TRIM(BOTH ' ' FROM ", fieldInfo.FieldName, ") LIKE '%_% %_%') AND (", fieldInfo.FieldName, @" <> ' ') OR (", fieldInfo.FieldName, @" LIKE ' %' OR ", fieldInfo.FieldName, @" LIKE '% ' OR ", fieldInfo.FieldName, @" LIKE ' % ') AND (", fieldInfo.FieldName, " <> ' '))");
                        msg = "值不能包含空格";
                    }
                    else
                    {
                        // The unsupported content is logged with a fixed progress value of 50, and
                        // that rule is skipped for this field.
                        Log(enumOperatorState.WithLog, enumMessageType.Tips, "模板的空值规则不支持“" + info.RuleContent + "”空值规则，请核查。", 50);
                        continue;
                    }

                    //构造检查过滤器
                    IQueryFilter pQueryFilter = new QueryFilterClass
                    {
                        WhereClause = string.IsNullOrWhiteSpace(info.Filter) ? whereClause : "(" + info.Filter + ") and " + whereClause,
                        SubFields = pFeatureClass != null ? (pFeatureClass.OIDFieldName + ", " + pFeatureClass.ShapeFieldName + ", " + fieldInfo.FieldName) : (table.OIDFieldName + ", " + fieldInfo.FieldName)
                    };

                    // The query filter above fetches only the object ID, the shape (for feature
                    // classes) and the checked field. For example, filter 'A = 1' with clause ' (F
                    // is NULL)' gives '(A = 1) and  (F is NULL)'. Feature classes and tables then
                    // take parallel paths, and only the feature-class path attaches a location to
                    // per-row records.
                    if (pFeatureClass != null)
                    {
                        // ByBase writes one record per matching row. Any other export type writes
                        // one summary record per field and rule, holding the count and no
                        // location.
                        if(RecordExportType == enumRecordExportType.ByBase)
                        {
                            // The second Search argument requests a recycling cursor, so each
                            // feature is used and released inside the loop before the next one is
                            // fetched.
                            IFeatureCursor pFeatureCursor = pFeatureClass.Search(pQueryFilter, true);
                            IFeature pFeature = null;
                            while ((pFeature = pFeatureCursor.NextFeature()) != null)
                            {
                                object value = pFeature.get_Value(pFieldIndex);
                                // With IsExceptEnglish off, every matched row is reported. With it
                                // on, the trimmed value is reported only if a whitespace run
                                // touches a character that is neither an A–Z or a–z letter nor
                                // whitespace. For example, 'ab cd' is not reported, while '中 文'
                                // and 'a 1' are. A NULL value formats as an empty string, so it is
                                // not reported when the option is on.
                                if (!IsExceptEnglish || IsExceptEnglish && new Regex(@"([^A-Za-z\s]\s+)|(\s+[^A-Za-z\s])").IsMatch(string.Format("{0}", value).Trim()))
                                {
                                    // ShapeCopy is passed to GetGeometryCenter, and the returned
                                    // point becomes the record's location. The message includes
                                    // the feature OID and the current field value.
                                    object geo = GetGeometryCenter(pFeature.ShapeCopy);
                                    string errMsg = string.Format("{0}图层{1}要素{2}字段[{3}={4}]{5}。{6}", info.BeforeMsg, fieldInfo.LayerName, pFeature.OID, fieldInfo.FieldName, value, msg, info.AfterMsg);
                                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CommonFaultlRecord, enumFaultType.Unknow, errMsg, 1, geo);
                                    RecordCollection.Add(record);
                                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(geo);
                                }
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pFeature);
                            }
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pFeatureCursor);
                        }
                        else
                        {
                            int searchCount = 0;

                            //进行英文、拼音中包括空格的过滤
                            if (IsExceptEnglish)
                            {
                                // With IsExceptEnglish on, the count needs the same regex test for
                                // each row, so the rows are walked one by one. Otherwise the
                                // database counts the matches directly through FeatureCount.
                                IFeatureCursor pFeatureCursor = pFeatureClass.Search(pQueryFilter, true);
                                IFeature pFeature = null;
                                while ((pFeature = pFeatureCursor.NextFeature()) != null)
                                {
                                    object value = pFeature.get_Value(pFieldIndex);
                                    if (!IsExceptEnglish || IsExceptEnglish && new Regex(@"([^A-Za-z\s]\s+)|(\s+[^A-Za-z\s])").IsMatch(string.Format("{0}", value).Trim()))
                                    {
                                        searchCount++;
                                    }
                                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pFeature);
                                }
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pFeatureCursor);
                            }
                            else
                            {
                                searchCount = pFeatureClass.FeatureCount(pQueryFilter);
                            }

                            //输出
                            if (searchCount > 0)
                            {
                                // The summary message reads prefix, layer, field, count, rule
                                // message and suffix. For example, 3 NULL rows give
                                // '…有3条值不能为NULL。…'.
                                string errMsg = string.Format("{0}图层{1}字段{2}有{3}条{4}。{5}", info.BeforeMsg, fieldInfo.LayerName, fieldInfo.FieldName, searchCount, msg, info.AfterMsg);
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CommonFaultlRecord, enumFaultType.Unknow, errMsg, 1, null);
                                RecordCollection.Add(record);
                            }
                        }
                    }
                    else
                    {
                        // Plain tables use the same two export modes, but their records carry no
                        // geometry.
                        if(RecordExportType == enumRecordExportType.ByBase)
                        {
                            ICursor pCursor = table.Search(pQueryFilter, true);
                            IRow pRow = null;
                            while ((pRow = pCursor.NextRow()) != null)
                            {
                                object value = pRow.get_Value(pFieldIndex);
                                if (!IsExceptEnglish || IsExceptEnglish && new Regex(@"([^A-Za-z\s]\s+)|(\s+[^A-Za-z\s])").IsMatch(string.Format("{0}", value).Trim()))
                                {
                                    // Table rows use the same wording as features, with the row
                                    // OID in the object position.
                                    string errMsg = string.Format("{0}图层{1}要素{2}字段[{3}={4}]{5}。{6}", info.BeforeMsg, fieldInfo.LayerName, pRow.OID, fieldInfo.FieldName, value, msg, info.AfterMsg);
                                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CommonFaultlRecord, enumFaultType.Unknow, errMsg, 1, null);
                                    RecordCollection.Add(record);
                                }
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pRow);
                            }
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pCursor);
                        }
                        else
                        {
                            int searchCount = 0;

                            //进行英文、拼音中包括空格的过滤
                            if (IsExceptEnglish)
                            {
                                ICursor pCursor = table.Search(pQueryFilter, true);
                                IRow pRow = null;
                                while ((pRow = pCursor.NextRow()) != null)
                                {
                                    object value = pRow.get_Value(pFieldIndex);
                                    if (!IsExceptEnglish || IsExceptEnglish && new Regex(@"([^A-Za-z\s]\s+)|(\s+[^A-Za-z\s])").IsMatch(string.Format("{0}", value).Trim()))
                                    {
                                        searchCount++;
                                    }
                                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pRow);
                                }
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pCursor);
                            }
                            else
                            {
                                // RowCount evaluates the filter in the database without fetching
                                // any rows.
                                searchCount = table.RowCount(pQueryFilter);
                            }

                            //输出
                            if (searchCount > 0)
                            {
                                string errMsg = string.Format("{0}图层{1}字段{2}有{3}条{4}。{5}", info.BeforeMsg, fieldInfo.LayerName, fieldInfo.FieldName, searchCount, msg, info.AfterMsg);
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CommonFaultlRecord, enumFaultType.Unknow, errMsg, 1, null);
                                RecordCollection.Add(record);
                            }
                        }
                    }

                    //释放资源
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pQueryFilter);
                }
                
                // currentNum counts only entries that reach this point. When entries are skipped
                // by the continues above, the logged progress stays below 80.
                currentNum++;
                if (currentNum % outputTotalNum == 0)
                {
                    process = emptyProcess + (currentNum * iterProcess / fieldInfos.Count);
                    Log(enumOperatorState.WithLog, enumMessageType.CheckStart, string.Format("已检查{0}条属性空值规则...", currentNum), process);
                }
            }
        }

        /// <summary>
        /// 获取要素几何图形的中心点。
        /// </summary>
        /// <param name="geometry">几何图形。</param>
        /// <returns>点状的几何图形。</returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // An absent or empty geometry yields a new point at (0, 0), so a location object is
            // still returned.
            if (geometry == null || geometry.IsEmpty)
            {
                IPoint point0 = new PointClass();
                point0.X = 0;
                point0.Y = 0;
                return point0;
            }

            // pCenterPoint starts as a new point with no coordinates set. It is returned as it is
            // for geometries that are not a point, polyline or polygon, and when LabelPoint
            // throws.
            IPoint pCenterPoint = new PointClass();
            IPoint point = geometry as IPoint;
            if (point != null)
            {
                // A point geometry is returned as the same object rather than a new one.
                pCenterPoint = point;
            }
            else
            {
                IPolyline polyline = geometry as IPolyline;
                if (polyline != null)
                {
                    double length = polyline.Length;
                    // With asRatio false, length / 2 is read as a distance along the line, and the
                    // result is written into pCenterPoint. For example, a 10-unit line yields the
                    // point 5 units from its start.
                    polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, pCenterPoint);
                }
                else
                {
                    IPolygon polygon = geometry as IPolygon;
                    if (polygon != null)
                    {
                        IArea area = polygon as IArea;
                        if (area != null)
                        {
                            try
                            {
                                // Any exception from LabelPoint is swallowed, and the blank
                                // starting point is kept.
                                pCenterPoint = area.LabelPoint;
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }
            }
            return pCenterPoint;
        }
    }
}
