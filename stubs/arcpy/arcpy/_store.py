# Stand-in for arcpy (ArcGIS's Python library, part of the host engine): the data store under it. Same layout as the
# ESRI.ArcGIS stand-in: a file geodatabase (*.gdb) is a folder of shapefiles, a feature dataset a sub-folder; in a .gdb
# the object id is the OBJECTID column (or the record number from 1), in a shapefile folder the FID (record number
# from 0); long or non-ASCII field names are kept in the ".names" side file. Read and written with pyshp, shapes as
# shapely geometries, where clauses evaluated by SQLite.
import os
import sqlite3
import shapefile
from shapely.geometry import shape as to_shapely, mapping

GDB_OID, SHP_OID = "OBJECTID", "FID"


def norm(path):
    """The checker hands over Windows paths: backslashes become slashes."""
    return str(path).replace("\\", "/")


def in_gdb(path):
    p = norm(path).lower()
    return ".gdb/" in p + "/"


def _find(folder, name):
    """The base path (without extension) of a class in a workspace folder, searching feature dataset sub-folders."""
    for root, dirs, files in os.walk(folder):
        for f in files:
            base, ext = os.path.splitext(f)
            if ext.lower() in (".shp", ".dbf") and base.lower() == name.lower():
                return os.path.join(root, base)
    return None


def locate(path):
    """The base path of an existing feature class or table given as <workspace>/<name>, or None."""
    p = norm(path).rstrip("/")
    if p.lower().endswith(".shp") or p.lower().endswith(".dbf"):
        p = p[:-4]
    if os.path.exists(p + ".shp") or os.path.exists(p + ".dbf"):
        return p
    folder, name = os.path.split(p)
    return _find(folder, name) if os.path.isdir(folder) else None


class FeatureClass(object):
    """A feature class (or table) read into memory: fields [(name, type, length)], rows {oid: (shape, {name: value})}."""

    def __init__(self, base, gdb, shape_type, fields, prj):
        self.base, self.gdb, self.shape_type, self.fields, self.prj = base, gdb, shape_type, fields, prj
        self.rows = {}
        self.name = os.path.basename(base)
        self.oid_field = GDB_OID if gdb else SHP_OID
        self.shape_field = "SHAPE" if gdb else "Shape"

    @staticmethod
    def load(path):
        base = locate(path)
        if base is None:
            raise ExecuteError("ERROR 000732: Dataset %s does not exist or is not supported" % path)
        gdb = in_gdb(base)
        names = {}
        if os.path.exists(base + ".names"):
            with open(base + ".names", encoding="utf-8") as f:
                for line in f.read().splitlines():
                    parts = line.split("\t")
                    if len(parts) >= 2:
                        names[parts[0].upper()] = parts[1]
        encoding = "utf-8"
        if os.path.exists(base + ".cpg"):
            with open(base + ".cpg") as f:
                encoding = f.read().strip() or "utf-8"
        has_shp = os.path.exists(base + ".shp")
        reader = shapefile.Reader(base, encoding=encoding) if has_shp else shapefile.Reader(dbf=open(base + ".dbf", "rb"), encoding=encoding)
        try:
            prj = None
            if os.path.exists(base + ".prj"):
                with open(base + ".prj") as f:
                    prj = f.read()
            columns = []
            oid_column = -1
            for i, fd in enumerate(reader.fields[1:]):
                col, ftype, length, decimals = fd
                if gdb and oid_column < 0 and col.upper() == GDB_OID and ftype == "N":
                    oid_column = i
                    continue
                if ftype in ("N", "F"):
                    t = "DOUBLE" if decimals > 0 or ftype == "F" or length > 9 else ("SHORT" if length <= 4 else "LONG")
                elif ftype == "D":
                    t = "DATE"
                else:
                    t = "TEXT"
                columns.append((i, names.get(col.upper(), col), t, length))
            fc = FeatureClass(base, gdb, reader.shapeType if has_shp else None, [(n, t, l) for _, n, t, l in columns], prj)
            nxt = 1 if gdb else 0
            for k in range(len(reader)):
                rec = reader.record(k)
                geom = None
                if has_shp:
                    s = reader.shape(k)
                    if s.shapeType != shapefile.NULL and s.points:
                        geom = to_shapely(s.__geo_interface__)
                oid = int(rec[oid_column]) if oid_column >= 0 and rec[oid_column] is not None else nxt
                fc.rows[oid] = (geom, dict((n, rec[i]) for i, n, _, _ in columns))
                nxt = max(nxt, oid) + 1
            return fc
        finally:
            reader.close()

    def field_names(self):
        return [n for n, _, _ in self.fields]

    def where(self, clause, oids=None):
        """The ids of the rows (among oids, or all) that meet an SQL where clause."""
        ids = sorted(self.rows) if oids is None else sorted(oids)
        if not clause or not clause.strip():
            return ids
        con = sqlite3.connect(":memory:")
        try:
            names = self.field_names()
            cols = ['"%s"' % self.oid_field] + ['"%s"' % n for n in names if n.upper() != self.oid_field.upper()]
            con.execute("CREATE TABLE t (__oid INTEGER, %s)" % ", ".join(cols))
            con.executemany("INSERT INTO t VALUES (%s)" % ", ".join(["?"] * (len(cols) + 1)),
                            [[oid, oid] + [_sql(self.rows[oid][1].get(n)) for n in names if n.upper() != self.oid_field.upper()] for oid in ids])
            try:
                return [r[0] for r in con.execute("SELECT __oid FROM t WHERE " + clause + " ORDER BY __oid")]
            except sqlite3.Error as e:
                raise ExecuteError("ERROR 000358: Invalid expression %s (%s)" % (clause, e))
        finally:
            con.close()

    def save(self):
        """Writes the class back to its shapefile (or dBASE table) files."""
        folder = os.path.dirname(self.base)
        os.makedirs(folder, exist_ok=True)
        for ext in (".shp", ".shx", ".dbf", ".names"):
            if os.path.exists(self.base + ext):
                os.remove(self.base + ext)
        if self.shape_type is None:
            w = shapefile.Writer(dbf=open(self.base + ".dbf", "wb"), encoding="utf-8")
        else:
            w = shapefile.Writer(self.base, shapeType=self.shape_type, encoding="utf-8")
        try:
            used = set([GDB_OID]) if self.gdb else set()
            side = []
            if self.gdb:
                w.field(GDB_OID, "N", 9, 0)
            cols = []
            for n, t, l in self.fields:
                fits = len(n) <= 10 and all(ord(c) < 128 for c in n)
                col = n if fits else "".join(c for c in n if ord(c) < 128 and (c.isalnum() or c == "_"))[:6 if self.gdb else 10] or "F"
                k = 1
                while col.upper() in used:
                    col = (col[:7] if len(col) > 7 else col) + "_" + str(k)
                    k += 1
                used.add(col.upper())
                cols.append(col)
                if t == "TEXT":
                    width = max([l or 50] + [len(str(v[1].get(n)).encode("utf-8")) for v in self.rows.values() if v[1].get(n) is not None])
                    w.field(col, "C", min(254, max(1, width)))
                elif t in ("SHORT", "LONG"):
                    w.field(col, "N", 4 if t == "SHORT" else 9, 0)
                elif t == "DATE":
                    w.field(col, "D")
                else:
                    w.field(col, "N", 19, 11)
                if col != n or (self.gdb and t == "TEXT"):
                    side.append("%s\t%s\t\t%s" % (col, n, l or ""))
            for oid in sorted(self.rows):
                geom, attrs = self.rows[oid]
                values = ([oid] if self.gdb else []) + [attrs.get(n) for n, _, _ in self.fields]
                w.record(*values)
                if self.shape_type is not None:
                    if geom is None or geom.is_empty:
                        w.null()
                    else:
                        w.shape(mapping(geom))
        finally:
            w.close()
        with open(self.base + ".cpg", "w") as f:
            f.write("UTF-8")
        if self.prj:
            with open(self.base + ".prj", "w") as f:
                f.write(self.prj)
        if side:
            with open(self.base + ".names", "w", encoding="utf-8") as f:
                f.write("\n".join(side) + "\n")


def _sql(v):
    return v if v is None or isinstance(v, (int, float, str)) else str(v)


class ExecuteError(Exception):
    """arcpy.ExecuteError: a tool failed."""
