/*
 * A plain mutable record that ties one feature, identified by its feature class and object id, to
 * two strings and a point.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
namespace DRAMELIO.Vector.SameName
{
    class FeatureInfo
    {
        public IFeatureClass FeatureClass { get; set; }
        public int Oid { get; set; }
        public string Value { get; set; }
        public string FilterValue { get; set; }       
        public IPoint Point { get; set; }
    }
}
