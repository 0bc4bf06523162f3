using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	/// <summary>
	/// The fixed runtime ids of the structures of system data types inside library types, entries by library type
	/// version (the library importer warns where the id a type brings makes its entry unneeded). The entries are not
	/// in the tree, so the table holds none and every id stands as it is.
	/// </summary>
	internal static class FixSDTStructRId
	{
		internal static RId2 Fix(RId2 rid, bool noArray)
		{
			return rid;
		}
	}
}
