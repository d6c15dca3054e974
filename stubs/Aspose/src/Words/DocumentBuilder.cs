// Stand-in for Aspose.Words (paid, not served): writes text, paragraph breaks and pictures at a cursor in a .docx,
// as WordprocessingML runs; the package (and picture parts) is handed on to the served NPOI.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using Aspose.Words.Drawing;

namespace Aspose.Words
{
    /// <summary>
    /// 文档生成器：在光标处（某段落的某个文字块之前）写入内容
    /// </summary>
    public class DocumentBuilder
    {
        private readonly Document _doc;
        private XmlElement _paragraph;
        /// <summary>写入位置之后的节点，null 表示段落末尾</summary>
        private XmlNode _next;

        /// <summary>光标位于文档开头</summary>
        public DocumentBuilder(Document doc)
        {
            _doc = doc;
            _paragraph = (XmlElement)doc.Body.SelectSingleNode(".//w:p", doc.Ns);
            _next = _paragraph == null ? null : At(_paragraph, 0);
        }

        /// <summary>移到第 tableIndex 个表格（文档顺序）的指定单元格首段落的第 characterIndex 个字符处</summary>
        public void MoveToCell(int tableIndex, int rowIndex, int columnIndex, int characterIndex)
        {
            XmlElement cell = CellAt(tableIndex, rowIndex, columnIndex);
            _paragraph = (XmlElement)cell.SelectSingleNode("w:p", _doc.Ns);
            _next = At(_paragraph, characterIndex);
        }

        /// <summary>写入文本（换行符另起段落），沿用光标处文字格式</summary>
        public void Write(string text)
        {
            string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\r', '\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0) BreakParagraph();
                if (lines[i].Length == 0) continue;
                XmlElement run = NewRun();
                XmlElement t = (XmlElement)run.AppendChild(_doc.Xml.CreateElement("w", "t", Document.W));
                t.SetAttribute("space", "http://www.w3.org/XML/1998/namespace", "preserve");
                t.InnerText = lines[i];
                _paragraph.InsertBefore(run, _next);
            }
        }

        /// <summary>写入文本并另起段落</summary>
        public void Writeln(string text)
        {
            Write(text);
            BreakParagraph();
        }

        /// <summary>在光标处插入嵌入式图片（宽高单位为磅），图片以 PNG 存入文档</summary>
        public Shape InsertImage(Image image, double width, double height)
        {
            byte[] png;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }
            string relationId = _doc.AddImage(png);
            // A zero or negative width or height gives a zero or negative extent here.
            // Aspose.Words takes such a value as a request for the image's own size at 100% scale.
            long cx = (long)(width * 12700), cy = (long)(height * 12700);
            int id = 1;
            foreach (XmlElement docPr in _doc.Xml.SelectNodes("//wp:docPr", _doc.Ns))
                if (int.TryParse(docPr.GetAttribute("id"), out int used) && used >= id) id = used + 1;
            var xml = new XmlDocument();
            xml.LoadXml(
                "<w:drawing xmlns:w='" + Document.W + "' xmlns:r='" + Document.R + "'" +
                " xmlns:wp='http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing'" +
                " xmlns:a='http://schemas.openxmlformats.org/drawingml/2006/main'" +
                " xmlns:pic='http://schemas.openxmlformats.org/drawingml/2006/picture'>" +
                "<wp:inline distT='0' distB='0' distL='0' distR='0'><wp:extent cx='" + cx + "' cy='" + cy + "'/>" +
                "<wp:docPr id='" + id + "' name='Picture " + id + "'/>" +
                "<a:graphic><a:graphicData uri='http://schemas.openxmlformats.org/drawingml/2006/picture'><pic:pic>" +
                "<pic:nvPicPr><pic:cNvPr id='0' name='image" + id + ".png'/><pic:cNvPicPr/></pic:nvPicPr>" +
                "<pic:blipFill><a:blip r:embed='" + relationId + "'/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>" +
                "<pic:spPr><a:xfrm><a:off x='0' y='0'/><a:ext cx='" + cx + "' cy='" + cy + "'/></a:xfrm>" +
                "<a:prstGeom prst='rect'><a:avLst/></a:prstGeom></pic:spPr>" +
                "</pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>");
            XmlElement run = NewRun();
            run.AppendChild(_doc.Xml.ImportNode(xml.DocumentElement, true));
            _paragraph.InsertBefore(run, _next);
            return new Shape(run, _doc);
        }

        /// <summary>删除第 tableIndex 个表格的第 rowIndex 行</summary>
        public void DeleteRow(int tableIndex, int rowIndex)
        {
            // This returns nothing, whereas the DeleteRow of Aspose.Words hands back the removed
            // Row.
            XmlNode row = CellAt(tableIndex, rowIndex, 0).ParentNode;
            row.ParentNode.RemoveChild(row);
        }

        private XmlElement CellAt(int tableIndex, int rowIndex, int columnIndex)
        {
            XmlNode table = _doc.Body.SelectNodes(".//w:tbl", _doc.Ns)[tableIndex] ?? throw new ArgumentOutOfRangeException(nameof(tableIndex));
            XmlNode row = table.SelectNodes("w:tr", _doc.Ns)[rowIndex] ?? throw new ArgumentOutOfRangeException(nameof(rowIndex));
            return (XmlElement)row.SelectNodes("w:tc", _doc.Ns)[columnIndex] ?? throw new ArgumentOutOfRangeException(nameof(columnIndex));
        }

        /// <summary>段落中第 characterIndex 个字符所在的文字块（按整块计）</summary>
        private static XmlNode At(XmlElement paragraph, int characterIndex)
        {
            int count = 0;
            foreach (XmlNode child in paragraph.ChildNodes)
            {
                if (child.LocalName == "pPr") continue;
                if (count >= characterIndex) return child;
                count += child.InnerText.Length;
            }
            return null;
        }

        /// <summary>新文字块，格式取光标处文字块、前一文字块或段落标记的格式</summary>
        private XmlElement NewRun()
        {
            XmlElement run = _doc.Xml.CreateElement("w", "r", Document.W);
            XmlNode near = _next?.LocalName == "r" ? _next : _next?.PreviousSibling ?? _paragraph.LastChild;
            XmlNode format = near?.LocalName == "r" ? near.SelectSingleNode("w:rPr", _doc.Ns) : null;
            format = format ?? _paragraph.SelectSingleNode("w:pPr/w:rPr", _doc.Ns);
            if (format != null) run.AppendChild(format.CloneNode(true));
            return run;
        }

        /// <summary>在光标处分段，光标移到新段落开头</summary>
        private void BreakParagraph()
        {
            XmlElement paragraph = _doc.Xml.CreateElement("w", "p", Document.W);
            if (_paragraph.SelectSingleNode("w:pPr", _doc.Ns) is XmlElement pPr)
            {
                var copy = (XmlElement)paragraph.AppendChild(pPr.CloneNode(true));
                if (copy.SelectSingleNode("w:sectPr", _doc.Ns) is XmlNode sectPr) copy.RemoveChild(sectPr);
            }
            XmlNode first = _next;
            while (_next != null)
            {
                XmlNode following = _next.NextSibling;
                paragraph.AppendChild(_next);
                _next = following;
            }
            _paragraph.ParentNode.InsertAfter(paragraph, _paragraph);
            _paragraph = paragraph;
            _next = first;
        }
    }
}
