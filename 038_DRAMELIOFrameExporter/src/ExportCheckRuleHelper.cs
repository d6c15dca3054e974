/*
 * Copies check schemes, their rules and the dictionary entries those rules reference from the
 * server-side managers into tables of a database file given by path. Both export methods follow
 * the same order: build the connection string, create the target tables, read the source data,
 * then for each table delete every existing row and insert fresh copies. Rule parameters are
 * written through CheckRule.GetEncryptParameter, while IsInRule reads parameters through
 * CheckRule.GetDecryptParameter to decide which dictionary entries a rule names, so a dictionary
 * entry is exported only alongside a rule that mentions it.
 */
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Object;
using System;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Exporter
{
    public static class ExportCheckRuleHelper
    {
        /// <summary>
        /// Writes every scheme whose name is in schemeNames and all rules of those schemes. When
        /// isParam or isTemplate is set, it also writes the referenced dictionary entries, and the
        /// two flags then decide which dictionary categories are kept.
        /// </summary>
        public static void Export(string filePath, List<string> schemeNames, bool isParam = true, bool isTemplate = true)
        {
            // The file path goes straight into the connection string, so every manager below opens
            // the same database file.
            var connectionString = "Data Source=" + filePath + ";Version=3";
            var currentManager = new ExportCheckRuleManager(connectionString);
            var currentSchemeManager = new ExportCheckSchemeManager(connectionString);
            // InitTables runs before any data is read, so the target tables exist even when the
            // method returns early below; string columns without an explicit length get 200.
            currentManager.Db.CodeFirst.SetStringDefaultLength(200).InitTables(typeof(ExportCheckRule));
            currentSchemeManager.Db.CodeFirst.SetStringDefaultLength(200).InitTables(typeof(ExportCheckScheme));

            List<CheckRule> checkRules = new List<CheckRule>();
            List<CheckScheme> schemes = new List<CheckScheme>();
            // Each name is queried separately and every match is kept, so a name shared by several
            // schemes exports all of them.
            foreach (var checkScheme in schemeNames)
            {
                schemes.AddRange(new ServerSchemeManager().GetList(s => s.Name == checkScheme));
            }
            foreach (var checkScheme in schemes)
            {
                checkRules.AddRange(new ServerRuleManager().GetList(s => s.SchemeId == checkScheme.Id));
            }
            // These checks come before any delete, so an earlier export in the same file stays
            // untouched when no scheme or no rule matches.
            if (schemes == null || schemes.Count < 1) return;
            if (checkRules == null || checkRules.Count < 1) return;
            // The scheme table is cleared and refilled inside one transaction, so afterwards it
            // holds only this export's schemes.
            currentSchemeManager.Db.Ado.BeginTran();
            currentSchemeManager.Delete(s => true);
            foreach (var item in schemes)
            {
                var entry = new ExportCheckScheme
                {
                    Id = item.Id,
                    Project = item.Project,
                    Product = item.Product,
                    Name = item.Name,
                    EvaluateId = item.EvaluateId,
                    Describe = item.Describe,
                    Format = item.Format,
                    Extend = item.Extend,
                    Remark = item.Remark
                };
                // An insert failure leaves the loop before CommitTran and propagates to the
                // caller.
                try
                {
                    currentSchemeManager.Insert(entry);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            currentSchemeManager.Db.Ado.CommitTran();

            currentManager.Db.Ado.BeginTran();
            currentManager.Delete(s => true);
            var entries = new List<ExportCheckRule>();
            foreach (var item in checkRules)
            {
                // The parameter is stored in the form returned by CheckRule.GetEncryptParameter,
                // not as the source value.
                var entry = new ExportCheckRule
                {
                    Id = item.Id,
                    Pid = item.Pid,
                    Disable = item.Disable,
                    IsRule = item.IsRule,
                    SchemeId = item.SchemeId,
                    OperatorId = item.OperatorId,
                    Name = item.Name,
                    Parameter = CheckRule.GetEncryptParameter(item.Parameter),
                    Extend = item.Extend,
                    Remark = item.Remark
                };
                try
                {
                    currentManager.Insert(entry);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            currentManager.Db.Ado.CommitTran();

            // The dictionary table is created even when both flags are false; in that case its
            // existing rows are left as they were.
            ExportCheckDictionaryManager checkDictionaryManager = new ExportCheckDictionaryManager(connectionString);
            checkDictionaryManager.Db.CodeFirst.SetStringDefaultLength(200).InitTables(typeof(ExportCheckDictionary));
            if (isParam || isTemplate)
            {
                List<CheckDictionary> dics = new List<CheckDictionary>();
                // All dictionary entries are loaded, and an entry is kept only when IsInRule finds
                // its name inside some rule's parameter.
                List<CheckDictionary> allDics = new DictionaryManager().GetList();
                foreach (var dic in allDics)
                {
                    if (IsInRule(dic.Name, checkRules))
                    {
                        dics.Add(dic);
                    }
                }
                checkDictionaryManager.Db.Ado.BeginTran();
                // The table is cleared before the category filters run, so it ends up empty if
                // filtering removes every entry.
                checkDictionaryManager.Delete(s => true);
                var dicEntries = new List<ExportCheckDictionary>();
                // Example: with isParam false and isTemplate true, entries whose Category contains
                // "参数" are dropped and entries containing "模板文件" are kept; an entry containing
                // both markers is dropped whenever either flag is false.
                if (!isParam)
                {
                    dics.RemoveAll(s => s.Category.Contains("参数"));
                }
                if (!isTemplate)
                {
                    dics.RemoveAll(s => s.Category.Contains("模板文件"));
                }
                foreach (var item in dics)
                {
                    var entry = new ExportCheckDictionary
                    {
                        Id = item.Id,
                        Category = item.Category,
                        Name = item.Name,
                        Content = item.Content,
                        Format = item.Format,
                        FileState = item.FileState,
                        Extend = item.Extend,
                        Remark = item.Remark
                    };
                    try
                    {
                        checkDictionaryManager.Insert(entry);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                checkDictionaryManager.Db.Ado.CommitTran();
            }
        }

        /// <summary>
        /// Exports one scheme, the first found by schemeName, together with the caller's list of
        /// rules and every dictionary entry those rules reference; unlike Export, it has no
        /// category filters.
        /// </summary>
        public static void ExportPartedRules(string filePath, string schemeName, List<CheckRule> checkRules)
        {
            var connectionString = "Data Source=" + filePath + ";Version=3";
            var currentManager = new ExportCheckRuleManager(connectionString);
            var currentSchemeManager = new ExportCheckSchemeManager(connectionString);

            currentManager.Db.CodeFirst.SetStringDefaultLength(200).InitTables(typeof(ExportCheckRule));
            currentSchemeManager.Db.CodeFirst.SetStringDefaultLength(200).InitTables(typeof(ExportCheckScheme));
            List<CheckScheme> schemes = new ServerSchemeManager().GetList(s => s.Name == schemeName);
            // An empty lookup returns before anything is deleted, so earlier file contents remain
            // in place.
            if (schemes == null || schemes.Count < 1) return;
            // The scheme delete and insert run outside any transaction, while the rule and
            // dictionary writes below use one.
            currentSchemeManager.Delete(s => true);
            // When several schemes share the name, only the first one in the list is written.
            var item = schemes[0];
            var entry = new ExportCheckScheme()
            {
                Id = item.Id,
                Project = item.Project,
                Product = item.Product,
                Name = item.Name,
                EvaluateId = item.EvaluateId,
                Describe = item.Describe,
                Format = item.Format,
                Extend = item.Extend,
                Remark = item.Remark
            };
            try
            {
                currentSchemeManager.Insert(entry);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            currentManager.Db.Ado.BeginTran();
            currentManager.Delete(s => true);
            foreach (var checkRule in checkRules)
            {
                // A rule whose parent is not in the supplied list becomes a root by setting its
                // Pid to "-1". Example: for rules A (Pid "-1"), B (Pid A) and C (Pid Z, with Z
                // absent), C is exported with Pid "-1" and B is unchanged. The new Pid is assigned
                // to the caller's CheckRule object itself.
                if (checkRules.Find(s => s.Id == checkRule.Pid) == null && checkRule.Pid != "-1")
                {
                    checkRule.Pid = "-1";
                }
                var erule = new ExportCheckRule
                {
                    Id = checkRule.Id,
                    Pid = checkRule.Pid,
                    Disable = checkRule.Disable,
                    IsRule = checkRule.IsRule,
                    SchemeId = checkRule.SchemeId,
                    OperatorId = checkRule.OperatorId,
                    Name = checkRule.Name,
                    Parameter = CheckRule.GetEncryptParameter(checkRule.Parameter),
                    Extend = checkRule.Extend,
                    Remark = checkRule.Remark
                };
                try
                {
                    currentManager.Insert(erule);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            currentManager.Db.Ado.CommitTran();
            // The dictionary export here always runs; there is no isParam or isTemplate switch.
            var checkDictionaryManager = new ExportCheckDictionaryManager(connectionString);
            checkDictionaryManager.Db.CodeFirst.SetStringDefaultLength(200).InitTables(typeof(ExportCheckDictionary));

            var dics = new List<CheckDictionary>();
            List<CheckDictionary> allDics = new DictionaryManager().GetList();
            foreach (var dic in allDics)
            {
                if (IsInRule(dic.Name, checkRules))
                {
                    dics.Add(dic);
                }
            }
            checkDictionaryManager.Db.Ado.BeginTran();
            checkDictionaryManager.Delete(s => true);
            foreach (var d in dics)
            {
                var dicEntry = new ExportCheckDictionary
                {
                    Id = d.Id,
                    Category = d.Category,
                    Name = d.Name,
                    Content = d.Content,
                    Format = d.Format,
                    FileState = d.FileState,
                    Extend = d.Extend,
                    Remark = d.Remark
                };
                try
                {
                    checkDictionaryManager.Insert(dicEntry);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            checkDictionaryManager.Db.Ado.CommitTran();
        }

        /// <summary>
        /// Returns true as soon as any rule's decrypted parameter contains dicName as a substring.
        /// Rules whose parameter decrypts to null are skipped, and an empty rule list gives false.
        /// Example: dicName "road" also matches a parameter "roads_check", because the test is
        /// Contains rather than equality.
        /// </summary>
        public static bool IsInRule(string dicName, List<CheckRule> checkRules)
        {
            foreach (var item in checkRules)
            {
                string param = CheckRule.GetDecryptParameter(item.Parameter);
                if (param == null)
                {
                    continue;
                }
                if (param.Contains(dicName))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
