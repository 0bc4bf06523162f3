/*
 * Validates project library blocks, as one yes-or-no answer or as an enumeration of the invalid
 * parent blocks.
 */
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IProjectLibraryValidator
	{
		bool AllUsedLibBlocksAreValid();
		IEnumerable<ILibraryParentBlock> GetAllInvalidBlocks();
	}
}
