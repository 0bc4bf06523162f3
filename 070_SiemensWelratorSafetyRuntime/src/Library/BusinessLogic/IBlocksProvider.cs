/*
 * Plain lookup from BlockInformationBase to IFObject, without the ResponsibleFor check that
 * IBlockProvider has.
 */
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IBlocksProvider
	{
		IFObject GetBlock(BlockInformationBase blockInformation);
	}
}
