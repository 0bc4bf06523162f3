/*
 * Removes a CPU's cached online group signatures when the online connection to it is closed. The
 * constructor subscribes to the online service's state-change event and Dispose unsubscribes, so
 * the handler runs only between the two. On a transition to disconnected, the online target is
 * mapped back to its offline object and wrapped as a CPU by the failsafe object factory. The
 * repository id built from that CPU is then removed from the storage.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal class OnlineGroupSignatureRepositoryRemover : IDisposable
    {
        private readonly IOnlineService m_OnlineService;
        private readonly IOnlineGroupSignatureStorage m_OnlineGroupSignatureStorage;
        private readonly IGroupSignatureFactory m_GroupSignatureFactory;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public OnlineGroupSignatureRepositoryRemover(IOnlineService onlineService, IOnlineGroupSignatureStorage onlineGroupSignatureStorage, IGroupSignatureFactory groupSignatureFactory, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_OnlineService = onlineService ?? throw new ArgumentNullException("onlineService");
            m_OnlineGroupSignatureStorage = onlineGroupSignatureStorage ?? throw new ArgumentNullException("onlineGroupSignatureStorage");
            m_GroupSignatureFactory = groupSignatureFactory ?? throw new ArgumentNullException("groupSignatureFactory");
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");

            m_OnlineService.OnlineStateChanged += OnlineStateChanged;
        }

        private void OnlineStateChanged(object sender, OnlineStateChangedEventArgs e)
        {
            // Every other state transition leaves the storage untouched.
            if (e.StateTransition.Equals(OnlineStateTransition.ToDisconnected))
            {
                ICoreObject coreObject = m_OnlineService.FindOfflineObject(e.OnlineTarget);

                IUnspecificCpu cpu;
                // Targets that have no offline object, or whose object the factory cannot turn
                // into a CPU, are skipped without error.
                if (coreObject != null && m_FailsafeObjectFactory.TryCreate(coreObject, out cpu))
                {
                    // With the dictionary-backed cache, removing an id that was never cached is a
                    // no-op rather than an error.
                    m_OnlineGroupSignatureStorage.RemoveRepository(m_GroupSignatureFactory.CreateOnlineGroupSignatureRepositoryId(cpu));
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Detaching the handler stops the online service from invoking it and from keeping
            // this instance reachable through the event.
            if (disposing) m_OnlineService.OnlineStateChanged -= OnlineStateChanged;
        }
    }
}
