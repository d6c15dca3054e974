/*
 * Extension helpers over the Teigha database API. They read objects by id, read text, point and
 * colour properties, and change colours, layers and text-style fonts. They also add entities and
 * blocks to the current space, build polylines, hatches and a convex buffer outline, and convert
 * between device and world coordinates of a view. Most readers go through ReadObjectId, so invalid
 * or erased ids give null or a default value instead of an exception. New entities reach the
 * database through AddEntitiesToDB, which CreateBlockRefrence and CreateHatch reuse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Utility.Spatial;
using Newtonsoft.Json;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsSystem;
using Color = Teigha.Colors.Color;

namespace DRAMELIO.RT.CAD.CADExtension
{
    /// <summary>
    /// CAD图形对象扩展：读取、颜色、图层、坐标转换、建库
    /// </summary>
    public static class EntityExtension
    {
        #region 读取
        /// <summary>
        /// 打开对象，无效或已删除时返回null
        /// </summary>
        public static DBObject ReadObjectId(this ObjectId objectId, OpenMode openMode = OpenMode.ForRead, bool openErased = false, bool forceOpenOnLockedLayer = true)
        {
            // An invalid id, or an erased one unless openErased is set, returns null, so callers
            // test the result with is or as instead of catching exceptions.
            if (!objectId.IsValid || (objectId.IsErased && !openErased)) return null;
            // forceOpenOnLockedLayer defaults to true, so write opens also reach entities on
            // locked layers.
            return objectId.GetObject(openMode, openErased, forceOpenOnLockedLayer);
        }

        /// <summary>
        /// 打开图纸文件
        /// </summary>
        public static Database GetDatabase(this string path)
        {
            // The caller owns the returned database and must dispose it; nothing here keeps a
            // reference to it.
            Database database = new Database(false, true);
            database.ReadDwgFile(path, FileOpenMode.OpenForReadAndAllShare, true, "");
            return database;
        }

        /// <summary>
        /// 图形真彩色
        /// </summary>
        public static Color TrueColor(this ObjectId objectId, bool openErased, bool forceOpenOnLockedLayer)
        {
            // Gives null when the id cannot be opened or is not an entity.
            return (objectId.ReadObjectId(OpenMode.ForRead, openErased, forceOpenOnLockedLayer) as Entity)?.Color;
        }

        /// <summary>
        /// 文字内容（单行/多行文字），非文字为null
        /// </summary>
        public static string TextContent(this ObjectId objectId, bool openErased, bool forceOpenOnLockedLayer)
        {
            var obj = objectId.ReadObjectId(OpenMode.ForRead, openErased, forceOpenOnLockedLayer);
            // Single-line text gives TextString and multiline text gives Contents; any other
            // object gives null.
            return obj is DBText text ? text.TextString : (obj as MText)?.Contents;
        }

        /// <summary>
        /// 文字样式名，非文字为空
        /// </summary>
        public static string TextStyleName(this ObjectId objectId)
        {
            var obj = objectId.ReadObjectId();
            // The ?? applies only to the multiline branch, so a non-text object gives an empty
            // string while single-line text returns its style name as stored.
            return obj is DBText text ? text.TextStyleName : (obj as MText)?.TextStyleName ?? "";
        }

        /// <summary>
        /// 文字位置，非文字为原点
        /// </summary>
        public static Point3d TextLocation(this ObjectId objectId, bool isWorld, bool openErased, bool forceOpenOnLockedLayer)
        {
            var obj = objectId.ReadObjectId(OpenMode.ForRead, openErased, forceOpenOnLockedLayer);
            // Single-line text uses its Position and multiline text its Location.
            return obj is DBText text ? text.Position : obj is MText mText ? mText.Location : Point3d.Origin;
        }

        /// <summary>
        /// 点位置，非点为原点
        /// </summary>
        public static Point3d PtLocation(this ObjectId objectId)
        {
            // Uses the default read-only open, so an erased point also gives the origin.
            return objectId.ReadObjectId() is DBPoint point ? point.Position : Point3d.Origin;
        }

        /// <summary>
        /// 对象集合的合并范围
        /// </summary>
        public static Extents3d ExtendEntity(this ObjectIdCollection objectIds)
        {
            Extents3d extents = new Extents3d();
            foreach (ObjectId id in objectIds)
            {
                // Entities without vertices add nothing; the extents grow by each remaining
                // entity's GeometricExtents.
                if (id.ReadObjectId() is Entity entity && entity.Vertices.Count > 0) extents.AddExtents(entity.GeometricExtents);
            }
            return extents;
        }

        /// <summary>
        /// 从start起复制Id集合
        /// </summary>
        public static ObjectIdCollection CopyObjectIds(this ObjectIdCollection objectIds, int start)
        {
            // Skip follows LINQ rules: 5 ids with start 2 keep the last 3, a start past the end
            // gives an empty collection, and a negative start copies everything.
            return new ObjectIdCollection(objectIds.Skip(start).ToArray());
        }
        #endregion

        #region 修改
        /// <summary>
        /// 按键（OldIdPtr）改色，返回改色前的颜色
        /// </summary>
        public static Dictionary<string, Color> ChangeColorEntity(this ObjectId objectId, Dictionary<string, Color> colors)
        {
            var old = new Dictionary<string, Color>();
            // The key is the id's OldIdPtr written as decimal text, so the colors map must use
            // that same form.
            string key = string.Format("{0}", objectId.OldIdPtr);
            // Returns an empty map when there is no map, no entry for this id, or the object is
            // not an entity open for write.
            if (colors == null || !colors.ContainsKey(key) || !(objectId.ReadObjectId(OpenMode.ForWrite) is Entity entity)) return old;
            // The previous colour comes back under the same key, so passing the result in again
            // restores it.
            old.Add(key, entity.Color);
            entity.Color = colors[key];
            return old;
        }

        /// <summary>
        /// 移到图层（无则新建）
        /// </summary>
        public static void ChangeLayer(this ObjectId objectId, string layerName)
        {
            if (!(objectId.ReadObjectId(OpenMode.ForWrite) is Entity entity)) return;
            // The layer record must exist before the entity's Layer is set to its name, so it is
            // created first when missing.
            objectId.Database.CreateLayer(layerName);
            entity.Layer = layerName;
        }

        /// <summary>
        /// 新建图层，已有则返回其Id
        /// </summary>
        public static ObjectId CreateLayer(this Database database, string layerName)
        {
            LayerTable table = (LayerTable)database.LayerTableId.GetObject(OpenMode.ForWrite);
            // An existing name returns its stored id; otherwise a record with only that name is
            // added and its new id returned.
            return table.Has(layerName) ? table[layerName] : table.Add(new LayerTableRecord { Name = layerName });
        }

        /// <summary>
        /// 按程序目录下ReplaceFonts.json（原字体→替换字体）替换文字样式字体；无替换表时无需替换
        /// </summary>
        public static bool ModifyTextFont(this Database database)
        {
            // The replacement table is read from the application base directory, not from beside
            // the drawing.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReplaceFonts.json");
            // No table means nothing to replace, which counts as success.
            if (!File.Exists(path)) return true;
            try
            {
                // Expects a JSON object that maps current font file names to replacements; for
                // example, {"a.shx": "b.shx"} moves a.shx styles to b.shx.
                var fonts = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
                foreach (ObjectId id in database.ModelSpaceIds())
                {
                    // Non-text entities give ObjectId.Null, which ReadObjectId turns into null, so
                    // the next test skips them.
                    var styleId = (id.ReadObjectId() as DBText)?.TextStyleId ?? (id.ReadObjectId() as MText)?.TextStyleId ?? ObjectId.Null;
                    // The style is opened once per text entity, so a style shared by many texts is
                    // visited once for each of them.
                    if (styleId.ReadObjectId(OpenMode.ForWrite) is TextStyleTableRecord style && fonts.ContainsKey(style.FileName))
                        style.FileName = fonts[style.FileName];
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure, such as unreadable JSON or a failed write, returns false, and
                // replacements already made stay in place.
                return false;
            }
        }

        /// <summary>
        /// 图形加入模型空间
        /// </summary>
        public static ObjectIdCollection AddEntitiesToDB(this List<Entity> entities, Database database)
        {
            // Ids are collected in the same order as the input list.
            ObjectIdCollection ids = new ObjectIdCollection();
            using (Transaction trans = database.TransactionManager.StartTransaction())
            {
                // Entities are appended to the database's current space.
                BlockTableRecord space = (BlockTableRecord)trans.GetObject(database.CurrentSpaceId, OpenMode.ForWrite);
                foreach (Entity entity in entities)
                {
                    ids.Add(space.AppendEntity(entity));
                    // Each new object is registered with the transaction, so it is committed
                    // together with the others.
                    trans.AddNewlyCreatedDBObject(entity, true);
                }
                // Without Commit the transaction ends aborted when disposed, and none of the
                // entities are kept.
                trans.Commit();
            }
            return ids;
        }

        /// <summary>
        /// 模型空间全部图形Id
        /// </summary>
        public static IEnumerable<ObjectId> ModelSpaceIds(this Database database)
        {
            // The ids come from the block record of the database's current space.
            return (BlockTableRecord)database.CurrentSpaceId.GetObject(OpenMode.ForRead);
        }

        /// <summary>
        /// 图形组成块（以基点为原点）并在基点插入块参照，原图形移入块内
        /// </summary>
        public static ObjectId CreateBlockRefrence(Database database, string blockName, ObjectIdCollection objectIds, Point3d position)
        {
            BlockTable table = (BlockTable)database.BlockTableId.GetObject(OpenMode.ForWrite);
            // Setting Origin to the base point keeps cloned geometry at its world position when
            // the reference is inserted at that same point.
            BlockTableRecord record = new BlockTableRecord { Name = blockName, Origin = position };
            // The record joins the block table before entities are appended to it.
            ObjectId recordId = table.Add(record);
            foreach (ObjectId id in objectIds)
            {
                if (!(id.ReadObjectId(OpenMode.ForWrite) is Entity entity)) continue;
                // Clones go into the block and the originals are erased, so the drawing keeps one
                // copy, inside the block definition.
                record.AppendEntity((Entity)entity.Clone());
                entity.Erase(true);
            }
            // Inserts a single reference at position through AddEntitiesToDB and returns its id.
            return new List<Entity> { new BlockReference(position, recordId) { Name = blockName } }.AddEntitiesToDB(database)[0];
        }

        /// <summary>
        /// 块参照所用块内的图形Id
        /// </summary>
        public static ObjectIdCollection ReadBlockReference(this ObjectId objectId)
        {
            var block = objectId.ReadObjectId() as BlockReference;
            // Objects that are not references, and references whose block record id is invalid,
            // give an empty collection.
            if (block == null || !block.BlockTableRecord.IsValid) return new ObjectIdCollection();
            // These are the ids in the block definition, shared by every reference to it, and they
            // are not placed at this reference's position.
            return new ObjectIdCollection(((BlockTableRecord)block.BlockTableRecord.GetObject(OpenMode.ForRead)).ToArray());
        }

        /// <summary>
        /// 顶点生成多段线
        /// </summary>
        public static Polyline CreatePolyline(this Point2d[] points)
        {
            Polyline polyline = new Polyline();
            // Each vertex is appended at index i with zero bulge and zero widths, giving straight
            // segments; the polyline is left open.
            for (int i = 0; i < points.Length; i++) polyline.AddVertexAt(i, points[i], 0, 0, 0);
            return polyline;
        }

        /// <summary>
        /// 闭合曲线生成填充，返回填充Id
        /// </summary>
        public static ObjectId CreateHatch(this Curve curve, Database database, double scale, Color color)
        {
            // The hatch takes the curve's vertices as its loop and the curve's layer as its own.
            Hatch hatch = new Hatch { Loop = curve.Vertices, PatternScale = scale, Layer = curve.Layer };
            // A null colour leaves the hatch's default colour.
            if (color != null) hatch.Color = color;
            return new List<Entity> { hatch }.AddEntitiesToDB(database)[0];
        }

        /// <summary>
        /// 多段线缓冲区：顶点凸包按距离外扩（16方向），返回外轮廓点
        /// </summary>
        public static List<Point2d> PolylineBuffer(this ObjectId objectId, double distance, JoinType joinType, EndType endType)
        {
            // Anything other than a polyline gives an empty outline.
            if (!(objectId.ReadObjectId() is Polyline polyline)) return new List<Point2d>();
            var points = new List<Point2d>();
            // Each vertex becomes 16 points on a circle of radius distance, at 22.5 degree steps.
            // For vertices (0,0) and (10,0) with distance 1, the hull is a rounded strip spanning
            // x from -1 to 11 and y from -1 to 1.
            foreach (Point3d p in polyline.Vertices)
                for (int i = 0; i < 16; i++)
                    points.Add(new Point2d(p.X + distance * Math.Cos(i * Math.PI / 8), p.Y + distance * Math.Sin(i * Math.PI / 8)));
            // Only the convex hull is returned, so concave bends of the polyline are filled in.
            return ConvexHull(points);
        }

        /// <summary>
        /// Monotone chain hull: sort by X then Y, build the lower chain, reverse the list, build
        /// the upper chain, then close the ring.
        /// </summary>
        private static List<Point2d> ConvexHull(List<Point2d> points)
        {
            var sorted = points.OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            var hull = new List<Point2d>();
            for (int pass = 0; pass < 2; pass++)
            {
                // start stops the second chain from popping points that belong to the first chain.
                int start = hull.Count;
                foreach (var p in sorted)
                {
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0) hull.RemoveAt(hull.Count - 1);
                    // Before each add, trailing points that make a non-positive turn are popped,
                    // so collinear points drop out and the hull runs counter-clockwise with Y up.
                    hull.Add(p);
                }
                // Each chain's last point is dropped because it starts the next chain.
                hull.RemoveAt(hull.Count - 1);
                sorted.Reverse();
            }
            // Repeats the first point so the outline forms a closed ring.
            hull.Add(hull[0]);
            return hull;
        }

        /// <summary>
        /// Positive for a left turn o→a→b and zero when collinear; for example, o=(0,0), a=(1,0),
        /// b=(1,1) gives 1.
        /// </summary>
        private static double Cross(Point2d o, Point2d a, Point2d b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

        /// <summary>
        /// 面域面积（按边界计算）
        /// </summary>
        public static double GetArea(Teigha.DatabaseServices.Region region, Database database)
        {
            // The area is taken from the region's boundary.
            return region.Boundary.Area;
        }
        #endregion

        #region 坐标转换
        /// <summary>
        /// 屏幕坐标转世界坐标
        /// </summary>
        public static Point3d ToWorld(this int x, int y, View view, bool isClient = false)
        {
            // Maps a device point at z 0 back through the inverse of the view's world-to-device
            // matrix.
            return new Point3d(x, y, 0).TransformBy(view.WorldToDeviceMatrix.Inverse());
        }

        /// <summary>
        /// 世界坐标转屏幕坐标
        /// </summary>
        public static PointF ToScreen(double x, double y, View view, bool isClient)
        {
            // The z of the transformed point is dropped.
            Point3d p = new Point3d(x, y, 0).TransformBy(view.WorldToDeviceMatrix);
            return new PointF((float)p.X, (float)p.Y);
        }

        /// <summary>
        /// 距离换算：toPixel为真时世界距离→像素，否则像素→世界距离
        /// </summary>
        public static double ConvertDistance(View view, double distance, bool toPixel)
        {
            // The device length of one world unit along X, measured as the distance between the
            // transformed points (1,0,0) and (0,0,0).
            double pixel = new Point3d(1, 0, 0).TransformBy(view.WorldToDeviceMatrix).DistanceTo(new Point3d(0, 0, 0).TransformBy(view.WorldToDeviceMatrix));
            // If one world unit spans 4 pixels, 2.5 units becomes 10 pixels and 10 pixels becomes
            // 2.5 units.
            return toPixel ? distance * pixel : distance / pixel;
        }

        /// <summary>
        /// 两屏幕点距离
        /// </summary>
        public static double DistanceToPF(this PointF a, PointF b)
        {
            // For example, (0,0) and (3,4) give 5.
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>
        /// 保留小数位
        /// </summary>
        public static double DecimalNum(this double value, int digits)
        {
            // Math.Round rounds halves to even, so 0.125 with 2 digits gives 0.12.
            return Math.Round(value, digits);
        }
        #endregion
    }
}
