// Stand-in for the Teigha (ODA) CAD engine (not served): an in-memory drawing database (Teigha.DatabaseServices).
// It cannot read binary DWG: ReadDwgFile reads and SaveAs writes the drawing's DXF text form (Dxf.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teigha.Colors;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite, ForNotify }
    public enum FileOpenMode { OpenForReadAndReadShare, OpenForReadAndWriteNoShare, OpenForReadAndAllShare, OpenForReadAndWriteShare }
    public enum DwgVersion { Current }
    public enum Vertex2dType { SimpleVertex, SplineControlVertex }
    public enum LineWeight { ByLayer = -1, ByBlock = -2, ByLineWeightDefault = -3, LineWeight000 = 0, LineWeight025 = 25, LineWeight050 = 50 }

    public class LayoutEventArgs : EventArgs { }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database db, long handle) { Database = db; Handle = handle; }
        public Database Database { get; }
        public long Handle { get; }
        public static ObjectId Null => new ObjectId();
        public bool IsNull => Database == null;
        public bool IsValid => !IsNull && Database.Objects.ContainsKey(Handle);
        public bool IsErased => IsValid && Database.Objects[Handle].IsErased;
        public IntPtr OldIdPtr => new IntPtr(Handle);
        public DBObject GetObject(OpenMode mode) => GetObject(mode, false);
        public DBObject GetObject(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer) => GetObject(mode, openErased);
        /// <summary>
        /// Opens straight from the database with no transaction needed and the mode not kept, so an
        /// object opened ForRead can still be changed here, unlike in Teigha.
        /// </summary>
        public DBObject GetObject(OpenMode mode, bool openErased)
        {
            if (!IsValid) throw new Teigha.Runtime.Exception("eNullObjectId");
            var o = Database.Objects[Handle];
            if (o.IsErased && !openErased) throw new Teigha.Runtime.Exception("eWasErased");
            return o;
        }
        public bool Equals(ObjectId other) => Database == other.Database && Handle == other.Handle;
        public override bool Equals(object obj) => obj is ObjectId o && Equals(o);
        public override int GetHashCode() => Handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => $"({Handle})";
    }

    public class ObjectIdCollection : List<ObjectId>, IDisposable
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) : base(ids) { }
        public void Dispose() { }
    }

    public abstract class DBObject : DisposableWrapper
    {
        public ObjectId ObjectId { get; internal set; }
        public ObjectId Id => ObjectId;
        /// <summary>The block table record the entity was appended to.</summary>
        public ObjectId OwnerId { get; internal set; }
        public Database Database => ObjectId.Database;
        public bool IsErased { get; private set; }
        public ResultBuffer XData { get; set; }
        /// <summary>A database-resident object stays open: disposing only closes this handle on it.</summary>
        public override void Dispose() { if (ObjectId.IsNull) base.Dispose(); }
        /// <summary>
        /// The open mode is not checked here, unlike Teigha, where erasing needs the object open
        /// for write.
        /// </summary>
        public void Erase(bool erasing) { IsErased = erasing; }
        public void Erase() { Erase(true); }
        public virtual object Clone()
        {
            // MemberwiseClone leaves reference fields, such as XData and a VertexCurve's vertex
            // list, shared with the original. Teigha's Clone gives a separate copy, and here only
            // Polyline copies its points.
            var c = (DBObject)MemberwiseClone();
            c.ObjectId = ObjectId.Null; c.OwnerId = ObjectId.Null; c.IsErased = false;
            return c;
        }
    }

    public class DBObjectCollection : List<DBObject>, IDisposable
    {
        public void Dispose() { }
    }

    public class TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        private readonly List<TypedValue> values = new List<TypedValue>();
        public ResultBuffer(params TypedValue[] values) { this.values.AddRange(values); }
        public void Add(TypedValue value) { values.Add(value); }
        public IEnumerator<TypedValue> GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    #region 实体
    public abstract class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public string Linetype { get; set; } = "ByLayer";
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
        public Color Color { get; set; } = Color.FromColor(System.Drawing.Color.White);
        public bool Visible { get; set; } = true;
        /// <summary>实体的图形顶点（绘制与选择用）</summary>
        public virtual List<Point3d> Vertices => new List<Point3d>();
        public virtual Extents3d GeometricExtents
        {
            get
            {
                var pts = Vertices;
                if (pts.Count == 0) throw new Teigha.Runtime.Exception("eInvalidExtents");
                return new Extents3d(new Point3d(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z)),
                    new Point3d(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z)));
            }
        }
        /// <summary>Copies every property of a like entity (an undo restores a clone this way).</summary>
        public void CopyFrom(Entity other)
        {
            foreach (var f in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Concat(typeof(Entity).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)))
                if (f.DeclaringType != typeof(DBObject) && f.DeclaringType != typeof(DisposableWrapper)) f.SetValue(this, f.GetValue(other));
        }
    }

    public abstract class Curve : Entity
    {
        public virtual double Length => Segments().Sum(s => s.Item1.DistanceTo(s.Item2));
        public virtual bool Closed { get; set; }
        public virtual double Area
        {
            get
            {
                var p = Vertices; double a = 0;
                for (int i = 0; i < p.Count; i++) { var q = p[(i + 1) % p.Count]; a += p[i].X * q.Y - q.X * p[i].Y; }
                return Math.Abs(a) / 2;
            }
        }
        internal IEnumerable<Tuple<Point3d, Point3d>> Segments()
        {
            var p = Vertices;
            for (int i = 0; i + 1 < p.Count; i++) yield return Tuple.Create(p[i], p[i + 1]);
            if (Closed && p.Count > 2) yield return Tuple.Create(p[p.Count - 1], p[0]);
        }
    }

    public class DBPoint : Entity
    {
        public DBPoint() { }
        public DBPoint(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
        public override List<Point3d> Vertices => new List<Point3d> { Position };
    }

    public class Line : Curve
    {
        public Line() { }
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double Angle { get { var a = Math.Atan2(EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X); return a < 0 ? a + 2 * Math.PI : a; } }
        public override bool Closed { get => false; set { } }
        public override List<Point3d> Vertices => new List<Point3d> { StartPoint, EndPoint };
    }

    public class Polyline : Curve
    {
        private List<Point3d> points = new List<Point3d>();
        public int NumberOfVertices => points.Count;
        /// <summary>
        /// Bulge and widths are dropped, so every segment is straight. Teigha's Polyline keeps them
        /// and draws an arc segment for a nonzero bulge.
        /// </summary>
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth) { points.Insert(index, new Point3d(pt.X, pt.Y, 0)); }
        public Point3d GetPoint3dAt(int index) => points[index];
        public override List<Point3d> Vertices => new List<Point3d>(points);
        public override object Clone() { var c = (Polyline)base.Clone(); c.points = new List<Point3d>(points); return c; }
    }

    public class Circle : Curve
    {
        public Circle() { }
        /// <summary>
        /// The normal is ignored, so the circle always lies in its centre's XY plane, unlike
        /// Teigha, which orients it by the normal.
        /// </summary>
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Radius = radius; }
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double Diameter => Radius * 2;
        public double Circumference => 2 * Math.PI * Radius;
        public override double Length => Circumference;
        public override double Area => Math.PI * Radius * Radius;
        public override bool Closed { get => true; set { } }
        public override List<Point3d> Vertices => Enumerable.Range(0, 36).Select(i => new Point3d(Center.X + Radius * Math.Cos(i * Math.PI / 18), Center.Y + Radius * Math.Sin(i * Math.PI / 18), Center.Z)).ToList();
    }

    public class DBText : Entity
    {
        public string TextString { get; set; } = "";
        public double Height { get; set; } = 2.5;
        public Point3d Position { get; set; }
        public string TextStyleName { get; set; } = "Standard";
        public ObjectId TextStyleId { get; set; }
        /// <summary>
        /// A box 0.8 of the height wide per character rather than font metrics as in Teigha, so the
        /// extents of text are rough.
        /// </summary>
        public override List<Point3d> Vertices => new List<Point3d> { Position, new Point3d(Position.X + Height * 0.8 * TextString.Length, Position.Y + Height, Position.Z) };
    }

    public class MText : Entity
    {
        public string Contents { get; set; } = "";
        public string Text => Contents;
        public double Height => TextHeight;
        public double TextHeight { get; set; } = 2.5;
        public Point3d Location { get; set; }
        public string TextStyleName { get; set; } = "Standard";
        public ObjectId TextStyleId { get; set; }
        public override List<Point3d> Vertices => new List<Point3d> { Location, new Point3d(Location.X + TextHeight * 0.8 * Contents.Length, Location.Y - TextHeight, Location.Z) };
    }

    public class Arc : Curve
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        private double Sweep => ((EndAngle - StartAngle) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
        public Point3d StartPoint => At(StartAngle);
        public Point3d EndPoint => At(EndAngle);
        private Point3d At(double a) => new Point3d(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z);
        public override double Length => Radius * Sweep;
        public override double Area => Radius * Radius * (Sweep - Math.Sin(Sweep)) / 2;
        public override List<Point3d> Vertices => Enumerable.Range(0, 17).Select(i => At(StartAngle + Sweep * i / 16)).ToList();
    }

    public class Ellipse : Curve
    {
        public Point3d Center { get; set; }
        public double MajorRadius { get; set; }
        public double MinorRadius { get; set; }
        public override double Area => Math.PI * MajorRadius * MinorRadius;
        /// <summary>
        /// Closed is fixed true and the shape is always a full axis-aligned ellipse; Teigha's
        /// Ellipse also has a major-axis direction and start and end parameters.
        /// </summary>
        public override bool Closed { get => true; set { } }
        public override List<Point3d> Vertices => Enumerable.Range(0, 36).Select(i => new Point3d(Center.X + MajorRadius * Math.Cos(i * Math.PI / 18), Center.Y + MinorRadius * Math.Sin(i * Math.PI / 18), Center.Z)).ToList();
    }

    /// <summary>样条：以拟合点折线近似</summary>
    public class Spline : Curve
    {
        public List<Point3d> FitPoints { get; set; } = new List<Point3d>();
        public int NumFitPoints => FitPoints.Count;
        public Point3d GetFitPointAt(int index) => FitPoints[index];
        public override List<Point3d> Vertices => new List<Point3d>(FitPoints);
    }

    /// <summary>面域：以一条闭合边界表示</summary>
    public class Region : Entity
    {
        public Polyline Boundary { get; set; } = new Polyline { Closed = true };
        public double Perimeter => Boundary.Length;
        public double Area => Boundary.Area;
        public void Explode(DBObjectCollection entities) { entities.Add((DBObject)Boundary.Clone()); }
        public override List<Point3d> Vertices => Boundary.Vertices;
    }

    public class Vertex2d : Entity
    {
        public Point3d Position { get; set; }
        public Vertex2dType VertexType { get; set; }
        public override List<Point3d> Vertices => new List<Point3d> { Position };
    }

    public class PolylineVertex3d : Entity
    {
        public Point3d Position { get; set; }
        public override List<Point3d> Vertices => new List<Point3d> { Position };
    }

    /// <summary>二维/三维多段线：顶点为数据库中的顶点对象</summary>
    public abstract class VertexCurve : Curve, IEnumerable<ObjectId>
    {
        internal readonly List<ObjectId> VertexIds = new List<ObjectId>();
        /// <summary>
        /// The vertex gets a handle but its OwnerId stays null, where Teigha makes the polyline its
        /// owner.
        /// </summary>
        public ObjectId AppendVertex(Entity vertex) { var id = Database.Add(vertex); VertexIds.Add(id); return id; }
        public override List<Point3d> Vertices => VertexIds.Select(id => id.GetObject(OpenMode.ForRead)).Select(v => v is Vertex2d v2 ? v2.Position : ((PolylineVertex3d)v).Position).ToList();
        public IEnumerator<ObjectId> GetEnumerator() => VertexIds.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Polyline2d : VertexCurve { }

    public class Polyline3d : VertexCurve { }

    public class Hatch : Entity
    {
        public List<Point3d> Loop { get; set; } = new List<Point3d>();
        public double PatternScale { get; set; } = 1;
        public override List<Point3d> Vertices => new List<Point3d>(Loop);
    }

    public class AttributeReference : DBText
    {
        public string Tag { get; set; } = "";
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }
        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; }
        public string Name { get; set; } = "";
        public ObjectIdCollection AttributeCollection { get; } = new ObjectIdCollection();
        /// <summary>Block geometry moved from the block's origin to the insertion point.</summary>
        public override List<Point3d> Vertices
        {
            get
            {
                var pts = new List<Point3d> { Position };
                if (BlockTableRecord.IsValid && BlockTableRecord.GetObject(OpenMode.ForRead) is BlockTableRecord btr)
                    foreach (var id in btr)
                        if (id.GetObject(OpenMode.ForRead) is Entity e)
                            pts.AddRange(e.Vertices.Select(p => new Point3d(p.X - btr.Origin.X + Position.X, p.Y - btr.Origin.Y + Position.Y, p.Z)));
                return pts;
            }
        }
    }
    #endregion

    #region 表与布局
    public class BlockTableRecord : DBObject, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        internal readonly List<ObjectId> Entities = new List<ObjectId>();
        public string Name { get; set; }
        public Point3d Origin { get; set; }
        public ObjectId LayoutId { get; internal set; }
        public ObjectId AppendEntity(Entity entity)
        {
            // An entity already in the database gets a second handle and a second entry here,
            // where Teigha throws eAlreadyInDb.
            var id = Database.Add(entity);
            entity.OwnerId = ObjectId;
            Entities.Add(id);
            return id;
        }
        public IEnumerator<ObjectId> GetEnumerator() => Entities.Where(id => !id.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockTable : DBObject, IEnumerable<ObjectId>
    {
        internal readonly Dictionary<string, ObjectId> Records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public ObjectId this[string name] => Records[name];
        public bool Has(string name) => Records.ContainsKey(name);
        /// <summary>
        /// A name already present is replaced in Records, and the old record stays in Objects;
        /// Teigha throws eDuplicateRecordName instead.
        /// </summary>
        public ObjectId Add(BlockTableRecord record) { var id = Database.Add(record); Records[record.Name] = id; return id; }
        public IEnumerator<ObjectId> GetEnumerator() => Records.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TextStyleTableRecord : DBObject
    {
        public string Name { get; set; }
        public string FileName { get; set; } = "";
    }

    public class LayerTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    /// <summary>图层表</summary>
    public class LayerTable : DBObject, IEnumerable<ObjectId>
    {
        internal readonly Dictionary<string, ObjectId> Records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public ObjectId this[string name] => Records[name];
        public bool Has(string name) => Records.ContainsKey(name);
        /// <summary>
        /// A duplicate name replaces the earlier entry here, as in BlockTable.Add, rather than
        /// being rejected as in Teigha.
        /// </summary>
        public ObjectId Add(LayerTableRecord record) { var id = Database.Add(record); Records[record.Name] = id; return id; }
        public IEnumerator<ObjectId> GetEnumerator() => Records.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Layout : DBObject
    {
        public string LayoutName { get; set; }
        public ObjectId CurrentViewportId { get; internal set; }
        public ObjectId BlockTableRecordId { get; internal set; }
    }

    /// <summary>活动视口：保存视图中心与比例（世界单位/像素）</summary>
    public class ViewportTableRecord : DBObject
    {
        public Point2d CenterPoint { get; set; }
        public double Scale { get; set; } = 1;
        public System.Drawing.Size DeviceSize { get; set; } = new System.Drawing.Size(800, 600);
    }

    public class LayoutManager : DisposableWrapper
    {
        public static LayoutManager Current { get; } = new LayoutManager();
        public event EventHandler<LayoutEventArgs> LayoutSwitched;
        public override void Dispose() { }
        internal void OnSwitched() { LayoutSwitched?.Invoke(this, new LayoutEventArgs()); }
    }
    #endregion

    #region 事务
    public class TransactionManager
    {
        internal TransactionManager(Database db) { database = db; }
        private readonly Database database;
        /// <summary>
        /// Transactions are not tracked, so disposing one without Commit undoes nothing, unlike
        /// Teigha, which aborts it.
        /// </summary>
        public Transaction StartTransaction() => new Transaction();
    }

    /// <summary>Changes apply at once to the in-memory database; Commit and Abort only close the transaction.</summary>
    public class Transaction : DisposableWrapper
    {
        public DBObject GetObject(ObjectId id, OpenMode mode) => id.GetObject(mode);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => id.GetObject(mode, openErased);
        /// <summary>
        /// Does nothing, because AppendEntity and the table Add methods already store the object,
        /// whereas in Teigha this ties a new object to the transaction.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        public void Abort() { }
    }
    #endregion

    public partial class Database : DisposableWrapper
    {
        internal readonly Dictionary<long, DBObject> Objects = new Dictionary<long, DBObject>();
        private long nextHandle = 1;

        public Database() : this(true, true) { }
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            var lt = new LayerTable();
            LayerTableId = Add(lt);
            lt.Add(new LayerTableRecord { Name = "0" });
            var bt = new BlockTable();
            BlockTableId = Add(bt);
            var ms = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            CurrentSpaceId = Add(ms);
            bt.Records[ms.Name] = CurrentSpaceId;
            CurrentViewportTableRecordId = Add(new ViewportTableRecord());
            var layout = new Layout { LayoutName = "Model", CurrentViewportId = CurrentViewportTableRecordId, BlockTableRecordId = CurrentSpaceId };
            ms.LayoutId = Add(layout);
        }

        internal ObjectId Add(DBObject obj)
        {
            var id = new ObjectId(this, nextHandle++);
            obj.ObjectId = id;
            Objects[id.Handle] = obj;
            return id;
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId CurrentSpaceId { get; }
        public ObjectId CurrentViewportTableRecordId { get; }
        public bool TileMode { get; set; } = true;
        public int Pdmode { get; set; }
        public double Pdsize { get; set; }
        public string Filename { get; private set; }

        /// <summary>
        /// Recomputed from model space entities on each read of Extmin or Extmax, where Teigha
        /// keeps these as stored header values.
        /// </summary>
        private Extents3d Extents
        {
            get
            {
                var e = new Extents3d();
                foreach (var id in (BlockTableRecord)Objects[CurrentSpaceId.Handle])
                    if (Objects[id.Handle] is Entity en && en.Vertices.Count > 0) e.AddExtents(en.GeometricExtents);
                return e;
            }
        }
        public Point3d Extmin => Extents.MinPoint;
        public Point3d Extmax => Extents.MaxPoint;
    }
}
