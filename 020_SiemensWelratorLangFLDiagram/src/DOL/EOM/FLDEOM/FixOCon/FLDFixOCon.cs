/*
 * Specializes the current-format diagram decorator so that, whenever the base class needs a new
 * net, it gets a NetFixOCon wired to the decorated exchange, a factory and the shared error
 * feedback.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.RailBoxExchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FixOCon
{
    class FLDFixOCon : FLDBaseCurrent
    {
        public FLDFixOCon(IErrorFeedback errorFeedback,IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario) 
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
        }

        protected override NetBaseCurrent GetNewBaseNet()
        {
            // AddNet is wrapped in a lambda, so the decorated exchange adds its net only when
            // NetFixOCon invokes it; each call also builds a fresh FactoryFixOCon.
            return new NetFixOCon(() => { return this.FldExchangeToDecorate.AddNet(); }, new FactoryFixOCon(), this.ErrorFeedback);
        }
    }
}
