/*
 * Gets the font file name of a text style record from its ObjectId.
 */
using Teigha.DatabaseServices;

namespace DRAMELIO.Frame.UI.CADExtension
{
    /// <summary>
    /// CAD对象Id扩展（文字样式）
    /// </summary>
    public static class ObjectIdExtension
    {
        /// <summary>
        /// 文字样式字体名，无则空
        /// </summary>
        public static string GetFont(this ObjectId textStyleId)
        {
            // An invalid id, an object that is not a text style record, or a null FileName all
            // give an empty string.
            return textStyleId.IsValid ? (textStyleId.GetObject(OpenMode.ForRead) as TextStyleTableRecord)?.FileName ?? "" : "";
        }
    }
}
