// Stand-in for the OGR C# bindings: the "ESRI Shapefile" driver (a data source is a folder of shapefiles, or one .shp).
using System.IO;

namespace OSGeo.OGR
{
    public class Driver
    {
        internal const string ShapefileDriverName = "ESRI Shapefile";

        /// <summary>A path ending in .shp becomes that one file's folder; otherwise the path is the folder.</summary>
        public DataSource CreateDataSource(string path, string[] options)
        {
            try
            {
                string folder = path.EndsWith(".shp", System.StringComparison.OrdinalIgnoreCase) ? Path.GetDirectoryName(Path.GetFullPath(path)) : path;
                Directory.CreateDirectory(folder);
                return new DataSource(folder, path.EndsWith(".shp", System.StringComparison.OrdinalIgnoreCase) ? Path.GetFileNameWithoutExtension(path) : null);
            }
            catch (IOException) { return null; }
            catch (System.UnauthorizedAccessException) { return null; }
        }

        /// <summary>Opens a .shp file or a folder of them; null when there is none.</summary>
        public DataSource Open(string path, int update)
        {
            if (File.Exists(path)) return DataSource.Read(new[] { path });
            if (Directory.Exists(path)) return DataSource.Read(Directory.GetFiles(path, "*.shp"));
            return null;
        }
    }
}
