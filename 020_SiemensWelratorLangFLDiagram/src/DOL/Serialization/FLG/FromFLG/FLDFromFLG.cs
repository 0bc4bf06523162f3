/*
 * Builds the decorator chain used when FLD content is read from FLG. Create wraps the given
 * exchange in three layers: connection-name update, CREF pin-number-to-name conversion, then a
 * logger. The FLDFromFLG instance sits outermost. AddNet hands out nets that reach the wrapped
 * exchange only when they need it.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG
{
    class FLDFromFLG :
        FLDBaseCurrent,
        IExchangeFLDContentForFLG
    {
        /// <summary>
        /// Protected, so instances are expected to come from Create, which assembles the wrapped
        /// chain first.
        /// </summary>
        protected FLDFromFLG(
            IErrorFeedback errorFeedback,
            IExchangeFLDContentCurrent fldExchangeToDecorate,
            SerializationSzenario szenario)
            : base(
            errorFeedback,
            fldExchangeToDecorate,
            szenario)
        {
        }

        public static IExchangeFLDContentForFLG Create(
            IErrorFeedback errorFeedback,
            IIdentManager identManager,
            ICompileUnit compileUnit,
            IExchangeFLDContentCurrent fldExchangeToDecorate,
            SerializationSzenario szenario)
        {
            // A null compileUnit gives reference ID 0, which is also what the logger receives.
            fldExchangeToDecorate = new FLDUpdateConnectionNameCurrent(
                fldExchangeToDecorate,
                errorFeedback,
                szenario,
                identManager,
                GateLib.Instance,
                compileUnit != null ? compileUnit.RefID : 0);
            // Each new layer wraps the previous one, so the logger built next is the layer this
            // object holds directly.
            fldExchangeToDecorate = new FLDCREFPinNumberToPinNameCurrent(
                errorFeedback,
                fldExchangeToDecorate,
                identManager,
                szenario);
            fldExchangeToDecorate = FLDLoggerCurrent.Create(
                errorFeedback,
                fldExchangeToDecorate,
                szenario,
                "FLDFromFLG",
                identManager,
                compileUnit != null ? compileUnit.RefID : 0);
            return new FLDFromFLG(errorFeedback, fldExchangeToDecorate, szenario);
        }

        IExchangeNetForFLG IExchangeFLDContentForFLG.AddNet()
        {
            // The lambda defers the wrapped AddNet until NetFromFLG invokes it, rather than
            // calling it here.
            var result = new NetFromFLG(
                () => FldExchangeToDecorate.AddNet(),
                new FactoryFromFLG(),
                ErrorFeedback);
            // Each call replaces the previously stored net with the new one.
            ExchangeNet = result;
            return result;
        }

        bool IExchangeFLDContentForFLG.Done()
        {
            // The explicit interface member forwards to the base class Done.
            return Done();
        }
    }
}
