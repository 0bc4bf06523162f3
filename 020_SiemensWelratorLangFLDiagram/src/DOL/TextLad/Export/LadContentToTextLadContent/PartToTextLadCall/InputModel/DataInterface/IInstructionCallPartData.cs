/*
 * Instruction part input with an ICallTypeReferenceData instance reference, a nullable ident and
 * nullable EN/ENO display flags. Unlike the ORefToOperandString variant, it has no Name.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    internal interface IInstructionCallPartData : IPartData, IPurgeData
    {
        ICallTypeReferenceData InstanceReferenceData { get; }

        int? InstructionIdentRefId { get; }

        bool? IsEnPinDisplayed { get; }
        
        bool? IsEnoPinDisplayed { get; }
    }
}
