using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects
{
    /// <summary>The default value of a named value type as the PLC languages see it inside.</summary>
    public interface IDefaultValueInfoInternal : IDefaultValueInfo
    {
        /// <summary>What the default value carries beside its value (online meta-info, array).</summary>
        Cardinality Cardinality { get; }
    }
}
