// Stand-in for DevExpress WinForms (paid, not served): a comparer that orders items by a key taken from each item.
using System;
using System.Collections.Generic;

namespace DevExpress.Utils
{
    public class CustomComparer<T> : IComparer<T>
    {
        private readonly Func<T, object> _key;

        public CustomComparer(Func<T, object> key) { _key = key; }

        /// <summary>Compares the keys as the grids order cell values (nulls first, then by value, else by text).</summary>
        public int Compare(T x, T y) => DevExpress.XtraGrid.Views.Base.ValueComparer.Instance.Compare(x == null ? null : _key(x), y == null ? null : _key(y));
    }
}
