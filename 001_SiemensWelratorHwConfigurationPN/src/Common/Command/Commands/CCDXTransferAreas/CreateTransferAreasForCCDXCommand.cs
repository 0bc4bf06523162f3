/*
 * Collects CCDX transfer-area creation requests as command items and hands each one the shared
 * transfer-area utility. Callers have three ways in: give the IRT-capable interface submodules
 * directly, give two CPUs whose submodules are looked up through the utility, or give an existing
 * sender area plus a receiver CPU for a receiver-only item. Every Add method checks its arguments
 * for null, builds an item that keeps a reference to this command, appends it to Items and returns
 * it, so the caller can read the item's result later. Creation items built here read
 * TreatNameAsProposal back from this command when they execute, so it must be set before
 * execution.
 */
using System;
using Siemens.Automation.CommonServices.Localizer;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas
{
	internal sealed class CreateTransferAreasForCCDXCommand : TransferAreasForCCDXBaseCommand, ICreateTransferAreasForCCDXCommand, IBaseCommand
	{
		/// <summary>
		/// Each item gets this reference when it is constructed, so replacing it through the
		/// property affects only items added afterwards.
		/// </summary>
		private ICcdxTransferAreaUtility m_CcdxTransferAreaUtility;

		public ICcdxTransferAreaUtility CcdxTransferAreaUtility
		{
			get
			{
				return m_CcdxTransferAreaUtility;
			}
			set
			{
				m_CcdxTransferAreaUtility = value;
			}
		}

		/// <summary>
		/// Read by each creation item during execution. When it is set and the requested name
		/// already exists on the sender's virtual device, the item gives up the name and passes
		/// null in its place.
		/// </summary>
		public bool TreatNameAsProposal { get; set; }

		public override string CommandId => "Hwcn.CommonInterface.CreateTransferAreasForCCDX";

		public CreateTransferAreasForCCDXCommand(ICommonCommandParameter commonCommandPar)
			: base(commonCommandPar)
		{
			// Macro output of this command goes to the stream writer supplied in the command
			// parameter.
			base.MacroSupport = new CommandMacroSupport(commonCommandPar.StreamWriter);
			m_CcdxTransferAreaUtility = new CcdxTransferAreaUtility();
		}

		/// <summary>
		/// The name stays null and the length keeps the item's default of 1.
		/// </summary>
		public ICreateTransferAreasForCCDXCommandItem AddCreateTransferAreasForCCDXCommandItem(IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule)
		{
			if (senderInterfaceSubModule == null)
			{
				throw new ArgumentNullException("senderInterfaceSubModule");
			}
			if (receiverInterfaceSubModule == null)
			{
				throw new ArgumentNullException("receiverInterfaceSubModule");
			}
			ICreateTransferAreasForCCDXCommandItem createTransferAreasForCCDXCommandItem = new CreateTransferAreasForCCDXCommandItem(this, m_CcdxTransferAreaUtility, senderInterfaceSubModule, receiverInterfaceSubModule);
			Items.Add(createTransferAreasForCCDXCommandItem);
			return createTransferAreasForCCDXCommandItem;
		}

		public ICreateTransferAreasForCCDXCommandItem AddCreateTransferAreasForCCDXCommandItem(IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule, string name)
		{
			if (senderInterfaceSubModule == null)
			{
				throw new ArgumentNullException("senderInterfaceSubModule");
			}
			if (receiverInterfaceSubModule == null)
			{
				throw new ArgumentNullException("receiverInterfaceSubModule");
			}
			ICreateTransferAreasForCCDXCommandItem createTransferAreasForCCDXCommandItem = new CreateTransferAreasForCCDXCommandItem(this, m_CcdxTransferAreaUtility, senderInterfaceSubModule, receiverInterfaceSubModule, name);
			Items.Add(createTransferAreasForCCDXCommandItem);
			return createTransferAreasForCCDXCommandItem;
		}

		public ICreateTransferAreasForCCDXCommandItem AddCreateTransferAreasForCCDXCommandItem(IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule, string name, int length)
		{
			if (senderInterfaceSubModule == null)
			{
				throw new ArgumentNullException("senderInterfaceSubModule");
			}
			if (receiverInterfaceSubModule == null)
			{
				throw new ArgumentNullException("receiverInterfaceSubModule");
			}
			ICreateTransferAreasForCCDXCommandItem createTransferAreasForCCDXCommandItem = new CreateTransferAreasForCCDXCommandItem(this, m_CcdxTransferAreaUtility, senderInterfaceSubModule, receiverInterfaceSubModule, name, length);
			Items.Add(createTransferAreasForCCDXCommandItem);
			return createTransferAreasForCCDXCommandItem;
		}

		/// <summary>
		/// If the utility finds no IRT-capable interface submodule for a CPU and returns null, the
		/// delegated overload throws ArgumentNullException naming the interface-submodule parameter
		/// rather than the CPU.
		/// </summary>
		public ICreateTransferAreasForCCDXCommandItem AddCreateItem(string transferAreaName, ICoreObject senderCpu, ICoreObject receiverCpu, int length)
		{
			if (senderCpu == null)
			{
				throw new ArgumentNullException("senderCpu");
			}
			if (receiverCpu == null)
			{
				throw new ArgumentNullException("receiverCpu");
			}
			return AddCreateTransferAreasForCCDXCommandItem(m_CcdxTransferAreaUtility.GetIrtCapableInterfaceSubModuleOfDevice(senderCpu), m_CcdxTransferAreaUtility.GetIrtCapableInterfaceSubModuleOfDevice(receiverCpu), transferAreaName, length);
		}

		/// <summary>
		/// The sender side already exists, so this item receives the existing sender area DTO and
		/// only the receiver CPU.
		/// </summary>
		public ICreateTransferAreaReceiverSideOnlyForCCDXCommandItem AddCreateReceiverOnlyItem(ICcdxTransferAreaDTO senderTransferArea, ICoreObject receiverCpu)
		{
			if (senderTransferArea == null)
			{
				throw new ArgumentNullException("senderTransferArea");
			}
			if (receiverCpu == null)
			{
				throw new ArgumentNullException("receiverCpu");
			}
			ICreateTransferAreaReceiverSideOnlyForCCDXCommandItem createTransferAreaReceiverSideOnlyForCCDXCommandItem = new CreateTransferAreaReceiverSideOnlyForCCDXCommandItem(this, m_CcdxTransferAreaUtility, senderTransferArea, receiverCpu);
			Items.Add(createTransferAreaReceiverSideOnlyForCCDXCommandItem);
			return createTransferAreaReceiverSideOnlyForCCDXCommandItem;
		}
	}
}
