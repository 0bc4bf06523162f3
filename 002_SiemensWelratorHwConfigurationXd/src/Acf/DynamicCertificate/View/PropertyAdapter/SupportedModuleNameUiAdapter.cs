using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.PropertyAdapter
{
    /// <summary>
    /// The name of the module whose certificates the certificate management runtime setting governs (the object the
    /// setting's business-logic adapter belongs to), shown read-only in the confirmation dialog; empty without one.
    /// </summary>
    internal class SupportedModuleNameUiAdapter : SimplePropertyAdapter
    {
        private readonly IPropertyAdapter m_EnableCertificateManagementRuntimeAdapter;

        internal SupportedModuleNameUiAdapter(IPropertyAdapter enableCertificateManagementRuntimeAdapter)
            : base("SupportedModuleName", typeof(string))
        {
            m_EnableCertificateManagementRuntimeAdapter = enableCertificateManagementRuntimeAdapter;
            ReadOnly = true;
        }

        public override object PropertyValue
        {
            get
            {
                IPropertyAdapter blAdapter = (m_EnableCertificateManagementRuntimeAdapter as CertificateUsageUiAdapterBase)?.BlPropertyAdapter ?? m_EnableCertificateManagementRuntimeAdapter;
                return (blAdapter as PropertyAdapterBase)?.CoreObject?.GetName() ?? string.Empty;
            }
            set { }
        }
    }
}
