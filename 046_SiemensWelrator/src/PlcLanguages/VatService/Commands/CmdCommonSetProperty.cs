/*
 * Handles the Common.SetProperty command for a VarLine or a BrowsableWatchTable. It validates the
 * command, resolves which property adapter to change, writes the new value, and supplies undo
 * texts, the UI enabled state and the table to flush. Every public entry point runs CheckCommand
 * first. CheckCommand requires a VatService target, at least one command object, an Arguments
 * collection holding a PropertyAdapter or a Name, and a non-null Value. The adapter comes from the
 * PropertyAdapter argument, but for a BrowsableWatchTable a non-null Name replaces it with the
 * table's own adapter; ExecuteChanges and UpdateCommandUI resolve it the same way. For both object
 * kinds the owning Table is what gets marked and what GetObjectToFlush returns.
 */
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;
namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
    using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;

    /// <summary>
    /// Command implementation for changing the properties for a VarLine.
    /// </summary>
    internal class CmdCommonSetProperty : TransactionCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the CmdCommonSetProperty class.
        /// </summary>
        /// <param name="service">The VatService object.</param>
        public CmdCommonSetProperty(IVatService service)
            : base(service)
        {
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="command">The SetProperty command to execute.</param>
        /// <returns>A command result.</returns>
        public override CommandResult ExecuteChanges(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // CheckCommand throws rather than returning false. Past this line the target is
            // therefore a VatService, CommandObjects has an element 0, Arguments is non-null and
            // Value is non-null. Any PropertyAdapter argument is known to implement
            // IPropertyAdapter, so the cast below cannot throw.
            CheckCommand(command);

            // This cast is null when only Name was passed; for a VarLine object that null is not
            // replaced below, so the command then sets nothing.
            IPropertyAdapter propertyAdapter = (IPropertyAdapter)command.Arguments["PropertyAdapter"];

            // A VarLine keeps the PropertyAdapter argument as given, and its owning table is
            // always marked. Objects of any other type also pass CheckCommand; for them the passed
            // adapter is used and nothing is marked.
            if (command.CommandObjects[0] is VarLine)
            {
                SetMUAutomarkObject(command, ((VarLine)command.CommandObjects[0]).Table, false);
            }
            else if (command.CommandObjects[0] is BrowsableWatchTable)
            {
                // For a BrowsableWatchTable a non-null Name takes precedence, and any adapter
                // passed in the PropertyAdapter argument is discarded. If Name is missing or not a
                // string, the passed adapter is kept and the table is not marked.
                string name = command.Arguments["Name"] as string;
                if (name != null)
                {
                    propertyAdapter = (((BrowsableWatchTable)command.CommandObjects[0])).PropertyAdapter(name);
                    SetMUAutomarkObject(command, ((BrowsableWatchTable)command.CommandObjects[0]).Table, false);
                }
            }

            // A missing adapter or a read-only property is skipped without feedback, and CommandExecuted rather than
            // CommandExecutedCanUndo is returned, so no undo step is offered for a change that
            // never happened.
            if (propertyAdapter == null || propertyAdapter.ReadOnly == true)
            {
                return new CommandResult(CommandReturnCodes.CommandExecuted); // no Feedback
            }

            // no command:
            propertyAdapter.SetValueWithoutCommand(command.Arguments["Value"]);

            // Reached only after the value was written, so this is the single path that reports an
            // undoable change.
            return new CommandResult(CommandReturnCodes.CommandExecutedCanUndo);
        }

        /// <summary>
        /// Gets the description for the undo entry.
        /// </summary>
        /// <param name="command">The SetProperty command to execute.</param>
        /// <param name="simpleDescription">The simple command description.</param>
        /// <param name="detailedDescription">The detailed command description.</param>
        /// <param name="tooltipText">The tooltip for the command.</param>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The validation repeats here, so asking for the texts of an invalid command throws
            // instead of producing null descriptions.
            CheckCommand(command);

            // Name is null when only a PropertyAdapter was passed. Null matches neither checkbox
            // name and then reaches the switch default, giving a null heading key.
            string propertyName = command.Arguments["Name"] as string;

            if (command.CommandObjects[0] is VarLine)
            {
                // get description for mass data command
                if (propertyName == "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.ForceValueCheckBox")
                {
                    object[] o1 = { ((VarLine)command.CommandObjects[0]).LineNum + 1 };
                    simpleDescription = new MultiLanguageString("DescriptionCommonSetPropertyForceCheckbox", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o1);
                    detailedDescription = new MultiLanguageString("DescriptionCommonSetPropertyForceCheckbox", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o1);
                    tooltipText = new MultiLanguageString("DescriptionCommonSetPropertyForceCheckbox", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o1);
                }
                else if (propertyName == "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.ModifyValueCheckBox")
                {
                    object[] o1 = { ((VarLine)command.CommandObjects[0]).LineNum + 1 };
                    simpleDescription = new MultiLanguageString("DescriptionCommonSetPropertyModifyCheckbox", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o1);
                    detailedDescription = new MultiLanguageString("DescriptionCommonSetPropertyModifyCheckbox", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o1);
                    tooltipText = new MultiLanguageString("DescriptionCommonSetPropertyModifyCheckbox", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o1);
                }
                else
                {
                    // Any other VarLine property is described by its column heading plus the line
                    // number. The switch maps the full property name to the heading resource key.
                    string displayName;
                    switch (propertyName)
                    {
                        case "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.TagName":
                            displayName = "Heading.ColDisplayName.TagName";
                            break;
                        case "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.Address":
                            displayName = "Heading.ColDisplayName.Address";
                            break;
                        case "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.Comment":
                            displayName = "Heading.ColDisplayName.Comment";
                            break;
                        case "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.Format":
                            displayName = "Heading.ColDisplayName.DisplayFormat";
                            break;
                        case "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.Value":
                            // The Value column gets a different heading on force tables. If the
                            // line's Table is a VarTableForceExtension or VarTableForceStatus, the
                            // force-value heading is used; any other table gets the modify-value
                            // heading.
                            if (((VarLine)command.CommandObjects[0]).Table is VarTableForceExtension || ((VarLine)command.CommandObjects[0]).Table is VarTableForceStatus)
                            {
                                displayName = "Heading.ColDisplayName.ForceValue";
                            }
                            else
                            {
                                displayName = "Heading.ColDisplayName.ModifyValue";
                            }

                            break;
                        case "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.ModifyTrigger":
                            displayName = "Heading.ColDisplayName.ModifyTrigger";
                            break;
                        case "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.MonitorTrigger":
                            displayName = "Heading.ColDisplayName.MonitorTrigger";
                            break;
                        default:
                            // An unmapped property name is passed unchanged as the resource key
                            // for the heading.
                            displayName = propertyName;
                            break;
                    }

                    // The heading is itself a MultiLanguageString taken from the viewer resources.
                    // It is nested as the first format argument, with the line number as the
                    // second.
                    object[] o2 = { new MultiLanguageString(displayName, "Siemens.Simatic.Lang.VATViewer.dll", "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView"), ((VarLine)command.CommandObjects[0]).LineNum + 1 };
                    simpleDescription = new MultiLanguageString("DescriptionCommonSetPropertyLine", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o2);
                    detailedDescription = new MultiLanguageString("DescriptionCommonSetPropertyLine", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o2);
                    tooltipText = new MultiLanguageString("DescriptionCommonSetPropertyLine", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o2);
                }
            }
            else if (command.CommandObjects[0] is BrowsableWatchTable)
            {
                // get description for watchtable property command
                object[] o = { ((BrowsableWatchTable)command.CommandObjects[0]).Name };
                // A watch-table change gets only a simple description naming the table; the
                // detailed text and the tooltip stay null.
                simpleDescription = new MultiLanguageString("DescriptionCommonSetPropertyWatchTable", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", o);
                detailedDescription = tooltipText = (MultiLanguageString)null;
            }
            else
            {
                // Objects of any other type yield no description: all three outputs end up null,
                // the last by copying the null already assigned.
                detailedDescription = null;
                tooltipText = null;
                simpleDescription = detailedDescription;
            }
        }

        /// <summary>
        /// Gets the undo behavior of the command.
        /// </summary>
        /// <param name="command">The SetProperty command.</param>
        /// <returns>The undo behavior of the command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Validation runs first, so an invalid command throws rather than reporting an undo
            // behavior.
            CheckCommand(command);

            // no command:
            return TargetUndoBehavior.RedoOnlyLast;
        }

        /// <summary>
        /// Returns whether the command is responsible for the given command id.
        /// </summary>
        /// <param name="command">The command to check.</param>
        /// <returns>True if the command supports the command id, false if not.</returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // A wrong command ID or an empty CommandObjects list throws a
            // VatServiceInvalidOperationException instead of returning false. Only the target
            // decides between true and false.
            if ("Common.SetProperty" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            if (command.CommandTarget == null)
            {
                return false;
            }

            // The test is against the concrete VatService type, as in CheckCommand, so a target
            // that implements IVatService without being a VatService yields false.
            if (command.CommandTarget is VatService)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the visual state of the command in the ui. The user interface initializes the object which should be updated and returns with the state of it. The implementation has to implement the logic to adjust the
        /// state always when a ui update is required. It cannot rely on a persistent connection to the ICommandUIUpdate object because it will not be kept after the update request. A new object will be provided.
        /// </summary>
        /// <param name="command">The command to update.</param>
        /// <param name="updateUi">The command update interface.</param>
        /// <returns>True if an update was necessary, false if not.</returns>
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

            CheckCommand(command);

            // The adapter is resolved the same way as in ExecuteChanges, but no table is marked,
            // because this only queries state.
            IPropertyAdapter propertyAdapter = (IPropertyAdapter)command.Arguments["PropertyAdapter"];

            if (command.CommandObjects[0] is BrowsableWatchTable)
            {
                string name = command.Arguments["Name"] as string;
                if (name != null)
                {
                    propertyAdapter = (((BrowsableWatchTable)command.CommandObjects[0])).PropertyAdapter(name);
                }
            }

            // Enabled is only ever set to true here. A null adapter makes the comparison null,
            // which is not false, so both a missing adapter and a read-only one leave Enabled as
            // the UI initialized it. The method returns true in every case.
            if (propertyAdapter?.ReadOnly == false)
            {
                updateUi.Enabled = true;
            }

            return true;
        }

        /// <inheritdoc />
        public override IFlushable GetObjectToFlush(ICommand command)
        {
            CheckCommand(command);

            // Returns the owning Table of the first command object for either supported type; any
            // other type gives null, so nothing is flushed.
            if (command.CommandObjects[0] is VarLine)
            {
                return ((VarLine)command.CommandObjects[0]).Table;
            }
            else
            if (command.CommandObjects[0] is BrowsableWatchTable)
            {
                return ((BrowsableWatchTable)command.CommandObjects[0]).Table;
            }

            return null;
        }

        /// <summary>
        /// Checks the command for correctness.
        /// </summary>
        /// <param name="command">Command to check.</param>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if ("Common.SetProperty" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            if (command.CommandTarget == null || !(command.CommandTarget is VatService))
            {
                throw new VatServiceInvalidOperationException("Invalid CommandTarget for the command " + command.CommandID + " was set. The command cannot be executed.");
            }

            if (command.Arguments == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command arguments is not supported.");
            }

            // At least one of PropertyAdapter or Name must be present. Name alone resolves an
            // adapter only for a BrowsableWatchTable.
            if (command.Arguments["PropertyAdapter"] == null && command.Arguments["Name"] == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument PropertyAdapter and Name is not supported.");
            }

            // This type check is what allows callers to cast the PropertyAdapter argument directly
            // without an InvalidCastException.
            if (command.Arguments["PropertyAdapter"] != null && !(command.Arguments["PropertyAdapter"] is IPropertyAdapter))
            {
                throw new VatServiceInvalidOperationException("The command argument PropertyAdapter must implement interface IPropertyAdapter.");
            }

            // The && chain reads ExportMode and ImportMode only when IsOpennessModeActive returns
            // true; otherwise the engineering state is fetched but not used.
            var engState = ServiceContainer.GetStandardService<Automation.Openness.State.IEngineeringState>(WorkingContext.ApplicationWorkingContextInBusinessLogic);
            if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext.ApplicationWorkingContextInBusinessLogic) &&
                engState.ExportMode == false &&
                engState.ImportMode == false)
            {
                // Value is required in both branches; the branch only chooses the exception type.
                // In an active Openness session outside export and import, a null Value raises a
                // UserException with Openness feedback, naming the property Value and the value
                // null. Otherwise, including during export or import, it raises a
                // VatServiceInvalidOperationException.
                if (command.Arguments["Value"] == null)
                {
                    throw new UserException("FeedbackOpenness",
                                                "Openness_Fbk_Invalid_Property_Value",
                                                (MultilingualText)"Value", (MultilingualText)"null");
                }
            }
            else
            {
                if (command.Arguments["Value"] == null)
                {
                    throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument Value is not supported.");
                }
            }
        }
    }
}
