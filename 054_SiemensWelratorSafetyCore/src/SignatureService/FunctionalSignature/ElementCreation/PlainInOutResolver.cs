/*
 * Reuses the plain input resolution unchanged and only switches the block interface section to
 * InOut.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	internal class PlainInOutResolver : PlainInputResolver
	{
		protected override BlockInterfaceSectionEnum BlockInterfaceSection
		{
			get { return BlockInterfaceSectionEnum.InOut; }
		}
	}
}
