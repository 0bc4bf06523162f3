/*
 * Event arguments for named value type changes: the general failsafe change contract plus the raw
 * eventing arguments from the language layer.
 */
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs
{
    public interface IFailsafeNvtChangedEventArgs : IFailsafeObjectChangedEventArgs, IFailsafeObjectChangedHandable, IFailsafeObjectChangeObjectExchange
    {
        ChangedNamedValueTypesEventArgs ObjectChangeEventArgs { get; }
    }
}
