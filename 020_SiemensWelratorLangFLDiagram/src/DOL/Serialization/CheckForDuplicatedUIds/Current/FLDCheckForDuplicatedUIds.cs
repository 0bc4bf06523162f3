/*
 * Plugs the duplicate-UId check into the serialization decorator chain. Each new net it creates is
 * a NetCheckForDuplicatedUIds that wraps the net added on the decorated exchange, so the
 * uniqueness check runs when that net updates its data.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckForDuplicatedUIds.Current
{
    internal class FLDCheckForDuplicatedUIds : Decorator.Base.Current.FLDBaseCurrent
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public FLDCheckForDuplicatedUIds(
            IExchangeFLDContentCurrent fldExchangeToDecorate, 
            IErrorFeedback errorFeedback,
            SerializationSzenario szenario)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
        }

        #region Implementation of BaseClass

        protected override Decorator.Base.Current.Impl.NetBaseCurrent GetNewBaseNet()
        {
            // AddNet on the decorated exchange is wrapped in a lambda, so the net base decides
            // when the decorated net is created; the factory supplies the element types that
            // report their UIds.
            return new FLDiagram.DOL.Serialization.CheckForDuplicatedUIds.Current.Impl.NetCheckForDuplicatedUIds(
                () => this.FldExchangeToDecorate.AddNet(),
                new FLDiagram.DOL.Serialization.CheckForDuplicatedUIds.Current.Impl.FactoryCheckForDuplicatedUIds(),
                this.ErrorFeedback);
        }

        #endregion Implementation of BaseClass
    }
}
