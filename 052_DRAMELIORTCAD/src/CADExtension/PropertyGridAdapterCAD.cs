/*
 * Exposes a list of EntityAttribute entries to a property grid as one read-only string property
 * per entry. GetProperties builds new descriptors on each call and names each one "p" plus its
 * list position, so names stay unique even when display names repeat. Each descriptor takes its
 * display name, category and description from its entry. The other ICustomTypeDescriptor members
 * return TypeDescriptor's defaults for this object, and GetPropertyOwner hands back the adapter
 * itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DRAMELIO.RT.CAD.CADExtension
{
    /// <summary>
    /// 属性表适配：把图形属性列表作为只读属性交给属性表显示（名称、分类、说明）
    /// </summary>
    public class PropertyGridAdapterCAD : ICustomTypeDescriptor
    {
        /// <summary>
        /// Held by reference, so entries added to the caller's list later appear the next time
        /// GetProperties is called.
        /// </summary>
        private readonly List<EntityAttribute> attributes;

        public PropertyGridAdapterCAD(List<EntityAttribute> attributes)
        {
            // A null list becomes an empty one, so GetProperties returns an empty collection
            // instead of throwing.
            this.attributes = attributes ?? new List<EntityAttribute>();
        }

        /// <summary>
        /// The filter is ignored, so every entry is returned whatever attributes the grid asks for.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) => GetProperties();

        public PropertyDescriptorCollection GetProperties()
        {
            // Select's index supplies the positional name; for example, three entries become p0,
            // p1 and p2.
            return new PropertyDescriptorCollection(attributes.Select((a, i) => (PropertyDescriptor)new AttributeDescriptor(a, i)).ToArray());
        }

        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        public string GetClassName() => TypeDescriptor.GetClassName(this, true);
        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        public PropertyDescriptor GetDefaultProperty() => null;
        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
        public object GetPropertyOwner(PropertyDescriptor pd) => this;

        /// <summary>
        /// 单个图形属性
        /// </summary>
        private class AttributeDescriptor : PropertyDescriptor
        {
            private readonly EntityAttribute attribute;

            /// <summary>
            /// A null Category or Description is replaced by an empty string, but DisplayName is
            /// passed through unchanged.
            /// </summary>
            public AttributeDescriptor(EntityAttribute attribute, int index)
                : base("p" + index, new Attribute[] { new DisplayNameAttribute(attribute.DisplayName), new CategoryAttribute(attribute.Category ?? ""), new DescriptionAttribute(attribute.Description ?? "") })
            {
                this.attribute = attribute;
            }

            public override Type ComponentType => typeof(PropertyGridAdapterCAD);
            public override bool IsReadOnly => true;
            public override Type PropertyType => typeof(string);
            public override bool CanResetValue(object component) => false;
            /// <summary>
            /// Formatting with "{0}" turns a null Value into an empty string and calls ToString on
            /// any other value.
            /// </summary>
            public override object GetValue(object component) => string.Format("{0}", attribute.Value);
            public override void ResetValue(object component) { }
            /// <summary>
            /// Edits are dropped, which matches IsReadOnly being true.
            /// </summary>
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
