// Stand-in for Aspose.Words (paid, not served): the rows of a table (its w:tr children).
using System;
using System.Xml;

namespace Aspose.Words.Tables
{
    /// <summary>
    /// 表格的行集合
    /// </summary>
    public class RowCollection
    {
        private readonly XmlNodeList _rows;
        private readonly Document _doc;

        internal RowCollection(Table table)
        {
            _doc = table.Doc;
            _rows = table.Element.SelectNodes("w:tr", _doc.Ns);
        }

        public int Count => _rows.Count;

        public Row this[int index] => new Row((XmlElement)_rows[index] ?? throw new ArgumentOutOfRangeException(nameof(index)), _doc);
    }
}
