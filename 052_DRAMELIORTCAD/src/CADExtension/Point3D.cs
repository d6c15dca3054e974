/*
 * Holds a point's X and Y coordinates as settable doubles.
 */
namespace DRAMELIO.RT.CAD.CADExtension
{
    /// <summary>
    /// 3D点
    /// </summary>
    public class Point3D
    {
        public double X { get; set; }

        public double Y { get; set; }
    }
}
