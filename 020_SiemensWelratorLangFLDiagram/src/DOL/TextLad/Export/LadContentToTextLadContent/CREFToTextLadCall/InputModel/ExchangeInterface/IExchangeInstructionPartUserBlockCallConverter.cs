/*
 * Write side for instruction parts, adding the instruction ident ref id, EN and ENO display flags,
 * and an instance reference returned for filling.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeInstructionPartUserBlockCallConverter : IExchangePartUserBlockCallConverter
    {
        bool AddInstructionIdentRefId(int refId);

        bool AddEn(bool isEnPinDisplayed);

        bool AddEno(bool isEnoPinDisplayed);

        IExchangeCallTypeReferenceUserBlockConverter AddInstanceReference();
    }
}
