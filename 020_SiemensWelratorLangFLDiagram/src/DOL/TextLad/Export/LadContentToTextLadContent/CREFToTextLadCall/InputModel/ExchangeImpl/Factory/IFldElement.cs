/*
 * Pairs an exchange object with an access object, both of caller-chosen generic types.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory
{
    internal interface IFldElement<TExchange, TAccess>
    {
        TExchange Exchange { get; }

        TAccess Access { get; }
    }
}
