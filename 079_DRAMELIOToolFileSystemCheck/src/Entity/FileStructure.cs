/*
 * Holds one row of the directory-structure sheet, combining the naming and validation settings
 * read from the config file with mutable state that is filled in while a folder is checked.
 * ReadFileStructure turns each non-blank sheet row into an instance by routing every cell callback
 * to the matching property. GroupById then collects rows that share an Id, so several rules can
 * describe the same node. During a check, matches are recorded per parent directory in
 * MatchFileInfos and per path in PathStructure, and GetMatchFiles flattens the former.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Tool.FileSystemCheck.Tools;

namespace DRAMELIO.Tool.FileSystemCheck.Entity
{
    /// <summary>
    /// 表“目录结构”中的一行：文件（夹）名称匹配规则或验证规则，检查时记录其匹配到的文件（夹）
    /// </summary>
    public class FileStructure
    {
        #region 配置属性

        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 父级目录编号（-1或空为顶级目录）
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 是否必选（"1"表示必须存在）
        /// </summary>
        public string IsExist { get; set; }

        /// <summary>
        /// 是否是文件夹
        /// </summary>
        public bool IsFolder { get; set; }

        /// <summary>
        /// 扩展名，多个用分号分隔
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// 是否忽略大小写（表中为-1）
        /// </summary>
        public bool IgnoreCase { get; set; }

        /// <summary>
        /// 检查规则（对应检查规则类的CheckType）
        /// </summary>
        public string CheckRuleCategory { get; set; }

        /// <summary>
        /// 检查条件
        /// </summary>
        public string CheckCondition { get; set; }

        /// <summary>
        /// 检查参数
        /// </summary>
        public string CheckParam { get; set; }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string ErrorDescribe { get; set; }

        #endregion

        #region 检查状态

        /// <summary>
        /// 是否已匹配
        /// </summary>
        public bool Matched { get; set; }

        /// <summary>
        /// 当前检查的父目录
        /// </summary>
        public string CurrentCheckParentDirectory { get; set; }

        /// <summary>
        /// 匹配到的文件（夹）名称分段结构，键为文件（夹）路径
        /// </summary>
        public Dictionary<string, List<PathNameStructure>> PathStructure { get; set; } = new Dictionary<string, List<PathNameStructure>>();

        /// <summary>
        /// 匹配到的文件（夹），键为父目录
        /// </summary>
        public Dictionary<string, List<string>> MatchFileInfos { get; set; } = new Dictionary<string, List<string>>();

        #endregion

        /// <summary>
        /// 获取所有父目录下匹配到的文件（夹）
        /// </summary>
        public List<string> GetMatchFiles()
        {
            // Concatenates the lists of every parent directory; a path recorded under two parents
            // appears twice, and the order follows the dictionary's enumeration.
            return MatchFileInfos.Values.SelectMany(v => v).ToList();
        }

        /// <summary>
        /// 读取配置文件中表“目录结构”的内容
        /// </summary>
        /// <param name="configFile">配置文件</param>
        /// <param name="outLogAction">输出日志的方法</param>
        /// <returns>表中的每一行，读取失败时为空列表</returns>
        public static List<FileStructure> ReadFileStructure(string configFile, Action<string> outLogAction = null)
        {
            // Keyed by the row number the Excel reader reports, so all cells of one sheet row land
            // on the same instance whatever order the columns arrive in.
            var fileStructures = new Dictionary<int, FileStructure>();
            try
            {
                ExcelTool.ReadExcelByRowIndex(configFile, FileSystemCheck.FileSystemTableName, (rowIndex, columnName, value) =>
                {
                    if (!fileStructures.TryGetValue(rowIndex, out var fileStructure))
                    {
                        fileStructure = new FileStructure();
                        fileStructures.Add(rowIndex, fileStructure);
                    }
                    // Each callback sets one property. Columns not named in FileStructureTable are
                    // ignored. A blank cell still assigns an empty string, because the reader
                    // reports every header column of a non-blank row.
                    if (columnName == FileStructureTable.IdField) fileStructure.Id = value;
                    else if (columnName == FileStructureTable.ParentIdField) fileStructure.ParentId = value;
                    else if (columnName == FileStructureTable.IsExistField) fileStructure.IsExist = value;
                    // “是/否”或写入时的True/False
                    else if (columnName == FileStructureTable.IsFolderField) fileStructure.IsFolder = "是".Equals(value) || "true".Equals(value, StringComparison.OrdinalIgnoreCase);
                    else if (columnName == FileStructureTable.ExtensionField) fileStructure.Extension = value;
                    else if (columnName == FileStructureTable.IgnoreCaseField) fileStructure.IgnoreCase = "-1".Equals(value);
                    else if (columnName == FileStructureTable.CheckRuleCategoryField) fileStructure.CheckRuleCategory = value;
                    else if (columnName == FileStructureTable.CheckConditionField) fileStructure.CheckCondition = value;
                    else if (columnName == FileStructureTable.CheckParameterField) fileStructure.CheckParam = value;
                    else if (columnName == FileStructureTable.ErrorDescribeField) fileStructure.ErrorDescribe = value;
                }, true);
            }
            catch (Exception e)
            {
                // Failure is logged and yields an empty list; a missing file or sheet throws
                // nothing, so it also yields an empty list but without a log line.
                outLogAction?.Invoke($"【警告】：配置文件[{configFile}]，表“{FileSystemCheck.FileSystemTableName}”读取异常，原因：{e.Message}");
                return new List<FileStructure>();
            }
            // Rows that were entirely blank in the sheet were skipped by the reader, so they
            // produce no instance here.
            return fileStructures.Values.ToList();
        }

        /// <summary>
        /// 按编号分组，保持表中的先后顺序
        /// </summary>
        public static Dictionary<string, List<FileStructure>> GroupById(List<FileStructure> fileStructures)
        {
            var groups = new Dictionary<string, List<FileStructure>>();
            foreach (var fileStructure in fileStructures)
            {
                // A null Id is grouped under the empty key, together with rows whose Id cell was
                // empty, so both end up in one group.
                var id = fileStructure.Id ?? "";
                if (!groups.ContainsKey(id)) groups.Add(id, new List<FileStructure>());
                // Rows keep their input order within a group, e.g. rows with Ids 1, 2, 1 give
                // group 1 = [first, third] and group 2 = [second].
                groups[id].Add(fileStructure);
            }
            return groups;
        }
    }
}
