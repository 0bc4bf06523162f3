/*
 * Decorates an FLD exchange content so that each new net it hands out is wrapped in a net that
 * checks unconnected references. Creating the underlying net is delegated to the decorated
 * exchange, and errors go to the shared error feedback.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.Internal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedReferences.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedReferences.Current
{
    internal class FLDCheckUnconnectedReferencesCurrent : FLDBaseCurrent
    {
        #region Construction
        public FLDCheckUnconnectedReferencesCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
        }
        #endregion Construction

        #region FLDBaseCurrent implementation

        /// <summary>
        /// Supplies the net wrapper used when a new net is requested from this decorator.
        /// </summary>
        protected override NetBaseCurrent GetNewBaseNet()
        {
            // The lambda defers AddNet on the decorated exchange until the wrapper invokes it, and
            // each call builds its own factory instance.
            return new NetCheckUnconnectedReferencesCurrent(() => FldExchangeToDecorate.AddNet(), new FactoryCheckUnconnectedReferencesCurrent(), ErrorFeedback);
        }
        #endregion
    }
}
