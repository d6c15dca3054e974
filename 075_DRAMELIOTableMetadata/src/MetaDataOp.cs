/*
 * Checks a metadata table supplied for the current data source against a template workbook. The
 * template's Sheet1 lists data items, each with an id, name, check-type code, expected content and
 * remark. Its Sheet2 names each metadata sheet and the items that sheet must hold. Execute walks
 * the rule collection, parses each rule's parameters and calls CheckMetaData, which confirms the
 * template exists and calls ExcelCheck. ExcelCheck reads the metadata from Excel workbooks, a
 * space-separated .mat text file or the tables of an .mdb workspace, chosen by MetaDataType, and
 * returns error strings. Each string becomes a fault record in the inherited RecordCollection,
 * which Execute writes through CheckRecordWriter and then clears.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DRAMELIO.Check;
using DRAMELIO.Data.Office;
using DRAMELIO.Data.ArcGIS;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geodatabase;
using System.Runtime.InteropServices;

namespace DRAMELIO.Table.Metadata
{
    /// <summary>
    /// The operator keeps no state of its own beyond its four parameter properties. It works
    /// through members inherited from CheckOperator: CurrentCheckDataSource, CurrentCheckRule,
    /// RecordCollection, CheckRecordWriter, Log and ParseRuleParameter.
    /// </summary>
    [Operator("王明", "甘肃元数据表格检查", "405C5DFF-38A4-4752-9306-B72FD12F34D3", "F01", "/", Category = "属性值对比", Remark = "检查DOM,DEM,DSM源数据表格填写是否正确")]
    [Version("王明", "20241231"   , "甘肃元数据表格检查。")]
    [Version("王明", "20250224"   , "元数据检查Excel多余项。")]
    class MetaDataOp : CheckOperator
    {
        /// <summary>
        /// Selects the branch ExcelCheck takes: Excel workbooks, a .mat text file or .mdb tables.
        /// Any other value makes ExcelCheck return null, so no fault records are produced for the
        /// metadata itself.
        /// </summary>
        [Parameter("元数据表格类型", typeof(EnumMetaDataType), "常规设置", "元数据表格来源类型，默认元数据表格为Excel的形式", enumParameterType.Combox, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [ParameterDefaultValue(EnumMetaDataType.MetaDataFromExcel)]
        public EnumMetaDataType MetaDataType { get; set; }

        /// <summary>
        /// Root folder searched for metadata files. For the .mat source it is searched recursively,
        /// including subfolders. For the Excel and .mdb sources it is handed to
        /// GetOutterMappingFiles together with the mapping config.
        /// </summary>
        [Parameter("元数据表格文件夹", typeof(string), "常规设置", "元数据表格文件夹，以文件夹目录形式传递", enumParameterType.OpenFolder, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterEnable(false, "MetaDataType", EnumMetaDataType.MetaDataFromMatFile)]
        public string MetaDataFolder { get; set; }

        /// <summary>
        /// Used only by the Excel and .mdb branches, where it is passed with the folder and the
        /// data source name to GetOutterMappingFiles to pick the metadata files. The .mat branch
        /// ignores it.
        /// </summary>
        [Parameter("元数据映射文件", typeof(string), "常规设置", "元数据为mdb表格时，配置元数据表格与检查数据对应关系的配置文件", enumParameterType.OpenFile, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterEnable(false, "MetaDataType", EnumMetaDataType.MetaDataFromMatFile)]
        public string MetaDataMappingConfig { get; set; }

        /// <summary>
        /// Template workbook path. Its Sheet1 supplies the per-item checks, and its Sheet2 supplies
        /// the sheet-to-item layout used only by the Excel branch.
        /// </summary>
        [Parameter("元数据表格配置文件", typeof(string), "常规设置", "元数据表格配置文件", enumParameterType.OpenFile, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        public string ConfigFilePath { get; set; }

        /// <summary>
        /// Returns false only when the template is missing or an exception reaches the catch. A
        /// null result from ExcelCheck, meaning no metadata was found, still returns true. In that
        /// case the only trace left is whatever ExcelCheck itself logged or recorded.
        /// </summary>
        public bool CheckMetaData()
        {
            try
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, "开始进行元数据检查...");
                string templatePath = ConfigFilePath;
                // A missing template is stored as an Exception-type record rather than a Fault.
                // Because the collection is then non-empty, Execute adds no generic failure record
                // on top of it.
                if (!File.Exists(templatePath))
                {
                    CheckRecord record_ = Check.CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType.Stander, $"未找到元数据检查模板文件{templatePath}", 1, null);
                    RecordCollection.Add(record_);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, $"未找到元数据检查模板文件{templatePath}", 90);
                    return false;
                }
                // The data source name is forwarded so that items with check type D can be
                // compared against it.
                string CheckDataName = CurrentCheckDataSource.Name;
                List<string> metaErrors = ExcelCheck(templatePath, CheckDataName);
                // Null means no metadata file was matched or the source type is not handled.
                // Nothing is recorded here for that case.
                if (metaErrors != null)
                {
                    foreach (var errorMsg in metaErrors)
                    {
                        CheckRecord record = Check.CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Fault, enumFaultType.Stander, errorMsg, 1, null);
                        RecordCollection.Add(record);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Anything thrown during reading or checking ends this rule's check. An invalid
                // template regex, for example, lands here. The message and stack trace go into
                // both the record and the log.
                CheckRecord record = Check.CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Fault, enumFaultType.Stander, "检查失败。原因：" + e.Message + ";位置：" + e.StackTrace, 1, null);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Warning, "检查失败。原因：" + e.Message + ";位置：" + e.StackTrace, 90);
                return false;
            }
        }
        /// <summary>
        /// Each branch collects DataInfo name/content pairs, then finds the item matching each
        /// template row by exact name and applies its check code. A missing item is reported. An
        /// empty code checks presence only. Every code except X first requires non-empty content. E
        /// requires equality with the template content, N non-blank content, R a regex match, and M
        /// every listed value to be allowed. X requires blank content, D equality with the data
        /// source name, and T no spaces and no lowercase a–z. An unrecognised code passes once the
        /// content is non-empty.
        /// </summary>
        public List<string> ExcelCheck(string templatePath, string checkDataName)
        {
            List<DataInfo> dataInfos = new List<DataInfo>();
            if (MetaDataType == EnumMetaDataType.MetaDataFromExcel)
            {
                // Each returned workbook is checked on its own, and every message is prefixed with
                // that workbook's path. Errors from all workbooks collect in one list.
                var excelMetaFiles = OutterDataParseTool.GetOutterMappingFiles(MetaDataFolder, MetaDataMappingConfig, CurrentCheckDataSource.Name, "*.xls|*.xlsx");
                if (excelMetaFiles == null || excelMetaFiles.Count < 1)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Warning, MetaDataFolder + "未获取到" + CurrentCheckDataSource.Name + "对应的元数据表格", 90);
                    return null;
                }
                else
                {
                    List<string> errors = new List<string>();
                    foreach (var excelMetaFile in excelMetaFiles)
                    {
                        // Reset per workbook so that template lookups never find items read from
                        // an earlier workbook.
                        dataInfos.Clear();
                        // Sheet2 of the template is re-read for every workbook. Each key is a
                        // metadata sheet name taken from a Sheet2 column header, and its value
                        // lists the item names that sheet must contain.
                        var sheetInfos = ReadSheetInfoFromExcel(templatePath);
                        foreach (var sheetname in sheetInfos)
                        {
                            var infos = new List<DataInfo>();
                            // ReadDataFromExcel returns null when the sheet cannot be imported,
                            // which is reported as a missing sheet. That sheet's items then take
                            // no part in the template lookups below, so each of its items is also
                            // reported as not found.
                            infos = ReadDataFromExcel(excelMetaFile, sheetname.Key);
                            if (infos == null)
                            {
                                errors.Add(excelMetaFile + $"元数据中未获取到[{sheetname.Key}]数据表格");
                                continue;
                            }
                            else
                            {
                                // dataInfos is cleared for each file, so the template lookup
                                // below searches items gathered from every sheet of this file.
                                dataInfos.AddRange(infos);
                                // The sheet's column headers are compared with the required names
                                // in both directions. For a sheet listed with A and B whose
                                // columns are A and C, this loop reports B missing and the next
                                // loop reports C as extra.
                                foreach (var key in sheetname.Value)
                                {
                                    DataInfo dataInfo = infos.Find(t => t.Name == key);
                                    if (dataInfo == null)
                                    {
                                        errors.Add(excelMetaFile + $"元数据[{sheetname.Key}]中未找到数据项[{key}]");
                                        continue;
                                    }
                                }

                                foreach (var data in infos)
                                {
                                    // Find yields null when a header is not in the required list,
                                    // and IsNullOrWhiteSpace turns that into an extra-item error.
                                    // Sheet2 never supplies blank names, so a blank header is also
                                    // reported as extra.
                                    string metadata = sheetname.Value.Find(t => t == data.Name);
                                    if (string.IsNullOrWhiteSpace(metadata))
                                    {
                                        errors.Add(excelMetaFile + $"元数据[{sheetname.Key}]中有多余项[{data.Name}]");
                                        continue;
                                    }
                                }

                            }
                        }
                        // Each template row is looked up by exact name across the items of every
                        // successfully read sheet of this workbook. If two sheets share a name,
                        // the item that was added first is the one checked.
                        var templateInfos = ReadTempDataFromExcel(templatePath);
                        foreach (var templateInfo in templateInfos)
                        {
                            DataInfo data = dataInfos.Find(s => s.Name == templateInfo.Name);
                            if (data == null)
                            {
                                errors.Add(excelMetaFile + $"元数据中未找到数据项[{templateInfo.Id}.{templateInfo.Name}]");
                                continue;
                            }
                            // A row without a check type only requires the item to be present.
                            if (string.IsNullOrEmpty(templateInfo.CheckType))
                            {
                                continue;
                            }
                            //必填项
                            if (templateInfo.CheckType != "X" && string.IsNullOrEmpty(data.Content))
                            {
                                errors.Add(excelMetaFile + $"[{templateInfo.Id}.{data.Name}]必须填写，不能为空。");
                                continue;
                            }
                            // Inside the switch, continue resumes the template loop and break
                            // leaves the switch. Both simply move on to the next template row, so
                            // each failure produces at most one message, except under T.
                            switch (templateInfo.CheckType)
                            {
                                case "E":
                                    // The comparison is exact and case-sensitive. Data "DEM "
                                    // against template "DEM" fails because of the trailing space.
                                    if (!IsEquals(templateInfo.Content, data.Content))
                                    {
                                        errors.Add(excelMetaFile + $"[{templateInfo.Id}.{data.Name}] '{data.Content}'与模板({templateInfo.Content})不一致。");
                                        continue;
                                    }
                                    break;
                                case "N":
                                    if (IsNull(data.Content))
                                    {
                                        errors.Add(excelMetaFile + $" [{templateInfo.Id}.{data.Name}] 不能为空。");
                                        continue;
                                    }
                                    break;
                                case "R":
                                    // The template content is the pattern. IsMatch is not
                                    // anchored, so pattern \d{4} accepts "ab2024cd" unless the
                                    // template adds ^ and $.
                                    if (!IsRegular(data.Content, templateInfo.Content))
                                    {
                                        errors.Add(excelMetaFile + $"[{templateInfo.Id}.{data.Name}]'{data.Content}'不符合规定。");
                                        continue;
                                    }
                                    break;
                                case "M":
                                    // Content "A;B" checked against template "A，B，C" passes, while
                                    // "A;D" fails because D is not in the allowed list.
                                    if (!IsEnum(data.Content, templateInfo.Content))
                                    {
                                        errors.Add(excelMetaFile + $"[{templateInfo.Id}.{data.Name}]'{data.Content}'不属于[{templateInfo.Content}]。");
                                        continue;
                                    }
                                    break;
                                case "X":
                                    // X is exempt from the required-content gate, so an empty
                                    // value reaches this point and passes.
                                    if (!string.IsNullOrEmpty(data.Content.Trim()))
                                    {
                                        errors.Add(excelMetaFile + $" 元数据[{templateInfo.Id}.{data.Name}] 不需要填写，应该为空。");
                                        continue;
                                    }
                                    break;
                                // The value must equal the data source name exactly, including
                                // case.
                                case "D":
                                    //检查数据文件名称一致
                                    if (!IsEquals(checkDataName, data.Content))
                                    {
                                        errors.Add(excelMetaFile + $"[{templateInfo.Id}.{data.Name}] '{data.Content}'与数据名称({checkDataName})不一致。");
                                        continue;
                                    }
                                    break;
                                case "T":
                                    // Both checks can fire for the same value. The space branch
                                    // has no continue, so "DOM 1a" yields two messages. Uppercase
                                    // letters, digits and non-Latin characters are accepted.
                                    if (data.Content.Contains(" "))
                                    {
                                        errors.Add(excelMetaFile + $"[{templateInfo.Id}.{data.Name}] '{data.Content}'与不应该包含空格。");
                                    }
                                    if (Regex.IsMatch(data.Content, @"[a-z]"))
                                    {
                                        errors.Add(excelMetaFile + $"[{templateInfo.Id}.{data.Name}] '{data.Content}'与不应包含小写字母。");
                                        continue;
                                    }
                                    break;
                            }
                        }
                    }
                    // Errors from all workbooks are returned together. An empty list means every
                    // workbook passed.
                    dataInfos.Clear();
                    return errors;
                }
            }
            else if (MetaDataType == EnumMetaDataType.MetaDataFromMatFile)
            {
                // The name match is a case-insensitive suffix test on the data source name plus
                // ".mat". Exactly one file must match; zero or several produce an Exception record
                // and a null result.
                var matMetaFiles = Directory.GetFiles(MetaDataFolder, $"*.*", SearchOption.AllDirectories).Where(s => s.ToLower().EndsWith(checkDataName.ToLower() + ".mat")).ToArray();
                if (matMetaFiles.Count() != 1)
                {
                    CheckRecord record_ = Check.CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType.Stander, $"未在{MetaDataFolder}目录下找到{checkDataName}对应的元数据Mat表格", 1, null);
                    RecordCollection.Add(record_);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, $"未在{MetaDataFolder}目录下找到{checkDataName}对应的元数据Excel", 90);
                    return null;
                }
                else
                {
                    List<string> errors = new List<string>();
                    foreach (var matMetaFile in matMetaFiles)
                    {
                        // Replaced per file rather than appended. The .mat branch has no
                        // sheet-layout check and goes straight to the template rows.
                        dataInfos = ReadDataFromMatFile(matMetaFile);
                        var templateInfos = ReadTempDataFromExcel(templatePath);
                        foreach (var templateInfo in templateInfos)
                        {
                            // When no item has exactly the template name, an item whose name
                            // contains it and has no content is taken instead. This covers a name
                            // and value written with no space between them. For template name
                            // "Scale" and line "Scale1:2000", the single token becomes the name,
                            // so content becomes "1:2000" and the name is reset to "Scale". The
                            // item is changed in place, so later lookups see it under its new
                            // name.
                            DataInfo data = dataInfos.Find(s => s.Name == templateInfo.Name);
                            if (data == null)
                            {
                                data = dataInfos.Find(s => s.Name.Contains(templateInfo.Name) && string.IsNullOrWhiteSpace(s.Content));
                                if (data == null)
                                {
                                    errors.Add(matMetaFile + $"元数据中未找到数据项[{templateInfo.Id}.{templateInfo.Name}]");
                                    continue;
                                }
                                data.Content = data.Name.Replace(templateInfo.Name, "");
                                data.Name = templateInfo.Name;
                            }
                            if (string.IsNullOrEmpty(templateInfo.CheckType))
                            {
                                continue;
                            }
                            //必填项
                            if (templateInfo.CheckType != "X" && string.IsNullOrEmpty(data.Content))
                            {
                                errors.Add(matMetaFile + $"[{templateInfo.Id}.{data.Name}]必须填写，不能为空。");
                                continue;
                            }
                            switch (templateInfo.CheckType)
                            {
                                case "E":
                                    if (!IsEquals(templateInfo.Content, data.Content))
                                    {
                                        errors.Add(matMetaFile + $"[{templateInfo.Id}.{data.Name}] '{data.Content}'与模板({templateInfo.Content})不一致。");
                                        continue;
                                    }
                                    break;
                                case "N":
                                    if (IsNull(data.Content))
                                    {
                                        errors.Add(matMetaFile + $" [{templateInfo.Id}.{data.Name}] 不能为空。");
                                        continue;
                                    }
                                    break;
                                case "R":
                                    if (!IsRegular(data.Content, templateInfo.Content))
                                    {
                                        errors.Add(matMetaFile + $"[{templateInfo.Id}.{data.Name}]'{data.Content}'不符合规定。");
                                        continue;
                                    }
                                    break;
                                case "M":
                                    if (!IsEnum(data.Content, templateInfo.Content))
                                    {
                                        errors.Add(matMetaFile + $"[{templateInfo.Id}.{data.Name}]'{data.Content}'不属于[{templateInfo.Content}]。");
                                        continue;
                                    }
                                    break;
                                case "X":
                                    // Here the null-conditional trim lets a .mat item that has no
                                    // content at all reach the X check without error and pass.
                                    if (!string.IsNullOrEmpty(data.Content?.Trim()))
                                    {
                                        errors.Add(matMetaFile + $" 元数据[{templateInfo.Id}.{data.Name}] 不需要填写，应该为空。");
                                        continue;
                                    }
                                    break;
                                case "D":
                                    //检查数据文件名称一致
                                    if (!IsEquals(checkDataName, data.Content))
                                    {
                                        errors.Add(matMetaFile + $"[{templateInfo.Id}.{data.Name}] '{data.Content}'与数据名称({checkDataName})不一致。");
                                        continue;
                                    }
                                    break;
                                case "T":
                                    if (data.Content.Contains(" "))
                                    {
                                        errors.Add(matMetaFile + $"[{templateInfo.Id}.{data.Name}] '{data.Content}'与不应该包含空格。");
                                    }
                                    if (Regex.IsMatch(data.Content, @"[a-z]"))
                                    {
                                        errors.Add(matMetaFile + $"[{templateInfo.Id}.{data.Name}] '{data.Content}'与不应包含小写字母。");
                                        continue;
                                    }
                                    break;
                            }
                        }
                    }
                    dataInfos.Clear();
                    return errors;
                }
            }
            else if (MetaDataType == EnumMetaDataType.MetaDataFromTable)
            {
                // Only the first mapped .mdb file is read, even if several are returned.
                var mdbMetaFiles = OutterDataParseTool.GetOutterMappingFiles(MetaDataFolder, MetaDataMappingConfig, CurrentCheckDataSource.Name, "*.mdb");
                if (mdbMetaFiles == null || mdbMetaFiles.Count < 1)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Warning, MetaDataFolder + "未获取到" + CurrentCheckDataSource.Name + "对应的元数据表格", 90);
                    return null;
                }
                else
                {
                    string metaMDBFile = mdbMetaFiles[0];
                    // The factory is chosen from the file path, and the workspace's tables are
                    // enumerated. Each table is released inside the loop, and the enumerator,
                    // workspace and factory are released after it.
                    IWorkspaceFactory pWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(metaMDBFile);
                    IWorkspace pWorkspace = pWorkspaceFactory.OpenWorkspace(metaMDBFile);
                    IEnumDataset pEnumDataset = pWorkspace.get_Datasets(esriDatasetType.esriDTTable);
                    pEnumDataset.Reset();
                    IDataset pDataset = null;
                    Dictionary<string, List<DataInfo>> sheetDataInfo = new Dictionary<string, List<DataInfo>>();
                    while ((pDataset = pEnumDataset.Next()) != null)
                    {
                        ITable pTable = pDataset as ITable;
                        // Every field of every row becomes one item. A table with several rows
                        // therefore yields repeated field names, and Find below uses the earliest
                        // one.
                        var info = ReadDataFromMDB(pTable);
                        dataInfos.AddRange(info);
                        // Maps table name to its items, used only to name the table in messages.
                        // When names repeat, only the first table's items are kept.
                        if (!sheetDataInfo.ContainsKey(pDataset.Name))
                        {
                            sheetDataInfo.Add(pDataset.Name, info);
                        }
                        Marshal.ReleaseComObject(pTable);
                    }
                    if (pEnumDataset != null)
                    {
                        Marshal.ReleaseComObject(pEnumDataset);
                    }
                    if (pWorkspace != null)
                    {
                        Marshal.ReleaseComObject(pWorkspace);
                    }
                    if (pWorkspaceFactory != null)
                    {
                        Marshal.ReleaseComObject(pWorkspaceFactory);
                    }

                    List<string> errors = new List<string>();
                    //读取模板数据
                    var templateInfos = ReadTempDataFromExcel(templatePath);
                    foreach (var templateInfo in templateInfos)
                    {
                        // Template names are matched against fields from all tables together, so
                        // the table a field comes from does not affect the check itself.
                        DataInfo data = dataInfos.Find(s => s.Name == templateInfo.Name);
                        if (data == null)
                        {
                            errors.Add(metaMDBFile + $"元数据中未找到数据项[{templateInfo.Id}.{templateInfo.Name}]");
                            continue;
                        }
                        // Finds the first table whose items include this name, so each message can
                        // state which table the value came from.
                        var sheetName = sheetDataInfo.Where(s => s.Value.Find(t => t.Name == data.Name) != null).FirstOrDefault().Key;
                        if (string.IsNullOrEmpty(templateInfo.CheckType))
                        {
                            continue;
                        }
                        //必填项
                        if (templateInfo.CheckType != "X" && string.IsNullOrEmpty(data.Content))
                        {
                            errors.Add(metaMDBFile + $"[{sheetName}][{templateInfo.Id}.{data.Name}]必须填写，不能为空。");
                            continue;
                        }
                        switch (templateInfo.CheckType)
                        {
                            case "E":
                                if (!IsEquals(templateInfo.Content, data.Content))
                                {
                                    errors.Add(metaMDBFile + $"[{sheetName}][{templateInfo.Id}.{data.Name}] '{data.Content}'与模板({templateInfo.Content})不一致。");
                                    continue;
                                }
                                break;
                            case "N":
                                if (IsNull(data.Content))
                                {
                                    errors.Add(metaMDBFile + $"[{sheetName}] [{templateInfo.Id}.{data.Name}] 不能为空。");
                                    continue;
                                }
                                break;
                            case "R":
                                if (!IsRegular(data.Content, templateInfo.Content))
                                {
                                    errors.Add(metaMDBFile + $"[{sheetName}][{templateInfo.Id}.{data.Name}]'{data.Content}'不符合规定。");
                                    continue;
                                }
                                break;
                            case "M":
                                if (!IsEnum(data.Content, templateInfo.Content))
                                {
                                    errors.Add(metaMDBFile + $"[{sheetName}][{templateInfo.Id}.{data.Name}]'{data.Content}'不属于[{templateInfo.Content}]。");
                                    continue;
                                }
                                break;
                            case "X":
                                if (!string.IsNullOrEmpty(data.Content.Trim()))
                                {
                                    errors.Add(metaMDBFile + $"[{sheetName}] 元数据[{templateInfo.Id}.{data.Name}] 不需要填写，应该为空。");
                                    continue;
                                }
                                break;
                            case "D":
                                //检查数据文件名称一致
                                if (!IsEquals(checkDataName, data.Content))
                                {
                                    errors.Add(metaMDBFile + $"[{sheetName}][{templateInfo.Id}.{data.Name}] '{data.Content}'与数据名称({checkDataName})不一致。");
                                    continue;
                                }
                                break;
                            case "T":
                                if (data.Content.Contains(" "))
                                {
                                    errors.Add(metaMDBFile + $"[{sheetName}][{templateInfo.Id}.{data.Name}] '{data.Content}'与不应该包含空格。");
                                }
                                if (Regex.IsMatch(data.Content, @"[a-z]"))
                                {
                                    errors.Add(metaMDBFile + $"[{sheetName}][{templateInfo.Id}.{data.Name}] '{data.Content}'与不应包含小写字母。");
                                    continue;
                                }
                                break;
                        }
                    }
                    sheetDataInfo.Clear();
                    dataInfos.Clear();
                    return errors;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Collects characters in U+FF01–U+FF5E, the full-width forms of printable ASCII, plus the
        /// ideographic space U+3000. It returns true when any are found. For "Ａ1", fullStr becomes
        /// "Ａ" and the result is true; empty or null input returns false with an empty fullStr.
        /// </summary>
        private bool IsFull(string str, out string fullStr)
        {
            fullStr = string.Empty;
            if (string.IsNullOrEmpty(str)) return false;
            var chars = str.ToArray();
            foreach (char c in chars)
            {
                if (c > 0xFF00 && c < 0xFF5F || c == 0X3000)
                {
                    fullStr += c.ToString();
                }
            }
            return !string.IsNullOrEmpty(fullStr);
        }

        /// <summary>
        /// An ordinal, case-sensitive string comparison with no trimming. Used by both E and D.
        /// </summary>
        private bool IsEquals(string strTemplate, string strData)
        {
            return strTemplate.Equals(strData);
        }

        /// <summary>
        /// Returns true for content that is empty or contains only whitespace once trimmed.
        /// </summary>
        private bool IsNull(string strData)
        {
            return string.IsNullOrEmpty(strData.Trim());
        }

        /// <summary>
        /// A new Regex is built from the template text on each call. An invalid pattern throws, and
        /// the exception is caught in CheckMetaData, which ends the check for that rule.
        /// </summary>
        private bool IsRegular(string strData, string expression)
        {
            Regex r = new Regex(expression);
            return r.IsMatch(strData);
        }

        /// <summary>
        /// Both strings are split on ASCII and full-width semicolons and commas, with empty parts
        /// dropped. Parts are not trimmed, so "A, B" yields " B", which must appear with its
        /// leading space to match. Content that splits into nothing returns false. Otherwise every
        /// part must occur in the allowed list, and repeats are permitted.
        /// </summary>
        private bool IsEnum(string strData, string strEnum)
        {
            var strs = strData.Split(new[] { ";", "；", "，", "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var strss = strEnum.Split(new[] { ";", "；", "，", "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (strs.Count < 1) return false;
            bool result = true;
            foreach (var item in strs)
            {
                if (!strss.Contains(item))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The table is read with a recycling cursor, which is acceptable because each value is
        /// turned into a string before NextRow is called again. Ids are 1-based field positions and
        /// restart for every row. Null field values become "".
        /// </summary>
        private List<DataInfo> ReadDataFromMDB(ITable table)
        {
            List<DataInfo> dataInfos = new List<DataInfo>();
            ICursor pcursor = table.Search(null, true);
            IRow pRow = pcursor.NextRow();
            while (pRow != null)
            {
                int fieldNum = table.Fields.FieldCount;
                for (int i = 0; i < fieldNum; i++)
                {
                    string fieldname = table.Fields.get_Field(i).Name;
                    DataInfo dataInfo = new DataInfo();
                    dataInfo.Id = (i + 1).ToString() ?? "";
                    dataInfo.Name = fieldname;
                    dataInfo.Content = pRow.get_Value(table.Fields.FindField(fieldname))?.ToString() ?? "";
                    dataInfos.Add(dataInfo);
                }
                pRow = pcursor.NextRow();
            }
            if (pcursor != null)
            {
                Marshal.ReleaseComObject(pcursor);
            }
            return dataInfos;
        }

        /// <summary>
        /// Column headers become item names and the first data row supplies the contents. Ids
        /// number the columns from 1. Any failure returns null, including a sheet with headers but
        /// no data row, where Rows[0] throws; the caller reports that as a missing sheet.
        /// </summary>
        private List<DataInfo> ReadDataFromExcel(string filePath, string sheetName)
        {
            List<DataInfo> dataInfos = new List<DataInfo>();
            try
            {
                DataTable dataTable = ExcelHelper.ImportExcel(filePath, sheetName, true);
                int index = 1;
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    DataInfo dataInfo = new DataInfo()
                    {
                        Id = (index++).ToString(),
                        Name = dataTable.Columns[i].ColumnName,
                        Content = dataTable.Rows[0][i]?.ToString()
                    };
                    dataInfos.Add(dataInfo);
                }
                return dataInfos;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Each line is read with the default system encoding and split on spaces only, not tabs.
        /// Blank lines are skipped, and ids count only the non-blank lines. The first token is the
        /// name. With exactly two tokens, the second is the content. With more, the content is the
        /// rest of the line starting at the second token, so inner spaces are kept and only
        /// trailing ones are trimmed. For "Name  A B  " the content is "A B". A single token gives
        /// an item with no content.
        /// </summary>
        private List<DataInfo> ReadDataFromMatFile(string filePath)
        {
            List<DataInfo> contents = new List<DataInfo>();
            string[] strs = File.ReadAllLines(filePath, Encoding.Default);
            int index = 1;
            foreach (var item in strs)
            {
                string[] strss = item.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int count = strss.Count();
                if (count < 1)
                {
                    continue;
                }
                if (count == 2)
                {
                    DataInfo dataInfo = new DataInfo()
                    {
                        Id = (index++).ToString(),
                        Name = strss[0]?.ToString(),
                        Content = strss[1]?.ToString()
                    };
                    contents.Add(dataInfo);
                }
                else if (count > 2)
                {
                    DataInfo dataInfo = new DataInfo()
                    {
                        Id = (index++).ToString(),
                        Name = strss[0]?.ToString(),
                        Content = item.Substring(item.IndexOf(strss[1], item.IndexOf(strss[0]) + strss[0].Length)).TrimEnd()
                    };
                    contents.Add(dataInfo);
                }
                else
                {
                    DataInfo dataInfo = new DataInfo()
                    {
                        Id = (index++).ToString(),
                        Name = strss[0]?.ToString(),
                    };
                    contents.Add(dataInfo);
                }
            }
            return contents;
        }

        /// <summary>
        /// Every row of Sheet1 becomes a template item. The five columns read here must exist,
        /// because the DataRow indexer throws for an unknown column name. Empty cells hold DBNull,
        /// whose ToString gives "", so they count as empty values.
        /// </summary>
        private List<DataInfo> ReadTempDataFromExcel(string filePath)
        {
            var dataTable = ExcelHelper.ImportExcel(filePath, "Sheet1", true);
            List<DataInfo> dataInfos = new List<DataInfo>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataInfo dataInfo = new DataInfo()
                {
                    Id = dataTable.Rows[i]["序号"]?.ToString(),
                    Name = dataTable.Rows[i]["数据项名称"]?.ToString(),
                    CheckType = dataTable.Rows[i]["检查类型"]?.ToString(),
                    Content = dataTable.Rows[i]["填写内容"]?.ToString(),
                    Remark = dataTable.Rows[i]["备注"]?.ToString()
                };
                dataInfos.Add(dataInfo);
            }
            return dataInfos;
        }

        /// <summary>
        /// Every column of Sheet2 becomes one entry: its header is the metadata sheet name, and its
        /// non-blank cells are the item names that sheet must contain. Blank cells are skipped, so
        /// columns of different lengths are allowed.
        /// </summary>
        private Dictionary<string, List<string>> ReadSheetInfoFromExcel(string filePath)
        {
            var dataTable = ExcelHelper.ImportExcel(filePath, "Sheet2", true);
            Dictionary<string, List<string>> sheetDataInfo = new Dictionary<string, List<string>>();

            //获取元数据表格信息，表格名+数据列
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                List<string> dataTables = new List<string>();
                for (int j = 0; j < dataTable.Rows.Count; j++)
                {
                    var value = dataTable.Rows[j][i]?.ToString();
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        dataTables.Add(value);
                    }
                }
                sheetDataInfo.Add(dataTable.Columns[i].ColumnName, dataTables);
            }
            return sheetDataInfo;
        }


        /// <summary>
        /// Validity here only means the rule's parameters can be parsed; no files are opened at
        /// this stage.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (this.ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The records of each earlier rule are written before they are cleared at the start of
        /// the next rule; the last rule's records and its result are written after the loop.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Starts every run from an empty collection, so leftover records are not written a
            // second time.
            RecordCollection.Clear();
            base.CurrentCheckDataSource = checkDataSource;
            bool boolResult = false;
            try
            {
                foreach (ICheckRule iCheckRule in ruleCollection)
                {
                    // Reset for each rule. After the loop, boolResult and CurrentCheckRule
                    // describe only the last rule processed, or the rule that threw.
                    boolResult = true;
                    base.CurrentCheckRule = iCheckRule;
                    base.CurrentCheckDataSource = checkDataSource;
                    if (RecordCollection.RecordCount > 0) this.CheckRecordWriter.Write(this.RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, "规则" + CurrentCheckRule.Name + "开始检查...");
                    string errorMsg;
                    // Parsing fills MetaDataType, the folder, the mapping config and the template
                    // path from the rule before CheckMetaData reads them.
                    if (this.ParseRuleParameter(iCheckRule, out errorMsg))
                    {
                        boolResult = CheckMetaData();
                    }
                    else
                    {
                        string doing = "参数解析异常，原因：" + errorMsg;
                        CheckRecord record = Check.CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Fault,
                        enumFaultType.Stander, doing, 1, null);
                        RecordCollection.Add(record);
                        Log(CurrentCheckDataSource, iCheckRule, enumOperatorState.Fail, enumMessageType.Fail, doing, 90);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here stops the remaining rules. It is recorded against the rule
                // that was current when it was thrown.
                string doing = CurrentCheckRule.Name + "检查异常，原因：" + ex.Message;
                CheckRecord record = Check.CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType.Stander, doing + "。", 1, null);
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Warning, doing + "，位置：" + ex.StackTrace + "。", 90);
            }

            // For the last rule: success with no records adds a single NoError record. Failure
            // with no records adds a generic fault pointing to the log. A missing template already
            // left a record, so neither is added in that case.
            if (boolResult)
            {
                if (RecordCollection.RecordCount == 0)
                {
                    CheckRecord record = Check.CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.NoError, enumFaultType.Stander, "没有错误", 0);
                    RecordCollection.Add(record);
                }
            }
            else
            {
                if (RecordCollection.RecordCount == 0)
                {
                    CheckRecord record = Check.CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Fault, enumFaultType.Stander, "检查异常结束，请参考日志获取异常信息", 1, null);
                    RecordCollection.Add(record);
                }
            }
            Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.End, enumMessageType.Info, "规则" + CurrentCheckRule.Name + "检查结束", 100);
            // Writes the last rule's records and clears the collection, so the next Execute call
            // starts empty.
            this.CheckRecordWriter.Write(this.RecordCollection);
            RecordCollection.Clear();
        }
    }
}
