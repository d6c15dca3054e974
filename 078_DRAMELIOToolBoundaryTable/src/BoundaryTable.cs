/*
 * Holds one name and value pair as two settable strings; both start null.
 */
namespace DRAMELIO.Tool.BoundaryTable
{
    class BoundaryTable
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
