/*
 * Writes the shapefile data the tests read. NewGdb makes a fresh folder named data.gdb inside a
 * unique temp directory, and Layer writes one shapefile into a given folder. Box and Line build
 * the NetTopologySuite geometries used as rows. Callers delete the parent of the returned folder
 * to remove everything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

// Data the tests write: a *.gdb is, for the engine stand-in, a folder of shapefiles.
static class TestData
{
    /// <summary>
    /// One default factory shared by Box and Line.
    /// </summary>
    static readonly GeometryFactory F = new GeometryFactory();

    public static string NewGdb()
    {
        // A GUID folder per call keeps runs apart. Nesting data.gdb one level down lets callers
        // delete its parent whole.
        var dir = Path.Combine(Path.GetTempPath(), "checklib_" + Guid.NewGuid().ToString("N"), "data.gdb");
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Writes one layer; each row is a geometry followed by the values of the text fields.</summary>
    public static void Layer(string folder, string name, ShapeType type, string[] fields, params object[][] rows)
    {
        // Each field is written as a 20-character text field.
        var options = new ShapefileWriterOptions(type, fields.Select(f => (DbfField)new DbfCharacterField(f, 20)).ToArray());
        using (var writer = Shapefile.OpenWrite(Path.Combine(folder, name + ".shp"), options))
            foreach (var row in rows)
            {
                var attributes = new AttributesTable();
                // row[0] is the geometry, so field i takes row[i + 1], and a row shorter than
                // fields.Length + 1 throws. With no rows the file is written with its fields but
                // no features.
                for (int i = 0; i < fields.Length; i++) attributes.Add(fields[i], row[i + 1]);
                writer.Write(new Feature((Geometry)row[0], attributes));
            }
    }

    public static Polygon Box(double x0, double y0, double x1, double y1)
    {
        // The ring runs from (x0,y0) up to (x0,y1), across, and back down. That is clockwise when
        // x1 > x0 and y1 > y0, the outer-ring direction shapefiles use; the first point is
        // repeated to close it.
        return F.CreatePolygon(new[] { new Coordinate(x0, y0), new Coordinate(x0, y1), new Coordinate(x1, y1), new Coordinate(x1, y0), new Coordinate(x0, y0) });
    }

    public static LineString Line(params double[] xy)
    {
        var c = new List<Coordinate>();
        // Reads xy as x,y pairs, so Line(0, 0, 1, 1) gives (0,0)-(1,1); an odd count throws on the
        // last xy[i + 1].
        for (int i = 0; i < xy.Length; i += 2) c.Add(new Coordinate(xy[i], xy[i + 1]));
        return F.CreateLineString(c.ToArray());
    }
}
