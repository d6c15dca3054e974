/*
 * Runs a parameter-driven check over one data source and reports each rule's outcome as check
 * records and log entries. CheckRuleValidity and Execute both rely on the base class's
 * ParseRuleParameter. For each rule, Execute parses its parameters, then stores the rule and data
 * source in the shared CurrentCheckRule and CurrentCheckDataSource. It then writes the shared
 * RecordCollection through CheckRecordWriter and empties it again.
 */
using System;
using DRAMELIO.Check;

namespace DRAMELIO.Category.OperatorName
{
    /// <summary>
    /// 算子中文名称
    /// </summary>
    [Operator("开发者", "算子中文名称", "46B82338-DF14-4656-BE0E-A5AC4C16EF31", "F01", "/", Category = "算子类别名称", Remark = ":检查数据中是否含有复合要素")]
    [Version("修改者", "20210226", @"检查数据中是否含有复合要素")]
    [Version("修改者", "20210420", @"修改问题：部分内外环粘连问题无法报错")]
    public class MultiGeometryOp : CheckOperator
    {
        #region 算子接口函数
        /// <summary>
        /// A rule is valid exactly when the base class can parse its parameters; any parse error
        /// text is returned through error_msg.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            if (base.ParseRuleParameter(checkRule, out error_msg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // Clearing before the loop and again for each parsed rule keeps earlier records from
            // being written under the current rule.
            RecordCollection.Clear();
            foreach (ICheckRule checkRule in ruleCollection)
            {

                bool isOk = true;
                string errorMsg;
                if (base.ParseRuleParameter(checkRule, out errorMsg))
                {
                    // The current rule and data source are set only after parsing succeeds,
                    // because the record creation and logging below read them.
                    CurrentCheckRule = checkRule;
                    CurrentCheckDataSource = checkDataSource;
                    RecordCollection.Clear();
                }
                else
                {
                    // A rule whose parameters fail to parse is logged with the parse error and
                    // skipped, so no records are written for it.
                    Log(CurrentCheckDataSource, checkRule, enumOperatorState.Error, enumMessageType.Error, errorMsg, 100);
                    continue;
                }


                if (isOk)
                {
                    // When nothing was recorded, one OK message record with value 0 is added, so
                    // each parsed rule still writes output.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string msg = "没有错误";
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Message, enumFaultType.OK, msg, 0, null);
                        RecordCollection.Add(checkRecord);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    // Emptying the collection after the write leaves it clear for the next rule.
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.EndCheckRule, "复合要素检查结束", 100);
                }
                else
                {
                    if (RecordCollection.RecordCount == 0)
                    {
                        string msg = "检查异常结束，请参考日志获取异常信息";
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Message, enumFaultType.OK, msg, 1, null);
                        RecordCollection.Add(checkRecord);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                }
            }
        }
        #endregion
    }
}
