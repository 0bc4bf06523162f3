/*
 * DLC that builds one HFCapableOnlineService when attached and hands it out through
 * IServiceProvider. OnPostAttach loads the SPL online service provider by name and registers the
 * IOnlineService and the online FOM package. It then wires both services and the fail-safe object
 * factory into the new instance.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Online.FOM.Package;

namespace Siemens.Welrator.Safety.Online.OnlineService
{
    #region ISafetyOnlineServiceProvider
    /// <summary>
    /// Provides the IHFCapableOnlineService.
    /// </summary>
    internal class SafetyOnlineServiceProvider : AbstractDlc, ISafetyOnlineServiceProvider, IServiceProvider
    {
        private IHFCapableOnlineService m_HfCapableOnlineService;

        private SafetyOnlineServiceProvider()
        { }

        protected override void OnPostAttach()
        {
            IServiceProvider splOnlineServiceProvider = WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider;

            Register<IOnlineService>("Siemens.Automation.DomainServices.OnlineService");

            RegisterFomPackage(new OnlineServiceFomPackage(FailsafeObjectFactory));

            // If the loaded provider is null, is not an IServiceProvider, or returns no
            // ISplOnlineService, null is passed and the HFCapableOnlineService constructor throws
            // ArgumentNullException.
            m_HfCapableOnlineService = new HFCapableOnlineService(
                splOnlineServiceProvider != null
                    ? (ISplOnlineService)splOnlineServiceProvider.GetService(typeof(ISplOnlineService))
                    : null,
                Resolve<IOnlineService>(), FailsafeObjectFactory);
        }

        /// <summary>
        /// Answers only for IHFCapableOnlineService. Before OnPostAttach has run, the returned
        /// field is still null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IHFCapableOnlineService))
            {
                return m_HfCapableOnlineService;
            }

            return null;
        }
    }
    #endregion ISafetyOnlineServiceProvider
}
