/*
 * Adapts document source for a rename scope, returning whether it succeeded.
 */
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public interface ISourceAdaptationSupport
	{
		bool AdaptSource(RenameScope renameScope);
	}
}
