// Stands in for the host framework's object frame: the events of the project's culture manager when its languages change.
using System;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICultureManagerWriteEvents
    {
        event EventHandler<CultureEventArgs> CultureAddedEvent;
    }
}
