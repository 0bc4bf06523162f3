// Stands in for the DevExpress control library (no registry serves it): a serializer of layouts: it saves
// the properties marked XtraSerializableProperty.
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using DevExpress.Utils.Serializing.Helpers;
namespace DevExpress.Utils.Serializing
{
    public abstract class XtraSerializer
    {
        // Saves the marked properties of the object to the path (a file name or a stream).
        public bool SerializeObject(object obj, object path, string appName)
        {
            if (obj == null || path == null)
            {
                return false;
            }
            SerializeCore(path, appName, GetProperties(obj));
            return true;
        }

        protected abstract void SerializeCore(object path, string appName, IXtraPropertyCollection props);

        // Reads the properties saved at the path back into the object; false when nothing was read.
        public bool DeserializeObject(object obj, object path, string appName)
        {
            if (obj == null || path == null)
            {
                return false;
            }
            IXtraPropertyCollection props = DeserializeCore(path, appName);
            if (props == null)
            {
                return false;
            }
            ApplyProperties(obj, props);
            return true;
        }

        protected abstract IXtraPropertyCollection DeserializeCore(object path, string appName);

        // Sets the marked, writable properties from their saved text; the items of a saved
        // collection go to the object's items in the same order.
        public static void ApplyProperties(object obj, IXtraPropertyCollection props)
        {
            foreach (XtraPropertyInfo info in props)
            {
                PropertyInfo property = obj.GetType().GetProperty(info.Name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || property.GetIndexParameters().Length > 0 || Attribute.GetCustomAttribute(property, typeof(XtraSerializablePropertyAttribute)) == null)
                {
                    continue;
                }
                if (info.HasChildren)
                {
                    IList items = property.GetValue(obj, null) as IList;
                    if (items == null)
                    {
                        continue;
                    }
                    for (int i = 0; i < info.ChildProperties.Count && i < items.Count; i++)
                    {
                        if (items[i] != null)
                        {
                            ApplyProperties(items[i], info.ChildProperties[i].ChildProperties);
                        }
                    }
                }
                else if (property.CanWrite && info.Value is string)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
                    property.SetValue(obj, converter.ConvertFromInvariantString((string)info.Value), null);
                }
            }
        }

        // The marked, visible properties of the object; a collection property gets one child per item.
        public static XtraPropertyCollection GetProperties(object obj)
        {
            XtraPropertyCollection result = new XtraPropertyCollection();
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                XtraSerializablePropertyAttribute attribute = (XtraSerializablePropertyAttribute)Attribute.GetCustomAttribute(property, typeof(XtraSerializablePropertyAttribute));
                if (attribute == null || !attribute.Visible || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value = property.GetValue(obj, null);
                XtraPropertyInfo info = new XtraPropertyInfo(property.Name, property.PropertyType, value);
                IEnumerable items = value as IEnumerable;
                if (items != null && !(value is string))
                {
                    info.Value = null;
                    int index = 1;
                    foreach (object item in items)
                    {
                        XtraPropertyInfo child = new XtraPropertyInfo("Item" + index++, item == null ? typeof(object) : item.GetType(), null);
                        if (item != null)
                        {
                            foreach (XtraPropertyInfo grandChild in GetProperties(item))
                            {
                                child.ChildProperties.Add(grandChild);
                            }
                        }
                        info.ChildProperties.Add(child);
                    }
                }
                result.Add(info);
            }
            return result;
        }
    }
}
