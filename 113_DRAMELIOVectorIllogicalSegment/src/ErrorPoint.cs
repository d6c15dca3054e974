/*
 * Pairs a CheckRecord with an IPoint geometry as two unvalidated read-write properties.
 */
using DRAMELIO.Check;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Vector.IllogicalSegment
{
	class ErrorPoint
	{
		#region 属性
		public CheckRecord CheckRecord { get; set; }

		public IPoint Point { get; set; }
		#endregion
	}
}
