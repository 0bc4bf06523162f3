/*
 * Finalizes offsets for one parameter section part. For a return part whose first line has a
 * DONT_CARE type, the constructor sets that line's standard and optimized offsets to int.MinValue,
 * and finalization skips the reset. Every other part has its offsets reset. A part with no members
 * also stores fixed global parameter info with zero sizes.
 */
using System.Linq;

using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;

internal sealed class ParamSectionOffsetCalculator : OffsetCalculatorBase
{
	private readonly XmlSectionPart m_Part;

	public ParamSectionOffsetCalculator(XmlSectionPart part)
	{
		m_Part = part;
		if (part.Kind != InterfacePartKind.RETURN)
		{
			return;
		}
		XmlPartLine xmlPartLine = part.LineCollection[0];
		if (xmlPartLine != null && xmlPartLine.TypeData.IsType(TypeClass.DONT_CARE))
		{
			xmlPartLine.StandardOffset = xmlPartLine.OptimizedOffset = int.MinValue;
		}
	}

	public override void FinalizeAndStoreOffsets()
	{
		if (m_Part.Kind != InterfacePartKind.RETURN || !m_Part.LineCollection.First().TypeData.IsType(TypeClass.DONT_CARE))
		{
			m_Part.ResetOffsets();
		}
		if (m_Part.TotalMemberCount == 0)
		{
			m_Part.OffsetStorage.StoreGlobalInfo(TypeFlags.Parameters, 0, 0, -1, 65535, 65535);
		}
	}
}
