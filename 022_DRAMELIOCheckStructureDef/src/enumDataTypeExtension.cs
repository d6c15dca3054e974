/*
 * Maps a dataset type to the geometry type and the feature type that FeatureClassDef records.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.ComponentModel.DataAnnotations;
namespace DRAMELIO.Check.StructureDef
{
    public static class enumDataTypeExtension
    {
        /// <summary>
        /// Only point, line and polygon layers get a geometry type. Annotation layers, tables and
        /// every other type map to Default.
        /// </summary>
        public static enumGeometryType ToGeometryType(this enumDatasetType datasetType)
        {
            switch (datasetType)
            {
                case enumDatasetType.PointLayer:
                    return enumGeometryType.Point;
                case enumDatasetType.LineLayer:
                    return enumGeometryType.Polyline;
                case enumDatasetType.PolygonLayer:
                    return enumGeometryType.Polygon;
                default:
                    return enumGeometryType.Default;
            }
        }
        /// <summary>
        /// Annotation layers become Annotation features and relationship classes become UnKnown.
        /// Every remaining type, tables included, counts as Simple.
        /// </summary>
        public static enumFeatureType ToFeatureType(this enumDatasetType datasetType)
        {
            if (datasetType == enumDatasetType.AnnoLayer)
                return enumFeatureType.Annotation;
            if (datasetType == enumDatasetType.RelationshipClass)
                return enumFeatureType.UnKnown;
            return enumFeatureType.Simple;
        }

    }
}
