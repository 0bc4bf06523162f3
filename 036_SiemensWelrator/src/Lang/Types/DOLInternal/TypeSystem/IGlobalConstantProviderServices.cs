/*
 * Tag service and target passed to the factory that creates global constant providers.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
	public interface IGlobalConstantProviderServices
	{
		ITagService TagService { get; }

		ICoreObject Target { get; }
	}
}
