/*
 * Copies the check results of one task into a result table in a database file, adding a readable
 * object name and rule name to each row, and reads such a file back as a list. The names come from
 * in-memory lookups in full lists of data entries and rules, each loaded once per export.
 */
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Object;
using System;
using System.Collections.Generic;
using System.IO;
using DRAMELIO.Frame.Access;

namespace DRAMELIO.Frame.Exporter
{
    public static class ExportHelper
    {
        public static void ExportDb(string filePath, string taskId)
        {
            var connectionString = "Data Source=" + filePath + ";Version=3";
            var currentManager = new ExportCheckResultManager(connectionString);
            currentManager.Db.CodeFirst.SetStringDefaultLength(200).InitTables(typeof(ExportCheckResult));
            var entries = new List<ExportCheckResult>();
            // Results are filtered by task id; when none exist, the method returns after the table
            // has been created and inserts nothing.
            var rs = new ResultManager().GetList(s => s.TaskId.Equals(taskId));
            if (rs == null || rs.Count < 1) return;
            // All rules and data entries are loaded once and searched for each result; rows
            // already in the table are not cleared first.
            var rules = new ServerRuleManager().GetList();
            var sqldatas = new DataManager().GetList();
            currentManager.Db.Ado.BeginTran();
            foreach (var item in rs)
            {
                var entry = new ExportCheckResult
                {
                    Id = item.Id,
                    TaskId = item.TaskId,
                    ObjectId = item.ObjectId,
                    RuleId = item.RuleId,
                    Describe = item.Describe,
                    Entity = item.Entity,
                    ResultType = item.ResultType,
                    Img = item.Img,
                    IsConfirm = item.IsConfirm,
                    Remark = item.Remark
                };
                var m = sqldatas.Find(v => v.Id.Equals(item.ObjectId));
                // ObjectName is the file-name part of the matching data entry's Path, so a Path
                // ending in \data\roads.shp gives "roads.shp". A missing match gives an empty
                // string, and RuleName follows the same pattern.
                entry.ObjectName = m == null ? "" : Path.GetFileName(m.Path);
                var n = rules.Find(v => v.Id.Equals(item.RuleId));
                entry.RuleName = n == null ? "" : n.Name;
                try
                {
                    currentManager.Insert(entry);
                }
                catch (Exception ex)
                {
                    // A failed insert rolls back every row written so far in this call before the
                    // exception propagates.
                    currentManager.Db.Ado.RollbackTran();
                    throw ex;
                }
            }
            currentManager.Db.Ado.CommitTran();
        }

        public static List<ExportCheckResult> GetResultData(string dbPath)
        {
            var connectionString = "Data Source=" + dbPath + ";Version=3";
            var currentManager = new ExportCheckResultManager(connectionString);
            var list = currentManager.GetList();
            // A null list from the manager is replaced with an empty one, so callers can iterate
            // without a null check.
            list = list == null ? new List<ExportCheckResult>() : list;
            return list;
        }
        public static bool DeleteById(string id)
        {
            return true;
        }
        public static bool DeleteByIds(List<string> ids)
        {
            return true;
        }
    }
}
