/*
 * Restricts the external IO controller count factory to PISID-relevant decentral interfaces by
 * delegating the decision to a relevance checker. The checker can be injected; otherwise a default
 * PisidRelevanceChecker is created.
 */
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidNumberOfExternalIoControllersFactory : NumberOfExternalIoControllersFactory
	{
		private IPisidRelevanceChecker PisidRelevanceChecker { get; }

		internal PisidNumberOfExternalIoControllersFactory([NotNull] ICoreObject decentralInterface, [CanBeNull] IPisidRelevanceChecker relevanceChecker = null) :
			base(decentralInterface)
		{
			PisidRelevanceChecker = relevanceChecker ?? new PisidRelevanceChecker();
		}

		protected override bool IsRelevant()
		{
			// The check runs on each call, so it follows the interface's current configuration.
			return PisidRelevanceChecker.IsRelevant(DecentralInterface);
		}
	}
}
