namespace Siemens.Welrator.HwConfiguration.BasicsPure.Infra
{
    /// <summary>
    /// Reads the property adapters of a hardware object's features through the common commands.
    /// </summary>
    public interface IHwcnGetPropertiesFacade
    {
        /// <summary>The adapters of the named properties of the object, with values as the user reads them (names of values, not numbers).</summary>
        Siemens.Automation.Basics.DataBinding.IPropertyContainer GetHumanReadablePropertyContainer(Siemens.Automation.ObjectFrame.ICoreObject coreObject, System.Collections.Generic.IEnumerable<string> propertyNames);

        /// <summary>The adapters of the named properties of the object, as the business logic gives them.</summary>
        Siemens.Automation.Basics.DataBinding.IPropertyContainer GetSelectedPropertyQuery(Siemens.Automation.ObjectFrame.ICoreObject coreObject, System.Collections.Generic.IEnumerable<string> propertyNames);
    }
}
