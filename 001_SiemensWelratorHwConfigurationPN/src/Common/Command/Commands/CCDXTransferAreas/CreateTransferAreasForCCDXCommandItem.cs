/*
 * Carries out one creation of a paired CCDX transfer area between a sender and a receiver
 * interface submodule. Execution first checks the requested length against each side's multicast
 * output limit. It then makes sure a DDX connection exists between the two devices, creating one
 * if it is missing. Next it builds the sender submodule, then the receiver submodule under the
 * name the sender actually got, then a link between them. A failure after the sender half is built
 * deletes what was already built. On success the matching transfer area is looked up on the sender
 * interface and exposed through TransferArea.
 */
using System;
using System.IO;
using System.Linq;
using Automation.Basis.Localizer;
using Siemens.Automation.CommonServices.Localizer;
using Siemens.Automation.Localizer;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.Interface.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas.MacroSupport;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas
{
	internal class CreateTransferAreasForCCDXCommandItem : BaseCommandItem, ICreateTransferAreasForCCDXCommandItem, IBaseCommandItem
	{
		private readonly IConfigBase m_SenderInterfaceSubModule;

		private readonly IConfigBase m_ReceiverInterfaceSubModule;

		private readonly string m_Name;

		/// <summary>
		/// Used when no length is passed to the constructor, so the two shorter constructors create
		/// areas of length 1.
		/// </summary>
		private readonly int m_Length = 1;

		/// <summary>
		/// Fallback for an interface that carries no PnMulticastMaxOutputLength attribute.
		/// </summary>
		private const int m_PnMulticastMaxOutputLengthDefaultValue = 768;

		protected override ICommandMacroItemSupport MacroSupport { get; }

		public ICcdxTransferAreaDTO TransferArea { get; private set; }

		private ICcdxTransferAreaUtility CcdxTransferAreaUtility { get; set; }

		public CreateTransferAreasForCCDXCommandItem(IBaseCommand baseCommand, ICcdxTransferAreaUtility transferAreaUtility, IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule)
			: base(baseCommand)
		{
			CcdxTransferAreaUtility = transferAreaUtility ?? throw new ArgumentNullException("transferAreaUtility");
			m_SenderInterfaceSubModule = senderInterfaceSubModule ?? throw new ArgumentNullException("senderInterfaceSubModule");
			m_ReceiverInterfaceSubModule = receiverInterfaceSubModule ?? throw new ArgumentNullException("receiverInterfaceSubModule");
			MacroSupport = new CreateTransferAreasForCCDXCommandItemMacroSupport();
		}

		public CreateTransferAreasForCCDXCommandItem(IBaseCommand baseCommand, ICcdxTransferAreaUtility transferAreaUtility, IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule, string name)
			: this(baseCommand, transferAreaUtility, senderInterfaceSubModule, receiverInterfaceSubModule)
		{
			m_Name = name;
		}

		public CreateTransferAreasForCCDXCommandItem(IBaseCommand baseCommand, ICcdxTransferAreaUtility transferAreaUtility, IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule, string name, int length)
			: this(baseCommand, transferAreaUtility, senderInterfaceSubModule, receiverInterfaceSubModule, name)
		{
			m_Length = length;
		}

		public override void CreateMacro(int index, StreamWriter streamWriter)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", "index must be greater than 0");
			}
			if (streamWriter == null)
			{
				throw new ArgumentNullException("streamWriter");
			}
			MacroSupport.CreateMacro(index, streamWriter);
		}

		/// <summary>
		/// The length must be strictly below the limit on both sides, and the smaller of two
		/// differing limits decides. With neither attribute set the limit is 768 on each side, so
		/// length 767 passes and 768 returns OperationInvalid.
		/// </summary>
		public override CommonCommandResult CanExecuteInternal()
		{
			int anyAttribute = m_SenderInterfaceSubModule.AttributeAccess.GetAnyAttribute("PnMulticastMaxOutputLength", new AttributeAccessCode(), m_PnMulticastMaxOutputLengthDefaultValue);
			int anyAttribute2 = m_ReceiverInterfaceSubModule.AttributeAccess.GetAnyAttribute("PnMulticastMaxOutputLength", new AttributeAccessCode(), m_PnMulticastMaxOutputLengthDefaultValue);
			if (m_Length >= anyAttribute || m_Length >= anyAttribute2)
			{
				return CommonCommandResult.OperationInvalid;
			}
			return CommonCommandResult.OK;
		}

		public override CommonCommandResult ExecuteInternal()
		{
			// A length at or above either limit ends execution before any connection or submodule
			// is created.
			if (CanExecuteInternal() != CommonCommandResult.OK)
			{
				return CommonCommandResult.OperationInvalid;
			}
			// A connection is created only when the check reports none. A null result from that
			// creation means there is no connection, and execution stops before any submodule is
			// built.
			if (!CcdxTransferAreaUtility.CheckDDXConnection(m_SenderInterfaceSubModule.CoreObject, m_ReceiverInterfaceSubModule.CoreObject) && CcdxTransferAreaUtility.CreateDDXConnection(m_SenderInterfaceSubModule, m_ReceiverInterfaceSubModule) == null)
			{
				return CommonCommandResult.OperationInvalid;
			}
			// Looks only on the sender's virtual device for an area already named m_Name.
			bool transferAreaExists = CheckTransferAreaExistWithName(Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.PnDxUtility.GetVirtualDeviceSender(m_SenderInterfaceSubModule.CoreObject));
			string transferAreaName = m_Name;
			// If the name clashes but the proposal flag is not set, the requested name is kept and
			// passed on unchanged.
			if (transferAreaExists && ((ICreateTransferAreasForCCDXCommand)base.Command).TreatNameAsProposal)
			{
				transferAreaName = null;
			}
			return AddNewAddressMapItem(m_SenderInterfaceSubModule, m_ReceiverInterfaceSubModule, transferAreaName, m_Length);
		}

		private CommonCommandResult AddNewAddressMapItem(IConfigBase senderInterface, IConfigBase receiverInterface, string transferAreaName, int length)
		{
			IConfigBase senderVirtualSubmodule = null;
			IConfigBase receiverVirtualSubmodule = null;
			// The sender is built first with a null partner; the receiver is built afterwards
			// against it.
			if (!Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas.CcdxTransferAreaUtility.CreateTransferAreaModules(senderInterface, AttributeValues.IoType.Sender, receiverInterface, out senderVirtualSubmodule, null, transferAreaName, length))
			{
				return CommonCommandResult.OperationInvalid;
			}
			// The name is read back from the created module because it may differ from the
			// requested one, for example when null was passed. The receiver side takes this name
			// so both halves match.
			string createdTransferAreaName = AttributeUtilities.GetName(senderVirtualSubmodule.CoreObject);
			if (!Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas.CcdxTransferAreaUtility.CreateTransferAreaModules(receiverInterface, AttributeValues.IoType.Receiver, senderInterface, out receiverVirtualSubmodule, senderVirtualSubmodule, createdTransferAreaName, length))
			{
				// Undoes the sender half so no orphan sender area remains.
				CcdxTransferAreaUtility.Helper.DeleteVirtualSubmodule(senderVirtualSubmodule.CoreObject);
				return CommonCommandResult.OperationInvalid;
			}
			if (!Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.PnDxUtility.CreateVirtualSubmoduleLink(senderVirtualSubmodule, receiverVirtualSubmodule))
			{
				CcdxTransferAreaUtility.Helper.DeleteVirtualSubmodule(senderVirtualSubmodule.CoreObject);
				CcdxTransferAreaUtility.Helper.DeleteVirtualSubmodule(receiverVirtualSubmodule.CoreObject);
				return CommonCommandResult.OperationInvalid;
			}
			// The helper returns the IO type as an integer, which is cast here to the
			// transfer-area enum for the comparison below.
			DxDevice.Constants.TransferAreaIoType ioType = (DxDevice.Constants.TransferAreaIoType)CcdxTransferAreaUtility.Helper.GetAddressIoType(senderVirtualSubmodule.CoreObject);
			int? startAddress = CcdxTransferAreaUtility.Helper.GetAddressObject(senderVirtualSubmodule.CoreObject)?.GetStartAddress();
			if (!startAddress.HasValue)
			{
				// Without a start address the created area cannot be found again; both new
				// submodules are removed and failure is reported.
				CcdxTransferAreaUtility.Helper.DeleteVirtualSubmodule(senderVirtualSubmodule.CoreObject);
				CcdxTransferAreaUtility.Helper.DeleteVirtualSubmodule(receiverVirtualSubmodule.CoreObject);
				return CommonCommandResult.OperationInvalid;
			}
			// Name, IO type and output start address together pick the new area out of all areas
			// on the sender interface. If none matches, TransferArea stays null while OK is still
			// returned.
			TransferArea = CcdxTransferAreaUtility.GetTransferAreas(senderInterface).FirstOrDefault((ICcdxTransferAreaDTO v) => v.Name == createdTransferAreaName && v.IoType == ioType && v.OutputAddressParameters.StartAddress == startAddress);
			return CommonCommandResult.OK;
		}

		/// <summary>
		/// A null virtual device means there are no areas to compare. A null m_Name never matches,
		/// because string Equals with a null argument is false.
		/// </summary>
		private bool CheckTransferAreaExistWithName(ICoreObject virtualDevice)
		{
			if (virtualDevice != null)
			{
				foreach (ICoreObject transferAreaObject in NavigationUtilities.GetTransferAreasOfVirtualDevices(virtualDevice))
				{
					if (transferAreaObject.GetAttributeSet(typeof(ICoreAttributes)) is ICoreAttributes coreAttributes && coreAttributes.Name.Equals(m_Name))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
