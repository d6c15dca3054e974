// Stand-in for the OGR C# bindings: attribute field types.
namespace OSGeo.OGR
{
    public enum FieldType
    {
        OFTInteger = 0,
        OFTReal = 2,
        OFTString = 4,
    }
}
