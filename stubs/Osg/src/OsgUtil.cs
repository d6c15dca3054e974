// Stand-in for the OpenSceneGraph C# wrapper (not available here): intersection results.
using Osg;

namespace OsgUtil
{
    public class LineSegmentIntersector
    {
        public class Intersection
        {
            public Vec3d WorldIntersectPoint { get; set; }
            public Node Node { get; set; }
            public System.Collections.Generic.List<Node> NodePath { get; set; } = new System.Collections.Generic.List<Node>();
        }
    }
}
