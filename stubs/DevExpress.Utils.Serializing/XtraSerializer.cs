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
