/*
 * Applies column visibility changes to a var table from the command's named arguments, where each
 * key is a column key or "ExpertMode" and each value is a bool. Execute writes the flags unless
 * the table is read-only. GetDescription builds a localized description that lists the named
 * columns and chooses between a show wording and a hide wording. GetUndoBehavior reports the
 * change as a parameter change. CheckCommand requires the first command object to be a VarTable
 * and the arguments to be present, which lets the other methods cast and iterate without further
 * checks.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Layout;
using System;
using System.Collections.Generic;
namespace Siemens.Welrator.PlcLanguages.VatService.Commands {
	internal class CmdSetColumnVisibility : CommandBase {
		internal CmdSetColumnVisibility(IVatService service) : base(service) {
		}
		/// <summary>
		/// A read-only table returns Ok with nothing changed. Otherwise every argument key is
		/// visited, and the result becomes Executed even when no key matched a supported column.
		/// </summary>
		public override Siemens.Automation.CommonServices.CommandResult Execute(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			CmdSetColumnVisibility.CheckCommand(command);
			Siemens.Automation.CommonServices.CommandResult commandResult = new Siemens.Automation.CommonServices.CommandResult(Siemens.Automation.CommonServices.CommandReturnCodes.Ok);
			VarTable varTable = (VarTable)command.CommandObjects[0];
			if (varTable.IsReadOnly) {
				return commandResult;
			}
			for (int i = 0; i < command.Arguments.AllKeys.Length; i++) {
				string columnKey = command.Arguments.AllKeys[i];
				// Only keys that the layout definitions support are applied as columns.
				// Independently of that check, "ExpertMode" sets the table's expert mode flag.
				if (VarTableLayoutDefinitions.IsColumnSupported(columnKey)) {
					// The argument value is unboxed as bool; a value of another type throws
					// InvalidCastException.
					varTable.SetColumnVisibility(columnKey, (bool)command.Arguments[columnKey]);
				}
				if ("ExpertMode" == columnKey) {
					varTable.ExpertMode = (bool)command.Arguments[columnKey];
				}
			}
			commandResult.ReturnCode = Siemens.Automation.CommonServices.CommandReturnCodes.Executed;
			return commandResult;
		}
		/// <summary>
		/// Only six keys contribute names to the text, and other keys, including "ExpertMode", are
		/// ignored. The show wording is used when at least one listed column is set true, and the
		/// hide wording only when none is; for example, Format=false and MonitorValue=true gives
		/// the show text naming both columns.
		/// </summary>
		public override void GetDescription(Siemens.Automation.CommonServices.ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			CmdSetColumnVisibility.CheckCommand(command);
			List<string> columnNameIds = new List<string>();
			bool anyShown = false;
			for (int i = 0; i < command.Arguments.AllKeys.Length; i++) {
				string columnKey = command.Arguments.AllKeys[i];
				switch (columnKey) {
				case "Format":
					columnNameIds.Add("Heading.ColDisplayName.DisplayFormat");
					anyShown |= (bool)command.Arguments[columnKey];
					break;
				case "ModifyValue":
					columnNameIds.Add("Heading.ColDisplayName.ModifyValue");
					anyShown |= (bool)command.Arguments[columnKey];
					break;
				case "MonitorValue":
					columnNameIds.Add("Heading.ColDisplayName.MonitorValue");
					anyShown |= (bool)command.Arguments[columnKey];
					break;
				case "ModifyTrigger":
					columnNameIds.Add("Heading.ColDisplayName.ModifyTrigger");
					anyShown |= (bool)command.Arguments[columnKey];
					break;
				case "MonitorTrigger":
					columnNameIds.Add("Heading.ColDisplayName.MonitorTrigger");
					anyShown |= (bool)command.Arguments[columnKey];
					break;
				case "TagComment":
					columnNameIds.Add("Heading.ColDisplayName.TagComment");
					anyShown |= (bool)command.Arguments[columnKey];
					break;
				}
			}
			// The single format argument defaults to an empty string, so the hide text is built
			// with an empty list when none of the six keys appears.
			object[] descriptionArguments = new object[1];
			descriptionArguments[0] = string.Empty;
			if (columnNameIds.Count > 0) {
				descriptionArguments[0] = new Siemens.Automation.Basics.MultiLanguageString(columnNameIds[0], "Siemens.Simatic.Lang.VATViewer.dll", "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView");
				// Each later name is joined by taking the string form of the text so far,
				// appending ", ", converting it back and adding the next localized name; three
				// columns give a list like "A, B, C".
				for (int j = 1; j < columnNameIds.Count; j++) {
					descriptionArguments[0] = (Siemens.Automation.Basics.MultiLanguageString)(descriptionArguments[0]?.ToString() + ", ") + new Siemens.Automation.Basics.MultiLanguageString(columnNameIds[j], "Siemens.Simatic.Lang.VATViewer.dll", "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView");
				}
			}
			if (anyShown) {
				simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnVisibilityShow", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
				detailedDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnVisibilityShow", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
				tooltipText = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnVisibilityShow", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
				return;
			}
			simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnVisibilityHide", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
			detailedDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnVisibilityHide", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
			tooltipText = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnVisibilityHide", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
		}
		/// <summary>
		/// Reports ParameterChange, whereas the open-force-table command reports None.
		/// </summary>
		public override Siemens.Automation.CommonServices.TargetUndoBehavior GetUndoBehavior(Siemens.Automation.CommonServices.ICommand command) {
			CmdSetColumnVisibility.CheckCommand(command);
			return Siemens.Automation.CommonServices.TargetUndoBehavior.ParameterChange;
		}
		/// <summary>
		/// Only the command ID is checked here, and a different ID throws rather than returning
		/// false; the object and argument checks are left to CheckCommand in the other methods.
		/// </summary>
		public override bool IsResponsible(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if ("IECPL.VatService.SetColumnVisibility" != command.CommandID) {
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			return true;
		}
		/// <summary>
		/// Enabled is set only when the table is writable; for a read-only table the value passed
		/// in is left as it is. True is returned in both cases.
		/// </summary>
		public override bool UpdateCommandUI(Siemens.Automation.CommonServices.ICommand command, Siemens.Automation.CommonServices.ICommandUIUpdate updateUi) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if (updateUi == null) {
				throw new global::System.ArgumentNullException("updateUi");
			}
			CmdSetColumnVisibility.CheckCommand(command);
			VarTable varTable = (VarTable)command.CommandObjects[0];
			if (varTable.IsReadOnly) {
				return true;
			}
			updateUi.Enabled = true;
			return true;
		}
		/// <summary>
		/// On top of the ID and object-list checks, the first object must be a VarTable and the
		/// argument collection must be non-null and non-empty, so Execute and UpdateCommandUI can
		/// cast CommandObjects[0] directly.
		/// </summary>
		private static void CheckCommand(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if ("IECPL.VatService.SetColumnVisibility" != command.CommandID) {
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			if (command.CommandObjects == null || command.CommandObjects.Count == 0) {
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}
			if (!(command.CommandObjects[0] is VarTable)) {
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " for the command object " + command.CommandObjects[0].GetType().ToString() + " is not supported.");
			}
			if (command.Arguments == null || command.Arguments.Count == 0) {
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command arguments is not supported.");
			}
		}
	}
}
