// Stand-in for Aspose.Words (paid, not served): a table row (w:tr) of a .docx read and written through the served NPOI.
using System.Xml;

namespace Aspose.Words.Tables
{
    /// <summary>
    /// 表格行
    /// </summary>
    public class Row : CompositeNode
    {
        internal Row(XmlElement element, Document doc) : base(element, doc)
        {
        }

        public CellCollection Cells => new CellCollection(this);
    }
}
