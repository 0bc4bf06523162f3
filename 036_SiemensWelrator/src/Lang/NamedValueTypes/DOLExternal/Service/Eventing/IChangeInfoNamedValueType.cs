using System.Collections.Generic;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// The change of one named value type, with the changes of its named values.
    /// </summary>
    public interface IChangeInfoNamedValueType : IChangeInfoBase
    {
        INamedValueType NamedValueType { get; }
        IEnumerable<IChangeInfoNamedValue> ChangedNamedValues { get; }
    }
}
