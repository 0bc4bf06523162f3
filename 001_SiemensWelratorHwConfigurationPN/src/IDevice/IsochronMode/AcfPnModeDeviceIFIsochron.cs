namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode
{
	using System;
	using System.ComponentModel.Design;
	using System.Windows.Forms;

	using Siemens.Automation;
	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.DomainServices.Interfaces;
	using Siemens.Automation.Features;
	using Siemens.Automation.FrameApplication;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.OnlineHelp;
	using Siemens.Automation.ProjectManager;
	using Siemens.Automation.ReleaseManagement;
	using Siemens.Automation.UI.Abstraction;
	using Siemens.Automation.UI.Controls;
	using Siemens.Welrator.HwConfiguration;
	using Siemens.Welrator.HwConfiguration.Basics.Acf;
	using Siemens.Welrator.HwConfiguration.Basics.Basics;
	using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
	using Siemens.Welrator.HwConfiguration.Basics.Basics.Result;
	using Siemens.Welrator.HwConfiguration.Basics.Meta;
	using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
	using Siemens.Welrator.HwConfiguration.Basics.UI.UserControls;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Common.Tools;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Interfaces;
	using Siemens.Welrator.HwConfiguration.Common;
	using Siemens.Welrator.HwConfiguration.Core;
	using Siemens.Welrator.HwConfiguration.Model;
	using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

	/// <summary>
	/// Acf for an isochronous PnMode interface submodule.
	/// </summary>
	[Acf ("AcfPnModeDeviceIFIsochron", 10, 5, 0, 0)]
	public class AcfPnModeDeviceIFIsochron : AcfPnModeDeviceIFCpu
	{
		/// <param name="acfInfo">Acf info</param>
		public AcfPnModeDeviceIFIsochron(IAcfInfo acfInfo): base(acfInfo)
		{
		}

		/// <summary>
		/// Init acf manager, check methods, catch attribute changed for any module
		/// </summary>
		public override void InitAcf(IAcfManager acfManager)
		{
			// The null check comes first so that neither the base setup nor the registrations run
			// with a null manager.
			if (acfManager == null)
			{
				throw new ArgumentNullException("acfManager");
			}

			base.InitAcf(acfManager);

			// Registrations need the manager set by the base call, so they must come after it.
			InitActions();
		}

		/// <summary>
		/// Init actions
		/// </summary>
		private void InitActions()
		{
			IConfigEvents configEvents = AcfManager.Events;

			// Get collection of all actions
			IBaseActions actions = AcfManager.BaseActions;

			// Each registration here is matched by an unregistration in CloseActions with the same
			// name, priority and callback; changing one side without the other leaves a stale
			// handler.
			actions.RegisterMethod("IsConnected", new MethodCallback(GenericMethodIsConnected));

			// Register methods
			actions.RegisterMulticastMethod("CheckConsistency", 5000,
				new MethodCallback(MethodCheckConsistency));

			// PnIsochron changed
			configEvents.RegisterAttributeChanged("PnIsochron", new ConfigObjectEventHandler(OnPnIsochronChanged));
		}

		/// <summary>
		/// Prepare remove
		/// </summary>
		public override void PrepareRemove()
		{
			base.PrepareRemove();

			// Handlers are released on removal so that the removed object no longer receives calls
			// or attribute events.
			CloseActions();
		}

		/// <summary>
		/// Close actions
		/// </summary>
		private void CloseActions()
		{
			IConfigEvents configEvents = AcfManager.Events;

			// Get collection of all actions
			IBaseActions actions = AcfManager.BaseActions;

			actions.UnregisterMethod("IsConnected");

			// Unregister methods
			actions.UnregisterMulticastMethod("CheckConsistency", 5000,
				new MethodCallback(MethodCheckConsistency));

			// PnIsochron changed
			configEvents.UnregisterAttributeChanged("PnIsochron", new ConfigObjectEventHandler(OnPnIsochronChanged));
		}

		/// <summary>
		/// Handle the change of the pnisochron state to create an io system if it is missing.
		/// </summary>
		/// <param name="sender">The attribute</param>
		/// <param name="e">Event argumens</param>
		private void OnPnIsochronChanged(object sender, ConfigObjectEventArgs e)
		{
			if (sender == null)
			{
				return;
			}

			// The handler treats the sender as a config object; a sender of any other type leaves
			// ifSm null and the next access throws.
			IConfigBase ifSm = sender as IConfigBase;

			// avoid processing for versioning, import and other favorites which make use of 
			// RevertToBDoItem.
			if ((ifSm.HwcnBasicsFacade.EngineeringSystemState & (EngineeringSystemStates.Revert2BDo | EngineeringSystemStates.Ungroup)) == 0)
			{
				ICoreObject ioSystem = ifSm.CoreObject.GetIOSystemFromIOContollerInterfaceSubmodule();
				bool isIsochron = ifSm.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", new AttributeAccessCode(), false);

				// create io system if it is missing
				if (ioSystem == null && isIsochron)
				{
					// The I/O system is created only when isochronous mode has just been switched
					// on and none exists; switching it off never removes one.
					PnObjectUtilities.CreateIOSystem(ifSm.HwcnBasicsFacade.GetConfigObject(ifSm.CoreObject.GetIOController()));
				}
			}
		}

		/// <summary>
		/// Generic method IsConnected
		/// </summary>
		/// <param name="methodData">Method data</param>
		private void GenericMethodIsConnected(IMethodData methodData)
		{
			bool isDieviceConnected = false;

			//determine if there are more existing IF-SM then the header-IF-SM
			IConfigObjectCollection configObjects = methodData.ConfigObject.LinkAccess.GetObjectCollection((int)DeviceItemBaseData.VirtualSlave);
			// A count of one is taken as only the header interface submodule, so at least two
			// linked objects are needed before any is examined.
			if (configObjects != null && configObjects.Count > 1)
			{
				foreach (IConfigBase configObject in configObjects)
				{
					// The device counts as connected only if a linked object has position number
					// 0; a missing attribute reads as -1 and never matches.
					if (configObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1) == 0) 
					{
						isDieviceConnected = true;
						break;
					}
				}
			}
			methodData.ReturnValue = isDieviceConnected;
		}

		/// <summary>
		/// Overrides the parent implementation to create an isochron sub module
		/// if a transferArea is of kind isochron.
		/// </summary>
		/// <param name="interfaceSubmodule">The parent submodule.</param>
		/// <param name="virtualPnDevice">The pn device.</param>
		/// <param name="positionNumber">The position number.</param>
		/// <param name="addressMappingNumber">The address mapping number.</param>
		/// <param name="ioType">Type of the io.</param>
		/// <param name="inByteLength">Length of the in byte.</param>
		/// <param name="outByteLength">Length of the out byte.</param>
		/// <param name="unit">The unit.</param>
		/// <param name="isReverseDirectionVirtualSubmodule">if set to <c>true</c> [is reverse direction virtual submodule].</param>
		/// <param name="virtualPnSubmoduleType">Type of the virtual pn submodule.</param>
		/// <param name="communicationType">The communication Type</param>
		/// <param name="transferAreaName">The Name of the TransferArea</param>
		/// <param name="pnIoRouterTransferModuleRoutingTime">The TransferModuleRoutingTime (LoadRouting)</param>
		/// <returns>Reference to the created block.</returns>
		protected override IConfigBase CreateVirtualPnSubmodule(IConfigBase interfaceSubmodule, 
			IConfigBase virtualPnDevice,	 int positionNumber, int addressMappingNumber, 
			IoType ioType, int inByteLength, int outByteLength, PnAddressMappingUnit unit, 
			bool isReverseDirectionVirtualSubmodule, IConfigObjectTypeInfo virtualPnSubmoduleType,
			int communicationType, string transferAreaName, int pnIoRouterTransferModuleRoutingTime)
		{
			if (virtualPnSubmoduleType == null)
			{
				throw new ArgumentNullException("virtualPnSubmoduleType");
			}

			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException("interfaceSubmodule");
			}

			// A plain virtual submodule type is replaced by its isochronous counterpart before the
			// base creates it; any other type passes through unchanged.
			if (virtualPnSubmoduleType.Name == @"IDevice\MDD_Virtual_PnSubmodule_1.0") 
			{
				virtualPnSubmoduleType = interfaceSubmodule.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(@"IDevice\MDD_Virtual_PnIsochronSubmodule_1.0", new DlcVersion());
			}

			// The optional network extension is added after the base has created the submodule,
			// because it is attached to the created object.
			IConfigBase ret = base.CreateVirtualPnSubmodule(interfaceSubmodule, 
				virtualPnDevice, positionNumber, addressMappingNumber,
				ioType, inByteLength, outByteLength, unit,
				isReverseDirectionVirtualSubmodule, virtualPnSubmoduleType,
				communicationType, transferAreaName, pnIoRouterTransferModuleRoutingTime);

			AddNetworkExtensionDlcForIsochronousIDevices(interfaceSubmodule, ret);
			return ret;
		}

		/// <summary>
		/// Overrides the parent implementation to create an isochron sub module
		/// if a transferArea is of kind isochron.
		/// </summary>
		/// <param name="interfaceSubmodule">The parent submodule.</param>
		/// <param name="virtualPnDevice">The pn device.</param>
		/// <param name="virtualModulePositionNumber">The position number of the parent virtual pn module.</param>
		/// <param name="positionNumber">The position number.</param>
		/// <param name="addressMappingNumber">The address mapping number.</param>
		/// <param name="ioType">Type of the io.</param>
		/// <param name="inByteLength">Length of the in byte.</param>
		/// <param name="outByteLength">Length of the out byte.</param>
		/// <param name="unit">The unit.</param>
		/// <param name="isReverseDirectionVirtualSubmodule">if set to <c>true</c> [is reverse direction virtual submodule].</param>
		/// <param name="virtualPnSubmoduleType">Type of the virtual pn submodule.</param>
		/// <param name="communicationType">The communication Type</param>
		/// <param name="transferAreaName">The Name of the TransferArea</param>
		/// <param name="pnIoRouterTransferModuleRoutingTime">The TransferModuleRoutingTime (LoadRouting)</param>
		/// <returns>Reference to the created block.</returns>
		protected override IConfigBase CreateVirtualPnSubmodule(IConfigBase interfaceSubmodule, IConfigBase virtualPnDevice,
			int virtualModulePositionNumber, int positionNumber, int addressMappingNumber, 
			IoType ioType, int inByteLength, int outByteLength, PnAddressMappingUnit unit,
			bool isReverseDirectionVirtualSubmodule, IConfigObjectTypeInfo virtualPnSubmoduleType,
			int communicationType, string transferAreaName, int pnIoRouterTransferModuleRoutingTime)
		{ 
			if (virtualPnSubmoduleType == null)
			{
				throw new ArgumentNullException("virtualPnSubmoduleType");
			}

			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException("interfaceSubmodule");
			}

			if (virtualPnSubmoduleType.Name == @"IDevice\MDD_Virtual_PnSubmodule_1.0") 
			{
				virtualPnSubmoduleType = interfaceSubmodule.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(@"IDevice\MDD_Virtual_PnIsochronSubmodule_1.0", new DlcVersion());
			}

			// Same type substitution and extension as the overload without a module position
			// number.
			IConfigBase ret = base.CreateVirtualPnSubmodule(interfaceSubmodule, 
				virtualPnDevice, virtualModulePositionNumber, positionNumber, addressMappingNumber,
				ioType, inByteLength, outByteLength, unit,
				isReverseDirectionVirtualSubmodule, virtualPnSubmoduleType,
				communicationType, transferAreaName, pnIoRouterTransferModuleRoutingTime);

			AddNetworkExtensionDlcForIsochronousIDevices(interfaceSubmodule, ret);
			return ret;
		}

		/// <summary>
		/// Check Consistency: Check for at least one virtual submodule of isochron mode. If there is
		/// none for an isochron idevice, flag a warning.
		/// </summary>
		/// <param name="methodData">Method arguments</param>
		protected override void MethodCheckConsistency(IMethodData methodData)
		{
			// The base check runs first, even for null method data, so its results are logged
			// before this check adds its own.
			base.MethodCheckConsistency(methodData);

			if (methodData == null)
			{
				return;
			}

			IConfigBase cfgSm = methodData.ConfigObject;

			if (cfgSm != null)
			{
				// The consistency check is called on a child object, so the interface submodule to
				// inspect is its parent.
				IConfigBase interfaceSubmodule = cfgSm.LinkAccess.ParentObject;

				if (interfaceSubmodule != null &&
					IsochronModeUtility.IsInterfaceSubmoduleIsochronModeEnabled(interfaceSubmodule))
				{
                    // For isochronous idevices an io system must exist.
                    this.EnsureIOSystemExists(interfaceSubmodule);

					IConfigObjectCollection virtualSubModules = IsochronModeUtility.GetVirtualSubmodules(interfaceSubmodule);

					// An empty or null submodule collection produces no warning; the check only
					// fires when submodules exist and none of them is isochronous.
					if (virtualSubModules != null && virtualSubModules.Count > 0)
					{
						bool hasIsochronousVirtualSM = false;

						// check for at least one virtual submodule with isochron mode
						foreach (IConfigObject virtualSubModule in virtualSubModules)
						{
							if (IsochronModeUtility.IsVirtualSubmoduleIsochronModeEnabled(virtualSubModule))
							{
								hasIsochronousVirtualSM = true;
								break;
							}
						}

						if (!hasIsochronousVirtualSM)
						{
							// The cast assumes the multicast "CheckConsistency" call always
							// supplies check-consistency method data.
							ICheckConsistencyMethodData methodDataCC = (ICheckConsistencyMethodData)methodData;
							methodDataCC.Log(interfaceSubmodule, "DomainManagementFeedback",
								"CC_ISOCHRONOUS_SUBMODUL_NOT_EXISTS_AT_ISOCHRONOUS_IDEVICE", 
								new MessageCellParameters((ILocationNavigator)null, new object[] { Utility.GetNameWithContainer(interfaceSubmodule) }), "PnIsochron");
							// The problem is reported as a warning, not an error, on the interface
							// submodule.
							methodDataCC.SetReturnCode(interfaceSubmodule, ActionReturnCode.Warning);
						}
					}
				}
			}
		}

        /// <summary>
        /// Ensures the io system exists, otherwise creates one
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        private void EnsureIOSystemExists(IConfigBase interfaceSubmodule)
        {
            // Creates an I/O system on the I/O controller only when the interface submodule has
            // none, so repeated checks create at most one.
            if (interfaceSubmodule.GetIOSystemFromIOContollerInterfaceSubmodule() == null)
            {
                PnObjectUtilities.CreateIOSystem(interfaceSubmodule.GetIOController());
            }
        }

        /// <summary>
        /// Overrides the parent implementation to create the opposite isochron sub module.
        /// </summary>
        /// <param name="interfaceSubmodule">The Interface Submodule</param>
        /// <param name="remoteIDevice">The remote Device</param>        
        /// <param name="localVirtualSubModule">The local Virtual Submodule</param>
        /// <returns>Reference to the created block.</returns>
        protected override IConfigBase CreateOppositeVirtualSubmodule(IConfigBase interfaceSubmodule, 
			IConfigBase remoteIDevice, IConfigBase localVirtualSubModule)
        {
            if (localVirtualSubModule == null)
            {
                return null;
            }

            // The clock sync mode is copied only after the base has created the opposite
            // submodule; if it returns null, null is passed on.
            IConfigBase oppositeSubModule = base.CreateOppositeVirtualSubmodule(interfaceSubmodule, remoteIDevice, localVirtualSubModule);

            if (oppositeSubModule == null)
            {
                return null;
            }

            // A local submodule without a ClockSyncMode attribute reads as false, so the opposite
            // submodule is then set to false.
            bool clcSync = localVirtualSubModule.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", new AttributeAccessCode(), false);
            oppositeSubModule.AttributeAccess.SetAnyAttribute<bool>("ClockSyncMode", clcSync);
            return oppositeSubModule;
        }

        /// <summary>
        /// Overrides the parent implementation to create the opposite isochron sub module.
        /// </summary>
        /// <param name="interfaceSubmodule">The Interface Submodule</param>
        /// <param name="remoteIDevice">The remote Device</param>        
        /// <param name="newVirtualModulePositionNumber">The position number of the parent virtual pn module to create</param>
        /// <param name="localVirtualSubModule">The local Virtual Submodule</param>
        /// <returns>Reference to the created block.</returns>
        protected override IConfigBase CreateOppositeVirtualSubmodule(IConfigBase interfaceSubmodule, 
			IConfigBase remoteIDevice, int newVirtualModulePositionNumber, IConfigBase localVirtualSubModule)
        {
            if (localVirtualSubModule == null)
            {
                return null;
            }

            // Like the overload above, a null base result is passed on.
            IConfigBase oppositeSubModule = base.CreateOppositeVirtualSubmodule(interfaceSubmodule, 
				remoteIDevice, newVirtualModulePositionNumber, localVirtualSubModule);

            if (oppositeSubModule == null)
            {
                return null;
            }

            bool clcSync = localVirtualSubModule.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", new AttributeAccessCode(), false);
            oppositeSubModule.AttributeAccess.SetAnyAttribute<bool>("ClockSyncMode", clcSync);
            return oppositeSubModule;
        }

		/// <summary>
		/// Add NetzwerkExtension DLC if a child PN/IO device supports isochronous I/O
		/// </summary>
		/// <param name="interfaceSubmodule">Parent configuaration object</param>
		/// <param name="virtualSubmodule">Virtual sub module</param>
		private static void AddNetworkExtensionDlcForIsochronousIDevices(IConfigBase interfaceSubmodule, IConfigBase virtualSubmodule)
		{
			// All three conditions must hold: the feature switch, a created submodule, and the
			// interface submodule reporting integrated isochronous I-Device support. Otherwise the
			// submodule gets no extension attribute.
			if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-IsochronIdevice-For-Tigerlake-Controllers") 
				&& (virtualSubmodule != null)
				&& interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoIntegratedIsochronIDeviceSupported", new AttributeAccessCode(), false)) 
			{
				CoreAttributeAccess.AddAttribute<string> (virtualSubmodule.CoreObject, "NetworksBLExtensionDlc", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "Siemens.Welrator.HwConfiguration.PNFunctions._Ext.IntegretadIDeviceVirtualSubmoduleBLExtension", true);
			}
		}
	}
}
