/*
 * Wraps an FLD content exchange and makes GetNewBaseNet create compare-symbol-to-text nets. The
 * base class holds the error feedback, the decorated exchange and the scenario, and each new net
 * gets these with a matching factory.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.Current
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.Current.Impl;

    internal class FLDCompareSymbolToTextCurrent : FLDBaseCurrent
    {
        public FLDCompareSymbolToTextCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
        }

        /// <summary>
        /// Redeclares Szenario as public and returns the base value unchanged.
        /// </summary>
        public new SerializationSzenario Szenario
        { get { return base.Szenario; } }

        /// <summary>
        /// AddNet is passed as a delegate instead of being called here, so the net decides when the
        /// decorated exchange adds its underlying net.
        /// </summary>
        protected override NetBaseCurrent GetNewBaseNet() =>
            new NetCompareSymbolToTextCurrent(() => FldExchangeToDecorate.AddNet(), this.ErrorFeedback, new FactoryCompareSymbolToTextCurrent(), Szenario);
    }
}
