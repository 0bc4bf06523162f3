/*
 * Declares a disposable failsafe change listener that also raises an event carrying signature
 * arguments when an overall signature changes.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base
{
    internal interface IFailsafeOverallSignatureListener : IFailsafeChangeListener, IDisposable
    {
        event EventHandler<IFailsafeSignatureEventArgs> OverallSignatureChanged;
    }
}
