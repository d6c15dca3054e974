/*
 * Plain data holder pairing a path with a structure name, a structure index kept as text, and
 * content text; the constructor only assigns the four values and no logic runs on them.
 */
namespace DRAMELIO.Tool.FileSystemCheck.Entity
{
    /// <summary>
    /// 文件路径命名规则
    /// </summary>
    public class PathNameStructure
    {
        /// <summary>
        /// 文件地址
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 文件名称结构
        /// </summary>
        public string StructureName { get; set; }
        /// <summary>
        /// 文件名称结构
        /// </summary>
        public string StructureIndex { get; set; }

        /// <summary>
        /// 文件名称内容
        /// </summary>
        public string Content { get; set; }

        public PathNameStructure(string path, string structureName, string structureIndex, string content)
        {
            Path = path;
            StructureName = structureName;
            StructureIndex = structureIndex;
            Content = content;
        }
    }
}
