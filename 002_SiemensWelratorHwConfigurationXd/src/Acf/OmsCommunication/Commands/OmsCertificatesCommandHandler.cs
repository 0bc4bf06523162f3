using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Commands
{
    /// <summary>
    /// The certificate commands of the communication settings of one CPU common module: its certificates come from
    /// the certificate manager (the module or the first parent with one), its settings from the communication
    /// business logic.
    /// </summary>
    internal class OmsCertificatesCommandHandler : IOmsCertificatesCommandHandler
    {
        private readonly ICoreObject m_CpuCommonModule;

        internal OmsCertificatesCommandHandler(ICoreObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule ?? throw new ArgumentNullException(nameof(cpuCommonModule));
        }

        /// <summary>The device's own certificates (with a private key), or null when none can be listed.</summary>
        IBrowsableCollection IOmsCertificatesCommandHandler.CallGetOmsCertificatesCommand()
        {
            IConfigBase certificateManager = SecurityHelper.GetCertificateManagerObject(m_CpuCommonModule.GetConfigObject());
            return SecurityHelper.GetSourceCertificates(certificateManager, PkiContainerCacheMethods.CertificateKeyType.DeviceOwnCertificate);
        }

        /// <summary>
        /// Starts the creation of a certificate of the given usage on the certificate manager; its id, or 0 when none
        /// was created.
        /// </summary>
        uint IOmsCertificatesCommandHandler.CallAddNewOmsCertificateCommand(IWorkingContext workingContext, string certificateUsage)
        {
            IConfigBase certificateManager = SecurityHelper.GetCertificateManagerObject(m_CpuCommonModule.GetConfigObject());
            var methodData = certificateManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GenericMethodAddNewCertificate";
            methodData.Arguments.Add("CertificateUsage", certificateUsage);
            methodData.Arguments.Add("WorkingContext", workingContext);
            if (!certificateManager.BaseActions.CallMethod(methodData) || methodData.ReturnValue == null)
            {
                return 0;
            }

            return Convert.ToUInt32(methodData.ReturnValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The business-logic adapters of the selected settings; names without one are left out.</summary>
        IPropertyContainer IOmsCertificatesCommandHandler.CallCommandGetProperties(IEnumerable<string> selectedProperties)
        {
            IBLPropertyContainerManager manager = new BLPropertyContainerManager();
            var container = new ConfigPropertyContainer();
            foreach (var adapter in manager.GetPropertyAdapters(m_CpuCommonModule.GetConfigObject(), selectedProperties))
            {
                if (adapter.Value != null)
                {
                    container.TryAddPropertyAdapter(adapter.Key, adapter.Value);
                }
            }

            return container;
        }

        /// <summary>
        /// Links the new certificate in place of the old one (the PKI container's link method on the module); the
        /// adapter then holds the new id.
        /// </summary>
        bool IOmsCertificatesCommandHandler.LinkCertificateToModule(IPropertyAdapter propertyAdapter, CertificateUsage certificateUsage, CertificateCategory certificateCategory, int oldCertificateId, int newCertificateId)
        {
            IConfigObject cpuCommon = m_CpuCommonModule.GetConfigObject();
            IMethodData methodData = cpuCommon.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodLinkItem;
            methodData.Arguments.Add("CertificateID", (uint)newCertificateId);
            methodData.Arguments.Add(PkiContainerCacheArguments.IsSingleCertificate, true);
            methodData.Arguments.Add(PkiContainerCacheArguments.CurrentCertificateId, (uint)oldCertificateId);
            methodData.Arguments.Add("CertificateIDsPropertyAdapter", propertyAdapter);
            methodData.Arguments.Add(PkiContainerCacheArguments.CertificateCategory, certificateCategory);
            methodData.Arguments.Add("CertificateUsage", certificateUsage);
            if (!cpuCommon.BaseActions.CallMethod(methodData))
            {
                return false;
            }

            propertyAdapter.PropertyValue = (uint)newCertificateId;
            return true;
        }
    }
}
