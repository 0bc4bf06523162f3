// Stands in for the host framework's object frame queries: the reader of a value query. Each row is one object the
// query selects; its values are the query's SELECT list: "x.ID" the object's id, "x.Set.Attribute" the attribute of
// the object's attribute set of that (interface) name (an enumeration's value as a CoreEnum), "x" or "x.OBJECTS" the object
// itself. Each value is named as the query names it (see CoreContextQueryExtensions).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Filter
{
    internal sealed class ValueResultReader : IResultReader
    {
        readonly IEnumerator<ICoreObject> m_Rows;
        readonly string[] m_Columns;
        readonly string[] m_Names;

        internal ValueResultReader(IEnumerable<ICoreObject> rows, string[] columns, string[] names)
        {
            m_Rows = rows.GetEnumerator();
            m_Columns = columns;
            m_Names = names;
        }

        public bool Read() => m_Rows.MoveNext();

        public int ValueCount => m_Columns.Length;

        public IResultInfo ValueInfo(int index) => new ColumnInfo(m_Names[index]);

        public object this[int index]
        {
            get
            {
                ICoreObject row = m_Rows.Current;
                string[] path = m_Columns[index].Split('.');
                if (path.Length == 1 || path[1] == "OBJECTS")
                {
                    return row;
                }
                if (path.Length == 2)
                {
                    return path[1] == "ID" ? (object)row.Id : null;
                }
                Type setType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes().Where(t => t.Name == path[1])).FirstOrDefault();
                IAttributeSet set = setType == null ? null : row.TryGetAttributeSet(setType);
                // A property of the set's interface reads the attribute as its type gives it (a value not set: the type's default).
                System.Reflection.PropertyInfo property = setType?.GetProperty(path[2]);
                object value = set == null ? null : property != null ? property.GetValue(set) : (set as IGenericAttributeSet)?.GetAttribute(path[2]);
                return value is Enum member ? new CoreEnum(member.ToString()) : value;
            }
        }

        public void Dispose() => m_Rows.Dispose();

        sealed class ColumnInfo : IResultInfo
        {
            internal ColumnInfo(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }
}
