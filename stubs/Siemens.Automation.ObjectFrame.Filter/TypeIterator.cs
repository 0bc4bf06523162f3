// Stands in for the host framework's object frame queries: the start objects of a type (with no start objects: every
// object of the context of that type), with includeDerived also those of the types derived from it.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class TypeIterator : Iterator
    {
        readonly IObjectTypeInfo m_Type;
        readonly bool m_IncludeDerived;

        public TypeIterator(IObjectTypeInfo type, bool includeDerived, bool includeStartObjects)
        {
            m_Type = type;
            m_IncludeDerived = includeDerived;
        }

        readonly IObjectTypeInfo[] m_Types;

        /// <summary>The objects of any of the types.</summary>
        public TypeIterator(IObjectTypeInfo[] types, bool includeDerived, bool includeStartObjects)
        {
            m_Types = types;
            m_IncludeDerived = includeDerived;
        }

        internal override IEnumerable<ICoreObject> Evaluate(CoreContext context, ICoreObject[] startObjects)
        {
            IEnumerable<ICoreObject> source = startObjects != null && startObjects.Length > 0 ? startObjects : context.Objects;
            if (m_Types != null)
            {
                var ids = new HashSet<TypeId>(m_Types.SelectMany(TypeIds));
                return source.Where(o => ids.Contains(o.GetObjectType().Id));
            }
            if (m_Type == null)
                return source;
            var typeIds = new HashSet<TypeId>(TypeIds(m_Type));
            return source.Where(o => typeIds.Contains(o.GetObjectType().Id));
        }

        /// <summary>The type's id and, with includeDerived, those of the types derived from it.</summary>
        IEnumerable<TypeId> TypeIds(IObjectTypeInfo type)
        {
            var ids = new[] { type.Id };
            return m_IncludeDerived ? ids.Concat(type.AllDerivedTypes.Cast<IObjectTypeInfo>().Select(t => t.Id)) : ids;
        }
    }
}
