# Stand-in for arcpy.da (ArcGIS's data access module, part of the host engine): search, update and insert cursors over
# the classes of the arcpy stand-in. Tokens: OID@, SHAPE@, SHAPE@XY and field names.
from shapely.geometry import Point as _Pt
from . import _selected, _resolve_path, Geometry, _shape
from ._store import FeatureClass, ExecuteError


def _getter(fc, oid, name):
    t = name.upper()
    if t == "OID@" or t == fc.oid_field.upper():
        return oid
    geom, attrs = fc.rows[oid]
    if t == "SHAPE@":
        return None if geom is None else Geometry(geom)
    if t == "SHAPE@XY":
        return None if geom is None else (geom.centroid.x, geom.centroid.y)
    for n in attrs:
        if n.upper() == t:
            return attrs[n]
    raise ExecuteError("ERROR 000728: Field %s does not exist within table" % name)


class SearchCursor(object):
    def __init__(self, in_table, field_names, where_clause=None, *args, **kwargs):
        fc, ids = _selected(in_table)
        self._rows = [tuple(_getter(fc, oid, n) for n in field_names) for oid in fc.where(where_clause, ids)]

    def __iter__(self):
        return iter(self._rows)

    def __enter__(self):
        return self

    def __exit__(self, *exc):
        return False


class _Writer(object):
    """A cursor that writes its class back when it ends (with-block, or del)."""

    def __init__(self, in_table, field_names):
        self._fc = FeatureClass.load(_resolve_path(in_table))
        self._names = list(field_names)
        self._done = False

    def _set(self, oid, values):
        geom, attrs = self._fc.rows.get(oid, (None, dict((n, None) for n in self._fc.field_names())))
        for n, v in zip(self._names, values):
            t = n.upper()
            if t in ("OID@", self._fc.oid_field.upper()):
                continue
            if t == "SHAPE@":
                geom = None if v is None else _shape(v)
            elif t == "SHAPE@XY":
                geom = _Pt(v[0], v[1])
            else:
                field = [f for f in self._fc.field_names() if f.upper() == t]
                if not field:
                    raise ExecuteError("ERROR 000728: Field %s does not exist within table" % n)
                attrs[field[0]] = v
        self._fc.rows[oid] = (geom, attrs)

    def _close(self):
        if not self._done:
            self._done = True
            self._fc.save()

    def __enter__(self):
        return self

    def __exit__(self, *exc):
        self._close()
        return False

    def __del__(self):
        self._close()


class UpdateCursor(_Writer):
    def __init__(self, in_table, field_names, where_clause=None, *args, **kwargs):
        _Writer.__init__(self, in_table, field_names)
        self._ids = self._fc.where(where_clause)
        self._current = None

    def __iter__(self):
        for oid in self._ids:
            self._current = oid
            yield [_getter(self._fc, oid, n) for n in self._names]

    def updateRow(self, row):
        self._set(self._current, row)

    def deleteRow(self):
        del self._fc.rows[self._current]


class InsertCursor(_Writer):
    def insertRow(self, row):
        oid = max(list(self._fc.rows) + [0 if self._fc.gdb else -1]) + 1
        self._set(oid, row)
        return oid
