// Stands in for the host framework's Siemens.Automation.DomainServices class CompareStateChangedEventArgs: the data of
// the online service's compare-state-changed event (named only).
using System;

namespace Siemens.Automation.DomainServices
{
    public class CompareStateChangedEventArgs : EventArgs
    {
    }
}
