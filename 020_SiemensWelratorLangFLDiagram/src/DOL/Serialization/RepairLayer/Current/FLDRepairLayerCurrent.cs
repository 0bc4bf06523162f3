/*
 * Supplies the base decorator with repair-layer nets, each wired to the decorated exchange, a new
 * repair-layer factory and the shared error feedback.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current
{
    class FLDRepairLayerCurrent:FLDBaseCurrent
    {
        /// <summary>
        /// All three arguments go to the base unchanged; this class keeps no state of its own.
        /// </summary>
        public FLDRepairLayerCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario) 
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {

        }

        protected override NetBaseCurrent GetNewBaseNet()
        {
           // The lambda calls AddNet only when the new net invokes it, not while the wrapper is
           // built.
           return new NetRepairLayerCurrent(()=> FldExchangeToDecorate.AddNet(),new FactoryRepairLayerCurrent(),ErrorFeedback);
        }
    }
}
