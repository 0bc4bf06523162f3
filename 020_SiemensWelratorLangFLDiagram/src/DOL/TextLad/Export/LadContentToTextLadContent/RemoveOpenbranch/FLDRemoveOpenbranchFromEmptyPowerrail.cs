using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.RemoveOpenbranch.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.RemoveOpenbranch
{
    /// <summary>
    /// Decorates another exchange content and only overrides how new nets are created.
    /// </summary>
    class FLDRemoveOpenbranchFromEmptyPowerrail : FLDBaseCurrent
    {
        public FLDRemoveOpenbranchFromEmptyPowerrail(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario) : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
        }

        protected override NetBaseCurrent GetNewBaseNet()
        {
            // The wrapped AddNet is passed as a delegate rather than called here, so creating the
            // decorated net is left to NetRemoveOpenbranchFromEmptyPowerrail.
            return new NetRemoveOpenbranchFromEmptyPowerrail(() => FldExchangeToDecorate.AddNet(), new FactoryRemoveOpenbranchFromEmptyPowerrail(), ErrorFeedback);
        }
    }
}
