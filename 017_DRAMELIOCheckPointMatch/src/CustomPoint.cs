/*
 * Holds one point used in point matching: its coordinates, the sequential Id given by the owning
 * CustomPointCollection, an optional feature origin, and a list of other points found within a
 * buffer distance. Points are built only through the collection's Create methods, which pass the
 * collection in. ToEsriPoint takes its spatial reference from that collection. The collection's
 * Match fills the matched list in both directions, and its checked-pair methods read it.
 */
namespace DRAMELIO.Check.PointMatch {
    using System.Collections.Generic;
    using ESRI.ArcGIS.Geometry;

    /// <summary>
    /// 定义一个类，由于保存点的相关信息。
    /// </summary>
    public class CustomPoint { //可能是顶点，线的起点或者终点
        /// <summary>
        /// Never null, because every constructor chains to the private one, which creates it. It
        /// holds points of the same collection, added in both directions by Match.
        /// </summary>
        private List<CustomPoint> _matchedPoints;

        #region 属性区
        /// <summary>
        /// 在Coll中位置
        /// </summary>
        public int Id {
            get;
        }
        /// <summary>
        /// X值
        /// </summary>
        public double X {
            get;
        }
        /// <summary>
        /// Y值
        /// </summary>
        public double Y {
            get;
        }
        /// <summary>
        /// 所在的point集合
        /// </summary>
        internal CustomPointCollection WithInCollection {
            get;
        }

        /// <summary>
        /// Feature的Id，由于生成临时图层。那在这个图层中的Id就是指这个临时图层要素的Id。不是原始图层的Id
        /// </summary>
        public int FeatureId {
            get;
            set;
        }

        /// <summary>
        /// featureClassName，由于生成临时图层。那在这个图层中的featureClassName就是指这个临时图层的featureClassName。不是原始图层的featureClassName
        /// </summary>
        public string FeatureClassName {
            get;
            set;
        }

        public object Tag {
            get;
            set;
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// 定义一个默认构造函数，一般语法检查用
        /// </summary>
        private CustomPoint(CustomPointCollection withInCollection) {
            this.Id = 0;
            this.FeatureId = 0;
            this.FeatureClassName = string.Empty;
            this.X = 0;
            this.Y = 0;
            this._matchedPoints = new List<CustomPoint>();
            this.WithInCollection = withInCollection;
        }

        internal CustomPoint(CustomPointCollection withInCollection, int id, double x, double y)
            : this(withInCollection) {
            this.Id = id;
            this.X = x;
            this.Y = y;
        }

        internal CustomPoint(CustomPointCollection withInCollection, int id, int featureId, string featureClassName,
            double x, double y)
            : this(withInCollection, id, x, y) {
            this.FeatureId = featureId;
            this.FeatureClassName = featureClassName;
        }
        #endregion
        /// <summary>
        /// 将自做点对象转换为Esri点
        /// </summary>
        /// <returns>Esri点</returns>
        public IPoint ToEsriPoint() {
            // Builds a new Esri point on each call. The spatial reference comes from the owning
            // collection, which keeps its own clone of the one passed to it.
            var pt = new PointClass();
            pt.X = this.X;
            pt.Y = this.Y;
            pt.SpatialReference = this.WithInCollection.SpatialReference;
            return pt;
        }

        #region 与Point匹配有关的方法
        /// <summary>
        /// 添加匹配点
        /// </summary>
        /// <param name="mp">A匹配点</param>
        internal void AddMatchedPoint(CustomPoint mp) {
            // There is no duplicate check, so a point added twice appears twice and counts twice
            // in GetMatchedPointsCount.
            this._matchedPoints.Add(mp);
        }

        /// <summary>
        /// 删除匹配点
        /// </summary>
        /// <param name="mp">B匹配点</param>
        internal void RemoveMatchedPoint(CustomPoint mp) {
            // List.Remove drops only the first occurrence and does nothing if the point is absent.
            // The reverse link stored on mp is left as it is.
            this._matchedPoints.Remove(mp);
        }

        internal void ClearMatchedPoints() {
            this._matchedPoints.Clear();
        }

        /// <summary>
        /// 获取匹配点的个数
        /// </summary>
        /// <returns>匹配点的个数</returns>
        public int GetMatchedPointsCount() {
            return this._matchedPoints.Count;
        }

        /// <summary>
        /// 获取点匹配到的点集合
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CustomPoint> GetMatchedPointColl() {
            // Returns the internal list itself, so later Add, Remove or Clear calls show through
            // to anyone holding it.
            return this._matchedPoints;
        }

        #endregion
    }
}
