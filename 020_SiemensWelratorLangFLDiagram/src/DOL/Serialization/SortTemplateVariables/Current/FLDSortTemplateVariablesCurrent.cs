/*
 * Wraps an FLD content exchange so that each net built during serialization gets a decorator that
 * sorts template variables. The constructor checks and stores an ident manager and a gate library.
 * GetNewBaseNet passes both to the new net decorator, along with a factory for the sorting part
 * decorators and a delegate that adds a net to the wrapped exchange.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current
{
    internal class FLDSortTemplateVariablesCurrent : FLDBaseCurrent
    {
        private IIdentManager m_IdentManager;
        private IFLDGateLib m_GateLib;

        public FLDSortTemplateVariablesCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario, IIdentManager identManager, IFLDGateLib gateLib)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
            // Both dependencies are required, so a null value fails here at construction and not
            // later when the first net is built.
            if (identManager == null)
            {
                throw new System.ArgumentNullException("identManager");
            }

            if (gateLib == null)
            {
                throw new System.ArgumentNullException("gateLib");
            }

            this.m_IdentManager = identManager;
            this.m_GateLib = gateLib;
        }

        protected override NetBaseCurrent GetNewBaseNet()
        {
            // AddNet is not called here. The lambda runs only when the net decorator invokes it.
            return new Impl.NetSortTemplateVariablesCurrent(() => { return this.FldExchangeToDecorate.AddNet(); },
                this.ErrorFeedback, new Impl.FactorySortTemplateVariablesCurrent(),
                this.m_IdentManager, this.m_GateLib);
        }
    }
}
