using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Position of a template parameter within an instruction.
	/// </summary>
	[PublicUse]
	public enum TemplatePos
	{
		/// <summary>
		/// Unspecified position.
		/// </summary>
		Undef = 0,

		/// <summary>
		/// Source operand.
		/// </summary>
		Source = 1,

		/// <summary>
		/// Destination operand.
		/// </summary>
		Dest = 2,

		/// <summary>
		/// Operation.
		/// </summary>
		Operation = 3,
		// Members the callers name that this copy lacked.
		dest = Dest,
		operation = Operation,
		source = Source,
		undef = Undef,
		// Names the LAD/FBD part attributes and checks give (aliases of the same members, or values after the highest).
		Source1 = Source,
		InputTemplateType = Source,
		Destination = Dest,
		OutputTemplateType = Dest,
		Unknown = Undef,
		NoPos = Undef,
		Both = 4,
		Header = 5,
		C6 = 6,
		C7 = 7,
		// As the safety program's library blocks (073) name the first input and the output of a template (aliases).
		In1 = Source,
		Out = Dest,
		// The F-compiler's (050) names of a template entry's position: the return takes the source type, the in/out the
		// destination type; the input has a value after the highest.
		Return = Source,
		InOut = Dest,
		In = 8,
	}
}
