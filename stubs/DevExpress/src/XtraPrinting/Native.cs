// Stand-in for DevExpress WinForms (paid, not served): the list helper of DevExpress.XtraPrinting.Native.
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraPrinting.Native
{
    public static class ListExtensions
    {
        /// <summary>Converts each item of a non-generic list.</summary>
        public static List<T> ConvertAll<T>(this IList list, Converter<object, T> converter)
        {
            var result = new List<T>(list.Count);
            foreach (var item in list) result.Add(converter(item));
            return result;
        }
    }
}
