// Stand-in for Aspose.Words (paid, not served): a table cell (w:tc) of a .docx read and written through the served NPOI.
using System.Xml;

namespace Aspose.Words.Tables
{
    /// <summary>
    /// 单元格
    /// </summary>
    public class Cell : CompositeNode
    {
        internal Cell(XmlElement element, Document doc) : base(element, doc)
        {
        }
    }
}
