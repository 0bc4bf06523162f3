/*
 * Immutable bundle of the new name, the token to rename and its document, as taken by
 * ISourceAdaptationSupport and IRenameWorkflowHandler.
 */
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public struct RenameScope
	{
		public string NewName { get; }

		public RenameToken RenameToken { get; }

		public SplDocument SplDocument { get; }

		public RenameScope(string newName, RenameToken renameToken, SplDocument splDocument)
		{
			if (newName.IsNullOrEmpty())
				throw new ArgumentNullException(nameof(newName));
			NewName = newName;

			// The arguments are checked in order, so the first bad one is the one the exception
			// names; default(RenameScope) skips every check and leaves all three members unset.
			RenameToken = renameToken ?? throw new ArgumentNullException(nameof(renameToken));

			SplDocument = splDocument ?? throw new ArgumentNullException(nameof(splDocument));
		}
	}
}
