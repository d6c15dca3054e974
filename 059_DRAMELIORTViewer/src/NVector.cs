/*
 * Holds three double components, NX, NY and NZ, tagged with a group name.
 */
namespace DRAMELIO.RT.Viewer
{
    public class NVector
    {
        public double NX;
        public double NY;
        public double NZ;
        public string GroupName;
    }
}
