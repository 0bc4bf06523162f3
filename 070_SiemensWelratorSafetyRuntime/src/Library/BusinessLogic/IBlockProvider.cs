/*
 * GetBlock and ResponsibleFor take the same BlockInformationBase, so callers can check
 * responsibility before fetching.
 */
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IBlockProvider
	{
		IFObject GetBlock(BlockInformationBase blockInformationBase);
		bool ResponsibleFor(BlockInformationBase blockInformationBase);
	};
}
