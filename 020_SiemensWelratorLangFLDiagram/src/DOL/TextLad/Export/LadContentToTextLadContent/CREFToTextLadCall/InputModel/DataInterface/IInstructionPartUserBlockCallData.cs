/*
 * Read side of an instruction part: besides the common part data it holds the instruction ident
 * ref id, whether the EN and ENO pins are shown, and the instance reference, mirroring the
 * instruction part converter.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface IInstructionPartUserBlockCallData : IPartUserBlockCallData, IPartUserBlockCallBaseData, IPurgeDataTextLad
    {
        int InstructionIdentRefId { get; }

        bool IsEnPinDisplayed { get; }

        bool IsEnoPinDisplayed { get; }

        IExchangeCallTypeReferenceUserBlockConverter InstanceReference { get; }
    }
}
