/*
 * Top-level contract of the part conversion exchange: each AddNet call returns an
 * IExchangePartToTextLadCallNet to fill, and Done returns a bool status.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeFldPartConvertManager
    {
        IExchangePartToTextLadCallNet AddNet();

        bool Done();
    }
}
