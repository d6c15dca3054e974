# Stand-in for arcpy (ArcGIS's Python library, part of the host engine), with only what the checker's GP scripts call:
# feature layers (a class seen through a where clause, with a selection), selection by attribute and by location,
# copying, creating feature classes, adding fields, Describe, ListFields and the data access cursors (arcpy.da). Data
# in the same layout as the ESRI.ArcGIS stand-in (see _store.py); geometry relations hand on to shapely.
import os
import warnings
from shapely.strtree import STRtree
from . import _store
from ._store import ExecuteError, FeatureClass, norm


class _Env(object):
    overwriteOutput = False


env = _Env()


class Layer(object):
    """A feature layer (or table view): a class seen through a where clause, with its selection (None: no selection)."""

    def __init__(self, path, where):
        self.path, self.where = path, where
        self.selection = None

    def data(self):
        fc = FeatureClass.load(self.path)
        return fc, fc.where(self.where)


def _resolve(x):
    """A layer or a class path, as (feature class, ids it holds, the layer or None)."""
    if isinstance(x, Layer):
        fc, ids = x.data()
        return fc, ids, x
    fc = FeatureClass.load(norm(x))
    return fc, sorted(fc.rows), None


def _selected(x):
    """The class and the ids a tool works on: a layer's selection when it has one, else all it holds."""
    fc, ids, lyr = _resolve(x)
    if lyr is not None and lyr.selection is not None:
        ids = [i for i in ids if i in lyr.selection]
    return fc, ids


def _resolve_path(x):
    return x.path if isinstance(x, Layer) else norm(x)


# region tools
def MakeFeatureLayer_management(in_features, out_layer, where_clause=None):
    lyr = Layer(norm(in_features), where_clause or None)
    lyr.data()
    return lyr


MakeTableView_management = MakeFeatureLayer_management


def _apply(lyr, found, selection_type):
    if selection_type == "REMOVE_FROM_SELECTION":
        lyr.selection = set(lyr.selection or []) - found
    elif selection_type == "NEW_SELECTION":
        lyr.selection = found
    else:
        raise ExecuteError("ERROR 000800: The value is not a member of the selection types: %s" % selection_type)
    return lyr


def SelectLayerByAttribute_management(in_layer_or_view, selection_type="NEW_SELECTION", where_clause=None):
    fc, ids, lyr = _resolve(in_layer_or_view)
    return _apply(lyr, set(fc.where(where_clause, ids)), selection_type)


def _distance(d):
    """A search distance: a number or text such as "5 Meters"; None when not given."""
    if d is None or str(d).strip() == "":
        return None
    return float(str(d).split()[0])


def _lines(g):
    return g.boundary if g.geom_type in ("Polygon", "MultiPolygon") else g


def _relation(overlap_type, d):
    """The test of an input feature a against a selecting feature b."""
    t = overlap_type.upper()
    if t == "INTERSECT":
        return lambda a, b: a.distance(b) <= d if d and d > 0 else a.intersects(b)
    if t == "WITHIN_A_DISTANCE":
        if d is not None and d < 0:
            # A negative distance shrinks the selecting areas.
            return lambda a, b: a.intersects(b.buffer(d))
        return lambda a, b: a.distance(b) <= (d or 0)
    if t == "CONTAINS":
        return lambda a, b: a.covers(b)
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
    if t == "CROSSED_BY_THE_OUTLINE_OF":
        return lambda a, b: _lines(a).crosses(_lines(b))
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
    if invert_spatial_relationship == "INVERT":
        found = set(ids) - found
    return _apply(lyr, found, selection_type)


def _output(out_path):
    """The base path of an output class; an existing one is replaced when env.overwriteOutput allows."""
    p = norm(out_path)
    base = _store.locate(p)
    if base:
        if not env.overwriteOutput:
            raise ExecuteError("ERROR 000258: Output %s already exists" % out_path)
        for ext in (".shp", ".shx", ".dbf", ".prj", ".cpg", ".names"):
            if os.path.exists(base + ext):
                os.remove(base + ext)
    return p


def CopyFeatures_management(in_features, out_feature_class):
    fc, ids = _selected(in_features)
    base = _output(out_feature_class)
    out = FeatureClass(base, _store.in_gdb(base), fc.shape_type, list(fc.fields), fc.prj)
    for k, oid in enumerate(ids):
        out.rows[k + (1 if out.gdb else 0)] = (fc.rows[oid][0], dict(fc.rows[oid][1]))
    out.save()
    return base


CopyRows_management = CopyFeatures_management

_shape_types = {"POINT": 1, "POLYLINE": 3, "POLYGON": 5}


def CreateFeatureclass_management(out_path, out_name, geometry_type="POLYGON", spatial_reference=None):
    base = _output(os.path.join(norm(out_path), out_name))
    FeatureClass(base, _store.in_gdb(base), _shape_types[geometry_type.upper()], [], spatial_reference.exportToString() if spatial_reference else None).save()
    return base


_field_types = {"TEXT": "TEXT", "SHORT": "SHORT", "LONG": "LONG", "DOUBLE": "DOUBLE", "DATE": "DATE"}


def AddField_management(in_table, field_name, field_type):
    fc = FeatureClass.load(_resolve_path(in_table))
    if field_name.upper() in (n.upper() for n in fc.field_names()):
        raise ExecuteError("ERROR 000012: %s already exists" % field_name)
    fc.fields.append((field_name, _field_types[field_type.upper()], 50 if field_type.upper() == "TEXT" else 0))
    fc.save()
# endregion


# region describe and geometry
class SpatialReference(object):
    def __init__(self, wkt):
        self._wkt = wkt

    def exportToString(self):
        return self._wkt


class Field(object):
    def __init__(self, name):
        self.name = name


def ListFields(dataset):
    return [Field(n) for n, _, _ in FeatureClass.load(_resolve_path(dataset)).fields]


class _Description(object):
    pass


def Describe(value):
    fc = FeatureClass.load(_resolve_path(value))
    d = _Description()
    d.shapeType = {1: "Point", 3: "Polyline", 5: "Polygon"}.get(fc.shape_type % 10 if fc.shape_type else None, "")
    d.spatialReference = SpatialReference(fc.prj)
    return d


class Point(object):
    def __init__(self, X, Y):
        self.X, self.Y = X, Y


class Geometry(object):
    """A geometry (arcpy's Geometry) over a shapely shape: iterating it gives its parts, each a list of Points."""

    def __init__(self, g):
        self._g = g

    def _parts(self, g):
        if g.geom_type == "Point":
            return [[g.coords[0]]]
        if g.geom_type == "LineString":
            return [list(g.coords)]
        if g.geom_type == "Polygon":
            return [list(r.coords) for r in [g.exterior] + list(g.interiors)]
        return [c for p in g.geoms for c in self._parts(p)]

    def __iter__(self):
        return iter([Point(*c[:2]) for c in part] for part in self._parts(self._g))
# endregion

from . import da  # noqa: E402
