// Stands in for the host framework's object frame queries: the reader of a value query. Each row is one object the
// query selects; its values are the query's SELECT list: "x.ID" the object's id, "x.Set.Attribute" the attribute of
// the object's attribute set of that (interface) name, "x" or "x.OBJECTS" the object itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Filter
{
    internal sealed class ValueResultReader : IResultReader
    {
        readonly IEnumerator<ICoreObject> m_Rows;
        readonly string[] m_Columns;

        internal ValueResultReader(IEnumerable<ICoreObject> rows, string[] columns)
        {
            m_Rows = rows.GetEnumerator();
            m_Columns = columns;
        }

        public bool Read() => m_Rows.MoveNext();

        public int ValueCount => m_Columns.Length;

        public IResultInfo ValueInfo(int index) => new ColumnInfo(m_Columns[index]);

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
                return set is IGenericAttributeSet generic ? generic.GetAttribute(path[2]) : set?.GetType().GetProperty(path[2])?.GetValue(set);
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
