/*
 * Returns the ILibraryParentBlock interface for a library block extension, whereas
 * ILibraryParentBlockBuilder returns the concrete LibraryParentBlock.
 */
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IProjectLibraryBlockExtractor
	{
		ILibraryParentBlock GetLibraryParent(IFBlockExtension fLibBlock);
	}
}
