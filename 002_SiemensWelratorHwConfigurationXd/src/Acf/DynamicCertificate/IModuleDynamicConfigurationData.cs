using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage
{
    /// <summary>
    /// The dynamic certificate configuration of a module.
    /// </summary>
    internal interface IModuleDynamicConfigurationData
    {
        /// <summary>The adapter of the module's "service active" flag (its value a bool).</summary>
        IPropertyAdapter IsModuleStatusActive { get; }

        /// <summary>The container of the module's certificate group, shown while the service is active.</summary>
        object ModuleGroupContainer { get; }
    }
}
