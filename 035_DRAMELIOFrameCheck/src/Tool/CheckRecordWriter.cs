/*
 * Saves check records as check results through ResultManager, either one at a time or as a whole
 * collection. The collection path can first delete the rule's earlier unconfirmed results for the
 * same object. It then writes records in pages, each in its own transaction, and retries the
 * inserts that failed in a second transaction. CreateCheckResult builds each stored result,
 * turning the record's location into WKB bytes and mapping its record type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAMELIO.Check;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.GeoData;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Frame.Check.Tool
{
    public class CheckRecordWriter : ICheckRecordWriter
    {
        /// <summary>
        /// Inserts one result straight away with no transaction or error handling, so any insert
        /// failure propagates to the caller rather than returning false.
        /// </summary>
        public bool Write(ICheckRecord checkRecord)
        {

            (new ResultManager()).Insert(CreateCheckResult(checkRecord));
            return true;
        }

        public bool Write(ICheckRecordCollection checkRecordCollection)
        {
            // Returns true when the collection is null or empty, so callers can't tell that case
            // from a successful write.
            if (null == checkRecordCollection || checkRecordCollection.RecordCount == 0) return true;
            var ruleName = checkRecordCollection[0].CheckRule.Name;
            var counts = checkRecordCollection.RecordCount;
            try
            {
                // The first record supplies both the rule id and the data id, so the delete
                // assumes every record in the collection shares them. Only rows whose IsConfirm is
                // null or differs from the compared literal are removed, so confirmed results
                // survive.
                if (UserInfo.IsCoverResult)
                {
                    var resultManager = new ResultManager();
                    resultManager.Delete(s => s.RuleId == checkRecordCollection[0].CheckRule.Id &&
                                              s.ObjectId == checkRecordCollection[0].CheckDataId && (!"是".Equals(s.IsConfirm) || s.IsConfirm == null));
                    LogHelper.Info(@"清空" + ruleName + @"的历史检查意见。", "Info");
                }

                LogHelper.Info(string.Format("开始输出{0}[{1}]条意见。", ruleName, counts),
                               "Info");

                var recordList = new List<CheckRecord>();
                var index=1;
                var pageCount = 10000;
                // Each element is cast to CheckRecord, and one of another type makes the cast
                // throw into the catch below, which returns false.
                foreach (CheckRecord checkRecord in checkRecordCollection)
                {
                    // The flush happens before adding, once the list already holds more than
                    // pageCount. Pages therefore hold 10001 records: 25000 records go out as
                    // 10001, 10001 and 4998.
                    if (recordList.Count > pageCount)
                    {
                        WriteRecord(recordList, ruleName);
                        Thread.Sleep(100);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        recordList = new List<CheckRecord>();
                        LogHelper.Info(string.Format("规则{0}第[{1}]页检查意见（{2}）保存成功。", ruleName, index, pageCount),
                                       "Info");
                        index++;
                    }
                    recordList.Add(checkRecord);
                }
                // Flushes the last partial page. When the count is an exact multiple of 10001,
                // this page still gets a record, because the in-loop flush runs before the add.
                if (recordList.Count > 0)
                {
                    WriteRecord(recordList, ruleName);
                    LogHelper.Info(string.Format("规则{0}第[{1}]页检查意见（{2}）保存成功。", ruleName, index, pageCount),
                               "Info");
                    index++;
                }
               
                GC.Collect();
                GC.WaitForPendingFinalizers();

                LogHelper.Info(string.Format("规则{0}检查意见保存完成（{1}）。", ruleName, counts),
                               "Info");
                return true;
            }

            catch (Exception ex)
            {
                LogHelper.Error(@"[" + ruleName + @"]检查结果写入错误", ex, "Error");
                return false;
            }
        }

        /// <summary>
        /// Inserts one page inside a single transaction. Failures of individual inserts are
        /// collected rather than aborting the page, and are retried after the commit.
        /// </summary>
        private void WriteRecord(List<CheckRecord> checkRecords, string ruleName)
        {
            var checkResults = new List<CheckResult>();

            var resultManager = new ResultManager();
            try
            {
                resultManager.Db.Ado.BeginTran();
                foreach (var checkRecord in checkRecords)
                {
                    CheckResult checkResult = null;
                    try
                    {
                        // ruleName is overwritten per record, so later log lines name the rule of
                        // the last record handled.
                        ruleName = checkRecord.CheckRule.Name;
                        checkResult = CreateCheckResult(checkRecord);
                        resultManager.Insert(checkResult);
                    }
                    catch
                    {
                        // checkResult is still null when CreateCheckResult itself threw, so only
                        // results that were created reach the retry list.
                        if (checkResult != null) checkResults.Add(checkResult);
                    }
                }
                resultManager.Db.Ado.CommitTran();
                // The retry runs after CommitTran in a new ResultManager and transaction.
                // Exceptions are logged and rolled back here, so they don't reach the caller's
                // catch in Write.
                WriteTran(checkResults, ruleName);
            }
            catch (Exception ex)
            {
                LogHelper.Error(@"[" + ruleName + @"]检查结果写入错误", ex, "Error");
                resultManager.Db.Ado.RollbackTran();
            }
        }

        /// <summary>
        /// Re-inserts the results that failed in WriteRecord. An insert that fails again is logged
        /// with its description and skipped, and the rest are still committed.
        /// </summary>
        private bool WriteTran(List<CheckResult> checkResults, string ruleName)
        {
            if (checkResults == null || checkResults.Count < 1) return true;
            var resultManager = new ResultManager();
            try
            {
                resultManager.Db.Ado.BeginTran();
                foreach (var checkResult in checkResults)
                {
                    try
                    {
                        resultManager.Insert(checkResult);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(@"检查结果：规则[" + ruleName + @"]" + checkResult.Describe + @"，重新写入错误",
                                        ex, "Error");
                        continue;
                    }
                }
                resultManager.Db.Ado.CommitTran();
                return true;
            }
            catch (Exception exception)
            {
                LogHelper.Error(@"[" + ruleName + @"]检查结果重新写入错误", exception, "Error");
                resultManager.Db.Ado.RollbackTran();
                return false;
            }
        }

        /// <summary>
        /// Builds the stored result. The location may be either ready-made WKB bytes, used as
        /// given, or an IGeometry converted with ConvertData.ToWkb. Anything else leaves Entity
        /// null.
        /// </summary>
        private CheckResult CreateCheckResult(ICheckRecord checkRecord)
        {
            byte[] geometry = null;
            var bytes = checkRecord.LocationGeometry as byte[];
            if (null != bytes)
            {
                geometry = bytes;
            }
            else
            {
                var location = checkRecord.LocationGeometry as IGeometry;
                if (null != location)
                {
                    geometry = ConvertData.ToWkb(location);
                }
            }
            // The id is a new GUID in "N" format, which is 32 hex digits with no hyphens. TaskId
            // is taken from the current AppInfo task, not from the record.
            var checkResult = new CheckResult
                {
                    Id = Guid.NewGuid().ToString("N"),
                    TaskId = AppInfo.CurTaskId,
                    Describe = checkRecord.FaultDescription,
                    RuleId = checkRecord.CheckRuleId,
                    ObjectId = checkRecord.CheckDataId,
                    Entity = geometry
                };
            // A record type outside these four cases leaves ResultType at its default value.
            switch (checkRecord.RecordType)
            {
                case enumRecordType.CheckObject:
                    checkResult.ResultType = EnumResultType.CheckObject;
                    break;
                case enumRecordType.Fault:
                    checkResult.ResultType = EnumResultType.Fault;
                    break;
                case enumRecordType.Success:
                    checkResult.ResultType = EnumResultType.Success;
                    break;
                case enumRecordType.Warning:
                    checkResult.ResultType = EnumResultType.Warning;
                    break;
            }
            return checkResult;
        }
    }
}
