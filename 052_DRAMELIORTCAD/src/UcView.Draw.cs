/*
 * Lets the user draw, snap, select, highlight and measure on the CAD view. A green preview Line
 * and Polyline are added to the drawing database. Mouse handlers then call StartDrawLine,
 * AddDrawPolylinePoint on each click and AddLinePoint on each move, and MeasureCancle erases the
 * preview again. CatchVertex snaps the cursor to nearby vertices by storing an id/point pair in
 * CatchPoint; vertex placement and coordinate capture use that point instead of the click when it
 * lies within CatchTolerance pixels. Selected, HightPoint and ColorOlds are shared with
 * SetSelected and ClearSelected. Results such as coordinates, distances, heights and areas go to
 * the host through events.
 */
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsSystem;
using DRAMELIO.RT.CAD.CADExtension;
using DRAMELIO.RT.CAD.Enums;
using DRAMELIO.RT.CAD.viewControl;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Teigha.Colors;
using System.Text.RegularExpressions;
using System;
using Teigha.Runtime;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Spatial;
using DRAMELIO.Frame.Base.Extend;
using System.Linq;
using Point2d = Teigha.Geometry.Point2d;
using DRAMELIO.Frame.Utility.Base;
using Color = Teigha.Colors.Color;

namespace DRAMELIO.RT.CAD
{
    public partial class UcView
    {        
        /// <summary>
        /// 绘线开始
        /// </summary>
        public void StartDrawLine()
        {
            // A second call while drawing is already on does nothing. The precision-distance and
            // building-area clicks call StartDrawLine on every left press, so they keep appending
            // to the same polyline instead of restarting at vertex 0.
            if (Tdatabase == null || Tdatabase.IsDisposed || DrawLineSwitch) return;
            // indexVertex is where the next polyline vertex is inserted; AddDrawPolylinePoint
            // inserts there and then increments it.
            indexVertex = 0;
            // The pair is created only when both fields are null, which is the state MeasureCancle
            // leaves them in when clear is true.
            if (lineDraw == null && polylineDraw == null)
            {
                //创建临时图形
                lineDraw = new Line { Color = Color.FromRgb(0, 238, 17), LineWeight = LineWeight.LineWeight025 };
                polylineDraw = new Polyline { Color = Color.FromRgb(0, 238, 17), LineWeight = LineWeight.LineWeight025 };
                // The preview line and polyline are added to the database so the Teigha view
                // renders them like other entities. The fields are then switched to the objects
                // read back by id, but only if both reads return an object.
                ObjectIdCollection ids= new List<Entity>() { lineDraw,polylineDraw}.AddEntitiesToDB(Tdatabase);
                DBObject dBObject1 = ids[0].ReadObjectId();
                DBObject dBObject2= ids[1].ReadObjectId();
                if (dBObject1 != null && dBObject2!=null)
                {
                    lineDraw = dBObject1 as Line;
                    polylineDraw = dBObject2 as Polyline;
                }
            }

            // Clearing the selection first restores highlighted entities to their saved colours
            // and drops their highlight points before drawing starts.
            ClearSelected();
            DrawLineSwitch = true;
            // With CatchSwitch on, View_MouseMove runs CatchVertex, so clicks can snap to nearby
            // entity vertices.
            CatchSwitch = true;
        }

        /// <summary>
        /// 取消线段绘制
        /// </summary>
        /// <param name="clear">是否清除已创建对象</param>
        /// <param name="recoverMouseMode">是否恢复正常操作模式</param>
        private void MeasureCancle(bool clear=true,bool recoverMouseMode=true)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            panelMeasureMsg.Visible = false;
            Cursor = Cursors.Cross;
            SelectMode = false;
            // Setting CatchSwitch to false also clears CatchPoint and removes its highlight
            // square.
            CatchSwitch = false;
            DrawLineSwitch = false;
            panelMeasureMsg.Visible = false;
            // PrecisionSpADistance and BuildingGAreaStop pass false here, so their capture mode
            // stays active and the next click starts a new line.
            if(recoverMouseMode)  mouseMode = MouseOperations.Default;
            if (clear)
            {
                // Each preview entity is erased from the database before its wrapper is disposed.
                // Nulling both fields lets the next StartDrawLine create a fresh pair.
                lineDraw?.Erase(true);
                lineDraw?.Dispose();
                lineDraw = null;               
                polylineDraw?.Erase(true);
                polylineDraw?.Dispose();
                polylineDraw = null;
            }
            // Refresh repaints at once, so the erased preview disappears immediately rather than
            // on the next paint.
            Refresh();
        }

        /// <summary>
        /// 添加绘线顶点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void AddDrawPolylinePoint(int x, int y)
        {
            //隐藏绘制显示出错
            if (lineDraw.EndPoint.Equals(Point3d.Origin))
            {
                // Until the mouse has moved, the end point is still the origin. The rubber-band
                // line is hidden so no stray segment is drawn to the origin; AddLinePoint shows it
                // again.
                lineDraw.Visible = false;
            }

            //根据鼠标位置捕捉坐标点
            Point3d point = x.ToWorld(y, GetView());
            //关键点吸附点矫正
            Point3d target= CatchPoint.Count == 2 ? (Point3d)CatchPoint[1] : Point3d.Origin;
            ObjectId pId = CatchPoint.Count == 2 ? (ObjectId)CatchPoint[0] : ObjectId.Null;
            PointF p = EntityExtension.ToScreen(target.X, target.Y, GetView(), true);
            point= p.DistanceToPF(new PointF(x,y)) < CatchTolerance ? target : point ;
            // Hosts receive the new vertex position with setSelection false.
            PrMoveFocusRowEvent?.Invoke(point.X, point.Y, false);

            // Moving the line's start to the new vertex makes the rubber band in AddLinePoint run
            // from the latest vertex to the cursor.
            lineDraw.StartPoint = point;

            // The vertex is appended with zero bulge and zero start and end widths, giving
            // straight segments.
            polylineDraw.AddVertexAt(indexVertex, new Point2d(point.X, point.Y), 0, 0, 0);
            indexVertex += 1;
        }

        /// <summary>
        /// 绘制线段
        /// </summary>
        /// <param name="x">世界坐标X</param>
        /// <param name="y">世界坐标Y</param>
        private void AddLinePoint(int x, int y)
        {
            // A start point at the origin means no vertex has been placed yet, so nothing follows
            // the cursor until the first click.
            if (lineDraw == null || lineDraw.StartPoint.Equals(Point3d.Origin)) return;
            //显示绘线
            lineDraw.Visible = true;
            Point3d point = x.ToWorld(y, GetView());
            // Only the end point follows the cursor, and it is not snapped, unlike the vertices
            // added on click.
            lineDraw.EndPoint = point;
            Refresh();
        }

        /// <summary>
        /// 高亮显示点
        /// </summary>
        /// <param name="g"></param>
        private void VertexHighLight(Graphics g)
        {            
            // Runs during View_Paint through GraphicDrawingEvent. It paints GDI squares over the
            // rendered CAD image rather than changing any entity.
            if (HightPoint == null || HightPoint.Count < 1 || Tdatabase == null || Tdatabase.IsDisposed) return;
            //去除多个图形强引用修改对象
            List<Point3d> hightPF = new List<Point3d>();
            Rectangle rectangle;
            // 高亮点画刷
            SolidBrush solidBrush = new SolidBrush(System.Drawing.Color.FromArgb(0, 222, 255));

            int width = 10;//矩形宽度
            int height = 10;//矩形高度

            foreach (Point3d p in HightPoint)
            {
                if (hightPF.Contains(p)) continue;
                PointF pf = EntityExtension.ToScreen(p.X, p.Y, GetView(), true);
                // Each point becomes a 10×10 square centred on its screen position; a point at
                // (200.7, 50.2) gives the rectangle (195, 45, 10, 10) after truncation.
                rectangle = new Rectangle((int)pf.X - width / 2, (int)pf.Y - height / 2, width, height);
                // Squares whose top-left corner lies outside 0..Width or 0..Height are not
                // painted.
                if (!(rectangle.X > Width || rectangle.X < 0 || rectangle.Y > Height || rectangle.Y < 0)) {
                    g.FillRectangle(solidBrush, rectangle);
                    hightPF.Add(p);
                }
            }
            // 释放GDI对象资源
            solidBrush.Dispose();
        }

        private void DrawRectangle(Graphics g)
        {
            // Draws the drag-selection box in white. View_Paint calls it after
            // GraphicDrawingEvent, so the box lies above the highlight squares.
            if (rectangle == null || g == null) return;
            g.DrawRectangle(new Pen(System.Drawing.Color.White), rectangle);            
        }
        /// <summary>
        /// 不管什么图形，根据其对应坐标点进行清除，实现高亮数据去除
        /// </summary>
        /// <param name="point"></param>
        private void RemoveHeightPT(Point3d point)
        {
            if (HightPoint == null || HightPoint.Count<1) return;                       
            //容许误差
            double limitedLength = 0.001;
            Point3d reomve = Point3d.Origin;
            foreach (Point3d p in HightPoint)
            {
                if(p.DistanceTo(point)< limitedLength)
                {
                    reomve = p;
                }
            }
            // List.Remove deletes only the first equal entry, so a point that was added twice
            // needs two calls to disappear completely.
            if (!HightPoint.Contains(reomve)) return;
            HightPoint.Remove(reomve);
        }

        /// <summary>
        /// 捕捉坐标点
        /// </summary>
        /// <param name="mousePosition">鼠标在屏幕上的坐标</param>
        /// <param name="cursorPosition">即Cursor.Position</param>
        private void CatchVertex(PointF mousePosition, Point cursorPosition)
        {
            // Called on every mouse move while CatchSwitch is on, so the caught point is ready
            // before the next click.
            if (!CatchSwitch || Tdatabase==null || Tdatabase.IsDisposed) return;
            //获取离光标最近点，每个图形的坐标点记录
            Point3d point = new Point3d();
            ObjectId objId = ObjectId.Null;
            double maxDistance = double.MaxValue;
            // If a point is already caught and the cursor is still within CatchTolerance of it on
            // screen, the search below is skipped and the else branch keeps the existing pair.
            PointF point3DTemp = CatchPoint.Count == 2 ? EntityExtension.ToScreen(((Point3d)CatchPoint[1]).X, ((Point3d)CatchPoint[1]).Y, GetView(), true) : PointF.Empty;
            maxDistance = CatchPoint.Count == 2 ? mousePosition.DistanceToPF(point3DTemp) : double.MaxValue;
            //查找坐标点集合
            if (maxDistance > CatchTolerance)
            {
                // The active view is used only for a box selection around the cursor and is
                // disposed right after.
                var tView = LayoutHelper.ActiveView;
                //选择集合：获得临时图形，主体图形的ObjectIdCollection
                var idsTemp = new ObjectIdCollection();
                // The box spans CatchTolerance pixels on each side of the mouse position.
                tView.Select(
                    new Point2dCollection(new Point2d[]
                        {new Point2d(mousePosition.X - CatchTolerance, mousePosition.Y - CatchTolerance),new Point2d(mousePosition.X + CatchTolerance, mousePosition.Y + CatchTolerance)}),
                    new Selector(idsTemp, Tdatabase.CurrentSpaceId),
                    Teigha.GraphicsSystem.SelectionMode.Box);
                tView.Dispose();
                // With no entity under the cursor and no polyline being drawn, there is nothing to
                // snap to.
                if (idsTemp.Count < 1 && polylineDraw == null)
                {
                    ClearCatchPoint();
                    return;
                }
                //获取图形==》坐标点集合
                Dictionary<ObjectId, List<Point3d>> ptsDic = new Dictionary<ObjectId, List<Point3d>>();
                // The preview line and polyline are skipped. Other entities contribute only when
                // their attribute list has a "坐标" entry, whose value is cast to a List<Point3d> of
                // vertices.
                foreach (ObjectId id in idsTemp)
                {
                    if ((id.Equals(polylineDraw?.ObjectId) || id.Equals(lineDraw?.ObjectId))) continue;                   
                    var attrib = id.EntityAttributes();
                    if (attrib == null) continue;
                    var index = attrib.FindIndex(p => "坐标".Equals(p.DisplayName));
                    if (index < 0) continue;
                    ptsDic.Add(id, (List<Point3d>)attrib[index].Value);
                }
                idsTemp.Dispose();
                // The vertices of the polyline being drawn are added under ObjectId.Null. This
                // lets the user snap back to an earlier vertex, such as the first one, which gives
                // the exactly equal end point that BuildingGAreaStop requires.
                if (polylineDraw is not null)
                {
                    var bom = new List<Point3d>();
                    for (int i = 0; i < polylineDraw.NumberOfVertices; i++)
                    {
                        bom.Add(polylineDraw.GetPoint3dAt(i));
                    }
                    ptsDic.Add(ObjectId.Null, bom);
                }
                if (ptsDic.Count < 1)
                {
                    ClearCatchPoint();
                    return;
                }
                maxDistance = double.MaxValue;
                // Finds the vertex nearest to the cursor in screen pixels across all candidates;
                // on an equal distance the later vertex replaces the earlier one.
                foreach (ObjectId pId in ptsDic.Keys)
                {
                    foreach (Point3d point3D in ptsDic[pId])
                    {
                        PointF pf = EntityExtension.ToScreen(point3D.X, point3D.Y, GetView(), true);
                        if (maxDistance < pf.DistanceToPF(mousePosition))
                        {
                            continue;
                        }

                        maxDistance = pf.DistanceToPF(mousePosition);
                        // The caught point is flattened to Z = 0.
                        point = new Point3d(point3D.X, point3D.Y,0); 
                        objId =pId;
                    }
                }
                // The nearest vertex must still be within CatchTolerance pixels; otherwise any old
                // catch is dropped.
                if (maxDistance > CatchTolerance)
                {
                    ClearCatchPoint();
                    return;
                }

            }
            else
            {
                objId = (ObjectId)CatchPoint[0];
                point = (Point3d)CatchPoint[1];
            }
            Point3d pos0 = point;
            PointF p0 = EntityExtension.ToScreen(pos0.X, pos0.Y, GetView(), true);
            // The previous catch is cleared, which also removes its highlight point, before the
            // new pair is stored.
            ClearCatchPoint();
            if (p0.DistanceToPF(mousePosition) > CatchTolerance) return;
            //高亮处理
            double l = DRAMELIO.RT.CAD.CADExtension.EntityExtension.ConvertDistance(GetView(), 2, false);
            // Assigning through the CatchPoint setter also adds the point to HightPoint, so
            // VertexHighLight paints it on the repaint that Invalidate requests.
            CatchPoint = new List<object> { objId, pos0 };
            Invalidate();
        }
        #region 自定义点绘制
        /// <summary>
        /// 自定义点绘制功能，点样式(对应全局点样式变量)：按block reference绘制
        /// </summary>
        /// <param name="x">坐标X：单位（mm）</param>
        /// <param name="y">坐标Y：单位（mm）</param>
        /// <param name="z">坐标Z：单位（mm）</param>
        /// <param name="color">颜色，Color.Empty为默认设置值</param>
        /// <param name="add">是否加入到图形中</param>
        /// <param name="size">点大小</param>
        /// <returns>点对象(block reference)对象的ObjectId</returns>
        public ObjectId DrawPoint3dBR(double x, double y, double z, System.Drawing.Color color, bool add = true, double size = 1)
        {
            // DrawObjectId takes the value of add even when the method returns early. While it is
            // true, a Default-mode mouse press skips click selection.
            DrawObjectId = add;
            if (!add || Tdatabase == null || Tdatabase.IsDisposed) return ObjectId.Null;

            var point = new Point3d(x, y, z);
            // Color.Empty falls back to PointColor, which defaults to white.
            color = color.Equals(System.Drawing.Color.Empty) ? PointColor : color;
            ObjectIdCollection objectIds = CreateBRChildren(point, color, size);
            //新建block reference
            ObjectId objectId = EntityExtension.CreateBlockRefrence(Tdatabase, objectIds[0].OldIdPtr.ToString(), objectIds, point);
            // Each custom point is recorded as a list of id, position and colour.
            customPointData.Add(new List<object>() { objectId, point, color });
            Invalidate();
            return objectId;
        }

                   
        /// <summary>
        /// 组合体创建工具；blockreference非天然图形对象，组合block和hatch实现点符号
        /// </summary>
        /// <param name="point">点对象</param>
        /// <param name="color">颜色</param>
        /// <param name="size">点符号大小</param>
        /// <returns>图形对象，employee：id、blockreference（0），[hatch]（1）图形对象集合</returns>
        private ObjectIdCollection CreateBRChildren(Point3d point, System.Drawing.Color color, double size)
        {
            // The symbol is an outer circle of radius size plus a filled disc of radius size/5;
            // with the default size 1 that is 1 and 0.2 drawing units.
            var outside = new Circle(point, Vector3d.ZAxis, size);
            var inside = new Circle(point, Vector3d.ZAxis, size / 5);
            ObjectIdCollection ids = new List<Entity> { outside, inside }.AddEntitiesToDB(Tdatabase);
            // Only the inner circle is read back; when that read gives nothing the method returns
            // null.
            DBObject emp = ids[1].ReadObjectId();
            if (emp == null) return null;
            inside = emp as Circle;
            // The inner circle serves only as the hatch boundary. Once the coloured hatch has been
            // created from it, the circle itself is erased.
            ObjectId hatchId = inside.CreateHatch(Tdatabase, 5, Color.FromColor(color));
            Entity entity = ids[1].GetObject(OpenMode.ForWrite, false, false) as Entity;
            entity.Erase(true);
            //获取object IDEN
            ids[0].ChangeColorEntity(new Dictionary<string, Color>() { { $"{ids[0].OldIdPtr}", Color.FromColor(color) } });
            hatchId.ChangeColorEntity(new Dictionary<string, Color>() { { $"{hatchId.OldIdPtr}", Color.FromColor(color) } });
            outside.Dispose();
            inside.Dispose();
            entity.Dispose();
            // The result holds the outer circle at index 0 and the hatch at index 1.
            ObjectIdCollection objectIdCollection = new ObjectIdCollection();
            objectIdCollection.Add(ids[0]);
            objectIdCollection.Add(hatchId);
            return objectIdCollection;
        }

        /// <summary>
        /// 自定义点绘制功能，点样式(对应全局点样式变量)：按dbpoint绘制
        /// </summary>
        /// <param name="x">坐标X：单位（mm）</param>
        /// <param name="y">坐标Y：单位（mm）</param>
        /// <param name="z">坐标Z：单位（mm）</param>
        /// <param name="color">颜色</param>
        /// <param name="add">是否加入到图形中</param>
        /// <param name="layerName">图层名称</param>
        /// <returns>点(dbpoint)对象的objectId</returns>
        public ObjectId DrawPoint3dPt(double x, double y, double z, System.Drawing.Color color, bool add = true,string layerName="")
        {
            // The same DrawObjectId flag as in DrawPoint3dBR is set here, even when the method
            // returns early.
            DrawObjectId = add;
            if (!add || Tdatabase == null || Tdatabase.IsDisposed) return ObjectId.Null;
            ObjectId objectId;
            // The point is appended to model space, not to the current space, inside one
            // transaction that is committed before returning.
            using (Transaction trans = Tdatabase.TransactionManager.StartTransaction())
            {
                BlockTable blkTab =
                (BlockTable)trans.GetObject(Tdatabase.BlockTableId, OpenMode.ForRead);

                BlockTableRecord btrCurSp =
                    (BlockTableRecord)trans.GetObject(blkTab[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                DBPoint point = new DBPoint(new Point3d(x, y, z));
                point.Color = Color.FromColor(color);
                objectId=btrCurSp.AppendEntity(point);
                trans.AddNewlyCreatedDBObject(point, true);

                //图层变化
                if (!string.IsNullOrWhiteSpace(layerName))
                {
                    ObjectId layerId = Tdatabase.CreateLayer(layerName);
                    objectId.ChangeLayer(layerName);
                }
                trans.Commit();
                point.Dispose();
                return objectId;
            }
        }
        #endregion

        /// <summary>
        /// 缓冲区生成
        /// <param name="distance">缓冲区距离</param>
        /// <param name="layerName">缓冲区图层</param>
        /// <param name="color">缓冲区显示颜色</param>
        /// <param name="joinType">关联方式</param>
        /// <param name="endType">端点关系：封闭/开放、平滑等</param>
        /// </summary>
        public void Buffer(double distance, string layerName, System.Drawing.Color color, JoinType joinType = JoinType.jtMiter, EndType endType = EndType.etOpenSquare)
        {
            ObjectIdCollection selected= Selected;
            if (selected.Count < 0) return;
            //From  ObjectId To MotPolyline
            List<ObjectId> ids = new List<ObjectId>();
            List<ObjectId> ids2 = new List<ObjectId>();
            for (int i = 0; i < selected.Count; i++)
            {
                // Ids that do not read as a Polyline are collected in ids2 for the warning at the
                // end instead of being buffered.
                var pl = selected[i].ReadObjectId(OpenMode.ForRead, false, true) as Polyline;
                if (pl is null)
                {
                    ids2.Add(selected[i]);
                    continue;
                }
                else
                {
                    // The end type passed in is replaced for each polyline: closed polylines use
                    // etClosed, open ones etOpenSquare.
                    endType= pl.Closed? EndType.etClosed:EndType.etOpenSquare;
                }
                //生成buffer图形
                var points = selected[i].PolylineBuffer(distance, joinType, endType).ConvertAll(v => new Point2d(v.X, v.Y)).ToArray();
                var mpl = points.CreatePolyline();
                var temp = new List<Entity> { mpl }.AddEntitiesToDB(Tdatabase);               
                temp[0].ChangeColorEntity(new Dictionary<string, Color>() { { $"{temp[0].OldIdPtr}", Color.FromColor(color) } });
                temp[0].ChangeLayer(layerName);
                ids.Add(temp[0]);
                pl.Dispose();
                mpl.Dispose();
            }
            //判断图形类型
            if (ids2.Count > 0)
            {
                var ss = ids2.ConvertAll(v => v.OldIdPtr.ToString());
                XtraMessageBox.Show("图形[" + string.Join("，", ss) + "" + "]缓冲区生成失败（不是多段线）！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        
        /// <summary>
        /// 矩形选框范围内的图形对象
        /// </summary>
        /// <param name="minPt">开始点设备坐标</param>
        /// <param name="maxPt">结束点设备坐标</param>
        /// <returns>ObjectIdCollection</returns>
        public ObjectIdCollection GetExtendObjectIds(Point minPt, Point maxPt)
        {
            var view = GetView();
            ObjectIdCollection ids = new ObjectIdCollection();
            // Two empty points mean a click, so the selection box is 8 pixels square around
            // mouseDownPt, the last press position.
            if (minPt.Equals(Point.Empty) && maxPt.Equals(Point.Empty))
            {
                //CommonMouse模式，选中对象
                view.Select(
                    new Point2dCollection(new[]
                    {
                        new Point2d(mouseDownPt.X + 4, mouseDownPt.Y + 4),
                        new Point2d(mouseDownPt.X - 4, mouseDownPt.Y - 4)
                    }),
                new Selector(ids, Tdatabase.CurrentSpaceId),
                Teigha.GraphicsSystem.SelectionMode.Box);
                
            }
            else
            {
                // Otherwise the two corners are expanded into a closed five-point ring whose last
                // point repeats the first.
                Point2dCollection point2E = new Point2dCollection();
                point2E.Add(new Point2d(minPt.X, minPt.Y));
                point2E.Add(new Point2d(maxPt.X, minPt.Y));
                point2E.Add(new Point2d(maxPt.X, maxPt.Y));
                point2E.Add(new Point2d(minPt.X, maxPt.Y));
                point2E.Add(new Point2d(minPt.X, minPt.Y));

                var point2Ds = point2E;
                view.Select(point2Ds,new Selector(ids, Tdatabase.CurrentSpaceId), Teigha.GraphicsSystem.SelectionMode.Box);
            }           
            // The view from GetView belongs to the caller and is disposed once the selection is
            // done.
            view.Dispose();
            return ids;
        }
       
        /// <summary>
        /// 删除选中图形(未记录删除事件，弃用)
        /// </summary>
        public void DeleteSelected1()
        {

            if (Selected.Count < 0)
            {
                XtraMessageBox.Show("未选中对象！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var ids = Selected.CopyObjectIds(0);//预防Selected数据篡改，被图形验证切割
            // ClearSelected restores the saved colours before the entities are erased, so no
            // highlight colour is left on them.
            ClearSelected(true, Selected);
            HightPoint.Clear();
            foreach (ObjectId id in ids)
            {
                var entity = id.ReadObjectId() as Entity;
                if (entity == null) continue;
                entity.Erase(true);
                entity.Dispose();
            }
        }

        /// <summary>
        /// 精细化坐标采集行为，记录新增，平均化坐标
        /// </summary>
        /// <param name="x">采集到的点坐标：X，相对于控件位置(右键位置)</param>
        /// <param name="y">采集到的点坐标：Y，相对于控件位置(右键位置)</param>
        private void PrecisionAddPoint(double x, double y)
        {
            // Runs only when the host reports collection state 0, coordinate capture.
            if (PrGetCollectionStationEvent is null || PrGetCollectionStationEvent() != 0) return;
            //取消选中状态(解决高亮捕捉问题)
            ClearSelected();
            //关键点吸附点矫正
            Point3d target = CatchPoint.Count == 2 ? (Point3d)CatchPoint[1] : Point3d.Origin;
            PointF p = EntityExtension.ToScreen(target.X, target.Y, GetView(), true);
            // Uses the same snapping rule as AddDrawPolylinePoint. Within CatchTolerance pixels of
            // the caught point that point is used; otherwise the click is converted to world
            // coordinates.
            Point3d pointF0 = p.DistanceToPF(new PointF((float)x, (float)y)) < CatchTolerance ? target : ((int)x).ToWorld((int)y, GetView(), true);

            PrAddGraphicCoorEvent?.Invoke(pointF0.X, pointF0.Y);
        }

        /// <summary>
        /// 精细化SpA距离采集 
        /// </summary>
        /// <param name="e"></param>
        private void PrecisionSpADistance(MouseEventArgs e)
        {
            // Only a left double click finishes. By then the mouse-down handler has already added
            // this click's vertex, so Length covers the whole drawn line.
            if (e.Button != MouseButtons.Left || e.Clicks != 2) return;
            // The length is rounded to 3 decimals with DecimalNum before being sent.
            PrAddGraphicDistanceEvent?.Invoke(polylineDraw.Length.DecimalNum(3));
            // The preview is erased but the mouse mode is kept, so the next click starts a new
            // distance.
            MeasureCancle(true,false);
            CatchSwitch = false;
        }

        /// <summary>
        /// 精细化高程采集行为，保持只有一个高亮对象，选择结果存放于数据库存放。
        /// </summary>
        private bool PrecisionAddHeight(ObjectIdCollection selectNew)
        {
            // Runs only in collection state 2 and only when at least one entity lies under the
            // click.
            if (PrGetCollectionStationEvent is null || PrGetCollectionStationEvent() != 2 || selectNew.Count < 1) return false;
            //去除多选效果              
            ClearSelected();
            SetSelected(selectNew, false);                      
            // The height is the trailing number of the first entity's text, so "H=12.35" gives
            // 12.35. Text with no trailing number, or no text at all, gives -1.
            string htext = Regex.Match(selectNew[0].TextContent(false, false) ?? "", "[0-9]+(\\.?[0-9]+)?$")
                .Value;
            var height = string.IsNullOrWhiteSpace(htext) ? "-1" : htext;
            PrAddGraphicHeightEvent?.Invoke(double.Parse(height));
            return true;
        }
        #region 房间面积
        /// <summary>
        /// 居住面积计算：矩形房间面积计算
        /// </summary>
        /// <param name="selectNew">封闭多段线对应的ObjectId</param>
        private bool BuildingArea(ObjectIdCollection selectNew)
        {
            // Applies only in building state 0 and only when something was picked.
            if (selectNew is null || selectNew.Count < 1 || BuildingInfoStateEvent?.Invoke() != 0) return false;
            var dbobject = selectNew[0].ReadObjectId(OpenMode.ForRead, false, false);
            if (dbobject != null)
            {
                // A closed polyline reports its Area; an open polyline or a non-polyline reports
                // -1.
                var pl = dbobject as Polyline;
                //限定多段线是否闭合
                if (pl != null && pl.Closed)
                {
                    LoadHouseAreaEvent?.Invoke(new List<object> { pl.Area });
                }
                else
                {
                    LoadHouseAreaEvent?.Invoke(new List<object> { -1 });
                }
                // A hatch is added over the polyline whenever one was read, and the object is then
                // disposed.
                if (pl != null)
                {
                    pl.CreateHatch(Tdatabase, 5, null);
                    pl.Dispose();
                }
            }
            //取消选中状态
            ClearSelected();
            // The pick then becomes the only selection.
            SetSelected(selectNew,false);

            return true;
        }

        private void BuildingGAreaStop(MouseEventArgs e)
        {
            // State 1 with a left double click ends the outline drawn through the mouse-down
            // handler.
            int i = BuildingInfoStateEvent == null ? -1 : BuildingInfoStateEvent();
            if (e.Button != MouseButtons.Left || e.Clicks != 2 || i != 1) return;
            // The outline counts as closed only when its first and last vertices are exactly
            // equal. Snapping the last click onto the first vertex through CatchVertex produces
            // that.
            if (polylineDraw.NumberOfVertices<1 || !polylineDraw.GetPoint3dAt(0).Equals(polylineDraw.GetPoint3dAt(polylineDraw.NumberOfVertices - 1)))
            {
                XtraMessageBox.Show("多段线未闭合", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // This reports the area rounded to 3 decimals.
                LoadHouseAreaEvent?.Invoke(new List<object> { polylineDraw.Area.DecimalNum(3) });
            }

            // Closed outlines are hatched before the preview is cleared, and the mode stays active
            // for the next outline.
            if (polylineDraw is not null && polylineDraw.GetPoint3dAt(0).Equals(polylineDraw.GetPoint3dAt(polylineDraw.NumberOfVertices - 1)))
            {
                polylineDraw.CreateHatch(Tdatabase, 5, null);
            }
            MeasureCancle(true,false);
        }
        #endregion
        #region 后退
        public void Undo()
        {
            if (Invoker is not null)
            {
                // Undo relies on commands registered with Invoker, such as the ReceiverSelection
                // that DeleteSelected records.
                Invoker.UndoStack();
            }
        }
        #endregion
        #region 对象删除执行
        public void DeleteSelected()
        {
            if (Tdatabase == null) return;
            if (Tdatabase.IsDisposed) return;
            if (Selected == null || Selected.Count < 1) return;
            // All erasures happen in one transaction that is committed at the end.
            using (Transaction trans = Tdatabase.TransactionManager.StartTransaction())
            {
                List<Entity> entities = new List<Entity>();
                ObjectIdCollection oldIds = new ObjectIdCollection();
                ObjectIdCollection newIds = new ObjectIdCollection();
                foreach (ObjectId ids in Selected)
                {

                    // Each selected entity first gets its saved colour back from ColorOlds, and
                    // the keys this returns are dropped from the map.
                    Dictionary<string, Color> colors = ids.ChangeColorEntity(ColorOlds);
                    foreach (string key in colors.Keys)
                    {
                        if (ColorOlds.ContainsKey(key))
                        {
                            ColorOlds.Remove(key);
                        }
                    }
                    if (!Selected.Contains(ids))
                        continue;
                    Entity entity = ids.ReadObjectId() as Entity;
                    if (entity == null)
                        continue;
                    oldIds.Add(ids);
                    // A clone of each entity is kept before erasing so the command can recreate
                    // it. newIds receives a null id for each deleted entity, aligned by position
                    // with oldIds.
                    entities.Add((Entity)entity.Clone());
                    entity.Erase(true);
                    newIds.Add(new ObjectId());
                    HightPoint.Clear();
                }
                if (Selected.Count > 0)
                {
                    Database database = Tdatabase;
                    LayoutHelperDevice layoutHelperDevice = LayoutHelper;
                    // The command gets the old ids, the placeholder ids, the clones, an empty
                    // list, and the database and layout helper by reference. It is then pushed
                    // onto Invoker so Undo can reverse the deletion.
                    ReceiverSelection receiverSelection = new ReceiverSelection(oldIds, newIds, entities, new List<Entity>(), ref database, ref layoutHelperDevice);
                    Invoker.SetCommad(receiverSelection);
                    // Selected is replaced by a new empty collection rather than cleared through
                    // ClearSelected.
                    Selected = new ObjectIdCollection();
                }
                trans.Commit();
            }
            // LayoutHelper.Update redraws the device so the erased entities vanish.
            if (LayoutHelper != null)
            {
                LayoutHelper.Update();
                Invalidate();
            }
        } 
        #endregion

        /// <summary>
        /// 通过选择框选择并记录实体
        /// </summary>
        public void InsertOnjectId()
        {
            //选择框为空，取消此次选择
            if (rectangle.Equals(Rectangle.Empty) || rectangle.Width==0 || rectangle.Height == 0) return;
            // Runs on mouse-up in Default mode; a click without a drag leaves a zero-size box and
            // returns above.
            var view = GetView();
            //框选范围内所选对象
            ObjectIdCollection ids = new ObjectIdCollection();
            Point2dCollection point2E = new Point2dCollection();
            // The four corners are control pixels, the device coordinates that View.Select is
            // given throughout this class.
            point2E.Add(new Point2d(rectangle.X, rectangle.Y));
            point2E.Add(new Point2d(rectangle.X + rectangle.Width, rectangle.Y));
            point2E.Add(new Point2d(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height));
            point2E.Add(new Point2d(rectangle.X, rectangle.Y + rectangle.Height));
            var point2Ds = point2E ;
            view.Select(point2Ds, new Selector(ids, Tdatabase.CurrentSpaceId), Teigha.GraphicsSystem.SelectionMode.Box);
            view.Dispose();
            // The boxed entities replace the current selection.
            SetSelected(ids, false);
            //释放对象,预防修改脏数据后保存数据库报错
            DRAMELIO.Frame.Utility.Base.Other.GCCollect();
        }
        #region 测量
        /// <summary>
        /// 测量模式
        /// </summary>
        public void StartMeasure()
        {
            //用户登陆窗口弹出
            LoginUserControl login = new LoginUserControl();
            if (XtraDialog.Show(login, "测量", MessageBoxButtons.OKCancel) != DialogResult.OK) return;
            // The dialog's first child is expected to be a LayoutControl holding a RadioGroup
            // named measureType.
            var layout =(LayoutControl)login.Controls[0];
            var lablea = (RadioGroup)layout.GetControlByName("measureType");
            // Index 0 measures an existing polyline on click; any other choice draws a measuring
            // line.
            if (lablea.SelectedIndex.Equals(0))
            {
                MouseMode = MouseOperations.MeasureObj;
            }
            else
                MouseMode = MouseOperations.MeasureDraw;
        }
        #endregion

        #region 修改数据库默认点样式
        public void ModifyDefaultPointStyle()
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // Open calls this after every load. Refresh repaints so DBPoint entities, such as
            // those from DrawPoint3dPt, show with the new point style.
            Tdatabase.Pdmode = 35;
            Tdatabase.Pdsize = -4;
            Refresh();
        }
        #endregion

    }
}
