// Stand-in for the OpenSceneGraph C# wrapper (not available here): render state is only recorded.
using System.Collections.Generic;

namespace Osg
{
    public static class GL
    {
        public const int LIGHTING = 0x0B50;
        public const int DEPTH_TEST = 0x0B71;
        public const int BLEND = 0x0BE2;
        public const int DEPTH_BUFFER_BIT = 0x0100;
    }

    public class StateAttribute
    {
        public enum Values { OFF = 0, ON = 1, OVERRIDE = 2, PROTECTED = 4 }
    }

    public class StateSet
    {
        public enum RenderingHint { DEFAULT_BIN = 0, OPAQUE_BIN = 1, TRANSPARENT_BIN = 2 }
        public Dictionary<int, StateAttribute.Values> Modes { get; } = new Dictionary<int, StateAttribute.Values>();
        public RenderingHint renderingHint { get; set; }
        public int BinNumber { get; private set; }
        public string BinName { get; private set; }
        public List<StateAttribute> Attributes { get; } = new List<StateAttribute>();
        public void SetRenderBinDetails(int num, string name) { BinNumber = num; BinName = name; }
        /// <summary>
        /// Ignores the value and appends, so attributes of one type pile up; OpenSceneGraph's
        /// StateSet replaces the attribute of that type and keeps the value.
        /// </summary>
        public void SetAttribute(StateAttribute a, StateAttribute.Values v) { Attributes.Add(a); }
        /// <summary>
        /// Leaves Modes unchanged, unlike OpenSceneGraph, which also sets the attribute's modes.
        /// </summary>
        public void SetAttributeAndModes(StateAttribute a, StateAttribute.Values v) { Attributes.Add(a); }
        public Dictionary<uint, StateAttribute> Textures { get; } = new Dictionary<uint, StateAttribute>();
        public void SetMode(int mode, StateAttribute.Values v) { Modes[mode] = v; }
        public void SetRenderingHint(RenderingHint h) { renderingHint = h; }
        public void SetTextureAttributeAndModes(uint unit, StateAttribute a, StateAttribute.Values v) { Textures[unit] = a; }
    }

    public class LineWidth : StateAttribute
    {
        public float Width { get; private set; }
        public LineWidth(float w) { Width = w; }
    }

    public class LineStipple : StateAttribute
    {
        public int Factor { get; private set; }
        public int Pattern { get; private set; }
        public LineStipple(int factor, int pattern) { Factor = factor; Pattern = pattern; }
    }

    public class Image
    {
        public string FileName { get; set; }
    }

    public class Texture2D : StateAttribute
    {
        public Image Image { get; set; }
    }

    public enum NotifySeverity { ALWAYS, FATAL, WARN, NOTICE, INFO, DEBUG_INFO, DEBUG_FP }

    public static class NotifyHandler
    {
        public static NotifySeverity NotifySeverity { get; set; }
    }

    public class DisplaySettings
    {
        public static DisplaySettings instance { get; } = new DisplaySettings();
        public int NumOfDatabaseThreadsHint { get; set; }
        public int NumOfHttpDatabaseThreadsHint { get; set; }
    }
}
