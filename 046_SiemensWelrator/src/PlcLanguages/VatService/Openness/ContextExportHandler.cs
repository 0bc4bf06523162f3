using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness
{
	/// <summary>
	/// Command target for the context export of a table via Openness.
	/// If the table is consistent, the command is forwarded to the data exchange export handler.
	/// </summary>
	internal sealed class ContextExportHandler :
		Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase
		, ICommandTarget
	{
		/// <summary>Command ID this target is responsible for</summary>
		private const string c_CommandId = "DataExchange.ContextExportHandler";

		/// <summary>Provider of the engineering state</summary>
		private IEngineeringStateOpns m_StateOpns;

		#region CTOR

		/// <summary>
		/// Standard-CTOR:
		/// </summary>
		public ContextExportHandler()
		{
			// The default constructor uses the real engineering state; the other constructor lets
			// a different provider be supplied.
			m_StateOpns = new OpnsEngineeringState();
		}

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="stateOpns">provider of the engineering state</param>
		public ContextExportHandler(IEngineeringStateOpns stateOpns)
		{
			m_StateOpns = stateOpns;
		}
		#endregion

		#region ICommandTarget Members

		/// <summary>
		/// No macro is created for this command.
		/// </summary>
		/// <param name="command">command</param>
		/// <returns>empty string</returns>
		public string CreateMacro(ICommand command)
		{
			return string.Empty;
		}

		/// <summary>
		/// Exports the table given as the only command object.
		/// </summary>
		/// <param name="command">command</param>
		/// <returns>result of the export</returns>
		public CommandResult Execute(ICommand command)
		{
			// Starts as success so that, outside external application mode or during migration,
			// the command returns success without exporting anything.
			CommandResult result = new CommandResult(CommandReturnCodes.Success);
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			// Exactly one object is required; the loop below then just takes that single object.
			if (command.CommandObjects.Count != 1)
			{
				throw new VatServiceException("exactly one object expected!");
			}

			BrowsableVarTable browsableTable = null;
			IEngineeringState engineeringState;
			foreach (object commandObject in command.CommandObjects)
			{
				browsableTable = commandObject as BrowsableVarTable;
			}
			// Also thrown when the single object is not a BrowsableVarTable.
			if (browsableTable == null)
			{
				throw new VatServiceException("No coreobject available!");
			}

			engineeringState = m_StateOpns.GetEngineeringState(base.WorkingContext);
			// Only an external application export outside migration is checked for consistency and
			// forwarded.
			if (engineeringState.ExternalApplicationMode && !engineeringState.MigrationMode)
			{
				// An inconsistent table is reported as a failed result, not thrown, and is never
				// forwarded.
				if (!browsableTable.Table.IsConsistent)
				{
					result.Exception = new ExportException("Openness_Fbk_ExportingNotConsistentTable");
					result.ReturnCode = CommandReturnCodes.Failed;
					return result;
				}
				// The shared export handler is loaded and given the same command; the target is
				// set back to this handler afterwards so the command stays with this target.
				command.CommandTarget = base.WorkingContext.DlcManager.Load("Siemens.Automation.DataExchange.Export.ContextExportHandler", true) as ICommandTarget;
				try
				{
					result = command.CommandTarget.Execute(command);
				}
				finally
				{
					command.CommandTarget = this;
				}
			}
			return result;
		}

		/// <summary>
		/// No descriptions are provided for this command.
		/// </summary>
		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			simpleDescription = (MultiLanguageString)string.Empty;
			detailedDescription = (MultiLanguageString)string.Empty;
			tooltipText = (MultiLanguageString)string.Empty;
		}

		/// <summary>
		/// Undo behavior of the command.
		/// </summary>
		/// <param name="command">command</param>
		/// <returns>undo behavior</returns>
		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.None;
		}

		/// <summary>
		/// Checks whether this target handles the command.
		/// </summary>
		/// <param name="command">command</param>
		/// <returns><see langword="true"/> for the context export command</returns>
		public bool IsResponsible(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (command.CommandID == c_CommandId)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Enables the UI for the context export command only.
		/// </summary>
		/// <param name="command">command</param>
		/// <param name="updateUI">UI update</param>
		/// <returns>always <see langword="true"/></returns>
		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (updateUI == null)
			{
				throw new ArgumentNullException("updateUI");
			}
			// Disabled by default, so only the context export command is enabled.
			updateUI.Enabled = false;
			if (command.CommandID == c_CommandId)
			{
				updateUI.Enabled = true;
			}
			return true;
		}

		#endregion
	}
}
