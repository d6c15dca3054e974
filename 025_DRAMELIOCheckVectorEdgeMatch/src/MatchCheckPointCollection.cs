/*
 * List of MatchCheckPoint objects with a count and a one-to-one pairing routine against another
 * collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    public class MatchCheckPointCollection : MatchCheckObject, IEnumerable<MatchCheckPoint>
    {
        List<MatchCheckPoint> mMatchPoints;

        public MatchCheckPointCollection()
        {
            this.mMatchPoints = new List<MatchCheckPoint>();
        }

        public int Count
        {
            get { return this.mMatchPoints.Count; }
        }

        public void Add(MatchCheckPoint matchPoint)
        {
            this.mMatchPoints.Add(matchPoint);
        }

        public void AddRange(IEnumerable<MatchCheckPoint> matchPoints)
        {
            this.mMatchPoints.AddRange(matchPoints);
        }
        
        /// <summary>
        /// Greedy pairing: each point here takes the first still-unmatched point of matchPoints
        /// strictly within tolerence, and both are flagged Matched. The Where filter is
        /// re-evaluated for each outer point, so a point of matchPoints pairs at most once.
        /// Example, tolerance 1: here A(0,0) and B(0.5,0), there C(0.2,0); A takes C and B finds
        /// nothing.
        /// </summary>
        public void MatchWith(MatchCheckPointCollection matchPoints, double tolerence)
        {
            foreach (var point in this)
            {
                foreach (var dlxzPoint in matchPoints.Where(r=>r.Matched==false)) //比对没有被匹配的对象
                {
                    if (point.DistanceLessThan(dlxzPoint, tolerence))//用距离小于容差判断，避免double直接比较的精度误差
                    {
                        point.Matched = true;
                        dlxzPoint.Matched = true;
                        break;
                    }
                }
            }
        }

        public IEnumerator<MatchCheckPoint> GetEnumerator()
        {
            return this.mMatchPoints.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.mMatchPoints.GetEnumerator();
        }
    }
}
