/*
 * Implements ICommandTarget as a holder for a PnDxTableServiceCollection that the caller sets, and
 * answers every command query with fixed values: it claims no command, executes without acting,
 * offers no undo and gives default descriptions.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
	public class PnDxServiceCommandTarget : ICommandTarget
	{
		private PnDxTableServiceCollection m_TableServiceCollection;


		public PnDxTableServiceCollection GetContextCollection()
		{
			return m_TableServiceCollection;
		}

		public void SetContextCollection(PnDxTableServiceCollection contextCollection)
		{
			// Null is rejected, so once this call succeeds GetContextCollection returns a non-null
			// collection; before any call it returns null.
			m_TableServiceCollection = contextCollection ?? throw new ArgumentNullException("contextCollection");
		}

		public string CreateMacro(ICommand command)
		{
			return null;
		}

		public CommandResult Execute(ICommand command)
		{
			// Reports Executed for any command without reading the command or the stored
			// collection.
			return new CommandResult(CommandReturnCodes.Executed, null);
		}

		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			simpleDescription = "default";
			detailedDescription = "default";
			tooltipText = "default";
		}

		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.UndoNotSupported;
		}

		public bool IsResponsible(ICommand command)
		{
			return false;
		}

		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			return false;
		}

	}
}
