using System.Linq;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Documents.DOL;

/// <summary>
/// The type lookups of the entity creator: an array data block's element type and an instance or
/// typed data block's type block.
/// </summary>
internal partial class TiaEntityCreator
{
	/// <summary>
	/// Whether the array's element type is one the type system names (an elementary or system type,
	/// a string's length in brackets aside), so no block of that name is needed.
	/// </summary>
	private static bool ArrayOfSimpleType(string elementType)
	{
		int bracket = elementType.IndexOf('[');
		string typeName = (bracket > 0 ? elementType.Substring(0, bracket) : elementType).Trim();
		return OperandTypeUtilites.TryParse(typeName, out _);
	}

	/// <summary>
	/// The type block, looked up in the current block's unit by its name as given; a one-part name
	/// not found so is qualified with the block's namespace, as an array data block's element type is.
	/// </summary>
	private static IIECPLObject LookupBlockService(IIECPLObject currentBlockObject, string typeName, string namespaceName)
	{
		var lookup = currentBlockObject.PLC.Lookup;
		var unit = currentBlockObject.UnitCodeElement?.Unit;
		IIECPLObject block = lookup.FindBlockByName(unit, typeName);
		if (block == null && !string.IsNullOrEmpty(namespaceName) && NamespaceUtilities.SplitNamespaceToParts(typeName).Count() < 2)
		{
			block = lookup.FindBlockByName(unit, NamespaceUtilities.GetFullyQualifiedName(typeName, namespaceName));
		}
		return block;
	}
}
