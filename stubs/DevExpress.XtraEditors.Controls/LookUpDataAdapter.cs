// Stands in for the DevExpress control library (no registry serves it): reads a lookup editor's data
// source: the fields of its rows (none for a list of plain values, whose rows are their own values), the
// type and value of a field, and the row that holds a value.
using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.XtraEditors.Persistent;
namespace DevExpress.XtraEditors.Controls
{
    public static class LookUpDataAdapter
    {
        public static PropertyDescriptorCollection GetPropertyCollection(IList list)
        {
            if (list == null) return null;
            ITypedList typed = list as ITypedList;
            if (typed != null) return typed.GetItemProperties(null);
            if (list.Count == 0 || list[0] == null) return null;
            Type rowType = list[0].GetType();
            if (rowType.IsPrimitive || rowType.IsEnum || rowType == typeof(string) || rowType == typeof(decimal) || rowType == typeof(DateTime)) return null;
            return TypeDescriptor.GetProperties(list[0]);
        }

        public static bool PropertyIsInList(IList list, string fieldName)
        {
            PropertyDescriptorCollection properties = GetPropertyCollection(list);
            return properties != null && properties.Find(fieldName, true) != null;
        }

        public static Type GetFieldType(IList list, string fieldName)
        {
            PropertyDescriptorCollection properties = GetPropertyCollection(list);
            PropertyDescriptor property = properties == null ? null : properties.Find(fieldName, true);
            if (property != null) return property.PropertyType;
            return list != null && list.Count > 0 && list[0] != null ? list[0].GetType() : typeof(object);
        }

        // What the source holds for "no value": DBNull for data tables and views, else null.
        public static object Null(IList list)
        {
            return list is System.Data.DataView || list is IListSource ? (object)DBNull.Value : null;
        }

        public static object GetValueByIndex(PersistentLookUpEdit properties, string fieldName, int index)
        {
            IList list = properties.DataSource;
            if (list == null || index < 0 || index >= list.Count) return Null(list);
            object row = list[index];
            PropertyDescriptorCollection columns = GetPropertyCollection(list);
            PropertyDescriptor property = columns == null ? null : columns.Find(fieldName, true);
            return property == null ? row : property.GetValue(row);
        }

        // The row whose field holds the value, or -1.
        public static int LocateValue(PersistentLookUpEdit properties, string fieldName, object value)
        {
            IList list = properties.DataSource;
            if (list == null) return -1;
            for (int i = 0; i < list.Count; i++)
            {
                if (Equals(GetValueByIndex(properties, fieldName, i), value)) return i;
            }
            return -1;
        }
    }
}
