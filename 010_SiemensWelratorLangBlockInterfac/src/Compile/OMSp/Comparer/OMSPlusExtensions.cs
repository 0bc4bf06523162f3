/*
 * Classifies a member by its small type: IsPlain accepts four consecutive values starting at 4,
 * and IsMultiInst two starting at 8.
 */
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Automation.OMSPlus.Managed.IMember;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer;

internal static class OMSPlusExtensions
{
	public static bool IsPlain(this IMember member)
	{
		VariableTypeSmallType smallType = member.SmallType;
		// Unsigned subtraction wraps values below 4 to large numbers, so one comparison checks 4
		// through 7.
		if ((uint)(smallType - 4) <= 3u)
		{
			return true;
		}
		return false;
	}

	public static bool IsMultiInst(this IMember member)
	{
		VariableTypeSmallType smallType = member.SmallType;
		if ((uint)(smallType - 8) <= 1u)
		{
			return true;
		}
		return false;
	}
}
