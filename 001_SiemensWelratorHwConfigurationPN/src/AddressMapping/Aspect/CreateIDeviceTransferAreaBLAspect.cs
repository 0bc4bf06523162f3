using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect.ReturnObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect
{
	/// <summary>
	/// The createIDeviceTransferArea aspect creates a PnSubmodule below the VirtualIDevice LocalSlave and below the VirtualIDevice Distributed.
	/// PositionNumber and PnAddressMappingNumber are computed automatically.
	/// </summary>
	internal class CreateIDeviceTransferAreaBLAspect : ICreateIDeviceTransferAreaBLAspect, IBLAspect
	{
		private readonly IIDeviceTransferAreaBLAspectContainer s_transferAreaBLAspectContainer;
		private readonly IConfigBase s_IDeviceInterfaceSubmodule;

		/// <summary>
		/// Read on every access, so a changed attribute takes effect on the next call; with no
		/// interface submodule it is false.
		/// </summary>
		private bool isIDeviceModus3
		{
			get
			{
				if (s_IDeviceInterfaceSubmodule != null)
				{
					var attributeAccessCode = new AttributeAccessCode();
					return s_IDeviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceModus3", attributeAccessCode, false);
				}
				return false;
			}
		}
		
		/// <summary>
		/// Creates a new „CreateIDeviceTransferAreaAspect“ instance.
		/// </summary>
		/// <param name="interfaceSubmodule">The interface submodule.</param>
		/// <param name="transferAreaBLAspectContainer">The transfer area aspect container.</param>
		public CreateIDeviceTransferAreaBLAspect(ICoreObject interfaceSubmodule, IIDeviceTransferAreaBLAspectContainer transferAreaBLAspectContainer)
		{
			s_transferAreaBLAspectContainer = transferAreaBLAspectContainer;
			s_IDeviceInterfaceSubmodule = interfaceSubmodule.GetConfigObject();
		}

		/// <summary>
		/// Creates a new IDevice transfer area.
		/// </summary>
		/// <param name="ioType">Type of the io.</param>
		/// <param name="configObjectTypeInfo">The config object type information.</param>
		/// <param name="communicationType">Type of the communication.</param>
		/// <param name="inByteLength">Length of the in byte.</param>
		/// <param name="outByteLength">Length of the out byte.</param>
		/// <param name="transferAreaName">Name of the transfer area. Provide null to not wish to define a TransferAreaName.</param>
		/// <param name="addressMappingNumber">The address mapping number.</param>
		/// <param name="positionNumber">The position number. Pass 0 to get an automatically computed PositionNumber.</param>
		/// <param name="requiredVirtualModulePositionNumber">The required virtual module position number. Pass -1 to get the VirtualModule with lower PositionNumber.</param>
		/// <param name="virtualModulePositionNumber">The virtual module position number.</param>
		/// <param name="virtualSubmodulePositionNumber">The virtual submodule position number.</param>
		/// <returns>
		///   An IIDeviceTransferAreaReturnObject containing all relevant data for the created PnSubmodules and virtual modules.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">configObjectTypeInfo</exception>
		public IIDeviceTransferAreaReturnObject CreateTransferArea(IoType ioType, IConfigObjectTypeInfo configObjectTypeInfo, int communicationType, out int virtualModulePositionNumber, out int virtualSubmodulePositionNumber, int inByteLength = -1, int outByteLength = -1, string transferAreaName = null, int addressMappingNumber = 0, int positionNumber = 0, int requiredVirtualModulePositionNumber = -1)
		{
			if (configObjectTypeInfo == null)
			{
				throw new ArgumentNullException("configObjectTypeInfo");
			}
			// Init parameters
			virtualModulePositionNumber = -1;
			virtualSubmodulePositionNumber = -1;
			// A negative length means "not given": the default is 1 byte for each direction
			// contained in ioType and 0 otherwise, e.g. Input alone gives in 1 and out 0.
			if (inByteLength < 0)
			{
				inByteLength = ((ioType & IoType.Input) != 0) ? 1 : 0;
			}
			if (outByteLength < 0)
			{
				outByteLength = ((ioType & IoType.Output) != 0) ? 1 : 0;
			}
			// Null becomes empty so the name passed to creation and the returned object are never
			// null.
			if (transferAreaName == null)
			{
				transferAreaName = string.Empty;
			}

			// Check can create IDeviceTransferArea?
			bool canCreateIDeviceTransferArea =
				IDeviceUtility.CanNewAddressMappingBeCreated(s_IDeviceInterfaceSubmodule);
			// Refusals return an empty object with no submodule, name null and all numbers 0
			// instead of throwing.
			if (canCreateIDeviceTransferArea == false)
			{
				return GetNewEmptyTransferAreaReturnObject();
			}

			/* IForwardingType itf can only forward in one direction.
			 * Hence, create virtual IDevice LocalSlave (input) and
			 * virtual IDevice Distributed (output) */
			IoType counterIOType = IDeviceUtility.InvertIOType(ioType);

			// Calculate PositionNumber
			bool positionNumberIsSetByUser = false;
			// Zero means the numbers are computed here; a caller-given position keeps the caller's
			// addressMappingNumber unchanged.
			if (positionNumber == 0)
			{
				var useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(s_IDeviceInterfaceSubmodule);
				// Only in subslot mode with a requested module are the numbers counted inside that
				// module's submodules, each starting from 1.
				if (useSubslot && (requiredVirtualModulePositionNumber > 0))
				{
					var requestedVirtualModule =
						s_transferAreaBLAspectContainer.IDeviceTransferAreaCreationUtilsBLAspect.GetVirtualModule(s_IDeviceInterfaceSubmodule, true, requiredVirtualModulePositionNumber);
					var virtualPnSubmodulesForVirtualModule =
						s_transferAreaBLAspectContainer.IDeviceTransferAreaCreationUtilsBLAspect.GetAllVirtualSubmodulesOfVirtualModule(
							requestedVirtualModule);
					positionNumber = s_transferAreaBLAspectContainer.IDeviceTransferAreaCreationUtilsBLAspect.GetNextFreeNumber(
						virtualPnSubmodulesForVirtualModule, "PositionNumber");
					addressMappingNumber = s_transferAreaBLAspectContainer.IDeviceTransferAreaCreationUtilsBLAspect.GetNextFreeNumber(
						virtualPnSubmodulesForVirtualModule, "PnAddressMappingNumber");
				}
				else
				{
					// Otherwise position and mapping number are searched separately over all
					// virtual submodules, so the two may differ.
					positionNumber = s_transferAreaBLAspectContainer.IDeviceTransferAreaCreationUtilsBLAspect.GetNextFreeNumberForVirtualSubmodule(
						s_IDeviceInterfaceSubmodule, "PositionNumber", isIDeviceModus3);
					addressMappingNumber = s_transferAreaBLAspectContainer.IDeviceTransferAreaCreationUtilsBLAspect.GetNextFreeNumberForVirtualSubmodule(
						s_IDeviceInterfaceSubmodule, "PnAddressMappingNumber", isIDeviceModus3);
				}
			}
			else
			{
				positionNumberIsSetByUser = true;
			}

			// Check of communication type is valid
			var isCommunicationTypeValid =
				s_transferAreaBLAspectContainer.IDeviceTransferAreaCreationUtilsBLAspect.IsValidCommunicationType(
					s_IDeviceInterfaceSubmodule, communicationType);
			// This check comes after the numbers are computed but before anything is created, so
			// an invalid type leaves the configuration untouched.
			if (isCommunicationTypeValid == false)
			{
				return GetNewEmptyTransferAreaReturnObject();
			}
			
			// When the LocalSlave side exists, its parent module position is reported first;
			// Distributed is used only when that is still -1.
			IConfigBase iDeviceLocalSlave = NavigationUtilities.GetVirtualIDevice(s_IDeviceInterfaceSubmodule, true);
			IConfigObject localSlave = null;
			if (iDeviceLocalSlave != null)
			{
				// Create PnSubmodule below LocalSlave
				localSlave =
					(IConfigObject)(s_transferAreaBLAspectContainer.IDeviceVirutalPnSubmoduleUtilsBLAspect.CreateVirtualPnSubmodule(
						s_IDeviceInterfaceSubmodule,
						iDeviceLocalSlave,
					requiredVirtualModulePositionNumber,
					positionNumber,
					addressMappingNumber,
					ioType,
					inByteLength,
					outByteLength,
					PnAddressMappingUnit.BYTE,
					positionNumberIsSetByUser,
					configObjectTypeInfo,
					communicationType,
					transferAreaName,
					72,
					isIDeviceModus3));

				// Get parent virtual module if IDevice is not inside a virtual module all the time
				virtualModulePositionNumber = localSlave.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
			}

			// The Distributed side gets the inverted IO type and swapped lengths, so its input
			// mirrors the LocalSlave output and the reverse.
			IConfigBase iDeviceDistributed = NavigationUtilities.GetVirtualIDevice(s_IDeviceInterfaceSubmodule,
				false);
			IConfigObject distribted=null;
			if (iDeviceDistributed != null)
			{
				// Create PnSubmodule below Distributed
				distribted =
					(IConfigObject)(s_transferAreaBLAspectContainer.IDeviceVirutalPnSubmoduleUtilsBLAspect.CreateVirtualPnSubmodule(
						s_IDeviceInterfaceSubmodule,
						iDeviceDistributed,
						requiredVirtualModulePositionNumber,
						positionNumber,
						addressMappingNumber,
						counterIOType,
						outByteLength,
						inByteLength, // reversed direction, that's why output is input and input is output
						PnAddressMappingUnit.BYTE,
						positionNumberIsSetByUser,
						configObjectTypeInfo,
						communicationType,
						transferAreaName,
						72,
						isIDeviceModus3));

				// Get parent virtual module of distributed if no position number was found yet
				if (virtualModulePositionNumber == -1)
				{
					virtualModulePositionNumber = distribted.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
				}
			}
			
			// The assignment is initialised only when a LocalSlave submodule was created.
			if (localSlave != null)
			{
				SharedIDeviceService.InitializeAssignment(localSlave.ConfigObject.CoreObject);
			}
			
			// The returned submodule is the LocalSlave one; a submodule created only below
			// Distributed is not returned.
			return new IDeviceTransferAreaReturnObject(localSlave != null ? localSlave.CoreObject : null, transferAreaName, addressMappingNumber, positionNumber,
				virtualModulePositionNumber);
		}

		private IIDeviceTransferAreaReturnObject GetNewEmptyTransferAreaReturnObject()
		{
			return new IDeviceTransferAreaReturnObject(null, null, 0, 0, 0);
		}
	}
}
