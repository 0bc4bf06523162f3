/*
 * Holds the factories for the net, identifier manager and gate library that a net writer needs,
 * and resolves each one lazily. The constructor rejects a null factory at once. Each property
 * calls its factory only on first read, caches the result and throws MissingDependencyException
 * when the factory returns null. The error feedback factory is handed to the base class.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency
{
    internal class Dependency : BaseDependency, IDependency
    {
        /// <summary>
        /// Cached results; each stays null until its property is first read and the factory returns
        /// a non-null value.
        /// </summary>
        private IFLDNet m_Net;
        private IIdentManager m_IdentManager;
        private IFLDGateLib m_GateLib;

        /// <summary>
        /// Factories supplied at construction; none of them is null once the constructor completes.
        /// </summary>
        private Func<IFLDNet> m_NetProvider;
        private Func<IIdentManager> m_IdentManagerProvider;
        private Func<IFLDGateLib> m_GateLibProvider;

        public Dependency(
            Func<IFLDNet> netProvider,
            Func<IIdentManager> identManagerProvider,
            Func<IFLDGateLib> gateLibProvider,
            Func<IErrorFeedback> errorFeedbackProvider
            )
            : base(errorFeedbackProvider)
        {
            // The checks run in parameter order, so only the first null factory is reported.
            if (netProvider == null)
            {
                throw new ArgumentNullException("netProvider");
            }
            else if (identManagerProvider == null)
            {
                throw new ArgumentNullException("identManagerProvider");
            }
            else if (gateLibProvider == null)
            {
                throw new ArgumentNullException("gateLibProvider");
            }
            else
            {
                m_NetProvider = netProvider;
                m_IdentManagerProvider = identManagerProvider;
                m_GateLibProvider = gateLibProvider;
            }

        }

        public IFLDNet Net
        {
            get
            {
                // A null field means not yet resolved. The factory result is stored before the
                // null check, so a null result leaves the field null and the next read calls the
                // factory again.
                if (m_Net == null)
                {
                    m_Net = m_NetProvider();
                    if (m_Net == null) throw MissingDependencyException.Create("netProvider");
                }
                return m_Net;
            }
        }

        public IIdentManager IdentManager
        {
            get
            {
                if (m_IdentManager == null)
                {
                    m_IdentManager = m_IdentManagerProvider();
                    if (m_IdentManager == null) throw MissingDependencyException.Create("identManagerProvider");
                }
                return m_IdentManager;
            }
        }

        public IFLDGateLib GateLib
        {
            get
            {
                if (m_GateLib == null)
                {
                    m_GateLib = m_GateLibProvider();
                    if (m_GateLib == null) throw MissingDependencyException.Create("gateLibProvider");
                }
                return m_GateLib;
            }
        }
    }
}
