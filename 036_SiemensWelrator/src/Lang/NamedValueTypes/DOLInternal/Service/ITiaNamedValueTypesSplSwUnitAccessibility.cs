using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service
{
    /// <summary>
    /// The named value types' service for unit access checks (got from the service provider): the element
    /// of a software unit that stands for a named value type.
    /// </summary>
    public interface ITiaNamedValueTypesSplSwUnitAccessibility
    {
        ISplSwUnitAccessibleElement GetSplSwUnitAccessibleElement(INamedValueTypeInternal namedValueType);
    }
}
