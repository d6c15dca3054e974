// Stand-in for ArcGIS Engine (not available here): colours, symbols and graphic elements (plain values; drawing
// is left to the map control that shows them).
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.Display
{
    public enum esriSimpleMarkerStyle { esriSMSCross = 2, esriSMSX = 3 }
    public enum esriSimpleLineStyle { esriSLSSolid = 0, esriSLSDash = 1 }
    public enum esriSimpleFillStyle { esriSFSDiagonalCross = 7 }

    public interface IColor { int RGB { get; set; } }
    public interface IRgbColor : IColor { int Red { get; set; } int Green { get; set; } int Blue { get; set; } }

    public class RgbColorClass : IRgbColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        /// <summary>Colour as 0x00BBGGRR.</summary>
        public int RGB { get { return Red | (Green << 8) | (Blue << 16); } set { Red = value & 0xFF; Green = (value >> 8) & 0xFF; Blue = (value >> 16) & 0xFF; } }
    }

    public interface ISymbol { }
    public interface IMarkerSymbol : ISymbol { double Size { get; set; } double Angle { get; set; } IColor Color { get; set; } }
    public interface ILineSymbol : ISymbol { double Width { get; set; } IColor Color { get; set; } }
    public interface IFillSymbol : ISymbol { IColor Color { get; set; } ILineSymbol Outline { get; set; } }
    public interface ISimpleMarkerSymbol : IMarkerSymbol { esriSimpleMarkerStyle Style { get; set; } }
    public interface ISimpleLineSymbol : ILineSymbol { esriSimpleLineStyle Style { get; set; } }
    public interface ISimpleFillSymbol : IFillSymbol { esriSimpleFillStyle Style { get; set; } }

    public class SimpleMarkerSymbolClass : ISimpleMarkerSymbol
    {
        public SimpleMarkerSymbolClass() { Size = 8; }
        public bool Outline { get; set; }
        public IColor OutlineColor { get; set; }
        public double OutlineSize { get; set; }
        public double Size { get; set; }
        public double Angle { get; set; }
        public IColor Color { get; set; }
        public esriSimpleMarkerStyle Style { get; set; }
    }

    public class SimpleLineSymbolClass : ISimpleLineSymbol
    {
        public SimpleLineSymbolClass() { Width = 1; }
        public double Width { get; set; }
        public IColor Color { get; set; }
        public esriSimpleLineStyle Style { get; set; }
    }

    public enum esriTextHorizontalAlignment { esriTHALeft = 0, esriTHACenter = 1, esriTHARight = 2 }
    public enum esriTextVerticalAlignment { esriTVATop = 0, esriTVACenter = 1, esriTVABaseline = 2, esriTVABottom = 3 }

    public interface ITextSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
        esriTextHorizontalAlignment HorizontalAlignment { get; set; }
        esriTextVerticalAlignment VerticalAlignment { get; set; }
    }
    public interface IFormattedTextSymbol : ITextSymbol { }
    public interface TextSymbol : IFormattedTextSymbol { }

    public class TextSymbolClass : TextSymbol
    {
        public TextSymbolClass() { Size = 10; Color = new RgbColorClass(); }
        public IColor Color { get; set; }
        public double Size { get; set; }
        public esriTextHorizontalAlignment HorizontalAlignment { get; set; }
        public esriTextVerticalAlignment VerticalAlignment { get; set; }
    }

    public class SimpleFillSymbolClass : ISimpleFillSymbol
    {
        public IColor Color { get; set; }
        public ILineSymbol Outline { get; set; }
        public esriSimpleFillStyle Style { get; set; }
    }
}

namespace ESRI.ArcGIS.Carto
{
    using ESRI.ArcGIS.Display;

    public enum esriViewDrawPhase { esriViewBackground = 1, esriViewGraphics = 8 }

    public interface IElement { IGeometry Geometry { get; set; } }
    public interface IElementProperties { string Name { get; set; } }
    public interface IFillShapeElement { IFillSymbol Symbol { get; set; } }
    public interface ILineElement { ILineSymbol Symbol { get; set; } }
    public interface IMarkerElement { IMarkerSymbol Symbol { get; set; } }

    public abstract class ElementBase : IElement, IElementProperties
    {
        public IGeometry Geometry { get; set; }
        public string Name { get; set; }
    }

    public class RectangleElementClass : ElementBase, IFillShapeElement { public IFillSymbol Symbol { get; set; } }
    public class PolygonElementClass : ElementBase, IFillShapeElement { public IFillSymbol Symbol { get; set; } }
    public class CircleElementClass : ElementBase, IFillShapeElement { public IFillSymbol Symbol { get; set; } }
    public class LineElementClass : ElementBase, ILineElement { public ILineSymbol Symbol { get; set; } }
    public class MarkerElementClass : ElementBase, IMarkerElement { public IMarkerSymbol Symbol { get; set; } }
    public class TextElementClass : ElementBase
    {
        public ITextSymbol Symbol { get; set; }
        public string Text { get; set; }
        public bool ScaleText { get; set; }
        public double XOffset { get; set; }
        public double YOffset { get; set; }
    }

    public interface IGraphicsContainer
    {
        void AddElement(IElement element, int zorder);
        void DeleteElement(IElement element);
        void DeleteAllElements();
    }

    public interface IActiveView
    {
        IGraphicsContainer GraphicsContainer { get; }
        IScreenDisplay ScreenDisplay { get; }
        IMap FocusMap { get; }
        IEnvelope Extent { get; set; }
        IEnvelope FullExtent { get; }
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
    }
}

namespace ESRI.ArcGIS.DisplayUI
{
    using ESRI.ArcGIS.Display;

    public interface ISymbolSelector
    {
        bool AddSymbol(ISymbol symbol);
        bool SelectSymbol(int hWnd);
        ISymbol GetSymbolAt(int index);
    }

    /// <summary>Lets the user pick the colour of the symbols added to it (a colour dialog).</summary>
    public class SymbolSelectorClass : ISymbolSelector
    {
        private readonly List<ISymbol> _symbols = new List<ISymbol>();
        public bool AddSymbol(ISymbol symbol) { _symbols.Add(symbol); return true; }
        public ISymbol GetSymbolAt(int index) { return _symbols[index]; }
        /// <summary>
        /// hWnd is not read here: this stub opens a Windows Forms colour dialog with no owner
        /// window, whereas the ArcGIS symbol selector opens its Symbol Selector dialog over the
        /// given window. On OK, each added symbol that has a writable Color property gets the
        /// picked colour in place, set through reflection. Symbols without such a property keep
        /// their look.
        /// </summary>
        public bool SelectSymbol(int hWnd)
        {
            using (var dialog = new System.Windows.Forms.ColorDialog())
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;
                foreach (var s in _symbols)
                {
                    var color = new RgbColorClass { Red = dialog.Color.R, Green = dialog.Color.G, Blue = dialog.Color.B };
                    var p = s == null ? null : s.GetType().GetProperty("Color");
                    if (p != null && p.CanWrite) p.SetValue(s, color, null);
                }
                return true;
            }
        }
    }
}
