// Stand-in for ArcGIS Engine (not available here): field, field set and geometry definition objects.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>Fields whose value is computed from the shape (geodatabase Shape_Length / Shape_Area).</summary>
    internal enum ComputedField { None, Length, Area }

    public class FieldClass : IFieldEdit, IClone
    {
        private string _alias;
        internal ComputedField Computed;

        public FieldClass() { Editable = true; IsNullable = true; }

        public string Name { get; set; }
        public string AliasName { get { return string.IsNullOrEmpty(_alias) ? Name : _alias; } set { _alias = value; } }
        public esriFieldType Type { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        public bool IsNullable { get; set; }
        public bool Editable { get; set; }
        public bool Required { get; set; }
        public object DefaultValue { get; set; }
        public IGeometryDef GeometryDef { get; set; }
        public IDomain Domain { get; set; }

        public string Name_2 { set { Name = value; } }
        public string AliasName_2 { set { _alias = value; } }
        public esriFieldType Type_2
        {
            set
            {
                Type = value;
                if (value == esriFieldType.esriFieldTypeOID || value == esriFieldType.esriFieldTypeGeometry) { Required = true; if (value == esriFieldType.esriFieldTypeOID) { Editable = false; IsNullable = false; } }
            }
        }
        public int Length_2 { set { Length = value; } }
        public int Precision_2 { set { Precision = value; } }
        public int Scale_2 { set { Scale = value; } }
        public bool IsNullable_2 { set { IsNullable = value; } }
        public bool Editable_2 { set { Editable = value; } }
        public bool Required_2 { set { Required = value; } }
        public object DefaultValue_2 { set { DefaultValue = value; } }
        public IGeometryDef GeometryDef_2 { set { GeometryDef = value; } }
        public IDomain Domain_2 { set { Domain = value; } }

        public IClone Clone()
        {
            return new FieldClass
            {
                Name = Name, _alias = _alias, Type = Type, Length = Length, Precision = Precision, Scale = Scale, IsNullable = IsNullable,
                Editable = Editable, Required = Required, DefaultValue = DefaultValue, Domain = Domain, Computed = Computed,
                GeometryDef = GeometryDef == null ? null : (IGeometryDef)((IClone)GeometryDef).Clone()
            };
        }
        public bool IsEqual(IClone other)
        {
            var f = other as IField;
            return f != null && string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase) && f.Type == Type && f.Length == Length;
        }
        public bool IsIdentical(IClone other) { return ReferenceEquals(this, other); }
        /// <summary>
        /// Always throws in this stub, as do the other Assign methods here; ArcGIS's IClone.Assign
        /// copies the properties of src into this object.
        /// </summary>
        public void Assign(IClone src) { throw new NotSupportedException("Assign is not supported for fields"); }

        internal static FieldClass Make(string name, esriFieldType type, int length = 0)
        {
            var f = new FieldClass { Name = name, Length = length };
            f.Type_2 = type;
            return f;
        }
    }

    public class FieldsClass : IFieldsEdit, IClone
    {
        internal readonly List<IField> List = new List<IField>();

        public int FieldCount { get { return List.Count; } }
        public IField get_Field(int index) { return List[index]; }
        public IndexedProperty<IField> Field { get { return new IndexedProperty<IField>(get_Field, set_Field); } }

        /// <summary>Field names are matched without regard to case; -1 when absent.</summary>
        public int FindField(string name)
        {
            if (name == null) return -1;
            var n = name.Trim();
            int dot = n.LastIndexOf('.');
            for (int i = 0; i < List.Count; i++) if (string.Equals(List[i].Name, n, StringComparison.OrdinalIgnoreCase)) return i;
            if (dot >= 0) return FindField(n.Substring(dot + 1));
            return -1;
        }

        public int FindFieldByAliasName(string name)
        {
            for (int i = 0; i < List.Count; i++) if (string.Equals(List[i].AliasName, name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        public void AddField(IField field) { List.Add(field); }
        public void DeleteField(IField field) { List.Remove(field); }
        public int FieldCount_2 { set { while (List.Count < value) List.Add(null); while (List.Count > value) List.RemoveAt(List.Count - 1); } }
        public void set_Field(int index, IField field) { List[index] = field; }

        public IClone Clone()
        {
            var c = new FieldsClass();
            foreach (var f in List) c.List.Add(f == null ? null : (IField)((IClone)f).Clone());
            return c;
        }
        public bool IsEqual(IClone other)
        {
            var o = other as FieldsClass;
            if (o == null || o.List.Count != List.Count) return false;
            for (int i = 0; i < List.Count; i++) if (!((IClone)List[i]).IsEqual((IClone)o.List[i])) return false;
            return true;
        }
        public bool IsIdentical(IClone other) { return ReferenceEquals(this, other); }
        public void Assign(IClone src) { throw new NotSupportedException("Assign is not supported for fields"); }
    }

    public class GeometryDefClass : IGeometryDefEdit, IClone
    {
        private readonly Dictionary<int, double> _grid = new Dictionary<int, double>();
        public esriGeometryType GeometryType { get; set; }
        public bool HasZ { get; set; }
        public bool HasM { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public int AvgNumPoints { get; set; }
        public int GridCount { get; set; }
        public double get_GridSize(int index) { double v; return _grid.TryGetValue(index, out v) ? v : 0; }

        public esriGeometryType GeometryType_2 { set { GeometryType = value; } }
        public bool HasZ_2 { set { HasZ = value; } }
        public bool HasM_2 { set { HasM = value; } }
        public ISpatialReference SpatialReference_2 { set { SpatialReference = value; } }
        public int AvgNumPoints_2 { set { AvgNumPoints = value; } }
        public int GridCount_2 { set { GridCount = value; } }
        public void set_GridSize(int index, double size) { _grid[index] = size; }

        public IClone Clone()
        {
            var g = new GeometryDefClass { GeometryType = GeometryType, HasZ = HasZ, HasM = HasM, AvgNumPoints = AvgNumPoints, GridCount = GridCount };
            g.SpatialReference = SpatialReference == null ? null : (ISpatialReference)((IClone)SpatialReference).Clone();
            foreach (var kv in _grid) g._grid[kv.Key] = kv.Value;
            return g;
        }
        public bool IsEqual(IClone other)
        {
            var g = other as IGeometryDef;
            return g != null && g.GeometryType == GeometryType && g.HasZ == HasZ && g.HasM == HasM;
        }
        public bool IsIdentical(IClone other) { return ReferenceEquals(this, other); }
        public void Assign(IClone src) { throw new NotSupportedException("Assign is not supported for geometry definitions"); }

        internal static GeometryDefClass Make(esriGeometryType type, ISpatialReference sr, bool hasZ = false, bool hasM = false)
        {
            return new GeometryDefClass { GeometryType = type, SpatialReference = sr, HasZ = hasZ, HasM = hasM, AvgNumPoints = 5, GridCount = 1 };
        }
    }
}
