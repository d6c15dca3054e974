/*
 * Describes one node of the expected directory layout read from XML. Each node records whether it
 * is a directory or a file, an optional extension, its name rules, count limits and file or
 * combine group ids, and the real paths later found to fit it. IsMatchWith decides a fit by
 * checking the kind, then the extension, then every name rule against the full path; the caller
 * records each fit with AddMatchedPath. Group ids come from static counters shared by every
 * instance. FileNode and GetPartRegex reach back through Checker to the rule tree and its
 * predefined strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Check.Tool.FileSystem
{
    public class FileInfo
    {
        /// <summary>
        /// -1 marks an id or limit as unset, and FileNode.Check skips the Num, MaxNum, MinNum and
        /// file group checks while they hold -1. The default FileSystemType makes the entry
        /// required.
        /// </summary>
        private FileInfo() {
            Id = -1;
            Name = string.Empty;
            IsStartNode = false;
            DirOrFile = DirOrFileEnum.File;
            Extension = string.Empty;
            Num = -1;
            MinNum = -1;
            MaxNum = -1;
            FileGroupId = -1;
            FileSystemType = FileSystemTypeEnum.必有文件;
            CombineGroupId = -1;
            CombineNum = -1;
            _matchedPaths = new List<string>();
            _nameRules = new List<NameRule>();
        }

        public FileInfo(FileSystemChecker checker):this()
        {
            this.Checker = checker;
        }

        /// <summary>
        /// XML配置中的Id，用于XML的配置中的其他地方引用本对象
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///  文件名 ，不包含后缀
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        ///  标识该节点是开始节点。该节点用于指定从那个节点开始检查。
        /// </summary>
        public bool IsStartNode { get; set; }

        /// <summary>
        /// 指定文件或目录
        /// </summary>
        public DirOrFileEnum DirOrFile { get; set; }

        /// <summary>
        ///  后缀，如果是文件，可以用后缀确定文件属性
        /// </summary>
        public string Extension { get; set; }

        private List<NameRule> _nameRules;
        public IEnumerable<NameRule> NameRules { get { return _nameRules; } }

        public void AddNameRule(NameRule rule) {
            _nameRules.Add(rule);
        }
        /// <summary>
        /// 文件类型 ：必有文件，还是必无文件,还是有三种情况，还是合并节点，几个文件只允许有一种
        /// </summary>
        public FileSystemTypeEnum FileSystemType { get; set; }

        /// <summary>
        /// 所属合并组，合并组中，几个节点只能存在一种节点
        /// </summary>
        public int CombineGroupId { get; set; }

        /// <summary>
        /// 该'合并组'中只能有几种文件
        /// </summary>
        public int CombineNum { get; set; }

        //所属目录的文件数量
        public int Num { get; set; }

        public int MaxNum { get; set; }

        public int MinNum { get; set; }

        /// <summary>
        /// 指定该文件属于哪个文件组
        /// </summary>
        public int FileGroupId { get; set; }

        /// <summary>
        /// Pre-incremented, so the first id handed out is 1 and none collides with the unset value
        /// -1.
        /// </summary>
        private static int _fileGroupId;
        /// <summary>
        /// 用于生成新的文件组Id
        /// </summary>
        public static int GenerateFileGroupId()
        {
            return ++_fileGroupId;
        }

        private static int _combineGroupId;
        /// <summary>
        /// 用于生成新的合并组Id
        /// </summary>
        public static int GenerateCombineGroupId()
        {
            return ++_combineGroupId;
        }

        private List<string> _matchedPaths;
        /// <summary>
        /// 与该节点相匹配的文件路径集合，文件可能会同时与该节点匹配
        /// </summary>
        public IEnumerable<string> MatchedPaths { get { return _matchedPaths; } }


        /// <summary>
        /// 用于添加与该节点相匹配的文件路径，相匹配表示文件名满足该节点的命名规则，文件可能会同时与该节点匹配
        /// </summary>
        public void AddMatchedPath(string path) {
            _matchedPaths.Add(path);
        }

        /// <summary>
        /// 可能情况，先匹配了，后发现不匹配，需要移除
        /// </summary>
        /// <param name="path"></param>
        public void RemoveMatchedPath(string path) {
            // List.Remove drops only the first equal entry and does nothing if the path is absent.
            _matchedPaths.Remove(path);
        }

        /// <summary>
        /// 判断文件系统是否与当前节点的约束相一致
        /// </summary>
        public bool IsMatchWith(FileSystemInfo fileSystemInfo)
        {
            bool isValid = (DirOrFile == DirOrFileEnum.Dir && fileSystemInfo is DirectoryInfo) || (DirOrFile == DirOrFileEnum.File && fileSystemInfo is System.IO.FileInfo);
            if(!isValid) return false;
            // Extension is compared case-insensitively with everything after the first dot-free
            // segment of the name, so it must carry the leading dot and all of its parts. For
            // example, "a.tar.GZ" yields ".tar.gz", which ".gz" would not match.
            if(!string.IsNullOrWhiteSpace(Extension) && !Helper.GetExtension(fileSystemInfo.FullName).ToLower().Equals(Extension.ToLower())) return false;
            foreach (var r in NameRules)
            {
                // Rules receive the full path, not just the file name, and all of them must pass.
                if (!r.IsMatchWith(fileSystemInfo.FullName)) return false;
            }
            return true;
        }

        public FileSystemChecker Checker { get; }
        public FileNode FileNode {
            get {
                // Searches the tree for the node whose Data is this very instance, using reference
                // equality. The search runs on every access and gives null if no node wraps this
                // instance.
                return (FileNode)Checker.RootFileNode.AsEnumerable().FirstOrDefault(node => node.Data == this);
            }
        }
        /// <summary>
        /// 匹配Regex中的指定部分
        /// </summary>
        /// <param name="patten"></param>
        public string GetPartRegex(string patten)
        {
            // The first structural rule whose Parameter merely contains patten as a substring is
            // used.
            var pat = _nameRules.FirstOrDefault(r => r.Type == NameRuleTypeEnum.结构性规则 && r.Parameter.Contains(patten));
            if(pat == null) throw new Exception($"[{this}]没有定义结构性规则或结构性规则中没有包含[{patten}]部分");
            // The returned regex is anchored at both ends, with the segment equal to patten
            // wrapped in a capture group.
            return Helper.CreateSubRegex(pat.Parameter,  patten, Checker.PreDefinedStrings, MatchTypeEnum.精确);

        }

        public override string ToString()
        {
            return Name;
        }
    }
}
