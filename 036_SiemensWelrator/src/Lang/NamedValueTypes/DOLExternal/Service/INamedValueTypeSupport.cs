using System.Collections.Generic;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service
{
    /// <summary>
    /// Gives the named value types (user constants, enumerations) declared in a program unit's
    /// documents.
    /// </summary>
    public interface INamedValueTypeSupport
    {
        IEnumerable<INamedValueType> GetNamedValues();
    }
}
