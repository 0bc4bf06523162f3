using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service
{
    /// <summary>
    /// The named value types (user constants, enumerations) of one software target, with the events
    /// of their changes.
    /// </summary>
    public interface INamedValueTypesService
    {
        INamedValueTypesEventing NamedValueTypesEventing { get; }
    }
}
