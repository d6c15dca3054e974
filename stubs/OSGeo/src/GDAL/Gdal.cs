// Stand-in for the GDAL C# bindings (OSGeo.GDAL.Gdal): configuration options kept in memory.
using System.Collections.Generic;

namespace OSGeo.GDAL
{
    public static class Gdal
    {
        private static readonly Dictionary<string, string> options = new Dictionary<string, string>();

        public static void SetConfigOption(string key, string value)
        {
            lock (options) options[key] = value;
        }

        internal static string GetConfigOption(string key, string defaultValue)
        {
            lock (options) return options.TryGetValue(key, out var v) ? v : defaultValue;
        }
    }
}
