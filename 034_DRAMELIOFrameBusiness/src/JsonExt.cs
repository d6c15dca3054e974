/*
 * Tells whether a string is a JSON object or array, first by its outer brackets, then by parsing
 * it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DRAMELIO.Frame.Business
{
    /// <summary>
    /// JSON字符串扩展
    /// </summary>
    public static class JsonExt
    {
        /// <summary>
        /// 是否为JSON对象或数组（检查器输出的信息行）
        /// </summary>
        public static bool ValidateJson(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return false;
            text = text.Trim();
            // The bracket test rejects plain text without parsing: "done" returns false here,
            // while " [1,2] " passes after trimming and is then parsed.
            if (!(text.StartsWith("{") && text.EndsWith("}")) && !(text.StartsWith("[") && text.EndsWith("]"))) return false;
            try
            {
                JToken.Parse(text);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }
    }
}
