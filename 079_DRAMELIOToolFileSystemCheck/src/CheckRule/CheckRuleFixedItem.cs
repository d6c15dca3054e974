/*
 * Static helpers for the fixed parts of every item check, applied to a list of candidate paths and
 * the item's FileStructure. OptionalCheck decides whether an absent item is acceptable.
 * ConditionCheck applies the naming regex. ExtensionCheck and FolderOrFileCheck narrow candidates
 * to the paths that fit the configured extensions or the folder/file kind. The two narrowing
 * helpers return the kept paths in matchPath. ExtensionCheck also collects shapefile companion
 * warnings in checkOpinion, and it filters out sidecar files whose main file exists.
 */
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAMELIO.Tool.FileSystemCheck.CheckRule
{
    /// <summary>
    /// 检查规则的固定的内容
    /// 可选性和条件都是直接判断文件
    /// </summary>
    public class CheckRuleFixedItem
    {

        /// <summary>
        /// 可选性检查完全固定
        /// 只需要文件可选检查 且有满足该条件的文件 则为true 反之为false
        /// </summary>
        /// <param name="paths">符合校验条件的文件路径（文件或文件夹）</param>
        /// <param name="fileStructure"></param>
        /// <returns></returns>
        public static bool OptionalCheck(List<string> paths, FileStructure fileStructure)
        {
            // Only IsExist equal to "1" makes the item required; then at least one path must be
            // present. Any other value, including null, passes.
            if ("1".Equals(fileStructure.IsExist))
            {
                return paths.Count > 0;
            }
            return true;
        }

        /// <summary>
        /// 编码规则检查固定
        /// 文件路径符合文件命名的规范的正则表单式
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileStructure"></param>
        /// <returns></returns>
        public static bool ConditionCheck(string path, FileStructure fileStructure)
        {
            // A null path or a null condition means no naming rule applies and passes. An empty
            // condition string is not null and goes to Regex.IsMatch.
            if (path == null || fileStructure.CheckCondition == null) return true;
            // IsMatch succeeds on a match anywhere in the path unless the pattern itself is
            // anchored. For example, "\d{4}" matches "D:\x\a2020b.tif".
            return Regex.IsMatch(path, fileStructure.CheckCondition);
        }

        /// <summary>
        /// 拓展名称检查固定
        /// </summary>
        /// <param name="paths">文件路径中包含文件目录，在下面会取Path.getExtension会直接忽略了</param>
        /// <param name="fileStructure">包含文件对象</param>
        /// <param name="outLogAction"></param>
        /// <param name="checkOpinion"></param>
        /// <param name="matchPath"></param>
        /// <param name="exceptionInfo"></param>
        public static void ExtensionCheck(List<string> paths, FileStructure fileStructure, Action<string> outLogAction, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo)
        {
            checkOpinion = new List<string>();
            matchPath = new List<string>();
            exceptionInfo = new List<string>();


            // Extension may list several entries separated by an ASCII or full-width semicolon.
            // Empty pieces are dropped, so ".tif;;.img；" yields two entries.
            List<string> extensions = string.IsNullOrWhiteSpace(fileStructure.Extension) ? new List<string>() : fileStructure.Extension.Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // With no candidates, all three output lists are returned empty.
            if (paths.Count < 1)
            {
                return;
            }
            // With no extension configured, only paths without an extension are kept.
            // "D:\data\dir" stays, while "D:\data\a.tif" is dropped.
            if (extensions.Count < 1)
            {
                foreach (var path in paths)
                {
                    if (!string.IsNullOrWhiteSpace(Path.GetExtension(path)))
                    {
                        continue;
                    }
                    matchPath.Add(path);/*若匹配成功一个，就往matchPath集合里面添加一个，用于List集的遍历*/
                }
                return;
            }
            foreach (string filePath in paths)
            {
                // A companion file such as a.tif.aux.xml is skipped when its main file exists, so
                // it is neither matched nor reported.
                if (new CheckRuleStructure().IgnoreFileCheck(filePath))
                {
                    continue;
                }
                bool exist = false;
                foreach (var extension in extensions)
                {
                    // The match is a case-insensitive suffix test on the whole path, so ".TIF"
                    // matches ".tif", and an entry ".xml" would also match a.shp.xml.
                    if (filePath.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                    {
                        exist = true;/*是否找到匹配的后缀名，若找到，则跳出foreach语句，反之，则继续遍历*/
                        break;
                    }
                }
                if (!exist)
                {
                    continue;
                }
                // Missing companion files only add opinions. SpecialExtensionCheck returns true in
                // every case, so the file is still added to matchPath.
                bool ruleMatch = SpecialExtensionCheck(filePath, fileStructure, out List<string> opinions, out List<string> exceptions);
                checkOpinion.AddRange(opinions);
                exceptions.AddRange(opinions);
                if (!ruleMatch)
                {
                    continue;
                }
                matchPath.Add(filePath);/*若匹配成功一个，就往matchPath集合里面添加一个，用于List集的遍历*/
            }
        }

        /// <summary>
        /// 特殊文件处理
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileStructure"></param>
        /// <param name="checkOpinion"></param>
        /// <param name="exceptionInfo"></param>
        /// <returns></returns>
        private static bool SpecialExtensionCheck(string path, FileStructure fileStructure, out List<string> checkOpinion, out List<string> exceptionInfo)
        {
            checkOpinion = new List<string>();
            exceptionInfo = new List<string>();
            // Only .shp has required companions here: .shx and .dbf with the same base name.
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>()
            {
                {".shp",new List<string>(){".shx",".dbf"} },
            };
            // The extension is lower-cased, so A.SHP is also checked.
            string ext = Path.GetExtension(path);
            ext = ext.ToLower();
            string parentFolder = Path.GetDirectoryName(path);
            string fileName = Path.GetFileNameWithoutExtension(path);

            if (!dic.ContainsKey(ext ?? ""))
                return true;

            List<string> exts = dic[ext];/*获取该拓展名必须配套存在的文件拓展名*/

            foreach (string item in exts)//检查同目录下是否存在配套文件
            {
                // For D:\a\roads.shp, this checks D:\a\roads.shx and D:\a\roads.dbf and adds one
                // opinion for each file that is missing.
                if (File.Exists(parentFolder + "\\" + fileName + item))
                {
                    continue;
                }
                checkOpinion.Add(path + "，" + ext + "文件缺失对应的" + item + "文件");
            }

            return true;
        }

        /// <summary>
        /// 文件夹与文件匹配固定
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="fileStructure"></param>
        /// <param name="outLogAction"></param>
        public static void FolderOrFileCheck(List<string> paths, FileStructure fileStructure, Action<string> outLogAction, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo)
        {
            // checkOpinion and exceptionInfo always come back empty from this method; only
            // matchPath is filled.
            checkOpinion = new List<string>();
            matchPath = new List<string>();
            exceptionInfo = new List<string>();

            if (paths.Count < 1)
            {
                return;
            }
            foreach (var path in paths)
            {
                // For folder items, only existing directories are kept, and a directory ending in
                // .gdb is never kept as a folder.
                if (fileStructure.IsFolder && Directory.Exists(path) && !path.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase))
                {
                    matchPath.Add(path);
                }
                PathExt.IsExist(path);
                // For file items, a path is kept when PathExt.IsExist accepts it.
                if (!fileStructure.IsFolder && PathExt.IsExist(path))
                {
                    matchPath.Add(path);
                }
            }
        }

    }
}
