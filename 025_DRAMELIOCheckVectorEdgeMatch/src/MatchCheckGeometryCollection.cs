/*
 * Ordered list of MatchCheckGeometry objects, added one by one or in bulk and enumerated in
 * insertion order; duplicates are kept and nothing is removed.
 */
using System.Collections.Generic;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    /// <summary>
    /// 比对矢量数据的geometry集合
    /// </summary>
    public class MatchCheckGeometryCollection : MatchCheckObject, IEnumerable<MatchCheckGeometry>
    {
        /// <summary>
        /// Created in the constructor, so never null.
        /// </summary>
        List<MatchCheckGeometry> mMatchGeometrys;

        /// <summary>
        /// 初始化地类图斑集合
        /// </summary>
        public MatchCheckGeometryCollection()
        {
            this.mMatchGeometrys = new List<MatchCheckGeometry>();
        }

        public void Add(MatchCheckGeometry matchCheckGeometry)
        {
            this.mMatchGeometrys.Add(matchCheckGeometry);
        }

        public void AddRange(IEnumerable<MatchCheckGeometry> matchCheckGeometrys)
        {
            // Appends in the sequence's own order; List.AddRange throws on a null sequence.
            this.mMatchGeometrys.AddRange(matchCheckGeometrys);
        }

        public IEnumerator<MatchCheckGeometry> GetEnumerator()
        {
            return this.mMatchGeometrys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.mMatchGeometrys.GetEnumerator();
        }
    }
}
