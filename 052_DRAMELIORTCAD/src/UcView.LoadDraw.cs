/*
 * Opens, closes and saves the drawing database and moves the camera of the active view: panning,
 * zooming about a point, zooming to extents or entities, and jumping to entities. View handles
 * come either from GetView, which wraps the active viewport record, or from
 * LayoutHelper.ActiveView. Panning turns a pixel delta into a view vector through the inverse of
 * ScreenMatrix × ProjectionMatrix before calling Dolly. ClearSelected undoes what SetSelected
 * applied: it restores colours from ColorOlds, removes highlight points and notifies the host.
 */
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.UI;
using DRAMELIO.RT.CAD.CADExtension;
using DRAMELIO.RT.CAD.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsInterface;
using Teigha.GraphicsSystem;
using View = Teigha.GraphicsSystem.View;

namespace DRAMELIO.RT.CAD
{
    public partial class UcView
    {
        /// <summary>
        /// 打开一个dwg格式文件，根据不用类型来获取图形文件
        /// </summary>
        /// <param name="path">文件全路径名</param>
        public void Open(string path, FileOpenMode fileOpenMode = FileOpenMode.OpenForReadAndWriteNoShare)
        {
            try
            {
                // Close runs first, even for an empty path, and disposes the previous database and
                // graphics. Assigning Tdatabase then rebuilds the graphics device for the new
                // file.
                Close();//关闭已打开的图纸
                if (string.IsNullOrEmpty(path)) return;               
                Tdatabase = path.GetDatabase();
                // A failed font replacement only warns; the drawing stays open.
                if (!Tdatabase.ModifyTextFont())
                {
                    XtraMessageBoxEx.ShowWarning("字体修改失败！");
                    LogHelper.Warn("cad文件读取，字体替换失败，ReplaceFonts.json文件读取失败！", "Warn");
                }
                //界面调用。测试数据及客户端未构建默认点样式值，需要默认
                ModifyDefaultPointStyle();
            }
            catch (Teigha.Runtime.Exception ex)
            {
                // Only Teigha exceptions are caught here. The half-opened database is disposed and
                // the field nulled, so every other method sees no drawing.
                Tdatabase?.Dispose();
                Tdatabase = null;
                XtraMessageBoxEx.ShowError($"数据[{path}]打开失败", ex);
            }
        }

        public void Close()
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // Init resets selection, highlight points, saved colours, mouse mode and the undo
            // invoker before the database goes away.
            Init();
            LayoutManager?.Dispose();
            LayoutManager = null;

            Tdatabase.Dispose();
            Tdatabase = null;

            LayoutHelper?.Dispose();
            LayoutHelper = null;

            // ReleaseHdc pairs with the GetHdc call in InitializeGraphics and has to come before
            // the Graphics is disposed.
            PaintGraphics?.ReleaseHdc();
            PaintGraphics?.Dispose();
            PaintGraphics = null;
            // AttributeClearEvent receives null here, after which the quick-operation panel is
            // told to clear.
            AttributeClearEvent?.Invoke(null);
            QuickClearEvent?.Invoke();
            Invalidate();

            DRAMELIO.Frame.Utility.Base.Other.GCCollect();
        }

        /// <summary>
        /// 另存为DWG文件
        /// </summary>
        public bool SaveAs()
        {
            try
            {
                XtraSaveFileDialog saveFileDialog = new XtraSaveFileDialog
                {
                    Filter = "DWG (*.dwg)|*.dwg",
                    FileName = ""
                };
                if (saveFileDialog.ShowDialog() != DialogResult.OK) return false;
                // The copy is written in DwgVersion.Current format, and the open database stays
                // loaded.
                Tdatabase.SaveAs(saveFileDialog.FileName, DwgVersion.Current);
                var res = XtraMessageBox.Show("导出成功，是否查看？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res != DialogResult.Yes) return true;
                // On Yes, the folder that contains the saved file is opened.
                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(saveFileDialog.FileName));
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the dialog, is logged with its stack trace and
                // reported as false.
                XtraMessageBox.Show("DWG保存出错", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                LogHelper.Error("DWG保存出错。" + ex.Message + "。" + ex.StackTrace, "Error");
                return false;
            }
        }

        /// <summary>
        /// 图像更新细节改变调用函数
        /// </summary>
        private void ResizeControl()
        {
            if (LayoutHelper == null) return;
            // Bounds is in parent coordinates. Offsetting by -Location gives a rectangle starting
            // at (0,0), so Bounds (10,20,800,600) becomes (0,0,800,600), the size handed to the
            // device.
            Rectangle r = Bounds;
            r.Offset(-Location.X, -Location.Y);
            LayoutHelper.OnSize(r);
            // A one-pixel invalidation is enough to queue a Paint, in which View_Paint updates the
            // device.
            Invalidate(new Rectangle(0, 0, 1, 1));
        }

        /// <summary>
        /// 视图移动
        /// </summary>
        /// <param name="view"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void Dolly(View view, double x, double y)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // The pixel offset is negated and taken through the inverse of ScreenMatrix ×
            // ProjectionMatrix, turning a screen displacement into the vector that View.Dolly
            // applies.
            Vector3d vector3d = new Vector3d(-x, -y, 0);
            vector3d = vector3d.TransformBy((view.ScreenMatrix * view.ProjectionMatrix).Inverse());
            view.Dolly(vector3d);
        }

        /// <summary>
        /// 视图放大/缩小
        /// </summary>
        /// <param name="x">设备坐标x；对应dcEntityExtentsMax</param>
        /// <param name="y">设备坐标y；对应dcEntityExtentsMin</param>
        /// <param name="scale">放缩实例</param>
        private void ScaleView(int x, int y, int scale = 1)
        {
            // Ignored with no drawing, while the measure panel is shown, or for scale 0.
            if (Tdatabase == null || Tdatabase.IsDisposed || panelMeasureMsg.Visible || scale == 0) return;

            View view = LayoutHelper.ActiveView;

            Point3d position = view.Position;
            // The camera position, transformed to device pixels, is the screen location of the
            // view centre.
            position = position.TransformBy(view.WorldToDeviceMatrix);


            int xOffset0 = (int)position.X;
            int yOffset0 = (int)position.Y;

            // Offset from the view centre to the cursor: a centre at (500,300) and a cursor at
            // (600,350) give (100,50).
            xOffset0 = x - xOffset0;
            yOffset0 = y - yOffset0;
            //先移动
            Dolly(view, -xOffset0, -yOffset0);
            //后缩放
            double s0 = scale > 0 ? 1.5 : 0.5;
            view.Zoom(s0);
            // 恢复视图位置
            Dolly(view, xOffset0, yOffset0);
            Invalidate();
            // The ActiveView handle is disposed by this method once the view has been changed.
            view.Dispose();
        }
        /// <summary>
        /// 与其余视口显示同步
        /// </summary>
        /// <param name="scale"></param>
        public void LinkViewScale(int scale = 1)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed || panelMeasureMsg.Visible || scale == 0) return;

            // Follows the same pan, zoom, pan-back sequence as ScaleView, but about the midpoint
            // of the Viewport rectangle and with the gentler factors 1.1 and 0.9.
            View view = LayoutHelper.ActiveView;
            //以窗口正中心为放缩点
            var t = view.Viewport;
            int x = (int)(t.MaxPoint.X + t.MinPoint.X)/2;
            int y = (int)(t.MaxPoint.Y + t.MinPoint.Y)/2;
            Point3d position = view.Position;
            position = position.TransformBy(view.WorldToDeviceMatrix);


            int xOffset0 = (int)position.X;
            int yOffset0 = (int)position.Y;

            xOffset0 = x - xOffset0;
            yOffset0 = y - yOffset0;
            //先移动
            Dolly(view, -xOffset0, -yOffset0);
            //后缩放
            double s0 = scale > 0 ? 1.1 : 0.9;
            view.Zoom(s0);
            // 恢复视图位置
            Dolly(view, xOffset0, yOffset0);
            Invalidate();
            view.Dispose();
        }
        /// <summary>
        /// 图像平移功能函数
        /// 不能正视图X正。右Y正方向
        /// </summary>
        /// <param name="PoMove">当前鼠标位置</param>
        private void ViewMove(Point PoMove)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // Deltas are measured from the previous mouse position, and mouseDownPt then moves to
            // the current one, so each MouseMove pans only by its own increment. Going from
            // (100,100) to (110,95) gives x = -10 and y = 5.
            double x = -(PoMove.X - mouseDownPt.X);
            double y = -(PoMove.Y - mouseDownPt.Y);
            mouseDownPt = new Point(PoMove.X, PoMove.Y);//记录上一次的点坐标 更改判断大小取向

            // The active viewport record is opened for write, and SetView later stores the moved
            // view back into it so the pan persists.
            DBObject dBObject = Active_viewport_id(Tdatabase).ReadObjectId(OpenMode.ForWrite, false, false);
            if (dBObject == null)
            {
                return;
            }

            AbstractViewportData avd = new AbstractViewportData(dBObject);
            View view = avd.GsView;

            Vector3d vector3d = new Vector3d(x, y, 0);
            vector3d = vector3d.TransformBy((view.ScreenMatrix * view.ProjectionMatrix).Inverse());
            view.Dolly(vector3d);

            avd.SetView(view);
            Invalidate();
            view?.Dispose();
            avd?.Dispose();
            dBObject?.Dispose();
        }

        public void LinkViewMove(float dx,float dy)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;           
            DBObject dBObject = Active_viewport_id(Tdatabase).ReadObjectId(OpenMode.ForWrite, false, false);
            if (dBObject == null)
            {
                return;
            }

            AbstractViewportData avd = new AbstractViewportData(dBObject);
            View view = avd.GsView;

            // Only dx is negated; dy is passed unchanged, so a positive dy moves the view the way
            // a negative screen-y delta does in ViewMove.
            Vector3d vector3d = new Vector3d(-dx, dy, 0);
            vector3d = vector3d.TransformBy((view.ScreenMatrix * view.ProjectionMatrix).Inverse());
            view.Dolly(vector3d);

            avd.SetView(view);
            Invalidate();
            view?.Dispose();
            avd?.Dispose();
            dBObject?.Dispose();
        }
        /// <summary>
        /// 获取当前活动视口id
        /// </summary>
        /// <param name="database"></param>
        /// <returns></returns>
        private ObjectId Active_viewport_id(Database database)
        {
            // In model space (TileMode) the current viewport table record is used. In paper space
            // the current viewport id is read from the layout of the current space.
            if (database.TileMode)
            {
                return database.CurrentViewportTableRecordId;
            }
            BlockTableRecord btr = database.CurrentSpaceId.ReadObjectId(OpenMode.ForRead, false, true) as BlockTableRecord;
            DBObject dbobject = btr.LayoutId.ReadObjectId(OpenMode.ForRead, false, true);
            // Returns ObjectId.Null when the layout cannot be read; callers then read no object
            // and return early.
            if (dbobject == null)
            {
                btr.Dispose();
                return ObjectId.Null;
            }
            Layout layout = dbobject as Layout;
            ObjectId current_view_port_id = layout.CurrentViewportId;
            btr.Dispose();
            layout.Dispose();
            return current_view_port_id;
        }

        /// <summary>
        /// 切换拖动模式与默认模式
        /// </summary>
        public void ViewMoveControl()
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // Toggles between Drag with a hand cursor and Default with a cross cursor, running the
            // MouseMode setter's side effects either way.
            if (MouseMode == MouseOperations.Drag)
            {
                MouseMode = MouseOperations.Default;
                Cursor = Cursors.Cross;
            }
            else
            {
                MouseMode = MouseOperations.Drag;
                Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// 获得当前活动视图对象
        /// </summary>
        /// <returns></returns>
        public View GetView()
        {
            // Returns null when no drawing is open; otherwise the returned View belongs to the
            // caller.
            if (Tdatabase == null || Tdatabase.IsDisposed) return null;
            DBObject dbObject = Active_viewport_id(Tdatabase).ReadObjectId();
            if (dbObject == null) return null;
            AbstractViewportData abstractViewportData = new AbstractViewportData(dbObject);
            View view = abstractViewportData.GsView;
            // The database object and viewport wrapper are disposed, while the View they produced
            // is handed back.
            dbObject.Dispose();
            abstractViewportData.Dispose();
            return view;
        }

        /// <summary>
        /// 图形缩放至全图范围
        /// </summary>
        public void ZoomToFull()
        {
            if (Tdatabase == null) return;
            View view = GetView();
            // Uses the database header extents Extmin and Extmax.
            view.ZoomExtents(Tdatabase.Extmin, Tdatabase.Extmax);
            view.Dispose();
            Invalidate();
        }

        /// <summary>
        /// 图形缩放至图层范围
        /// </summary>
        /// <param name="objectIds"></param>
        /// <param name="scale">大于0：放大显示；小于0：缩小显示；等于0，居中显示，不缩放</param>
        public void ZoomToEntity(ObjectIdCollection objectIds, double scale = 0)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            View view = GetView();
            // Takes the combined extents of all ids; extents with both corners at the origin are
            // treated as having nothing to show.
            Extents3d extents3d = objectIds.ExtendEntity();
            Point3d minPoint = extents3d.MinPoint;
            Point3d maxPoint = extents3d.MaxPoint;
            //当实体为点的时候

            if (minPoint.Equals(Point3d.Origin) && maxPoint.Equals(Point3d.Origin)) return;
            // px is the extents diagonal in screen pixels; with no scale given and px under 20,
            // scale 5 is applied.
            double px = EntityExtension.ConvertDistance(GetView(), maxPoint.DistanceTo(minPoint), true);
            if (scale==0 && px < 20)
            {
                scale = 5;
            }

            if (scale != 0)
            {
                // isUpOrDown is 1 for a negative scale and -1 otherwise, and each corner moves by
                // half of the extents times |scale|. For X from 0 to 10 with scale -2, width is 20
                // and the box becomes -10 to 20 around the same centre.
                int isUpOrDown=scale < 0 ? 1 : -1;
                //确保放缩中心为图形中心
                Point3d center = new Point3d(minPoint.X + (maxPoint.X - minPoint.X) / 2, minPoint.Y + (maxPoint.Y - minPoint.Y) / 2, 0);
                double width = (maxPoint.X - minPoint.X) * Math.Abs(scale);
                double height = (maxPoint.Y - minPoint.Y) * Math.Abs(scale);
                //利用坐标偏移实现视图放大缩小
                if (minPoint.X + width / 2 * isUpOrDown < center.X || minPoint.Y + height / 2 * isUpOrDown < center.Y ||
                      maxPoint.X + width / 2 * isUpOrDown > center.X || maxPoint.Y + height / 2 * isUpOrDown > center.Y)
                {
                    minPoint = new Point3d(minPoint.X - width / 2 * isUpOrDown, minPoint.Y - height / 2 * isUpOrDown, 0);
                    maxPoint = new Point3d(maxPoint.X + width / 2 * isUpOrDown, maxPoint.Y + height / 2 * isUpOrDown, 0);
                }

            }
            //内部调用Invalidate()
            view.ZoomExtents(minPoint, maxPoint);
            //修改颜色
            if (objectIds.Count == 1)
            {
                // A single entity is also selected and highlighted through TwinkleObjectId.
                TwinkleObjectId(objectIds[0]);
            }
            view.Dispose();
        }

        /// <summary>
        /// 视图跳转到实体
        /// </summary>
        /// <param name="objectIds"></param>
        /// <param name="scale"></param>
        public void MoveToEntity(ObjectIdCollection objectIds, double scale = 0)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            Extents3d extents3d = objectIds.ExtendEntity();
            Point3d minPoint = extents3d.MinPoint;
            Point3d maxPoint = extents3d.MaxPoint;
            //实体为点
            if (minPoint.Equals(Point3d.Origin) && maxPoint.Equals(Point3d.Origin)) return;

            //更改屏幕的坐标，移动弊端：超出屏幕大小数据被隐藏
            View view = LayoutHelper.ActiveView;
            // The extents corners are converted to screen pixels, and their midpoint becomes the
            // target point.
            PointF pfStart = EntityExtension.ToScreen(minPoint.X, minPoint.Y, GetView(), false);
            PointF pfEnd = EntityExtension.ToScreen(maxPoint.X, maxPoint.Y, GetView(), false);


            double x1 = Math.Min(pfStart.X, pfEnd.X);
            double x2 = Math.Max(pfStart.X, pfEnd.X);
            double y1 = Math.Min(pfStart.Y, pfEnd.Y);
            double y2 = Math.Max(pfStart.Y, pfEnd.Y);
            Point point = new Point((int)(x1 + (x2 - x1) / 2), (int)(y1 + (y2 - y1) / 2));

            // The entities replace the current selection.
            SetSelected(objectIds,false);
            
            // The screen location of the view position is the view centre; the offset from it to
            // the target is what the final Dolly pans by.
            PointF pointF = EntityExtension.ToScreen(view.Position.X, view.Position.Y, GetView(), true);
            int xOffset0 = (int)pointF.X;
            int yOffset0 = (int)pointF.Y;

            xOffset0 = point.X - xOffset0;
            // When the target lies left or right of the control, the offset grows by a further
            // quarter of the centre's screen X. Y is handled the same way against 0 and Height.
            if (point.X < 0)
            {
                xOffset0 = (int)(xOffset0 - pointF.X /4);
            }
            else if (point.X > Width)
            {
                xOffset0 = (int)(xOffset0 + pointF.X / 4); ;
            }

            yOffset0 = point.Y - yOffset0;
            if (point.Y < 0)
            {
                yOffset0 = (int)(yOffset0 - pointF.Y/ 4);
            }
            else if (point.Y > Height)
            {
                yOffset0 = (int)(yOffset0 + pointF.Y/ 4);
            }
            Dolly(view, -xOffset0, -yOffset0);

        }

        #region 临时数据清理
        /// <summary>
        /// 清除所选对象
        /// </summary>
        public void ClearSelected(bool attributeClear = true,ObjectIdCollection clearObjectIds=null)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // By default a copy of Selected is walked, because Selected.Remove runs inside the
            // loop.
            clearObjectIds= clearObjectIds??Selected.CopyObjectIds(0);            
            //遍历集合删除，跳过删除的图形
            for (int i = 0; i < clearObjectIds.Count; i++)
            {
                // Ids that are not in Selected, are null or are erased are skipped.
                if (!Selected.Contains(clearObjectIds[i]) || clearObjectIds[i].Equals(ObjectId.Null) || clearObjectIds[i].IsErased) continue;
                //取消展示列表数据
                Point3d point = clearObjectIds[i].PtLocation();
                // Hosts unselect the row that matches the entity's location.
                PrUnSelectRowEvent?.Invoke(point.X, point.Y);

                //切换颜色
                var entity = clearObjectIds[i].ReadObjectId() as Entity;
                if (entity == null) continue;
                // ChangeColorEntity applies the colours saved in ColorOlds. The keys it returns
                // are removed, so a later selection saves the entity's colour afresh.
                Dictionary<string, Teigha.Colors.Color> colors = clearObjectIds[i].ChangeColorEntity(ColorOlds);
                foreach (string key in colors.Keys)
                {
                    if (ColorOlds.ContainsKey(key))
                    {
                        ColorOlds.Remove(key);
                    }
                }

                //取消高亮高程点
                List<EntityAttribute> attribute = clearObjectIds[i].EntityAttributes();
                var index = attribute == null ? 0 : attribute.FindIndex(attr => attr.DisplayName == "坐标");
                if (index > 0)
                {
                    // The entity's coordinate vertices are removed from HightPoint one by one.
                    List<Point3d> pa = (List<Point3d>)attribute[index].Value;
                    foreach (Point3d p in pa)
                    {
                        RemoveHeightPT(p);
                    }
                }
                Selected.Remove(clearObjectIds[i]);
                entity.Dispose();
            }

            // 如果有选定的图形实体数据库中的图形按属性
            if (attributeClear)
            {
                // Listeners receive the ids that were passed in, including any skipped above.
                AttributeClearEvent?.Invoke(clearObjectIds);
            }            
            Invalidate();

            DRAMELIO.Frame.Utility.Base.Other.GCCollect();
        }
        #endregion

        #region 闪烁实体图形
        /// <summary>
        /// 缩放图形提示
        /// </summary> 
        /// <param name="objectId">提示图形</param>
        public void TwinkleObjectId(ObjectId objectId)
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            ids.Add(objectId);
            // SetSelected with add false replaces the selection with this single entity and
            // applies the highlight colour.
            SetSelected(ids,false);
        }
        #endregion
    }
}
