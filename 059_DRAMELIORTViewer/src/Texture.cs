/*
 * Holds a U and V pair of doubles tagged with a group name.
 */
namespace DRAMELIO.RT.Viewer
{
    public class Texture
    {
        public double U;
        public double V;
        public string GroupName;
    }
}
