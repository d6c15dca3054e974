/*
 * Holds the inputs of a location check as public fields: three feature classes, each paired with a
 * WhereCause string that starts empty, plus three numeric tolerances.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.ValueOrLocationContrast
{
    /// <summary>
    /// 位置参数类
    /// </summary>
    public class LocationChkParam
    {
        public IFeatureClass ChkExtentFeatureClass = null;
        public string ChkExtentWhereCause = string.Empty;

        public IFeatureClass ChkFeatureClass = null;
        public string ChkWhereCause = string.Empty;

        public IFeatureClass StdFeatureClass = null;
        public string StdWhereCause = string.Empty;

        /// <summary>
        /// All three tolerances start at zero, and nothing in this class checks their range or
        /// sign.
        /// </summary>
        public double DistTolerance = 0;
        public double RateTolerance = 0;
        public double MinErrGeometryValue = 0;
    }
}
