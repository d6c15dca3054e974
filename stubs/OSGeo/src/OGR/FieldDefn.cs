// Stand-in for the OGR C# bindings: an attribute field definition.
namespace OSGeo.OGR
{
    public class FieldDefn
    {
        internal FieldType Type { get; }
        internal int Width { get; private set; }
        private readonly string name;

        public FieldDefn(string name, FieldType type)
        {
            this.name = name;
            Type = type;
        }

        public void SetWidth(int width) { Width = width; }

        public string GetName() { return name; }
    }
}
