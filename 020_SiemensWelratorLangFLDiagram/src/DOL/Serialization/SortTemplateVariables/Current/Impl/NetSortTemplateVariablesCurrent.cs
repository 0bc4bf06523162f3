/*
 * Net decorator for the template-variable sorting pass: it holds the ident manager and gate
 * library, both required non-null, and exposes the gate library so the part decorators can look up
 * each part's gate. UpdateData runs the base net update inside a full-mode registration scope of
 * the ident manager.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

#pragma warning restore 1591

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Impl
{
    internal class NetSortTemplateVariablesCurrent : NetBaseCurrent
    {
        public NetSortTemplateVariablesCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, IErrorFeedback errorFeedback, FactoryCurrent factory, IIdentManager identManager, IFLDGateLib gateLib) : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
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

        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        public IFLDGateLib GateLib
        {
            get
            {
                return m_GateLib;
            }
        }

        protected override bool UpdateData()
        {
            // The using block disposes the registration when base.UpdateData returns or throws, so
            // the registration covers exactly the base update.
            using (IdentManager.Register(IdentManagerRegisterMode.Full))
            {
                return base.UpdateData();
            }
        }
        private IIdentManager m_IdentManager;
        private IFLDGateLib m_GateLib;
    }
}
