using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.Lang.VatService.Resource;

// Alias:
using VatServiceRes = Siemens.Welrator.PlcLanguages.VatService.Resource.VatService;
using Arguments = System.Collections.Generic.IDictionary<string, object>;
using Siemens.Welrator.PlcLanguages.VatService.Resource;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
	#region CmdMergeForceOperandsAndValues

	/// <summary>
	/// Processes the commands for merging the force operand status with the values
	/// </summary>
	internal class CmdMergeForceOperandsAndValues : TransactionCommandBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="service">The service object.</param>
		public CmdMergeForceOperandsAndValues(IVatService service)
			: base(service)
		{
		}

		#region ICommandTarget Members

		/// <summary>
		/// Execute the command.
		/// </summary>
		/// <param name="command">The command</param>
		/// <returns>The result.</returns>
		public override CommandResult ExecuteChanges(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			CheckCommand(command);

			CommandResult commandResult = new CommandResult(CommandReturnCodes.Failed);

			// CheckCommand only ensures a VarTableForceExtension, so this cast assumes that such
			// objects are VarTable instances.
			VarTable watchTable = (VarTable)command.CommandObjects[0];
			// When force values cannot be shown, the command ends as Failed without touching the
			// table.
			if (!watchTable.CanShowForceValues())
			{
				return commandResult;
			}

			// A null line is still Ok. ReturnValue then stays unset, and callers must not rely on
			// a line being returned.
			var line = watchTable.ShowForceValues();
			if (line != null)
			{
				commandResult.ReturnValue = line;
			}
			commandResult.ReturnCode = CommandReturnCodes.Ok;

			return commandResult;
		}

		/// <summary>
		/// Get multilanguage texts for menu entries.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="simpleDescription">Simple description of the command.</param>
		/// <param name="detailedDescription">Detailed description of the command.</param>
		/// <param name="tooltipText">Tool tip for description of the command.</param>
		public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			CheckCommand(command);

			VarTable watchTable = (VarTable)command.CommandObjects[0];
			string[] args = new string[1];
			// The menu text names the device whose forced operands are merged.
			args[0] = watchTable.Device.DeviceString;
			simpleDescription = new MultiLanguageString("DescriptionMergeForcedOperandsAndValues",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService", args);
			detailedDescription = new MultiLanguageString("DescriptionMergeForcedOperandsAndValues",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService", args);
			tooltipText = new MultiLanguageString("DescriptionMergeForcedOperandsAndValues",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService", args);
		}

		/// <summary>
		/// Is Undo allowed?
		/// </summary>
		/// <param name="command">he command.</param>
		/// <returns>Return Undo behavior</returns>
		public override TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			CheckCommand(command);
			// Full undo is declared, so the lines added by the merge can be undone as one step.
			// The flushed object comes from GetObjectToFlush.
			return TargetUndoBehavior.Full;
		}

		/// <summary>
		/// Indicates whether a command target is responsible or not for a particular command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>
		/// true if this instance is responsible the specified command; otherwise, false.
		/// </returns>
		public override bool IsResponsible(ICommand command)
		{
			// Responsibility is decided by CheckCommand, so any unsuitable command throws instead
			// of returning false.
			CheckCommand(command);

			return true;
		}

		/// <summary>
		/// Updates the UI of the command
		/// </summary>
		/// <param name="command">The command</param>
		/// <param name="updateUi">The command UI update.</param>
		/// <returns>true if the command should be visible; otherwise, false.</returns>
		public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (updateUi == null)
			{
				throw new ArgumentNullException("updateUi");
			}
			// The checks are repeated here without the object-type check, so a non-VarTable object
			// leaves the command visible but disabled instead of throwing.
			if ("IECPL.VatService.MergeForcedOperandsAndValues" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			if (command.CommandObjects == null || command.CommandObjects.Count == 0)
			{
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}
			updateUi.Enabled = false;
			if (command.CommandObjects[0] is VarTable)
			{
				VarTable watchTable = (VarTable)command.CommandObjects[0];
				if (watchTable.CanShowForceValues())
				{
					updateUi.Enabled = true;
				}
			}
			return true;
		}

		/// <summary>
		/// Get the object to flush
		/// </summary>
		/// <param name="command">he command.</param>
		/// <returns>The object to flush.</returns>
		public override IFlushable GetObjectToFlush(ICommand command)
		{
			// CheckCommand has already enforced VarTableForceExtension, so null is returned only
			// if that object is not also a VarTable.
			CheckCommand(command);
			VarTable watchTable = command.CommandObjects[0] as VarTable;
			if (watchTable == null)
			{
				return null;
			}
			return watchTable;
		}
		#endregion

		/// <summary>
		/// Checks the command for validity.
		/// </summary>
		/// <param name="command">The command.</param>
		private static void CheckCommand(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if ("IECPL.VatService.MergeForcedOperandsAndValues" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			if (command.CommandObjects == null || command.CommandObjects.Count == 0)
			{
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}
			// This type check gates all entry points except UpdateCommandUI.
			if (!(command.CommandObjects[0] is VarTableForceExtension))
			{
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " is not supported for the command object.");
			}
		}
	}
	#endregion
}
