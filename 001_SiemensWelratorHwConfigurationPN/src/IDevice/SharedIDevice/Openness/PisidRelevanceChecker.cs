/*
 * Decides whether an object maps to an interface in IO device mode that belongs to an integrated
 * shared capable IDevice. The check first resolves the responsible interface through the virtual
 * GetResponsibleInterface hook, then tests the operating mode, then asks the PISD service.
 * Subclasses change the interface that is checked through the hook, or add conditions by
 * overriding IsRelevant.
 */
using JetBrains.Annotations;
using Siemens.Automation.Meta.Attributes;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidRelevanceChecker : IPisidRelevanceChecker
	{
		protected IPisdServiceInternal PisdService { get; }

		internal PisidRelevanceChecker(IPisdServiceInternal pisdService = null)
		{
			PisdService = pisdService ?? new ProjectIntegratedSharedDeviceService();
		}

		public virtual bool IsRelevant(ICoreObject sharedObject)
		{
			return IsInterfaceValidPisidInterface(sharedObject);
		}
		
		protected bool IsInterfaceValidPisidInterface(ICoreObject sharedObject)
		{
			if (sharedObject == null)
			{
				return false;
			}

			// An override that returns null means there is no interface to check, which counts as
			// not relevant.
			ICoreObject responsibleInterface = GetResponsibleInterface(sharedObject);
			if (responsibleInterface == null)
			{
				return false;
			}

			if (!IsInIODeviceMode(responsibleInterface))
			{
				return false;
			}
			
			if (!PisdService.GetSharedAccessInfo(responsibleInterface).BelongsToIntegratedSharedCapableIDevice)
			{
				return false;
			}

			return true;

		}
		//this is only to be overwritten in some child classes
		[CanBeNull]
		protected virtual ICoreObject GetResponsibleInterface(ICoreObject sharedObject)
		{
			return sharedObject;
		}

		private static bool IsInIODeviceMode(ICoreObject sharedObject)
		{
			if (sharedObject == null)
			{
				return false;
			}

			// The attribute reads as 0 when it is absent, and the result is true only if the value
			// equals one of the two IO device modes.
			var pnIoMode = (PnIoOperatingMode)sharedObject.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 0);

			return pnIoMode == PnIoOperatingMode.IODevice || pnIoMode == PnIoOperatingMode.IODeviceShared;
		}
	}
}
