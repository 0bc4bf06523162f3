namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// A property container of a common-command grid: the owner that its rows and property adapters
    /// are created for.
    /// </summary>
    public interface IHwcnCommonCommandPropertyContainer
    {
        /// <summary>The names of the adapters and rows, in the order added.</summary>
        System.Collections.Generic.IEnumerable<string> PropertyAdapterNames { get; }

        /// <summary>The adapter (or row adapter) of the name; null when there is none.</summary>
        Siemens.Automation.Basics.DataBinding.IPropertyAdapter this[string propertyName] { get; }
    }
}
