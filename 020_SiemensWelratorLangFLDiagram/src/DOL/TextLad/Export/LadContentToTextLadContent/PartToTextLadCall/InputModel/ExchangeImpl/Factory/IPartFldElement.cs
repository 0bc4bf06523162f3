/*
 * Pairs a TExchange exchange object with a TAccess access object, with the same shape as
 * IFldElement.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory
{
    internal interface IPartFldElement<TExchange, TAccess>
    {
        TExchange Exchange { get; }

        TAccess Access { get; }
    }
}
