/*
 * Decorates a current FLD exchange content for serialization and supplies FLDBaseCurrent with nets
 * of the PartScale_XToScale kind. The constructor passes its three arguments to the base
 * unchanged.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Current
{
    internal class FLDPartScale_XToScaleCurrent : FLDBaseCurrent
    {
        public FLDPartScale_XToScaleCurrent
        (
            IErrorFeedback errorFeedback,
            IExchangeFLDContentCurrent fldExchangeToDecorate,
            SerializationSzenario szenario
        ) :
            base(errorFeedback, fldExchangeToDecorate, szenario)
        { }

        /// <summary>
        /// Each call builds a new net. The factory given here is the PartScale_XToScale one.
        /// </summary>
        protected override NetBaseCurrent GetNewBaseNet()
        {
            // The lambda wraps the decorated exchange's AddNet as a delegate, so AddNet runs only
            // when the net invokes it.
            return new NetPartScale_XToScaleCurrent
            (
                () => FldExchangeToDecorate.AddNet(),
                new FactoryPartScale_XToScaleCurrent(),
                ErrorFeedback
            );
        }
    }
}
