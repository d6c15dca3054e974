// Stand-in for the OpenSceneGraph C# wrapper (not available here): outline effect group.
using Osg;

namespace OsgFX
{
    public class Outline : Group
    {
        public Vec4f Color { get; set; }
        public float Width { get; set; }
    }
}
