/*
 * Extends the common part contract for instructions with an instruction ident reference id,
 * whether the EN and ENO pins are shown, and an instance reference.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangePartToTextLadCallInstructionPart : IExchangePartToTextLadCallPart
    {
        bool AddInstructionIdentRefId(int refId);

        bool AddEn(bool isEnPinDisplayed);

        bool AddEno(bool isEnoPinDisplayed);

        IExchangePartToTextLadCallCallTypeReference AddInstanceReference();
    }
}
