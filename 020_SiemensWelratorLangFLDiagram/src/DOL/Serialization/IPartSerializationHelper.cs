using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization
{
	internal interface IPartSerializationHelper
	{
		/// <summary>
		/// Looks up the connection of the part with the given pin name.
		/// </summary>
		/// <param name="pinnameStr">The pinname connection, which is of interest.</param>
		/// <param name="pid">Output the new wire/powerwire model Id of the connection.</param>
		/// <param name="connection">The connection of the old part model in the new wire model representation.</param>
		/// <returns>Returns if the connection could be found.</returns>
		bool GetConnection(string pinnameStr, out IFLDPartConnectionInternalUId pid, out IFLDPartConnection connection);
	}
}
