/*
 * Try-pattern lookup of rename support for a document and software target; false means no support
 * is available.
 */
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public interface IRenameSupportFactory
	{
		bool TryGetRenameSupport(SplDocument splDocument, ISwTarget swTarget, out IRenameSupport renameSupport);
	}
}
