// Stand-in for the OGR C# bindings: a data source (a folder of shapefile layers); disposing it writes new layers.
using System;
using System.Collections.Generic;
using System.IO;
using OSGeo.OSR;

namespace OSGeo.OGR
{
    public class DataSource : IDisposable
    {
        private readonly string folder;
        private readonly string singleName;
        private readonly List<Layer> layers = new List<Layer>();

        internal DataSource(string folder, string singleName)
        {
            this.folder = folder;
            this.singleName = singleName;
        }

        internal static DataSource Read(IEnumerable<string> shpFiles)
        {
            var ds = new DataSource(null, null);
            foreach (var shp in shpFiles) ds.layers.Add(Layer.Read(shp));
            return ds;
        }

        /// <summary>Each layer becomes &lt;folder&gt;\&lt;name&gt;.shp (a data source made for one .shp takes that file's name).</summary>
        public Layer CreateLayer(string name, SpatialReference srs, wkbGeometryType type, string[] options)
        {
            var layer = new Layer(Path.Combine(folder, (layers.Count == 0 && singleName != null ? singleName : name) + ".shp"), srs, type, true);
            layers.Add(layer);
            return layer;
        }

        public Layer GetLayerByIndex(int index)
        {
            return index >= 0 && index < layers.Count ? layers[index] : null;
        }

        public void Dispose()
        {
            foreach (var layer in layers) layer.Dispose();
        }
    }
}
