using System;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// Tells the listeners of a named value types service about changed named value types.
    /// </summary>
    public interface INamedValueTypesEventing
    {
        event EventHandler<ChangedNamedValueTypesEventArgs> ChangeEvent;
    }
}
