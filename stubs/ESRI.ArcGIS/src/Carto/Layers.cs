// Stand-in for ArcGIS Engine (not available here): feature layers with selections and definition queries, and
// select-by-layer; spatial tests hand on to NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Carto
{
    public enum esriSelectionResultEnum { esriSelectionResultNew = 0, esriSelectionResultAdd = 1, esriSelectionResultSubtract = 2 }

    public enum esriLayerSelectionMethod
    {
        esriLayerSelectIntersect = 0, esriLayerSelectWithinADistance = 1, esriLayerSelectCompletelyContains = 2, esriLayerSelectContains = 3,
        esriLayerSelectCompletelyWithin = 4, esriLayerSelectContainedBy = 5, esriLayerSelectHaveTheirCenterIn = 6, esriLayerSelectBoundaryTouches = 7,
        esriLayerSelectShareASegment = 8, esriLayerSelectAreCrossedByTheOutlineOf = 9, esriLayerSelectAreIdenticalTo = 10,
        esriLayerSelectCrossedByOutline = esriLayerSelectAreCrossedByTheOutlineOf, esriLayerSelectCrossedByTheOutline = esriLayerSelectAreCrossedByTheOutlineOf,
        // Other spellings the code uses.
        INTERSECT = esriLayerSelectIntersect, CONTAINS = esriLayerSelectContains, COMPLETELY_CONTAINS = esriLayerSelectCompletelyContains,
        COMPLETELY_CONTAINED_BY = esriLayerSelectCompletelyWithin, ARE_IDENTICAL = esriLayerSelectAreIdenticalTo, SHARE_A_LINE_SEGMENT_WITH = esriLayerSelectShareASegment,
        esriLayerSelectionMethodIntersect = esriLayerSelectIntersect, esriLayerSelectionMethodNew = esriLayerSelectIntersect,
        esriLayerSelectionMethodNewSet = esriLayerSelectIntersect, esriLayerSelectionMethodNewSelection = esriLayerSelectIntersect,
        esriLayerSelectionMethodAdaptive = esriLayerSelectIntersect, esriLayerSelectionMethodIdentical = esriLayerSelectAreIdenticalTo,
        esriLayerSelectionMethodBoundary = esriLayerSelectBoundaryTouches, esriLayerSelectionMethodBoundaryTouches = esriLayerSelectBoundaryTouches,
        esriLayerSelectionMethodTouches = esriLayerSelectBoundaryTouches, esriLayerSelectionMethodWithin = esriLayerSelectContainedBy
    }

    public interface ILayer
    {
        string Name { get; set; }
        bool Visible { get; set; }
        bool Valid { get; }
        IEnvelope AreaOfInterest { get; }
        ISpatialReference SpatialReference { set; }
    }

    public interface ICompositeLayer
    {
        int Count { get; }
        ILayer get_Layer(int index);
        ESRI.ArcGIS.IndexedProperty<ILayer> Layer { get; }
    }

    public interface IGroupLayer : ILayer
    {
        void Add(ILayer layer);
        void Delete(ILayer layer);
        void Clear();
    }

    public class GroupLayer : IGroupLayer, ICompositeLayer
    {
        private readonly List<ILayer> _layers = new List<ILayer>();
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Valid { get { return true; } }
        public IEnvelope AreaOfInterest
        {
            get
            {
                var env = new EnvelopeClass();
                foreach (var l in _layers) { var e = l.AreaOfInterest; if (e != null && !e.IsEmpty) env.Union(e); }
                return env;
            }
        }
        /// <summary>
        /// Setting SpatialReference does nothing in this stub, here and on FeatureLayer, so a layer
        /// keeps its data's coordinates, whereas in ArcGIS it sets the spatial reference the layer
        /// is drawn in.
        /// </summary>
        public ISpatialReference SpatialReference { set { } }
        public void Add(ILayer layer) { _layers.Add(layer); }
        public void Delete(ILayer layer) { _layers.Remove(layer); }
        public void Clear() { _layers.Clear(); }
        public int Count { get { return _layers.Count; } }
        public ILayer get_Layer(int index) { return _layers[index]; }
        public ESRI.ArcGIS.IndexedProperty<ILayer> Layer { get { return new ESRI.ArcGIS.IndexedProperty<ILayer>(get_Layer); } }
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        bool Selectable { get; set; }
        IFeatureCursor Search(IQueryFilter queryFilter, bool recycling);
    }

    public interface IFeatureSelection
    {
        ISelectionSet SelectionSet { get; set; }
        void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne);
        void Clear();
        void Add(IFeature feature);
        void SelectionChanged();
        double BufferDistance { get; set; }
        esriSelectionResultEnum CombinationMethod { get; set; }
    }

    public interface IFeatureLayerDefinition
    {
        string DefinitionExpression { get; set; }
        ISelectionSet DefinitionSelectionSet { get; }
        IFeatureLayer CreateSelectionLayer(string layerName, bool useCurrentSelection, string joinTableNames, string expression);
    }

    public interface IQueryByLayer
    {
        IFeatureLayer FromLayer { get; set; }
        IFeatureLayer ByLayer { get; set; }
        esriLayerSelectionMethod LayerSelectionMethod { get; set; }
        bool UseSelectedFeatures { get; set; }
        esriSelectionResultEnum ResultType { get; set; }
        double BufferDistance { get; set; }
        ISelectionSet Select();
    }

    public class FeatureLayer : IFeatureLayer2, IFeatureSelection, IFeatureLayerDefinition, IGeoDataset, ITable, IDataLayer2
    {
        #region ITable (the layer's features, its definition applied)
        private ITable Table { get { return (ITable)_fc; } }
        IFields IClass.Fields { get { return Table.Fields; } }
        int IClass.FindField(string name) { return Table.FindField(name); }
        bool IClass.HasOID { get { return Table.HasOID; } }
        string IClass.OIDFieldName { get { return Table.OIDFieldName; } }
        void IClass.AddField(IField field) { Table.AddField(field); }
        void IClass.DeleteField(IField field) { Table.DeleteField(field); }
        IRow ITable.CreateRow() { return Table.CreateRow(); }
        IRow ITable.GetRow(int oid) { return Table.GetRow(oid); }
        IRowBuffer ITable.CreateRowBuffer() { return Table.CreateRowBuffer(); }
        ICursor ITable.Insert(bool useBuffering) { return Table.Insert(useBuffering); }
        ICursor ITable.Search(IQueryFilter queryFilter, bool recycling) { return (ICursor)Search(queryFilter, recycling); }
        ICursor ITable.Update(IQueryFilter queryFilter, bool recycling)
        {
            if (DefinitionIds != null || !string.IsNullOrWhiteSpace(DefinitionExpression)) throw new NotSupportedException("updating through a limited layer is not supported by this stand-in");
            return Table.Update(queryFilter, recycling);
        }
        int ITable.RowCount(IQueryFilter queryFilter) { return Query(queryFilter).Count; }
        ISelectionSet ITable.Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer)
        {
            return selOption == esriSelectionOption.esriSelectionOptionEmpty ? NewSet(new int[0]) : NewSet(Query(queryFilter));
        }
        void ITable.DeleteSearchedRows(IQueryFilter queryFilter) { foreach (var id in Query(queryFilter)) Table.GetRow(id).Delete(); }
        #endregion

        private IFeatureClass _fc;
        private ISelectionSet _selection;
        /// <summary>Ids the layer is limited to (a selection layer), or null for all features.</summary>
        internal HashSet<int> DefinitionIds;

        public string Name { get; set; }
        /// <summary>A new layer is visible, as in ArcGIS.</summary>
        public bool Visible { get; set; } = true;
        public bool Valid { get { return _fc != null; } }
        public IEnvelope AreaOfInterest { get { return _fc == null ? new EnvelopeClass() : ((IGeoDataset)_fc).Extent; } }
        public ISpatialReference SpatialReference { get { return _fc == null ? null : ((IGeoDataset)_fc).SpatialReference; } set { } }
        public IEnvelope Extent { get { return AreaOfInterest; } }
        public bool Selectable { get; set; }
        public esriGeometryType ShapeType { get { return _fc == null ? esriGeometryType.esriGeometryNull : _fc.ShapeType; } }
        private ESRI.ArcGIS.esriSystem.IName _dataSource;
        /// <summary>Name of the layer's data: set explicitly, else the feature class's name.</summary>
        public ESRI.ArcGIS.esriSystem.IName DataSourceName { get { return _dataSource ?? (_fc == null ? null : ((IDataset)_fc).FullName); } set { _dataSource = value; } }
        public string DefinitionExpression { get; set; }
        public double BufferDistance { get; set; }
        public esriSelectionResultEnum CombinationMethod { get; set; }

        public IFeatureClass FeatureClass
        {
            get { return _fc; }
            set { _fc = value; _selection = null; if (Name == null && value != null) Name = ((IDataset)value).Name; }
        }

        /// <summary>Ids of the features the layer shows (its definition applied) that match the filter.</summary>
        internal List<int> Query(IQueryFilter filter)
        {
            if (_fc == null) throw new InvalidOperationException("the layer has no feature class");
            var ids = _fc.Select(filter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
            var list = new List<int>();
            var e = ids.IDs;
            for (int id = e.Next(); id != -1; id = e.Next()) list.Add(id);
            if (DefinitionIds != null) list = list.Where(DefinitionIds.Contains).ToList();
            if (!string.IsNullOrWhiteSpace(DefinitionExpression))
            {
                var def = _fc.Select(new QueryFilterClass { WhereClause = DefinitionExpression }, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
                var allowed = new HashSet<int>(); var de = def.IDs;
                for (int id = de.Next(); id != -1; id = de.Next()) allowed.Add(id);
                list = list.Where(allowed.Contains).ToList();
            }
            return list;
        }

        internal ISelectionSet NewSet(IEnumerable<int> ids)
        {
            var set = _fc.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
            foreach (var id in ids) set.Add(id);
            return set;
        }

        public IFeatureCursor Search(IQueryFilter queryFilter, bool recycling)
        {
            var allowed = new HashSet<int>(Query(null));
            var ids = Query(queryFilter);
            ICursor c;
            NewSet(ids.Where(allowed.Contains)).Search(null, recycling, out c);
            return (IFeatureCursor)c;
        }

        public ISelectionSet SelectionSet
        {
            get { return _selection ?? (_selection = _fc == null ? null : NewSet(new int[0])); }
            set { _selection = value; }
        }

        public void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne)
        {
            var found = Query(filter);
            if (justOne) found = found.Take(1).ToList();
            SelectionSet = Combine(SelectionSet, found, method, this);
        }

        internal static ISelectionSet Combine(ISelectionSet current, IEnumerable<int> found, esriSelectionResultEnum method, FeatureLayer layer)
        {
            var now = new SortedSet<int>();
            if (current != null) { var e = current.IDs; for (int id = e.Next(); id != -1; id = e.Next()) now.Add(id); }
            switch (method)
            {
                case esriSelectionResultEnum.esriSelectionResultAdd: now.UnionWith(found); break;
                case esriSelectionResultEnum.esriSelectionResultSubtract: now.ExceptWith(found); break;
                default: now = new SortedSet<int>(found); break;
            }
            return layer.NewSet(now);
        }

        public void Clear() { _selection = null; }
        public void Add(IFeature feature) { SelectionSet.Add(feature.OID); }
        /// <summary>
        /// SelectionChanged is empty in this stub, so nothing is told that the selection changed,
        /// whereas in ArcGIS it fires the layer's selection-changed events.
        /// </summary>
        public void SelectionChanged() { }

        public ISelectionSet DefinitionSelectionSet { get { return NewSet(Query(null)); } }

        /// <summary>
        /// joinTableNames is ignored in this stub, whereas in ArcGIS it names the joined tables to
        /// carry into the new selection layer.
        /// </summary>
        public IFeatureLayer CreateSelectionLayer(string layerName, bool useCurrentSelection, string joinTableNames, string expression)
        {
            var ids = useCurrentSelection ? Selected() : Query(null);
            if (!string.IsNullOrWhiteSpace(expression)) ids = ids.Intersect(Query(new QueryFilterClass { WhereClause = expression })).ToList();
            return new FeatureLayerClass { FeatureClass = _fc, Name = layerName, DefinitionIds = new HashSet<int>(ids) };
        }

        internal List<int> Selected()
        {
            var list = new List<int>();
            if (_selection == null) return list;
            var e = _selection.IDs;
            for (int id = e.Next(); id != -1; id = e.Next()) list.Add(id);
            return list;
        }
    }

    /// <summary>Selects the features of FromLayer by their spatial relation to the features of ByLayer.</summary>
    public class QueryByLayerClass : IQueryByLayer
    {
        public IFeatureLayer FromLayer { get; set; }
        public IFeatureLayer ByLayer { get; set; }
        public esriLayerSelectionMethod LayerSelectionMethod { get; set; }
        public bool UseSelectedFeatures { get; set; }
        public esriSelectionResultEnum ResultType { get; set; }
        public double BufferDistance { get; set; }

        public ISelectionSet Select()
        {
            var from = (FeatureLayer)FromLayer; var by = (FeatureLayer)ByLayer;
            var byIds = UseSelectedFeatures ? by.Selected() : by.Query(null);
            var byGeoms = new List<NG.Geometry>();
            foreach (var id in byIds)
            {
                var g = by.FeatureClass.GetFeature(id).Shape as GeometryBase;
                if (g != null && !g.IsEmpty) byGeoms.Add(g.ToNts());
            }
            double d = BufferDistance > 0 ? BufferDistance : 0;
            var method = LayerSelectionMethod;
            if (d > 0 && method != esriLayerSelectionMethod.esriLayerSelectWithinADistance) byGeoms = byGeoms.Select(g => g.Buffer(d)).ToList();
            var tree = new NetTopologySuite.Index.Strtree.STRtree<NG.Geometry>();
            foreach (var g in byGeoms) { var env = new NG.Envelope(g.EnvelopeInternal); env.ExpandBy(method == esriLayerSelectionMethod.esriLayerSelectWithinADistance ? d : 0); tree.Insert(env, g); }
            tree.Build();
            var found = new List<int>();
            foreach (var id in from.Query(null))
            {
                var shape = from.FeatureClass.GetFeature(id).Shape as GeometryBase;
                if (shape == null || shape.IsEmpty) continue;
                var f = shape.ToNts();
                if (tree.Query(f.EnvelopeInternal).Any(b => Test(method, f, b, d))) found.Add(id);
            }
            return FeatureLayerClass.Combine(from.SelectionSet, found, ResultType, from);
        }

        private static NG.Geometry Outline(NG.Geometry g) { return g.Dimension == NG.Dimension.Surface ? g.Boundary : g; }

        internal static bool Test(esriLayerSelectionMethod method, NG.Geometry f, NG.Geometry b, double distance)
        {
            switch (method)
            {
                case esriLayerSelectionMethod.esriLayerSelectWithinADistance: return f.IsWithinDistance(b, distance);
                case esriLayerSelectionMethod.esriLayerSelectHaveTheirCenterIn: return b.Covers(f.Dimension == NG.Dimension.Surface ? f.InteriorPoint : f.Centroid);
                case esriLayerSelectionMethod.esriLayerSelectShareASegment: return Outline(f).Intersection(Outline(b)).Length > 0;
                case esriLayerSelectionMethod.esriLayerSelectAreCrossedByTheOutlineOf: return Outline(b).Crosses(f);
                case esriLayerSelectionMethod.esriLayerSelectAreIdenticalTo: return f.EqualsTopologically(b);
                case esriLayerSelectionMethod.esriLayerSelectContains: return f.Covers(b);
                case esriLayerSelectionMethod.esriLayerSelectCompletelyContains: return f.Contains(b) && !Outline(f).Intersects(b);
                case esriLayerSelectionMethod.esriLayerSelectContainedBy: return b.Covers(f);
                case esriLayerSelectionMethod.esriLayerSelectCompletelyWithin: return f.Within(b) && !Outline(b).Intersects(f);
                // Lines touch when they meet and their interiors do not (an end on the other line), not when they cross.
                case esriLayerSelectionMethod.esriLayerSelectBoundaryTouches: return f.Dimension == NG.Dimension.Curve && b.Dimension == NG.Dimension.Curve ? f.Touches(b) : Outline(f).Intersects(Outline(b));
                default: return f.Intersects(b);
            }
        }
    }
}

namespace ESRI.ArcGIS.Carto
{
    public class FeatureLayerClass : FeatureLayer { }
}

namespace ESRI.ArcGIS.Carto
{
    public class GroupLayerClass : GroupLayer { }
}
