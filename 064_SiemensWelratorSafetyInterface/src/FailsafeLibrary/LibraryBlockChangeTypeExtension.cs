/*
 * Adds PlainLogic or Supplement to a change-type flag set, depending on whether the block
 * extension's main role is PlainLogic. Existing flags are kept, so repeated calls accumulate.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal static class LibraryBlockChangeTypeExtension
	{
		internal static LibraryBlockChangeType DetermineBlockChangeType(this LibraryBlockChangeType libraryBlockChangeType, IFBlockExtension fBlockExtension)
		{
			libraryBlockChangeType |= fBlockExtension.Role == BlockMainRole.PlainLogic
				? LibraryBlockChangeType.PlainLogic
				: LibraryBlockChangeType.Supplement;
			return libraryBlockChangeType;
		}
	}
}
