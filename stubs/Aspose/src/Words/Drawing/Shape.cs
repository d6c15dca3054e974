// Stand-in for Aspose.Words (paid, not served): an inline picture, a run holding a DrawingML picture in a .docx.
using System.Xml;

namespace Aspose.Words.Drawing
{
    /// <summary>
    /// 图形（嵌入式图片）
    /// </summary>
    public class Shape : Node
    {
        internal Shape(XmlElement element, Document doc) : base(element, doc)
        {
        }
    }
}
