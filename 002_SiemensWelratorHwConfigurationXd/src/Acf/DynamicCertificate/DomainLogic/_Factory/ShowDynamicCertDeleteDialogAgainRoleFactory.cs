using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic._Factory
{
    /// <summary>
    /// this class instantiates the ShowDynamicCertDeleteDialogRole class 
    /// in its CreateRole method
    /// </summary>
    class ShowDynamicCertDeleteDialogAgainRoleFactory : IRoleFactory<IShowDynamicCertDeleteDialogRole>
    {
        /// <summary>
        /// Handed to the role unchanged; the factory keeps no other state.
        /// </summary>
        private readonly IConfigObject m_CpuCommonModule;

        /// <summary>
        /// ShowDynamicCertDeleteDialogAgainRole 
        /// </summary>
        /// <param name="cpuCommonModule">Cpu common module</param>
        internal ShowDynamicCertDeleteDialogAgainRoleFactory(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        /// <summary>
        /// To create ShowDynamicCertDeleteDialogAgainRole  role
        /// </summary>
        /// <returns>Role Object required by Adapter</returns>
        IShowDynamicCertDeleteDialogRole IRoleFactory<IShowDynamicCertDeleteDialogRole>.CreateRole()
        {
            // A new role is created on every call, so two calls never share a role instance.
            return new ShowDynamicCertDeleteDialogRole(m_CpuCommonModule);
        }
    }
}
