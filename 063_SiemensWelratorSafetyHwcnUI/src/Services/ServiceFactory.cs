/*
 * Hands out services that all share one working context. Each CreateAssignFAddressService call
 * builds a new instance. GetFUtilizer and GetFailsafeNoDilService load their DLC once and reuse
 * the cached result after that.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc;
using Siemens.Welrator.Safety.Hwcn.UI.Interfaces;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;

namespace Siemens.Welrator.Safety.Hwcn.UI.Services
{
    internal class ServiceFactory : IServiceFactory
    {
        private readonly IWorkingContext m_WorkingContext;
        private IFUtilizer m_FUtilizer;
        private IFailsafeNoDilService m_FailsafeNoDilService;


        public ServiceFactory(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        #region IServiceFactory Members



        public IAssignFAddressService CreateAssignFAddressService()
        {
               // The new service is IDisposable, and nothing here keeps or disposes it.
               return new AssignFAddressService(m_WorkingContext);
        }


        public IFUtilizer GetFUtilizer()
        {
            // If the loader DLC is missing, has the wrong type, or has a null Utilizer, this
            // returns null without caching it, so the load is retried on the next call.
            return m_FUtilizer ?? (m_FUtilizer =
                (m_WorkingContext.DlcManager.Load("Siemens.Welrator.Hwcn.FHwcn.Common.FailsafeUtilityLoader.FailsafeUtilityLoaderDlc") as IFailsafeUtilityLoaderDlc)?.Utilizer);
        }

        /// <summary>
        /// Gets the fail safe no-dil service.
        /// </summary>
        /// <returns>Object of type <see cref="IFailsafeNoDilService"/>.</returns>
        public IFailsafeNoDilService GetFailsafeNoDilService()
        {
            return m_FailsafeNoDilService ?? (m_FailsafeNoDilService = m_WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc.FailsafeNoDilService") as IFailsafeNoDilService);
        }
        #endregion
    }

}
