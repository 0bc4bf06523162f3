/*
 * Declares a single EventHandler event that implementers use to notify subscribers.
 */
using System;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    internal interface IEvent
    {
        event EventHandler Event;
    }
}
