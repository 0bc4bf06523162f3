using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Paste;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Paste Command can Paste a new VAT-Line or an existing one (cut or copied), or a VAT-table.
    /// </summary>
    internal class CmdCommonPaste : TransactionCommandBase
    {
        /// <summary>
        /// Set only by a successful insert and cleared by GetObjectToFlush.
        /// </summary>
        private IFlushable m_ObjectToFlush;

        /// <summary>
        /// Gets the paste handler factory.
        /// The receiver implements any Paste handler, thus it can paste any model element into the opened VarTable.
        /// It comunicates between raw clipboard versus domain-level VAT object model.
        /// The receiver is injected to the instance exclusively by the command factory.
        /// </summary>
        private IPasteHandlerFactory PasteHandlerFactory { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdCommonPaste"/> class.
        /// No one but the Command Factory should create this command. It is injected with reference to the VatService,
        /// which is passed to the base class.
        /// </summary>
        /// <param name="service">The VAT Service</param>
        /// <param name="pasteHandlerFactory">The paste handler factory is used to create a paste handler for VAT lines, tables or tags. See <see cref="PasteHandlerFactory"/>.</param>
        public CmdCommonPaste(IVatService service, IPasteHandlerFactory pasteHandlerFactory)
            : base(service)
        {
            // Stored unchecked. A null factory fails only when a paste handler is first needed.
            PasteHandlerFactory = pasteHandlerFactory;
        }

        /// <summary>
        /// Executes the command with side effects.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// a result object
        /// </returns>
        public override CommandResult ExecuteChanges(ICommand command)
        {
            if (command == null)
            {
                // Checked before CheckCommand so a null command gets the ArgumentNullException
                // from this method.
                throw new ArgumentNullException("command");
            }

            CheckCommand(command);

            int insPos;
            VarTable targetTable = GetSelectedCommandObject(command, out insPos);
            if (targetTable == null)
            {
                // No target table means nothing is pasted; this is reported as no operation, not
                // as an error.
                return new CommandResult(CommandReturnCodes.CommandNoOperation);
            }

            // The target table is marked for undo before anything is inserted, so the insertion
            // falls inside the recorded transaction.
            SetMUAutomarkObject(command, targetTable, true);

            IList<IVarLine> insertedLines = null;
            try
            {
                // Enabled only while the paste runs, so limit notices raised by the inserted lines
                // are collected for this command alone.
                targetTable.EnableJobLimitationExceededEvent();

                IIndependentFormatter formatter = GetFormatter(command);
                if (formatter == null)
                {
                    // Reported as an error, while the missing table above counts as no operation.
                    return new CommandResult(CommandReturnCodes.Error);
                }

                // The cast throws if the argument is not a string. CheckCommand has already
                // ensured the argument is not null.
                string sourceOperation = (string)command.Arguments["SourceOperation"];
                if (string.IsNullOrWhiteSpace(sourceOperation))
                {
                    return new CommandResult(CommandReturnCodes.Error);
                }

                if (!TryInsertLines(formatter, insPos, targetTable, sourceOperation, out insertedLines))
                {
                    return new CommandResult(CommandReturnCodes.Error);
                }
            }
            finally
            {
                // Runs even when an early return or an exception leaves the try block, so the job
                // limitation event never stays enabled after this command.
                targetTable.DisableJobLimitationExceededEvent();
            }

            // Runs after the event has been disabled again. With no inserted lines, only the job
            // limitation display is refreshed.
            FocusToFirstInsertedLine(targetTable, insertedLines);

            return new CommandResult(CommandReturnCodes.OK, insertedLines);
        }

        /// <summary>
        /// Focus to first inserted line.
        /// </summary>
        /// <param name="targetTable">The target table.</param>
        /// <param name="insertedLines">The inserted lines.</param>
        private void FocusToFirstInsertedLine(VarTable targetTable, IList<IVarLine> insertedLines)
        {
            if (targetTable.VarTableView != null)
            {
                if (insertedLines != null && insertedLines.Count > 0)
                {
                    // Puts the cursor on the first inserted row, which is the first item the
                    // handler returned.
                    targetTable.VarTableView.InvokeGridActionSetCursorToColumnAndRow(insertedLines[0]);
                }

                targetTable.VarTableView.UpdateJobLimitationExceeded();
            }
        }

        /// <summary>
        /// Inserts the new lines after the <paramref name="insPos"/> into the <paramref name="targetTable"/>.
        /// </summary>
        /// <param name="formatter">The formatter.</param>
        /// <param name="insPos">The inserting position.</param>
        /// <param name="targetTable">The target table into which further lines shall be inserted.</param>
        /// <param name="sourceOperationStr">The source operation in the form of a string.</param>
        /// <param name="insertedLines">The result lines inserted.</param>
        /// <returns><c>true</c> if insertion was done. In this case <paramref name="insertedLines"/> is not <c>null</c>.</returns>
        private bool TryInsertLines(IIndependentFormatter formatter, int insPos, VarTable targetTable, string sourceOperationStr, out IList<IVarLine> insertedLines)
        {
            // Stays null when CanPaste refuses, so the caller gets no lines and returns Error.
            insertedLines = null;

            ITargetClipboardObjectList clipboardObjects = GetClipboardObjects(formatter);
            VarTable sourceTable = GetSourceTable(formatter);

            // Throws ArgumentException for any text other than copy, cut or move. The check
            // ignores case, so "Copy" and "MOVE" are both accepted.
            Operation sourceOperation = ConvertToOperation(sourceOperationStr);
            IPasteHandler<ITargetClipboardObjectList> pasteHandler =
                PasteHandlerFactory.CreateClipboardObjectsPasteHandler(sourceOperation, targetTable, sourceTable);

            // The paste handler shall check whether the table copied from and the table clicked on are the same
            // and whether the further lines do fit into the special table model, in the case we paste a VAT table (not plain VarTable).
            if (!pasteHandler.CanPaste(clipboardObjects, insPos))
            {
                return false;
            }

            // Set only once CanPaste has passed, so a refused paste leaves nothing for
            // GetObjectToFlush to return. GetObjectToFlush hands this object back once and then
            // clears it.
            m_ObjectToFlush = targetTable;
            // Monitor jobs are asked to restart and the grid is frozen before rows change.
            // EndUpdateOnTables undoes both steps in reverse order.
            BeginUpdateOnTables(targetTable);

            // Thereafter, the paste machine handles the process, optimises the clipboard list and shifts it to the right offset.
            insertedLines = pasteHandler.Paste(clipboardObjects, insPos);

            // Links the inserted lines to the force status table.
            foreach (VarLine vatLine in insertedLines)
            {
                vatLine.TryToLinkToForceStatusTable();
            }

            // The grid is thawed first, then the client area is applied, then the monitor job
            // restart is confirmed. This order mirrors BeginUpdateOnTables.
            EndUpdateOnTables(targetTable);
            return true;
        }

        /// <summary>
        /// Maps the SourceOperation argument to Operation. The argument must be one of the three
        /// known words; any other text throws.
        /// </summary>
        private Operation ConvertToOperation(string sourceOperation)
        {
            if (string.Equals(sourceOperation, "copy", StringComparison.InvariantCultureIgnoreCase))
            {
                return Operation.Copy;
            }

            if (string.Equals(sourceOperation, "cut", StringComparison.InvariantCultureIgnoreCase))
            {
                return Operation.Cut;
            }

            if (string.Equals(sourceOperation, "move", StringComparison.InvariantCultureIgnoreCase))
            {
                return Operation.Move;
            }

            // The message repeats the rejected text, which can be null when called from
            // GetDescription.
            throw new ArgumentException("unknown source operation " + sourceOperation, "sourceOperation");
        }

        /// <summary>
        /// Returns null when the cache is missing, when no formatter of that type exists, or when
        /// the formatter has no clipboard type descriptors. An empty descriptor list counts as
        /// nothing to paste.
        /// </summary>
        private IIndependentFormatter GetFormatter(ICommand command)
        {
            IFormatterCache cache = command.Arguments["FormatterCache"] as IFormatterCache;
            if (cache != null)
            {
                IIndependentFormatter formatter = cache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter;
                if (formatter != null && formatter.ClipboardTypeDescriptors != null && formatter.ClipboardTypeDescriptors.Count > 0)
                {
                    return formatter;
                }
            }

            return null;
        }

        /// <summary>
        /// Selected clipboard objects are preferred. When they do not fit, this falls back to
        /// original VAT rows, and if there are none, to original text entries.
        /// </summary>
        private ITargetClipboardObjectList GetClipboardObjects(IIndependentFormatter formatter)
        {
            ITargetClipboardObjectList clipboardObjects = formatter.GetClipboardObjects(ClipboardObjectRoleFilter.MatchSelected);

            bool shallLoadExtendedObject = ShallLoadExtendedObject(clipboardObjects);
            if (shallLoadExtendedObject)
            {
                // Read the new data to extract copied/cut VAT line(s) instead of selected one(s)
                var roleFilter = new ClipboardTypeDescriptorFilter(Const.VATCLIPBOARD_TYPE, ClipboardObjectRoles.Original);
                clipboardObjects = formatter.GetClipboardObjects(roleFilter.Match);

                // if no vat rows are copied/cut from another vat, insert tags copied/cut from cross-ref
                if (clipboardObjects != null && clipboardObjects.Count == 0)
                {
                    // The text fallback also reads only Original entries.
                    roleFilter = new ClipboardTypeDescriptorFilter(Const.TEXTCLIPBOARD_TYPE, ClipboardObjectRoles.Original);
                    clipboardObjects = formatter.GetClipboardObjects(roleFilter.Match);
                }
            }

            return clipboardObjects;
        }


        /// <summary>
        /// Returns true when the selected objects cannot be pasted as they are. That happens when
        /// they are null, empty, a structure item, a core object other than a tag, or a generic
        /// formattable of an unsupported type. Only the first object is inspected.
        /// </summary>
        private bool ShallLoadExtendedObject(ITargetClipboardObjectList clipboardObjects)
        {
            bool shallLoadExtendedObject = false;
            if (clipboardObjects == null)
            {
                shallLoadExtendedObject = true;
            }
            else if (clipboardObjects.Count == 0)
            {
                shallLoadExtendedObject = true;
            }
            else
            {
                // A non-core first object goes to the generic formattable check instead.
                ICoreObject clipboardAsIcoreObject = clipboardObjects[0].RealObject as ICoreObject;
                if (clipboardAsIcoreObject != null)
                {
                    // Structure items are core objects too, but they always go through the
                    // fallback even though they are checked before the tag type.
                    if (clipboardAsIcoreObject.IsTypeOf("Siemens.Simatic.Lang.Model.Structures.StructureItemData"))
                    {
                        shallLoadExtendedObject = true;
                    }
                    else if (!clipboardAsIcoreObject.IsTypeOf(EAMTZTagData.FullName))
                    {
                        shallLoadExtendedObject = true;
                    }
                }
                else
                {
                    // A non-core object qualifies only as a GenericClipboardFormattable with a
                    // VAT, tags or text type. Any other object takes the fallback.
                    GenericClipboardFormattable clipboardAsGenericFormattable = clipboardObjects[0].RealObject as GenericClipboardFormattable;
                    if (clipboardAsGenericFormattable != null && IsGenericClipboardFormatableSupported(clipboardAsGenericFormattable))
                    {
                        shallLoadExtendedObject = false;
                    }
                    else
                    {
                        shallLoadExtendedObject = true;
                    }
                }
            }

            return shallLoadExtendedObject;
        }

        /// <summary>
        /// Compares the type with the three supported clipboard types, ignoring case. Any other
        /// type, including a null one, returns false.
        /// </summary>
        private static bool IsGenericClipboardFormatableSupported(GenericClipboardFormattable clipboardAsGenericFormattable)
        {
            if (String.Equals(clipboardAsGenericFormattable.Type, Const.VATCLIPBOARD_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            if (String.Equals(clipboardAsGenericFormattable.Type, Const.TAGSCLIPBOARD_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            if (String.Equals(clipboardAsGenericFormattable.Type, Const.TEXTCLIPBOARD_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Supplies the description of the Command defined by the parameter "command".<br />
        /// The description will be displayed in the user interface, in the Undo Stack, in the
        /// status bar, in the tool tip and other places, that is why it shall be very
        /// specific.<br />
        /// Every MultiLanguageString needs to be assigned a one-liner that describes the command
        /// more specifically. If no additional information is wanted, simply assign an empty
        /// string.<br />
        /// Hints for the MultiLanguageString: : "simpleDescription" should have enough information
        /// to allow a unique association to a command execution, "detailedDescription" should
        /// be used to distinguish between identical command executions (different command
        /// objects like "PLC_1", "PLC_2" aso.).<br />
        /// The "MultiLanguageString" requires 3 parameters:<br />
        /// 1) Resource key (string) 2) Resource assembly (string) 3) Resource file (string).
        /// </summary>
        /// <param name="command">
        /// Command whose description is searched.
        /// </param>
        /// <param name="simpleDescription">
        /// Short description of the command.<br />
        /// Must be set to <c>null</c>, if not required.
        /// </param>
        /// <param name="detailedDescription">
        /// Long description of the command.<br />
        /// Must be set to <c>null</c>, if not required.
        /// </param>
        /// <param name="tooltipText">
        /// Tooltip Text of Object Frame UI item which is associated with this command.
        /// For menu items this tooltip text is displayed in the status bar.
        /// For toolbar items, the tooltip text is shown as tooltip.
        /// For command tile items, the tooltip text is shown in the tooltip dispatcher.
        /// For property grid edit and execute buttons, the tooltip text is shown as tooltip.
        /// Tooltip Text can be empty (string.Empty) if Object Frame UI item is not associated with the command.
        /// </param>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            const string ResourceFile = "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService";
            const string ResourceAssembly = "Siemens.Simatic.Lang.VatService.dll";

            // This path does not run CheckCommand, so a missing or unknown SourceOperation ends in
            // an exception.
            string sourceOperationArgument = (string)command.Arguments["SourceOperation"];
            Operation sourceOperation = ConvertToOperation(sourceOperationArgument);

            // Only move gets its own text. Copy and cut share the insert text, and any other value
            // throws in ConvertToOperation.
            if (sourceOperation == Operation.Move)
            {
                const string ResourceKeyMove = "DescriptionCommonPasteMove";
                simpleDescription = new MultiLanguageString(ResourceKeyMove, ResourceAssembly, ResourceFile);
                detailedDescription = new MultiLanguageString(ResourceKeyMove, ResourceAssembly, ResourceFile);
                tooltipText = new MultiLanguageString(ResourceKeyMove, ResourceAssembly, ResourceFile);
            }
            else
            {
                const string ResourceKeyInsert = "DescriptionCommonPasteInsert";
                simpleDescription = new MultiLanguageString(ResourceKeyInsert, ResourceAssembly, ResourceFile);
                detailedDescription = new MultiLanguageString(ResourceKeyInsert, ResourceAssembly, ResourceFile);
                tooltipText = new MultiLanguageString(ResourceKeyInsert, ResourceAssembly, ResourceFile);
            }
        }

        /// <summary>
        /// Supplies the behavior of Undo according to this command.
        /// </summary>
        /// <param name="command">Command for which undo behavior is requested.</param>
        /// <returns>Behavior of Undo according to this command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Undo is always reported as supported once the command passes the checks.
            CheckCommand(command);

            return TargetUndoBehavior.TargetUndoSupported;
        }

        /// <summary>
        /// Determines whether the command is to be executed, based on
        /// the given command contents.
        /// </summary>
        /// <param name="command">
        /// Command that is to be processed.
        /// </param>
        /// <returns>true or false.</returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Only the paste and sub-paste command IDs are accepted. Any other ID throws rather
            // than returning false.
            if ("Common.SubPaste" != command.CommandID && "Common.Paste" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The execution of commands with the CommandId {0} is not supported.", command.CommandID));
            }

            // A command without command objects throws here instead of being declined.
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The execution of command {0} without command objects is not supported.", command.CommandID));
            }

            bool isResponsible = false;
            // A command without CommandInfo or object types returns false. The command is
            // responsible only for VAT tables, force tables, VAT lines or line views.
            if (command.CommandInfo != null)
            {
                string[] typeNamesOfCommandObjects = command.CommandInfo.GetCommandObjectTypes();
                if (typeNamesOfCommandObjects != null)
                {
                    if (typeNamesOfCommandObjects.Contains(VarTableData.FullName) ||
                        typeNamesOfCommandObjects.Contains(VarTableForceData.FullName) ||
                        typeNamesOfCommandObjects.Contains(typeof(VarLine).FullName) ||
                        typeNamesOfCommandObjects.Contains(typeof(VarLineView).FullName))
                    {
                        isResponsible = true;
                    }
                }
            }

            // The result is false for every type not listed above.
            return isResponsible;
        }

        /// <summary>
        /// Contributes to the update of the state of the command in the UI.<br />
        /// Either in Object Frame or elsewhere (see also command environment
        /// <see cref = "ICommand.Environment" />).<br />
        /// Called on entry to UI elements such as menus or the property grid.
        /// </summary>
        /// <param name="command">
        /// Command whose state is to be updated.
        /// </param>
        /// <param name="updateUi">
        /// Interface to call if command state is supposed to be changed.
        /// </param>
        /// <returns>
        /// True, if update is handled, false if command service (service
        /// provider) supposes the default update implementation.
        /// </returns>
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

            int insPos;
            // The same target lookup as ExecuteChanges, so the enabled state and execution refer
            // to the same row.
            VarTable targetTable = GetSelectedCommandObject(command, out insPos);
            if (targetTable == null)
            {
                // Returning false leaves the default update to the command service.
                return false;
            }

            // A read-only table reports the update as handled without touching Enabled, so the
            // command keeps whatever state it already had.
            if (targetTable.IsReadOnly)
            {
                return true;
            }

            IFormatterCache cache = command.Arguments["FormatterCache"] as IFormatterCache;
            // CheckCommand has already rejected a null argument, so ToLower cannot meet null here.
            // A cast error is still possible for a non-string argument.
            string sourceOperation = ((string)command.Arguments["SourceOperation"]).ToLower(CultureInfo.InvariantCulture);

            // Returning false leaves the default update to the command service.
            if (cache == null || string.IsNullOrWhiteSpace(sourceOperation))
            {
                return false;
            }

            IIndependentFormatter formatter = cache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter;
            // With no usable formatter, Enabled is not changed and the update is still reported as
            // handled.
            if (formatter != null && formatter.ClipboardTypeDescriptors != null && formatter.ClipboardTypeDescriptors.Count > 0)
            {
                // Remote data cannot be resolved into objects here, so only the advertised
                // clipboard types decide whether the command is enabled.
                if (cache.ClipboardService.IsRemoteDataObject(cache.SharedDataObject))
                {
                    bool clipboardSupport = false;
                    foreach (IClipboardTypeDescriptor clipbrdTypeDesc in formatter.ClipboardTypeDescriptors)
                    {
                        // Unlike IsGenericClipboardFormatableSupported, these comparisons are
                        // case-sensitive and also accept the tag data type name.
                        if (clipbrdTypeDesc.Type.Equals(Const.VATCLIPBOARD_TYPE) ||
                            clipbrdTypeDesc.Type.Equals(Const.TAGSCLIPBOARD_TYPE) ||
                            clipbrdTypeDesc.Type.Equals(Const.TEXTCLIPBOARD_TYPE) ||
                            clipbrdTypeDesc.Type.Equals(EAMTZTagData.FullName))
                        {
                            clipboardSupport = true;
                            break;
                        }
                    }

                    updateUi.Enabled = clipboardSupport;
                }
                else
                {
                    // This repeats the selection and fallback of GetClipboardObjects, so the
                    // enabled state matches what ExecuteChanges would paste.
                    ITargetClipboardObjectList clipboardObjects = formatter.GetClipboardObjects(ClipboardObjectRoleFilter.MatchSelected);
                    VarTable sourceTable = GetSourceTable(formatter);

                    if (ShallLoadExtendedObject(clipboardObjects))
                    {
                        // Read the new data to extract copied/cut VAT line(s) instead of selected one(s)
                        var roleFilter = new ClipboardTypeDescriptorFilter(Const.VATCLIPBOARD_TYPE, ClipboardObjectRoles.Original);
                        clipboardObjects = formatter.GetClipboardObjects(roleFilter.Match);

                        // if no vat rows are copied/cut from another vat, insert tags copied/cut from cross-ref
                        if (clipboardObjects != null && clipboardObjects.Count == 0)
                        {
                            roleFilter = new ClipboardTypeDescriptorFilter(Const.TEXTCLIPBOARD_TYPE, ClipboardObjectRoles.Original);
                            clipboardObjects = formatter.GetClipboardObjects(roleFilter.Match);
                        }
                    }

                    Operation operation = ConvertToOperation(sourceOperation);
                    IPasteHandler<ITargetClipboardObjectList> pasteHandler;
                    pasteHandler = PasteHandlerFactory.CreateClipboardObjectsPasteHandler(operation, targetTable, sourceTable);
                    // The same CanPaste check that gates ExecuteChanges decides the enabled state.
                    updateUi.Enabled = pasteHandler.CanPaste(clipboardObjects, insPos);
                }
            }

            // Every path that reaches here has either set Enabled or left it unchanged on purpose.
            return true; // update done
        }

        /// <summary>
        /// If an object should be flushed when the command is responsible, then that object
        /// can be passed back to the command service by returning it here.<br/>
        /// As the object is returned, the stored value is reset to <c>null</c>.
        /// </summary>
        /// <param name="command">Currently executed command whose object (if any) shall be flushed.</param>
        /// <remarks>This method is called <b>after</b> the command has been executed.<br/></remarks>
        /// <returns>Object to flush.</returns>
        public override IFlushable GetObjectToFlush(ICommand command)
        {
            // Reading the field also clears it, so a later call returns null until another paste
            // sets it again.
            IFlushable objectToFlush = m_ObjectToFlush;
            m_ObjectToFlush = null;
            return objectToFlush;
        }

        /// <summary>
        /// Throws on the first failed precondition: a null command, a wrong ID, no objects, no
        /// object types, no arguments, a FormatterCache that is not IFormatterCache, or a null
        /// SourceOperation.
        /// </summary>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if ("Common.SubPaste" != command.CommandID && "Common.Paste" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The execution of commands with the CommandId {0} is not supported.", command.CommandID));
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The execution of command {0} without command objects is not supported.", command.CommandID));
            }

            if (command.CommandInfo == null || command.CommandInfo.GetCommandObjectTypes() == null)
            {
                throw new VatServiceInvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The execution of command {0} without command object types is not supported.", command.CommandID));
            }

            if (command.Arguments == null)
            {
                throw new VatServiceInvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The execution of command {0} without command arguments is not supported.", command.CommandID));
            }

            // The is-check also fails on null, so a missing cache is rejected here as well.
            if (!(command.Arguments["FormatterCache"] is IFormatterCache))
            {
                throw new VatServiceInvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The execution of command {0} without command argument FormatterCache is not supported.", command.CommandID));
            }

            if (command.Arguments["SourceOperation"] == null)
            {
                throw new VatServiceInvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The execution of command {0} without command argument SourceOperation is not supported.", command.CommandID));
            }
        }

        /// <summary>
        /// Gets the selected variable table.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="insPos">Outputs the position where to insert into the target table.</param>
        /// <returns>
        /// The target VAT table <see cref="VarTable"/> or
        /// <c>null</c> when not available.
        /// </returns>
        private VarTable GetSelectedCommandObject(ICommand command, out int insPos)
        {
            VarTable targetTable = null;
            // A value of -1 means no row is selected, for example when the whole table is the
            // command object. The paste handler receives it unchanged.
            insPos = -1;

            if (command != null)
            {
                BrowsableSelection trw = null;

                // Only a single command object is handled. Zero or several objects yield a null
                // target table and -1.
                if (command.CommandObjects != null && command.CommandObjects.Count == 1)
                {
                    trw = command.CommandObjects[0] as BrowsableSelection;
                    if ((trw != null) && (trw.SelectedObject != null))
                    {
                        // The selected object of a BrowsableSelection is cast to ICoreObject here.
                        // The cast throws if the selected object is not a core object.
                        ICoreObject commandObject = (ICoreObject)trw.SelectedObject;
                        if (commandObject.IsTypeOf(VarTableData.FullName))
                        {
                            targetTable = GetVarTableOfCoreObject(commandObject);
                        }
                    }
                    else if (command.CommandObjects[0] is VarLineView)
                    {
                        // A line view supplies both the table and its line number as the insert
                        // position.
                        VarLine line = ((VarLineView)command.CommandObjects[0]).Line;
                        if (line == null)
                        {
                            // A view without a line gives no target, and insPos stays -1.
                            return null;
                        }

                        // The cast throws if the line's table is not a VarTable.
                        targetTable = (VarTable)line.Table;
                        insPos = line.LineNum;
                    }
                    else if (command.CommandObjects[0] is ICoreObject)
                    {
                        ICoreObject commandObject = (ICoreObject)command.CommandObjects[0];
                        if (commandObject.IsTypeOf(VarTableData.FullName))
                        {
                            targetTable = GetVarTableOfCoreObject(commandObject);
                        }
                    }
                }
            }

            return targetTable;
        }

        private void BeginUpdateOnTables(VarTable targetTable)
        {
            // Restart is only initiated here and confirmed after the grid update ends.
            targetTable.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

            this.InvokeGridActionBeginUpdate(targetTable);
        }

        private void EndUpdateOnTables(VarTable targetTable)
        {
            this.InvokeGridActionEndUpdate(targetTable);
            // Applied after the grid thaws so the visible area reflects the inserted rows.
            targetTable.ApplyChangeOfClientArea();
            targetTable.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
        }

        private VarTable GetSourceTable(IIndependentFormatter formatter)
        {
            // The view parent of the first clipboard object is taken as the source table. Deleted,
            // deleting or non-VAT parents yield null.
            ITargetClipboardObjectList clipboardObjects = formatter.GetClipboardObjects(ClipboardObjectRoleFilter.MatchViewParent);
            if (clipboardObjects != null && clipboardObjects.Count > 0)
            {
                ICoreObject sourceTable = clipboardObjects[0].RealObject as ICoreObject;
                // Deleted or deleting parents are skipped, so a cut from a table being removed
                // yields no source table.
                if (sourceTable != null && !sourceTable.IsDeleting && !sourceTable.IsDeleted && sourceTable.IsTypeOf(VarTableData.FullName))
                {
                    IBusinessLogicConnector blCon = (IBusinessLogicConnector)sourceTable;
                    // The cast throws if the business logic registered under this key is not a
                    // VarTable.
                    return (VarTable)blCon.GetBusinessLogic("PlcLanguages.VatService");
                }
            }

            return null;
        }

        private VarTable GetVarTableOfCoreObject(ICoreObject coreObject)
        {
            // Returns null for any object that is not VAT table data, before the service is asked.
            if (!coreObject.IsTypeOf(VarTableData.FullName))
            {
                return null;
            }

            // Only tables already opened by the service are found. For any other table the result
            // is null, and the paste becomes a no-op.
            VarTable foundTable = Service.GetOpenedVarTable(coreObject) as VarTable;
            return foundTable;
        }
    }
}
