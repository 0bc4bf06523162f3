/*
 * Collects deletion requests for CCDX transfer areas, one command item per area and CPU. The add
 * method resolves a DX utility helper from the CPU's working context. It passes that helper,
 * together with the shared transfer-area utility, into the item, which does the actual lookup and
 * deletion.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Localizer;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas
{
	internal sealed class DeleteTransferAreasForCCDXCommand : TransferAreasForCCDXBaseCommand, IDeleteTransferAreasForCCDXCommand, IBaseCommand
	{
		/// <summary>
		/// Each added item gets this reference, so setting the property affects later items only.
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

		public override string CommandId => "Hwcn.CommonInterface.DeleteTransferAreasForCCDX";

		public DeleteTransferAreasForCCDXCommand(ICommonCommandParameter commonCommandPar)
			: base(commonCommandPar)
		{
			base.MacroSupport = new CommandMacroSupport(commonCommandPar.StreamWriter);
			m_CcdxTransferAreaUtility = new CcdxTransferAreaUtility();
		}

		public IDeleteTransferAreasForCCDXCommandItem AddDeleteTransferAreasForCCDXCommandItem(ICcdxTransferAreaDTO transferArea, ICoreObject cpu)
		{
			if (transferArea == null)
			{
				throw new ArgumentNullException("transferArea");
			}
			if (cpu == null)
			{
				throw new ArgumentNullException("cpu");
			}
			// The helper comes from the resolver of the working context of the CPU's target, so
			// each item uses the helper belonging to its own CPU's context.
			IPnDxUtilityHelper pnDxUtilityHelper = ((IWorkingContextProvider)cpu.GetTarget()).WorkingContext.DlcResolver.Get<IPnDxUtilityHelper>();
			IDeleteTransferAreasForCCDXCommandItem deleteTransferAreasForCCDXCommandItem = new DeleteTransferAreasForCCDXCommandItem(this, m_CcdxTransferAreaUtility, transferArea, cpu, pnDxUtilityHelper);
			Items.Add(deleteTransferAreasForCCDXCommandItem);
			return deleteTransferAreasForCCDXCommandItem;
		}
	}
}
