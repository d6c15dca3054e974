/*
 * Validates the paths already matched to the layout tree against each node's rules. Check visits
 * each directory the parent node matched and counts this node's matches directly inside it. It
 * reports wrong counts, missing required entries, forbidden entries, file groups whose members are
 * not one-to-one, and combine groups with too few kinds present. Group checks span several nodes,
 * so static lists remember which directory and group pairs were already checked, and each pair is
 * reported once per directory. ClearCheckState must run before a fresh pass; MatchedPaths must
 * already be filled, and the node needs a parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Check.Tool.FileSystem
{
    public class FileNode : TreeNode<FileInfo>
    {
        public FileNode(FileInfo item):base(item)
        {
        }

        /// <summary>
        /// Static and shared by all nodes; each entry has the form "parentPath&gt;&gt;groupId".
        /// </summary>
        private static List<string> _checkedCombineGroup = new List<string>();
        private static List<string> _checkedFileGroup = new List<string>();
        public static void ClearCheckState() {
            _checkedCombineGroup.Clear();
            _checkedFileGroup.Clear();
        }

        private static void MarkCheckedCombineGroup(string parentPath,int groupId) {
            _checkedCombineGroup.Add($"{parentPath}>>{groupId}");
        }

        private static void MarkCheckedFileGroup(string parentPath, int groupId) {
            _checkedFileGroup.Add($"{parentPath}>>{groupId}");
        }

        private static bool IsCombineGroupChecked(string parentPath,int groupId) {
            return _checkedCombineGroup.Contains($"{parentPath}>>{groupId}");
        }

        private static bool IsFileGroupChecked(string parentPath, int groupId) {
            return _checkedFileGroup.Contains($"{parentPath}>>{groupId}");
        }
        public List<string> Check() {
            List<string> errorRecords = new List<string>();
            //1.先拆分出所有的父路径
            var parentPaths = Parent.Data.MatchedPaths;
            foreach (var parentPath in parentPaths)
            {
                var baseInfo = $"目录[{parentPath}]下";
                // Only direct children count. They are found by exact string equality of
                // Path.GetDirectoryName with the parent's matched path, so both must use the same
                // path form.
                var files = Data.MatchedPaths.Where(p => Path.GetDirectoryName(p) == parentPath);
                var fileNames = string.Join("、", files.Select(path => Path.GetFileName(path)));
                var count = Data.MatchedPaths.Count(p => Path.GetDirectoryName(p) == parentPath);
                // A forbidden node reports any match and skips every other check.
                if (Data.FileSystemType == FileSystemTypeEnum.必无文件)
                {
                    if (count > 0)
                        errorRecords.Add($"{baseInfo},有多余文件：[{fileNames}]");
                }
                else
                {
                    //2.如果是文件组，则检查文件组是否匹配
                    if (Data.FileGroupId != -1 && !IsFileGroupChecked(parentPath, Data.FileGroupId))
                    {
                        string errorRecord2;
                        // The group is marked after the check whether or not it failed, so the
                        // other members of the group skip it for this directory.
                        var match = CheckFileGroupExist(parentPath, Data.FileGroupId, out errorRecord2);
                        MarkCheckedFileGroup(parentPath, Data.FileGroupId);
                        if (!match)
                            errorRecords.Add(errorRecord2);
                    }

                    //3.文件数量是否匹配
                    if (Data.Num != -1 && count != Data.Num)
                    {
                        // Num, MaxNum and MinNum are tested independently, so Num 2 with MaxNum 1
                        // and three matches yields two errors.
                        errorRecords.Add($"{baseInfo},[{ToString()}]有[{count}]个对应文件[{fileNames}],不满足规定的[{Data.Num}]个");
                    }
                    if (Data.MaxNum != -1 && count > Data.MaxNum)
                    {
                        errorRecords.Add($"{baseInfo},[{ToString()}]有[{count}]个对应文件[{fileNames}],大于规定的最大数量[{Data.MaxNum}]个");
                    }
                    if (Data.MinNum != -1 && count < Data.MinNum)
                    {
                        errorRecords.Add($"{baseInfo},[{ToString()}]有[{count}]个对应文件[{fileNames}],小于规定的最小数量[{Data.MinNum}]个");
                    }
                    //5.文件类型是否匹配
                    if (Data.FileSystemType == FileSystemTypeEnum.必有文件 && count < 1)
                    {
                        errorRecords.Add($"{baseInfo},必有文件[{ToString()}]缺失");
                    }
                    //6.如果是群组中必有一个节点，则检查
                    if(Data.FileSystemType == FileSystemTypeEnum.合并必有文件 && !IsCombineGroupChecked(parentPath,Data.CombineGroupId))
                    {
                        string detailRecord;
                        // Like a file group, a combine group is checked once per directory by
                        // whichever member is visited first.
                        if (!CheckComBineFileGroup(parentPath, Data.CombineGroupId, out detailRecord))
                        {
                            errorRecords.Add(detailRecord);
                        }
                        MarkCheckedCombineGroup(parentPath,Data.CombineGroupId);
                    }
                }
            }
            return errorRecords;
        }
        /// <summary>
        /// 检查文件合并组是否符合规范，组中至少应有规定种数的文件，每个文件组算一种文件
        /// </summary>
        /// <param name="parentPath"></param>
        /// <param name="combineGroupId"></param>
        /// <returns></returns>
        private bool CheckComBineFileGroup(string parentPath, int combineGroupId, out string errorRecord) {
            // Every node in the tree with this combine group id takes part. A node outside any
            // file group counts as one kind if it has a match here, and each distinct file group
            // counts as one kind if its members are one-to-one. Example: with CombineNum 2, node A
            // having one match, and nodes B and C of file group 5 having two matches each, the
            // count is 2 and the check passes.
            errorRecord = string.Empty;
            // The query is lazy and is re-run by the loop, by First and by Select.
            IEnumerable<ITreeNode<FileInfo>> nodes = Root.AsEnumerable().Where(node =>
                node.Data.CombineGroupId == combineGroupId);
            var count = 0;
            List<int> combineFileGroupIds = new List<int>();
            foreach (var n in nodes) {
                var c = 0;
                if (n.Data.FileGroupId == -1) {
                    if(n.Data.MatchedPaths.Count(p=> Path.GetDirectoryName(p) == parentPath) > 0) {
                        c = 1;
                    }
                }
                if(n.Data.FileGroupId != -1 && !combineFileGroupIds.Contains(n.Data.FileGroupId)) {
                    string detail;
                    c = CheckFileGroupExist(parentPath, n.Data.FileGroupId,out detail)?1:0;
                    combineFileGroupIds.Add(n.Data.FileGroupId);
                }
                count += c;
            }
            // The required number of kinds is read from the first member node.
            if (count < nodes.First().Data.CombineNum) {
                errorRecord =
                    $"目录[{parentPath}]下，至少应有[{string.Join("、", nodes.Select(node => node.ToString()))}]" +
                    $"中的[{nodes.First().Data.CombineNum}]种，但实际只有[{count}]种，与规定不一致";
                return false;
            }
            return true;
        }
        /// <summary>
        /// 文件组中的文件应该是一一对应的关系
        /// </summary>
        /// <param name="parentPath"></param>
        /// <param name="fileGroupId"></param>
        /// <returns></returns>
        private bool CheckFileGroupExist(string parentPath, int fileGroupId,out string errorRecord) {
            // A file group requires every member to have the same number of matches in this
            // directory, and each member short of the largest count is reported with its
            // shortfall. Example: counts 2, 1 and 2 give a maximum of 2, and the message says the
            // second member lacks one.
            errorRecord = string.Empty;
            IEnumerable<ITreeNode<FileInfo>> nodes = Root.AsEnumerable().Where(node =>
                node.Data.FileGroupId == fileGroupId);
            //校验文件的个数是否匹配，应该是一一对应的关系
            List<int> fileCounts = new List<int>();
            foreach (var n in nodes) {
                var c = n.Data.MatchedPaths.Count(p => Path.GetDirectoryName(p) == parentPath);
                fileCounts.Add(c);
            }
            var maxCount = fileCounts.Max();
            if (fileCounts.Any(c=>c<maxCount)) {
                errorRecord =
                    $"目录[{parentPath}]下的文件组由[{string.Join("、",nodes.Select(node=>node.ToString()))}]构成，但是文件不能一一对应，";
                List<string> details = new List<string>();
                for (int i = 0;i < fileCounts.Count;i++) {
                    if (fileCounts[i] < maxCount) {
                        // ElementAt re-runs the lazy query, whose order is the same order in which
                        // fileCounts was filled.
                        details.Add(
                            $"缺少[{(maxCount - fileCounts[i])}]个[{nodes.ElementAt(i)}]");
                    }
                }
                errorRecord += string.Join("、",details);
                return false;
            }
            return true;
        }




        public override string ToString()
        {
            return Data.Name;
        }
    }
}
