/*
 * Produces the UI property adapters for the OMS communication mode and certificate of one CPU
 * common module. The constructor caches the module's config object and a project data accessor.
 * GetPropertyAdapter picks an adapter by name. The mode adapter receives the telemetry logger and
 * project identifiers. The certificate adapter receives an object picker provider and a
 * certificate command handler built for the same module.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Commands;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Telemetry;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// This class exposes business processes OmsUIPropertyAdapter
    /// </summary>
    internal class OmsCommunicationPropertyAdapterFactory : IOmsUIPropertyAdapterFactory
    {
        #region private Construction
        private readonly ICoreObject m_CpuCommonModule;
        private IConfigObject m_configObject;
        private readonly IProjectDataAccess m_ProjectDetails;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="OmsCommunicationPropertyAdapterFactory"/>.
        /// </summary>
        internal OmsCommunicationPropertyAdapterFactory(ICoreObject cpuCommon)
        {
            m_CpuCommonModule = cpuCommon;
            m_configObject = m_CpuCommonModule.GetConfigObject();
            m_ProjectDetails = new ProjectDataAccess(cpuCommon);
        }
        #endregion

        #region private methods
        /// <summary>
        /// The attribute is read from the CPU that NavigationUtilities.GetCpu finds from the cached
        /// config object, not from the CPU common module itself.
        /// </summary>
        private bool IsMarsPlc()
        {
            var configObject = NavigationUtilities.GetCpu(m_configObject);
            AttributeAccessCode attributeCode = new AttributeAccessCode();
            // The && runs GetAnyAttribute first, and that call fills attributeCode, so IsOkay is
            // checked only after the read. The result is true only when the value is true and the
            // read succeeded.
            return configObject.AttributeAccess.GetAnyAttribute("IsMarsPlc", attributeCode, false)
                    && attributeCode.IsOkay;
        }
        #endregion

        #region IOmsUIPropertyAdapterFactory members
        public IPropertyAdapter? GetPropertyAdapter(string adapterName, IPropertyContainer propertyContainer)
        {
            IPropertyAdapter? propertyAdapter = null;
            // Any name other than the two handled cases leaves propertyAdapter null.
            switch (adapterName)
            {
                case "OmsCommunicationMode":
                    // When the flag is true, the mode adapter receives it as an extra argument;
                    // otherwise the shorter constructor is used. The project identifiers are
                    // fetched anew for every request.
                    bool isMarsPlc = IsMarsPlc();
                    if (isMarsPlc)
                    {
                        propertyAdapter = new OmsCommunicationModeAdapter(m_CpuCommonModule, propertyContainer, OmsCommunicationEventSource.Logger,
                            m_ProjectDetails.GetOrderNumber(), m_ProjectDetails.ObjectId(), m_ProjectDetails.GetProjectId(), isMarsPlc);
                        break;
                    }
                    
                    propertyAdapter = new OmsCommunicationModeAdapter(m_CpuCommonModule, propertyContainer, OmsCommunicationEventSource.Logger,
                        m_ProjectDetails.GetOrderNumber(), m_ProjectDetails.ObjectId(), m_ProjectDetails.GetProjectId());
                    break;

                case "OmsCertificateId":
                    // Each certificate adapter gets its own picker provider and command handler,
                    // both tied to the same module.
                    OmsCommunicationObjectPickerProvider prov = new OmsCommunicationObjectPickerProvider(m_CpuCommonModule);
                    IOmsCertificatesCommandHandler omsCertificatesHandler = new OmsCertificatesCommandHandler(m_CpuCommonModule);

                    propertyAdapter = new OmsCommunicationCertificatePropertyAdapter(m_CpuCommonModule, prov, propertyContainer, omsCertificatesHandler);
                    break;
            }
            return propertyAdapter;
        }
        #endregion
    }
}
