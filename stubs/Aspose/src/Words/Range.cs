// Stand-in for Aspose.Words (paid, not served): the text range of a .docx (body, headers, footers), searched and
// replaced in its WordprocessingML.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Aspose.Words.Replacing;

namespace Aspose.Words
{
    /// <summary>
    /// 文档的文本范围（正文与页眉页脚）
    /// </summary>
    public class Range
    {
        private readonly Document _doc;

        internal Range(Document doc)
        {
            _doc = doc;
        }

        /// <summary>逐段落替换文本（可跨越多个文字块），返回替换次数</summary>
        public int Replace(string pattern, string replacement, bool isMatchCase, bool isMatchWholeWord)
        {
            string expression = Regex.Escape(pattern);
            if (isMatchWholeWord) expression = @"(?<!\w)" + expression + @"(?!\w)";
            var regex = new Regex(expression, isMatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
            int count = 0;
            // Only the body, headers and footers are searched here, so text in footnotes and
            // endnotes stays unchanged. The document range of Aspose.Words covers those too.
            foreach (XmlDocument story in _doc.Stories)
                foreach (XmlElement paragraph in story.SelectNodes("//w:p", _doc.Ns))
                    count += Replace(paragraph, regex, replacement ?? "");
            return count;
        }

        public int Replace(string pattern, string replacement, FindReplaceOptions options)
        {
            return Replace(pattern, replacement, options.MatchCase, options.FindWholeWordsOnly);
        }

        private int Replace(XmlElement paragraph, Regex regex, string replacement)
        {
            // The w:t nodes of this paragraph (not of paragraphs nested in it), with their offsets.
            var texts = new List<XmlElement>();
            var starts = new List<int>();
            var all = new StringBuilder();
            foreach (XmlElement t in paragraph.SelectNodes(".//w:t", _doc.Ns))
            {
                XmlNode owner = t.ParentNode;
                while (owner.LocalName != "p") owner = owner.ParentNode;
                if (owner != paragraph) continue;
                texts.Add(t);
                starts.Add(all.Length);
                all.Append(t.InnerText);
            }
            MatchCollection matches = regex.Matches(all.ToString());
            // From the last match back, so the offsets of earlier text stay valid.
            for (int m = matches.Count - 1; m >= 0; m--)
            {
                int start = matches[m].Index, end = start + matches[m].Length;
                bool placed = false;
                for (int i = 0; i < texts.Count && starts[i] < end; i++)
                {
                    string text = texts[i].InnerText;
                    if (starts[i] + text.Length <= start) continue;
                    int from = Math.Max(start, starts[i]) - starts[i];
                    int to = Math.Min(end - starts[i], text.Length);
                    texts[i].InnerText = text.Substring(0, from) + (placed ? "" : replacement) + text.Substring(to);
                    texts[i].SetAttribute("space", "http://www.w3.org/XML/1998/namespace", "preserve");
                    placed = true;
                }
            }
            return matches.Count;
        }
    }
}
