using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
    /// <summary>
    /// The dlc scope dispatch to the service <typeparamref name="T"/>, as its users build and read it: a call on an object
    /// goes to the service of that id in the working context of the object's online target.
    /// </summary>
    public class DlcScopeDispatch<T> where T : class
    {
        private readonly ISplOnlineService m_OnlineService;
        private readonly ITargetInfoProvider m_InfoProvider;
        private readonly ISwControllerTargetFactory m_TargetFactory;
        private readonly string m_ServiceId;

        internal DlcScopeDispatch(ISplOnlineService onlineService, ITargetInfoProvider infoProvider, ISwControllerTargetFactory targetFactory, string serviceId)
        {
            m_OnlineService = onlineService;
            m_InfoProvider = infoProvider;
            m_TargetFactory = targetFactory;
            m_ServiceId = serviceId;
        }

        /// <summary>
        /// The online target the object belongs to and the service of its working context; false where the object has no
        /// online target or its context offers no such service.
        /// </summary>
        public bool TryGetDispatchObjects(ICoreObject coreObject, out ISwControllerTarget target, out T service)
        {
            service = null;
            target = null;
            if (coreObject == null || m_OnlineService == null || m_InfoProvider == null)
            {
                return false;
            }
            if (!m_TargetFactory.TryCreateOnlineTarget(m_OnlineService.FindOnlineTarget(coreObject), out target))
            {
                return false;
            }
            IWorkingContext workingContext = m_InfoProvider.GetWorkingContextOf(target);
            service = workingContext?.DlcManager.Load(m_ServiceId) as T;
            return service != null;
        }
    }
}
