// Stand-in for Aspose.Words (paid, not served): the node kinds the code asks for.
namespace Aspose.Words
{
    /// <summary>
    /// 节点类型
    /// </summary>
    public enum NodeType
    {
        Table
    }
}
