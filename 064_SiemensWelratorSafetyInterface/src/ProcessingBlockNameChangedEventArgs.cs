/*
 * Adds no members; it only gives the base update event data its own type.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.Interface
{
    public class ProcessingBlockNameChangedEventArgs : PropertyAdapterUpdateEventArgs
    {
    }
}
