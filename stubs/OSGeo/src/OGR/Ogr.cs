// Stand-in for the OGR C# bindings (OSGeo.OGR.Ogr): only the shapefile driver exists.
namespace OSGeo.OGR
{
    public static class Ogr
    {
        public static Driver GetDriverByName(string name)
        {
            return name == Driver.ShapefileDriverName ? new Driver() : null;
        }
    }
}
