/*
 * Looks up the IFBlock for a plain library source block, taking an IBlockReferenceResolver for the
 * lookup.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IPlainLibrarySourceSourceProvider
	{
		IFBlock GetPlainLibrarySourceSourceBlock(IFPlainSourceBlock fPlainLibrarySourceBlock, IBlockReferenceResolver blockReferenceResolver);
	}
}
