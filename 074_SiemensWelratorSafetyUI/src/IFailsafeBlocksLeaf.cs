/*
 * Extends the common safety leaf with a settable block filter and selection of a block by name.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IFailsafeBlocksLeaf : IFailsafeLeaf
	{
		IFailsafeBlockTableFilter Filter { get; set; }
		bool SelectBlockByName(SafetyViewSearchOptions searchOptions);
	}
}
