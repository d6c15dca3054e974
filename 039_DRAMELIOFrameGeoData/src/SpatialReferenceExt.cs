/*
 * Builds ArcObjects spatial references from a .prj file, from a geographic or projected
 * coordinate-system enum value, or from a feature class, and serializes one to an XML string.
 * Extension methods on IFeatureClass read or alter the class's spatial reference through
 * IGeoDataset and IGeoDatasetSchemaEdit, and classify it as projected or not.
 * GetProjectedCoordinateSystem keeps an existing projected reference. For a geographic reference,
 * or an unknown one with a large enough XY tolerance, it derives a projected coordinate-system
 * code from the center X of the class's extent. Project reprojects a geometry in place with a
 * coordinate-frame transformation built from seven caller-supplied values.
 */
using System;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// Spatial reference extensions.
    /// </summary>
    public static class SpatialReferenceExt
    {
        /// <summary>
        /// Gets the spatial reference.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        public static ISpatialReference GetSpatialReference(string filePath)
        {
            // A missing file becomes a FileNotFoundException carrying the path before the factory
            // is asked to parse anything.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(filePath);
            }

            ISpatialReferenceFactory spatialReferenceFactory = new SpatialReferenceEnvironmentClass();
            // The spatial reference environment parses the .prj file's contents into a new spatial
            // reference object.
            ISpatialReference spatialReference = spatialReferenceFactory.CreateESRISpatialReferenceFromPRJFile(filePath);
            return spatialReference;
        }

        /// <summary>
        /// Gets the spatial reference.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <returns></returns>
        public static ISpatialReference GetSpatialReference(this IFeatureClass featureClass)
        {
            IGeoDataset geoDataset = featureClass as IGeoDataset;
            // The as cast yields null both when featureClass is null and when it does not
            // implement IGeoDataset, so either case returns null rather than throwing.
            return geoDataset != null ? geoDataset.SpatialReference : null;
        }

        /// <summary>
        /// 获取标准空间参考系坐标
        /// </summary>
        /// <param name="srGeoCsType"></param>
        /// <returns></returns>
        public static ISpatialReference GetSpatialReference(esriSRGeoCSType srGeoCsType)
        {
            ISpatialReferenceFactory spatialReferenceFactory = new SpatialReferenceEnvironmentClass();
            // The enum member's integer value is the code handed to the factory; the projected
            // overload below works the same way with CreateProjectedCoordinateSystem.
            ISpatialReference spatialReference = spatialReferenceFactory.CreateGeographicCoordinateSystem((int)srGeoCsType);
            return spatialReference;
        }

        /// <summary>
        /// 获取标准空间参考系坐标
        /// </summary>
        /// <param name="sRProjCsType"></param>
        /// <returns></returns>
        public static ISpatialReference GetSpatialReference(esriSRProjCSType sRProjCsType)
        {
            ISpatialReferenceFactory spatialReferenceFactory = new SpatialReferenceEnvironmentClass();
            ISpatialReference spatialReference = spatialReferenceFactory.CreateProjectedCoordinateSystem((int)sRProjCsType);
            return spatialReference;
        }
        /// <summary>
        /// Gets the spatial reference as XML string.
        /// </summary>
        /// <param name="spatialReference">The spatial reference.</param>
        /// <returns></returns>
        public static string GetSpatialReferenceAsXmlString(ISpatialReference spatialReference)
        {
            if (spatialReference == null)
            {
                throw new ArgumentNullException("spatialReference");
            }

            XMLStreamClass xmlStream = new XMLStreamClass();
            XMLWriterClass xmlWriter = new XMLWriterClass();
            XMLSerializerClass xmlSerializer = new XMLSerializerClass();

            // The writer is attached to the stream before the serializer writes, so the serialized
            // spatial reference accumulates in xmlStream and is read back as text by SaveToString.
            xmlWriter.WriteTo((IStream)xmlStream);
            xmlSerializer.WriteObject(xmlWriter, null, null, string.Empty, string.Empty, spatialReference);
            return xmlStream.SaveToString();
        }

        /// <summary>
        /// Alters the spatial reference.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <param name="spatialReference">The spatial reference.</param>
        /// <returns></returns>
        public static bool AlterSpatialReference(this IFeatureClass featureClass, ISpatialReference spatialReference)
        {
            IGeoDataset geoDataset = featureClass as IGeoDataset;
            IGeoDatasetSchemaEdit geoDatasetSchemaEdit = geoDataset as IGeoDatasetSchemaEdit;
            // The reference is changed only when the dataset supports schema editing and reports
            // that it can alter its spatial reference; otherwise nothing changes and false is
            // returned, so callers must check the result.
            if (geoDatasetSchemaEdit != null && geoDatasetSchemaEdit.CanAlterSpatialReference)
            {
                geoDatasetSchemaEdit.AlterSpatialReference(spatialReference);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Projects the specified geometry.
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <param name="toSpatialReference">To spatial reference.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        /// <param name="dz">The dz.</param>
        /// <param name="rx">The rx.</param>
        /// <param name="ry">The ry.</param>
        /// <param name="rz">The rz.</param>
        /// <param name="s">The s.</param>
        public static void Project(this IGeometry geometry, ISpatialReference toSpatialReference, double dx, double dy, double dz, double rx, double ry, double rz, double s)
        {
            // The source reference is taken from the geometry itself, so callers pass only the
            // target.
            ISpatialReference fromSpatialReference = geometry.SpatialReference;
            IGeoTransformation geoTransformation = new CoordinateFrameTransformationClass();
            ICoordinateFrameTransformation geoTransformationClass = geoTransformation as ICoordinateFrameTransformation;
            if (geoTransformationClass != null)
            {
                geoTransformationClass.PutSpatialReferences(fromSpatialReference, toSpatialReference);
                // The seven values go to PutParameters in the order they are received, so callers
                // must supply them in that same order.
                geoTransformationClass.PutParameters(dx, dy, dz, rx, ry, rz, s);
            }

            IGeometry2 geometry2 = geometry as IGeometry2;
            if (geometry2 != null)
            {
                geometry2.SpatialReference = fromSpatialReference;
                // ProjectEx changes the geometry in place in the forward direction using the
                // transformation built above; nothing is returned.
                geometry2.ProjectEx(toSpatialReference, esriTransformDirection.esriTransformForward, geoTransformation, false, 0, 0);
            }
        }

        /// <summary>
        /// 是否是投影坐标系　true:投影坐标系或者未知
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        public static bool IsProjectedCoordinateSystem(this IFeatureClass featureClass)
        {
            // Checks run in the order projected, geographic, unknown; a reference matching none of
            // them, or a class that is not an IGeoDataset, falls through to true.
            IGeoDataset geoDataset = featureClass as IGeoDataset;
            if (geoDataset != null)
            {
                if (geoDataset.SpatialReference is IProjectedCoordinateSystem)
                {
                    return true;
                }
                if (geoDataset.SpatialReference is IGeographicCoordinateSystem)
                {
                    return false;
                }
                if (geoDataset.SpatialReference is IUnknownCoordinateSystem)
                {
                    ISpatialReferenceTolerance tolerance = (ISpatialReferenceTolerance)geoDataset.SpatialReference;
                    // For an unknown system the XY tolerance decides: a tolerance of 0.001 gives
                    // true, while 0.000000001 gives false.
                    return tolerance.XYTolerance > 0.00001;
                }
            }

            return true;
        }

        /// <summary>
        /// 获取投影坐标系,主要用于未知的坐标系的图层
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        public static ISpatialReference GetProjectedCoordinateSystem(this IFeatureClass featureClass)
        {
            // Returns the class's own reference when it is projected, derives a projected one for
            // geographic references or unknown ones with XY tolerance above 0.00001, and returns
            // null in the remaining cases.
            IGeoDataset geoDataset = featureClass as IGeoDataset;
            if (geoDataset != null)
            {
                //保持已经设置的坐标系
                if (geoDataset.SpatialReference is IProjectedCoordinateSystem)
                {
                    return geoDataset.SpatialReference;
                }
                bool transfrom = geoDataset.SpatialReference is IGeographicCoordinateSystem;
                if (geoDataset.SpatialReference is IUnknownCoordinateSystem)
                {
                    ISpatialReferenceTolerance tolerance = (ISpatialReferenceTolerance)geoDataset.SpatialReference;
                    if (tolerance.XYTolerance > 0.00001)
                    {
                        transfrom = true;
                    }
                }
                if (transfrom)//地理坐标系(投影有误差),未知坐标系(图层不对)
                {
                    IEnvelope envelope = featureClass.GetEnvelope();
                    if (envelope == null)
                    {
                        // Without an extent no zone can be computed, so the existing geographic or
                        // unknown reference is handed back unchanged.
                        return geoDataset.SpatialReference;
                    }

                    double x = (envelope.XMin + envelope.XMax)/2;
                    // The envelope is released as soon as its center X has been read.
                    ComReleaser.ReleaseCOMObject(envelope);
                    // Worked example: a center X of 117 gives 117 / 3 = 39, so zone is 39 and pro
                    // = 4534 + 39 - 25 = 4548; a center of 115.5 gives 38.5, which rounds away
                    // from zero to 39 and yields the same code.
                    int zone = (int)Math.Round(x / 3, MidpointRounding.AwayFromZero);
                    int pro = 4534 + zone - 25;
                    Type type = OpenData.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment");
                    object t = Activator.CreateInstance(type);
                    ISpatialReferenceFactory factory = t as ISpatialReferenceFactory;
                    if (factory != null)
                    {
                        ISpatialReference spatialReference = factory.CreateProjectedCoordinateSystem(pro);
                        // Only the factory is released; the spatial reference it created is
                        // returned to the caller.
                        ComReleaser.ReleaseCOMObject(factory);
                        return spatialReference;
                    }
                }
            }
            // Reached when featureClass is not an IGeoDataset, when no projected reference is to
            // be derived, or when the created object is not an ISpatialReferenceFactory.
            return null;
        }
    }
}
