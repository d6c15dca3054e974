/*
 * Extension that reads every ID from an IEnumIDs into an int array, rewinding the enumerator
 * first.
 */
using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;

namespace DRAMELIO.Data.ArcGIS.Extension
{
    public static class EnumExt
    {
        /// <summary>
        /// 将IEnumIDs枚举转为int集合
        /// </summary>
        /// <param name="enumIDs"> IEnumIDs枚举</param>
        /// <returns></returns>
        public static int[] GetIDs(this IEnumIDs enumIDs)
        {
            List<int> ids = new List<int>();
            enumIDs.Reset();
            int id;
            // Next yields -1 once the enumeration is exhausted; that value ends the loop and is
            // never stored.
            while (-1 != (id = enumIDs.Next()))
            {
                ids.Add(id);
            }
            return ids.ToArray();
        }
    }
}
