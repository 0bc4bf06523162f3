/*
 * Change arguments for library elements, carrying the changed elements' Guids besides the general
 * failsafe change contract.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeLibraryElementChangedEventArgs : IFailsafeObjectChangedEventArgs, IFailsafeObjectChangedHandable, IFailsafeObjectChangeObjectExchange
    {
        IEnumerable<Guid> Guids { get; }
    }
}
