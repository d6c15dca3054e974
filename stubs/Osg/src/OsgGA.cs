// Stand-in for the OpenSceneGraph C# wrapper (not available here): camera manipulators and event handlers.
using System;
using Osg;

namespace OsgGA
{
    public class CameraManipulator { }

    public class OrbitManipulator : CameraManipulator
    {
        private Vec3d _center = new Vec3d(), _up = new Vec3d(0, 0, 1);
        public double Distance { get; set; } = 1;
        public Vec3d Eye { get; private set; } = new Vec3d(0, 0, 1);
        public void SetTransformation(Vec3d eye, Vec3d center, Vec3d up)
        {
            Eye = eye; _center = center; _up = up;
            Distance = (eye - center).Length();
        }
        public void GetTransformation(ref Vec3d eye, ref Vec3d center, ref Vec3d up)
        {
            eye = Eye; center = _center; up = _up;
        }
    }

    public class GUIActionAdapter { }

    public class GUIEventAdapter
    {
        public enum EventType { NONE = 0, PUSH = 1, RELEASE = 2, DOUBLECLICK = 4, DRAG = 8, MOVE = 16, KEYDOWN = 32, KEYUP = 64, SCROLL = 512 }
        public enum MouseButtonMask { LEFT_MOUSE_BUTTON = 1, MIDDLE_MOUSE_BUTTON = 2, RIGHT_MOUSE_BUTTON = 4 }
        public enum ScrollingMotion { SCROLL_NONE, SCROLL_LEFT, SCROLL_RIGHT, SCROLL_UP, SCROLL_DOWN, SCROLL_2D }
        public EventType eventType { get; set; }
        public MouseButtonMask ButtonMask { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public ScrollingMotion motion { get; set; }
    }

    public delegate bool GUIEventHandle(GUIEventAdapter ea, GUIActionAdapter aa);

    /// <summary>Handler that hands each window event to its subscribers; the view control calls Dispatch.</summary>
    public class FuncGUIEventHandler
    {
        public event GUIEventHandle EventHandle;
        public bool Dispatch(GUIEventAdapter ea, GUIActionAdapter aa)
        {
            bool handled = false;
            if (EventHandle != null)
                foreach (GUIEventHandle h in EventHandle.GetInvocationList()) handled |= h(ea, aa);
            return handled;
        }
    }
}
