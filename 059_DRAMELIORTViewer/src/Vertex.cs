namespace DRAMELIO.RT.Viewer
{
    /// <summary>
    /// A model point, X, Y and Z, tagged with the group it was read under.
    /// </summary>
    public class Vertex
    {
        public double X;
        public double Y;
        public double Z;
        public string GroupName;
    }
}
