using System.Collections.Generic;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects
{
    /// <summary>A named value type: its name in its namespace, its comment, default value and named values.</summary>
    public interface INamedValueType
    {
        string Name { get; }

        string Namespace { get; }

        string Comment { get; }

        IDefaultValueInfo DefaultValue { get; }

        IEnumerable<INamedValue> NamedValues { get; }
    }
}
