/*
 * Applies column widths to a var table from named command arguments, where each key names a column
 * and each value is an int width. Execute writes the widths unless the table is read-only.
 * GetDescription maps each known column key to a localized heading and lists those headings in one
 * description text. GetUndoBehavior reports a parameter change. Every method except IsResponsible
 * calls CheckCommand first, so each can cast the first command object to VarTable and iterate the
 * arguments without further checks.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Layout;
using System;
using System.Collections.Generic;
namespace Siemens.Welrator.PlcLanguages.VatService.Commands {
	internal class CmdSetColumnWidth : CommandBase {
		internal CmdSetColumnWidth(IVatService service) : base(service) {
		}
		/// <summary>
		/// A read-only table returns Ok untouched. Otherwise each supported key gets its width, and
		/// the result is Executed even when no key was supported.
		/// </summary>
		public override Siemens.Automation.CommonServices.CommandResult Execute(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			CmdSetColumnWidth.CheckCommand(command);
			Siemens.Automation.CommonServices.CommandResult commandResult = new Siemens.Automation.CommonServices.CommandResult(Siemens.Automation.CommonServices.CommandReturnCodes.Ok);
			VarTable varTable = (VarTable)command.CommandObjects[0];
			if (varTable.IsReadOnly) {
				return commandResult;
			}
			for (int i = 0; i < command.Arguments.AllKeys.Length; i++) {
				string columnKey = command.Arguments.AllKeys[i];
				// Unsupported keys are skipped silently, so an argument set containing only
				// unknown keys changes nothing.
				if (VarTableLayoutDefinitions.IsColumnSupported(columnKey)) {
					// Unboxes the argument as int; a value of another type throws
					// InvalidCastException.
					varTable.SetColumnWidth(columnKey, (int)command.Arguments[columnKey]);
				}
			}
			commandResult.ReturnCode = Siemens.Automation.CommonServices.CommandReturnCodes.Executed;
			return commandResult;
		}
		/// <summary>
		/// Builds one description naming the changed columns; unlike the visibility command, there
		/// is no show or hide choice, only the single width text.
		/// </summary>
		public override void GetDescription(Siemens.Automation.CommonServices.ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			CmdSetColumnWidth.CheckCommand(command);
			List<string> headingNames = new List<string>();
			// Comparisons are ordinal, so keys must match case exactly. "Status1BMP",
			// "Status2BMP", "ModifyValueBMP2" and "ForceValueBMP2" all map to the Status heading,
			// so keys Status1BMP and Status2BMP together list that name twice. Keys outside this
			// chain, such as "ExpertMode", add nothing.
			for (int i = 0; i < command.Arguments.AllKeys.Length; i++) {
				if (string.Compare("Status1BMP", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0 || string.Compare("Status2BMP", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
					headingNames.Add("Heading.ColDisplayName.Status");
				} else {
					if (string.Compare("TagName", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
						headingNames.Add("Heading.ColDisplayName.TagName");
					} else {
						if (string.Compare("Address", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
							headingNames.Add("Heading.ColDisplayName.Address");
						} else {
							if (string.Compare("Format", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
								headingNames.Add("Heading.ColDisplayName.DisplayFormat");
							} else {
								if (string.Compare("MonitorValue", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
									headingNames.Add("Heading.ColDisplayName.MonitorValue");
								} else {
									if (string.Compare("MonitorTrigger", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
										headingNames.Add("Heading.ColDisplayName.MonitorTrigger");
									} else {
										if (string.Compare("ModifyTrigger", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
											headingNames.Add("Heading.ColDisplayName.ModifyTrigger");
										} else {
											if (string.Compare("ModifyValue", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
												headingNames.Add("Heading.ColDisplayName.ModifyValue");
											} else {
												if (string.Compare("ModifyValueBMP2", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
													headingNames.Add("Heading.ColDisplayName.Status");
												} else {
													if (string.Compare("ModifyValueCheckBox", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
														headingNames.Add("Heading.ColDisplayName.ModifyValueCheckbox");
													} else {
														if (string.Compare("ForceValue", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
															headingNames.Add("Heading.ColDisplayName.ForceValue");
														} else {
															if (string.Compare("ForceValueBMP2", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
																headingNames.Add("Heading.ColDisplayName.Status");
															} else {
																if (string.Compare("ForceValueCheckBox", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
																	headingNames.Add("Heading.ColDisplayName.ForceValueCheckbox");
																} else {
																	if (string.Compare("Comment", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
																		headingNames.Add("Heading.ColDisplayName.Comment");
																	} else {
																		if (string.Compare("TagComment", command.Arguments.AllKeys[i], StringComparison.Ordinal) == 0) {
																			headingNames.Add("Heading.ColDisplayName.TagComment");
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Defaults to an empty string so the format argument exists even when no key matched.
			object[] descriptionArguments = new object[1];
			descriptionArguments[0] = string.Empty;
			if (headingNames.Count > 0) {
				descriptionArguments[0] = new Siemens.Automation.Basics.MultiLanguageString(headingNames[0], "Siemens.Simatic.Lang.VATViewer.dll", "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView");
				// Each later heading is appended after ", " to the string form of the text built
				// so far; with TagName and Address, the argument reads as the TagName heading, a
				// comma, then the Address heading in the current language.
				for (int j = 1; j < headingNames.Count; j++) {
					descriptionArguments[0] = (Siemens.Automation.Basics.MultiLanguageString)(descriptionArguments[0]?.ToString() + ", ") + new Siemens.Automation.Basics.MultiLanguageString(headingNames[j], "Siemens.Simatic.Lang.VATViewer.dll", "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView");
				}
			}
			simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnWidth", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
			detailedDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnWidth", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
			tooltipText = new Siemens.Automation.Basics.MultiLanguageString("DescriptionSetColumnWidth", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", descriptionArguments);
		}
		/// <summary>
		/// Width changes are reported as ParameterChange, the same as column visibility changes.
		/// </summary>
		public override Siemens.Automation.CommonServices.TargetUndoBehavior GetUndoBehavior(Siemens.Automation.CommonServices.ICommand command) {
			CmdSetColumnWidth.CheckCommand(command);
			return Siemens.Automation.CommonServices.TargetUndoBehavior.ParameterChange;
		}
		/// <summary>
		/// Checks only the ID; a mismatch throws VatServiceInvalidOperationException instead of
		/// returning false, so only this command ID may be routed here.
		/// </summary>
		public override bool IsResponsible(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if ("IECPL.VatService.SetColumnWidth" != command.CommandID) {
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			return true;
		}
		/// <summary>
		/// Enables the command for a writable table; for a read-only table, Enabled keeps whatever
		/// value it already had, and true is returned in both cases.
		/// </summary>
		public override bool UpdateCommandUI(Siemens.Automation.CommonServices.ICommand command, Siemens.Automation.CommonServices.ICommandUIUpdate updateUi) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if (updateUi == null) {
				throw new global::System.ArgumentNullException("updateUi");
			}
			CmdSetColumnWidth.CheckCommand(command);
			VarTable varTable = (VarTable)command.CommandObjects[0];
			if (varTable.IsReadOnly) {
				return true;
			}
			updateUi.Enabled = true;
			return true;
		}
		/// <summary>
		/// Rejects, in this order, a null command, another ID, a null or empty object list, a first
		/// object that is not a VarTable, and a null or empty argument collection;
		/// CommandObjects[0] is indexed only after the list was found non-empty.
		/// </summary>
		private static void CheckCommand(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if ("IECPL.VatService.SetColumnWidth" != command.CommandID) {
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			if (command.CommandObjects == null || command.CommandObjects.Count == 0) {
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}
			if (!(command.CommandObjects[0] is VarTable)) {
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " for the command object " + command.CommandObjects[0].GetType() + " is not supported.");
			}
			if (command.Arguments == null || command.Arguments.Count == 0) {
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command arguments is not supported.");
			}
		}
	}
}
