/*
 * Bundles several core-object change arguments in one list, which as a whole accepts a handler
 * plugin.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeCoreObjectsChangedEventArgs : IFailsafeObjectChangedHandable
    {
        IList<IFailsafeCoreObjectChangedEventArgs> ObjectChangeEventArgsList { get; }
    }
}
