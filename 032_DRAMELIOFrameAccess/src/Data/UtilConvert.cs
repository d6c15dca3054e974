/*
 * Converts an object to DateTime. A DateTime is returned as is, any other non-null value is parsed
 * from its ToString() text with the current culture, and null or unparseable input returns
 * errorValue.
 */
using System;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 值转换
    /// </summary>
    public static class UtilConvert
    {
        /// <summary>
        /// 转为日期；不能转换时返回给定的值
        /// </summary>
        public static DateTime ObjToDate(this object thisValue, DateTime errorValue)
        {
            if (thisValue is DateTime date) return date;
            return thisValue != null && DateTime.TryParse(thisValue.ToString(), out date) ? date : errorValue;
        }
    }
}
