// Stand-in for the OGR C# bindings: a layer's field list.
using System.Collections.Generic;

namespace OSGeo.OGR
{
    public class FeatureDefn
    {
        internal readonly List<FieldDefn> Fields = new List<FieldDefn>();

        public int GetFieldCount() { return Fields.Count; }

        public FieldDefn GetFieldDefn(int index) { return Fields[index]; }

        internal int IndexOf(string name) { return Fields.FindIndex(f => f.GetName() == name); }
    }
}
