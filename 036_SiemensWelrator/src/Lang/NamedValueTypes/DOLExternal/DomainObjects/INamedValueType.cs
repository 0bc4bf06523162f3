using System.Collections.Generic;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects
{
    /// <summary>A named value type: its name in its namespace, its comment, data type, default value and named values.</summary>
    public interface INamedValueType
    {
        string Name { get; }

        string Namespace { get; }

        string Comment { get; }

        /// <summary>The type of its values; null where none is given.</summary>
        INamedValueTypeTypeInfo Type { get; }

        IDefaultValueInfo DefaultValue { get; }

        IEnumerable<INamedValue> NamedValues { get; }
    }
}
