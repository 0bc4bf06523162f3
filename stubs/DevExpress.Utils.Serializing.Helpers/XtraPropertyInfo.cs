// Stands in for the DevExpress control library (no registry serves it): one saved property of a layout:
// name, value and the properties of its items.
using System;
namespace DevExpress.Utils.Serializing.Helpers
{
    public class XtraPropertyInfo
    {
        public XtraPropertyInfo(string name, Type propertyType, object value)
        {
            Name = name;
            PropertyType = propertyType;
            Value = value;
        }

        public string Name { get; }

        public Type PropertyType { get; }

        public object Value { get; set; }

        public XtraPropertyCollection ChildProperties { get; } = new XtraPropertyCollection();

        public bool HasChildren
        {
            get { return ChildProperties.Count > 0; }
        }
    }
}
