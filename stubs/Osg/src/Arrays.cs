// Stand-in for the OpenSceneGraph C# wrapper (not available here): vertex/colour arrays and primitive sets.
using System.Collections.Generic;

namespace Osg
{
    public class Array
    {
        public enum Binding { BIND_OFF = 0, BIND_OVERALL = 1, BIND_PER_PRIMITIVE_SET = 2, BIND_PER_VERTEX = 4 }
    }

    public class Vec3Array : List<Vec3f>
    {
        public bool PreserveDataType { get; set; }
        public int NumElements { get { return Count; } }
        public void push_back(Vec3f v) { Add(v); }
    }

    public class Vec4Array : List<Vec4f>
    {
        public int NumElements { get { return Count; } }
        public void push_back(Vec4f v) { Add(v); }
    }

    public class PrimitiveSet
    {
        public enum Mode { POINTS = 0, LINES = 1, LINE_STRIP = 3, LINE_LOOP = 2, TRIANGLES = 4, TRIANGLE_STRIP = 5, TRIANGLE_FAN = 6, QUADS = 7, QUAD_STRIP = 8, POLYGON = 9 }
        public Mode PrimitiveMode { get; protected set; }
    }

    public class DrawArrays : PrimitiveSet
    {
        public int First { get; private set; }
        public int Count { get; private set; }
        public DrawArrays(Mode mode, int first, uint count) { PrimitiveMode = mode; First = first; Count = (int)count; }
        public DrawArrays(Mode mode, int first, int count) : this(mode, first, (uint)count) { }
    }
}
