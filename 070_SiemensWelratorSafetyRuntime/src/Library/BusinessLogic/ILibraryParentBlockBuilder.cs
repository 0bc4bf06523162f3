/*
 * Builds a LibraryParentBlock from a child block extension.
 */
using Siemens.Welrator.Safety.Interface.FailsafeLibrary.Facade;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface ILibraryParentBlockBuilder
	{
		LibraryParentBlock Build(IFBlockExtension childBlock);
	}
}
