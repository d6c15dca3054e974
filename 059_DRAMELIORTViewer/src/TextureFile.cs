/*
 * Pairs a path and a group name with a list of related Face objects.
 */
namespace DRAMELIO.RT.Viewer
{
    using System.Collections.Generic;

    public class TextureFile
    {
        public string Path;
        public string GroupName;
        public List<Face> RelatedFaceList = new List<Face>();
    }
}
