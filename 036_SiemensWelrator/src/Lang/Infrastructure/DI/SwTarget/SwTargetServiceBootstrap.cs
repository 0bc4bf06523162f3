using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.Core.DAC;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL;

namespace Siemens.Welrator.Lang.Infrastructure.DI.SwTarget
{
    /// <summary>
    /// Opens the sessions of the software target service of a working context: the service lists the
    /// software targets of the project's controller targets (through the target data provider) and
    /// hands out the target of an id through the software target factory of the working context.
    /// </summary>
    internal class SwTargetServiceBootstrap
    {
        private const string CorePersistenceDlcId = "Siemens.Automation.ObjectFrame.CorePersistence";

        /// <summary>The provider DLC whose entity ids name the software targets.</summary>
        private const string SplSwTargetProviderDlcId = "Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider";

        public ISwTargetServiceSession CreateSession(IWorkingContext workingContext)
        {
            return new Session(workingContext ?? throw new ArgumentNullException(nameof(workingContext)));
        }

        private sealed class Session : ISwTargetServiceSession, ISwTargetService
        {
            private IWorkingContext m_WorkingContext;
            private ITargetDataProvider m_DataProvider;

            public Session(IWorkingContext workingContext)
            {
                m_WorkingContext = workingContext;
            }

            public ISwTargetService Service => this;

            /// <summary>After Close the session serves no more targets.</summary>
            private IWorkingContext WorkingContext => m_WorkingContext ?? throw new ObjectDisposedException(nameof(SwTargetServiceBootstrap));

            /// <summary>Created on first use; it runs its query again on each read of the targets.</summary>
            private ITargetDataProvider DataProvider => m_DataProvider ?? (m_DataProvider = new TargetDataProvider(
                (ICorePersistence)WorkingContext.DlcManager.Load(CorePersistenceDlcId),
                WorkingContext.DlcResolver.Get<ISwTargetCoreObjectSupport>(),
                WorkingContext.DlcResolver.Get<ISWTargetResolver>()));

            public IEnumerable<ISwTarget> Targets
            {
                get
                {
                    IWorkingContext workingContext = WorkingContext;
                    IDomainEntityIdFactory domainEntityIdFactory = workingContext.DlcResolver.Get<IDomainEntityIdFactory>();
                    return DataProvider.GetTargetData()
                        .Select(data => TryGetTarget(new SplSwTargetId(domainEntityIdFactory.Create(workingContext, SplSwTargetProviderDlcId, data.Id))))
                        .Where(target => target != null)
                        .ToList();
                }
            }

            public ISwTarget TryGetTarget(ISwTargetId id)
            {
                return WorkingContext.DlcResolver.Get<ISwTargetFactory>().Create(id);
            }

            public void Close()
            {
                m_DataProvider = null;
                m_WorkingContext = null;
            }
        }
    }
}
