/*
 * Hosts the repository remover as a DLC. Once attached, it registers the online service, the
 * signature cache by its service id, and the two factory implementations. It then resolves them to
 * build the remover, which it disposes along with itself.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal class OnlineGroupSignatureRepositoryRemoverDlc : AbstractDlc, IDisposable
    {
        private OnlineGroupSignatureRepositoryRemover m_GroupSignatureRepositoryRemover;

        private OnlineGroupSignatureRepositoryRemoverDlc()
        {
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            // These registrations must come before the Resolve calls below, which look up these
            // same service types.
            Register<IOnlineService>("Siemens.Automation.DomainServices.OnlineService");
            Register<IOnlineGroupSignatureStorage>("Siemens.Simatic.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache");
            Register<IGroupSignatureFactory, GroupSignatureFactory>();
            Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
            m_GroupSignatureRepositoryRemover = new OnlineGroupSignatureRepositoryRemover(Resolve<IOnlineService>(), Resolve<IOnlineGroupSignatureStorage>(), Resolve<IGroupSignatureFactory>(), Resolve<IFailsafeObjectFactory>());
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposing the remover detaches its handler from the online service, so later
            // disconnects no longer clear cached signatures.
            if (disposing) m_GroupSignatureRepositoryRemover.Dispose();
        }
    }
}
