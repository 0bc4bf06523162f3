/*
 * Bundles the ident manager, gate library and compile unit as the V12 dependency and passes the
 * error feedback provider on to BaseDependency. All three services are required and are exposed
 * unchanged through read-only properties.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Utilities.Helper;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency
{
    internal class DependencyFromV12 : BaseDependency, IDependencyV12
    {
        #region members

        private IIdentManager m_IdentManager;
        private IFLDGateLib m_GateLib;
        private ICompileUnit m_CompileUnit;

        #endregion

        #region construction

        /// <summary>
        /// Throws ArgumentNullException for a null ident manager, gate library or compile unit,
        /// checked in that order; the error feedback provider is not checked here.
        /// </summary>
        public DependencyFromV12(IIdentManager identManager, IFLDGateLib gateLib,
            Func<IErrorFeedback> errorFeedbackProvider, ICompileUnit compileUnit)
            : base(errorFeedbackProvider)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (gateLib == null) { throw new ArgumentNullException("gateLib"); }
            if (compileUnit == null) { throw new ArgumentNullException("compileUnit"); }

            m_IdentManager = identManager;
            m_GateLib = gateLib;
            m_CompileUnit = compileUnit;
        }

        #endregion

        #region IDependencyV12 Members

        /// <summary>
        /// Returns the instance given at construction; nothing in this class reassigns it
        /// afterwards.
        /// </summary>
        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        public IFLDGateLib GateLib
        {
            get { return m_GateLib; }
        }

        public ICompileUnit CompileUnit
        {
            get { return m_CompileUnit; }
        }

        #endregion
    }
}
