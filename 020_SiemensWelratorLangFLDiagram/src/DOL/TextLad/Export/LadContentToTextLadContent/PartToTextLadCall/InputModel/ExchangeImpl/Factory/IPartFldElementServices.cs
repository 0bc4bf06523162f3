/*
 * Bundles the part element factory with the TextLad error logger for the part-to-call conversion.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory
{
    internal interface IPartFldElementServices
    {
        IPartFldElementFactory Factory { get; }

        ITextLadErrorLogger ErrorLogger { get; }
    }
}
