/*
 * Deletes one CCDX transfer area described by a DTO, working from the given CPU. It lazily finds
 * the CPU's IRT-capable interface submodule, then searches that interface's sender or receiver
 * virtual devices for the virtual submodule matching the DTO. Both lookups are cached once found,
 * and both must succeed before execution. A sender area is removed together with all its linked
 * receiver submodules. A receiver area removes its sender partner only when that partner has no
 * other receiver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Automation.Basis.Localizer;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.Interface.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas.MacroSupport;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas
{
	internal class DeleteTransferAreasForCCDXCommandItem : BaseCommandItem, IDeleteTransferAreasForCCDXCommandItem, IBaseCommandItem
	{
		private readonly ICcdxTransferAreaDTO m_TransferArea;

		private readonly ICoreObject m_Cpu;

		private ICoreObject m_VirtualSubModule;

		private ICoreObject m_InterfaceSubModule;

		private ICommandMacroItemSupport m_MacroSupport;

		private ICcdxTransferAreaUtility m_TransferAreaUtility;

		private IPnDxUtilityHelper m_pnDxUtilityHelper;

		protected override ICommandMacroItemSupport MacroSupport => m_MacroSupport ?? (m_MacroSupport = new DeleteTransferAreasForCCDXCommandItemMacroSupport());

		private ICoreObject InterfaceSubModule
		{
			get
			{
				ICoreObject result;
				// A null result is not cached, so the lookup runs again on the next access.
				if ((result = m_InterfaceSubModule) == null)
				{
					result = (m_InterfaceSubModule = m_TransferAreaUtility.GetIrtCapableInterfaceSubModuleOfDevice(m_Cpu)?.CoreObject);
				}
				return result;
			}
		}

		private ICoreObject VirtualSubModule
		{
			get
			{
				if (m_VirtualSubModule == null)
				{
					foreach (ICoreObject item in GetVirtualDevices())
					{
						ICoreObject matchingSubModule = m_pnDxUtilityHelper.GetVirtualSubmodulesOfVirtualDevice(item, false).FirstOrDefault(delegate(ICoreObject vsm)
						{
							// A match requires all four: the submodule's target name equals
							// ControllerTargetName, its own name equals Name, its address IO type
							// equals IoType, and its start address equals StartAddress. A
							// submodule without an address object yields a null start address and
							// never matches.
							if (m_TransferArea.ControllerTargetName == Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetName(vsm.GetTarget()) && m_TransferArea.Name == Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetName(vsm) && (int)m_TransferArea.IoType == m_TransferAreaUtility.Helper.GetAddressIoType(vsm))
							{
								int startAddress = StartAddress;
								int? startAddress2 = m_TransferAreaUtility.Helper.GetAddressObject(vsm)?.GetStartAddress();
								return startAddress == startAddress2;
							}
							return false;
						});
						if (matchingSubModule != null)
						{
							// The first matching submodule across the devices is cached. When none
							// matches, the field stays null and the search repeats on every
							// access.
							return m_VirtualSubModule = matchingSubModule;
						}
					}
				}
				return m_VirtualSubModule;
			}
		}

		/// <summary>
		/// Sender areas are matched on their output start address, all other IO types on their
		/// input start address.
		/// </summary>
		private int StartAddress
		{
			get
			{
				if (m_TransferArea.IoType != DxDevice.Constants.TransferAreaIoType.Sender)
				{
					return m_TransferArea.InputAddressParameters.StartAddress;
				}
				return m_TransferArea.OutputAddressParameters.StartAddress;
			}
		}

		public DeleteTransferAreasForCCDXCommandItem(DeleteTransferAreasForCCDXCommand baseCommand, ICcdxTransferAreaUtility transferAreaUtility, ICcdxTransferAreaDTO transferArea, ICoreObject cpu, IPnDxUtilityHelper pnDxUtilityHelper)
			: base(baseCommand)
		{
			m_TransferAreaUtility = transferAreaUtility ?? throw new ArgumentNullException("transferAreaUtility");
			m_TransferArea = transferArea ?? throw new ArgumentNullException("transferArea");
			m_Cpu = cpu ?? throw new ArgumentNullException("cpu");
			m_pnDxUtilityHelper = pnDxUtilityHelper ?? throw new ArgumentNullException("pnDxUtilityHelper");
		}

		public override CommonCommandResult CanExecuteInternal()
		{
			// Both lookups run here, so execution later uses the cached objects.
			if (InterfaceSubModule == null || VirtualSubModule == null)
			{
				return CommonCommandResult.OperationInvalid;
			}
			return CommonCommandResult.OK;
		}

		public override CommonCommandResult ExecuteInternal()
		{
			if (CanExecuteInternal() != CommonCommandResult.OK)
			{
				return CommonCommandResult.OperationInvalid;
			}
			switch (m_TransferArea.IoType)
			{
			case DxDevice.Constants.TransferAreaIoType.Receiver:
				DeleteTransferAreaFromReceiverSide();
				return CommonCommandResult.OK;
			case DxDevice.Constants.TransferAreaIoType.Sender:
				DeleteTransferAreaFromSenderSide();
				return CommonCommandResult.OK;
			// Any IoType other than Sender or Receiver deletes nothing.
			default:
				return CommonCommandResult.OperationInvalid;
			}
		}

		/// <summary>
		/// Only the device kind matching IoType is collected, so any other IoType gives an empty
		/// list and no submodule can match.
		/// </summary>
		private IEnumerable<ICoreObject> GetVirtualDevices()
		{
			List<ICoreObject> virtualDevices = new List<ICoreObject>();
			if (m_TransferArea.IoType == DxDevice.Constants.TransferAreaIoType.Sender)
			{
				ICoreObject virtualDeviceSender = m_pnDxUtilityHelper.GetVirtualDeviceSender(InterfaceSubModule);
				if (virtualDeviceSender != null)
				{
					virtualDevices.Add(virtualDeviceSender);
				}
			}
			if (m_TransferArea.IoType == DxDevice.Constants.TransferAreaIoType.Receiver)
			{
				IEnumerable<ICoreObject> virtualDeviceReceivers = m_pnDxUtilityHelper.GetVirtualDeviceReceivers(InterfaceSubModule);
				if (virtualDeviceReceivers != null && virtualDeviceReceivers.Count() > 0)
				{
					virtualDevices.AddRange(virtualDeviceReceivers);
				}
			}
			return virtualDevices;
		}

		private void DeleteTransferAreaFromSenderSide()
		{
			// Partners are read while the sender submodule still exists, and each linked receiver
			// submodule is deleted before the sender itself.
			using (ICoreObjectCollection coreObjectCollection = m_pnDxUtilityHelper.GetPartnersVirtualSubmoduleDDX(VirtualSubModule))
			{
				if (coreObjectCollection != null)
				{
					foreach (ICoreObject item in coreObjectCollection)
					{
						m_TransferAreaUtility.Helper.DeleteVirtualSubmodule(item);
					}
				}
			}
			// VirtualSubModule returns the cached object here rather than searching again.
			m_TransferAreaUtility.Helper.DeleteVirtualSubmodule(VirtualSubModule);
		}

		private void DeleteTransferAreaFromReceiverSide()
		{
			ICoreObject partnerVirtualSubmoduleDDx = m_pnDxUtilityHelper.GetPartnerVirtualSubmoduleDDx(VirtualSubModule);
			if (partnerVirtualSubmoduleDDx != null)
			{
				using (ICoreObjectCollection coreObjectCollection = m_pnDxUtilityHelper.GetPartnersVirtualSubmoduleDDX(partnerVirtualSubmoduleDDx))
				{
					// A count of exactly one means this receiver is the sender's only partner, so
					// the sender half goes with it. A sender still linked to other receivers is
					// left in place. The count is taken before this receiver is deleted.
					if (coreObjectCollection != null && coreObjectCollection.Count == 1)
					{
						m_TransferAreaUtility.Helper.DeleteVirtualSubmodule(partnerVirtualSubmoduleDDx);
					}
				}
			}
			m_TransferAreaUtility.Helper.DeleteVirtualSubmodule(VirtualSubModule);
		}
	}
}
