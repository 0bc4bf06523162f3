/*
 * Extends IPartData for instruction parts with an instance reference, a nullable ident, nullable
 * EN/ENO display flags and a name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    internal interface IInstructionCallPartData : IPartData, IPurgeDataTextLad
    {
        IReferenceData InstanceReferenceData { get; }

        int? InstructionIdentRefId { get; }

        bool? IsEnPinDisplayed { get; }

        bool? IsEnoPinDisplayed { get; }

        string Name { get; }
    }
}
