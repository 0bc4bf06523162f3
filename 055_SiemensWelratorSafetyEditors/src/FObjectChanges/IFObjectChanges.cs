/*
 * Disposable holder of the notification setups that describe which object changes are handled.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Editors.FObjectChanges
{
    internal interface IFObjectChanges : IDisposable
    {
        IEnumerable<IFObjectChangesSetup> NotificationSetups { get; }
    }
}
