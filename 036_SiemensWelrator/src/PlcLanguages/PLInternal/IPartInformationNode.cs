using System.Drawing;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{	
	/// <summary>
	/// Contains information about a block for upgrade of a library instruction
	/// </summary>
	public interface IPartInformationNode
	{
		/// <summary>Provides the type of the part (e.g. SFC, FC, FB, UDT, DB...)</summary>
		BlockClass Type { get; }

		/// <summary>Provides the number of the part</summary>
		int Number { get; }

		/// <summary>Provides the display name of the part</summary>
		string DisplayName { get; }

		/// <summary>Provides the name of the part in the library</summary>
		string InternalName { get; }

		/// <summary>Provides an icon for the part</summary>
		Image Icon { get; }
	}
}
