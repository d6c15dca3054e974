namespace DRAMELIO.Check.StructureDef
{
    /// <summary>
    /// 对象扩展
    /// </summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// 按字符串形式比较两个值是否相等(null与空文本视为相等)
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="other">比较的值</param>
        /// <returns>字符串形式相同返回true</returns>
        public static bool StringEquals(this object value, object other)
        {
            return value.ForceToString().Equals(other.ForceToString());
        }
    }
}
