/*
 * Finds an elevation for check points given as map X/Y and writes it into the accuracy grid's
 * DataTable. The elevation comes from the first visible layer of the configured data type that
 * covers the point: a DEM raster, a LAS point cloud, or a point, line or polygon feature layer
 * with a height field. NearestCollectHeight runs over every row, computes height differences,
 * flags gross errors, recalculates results and then passes the changed cells to
 * SynchronizeDataTable. ManualCollectHeight handles one map click. Depending on which map control
 * was clicked, the split-panel state and the auto-add checkbox, it fills a graphic height,
 * overwrites a check point, or appends a new check point row, drawing a marker and label each
 * time. Vector heights come from the nearest feature inside a window of four screen pixels plus a
 * configured distance.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.FluentDesignSystem;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Analyst3D;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DisplayUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseExtensions;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Base;
using DRAMELIO.Frame.Base.Extend;
using DevExpress.Data;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Cursor = System.Windows.Forms.Cursor;
using Polygon = ESRI.ArcGIS.Geometry.Polygon;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmPrecision : FluentDesignForm
    {

        #region 图层查询

        /// <summary>
        /// 根据点查询所处图层
        /// </summary>
        /// <param name="dataType">数据类型</param>
        private ILayer QueryLayerByPoint(double x, double y, EnumDataType dataType)
        {
            //获取所有地面数据图层
            List<ILayer> layers = GetAllLayers();

            //循环地图图层
            foreach (ILayer findLayer in layers)
            {
                // Hidden layers are skipped, so only layers shown on the map can supply heights;
                // the first matching layer in GetAllLayers order is returned.
                if (!findLayer.Visible)
                    continue;

                //查询DEM图层      
                if (dataType == EnumDataType.DEM && findLayer is IRasterLayer layerDEM && layerDEM.Raster != null)
                {
                    // Rasters are tested against the layer's visible extent, not against a dataset
                    // extent.
                    IEnvelope envelope = layerDEM.VisibleExtent;
                    if (ContainPoint(envelope, x, y))
                        return layerDEM;
                }

                //查询LiDAR
                if (dataType == EnumDataType.LiDAR && findLayer is ILasDatasetLayer lasDatasetLayer && lasDatasetLayer.Dataset != null)
                {
                    // LAS layers are tested against their area of interest.
                    IEnvelope envelope = lasDatasetLayer.AreaOfInterest;
                    if (ContainPoint(envelope, x, y))
                        return lasDatasetLayer;
                }

                //查询DLG
                if (dataType == EnumDataType.DLG && findLayer is IFeatureLayer dlgLayer)
                {
                    // The vector test requires three things: the point lies inside the layer's
                    // area of interest, the geometry is point, polyline or polygon, and the
                    // configured height field exists.
                    if (CheckVectorLayerHeight(dlgLayer, new PointClass() { X = x, Y = y }))
                    {
                        return dlgLayer;
                    }
                }
            }

            // Null means no visible layer of the requested type covers the point; callers then
            // skip the point.
            return null;
        }

        /// <summary>
        /// 获取栅格图层点高程
        /// </summary>
        private double GetRasterHeightByPoint(IRaster raster, IPoint point)
        {
            // The raster's spatial reference is taken so the query point can be projected into it
            // before sampling.
            IGeoDataset geoData = raster as IGeoDataset;
            ISpatialReference sr = geoData.SpatialReference;

            // The raster is wrapped in a surface using band index 0, so the elevation is read from
            // the first band.
            IRasterSurface rs = new RasterSurfaceClass();
            rs.PutRaster(raster, 0);
            ESRI.ArcGIS.Geodatabase.ISurface ise = rs as ESRI.ArcGIS.Geodatabase.ISurface;


            // Both branches project the point into the raster's spatial reference, so the caller's
            // point object is changed in place before GetElevation samples it.
            double z;
            //要查询高程对应的点
            if (point.SpatialReference == null)
            {
                //修改与图层相同的坐标系
                point.Project(sr);
                z = ise.GetElevation(point);
            }
            else
            {
                point.Project(sr);
                z = ise.GetElevation(point);
            }

            // The COM wrappers created or fetched here are released before returning the sampled
            // value.
            ComReleaser.ReleaseCOMObject(geoData);
            ComReleaser.ReleaseCOMObject(sr);
            ComReleaser.ReleaseCOMObject(rs);
            ComReleaser.ReleaseCOMObject(ise);

            return z;
        }

        /// <summary>
        /// 获取LAS数据点云
        /// </summary>
        private double GetLasPointHeight(ILasDataset lasDataset, double x, double y, double z, double delta)
        {
            // The method returns 0 when the query yields no array or an empty one.
            double elevation = 0;


            //找到一定范围内对应的所有点

            //查找附近最接近的点
            PointClass from = new PointClass() { X = x - delta, Y = y - delta };
            PointClass to = new PointClass() { X = x + delta, Y = y + delta };

            // The search window is a square of side 2*delta centred on (x, y). For example, x=100,
            // y=200 and delta=0.5 give 99.5..100.5 by 199.5..200.5.
            IEnvelope polygon = new EnvelopeClass();
            polygon.PutCoords(from.X, from.Y, to.X, to.Y);
            ILasPointCloud pointCloud = lasDataset as ILasPointCloud;
            // The point cloud is asked for the points that fall inside the window envelope.
            IArray array = pointCloud.GetLasPointInfo(null, polygon.Envelope, 0);
            if (array == null)
            {
                return elevation;
            }

            // The winner is the point closest in 3D to (x, y, z), where z is the row's surveyed
            // height, so elevation agreement counts as well as horizontal nearness. For example,
            // with z=10, a point 0.1 away horizontally at Z=12 scores about 2.00, while one 0.4
            // away at Z=10.1 scores about 0.41 and is chosen.
            double minValue = double.MaxValue;
            double tempValue = 0;

            WKSPointZ pointZ = new WKSPointZ();

            int count = array.Count;
            for (int i = 0; i < count; i++)
            {
                ILasPointInfo lasPointInfo = array.get_Element(i) as ILasPointInfo;
                WKSPointZ point = lasPointInfo.WksLocation;
                tempValue = CalDis(x, y, z, point.X, point.Y, point.Z);
                if (tempValue < minValue)
                {
                    minValue = tempValue;
                    pointZ = point;
                }
            }

            // pointZ starts as all zeros, so elevation is only taken from it once at least one
            // point has been examined.
            if (count > 0)
            {
                elevation = pointZ.Z;
            }
            //计算当前点的值，逐一比较取最小值并取值。

            ComReleaser.ReleaseCOMObject(from);
            // The temporary geometries and the point-cloud interface are released after the scan.
            ComReleaser.ReleaseCOMObject(to);
            ComReleaser.ReleaseCOMObject(polygon);
            ComReleaser.ReleaseCOMObject(pointCloud);

            return elevation;

        }

        /// <summary>
        /// 计算两点之前的距离
        /// </summary>
        private double CalDis(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            double dis = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2) + (z1 - z2) * (z1 - z2));
            return dis;
        }

        /// <summary>
        /// This overload gives the planar distance, ignoring height.
        /// </summary>
        private double CalDis(double x1, double y1, double x2, double y2)
        {
            double dis = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
            return dis;
        }

        /// <summary>
        /// 判断对象是否在扩展中
        /// </summary>
        private bool ContainPoint(IEnvelope envelope, double x, double y)
        {
            // A missing envelope counts as not containing the point.
            if (envelope == null)
                return false;

            // The test is inclusive: each coordinate is compared with the envelope's lower-left
            // and upper-right corners, passing 0.0001 to the comparison helpers.
            return x.GreaterThanEqual(envelope.LowerLeft.X, 0.0001) && x.LessThanEqual(envelope.UpperRight.X, 0.0001) &&
                   y.GreaterThanEqual(envelope.LowerLeft.Y, 0.0001) && y.LessThanEqual(envelope.UpperRight.Y, 0.0001);
        }

        #endregion

        #region 采集

        /// <summary>
        /// Batch-collects a height for every grid row, using the row's check point X/Y and the
        /// configured data type, search distance and height field.
        /// </summary>
        private void NearestCollectHeight()
        {
            // The grid's DataSource must be a DataTable, or this cast throws.
            DataTable marks = (DataTable)gridControl1.DataSource;
            for (int i = 0; i < marks.Rows.Count; i++)
            {
                // A failed TryParse leaves 0, so a blank coordinate cell becomes 0, and a blank H
                // becomes 0, which later suppresses the height difference.
                double.TryParse(string.Format("{0}", marks.Rows[i][AccuracyDataManager.CheckPointXCoordinateColumn]), out double x);
                double.TryParse(string.Format("{0}", marks.Rows[i][AccuracyDataManager.CheckPointYCoordinateColumn]), out double y);
                double.TryParse(string.Format("{0}", marks.Rows[i][AccuracyDataManager.CheckPointHCoordinateColumn]), out double h);

                // A row whose search neighbourhood no layer covers is left unchanged.
                ILayer layer = QueryLayerByInsertPoint(x, y, AccuracySettingManager.CollectDataType, AccuracySettingManager.NearPointSearchDistance, AccuracySettingManager.HeightFieldName);
                if (layer == null)
                    continue;

                PointClass newPoint = new PointClass() { X = x, Y = y };

                double z = 0;

                //查询DEM图层
                if (layer is IRasterLayer dem)
                {
                    // A DEM is sampled at the exact x/y; the search distance only affects which
                    // layer is picked.
                    z = GetRasterHeightByPoint(dem.Raster, newPoint);
                }

                //查询LiDAR
                if (layer is ILasDatasetLayer las)
                {
                    // For LAS, the row's surveyed H is passed as z, so the nearest point in 3D is
                    // chosen within NearPointSearchDistance.
                    z = GetLasPointHeight(las.Dataset, x, y, h, AccuracySettingManager.NearPointSearchDistance);
                }

                if (layer is IFeatureLayer dlg)
                {
                    // The search distance here widens the feature search window beyond the
                    // four-pixel tolerance.
                    z = GetFeatureLayerPointHeight(dlg, newPoint, AccuracySettingManager.HeightFieldName, AccuracySettingManager.NearPointSearchDistance);
                    // -1 means no nearby feature had a height value. The row is skipped, and the
                    // point and layer are released here because the continue bypasses the release
                    // at the end of the loop.
                    if (z == -1)
                    {
                        ComReleaser.ReleaseCOMObject(newPoint);
                        ComReleaser.ReleaseCOMObject(layer);
                        continue;
                    }
                }

                // The collected height is stored as a string rounded to 3 decimals.
                marks.Rows[i][AccuracyDataManager.GraphicPointHCoordinateColumn] = $"{Math.Round(z, 3)}";
                marks.Rows[i][AccuracyDataManager.EnabledPointColumn] = true;
                // The difference is surveyed H minus collected z, left blank when either value is
                // exactly 0. For example, h=52.345 and z=52.100 give "0.245".
                string he = h != 0 && z != 0 ? $"{Math.Round((h - z), 3)}" : "";
                marks.Rows[i][AccuracyDataManager.HeightDifferenceColumn] = he;

                double _he = string.IsNullOrWhiteSpace(he) ? 0 : Math.Round((h - z), 3);
                // A row is marked with the gross-error remark when the absolute difference exceeds
                // the absolute value of AllowMeanSquareError*MeanSquareErrorRate. For example, 0.1
                // and 2 give a limit of 0.2, so 0.245 is flagged. Otherwise an earlier gross-error
                // remark is cleared and any other remark is kept.
                marks.Rows[i][AccuracyDataManager.RemarkColumn] = !string.IsNullOrWhiteSpace(he) && Math.Abs(_he) > Math.Abs(AccuracySettingManager.AllowMeanSquareError * AccuracySettingManager.MeanSquareErrorRate) ? "粗差" : marks.Rows[i][AccuracyDataManager.RemarkColumn]?.ToString() == "粗差" ? "" : marks.Rows[i][AccuracyDataManager.RemarkColumn];

                ComReleaser.ReleaseCOMObject(newPoint);
                ComReleaser.ReleaseCOMObject(layer);
            }

            // Results are recalculated only after every row holds its final values.
            RefreshCalculateResult(marks);

            // The four columns this method may change are then passed, row by row by index, to
            // SynchronizeDataTable.
            for (int i = 0; i < marks.Rows.Count; i++)
            {
                SynchronizeDataTable(AccuracyDataManager.GraphicPointHCoordinateColumn, marks.Rows[i][AccuracyDataManager.GraphicPointHCoordinateColumn], i);
                SynchronizeDataTable(AccuracyDataManager.HeightDifferenceColumn, marks.Rows[i][AccuracyDataManager.HeightDifferenceColumn], i);
                SynchronizeDataTable(AccuracyDataManager.EnabledPointColumn, marks.Rows[i][AccuracyDataManager.EnabledPointColumn], i);
                SynchronizeDataTable(AccuracyDataManager.RemarkColumn, marks.Rows[i][AccuracyDataManager.RemarkColumn], i);
            }

        }

        /// <summary>
        /// 根据参数查询图层
        /// </summary>
        private ILayer QueryLayerByInsertPoint(double x, double y, EnumDataType dataType, double threshold, string heightField)
        {
            // Unlike QueryLayerByPoint, a layer matches if any corner of a square of half-side
            // threshold around the point is inside its extent. So a point up to threshold outside
            // the extent still finds the layer. For example, with an extent of X 0..100 and
            // threshold 1, x=100.5 matches through its 99.5 corners.
            List<ILayer> layers = GetAllLayers();

            //循环地图图层
            foreach (ILayer findLayer in layers)
            {
                if (!findLayer.Visible)
                    continue;

                //查询DEM图层
                if (dataType == EnumDataType.DEM && findLayer is IRasterLayer layerDEM && layerDEM.Raster != null)
                {
                    IEnvelope envelope = layerDEM.VisibleExtent;
                    if (ContainPoint(envelope, x - threshold, y - threshold) ||
                        ContainPoint(envelope, x - threshold, y + threshold) ||
                        ContainPoint(envelope, x + threshold, y - threshold) ||
                        ContainPoint(envelope, x + threshold, y + threshold))
                        return layerDEM;
                }

                //查询LiDAR
                if (dataType == EnumDataType.LiDAR && findLayer is ILasDatasetLayer lasDatasetLayer && lasDatasetLayer.Dataset != null)
                {
                    IEnvelope envelope = lasDatasetLayer.AreaOfInterest;
                    if (ContainPoint(envelope, x - threshold, y - threshold) ||
                        ContainPoint(envelope, x - threshold, y + threshold) ||
                        ContainPoint(envelope, x + threshold, y - threshold) ||
                        ContainPoint(envelope, x + threshold, y + threshold))
                        return lasDatasetLayer;
                }

                //查询DLG
                if (dataType == EnumDataType.DLG && findLayer is IFeatureLayer dlgLayer)
                {
                    // Feature classes that are not point, polyline or polygon are skipped by the
                    // empty branch and its else.
                    if (dlgLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint ||
                        dlgLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline
                        || dlgLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon
                        )
                    {

                    }
                    else
                    {
                        continue;
                    }

                    // The corner test uses the layer's area of interest.
                    IEnvelope envelope = findLayer.AreaOfInterest;
                    bool isIn = ContainPoint(envelope, x - threshold, y - threshold) ||
                       ContainPoint(envelope, x - threshold, y + threshold) ||
                       ContainPoint(envelope, x + threshold, y - threshold) ||
                       ContainPoint(envelope, x + threshold, y + threshold);
                    if (!isIn) continue;

                    //判断高程字段是否存在
                    isIn = (dlgLayer as IFeatureLayer).FeatureClass.FindField(heightField) > -1;
                    // Layers without the configured height field are skipped, so a returned vector
                    // layer always has that field.
                    if (!isIn) continue;

                    return findLayer;

                }
            }

            return null;
        }

        private IPoint SearchNearestPoint(double x, double y)
        {
            IPoint result = new PointClass();

            return result;
        }

        #endregion

        #region 采集

        /// <summary>
        /// 采集检查点
        /// </summary>
        public void ManualCollectHeight(AxMapControl axMapControl, int rowIndex, double x, double y)
        {
            // Collects the height for one clicked map location and updates the row at rowIndex, or
            // appends a new row.
            DataTable marks = (DataTable)gridControl1.DataSource;

            PointClass point = new PointClass() { X = x, Y = y };
            double z = 0;

            // In DLG mode, every visible feature layer and the direct children of group layers are
            // tried until one yields a height.
            if (AccuracySettingManager.CollectDataType == EnumDataType.DLG)
            {
                z = GetDLGPointHeight(point);

                //获取不到高程数据
                if (z < 0)
                {
                    // A negative result means no layer produced a value, so the user is told to
                    // check the layer type and the height field, and nothing is written.
                    XtraMessageBoxEx.Show($"高程值获取失败，请检查底图数据图层类型是否正确或是否存在高程值字段：{AccuracySettingManager.HeightFieldName}。");
                    return;
                }
            }
            else if (AccuracySettingManager.CollectDataType == EnumDataType.DEM || AccuracySettingManager.CollectDataType == EnumDataType.LiDAR)
            {
                //查询图层
                ILayer layer = QueryLayerByPoint(x, y, AccuracySettingManager.CollectDataType);

                // When no layer covers the click, the method returns silently and the grid is
                // unchanged.
                if (layer == null)
                    return;

                // h is only read for LiDAR, where it serves as the target elevation in the 3D
                // nearest-point search.
                double h = 0;

                //查询DEM图层
                if (layer is IRasterLayer dem)
                {
                    z = GetRasterHeightByPoint(dem.Raster, point);
                }
                else
                {
                    //查询LiDAR
                    if (layer is ILasDatasetLayer las)
                    {
                        double.TryParse(string.Format("{0}", marks.Rows[rowIndex][AccuracyDataManager.CheckPointHCoordinateColumn]), out h);
                        // Manual LAS picking uses LasDataSearchDistance, while batch collection
                        // uses NearPointSearchDistance.
                        z = GetLasPointHeight(las.Dataset, x, y, h, AccuracySettingManager.LasDataSearchDistance);
                    }
                }
            }

            // For a data type other than DLG, DEM or LiDAR, z is still 0 at this point and is
            // written as 0.
            ComReleaser.ReleaseCOMObject(point);

            int selectRowIndex = -1;

            #region 采集野外实测点
            // With a single panel visible, clicks on axMapControl1 fill the graphic height. With
            // both panels visible, axMapControl2 fills the graphic height and axMapControl1 fills
            // check points. Any other combination returns without refreshing the grid.
            if ((splitContainerControl2.PanelVisibility != SplitPanelVisibility.Both && axMapControl == axMapControl1) ||
                splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both && axMapControl == axMapControl2)
            {
                // The graphic height is stored rounded to 3 decimals, and the row is enabled.
                marks.Rows[rowIndex][AccuracyDataManager.GraphicPointHCoordinateColumn] = $"{Math.Round(z, 3)}";
                marks.Rows[rowIndex][AccuracyDataManager.EnabledPointColumn] = true;

                //绘制采集点
                string text = string.Format("{0}", marks.Rows[rowIndex][AccuracyDataManager.PointNumColumn]);
                List<IElement> element = new List<IElement>();
                element.Add(DrawPoint(axMapControl, x, y,
                    AccuracySettingManager.GraphicPointColor, AccuracySettingManager.GraphicPointSize));

                element.Add(DrawText(axMapControl, x, y, text,
                    AccuracySettingManager.GraphicPointColor, AccuracySettingManager.GraphicPointSize));

                // Markers drawn earlier for this row are removed before the new list is stored, so
                // each row keeps one marker and one label.
                List<IElement> originalPoint = marks.Rows[rowIndex][AccuracyDataManager.GraphicPointElementColumn] as List<IElement>;
                originalPoint?.ForEach((v) => RemoveElemet(v));

                marks.Rows[rowIndex][AccuracyDataManager.GraphicPointElementColumn] = element;
            }
            #endregion

            #region 采集检查点

            else if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both && !cbxAutoAddChPt.Checked && axMapControl == axMapControl1)
            {
                // The check point's H, X and Y are all overwritten with the clicked values, and
                // its marker is replaced as in the branch above.
                marks.Rows[rowIndex][AccuracyDataManager.CheckPointHCoordinateColumn] = $"{Math.Round(z, 3)}";
                marks.Rows[rowIndex][AccuracyDataManager.EnabledPointColumn] = true;

                //绘制采集点
                string text = string.Format("{0}", marks.Rows[rowIndex][AccuracyDataManager.PointNumColumn]);
                List<IElement> element = new List<IElement>();
                element.Add(DrawPoint(axMapControl, x, y,
                    AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize));

                element.Add(DrawText(axMapControl, x, y, text,
                    AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize));

                List<IElement> originalPoint = marks.Rows[rowIndex][AccuracyDataManager.CheckPointElementColumn] as List<IElement>;
                originalPoint?.ForEach((v) => RemoveElemet(v));

                marks.Rows[rowIndex][AccuracyDataManager.CheckPointElementColumn] = element;
                marks.Rows[rowIndex][AccuracyDataManager.CheckPointXCoordinateColumn] = x;
                marks.Rows[rowIndex][AccuracyDataManager.CheckPointYCoordinateColumn] = y;
            }

            #endregion


            #region 智能识别，自动增加点

            else if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both && cbxAutoAddChPt.Checked && axMapControl == axMapControl1)
            {

                #region  采集数据
                // In auto-add mode, each click creates a new check point row instead of editing
                // rowIndex.
                DataRow newRow = marks.NewRow();

                // The first row is named "P1"; later names come from GeneralPointNum, applied to
                // the last row's point number.
                string pointName = marks.Rows.Count < 1 ? "P1" : GeneralPointNum(string.Format("{0}", marks.Rows[marks.Rows.Count - 1][AccuracyDataManager.PointNumColumn]));
                newRow[AccuracyDataManager.PointNumColumn] = pointName;

                newRow[AccuracyDataManager.CheckPointXCoordinateColumn] = x;
                newRow[AccuracyDataManager.CheckPointYCoordinateColumn] = y;
                newRow[AccuracyDataManager.CheckPointHCoordinateColumn] = $"{Math.Round(z, 3)}";

                //绘制采集点
                string text = ($"{pointName}");
                List<IElement> element = new List<IElement>();
                element.Add(DrawPoint(axMapControl, x, y,
                    AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize));

                element.Add(DrawText(axMapControl, x, y, text,
                   AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize));

                newRow[AccuracyDataManager.CheckPointElementColumn] = element;

                // New rows start disabled, unlike the other two branches, which enable the edited
                // row.
                newRow[AccuracyDataManager.EnabledPointColumn] = false;

                marks.Rows.Add(newRow);

                // Only this branch sets selectRowIndex, so only appended rows receive focus after
                // the refresh.
                selectRowIndex = marks.Rows.Count - 1;
                #endregion

            }
            #endregion

            else return;


            // The grid is refreshed for all three branches.
            RefreshGridData(marks);

            if (selectRowIndex < 0)
                return;

            gridView.FocusedRowHandle = selectRowIndex;
            gridView.SelectRow(selectRowIndex);

        }


        /// <summary>
        /// 查询矢量数据点高程
        /// </summary>
        private double GetDLGPointHeight(IPoint point)
        {
            // Returns the height from the first visible qualifying feature layer with a nearby
            // valued feature, or -1.
            List<ILayer> layers = GetAllLayers();
            foreach (ILayer lyr in layers)
            {
                if (!lyr.Visible)
                    continue;

                if (lyr is IFeatureLayer featureLayer)
                {
                    if (!CheckVectorLayerHeight(featureLayer, point))
                        continue;


                    //查询图层
                    double z = GetFeatureLayerPointHeight(featureLayer, point, AccuracySettingManager.HeightFieldName);
                    // A result above -1 ends the search immediately; later layers are never
                    // queried.
                    if (z > -1)
                        return z;
                }
                else if (lyr is IGroupLayer groupLayer)
                {
                    // Only the direct children of a group are examined. A nested group fails the
                    // IFeatureLayer cast and is skipped.
                    ICompositeLayer cLayer = lyr as ICompositeLayer;
                    int count = cLayer.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ILayer groupLayer1 = cLayer.get_Layer(i);

                        if (!groupLayer1.Visible)
                            continue;

                        IFeatureLayer fea = groupLayer1 as IFeatureLayer;

                        if (fea == null)
                            continue;

                        if (!CheckVectorLayerHeight(fea, point))
                            continue;

                        //查询图层
                        double z = GetFeatureLayerPointHeight(fea, point, AccuracySettingManager.HeightFieldName);
                        if (z > -1)
                            return z;

                    }
                }

            }

            return -1;
        }

        /// <summary>
        /// Decides whether a feature layer can supply a height at the point; a false result lets
        /// callers skip the spatial query entirely.
        /// </summary>
        private bool CheckVectorLayerHeight(IFeatureLayer layer, IPoint point)
        {

            //判断当前点是否在图层范围内
            IEnvelope envelope = layer.AreaOfInterest;
            // A point outside the layer's area of interest rejects the layer first, before the
            // geometry type and field checks.
            bool isIn = ContainPoint(envelope, point.X, point.Y);
            if (!isIn)
                return false;

            isIn = layer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint ||
           layer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline
           || layer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon;

            if (!isIn)
                return false;

            //判断高程字段是否存在
            isIn = layer.FeatureClass.FindField(AccuracySettingManager.HeightFieldName) > -1;

            if (!isIn)
                return false;

            return true;


        }

        /// <summary>
        /// Returns the height field value of the feature nearest the point within the search
        /// window, or -1 when none has a value.
        /// </summary>
        private double GetFeatureLayerPointHeight(IFeatureLayer layer, IPoint point, string selectFieldName, double searchDistance = 0)
        {
            // The ComReleaser releases the filter, cursor and features when the block exits,
            // including through the return.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IActiveView activeView = axMapControl1.Map as IActiveView;
                ITopologicalOperator topo = point as ITopologicalOperator;

                // The tolerance is four screen pixels in map units plus searchDistance. For
                // example, at 0.05 map units per pixel with searchDistance 1, it is 0.2 + 1 = 1.2.
                double threshold = ConvertPixelsToMapUnits(activeView, 4);
                threshold += searchDistance;

                // Taking the envelope of the buffer turns the search area into a square of side
                // 2*threshold.
                IGeometry buff = topo.Buffer(threshold);
                IGeometry searchGeo = buff.Envelope;

                var pSpaFil = new SpatialFilterClass();
                comReleaser.ManageLifetime(pSpaFil);
                pSpaFil.Geometry = searchGeo;
                IFeatureClass feaClass = layer.FeatureClass;
                // The relation depends on geometry type: points must lie inside the window,
                // polylines must cross it, and polygons need only intersect it. Other types keep
                // the filter's default relation.
                switch (feaClass.ShapeType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        pSpaFil.SpatialRel = esriSpatialRelEnum.esriSpatialRelContains;
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        pSpaFil.SpatialRel = esriSpatialRelEnum.esriSpatialRelCrosses;
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        pSpaFil.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                        break;
                    default:
                        break;
                }

                // A recycling cursor is used, so each feature's values are read before the next
                // NextFeature call.
                IFeatureCursor feaCur = feaClass.Search(pSpaFil, true);
                comReleaser.ManageLifetime(feaCur);

                IFeature feature;
                double _minDis = double.MaxValue;
                double z = -1;

                while ((feature = feaCur.NextFeature()) != null)
                {
                    comReleaser.ManageLifetime(feature);

                    // The field index is looked up on each feature's own Fields collection.
                    int indexH = feature.Fields.FindField(selectFieldName);
                    object value = feature.get_Value(indexH);

                    // Features with a null height are ignored and cannot win.
                    if (value == null || value == DBNull.Value)
                        continue;

                    // A non-numeric height parses as 0.
                    double.TryParse(string.Format("{0}", value), out double h);

                    //判断点到x、y坐标距离
                    IProximityOperator process = feature.Shape as IProximityOperator;

                    if (process == null)
                        continue;

                    // This is the planar distance from the feature geometry to the point. The
                    // smallest distance wins, and on ties the first feature found is kept.
                    double ddd = process.ReturnDistance(point);

                    if (ddd < _minDis)
                    {
                        z = h;
                        _minDis = ddd;
                    }
                }

                // -1 remains when no feature in the window had a usable height.
                return z;

            }
        }

        /// <summary>
        /// Derives map units per pixel as the visible bounds width divided by the pixel span
        /// between the top-left and top-right corners. For example, 500 map units over 1000 pixels
        /// gives 0.5, so 4 pixels are 2 map units.
        /// </summary>
        private double ConvertPixelsToMapUnits(IActiveView pActiveView, double pixelUnits)
        {
            //get the extent of the active view
            IPoint upLeft = pActiveView.ScreenDisplay.DisplayTransformation.VisibleBounds.UpperLeft;
            IPoint upRight = pActiveView.ScreenDisplay.DisplayTransformation.VisibleBounds.UpperRight;

            Int32 pixelUpLeft = 0;
            Int32 pixelUpRight = 0;
            Int32 temp = 0;

            // Only the x pixel coordinates are used; the y output goes into temp.
            pActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(upLeft, out pixelUpLeft, out temp);
            pActiveView.ScreenDisplay.DisplayTransformation.FromMapPoint(upRight, out pixelUpRight, out temp);
            int length = pixelUpRight - pixelUpLeft;

            double mapWidth = pActiveView.ScreenDisplay.DisplayTransformation.VisibleBounds.Width;
            double pConvFactor = mapWidth / length;

            //multiply by the conversion factor to get the map units
            return pixelUnits * pConvFactor;
        }

        #endregion



    }
}
