// Stands in for the DevExpress control library (no registry serves it): a designer property that stands for
// another and hands every call on to it; a designer's properties are turned into such ones (ConvertDescriptors)
// so that they stay those of the component even where the designer shadows them.
using System;
using System.Collections;
using System.ComponentModel;
namespace DevExpress.Utils.Design
{
    public class DXPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor source;

        public DXPropertyDescriptor(PropertyDescriptor source) : base(source)
        {
            this.source = source;
        }

        public override Type ComponentType
        {
            get { return source.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return source.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return source.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return source.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return source.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            source.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            source.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return source.ShouldSerializeValue(component);
        }

        public static void ConvertDescriptors(IDictionary properties)
        {
            ConvertDescriptors(properties, null);
        }

        // Turns the named properties (all where names is null) into ones that stand for them.
        public static void ConvertDescriptors(IDictionary properties, string[] names)
        {
            ArrayList keys = new ArrayList(properties.Keys);
            foreach (object key in keys)
            {
                PropertyDescriptor property = properties[key] as PropertyDescriptor;
                if (property == null || property is DXPropertyDescriptor) continue;
                if (names != null && Array.IndexOf(names, property.Name) < 0) continue;
                properties[key] = new DXPropertyDescriptor(property);
            }
        }
    }
}
