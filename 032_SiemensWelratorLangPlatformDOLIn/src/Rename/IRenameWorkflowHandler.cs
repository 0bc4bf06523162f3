/*
 * Runs a rename with given rename support for a software target and scope, returning whether it
 * succeeded.
 */
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public interface IRenameWorkflowHandler
	{
		bool PerformRename(IRenameSupport renameSupport, ISwTarget swTarget, RenameScope renameScope);
	}
}
