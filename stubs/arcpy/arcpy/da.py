# Stand-in for arcpy.da (ArcGIS's data access module, part of the host engine): search, update and insert cursors over
# the classes and layers of the arcpy stand-in. Tokens: OID@, SHAPE@ (read), SHAPE@XY (written) and field names.
from shapely.geometry import Point as _Pt
from . import _selected, _resolve_path, Geometry
from ._store import FeatureClass, ExecuteError


def _field(fc, name):
    found = [n for n in fc.field_names() if n.upper() == name.upper()]
    if not found:
        raise ExecuteError("ERROR 000728: Field %s does not exist within table" % name)
    return found[0]


def _getter(fc, oid, name):
    if name.upper() == "OID@":
        return oid
    geom, attrs = fc.rows[oid]
    if name.upper() == "SHAPE@":
        return None if geom is None else Geometry(geom)
    return attrs.get(_field(fc, name))


class SearchCursor(object):
    def __init__(self, in_table, field_names):
        fc, ids = _selected(in_table)
        self._rows = [tuple(_getter(fc, oid, n) for n in field_names) for oid in ids]

    def __iter__(self):
        return iter(self._rows)


class _Writer(object):
    """A cursor that writes its class back when its with-block ends."""

    def __init__(self, in_table, field_names):
        self._fc = FeatureClass.load(_resolve_path(in_table))
        self._names = list(field_names)

    def _set(self, oid, values):
        geom, attrs = self._fc.rows.get(oid, (None, dict((n, None) for n in self._fc.field_names())))
        for n, v in zip(self._names, values):
            if n.upper() == "SHAPE@XY":
                geom = _Pt(v[0], v[1])
            else:
                attrs[_field(self._fc, n)] = v
        self._fc.rows[oid] = (geom, attrs)

    def __enter__(self):
        return self

    def __exit__(self, *exc):
        if exc[0] is None:
            self._fc.save()
        return False


class UpdateCursor(_Writer):
    def __iter__(self):
        for oid in sorted(self._fc.rows):
            self._current = oid
            yield [_getter(self._fc, oid, n) for n in self._names]

    def updateRow(self, row):
        self._set(self._current, row)


class InsertCursor(_Writer):
    def insertRow(self, row):
        oid = max(list(self._fc.rows) + [0 if self._fc.gdb else -1]) + 1
        self._set(oid, row)
        return oid
