/*
 * Reads a spreadsheet template of per-layer, per-field value rules and checks the attribute values
 * of a geodatabase's feature classes or tables against them, recording each violation as an error
 * check record. Execute handles one rule at a time: it parses parameters, reads the template into
 * a dictionary keyed by layer name, opens the workspace and passes each layer to StartCheck.
 * StartCheck runs the blank-space check and then the illegal-character check for each field; each
 * builds one SQL where clause from its items and scans the matching rows through GetRowFromLayer,
 * and a separate regex pass follows. All results collect in the shared RecordCollection, which
 * OutMsg writes and clears at the end of every rule. The _isPersonalDatabase flag is set per rule
 * from the data path and selects '*' or '%' as the LIKE wildcard.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using DRAMELIO.Table.IllegalCharacter.Entity;
using DRAMELIO.Table.IllegalCharacter.Eum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAMELIO.Table.IllegalCharacter
{
    /// <summary>
    /// 非法字符检查
    /// </summary>
    [Operator("李明", "非法字符", "15b900ce-43a5-491e-b798-e16ced7c38f6", "F01", "检查字段属性值是否包含非法字符，格式：<br>" +
        "<b>图层名称</b>    <b>字段名称</b>    空格值    非法字符    过滤条件    正则表达    非法字符描述<br>" +
        "1、【空格值】：-1：不检查；0：首末不能包含空格；1：中间不能包含空格(除英文字符外前后不能为空白，排除首末为空)；" +
        "2：不能为空文本和空格；3：不能为null。检查多项用分号分隔，如：0；2；1；<br>" +
        "2、【非法字符】：不能包含指定的特殊字符，如换行符、分号等(多项分号分隔)；<br>" +
        "3、【正则表达】：字段填写的值需要满足表达式。"
        , Category = "属性值定义")]
    [Version("李明", "20231009", "添加属性值空格值检查。")]
    [Version("李明", "20231010", "添加属性值非法字符检查。")]
    [Version("李明", "20231012", "添加属性值正则表达检查、过滤条件、错误描述及多行检查项。")]
    [Version("李明", "20240612", "中间不能包含空格检查修改为除英文字符外前后不能为空白（排除首末为空）。")]
    [Version("李明", "20240621", "非法字符检查意见错误定位点输出添加。")]
    [Version("李明", "20240626", "正则验证检查算法优化。")]
    [Version("李明", "20240914","检查算子优化调整。")]
    class IllegalCharacterOp : CheckOperator
    {
        #region 字段

        /// <summary>
        /// 是否为个人数据库
        /// </summary>
        private bool _isPersonalDatabase = false;

        /// <summary>
        /// 表名
        /// </summary>
        private readonly string _tableName = "字段结构定义";

        /// <summary>
        /// 图层名称列名
        /// </summary>
        private readonly string _colLayerName = "图层名称";

        /// <summary>
        /// 字段名称列名
        /// </summary>
        private readonly string _colFieldName = "字段名称";

        /// <summary>
        /// 空格值列名
        /// </summary>
        private readonly string _colBlankCheckCategory = "空格值";

        /// <summary>
        /// 非法字符列名
        /// </summary>
        private readonly string _colIllegalCharacter = "非法字符";

        /// <summary>
        /// 过滤条件列名
        /// </summary>
        private readonly string _colWhereClause = "过滤条件";

        /// <summary>
        /// 正则表达列名
        /// </summary>
        private readonly string _colRegex = "正则表达";

        /// <summary>
        /// 非法字符描述列名
        /// </summary>
        private readonly string _colDescirbe = "非法字符描述";

        #endregion

        #region 属性
        /// <summary>
        /// 模板文件
        /// </summary>
        /// <remarks>不能为空</remarks>
        [Parameter("非法字符模板文件", typeof(string), "属性值定义", "非法字符定义模板文件，表名：字段结构定义，列名：<b>图层名称</b>、<b>字段名称</b>、空格值、非法字符、过滤条件、正则表达、非法字符描述。",
            enumParameterType.File, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue("*.xlsx")]
        public string TemplateFile { get; set; }
        #endregion

        #region 读取模板文件
        /// <summary>
        /// 读取字段定义信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fieldDefineInfos"></param>
        /// <param name="minProgress"></param>
        /// <returns></returns>
        private bool ReadFieldDefineInfo(string filePath, out Dictionary<string, List<FieldDefineInfo>> fieldDefineInfos, int minProgress)
        {
            // The out dictionary is created first, so on any failure the caller still receives an
            // empty dictionary instead of null.
            fieldDefineInfos = new Dictionary<string, List<FieldDefineInfo>>();

            try
            {
                if (!System.IO.File.Exists(filePath))
                    throw new Exception($"excel文件[{filePath}]不存在");
                // Loads the sheet named by _tableName; a null result is reported as that sheet
                // being absent from the workbook.
                var dt = ExcelHelper.ImportExcel(filePath, _tableName, true);
                if (dt == null)
                    throw new Exception($"excel文件[{System.IO.Path.GetFileName(filePath)}]不存在表{_tableName}");
                // Layer and field name columns are mandatory; a missing one is thrown and turned
                // into a warn record by the catch at the end.
                if (!dt.Columns.Contains(_colLayerName))
                    throw new Exception($"模板文件[{System.IO.Path.GetFileName(filePath)}]未包含列“{_colLayerName}”，无法进行检查");
                if (!dt.Columns.Contains(_colFieldName))
                    throw new Exception($"模板文件[{System.IO.Path.GetFileName(filePath)}]未包含列“{_colFieldName}”，无法进行检查");

                // The remaining columns are optional, and each flag decides whether its column is
                // read for every row.
                bool hasBlankCheckCategory = dt.Columns.Contains(_colBlankCheckCategory);
                bool hasIllegalCharacter = dt.Columns.Contains(_colIllegalCharacter);
                bool hasRegex = dt.Columns.Contains(_colRegex); 
                bool hasWhereClause = dt.Columns.Contains(_colWhereClause); 
                bool hasDescirbe = dt.Columns.Contains(_colDescirbe);
                // Without at least one of the three check columns there is nothing to test, so the
                // method returns false with no record or log, and the caller skips the rule;
                // filter and description columns alone are not enough.
                if (!hasBlankCheckCategory && !hasIllegalCharacter && !hasRegex)
                    return false;

                // The valid numeric codes of EnumBlankCheckCategory, used both to validate each
                // blank-space entry and to list the allowed codes in the error message.
                var blankCheckCategories = EnumExt.GetValues(typeof(EnumBlankCheckCategory));

                // The row number in the error messages is this zero-based DataTable index.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var row = dt.Rows[i];

                    var layerName = row[_colLayerName].ForceToString(true);
                    if (string.IsNullOrWhiteSpace(layerName))
                    {
                        // One row with an empty layer name aborts the whole template read rather
                        // than only that row.
                        throw new Exception($"模板文件[{System.IO.Path.GetFileName(filePath)}]第{i}行，图层名称不能为空。");
                    }
                    var fieldNameTemp = row[_colFieldName].ForceToString(true);
                    if (string.IsNullOrWhiteSpace(fieldNameTemp))
                    {
                        throw new Exception($"模板文件[{System.IO.Path.GetFileName(filePath)}](图层{layerName})第{i}行，字段名称不能为空。");
                    }

                    // Collects the check items built from this one row; every item shares the
                    // row's where clause and description.
                    var checkItems = new List<ICheckItem>();

                    // A missing filter or description column yields an empty string, which later
                    // means no filter and no description text.
                    var whereClause = hasWhereClause ? row[_colWhereClause].ForceToString(true) : "";
                    var describe = hasDescirbe ? row[_colDescirbe].ForceToString(true) : "";

                    #region 空格值
                    if (hasBlankCheckCategory)
                    {
                        // Each row yields at most one blank-space item, carrying all the codes
                        // listed in the cell.
                        BlankSpaceCheckItem blankSpaceCheckItem = new BlankSpaceCheckItem(whereClause, describe);
                        var blankCheckCategory = row[_colBlankCheckCategory].ForceToString(true);
                        // Splits on the full-width or ASCII semicolon and drops empty entries, so
                        // "0；2；1；" gives the three codes 0, 2 and 1.
                        var strValues = blankCheckCategory.Split(new char[] { '；', ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        // An empty cell becomes NotCheck, which BlankSpaceCheck filters out, so
                        // the item is stored but never queried.
                        if (strValues.Count < 1)
                        {
                            blankSpaceCheckItem.BlankCheckCategories = new List<EnumBlankCheckCategory> { EnumBlankCheckCategory.NotCheck };
                        }
                        else
                        {
                            var tempCheckCategories = new List<EnumBlankCheckCategory>();
                            foreach (var strValue in strValues)
                            {
                                // Whitespace-only entries, such as a space between two separators,
                                // are skipped instead of failing the parse.
                                if (string.IsNullOrWhiteSpace(strValue))
                                {
                                    continue;
                                }

                                // A non-integer or a code not defined in the enum throws and
                                // aborts the whole template read, naming the layer, field and raw
                                // cell text.
                                if (!int.TryParse(strValue, out int intValue) || !blankCheckCategories.Contains(intValue))
                                {
                                    throw new Exception($"图层{layerName}字段{fieldNameTemp}列{_colBlankCheckCategory}值“{blankCheckCategory}”格式错误，检查项只能包含{String.Join("、", blankCheckCategories)}");
                                }
                                tempCheckCategories.Add((EnumBlankCheckCategory)intValue);
                            }
                            // If every entry was whitespace, the list set by the constructor is
                            // kept and the count test below decides whether the item is used.
                            if (tempCheckCategories.Count > 0)
                                blankSpaceCheckItem.BlankCheckCategories = tempCheckCategories;
                        }
                        if (blankSpaceCheckItem.BlankCheckCategories.Count > 0)
                            checkItems.Add(blankSpaceCheckItem);
                    }
                    #endregion

                    #region 非法字符
                    if (hasIllegalCharacter)
                    {
                        // Each row yields at most one illegal-character item, whose list holds
                        // every character or string named in the cell.
                        IllegalCharacterCheckItem illegalCharacterCheckItem = new IllegalCharacterCheckItem(whereClause, describe);
                        var illegalCharacter = row[_colIllegalCharacter].ForceToString(true);
                        //将字符串中"\;"或"\；"转换成字符';'或'；'
                        if (illegalCharacter.Contains("\\;") || illegalCharacter.Contains("\\；"))
                        {
                            // An escaped semicolon ("\;" or "\；") adds both semicolon forms as
                            // illegal characters and is removed before splitting, so it is not
                            // read as a separator; for example "\;；#" yields ";", "；" and "#".
                            illegalCharacterCheckItem.IllegalCharacters.Add(";");
                            illegalCharacterCheckItem.IllegalCharacters.Add("；");
                            illegalCharacter = illegalCharacter.Replace("\\;", "");
                            illegalCharacter = illegalCharacter.Replace("\\；", "");
                        }

                        // Each remaining token is one illegal string, which may be several
                        // characters long, such as a line break typed as the escape text "\r\n".
                        var illegalCharacters = illegalCharacter.Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        // The item is added only when it holds at least one illegal string, either
                        // from the split or from an escaped semicolon.
                        if (illegalCharacters.Count > 0 || illegalCharacterCheckItem.IllegalCharacters.Count > 0)
                        {
                            illegalCharacterCheckItem.IllegalCharacters.AddRange(illegalCharacters);
                            checkItems.Add(illegalCharacterCheckItem);
                        }
                    }
                    #endregion

                    #region 正则表达
                    if (hasRegex)
                    {
                        RegexCheckItem regexCheckItem = new RegexCheckItem(whereClause, describe);
                        // The pattern is taken as written; an empty cell means the row adds no
                        // regex item.
                        regexCheckItem.RegexPattern = row[_colRegex].ForceToString(true);
                        if (!string.IsNullOrWhiteSpace(regexCheckItem.RegexPattern)) checkItems.Add(regexCheckItem);
                    }
                    #endregion

                    // Rows with the same layer and field merge: their items are appended to the
                    // existing FieldDefineInfo, so one field can carry several items of each kind,
                    // each with its own filter. Both the layer key and the field name comparison
                    // are case-sensitive.
                    if (fieldDefineInfos.ContainsKey(layerName))
                    {
                        var index = fieldDefineInfos[layerName].FindIndex(v => v.FieldName.Equals(fieldNameTemp));
                        if (index > -1)
                        {
                            fieldDefineInfos[layerName][index].CheckItems.AddRange(checkItems);
                        }
                        else
                        {
                            fieldDefineInfos[layerName].Add(new FieldDefineInfo(layerName, fieldNameTemp, checkItems));
                        }
                    }
                    else
                        fieldDefineInfos.Add(layerName, new List<FieldDefineInfo>() { new FieldDefineInfo(layerName, fieldNameTemp, checkItems) });
                }

                // Every data row adds or extends an entry, so the dictionary is empty only when
                // the sheet has no rows; that case is reported as a warn record and the rule is
                // skipped.
                if (fieldDefineInfos.Count < 1)
                {
                    OutputLogOrRecord($"模板文件[{System.IO.Path.GetFileName(filePath)}]非法字符检查内容为空，无法继续检查。", enumRecordType.Warn, enumMessageType.error, minProgress);
                    return false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception during reading, including the format errors thrown above, becomes
                // one warn record plus an error log entry, and the rule is skipped.
                OutputException(ex, minProgress, $"模板文件[{filePath}]读取异常");
                return false;
            }
        }

        #endregion

        #region 非法字符检查

        /// <summary>
        /// 开始检查
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="layerName"></param>
        /// <param name="fieldDefineInfos"></param>
        /// <param name="minProgress"></param>
        /// <param name="maxProgress"></param>
        /// <returns></returns>
        private bool StartCheck(IWorkspace workspace, string layerName, List<FieldDefineInfo> fieldDefineInfos, int minProgress,
            int maxProgress)
        {
            try
            {
                // An empty field list means there is nothing to check for this layer, which counts
                // as success.
                if (fieldDefineInfos.Count < 1) return true;
                using (var releaser = new ComReleaser())
                {
                    #region 获取图层对象
                    IClass featureClassOrTable = null;
                    // A feature class is tried before a table with the same name; the ComReleaser
                    // frees whichever object was opened when the using block ends.
                    if (workspace.ExistsDataset(layerName, esriDatasetType.esriDTFeatureClass))
                    {
                        featureClassOrTable = workspace.OpenFeatureClass(layerName);
                        releaser.ManageLifetime(featureClassOrTable);
                    }
                    else if (workspace.ExistsDataset(layerName, esriDatasetType.esriDTTable))
                    {
                        featureClassOrTable = workspace.OpenTable(layerName);
                        releaser.ManageLifetime(featureClassOrTable);
                    }
                    // A missing layer only logs a warning and produces no check record; Execute
                    // does not act on the false result.
                    if (featureClassOrTable == null)
                    {
                        this.Log(enumOperatorState.Ready, enumMessageType.warn, $"图层{layerName}不存在，跳过检查。", maxProgress);
                        return false;
                    }
                    #endregion
                    //计算进度
                    var stepProcess = (maxProgress - minProgress) / 3 / fieldDefineInfos.Count;
                    // stepProcess spreads a third of the layer's progress range over its fields by
                    // integer division; for example a range of 10 to 45 with 5 fields gives 35 / 3
                    // = 11, then 11 / 5 = 2.
                    foreach (var fieldDefineInfo in fieldDefineInfos)
                    {
                        // A field absent from the layer logs a warning and is skipped; the regex
                        // pass below repeats the same test.
                        if (featureClassOrTable.FindField(fieldDefineInfo.FieldName)< 0)
                        {
                            this.Log(enumOperatorState.Ready, enumMessageType.warn, $"图层{fieldDefineInfo.LayerName}字段{fieldDefineInfo.FieldName}不存在，跳过检查。", maxProgress);
                            continue;
                        }

                        // Each of the two checks advances progress by half a step, so one field
                        // uses about stepProcess points; with stepProcess 2 each check moves
                        // progress by 1, and with stepProcess 1 progress does not move.
                        int step = stepProcess / 2;
                        //1.空值检查
                        BlankSpaceCheck(featureClassOrTable, fieldDefineInfo, minProgress, minProgress + stepProcess);
                        minProgress += step;

                        //2.非法字符检查
                        IllegalCharacterCheck(featureClassOrTable, fieldDefineInfo, minProgress);
                        minProgress += step;
                    }

                    //3.正则检查
                    var index = fieldDefineInfos.FindIndex(v => v.CheckItems.Find(item => item is RegexCheckItem) != null);
                    if (index < 0) return true;
                    this.Log(enumOperatorState.Ready, enumMessageType.message, $"图层{layerName}开始进行正则验证...", maxProgress);

                    IQueryFilter queryFilter = new QueryFilterClass();
                    releaser.ManageLifetime(queryFilter);
                    //按字段进行正则检查，并应用各检查项的过滤条件
                    foreach (var fieldDefineInfo in fieldDefineInfos)
                    {
                        // The regex pass uses the progress value reached after the blank and
                        // illegal-character checks, and checks fields in template order.
                        if (featureClassOrTable.FindField(fieldDefineInfo.FieldName) < 0) continue;
                        RegexCheckByField(featureClassOrTable, fieldDefineInfo, minProgress, maxProgress);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                //异常信息日志
                OutputException(ex, minProgress, $"图层{fieldDefineInfos[0].LayerName}检查异常");
                // A layer-level exception becomes a warn record named after the first field's
                // layer, and the next layer is still checked.
                return false;
            }
            finally
            {
                // Forces a full collection and waits for finalizers after every layer, on success
                // or failure, so COM objects still referenced by managed wrappers, such as rows
                // passed to callbacks, are freed before the next layer is opened.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// 空格值字段检查
        /// </summary>
        /// <param name="featureClassOrTable"></param>
        /// <param name="fieldDefineInfo"></param>
        private void BlankSpaceCheck(IClass featureClassOrTable, FieldDefineInfo fieldDefineInfo, int minProgress, int maxProgress)
        {
            // A null field definition has nothing to check.
            if (fieldDefineInfo == null || fieldDefineInfo.CheckItems.Count < 0) return;
            // Only items without NotCheck are used, so an item that mixes NotCheck with other
            // codes, such as "-1;0", is dropped as a whole.
            var blankSpaceCheckItems = fieldDefineInfo.CheckItems.FindAll(v => (v is BlankSpaceCheckItem item) && !item.BlankCheckCategories.Contains(EnumBlankCheckCategory.NotCheck)).Cast<BlankSpaceCheckItem>().ToList();
            if (blankSpaceCheckItems.Count < 1) return;

            this.Log(enumOperatorState.Ready, enumMessageType.state, $"图层{fieldDefineInfo.LayerName}字段{fieldDefineInfo.FieldName}开始进行空格值检查...", minProgress);

            #region 生成空白值判断的SQL
            // sqlWhere ORs together one condition per item, and blankCheckCategories gathers the
            // codes of every contributing item; those codes decide whether a non-string field is
            // queried and which wording a message gets.
            string sqlWhere = "";
            List<EnumBlankCheckCategory> blankCheckCategories = new List<EnumBlankCheckCategory>();
            // For a non-string field only the Null code produces a condition; the LIKE and
            // empty-text tests are skipped for it.
            var isStringField = featureClassOrTable.Fields.get_Field(featureClassOrTable.FindField(fieldDefineInfo.FieldName)).Type == esriFieldType.esriFieldTypeString;
            List<string> describes = new List<string>();
            foreach (var blankSpaceCheckItem in blankSpaceCheckItems)
            {
                if (blankSpaceCheckItem.BlankCheckCategories.Contains(EnumBlankCheckCategory.NotCheck))
                    continue;
                var condition = "";
                //是否存在空格和非法值筛选
                bool isExistEmptyAndNonefoundAndOutOfRange = blankSpaceCheckItem.BlankCheckCategories.Contains(EnumBlankCheckCategory.Empty);
                var checkCategories = new List<EnumBlankCheckCategory>(blankSpaceCheckItem.BlankCheckCategories);
                foreach (EnumBlankCheckCategory category in checkCategories)
                {
                    var conditionByCatogory = "";
                    if (!isStringField && category != EnumBlankCheckCategory.Null)
                        continue;
                    switch (category)
                    {
                        case EnumBlankCheckCategory.StartEnd:
                            // StartEnd selects values that begin or end with a space, and excludes
                            // a value that is exactly one space; '*' is the personal-geodatabase
                            // wildcard and '%' is used for other databases.
                            conditionByCatogory = _isPersonalDatabase ?
                                $"({fieldDefineInfo.FieldName} LIKE ' *' OR {fieldDefineInfo.FieldName} LIKE '* ' OR {fieldDefineInfo.FieldName} LIKE ' * ') AND ({fieldDefineInfo.FieldName} <> ' ')"
                                : $"({fieldDefineInfo.FieldName} LIKE ' %' OR {fieldDefineInfo.FieldName} LIKE '% ' OR {fieldDefineInfo.FieldName} LIKE ' % ') AND ({fieldDefineInfo.FieldName} <> ' ')";
                            break;
                        case EnumBlankCheckCategory.Middle:
                            // Middle trims both ends and then requires a space with at least one
                            // character on each side ('?' and '_' each match one character); for
                            // example "a b" is selected, while "ab " trims to "ab" and is not.
                            conditionByCatogory =
                                _isPersonalDatabase ?
                                $"(TRIM(BOTH ' ' FROM {fieldDefineInfo.FieldName}) LIKE '*?* *?*') AND ({fieldDefineInfo.FieldName} <> ' ')"
                                : $"(TRIM(BOTH ' ' FROM {fieldDefineInfo.FieldName}) LIKE '%_% %_%') AND ({fieldDefineInfo.FieldName} <> ' ')";
                            break;
                        case EnumBlankCheckCategory.Empty:
                            // Empty matches only the empty string; values of spaces alone are
                            // reached through the guard removal described above.
                            conditionByCatogory = $" ({fieldDefineInfo.FieldName} = '')";
                            break;
                        case EnumBlankCheckCategory.Null:
                            conditionByCatogory = $" ({fieldDefineInfo.FieldName} is NULL)";
                            break;
                    }
                    // The codes of one item are ORed, so "0;3" on a string field gives the
                    // StartEnd condition OR the IS NULL condition.
                    condition = string.IsNullOrWhiteSpace(condition) ? $"({conditionByCatogory})" : $"{condition} OR ({conditionByCatogory})";
                }
                if (string.IsNullOrWhiteSpace(condition))
                    continue;
                //去除无效条件
                condition = isExistEmptyAndNonefoundAndOutOfRange? condition.Replace($"AND ({fieldDefineInfo.FieldName} <> ' ')", ""):condition;

                //添加子项过滤
                condition = string.IsNullOrWhiteSpace(blankSpaceCheckItem.WhereClasue) ? condition : $"({condition}) AND ({blankSpaceCheckItem.WhereClasue})";
                // Codes are collected even from items whose own filter limits them, so the message
                // wording reflects every item of the field.
                blankCheckCategories.AddRange(blankSpaceCheckItem.BlankCheckCategories);
                // Each item is wrapped in parentheses together with its own filter before being
                // ORed, so one item's filter never narrows another item's condition.
                sqlWhere = string.IsNullOrWhiteSpace(sqlWhere) ? $"({condition})" : $"{sqlWhere} OR ({condition})";
                // Descriptions from all contributing items are joined into every per-row message
                // for this field, whichever item selected the row.
                if (!string.IsNullOrWhiteSpace(condition) && !string.IsNullOrWhiteSpace(blankSpaceCheckItem.Describe))
                    describes.Add(blankSpaceCheckItem.Describe);
            }
            #endregion

            #region 通过SQL查询记录
            // IFeatureClass is tested before ITable; when it matches, the shape field is also
            // fetched and the error can be placed on the map.
            IFeatureClass featureClass = null;
            ITable table = null;
            if (featureClassOrTable is IFeatureClass) featureClass = (IFeatureClass)featureClassOrTable;
            else if (featureClassOrTable is ITable) table = (ITable)featureClassOrTable;
            if (featureClass == null && table == null) return;

            //非字符串字段且检查项为空是
            var fieldIndex = featureClassOrTable.FindField(fieldDefineInfo.FieldName);
            var field = featureClassOrTable.Fields.get_Field(fieldIndex);
            // Non-string fields go on only when Null is among the collected categories, and only
            // their Null conditions are queried, since the LIKE and '' conditions make sense only
            // for text. For example, a numeric field with "0;3" is checked for null only.
            if (field.Type != esriFieldType.esriFieldTypeString
                && !blankCheckCategories.Contains(EnumBlankCheckCategory.Null))
            {
                return;
            }

            try
            {
                // The ComReleaser frees the query filter when the scan ends, even if it throws.
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);

                    // The clause can hold several items' conditions; for a non-string field that
                    // reaches this point only its Null conditions were built.
                    queryFilter.WhereClause = sqlWhere;

                    // SubFields limits the fetched columns to the OID, the shape for feature
                    // classes, and the checked field, which is all the callback reads.
                    queryFilter.SubFields = featureClass != null ? $"{featureClass.OIDFieldName}, {featureClass.ShapeFieldName}, {fieldDefineInfo.FieldName}"
                        : $"{table.OIDFieldName}, {fieldDefineInfo.FieldName}";

                    // Null, empty and all-blank values are counted and reported once per field as
                    // summary records; every other selected value gets its own per-row record.
                    int countByNull = 0;
                    int countByEmpty = 0;
                    int countByBlankSpace = 0;
                    //输出检查意见
                    GetRowFromLayer(featureClassOrTable, queryFilter, row =>
                    {
                        var fieldValue = row.Value[fieldIndex];
                        string strTemp = "";
                        // Values are classified in order: DBNull first, then "" or a single tab as
                        // empty, then any other whitespace-only text as blank, and anything else
                        // gets a per-row message.
                        if (fieldValue == DBNull.Value)
                            countByNull++;
                        else if ("".Equals($"{fieldValue}") || "\t".Equals($"{fieldValue}"))
                            countByEmpty++;
                        else if (string.IsNullOrWhiteSpace($"{fieldValue}"))
                            countByBlankSpace++;
                        else
                        {
                            // With StartEnd and no Middle, every remaining selected value is
                            // reported as having leading or trailing spaces.
                            if(blankCheckCategories.Contains(EnumBlankCheckCategory.StartEnd)
                                && !blankCheckCategories.Contains(EnumBlankCheckCategory.Middle))
                            {
                                strTemp = "属性值首末不能包含空格";
                            }
                            else if(!blankCheckCategories.Contains(EnumBlankCheckCategory.StartEnd)
                                && blankCheckCategories.Contains(EnumBlankCheckCategory.Middle))
                            {
                                // With Middle and no StartEnd, the regex looks for a run of spaces
                                // next to a character that is neither an ASCII letter nor
                                // whitespace; "New York" has no such run and is skipped, while "A
                                // 1" is reported.
                                strTemp = "属性值中间不能包含空格";
                                //删除大小写字母是的非中间空格
                                if (new Regex(@"([^A-Za-z\s]\s+)|(\s+[^A-Za-z\s])").Matches($"{fieldValue}".Trim()).Count < 1)
                                    return;
                            }
                            else
                            {
                                //删除大小写字母是的非中间空格
                                if (blankCheckCategories.Contains(EnumBlankCheckCategory.Middle) && new Regex(@"([^A-Za-z\s]\s+)|(\s+[^A-Za-z\s])").Matches($"{fieldValue}".Trim()).Count < 1)
                                    return;
                                // When both codes or neither are set, letter-only spacing is
                                // skipped if Middle is set, and the wording is chosen by trimming:
                                // " a 1" trims to "a 1", which still holds a space and is shorter
                                // than the original, so both faults are named.
                                strTemp = $"{fieldValue}".Trim().Contains(" ")
                                    ? $"{fieldValue}".Trim().Length == $"{fieldValue}".Length ? "属性值中间不能包含空格" : "属性值首末、中间不能有空格"
                                    : "属性值首末不能包含空格";
                            }

                            // Only features with a non-empty shape get an error location; table
                            // rows and empty shapes are recorded without geometry.
                            object geometry = null;
                            var feature = row as IFeature;
                            if (feature != null && feature.Shape != null && !feature.Shape.IsEmpty)
                            {
                                // ShapeCopy is passed so that working out the center never touches
                                // the row's own shape.
                                geometry = GetGeometryCenter(feature.ShapeCopy);
                            }

                            // The message names the layer, OID, field and value, the chosen
                            // wording, and, when present, the joined template descriptions in
                            // parentheses.
                            var describe = describes.Count > 0 ? $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValue}]{strTemp}({string.Join("、", describes)})。"
                            : $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValue}]{strTemp}。";
                            this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                     enumRecordType.Error, enumFaultType.Self, describe, geometry: geometry));
                        }
                    });
                    // Summary records are written after the scan, with at most one each for the
                    // null, empty and blank counts.
                    if (countByNull > 0)
                        this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                     enumRecordType.Error, enumFaultType.Self, $"图层{fieldDefineInfo.LayerName}字段{fieldDefineInfo.FieldName}有{countByNull}条值为null。"));
                    if (countByEmpty > 0)
                        this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                     enumRecordType.Error, enumFaultType.Self, $"图层{fieldDefineInfo.LayerName}字段{fieldDefineInfo.FieldName}有{countByEmpty}条值为空。"));
                    if (countByBlankSpace > 0)
                        this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                     enumRecordType.Error, enumFaultType.Self, $"图层{fieldDefineInfo.LayerName}字段{fieldDefineInfo.FieldName}有{countByBlankSpace}条值为空格。"));
                }
            }
            catch (System.Exception ex)
            {
                //异常信息日志
                OutputException(ex, minProgress, $"图层{fieldDefineInfo.LayerName}字段{fieldDefineInfo.FieldName}空格值检查异常");
            }
            #endregion
        }

        /// <summary>
        /// 非法字段检查
        /// </summary>
        /// <param name="featureClassOrTable"></param>
        /// <param name="fieldDefineInfo"></param>
        private void IllegalCharacterCheck(IClass featureClassOrTable, FieldDefineInfo fieldDefineInfo, int minProgress)
        {
            try
            {
                // A field without check items has nothing to do.
                if (fieldDefineInfo == null || fieldDefineInfo.CheckItems.Count < 1) return;
                //获取检查项
                var illegalCharacterCheckItems = fieldDefineInfo.CheckItems.FindAll(v => (v is IllegalCharacterCheckItem item) && item.IllegalCharacters.Count > 0).Cast<IllegalCharacterCheckItem>().ToList();
                // Only illegal-character items holding at least one string take part; without any,
                // the field is not queried.
                if (illegalCharacterCheckItems.Count < 1) return;

                #region 生成非法字符判断的SQL
                string sqlWhere = "";
                List<string> illegalCharacters = new List<string>();
                List<string> describes = new List<string>();
                // The same wildcard choice as the blank-space check: '*' for personal geodatabases
                // and '%' for other databases.
                string symbolTemp = _isPersonalDatabase ? "*" : "%";
                foreach (var illegalCharacterCheckItem in illegalCharacterCheckItems)
                {
                    //SQL字符串
                    var condition = "";
                    foreach (string illegalCharacter in illegalCharacterCheckItem.IllegalCharacters)
                    {
                        // Tokens typed as the escape text "\r\n" or "\t" become a real line break
                        // or tab inside the LIKE pattern; other tokens are embedded with single
                        // quotes doubled, so "O'" becomes LIKE '%O''%'.
                        var conditionTemp = illegalCharacter.Equals("\\r\\n") ? $" {fieldDefineInfo.FieldName} LIKE '{symbolTemp}\r\n{symbolTemp}'"
                            : illegalCharacter.Equals("\\t") ? $"{fieldDefineInfo.FieldName} LIKE '{symbolTemp}\t{symbolTemp}'"
                            : $"{fieldDefineInfo.FieldName} LIKE '{symbolTemp}{illegalCharacter.Replace("'", "''")}{symbolTemp}'";

                        // The strings of one item are ORed, so a value containing any one of them
                        // is selected.
                        condition = string.IsNullOrWhiteSpace(condition) ? conditionTemp : $" {condition} or {conditionTemp}";
                    }
                    if (string.IsNullOrWhiteSpace(condition))
                        continue;

                    //记录非法字符集合
                    illegalCharacters.AddRange(illegalCharacterCheckItem.IllegalCharacters);
                    //添加子项过滤
                    condition = string.IsNullOrWhiteSpace(illegalCharacterCheckItem.WhereClasue) ? condition : $"({condition}) AND ({illegalCharacterCheckItem.WhereClasue})";
                    // Items are ORed, each with its own filter, the same way as in the blank-space
                    // check.
                    sqlWhere = string.IsNullOrWhiteSpace(sqlWhere) ? $"({condition})" : $"{sqlWhere} OR ({condition})";
                    if (!string.IsNullOrWhiteSpace(condition) && !string.IsNullOrWhiteSpace(illegalCharacterCheckItem.Describe))
                        describes.Add(illegalCharacterCheckItem.Describe);
                }
                #endregion

                #region 通过SQL查询记录
                IFeatureClass featureClass = null;
                ITable table = null;
                if (featureClassOrTable is IFeatureClass) featureClass = (IFeatureClass)featureClassOrTable;
                else if (featureClassOrTable is ITable) table = (ITable)featureClassOrTable;
                // Neither a feature class nor a table means no cursor can be opened, so the check
                // ends without a record.
                if (featureClass == null && table == null) return;

                //非字符串字段时返回
                var fieldIndex = featureClassOrTable.FindField(fieldDefineInfo.FieldName);
                var field = featureClassOrTable.Fields.get_Field(fieldIndex);
                // A non-string field is skipped without a message, after its clause has been
                // built.
                if (field.Type != esriFieldType.esriFieldTypeString)
                {
                    return ;
                }
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);

                    queryFilter.WhereClause = sqlWhere;

                    queryFilter.SubFields = featureClass != null ? $"{featureClass.OIDFieldName}, {featureClass.ShapeFieldName}, {fieldDefineInfo.FieldName}" :
                        $"{table.OIDFieldName}, {fieldDefineInfo.FieldName}";

                    // The query cannot say which string matched, so the callback tests the value
                    // again in C# against each item's strings; a row whose text contains none of
                    // them produces no record.
                    GetRowFromLayer(featureClassOrTable, queryFilter, row =>
                    {
                        //属性值
                        var fieldValue = $"{row.Value[fieldIndex]}";

                        //非法字段
                        string illegalCharacterStr = "";
                        foreach (IllegalCharacterCheckItem illegalCharacterCheckItem in illegalCharacterCheckItems)
                        {
                            List<string> illegalCharacterTemps = new List<string>();
                            foreach (var illegalCharacter in illegalCharacterCheckItem.IllegalCharacters)
                            {
                                //是否包含检查项的非法字符
                                if (!fieldValue.Contains(illegalCharacter)
                                    && !((illegalCharacter.Equals("\\t") || illegalCharacter.Equals("\\\\t")) && (fieldValue.Contains("\t") || fieldValue.Contains("\\\\t")))
                                    && !((illegalCharacter.Equals("\r\n") || illegalCharacter.Equals("\\r\\n")) && (fieldValue.Contains("\r\n") || fieldValue.Contains("\\r\\n"))))
                                    continue;

                                // Line-break and tab tokens are shown as readable names in the
                                // message; other tokens are shown as typed.
                                string illegalCharacterTemp = illegalCharacter;
                                if (illegalCharacterTemp.Equals("\r\n") || illegalCharacterTemp.Equals("\\r\\n"))
                                {
                                    illegalCharacterTemp = "换行符";
                                }
                                if (illegalCharacterTemp.Equals("\t") || illegalCharacterTemp.Equals("\\t"))
                                {
                                    illegalCharacterTemp = "制表符";
                                }
                                illegalCharacterTemps.Add(illegalCharacterTemp);
                            }

                            if (illegalCharacterTemps.Count < 1) continue;
                            // Strings found for one item are joined with ", " and groups from
                            // different items with "、"; finding ";" and "#" in one item and a tab
                            // in another gives ";, #、制表符".
                            illegalCharacterStr= string.IsNullOrWhiteSpace(illegalCharacterStr)? $"{ string.Join(", ", illegalCharacterTemps)}" : $"{illegalCharacterStr}、{string.Join(", ", illegalCharacterTemps)}";
                        }
                        // Nothing found in the text means no record for this row.
                        if (string.IsNullOrEmpty(illegalCharacterStr))
                            return;

                        //错误定位点
                        object geometry = null;
                        var feature = row as IFeature;
                        if (feature != null && feature.Shape != null && !feature.Shape.IsEmpty)
                        {
                            geometry = GetGeometryCenter(feature.ShapeCopy);
                        }

                        //记录非法值检查层
                        var describe = $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValue}]不能包含非法字符：{illegalCharacterStr}。";
                        this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                 enumRecordType.Error, enumFaultType.Self, describe, geometry: geometry));
                    });
                }
                #endregion
            }
            catch (System.Exception ex)
            {
                //异常信息日志
                OutputException(ex, minProgress, $"图层{fieldDefineInfo.LayerName}字段{fieldDefineInfo.FieldName}非法值检查异常");
            }
        }

        /// <summary>
        /// 字段正则验证检查
        /// </summary>
        /// <param name="featureClassOrTable"></param>
        /// <param name="fieldDefineInfo"></param>
        private void RegexCheckByField(IClass featureClassOrTable, FieldDefineInfo fieldDefineInfo, int minProgress, int maxProgress)
        {
            try
            {
                // A field without check items has no regex work.
                if (fieldDefineInfo == null || fieldDefineInfo.CheckItems.Count < 1) return;
                //获取检查项
                var regexCheckItems = fieldDefineInfo.CheckItems.FindAll(v => (v is RegexCheckItem item) && !string.IsNullOrWhiteSpace(item.RegexPattern)).Cast<RegexCheckItem>().ToList();
                // Only regex items with a non-empty pattern are applied.
                if (regexCheckItems.Count < 1) return;

                IFeatureClass featureClass = null;
                ITable table = null;
                if (featureClassOrTable is IFeatureClass) featureClass = (IFeatureClass)featureClassOrTable;
                else if (featureClassOrTable is ITable) table = (ITable)featureClassOrTable;
                // Neither a feature class nor a table means there is nothing to scan.
                if (featureClass == null && table == null) return;

                // The index is looked up once per field; the caller has already skipped fields
                // missing from the layer.
                var fieldIndex = featureClassOrTable.FindField(fieldDefineInfo.FieldName);

                //先处理查询语句不为空的SQL
                var regexCheckItemsByWhereClause = regexCheckItems.FindAll(v => !string.IsNullOrWhiteSpace(v.WhereClasue));
                // Each item with a where clause runs its own query with that clause as the filter,
                // so its pattern is applied only to the rows it selects, and a failing row gets
                // one record per failing item.
                foreach (var checkItem in regexCheckItemsByWhereClause)
                {
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        #region 通过SQL查询记录
                        IQueryFilter queryFilter = new QueryFilterClass();
                        comReleaser.ManageLifetime(queryFilter);
                        queryFilter.WhereClause = checkItem.WhereClasue;
                        queryFilter.SubFields = featureClass != null ? featureClass.OIDFieldName + ", " + featureClass.ShapeFieldName + ", " + fieldDefineInfo.FieldName
                            : table.OIDFieldName + ", " + fieldDefineInfo.FieldName;

                        GetRowFromLayer(featureClassOrTable, queryFilter, row =>
                        {
                            var fieldValue = row.Value[fieldIndex];
                            // Real line breaks and tabs are replaced by the escape text "\r\n" and
                            // "\t" before matching and in the message, so "a<tab>b" is tested as
                            // the four characters a, backslash, t, b; a null value formats as ""
                            // and fails a pattern such as ".+".
                            var fieldValueStr = $"{fieldValue}".Replace("\r\n", "\\r\\n");
                            fieldValueStr = fieldValueStr.Replace("\t", "\\t");
                            {
                                // Regex.IsMatch succeeds on a match anywhere in the text unless
                                // the pattern is anchored with ^ and $, so the pattern \d accepts
                                // "ab1".
                                if (Regex.IsMatch(fieldValueStr, checkItem.RegexPattern))
                                    return;
                                // The item's description is added in parentheses when present;
                                // otherwise only the generic wording is used.
                                var describe = string.IsNullOrWhiteSpace(checkItem.Describe) ? $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValueStr}]属性值非法。"
                                                : $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValueStr}]属性值非法({checkItem.Describe})。";

                                object geometry = null;
                                var feature = row as IFeature;
                                if (feature != null && feature.Shape != null && !feature.Shape.IsEmpty)
                                {
                                    geometry = GetGeometryCenter(feature.ShapeCopy);
                                }

                                this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                         enumRecordType.Error, enumFaultType.Self, describe, geometry: geometry));
                            }
                        });
                        #endregion
                    }
                }


                //处理查询语句为空的SQL
                var regexCheckItemsByEmptyWhereClause = regexCheckItems.FindAll(v => string.IsNullOrWhiteSpace(v.WhereClasue));
                // Items without a where clause share one scan of all rows instead of one query
                // each.
                if (regexCheckItemsByEmptyWhereClause == null || regexCheckItemsByEmptyWhereClause.Count < 1) return;
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    #region 通过SQL查询记录
                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);
                    // No WhereClause is set, so every row of the layer is returned.
                    queryFilter.SubFields = featureClass != null ? featureClass.OIDFieldName + ", " + featureClass.ShapeFieldName + ", " + fieldDefineInfo.FieldName
                        : table.OIDFieldName + ", " + fieldDefineInfo.FieldName;
                    GetRowFromLayer(featureClassOrTable, queryFilter, row =>
                    {
                        var fieldValue = row.Value[fieldIndex];
                        var fieldValueStr = $"{fieldValue}".Replace("\r\n", "\\r\\n");
                        fieldValueStr = fieldValueStr.Replace("\t", "\\t");

                        // Patterns are tried in template order.
                        foreach (var checkItem in regexCheckItemsByEmptyWhereClause)
                        {
                            if (!Regex.IsMatch(fieldValueStr, checkItem.RegexPattern))
                            {
                                var describe = string.IsNullOrWhiteSpace(checkItem.Describe) ? $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValueStr}]属性值非法。"
                                                    : $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValueStr}]属性值非法({checkItem.Describe})。";

                                object geometry = null;
                                var feature = row as IFeature;
                                if (feature != null && feature.Shape != null && !feature.Shape.IsEmpty)
                                {
                                    geometry = GetGeometryCenter(feature.ShapeCopy);
                                }

                                this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                                    enumRecordType.Error, enumFaultType.Self, describe, geometry: geometry));
                                // For each row, only the first unfiltered pattern that the value
                                // does not satisfy is recorded.
                                return;
                            }
                        }
                    });
                    #endregion
                }
            }
            catch (System.Exception ex)
            {
                //异常信息日志
                OutputException(ex, minProgress, $"图层{fieldDefineInfo.LayerName}字段{fieldDefineInfo.FieldName}非法值检查异常");
            }
        }
        /// <summary>
        /// 正则验证检查
        /// </summary>
        /// <param name="row"></param>
        /// <param name="featureClassOrTable"></param>
        /// <param name="fieldDefineInfos"></param>
        /// <param name="minProgress"></param>
        private void RegexCheck(IRow row, IClass featureClassOrTable, List<FieldDefineInfo> fieldDefineInfos, int minProgress)
        {
            try
            {
                // Applies every regex item of every field to the single row passed in, without
                // evaluating the items' where clauses.
                foreach (var fieldDefineInfo in fieldDefineInfos)
                {
                    //只检查正则验证的项
                    var regexCheckItems = fieldDefineInfo.CheckItems.FindAll(v => v is RegexCheckItem).ConvertAll(v => v as RegexCheckItem);
                    // Fields without regex items are skipped; unlike RegexCheckByField, items are
                    // not filtered for empty patterns here.
                    if (regexCheckItems.Count < 1) continue;


                    var fieldIndex = featureClassOrTable.FindField(fieldDefineInfo.FieldName);
                    // Fields missing from the layer are skipped silently.
                    if (fieldIndex < 0) continue;

                    var fieldValue = row.Value[fieldIndex];
                    // Line breaks and tabs are turned into escape text before matching, the same
                    // way as in RegexCheckByField.
                    var fieldValueStr = $"{fieldValue}".Replace("\r\n", "\\r\\n");
                    fieldValueStr = fieldValueStr.Replace("\t", "\\t");

                    foreach (var checkItem in regexCheckItems)
                    {
                        // A value that the pattern does not match is illegal, so patterns describe
                        // the required format.
                        if (Regex.IsMatch(fieldValueStr, checkItem.RegexPattern))
                            continue;
                        var describe = string.IsNullOrWhiteSpace(checkItem.Describe) ? $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValueStr}]属性值非法。"
                                        : $"图层{fieldDefineInfo.LayerName}要素{row.OID}字段[{fieldDefineInfo.FieldName}={fieldValueStr}]属性值非法({checkItem.Describe})。";

                        object geometry = null;
                        var feature = row as IFeature;
                        if (feature != null && feature.Shape != null && !feature.Shape.IsEmpty)
                        {
                            geometry = GetGeometryCenter(feature.ShapeCopy);
                        }

                        this.RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                            enumRecordType.Error, enumFaultType.Self, describe, geometry: geometry));
                        // Only the first pattern the value fails is recorded, which gives at most
                        // one record per field per row.
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                //异常信息日志
                OutputException(ex, minProgress, $"图层{fieldDefineInfos[0].LayerName}要素{row.OID}非法值(正则)检查异常");
            }
        }
        #endregion

        #region 获取图层记录
        /// <summary>
        /// 从图层中获取记录
        /// </summary>
        /// <param name="featureClassOrTable"></param>
        /// <param name="queryFilter"></param>
        /// <param name="callback"></param>
        private void GetRowFromLayer(IClass featureClassOrTable, IQueryFilter queryFilter, Action<IRow> callback)
        {
            // The releaser frees the cursor when the scan ends, including when the callback
            // throws.
            using (var releaser = new ComReleaser())
            {
                // Feature classes are scanned with a feature cursor so that the callback receives
                // IFeature objects with shapes; other classes fall back to a row cursor.
                var featureClass = featureClassOrTable as IFeatureClass;
                if (featureClass != null)
                {
                    // The cursor is opened as recycling (true), so the same row object is reused
                    // between calls and the callback must not keep a row after it returns.
                    var featureCursor = featureClass.Search(queryFilter, true);
                    releaser.ManageLifetime(featureCursor);
                    IFeature feature = null;
                    while ((feature = featureCursor.NextFeature()) != null)
                    {
                        callback?.Invoke(feature);
                    }
                    return;
                }
                var table = featureClassOrTable as ITable;
                if (table != null)
                {
                    var cursor = table.Search(queryFilter, true);
                    releaser.ManageLifetime(cursor);
                    IRow row = null;
                    // The scan runs until NextRow returns null; the callback is invoked once per
                    // row in cursor order.
                    while ((row = cursor.NextRow()) != null)
                    {
                        callback?.Invoke(row);
                    }
                    return;
                }
            }
        }
        #endregion

        #region 几何操作

        /// <summary>
        /// 获取几何中心
        /// </summary>
        /// <param name="geometry"></param>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // A null or empty geometry gives the origin (0, 0) instead of null.
            if (geometry == null || geometry.IsEmpty)
            {
                return new PointClass() { X = 0, Y = 0 };
            }

            //中心点
            IPoint centerPoint = new PointClass();

            //点
            var point = geometry as IPoint;
            // A point is returned as it is.
            if (point != null)
            {
                centerPoint = point;
            }

            //线
            var polyline = geometry as IPolyline;
            if (polyline != null)
            {
                var length = polyline.Length;
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, centerPoint);
            }

            //面
            var polygon = geometry as IPolygon;
            if (polygon != null)
            {
                // For a polygon the label point is used; if it throws, the new empty point is
                // kept, and geometry types other than point, line and polygon also return that
                // empty point.
                var area = polygon as IArea;
                if (area != null)
                {
                    try { centerPoint = area.LabelPoint; } catch { }
                }
            }

            //如果中心点为空，定义为原点
            centerPoint = centerPoint == null ? new PointClass() { X = 0, Y = 0 } : centerPoint;
            // The result is never null, so callers can always attach it to a record.
            return centerPoint;
        }
        #endregion


        #region 日志输出操作
        /// <summary>
        /// 输出检查项信息
        /// </summary>
        private void OutMsg()
        {
            // When a rule produced no records, one Pass record "没有错误" is added, so every rule
            // writes at least one record.
            if (RecordCollection.RecordCount == 0)
            {
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                      enumRecordType.Pass, enumFaultType.Self, "没有错误。");
                RecordCollection.Add(record);
            }
            this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ready, enumMessageType.message,
                $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
            // The records are written and then cleared, so the next rule starts with an empty
            // collection.
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            // The finishing log entry is sent at progress 100 with the rule's name.
            this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Started, enumMessageType.message, "完成" + CurrentCheckRule.Name + "的执行。", 100);
        }


        /// <summary>
        /// 输出运行日志或检查意见记录
        /// </summary>
        /// <param name="describe"></param>
        /// <param name="recordType"></param>
        /// <param name="messageType"></param>
        private void OutputLogOrRecord(string describe, enumRecordType recordType = enumRecordType.Pass, enumMessageType messageType = enumMessageType.state,
            int progress = -1, IGeometry geometry = null, bool outputRecord = true)
        {
            // A negative progress, the default, skips the log entry.
            if (progress >= 0)
            {
                this.Log(enumOperatorState.Ready, messageType, describe, progress);
            }
            // With outputRecord false only the log entry is written.
            if (!outputRecord) return;
            //输出检查意见
            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                recordType, enumFaultType.Self, describe, 1, geometry));
        }

        /// <summary>
        /// 输出异常信息
        /// </summary>
        /// <param name="exception">异常</param>
        /// <param name="customDescribe">自定义描述</param>
        private void OutputException(Exception exception, int progress, string customDescribe = "")
        {
            // Without a custom text, the message falls back to the rule name; the inner
            // exception's message is preferred when one exists.
            customDescribe = string.IsNullOrWhiteSpace(customDescribe) ? "规则" + CurrentCheckRule.Name + "执行失败" : customDescribe;
            string errDescribe = exception.InnerException != null ? customDescribe + "，原因：" + exception.InnerException.Message
                                 : customDescribe + "，原因：" + exception.Message;
            //输出检查意见
            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Warn, enumFaultType.Self, errDescribe + "。"));
            //日志
            errDescribe = exception.InnerException != null ? errDescribe + "，位置：" + exception.InnerException.StackTrace + "。"
          : errDescribe + "，位置：" + exception.StackTrace + "。";

            // The record carries only the message, while the log entry also gets the stack trace.
            this.Log(enumOperatorState.Ready, enumMessageType.error, errDescribe, progress);
        }
        #endregion

        #region 检查算子执行
        /// <summary>
        /// 检查规则的有效性
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Every rule is accepted here; bad parameters, data paths and templates are caught in
            // Execute and reported as warn records.
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// 对检查数据执行指定的检查规则集合
        /// </summary>
        /// <param name="checkDataSource">检查数据</param>
        /// <param name="allCheckDataSources">所有检查数据</param>
        /// <param name="ruleCollection">检查规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule runs against the same data source with its own record set, template and
            // workspace.
            foreach (var rule in ruleCollection)
            {
                this.CurrentCheckDataSource = checkDataSource;
                this.CurrentCheckRule = rule;
                // Clearing first keeps records from an earlier rule out of this rule's output.
                RecordCollection.Clear();

                IWorkspaceFactory workspaceFactory = null;
                IWorkspace workspace = null;
                try
                {
                    #region 0.规则解析
                    this.Log(enumOperatorState.Ready, enumMessageType.message, "开始解析规则参数...", 1);
                    string errorMsg;
                    // On failure a warn record is written and the rule is skipped; because the
                    // continue is inside the try, the finally block still writes that record.
                    if (!ParseRuleParameter(rule, out errorMsg))
                    {
                        OutputLogOrRecord("规则参数解析失败，原因：" + errorMsg + "。", enumRecordType.Warn, enumMessageType.error, 1);
                        continue;
                    }

                    // The data path may be a file or a directory; if neither exists the rule is
                    // skipped with a warn record.
                    if (!System.IO.File.Exists(checkDataSource.FullPath) && !System.IO.Directory.Exists(checkDataSource.FullPath))
                    {
                        OutputLogOrRecord($"检查数据[{checkDataSource.FullPath}]不存在，无法继续检查。", enumRecordType.Warn, enumMessageType.error, 10);
                        continue;
                    }
                    // Only a path ending in ".mdb" switches LIKE patterns to the '*' wildcard; the
                    // match is case-sensitive.
                    this._isPersonalDatabase = checkDataSource.FullPath.EndsWith(".mdb");

                    this.Log(enumOperatorState.Ready, enumMessageType.message, "开始读取模板文件...", 2);
                    // Template failures have already been logged or recorded inside
                    // ReadFieldDefineInfo, so the rule is just skipped.
                    if (!ReadFieldDefineInfo(TemplateFile, out Dictionary<string, List<FieldDefineInfo>> fieldDefineInfos, 5))
                    {
                        continue;
                    }
                    #endregion


                    #region 1.属性检查
                    //计算进度
                    var progressByStep = 70 / fieldDefineInfos.Count;
                    // Layers share 70 progress points starting at 10, divided as integers; 3
                    // layers get 23 each, giving the ranges 10–33, 33–56 and 56–79. The dictionary
                    // is non-empty here because an empty template makes the read return false.
                    var maxProgress = 10;
                    // The workspace is opened only after the template has been read successfully,
                    // so a bad template never locks the data.
                    workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                    workspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                    foreach (var fieldDefineInfo in fieldDefineInfos)
                    {
                        this.Log(enumOperatorState.Ready, enumMessageType.message, $"开始检查图层{fieldDefineInfo.Key}...", maxProgress);
                        // Layers are checked in dictionary order, and StartCheck handles its own
                        // exceptions, so one failing layer does not stop the others.
                        StartCheck(workspace, fieldDefineInfo.Key, fieldDefineInfo.Value, maxProgress, maxProgress + progressByStep);
                        maxProgress += progressByStep;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Errors from opening the workspace or other steps outside per-layer handling
                    // become a warn record at progress 70.
                    OutputException(ex, 70);
                }
                finally
                {
                    //检查记录输出
                    OutMsg();
                    // The workspace factory is unlocked before both COM objects are released, on
                    // every path through this rule.
                    if (workspaceFactory != null)
                        workspaceFactory.UnLock();
                    ComReleaser.ReleaseCOMObject(workspace);
                    ComReleaser.ReleaseCOMObject(workspaceFactory);
                }
            }
        }
        #endregion
    }
}
