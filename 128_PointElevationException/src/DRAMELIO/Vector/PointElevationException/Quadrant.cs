/*
 * Mutable holder for one search region: its polygon, a nearest point with its distance, an extra
 * point and an integer type, all with plain get and set access and no validation or computation.
 */
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Vector.PointElevationException
{
    class Quadrant
    {
        private double nearDist = 0;
        private IPolygon quadrantPolygon = null;
        // 存储距离某个象限的高程点最近的等高线点
        private IPoint nearestPoint = null;
        // 存储与某个象限相交的等高线求近似的额外想要的点
        private IPoint _cPoint = null;
        /// <summary>
        /// type is a public field rather than a property and defaults to 0.
        /// </summary>
        public int type = 0;

        public double NearDist
        {
            get
            {
                return nearDist;
            }

            set
            {
                nearDist = value;
            }
        }

        public IPolygon QuadrantPolygon
        {
            get
            {
                return quadrantPolygon;
            }

            set
            {
                quadrantPolygon = value;
            }
        }

        public IPoint NearestPoint
        {
            get
            {
                return nearestPoint;
            }

            set
            {
                nearestPoint = value;
            }
        }

        /// <summary>
        /// CenterPoint reads and writes _cPoint; nothing in this class derives it from
        /// QuadrantPolygon.
        /// </summary>
        public IPoint CenterPoint
        {
            get
            {
                return _cPoint;
            }

            set
            {
                _cPoint = value;
            }
        }
    }
}
