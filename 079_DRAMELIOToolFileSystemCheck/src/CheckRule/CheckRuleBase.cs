/*
 * Defines the common shape of a check rule: a category name in CheckType, an optional log
 * callback, a fallback table of name-part structures, and a table of companion-file suffixes used
 * to skip sidecar files. GetAllExtendClass finds rules by reflection and builds one instance of
 * each concrete subclass through its parameterless constructor, so a caller can run every rule
 * over every configured item. The derived rules shown compare CheckType with the item's
 * CheckRuleCategory and return true without checking when they differ. They also parse their own
 * parameter inside Execute before using it.
 */
using DRAMELIO.Tool.FileSystemCheck.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DRAMELIO.Tool.FileSystemCheck.CheckRule
{
    public abstract class CheckRuleBase
    {

        #region 属性定义
        /// <summary>
        /// Category text that an item's CheckRuleCategory must equal exactly for a rule to act on
        /// that item.
        /// </summary>
        public string CheckType { get; set; }
        public Action<string> OutLogAction { get; set; }
        /// <summary>
        /// 模式匹配目录结构体（fileStructure中的pathStructure可能会为空，当它为空时使用这个，否则使用fileStructure中的）
        /// </summary>
        public Dictionary<string, List<PathNameStructure>> PathStructure { get; set; } = new Dictionary<string, List<PathNameStructure>>();
        /// <summary>
        /// Maps a main data extension to the suffixes of its companion files. IgnoreFileCheck
        /// treats a path ending in one of these suffixes as a companion only when the main file
        /// beside it exists. .ldb is listed under both .tif and .mdb, so x.ldb is skipped if either
        /// x.tif or x.mdb exists.
        /// </summary>
        public Dictionary<string, List<string>> IgnoreFileExtension = new Dictionary<string, List<string>>()
        {
            {".tif",new List<string>(){".ldb",".aux.xml",".ovr",".tif.ovr" } },
            {".shp",new List<string>(){".dbf",".shx",".shp.xml",".prj",".sbnand.sbx",".fbnand.fbx",".ainand.aih",".ixs",".mxs",".atx",".cpg",".sbn",".sbx" } },
            {".img",new List<string>(){".img.aux.xml",".img.vat.dbf",".rrd",".ige",".img.xml" } },
            {".mdb",new List<string>(){".ldb" } },
        };

        #endregion

        /// <summary>
        /// 扩展类不要实现这个构造方法
        /// </summary>
        protected CheckRuleBase() { }

        /// <summary>
        /// 获取本程序集中继承当前类的所有子类对象
        /// </summary>
        /// <returns>没有子类继承当前类返回空列表</returns>
        public static List<CheckRuleBase> GetAllExtendClass()
        {

            Type cls = typeof(CheckRuleBase);
            List<CheckRuleBase> resultList = new List<CheckRuleBase>();
            Assembly[] asses = AppDomain.CurrentDomain.GetAssemblies();
            // Only the assembly whose manifest module file name equals the executing assembly's
            // file name is scanned, so rule classes in other loaded assemblies are not returned.
            string checkMoudleName = System.IO.Path.GetFileName(Assembly.GetExecutingAssembly().Location);
            foreach (Assembly ass in asses)
            {
                if (!ass.ManifestModule.Name.Equals(checkMoudleName))
                {
                    continue;
                }
                foreach (var type in ass.GetTypes())
                {
                    // An exception while creating one type is swallowed, so that subclass is left
                    // out and the scan goes on. With no concrete subclass the result is an empty
                    // list.
                    try
                    {
                        if (cls.IsAssignableFrom(type))
                        {
                            CheckRuleBase t;
                            // Abstract types, including CheckRuleBase itself, pass
                            // IsAssignableFrom and are filtered out here.
                            if (type.IsClass && !type.IsAbstract)
                            {
                                t = System.Activator.CreateInstance(type) as CheckRuleBase;
                                if (t != null)
                                {
                                    resultList.Add(t);

                                }
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }
            return resultList;
        }

        #region 规则检查

        /// <summary>
        /// 执行检查规则
        /// </summary>
        /// <param name="fileStructure"></param>
        /// <param name="allFileStructure"></param>
        /// <param name="enumValues"></param>
        /// <param name="checkOpinion">后续会返回每一个遍历到的"文件夹或文件"的检查意见</param>
        /// <param name="matchPath">与当前检查规则对应的路径，在整个检查结束的时候，需要检查在该文件夹或文件下的所有文件，是否都与Rule匹配</param>
        /// <param name="exceptionInfo">检查结果中错误信息返回，有就证明异常的存在错误的规则</param>
        public abstract bool Execute(FileStructure fileStructure, Dictionary<string, List<FileStructure>> allFileStructure, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo);

        /// <summary>
        /// 将规则检查参数解析成程序可执行的参数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="exceptionInfo"></param>
        /// <returns></returns>
        public abstract bool ParseParam(string param, out List<string> exceptionInfo);

        /// <summary>
        /// 非标准匹配文件都进行忽略
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool IgnoreFileCheck(string filePath)
        {
            // A null or blank path counts as ignorable, so callers skip it.
            if (string.IsNullOrWhiteSpace(filePath)) return true;
            foreach (var item in IgnoreFileExtension)
            {
                foreach (var ignoreExt in item.Value)
                {
                    if (!filePath.EndsWith(ignoreExt, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // Cuts at the last occurrence of the suffix and appends the main extension.
                    // For a.tif.ovr, the .ovr entry gives a.tif.tif, which normally does not
                    // exist. The later .tif.ovr entry gives a.tif, and if that file exists the
                    // path is ignored.
                    string parentFile = filePath.Substring(0, filePath.LastIndexOf(ignoreExt, StringComparison.OrdinalIgnoreCase));

                    if (File.Exists(parentFile + item.Key))
                    {
                        return true;
                    }
                }
            }
            // No suffix had an existing main file beside it, so the path is a regular file to be
            // checked.
            return false;
        }
        #endregion
    }
}
