/*
 * Keeps the plane and height collection in the grid's accuracy table in step with marker graphics
 * drawn on the two map controls. Each row stores its markers as a List<IElement> of a point
 * element followed by a text label, one list for the check point and one for the map (graphic)
 * point. Whether both split panels are shown decides which map a click fills and where markers are
 * drawn. Clicks, nearest-feature matching and height sampling write coordinates, differences and
 * remarks into the table. The batch methods then call RefreshCalculateResult before pushing each
 * changed column through SynchronizeDataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using DevExpress.XtraBars.FluentDesignSystem;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmPrecision : FluentDesignForm
    {
        /// <summary>
        /// The map a point's markers go on: map points go on the second map while both maps are
        /// shown, as when they are collected; check points and single-map points on the first.
        /// </summary>
        private AxMapControl PointMap(bool isCheckPoint) =>
            !isCheckPoint && splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both ? axMapControl2 : axMapControl1;

        /// <summary>
        /// Redraws every stored marker of one kind (check or map points) with a new colour and
        /// size, keeping each marker's position and label text.
        /// </summary>
        private void ModifyPointStyle(Color color, double size, bool isCheckPoint)
        {
            DataTable dtData = (DataTable)gridControl1.DataSource;
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                List<IElement> elements;
                if (isCheckPoint)
                {
                    elements = dtData.Rows[i][AccuracyDataManager.CheckPointElementColumn] is DBNull ? null : (List<IElement>)dtData.Rows[i][AccuracyDataManager.CheckPointElementColumn];
                }
                else
                {
                    elements = dtData.Rows[i][AccuracyDataManager.GraphicPointElementColumn] is DBNull ? null : (List<IElement>)dtData.Rows[i][AccuracyDataManager.GraphicPointElementColumn];
                }

                // Rows that were never collected hold DBNull or an incomplete list and are
                // skipped. The code needs at least the point element at index 0 and the text
                // element at index 1.
                if (elements == null || elements.Count < 2) continue;

                // Position and label are read before the old elements are removed, because the
                // redraw takes them from those elements.
                IPoint point = (IPoint)elements[0].Geometry;
                string num = ((TextElementClass)elements[1]).Text;

                // The same list instance is emptied and refilled. Writing it back below stores
                // that instance again rather than a new one.
                elements.ForEach(v => RemoveElemet(v));
                elements.Clear();

                // The map is chosen from the panel layout at this moment. If the layout changed
                // after collection, the markers are redrawn on the map the layout now points to.
                var map = PointMap(isCheckPoint);
                elements.Add(DrawPoint(map, point.X, point.Y, color, size));
                elements.Add(DrawText(map, point.X, point.Y, num, color, size));

                if (isCheckPoint)
                {
                    dtData.Rows[i][AccuracyDataManager.CheckPointElementColumn] = elements;
                }
                else
                {
                    dtData.Rows[i][AccuracyDataManager.GraphicPointElementColumn] = elements;
                }
            }
            // Pushes the rewritten element lists back to the grid; the false and null arguments
            // are passed through to RefreshGridData unchanged.
            RefreshGridData(dtData, false, null);
        }
        /// <summary>
        /// Rebuilds one row's check or map marker from the coordinates stored in its columns. The
        /// old elements are removed first, and a fresh list is stored in the row before anything is
        /// drawn.
        /// </summary>
        private void UpdatePosition(DataRow row, bool modifyCheckPoint)
        {
            string pointNum = (string)row[AccuracyDataManager.PointNumColumn];
            double x, y;
            double size;
            Color color;
            List<IElement> elements;

            if (modifyCheckPoint)
            {
                // A DBNull column is treated as an empty list, so a row without markers only gets
                // its new list.
                List<IElement> oldElements = row[AccuracyDataManager.CheckPointElementColumn] is DBNull
                    ? new List<IElement>()
                    : (List<IElement>)row[AccuracyDataManager.CheckPointElementColumn];
                oldElements?.ForEach(v => RemoveElemet(v));
                elements = new List<IElement>();
                // The empty list goes into the row before the coordinate check, so a row that ends
                // up with no valid position is left with an empty list instead of its old markers.
                row[AccuracyDataManager.CheckPointElementColumn] = elements;

                // TryParse leaves x or y at 0 when the cell is empty or not a number, which the
                // zero check below treats as "no position".
                double.TryParse($"{row[AccuracyDataManager.CheckPointXCoordinateColumn]}", out x);
                double.TryParse($"{row[AccuracyDataManager.CheckPointYCoordinateColumn]}", out y);
                size = AccuracySettingManager.CheckPointSize;
                color = AccuracySettingManager.CheckPointColor;
            }
            else
            {
                List<IElement> oldElements = row[AccuracyDataManager.GraphicPointElementColumn] is DBNull
                    ? new List<IElement>()
                    : (List<IElement>)row[AccuracyDataManager.GraphicPointElementColumn];
                oldElements?.ForEach(v => RemoveElemet(v));
                elements = new List<IElement>();
                row[AccuracyDataManager.GraphicPointElementColumn] = elements;

                double.TryParse($"{row[AccuracyDataManager.GraphicPointXCoordinateColumn]}", out x);
                double.TryParse($"{row[AccuracyDataManager.GraphicPointYCoordinateColumn]}", out y);
                size = AccuracySettingManager.GraphicPointSize;
                color = AccuracySettingManager.GraphicPointColor;
            }

            // A zero in either coordinate, for example a blank Y cell, stops before drawing. The
            // row then shows no marker for this point kind.
            if (x == 0 || y == 0) return;
            var map = PointMap(modifyCheckPoint);
            elements.Add(DrawPoint(map, x, y, color, size));
            elements.Add(DrawText(map, x, y, pointNum, color, size));
        }
        /// <summary>
        /// Handles a click at (x, y) on one of the maps. The map clicked, the panel layout and the
        /// auto-add checkbox pick one of three outcomes: a map point for row rowIndex, a check
        /// point for row rowIndex, or a new check-point row.
        /// </summary>
        private void CollectPlanePoint(AxMapControl axMapControl, int rowIndex, double x, double y)
        {
            DataTable dtData = (DataTable)gridControl1.DataSource;
            string pointNum = "";
            int newPointIndex = -1;

            // Map point: with one map shown, a click on the first map counts; with both shown,
            // only the second map counts. This matches where PointMap draws map points.
            if (splitContainerControl2.PanelVisibility != SplitPanelVisibility.Both && axMapControl == axMapControl1 ||
                splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both && axMapControl == axMapControl2)
            {
                pointNum = $"{dtData.Rows[rowIndex][AccuracyDataManager.PointNumColumn]}";
                List<IElement> elements = new List<IElement>();
                // The new markers are drawn before the old ones are removed. The row then holds
                // only the new list, and the point is marked enabled.
                elements.Add(DrawPoint(axMapControl, x, y, AccuracySettingManager.GraphicPointColor, AccuracySettingManager.GraphicPointSize));
                elements.Add(DrawText(axMapControl, x, y, pointNum, AccuracySettingManager.GraphicPointColor, AccuracySettingManager.GraphicPointSize));
                List<IElement> oldElements = dtData.Rows[rowIndex][AccuracyDataManager.GraphicPointElementColumn] as List<IElement>;
                if (oldElements != null)
                {
                    oldElements.ForEach(v => RemoveElemet(v));
                }
                dtData.Rows[rowIndex][AccuracyDataManager.GraphicPointElementColumn] = elements;
                dtData.Rows[rowIndex][AccuracyDataManager.GraphicPointXCoordinateColumn] = x;
                dtData.Rows[rowIndex][AccuracyDataManager.GraphicPointYCoordinateColumn] = y;
                dtData.Rows[rowIndex][AccuracyDataManager.EnabledPointColumn] = true;
            }
            else if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both && !cbxAutoAddChPt.Checked && axMapControl == axMapControl1)
            {
                // Check point for an existing row: both maps are shown, auto-add is off and the
                // first map was clicked. The enabled flag is not touched here.
                pointNum = $"{dtData.Rows[rowIndex][AccuracyDataManager.PointNumColumn]}";
                List<IElement> elements = new List<IElement>();
                elements.Add(DrawPoint(axMapControl, x, y, AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize));
                elements.Add(DrawText(axMapControl, x, y, pointNum, AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize));
                List<IElement> oldElements = dtData.Rows[rowIndex][AccuracyDataManager.CheckPointElementColumn] as List<IElement>;
                if (oldElements != null)
                {
                    oldElements.ForEach(v => RemoveElemet(v));
                }
                dtData.Rows[rowIndex][AccuracyDataManager.CheckPointElementColumn] = elements;
                dtData.Rows[rowIndex][AccuracyDataManager.CheckPointXCoordinateColumn] = x;
                dtData.Rows[rowIndex][AccuracyDataManager.CheckPointYCoordinateColumn] = y;
            }
            else if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both && cbxAutoAddChPt.Checked && axMapControl == axMapControl1)
            {
                // Auto-add: a click on the first map appends a new row instead of editing
                // rowIndex, which this branch ignores.
                DataRow newRow = dtData.NewRow();
                // An empty table starts at "P1". Otherwise the number follows the last row's
                // number, for example "P12" after "P11", whatever the currently focused row is.
                pointNum = dtData.Rows.Count < 1
                    ? "P1"
                    : GeneralPointNum($"{dtData.Rows[dtData.Rows.Count - 1][AccuracyDataManager.PointNumColumn]}");
                newRow[AccuracyDataManager.PointNumColumn] = pointNum;
                newRow[AccuracyDataManager.CheckPointXCoordinateColumn] = x;
                newRow[AccuracyDataManager.CheckPointYCoordinateColumn] = y;
                List<IElement> elements = new List<IElement>();
                elements.Add(DrawPoint(axMapControl, x, y, AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize));
                elements.Add(DrawText(axMapControl, x, y, pointNum, AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize));
                newRow[AccuracyDataManager.CheckPointElementColumn] = elements;
                // The new row has only check-point values and starts disabled until a map point is
                // collected for it.
                newRow[AccuracyDataManager.EnabledPointColumn] = false;
                dtData.Rows.Add(newRow);
                newPointIndex = dtData.Rows.Count - 1;
            }
            else return;

            // Any other combination, such as a click on the second map while only one map is
            // shown, has already returned without touching the table.
            RefreshGridData(dtData, false, null);
            // Only the auto-add branch sets newPointIndex, so only a newly added row gets focus
            // and selection.
            if (newPointIndex < 0) return;
            gridView.FocusedRowHandle = newPointIndex;
            gridView.SelectRow(newPointIndex);
        }
        /// <summary>
        /// Increments the trailing digits of a point number and keeps their zero padding. Example:
        /// "P009" gives digits "009", parsed as 9, so "10" is padded to "010" and the result is
        /// "P010". "P99" gives "P100", because padding never shortens the number.
        /// </summary>
        private string GeneralPointNum(string lastPointNum)
        {
            Match lastNumMatch = Regex.Match(lastPointNum, @"\d+$");
            string lastNum = lastNumMatch.Value;
            // When there are no trailing digits, Value is empty, TryParse fails and intLastNum is
            // 0, so newNum becomes "1".
            int.TryParse(lastNum ?? "", out var intLastNum);
            string newNum = $"{intLastNum + 1}";
            newNum = newNum.PadLeft((lastNum ?? "").Length, '0');
            // Without trailing digits the pattern does not match, so the input comes back
            // unchanged. "A" returns "A", and an auto-added row would repeat the previous number.
            return Regex.Replace(lastPointNum, @"\d+$", newNum);
        }
        /// <summary>
        /// For every row, takes the check point's XY, finds the closest point on any feature near
        /// it, and fills in the map point coordinates, the X and Y differences, the planar error
        /// and the remark. All rows are enabled.
        /// </summary>
        private void NearestCollectPlane()
        {
            DataTable dtData = (DataTable)gridControl1.DataSource;
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                double.TryParse($"{dtData.Rows[i][AccuracyDataManager.CheckPointXCoordinateColumn]}", out var x);
                double.TryParse($"{dtData.Rows[i][AccuracyDataManager.CheckPointYCoordinateColumn]}", out var y);
                IPoint releasePoint = new PointClass()
                {
                    X = x,
                    Y = y
                };
                // The layer list is fetched again for each row. The search radius also depends on
                // the current view scale of the first map.
                List<ILayer> lstLayers = GetAllLayers();
                IPoint referPoint = GetNearestPointPlane(lstLayers, releasePoint);
                // When no feature lies within the search envelope, the reference point is taken as
                // (0, 0). The differences then equal the check point's own coordinates.
                if (referPoint == null)
                {
                    referPoint = new PointClass()
                    {
                        X = 0,
                        Y = 0
                    };
                }
                // Coordinates and results are stored as strings rounded to three decimals.
                dtData.Rows[i][AccuracyDataManager.GraphicPointXCoordinateColumn] = $"{Math.Round(referPoint.X, 3)}";
                dtData.Rows[i][AccuracyDataManager.GraphicPointYCoordinateColumn] = $"{Math.Round(referPoint.Y, 3)}";
                // Example: check (100.0, 200.0) and nearest (99.7, 200.4) give dx 0.3, dy -0.4 and
                // an error of sqrt(0.09 + 0.16) = 0.5.
                double xDifference = Math.Round(releasePoint.X - referPoint.X, 3);
                double yDifference = Math.Round(releasePoint.Y - referPoint.Y, 3);
                double error = Math.Round(Math.Sqrt(xDifference * xDifference + yDifference * yDifference), 3);
                dtData.Rows[i][AccuracyDataManager.XDifferenceColumn] = $"{xDifference}";
                dtData.Rows[i][AccuracyDataManager.YDifferenceColumn] = $"{yDifference}";
                dtData.Rows[i][AccuracyDataManager.ErrorValueColumn] = $"{error}";
                // If the error is within |AllowMeanSquareError × MeanSquareErrorRate| (for example
                // 0.2 × 2 = 0.4), an existing "粗差" remark is cleared and any other remark is kept.
                // A larger error, such as the 0.5 above, sets "粗差".
                dtData.Rows[i][AccuracyDataManager.RemarkColumn] =
                    string.IsNullOrWhiteSpace($"{error}") || Math.Abs(error) <= Math.Abs(AccuracySettingManager.AllowMeanSquareError * AccuracySettingManager.MeanSquareErrorRate)
                        ? (dtData.Rows[i][AccuracyDataManager.RemarkColumn]?.ToString() == "粗差"
                            ? ""
                            : dtData.Rows[i][AccuracyDataManager.RemarkColumn])
                        : "粗差";
                dtData.Rows[i][AccuracyDataManager.EnabledPointColumn] = true;
                // Both points are COM objects created or returned for this row only, so they are
                // released at the end of each pass.
                ComReleaser.ReleaseCOMObject(releasePoint);
                ComReleaser.ReleaseCOMObject(referPoint);
            }

            // Summary results are recalculated from the whole table first. Only then is each row's
            // changed columns pushed through SynchronizeDataTable by row index.
            RefreshCalculateResult(dtData);
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                SynchronizeDataTable(AccuracyDataManager.XDifferenceColumn, dtData.Rows[i][AccuracyDataManager.XDifferenceColumn], i);
                SynchronizeDataTable(AccuracyDataManager.YDifferenceColumn, dtData.Rows[i][AccuracyDataManager.YDifferenceColumn], i);
                SynchronizeDataTable(AccuracyDataManager.ErrorValueColumn, dtData.Rows[i][AccuracyDataManager.ErrorValueColumn], i);
                SynchronizeDataTable(AccuracyDataManager.EnabledPointColumn, dtData.Rows[i][AccuracyDataManager.EnabledPointColumn], i);
                SynchronizeDataTable(AccuracyDataManager.RemarkColumn, dtData.Rows[i][AccuracyDataManager.RemarkColumn], i);
            }
        }
        /// <summary>
        /// Finds the point on one feature layer's features closest to point, searching an envelope
        /// around it. Returns null when nothing is found. The ComReleaser releases the filter,
        /// cursor and visited features when the using block ends.
        /// </summary>
        private IPoint GetNearestPointInLayer(IFeatureLayer layer, IPoint point, double searchDistance = 0)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IActiveView activeView = axMapControl1.Map as IActiveView;
                ITopologicalOperator frompoint = point as ITopologicalOperator;
                // Four screen pixels are converted to map units using the first map's view, so the
                // radius shrinks as the user zooms in. searchDistance adds a fixed extra distance
                // on top.
                double searchRadius = ConvertPixelsToMapUnits(activeView, 4);
                searchRadius += searchDistance;
                IGeometry buffer = frompoint.Buffer(searchRadius);
                // The query uses the buffer's bounding rectangle, not the circle. Features just
                // outside the radius but inside its corners are still considered.
                IGeometry searchbound = buffer.Envelope;
                ISpatialFilter pSpatialFilter = new SpatialFilterClass();
                comReleaser.ManageLifetime(pSpatialFilter);
                pSpatialFilter.Geometry = searchbound;

                IFeatureClass featurecalss = layer.FeatureClass;
                // The spatial relation depends on the layer's shape type. For any other type the
                // filter keeps its default relation.
                switch (featurecalss.ShapeType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        pSpatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelContains;
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        pSpatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelCrosses;
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        pSpatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                        break;
                    default:
                        break;
                }

                // A recycling cursor reuses its feature object, so each feature's shape is used
                // and measured before the next NextFeature call.
                IFeatureCursor cursor = featurecalss.Search(pSpatialFilter, true);
                comReleaser.ManageLifetime(cursor);
                IFeature feature;
                double minDistance = double.MaxValue;
                IPoint referPoint = null;

                // Keeps the smallest ReturnDistance seen so far. Only a strictly smaller distance
                // replaces the best point, so on a tie the first feature found wins.
                while ((feature = cursor.NextFeature()) != null)
                {
                    comReleaser.ManageLifetime(feature);
                    IProximityOperator pProximityOperator = feature.Shape as IProximityOperator;
                    if (pProximityOperator == null) continue;
                    comReleaser.ManageLifetime(pProximityOperator);
                    double currentDistance = pProximityOperator.ReturnDistance(point);
                    if (currentDistance < minDistance)
                    {
                        minDistance = currentDistance;
                        // The previous best point is released before it is replaced, so only the
                        // final nearest point survives to be returned.
                        if (referPoint != null)
                        {
                            ComReleaser.ReleaseCOMObject(referPoint);
                        }
                        referPoint = pProximityOperator.ReturnNearestPoint(point, esriSegmentExtension.esriNoExtension);
                    }
                }
                return referPoint;
            }
        }
        /// <summary>
        /// Does the same nearest-point search as GetNearestPointInLayer, but across every layer in
        /// layers. One filter is reused and one minimum distance is shared, so the result is the
        /// overall closest point. The caller owns and releases the returned point.
        /// </summary>
        private IPoint GetNearestPointPlane(List<ILayer> layers, IPoint point, double searchDistance = 0)
        {
            IActiveView activeView = axMapControl1.Map as IActiveView;
            ITopologicalOperator frompoint = point as ITopologicalOperator;
            double searchRadius = ConvertPixelsToMapUnits(activeView, 4);
            searchRadius += searchDistance;
            IGeometry buffer = frompoint.Buffer(searchRadius);
            IGeometry searchbound = buffer.Envelope;
            ISpatialFilter pSpatialFilter = new SpatialFilterClass();
            pSpatialFilter.Geometry = searchbound;
            double minDistance = double.MaxValue;
            IPoint referPoint = null;

            // The filter's spatial relation is reset for each layer's shape type before that layer
            // is searched.
            foreach (ILayer layer in layers)
            {
                IFeatureLayer featureLayer = layer as IFeatureLayer;
                IFeatureClass featurecalss = featureLayer.FeatureClass;
                switch (featurecalss.ShapeType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        pSpatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelContains;
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        pSpatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelCrosses;
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        pSpatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                        break;
                    default:
                        break;
                }

                IFeatureCursor cursor = featurecalss.Search(pSpatialFilter, true);
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    IProximityOperator pProximityOperator = feature.Shape as IProximityOperator;
                    if (pProximityOperator == null) continue;
                    double currentDistance = pProximityOperator.ReturnDistance(point);
                    if (currentDistance < minDistance)
                    {
                        minDistance = currentDistance;
                        if (referPoint != null)
                        {
                            ComReleaser.ReleaseCOMObject(referPoint);
                        }
                        referPoint = pProximityOperator.ReturnNearestPoint(point, esriSegmentExtension.esriNoExtension);
                    }
                    // Each feature and its proximity interface are released right after use; the
                    // cursor is released after its layer is done.
                    ComReleaser.ReleaseCOMObject(pProximityOperator);
                    ComReleaser.ReleaseCOMObject(feature);
                }
                ComReleaser.ReleaseCOMObject(cursor);
            }
            // The shared filter and the buffer polygon are released only after all layers are
            // searched.
            ComReleaser.ReleaseCOMObject(pSpatialFilter);
            ComReleaser.ReleaseCOMObject(buffer);
            return referPoint;
        }
        /// <summary>
        /// Returns the first visible layer, in GetAllLayers order, that covers (x, y) for the
        /// requested data type, or null. DEM matches rasters by visible extent, LiDAR matches LAS
        /// datasets by area of interest, and DLG matches feature layers through
        /// CheckVectorLayerPlane.
        /// </summary>
        private ILayer QueryLayerByPointPlane(double x, double y, EnumDataType dataType)
        {
            List<ILayer> lstLayers = GetAllLayers();
            foreach (ILayer pLayer in lstLayers)
            {
                // Hidden layers are never returned, even when they cover the point.
                if (!pLayer.Visible) continue;
                if (dataType == EnumDataType.DEM)
                {
                    // A raster layer without a loaded raster is skipped.
                    if (pLayer is IRasterLayer rasterLayer && rasterLayer.Raster != null)
                    {
                        IEnvelope visibleArea = rasterLayer.VisibleExtent;
                        if (ContainPoint(visibleArea, x, y))
                            return rasterLayer;
                    }
                }

                if (dataType == EnumDataType.LiDAR)
                {
                    if (pLayer is ILasDatasetLayer lasLayer && lasLayer.Dataset != null)
                    {
                        IEnvelope visibleArea = lasLayer.AreaOfInterest;
                        if (ContainPoint(visibleArea, x, y))
                            return lasLayer;
                    }
                }
                if (dataType == EnumDataType.DLG)
                {
                    // Only point, polyline and polygon feature layers whose area of interest
                    // contains the point qualify.
                    if (pLayer is IFeatureLayer featureLayer && CheckVectorLayerPlane(featureLayer, new PointClass() { X = x, Y = y }))
                    {
                        return featureLayer;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// True only when the point lies within the layer's area of interest and the layer's
        /// features are points, polylines or polygons.
        /// </summary>
        private bool CheckVectorLayerPlane(IFeatureLayer layer, IPoint point)
        {
            IEnvelope areaOfInterest = layer.AreaOfInterest;
            bool result = ContainPoint(areaOfInterest, point.X, point.Y);
            if (!result) return false;

            result = layer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint
                     || layer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline
                     || layer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon;
            if (!result) return false;
            return true;
        }
        /// <summary>
        /// Samples a height at each check point's XY from the layer chosen for the configured data
        /// type. It stores the map height, the height difference and the remark, and enables every
        /// row it fills. With CollectSelectPoint set, only selected rows are handled.
        /// </summary>
        private void AutoCollectHeight()
        {
            DataTable dtData = (DataTable)gridControl1.DataSource;
            // Grid row handles follow the view's sort and filter order, so they are mapped to data
            // source indexes to compare with the table's row index i.
            List<int> lstRowIndex = ((GridView)gridView).GetSelectedRows().Select(h => ((GridView)gridView).GetDataSourceRowIndex(h)).ToList();
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                if (AccuracySettingManager.CollectSelectPoint && !lstRowIndex.Contains(i)) continue;
                double.TryParse($"{dtData.Rows[i][AccuracyDataManager.CheckPointXCoordinateColumn]}", out var x);
                double.TryParse($"{dtData.Rows[i][AccuracyDataManager.CheckPointYCoordinateColumn]}", out var y);
                double.TryParse($"{dtData.Rows[i][AccuracyDataManager.CheckPointHCoordinateColumn]}", out var checkPointHeight);
                // The lookup uses only the check point's XY. A row whose point no layer covers
                // keeps its old height values.
                ILayer heightLayer = QueryLayerByPoint(x, y, AccuracySettingManager.CollectDataType);
                if (heightLayer == null) continue;

                IPoint point = new PointClass()
                {
                    X = x,
                    Y = y
                };

                // Stays 0 when the layer is none of the three handled types. The difference is
                // then left empty.
                double graphicPointHeight = 0;
                if (heightLayer is IRasterLayer rasterLayer)
                {
                    graphicPointHeight = GetRasterHeightByPoint(rasterLayer.Raster, point);
                }
                else
                {
                    if (heightLayer is ILasDatasetLayer lasLayer)
                    {
                        graphicPointHeight = GetLasPointHeight(lasLayer.Dataset, x, y, checkPointHeight, AccuracySettingManager.LasDataSearchDistance);
                    }
                    else
                    {
                        if (heightLayer is IFeatureLayer featureLayer)
                        {
                            graphicPointHeight = GetFeatureLayerPointHeight(featureLayer, point,
                                AccuracySettingManager.HeightFieldName, 0);
                            // A -1 from the feature lookup skips the row without writing anything,
                            // after releasing the point and layer.
                            if (graphicPointHeight == -1)
                            {
                                ComReleaser.ReleaseCOMObject(point);
                                ComReleaser.ReleaseCOMObject(heightLayer);
                                continue;
                            }
                        }
                    }
                }
                dtData.Rows[i][AccuracyDataManager.GraphicPointHCoordinateColumn] = $"{Math.Round(graphicPointHeight, 3)}";
                // A zero on either side counts as "no height", leaving the difference empty.
                // Example: 52.345 and 52.100 give "0.245".
                string hDifference = checkPointHeight == 0 || graphicPointHeight == 0
                    ? ""
                    : $"{Math.Round(checkPointHeight - graphicPointHeight, 3)}";
                dtData.Rows[i][AccuracyDataManager.HeightDifferenceColumn] = hDifference;
                // An empty difference counts as 0 and so always passes the tolerance test below.
                double hDiffValue = string.IsNullOrWhiteSpace(hDifference) ? 0 : Math.Round(checkPointHeight - graphicPointHeight, 3);
                // Uses the same tolerance rule as the planar error. An empty difference or one
                // within |AllowMeanSquareError × MeanSquareErrorRate| clears "粗差" and keeps other
                // remarks; a larger one sets "粗差".
                dtData.Rows[i][AccuracyDataManager.RemarkColumn] =
                    string.IsNullOrWhiteSpace(hDifference) || Math.Abs(hDiffValue) <= Math.Abs(AccuracySettingManager.AllowMeanSquareError * AccuracySettingManager.MeanSquareErrorRate)
                        ? (dtData.Rows[i][AccuracyDataManager.RemarkColumn]?.ToString() == "粗差"
                            ? ""
                            : dtData.Rows[i][AccuracyDataManager.RemarkColumn])
                        : "粗差";
                dtData.Rows[i][AccuracyDataManager.EnabledPointColumn] = true;
                ComReleaser.ReleaseCOMObject(point);
                ComReleaser.ReleaseCOMObject(heightLayer);
            }
            // Results are recalculated once for the whole table. Then the height columns, enabled
            // flag and remark of every row, including skipped ones, are synchronised.
            RefreshCalculateResult(dtData);

            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                SynchronizeDataTable(AccuracyDataManager.GraphicPointHCoordinateColumn, dtData.Rows[i][AccuracyDataManager.GraphicPointHCoordinateColumn], i);
                SynchronizeDataTable(AccuracyDataManager.HeightDifferenceColumn, dtData.Rows[i][AccuracyDataManager.HeightDifferenceColumn], i);
                SynchronizeDataTable(AccuracyDataManager.EnabledPointColumn, dtData.Rows[i][AccuracyDataManager.EnabledPointColumn], i);
                SynchronizeDataTable(AccuracyDataManager.RemarkColumn, dtData.Rows[i][AccuracyDataManager.RemarkColumn], i);
            }
        }
    }
}
