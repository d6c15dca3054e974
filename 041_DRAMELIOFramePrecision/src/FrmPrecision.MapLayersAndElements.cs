/*
 * Turns data files into map layers and runs the point-collection mode of the precision form.
 * LoadData adds shapefiles, CAD drawings, other vector workspaces and rasters as layers, then
 * records in ProjectPointUtil whether the map is geographic. StartCollectPoint chooses plane or
 * height collection from _precisionType and may ask the user for a method. It then installs snap
 * tools through EnabledSnapPoint, sets MouseState and the cursors, and moves to the focused grid
 * row with MoveAndZoomToRow. The graphics helpers draw, remove and highlight elements, and
 * axMapControl2 takes part only while splitContainerControl2 shows both panels.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Path = System.IO.Path;

namespace DRAMELIO.Frame.Precision
{
	public partial class FrmPrecision : DevExpress.XtraBars.FluentDesignSystem.FluentDesignForm
	{
		/// <summary>
		/// Returns the created layers in input order, or an empty list for null or empty input. For
		/// a workspace the list holds its child feature layers, not the group layer that is added
		/// to the map.
		/// </summary>
		private List<ILayer> LoadData(AxMapControl axMapControl, List<string> filePaths)
		{
			List<ILayer> list = new List<ILayer>();
			if (filePaths == null || filePaths.Count < 1)
			{
				return list;
			}
			foreach (string item in filePaths)
			{
				// Any path that FileHelper does not report as vector data is opened as a raster
				// layer in the else branch.
				if (FileHelper.isVectorData(item))
				{
					if (".shp".Equals(Path.GetExtension(item), StringComparison.OrdinalIgnoreCase))
					{
						// A shapefile becomes one feature layer, named by the feature class alias
						// rather than the file name.
						IFeatureClass featureClass = OpenData.OpenFeatureClass(item);
						FeatureLayerClass featureLayer = new FeatureLayerClass
						{
							FeatureClass = featureClass,
							Name = featureClass.AliasName
						};
						axMapControl.Map.AddLayer(featureLayer);
						list.Add(featureLayer);
						continue;
					}
					if (".dwg".Equals(Path.GetExtension(item), StringComparison.OrdinalIgnoreCase))
					{
						// Only the workspace factory and workspaces are registered with the
						// releaser, so they are freed at the end of the block while the drawing
						// dataset and CAD layer stay in use.
						using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
						{
							IWorkspaceFactory workspaceFactory = new CadWorkspaceFactoryClass();
							comReleaser.ManageLifetime(workspaceFactory);
							// The CAD workspace is opened on the containing folder, and the
							// drawing is then opened by its file name within it.
							IWorkspace fileWorkspace = workspaceFactory.OpenFromFile(Path.GetDirectoryName(item), 0);
							comReleaser.ManageLifetime(fileWorkspace);
							ICadDrawingWorkspace cadDrawingWorkspace = fileWorkspace as ICadDrawingWorkspace;
							comReleaser.ManageLifetime(cadDrawingWorkspace);
							ICadDrawingDataset cadDrawingDataset = cadDrawingWorkspace.OpenCadDrawingDataset(Path.GetFileName(item));
							CadLayerClass cadLayer = new CadLayerClass
							{
								CadDrawingDataset = cadDrawingDataset,
								Name = Path.GetFileNameWithoutExtension(item)
							};
							axMapControl.Map.AddLayer(cadLayer);
							list.Add(cadLayer);
						}
						continue;
					}
					// Other vector paths are opened as workspaces; a path with no workspace or no
					// feature classes is skipped silently and adds no layer.
					IWorkspace workspace = OpenData.OpenWorkspace(item);
					if ((object)workspace == null)
					{
						continue;
					}
					IList<IFeatureClass> featureClasses = workspace.GetFeatureClass();
					if (featureClasses == null || featureClasses.Count < 1)
					{
						continue;
					}
					// One group layer per workspace, named after the file, collects a feature
					// layer for each feature class.
					IGroupLayer groupLayer = new GroupLayerClass
					{
						Name = Path.GetFileNameWithoutExtension(item)
					};
					foreach (IFeatureClass itemFeatureClass in featureClasses)
					{
						if (featureClasses == null)
						{
							continue;
						}
						FeatureLayerClass featureLayerClass = new FeatureLayerClass
						{
							FeatureClass = itemFeatureClass,
							Name = itemFeatureClass.AliasName
						};
						groupLayer.Add(featureLayerClass);
						list.Add(featureLayerClass);
						ComReleaser.ReleaseCOMObject(itemFeatureClass);
					}
					axMapControl.Map.AddLayer(groupLayer);
					ComReleaser.ReleaseCOMObject(workspace);
				}
				else
				{
					using (new ESRI.ArcGIS.ADF.ComReleaser())
					{
						IRasterLayer rasterLayer = new RasterLayerClass();
						rasterLayer.CreateFromFilePath(item);
						axMapControl.AddLayer(rasterLayer);
						list.Add(rasterLayer);
					}
				}
			}
			axMapControl.Refresh();
			// Runs after all layers are added, so the map's final spatial reference decides the
			// flag; in the projected case only IsGeoSp is cleared and the stored SpatialReference
			// keeps its earlier value.
			if (axMapControl.Map.SpatialReference is IGeographicCoordinateSystem)
			{
				ProjectPointUtil.IsGeoSp = true;
				ProjectPointUtil.SpatialReference = axMapControl.Map.SpatialReference;
			}
			else
			{
				ProjectPointUtil.IsGeoSp = false;
			}
			return list;
		}

		private void ZoomToFullExtend(AxMapControl axMapControl)
		{
			ZoomToLayers(axMapControl, GetAllLayers());
		}

		/// <summary>
		/// Shows a message when the list is null or empty; otherwise it unions the AreaOfInterest
		/// of every non-null layer, and if none has one the view is left unchanged.
		/// </summary>
		private void ZoomToLayers(AxMapControl axMapControl, List<ILayer> layers)
		{
			if (layers == null || layers.Count < 1)
			{
				XtraMessageBoxEx.Show("所选图层为空！");
				return;
			}
			IEnvelope envelope = null;
			foreach (ILayer layer in layers)
			{
				if ((object)layer == null)
				{
					continue;
				}
				IEnvelope areaOfInterest = layer.AreaOfInterest;
				if ((object)areaOfInterest == null)
				{
					continue;
				}
				if ((object)envelope == null)
				{
					envelope = areaOfInterest;
				}
				else
				{
					envelope.Union(areaOfInterest);
				}
			}
			if ((object)envelope != null)
			{
				// As a ratio, both sides grow by half around the centre, e.g. a 100 by 40 envelope
				// becomes 150 by 60, leaving a margin around the data.
				envelope.Expand(1.5, 1.5, asRatio: true);
				axMapControl.ActiveView.Extent = envelope;
				axMapControl.Refresh();
			}
		}

		/// <summary>
		/// Deletes each non-null layer from the map and refreshes once after the loop rather than
		/// per layer.
		/// </summary>
		private void RemoveLayer(AxMapControl axMapControl, List<ILayer> layers)
		{
			if (layers == null || layers.Count < 1)
			{
				return;
			}
			foreach (ILayer layer in layers)
			{
				if ((object)layer == null)
				{
					continue;
				}
				axMapControl.Map.DeleteLayer(layer);
				axMapControl.Map.DeleteLayer(layer);
			}
			axMapControl.Refresh();
		}

		private void StartCollectPoint(bool enabled)
		{
			// Switching off restores the default cursors and MouseState, clears the shown result,
			// removes the snap tools from the maps and resets the button caption.
			if (!enabled)
			{
				Cursor = Cursors.Default;
				axMapControl1.MousePointer = esriControlsMousePointer.esriPointerDefault;
				if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both)
				{
					axMapControl2.MousePointer = esriControlsMousePointer.esriPointerDefault;
				}
				MouseState = EnumMouseState.Default;
				splitContainerControl1.Panel2.Cursor = Cursors.Default;
				RefreshCalculateResult(null);
				EnabledSnapPoint(enable: false);
				btnCollect.Text = "4.开始采集";
			}
			else
			{
				if (axMapControl1.LayerCount < 1)
				{
					XtraMessageBoxEx.Show("请先添加底图数据！");
					return;
				}
				// For plane collection with both maps visible, same-point collection is assumed
				// and no method dialog is shown.
				if (_precisionType == EnumPrecisionType.Plane)
				{
					bool bothMapsVisible = splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both;
					bool sameCollect = bothMapsVisible;
					if (!sameCollect)
					{
						FrmCollectPlaneMethod frmCollectPlaneMethod = new FrmCollectPlaneMethod();
						if (frmCollectPlaneMethod.ShowDialog() != DialogResult.OK)
						{
							return;
						}
						// Auto collects every point at once behind a wait dialog and returns
						// without entering interactive mode; Manual falls through, SamePoint turns
						// on same-point collection, and any other value aborts.
						switch (AccuracySettingManager.PlaneCollectMethod)
						{
						case EnumCollectMethod.Auto:
						{
							EnabledSameCollect(enabled: false);
							WaitDialogForm planeWaitDialogForm = new WaitDialogForm("请稍后...", "正在采集点位", new Size(160, 40));
							planeWaitDialogForm.Show();
							NearestCollectPlane();
							planeWaitDialogForm.Close();
							XtraMessageBoxEx.Show("采集完成!");
							return;
						}
						case EnumCollectMethod.Manual:
							break;
						case EnumCollectMethod.SamePoint:
							sameCollect = true;
							break;
						default:
							return;
						}
						if (sameCollect)
						{
							btnImportPoint.Visible = false;
						}
					}
					// Imported check points are required only when not collecting same points;
					// DataSource is expected to be a DataTable.
					if (!sameCollect && (gridControl1.DataSource as DataTable).Rows.Count < 1)
					{
						XtraMessageBoxEx.Show("请先导入检测点！");
						return;
					}
					if (sameCollect)
					{
						EnabledSameCollect(enabled: true);
					}
					btnCollect.Text = "4.停止采集";
					EnabledSnapPoint();
					Cursor = Cursors.Cross;
					axMapControl1.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
					if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both)
					{
						axMapControl2.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
					}
					splitContainerControl1.Panel2.Cursor = Cursors.Cross;
					MouseState = EnumMouseState.PlaneCollect;
					// A negative focused row handle, meaning no row is focused, starts collection
					// at row 0.
					int planeCollectRowIndex = gridView.FocusedRowHandle;
					planeCollectRowIndex = ((planeCollectRowIndex < 0) ? 0 : planeCollectRowIndex);
					editScaleRatio.EditValue = 50;
					// Same-point collection with the second map hidden first asks for a base map
					// to load into axMapControl2.
					if (sameCollect && !bothMapsVisible)
					{
						LoadBaseMap(axMapControl2, "请选择加载的底图");
					}
					MoveAndZoomToRow(planeCollectRowIndex);
					if (sameCollect)
					{
						cbxMapLinkage.Checked = true;
					}
				}
				else
				{
					// ALL serves as a start marker: the first visible layer kind replaces it and
					// later kinds are OR-ed in, e.g. a visible feature layer then a raster layer
					// give Vector, then Vector|Raster. If no visible layer matches, the value
					// stays ALL. Only axMapControl1 layers are checked, with group layers
					// flattened.
					AccuracySettingManager.CollectDataType = EnumDataType.ALL;
					List<ILayer> allLayers = GetAllLayers();
					foreach (ILayer item in allLayers)
					{
						if (!item.Visible)
						{
							continue;
						}
						if (item is IFeatureLayer)
						{
							AccuracySettingManager.CollectDataType = ((AccuracySettingManager.CollectDataType != EnumDataType.ALL) ? (AccuracySettingManager.CollectDataType | EnumDataType.Vector) : EnumDataType.Vector);
						}
						if (item is IRasterLayer)
						{
							AccuracySettingManager.CollectDataType = ((AccuracySettingManager.CollectDataType != EnumDataType.ALL) ? (AccuracySettingManager.CollectDataType | EnumDataType.Raster) : EnumDataType.Raster);
						}
						if (item is ILasDatasetLayer)
						{
							AccuracySettingManager.CollectDataType = ((AccuracySettingManager.CollectDataType != EnumDataType.ALL) ? (AccuracySettingManager.CollectDataType | EnumDataType.TIN) : EnumDataType.TIN);
						}
					}
					// The method dialog appears only with a single map; with both maps visible the
					// method is forced to SamePoint.
					if (splitContainerControl2.PanelVisibility != SplitPanelVisibility.Both)
					{
						FrmCollectMethod frmCollectMethod = new FrmCollectMethod();
						if (frmCollectMethod.ShowDialog() != DialogResult.OK)
						{
							return;
						}
					}
					else
					{
						AccuracySettingManager.HeightCollectMethod = EnumCollectMethod.SamePoint;
					}
					WaitDialogForm waitDialogForm = null;
					if (AccuracySettingManager.HeightCollectMethod != EnumCollectMethod.SamePoint && (gridControl1.DataSource as DataTable).Rows.Count < 1)
					{
						XtraMessageBoxEx.Show("请先导入检测点！");
						return;
					}
					// Auto and Nearest run to completion synchronously and are the only cases that
					// create a wait dialog, which later decides whether the completion message is
					// shown. Manual and SamePoint enter interactive mode instead.
					switch (AccuracySettingManager.HeightCollectMethod)
					{
						case EnumCollectMethod.Auto:
							EnabledSameCollect(enabled: false);
							waitDialogForm = new WaitDialogForm("请稍后...", "正在采集高程值", new Size(160, 40));
							waitDialogForm.Show();
							AutoCollectHeight();
							break;
						case EnumCollectMethod.Nearest:
							EnabledSameCollect(enabled: false);
							waitDialogForm = new WaitDialogForm("请稍后...", "正在采集高程值", new Size(160, 40));
							waitDialogForm.Show();
							NearestCollectHeight();
							break;
						default:
							if(AccuracySettingManager.HeightCollectMethod==EnumCollectMethod.Manual){
								EnabledSameCollect(enabled: false);
								btnCollect.Text = "4.停止采集";
								EnabledSnapPoint();
								Cursor = Cursors.Cross;
								axMapControl1.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
								MouseState = EnumMouseState.HeightManualCollect;
								splitContainerControl1.Panel2.Cursor = Cursors.Cross;
								int heightCollectRowIndex = gridView.FocusedRowHandle;
								heightCollectRowIndex = ((heightCollectRowIndex < 0) ? 0 : heightCollectRowIndex);
								editScaleRatio.EditValue = 50;
								MoveAndZoomToRow(heightCollectRowIndex);
							}else if(AccuracySettingManager.HeightCollectMethod==EnumCollectMethod.SamePoint){
								btnCollect.Text = "4.停止采集";
								bool bothMapsVisible = splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both;
								btnImportPoint.Visible = false;
								EnabledSameCollect(enabled: true);
								EnabledSnapPoint();
								Cursor = Cursors.Cross;
								axMapControl1.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
								axMapControl2.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
								MouseState = EnumMouseState.HeightManualCollect;
								splitContainerControl1.Panel2.Cursor = Cursors.Cross;
								int heightCollectRowIndex = gridView.FocusedRowHandle;
								heightCollectRowIndex = ((heightCollectRowIndex < 0) ? 0 : heightCollectRowIndex);
								editScaleRatio.EditValue = 50;
								if (!bothMapsVisible)
								{
									LoadBaseMap(axMapControl2, "请选择加载的底图");
								}
								MoveAndZoomToRow(heightCollectRowIndex);
								cbxMapLinkage.Checked = true;
							}
							break;
						}
						waitDialogForm?.Close();
						if (waitDialogForm != null)
						{
							XtraMessageBoxEx.Show("采集完成!");
						}
				}
			}
		}

		/// <summary>
		/// 移动视角位置到gridView中rowIndex行对应的点位。
		/// </summary>
		public void MoveAndZoomToRow(int rowIndex)
		{
			// An index past the last row means every point has been visited. In dual-map mode the
			// view zooms to all layers of the first map; otherwise the user is asked, and a yes
			// ends collection.
			if (rowIndex >= gridView.RowCount)
			{
				if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both)
				{
					ZoomToFullExtend(axMapControl1);
				}
				else if (XtraMessageBoxEx.ShowQuestion("所有点已采集完成，是否结束采集？"))
				{
					EnabledSnapPoint();
					StartCollectPoint(enabled: false);
				}
			}
			else
			{
				gridView.ClearSelection();
				gridView.SelectRow(rowIndex);
				gridView.FocusedRowHandle = rowIndex;
				DataTable dataTable = (DataTable)gridControl1.DataSource;
				// Coordinates are read by formatting the cell as text and parsing it, so an empty
				// or non-numeric cell throws here.
				double x = double.Parse($"{dataTable.Rows[rowIndex][AccuracyDataManager.CheckPointXCoordinateColumn]}");
				double y = double.Parse($"{dataTable.Rows[rowIndex][AccuracyDataManager.CheckPointYCoordinateColumn]}");
				PanMapToPoint(x, y);
				// The element column stores a List<IElement>; only the first element is
				// highlighted, and an empty list or a missing geometry leaves the view panned but
				// unhighlighted.
				List<IElement> list = (List<IElement>)dataTable.Rows[rowIndex][AccuracyDataManager.CheckPointElementColumn];
				if (list.Count < 1 || (object)list[0].Geometry == null)
				{
					return;
				}
				FlashShape(list[0]);
			}
		}

		/// <summary>
		/// Keeps the current size of the first map's extent, recentres it on the point and assigns
		/// that same envelope to every active map.
		/// </summary>
		private void PanMapToPoint(double x, double y)
		{
			IPoint point = new PointClass();
			point.PutCoords(x, y);
			List<AxMapControl> list = new List<AxMapControl>();
			list.Add(axMapControl1);
			if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both)
			{
				list.Add(axMapControl2);
			}
			IEnvelope envelope = axMapControl1.Extent;
			envelope.CenterAt(point);
			// _isMapSyncing is true only while the extents are being assigned and is cleared right
			// after.
			_isMapSyncing = true;
			list.ForEach(delegate(AxMapControl v)
			{
				v.Extent = envelope;
			});
			_isMapSyncing = false;
		}

		/// <summary>
		/// Enabling builds a new SnapTool for each active map and wires its mouse callbacks to
		/// MapOnMouseDown and MapOnMouseMove; disabling just clears CurrentTool on each map.
		/// </summary>
		private void EnabledSnapPoint(bool enable = true)
		{
			List<AxMapControl> list = new List<AxMapControl>();
			list.Add(axMapControl1);
			if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both)
			{
				list.Add(axMapControl2);
			}
			if (enable)
			{
				foreach (AxMapControl item in list)
				{
					SnapTool snapTool = new SnapTool(item);
					item.CurrentTool = snapTool;
					snapTool.MouseDownCallbackEvent += MapOnMouseDown;
					snapTool.MouseMoveCallbackEvent += MapOnMouseMove;
					snapTool.EnabledSnap(true);
				}
			}
			else
			{
				list.ForEach(delegate(AxMapControl v)
				{
					v.CurrentTool = null;
				});
			}
		}

		/// <summary>
		/// Returns the leaf layers of axMapControl1 in top-level order, expanding group layers
		/// depth-first.
		/// </summary>
		private List<ILayer> GetAllLayers()
		{
			List<ILayer> list = new List<ILayer>();
			int layerCount = axMapControl1.Map.LayerCount;
			for (int i = 0; i < layerCount; i++)
			{
				ILayer layer = axMapControl1.Map.Layer[i];
				list.AddRange(GetLayers(layer));
			}
			return list;
		}

		private List<ILayer> GetLayers(ILayer layer)
		{
			// Only the GroupLayer class is expanded; any other layer, including other composite
			// kinds, is returned as a single entry.
			if (!(layer is GroupLayer))
			{
				return new List<ILayer>
				{
					layer
				};
			}
			List<ILayer> list = new List<ILayer>();
			ICompositeLayer compositeLayer = layer as ICompositeLayer;
			int count = compositeLayer.Count;
			for (int i = 0; i < count; i++)
			{
				list.AddRange(GetLayers(compositeLayer.Layer[i]));
			}
			return list;
		}

		/// <summary>
		/// Draws an X marker in the colour's RGB (alpha ignored), inserts it at index 0 of the
		/// map's graphics container, refreshes only the graphics phase, and returns the element so
		/// the caller can remove it later.
		/// </summary>
		private IElement DrawPoint(AxMapControl axMapControl, double x, double y, Color color, double size)
		{
			IMap map = axMapControl.Map;
			IPoint point = new PointClass();
			point.PutCoords(x, y);
			ISimpleMarkerSymbol symbol = new SimpleMarkerSymbolClass
			{
				Angle = 0.0,
				Size = size,
				Color = new RgbColorClass
				{
					Red = color.R,
					Green = color.G,
					Blue = color.B
				},
				Style = esriSimpleMarkerStyle.esriSMSX
			};
			IMarkerElement markerElement = new MarkerElementClass
			{
				Symbol = symbol
			};
			IElement element = markerElement as IElement;
			element.Geometry = point;
			IGraphicsContainer graphicsContainer = map as IGraphicsContainer;
			graphicsContainer.AddElement(element, 0);
			axMapControl.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, graphicsContainer, null);
			return element;
		}

		/// <summary>
		/// The text is anchored top-left and shifted 3 right and 3 down from the point; ScaleText
		/// false keeps its size fixed as the map scale changes.
		/// </summary>
		private IElement DrawText(AxMapControl axMapControl, double x, double y, string text, Color color, double size)
		{
			IMap map = axMapControl.Map;
			IPoint point = new PointClass();
			point.PutCoords(x, y);
			TextSymbolClass textSymbolClass = new TextSymbolClass();
			textSymbolClass.Color = new RgbColorClass
			{
				Red = color.R,
				Green = color.G,
				Blue = color.B
			};
			textSymbolClass.Size = size;
			textSymbolClass.VerticalAlignment = esriTextVerticalAlignment.esriTVATop;
			textSymbolClass.HorizontalAlignment = esriTextHorizontalAlignment.esriTHALeft;
			ITextSymbol textSymbol = textSymbolClass;
			TextElementClass textElementClass = new TextElementClass
			{
				Symbol = textSymbol,
				ScaleText = false,
				Text = text,
				XOffset = 3.0,
				YOffset = -3.0
			};
			IElement element = textElementClass;
			element.Geometry = point;
			IGraphicsContainer graphicsContainer = map as IGraphicsContainer;
			graphicsContainer.AddElement(element, 0);
			axMapControl.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, graphicsContainer, null);
			return element;
		}

		/// <summary>
		/// Attempts deletion on every active map, since the element may belong to only one of them;
		/// failures are ignored so the other map is still tried.
		/// </summary>
		private void RemoveElemet(IElement element)
		{
			if (element == null)
			{
				return;
			}
			List<AxMapControl> list = new List<AxMapControl>();
			list.Add(axMapControl1);
			if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both)
			{
				list.Add(axMapControl2);
			}
			foreach (AxMapControl item in list)
			{
				IGraphicsContainer graphicsContainer = item.Map as IGraphicsContainer;
				try
				{
					graphicsContainer.DeleteElement(element);
					item.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, graphicsContainer, null);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Clears graphics on the first map only; _highlightPoint is dropped because the highlight
		/// element was deleted along with the rest.
		/// </summary>
		private void ClearElement()
		{
			IGraphicsContainer graphicsContainer = axMapControl1.Map as IGraphicsContainer;
			graphicsContainer.DeleteAllElements();
			axMapControl1.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, graphicsContainer, null);
			_highlightPoint = null;
		}

		/// <summary>
		/// Only marker elements are highlighted: the copy keeps the original size and style but
		/// uses a cyan fill and outline. The previous highlight is removed first, so at most one
		/// exists on the first map, and no refresh is triggered here.
		/// </summary>
		private void FlashShape(IElement element)
		{
			IMarkerElement markerElement = element as IMarkerElement;
			if (markerElement == null)
			{
				return;
			}
			ISimpleMarkerSymbol simpleMarkerSymbol = markerElement.Symbol as ISimpleMarkerSymbol;
			ISimpleMarkerSymbol symbol = new SimpleMarkerSymbolClass
			{
				Angle = 0.0,
				Size = simpleMarkerSymbol.Size,
				Color = new RgbColorClass
				{
					Red = 0,
					Green = 255,
					Blue = 255
				},
				Style = simpleMarkerSymbol.Style,
				Outline = true,
				OutlineColor = new RgbColorClass
				{
					Red = 0,
					Green = 255,
					Blue = 255
				}
			};
			IGraphicsContainer graphicsContainer = axMapControl1.Map as IGraphicsContainer;
			if ((object)_highlightPoint != null)
			{
				graphicsContainer.DeleteElement(_highlightPoint);
			}
			IMarkerElement highlightMarkerElement = new MarkerElementClass
			{
				Symbol = symbol
			};
			_highlightPoint = highlightMarkerElement as IElement;
			_highlightPoint.Geometry = element.Geometry;
			graphicsContainer.AddElement(_highlightPoint, 0);
		}
	}
}
