/*
 * Builds the receiver half of a direct data exchange transfer area whose sender half already
 * exists on another CPU. The sender CPU is found by the area's controller target name among the
 * CPUs whose interfaces share a subnet with the receiver CPU. On each CPU, the interface
 * synchronized with IRT is used, or else its first one. ExecuteInternal makes sure the two
 * interfaces are connected, finds the sender's virtual submodule by area name, creates the
 * receiver modules with the sender's output length, and links the two, deleting the receiver again
 * if linking fails.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas
{
	/// <summary>
	/// Creates, for a sender transfer area that already exists on another CPU, the receiver
	/// virtual submodule on the receiver CPU and links it to the sender, the same way the full
	/// create item makes its receiver side.
	/// </summary>
	internal class CreateTransferAreaReceiverSideOnlyForCCDXCommandItem : BaseCommandItem, ICreateTransferAreaReceiverSideOnlyForCCDXCommandItem
	{
		private readonly ICcdxTransferAreaUtility m_TransferAreaUtility;

		private readonly ICcdxTransferAreaDTO m_SenderTransferArea;

		private readonly ICoreObject m_ReceiverCpu;

		public CreateTransferAreaReceiverSideOnlyForCCDXCommandItem(IBaseCommand baseCommand, ICcdxTransferAreaUtility transferAreaUtility, ICcdxTransferAreaDTO senderTransferArea, ICoreObject receiverCpu)
			: base(baseCommand)
		{
			m_TransferAreaUtility = transferAreaUtility ?? throw new ArgumentNullException(nameof(transferAreaUtility));
			m_SenderTransferArea = senderTransferArea ?? throw new ArgumentNullException(nameof(senderTransferArea));
			m_ReceiverCpu = receiverCpu ?? throw new ArgumentNullException(nameof(receiverCpu));
		}

		/// <summary>The item is not recorded as macro text: its arguments are objects, not names.</summary>
		protected override ICommandMacroItemSupport MacroSupport => null;

		/// <summary>Only a sender area can get a receiver, and both CPUs need an IRT-capable interface.</summary>
		public override CommonCommandResult CanExecuteInternal()
		{
			// Receiver areas are refused, since only a sender area has a receiver counterpart to
			// create.
			if (m_SenderTransferArea.IoType != DxDevice.Constants.TransferAreaIoType.Sender)
			{
				return CommonCommandResult.OperationInvalid;
			}

			// Both properties are recomputed on every read, so this check searches subnets and
			// interfaces each time, and ExecuteInternal reads them again afterwards.
			if (SenderInterfaceSubModule == null || ReceiverInterfaceSubModule == null)
			{
				return CommonCommandResult.DeviceItemInvalid;
			}

			return CommonCommandResult.OK;
		}

		public override CommonCommandResult ExecuteInternal()
		{
			// Any failed precondition is folded into OperationInvalid here, whereas
			// CanExecuteInternal itself can also report DeviceItemInvalid.
			if (CanExecuteInternal() != CommonCommandResult.OK)
			{
				return CommonCommandResult.OperationInvalid;
			}

			IConfigBase senderInterface = SenderInterfaceSubModule;
			IConfigBase receiverInterface = ReceiverInterfaceSubModule;
			// A new connection is created only where CheckDDXConnection finds none. A null result
			// means the new-DX command produced no DX object.
			if (!m_TransferAreaUtility.CheckDDXConnection(senderInterface.CoreObject, receiverInterface.CoreObject) && m_TransferAreaUtility.CreateDDXConnection(senderInterface, receiverInterface) == null)
			{
				return CommonCommandResult.OperationInvalid;
			}

			IConfigBase senderVirtualSubmodule = FindSenderVirtualSubmodule(senderInterface);
			if (senderVirtualSubmodule == null)
			{
				return CommonCommandResult.OperationInvalid;
			}

			// Without output address parameters the receiver gets one byte. For example, a sender
			// area whose OutputAddressParameters.Length is 8 gives an 8-byte receiver submodule.
			int length = m_SenderTransferArea.OutputAddressParameters?.Length ?? 1;
			// On the receiver side, CreateTransferAreaModules looks for the partner device of the
			// sender submodule's device under the receiver interface, or creates one. The
			// senderInterface passed here is consulted only on a sender's side.
			if (!CcdxTransferAreaUtility.CreateTransferAreaModules(receiverInterface, AttributeValues.IoType.Receiver, senderInterface, out IConfigBase receiverVirtualSubmodule, senderVirtualSubmodule, m_SenderTransferArea.Name, length))
			{
				return CommonCommandResult.OperationInvalid;
			}

			if (!PnDxUtility.CreateVirtualSubmoduleLink(senderVirtualSubmodule, receiverVirtualSubmodule))
			{
				// No unlinked receiver is left behind.
				m_TransferAreaUtility.Helper.DeleteVirtualSubmodule(receiverVirtualSubmodule.CoreObject);
				return CommonCommandResult.OperationInvalid;
			}

			return CommonCommandResult.OK;
		}

		private IConfigBase SenderInterfaceSubModule
		{
			get
			{
				// This is null when the area's controller target name is empty, or when no CPU of
				// that name shares a subnet with the receiver CPU.
				ICoreObject senderCpu = m_TransferAreaUtility.GetSenderCpu(m_SenderTransferArea.ControllerTargetName, m_ReceiverCpu);
				return senderCpu == null ? null : m_TransferAreaUtility.GetIrtCapableInterfaceSubModuleOfDevice(senderCpu);
			}
		}

		private IConfigBase ReceiverInterfaceSubModule => m_TransferAreaUtility.GetIrtCapableInterfaceSubModuleOfDevice(m_ReceiverCpu);

		/// <summary>The sender's virtual submodule is the transfer area of the sender's virtual device that has the area's name.</summary>
		private IConfigBase FindSenderVirtualSubmodule(IConfigBase senderInterface)
		{
			// Only the one sender device that GetVirtualDeviceSender returns is searched. An area
			// of the same name under another sender device of the interface is not found.
			ICoreObject virtualDevice = PnDxUtility.GetVirtualDeviceSender(senderInterface.CoreObject);
			if (virtualDevice == null)
			{
				return null;
			}

			foreach (ICoreObject transferAreaObject in NavigationUtilities.GetTransferAreasOfVirtualDevices(virtualDevice))
			{
				// Names are compared with case-sensitive ordinal Equals, and the first match wins.
				if (transferAreaObject.GetAttributeSet(typeof(ICoreAttributes)) is ICoreAttributes coreAttributes && coreAttributes.Name.Equals(m_SenderTransferArea.Name))
				{
					return transferAreaObject.GetConfigObject();
				}
			}

			return null;
		}
	}
}
