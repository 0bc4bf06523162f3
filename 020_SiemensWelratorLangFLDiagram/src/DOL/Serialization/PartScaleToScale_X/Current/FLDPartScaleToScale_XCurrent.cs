/*
 * Decorates a current FLD exchange, but unlike FLDPartAssignmentAttemptToSymbolCurrent its
 * GetNewBaseNet override returns the NetPartScaleToScale_XCurrent subtype rather than a plain
 * NetBaseCurrent; the constructor only forwards its arguments to FLDBaseCurrent.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScaleToScale_X.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScaleToScale_X.Current
{
    internal class FLDPartScaleToScale_XCurrent : FLDBaseCurrent
    {
        public FLDPartScaleToScale_XCurrent(IErrorFeedback errorFeedback,
            IExchangeFLDContentCurrent fldExchangeToDecorate,
            SerializationSzenario szenario) : base(errorFeedback, fldExchangeToDecorate, szenario)
        { }

        protected override NetBaseCurrent GetNewBaseNet()
        {
            // This constructor takes the factory before the error feedback, the reverse of
            // NetBaseCurrent's; AddNet again runs only when the lambda is invoked.
            return new NetPartScaleToScale_XCurrent(
                () => FldExchangeToDecorate.AddNet(), new FactoryPartScaleToScale_XCurrent(), ErrorFeedback);
        }
    }
}
