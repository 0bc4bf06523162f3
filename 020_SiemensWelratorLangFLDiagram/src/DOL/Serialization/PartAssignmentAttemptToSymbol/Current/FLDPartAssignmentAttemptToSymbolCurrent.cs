/*
 * Decorates a current FLD exchange so that each net it creates is a plain NetBaseCurrent built
 * with the part-assignment-attempt factory; the constructor only forwards its three arguments to
 * FLDBaseCurrent.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartAssignmentAttemptToSymbol.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartAssignmentAttemptToSymbol.Current
{
    internal class FLDPartAssignmentAttemptToSymbolCurrent : FLDBaseCurrent
    {
        public FLDPartAssignmentAttemptToSymbolCurrent(IErrorFeedback errorFeedback,
            IExchangeFLDContentCurrent fldExchangeToDecorate,
            SerializationSzenario szenario) : base(errorFeedback, fldExchangeToDecorate, szenario)
        { }

        protected override NetBaseCurrent GetNewBaseNet()
        {
            // The lambda defers FldExchangeToDecorate.AddNet(), so no net is added to the
            // decorated exchange here, only when the returned object invokes that delegate.
            return new NetBaseCurrent(
                () => FldExchangeToDecorate.AddNet(), ErrorFeedback, new FactoryPartAssignmentAttemptToSymbolCurrent());
        }
    }
}
