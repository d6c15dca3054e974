/*
 * Checks the metadata table of each data source against an Excel template of expected items.
 * Execute runs each rule through CheckMetaData, which hands the template path to ExcelCheck.
 * ExcelCheck picks its source by MetaDataType: an Excel or .mat file found under MetaDataFolder by
 * the data source's name, or the first .mdb from the mapping config. It reads that source into
 * DataInfo items and matches template rows to items by name. Matched items are judged by the row's
 * check-type code, inline for .mdb or in CheckDataInfo. Problems come back as strings that become
 * records in the shared RecordCollection, which Execute writes and clears.
 */
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Table.Metadata
{
    /// <summary>
    /// 元数据表格检查
    /// </summary>
    [Operator("张三", "元数据表格检查", "4424b393-9e7e-4611-acfe-a04ea17f4523", "F01", "/", Category = "属性值对比", Remark = "检查DOM,DEM,DSM源数据表格填写是否正确")]
    [Version("张三", "20240814", "元数据表格检查。")]
    [Version("张三", "20241129", "增加数据源为Mat格式文件读取检查。")]
    [Version("张三", "20241219", "处理检查数据项中含有空格的情况。")]
    [Version("张三", "20241220", "增加数据源为mdb表格的情况")]
    [Version("张三", "20250417", "增加与数据源查询对比的情况")]
    [Version("张三", "20250509", "mat数据以\t分割情况处理")]
    [Version("张三", "20250623", "处理新建任务数据为gdb的形式")]
    internal class MetaDataOp : CheckOperator
    {

        /// <summary>
        /// 元数据表格来源类型,默认元数据表格为Excel的形式
        /// </summary>
        [Parameter("元数据表格类型", typeof(EnumMetaDataType), "常规设置", "元数据表格来源类型，默认元数据表格为Excel的形式", enumParameterType.Enum, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue(EnumMetaDataType.MetaDataFromExcel)]
        public EnumMetaDataType MetaDataType { get; set; }

        /// <summary>
        /// 元数据表格文件夹,以文件夹目录形式传递
        /// </summary>
        [Parameter("元数据表格文件夹", typeof(string), "常规设置", "元数据表格文件夹，以文件夹目录形式传递", enumParameterType.Folder, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterEnable(false, "MetaDataType", EnumMetaDataType.MetaDataFromMatFile)]
        public string MetaDataFolder { get; set; }

        /// <summary>
        /// 元数据mdb表格时，配置元数据表格与检查数据对应关系的配置文件
        /// </summary>
        [Parameter("元数据映射文件", typeof(string), "常规设置", "元数据为mdb表格时，配置元数据表格与检查数据对应关系的配置文件", enumParameterType.FilePath, CategoryDisplayOrder =1, DisplayOrder = 3)]
        [ParameterEnable(false,"MetaDataType", EnumMetaDataType.MetaDataFromTable)]
        public string MetaDataMappingConfig { get; set; }

        /// <summary>
        /// Path of the Excel template. CheckMetaData requires the file to exist, and
        /// ReadTempDataFromExcel reads from its sheet named sheet1 the id, name, check-type code,
        /// expected content and remark of each row. MetaDataFolder above is the search root for the
        /// metadata files in every branch, and MetaDataMappingConfig is read only in the .mdb
        /// branch.
        /// </summary>
        [Parameter("元数据表格配置文件", typeof(string), "常规设置", "元数据表格配置文件", enumParameterType.FilePath, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        public string ConfigFilePath { get; set; }


        /// <summary>
        /// Runs one rule's check for the current data source. It returns false only when the
        /// template file is missing or an exception escapes. Metadata errors still return true, so
        /// the return value says whether the check ran, not whether the data passed.
        /// </summary>
        public bool CheckMetaData()
        {
            try
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Information, "开始进行元数据检查...", 0);
                string configFilePath = ConfigFilePath;
                // A missing template ends the check with a warning record rather than an error,
                // and Execute sees false.
                if (!File.Exists(configFilePath))
                {
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.Unknown, "未找到元数据检查模板文件" + configFilePath, 1);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Warning, "未找到元数据检查模板文件" + configFilePath, 90);
                    return false;
                }
                string checkDataName = CurrentCheckDataSource.Name;
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Information, "元数据路径：" + CurrentCheckDataSource.FullPath, 5);
                // ExcelCheck returns null when no metadata file was found. It has then already
                // recorded or logged the reason, so nothing is added here.
                var list = this.ExcelCheck(configFilePath, checkDataName, CurrentCheckDataSource.FullPath);
                if (list != null)
                {
                    // Each returned string becomes its own error record, so one data source can
                    // yield many records per rule.
                    foreach (var item in list)
                    {
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Unknown, item, 1);
                        RecordCollection.Add(record);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The message and stack trace go both into a record and into the log at progress
                // 90. Returning false makes Execute treat this rule as not having run.
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Unknown, "检查失败。原因：" + ex.Message + ";位置：" + ex.StackTrace, 1);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, "检查失败。原因：" + ex.Message + ";位置：" + ex.StackTrace, 90);
                return false;
            }
        }


        /// <summary>
        /// Dispatches on MetaDataType to one of three readers, then matches template rows to
        /// metadata items by exact name and collects a message for each problem. Returns the
        /// messages, or null when no metadata file was found or MetaDataType is none of the three
        /// handled values.
        /// </summary>
        public List<string> ExcelCheck(string templatePath, string checkDataName, string dataPath)
        {
            // The data source's Format text is upper-cased and parsed into enumDataSourceFormat.
            // CheckFunction gets that format and the data path, and one instance is shared by
            // every check in this call.
            var format = CurrentCheckDataSource.Format.ToUpper().ToEnumValue<enumDataSourceFormat>();
            var checkFunction = new CheckFunction(dataPath, format);
            List<DataInfo> dataInfos = new List<DataInfo>();
            if (MetaDataType == EnumMetaDataType.MetaDataFromExcel)
            {
                // Matches by path suffix, case-insensitively and across all subfolders. For a data
                // name abc, both abc.xlsx and x_abc.xls qualify, since only the end of the full
                // path is compared.
                var files = Directory.GetFiles(MetaDataFolder, "*.*", System.IO.SearchOption.AllDirectories).Where(s => s.ToLower().EndsWith(checkDataName.ToLower() + ".xlsx") || s.ToLower().EndsWith(checkDataName.ToLower() + ".xls")).ToArray();
                // Zero matches and more than one match are both treated as not found, so the loop
                // below runs for exactly one file.
                if (files.Count() != 1)
                {
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.Unknown, $"未在{MetaDataFolder}目录下找到{checkDataName}对应的元数据Excel", 1);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Warning, $"未在{MetaDataFolder}目录下找到{checkDataName}对应的元数据Excel", 90);
                    return null;
                }
                List<string> list = new List<string>();
                foreach (var file in files)
                {
                    // The template is reread for each file; with exactly one file it is read once.
                    dataInfos = ReadDataFromExcel(file);
                    var templateDataInfos = ReadTempDataFromExcel(templatePath);
                    foreach (var templateInfo in templateDataInfos)
                    {
                        // Lookup is exact and case-sensitive, and Find returns the first item with
                        // that name if the sheet repeats it.
                        DataInfo dataInfo = dataInfos.Find(s => s.Name == templateInfo.Name);
                        if (dataInfo == null)
                        {
                            // A missing item is reported even when its template row has no check
                            // type, because the check-type test comes after this.
                            list.Add(file + "元数据中未找到数据项[" + templateInfo.Id + "." + templateInfo.Name + "]");
                            continue;
                        }
                        var checkType = templateInfo.CheckType;
                        // Template rows with an empty check type only require the item to exist.
                        if (string.IsNullOrEmpty(checkType)) continue;
                        // Every code except X needs non-empty content. Empty content is reported
                        // here and CheckDataInfo is skipped, so inside CheckDataInfo the content
                        // of non-X items is never null or empty.
                        if (checkType != "X" && string.IsNullOrEmpty(dataInfo.Content))
                        {
                            list.Add(file + "[" + templateInfo.Id + "." + dataInfo.Name + "]必须填写，不能为空。");
                            continue;
                        }
                        
                        CheckDataInfo(templateInfo, dataInfo, list, checkDataName, file, checkFunction);
                    }
                }
                dataInfos.Clear();
                return list;
            }
            else if (MetaDataType == EnumMetaDataType.MetaDataFromMatFile)
            {
                // Same suffix rule as the Excel branch, for files ending in the data name plus
                // .mat.
                var files = Directory.GetFiles(MetaDataFolder, "*.*", System.IO.SearchOption.AllDirectories).Where(s =>  s.ToLower().EndsWith(checkDataName.ToLower() + ".mat")).ToArray();
                if (files.Count() != 1)
                {
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.Unknown, $"未在{MetaDataFolder}目录下找到{checkDataName}对应的元数据Mat表格", 1);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Warning, $"未在{MetaDataFolder}目录下找到{checkDataName}对应的元数据Excel", 90);
                    return null;
                }
                List<string> list = new List<string>();
                foreach (var file in files)
                {
                    dataInfos = ReadDataFromMatFile(file);
                    var templateDataInfos = ReadTempDataFromExcel(templatePath);
                    foreach (var templateInfo in templateDataInfos)
                    {
                        DataInfo dataInfo = dataInfos.Find(s => s.Name == templateInfo.Name);
                        // When no item name matches exactly, a fallback takes an item whose name
                        // contains the template name and whose content is empty. That is what a
                        // single-token line gives when name and value are written together.
                        if (dataInfo == null)
                        {
                            //有时名称和内容位不是一列
                            dataInfo = dataInfos.Find(s => s.Name.Contains(templateInfo.Name) && string.IsNullOrWhiteSpace(s.Content)) ;
                            if (dataInfo == null)
                            {
                                list.Add(file + "元数据中未找到数据项[" + templateInfo.Id + "." + templateInfo.Name + "]");
                                continue;
                            }
                            // Splits the run-together token: with template name Abc and token
                            // Abc123, Content becomes 123 and Name becomes Abc. Replace removes
                            // every occurrence. The item in dataInfos is changed in place, so a
                            // later template row finds it by its new exact name.
                            dataInfo.Content = dataInfo.Name.Replace(templateInfo.Name, "");
                            dataInfo.Name = templateInfo.Name;
                        }
                        var checkType = templateInfo.CheckType;
                        if (string.IsNullOrEmpty(checkType)) continue;
                        if (checkType != "X" && string.IsNullOrEmpty(dataInfo.Content))
                        {
                            list.Add(file + "[" + templateInfo.Id + "." + dataInfo.Name + "]必须填写，不能为空。");
                            continue;
                        }

                        CheckDataInfo(templateInfo, dataInfo, list, checkDataName, file, checkFunction);
                    }
                }
                dataInfos.Clear();
                return list;
            }
            else if (MetaDataType == EnumMetaDataType.MetaDataFromTable)
            {
                // Lookup of .mdb files goes through the mapping config, and only the first
                // returned file is used. Unlike the other branches, a missing file is only logged,
                // with no record.
                var files = OutterDataParseTool.GetOutterMappingFiles(MetaDataFolder, MetaDataMappingConfig, CurrentCheckDataSource.Name, "*.mdb");
                if (files == null || files.Count < 1)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, $"{MetaDataFolder}未获取到{CurrentCheckDataSource.Name}对应的元数据表格", 90);
                    return null;
                }
                var file = files[0];

                // Opens the .mdb as a geodatabase workspace and reads every table into strings
                // before the COM objects are released below. The checks that follow work only on
                // the copies held in dataInfos and dict.
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(file);
                IWorkspace workspace = workspaceFactory.OpenWorkspace(file);
                IEnumDataset enumDataset = workspace.get_Datasets(esriDatasetType.esriDTTable);
                enumDataset.Reset();
                IDataset dataset;
                Dictionary<string, List<DataInfo>> dict = new Dictionary<string, List<DataInfo>>();
                // dataInfos keeps the items of all tables in enumeration order for lookup. dict
                // keeps each table's items under its name so a message can name the table. A
                // second dataset with an already-seen name is still added to dataInfos but not to
                // dict.
                while ((dataset = enumDataset.Next()) != null)
                {
                    ITable table = dataset as ITable;
                    var dataInfos1 = ReadDataFromMDB(table);
                    dataInfos.AddRange(dataInfos1);
                    if (!dict.ContainsKey(dataset.Name))
                    {
                        dict.Add(dataset.Name, dataInfos1);
                    }
                    ComReleaser.ReleaseCOMObject(table);
                }
                if (enumDataset != null) ComReleaser.ReleaseCOMObject(enumDataset);
                if (workspace != null) ComReleaser.ReleaseCOMObject(workspace);
                if(workspaceFactory != null) ComReleaser.ReleaseCOMObject(workspaceFactory);

                List<string> list = new List<string>();

                // Unlike the other branches, the template is read once for the whole .mdb.
                var templateDataInfos = ReadTempDataFromExcel(templatePath);
                foreach (var templateInfo in templateDataInfos)
                {
                    // Across tables and rows the first item with the name wins. ReadDataFromMDB
                    // emits one item per field per row, so this is the value in the first row of
                    // the first table with such a field.
                    DataInfo dataInfo = dataInfos.Find(s => s.Name == templateInfo.Name);
                    if (dataInfo == null)
                    {
                        list.Add(file + "元数据中未找到数据项[" + templateInfo.Id + "." + templateInfo.Name + "]");
                        continue;
                    }
                    // Finds which table the name belongs to by taking the first dict entry that
                    // holds an item of that name. The result is used only to label messages.
                    string tableName = dict.Where(s => s.Value.Find(t => t.Name == dataInfo.Name) != null).FirstOrDefault().Key;

                    var checkType = templateInfo.CheckType;
                    if (string.IsNullOrEmpty(checkType)) continue;
                    if (checkType != "X" && string.IsNullOrEmpty(dataInfo.Content))
                    {
                        list.Add(file + $"[{tableName}]" + "[" + templateInfo.Id + "." + dataInfo.Name + "]必须填写，不能为空。");
                        continue;
                    }
                    // Handles E, N, R, M, X, D, T, TD and MB as CheckDataInfo does but adds the
                    // table name to each message. Any other code, such as the corner or grid codes
                    // CheckDataInfo knows, reaches default and adds nothing in this branch.
                    switch (checkType)
                    {
                        case "E":
                            if (!IsEquals(templateInfo.Content, dataInfo.Content))
                            {
                                list.Add(file + $"[{tableName}]" + "[" + templateInfo.Id + "." + dataInfo.Name + $"] '{dataInfo.Content }'与模板({templateInfo.Content})不一致。");
                            }
                            break;
                        case "N":
                            // Empty content was already reported above, so N here only catches
                            // content made of whitespace.
                            if (IsNull(dataInfo.Content))
                            {
                                list.Add(file + $"[{tableName}] [" + templateInfo.Id + "." + dataInfo.Name + "] 不能为空。");
                            }
                            break;
                        case "R":
                            if (!IsRegular(dataInfo.Content, templateInfo.Content))
                            {
                                list.Add(file + $"[{tableName}]" + "[" + templateInfo.Id + "." + dataInfo.Name + $"]'{dataInfo.Content}'不符合规定。");
                            }
                            break;
                        case "M":
                            if (!IsEnum(dataInfo.Content, templateInfo.Content))
                            {
                                list.Add(file + $"[{tableName}]" + "[" + templateInfo.Id + "." + dataInfo.Name + $"]'{dataInfo.Content}'不属于[{templateInfo.Content}]。");
                            }
                            break;
                        case "X":
                            // Content from ReadDataFromMDB is never null because null values
                            // become empty strings, so Trim is called directly.
                            if (!string.IsNullOrEmpty(dataInfo.Content.Trim()))
                            {
                                list.Add(file + $"[{tableName}] 元数据[" + templateInfo.Id + "." + dataInfo.Name + "] 不需要填写，应该为空。");
                            }
                            break;
                        case "D":
                            if (!IsEquals(checkDataName,dataInfo.Content))
                            {
                                list.Add(file + $"[{tableName}]" + "[" + templateInfo.Id + "." + dataInfo.Name + $"] '{dataInfo.Content}'与数据名称({checkDataName})不一致。");
                            }
                            break;
                        case "T":
                            if (dataInfo.Content.Contains(" "))
                            {
                                list.Add(file + $"[{tableName}]" + "[" + templateInfo.Id + "." + dataInfo.Name + $"] '{dataInfo.Content}'与不应该包含空格。");
                            }
                            if (Regex.IsMatch(dataInfo.Content, "[a-z]"))
                            {
                                list.Add(file + $"[{tableName}]" + "[" + templateInfo.Id + "." + dataInfo.Name + $"] '{dataInfo.Content}'与不应包含小写字母。");
                            }
                            break;
                        case "TD":
                            if (!checkFunction.CheckTCode(dataInfo.Content))
                            {
                                list.Add(file + $"[{tableName}]" + "[" + templateInfo.Id + "." + dataInfo.Name + $"] '{dataInfo.Content}'与数据值{checkFunction.DataName}不一致。");
                            }
                            break;
                        case "MB":
                            if (!checkFunction.CheckDataSize(dataInfo.Content))
                            {
                                list.Add($"{file}[{tableName}][{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.DataSize}不一致。");
                            }
                            break;
                        default:
                            break;
                    }
        
                }
                dict.Clear();
                dataInfos.Clear();
                return list;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Applies one template row's check-type code to one metadata item and appends a message
        /// prefixed by the file path to list on failure; the Excel and .mat branches use it. E, N,
        /// R, M, X and D compare with the template or the data name, and T tests the text. Codes
        /// from TD on ask checkFunction and quote its matching value in the message. Unknown or
        /// empty codes add nothing.
        /// </summary>
        public void CheckDataInfo(DataInfo templateInfo, DataInfo dataInfo, List<string> list, string checkDataName,string path, CheckFunction checkFunction)
        {
            switch (templateInfo.CheckType)
            {
                // E needs an exact, case-sensitive match with the template's content, so
                // surrounding spaces count.
                case "E":
                    if (!IsEquals(templateInfo.Content, dataInfo.Content))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "] '" + dataInfo.Content + "'与模板(" + templateInfo.Content + ")不一致。");
                    }
                    break;
                // Reached only with non-empty content, so this reports whitespace-only values such
                // as a single space.
                case "N":
                    if (IsNull(dataInfo.Content))
                    {
                        list.Add(path + " [" + templateInfo.Id + "." + dataInfo.Name + "] 不能为空。");
                    }
                    break;
                // The template content is the pattern, and IsMatch searches anywhere in the text.
                // The pattern \d{3} accepts x123y unless it is anchored with ^ and $.
                case "R":
                    if (!IsRegular(dataInfo.Content, templateInfo.Content))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "]'" + dataInfo.Content + "'不符合规定。");
                    }
                    break;
                case "M":
                    if (!IsEnum(dataInfo.Content, templateInfo.Content))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "]'" + dataInfo.Content + "'不属于[" + templateInfo.Content + "]。");
                    }
                    break;
                case "X":
                    // Content can be null here: a .mat line with a single token gives an item with
                    // no content, and X is exempt from the emptiness test in ExcelCheck. The ?.
                    // lets such an item pass.
                    if (!string.IsNullOrEmpty(dataInfo.Content?.Trim()))
                    {
                        list.Add(path + " 元数据[" + templateInfo.Id + "." + dataInfo.Name + "] 不需要填写，应该为空。");
                    }
                    break;
                // D requires the content to equal the checked data source's name exactly.
                case "D":
                    if (!IsEquals(checkDataName, dataInfo.Content))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "] '" + dataInfo.Content + "'与数据名称(" + checkDataName + ")不一致。");
                    }
                    break;
                // Both tests run, so content ab c yields two messages, one for the space and one
                // for the lowercase letters. Only ASCII a to z count as lowercase.
                case "T":
                    if (dataInfo.Content.Contains(" "))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "] '" + dataInfo.Content + "'与不应该包含空格。");
                    }
                    if (Regex.IsMatch(dataInfo.Content, "[a-z]"))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "] '" + dataInfo.Content + "'与不应包含小写字母。");
                    }
                    break;
                // From TD on, checkFunction judges the content, and the failure message quotes the
                // checkFunction property the content was compared with.
                case "TD":
                    if (!checkFunction.CheckTCode(dataInfo.Content))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "] '" + dataInfo.Content + "'与数据值" + checkFunction.DataName + "不一致。");
                    }
                    break;
                case "MB":
                    if (!checkFunction.CheckDataSize(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.DataSize}不一致。");
                    }
                    break;
                case "XR":
                    if (!checkFunction.CheckDataXRegion(dataInfo.Content))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "] '" + dataInfo.Content + "'与数据值" + checkFunction.XRegion + "不一致。");
                    }
                    break;
                case "YR":
                    if (!checkFunction.CheckDataYRegion(dataInfo.Content))
                    {
                        list.Add(path + "[" + templateInfo.Id + "." + dataInfo.Name + "] '" + dataInfo.Content + "'与数据值" + checkFunction.YRegion + "不一致。");
                    }
                    break;
                case "SWX":
                    if (!checkFunction.CheckSWX(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.SwX}不一致。");
                    }
                    break;
                case "SWY":
                    if (!checkFunction.CheckSWY(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.SwY}不一致。");
                    }
                    break;
                case "NWX":
                    if (!checkFunction.CheckNWX(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.NwX}不一致。");
                    }
                    break;
                case "NWY":
                    if (!checkFunction.CheckNWY(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.NwY}不一致。");
                    }
                    break;
                case "NEX":
                    if (!checkFunction.CheckNEX(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.NeX}不一致。");
                    }
                    break;
                case "NEY":
                    if (!checkFunction.CheckNEY(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.NeY}不一致。");
                    }
                    break;
                case "SEX":
                    if (!checkFunction.CheckSEX(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.SeX}不一致。");
                    }
                    break;
                case "SEY":
                    if (!checkFunction.CheckSEY(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.SeY}不一致。");
                    }
                    break;
                case "RE":
                    if (!checkFunction.CheckResolution(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.Resolution}不一致。");
                    }
                    break;
                case "CM":
                    if (!checkFunction.CheckDataCenterMeridian(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.CentralMeridian}不一致。");
                    }
                    break;
                case "ZN":
                    if (!checkFunction.CheckSRNum(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.Zone}不一致。");
                    }
                    break;
                case "BC":
                    if (!checkFunction.CheckBandCount(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.BandCount}不一致。");
                    }
                    break;
                case "CS":
                    if (!checkFunction.CheckGridCellSize(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.CellSize}不一致。");
                    }
                    break;
                case "CR":
                    if (!checkFunction.CheckGridRow(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.Row}不一致。");
                    }
                    break;
                case "CC":
                    if (!checkFunction.CheckGridColumn(dataInfo.Content))
                    {
                        list.Add($"{path}[{templateInfo.Id}.{dataInfo.Name}] '{dataInfo.Content}'与数据值{checkFunction.Col}不一致。");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 是否全角字符
        /// </summary>
        /// <param name="str">内容</param>
        /// <param name="fullStr">SBC内容</param>
        /// <returns></returns>
        private bool IsFull(string str, out string fullStr)
        {
            // Collects the full-width characters of str, meaning the full-width forms U+FF01 to
            // U+FF5E and the ideographic space U+3000, into fullStr in order. Returns true when at
            // least one was found. For AB１ it returns true with fullStr set to １; for null or
            // empty input it returns false with fullStr empty.
            fullStr = string.Empty;
            if (string.IsNullOrEmpty(str))
                return false;
            foreach (char c in str)
            {
                if ((c >= 0xFF01 && c <= 0xFF5E) || c == 0x3000)
                {
                    fullStr += c;
                }
            }
            if (string.IsNullOrEmpty(fullStr))
                return false;
            return true;
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison. strTemplate must not be null, because Equals is
        /// called on it.
        /// </summary>
        private bool IsEquals(string strTemplate, string strData)
        {
            return (strTemplate.Equals(strData));
        }

        /// <summary>
        /// strData must not be null, because Trim is called on it. Whitespace-only text counts as
        /// empty.
        /// </summary>
        private bool IsNull(string strData)
        {
            return string.IsNullOrEmpty(strData.Trim());
        }

        /// <summary>
        /// Builds a new Regex from the template's pattern on every call. An invalid pattern throws,
        /// and CheckMetaData's catch then ends this rule's check with an error record.
        /// </summary>
        private bool IsRegular(string strData, string expression)
        {
            Regex reg = new Regex(expression);
            return reg.IsMatch(strData);
        }

        /// <summary>
        /// Splits the data and the allowed list on ASCII and full-width semicolons and commas,
        /// dropping empty pieces. Every data piece must then appear in the allowed list exactly,
        /// without trimming. For allowed a;b;c, data a，b passes; data a, b fails because the piece
        /// ' b' keeps its space; data ,; gives no pieces and fails.
        /// </summary>
        private bool IsEnum(string strData, string strEnum)
        {
            var arr1 = strData.Split(new string[] { ";", "；", "，", "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var arr2 = strEnum.Split(new string[] { ";", "；", "，", "," }, StringSplitOptions.RemoveEmptyEntries).ToList();

            if (arr1.Count < 1) return false;
            var flag = true;
            foreach(var item in arr1)
            {
                if (!arr2.Contains(item))
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Turns every row of the table into one item per field: Id is the field's 1-based
        /// position, Name the field name, and Content the value's text, or empty for null. A table
        /// with fields A and B and two rows yields four items with Ids 1, 2, 1, 2, so names repeat
        /// once per row.
        /// </summary>
        private List<DataInfo> ReadDataFromMDB(ITable table)
        {
            List<DataInfo> listInfos = new List<DataInfo>();
            // A null filter with a recycling cursor reads all rows. NextRow may reuse the same row
            // object, which is fine because each value is turned into a string before moving on.
            var cur = table.Search(null, true);
            var row = cur.NextRow();
            while (row != null)
            {
                var count = table.Fields.FieldCount;
                for (int i = 0; i < count; i++)
                {
                    var name = table.Fields.get_Field(i).Name;
                    DataInfo info = new DataInfo();
                    info.Id = (i + 1).ToString() ?? "";
                    info.Name = name;
                    info.Content = row.get_Value(table.Fields.FindField(name))?.ToString() ?? "";
                    listInfos.Add(info);
                }
                row = cur.NextRow();
            }
            // Only the cursor is released here; the caller releases the table.
            if (cur != null) ComReleaser.ReleaseCOMObject(cur);
            return listInfos;
        }

        /// <summary>
        /// Reads sheet1 of a metadata workbook with the first row as headers and takes three
        /// columns by their header text. A workbook lacking one of these headers makes the DataRow
        /// indexer throw.
        /// </summary>
        private List<DataInfo> ReadDataFromExcel(string filePath)
        {
            DataTable dt = ExcelHelper.ImportExcel(filePath, "sheet1", true);
            List<DataInfo> listInfos = new List<DataInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataInfo info = new DataInfo()
                {
                    Id = dt.Rows[i]["序号"]?.ToString(),
                    Name = dt.Rows[i]["数据项名称"]?.ToString(),
                    Content = dt.Rows[i]["填写内容"]?.ToString(),
                };
                listInfos.Add(info);
            }
            return listInfos;
        }

        /// <summary>
        /// Parses a .mat text file line by line, splitting on spaces and tabs and branching on the
        /// token count. One token gives a name with no content, two give name and content, and
        /// three give id, name and content. More than three keep the rest of the line from the
        /// third token on as content. Lines with one or two tokens get Ids from a counter starting
        /// at 1 that only those lines advance.
        /// </summary>
        private List<DataInfo> ReadDataFromMatFile(string filePath)
        {
            List<DataInfo> listInfos = new List<DataInfo>();
            // Encoding.Default is the system's default code page on .NET Framework, so non-ASCII
            // names read correctly only when the file uses that code page.
            string[] lines = File.ReadAllLines(filePath, System.Text.Encoding.Default);
            var j = 1;
            foreach (string line in lines)
            {
                // Runs of spaces and tabs count as one separator, and blank lines give no tokens
                // and are skipped.
                string[] data = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var count = data.Count();
                if (count < 1)
                {
                    continue;
                }
                if (count == 2)
                {
                    DataInfo info = new DataInfo()
                    {
                        Id = (j++).ToString() ?? "",
                        Name = data[0]?.ToString(),
                        Content = data[1]?.ToString()
                    };
                    listInfos.Add(info);
                }
                else if (count == 3)
                {
                    DataInfo info = new DataInfo()
                    {
                        Id = data[0]?.ToString(),
                        Name = data[1]?.ToString(),
                        Content = data[2]?.ToString(),
                    };
                    listInfos.Add(info);
                }
                else if (count > 3)
                {
                    DataInfo info = new DataInfo()
                    {
                        Id = data[0]?.ToString(),
                        Name = data[1]?.ToString(),
                        Content = line.Substring(line.IndexOf(data[2].ToString(), line.IndexOf(data[1].ToString(), line.IndexOf(data[0].ToString()) + data[0].Length) + data[1].Length)),
                    };
                    listInfos.Add(info);
                }
                else
                {
                    DataInfo info = new DataInfo()
                    {
                        Id = (j++).ToString() ?? "",
                        Name = data[0]?.ToString()
                    };
                    listInfos.Add(info);
                }

            }
            return listInfos;
        }


        /// <summary>
        /// Reads the template from sheet1 like ReadDataFromExcel and also takes the check-type and
        /// remark columns. Each row becomes one rule, and its content is the expected value,
        /// pattern or allowed list, depending on the code.
        /// </summary>
        private List<DataInfo> ReadTempDataFromExcel(string filePath)
        {
            DataTable dt = ExcelHelper.ImportExcel(filePath, "sheet1", true);
            List<DataInfo> listInfos = new List<DataInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataInfo info = new DataInfo()
                {
                    Id = dt.Rows[i]["序号"]?.ToString(),
                    Name = dt.Rows[i]["数据项名称"]?.ToString(),
                    CheckType = dt.Rows[i]["检查类型"]?.ToString(),
                    Content = dt.Rows[i]["填写内容"]?.ToString(),
                    Remark = dt.Rows[i]["备注"]?.ToString(),
                };
                listInfos.Add(info);
            }
            return listInfos;
        }

        /// <summary>
        /// Validity depends only on whether the rule's parameters parse; the data sources are not
        /// examined.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (!ParseRuleParameter(checkRule, out errorMsg))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs every rule against one data source. The records of each earlier rule are written
        /// before they are cleared at the start of the next rule.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Clears pending records before the first rule, so this call writes only records made
            // for this data source.
            this.RecordCollection.Clear();
            this.CurrentCheckDataSource = checkDataSource;
            bool flag = false;
            try
            {
                foreach (ICheckRule current in ruleCollection)
                {
                    flag = true;
                    this.CurrentCheckRule = current;
                    this.CurrentCheckDataSource = checkDataSource;
                    if (this.RecordCollection.RecordCount > 0) this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Information, "规则" + this.CurrentCheckRule.Name + "开始检查...", 0);
                    string msg;
                    // When parsing fails, the rule gets an error record and is skipped, and flag
                    // keeps the true it was given for this rule.
                    if (this.ParseRuleParameter(current, out msg))
                    {
                        // Each rule overwrites flag, so after the loop it holds the last rule's
                        // result. It is true if that check ran and false if CheckMetaData hit a
                        // missing template or an exception.
                        flag = this.CheckMetaData();
                    }
                    else
                    {
                        string str = "参数解析异常，原因：" + msg;
                        ICheckRecord newRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Unknown, str, 1);
                        this.RecordCollection.Add(newRecord);
                        this.Log(this.CurrentCheckDataSource, current, enumOperatorState.Abort, enumMessageType.Warning, str, 90);
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception from parameter parsing, logging or writing stops the remaining
                // rules. The rule current at that moment gets a warning record, and the pending
                // records are written below.
                string resultMsg = this.CurrentCheckRule.Name + "检查异常，原因：" + exception.Message;
                ICheckRecord nrecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Warning, enumFaultType.Unknown, resultMsg + "。", 1);
                this.RecordCollection.Add(nrecord);
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Abort, enumMessageType.Error, resultMsg + "，位置：" + exception.StackTrace + "。", 90);
            }
            // The closing record depends on the last rule only, since earlier rules' records were
            // already written in the loop. A pass record is added when flag is true and nothing is
            // pending. An error record pointing to the log is added when flag is false and nothing
            // is pending.
            if (flag)
            {
                if (this.RecordCollection.RecordCount == 0)
                {
                    ICheckRecord nrecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Pass, enumFaultType.Unknown, "没有错误", 0);
                    this.RecordCollection.Add(nrecord);
                }
            }
            else if (this.RecordCollection.RecordCount == 0)
            {
                ICheckRecord nrecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.Unknown, "检查异常结束，请参考日志获取异常信息", 1);
                this.RecordCollection.Add(nrecord);
            }
            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Information, "规则" + this.CurrentCheckRule.Name + "检查结束", 100);
            // Writes the last rule's records, including any closing record, and clears the
            // collection for the next call.
            this.CheckRecordWriter.Write(this.RecordCollection);
            this.RecordCollection.Clear();
        }
    }
}
