// Stand-in for DevExpress WinForms (paid, not served): skins and look-and-feel. The stand-in keeps the chosen skin,
// palette and palette colours and tells listeners when they change; the Windows Forms controls keep their own look.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Svg;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    /// <summary>A skin together with one of its colour palettes.</summary>
    public class SkinSvgPalette
    {
        public SkinSvgPalette(string skinName, string paletteName) { SkinName = skinName; PaletteName = paletteName; }
        public string SkinName { get; }
        public string PaletteName { get; }
        public static SkinSvgPalette Bezier { get; } = new SkinSvgPalette("The Bezier", DevExpress.Skins.Skin.DefaultSkinPaletteName);
    }

    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
        public string SkinName { get; private set; } = "DevExpress Style";
        public string ActiveSvgPaletteName { get; private set; } = DevExpress.Skins.Skin.DefaultSkinPaletteName;
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
        private LookAndFeelStyle _style = LookAndFeelStyle.Skin;
        public LookAndFeelStyle Style { get => _style; set { _style = value; OnStyleChanged(); } }
        public event EventHandler StyleChanged;

        public void SetSkinStyle(string skinName) { SkinName = skinName; OnStyleChanged(); }
        public void SetSkinStyle(string skinName, string paletteName) { SkinName = skinName; ActiveSvgPaletteName = paletteName; OnStyleChanged(); }
        public void SetSkinStyle(SkinSvgPalette palette) => SetSkinStyle(palette.SkinName, palette.PaletteName);
        internal void OnStyleChanged() => StyleChanged?.Invoke(this, EventArgs.Empty);
    }

    public static class LookAndFeelHelper
    {
        /// <summary>Tells the listeners of the default look and feel that it changed.</summary>
        public static void ForceDefaultLookAndFeelChanged() => UserLookAndFeel.Default.OnStyleChanged();
    }
}

namespace DevExpress.Skins
{
    public class SvgPaletteDictionary
    {
        private readonly Dictionary<string, SvgPalette> _palettes = new Dictionary<string, SvgPalette>();
        public SvgPalette this[string name] { get { if (!_palettes.TryGetValue(name, out var p)) _palettes[name] = p = new SvgPalette(); return p; } }
        public IEnumerable<string> Keys => _palettes.Keys;
    }

    public class Skin
    {
        public const string DefaultSkinPaletteName = "DefaultSkinPalette";
        internal Skin(string name) { Name = name; }
        public string Name { get; }
        public SvgPaletteDictionary SvgPalettes { get; } = new SvgPaletteDictionary();
    }

    public static class CommonSkins
    {
        private static readonly Dictionary<string, Skin> Skins = new Dictionary<string, Skin>();

        /// <summary>The skin (palettes) of a look and feel's current skin.</summary>
        public static Skin GetSkin(UserLookAndFeel lookAndFeel)
        {
            string name = lookAndFeel?.SkinName ?? "";
            if (!Skins.TryGetValue(name, out var skin)) Skins[name] = skin = new Skin(name);
            return skin;
        }
    }
}
