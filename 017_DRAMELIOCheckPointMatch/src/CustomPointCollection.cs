/*
 * Owns a set of CustomPoints in one spatial reference, finds pairs lying within a buffer distance
 * of each other, and tracks which of those pairs have been checked. Points are made with Create,
 * which stamps ids from a counter, and must then be passed to Add before Match can see them. Match
 * sorts the points in place and links each close pair both ways. The checked-pair methods then
 * read those links, and GetPointMatchedDesStr reports them.
 */
namespace DRAMELIO.Check.PointMatch {
    using ESRI.ArcGIS.Geometry;
    using System.Collections.Generic;
    using System;
    using System.Linq;

    public class CustomPointCollection {
        private List<CustomPoint> _customPointColl;
        /// <summary>
        /// Next id for Create. It starts at 1 and only grows, so ids are unique within this
        /// collection, even for points that are never added.
        /// </summary>
        private int _tempId;

        /// <summary>
        /// 以点对的Id为key，存储点对是否已经比较过
        /// </summary>
        private List<string> checkedPairs;

        /// <summary>
        /// 构造一个点集合需要指定其空间参考
        /// </summary>
        public ESRI.ArcGIS.Geometry.ISpatialReference SpatialReference {
            get;
        }

        /// <summary>
        /// 点集合中的点数
        /// </summary>
        public int PointCount {
            get {
                return this._customPointColl.Count;
            }
        }

        /// <summary>
        /// 泛型类型
        /// </summary>
        public IEnumerable<CustomPoint> CustomPointColl {
            get {
                return this._customPointColl;
            }
        }

        /// <summary>
        /// 在堆中创建对象
        /// </summary>
        /// <param name="spatialReference"></param>
        public CustomPointCollection(ISpatialReference spatialReference) {
            this._tempId = 1;
            this._customPointColl = new List<CustomPoint>();
            this.checkedPairs = new List<string>();
            if (spatialReference == null)
                throw new Exception("创建CustomPointCollection时，spatialReference不能为空");
            //克隆Esri空间参考
            SpatialReference = ((ESRI.ArcGIS.esriSystem.IClone)spatialReference).Clone() as ISpatialReference;
        }

        /// <summary>
        /// 销毁非托管对象
        /// </summary>
        public void Release() {
            this._customPointColl.Clear();
            this.checkedPairs.Clear();
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(SpatialReference);
        }

        #region Create && Add

        public CustomPoint Create(double x, double y) {
            var cp = new CustomPoint(this, this._tempId, x, y);
            this._tempId++;
            return cp;
        }

        public CustomPoint Create(int featureId, string featureClassName, double x, double y) {
            var cp = new CustomPoint(this, this._tempId, featureId, featureClassName, x, y);
            this._tempId++;
            return cp;
        }

        public bool Add(CustomPoint customPoint) {
            // This is a reference check: a point made by another collection is refused with false,
            // so every stored point shares this collection's spatial reference and id counter.
            // Adding the same point twice is not blocked.
            if (customPoint.WithInCollection == this) {
                this._customPointColl.Add(customPoint);
                return true;
            } else
                return false;
        }

        #endregion

        #region 与Point-CheckedPair有关的方法

        public void MarkCheckedPair(CustomPoint cp1, CustomPoint cp2) {
            checkedPairs.Add(cp1.Id.ToString() + "." + cp2.Id.ToString());
        }

        /// <summary>
        /// 查看pair是否已经检查过了
        /// </summary>
        /// <returns></returns>
        public bool IsPairChecked(CustomPoint cp1, CustomPoint cp2) {
            // Order does not matter here: after marking (3,12), both (3,12) and (12,3) report
            // true.
            return checkedPairs.Contains(cp1.Id.ToString() + "." + cp2.Id.ToString()) || checkedPairs.Contains(cp2.Id.ToString() + "." + cp1.Id.ToString());
        }

        public void MarkPointAsChecked(CustomPoint cp1) {
            foreach (var matchedPoint in cp1.GetMatchedPointColl()) {
                this.MarkCheckedPair(cp1, matchedPoint);
            }
        }

        /// <summary>
        /// Returns true when no matched point is left unchecked, which includes a point with no
        /// matches at all. In that case the out list comes back empty.
        /// </summary>
        public bool IsPointChecked(CustomPoint cp1, out List<CustomPoint> unCheckedMatchPoints) {
            unCheckedMatchPoints = new List<CustomPoint>();
            foreach (var matchedPoint in cp1.GetMatchedPointColl()) {
                if (this.IsPairChecked(cp1, matchedPoint) == true)
                    continue;
                else
                    unCheckedMatchPoints.Add(matchedPoint);
            }

            //所有的匹配对都检查过
            return unCheckedMatchPoints.Count > 0 ? false : true;
        }
        #endregion

        /// <summary>
        /// 点匹配
        /// </summary>
        /// <param name="bufferDist">匹配缓冲区距离</param>
        /// <returns>挂接点的个数</returns>
        public int Match(double bufferDist) {
            if (this._customPointColl.Count < 1)
                return 0;
            int overAndUnderFullCount = 0;

            // Sorts by squared distance from the origin, which gives the same order as
            // GetDistFromZero. This reorders the stored list, so CustomPointColl enumerates in
            // this order afterwards.
            this._customPointColl.Sort(CompareCustomPoint);

            for (int i = 0; i < this._customPointColl.Count; i++) {
                for (int j = i + 1; j < this._customPointColl.Count; j++) {
                    // By the triangle inequality, two points cannot be closer than the difference
                    // of their origin distances. That difference only grows with j in sorted
                    // order, so once it reaches bufferDist, no later j can match i.
                    var distDif = GetDistFromZero(_customPointColl[j]) - GetDistFromZero(_customPointColl[i]);
                    // 如果排序后后一个点到原点的距离，与前一个之差仍然大于缓冲区距离。那么就退出本次循环
                    if (distDif >= bufferDist) {
                        break;
                    } else {
                        // Example with bufferDist 1: (3,4) and (3,4.5) have origin distances 5 and
                        // about 5.41, a difference of 0.41, so they are compared. Their distance
                        // of 0.5 is within 1, so each records the other and the count rises by
                        // one.
                        if (GetDistOf2MatchPoints(this._customPointColl[i], this._customPointColl[j]) <= bufferDist) {
                            this._customPointColl[i].AddMatchedPoint(this._customPointColl[j]);
                            this._customPointColl[j].AddMatchedPoint(this._customPointColl[i]);
                            overAndUnderFullCount++;
                        }
                    }
                }
            }
            // The result counts pairs, not points: each linked pair adds one. Links from an
            // earlier call are kept, so calling Match again adds them again.
            return overAndUnderFullCount;
        }

        /// <summary>
        /// 获取匹配过的点的被匹配情况
        /// </summary>
        /// <returns></returns>
        public string GetPointMatchedDesStr() {
            var resStr = string.Empty;

            foreach (var cp in this._customPointColl) {
                // Each point gives its id and its origin, written as FeatureClassName and
                // FeatureId together, so "Roads" and 7 give "Roads7". Its matched points follow in
                // the same form, separated by commas.
                resStr += $"点[ID:{cp.Id}，来自:{cp.FeatureClassName + cp.FeatureId.ToString()}]匹配到的点有：" + string.Join(",", cp.GetMatchedPointColl().Select(p => $"[ID:{p.Id}，来自:{p.FeatureClassName + p.FeatureId.ToString()}]"));
            }
        
            return resStr;
        }

        /// <summary>
        /// 比较到原点的距离的万能背景板
        /// </summary>
        /// <param name="cp1"></param>
        /// <param name="cp2"></param>
        /// <returns></returns>
        private static int CompareCustomPoint(CustomPoint cp1, CustomPoint cp2) {
            var dist1 = cp1.X * cp1.X + cp1.Y * cp1.Y;
            var dist2 = cp2.X * cp2.X + cp2.Y * cp2.Y;
            if (dist1 < dist2) return -1;
            else if (dist1 == dist2) return 0;
            else return 1;
        }

        /// <summary>
        /// 计算两个匹配点的距离
        /// </summary>
        /// <param name="cp1"></param>
        /// <param name="cp2"></param>
        /// <returns></returns>
        private static double GetDistOf2MatchPoints(CustomPoint cp1, CustomPoint cp2) {
            return Math.Sqrt(Math.Pow(cp1.X - cp2.X, 2) + Math.Pow(cp1.Y - cp2.Y, 2));
        }

        /// <summary>
        /// 计算到原点的距离
        /// </summary>
        /// <param name="cp"></param>
        /// <returns></returns>
        private static double GetDistFromZero(CustomPoint cp) {
            return Math.Sqrt(cp.X * cp.X + cp.Y * cp.Y);
        }
    }
}
