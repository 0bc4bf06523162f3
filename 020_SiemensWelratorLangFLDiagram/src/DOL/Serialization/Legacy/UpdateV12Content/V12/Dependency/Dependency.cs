/*
 * Holds the services shared by every V12 update object: an ident manager, a gate library, a
 * content-changed flag, and an error feedback provider that is handed to the base class. NetUpdate
 * passes its own dependency on to each child updater it creates. So a flag set by any part of a
 * net is visible through the one object that created the whole tree.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency
{
    internal class Dependency : BaseDependency, IDependency
    {
        private IIdentManager m_IdentManager;
        /// <summary>
        /// PartUpdate sets this to true when it removes a template variable; nothing in this class
        /// resets it.
        /// </summary>
        private bool m_ContentHasBeenChanged = false;
        private IFLDGateLib m_GateLib;

        public Dependency(IIdentManager identManager, System.Func<IErrorFeedback> errorFeedbackProvider, IFLDGateLib gateLib)
            : base(errorFeedbackProvider)
        {
            // Both services are required: a null argument throws ArgumentNullException before any
            // field is assigned.
            if (identManager == null)
            {
                throw new System.ArgumentNullException("identManager");
            }
            if (gateLib == null)
            {
                throw new System.ArgumentNullException("gateLib");
            }
            m_IdentManager = identManager;
            m_GateLib = gateLib;
        }

        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        public bool ContentHasBeenChanged
        {
            get
            {
                return m_ContentHasBeenChanged;
            }
            set
            {
                m_ContentHasBeenChanged = value;
            }
        }

        public IFLDGateLib GateLib
        {
            get
            {
                return m_GateLib;
            }
        }
    }
}
