/*
 * Supplies the certificate-management-runtime role: it keeps the configuration object passed at
 * construction and wraps it in a new EnableCertificateManagementRuntimeRole whenever the role is
 * requested through the IRoleFactory interface.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Factory
{
    class EnableCertificateManagementRuntimeRoleFactory : IRoleFactory<IEnableCertificateManagementRuntimeRole>
    {
        private readonly IConfigObject m_Cpu;

        /// <summary>
        /// The constructor for Role Factory
        /// </summary>
        /// <param name="cpu">Configuration object</param>
        internal EnableCertificateManagementRuntimeRoleFactory(IConfigObject cpu)
        {
            m_Cpu = cpu;
        }

        /// <summary>
        /// To create the role for the EnableCertificateManagementRuntimeService
        /// </summary>
        /// <returns></returns>
        IEnableCertificateManagementRuntimeRole IRoleFactory<IEnableCertificateManagementRuntimeRole>.CreateRole()
        {
            // Each call builds a separate role over the same stored object, so nothing is cached
            // between calls.
            return new EnableCertificateManagementRuntimeRole(m_Cpu);
        }
    }
}
