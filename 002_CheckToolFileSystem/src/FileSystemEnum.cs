namespace Check.Tool.FileSystem
{
    /// <summary>
    /// 文件的大小写
    /// </summary>
    public enum CapitalEnum
    {
        /// <summary>
        /// Case rule for a file name. The mixed members set the name and the extension separately.
        /// </summary>
        大写,
        文件名大写后缀名小写,
        文件名小写后缀名大写,
        小写,
    }

    public enum DirOrFileEnum
    {
        /// <summary>
        /// Dir is pinned to 0, which makes it the default value of the enum.
        /// </summary>
        Dir = 0,
        File
    }

    /// <summary>
    /// 以文件合并为基础的类型
    /// </summary>
    public enum FileSystemTypeEnum
    {
        /// <summary>
        /// 文件组中必有文件
        /// </summary>
        必有文件,

        /// <summary>
        /// 合并文件组中，要求每个文件组组都必有文件（如果整个合并组都不定义，则无限制，只要文件组中至少有一个出现即可）
        /// </summary>
        合并必有文件,

        /// <summary>
        /// 可以没有
        /// </summary>
        可选文件,

        /// <summary>
        /// 文件系统中必无文件
        /// </summary>
        必无文件,
    }

    /// <summary>
    /// 匹配类型
    /// </summary>
    public enum MatchTypeEnum
    {
        精确,
        粗略
    }

    /// <summary>
    /// 文件名检查规则类型Xml布局文件中表现为具体的某个FileInfo节点下
    /// 的Rule子节点，下面这种类型即表示这个FileInfo节点内的某种规则类型
    /// 不同规则类型的Rule节点具有不同的属性，亦即不同规则类型的Rule节点
    /// 有不同的结构
    /// </summary>
    public enum NameRuleTypeEnum
    {
        一致性规则,
        结构性规则,
        部分一致性规则,
        唯一值规则,
        可选值规则,
        大小写规则,
        字符串对应规则,
        /// <summary>
        /// Pinned to 999 so it stays apart from the real rule types if more are added.
        /// </summary>
        默认项 = 999
    }

    /// <summary>
    /// 预定义的两个字符串之间的关系
    /// </summary>
    public enum StringRelationTypeEnum
    {
        一一对应,
    }
}
