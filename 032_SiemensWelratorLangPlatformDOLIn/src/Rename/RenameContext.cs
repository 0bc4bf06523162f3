/*
 * Immutable pair of the old and new entity names for one rename.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public struct RenameContext
	{
		public string OldEntityName { get; }

		public string NewEntityName { get; }

		public RenameContext(string oldEntityName, string newEntityName)
		{
			// Both names pass the same check, and a failure throws ArgumentNullException naming
			// that parameter; default(RenameContext) skips the constructor and leaves both names
			// null.
			if (oldEntityName.IsNullOrEmpty())
				throw new ArgumentNullException(nameof(oldEntityName));

			if (newEntityName.IsNullOrEmpty())
				throw new ArgumentNullException(nameof(newEntityName));

			OldEntityName = oldEntityName;
			NewEntityName = newEntityName;
		}
	}
}
