/*
 * Builds a UmcManager for a CPU common module. The working context given in Attach resolves the
 * UMC data access factory, and that access backs a new UmcBlAdapterFactory. Attach must run before
 * Create, or m_WorkingContext is null.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Gives the manager of a CPU's user management server settings, over the UMC data access the
    /// working context serves.
    /// </summary>
    internal class UmcManagerFactory : IAttachable, IUmcManagerFactory
    {
        private IWorkingContext m_WorkingContext;

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext ?? throw new global::System.ArgumentNullException(nameof(workingContext));
            return true;
        }

        void IAttachable.PostAttach()
        {
        }

        IUmcManager IUmcManagerFactory.Create(IConfigObject cpuCommon)
        {
            // A null module throws here, before the data access factory is reached.
            if (cpuCommon == null)
            {
                throw new global::System.ArgumentNullException(nameof(cpuCommon));
            }

            IUmcDataAccess dataAccess = this.m_WorkingContext.DlcResolver.Get<IUmcDataAccessFactory>().Create(cpuCommon);
            return new UmcManager(cpuCommon, new UmcBlAdapterFactory(dataAccess));
        }
    }
}
