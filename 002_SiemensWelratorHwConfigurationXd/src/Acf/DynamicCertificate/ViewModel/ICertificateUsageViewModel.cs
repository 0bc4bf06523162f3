using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Command;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel 
{
    /// <summary>
    /// ICertificateUsageViewModel interface to expose common UI properties. 
    /// </summary>
    interface ICertificateUsageViewModel
    {
        /// <summary>
        /// Certificate usage Property adapter
        /// </summary>
        IPropertyAdapter CertificateUsagePropertyAdapter
        {
            // Adapter for the DynamicCertificateUsage attribute itself; the other adapters here
            // expose single settings of it.
            get;
        }

        /// <summary>
        /// DynamicCertificateGroupConfigGrid Property adapter
        /// </summary>
        IPropertyAdapter DynamicCertificateGroupConfigGridAdapter
        {
            // Backs the group configuration grid listing the certificate folders.
            get;
        }

        /// <summary>
        /// Certificate warning level adapter
        /// </summary>
        IPropertyAdapter CertificateWarningLevelPropertyAdapter
        {
            // Paired with EnableCertificateWarningLevelPropertyAdapter; the value only applies
            // when that flag is set.
            get;
        }

        /// <summary>
        /// Enable certificate warning level adapter
        /// </summary>
        IPropertyAdapter EnableCertificateWarningLevelPropertyAdapter
        {
            get;
        }

        /// <summary>
        /// Enable certificate management during runtime
        /// </summary>
        IPropertyAdapter EnableCertificateManagementRuntimeAdapter
        {
            get;
        }     

        /// <summary>
        /// Supported module name
        /// </summary>
        IPropertyAdapter SupportedModuleNameAdapter
        {
            get;
        }

        /// <summary>
        /// Opc Ua server property bag.
        /// </summary>
        IPropertyAdapter DynamicCertificateOpcUaServer
        {
            get;
        }

        /// <summary>
        /// Web server property bag 
        /// </summary>
        IPropertyAdapter DynamicCertificateWebServer
        {
            get;
        }

        /// <summary>
        /// Property container to handle add and delete opc ua clients. 
        /// </summary>
        IDynamicCertificatePropertyContainers DynamicCertificatePropertyContainers
        {
            // Adding or deleting OPC UA client folders goes through this container rather than the
            // plain adapters.
            get;
        }

        /// <summary>
        /// Adapter for checkbox to show delete confirmation dialog.
        /// </summary>
        IPropertyAdapter ShowDynamicCertDeleteDialogAgain
        {
            // Checkbox state deciding whether the delete confirmation dialog is shown again.
            get;
        }

        /// <summary>
        /// Property adapter for gds push support property.
        /// </summary>
        IPropertyAdapter OpcUaServerGdsPush
        {
            // Read-only in the role behind it, so the UI can show this setting but not change it.
            get;
        }
    }
}
