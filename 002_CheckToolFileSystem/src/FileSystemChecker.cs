/*
 * Runs one full check of a directory tree against the XML layout rules. Check calls its steps in a
 * fixed order, and each step relies on the state left by the one before. LoadXmlFile builds the
 * predefined strings, relations and rule tree; PreCheck validates ids and rule parameters;
 * FindRootPath moves CheckDataPath up to the directory the tree root stands for.
 * MatchTreeWithFilePath then fills every node's MatchedPaths, CheckFileSystem collects node
 * errors, and a final walk lists real paths that no node matched. Progress goes to an optional
 * callback as a percentage and a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Check.Tool.FileSystem
{
    /// <summary>
    /// <para>一次文件系统检查由唯一一个根结点贯穿始终，路径一定使用 / ,不得使用 \</para>
    /// <para>根节点：经过很长的检验，dll 在会将 路径 / 自动处理为 \，所以，不需要程序员处理,也不要试图将 / 替换为 \</para>
    /// </summary>
    public class FileSystemChecker
    {
        private List<PreDefinedString> _preDefinedStrings;
        private List<TwoStringRelation> _twoStringRelations;
        private string XmlPath { get; }
        private string CheckDataPath { get; set; }
        internal FileNode RootFileNode { get; set; }
        internal IEnumerable<PreDefinedString> PreDefinedStrings {
            get {
                return _preDefinedStrings;
            }
        }
        internal IEnumerable<TwoStringRelation> TwoStringRelations { get { return _twoStringRelations; } }
        /// <summary>
        /// Null unless set; every report uses ?.Invoke, so with no listener nothing is reported.
        /// </summary>
        private Action<int, string> _progressChangedLister;

        public void SetProgressChangedLister(Action<int,string> lister)
        {
            _progressChangedLister = lister;
        }
        /// <param name="checkDataPath">检查数据的根路径，该路径下的所有文件都要与FileSystemRegexSettting.xml相匹配。</param>
        /// <param name="xmlPath">FileSystemRegexSettting.xml</param>
        public FileSystemChecker(string checkDataPath, string xmlPath):this()
        {
            XmlPath = xmlPath;
            CheckDataPath = checkDataPath;
            
        }
        private FileSystemChecker()
        {
            _preDefinedStrings = new List<PreDefinedString>();
            _twoStringRelations = new List<TwoStringRelation>();
            _notMatchedFilePath = new List<string>();
            _matchedFilePath = new List<string>();
        }
        /// <summary>
        /// 从指定位置开始检查文件系统
        /// </summary>
        public List<string> Check()
        {
            try
            {
                LoadXmlFile();
                _progressChangedLister?.Invoke(10,"读取XML文件成功");
              
                PreCheck();
                _progressChangedLister?.Invoke(15, "检查XML文件中参数合理性成功");
                //2.确定检查路径
                FindRootPath();
                _progressChangedLister?.Invoke(20, "成功找到文件系统的根节点");

                //3.关联匹配
                MatchTreeWithFilePath();
                _progressChangedLister?.Invoke(50, "匹配文件路径成功");

                //4.检查结果
                List<string> errors = new List<string>();
                errors.AddRange(CheckFileSystem());
                _progressChangedLister?.Invoke(90, "检查文件系统成功");

                //5.检查是否有无关文件
                _notMatchedFilePath.Clear();
                // Gathers every path any node matched, so the walk below can tell which real paths
                // fit no node.
                _matchedFilePath.AddRange(RootFileNode.AsEnumerable().SelectMany(node => node.Data.MatchedPaths));
                // The walk starts at CheckDataPath, which is itself the root's matched path.
                CheckNotMatchedFilePath(CheckDataPath);
                if (_notMatchedFilePath.Count > 0)
                {
                    errors.Add("以下文件命名错误，或者是无关文件，请核实：" + Environment.NewLine + string.Join(Environment.NewLine, _notMatchedFilePath));
                }
                _progressChangedLister?.Invoke(98, "检查无关文件成功");

                _progressChangedLister?.Invoke(100, "检查成功结束");
                // On success the list holds a single entry saying there were no errors, so callers
                // never receive an empty list.
                if (errors.Count == 0) errors.Add("没有错误");
                return errors;
            }
            catch (Exception ex)
            {
                _progressChangedLister?.Invoke(100, "检查异常：" + ex.Message + ex.StackTrace);
                // The failure is first reported at 100 percent with its message and stack trace,
                // then rethrown with its original stack.
                throw;
            }
        }
        private List<string> _notMatchedFilePath;
        private List<string> _matchedFilePath;
            
        /// <summary>
        /// Recurses depth-first through every entry below path and records each one that no node
        /// matched. Directories are entered even when unmatched, so every file beneath an unmatched
        /// folder is listed as well. Matching uses exact strings, so the root path and the FullName
        /// values must agree in form.
        /// </summary>
        private void CheckNotMatchedFilePath(string path)
        {
            if(!_matchedFilePath.Contains(path)) {
                _notMatchedFilePath.Add(path);
            }
            // A file ends the recursion; a path that is neither a file nor a directory is only
            // recorded.
            if(File.Exists(path)) return;
            if (Directory.Exists(path))
            {
                foreach (var d in new DirectoryInfo(path).GetFileSystemInfos())
                {
                    CheckNotMatchedFilePath(d.FullName);
                }
            }
        }
        /// <summary>
        /// <para>前置检查，检查XML内参数的合理性</para>
        /// </summary>
        private void PreCheck() {
            //1.检查所有节点的ID是否存在重复
            foreach (var node in RootFileNode.AsEnumerable()) {
                // Compares every pair of nodes, so the cost grows with the square of the node
                // count; the first duplicate Id found throws.
                foreach (var node2 in RootFileNode.AsEnumerable()) {
                    if(node != node2 && node.Data.Id == node2.Data.Id) {
                        throw new Exception($"XML文件中存在ID相同的节点[ID={node.Data.Id}]");
                    }
                }
                //2.检查规则参数的合法性
                foreach(var r in node.Data.NameRules) {
                    r.ValidateParameter();
                }
            }
        }

        private List<string> CheckFileSystem() {
            // The static group marks must be cleared first, or groups marked in an earlier run
            // would be skipped.
            FileNode.ClearCheckState();
            List<string> errors = new List<string>();
            // Each descendant is cast to FileNode, so a node of another type would throw
            // InvalidCastException.
            foreach (FileNode node in RootFileNode.Descendants)
            {
                errors.AddRange(node.Check());
            }
            return errors;
        }

        /// <summary>
        /// 将文件结构树与实际的文件系统进行匹配，为每一个节点，添加相匹配的文件路径  
        /// </summary>
        private void MatchTreeWithFilePath() {
            //1.先匹配根地址
            if(!RootFileNode.Data.IsMatchWith(new DirectoryInfo(CheckDataPath))) throw new Exception($"文件系统的根节点与检查路径[{CheckDataPath}]不匹配，检查无法继续");
            // The root's only matched path is CheckDataPath itself, which seeds the level-by-level
            // matching.
            RootFileNode.Data.AddMatchedPath(CheckDataPath);
            //2.再进行层级匹配
            foreach (var node in RootFileNode.Descendants) {
                //此处，节点可能的开始节点集合，先获取，后续的开始节点集合用上一轮结点的MatchedPaths
                foreach (var path in node.Parent.Data.MatchedPaths) {
                    // Relies on Descendants yielding every parent before its children, since a
                    // child only looks inside paths its parent already matched. One real entry may
                    // be added to several nodes.
                    foreach (var info in new DirectoryInfo(path).GetFileSystemInfos()) {
                        if (node.Data.IsMatchWith(info)) {
                            node.Data.AddMatchedPath(info.FullName);
                        }
                    }
                }
            }
        }

        private void LoadXmlFile()
        {
            XDocument doc;
            try {
                // Load failures are rethrown carrying only the XML path and the original message.
                doc = XDocument.Load(XmlPath);
            }
            catch(Exception ex) {
                throw new Exception($"加载XML文档[{XmlPath}]出错:{ex.Message}");
            }
            var ele = doc.Element("FileCheck");

            // The Data section and its String and Relation lists are optional; CheckRules and its
            // File element are read without null checks.
            var data = ele.Element("Data");
            var preStrings = data?.Elements("String");
            if(preStrings != null) {
                foreach (var e in preStrings) {
                    var ps = XmlReader.Xml2PreDefinedString(e);
                    _preDefinedStrings.Add(ps);
                }
            }
            var relations = data?.Elements("Relation");
            if(relations != null) {
                foreach (var r in relations) {
                    var rltn = XmlReader.Xml2Relation(this, r);
                    _twoStringRelations.Add(rltn);
                }
            }
            var fileRootEle = ele.Element("CheckRules").Element("File");
            // The top File element becomes the root, with FileSystemTypeEnum.必有文件 and three -1
            // arguments.
            RootFileNode = XmlReader.Xml2FileNode(this,fileRootEle, FileSystemTypeEnum.必有文件, -1, -1, -1);
        }
        /// <summary>
        /// 从XML文件开始，找到该文件开始的节点，以该节点为真正的根节点
        /// </summary>
        private void FindRootPath()
        {
            var startNodes = RootFileNode.AsEnumerable().Where(node => node.Data.IsStartNode);
            if (startNodes.Count() > 1) {
                throw new Exception("多个节点设置为了开始节点，请核实，只能设置一个");
            }
            // Moves CheckDataPath up level minus one directories, using the start node's Level, or
            // 1 when no node is marked. Example: a start node at level 3 turns D:\data\a\b into
            // D:\data.
            var level = startNodes.Any() ? startNodes.First().Level : 1;
            for(var i = 0; i < level - 1; i++) {
                CheckDataPath = Path.GetDirectoryName(CheckDataPath);
            }
        }

    }
}
