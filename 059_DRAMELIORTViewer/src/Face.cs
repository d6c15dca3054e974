/*
 * Stores a face as three lists of integers and the name of its group.
 */
namespace DRAMELIO.RT.Viewer
{
    using System.Collections.Generic;

    public class Face
    {
        public List<int> V = new List<int>();
       
        public List<int> T = new List<int>();
       
        public List<int> N = new List<int>();

        public string GroupName;
    }
}
