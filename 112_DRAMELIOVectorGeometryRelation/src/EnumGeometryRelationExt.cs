/*
 * Converts the program's own geometry-relation enum into ArcGIS values and reads display names
 * from enum fields. The first two methods give the same enum two separate mappings: one to a
 * spatial relation for spatial-filter queries, the other to a layer selection method. Neither
 * method keeps any state. The third works on any enum through reflection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Vector.GeometryRelation
{
    using ESRI.ArcGIS.Carto;

    public static class EnumGeometryRelationExt
    {
        /// <summary>
        /// Touch has no case here and falls to the default, while Adjoin maps to touches.
        /// </summary>
        public static esriSpatialRelEnum ToSpatialRelEnum( this EnumGeometryRelation geometryRelation )
        {
            switch( geometryRelation )
            {
                case EnumGeometryRelation.Intersect:
                    return esriSpatialRelEnum.esriSpatialRelIntersects;
                case EnumGeometryRelation.Adjoin:
                    return esriSpatialRelEnum.esriSpatialRelTouches;
                case EnumGeometryRelation.Cross:
                    return esriSpatialRelEnum.esriSpatialRelCrosses;
                case EnumGeometryRelation.Within:
                    return esriSpatialRelEnum.esriSpatialRelWithin;
                case EnumGeometryRelation.Contains:
                    return esriSpatialRelEnum.esriSpatialRelContains;
                default:
                    // Every value without its own case, Touch included, returns the general
                    // relation value.
                    return esriSpatialRelEnum.esriSpatialRelRelation;
            }
        }
        public static esriLayerSelectionMethod ToSelectionMethod( this EnumGeometryRelation geometryRelation )
        {
            switch( geometryRelation )
            {
                case EnumGeometryRelation.Intersect:
                    return esriLayerSelectionMethod.esriLayerSelectIntersect;
                // Here Touch has a case and Adjoin does not, so Adjoin falls through to intersect.
                case EnumGeometryRelation.Touch:
                    return esriLayerSelectionMethod.esriLayerSelectShareASegment;
                case EnumGeometryRelation.Cross:
                    return esriLayerSelectionMethod.esriLayerSelectCrossedByTheOutline;
                case EnumGeometryRelation.Within:
                    // Within selects features whose center lies in the shape, not features wholly
                    // inside it.
                    return esriLayerSelectionMethod.esriLayerSelectHaveTheirCenterIn;
                case EnumGeometryRelation.Contains:
                    return esriLayerSelectionMethod.esriLayerSelectContains;
                default:
                    return esriLayerSelectionMethod.esriLayerSelectIntersect;
            }
        }
        public static string GetDisplayName( this Enum enumValue )
        {
            if( enumValue == null )
                return string.Empty;
            var field = enumValue.GetType()
                .GetField( enumValue.ToString() );
            if( field == null )
                return enumValue.ToString();

            var display = ( field.GetCustomAttributes( typeof( DisplayAttribute ), false ) as DisplayAttribute[] );

            // If the field has no Display attribute, this falls back to the member name.
            return display?.Length > 0 ? display[ 0 ].Name : enumValue.ToString();
        }
    }
}
