// Stand-in for Aspose.Words (paid, not served): a .docx document. The package is opened and saved by the served
// NPOI (its OpenXml4Net package layer; a blank document is made by NPOI's XWPFDocument); the WordprocessingML of
// the body, headers and footers is edited as XML.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using NPOI.OpenXml4Net.OPC;
using NPOI.XWPF.UserModel;

namespace Aspose.Words
{
    /// <summary>
    /// Word 文档（.docx）；节点为 document.xml 中的元素，文档节点本身对应 w:body
    /// </summary>
    public class Document : CompositeNode
    {
        internal const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        internal const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        private readonly OPCPackage _package;
        private readonly PackagePartName _mainName;

        /// <summary>已载入、保存时写回的 XML 部件（正文、页眉页脚、样式）</summary>
        private readonly Dictionary<PackagePartName, XmlDocument> _parts = new Dictionary<PackagePartName, XmlDocument>();

        internal XmlNamespaceManager Ns { get; }
        internal XmlElement Body => Element;
        internal XmlDocument Xml => Body.OwnerDocument;

        /// <summary>可替换文本的部分：正文与页眉页脚</summary>
        internal List<XmlDocument> Stories { get; } = new List<XmlDocument>();

        /// <summary>新建空白文档（一个空段落）</summary>
        public Document() : this(Blank())
        {
            if (Body.SelectSingleNode("w:p", Ns) == null)
                Body.InsertBefore(Xml.CreateElement("w", "p", W), Body.SelectSingleNode("w:sectPr", Ns));
        }

        /// <summary>
        /// Only a .docx, opened as an OPC package, loads in this stub. Aspose.Words also detects
        /// and loads other formats such as .doc, .rtf and .odt through this constructor.
        /// </summary>
        public Document(string fileName) : this(OPCPackage.Open(new MemoryStream(File.ReadAllBytes(fileName))))
        {
        }

        private Document(OPCPackage package) : base(MainBody(package, out PackagePartName mainName), null)
        {
            _package = package;
            _mainName = mainName;
            Ns = new XmlNamespaceManager(Xml.NameTable);
            Ns.AddNamespace("w", W);
            Ns.AddNamespace("r", R);
            Ns.AddNamespace("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            _parts[mainName] = Xml;
            Stories.Add(Xml);
            foreach (string kind in new[] { "header", "footer" })
            {
                foreach (PackageRelationship rel in MainPart.GetRelationshipsByType(R + "/" + kind))
                {
                    PackagePart part = MainPart.GetRelatedPart(rel);
                    XmlDocument xml = LoadXml(part, Xml.NameTable);
                    _parts[part.PartName] = xml;
                    Stories.Add(xml);
                }
            }
        }

        /// <summary>读入主文档部件，返回其 w:body 元素</summary>
        private static XmlElement MainBody(OPCPackage package, out PackagePartName mainName)
        {
            PackagePart main = null;
            foreach (PackageRelationship rel in package.GetRelationshipsByType(R + "/officeDocument"))
                main = package.GetPart(rel);
            mainName = main.PartName;
            XmlDocument xml = LoadXml(main, new NameTable());
            var ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("w", W);
            return (XmlElement)xml.SelectSingleNode("/w:document/w:body", ns);
        }

        internal PackagePart MainPart => _package.GetPart(_mainName);

        public Range Range => new Range(this);

        /// <summary>
        /// 将 srcDoc 的全部内容作为新节追加到文末（另起一页）；引用的图片、页眉页脚等部件一并复制，
        /// 本文档缺少的样式从源文档复制
        /// </summary>
        public void AppendDocument(Document srcDoc, ImportFormatMode importFormatMode)
        {
            // The section so far ends with a paragraph carrying its properties, as Word marks a section break.
            if (Body.SelectSingleNode("*", Ns) != null)
            {
                XmlNode sectPr = Body.SelectSingleNode("w:sectPr", Ns) ?? Xml.CreateElement("w", "sectPr", W);
                if (!(Body.SelectSingleNode("*[not(self::w:sectPr)][last()]", Ns) is XmlElement p) || p.LocalName != "p")
                    p = (XmlElement)Body.AppendChild(Xml.CreateElement("w", "p", W));
                XmlNode pPr = p.SelectSingleNode("w:pPr", Ns) ?? p.PrependChild(Xml.CreateElement("w", "pPr", W));
                pPr.AppendChild(sectPr);
            }
            // The importFormatMode argument is never read in this stub, so every call behaves the
            // same whichever mode is passed.
            var ids = new Dictionary<string, string>();
            foreach (XmlNode child in srcDoc.Body.ChildNodes)
            {
                if (!(child is XmlElement)) continue;
                var copy = (XmlElement)Xml.ImportNode(child, true);
                CopyRelations(srcDoc, srcDoc.MainPart, MainPart, copy, ids);
                Body.AppendChild(copy);
            }
            MergeStyles(srcDoc);
        }

        /// <summary>将所有域标记为需更新，Word 打开文档时重新计算（页码等依赖排版的值此处无法计算）</summary>
        public void UpdateFields()
        {
            // Fields are only flagged dirty here and keep their old results in the saved file
            // until something recalculates them. Aspose.Words computes field results itself when
            // UpdateFields is called.
            foreach (XmlDocument story in Stories)
                foreach (XmlElement field in story.SelectNodes("//w:fldChar[@w:fldCharType='begin']|//w:fldSimple", Ns))
                    field.SetAttribute("dirty", W, "true");
        }

        /// <summary>保存为 .docx</summary>
        public void Save(string fileName)
        {
            // This always writes a .docx package, whatever the extension of fileName. Aspose.Words
            // picks the output format (.doc, .pdf, .rtf and others) from that extension.
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            foreach (var part in _parts)
            {
                using (Stream stream = _package.GetPart(part.Key).GetOutputStream())
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    part.Value.Save(writer);
            }
            using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                _package.Save(file);
        }

        internal string ElementName(NodeType nodeType)
        {
            switch (nodeType)
            {
                case NodeType.Table: return "tbl";
                default: return nodeType.ToString();
            }
        }

        /// <summary>新增图片部件并返回其关系 ID</summary>
        internal string AddImage(byte[] png)
        {
            PackagePartName name = NewPartName("/word/media/image.png");
            PackagePart part = _package.CreatePart(name, "image/png");
            using (Stream stream = part.GetOutputStream())
                stream.Write(png, 0, png.Length);
            return MainPart.AddRelationship(name, TargetMode.Internal, R + "/image").Id;
        }

        /// <summary>与 original 同目录、同类名的新部件名（如 /word/media/image3.png）</summary>
        private PackagePartName NewPartName(string original)
        {
            string folder = original.Substring(0, original.LastIndexOf('/') + 1);
            string stem = Path.GetFileNameWithoutExtension(original).TrimEnd("0123456789".ToCharArray());
            for (int i = 1; ; i++)
            {
                PackagePartName name = PackagingUriHelper.CreatePartName(folder + stem + i + Path.GetExtension(original));
                if (!_package.ContainPart(name)) return name;
            }
        }

        /// <summary>为复制来的元素中的关系 ID（图片、页眉页脚、链接等）在本文档中建立同样的关系并改写</summary>
        private void CopyRelations(Document srcDoc, PackagePart srcOwner, PackagePart owner, XmlElement element, Dictionary<string, string> ids)
        {
            foreach (XmlAttribute attribute in element.SelectNodes("descendant-or-self::*/@*[namespace-uri()='" + R + "']"))
                attribute.Value = CopyRelation(srcDoc, srcOwner, owner, attribute.Value, ids);
        }

        private string CopyRelation(Document srcDoc, PackagePart srcOwner, PackagePart owner, string id, Dictionary<string, string> ids)
        {
            string key = srcOwner.PartName.Name + "#" + id;
            if (ids.TryGetValue(key, out string mapped)) return mapped;
            PackageRelationship rel = srcOwner.GetRelationship(id);
            if (rel == null) return id;
            if (rel.TargetMode == TargetMode.External)
                mapped = owner.AddExternalRelationship(rel.TargetUri.OriginalString, rel.RelationshipType).Id;
            else
            {
                PackagePart from = srcOwner.GetRelatedPart(rel);
                PackagePartName name = NewPartName(from.PartName.Name);
                PackagePart to = _package.CreatePart(name, from.ContentType);
                if (srcDoc._parts.TryGetValue(from.PartName, out XmlDocument xml))
                {
                    // A header or footer is copied as edited so far, and written on Save.
                    var copy = new XmlDocument(Xml.NameTable) { PreserveWhitespace = true };
                    copy.AppendChild(copy.ImportNode(xml.DocumentElement, true));
                    CopyRelations(srcDoc, from, to, copy.DocumentElement, ids);
                    _parts[name] = copy;
                    Stories.Add(copy);
                }
                else
                {
                    using (Stream input = from.GetInputStream())
                    using (Stream output = to.GetOutputStream())
                        input.CopyTo(output);
                }
                mapped = owner.AddRelationship(name, TargetMode.Internal, rel.RelationshipType).Id;
            }
            ids[key] = mapped;
            return mapped;
        }

        private void MergeStyles(Document srcDoc)
        {
            XmlDocument from = srcDoc.Styles();
            if (from == null) return;
            XmlDocument mine = Styles();
            if (mine == null)
            {
                PackagePartName name = PackagingUriHelper.CreatePartName("/word/styles.xml");
                _package.CreatePart(name, "application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml");
                MainPart.AddRelationship(name, TargetMode.Internal, R + "/styles");
                var copy = new XmlDocument(Xml.NameTable) { PreserveWhitespace = true };
                copy.AppendChild(copy.ImportNode(from.DocumentElement, true));
                _parts[name] = copy;
                return;
            }
            foreach (XmlElement style in from.DocumentElement.SelectNodes("w:style", srcDoc.Ns))
            {
                string id = style.GetAttribute("styleId", W);
                // A source style whose styleId already exists here is skipped, and the
                // destination's definition is kept. Aspose.Words under KeepSourceFormatting copies
                // such a clashing source style under a new name instead.
                if (mine.DocumentElement.SelectSingleNode("w:style[@w:styleId='" + id + "']", Ns) == null)
                    mine.DocumentElement.AppendChild(mine.ImportNode(style, true));
            }
        }

        /// <summary>样式部件（载入后保存时写回），无则为 null</summary>
        private XmlDocument Styles()
        {
            foreach (PackageRelationship rel in MainPart.GetRelationshipsByType(R + "/styles"))
            {
                PackagePart part = MainPart.GetRelatedPart(rel);
                if (!_parts.TryGetValue(part.PartName, out XmlDocument xml))
                    _parts[part.PartName] = xml = LoadXml(part, Xml.NameTable);
                return xml;
            }
            return null;
        }

        private static XmlDocument LoadXml(PackagePart part, XmlNameTable nameTable)
        {
            var xml = new XmlDocument(nameTable) { PreserveWhitespace = true };
            using (Stream stream = part.GetInputStream())
                xml.Load(stream);
            return xml;
        }

        private static OPCPackage Blank()
        {
            var stream = new MemoryStream();
            new XWPFDocument().Write(stream);
            return OPCPackage.Open(new MemoryStream(stream.ToArray()));
        }
    }
}
