using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency
{
    /// <summary>
    /// Dependency for serialization.
    /// </summary>
    internal class DependencyToV11 : BaseDependency, IDependency
    {
        /// <summary>
        /// Identifier manager, that call the exchange methods of the serializer.
        /// </summary>
        private IIdentManager m_IdentManager;

        /// <summary>
        /// Gate library implementation.
        /// </summary>
        private IFLDGateLib m_GateLib;

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="identManager">Identifier manager</param>
        /// <param name="gateLib">Gate library</param>
        /// <param name="errorFeedbackProvider">Implementation of <see cref="IErrorFeedback"/> to get the error information.</param>
        public DependencyToV11(IIdentManager identManager, IFLDGateLib gateLib, Func<IErrorFeedback> errorFeedbackProvider)
            : base(errorFeedbackProvider)
        {
            // Both arguments are checked here so the GateLib and IdentManager properties never
            // return null to the converters.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }

            m_IdentManager = identManager;
            m_GateLib = gateLib;
        }

        #endregion

        #region Property

        /// <summary>
        /// Get the <see cref="IIdentManager"/>.
        /// </summary>
        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        /// <summary>
        /// Get the <see cref="IFLDGateLib"/>.
        /// </summary>
        public IFLDGateLib GateLib
        {
            get
            {
                return m_GateLib;
            }
        }

        #endregion
    }
}
