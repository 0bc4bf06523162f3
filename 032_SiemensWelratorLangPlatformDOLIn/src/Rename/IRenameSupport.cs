/*
 * Rename operations on a token: checks whether renaming is supported, validates a proposed value,
 * and lists the old and new entity name pairs to rename.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public interface IRenameSupport
	{
		RenameSupportResult IsRenameSupported(RenameToken token);

		RenameValidateValueResult ValidateValue(RenameToken selection, string newValue);

		IEnumerable<RenameContext> GetEntitiesToRename(RenameToken tokenToReplace, string newName);
	}
}
