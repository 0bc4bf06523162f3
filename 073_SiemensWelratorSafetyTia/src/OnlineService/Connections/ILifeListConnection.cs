/*
 * A disposable failsafe connection whose only added member is a flag telling whether the
 * associated PLC is online.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
    internal interface ILifeListConnection : IFailsafeConnection, IDisposable
    {
        bool IsAssociatedPlcOnline { get; }
    }
}
