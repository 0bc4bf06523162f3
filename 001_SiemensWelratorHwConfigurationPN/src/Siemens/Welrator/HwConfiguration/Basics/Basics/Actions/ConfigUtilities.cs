using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Sets the values the views enter through the property adapters' own setting (the one that takes a value
    /// without a command of its own).
    /// </summary>
    public static class ConfigUtilities
    {
        /// <summary>Sets the value through the adapter of a setting that belongs to no object (e.g. a project-wide policy).</summary>
        public static void SetPropertyValueWithOutCoreObject(IWorkingContext workingContext, IPropertyAdapter propertyAdapter, object value)
        {
            propertyAdapter?.SetValueWithoutCommand(value);
        }
    }
}
