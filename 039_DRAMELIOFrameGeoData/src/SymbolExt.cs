/*
 * Builds ArcObjects marker, line and fill symbols from System.Drawing colors, and draws a geometry
 * on an active view as a named graphic element. The symbol builders pass only the red, green and
 * blue channels through GetColor. AddCreateElement picks an element class by geometry type and
 * attaches the symbol cast to the matching symbol interface. It then names the element with the
 * key, optionally clears the graphics container, adds the element and redraws the geometry's
 * envelope. Any exception inside it is written to the console and turned into a null return.
 */
using System.Drawing;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// Symbol Extend.
    /// </summary>
    public static class SymbolExt
    {
        /// <summary>
        /// Creates the simple marker symbol.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="size">The size.</param>
        /// <param name="style">The style.</param>
        /// <param name="angle">The angle.</param>
        /// <returns></returns>
        public static ISymbol CreateSimpleMarkerSymbol(Color color, double size, esriSimpleMarkerStyle style, double angle = 0.0)
        {
            ISimpleMarkerSymbol simpleMarkerSymbol = new SimpleMarkerSymbolClass();
            simpleMarkerSymbol.Angle = angle;
            simpleMarkerSymbol.Size = size;
            // Only R, G and B are copied, so the Color's alpha channel is not carried into the
            // ArcObjects color.
            simpleMarkerSymbol.Color = GetColor(color.R, color.G, color.B);
            simpleMarkerSymbol.Style = style;
            return (ISymbol)simpleMarkerSymbol;
        }

        /// <summary>
        /// Creates the simple line symbol.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="width">The width.</param>
        /// <param name="style">The style.</param>
        /// <returns></returns>
        public static ISymbol CreateSimpleLineSymbol(Color color, int width, esriSimpleLineStyle style)
        {
            ISimpleLineSymbol simpleLineSymbol = new SimpleLineSymbolClass();
            // The integer width is assigned to the symbol's Width property as given, with no range
            // check.
            simpleLineSymbol.Width = width;
            simpleLineSymbol.Color = GetColor(color.R, color.G, color.B);
            simpleLineSymbol.Style = style;
            return (ISymbol)simpleLineSymbol;
        }

        /// <summary>
        /// Creates the simple fill symbol.
        /// </summary>
        /// <param name="fillColor">Color of the fill.</param>
        /// <param name="oLineWidth">Width of the o line.</param>
        /// <param name="fillStyle">The fill style.</param>
        /// <returns></returns>
        public static ISymbol CreateSimpleFillSymbol(Color fillColor, int oLineWidth, esriSimpleFillStyle fillStyle)
        {
            ISimpleFillSymbol simpleFillSymbol = new SimpleFillSymbolClass();
            simpleFillSymbol.Style = fillStyle;
            simpleFillSymbol.Color = GetColor(fillColor.R, fillColor.G, fillColor.B);
            // The outline is a dashed line of width 1 drawn in the same color as the fill.
            simpleFillSymbol.Outline = (ILineSymbol)CreateSimpleLineSymbol(fillColor, 1, esriSimpleLineStyle.esriSLSDash);
            return (ISymbol)simpleFillSymbol;
        }

        /// <summary>
        /// Add Graphic to map
        /// </summary>
        /// <param name="pGeometry"></param>
        /// <param name="pActiveView"></param>
        /// <param name="pSymbol"></param>
        public static IElement AddCreateElement(IGeometry pGeometry, IActiveView pActiveView, ISymbol pSymbol, string key, bool clearHistory = true)
        {
            try
            {
                IGraphicsContainer pGraphicsContainer = pActiveView.GraphicsContainer;
                IElement pElement;
                // The symbol has to match the geometry: envelopes and polygons cast it to
                // IFillSymbol, lines and polylines to ILineSymbol, and points to IMarkerSymbol; a
                // mismatched symbol makes the cast throw, which the catch below turns into null.
                switch (pGeometry.GeometryType)
                {
                    case esriGeometryType.esriGeometryEnvelope:
                        var element = new RectangleElementClass { Geometry = pGeometry };
                        pElement = element;
                        IFillShapeElement fillShapeElement = (IFillShapeElement)pElement;
                        fillShapeElement.Symbol = (IFillSymbol)pSymbol;
                        break;
                    case esriGeometryType.esriGeometryLine:
                        var lineElement = new LineElementClass { Geometry = pGeometry };
                        pElement = lineElement;
                        ILineElement ptLineElement = (ILineElement)pElement;
                        ptLineElement.Symbol = (ILineSymbol)pSymbol;
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        var polylineElement = new LineElementClass { Geometry = pGeometry };
                        pElement = polylineElement;
                        ILineElement ptPolylineElement = (ILineElement)pElement;
                        ptPolylineElement.Symbol = (ILineSymbol)pSymbol;
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        var polygonElement = new PolygonElementClass { Geometry = pGeometry };
                        pElement = polygonElement;
                        IFillShapeElement ptPolygonElement = (IFillShapeElement)pElement;
                        ptPolygonElement.Symbol = (IFillSymbol)pSymbol;
                        break;
                    case esriGeometryType.esriGeometryPoint:
                        var marker = new MarkerElementClass
                        {
                            Geometry = pGeometry
                        };
                        pElement = marker;
                        IMarkerElement ptMarkerElement = (IMarkerElement)pElement;
                        ptMarkerElement.Symbol = (IMarkerSymbol)pSymbol;
                        break;
                    case esriGeometryType.esriGeometryCircularArc:
                        // Circular arcs become circle elements with only their geometry set.
                        pElement = new CircleElementClass { Geometry = pGeometry };
                        break;
                    default:
                        // Any other geometry type, a multipoint for example, leaves pElement null,
                        // so nothing is added and null is returned.
                        pElement = null;
                        break;
                }

                if (pElement != null)
                {
                    IElementProperties pEleProp = pElement as IElementProperties;
                    if (pEleProp != null)
                    {
                        // The key becomes the element's Name.
                        pEleProp.Name = key;
                    }

                    if (clearHistory)
                    {
                        // With clearHistory true, which is the default, every element already in
                        // the container is deleted first, so only the new element remains.
                        pGraphicsContainer.DeleteAllElements();
                    }

                    pGraphicsContainer.AddElement(pElement, 0);
                    // Only the background draw phase inside the new geometry's envelope is
                    // redrawn, not the whole view.
                    pActiveView.PartialRefresh(esriViewDrawPhase.esriViewBackground, null, pGeometry.Envelope);
                    return pElement;
                }

                return null;
            }
            catch (System.Exception ex)
            {
                // Errors are printed to the console only; the caller sees just a null result and
                // no exception.
                System.Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <param name="g">The g.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static IRgbColor GetColor(int r, int g, int b)
        {
            // Each channel is set directly from the arguments; the symbol builders above supply
            // Color's byte values, so they stay within 0 to 255.
            IRgbColor rgbColor = new RgbColorClass();
            rgbColor.Red = r;
            rgbColor.Green = g;
            rgbColor.Blue = b;
            return rgbColor;
        }
    }
}
