/*
 * Decorates a V12 diagram exchange with a repair layer by making the base create repair-layer nets
 * in place of plain ones.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12
{
    internal class FLDRepairLayerV12 : FLDBaseV12
    {
        /// <summary>
        /// Passes both arguments straight to the base and adds no state of its own.
        /// </summary>
        public FLDRepairLayerV12(IErrorFeedback errorFeedback, IExchangeFLDContentV12 fldExchangeToDecorate) : base(errorFeedback, fldExchangeToDecorate) { }

        protected override NetBaseV12 GetNewBaseNet()
        {
            // The lambda means AddNet on the decorated exchange runs only when the net calls the
            // delegate, not here; each net gets a fresh repair factory plus the shared error
            // feedback.
            return new NetRepairLayerV12(() => FldExchangeToDecorate.AddNet(), new FactoryRepairLayerV12(), ErrorFeedback);
        }
    }
}
