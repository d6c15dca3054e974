// Stand-in for ArcGIS Engine (not available here): geometry interfaces and enums of ESRI.ArcGIS.Geometry.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType
    {
        esriGeometryNull = 0, esriGeometryPoint = 1, esriGeometryMultipoint = 2, esriGeometryPolyline = 3, esriGeometryPolygon = 4,
        esriGeometryEnvelope = 5, esriGeometryPath = 6, esriGeometryAny = 7, esriGeometryMultiPatch = 9, esriGeometryRing = 11,
        esriGeometryLine = 13, esriGeometryCircularArc = 14, esriGeometryBezier3Curve = 15, esriGeometryEllipticArc = 16,
        esriGeometryBag = 17, esriGeometryTriangleStrip = 18, esriGeometryTriangleFan = 19, esriGeometryRay = 20, esriGeometrySphere = 21,
        esriGeometryTriangles = 22
    }

    public enum esriGeometryDimension
    {
        esriGeometryNoDimension = 0, esriGeometry0Dimension = 1, esriGeometry1Dimension = 2, esriGeometry2Dimension = 4,
        esriGeometryDimension1Dimension = esriGeometry1Dimension }

    /// <summary>
    /// Only esriNoExtension is defined in this stub; the ArcGIS enum also has members for extending
    /// a segment at its start or end, tangentially or along the embedded curve.
    /// </summary>
    public enum esriSegmentExtension { esriNoExtension = 0 }

    public enum esriGeometryHitPartType
    { esriGeometryPartVertex = 1, esriGeometryPartBoundary = 4, esriGeometryPartMidpoint = 8,
        esriGeometryPartEndpoint = 16 }

    /// <summary>
    /// Only the geodesic type is defined here; ArcGIS also lists loxodrome, great elliptic and
    /// normal section curves.
    /// </summary>
    public enum esriGeodeticType { esriGeodeticTypeGeodesic = 1 }

    /// <summary>Geographic systems by their EPSG code.</summary>
    public enum esriSRGeoCSType { esriSRGeoCS_Beijing1954 = 4214, esriSRGeoCS_WGS1984 = 4326, esriSRGeoCS_Xian1980 = 4610 }

    /// <summary>Projected systems by their EPSG code.</summary>
    public enum esriSRProjCSType { esriSRProjCS_WGS1984_UTM_Zone_1N = 32601, esriSRProjCS_WGS1984_UTM_Zone_1S = 32701 }

    public enum esriTransformDirection { esriTransformForward = 0, esriTransformReverse = 1 }

    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
        esriGeometryDimension Dimension { get; }
        ISpatialReference SpatialReference { get; set; }
        bool IsEmpty { get; }
        void SetEmpty();
        IEnvelope Envelope { get; }
        void QueryEnvelope(IEnvelope outEnvelope);
        void Project(ISpatialReference newReferenceSystem);
        void SnapToSpatialReference();
        void GeoNormalize();
    }

    public interface IGeometry5 : IGeometry { IPoint CentroidEx { get; } }

    public struct WKSPointZ { public double X; public double Y; public double Z; }

    public interface IGeometry2 : IGeometry
    {
        void ProjectEx(ISpatialReference newReferenceSystem, esriTransformDirection direction, IGeoTransformation geoTransformation, bool bAngularDensify, double maxSegmentLength, double maxDeviation);
    }

    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        double M { get; set; }
        int ID { get; set; }
        void PutCoords(double x, double y);
        void QueryCoords(out double x, out double y);
        int Compare(IPoint otherPoint);
    }

    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }
        double YMin { get; set; }
        double XMax { get; set; }
        double YMax { get; set; }
        double ZMin { get; set; }
        double ZMax { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        IPoint LowerLeft { get; set; }
        IPoint UpperLeft { get; set; }
        IPoint UpperRight { get; set; }
        IPoint LowerRight { get; set; }
        void PutCoords(double xMin, double yMin, double xMax, double yMax);
        void QueryCoords(out double xMin, out double yMin, out double xMax, out double yMax);
        void Expand(double dx, double dy, bool asRatio);
        void Union(IEnvelope inEnvelope);
        void Intersect(IEnvelope inEnvelope);
        void Offset(double x, double y);
        void CenterAt(IPoint p);
    }

    public interface ICurve : IGeometry
    {
        double Length { get; }
        IPoint FromPoint { get; set; }
        IPoint ToPoint { get; set; }
        bool IsClosed { get; }
        void QueryFromPoint(IPoint from);
        void QueryToPoint(IPoint to);
        void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint);
        void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint, ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide);
        void ReverseOrientation();
    }

    public interface IPolycurve : ICurve
    {
        void Generalize(double maxAllowableOffset);
        void Densify(double maxSegmentLength, double maxDeviation);
    }

    public interface IPolyline : IPolycurve
    {
        void SimplifyNetwork();
    }

    public interface IPolygon : IPolycurve
    {
        void Close();
        void SimplifyPreserveFromTo();
        int ExteriorRingCount { get; }
        int get_InteriorRingCount(IRing exteriorRing);
    }

    public interface IPolygon4 : IPolygon
    {
        IGeometryBag ExteriorRingBag { get; }
        IGeometryBag get_InteriorRingBag(IRing exteriorRing);
    }

    /// <summary>
    /// ISegment declares no members of its own in this stub; the ArcGIS interface adds segment
    /// methods such as splitting at a distance and querying tangents and normals.
    /// </summary>
    public interface ISegment : ICurve { }

    public interface ILine : ISegment
    {
        void PutCoords(IPoint from, IPoint to);
        double Angle { get; }
    }

    /// <summary>
    /// These three segment interfaces are empty in this stub; in ArcGIS each carries its own shape
    /// members, such as a circular arc's center point and radius.
    /// </summary>
    public interface ICircularArc : ISegment { }
    public interface IEllipticArc : ISegment { }
    public interface IBezierCurve : ISegment { }

    /// <summary>
    /// IPath adds nothing to ICurve in this stub, while the ArcGIS interface declares its own
    /// methods such as Generalize and Densify.
    /// </summary>
    public interface IPath : ICurve { }

    public interface IRing : ICurve
    {
        bool IsExterior { get; }
        void Close();
    }

    public interface IMultipoint : IGeometry { }

    public interface IArea
    {
        double Area { get; }
        IPoint Centroid { get; }
        IPoint LabelPoint { get; }
        void QueryCentroid(IPoint outPoint);
        void QueryLabelPoint(IPoint outPoint);
    }

    public interface IAreaGeodetic
    {
        double get_AreaGeodetic(esriGeodeticType geodeticType, ILinearUnit linearUnit);
    }

    public interface IPointCollection
    {
        int PointCount { get; }
        IPoint get_Point(int i);
        IndexedProperty<IPoint> Point { get; }
        void AddPoint(IPoint inPoint, ref object before, ref object after);
        void AddPoint(IPoint inPoint, object before = null, object after = null);
        void UpdatePoint(int i, IPoint p);
        void RemovePoints(int index, int count);
        void QueryPoint(int index, IPoint outPoint);
        void AddPointCollection(IPointCollection newPoints);
    }

    public interface ISegmentCollection
    {
        int SegmentCount { get; }
        ISegment get_Segment(int i);
        IndexedProperty<ISegment> Segment { get; }
        void AddSegment(ISegment inSegment, ref object before, ref object after);
        void AddSegment(ISegment inSegment, object before = null, object after = null);
        void SetRectangle(IEnvelope inEnvelope);
        void SetSegmentCollection(ISegmentCollection newSegments);
        void AddSegmentCollection(ISegmentCollection newSegments);
    }

    public interface IGeometryCollection
    {
        int GeometryCount { get; }
        IGeometry get_Geometry(int index);
        IndexedProperty<IGeometry> Geometry { get; }
        void AddGeometry(IGeometry inGeometry, ref object before, ref object after);
        void AddGeometry(IGeometry inGeometry, object before = null, object after = null);
        void AddGeometryCollection(IGeometryCollection newGeometries);
        void RemoveGeometries(int index, int count);
        void GeometriesChanged();
    }

    public interface IGeometryBag : IGeometry { }

    public interface IEnumGeometry
    {
        IGeometry Next();
        void Reset();
        int Count { get; }
    }

    public interface ISpatialIndex
    {
        bool AllowIndexing { get; set; }
        void Invalidate();
    }

    public interface ITopologicalOperator
    {
        IGeometry Boundary { get; }
        bool IsKnownSimple { get; }
        bool IsSimple { get; }
        IGeometry Buffer(double distance);
        IGeometry ConvexHull();
        IGeometry Difference(IGeometry other);
        IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
        IGeometry SymmetricDifference(IGeometry other);
        IGeometry Union(IGeometry other);
        void ConstructUnion(IEnumGeometry geometries);
        void Clip(IEnvelope clipperEnvelope);
        void QueryClipped(IEnvelope clipperEnvelope, IGeometry clippedGeometry);
        void Cut(IPolyline cutter, out IGeometry leftGeom, out IGeometry rightGeom);
        void Simplify();
    }

    public interface ITopologicalOperator2 : ITopologicalOperator
    {
        bool IsKnownSimple_2 { set; }
        new bool IsKnownSimple { get; set; }
    }

    public enum esriNonSimpleReasonEnum
    {
        esriNonSimpleOK = 0, esriNonSimpleRingOrientation = 1, esriNonSimpleSegmentOrientation = 2, esriNonSimpleShortSegments = 3,
        esriNonSimpleSelfIntersections = 4, esriNonSimpleUnclosedRing = 5, esriNonSimpleEmptyPart = 6, esriNonSimpleMismatchedAttributes = 7,
        esriNonSimpleDiscontinuousParts = 8, esriNonSimpleEmptyZValues = 9, esriNonSimpleDuplicateVertex = 10
    }

    public interface ITopologicalOperator3 : ITopologicalOperator2
    {
        new bool IsKnownSimple { get; set; }
        bool get_IsSimpleEx(out esriNonSimpleReasonEnum reason);
    }

    /// <summary>
    /// ITopologicalOperator4 is empty in this stub; the ArcGIS interface declares further members
    /// of its own.
    /// </summary>
    public interface ITopologicalOperator4 : ITopologicalOperator3 { }

    /// <summary>
    /// IRelationalOperator2 adds no members here; the ArcGIS interface adds methods such as IsNear.
    /// </summary>
    public interface IRelationalOperator2 : IRelationalOperator { }

    public interface IZAware { bool ZAware { get; set; } }

    public interface IPolycurveGeodetic { double get_LengthGeodetic(esriGeodeticType geodeticType, ILinearUnit linearUnit); }

    /// <summary>
    /// Only three units are defined in this stub; the ArcGIS enum also lists feet, miles,
    /// kilometres and other units.
    /// </summary>
    public enum esriUnits { esriUnknownUnits = 0, esriMeters = 9, esriDecimalDegrees = 10 }

    public interface IUnitConverter { double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits); }

    public interface IRelationalOperator
    {
        bool Contains(IGeometry other);
        bool Crosses(IGeometry other);
        bool Disjoint(IGeometry other);
        bool Equals(IGeometry other);
        bool Overlaps(IGeometry other);
        bool Touches(IGeometry other);
        bool Within(IGeometry other);
        bool Relation(IGeometry other, string relationDescription);
    }

    public interface IProximityOperator
    {
        double ReturnDistance(IGeometry other);
        IPoint ReturnNearestPoint(IPoint p, esriSegmentExtension extension);
        void QueryNearestPoint(IPoint p, esriSegmentExtension extension, IPoint nearest);
    }

    public interface IHitTest
    {
        bool HitTest(IPoint queryPoint, double searchRadius, esriGeometryHitPartType geometryPart, IPoint hitPoint,
            ref double hitDistance, ref int hitPartIndex, ref int hitSegmentIndex, ref bool bRightSide);
    }

    public interface IGeometryFactory
    {
        IGeometry CreateGeometryFromEnumerator(IEnumGeometry geometries);
    }

    public interface IGeometryFactory2 : IGeometryFactory
    {
        void CreateEmptyGeometryByType(esriGeometryType geometryType, out IGeometry outGeometry);
    }

    public interface IGeometryFactory3 : IGeometryFactory2
    {
        object CreateWkbVariantFromGeometry(IGeometry inGeometry);
        void CreateGeometryFromWkbVariant(object wkb, out IGeometry outGeometry, out int numBytesRead);
    }

    public interface IUnit { string Name { get; } int FactoryCode { get; } }

    public interface IAngularUnit : IUnit { double RadiansPerUnit { get; } }
    public interface ISpheroid { string Name { get; } double SemiMajorAxis { get; } double SemiMinorAxis { get; } double Flattening { get; } }
    public interface IDatum { string Name { get; } ISpheroid Spheroid { get; } }
    public interface IPrimeMeridian { string Name { get; } double Longitude { get; } }
    public interface IProjection { string Name { get; } }

    public enum esriSRToleranceEnum { esriSRToleranceOK = 0, esriSRToleranceIsNaN = 1, esriSRToleranceIsTooSmall = 2, esriSRToleranceIsTooLarge = 3 }
    /// <summary>
    /// Only the metre is defined in this stub; the ArcGIS enum lists many more linear and angular
    /// units.
    /// </summary>
    public enum esriSRUnitType { esriSRUnit_Meter = 9001 }

    public interface ILinearUnit : IUnit
    {
        string Name { get; }
        double MetersPerUnit { get; }
        int FactoryCode { get; }
    }

    public interface IGeoTransformation
    {
        string Name { get; }
        void GetSpatialReferences(out ISpatialReference fromSpatialReference, out ISpatialReference toSpatialReference);
    }

    public interface ICoordinateFrameTransformation : IGeoTransformation
    {
        void PutSpatialReferences(ISpatialReference fromSpatialReference, ISpatialReference toSpatialReference);
        void PutParameters(double dx, double dy, double dz, double rx, double ry, double rz, double s);
        void GetParameters(out double dx, out double dy, out double dz, out double rx, out double ry, out double rz, out double s);
    }

    public interface ISpatialReference
    {
        string Name { get; }
        string Alias { get; set; }
        string Abbreviation { get; set; }
        string Remarks { get; set; }
        int FactoryCode { get; }
        void Changed();
        void GetFalseOriginAndUnits(out double falseX, out double falseY, out double xyUnits);
        void IsPrecisionEqual(ISpatialReference otherSR, out bool isPrecisionEqual);
        void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax);
        void SetDomain(double xMin, double xMax, double yMin, double yMax);
        void GetZDomain(out double outZMin, out double outZMax);
        void SetZDomain(double inZMin, double inZMax);
        void GetMDomain(out double outMMin, out double outMMax);
        void SetMDomain(double inMMin, double inMMax);
    }

    public interface ISpatialReferenceTolerance
    {
        double XYTolerance { get; set; }
        double ZTolerance { get; set; }
        double MTolerance { get; set; }
        esriSRToleranceEnum XYToleranceValid { get; }
        void SetDefaultXYTolerance();
        void SetDefaultZTolerance();
        void SetDefaultMTolerance();
    }

    public interface ISpatialReferenceResolution
    {
        double get_XYResolution(bool standardUnits);
        void set_XYResolution(bool standardUnits, double xyResolution);
        void SetDefaultXYResolution();
        void SetDefaultZResolution();
        void SetDefaultMResolution();
        void ConstructFromHorizon();
    }

    public interface IGeographicCoordinateSystem : ISpatialReference
    {
        IAngularUnit CoordinateUnit { get; }
        IDatum Datum { get; }
        IPrimeMeridian PrimeMeridian { get; }
    }

    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        IGeographicCoordinateSystem GeographicCoordinateSystem { get; }
        double FalseEasting { get; set; }
        double FalseNorthing { get; set; }
        double get_CentralMeridian(bool inDegrees);
        void set_CentralMeridian(bool inDegrees, double centralMeridian);
        ESRI.ArcGIS.IndexedProperty<bool, double> CentralMeridian { get; }
        IProjection Projection { get; }
        double ScaleFactor { get; }
        ILinearUnit CoordinateUnit { get; }
    }

    public interface IUnknownCoordinateSystem : ISpatialReference { }

    public interface ISpatialReferenceFactory
    {
        IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType);
        IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType);
        ISpatialReference CreateESRISpatialReferenceFromPRJFile(string prjFile);
        void CreateESRISpatialReference(string spatialReferenceInfo, out ISpatialReference spatialReference, out int bytesRead);
    }

    public interface ISpatialReferenceFactory2 : ISpatialReferenceFactory
    {
        ISpatialReference CreateSpatialReference(int srID);
        IUnit CreateUnit(int unitType);
    }

    /// <summary>
    /// ISpatialReferenceFactory3 declares no members of its own in this stub; the ArcGIS interface
    /// adds its own creation methods.
    /// </summary>
    public interface ISpatialReferenceFactory3 : ISpatialReferenceFactory2 { }
}
