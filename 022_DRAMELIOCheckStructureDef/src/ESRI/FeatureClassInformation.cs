/*
 * Extends the dataset description with a feature class's ArcObjects feature type and geometry
 * type.
 */
using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.StructureDef.ESRI
{
    public class FeatureClassInformation:DatasetInfomation
    {
        public global::ESRI.ArcGIS.Geodatabase.esriFeatureType FeatureType { get; set; }

        public esriGeometryType GeometryType { get; set; }
    }
}
