/*
 * Bundles the element factory with the TextLad error logger so that consumers receive both through
 * a single object.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory
{
    internal interface IFldElementServices
    {
        IFldElementFactory Factory { get; }

        ITextLadErrorLogger ErrorLogger { get; }
    }
}
