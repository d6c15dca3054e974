using System.Collections.Generic;
using DRAMELIO.Vector.ClosedAreaAttribute;

namespace DRAMELIO.Vector.ClosedAreaAttribute
{
    /// <summary>
    /// عملیاتی که داده های که از چند منبع مختلف مانند جدول و فایل بخوایم ترکیب کنیم
    /// </summary>
    public class CompactEntry
    {
        /// <summary>
        /// Entries keep insertion order and duplicate field names are allowed; nothing here
        /// replaces an earlier pair with the same field.
        /// </summary>
        private readonly List<KeyValuePair<string, object>> _data = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// اضافه کردن دیتا به کلاس 
        /// </summary>
        /// <param name="field">
        ///نام فیلدی که در output ما وجود دارد 
        /// </param>
        /// <param name="value">
        ///مقدارش
        ///</param>
        public void Add(string field, object value)
        {
            _data.Add(new KeyValuePair<string, object>(field, value));
        }

        public IEnumerable<KeyValuePair<string, object>> GetData()
        {
            // Returns the live list, so callers see later additions and could cast it back and
            // change it.
            return _data;
        }
    }
}
