/*
 * Exposes ISwTargetService as a DLC. It forwards to the service of a session that Attach opens
 * through SwTargetServiceBootstrap and Detach closes. Targets and TryGetTarget read
 * m_Session.Service on each call, so they need an attached session.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.DI.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.SwTarget.Core.DI
{
    internal class SwTargetServiceDlc : DlcBase, ISwTargetService
    {
        private ISwTargetServiceSession m_Session;

        private ISwTargetService TargetService
        {
            get { return m_Session.Service; }
        }

        public IEnumerable<ISwTarget> Targets
        {
            get { return TargetService.Targets; }
        }

        public ISwTarget TryGetTarget(ISwTargetId id)
        {
            return TargetService.TryGetTarget(id);
        }

        protected sealed override void Attach()
        {
            base.Attach();
            var bootstrap = new SwTargetServiceBootstrap();
            m_Session = bootstrap.CreateSession(WorkingContext);
        }

        protected sealed override void Detach()
        {
            // The null-conditional call lets Detach run even when no session was opened.
            m_Session?.Close();
            m_Session = null;
            base.Detach();
        }
    }
}
