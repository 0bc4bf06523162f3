// Stands in for the DevExpress control library (no registry serves it): marks a property that the layout
// serializer writes; the flags say how.
using System;
namespace DevExpress.Utils.Serializing
{
    [AttributeUsage(AttributeTargets.Property)]
    public class XtraSerializablePropertyAttribute : Attribute
    {
        public XtraSerializablePropertyAttribute()
        {
            Visible = true;
        }

        // The visibility is given as an object: its enum (XtraSerializationVisibility) is declared in part 080.
        public XtraSerializablePropertyAttribute(object visibility)
        {
            Visibility = visibility;
            Visible = visibility == null || visibility.ToString() != "Hidden";
        }

        public XtraSerializablePropertyAttribute(bool visible, bool useCreateItem, bool useFindItem)
        {
            Visible = visible;
            UseCreateItem = useCreateItem;
            UseFindItem = useFindItem;
        }

        public object Visibility { get; }

        public bool Visible { get; }

        public bool UseCreateItem { get; }

        public bool UseFindItem { get; }
    }
}
