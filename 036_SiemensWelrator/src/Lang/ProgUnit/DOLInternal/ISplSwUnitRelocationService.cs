using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Moves the code elements of a legacy program into a SW-Unit.
	/// </summary>
	public interface ISplSwUnitRelocationService
	{
		/// <summary>
		/// Tries to move the objects of a Legacy Program to a SW-Unit, given as argument.
		/// </summary>
		/// <param name="ignoreUnresolvableSwUnitRestrictions">By passing this true, the unresolvable SW-Unit restriction is ignored, and the Program will be moved anyway.</param>
		bool TryMoveLegacyProgramToSwUnit(ISplSwUnit swUnit, bool ignoreUnresolvableSwUnitRestrictions);

		/// <summary>
		/// General check which are the unresolvable restrictions for this Legacy program to be moved to SW-Units.
		/// </summary>
		bool CheckLegacyProgramForUnresolvableSwUnitRestrictions(out IList<ISwUnitCodeElement> unsupportedCodeElements,
			out IList<IBLTag> unsupportedTags);

		/// <summary>
		/// Returns a list of code elements, those, which will be moved to the newly created SW-Unit.
		/// </summary>
		IEnumerable<ISplSwUnitCodeElement> ResolveSwUnitRestrictionsOfLegacyProgram();
	}
}
