/*
 * Keeps feature classes in a dictionary keyed by string, starting empty.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
namespace DRAMELIO.Vector.IllogicalSegment
{
    public class FCDataSetCo
    {
        private Dictionary<string, IFeatureClass> _DataSets = new Dictionary<string, IFeatureClass>();
        public Dictionary<string, IFeatureClass> DataSets
        {
            get { return _DataSets; }
            // The setter replaces the whole dictionary and accepts null, unlike the initial empty
            // instance.
            set { _DataSets = value; }
        }
    }
}
