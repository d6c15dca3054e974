using System;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Base.Helper
{
    /// <summary>
    /// 字符串自然排序比较器：数字部分按数值比较，其余部分不区分大小写比较，
    /// 如 V1.9 小于 V1.10
    /// </summary>
    public class CompareStringExComparer : IComparer<string>
    {
        /// <summary>
        /// 比较两个字符串
        /// </summary>
        public int Compare(string x, string y)
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    var startX = i;
                    var startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    var numX = x.Substring(startX, i - startX).TrimStart('0');
                    var numY = y.Substring(startY, j - startY).TrimStart('0');
                    // 去掉前导零后位数多者大，位数相同逐位比较
                    if (numX.Length != numY.Length) return numX.Length.CompareTo(numY.Length);
                    var result = string.CompareOrdinal(numX, numY);
                    if (result != 0) return result;
                }
                else
                {
                    var result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    if (result != 0) return result;
                    i++;
                    j++;
                }
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
