// Stand-in for Aspose.Words (paid, not served): a table (w:tbl) of a .docx read and written through the served NPOI.
using System.Xml;

namespace Aspose.Words.Tables
{
    /// <summary>
    /// 表格
    /// </summary>
    public class Table : CompositeNode
    {
        internal Table(XmlElement element, Document doc) : base(element, doc)
        {
        }

        public RowCollection Rows => new RowCollection(this);
    }
}
