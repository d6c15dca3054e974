// Stand-in for Aspose.Words (paid, not served): a node holding other nodes, over the WordprocessingML
// elements of a .docx read and written through the served NPOI.
using System.Xml;

namespace Aspose.Words
{
    /// <summary>
    /// 可包含子节点的节点
    /// </summary>
    public class CompositeNode : Node
    {
        internal CompositeNode(XmlElement element, Document doc) : base(element, doc)
        {
        }

        public Node InsertAfter(Node newChild, Node refChild)
        {
            Element.InsertAfter(newChild.Element, refChild?.Element);
            return newChild;
        }

        public Node InsertBefore(Node newChild, Node refChild)
        {
            Element.InsertBefore(newChild.Element, refChild?.Element);
            return newChild;
        }

        public void RemoveAllChildren()
        {
            while (Element.HasChildNodes)
                Element.RemoveChild(Element.FirstChild);
        }

        /// <summary>取第 index 个指定类型的子节点（isDeep 时含所有后代），无则为 null</summary>
        public Node GetChild(NodeType nodeType, int index, bool isDeep)
        {
            XmlNodeList nodes = Element.SelectNodes((isDeep ? ".//w:" : "w:") + Doc.ElementName(nodeType), Doc.Ns);
            return index < nodes.Count ? Wrap((XmlElement)nodes[index], Doc) : null;
        }
    }
}
