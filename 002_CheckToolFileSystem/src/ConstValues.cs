/*
 * Groups the fixed values the checker shares: the path separator, integer defaults, and the XML
 * element and attribute names that XmlReader looks up when it walks a configuration document.
 */
namespace Check.Tool.FileSystem
{
    /// <summary>
    /// 静态约定值
    /// <para>包括一些枚举、常量</para>
    /// </summary>
    public static class ConstValues
    {
        /// <summary>
        /// 分隔符
        /// </summary>
        public static class Splitor
        {
            /// <summary>
            /// Passed to string.Split in XmlReader.Xml2Relation to cut a relation's Parameter value
            /// into two predefined string names, e.g. "A/B" gives A and B.
            /// </summary>
            public static readonly char[] NormalSplitor = new char[] { '/' };
        }

        /// <summary>
        /// Xml2FileNode uses IntDefaultValue as the default combine group id, combine count and
        /// file group id, and keeps it for files outside a 合并必有文件 type or a FileGroup.
        /// </summary>
        public static class DefaultValues
        {
            /// <summary>
            /// 整数类型默认值
            /// </summary>
            public const int IntDefaultValue = -1;

            /// <summary>
            /// 特殊的约定值，表示文件信息自身
            /// </summary>
            public const string FileInfoIdOfSelf = "-9999";
        }

        /// <summary>
        /// System.Xml.Linq compares these names case-sensitively, so each string must match the
        /// layout file exactly.
        /// </summary>
        public static class XmlElement
        {
            //来自于Xml布局文件的名称
            //所有元素节点名称
            public const string FILECHECK = "FileCheck";
            //具体的检查规则
            public const string CHECKRULES = "CheckRules";
            public const string DATA = "Data";
            //预定义的一组静态字符串，可以被后面的其他配置节点引用
            public const string STRING = "String";
            public const string RELATION = "Relation";
            public const string FILE = "File";
            public const string FILEGROUP = "FileGroup";
            public const string FILESYSTEM = "FileSystem";
            //文件类型
            public const string FILESYSTEMTYPE = "FileSystemType";
            public const string RULE = "Rule";

            //所有属性名称
            public const string PARAMETER = "Parameter";
            public const string TYPE = "Type";
            public const string VALUE = "Value";
            public const string REGEX = "Regex";
            public const string KEYVALUE = "KeyValue";
            public const string KEY = "Key";
            public const string NAME = "Name";
            public const string ENTRY = "Entry";

            public const string PredefineStringIdentifier = "|";
        }
    }
}
