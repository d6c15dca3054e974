/*
 * Computes the extent of map layers. The ILayer overload recurses through group layers and unions
 * the child extents. Feature layers go to the IFeatureLayer overload, which builds one geometry
 * from every shape in the class and takes its envelope. The obsolete variant unions feature
 * extents one by one instead.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Linq;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// 图层扩展
    /// </summary>
    public static class LayerExt
    {
        /// <summary>
        /// 获取矢量图层的范围
        /// </summary>
        /// <param name="featureLayer"></param>
        /// <returns></returns>
        [Obsolete]
        public static IEnvelope GetLayerExtendByFeature(this IFeatureLayer featureLayer)
        {
            IEnvelope envelope = null;
            if (featureLayer == null || featureLayer.FeatureClass == null)
                return envelope;
            var features = QueryData.GetFeatures(featureLayer.FeatureClass, (IQueryFilter)null);
            foreach (var feature in features)
            {
                if (envelope == null)
                {
                    // The first extent becomes the accumulator and later non-null extents are
                    // unioned into it; a class with no features yields null.
                    envelope = feature.Extent;
                }
                else if (feature.Extent != null)
                {
                    envelope.Union(feature.Extent);

                }
            }
            return envelope;
        }

        public static IEnvelope GetLayerExtend(this IFeatureLayer featureLayer)
        {
            var env = new EnvelopeClass();
            // Unlike the ILayer overload, a missing layer or class gives an empty envelope here,
            // not null.
            if (featureLayer == null || featureLayer.FeatureClass == null)
                return env;
            var enumGeometryBind = new EnumFeatureGeometryClass();
            // Binds the geometry enumerator to the whole feature class with no query filter, so
            // every shape feeds the geometry built below.
            enumGeometryBind.BindGeometrySource(null, featureLayer.FeatureClass);
            var enumGeometry = enumGeometryBind as IEnumGeometry;
            var factory = new GeometryEnvironmentClass() as IGeometryFactory;
            var geo = factory.CreateGeometryFromEnumerator(enumGeometry);
            env.Union(geo.Envelope);
            return env;
        }
        /// <summary>
        ///  获取矢量图层图层的范围
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static IEnvelope GetLayerExtend(this ILayer layer)
        {
            if (layer == null)
                return null;
            IEnvelope env = null;
            if (layer is IGroupLayer groupLayer)
            {
                ICompositeLayer compositeLayer = groupLayer as ICompositeLayer;

                for (int i = 0; i < compositeLayer.Count; i++)
                {
                    // This recursive call goes through the ILayer overload, so nested groups are
                    // walked to any depth; children without an extent are skipped.
                    IEnvelope tempEnvelope = GetLayerExtend(compositeLayer.Layer[i]);
                    if (tempEnvelope == null)
                        continue;
                    if (env == null)
                    {
                        env = tempEnvelope;
                    }
                    else
                    {
                        env.Union(tempEnvelope);
                    }
                }
            }
            if (layer is IFeatureLayer featureLayer)
            {
                // Empty or classless feature layers return null, so a group made only of them also
                // ends with null.
                if (featureLayer.FeatureClass == null || featureLayer.FeatureClass.FeatureCount(null) < 1)
                    return null;
                // featureLayer has static type IFeatureLayer, so this call picks the more specific
                // overload rather than recursing.
                env = GetLayerExtend(featureLayer);

            }
            return env;
        }
    }
}
