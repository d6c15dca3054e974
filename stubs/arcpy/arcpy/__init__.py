# Stand-in for arcpy (ArcGIS's Python library, part of the host engine), with only what the checker's GP scripts call:
# feature layers with a where clause and a selection, selection by attribute and by location, copying, creating and
# deleting feature classes, fields, Describe and the data access cursors (arcpy.da). Data in the same layout as the
# ESRI.ArcGIS stand-in (see _store.py); geometry relations hand on to shapely.
import os
import warnings
from shapely.strtree import STRtree
from shapely.geometry import Point as _Pt
from . import _store
from ._store import ExecuteError, FeatureClass, norm

__all__ = ["env", "ExecuteError"]


class _Env(object):
    workspace = None
    overwriteOutput = True


env = _Env()
_layers = {}


class Layer(object):
    """A feature layer: a feature class seen through a where clause, with its selection (None: no selection)."""

    def __init__(self, name, path, where):
        self.name, self.path, self.where = name, path, where
        self.selection = None

    def data(self):
        fc = FeatureClass.load(self.path)
        return fc, fc.where(self.where)


def _resolve(x):
    """A layer (by object or name) or a feature class path, as (feature class, ids it holds, the layer or None)."""
    if isinstance(x, Layer):
        lyr = x
    elif isinstance(x, str) and x in _layers:
        lyr = _layers[x]
    else:
        fc = FeatureClass.load(_path(x))
        return fc, sorted(fc.rows), None
    fc, ids = lyr.data()
    return fc, ids, lyr


def _path(x):
    p = norm(x)
    if not os.path.isabs(p) and env.workspace and not os.path.exists(p):
        p = os.path.join(norm(env.workspace), p)
    return p


def _selected(x):
    fc, ids, lyr = _resolve(x)
    if lyr is not None and lyr.selection is not None:
        ids = [i for i in ids if i in lyr.selection]
    return fc, ids


# region tools
def MakeFeatureLayer_management(in_features, out_layer, where_clause=None, *args):
    if isinstance(in_features, str) and in_features in _layers:
        src = _layers[in_features]
        where = " AND ".join("(%s)" % w for w in (src.where, where_clause) if w)
        path = src.path
    else:
        path, where = _path(in_features), where_clause
    lyr = Layer(out_layer, path, where or None)
    lyr.data()
    _layers[out_layer] = lyr
    return lyr


MakeTableView_management = MakeFeatureLayer_management


def _apply(lyr, found, selection_type):
    cur = set(lyr.selection or [])
    t = (selection_type or "NEW_SELECTION").upper()
    if t == "ADD_TO_SELECTION":
        lyr.selection = cur | found
    elif t == "REMOVE_FROM_SELECTION":
        lyr.selection = cur - found
    elif t == "SUBSET_SELECTION":
        lyr.selection = cur & found
    elif t == "SWITCH_SELECTION":
        lyr.selection = set(lyr.data()[1]) - cur
    elif t == "CLEAR_SELECTION":
        lyr.selection = None
    else:
        lyr.selection = found
    return lyr


def SelectLayerByAttribute_management(in_layer_or_view, selection_type="NEW_SELECTION", where_clause=None, invert_where_clause=None):
    fc, ids, lyr = _resolve(in_layer_or_view)
    found = set(fc.where(where_clause, ids))
    if invert_where_clause == "INVERT":
        found = set(ids) - found
    return _apply(lyr, found, selection_type)


def _distance(d):
    """A search distance: a number or text such as "5 Meters"; None when not given."""
    if d is None or str(d).strip() in ("", "#", "None", "empty"):
        return None
    return float(str(d).split()[0])


def _lines(g):
    return g.boundary if g.geom_type in ("Polygon", "MultiPolygon") else g


def _relation(overlap_type, d):
    t = (overlap_type or "INTERSECT").upper()
    if t == "INTERSECT":
        return lambda a, b: a.distance(b) <= d if d and d > 0 else a.intersects(b)
    if t == "WITHIN_A_DISTANCE":
        if d is not None and d < 0:
            return lambda a, b: not b.buffer(d).is_empty and a.intersects(b.buffer(d))
        return lambda a, b: a.distance(b) <= (d or 0)
    if t == "CONTAINS":
        return lambda a, b: a.covers(b)
    if t == "COMPLETELY_CONTAINS":
        return lambda a, b: a.contains(b) and not a.boundary.intersects(b)
    if t == "CONTAINS_CLEMENTINI":
        return lambda a, b: a.contains(b)
    if t == "WITHIN":
        return lambda a, b: b.covers(a)
    if t == "COMPLETELY_WITHIN":
        return lambda a, b: b.contains(a) and not b.boundary.intersects(a)
    if t == "WITHIN_CLEMENTINI":
        return lambda a, b: a.within(b)
    if t == "ARE_IDENTICAL_TO":
        return lambda a, b: a.equals(b)
    if t == "BOUNDARY_TOUCHES":
        return lambda a, b: a.touches(b)
    if t == "SHARE_A_LINE_SEGMENT_WITH":
        return lambda a, b: _lines(a).intersection(_lines(b)).length > 0
    if t == "CROSSED_BY_THE_OUTLINE_OF":
        return lambda a, b: _lines(a).crosses(_lines(b))
    if t == "HAVE_THEIR_CENTER_IN":
        return lambda a, b: b.intersects(a.centroid)
    raise ExecuteError("ERROR 000800: The value is not a member of the overlap types: %s" % overlap_type)


def SelectLayerByLocation_management(in_layer, overlap_type="INTERSECT", select_features=None, search_distance=None,
                                     selection_type="NEW_SELECTION", invert_spatial_relationship="NOT_INVERT"):
    fc, ids, lyr = _resolve(in_layer)
    if lyr is None:
        raise ExecuteError("ERROR 000368: Invalid input data: %s is not a layer" % in_layer)
    d = _distance(search_distance)
    test = _relation(overlap_type, d)
    sfc, sids = _selected(select_features)
    shapes = [sfc.rows[i][0] for i in sids if sfc.rows[i][0] is not None]
    with warnings.catch_warnings():
        warnings.simplefilter("ignore")
        tree = STRtree(shapes) if shapes else None
    found = set()
    for oid in ids:
        g = fc.rows[oid][0]
        if g is None or tree is None:
            continue
        probe = g.buffer(d) if d and d > 0 else g
        # shapely 1.8 answers geometries, shapely 2 their indices
        if any(test(g, b if hasattr(b, "geom_type") else shapes[b]) for b in tree.query(probe)):
            found.add(oid)
    if str(invert_spatial_relationship).upper() in ("INVERT", "TRUE"):
        found = set(ids) - found
    return _apply(lyr, found, selection_type)


def GetCount_management(in_rows):
    return len(_selected(in_rows)[1])


def Exists(dataset):
    return (isinstance(dataset, str) and dataset in _layers) or _store.locate(_path(dataset)) is not None or os.path.isdir(_path(dataset))


def Delete_management(in_data, *args):
    if isinstance(in_data, str) and in_data in _layers:
        del _layers[in_data]
        return
    base = _store.locate(_path(in_data))
    if base:
        for ext in _store_exts:
            if os.path.exists(base + ext):
                os.remove(base + ext)


_store_exts = (".shp", ".shx", ".dbf", ".prj", ".cpg", ".names", ".sbn", ".sbx", ".shp.xml", ".qix")


def _output(out_path):
    p = _path(out_path)
    if _store.locate(p):
        if not env.overwriteOutput:
            raise ExecuteError("ERROR 000258: Output %s already exists" % out_path)
        Delete_management(p)
    if p.lower().endswith(".shp"):
        p = p[:-4]
    return p


def CopyFeatures_management(in_features, out_feature_class, *args):
    fc, ids = _selected(in_features)
    base = _output(out_feature_class)
    out = FeatureClass(base, _store.in_gdb(base), fc.shape_type, list(fc.fields), fc.prj)
    for k, oid in enumerate(ids):
        out.rows[k + (1 if out.gdb else 0)] = (fc.rows[oid][0], dict(fc.rows[oid][1]))
    out.save()
    return base


CopyRows_management = CopyFeatures_management

_shape_types = {"POINT": 1, "MULTIPOINT": 8, "POLYLINE": 3, "POLYGON": 5}


def CreateFeatureclass_management(out_path, out_name, geometry_type="POLYGON", template=None, has_m=None, has_z=None, spatial_reference=None, *args):
    base = _output(os.path.join(_path(out_path), out_name))
    prj = spatial_reference.exportToString() if isinstance(spatial_reference, SpatialReference) else None
    fc = FeatureClass(base, _store.in_gdb(base), _shape_types[str(geometry_type).upper()], [], prj)
    if template:
        fc.fields = list(FeatureClass.load(_path(template)).fields)
    fc.save()
    return base


_field_types = {"TEXT": "TEXT", "STRING": "TEXT", "SHORT": "SHORT", "LONG": "LONG", "INTEGER": "LONG", "DOUBLE": "DOUBLE", "FLOAT": "DOUBLE", "DATE": "DATE"}


def AddField_management(in_table, field_name, field_type, field_precision=None, field_scale=None, field_length=None, *args):
    fc = FeatureClass.load(_resolve_path(in_table))
    if field_name.upper() in (n.upper() for n in fc.field_names()):
        raise ExecuteError("ERROR 000012: %s already exists" % field_name)
    fc.fields.append((field_name, _field_types[str(field_type).upper()], int(field_length) if field_length else (50 if _field_types[str(field_type).upper()] == "TEXT" else 0)))
    fc.save()


def _resolve_path(x):
    return _layers[x].path if isinstance(x, str) and x in _layers else (x.path if isinstance(x, Layer) else _path(x))
# endregion


# region describe and geometry
class SpatialReference(object):
    def __init__(self, wkt=None):
        self._wkt = wkt
        self.name = wkt.split('"')[1] if wkt and '"' in wkt else "Unknown"

    def exportToString(self):
        return self._wkt


class Field(object):
    def __init__(self, name, type_, length):
        self.name, self.aliasName, self.length = name, name, length
        self.type = {"TEXT": "String", "SHORT": "SmallInteger", "LONG": "Integer", "DOUBLE": "Double", "DATE": "Date"}[type_]


def ListFields(dataset, wild_card=None, field_type=None):
    fc = FeatureClass.load(_resolve_path(dataset))
    return [Field(n, t, l) for n, t, l in fc.fields]


class _Description(object):
    pass


def Describe(value):
    fc = FeatureClass.load(_resolve_path(value))
    d = _Description()
    d.name, d.baseName, d.catalogPath = fc.name, fc.name, fc.base
    d.dataType = "Table" if fc.shape_type is None else "FeatureClass"
    d.shapeType = {1: "Point", 8: "Multipoint", 3: "Polyline", 5: "Polygon"}.get(fc.shape_type % 10 if fc.shape_type else None, "")
    d.OIDFieldName, d.shapeFieldName = fc.oid_field, fc.shape_field
    d.spatialReference = SpatialReference(fc.prj)
    d.fields = ListFields(value)
    return d


class Point(object):
    def __init__(self, X=None, Y=None, Z=None, M=None, ID=None):
        self.X, self.Y, self.Z, self.M, self.ID = X, Y, Z, M, ID


class Array(list):
    pass


class Geometry(object):
    """A geometry (arcpy's Geometry/PointGeometry/Polyline/Polygon) over a shapely shape."""

    def __init__(self, g):
        self._g = g

    @property
    def type(self):
        return {"Point": "point", "MultiPoint": "multipoint", "LineString": "polyline", "MultiLineString": "polyline",
                "Polygon": "polygon", "MultiPolygon": "polygon"}[self._g.geom_type]

    def _parts(self):
        g = self._g
        if g.geom_type == "Point":
            return [[g.coords[0]]]
        if g.geom_type in ("LineString",):
            return [list(g.coords)]
        if g.geom_type == "Polygon":
            return [list(r.coords) for r in [g.exterior] + list(g.interiors)]
        return [c for p in g.geoms for c in Geometry(p)._parts()]

    def __iter__(self):
        return iter(Array(Point(*c[:2]) for c in part) for part in self._parts())

    def getPart(self, index=None):
        parts = [Array(Point(*c[:2]) for c in part) for part in self._parts()]
        return parts if index is None else parts[index]

    @property
    def partCount(self):
        return len(self._parts())

    @property
    def pointCount(self):
        return sum(len(p) for p in self._parts())

    @property
    def firstPoint(self):
        return Point(*self._parts()[0][0][:2])

    @property
    def lastPoint(self):
        return Point(*self._parts()[-1][-1][:2])

    @property
    def length(self):
        return self._g.length

    @property
    def area(self):
        return self._g.area

    @property
    def WKT(self):
        return self._g.wkt

    def distanceTo(self, other):
        return self._g.distance(_shape(other))

    def buffer(self, distance):
        return Geometry(self._g.buffer(distance))

    def contains(self, other):
        return self._g.contains(_shape(other))

    def within(self, other):
        return self._g.within(_shape(other))

    def touches(self, other):
        return self._g.touches(_shape(other))

    def disjoint(self, other):
        return self._g.disjoint(_shape(other))

    def equals(self, other):
        return self._g.equals(_shape(other))


def PointGeometry(point, spatial_reference=None, *args):
    return Geometry(_Pt(point.X, point.Y))


def _shape(x):
    if isinstance(x, Geometry):
        return x._g
    if isinstance(x, Point):
        return _Pt(x.X, x.Y)
    if isinstance(x, (tuple, list)):
        return _Pt(x[0], x[1])
    return x
# endregion

from . import da  # noqa: E402
