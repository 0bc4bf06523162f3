/*
 * Tightens the base check for interface submodules. The object itself must be a PN interface
 * submodule, pass the base mode and shared-capability checks, be an interface submodule by device
 * item type, and have a non-zero PnPdevParametrizationDecentral.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidRelevanceCheckerForInterface : PisidRelevanceChecker
	{
		internal PisidRelevanceCheckerForInterface(IPisdServiceInternal pisdService = null) : base(pisdService)
		{
		}

		public override bool IsRelevant(ICoreObject sharedObject)
		{
			if (!IsInterfaceValidPisidInterface(sharedObject))
			{
				return false;
			}
			
			return DeviceItemType.Get(sharedObject).InterfaceSubmodule &&
			       sharedObject.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0) != 0;
		}

		protected override ICoreObject GetResponsibleInterface(ICoreObject sharedObject)
		{
			// Returning null for anything that is not a PN interface submodule makes the base
			// check reject it at once.
			return AttributeUtilities.IsPnInterfaceSubmodule(sharedObject.GetConfigObject()) ? sharedObject : null;
		}
	}
}
