/*
 * Turns on PnIsochron for GSD devices that require isochronous mode when a link is created for
 * writing. Objects that are null, deleted, deleting, not GSD or online object data are skipped.
 * Calls made during data exchange, waiting for connect, adding to runtime, or compiling are
 * skipped as well, and so are calls with no current config context. In archive mode nothing is
 * set.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
	public class PnIsochronConfigService : ConfigServiceBase<PnIsochronConfigService>
	{
		public override void OnLinkCreatedForWrite(ObjectId objectId, ICoreObject coreObject, string tag, IChangedLinks changedLinks)
		{
			if (coreObject == null || coreObject.IsDeleted || coreObject.IsDeleting || !Subtype.Get(coreObject).GSD || coreObject.IsTypeOf("Siemens.Automation.DomainModel.OnlineObjectData"))
			{
				return;
			}
			IHwcnBasicsFacade hwcnBasicsFacade = ((IDlc)coreObject.Context).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
			if (FlagsEnumUtility.IsAny(hwcnBasicsFacade.GetConfigObject(coreObject).HwcnBasicsFacade.EngineeringSystemState, EngineeringSystemStates.IOInDataExchange | EngineeringSystemStates.WaitingForConnect | EngineeringSystemStates.AddingObjectToRuntime | EngineeringSystemStates.Compiling | EngineeringSystemStates.OptimizeOnlineCompile))
			{
				return;
			}
			if (hwcnBasicsFacade.CurrentConfigCoreContext == null)
			{
				return;
			}
			if (hwcnBasicsFacade.CurrentConfigCoreContext.OperationalMode != LogicalNetContext.Archive && hwcnBasicsFacade.GetConfigObject(coreObject).AttributeAccess.GetAnyAttribute("PnIsochroneModeRequired", new AttributeAccessCode(), false))
			{
				ICoreObject headmodule = NavigationUtilities.GetHeadmodule(coreObject);
				// Interface submodules of node type 3 under the head module are collected, and the
				// collection is disposed afterwards.
				using (ICoreObjectCollection coreObjectCollection = NavigationUtilities.GetInterfaceSubmodulesByNodeType(hwcnBasicsFacade, headmodule, 3))
				{
					foreach (ICoreObject item in coreObjectCollection)
					{
						// Only not-shareable submodules are switched on, and shareable ones are
						// left unchanged.
						if (SharedDeviceUtility.GetSharedAccess(item) == AttributeValues.SharedIoAssignment.NotShareable)
						{
							hwcnBasicsFacade.GetConfigObject(item).AttributeAccess.SetAnyAttribute("PnIsochron", true);
						}
					}
				}
			}
		}
	}
}
