/*
 * Each call to NewFolder, NewGdb or Workbook makes a new temporary folder, so tests never share
 * output. A test usually gets a .gdb folder from NewGdb, fills it with Layer and Line, points a
 * DataSource at it and pairs it with a Rule for a check record. Workbook writes the definition
 * sheets the checks read.
 */
using System;
using System.IO;
using System.Linq;
using DRAMELIO.Check;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NPOI.XSSF.UserModel;

// Data the rule tests write: geodatabase folders of shapefiles (the engine stand-in's *.gdb), definition workbooks,
// and the data source / rule a check record names.
static class RuleData
{
    public static readonly GeometryFactory Geo = new GeometryFactory();

    /// <summary>CGCS2000, 3-degree Gauss-Kruger zone with the given central meridian.</summary>
    public static string GkPrj(int centralMeridian, string name = null, double falseEasting = 500000) =>
        "PROJCS[\"" + (name ?? "CGCS2000_3_Degree_GK_CM_" + centralMeridian + "E") + "\",GEOGCS[\"GCS_China_Geodetic_Coordinate_System_2000\"," +
        "DATUM[\"D_China_2000\",SPHEROID[\"CGCS2000\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]," +
        "PROJECTION[\"Gauss_Kruger\"],PARAMETER[\"False_Easting\"," + falseEasting + "],PARAMETER[\"False_Northing\",0.0]," +
        "PARAMETER[\"Central_Meridian\"," + centralMeridian + ".0],PARAMETER[\"Scale_Factor\",1.0],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";

    public const string GeographicPrj = "GEOGCS[\"GCS_China_Geodetic_Coordinate_System_2000\",DATUM[\"D_China_2000\",SPHEROID[\"CGCS2000\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";

    public static string NewFolder()
    {
        // The "N" format is 32 hex digits without hyphens, so every call yields a distinct folder
        // name.
        var dir = Path.Combine(Path.GetTempPath(), "checkrules_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string NewGdb(string name = "data")
    {
        // The .gdb folder sits inside its own new folder, so two calls with the same name never
        // collide.
        var dir = Path.Combine(NewFolder(), name + ".gdb");
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Writes one layer (a shapefile) of geometries with text attributes given as name=value pairs.</summary>
    public static void Layer(string folder, string name, params (Geometry shape, string attrs)[] features)
    {
        Directory.CreateDirectory(folder);
        var list = features.Select(f =>
        {
            var table = new AttributesTable();
            // Null attrs falls back to a single ID=1 field. "NAME=road;CODE=7" yields the text
            // fields NAME="road" and CODE="7". Text after a second '=' is dropped, and a pair
            // without '=' throws.
            foreach (var pair in (f.attrs ?? "ID=1").Split(';'))
                table.Add(pair.Split('=')[0], pair.Split('=')[1]);
            return (IFeature)new Feature(f.shape, table);
        }).ToList();
        // Every layer gets the zone-117 projection, whatever its coordinates.
        Shapefile.WriteAllFeatures(list, Path.Combine(folder, name + ".shp"), projection: GkPrj(117));
    }

    public static LineString Line(double x0, double y0, double x1, double y1) =>
        Geo.CreateLineString(new[] { new Coordinate(x0, y0), new Coordinate(x1, y1) });

    /// <summary>Writes a workbook; each sheet is a name followed by rows of cells, the first row the header.</summary>
    public static string Workbook(params (string sheet, string[][] rows)[] sheets)
    {
        var path = Path.Combine(NewFolder(), "define.xlsx");
        var book = new XSSFWorkbook();
        foreach (var (sheetName, rows) in sheets)
        {
            var sheet = book.CreateSheet(sheetName);
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                // Every cell is written as a string, numbers included, so readers see text cells.
                for (int c = 0; c < rows[r].Length; c++) row.CreateCell(c).SetCellValue(rows[r][c]);
            }
        }
        using (var stream = File.Create(path)) book.Write(stream);
        return path;
    }

    public static string[] Cells(params string[] cells) => cells;

    /// <summary>The data source a record names: a path and its format.</summary>
    public class DataSource : ICheckDataSource
    {
        /// <summary>
        /// Name drops the extension, so a path ending in "data.gdb" gives the name "data".
        /// </summary>
        public DataSource(string path, string format = "GDB") { FullPath = path; Format = format; Name = Path.GetFileNameWithoutExtension(path); }
        /// <summary>
        /// Id is new for each instance, so two sources built on the same path still differ by Id.
        /// </summary>
        public string Id { get; } = Guid.NewGuid().ToString("N");
        public enumCheckDataSourceType Type => enumCheckDataSourceType.ENSE_CHECK_DSTYPE_WORKSPACE;
        public string Format { get; }
        public string Name { get; }
        public string FullPath { get; }
    }

    /// <summary>The rule a record names.</summary>
    public class Rule : ICheckRule
    {
        /// <summary>
        /// Each Rule instance likewise gets its own Id, while Name is always "rule".
        /// </summary>
        public string Id { get; } = Guid.NewGuid().ToString("N");
        public string Name => "rule";
        public string OperatorId => "";
        public enumFaultType FaultType => default(enumFaultType);
        public ICheckParameterCollection ParameterCollection => null;
    }
}
