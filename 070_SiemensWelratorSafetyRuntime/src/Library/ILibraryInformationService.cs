/*
 * Reports whether an offline block is an unsupported library block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library
{
	public interface ILibraryInformationService
	{
		bool IsUnsupportedLibraryBlock(IOfflineBlockBase block);
	}
}
