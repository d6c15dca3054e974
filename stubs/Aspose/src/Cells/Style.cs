// Stand-in for Aspose.Cells (paid, not served): the number format of a cell style, applied through NPOI.
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    /// <summary>
    /// 单元格样式：内置数字格式序号 Number 或自定义格式 Custom（Custom 优先）
    /// </summary>
    public class Style
    {
        private int _number;

        /// <summary>取样式时单元格所用的 NPOI 样式（无则为 null）</summary>
        internal ICellStyle Source { get; }

        internal Style(ICellStyle source)
        {
            Source = source;
            if (source == null) return;
            string format = source.GetDataFormatString();
            if (BuiltinFormats.GetBuiltinFormat(source.DataFormat) != null)
                _number = source.DataFormat;
            else
                Custom = format;
        }

        /// <summary>内置数字格式序号（如 1 为 "0"）；设置后清除自定义格式</summary>
        public int Number
        {
            get => _number;
            set
            {
                _number = value;
                Custom = null;
            }
        }

        /// <summary>自定义数字格式，如 "0.000"</summary>
        public string Custom { get; set; }
    }
}
