// Stand-in for Aspose.Words (paid, not served): a node of a .docx body, an element of the WordprocessingML
// that the served NPOI's package layer reads and writes.
using System.Text;
using System.Xml;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    /// <summary>
    /// 文档节点：包装 document.xml 中的一个元素
    /// </summary>
    public class Node
    {
        internal XmlElement Element { get; }
        internal Document Doc { get; }

        internal Node(XmlElement element, Document doc)
        {
            Element = element;
            Doc = doc ?? (Document)this;
        }

        /// <summary>父节点（正文中的表格的父节点为文档本身）</summary>
        public CompositeNode ParentNode => Wrap(Element.ParentNode as XmlElement, Doc) as CompositeNode;

        /// <summary>复制节点（未插入文档）</summary>
        public Node Clone(bool isCloneChildren) => Wrap((XmlElement)Element.CloneNode(isCloneChildren), Doc);

        /// <summary>节点文本：段落以 "\r" 分隔，单元格以 "\a" 结尾</summary>
        public string GetText()
        {
            var text = new StringBuilder();
            foreach (XmlElement p in Element.SelectNodes(".//w:p", Doc.Ns))
            {
                foreach (XmlNode t in p.SelectNodes(".//w:t", Doc.Ns))
                    text.Append(t.InnerText);
                text.Append('\r');
            }
            if (Element.LocalName == "tc")
                text.Append('\a');
            return text.ToString();
        }

        internal static Node Wrap(XmlElement element, Document doc)
        {
            if (element == null) return null;
            if (element == doc.Body) return doc;
            switch (element.LocalName)
            {
                case "tbl": return new Table(element, doc);
                case "tr": return new Row(element, doc);
                case "tc": return new Cell(element, doc);
                default: return new CompositeNode(element, doc);
            }
        }

        public override bool Equals(object obj) => obj is Node node && node.Element == Element;

        public override int GetHashCode() => Element.GetHashCode();
    }
}
