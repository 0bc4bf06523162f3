using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface
{
	/// <summary>
	/// Edits the part list of a net while idents are mapped to ident data.
	/// </summary>
	internal interface IPartListEditor
	{
		/// <summary>
		/// Parts currently in the net; ReplacePart changes what this yields.
		/// </summary>
		IEnumerable<IIdentToIdentDataInPart> Parts { get; }
		bool ReplacePart(IIdentToIdentDataInPart partToReplace, IIdentToIdentDataInPart newPart); //the implementation has to care for the resulting Arguments (child for parent etc.)
		/// <summary>
		/// Creates an empty instruction part in the exchange model, ready to be filled and passed
		/// to ReplacePart.
		/// </summary>
		IIdentToIdentDataInInstructionPart CreateNewInstructionPartToEOM();
	}
}
