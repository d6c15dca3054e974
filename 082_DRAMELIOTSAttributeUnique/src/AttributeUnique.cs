/*
 * Validates the values of one configured field on each selected vector layer. Every value must be
 * non-blank, 16 characters long, start with a 6-character area code allowed for the data source,
 * end in ten ASCII digits, and be unique within its layer. Execute runs each rule in turn: it
 * parses parameters, resolves the allowed codes from a JSON mapping file (GetAllCodeByFuzzy widens
 * a code ending in "00" into the 6-character codes under its prefix), opens the workspace and
 * passes each layer to CheckAttributeRepeat. All checks append to the shared RecordCollection,
 * which Execute writes out and clears per rule. GetEncoding and IsUTF8Bytes detect the mapping
 * file's text encoding before it is deserialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using DRAMELIO.Check;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using Newtonsoft.Json;
namespace DRAMELIO.TS.AttributeUnique
{
    /// <summary>
    /// The attributes describe the operator to the check framework. The class keeps no state beyond
    /// its three parameters and the inherited RecordCollection, CurrentCheckRule and
    /// CurrentCheckDataSource.
    /// </summary>
    [Check.Operator("王明", "监测标识码检查", "209b69d7-467d-0a50-8cee-343f76cc4c77", "F01", "/", Category = "属性值定义类算子",
Remark = "检查要素唯一标识（FEATID）图层内唯一。FEATID为区县内顺序编号：采用 16位码，其中前 位为区县行政区划代码，后10位采用阿拉伯数字顺次编号，位数不足的 “0” 填充。")]
    [Check.Version("王明", "20221009", "检查要素唯一标识（FEATID）图层内唯一。FEATID为区县内顺序编号：采用 16位码，其中前6位为区县行政区划代码，后10位采用阿拉伯数字顺次编号，位数不足的 “0” 填充。")]
    [Check.Version("王明", "20230727", "考虑要素跨区县的情况。解析数据源名称，判断数据源为区县或市，当数据源为区县时，检查逻辑和以前一致；当数据源为市时，读取行政区代码名称映射表，获取该市包含的所有区县代码包括市代码，然后判断标识码前6位是否属于该范围，其他规则同上。")]
    [Check.Version("王明", "20230914", "兼容检查源数据名称的市行政代码为4位的情况。")]
    [Check.Version("王明", "20250707", "直辖市代码模糊查询修改。")]
    public class AttributeUnique : CheckOperator
    {
        /// <summary>
        /// Datasets to check. Each entry's Name is opened as a feature class, and its Wherecause
        /// filters which features are read.
        /// </summary>
        [Check.Parameter("检查对象", typeof(GeoObjectValue), "常规设置",
"需要进行检查的数据集，当设置有检查对象时，以有检查对象为准", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [Check.GeoObjectDefaultValue(true, true, enumDatasetType.Vector)]
        public GeoObjectValue CheckObject { get; set; }
        /// <summary>
        /// Name of the identifier field. Every use trims surrounding spaces first, so " FEATID "
        /// and "FEATID" find the same field.
        /// </summary>
        [Check.Parameter("检查字段", typeof(string), "常规设置",
"检查字段", CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public string CheckField { get; set; }

        /// <summary>
        /// Path of the JSON mapping file, deserialized as a list of DataMap entries with Name and
        /// Value. Execute writes a warning and skips the rule when the file does not exist.
        /// </summary>
        [Check.Parameter("名称代码映射模板", typeof(string), "常规设置",
            "数据源名称和行政区代码映射关系模板文件", enumParameterType.File,
            CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [Check.ParameterDefaultValue("*.json")]
        public string DataFieldValueMappingFile { get; set; }
        /// <summary>
        /// Validates CheckObject against the current data source through PriorCheckUtil and appends
        /// any records it produces to RecordCollection. It reads CurrentCheckDataSource and
        /// CurrentCheckRule rather than its arguments, so those properties must already be set.
        /// errorMsg is always null, so the outcome comes only from the return value.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            GeoObjectValue geoObjectValue;
            var result = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkRecords, out geoObjectValue, false);
            RecordCollection.Add(checkRecords);
            errorMsg = null;
            return result;
        }
        /// <summary>
        /// Runs every rule against one data source in a fixed order: clear records, parse
        /// parameters, confirm the mapping file, resolve the allowed area codes, then open the
        /// workspace and check each dataset. Each stop after parsing writes a single warning record
        /// and logs completion before the next rule. An exception becomes a warning record in the
        /// catch block, so one failing rule does not stop the others.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule cr in ruleCollection)
            {
                // Cleared at the start as well as after each write, so leftovers from an earlier
                // rule are discarded (for example after a parse failure, which writes nothing).
                RecordCollection.Clear();
                // Record creation and logging read CurrentCheckRule throughout, so it must be set
                // before anything else in the loop.
                CurrentCheckRule = cr;
                Log(enumOperatorState.Doing, enumMessageType.Important, "开始执行" + cr.Name + "...", 1);
                try
                {
                    //解析检查规则

                    string message;
                    // On failure the rule is skipped without writing any records.
                    if (!ParseRuleParameter(cr, out message))
                    {
                        Log(enumOperatorState.Cancelled, enumMessageType.Error, "规则参数解析失败，原因:" + message, 100);
                        continue;
                    }
                    if (!File.Exists(DataFieldValueMappingFile))
                    {
                        var fileMapText = "未找到行政区划代码字典文件。";
                        CheckRecord cr1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.IrregularData, fileMapText, 1, null);
                        Log(enumOperatorState.Doing, enumMessageType.Warning, fileMapText, 1);
                        RecordCollection.Add(cr1);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Doing, enumMessageType.Important, $"开始输出{RecordCollection.RecordCount}检查意见。", 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Done, enumMessageType.Important, "完成" + cr.Name + "的执行。", 100);
                        continue;
                    }

                   

                    //获取数据源对应的code值
                    var countyCodNameList = OutterDataParseTool.GetOutterMappingName(DataFieldValueMappingFile, checkDataSource.Name);

                    if (countyCodNameList == null || countyCodNameList.Count == 0)
                    {
                        var nameText = "映射文件中不包含" + checkDataSource.Name + "值。";
                        CheckRecord cr1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.IrregularData, nameText, 1, null);
                        Log(enumOperatorState.Doing, enumMessageType.Warning, nameText, 1);
                        RecordCollection.Add(cr1);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Doing, enumMessageType.Important, $"开始输出{RecordCollection.RecordCount}检查意见。", 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Done, enumMessageType.Important, "完成" + cr.Name + "的执行。", 100);
                        continue;
                    }


                    //作为兼容方法：使用之前获取的行政区代码前四位和所有进行模糊匹配

                    if (countyCodNameList[0].Length == 4)
                    {
                        countyCodNameList[0] += "00";
                    }
                    // The last two characters set the scope. "00" means the codes beneath this one
                    // must be collected; anything else is used as-is.
                    var code = countyCodNameList[0].Substring(countyCodNameList[0].Length - 2, 2);

                    //情况为文件未行政区名称对应文件
                    List<string> Mulktcodes;
                    // Example: "330100" first collects every 6-character value whose name starts
                    // with "3301". If nothing matches, or the first match ends in "0000" (such as
                    // "110000" found under "1100"), the search widens to the 2-character prefix,
                    // here "11".
                    if (code == "00")
                    {
                        Mulktcodes = GetAllCodeByFuzzy(DataFieldValueMappingFile, countyCodNameList[0].Substring(0, 4));
                        // Substring(length - 4, 4) on a 6-character code reads its last four
                        // characters. GetAllCodeByFuzzy returns only 6-character values, so this
                        // offset is in range.
                        if (Mulktcodes.Count == 0||(Mulktcodes.Count >0 && Mulktcodes[0].Substring(countyCodNameList[0].Length-4,4)== "0000"))
                        {
                            Mulktcodes = GetAllCodeByFuzzy(DataFieldValueMappingFile, countyCodNameList[0].Substring(0, 2));
                        }
                    }
                    else
                    {
                        // Any other ending: the mapping result is used directly as the allowed
                        // prefix list.
                        Mulktcodes = countyCodNameList;
                    }

                    if (Mulktcodes == null || Mulktcodes.Count == 0)
                    {
                        var text = "未能在映射文件中找到" + checkDataSource.Name + "对应的本底文件。";
                        CheckRecord cr1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                            enumFaultType.IrregularData, text, 1, null);
                        Log(enumOperatorState.Doing, enumMessageType.Warning, text, 1);
                        RecordCollection.Add(cr1);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Doing, enumMessageType.Important, $"开始输出{RecordCollection.RecordCount}检查意见。", 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Done, enumMessageType.Important, "完成" + cr.Name + "的执行。", 100);
                        continue;
                    }
                    // The releaser frees the workspace factory, the workspace and each feature
                    // class opened below when the using block ends.
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IFeatureWorkspace ws = workspaceFactory.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;
                        // If the path does not open as a feature workspace, the rule ends here
                        // without writing records.
                        if (ws == null)
                        {
                            continue;
                        }
                        comReleaser.ManageLifetime(workspaceFactory);
                        comReleaser.ManageLifetime(ws);
                        int nDataset = 0;
                        // Spreads progress between 1 and 95. With 3 datasets, 94 / 3 is 31 in
                        // integer division, so the datasets start at 1, 32 and 63.
                        int nTotalDataset = CheckObject.DatasetObjects.Count();
                        foreach (var datasetObject in CheckObject.DatasetObjects)
                        {
                            IFeatureClass fc;
                            try
                            {
                                // A name that cannot be opened lands in the catch, which adds a
                                // warning record. It still advances nDataset so later progress
                                // values stay in step.
                                fc = ws.OpenFeatureClass(datasetObject.Name);
                            }
                            catch
                            {
                                string faultStr = "未找到" + datasetObject.Name + "图层。";
                                CheckRecord cr2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.IrregularData, faultStr, 1, null);
                                Log(enumOperatorState.Doing, enumMessageType.Error, faultStr, 1 + 94 / nTotalDataset * nDataset);
                                RecordCollection.Add(cr2);
                                nDataset++;
                                continue;
                            }
                            comReleaser.ManageLifetime(fc);
                            //判断字段是否存在
                            if (fc.FindField(CheckField.Trim()) == -1)
                            {
                                // FindField returned -1, so this layer gets a warning record and
                                // is not scanned.
                                string faultStr = "未找到" + datasetObject.Name + "图层的" + CheckField.Trim() + "字段";
                                CheckRecord cr2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.IrregularData, faultStr, 1, null);
                                RecordCollection.Add(cr2);
                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Doing, enumMessageType.Error, "未找到" + datasetObject.Name + "图层的" + CheckField.Trim() + "字段。", 1 + 94 / nTotalDataset * nDataset);
                                nDataset++;
                            }
                            else
                            {
                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Doing, enumMessageType.Important, "开始检查" + datasetObject.Name + "...", 1 + 94 / nTotalDataset * nDataset);
                                // The checks append their error records to RecordCollection
                                // directly; nothing is returned.
                                CheckAttributeRepeat(fc, datasetObject.Wherecause, CheckField.Trim(), Mulktcodes, 1 + 94 / nTotalDataset * nDataset);
                                nDataset++;
                            }
                        }

                        // A single "correct" record is added only when no dataset produced any
                        // record, warnings included. A run that reaches this point therefore
                        // always outputs at least one record.
                        if (RecordCollection.RecordCount == 0)
                        {
                            CheckRecord cr1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Correct, enumFaultType.IrregularData, "没有错误。", 0, null);
                            RecordCollection.Add(cr1);
                        }
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Doing, enumMessageType.Important, $"开始输出{RecordCollection.RecordCount}检查意见。", 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Done, enumMessageType.Important, "完成" + cr.Name + "的执行。", 100);
                    }
                }
                catch (Exception ex)
                {
                    // Two texts are built: the record gets the message only, while the log also
                    // carries the stack trace.
                    string logText = "规则[" + cr.Name + "]执行异常:" + ex.Message;
                    string logText1 = "规则[" + cr.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;
                    CheckRecord cr1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.IrregularData, logText, 0, null);
                    RecordCollection.Add(cr1);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Doing, enumMessageType.Error, logText1, 100);
                    //输出检查意见
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Done, enumMessageType.Important, "完成" + cr.Name + "的执行。", 100);
                }
            }
        }


        /// <summary>
        /// Reads the mapping file with its detected encoding. Returns the Value of each entry whose
        /// Name begins with the given prefix (ignoring case) and whose Value is exactly 6
        /// characters. Results keep file order, which matters because Execute inspects the first
        /// result to decide whether to widen the prefix.
        /// </summary>
        private List<string> GetAllCodeByFuzzy(string nameMappingFile, string name)
        {
            List<string> codes = new List<string>();
            System.Text.Encoding encoding = GetEncoding(nameMappingFile);
            string newResult = File.ReadAllText(nameMappingFile, encoding);
            var nameMapping = JsonConvert.DeserializeObject<List<DataMap>>(newResult);
            var valueMapping = nameMapping.FindAll(x => x.Name.Substring(0, name.Length).Equals(name, StringComparison.CurrentCultureIgnoreCase) && x.Value.Length == 6);
            return new List<string>(valueMapping.Select(s => s.Value).ToList()
                ); ;

        }
        /// <summary>
        /// Opens the file only to inspect its first bytes and closes it before returning, so the
        /// later ReadAllText opens it afresh.
        /// </summary>
        public System.Text.Encoding GetEncoding(string file_name)
        {
            FileStream fs = new FileStream(file_name, FileMode.Open, FileAccess.Read);
            Encoding r = GetEncoding(fs);
            fs.Close();
            return r;
        }

        #region 获取文件的编码格式  
        /// <summary>
        /// Mask for the top two bits of a byte. Together with the next value it tests the 10xxxxxx
        /// pattern that every UTF-8 continuation byte must have.
        /// </summary>
        private byte UTF8_BYTE_MASK = 0xC0;
        private byte UTF8_BYTE_VALID = 0x80;
        /// <summary>
        /// Files shorter than 3 bytes get the platform default. Otherwise a UTF-16 byte order mark
        /// selects big- or little-endian Unicode. Failing that, the bytes are scanned as UTF-8,
        /// with GB2312 as the result when the scan fails.
        /// </summary>
        private Encoding GetEncoding(FileStream fs)
        {
            if (fs.Length < 3)
                return Encoding.Default;
            Encoding reVal = System.Text.Encoding.GetEncoding("GB2312");
            Byte[] ss = new Byte[3];
            fs.Read(ss, 0, 3);
            if (ss[0] == 0xFE && ss[1] == 0xFF)
            {
                reVal = Encoding.BigEndianUnicode;
            }
            else if (ss[0] == 0xFF && ss[1] == 0xFE)
            {
                reVal = Encoding.Unicode;
            }
            else
            {
                // Without a UTF-8 BOM the stream is rewound so the scan starts at the first byte.
                // With a BOM the position stays after its three bytes, so they are not scanned.
                if (!(ss[0] == 0xEF && ss[1] == 0xBB && ss[2] == 0xBF))
                {
                    fs.Position = 0;
                }
                if (IsUTF8Bytes(fs))
                {
                    // Both branches decode as UTF-8. File.ReadAllText still detects and drops a
                    // BOM itself, so the no-BOM instance leaves no mark in the text.
                    if (ss[0] == 0xEF && ss[1] == 0xBB && ss[2] == 0xBF) //带BOM的UTF8文件
                        reVal = new UTF8Encoding(false);  //让UTF8Encoding使用无BOM实例。其功能和Encoding.UTF8基本等同
                    else                      //无BOM的UTF8
                        reVal = Encoding.UTF8;
                }
            }
            return reVal;
        }
        /// <summary>
        /// 判断是否是不带 BOM 的 UTF8 格式
        /// </summary>
        /// <param name="fs"></param>
        /// <returns></returns>
        private bool IsUTF8Bytes(FileStream fs)
        {

            byte charByte;
            byte[] data = new byte[1];
            fs.Read(data, 0, 1);
            while (fs.Read(data, 0, 1) > 0)
            {
                charByte = data[0];
                // Bytes below 0x80 are single-byte ASCII and need no following bytes.
                if (charByte < 0x80)        // 1000 0000
                {

                }//判断当前
                else
                {
                    // 计算 1 的个数
                    int charByteCounter = 0;    // 计算当前正在处理的字符应该有几个字节
                    byte check = charByte;
                    // Counts the leading 1 bits of the lead byte. For 0xE4 (1110 0100) the count
                    // is 3, so after the decrement two continuation bytes are expected.
                    while ((check & 0x80) != 0x00)
                    {
                        charByteCounter++;
                        check <<= 1;
                    }

                    // 减去起始的1
                    charByteCounter--;

                    // 判断后续的每个字节是否都是  10xxxxxx 开头
                    for (int i = 0; i < charByteCounter; i++)
                    {
                        // A sequence cut off by the end of the file fails the test, as does any
                        // following byte not shaped 10xxxxxx.
                        if (fs.Read(data, 0, 1) <= 0)
                            return false;
                        if ((data[0] & UTF8_BYTE_MASK) != UTF8_BYTE_VALID)
                        {
                            return false;
                        }
                    }
                }
            }
            // Reaching the end with no bad sequence counts as UTF-8; pure ASCII content also
            // passes.
            return true;
        }

        #endregion

        /// <summary>
        /// Reads the field value of every feature matching whereClause into a dictionary keyed by
        /// OID, then runs five independent checks over it. Each check adds at most one summary
        /// record, except uniqueness, which adds one per repeated value. All records carry
        /// minProgress truncated to int. countyCodNameList is the set of allowed 6-character
        /// prefixes.
        /// </summary>
        private void CheckAttributeRepeat(IFeatureClass featureClass, string whereClause, string fieldName, List<string> countyCodNameList, float minProgress)
        {
            if (featureClass == null)
            {
                Log(enumOperatorState.Done, enumMessageType.Warning, CurrentCheckRule.Name + "检查图层为空。", (int)minProgress);
                return;
            }
            using (ComReleaser releaser = new ComReleaser())
            {
                IQueryFilter qf = new QueryFilterClass();
                releaser.ManageLifetime(qf);
                qf.WhereClause = whereClause;
                // Only the OID and shape are added as subfields; the identifier field is then read
                // by index from each returned feature.
                qf.AddField(featureClass.OIDFieldName);
                qf.AddField(featureClass.ShapeFieldName);

                // FeatureCount uses the same filter. An empty selection ends the layer with a log
                // warning and no record.
                int count = featureClass.FeatureCount(qf);
                if (count == 0)
                {
                    string logText = ((featureClass as IDataset)?.Name) + "层符合检查条件的要素个数为0。";
                    Log(enumOperatorState.Done, enumMessageType.Warning, logText, (int)minProgress);
                    return;
                }
                else
                {
                    Log(enumOperatorState.Doing, enumMessageType.Important, $"层{((featureClass as IDataset)?.Name)}包含{count}个要素。", (int)minProgress);
                }


                Dictionary<string, string> dic = new Dictionary<string, string>();
                // A recycling cursor reuses one feature object. Each value is copied to a string
                // before NextFeature is called, so nothing stale is kept.
                IFeatureCursor pFeatureCur = featureClass.Search(qf, true);
                releaser.ManageLifetime(pFeatureCur);
                IFeature feat = pFeatureCur.NextFeature();
                //序号值
                int valueField = featureClass.FindField(fieldName);

                while (feat != null)
                {
                    // A null field value comes back as DBNull, whose ToString is empty, so it is
                    // caught by the blank check below.
                    string value = feat.get_Value(valueField).ToString();
                    
                    // OIDs are unique within a feature class, so Add never meets a duplicate key.
                    dic.Add(feat.OID.ToString(), value);
                    feat = pFeatureCur.NextFeature();
                }

                #region//检查字段是否有空值
                var ENullDic = dic.Where(t => string.IsNullOrWhiteSpace(t.Value)).ToDictionary(k => k.Key, v => v.Value);
                if (ENullDic.Count != 0)
                {
                    string faultStr = $"FEATID值正确性：{(featureClass as IDataset)?.Name}图层{fieldName}值为空有{ENullDic.Count}条。";
                    CheckRecord cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.IrregularData, faultStr, (int)minProgress, null);
                    RecordCollection.Add(cr);
                }
                #endregion
                #region//检查字段长度是否不等于16位
                // Blank values are excluded here, so a blank is counted once under the blank check
                // and not again as a wrong length.
                var LengthDic = dic.Where(t => string.IsNullOrWhiteSpace(t.Value) == false && t.Value.Length != 16).ToDictionary(k => k.Key, v => v.Value);
                if (LengthDic.Count != 0)
                {
                    string faultStr = $"FEATID值正确性：{(featureClass as IDataset)?.Name}图层{fieldName}值长度不等于16的有{LengthDic.Count}条。";
                    CheckRecord cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.IrregularData, faultStr, (int)minProgress, null);
                    RecordCollection.Add(cr);
                }
                #endregion

                #region 检查前6位区划代码是否正确
                // Only 16-character values are tested for the area prefix. With allowed codes
                // [330102, 330103], "3301040000000001" is counted and "3301020000000001" is not.
                var codeDic = dic.Where(t => string.IsNullOrWhiteSpace(t.Value) == false
                            && t.Value.Length == 16 && !countyCodNameList.Contains(t.Value.Substring(0, 6))).ToDictionary(k => k.Key, v => v.Value);

                if (codeDic.Count != 0)
                {       
                    string str = "";
                    // A single allowed code is named directly; several are joined with commas
                    // inside brackets.
                    if (countyCodNameList.Count == 1)
                    {
                        str = $"FEATID值正确性：{(featureClass as IDataset)?.Name}图层{fieldName}值前6位不等于{countyCodNameList[0]}的有{codeDic.Count}条。";
                    }
                    else
                    {
                        string codes = "";
                        for (int i = 0; i < countyCodNameList.Count; i++)
                        {
                            if (i != countyCodNameList.Count - 1)
                            {
                                codes += countyCodNameList[i] + ",";
                            }
                            else
                            {
                                codes += countyCodNameList[i];
                            }
                        }
                        str = $"FEATID值正确性：{(featureClass as IDataset)?.Name}图层{fieldName}值前6位不在[{codes}]内的有{codeDic.Count}条。";
                    }
                    CheckRecord cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.IrregularData, str, (int)minProgress, null);
                    RecordCollection.Add(cr);
                }
                #endregion

                #region 检查后10位是否全部为数字
                
                // The last ten characters must pass IsNum. "330102000000000A" fails, as does a
                // value using full-width digits.
                var numDic = dic.Where(t => string.IsNullOrWhiteSpace(t.Value) == false && t.Value.Length == 16 && IsNum(t.Value.Substring(t.Value.Length - 10, 10)) == false).ToDictionary(k => k.Key, v => v.Value);
                if (numDic.Count != 0)
                {
                    string faultStr = $"{(featureClass as IDataset)?.Name}图层{fieldName}值后10位不为阿拉伯数字的有{numDic.Count}条。";
                    CheckRecord cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.IrregularData, faultStr, (int)minProgress, null);
                    RecordCollection.Add(cr);
                }
                #endregion

                #region 检查是否唯一
               
                // Groups all values, blank and malformed ones included, and keeps those occurring
                // more than once along with their counts.
                var sameDic = dic.GroupBy(x => x.Value).Where(x => x.Count() > 1).ToDictionary(k => k.Key, v => v.Count());
                foreach (var same in sameDic)
                {
                    var samevalue = same.Key;
                    // A repeated value is reported only if it also passes every format check
                    // above, so malformed repeats show up only in those checks. Example: three
                    // features holding "3301020000000001", with 330102 allowed, yield one record
                    // saying it repeats 3 times.
                    if (string.IsNullOrWhiteSpace(samevalue) == false && samevalue.Length == 16 && countyCodNameList.Contains(samevalue.Substring(0, 6))
                            && IsNum(samevalue.Substring(samevalue.Length - 10, 10)) == true)
                    {
                        string faultStr = $"FEATID值唯一性：{(featureClass as IDataset)?.Name}图层{fieldName}值{samevalue}有{same.Value}条重复，请排查。";
                        CheckRecord cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.IrregularData, faultStr, (int)minProgress, null);
                        RecordCollection.Add(cr);
                    }
                }
                #endregion
            }
        }


        /// <summary>
        /// [0-9] accepts only ASCII digits, unlike \d, which in .NET also matches other Unicode
        /// digits. The anchors require the whole string to be exactly ten such digits.
        /// </summary>
        private bool IsNum(string str)
        {
            string pattern = "^[0-9]{10}$";
            Regex re = new Regex(pattern);
            return re.IsMatch(str);
        }

        /// <summary>
        /// Returns true when any record in the collection has the same FaultDescription text; no
        /// other fields are compared.
        /// </summary>
        private bool IsContainsCheckRecord(CheckRecordCollection checkRecords, CheckRecord checkRecord)
        {
            foreach (CheckRecord cr in checkRecords)
            {
                if (cr.FaultDescription == checkRecord.FaultDescription)
                {
                    return true;
                }
            }
            return false;
        }



    }
}
