/*
 * Looks up a global constant by name and returns it as a tag.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
	public interface IGlobalConstantProvider
	{
		IBLTag GetGlobalConstant(string globalConstantName);
	}
}
