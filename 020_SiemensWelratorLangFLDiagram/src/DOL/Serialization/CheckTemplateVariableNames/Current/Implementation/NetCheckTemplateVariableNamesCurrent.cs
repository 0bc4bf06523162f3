/*
 * Holds the shared services that a template-name check over one net needs, namely the ident
 * manager, the gate library and the compile unit. It runs that check on every part whenever the
 * net's data is updated. Parts reach these services by casting their NetBase to this type, and all
 * three services must be non-null at construction.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Implementation
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

    class NetCheckTemplateVariableNamesCurrent : NetBaseCurrent
    {
        private IIdentManager m_IdentManager;

        private IFLDGateLib m_GateLib;

        private Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit m_CompileUnit;

        public NetCheckTemplateVariableNamesCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, IErrorFeedback errorFeedback, IIdentManager identManager, IFLDGateLib gateLib, Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }

            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            this.m_IdentManager = identManager;
            this.m_GateLib = gateLib;
            this.m_CompileUnit = compileUnit;
        }

        public IIdentManager IdentManager
        {
            get { return this.m_IdentManager; }
        }

        public IFLDGateLib GateLib
        {
            get { return this.m_GateLib; }
        }

        public Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit CompileUnit
        {
            get { return this.m_CompileUnit; }
        }

        /// <summary>
        /// Every part is checked before the base update runs. Results are combined with &amp;=, so
        /// a failing part stops neither the other parts nor the base update, and the method returns
        /// false if any step failed.
        /// </summary>
        protected override bool UpdateData()
        {
            bool ret = true;
            // The typed foreach casts each entry of Parts to ICheckTemplateVariableNamesCurrent,
            // so a part created without that interface makes this loop throw.
            foreach (Interface.ICheckTemplateVariableNamesCurrent currentObject in this.Parts)
            {
                ret &= currentObject.CheckTemplateVariableNames();
            }

            ret &= base.UpdateData();

            return ret;
        }
    }
}
