/*
 * Pairs an exchange object of type TExchange with an access object of type TAccess.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory
{
    internal interface IFldElement<TExchange, TAccess>
    {
        TExchange Exchange { get; }

        TAccess Access { get; }
    }
}
