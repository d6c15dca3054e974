/*
 * Describes a feature class definition. On top of the table data, it derives the geometry type and
 * the feature type from the dataset type through enumDataTypeExtension.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.StructureDef
{
    public class FeatureClassDef : TableDef
    {
        public enumFeatureType FeatureType { get; private set; }
        public enumGeometryType GeometryType { get; private set; }
        public FeatureClassDef(string featureDatasetName, string name, string aliasName, enumDatasetType type)
            : base(featureDatasetName, name, aliasName, type)
        {
            GeometryType = type.ToGeometryType();
            FeatureType = type.ToFeatureType();
        }
    }
}
