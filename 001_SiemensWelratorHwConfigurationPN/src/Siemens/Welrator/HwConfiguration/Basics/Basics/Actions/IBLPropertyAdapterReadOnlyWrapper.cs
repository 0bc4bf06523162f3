using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>A property adapter that shows another adapter read-only (e.g. in a read-only environment).</summary>
    public interface IBLPropertyAdapterReadOnlyWrapper : IPropertyAdapter
    {
        /// <summary>The adapter shown read-only.</summary>
        IPropertyAdapter WrappedAdapter { get; }
    }
}
