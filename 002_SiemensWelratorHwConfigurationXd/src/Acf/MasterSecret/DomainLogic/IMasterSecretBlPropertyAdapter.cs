using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    /// <summary>
    /// Interface which defines specific methods to get CPU common submodule and its properties.
    /// </summary>
    internal interface IMasterSecretBlPropertyAdapter
    {
        /// <summary>
        /// Returns the adapter for the named property of the given CPU common module.
        /// </summary>
        Automation.Basics.DataBinding.IPropertyAdapter GetPropertyAdapter(string propertyName, ICoreObject cpuCommonModule);
    }
}
