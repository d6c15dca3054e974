namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 对象扩展
    /// </summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// 转为字符串，null与DBNull转为空字符串
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="trim">是否去除首尾空白</param>
        /// <returns>字符串</returns>
        public static string ForceToString(this object value, bool trim = false)
        {
            string text = value == null || value is DBNull ? string.Empty : value.ToString();
            return trim ? text.Trim() : text;
        }
    }
}
