/*
 * Decides whether a periphery-removed notification is suppressed: always while
 * AdditionalHwcnStatusBlContext.AddressChanged is active, otherwise only for a core-object sender
 * that is deleted, deleting or IsTRef.
 */
using Siemens.Automation.ObjectFrame;
namespace Siemens.Welrator.Safety.Facade.Workarounds
{
	internal static class EventRoutingWorkarounds
	{
		internal static bool SuppressPeripheryRemoved(object sender)
		{
			if (AdditionalHwcnStatusBlContext.AddressChanged.Active)
			{
				return true;
			}
			ICoreObject coreObject = sender as ICoreObject;
			if (coreObject != null)
			{
				return coreObject.IsDeleted || coreObject.IsDeleting || coreObject.IsTRef;
			}
			return false;
		}
	}
}
