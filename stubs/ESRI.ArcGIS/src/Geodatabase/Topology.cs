// Stand-in for ArcGIS Engine (not available here): geodatabase topologies kept in memory; validation finds the
// errors of the supported rules with NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriTopologyRuleType
    { esriTRTFeatureLargerThanClusterTolerance = 1, esriTRTAreaNoOverlap = 3,
        esriTRTAreaCoveredByAreaClass = 4, esriTRTAreaCoveredByArea = 6, esriTRTAreaNoOverlapArea = 7,
        esriTRTLineCoveredByAreaBoundary = 8, esriTRTLineNoOverlap = 19, esriTRTLineNoDangles = 21, esriTRTLineCoveredByLineClass = 26, esriTRTLineNoSelfIntersect = 31,
        esriTRTLineNoIntersectOrInteriorTouch = 32, esriTRTLineNoIntersectLine = 40, esriTRTLineNoIntersectOrInteriorTouchLine = 41,
        esriTRTLineNoCrossArea = 42, esriTRTAllVertexCoveredByAreaPartsOrLineOrPointPart = 43,
        esriTRTAreaNoGaps = 2, esriTRTAreaAreaCoverEachOther = 5, esriTRTPointCoveredByAreaBoundary = 9, esriTRTPointProperlyInsideArea = 10,
        esriTRTAreaBoundaryCoveredByLine = 11, esriTRTAreaBoundaryCoveredByAreaBoundary = 12, esriTRTLineNoIntersection = 20, esriTRTLineNoPseudos = 22,
        esriTRTLineNoOverlapLine = 27, esriTRTPointCoveredByLine = 28, esriTRTPointCoveredByLineEndpoint = 29, esriTRTLineNoSelfOverlap = 30,
        esriTRTLineEndpointCoveredByPoint = 33, esriTRTAreaContainPoint = 34, esriTRTLineNoMultipart = 35, esriTRTPointCoincidePoint = 36,
        esriTRTPointDisjoint = 37, esriTRTLineInsideArea = 44, esriTRTAreaContainOnePoint = 45
    }

    public interface IRule { int OriginClassID { get; set; } }

    public interface ITopologyRule : IRule
    {
        esriTopologyRuleType TopologyRuleType { get; set; }
        string Name { get; set; }
        int DestinationClassID { get; set; }
        bool AllOriginSubtypes { get; set; }
        bool AllDestinationSubtypes { get; set; }
        int OriginSubtype { get; set; }
        int DestinationSubtype { get; set; }
    }

    public interface IEnumRule { IRule Next(); void Reset(); }

    public interface ITopologyRuleContainer
    {
        bool get_CanAddRule(IRule rule);
        void AddRule(IRule rule);
        void DeleteRule(IRule rule);
        IEnumRule Rules { get; }
    }

    public interface ITopology
    {
        void AddClass(IClass classToAdd, double weight, int xyRank, int zRank, bool eventNotificationOnValidate);
        void RemoveClass(IClass classToRemove);
        IPolygon get_DirtyArea(IPolygon location);
        IEnvelope ValidateTopology(IEnvelope areaToValidate);
        double ClusterTolerance { get; }
        IFeatureDataset FeatureDataset { get; }
    }

    public interface ITopologyContainer
    {
        double DefaultClusterTolerance { get; }
        int TopologyCount { get; }
        ITopology get_Topology(int index);
        ITopology CreateTopology(string name, double clusterTolerance, int maxGeneratedErrorCount, string configurationKeyword);
        ITopology get_TopologyByName(string name);
    }

    public interface ITopologyContainer2 : ITopologyContainer { }

    public interface ITopologyErrorFeature
    {
        esriTopologyRuleType TopologyRuleType { get; }
        int OriginClassID { get; }
        int OriginOID { get; }
        int DestinationClassID { get; }
        int DestinationOID { get; }
        bool IsException { get; }
        esriGeometryType ShapeType { get; }
    }

    public interface IEnumTopologyErrorFeature { ITopologyErrorFeature Next(); }

    public interface IErrorFeatureContainer
    {
        IEnumTopologyErrorFeature get_ErrorFeatures(ISpatialReference spatialReference, ITopologyRule topologyRule, IEnvelope extent, bool errors, bool exceptions);
    }

    public class TopologyRuleClass : ITopologyRule
    {
        public int OriginClassID { get; set; }
        public esriTopologyRuleType TopologyRuleType { get; set; }
        public string Name { get; set; }
        public int DestinationClassID { get; set; }
        public bool AllOriginSubtypes { get; set; }
        public bool AllDestinationSubtypes { get; set; }
        public int OriginSubtype { get; set; }
        public int DestinationSubtype { get; set; }
    }

    internal class EnumRuleImpl : IEnumRule
    {
        private readonly List<IRule> _rules; private int _pos;
        internal EnumRuleImpl(List<IRule> rules) { _rules = rules; }
        public IRule Next() { return _pos < _rules.Count ? _rules[_pos++] : null; }
        public void Reset() { _pos = 0; }
    }

    internal class TopologyErrorImpl : ITopologyErrorFeature, IFeature
    {
        internal IGeometry Geometry;
        public esriTopologyRuleType TopologyRuleType { get; internal set; }
        public int OriginClassID { get; internal set; }
        public int OriginOID { get; internal set; }
        public int DestinationClassID { get; internal set; }
        public int DestinationOID { get; internal set; }
        /// <summary>
        /// This is always false, so no error is ever an exception. In ArcGIS an error that a user
        /// marks as an exception reports true here.
        /// </summary>
        public bool IsException { get { return false; } }
        public esriGeometryType ShapeType { get { return Geometry.GeometryType; } }

        public IGeometry Shape { get { return Geometry; } set { Geometry = value; } }
        public IGeometry ShapeCopy { get { return ((GeometryBase)Geometry).CopyShape(); } }
        public IEnvelope Extent { get { return Geometry.Envelope; } }
        public esriFeatureType FeatureType { get { return esriFeatureType.esriFTSimple; } }
        /// <summary>
        /// The error has no class or table, its OID is -1, and reading or writing a value throws.
        /// In ArcGIS, topology errors are rows of error feature classes with object IDs and
        /// attribute fields.
        /// </summary>
        public IObjectClass Class { get { return null; } }
        public bool HasOID { get { return false; } }
        public int OID { get { return -1; } }
        public ITable Table { get { return null; } }
        public void Store() { throw new NotSupportedException("topology errors are read-only"); }
        public void Delete() { throw new NotSupportedException("topology errors are read-only"); }
        public object get_Value(int index) { throw new NotSupportedException("topology errors carry no attributes in this stand-in"); }
        public void set_Value(int index, object value) { throw new NotSupportedException("topology errors are read-only"); }
        public IndexedProperty<object> Value { get { return new IndexedProperty<object>(get_Value, set_Value); } }
        public IFields Fields { get { return new FieldsClass(); } }
    }

    internal class EnumTopologyErrorImpl : IEnumTopologyErrorFeature
    {
        private readonly List<ITopologyErrorFeature> _items; private int _pos;
        internal EnumTopologyErrorImpl(List<ITopologyErrorFeature> items) { _items = items; }
        public ITopologyErrorFeature Next() { return _pos < _items.Count ? _items[_pos++] : null; }
    }

    internal class TopologyImpl : ITopology, ITopologyRuleContainer, IErrorFeatureContainer, IGeoDataset, IDataset
    {
        private readonly FeatureDatasetImpl _ds;
        private readonly List<FeatureClassImpl> _classes = new List<FeatureClassImpl>();
        private readonly List<IRule> _rules = new List<IRule>();
        private readonly Dictionary<ITopologyRule, List<ITopologyErrorFeature>> _errors = new Dictionary<ITopologyRule, List<ITopologyErrorFeature>>();
        private bool _validated;

        internal TopologyImpl(FeatureDatasetImpl ds, string name, double tolerance) { _ds = ds; Name = name; BrowseName = name; ClusterTolerance = tolerance; }

        public double ClusterTolerance { get; private set; }
        public IFeatureDataset FeatureDataset { get { return _ds; } }
        /// <summary>
        /// The weight, xyRank, zRank and eventNotificationOnValidate arguments are ignored. In
        /// ArcGIS the ranks decide which features keep their position when validation clusters
        /// nearby vertices.
        /// </summary>
        public void AddClass(IClass classToAdd, double weight, int xyRank, int zRank, bool eventNotificationOnValidate)
        {
            var fc = classToAdd as FeatureClassImpl;
            if (fc == null || fc.Dataset != _ds) throw new COMException("only feature classes of the topology's feature dataset can be added");
            if (!_classes.Contains(fc)) _classes.Add(fc);
            _validated = false;
        }
        public void RemoveClass(IClass classToRemove) { _classes.Remove(classToRemove as FeatureClassImpl); }

        public bool get_CanAddRule(IRule rule)
        {
            var r = rule as ITopologyRule;
            if (r == null || !_classes.Any(c => c.ClassId == r.OriginClassID)) return false;
            return !TwoClassRule(r.TopologyRuleType) || _classes.Any(c => c.ClassId == r.DestinationClassID);
        }
        public void AddRule(IRule rule) { if (!get_CanAddRule(rule)) throw new COMException("the rule cannot be added to the topology"); _rules.Add(rule); _validated = false; }
        public void DeleteRule(IRule rule) { _rules.Remove(rule); }
        public IEnumRule Rules { get { return new EnumRuleImpl(_rules.ToList()); } }

        /// <summary>
        /// No dirty areas are tracked here. Before the first validation after AddClass or AddRule,
        /// the whole location is returned. After it, an empty polygon comes back even if features
        /// were edited since, because edits never clear _validated. In ArcGIS, edits create dirty
        /// areas, and this returns the part of them inside location.
        /// </summary>
        public IPolygon get_DirtyArea(IPolygon location)
        {
            if (_validated) return new PolygonClass { SpatialReference = _ds.SpatialReference };
            return (IPolygon)((GeometryBase)location).CopyShape();
        }

        /// <summary>
        /// Each rule is checked against all features of its classes, and then only errors touching
        /// the area are kept, replacing the old errors there. Feature geometry is never changed. In
        /// ArcGIS, validation also snaps vertices that lie within the cluster tolerance of each
        /// other.
        /// </summary>
        public IEnvelope ValidateTopology(IEnvelope areaToValidate)
        {
            var area = ((GeometryBase)areaToValidate).ToNts();
            foreach (ITopologyRule rule in _rules)
            {
                List<ITopologyErrorFeature> list;
                if (!_errors.TryGetValue(rule, out list)) _errors[rule] = list = new List<ITopologyErrorFeature>();
                list.RemoveAll(e => Nts.Of(((TopologyErrorImpl)e).Geometry).Intersects(area));
                list.AddRange(Validate(rule).Where(e => Nts.Of(((TopologyErrorImpl)e).Geometry).Intersects(area)));
            }
            _validated = true;
            return (IEnvelope)((GeometryBase)areaToValidate).CopyShape();
        }

        private static bool TwoClassRule(esriTopologyRuleType t) { return TopologyRules.TwoClass(t); }

        internal IEnumerable<Tuple<int, NG.Geometry>> Features(int classId)
        {
            var fc = _classes.First(c => c.ClassId == classId);
            foreach (var kv in fc.Rows)
            {
                var g = kv.Value[fc.ShapeIndex] as GeometryBase;
                if (g != null && !g.IsEmpty) yield return Tuple.Create(kv.Key, g.ToNts());
            }
        }

        private IEnumerable<ITopologyErrorFeature> Validate(ITopologyRule rule)
        {
            var origin = Features(rule.OriginClassID).ToList();
            Func<NG.Geometry, int, int, TopologyErrorImpl> error = (g, o, d) => new TopologyErrorImpl
            {
                Geometry = Nts.ToEsri(g, _ds.SpatialReference, null), TopologyRuleType = rule.TopologyRuleType,
                OriginClassID = rule.OriginClassID, OriginOID = o, DestinationClassID = rule.DestinationClassID, DestinationOID = d
            };
            var result = new List<ITopologyErrorFeature>();
            switch (rule.TopologyRuleType)
            {
                case esriTopologyRuleType.esriTRTFeatureLargerThanClusterTolerance:
                    foreach (var f in origin)
                        if (Math.Max(f.Item2.EnvelopeInternal.Width, f.Item2.EnvelopeInternal.Height) <= ClusterTolerance) result.Add(error(f.Item2, f.Item1, 0));
                    break;
                case esriTopologyRuleType.esriTRTAreaNoOverlap:
                case esriTopologyRuleType.esriTRTLineNoOverlap:
                    for (int i = 0; i < origin.Count; i++)
                        for (int j = i + 1; j < origin.Count; j++)
                        {
                            var a = origin[i].Item2; var b = origin[j].Item2;
                            if (!a.EnvelopeInternal.Intersects(b.EnvelopeInternal)) continue;
                            var x = a.Intersection(b);
                            if ((int)x.Dimension == (int)a.Dimension && !x.IsEmpty && (x.Area > 0 || x.Length > 0)) result.Add(error(x, origin[i].Item1, origin[j].Item1));
                        }
                    break;
                case esriTopologyRuleType.esriTRTLineNoDangles:
                    var ends = origin.SelectMany(f => Nts.Flatten(f.Item2).OfType<NG.LineString>().Where(l => !l.IsClosed).SelectMany(l => new[] { Tuple.Create(f.Item1, l.StartPoint), Tuple.Create(f.Item1, l.EndPoint) })).ToList();
                    foreach (var e in ends)
                    {
                        var own = origin.First(f => f.Item1 == e.Item1).Item2;
                        bool connected = Touching(own, e.Item2) || origin.Any(f => f.Item1 != e.Item1 && f.Item2.IsWithinDistance(e.Item2, ClusterTolerance));
                        if (!connected) result.Add(error(e.Item2, e.Item1, 0));
                    }
                    break;
                case esriTopologyRuleType.esriTRTLineNoSelfIntersect:
                    // One point error at each place where a line crosses or touches itself.
                    foreach (var f in origin)
                    {
                        var op = new NetTopologySuite.Operation.Valid.IsSimpleOp(f.Item2) { FindAllLocations = true };
                        if (op.IsSimple()) continue;
                        foreach (var c in op.NonSimpleLocations.Distinct()) result.Add(error(Nts.Factory.CreatePoint(c), f.Item1, 0));
                    }
                    break;
                default:
                    var dest = TwoClassRule(rule.TopologyRuleType) ? Features(rule.DestinationClassID).ToList() : origin;
                    foreach (var e in TopologyRules.Validate(rule.TopologyRuleType, origin, dest, ClusterTolerance)) result.Add(error(e.Item1, e.Item2, e.Item3));
                    break;
            }
            return result;
        }

        /// <summary>Whether an end point of a line lies on the line elsewhere than at that end (a line closing on itself).</summary>
        private static bool Touching(NG.Geometry line, NG.Point end)
        {
            return Nts.Flatten(line).OfType<NG.LineString>().Count(l => l.StartPoint.EqualsExact(end) || l.EndPoint.EqualsExact(end)) > 1;
        }

        /// <summary>
        /// The spatialReference and exceptions arguments are ignored, so errors stay in the
        /// dataset's spatial reference. Passing errors false, or a rule that has not been
        /// validated, gives an empty enumeration. In ArcGIS the errors are projected into the
        /// requested spatial reference, and exceptions are included when asked for.
        /// </summary>
        public IEnumTopologyErrorFeature get_ErrorFeatures(ISpatialReference spatialReference, ITopologyRule topologyRule, IEnvelope extent, bool errors, bool exceptions)
        {
            List<ITopologyErrorFeature> list;
            if (!errors || !_errors.TryGetValue(topologyRule, out list)) list = new List<ITopologyErrorFeature>();
            var area = ((GeometryBase)extent).ToNts();
            return new EnumTopologyErrorImpl(list.Where(e => Nts.Of(((TopologyErrorImpl)e).Geometry).Intersects(area)).ToList());
        }

        public ISpatialReference SpatialReference { get { return _ds.SpatialReference; } }
        public IEnvelope Extent { get { return _ds.Extent; } }

        public string Name { get; private set; }
        public string BrowseName { get; set; }
        public esriDatasetType Type { get { return esriDatasetType.esriDTTopology; } }
        public string Category { get { return "Topology"; } }
        public IWorkspace Workspace { get { return _ds.Workspace; } }
        public IName FullName { get { throw new NotSupportedException("topology names are not supported by this stand-in"); } }
        public IEnumDataset Subsets { get { return new EnumDatasetImpl(_classes.Cast<IDataset>()); } }
        public bool CanCopy() { return false; }
        public IDataset Copy(string copyName, IWorkspace copyWorkspace) { throw new NotSupportedException("copying a topology is not supported by this stand-in"); }
        public bool CanDelete() { return true; }
        public void Delete() { _ds.Topologies.Remove(this); }
        public bool CanRename() { return false; }
        public void Rename(string name) { throw new NotSupportedException("renaming a topology is not supported by this stand-in"); }
    }
}
