/*
 * Compares the attribute values of two data layers or tables, matching their records on key
 * fields, and reports surplus, missing, duplicated and differing records for each rule. For each
 * rule, Execute first calls CheckRuleValidity, which splits the "name=name,name=name" parameter
 * strings into four parallel field-name arrays. It then calls Initialize, which hands those arrays
 * to AttributeCompareHelper to build dictionaries keyed by match-field values, plus counts of keys
 * that occur more than once. Duplicates are reported directly, and Compare adds the surplus,
 * missing and value-difference records. All results gather in the shared RecordCollection, which
 * is cleared at the start of each rule and written through CheckRecordWriter.
 */
using DRAMELIO.Check;
using DRAMELIO.Check.AttributeCompare;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 属性比较检查类
/// </summary>
namespace DRAMELIO.Table.AttributeCompare
{
    /// <summary>
    /// Registers the operator with its display name, identifier, fault code and category, so the
    /// check framework can list it and set its parameters.
    /// </summary>
    [OperatorAttribute("李明", "数据表属性对比", "cc7a02ea-fb88-4299-b1a9-3858423d1744", "F01", "/",
        Remark = "检查数据中指定两个数据层(点、线、面或表)在给定匹配字段的情况下,比较字段的值是否一致;是否有多余记录;是否有缺失记录", Category = "属性值对比")]
    [VersionAttribute("李明", "20210201", "新增数据层(点、线、面或表)之间,在给定匹配字段的情况下,比较字段的值是否一致,是否有多余记录,是否有缺失记录的检查功能")]
    public class AttributeCompareOp : CheckOperator
    {
        // 匹配字段名称集
        private string[] checkMatchFieldNameArray;
        /// <summary>
        /// Parallel to checkMatchFieldNameArray: index i of each array holds the two sides of the
        /// i-th "check=relate" pair from KeyFieldNamePairs.
        /// </summary>
        private string[] relateMatchFieldNameArray;
        // 比较字段名称集
        private string[] checkCheckFieldNameArray;
        /// <summary>
        /// Parallel to checkCheckFieldNameArray, built from CheckFieldNamePairs in the same way.
        /// Only CheckRuleValidity fills these arrays, so it must run before Initialize.
        /// </summary>
        private string[] relateCheckFieldNameArray;

        //将匹配字段抽象为数据集
        public void Initialize(
            ICheckDataSource checkDataSource,
            out Dictionary<FieldValueCollection, FieldValueCollection> checkFieldValDic, 
            out Dictionary<FieldValueCollection, FieldValueCollection> relateFieldValDic,
            out Dictionary<FieldValueCollection, int> checkRepeatKeys, 
            out Dictionary<FieldValueCollection, int> relateRepeatKeys)
        {
            // Both CheckObject and RelateObject are read through the same data source path. The
            // helper returns value collections keyed by match-field values, plus the keys that
            // occur more than once on each side.
            AttributeCompareHelper.Initialize(
                    checkDataSource.FullPath, CheckObject,
                    checkDataSource.FullPath, RelateObject,
                    checkMatchFieldNameArray, relateMatchFieldNameArray,
                    checkCheckFieldNameArray, relateCheckFieldNameArray,
                    out checkFieldValDic, out relateFieldValDic, out checkRepeatKeys, out relateRepeatKeys
                    );
        }

        #region 检查相关函数
        /// <summary>
        /// 属性值对比检查函数
        /// </summary>
        /// <param name="checkDataSource">检查数据源(必须有一图层是检查图层)</param>
        /// <param name="checkRule">检查规则</param>
        /// <returns>错误集合(返回期间不会写出错文件,写出错文件必须调用writer方法)</returns>
        protected CheckRecordCollection Compare(
            ICheckDataSource checkDataSource,
            ICheckRule checkRule,
            Dictionary<FieldValueCollection, FieldValueCollection> checkFieldValDic,
            Dictionary<FieldValueCollection, FieldValueCollection> relateFieldValDic,
            Dictionary<FieldValueCollection, int> checkRepeatKeys,
            Dictionary<FieldValueCollection, int> relateRepeatKeys
            )
        {
            // A fresh collection holds only this comparison's records; Execute appends it to
            // RecordCollection.
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            // Surplus means a match key that exists in the check object but not in the related
            // object. For example, a check key (1001) with no (1001) on the related side yields
            // the message "…的记录多余".
            if (!AllowSurplusRecord)
            {
                foreach (var checkKey in checkFieldValDic.Keys)
                {
                    if(!relateFieldValDic.ContainsKey(checkKey))
                    {
                        recordCollection.Add
                            (
                                CheckRecord.Create
                                    (
                                        checkDataSource, 
                                        checkRule, 
                                        enumRecordType.e_log, 
                                        checkRule.FaultType, 
                                        $"{checkKey.ToString()}的记录多余",
                                        1,
                                        null
                                    )
                             );
                    }
                }
            }
            // Missing is the mirror case: a key present in the related object but absent from the
            // check object.
            if (!AllowMissingRecord)
            {
                foreach (var relatekey in relateFieldValDic.Keys)
                {
                    if (!checkFieldValDic.ContainsKey(relatekey))
                    {
                        recordCollection.Add
                            (
                                CheckRecord.Create
                                    (
                                        checkDataSource,
                                        checkRule,
                                        enumRecordType.e_log,
                                        checkRule.FaultType,
                                        $"{relatekey.ToString()}的记录缺失",
                                        1,
                                        null
                                    )
                             );
                    }
                }
            }
            // Only the value comparison is guarded. An exception here becomes a single e_fault
            // record carrying its message, and the surplus and missing records already collected
            // are kept.
            try
            {
                foreach (var checkKey in checkFieldValDic.Keys)
                {
                    // Keys without a partner were already handled by the surplus and missing
                    // loops, so only keys present on both sides are compared.
                    if (!relateFieldValDic.ContainsKey(checkKey))
                        continue;
                    // Keys that occur more than once on either side are skipped, because each
                    // dictionary holds only one value collection per key and Execute reports those
                    // duplicates on its own. These keys are still included in the surplus and
                    // missing checks above.
                    if (checkRepeatKeys.ContainsKey(checkKey))
                        continue;
                    if (relateRepeatKeys.ContainsKey(checkKey))
                        continue;
                    // 两数据集同时含有关键字
                    var checkCollection = checkFieldValDic[checkKey];
                    var relateCollection = relateFieldValDic[checkKey];
                    string msg;
                    // The Equals overload fills msg with the comparison's text, which is embedded
                    // in the record after the key when the compare fields do not all agree.
                    if(!checkCollection.Equals(relateCollection,out msg))
                    {
                        recordCollection.Add
                            (
                                CheckRecord.Create
                                    (
                                        checkDataSource,
                                        checkRule,
                                        enumRecordType.e_log,
                                        checkRule.FaultType,
                                        $"关键字为{checkKey}的记录,{msg}",
                                        1,
                                        null
                                    )
                             );
                    }
                }
            }
            catch (System.Exception ex)
            {
                // This record uses the shorter CheckRecord.Create overload and is typed e_fault
                // with the rule's fault type, not the e_log used for data differences.
                recordCollection.Add
                            (
                                CheckRecord.Create
                                    (
                                        checkDataSource,
                                        checkRule,
                                        enumRecordType.e_fault,
                                        checkRule.FaultType,
                                        ex.Message
                                    )
                             );
            }
            return recordCollection;
        }
        #endregion

        #region 检查参数定义

        //属性值对比用于属性值对比检查的检查对象及相关对象
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "常规设置",
       "属性比较检查对象", enumParameterType.e_checkobject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValueAttribute(false, true)]
        public GeoObjectValue CheckObject
        {
            get;
            set;
        }

        /// <summary>
        /// Like CheckObject, this must reference at most one dataset, which CheckRuleValidity
        /// enforces.
        /// </summary>
        [ParameterAttribute("相关对象", typeof(GeoObjectValue), "常规设置",
            "属性比较的相关对象", enumParameterType.e_checkobject, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValueAttribute(false, true)]
        public GeoObjectValue RelateObject
        {
            get;
            set;
        }

        /// <summary>
        /// For example, "A=B,C=D" pairs check field A with related field B and C with D. Two
        /// records match only when both pairs agree.
        /// </summary>
        [ParameterAttribute("匹配字段名称对应", typeof(string), "常规设置",
            "用于判断两条记录是否进行比较的字段集合(以等号连接,以逗号进行分隔),只有指定字段值全部相同时,才进行属性对比检查;检查对象在相关对象中找不到匹配字段值相同的记录时,认为记录多余;相关对象在检查对象中找不到匹配字段值相同的记录时,认为记录缺失",
            CategoryDisplayOrder = 1, DisplayOrder = 3)]
        public string KeyFieldNamePairs
        {
            get;
            set;
        }

        /// <summary>
        /// Uses the same "check=relate" format as the key pairs. Records with the same key are
        /// consistent only if every listed pair agrees.
        /// </summary>
        [ParameterAttribute("对比检查字段名称集", typeof(string), "常规设置",
            "需要进行对比检查的字段集合(以等号连接,以逗号进行分隔),只有指定字段值全部相同时,才认为属性值一致",
            CategoryDisplayOrder = 1, DisplayOrder = 4)]
        public string CheckFieldNamePairs
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to false, so surplus records are reported unless this is switched on.
        /// </summary>
        [ParameterAttribute("是否允许记录多余", typeof(bool), "常规设置",
            "是否允许记录多余;True,多余记录不输出;False,多余记录输出",
            CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValueAttribute(false)]
        public bool AllowSurplusRecord
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to false, so missing records are reported unless this is switched on.
        /// </summary>
        [ParameterAttribute("是否允许记录缺失", typeof(bool), "常规设置",
            "是否允许记录缺失;True,缺失记录不输出;False,缺失记录输出",
            CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValueAttribute(false)]
        public bool AllowMissingRecord
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 校验规则参数
        /// </summary>
        /// <param name="checkRule">检查规则</param>
        /// <param name="checkDataSources">检查的图集集合</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>校验是否成功</returns>
        public override bool CheckRuleValidity(ICheckRule checkRule,
            ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // If the base parameter parsing fails, its errorMsg is passed back as is and no field
            // arrays are built.
            if (!ParseRuleParameter(checkRule, out errorMsg))
            {
                return false;
            }
            // A count of zero passes this test; only more than one dataset is rejected.
            if(CheckObject.DatasetObjCount > 1)
            {
                errorMsg = "检查对象不支持多个数据集";
                return false;
            }
            if (RelateObject.DatasetObjCount > 1)
            {
                errorMsg = "相关对象不支持多个数据集";
                return false;
            }
            // 验证关键字字段
            var keyStrArray = string.IsNullOrEmpty(KeyFieldNamePairs) ? new string[0] : KeyFieldNamePairs.Split(",".ToArray());
            if(keyStrArray.Length<1)
            {
                errorMsg = "匹配字段名称对应参数不能为空";
                return false;
            }
            // The arrays are sized to the number of comma-separated entries. A trailing comma
            // therefore adds an empty entry, which fails the equals-sign test.
            checkMatchFieldNameArray = new string[keyStrArray.Length];
            relateMatchFieldNameArray = new string[keyStrArray.Length];
            // 验证key字段设置的字段对
            for (int i = 0; i < keyStrArray.Length;i++)
            {
                var keyStr = keyStrArray[i];
                // Only an entry with exactly one "=" is accepted. "A" gives one part and "A=B=C"
                // gives three, and both are rejected. "=B" gives two parts and is accepted with an
                // empty check-side name.
                var kyArray = keyStr.Split("=".ToArray());
                if(kyArray.Length!=2)
                {
                    errorMsg = "匹配字段名称对应参数值不合法,应以等号连接:" + keyStr;
                    return false;
                }
                checkMatchFieldNameArray[i] = kyArray[0];
                relateMatchFieldNameArray[i] = kyArray[1];
            }
            // 验证比较字段设置的字段对
            var checkStrArray = CheckFieldNamePairs.Split(",".ToArray());
            checkCheckFieldNameArray = new string[checkStrArray.Length];
            relateCheckFieldNameArray = new string[checkStrArray.Length];
            // Each pair is split the same way as the match pairs, and the two sides go into the
            // same index of the two compare-field arrays.
            for (int i = 0; i < checkStrArray.Length; i++)
            {
                var checkStr = checkStrArray[i];
                var cyArray = checkStr.Split("=".ToArray());
                if (cyArray.Length != 2)
                {
                    errorMsg = "比较字段名称对应参数值不合法,应以等号连接:" + checkStr;
                    return false;
                }
                checkCheckFieldNameArray[i] = cyArray[0];
                relateCheckFieldNameArray[i] = cyArray[1];
            }
            return true;
        }

        /// <summary>
        /// 属性值对比检查运行函数
        /// </summary>
        /// <param name="checkDataSource">检查数据源</param>
        /// <param name="allCheckDataSources">检查数据源集合(1个检查数据源和1个或多个基础数据源)</param>
        /// <param name="ruleCollection">检查规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource,
            ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule checkRule in ruleCollection)
            {
                #region 规则数据初始化
                // RecordCollection is shared across rules, so it is cleared here to keep each
                // rule's output separate.
                CurrentCheckDataSource = checkDataSource;
                CurrentCheckRule = checkRule;
                RecordCollection.Clear();

                Log(enumOperatorState.e_2doing, enumMessageType.e_single,
                                $"规则{checkRule.Name}开始执行...", 0);
                #endregion

                #region 解析规则参数
                Log(enumOperatorState.e_2doing, enumMessageType.e_single, $"开始解析规则参数...", 1);
                string errorMsg;
                // A parameter failure returns from Execute entirely, so any remaining rules are
                // not run. Read and compare failures below only skip to the next rule.
                if (!CheckRuleValidity(checkRule, allCheckDataSources, out errorMsg))
                {
                    Log(enumOperatorState.e_3doneError, enumMessageType.e_error, "规则参数解析失败，退出检查! 失败原因:" + errorMsg, 100);
                    return;
                }
                #endregion
                #region 数据读取
                Log(enumOperatorState.e_2doing, enumMessageType.e_single, $"开始读取数据记录...", 10);

                Dictionary<FieldValueCollection, FieldValueCollection> checkFieldValDic, relateFieldValDic;
                Dictionary<FieldValueCollection, int> checkRepeatKeys, relateRepeatKeys;
                try
                {
                    // The out variables are only valid if this call completes; on an exception the
                    // catch block moves on to the next rule without using them.
                    Initialize(checkDataSource, out checkFieldValDic, out relateFieldValDic, out checkRepeatKeys, out relateRepeatKeys);
                    Log(enumOperatorState.e_2doing, enumMessageType.e_single, $"读取数据记录完成...", 20);
                }
                catch (System.Exception ex)
                {
                    Log(enumOperatorState.e_2doing, enumMessageType.e_single,
                        $"读取数据记录出现异常:" + ex.Message, 100);
                    // The fault record is written immediately, because continue skips the normal
                    // output step at the end of the loop.
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, checkRule,
                                           enumRecordType.e_fault, enumFaultType.F000,
                                           "读取数据记录出现异常,详见日志文件"));
                    CheckRecordWriter.Write(RecordCollection);
                    continue;
                }
                #endregion

                Log(enumOperatorState.e_2doing, enumMessageType.e_single, $"开始对比检查...", 30);
                try
                {
                    // Each duplicated check-side key is reported with its occurrence count. For
                    // example, a count of 3 gives "检查对象存在3条…的记录".
                    foreach(var key in checkRepeatKeys.Keys)
                    {
                        RecordCollection.Add(CheckRecord.Create(checkDataSource, checkRule,
                                           enumRecordType.e_fault, enumFaultType.F000,
                                           $"检查对象存在{checkRepeatKeys[key]}条{key.ToString()}的记录"));
                    }
                    // Related-side duplicates are reported the same way, with a different prefix.
                    foreach(var key in relateRepeatKeys.Keys)
                    {
                        RecordCollection.Add(CheckRecord.Create(checkDataSource, checkRule,
                                           enumRecordType.e_fault, enumFaultType.F000,
                                           $"相关对象存在{relateRepeatKeys[key]}条{key.ToString()}的记录"));
                    }
                    // Duplicates are reported before the comparison; Compare skips those keys when
                    // comparing values.
                    RecordCollection.Add(Compare(
                        checkDataSource, 
                        checkRule,
                        checkFieldValDic,relateFieldValDic,
                        checkRepeatKeys,relateRepeatKeys
                        ));
                }
                catch (System.Exception ex)
                {
                    Log(enumOperatorState.e_2doing, enumMessageType.e_single,
                        $"对比检查出现异常:" + ex.Message, 100);
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, checkRule,
                                           enumRecordType.e_fault, enumFaultType.F000,
                                           "对比检查出现异常,详见日志文件"));
                    // Anything collected before the exception is written along with the fault
                    // record.
                    CheckRecordWriter.Write(RecordCollection);
                    continue;
                }
                Log(enumOperatorState.e_2doing, enumMessageType.e_single, $"对比检查完成...", 80);

                Log(enumOperatorState.e_2doing, enumMessageType.e_single, $"开始输出检查记录...", 85);
                // When no problems were found, one e_noerror record is added so each completed
                // rule still writes a result.
                if (RecordCollection.RecordCount < 1)
                {
                    RecordCollection.Add(CheckRecord.Create(checkDataSource, checkRule,
                                           enumRecordType.e_noerror, enumFaultType.F000,
                                           "没有错误"));
                }
                // Records are written only here or in the catch blocks; Compare itself never
                // writes.
                CheckRecordWriter.Write(RecordCollection);
                Log(enumOperatorState.e_2doing, enumMessageType.e_single, $"输出检查记录完成", 95);
                Log(enumOperatorState.e_2doing, enumMessageType.e_single, $"规则{checkRule.Name}执行完成", 100);
            }
        }
    }
}
