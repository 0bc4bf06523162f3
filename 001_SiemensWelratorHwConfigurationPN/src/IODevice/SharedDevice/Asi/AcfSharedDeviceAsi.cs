/*
 * Keeps the logical-address registrations and address tags of an interface submodule and its
 * master-system partner in step with this device item's shared-device assignment. InitAcf
 * subscribes to link creation and deletion events and registers the callable method
 * "UpdateSharedDeviceRelationsForAsi", but only outside a temporary context; PrepareRemove undoes
 * exactly this under the same condition. Every path finds this item's interface submodule through
 * the parent object, requires its LAddressCapabilities to be Available and gets the partner
 * through GetMasterSystem. It then moves both registrations to an IO device connector id with
 * ISharedIAndIoDeviceLAddressService and rewrites the partner's addresses with
 * SharedDeviceModuleAddressUpdater.
 */
using System;
using Siemens.Automation.ObjectFrame.ResourceAccess;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using static Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Common;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.Asi
{
	/// <summary>
	/// This class handles SharedDeviceProxys as ACF
	/// </summary>
	[Acf("AcfSharedDeviceAsi", 12, 0, 1, 0)]
	internal class AcfSharedDeviceAsi
		: AcfBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AcfSharedDeviceAsi"/> class
		/// </summary>
		/// <param name="acfInfo"><c>IAcfInfo</c></param>
		public AcfSharedDeviceAsi(IAcfInfo acfInfo)
			: base(acfInfo)
		{
		}

		/// <summary>
		/// Initialize acf; is called by acf framework
		/// </summary>
		/// <param name="mgr"><c>IAcfManager</c></param>
		public override void InitAcf(IAcfManager mgr)
		{
			if (mgr == null)
				throw new ArgumentNullException(nameof(mgr));

			base.InitAcf(mgr);

			if (mgr != null)
			{
				// In a temporary context no handlers or method are attached, so link changes made
				// there are not processed.
				if (!mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
				{
					mgr.Events.LinkCreated += this.Events_LinkCreated;
					mgr.Events.LinkDeleted += this.Events_LinkDeleted;

					// Other code reaches GenericMethod_UpdateSharedDeviceRelations by putting this
					// name in an IMethodData and calling BaseActions.CallMethod.
					mgr.BaseActions.RegisterMethod("UpdateSharedDeviceRelationsForAsi", this.GenericMethod_UpdateSharedDeviceRelations);
				}
			}
		}

		/// <summary>
		/// Clean up resource; is called by acf framework
		/// </summary>
		public override void PrepareRemove()
		{
			base.PrepareRemove();

			// This checks the same flag as InitAcf, so only handlers and the method that were
			// actually attached are detached here.
			if (!base.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
			{
				base.AcfManager.Events.LinkCreated -= this.Events_LinkCreated;
				base.AcfManager.Events.LinkDeleted -= this.Events_LinkDeleted;

				base.AcfManager.BaseActions.UnregisterMethod("UpdateSharedDeviceRelationsForAsi");
			}
		}

		/// <summary>
		/// Eventhandler of a link deletion;
		/// In this case: the link between a (adapted) interface submodule of a DP-Standard or DP-Advanced-DP-Master and AssignedArTwo
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">EventArgs</param>
		private void Events_LinkDeleted(object sender, ConfigObjectEventArgs e)
		{
			// Link deletions raised while undoing are skipped, so undo is not followed by a second
			// round of registration moves and tag changes.
			if (e != null && !e.CreatedDuringUndo)
			{
				if (e is LinkDeletedEventArgs linkDeletedEventArgs)
				{
					// Only the removal of this item's AssignedArTwo link is handled; deletions of
					// any other relation pass through unchanged.
					if (linkDeletedEventArgs.Relation.Id == DeviceItemBaseData.DeviceItemToAssignedArTwo)
					{
						var thisInterfaceSubmodule = base.AcfManager.ConfigObject.LinkAccess.ParentObject.GetInterfaceSubmodule();
						// A missing attribute reads as 0ul, which never equals Available, so such
						// a submodule returns here.
						if (thisInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ulong>("LAddressCapabilities", new AttributeAccessCode(), 0ul) != (ulong)LAddressCapabilities.Available)
						{
							return;
						}

						if (!ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(base.AcfManager.ConfigObject.CoreObject))
						{
							return;
						}

						// get the partner interface submodule
						var partnerInterfacesubmodule = thisInterfaceSubmodule.GetMasterSystem();
						if (partnerInterfacesubmodule == null)
						{
							return;
						}

						// If this deviceitem is assigned to shared device, move the registrations and update the Laddr-constant-tags.
						if (base.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", new AttributeAccessCode(), 0u) == (uint)SharedIoAssignment.Assigned)
						{
							// The AssignedArTwo link is already gone, so the target connector id
							// comes from the integrated shared access stored on this device item.
							var sharedAccess = SharedDeviceUtility.GetAccessIntegrated(base.AcfManager.ConfigObject.CoreObject);
							var laddrService = thisInterfaceSubmodule.CoreObject.GetWorkingContext().DlcResolver.Get<ISharedIAndIoDeviceLAddressService>();
							laddrService.MoveRegistration(thisInterfaceSubmodule, sharedAccess.AssignedIODeviceConnectorId);
							laddrService.MoveRegistration(partnerInterfacesubmodule.ConfigObject, sharedAccess.AssignedIODeviceConnectorId);
							// The partner's constant tags are first rebuilt for the Assigned
							// state, and then its addresses are rewritten with AlwaysCreate.
							var sharedDeviceModuleAddressUpdater = new SharedDeviceModuleAddressUpdater();
							((ISharedDeviceAddressUpdater)sharedDeviceModuleAddressUpdater).UpdateLaddrConstantTags((IConfigBase)partnerInterfacesubmodule, SharedIoAssignment.Assigned);
							((ISharedDeviceAddressUpdater) sharedDeviceModuleAddressUpdater).UpdateAddresses(partnerInterfacesubmodule.ConfigObject.CoreObject, RewireTagsMode.AlwaysCreate);
						}

						// DeleteTagsForAsi is called on the partner for every deletion that passes
						// the checks above, whether or not this item is assigned.
						var hwcnFacade = partnerInterfacesubmodule.ConfigObject.HwcnBasicsFacade;
						var methodData = hwcnFacade.CreateMethodData();
						methodData.Name = "DeleteTagsForAsi";
						partnerInterfacesubmodule.BaseActions.CallMethod(methodData);
					}
				}
			}
		}

		/// <summary>
		/// Eventhandler of a link creation;
		/// In this case: the link between a (adapted) interface submodule of a DP-Standard or DP-Advanced-DP-Master and AssignedArTwo
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">EventArgs</param>
		private void Events_LinkCreated(object sender, ConfigObjectEventArgs e)
		{
			if (e != null && !e.CreatedDuringUndo)
			{
				// ac records the outcome of the first SharedIoAssignment read. The IsOkay test
				// below then stops the 0u fallback of a failed read from counting as a match.
				var ac = new AttributeAccessCode();
				if (e is LinkCreatedEventArgs linkCreatedEventArgs)
				{
					// This reads the attribute of the object named in the event. The later read of
					// SharedIoAssignment uses this ACF's own config object instead.
					if (linkCreatedEventArgs.Relation.Id == DeviceItemBaseData.DeviceItemToAssignedArTwo
						&& linkCreatedEventArgs.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", ac, 0u) == (uint)SharedIoAssignment.NotAssigned
						&& ac.IsOkay)
					{
						var thisInterfaceSubmodule = base.AcfManager.ConfigObject.LinkAccess.ParentObject.GetInterfaceSubmodule();
						var partnerInterfacesubmodule = thisInterfaceSubmodule.GetMasterSystem();

						if (thisInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ulong>("LAddressCapabilities", new AttributeAccessCode(), 0ul) != (ulong)LAddressCapabilities.Available)
						{
							// A submodule that is not Available but needs a logical address for a
							// virtual module is switched to Available and processing goes on; any
							// other submodule returns.
							if (thisInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("IsLaddrNeededForVirtualModule", new AttributeAccessCode(), false))
							{
								thisInterfaceSubmodule.AttributeAccess.SetAnyAttribute("LAddressCapabilities", (ulong)LAddressCapabilities.Available);
							}
							else
							{
								return;
							}
						}
						if (partnerInterfacesubmodule == null)
						{
							return;
						}

						// Only an exact Assigned value upgrades this. Any other value, including
						// the 0u used when the attribute is missing, keeps NotAssigned for the tag
						// update.
						var sharedIoAssignment = SharedIoAssignment.NotAssigned;
						if (base.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", new AttributeAccessCode(), 0u) == (uint)SharedIoAssignment.Assigned)
						{
							sharedIoAssignment = SharedIoAssignment.Assigned;
						}

						// Here the target connector is the object at the end of the newly created
						// AssignedArTwo link. The deletion path reads it from the shared access
						// instead.
						var sharedIoDeviceConnector = base.AcfManager.ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.DeviceItemToAssignedArTwo);
						var laddrService = thisInterfaceSubmodule.CoreObject.GetWorkingContext().DlcResolver.Get<ISharedIAndIoDeviceLAddressService>();
						laddrService.MoveRegistration(thisInterfaceSubmodule, sharedIoDeviceConnector.Id);
						laddrService.MoveRegistration(partnerInterfacesubmodule.ConfigObject, sharedIoDeviceConnector.Id);

						var sharedDeviceModuleAddressUpdater = new SharedDeviceModuleAddressUpdater();
						((ISharedDeviceAddressUpdater)sharedDeviceModuleAddressUpdater).UpdateLaddrConstantTags((IConfigBase)partnerInterfacesubmodule, sharedIoAssignment);
						((ISharedDeviceAddressUpdater) sharedDeviceModuleAddressUpdater).UpdateAddresses(partnerInterfacesubmodule.ConfigObject.CoreObject, RewireTagsMode.AlwaysCreate);
					}
				}
			}
		}

		/// <summary>
		/// This method implements a connection to HC-client-calls
		/// </summary>
		/// <param name="methodData">Not used</param>
		private void GenericMethod_UpdateSharedDeviceRelations(IMethodData methodData)
		{
			// The method returns without change unless this item belongs to an IO device that
			// supports project-integrated shared device.
			if (!ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(base.AcfManager.ConfigObject.CoreObject))
			{
				return;
			}

			// Items with no AddressManagers links are left alone.
			if (base.AcfManager.ConfigObject.CoreObject.GetLinkedObjects(DeviceItemData.AddressManagers) == null)
			{
				return;
			}

			var thisInterfaceSubmodule = base.AcfManager.ConfigObject.LinkAccess.ParentObject.GetInterfaceSubmodule();

			// check if this device item uses LAddr virtual submodule flag
			if (thisInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ulong>("LAddressCapabilities", new AttributeAccessCode(), 0ul) != (ulong)LAddressCapabilities.Available)
			{
				return;
			}

			// get the partner interface submodule
			var partnerInterfacesubmodule = thisInterfaceSubmodule.GetMasterSystem();
			if (partnerInterfacesubmodule == null)
			{
				return;
			}

			// The assignment is read before the registrations move, because it is needed only for
			// the final tag deletion.
			var sharedIoAssignment = base.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", new AttributeAccessCode(), 0u);
			var sharedAccess = SharedDeviceUtility.GetAccessIntegrated(base.AcfManager.ConfigObject.CoreObject);
			var laddrService = thisInterfaceSubmodule.CoreObject.GetWorkingContext().DlcResolver.Get<ISharedIAndIoDeviceLAddressService>();
			laddrService.MoveRegistration(thisInterfaceSubmodule, sharedAccess.AssignedIODeviceConnectorId);
			// Unlike the event handlers, this path rewrites only the partner's addresses and does
			// not call UpdateLaddrConstantTags.
			laddrService.MoveRegistration(partnerInterfacesubmodule.ConfigObject, sharedAccess.AssignedIODeviceConnectorId);
			((ISharedDeviceAddressUpdater) new SharedDeviceModuleAddressUpdater()).UpdateAddresses(partnerInterfacesubmodule.ConfigObject.CoreObject, RewireTagsMode.AlwaysCreate);

			// If this deviceitem is assigned to shared device, delete the tags of the partner.
			if (sharedIoAssignment == (uint)SharedIoAssignment.Assigned)
			{
				// The partner's tags are deleted only when this item is Assigned. For example,
				// NotAssigned or a missing value (0u) leaves them in place.
				var hwcnFacade = partnerInterfacesubmodule.ConfigObject.HwcnBasicsFacade;
				var methodData2 = hwcnFacade.CreateMethodData();
				methodData2.Name = "DeleteTagsForAsi";
				partnerInterfacesubmodule.BaseActions.CallMethod(methodData2);
			}
		}
	}
}
