/*
 * Output data of an instruction part: an instance reference, an ident reference id and EN/ENO pin
 * visibility. The nullable values may be left unset.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IInstructionCallPartOutput : IPartOutput
    {
        ICallTypeReferenceOutput InstanceReferenceData { get; }

        int? InstructionIdentRefId { get; }

        bool? IsEnPinDisplayed { get; }

        bool? IsEnoPinDisplayed { get; }
        
    }
}
