/*
 * Exposes a single settable flag, IsEnvironmentalReadOnly, which callers can both read and change.
 */
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface IEnvironmentalReadOnlyStatePropagator
    {
        bool IsEnvironmentalReadOnly { get; set; }
    }
}
