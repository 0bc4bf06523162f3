/*
 * Extends the part contract with what an instruction part carries: a nullable instruction ident
 * ref id paired with its ident data, a read-only instance reference and the serialized instruction
 * part data.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface
{
	internal interface IIdentToIdentDataInInstructionPart : IIdentToIdentDataInPart
	{
		int? InstructionIdentRefId { get; set; }
		IIdentDataEOM InstructionData { get; set; }
		IIdentToIdentDataInReference InstanceReference { get; }
		InstructionPartDataCurrent InstructionPartData { get; }
	}
}
