namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.Collections;
    using Siemens.Automation.Basics.Xml;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.ClipboardService;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.FrameApplication;
    using Siemens.Automation.Multiuser.AutoMark;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.UI.Controls.Grid;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.TechTrace.Device.Plc.Common;
    using Siemens.TechTrace.Device.Plc.CultureVariant;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Editor.Common;
    using Siemens.TechTrace.Editor.Common.CoreObjectHelper;
    using Siemens.TechTrace.Editor.Common.Library;
    using Siemens.TechTrace.Editor.Common.Mark;
    using Siemens.TechTrace.Editor.Common._Helper;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
    using ITargetClipboardObject = Siemens.Welrator.PlcLanguages.Utilities.Clipboard.ITargetClipboardObject;
    using Command = Siemens.TechTrace.Editor.Common.Command;

    /// <summary>
    /// Command target for copy, paste, delete and subpaste in signals grid.<br />
    /// The command target is attached to the signals view that own the grid.<br />
    /// Unfortunately there are three signals views: Signals, HSCC-Count and Bit-compare-LED.<br />
    /// The signals view that corresponds to this command target is used as sibling in business logic context.
    /// </summary>
    /// <seealso cref="Siemens.TechTrace.Editor.Common.AdapterDlcBase" />
    /// <seealso cref="Siemens.Automation.CommonServices.ICommandTarget" />
    internal sealed class SignalsGridCommandTarget : AdapterDlcBase, ICommandTarget, IServiceProvider
    {
        #region fields

        /// <summary>
        /// Registration ID of this command target.
        /// </summary>
        public static readonly string DlcId = "Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector.SignalsGridCommandTarget";

        /// <summary>
        /// String identifier for resource text of command <see cref="Editor.Common.Command.DeleteObject"/>.
        /// </summary>
        private const string s_DeleteUndoTextResourceId = "Command_UndoRedoText_DeleteSignal";

        /// <summary>
        /// String identifier for resource text of undo operations <see cref="Editor.Common.Command.Paste"/> and <see cref="Editor.Common.Command.SubPaste"/> when using drag'n'drop.
        /// </summary>
        private const string s_DragSignalUndoTextResourceId = "Command_UndoRedoText_DragSignal";

        /// <summary>
        /// String identifier for resource text of undo operations <see cref="Editor.Common.Command.SubPaste"/> when using move'n'drop.
        /// </summary>
        private const string s_MoveSignalUndoTextResourceId = "Command_UndoRedoText_MoveSignal";
        /// <summary>
        /// Name of operations in clipboard when using move'n'drop.
        /// </summary>
        private const string s_OperationMove = "move";

        /// <summary>
        /// Name of operations in clipboard when using copy'n'paste or drag'n'drop.
        /// </summary>
        private const string s_OperationCopy = "copy";

        /// <summary>
        /// Address service that implements technological unit specific conversion of addresses.
        /// </summary>
        private IAddressService m_AddressService;

        /// <summary>
        /// References the command processor.
        /// </summary>
        private ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// References the clipboard.
        /// </summary>
        private IClipboardService m_ClipboardService;

        /// <summary>
        /// Interface to provide all attribute helper functions.
        /// </summary>
        private IAttributeSetHelper m_AttributeSetHelper;
        #endregion fields

        /// <summary>
        /// Gets or sets the simple description of the undo or redo command. <br />
        /// The string identifier for the resource string has to be saved in the automation string. <br />
        /// For details see documentation of <see cref="MultiLanguageString(string, Type, object[])" />.
        /// </summary>
        private Siemens.Automation.Basics.MultiLanguageString SimpleDescription { get; set; }

        #region AdapterDlcBase

        /// <summary>
        /// Implement it to provide special work that has to be done after <see cref="M:IDlc.Attach(IWorkingContext)" />. <br />
        /// Do NOT use it to initialize <see cref="IDlc" /> specific member fields. <br />
        /// For a guideline do NOT use it to place code for logical inner workings of a DLC - that should go in methods. <br />
        /// Only code that has to do with the creation and initialization of the DLC itself should go in here.
        /// </summary>
        protected override void OnPostAttach()
        {
            var dlcManager = base.WorkingContext.DlcManager;
            // The three services are loaded here rather than in the constructor because the
            // working context and its DLC manager are only available after attach. Each one that
            // is loaded is unloaded again in OnPreDetach.
            m_AddressService = BusinessLogicHelper.LoadDlc<IAddressService>(dlcManager, "Siemens.Automation.DomainServices.AddressService", false);
            m_CommandProcessor = BusinessLogicHelper.LoadDlc<ICommandProcessor>(dlcManager, "Siemens.Automation.CommonServices.CommandProcessor", false);
            m_ClipboardService = BusinessLogicHelper.LoadDlc<IClipboardService>(dlcManager, "Siemens.Automation.CommonServices.ClipboardService.Clipboard", false);
            // The attribute set helper is a shared instance and is not loaded through the DLC
            // manager, so OnPreDetach does not unload it.
            m_AttributeSetHelper = AttributeSetHelper.Instance;
        }

        /// <summary>
        /// Implement it to provide special work that has to be done prior <see cref="M:IDlc.Detach()" />. <br />
        /// Do NOT use it to initialize <see cref="IDlc" /> specific member variables. <br />
        /// For a guideline do NOT use it to place code for logical inner workings of a DLC - that should go in methods. <br />
        /// Only code that has to do with the termination of the DLC itself should go in here.<br />
        /// E.g. unload used DLCs.
        /// </summary>
        protected override void OnPreDetach()
        {
            var dlcManager = base.WorkingContext.DlcManager;
            // Any load may have returned null, so each service is unloaded only if it was actually
            // obtained.
            if (m_AddressService != null)
            {
                dlcManager.Unload((IDlc)m_AddressService);
            }
            if (m_CommandProcessor != null)
            {
                dlcManager.Unload((IDlc)m_CommandProcessor);
            }
            if (m_ClipboardService != null)
            {
                dlcManager.Unload((IDlc)m_ClipboardService);
            }
        }

        /// <summary>
        /// Implement it to clone a DLC instance.
        /// </summary>
        /// <param name="workingContext">A working context..</param>
        /// <returns>
        /// A new uninitialized instance.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">A argumnet is null.</exception>
        /// <remarks>
        /// The new instance must not be initialized (e.g. no <see cref="M:IDlc.Attach(IWorkingContext)" />,
        /// no copy of inner "states" etc.). <br />
        /// Call <see cref="M:IDlc.PostAttach()" /> for a new instance to handle sequential initialization.
        /// </remarks>
        protected override IDlc OnClone(IWorkingContext workingContext)
        {
            ExceptionHelper.ThrowIfNull(workingContext, nameof(workingContext));
            // Clones are created bare and go through the same attach and post-attach path as a
            // registered instance, so the service fields are filled by OnPostAttach and never
            // copied from this instance. If attaching fails, the instance is returned without
            // PostAttach and its services stay null.
            IDlc result = new SignalsGridCommandTarget();
            if (result.Attach(workingContext))
            {
                result.PostAttach();
            }
            return result;
        }

        #endregion // AdapterDlcBase

        #region Test if command should be handled

        /// <summary>
        /// Determines whether this command target is responsible for the process of <paramref name="command" />.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// <c>true</c> if this command target is responsible for the process of <paramref name="command" />; otherwise <c>false</c>.
        /// </returns>
        /// <remarks>
        /// Called by command processor. Doesn't appear in context menus. See: <see cref="M:ICommandProcessor.IsCommandTargetResponsible(ICommand)" /> and
        /// <see cref="M:ICommandSpooler.FollowTheLead(ICommand)" />.
        /// </remarks>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return GetIsResponsible(command);
        }

        /// <summary>
        /// Gets whether this command target is responsible for the process of <paramref name="command" />.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// <c>true</c> if this command target is responsible for the process of <paramref name="command" />; otherwise <c>false</c>.
        /// </returns>
        private static bool GetIsResponsible(ICommand command)
        {
            // A missing command ID is treated as an empty string so the comparisons below simply
            // fail instead of throwing.
            var cid = command.CommandID ?? string.Empty;
            var dsc = cid == Siemens.TechTrace.Editor.Common.Command.DeleteObject ||
                cid == Siemens.TechTrace.Editor.Common.Command.Copy ||
                cid == Siemens.TechTrace.Editor.Common.Command.Paste ||
                cid == Siemens.TechTrace.Editor.Common.Command.SubPaste;
            if (dsc)
            {
                var commandObjects = command.CommandObjects;
                if (commandObjects != null && commandObjects.Count > 0)
                {
                    // The first command object is read by index once the collection is known to
                    // hold at least one object. The target is
                    // responsible either for a drop onto the grid's default clipboard target or
                    // for a command that carries at least one signals line.
                    var first = commandObjects[0];
                    if ((first is SignalsGridDefaultClipboardTarget) || commandObjects.OfType<SignalsLine>().Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion // Test if command should be handled

        #region Update user interface

        /// <summary>
        /// Sets the user interface of the <paramref name="command" />.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="updateUi">The object that is responsible for updating user interface information.</param>
        /// <returns>
        /// <c>true</c> when the user interface update has taken place (here: the command to delete can get executed); otherwise <c>false</c>
        /// </returns>
        /// <remarks>
        /// <see cref="M:ICommandTarget.UpdateCommandUI(ICommand, ICommandUIUpdate)" /> is NOT called directly from command spooler.<br />
        /// Instead, <see cref="M:ICommandProcessor.UpdateCommandUI(ICommand)" /> (called by command spooler) is called.<br />
        /// It is <c>true</c> in all cases and return value only mentions that some command target was responsible.<br />
        /// Not that command is actually possible... This fact is expressed by <see cref="P:ICommandUIUpdate.Enabled" />.
        /// </remarks>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            ExceptionHelper.ThrowIfNull(command, nameof(command));

            // The responsibility check is repeated here because the command processor may ask any
            // target, and a false result tells it that another target has to handle the command.
            if (!GetIsResponsible(command))
            {
                return false;
            }

            var cid = command.CommandID ?? string.Empty;
            if (Command.DeleteObject.Equals(cid))
            {
                return UpdateUiDelete(command, updateUi);
            }
            if (Command.Copy.Equals(cid))
            {
                return UpdateUiCopy(command, updateUi);
            }
            if (Command.Paste.Equals(cid))
            {
                return UpdateUiPaste(command, updateUi);
            }
            if (Command.SubPaste.Equals(cid))
            {
                return UpdateUiSubPaste(command, updateUi);
            }
            // Only reached if GetIsResponsible accepts an ID that none of the branches above
            // handles. Returning true reports the command as handled and leaves Enabled unchanged.
            return true;
        }

        /// <summary>
        /// Update the user interface for the delete command.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="updateUI">The update UI.</param>
        /// <returns>
        /// Return value can't take any effect in common user interface.
        /// </returns>
        private static bool UpdateUiDelete(ICommand cmd, ICommandUIUpdate updateUI)
        {
            if (cmd?.CommandObjects == null)
            {
                return false;
            }

            var commandObjects = cmd.CommandObjects;
            var count = commandObjects.Count;
            // Delete is enabled only if every command object is a signals line that holds a signal
            // and whose container and device persistence are both writable. A single other object
            // or an empty placeholder line in the selection makes the counts differ and disables
            // the command. For example, two selected lines plus the empty new-signal row give 3
            // objects but only 2 matches.
            updateUI.Enabled = count > 0 && count == commandObjects.OfType<SignalsLine>().Count(signalsLine => signalsLine.Signal != null && !signalsLine.ConfigurationContainer.ReadOnly && !signalsLine.ConfigurationContainer.DeviceCoreObject.Persistence.IsReadOnly);
            return true;
        }

        /// <summary>
        /// Update the user interface for the copy command.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="updateUI">The update UI.</param>
        /// <returns>
        /// Return value can't take any effect in common user interface.
        /// </returns>
        private static bool UpdateUiCopy(ICommand cmd, ICommandUIUpdate updateUI)
        {
            if (cmd?.CommandObjects == null)
            {
                return false;
            }

            // Copy needs just one line that holds a signal. Write protection is not checked,
            // because copying does not change the configuration.
            var firstSignalsLine = cmd.CommandObjects.OfType<SignalsLine>().FirstOrDefault(sl => sl.Signal != null);
            updateUI.Enabled = firstSignalsLine != null;
            return true;
        }

        /// <summary>
        /// Update the user interface for the paste command.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="updateUI">The update UI.</param>
        /// <returns>
        /// Return value can't take any effect in common user interface.
        /// </returns>
        private bool UpdateUiPaste(ICommand cmd, ICommandUIUpdate updateUI)
        {
            var commandObjects = cmd.CommandObjects;
            // The target container is derived from the command objects. Without one there is
            // nowhere to paste, so the command is shown as disabled while the target still reports
            // that it handled the update.
            var configurationContainer = StrategyClipboardHelper.GetConfigurationContainer(commandObjects);
            if (configurationContainer == null) 
            {
                updateUI.Enabled = false;
                return true;
            }

            if (configurationContainer.ReadOnly || configurationContainer.DeviceCoreObject.Persistence.IsReadOnly)
            {
                updateUI.Enabled = false;
                return true;
            }

            if (commandObjects.OfType<SignalsLine>().Any() || commandObjects[0] is SignalsGridDefaultClipboardTarget)
            {
                var workingContext = base.WorkingContext;
                // For a view context, the clipboard is read through the business logic sibling.
                // This is the signals view this target belongs to; there are several such views.
                if (workingContext.IsViewContext && workingContext.SiblingInBusinessLogicContext != null)
                {
                    workingContext = workingContext.SiblingInBusinessLogicContext;
                }

                using (IClipboardUtility cu = ClipboardUtility.CreateDestinationSiteUtility(workingContext))
                {
                    // A formatter cache passed in the command arguments, for example during a
                    // drag, takes precedence over the one from the clipboard utility.
                    var formatterCache = cmd.Arguments["FormatterCache"] as IFormatterCache ?? cu.FormatterCache;
                    if (formatterCache == null)
                    {
                        updateUI.Enabled = false;
                        return true;
                    }

                    // This is the number of signals that still fit. For example, a limit of 16
                    // with 14 existing signals leaves room for 2. The value can be zero or
                    // negative when the container is already full.
                    var allowedClipCount = configurationContainer.DeviceInformation.MaxNumberOfSignals - configurationContainer.Signals.Count;
                    var clipCount = 0;
                    var iFormatter = (formatterCache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter)?.GetVersionIndependentReadAccess();
                    var typeDescriptors = iFormatter?.ClipboardTypeDescriptors;
                    if (typeDescriptors != null && typeDescriptors.Count > 0)
                    {
                        // Data from another process cannot be resolved to objects here, so only
                        // the tag instances are counted from the type descriptors. Local data is
                        // checked object by object by the helper.
                        if (formatterCache.ClipboardService.IsRemoteDataObject(formatterCache.SharedDataObject))
                        {
                            foreach (var typeDescriptor in typeDescriptors)
                            {
                                if (typeDescriptor.Type.Equals("CF_TAGS") || typeDescriptor.Type.Equals(EAMTZTagData.FullName))
                                {
                                    clipCount += typeDescriptor.GetInstanceCount(ClipboardObjectRoles.Source);
                                }
                            }

                            // If the clipboard holds no countable tag instances, paste stays
                            // enabled. The limit is applied only when at least one tag instance
                            // was counted.
                            if (clipCount > 0 && allowedClipCount < clipCount)
                            {
                                updateUI.Enabled = false;
                            }
                            else
                            {
                                updateUI.Enabled = true;
                            }
                        }
                        else
                        {
                            var clipboardObjects = StrategyClipboardHelper.GetClipboardObjects(iFormatter);
                            updateUI.Enabled = StrategyClipboardHelper.CheckValidClipboardObjects(base.WorkingContext.DlcManager, clipboardObjects, configurationContainer.DeviceCoreObject, allowedClipCount);
                        }
                    }
                    // If there are no type descriptors, Enabled is left as it was, but the update
                    // still counts as handled.
                    return true;
                }
            }
            // Returning false tells the processor that this target did not update the UI for this
            // command.
            return false;
        }

        /// <summary>
        /// Update the user interface for the subpaste command.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="updateUI">The update UI.</param>
        /// <returns>
        /// Return value can't take any effect in common user interface.
        /// </returns>
        private bool UpdateUiSubPaste(ICommand cmd, ICommandUIUpdate updateUI)
        {
            var commandObjects = cmd.CommandObjects;
            var configurationContainer = StrategyClipboardHelper.GetConfigurationContainer(commandObjects);
            if (configurationContainer == null)
            {
                updateUI.Enabled = false;
                return true;
            }

            if (configurationContainer.ReadOnly || configurationContainer.DeviceCoreObject.Persistence.IsReadOnly)
            {
                updateUI.Enabled = false;
                return true;
            }

            if (commandObjects.OfType<SignalsLine>().Any() || commandObjects[0] is SignalsGridDefaultClipboardTarget)
            {
                var workingContext = base.WorkingContext;
                if (workingContext.IsViewContext && workingContext.SiblingInBusinessLogicContext != null)
                {
                    workingContext = workingContext.SiblingInBusinessLogicContext;
                }

                using (IClipboardUtility cu = ClipboardUtility.CreateDestinationSiteUtility(workingContext))
                {
                    var formatterCache = cmd.Arguments["FormatterCache"] as IFormatterCache ?? cu.FormatterCache;
                    if (formatterCache == null)
                    {
                        updateUI.Enabled = false;
                        return true;
                    }

                    // This is the same limit calculation as in UpdateUiPaste. It is used for
                    // copy-like subpastes only; a move within one container does not add signals.
                    var allowedClipCount = configurationContainer.DeviceInformation.MaxNumberOfSignals - configurationContainer.Signals.Count;
                    var clipCount = 0;
                    var iFormatter = (formatterCache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter)?.GetVersionIndependentReadAccess();
                    if (iFormatter != null)
                    {
                        var typeDescriptors = iFormatter.ClipboardTypeDescriptors;
                        if (typeDescriptors != null && typeDescriptors.Count > 0)
                        {
                            if (formatterCache.ClipboardService.IsRemoteDataObject(formatterCache.SharedDataObject))
                            {
                                foreach (var typeDescriptor in typeDescriptors)
                                {
                                    if (typeDescriptor.Type.Equals("CF_TAGS") || typeDescriptor.Type.Equals(EAMTZTagData.FullName))
                                    {
                                        clipCount += typeDescriptor.GetInstanceCount(ClipboardObjectRoles.Source);
                                    }
                                }

                                updateUI.Enabled = !(clipCount > 0 && allowedClipCount < clipCount);
                            }
                            else
                            {
                                var operation = GetSourceOperation(cmd);
                                var clipboardObjects = StrategyClipboardHelper.GetClipboardObjects(iFormatter);
                                // Only the first clipboard object decides whether this is a move.
                                // If it comes from a different container, the operation becomes a
                                // copy, because a signal cannot be moved between containers.
                                var clipboardObject = clipboardObjects.FirstOrDefault()?.RealObject as SignalsLine;
                                if (clipboardObject != null)
                                {
                                    operation = (clipboardObject.ConfigurationContainer == configurationContainer ? operation : s_OperationCopy);
                                }

                                // An operation that is neither copy nor move, including a null
                                // operation when no SourceOperation argument is given for a
                                // subpaste, falls through and leaves Enabled unchanged.
                                switch (operation)
                                {
                                    case s_OperationCopy:
                                        updateUI.Enabled = StrategyClipboardHelper.CheckValidClipboardObjects(base.WorkingContext.DlcManager, clipboardObjects, configurationContainer.DeviceCoreObject, allowedClipCount);
                                        return true;

                                    case s_OperationMove:
                                        // A move needs a real signals line as the drop target.
                                        // Dropping onto the default clipboard target gives no
                                        // position to move to.
                                        var targetLine = commandObjects[0] as SignalsLine;
                                        if (targetLine == null)
                                        {
                                            updateUI.Enabled = false;
                                            return true;
                                        }

                                        var signalsLineCollection = targetLine.SignalsLineCollection;
                                        // Only the first clipboard object that is a signals line
                                        // is compared. Dropping a line onto itself is disabled,
                                        // and any other position enables the move.
                                        foreach (var clipboardObject2 in clipboardObjects)
                                        {
                                            var sourceLine = clipboardObject2.RealObject as SignalsLine;
                                            if (sourceLine != null)
                                            {
                                                var indexSource = signalsLineCollection.IndexOf(sourceLine);
                                                var indexTarget = signalsLineCollection.IndexOf(targetLine);
                                                if (indexSource == indexTarget)
                                                {
                                                    updateUI.Enabled = false;
                                                    return true;
                                                }

                                                updateUI.Enabled = true;
                                                return true;
                                            }
                                        }
                                        break;

                                    default:
                                        break;
                                }

                                return true;
                            }
                        }

                        return true;
                    }

                    // This is reached when no independent formatter is available, so there is
                    // nothing readable to paste.
                    updateUI.Enabled = false;
                    return true;
                }
            }
            return false;
        }

        #endregion // Update user interface

        #region Execute command

        /// <summary>
        /// Handles the execution of the specified <paramref name="command" />.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The command result.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Value cannot be null or empty. - paramName: Value cannot be null or empty. - command</exception>
        /// <remarks>
        /// This method is called by command processor. <see cref="ICommandProcessor.ExecuteCommand"/> and 
        /// <see cref="ICommandSpooler.ExecuteCommand"/>.
        /// </remarks>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            ExceptionHelper.ThrowIfNull(command, nameof(command));

            if (!GetIsResponsible(command))
            {
                // NoActivity lets the command processor pass the command on to another target.
                return new CommandResult(CommandReturnCodes.NoActivity);
            }

            var cid = command.CommandID ?? string.Empty;
            if (Command.DeleteObject.Equals(cid))
            {
                return this.ExecuteCommonDelete(command);
            }
            if (Command.Copy.Equals(cid))
            {
                return this.ExecuteCommonCopy(command);
            }
            if (Command.Paste.Equals(cid))
            {
                return this.ExecuteCommonPaste(command);
            }
            if (Command.SubPaste.Equals(cid))
            {
                return this.ExecuteCommonSubPaste(command);
            }
            return new CommandResult(CommandReturnCodes.NoActivity);
        }

        /// <summary>
        /// Gets the undo behavior (will or will not undo)
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The undo/redo behavior. <br />
        /// TargetUndoBehavior.WillUndo - command is REDO capable. <br />
        /// TargetUndoBehavior.WontUndo - command not changes any objects. (e.g. copy) <br />
        /// TargetUndoBehavior.Unknown - undo behavior is unknown (command undefines whether it changes the state of any object).
        /// </returns>
        /// <remarks>Command target must be identified by <paramref name="command" />.</remarks>
        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            // Copy changes no objects and reports WontUndo. Every other command reports WillUndo,
            // which GetDescription depends on to return the undo text.
            return command?.CommandID == Siemens.TechTrace.Editor.Common.Command.Copy ? TargetUndoBehavior.WontUndo : TargetUndoBehavior.WillUndo;
        }

        /// <summary>
        /// Creates the undo macro.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// Macro type name as <c>string</c> or empty if specified command is not redo capable.
        /// </returns>
        /// <remarks>If command is not redo capable this method returns <c>NULL</c>.<br />
        /// so interface <c>IMacro</c> is not necessary .</remarks>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Gets the command description (to use in global history).
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            ExceptionHelper.ThrowIfNull(command, nameof(command));
            simpleDescription = string.Empty;
            detailedDescription = string.Empty;
            tooltipText = string.Empty;
            // This returns early for copy, because GetUndoBehavior answers WontUndo for it.
            if (!((ICommandTarget)this).GetUndoBehavior(command).Equals(TargetUndoBehavior.WillUndo))
            {
                return;
            }

            var cid = command.CommandID ?? string.Empty;
            if (cid == Siemens.TechTrace.Editor.Common.Command.Copy ||
                cid == Siemens.TechTrace.Editor.Common.Command.DeleteObject ||
                cid == Siemens.TechTrace.Editor.Common.Command.Paste ||
                cid == Siemens.TechTrace.Editor.Common.Command.SubPaste)
            {
                // SimpleDescription holds the text set by the most recent execute on this
                // instance. It must therefore be requested after the matching execute, or it
                // describes an earlier command. For copy it is never set by this class.
                simpleDescription = SimpleDescription;
            }
        }

        /// <summary>
        /// Handles the execution of the command <see cref="Siemens.TechTrace.Editor.Common.Command.DeleteObject"/>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The command result.
        /// </returns>
        private CommandResult ExecuteCommonDelete(ICommand command)
        {
            var commandObjects = command.CommandObjects;
            var hr = new CommandResult(CommandReturnCodes.CommonOk);
            IBaseConfigurationContainer configurationContainer = StrategyClipboardHelper.GetConfigurationContainer(commandObjects);
            if (configurationContainer == null) 
            {
                return new CommandResult(CommandReturnCodes.Failed);
            }

            if (configurationContainer.ReadOnly || configurationContainer.DeviceCoreObject.Persistence.IsReadOnly)
            {
                return new CommandResult(CommandReturnCodes.Failed);
            }

            var firstTag = true;
            // The initial capacity assumes about 10 characters per selected object. This is only a
            // sizing hint for the builder.
            var sbSignalNames = new PEStringBuilder(commandObjects.Count * 10);
            foreach (var signalsLine in commandObjects.OfType<SignalsLine>())
            {
                var signal = signalsLine.Signal;
                if (signal != null)
                {
                    if (!firstTag)
                    {
                        // The culture's list separator joins the names for the undo text, for
                        // example "A;B" or "A,B" depending on the culture.
                        sbSignalNames.Append(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
                    }
                    else
                    {
                        firstTag = false;
                    }

                    // Signals without a name are listed by their address so that the undo text
                    // still identifies them.
                    sbSignalNames.Append(!string.IsNullOrEmpty(signalsLine.Name) ? signalsLine.Name : signalsLine.Address);

                    // Each signal is removed from its own line's container. The write-protection
                    // check above covers only the container derived from all command objects.
                    signalsLine.ConfigurationContainer.RemoveConfigurationSignal(signal);
                }
            }

            this.SimpleDescription = new MultiLanguageString(s_DeleteUndoTextResourceId, typeof(Resources), sbSignalNames.ToString());
            return hr;
        }

        /// <summary>
        /// Handles the execution of the command <see cref="Siemens.TechTrace.Editor.Common.Command.Copy"/>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The command result.
        /// </returns>
        private CommandResult ExecuteCommonCopy(ICommand command)
        {
            using (var cu = ClipboardUtility.CreateSourceSiteUtility(this.WorkingContext, Operation.Copy))
            {
                // Automark is disabled because copying does not modify the project and should not
                // mark objects as changed.
                command.DisableAutomark();
                var iCopy = cu.GetService<ICommonCopy>();
                if (iCopy.CanCopy(command))
                {
                    if (iCopy.AddObjects(command) && iCopy.CopyToClipboard())
                    {
                        return new CommandResult(CommandReturnCodes.CommonOk);
                    }
                    // CanCopy succeeded but adding the objects or writing to the clipboard failed,
                    // which is reported as an exception rather than as no activity.
                    return new CommandResult(CommandReturnCodes.Exception);
                }
                return new CommandResult(CommandReturnCodes.NoActivity);
            }
        }

        /// <summary>
        /// Handles the execution of the command <see cref="Siemens.TechTrace.Editor.Common.Command.Paste"/>.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns>
        /// The command result.
        /// </returns>
        private CommandResult ExecuteCommonPaste(ICommand cmd)
        {
            var hr = new CommandResult(CommandReturnCodes.Failed);
            if (cmd == null)
            {
                return hr;
            }

            var commandObjects = cmd.CommandObjects;
            if (commandObjects == null || commandObjects.Count < 1)
            {
                return hr;
            }

            var configurationContainer = StrategyClipboardHelper.GetConfigurationContainer(commandObjects);
            if (configurationContainer == null)
            {
                return hr;
            }

            if (configurationContainer.ReadOnly || configurationContainer.DeviceCoreObject.Persistence.IsReadOnly)
            {
                return hr;
            }

            var workingContext = base.WorkingContext;
            if (workingContext.IsViewContext && workingContext.SiblingInBusinessLogicContext != null)
            {
                workingContext = workingContext.SiblingInBusinessLogicContext;
            }

            // Paste is executed only when the first object is a grid line or the grid's default
            // target. This matches the condition used by UpdateUiPaste.
            if (!(commandObjects[0] is SignalsLine) && !(commandObjects[0] is SignalsGridDefaultClipboardTarget))
            {
                return hr;
            }

            using (IClipboardUtility cu = ClipboardUtility.CreateDestinationSiteUtility(workingContext))
            {
                var formatterCache = cmd.Arguments["FormatterCache"] as IFormatterCache ?? cu.FormatterCache;
                if (formatterCache == null)
                {
                    return hr;
                }

                var newTagNames = new PEStringBuilder(commandObjects.Count * 10);
                // For Paste, the operation starts out empty. HandleClipboardObjects replaces it
                // with the SourceOperation argument, which may be null.
                string sourceOperation = string.Empty;
                if (this.ExecutePaste(configurationContainer, cmd, formatterCache, newTagNames, ref sourceOperation))
                {
                    // Enable automark for this target
                    cmd.AddAutomarkObject(((ITraceConfigurationReadOnly)BusinessLogicHelper.GetService<ITraceConfiguration>(configurationContainer)).TraceCoreObject);

                    this.SimpleDescription = new MultiLanguageString(s_DragSignalUndoTextResourceId, typeof(Resources), newTagNames.ToString());

                    hr.ReturnCode = CommandReturnCodes.CommonOk;
                }

                return hr;
            }
        }

        /// <summary>
        /// Handles the execution of the command <see cref="Siemens.TechTrace.Editor.Common.Command.SubPaste"/>.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns>
        /// The command result.
        /// </returns>
        private CommandResult ExecuteCommonSubPaste(ICommand cmd)
        {
            var hr = new CommandResult(CommandReturnCodes.Failed);
            if (cmd == null)
            {
                return hr;
            }

            var commandObjects = cmd.CommandObjects;
            if (commandObjects == null || commandObjects.Count < 1)
            {
                return hr;
            }

            var configurationContainer = StrategyClipboardHelper.GetConfigurationContainer(commandObjects);
            if (configurationContainer == null)
            {
                return hr;
            }

            if (configurationContainer.ReadOnly || configurationContainer.DeviceCoreObject.Persistence.IsReadOnly)
            {
                return hr;
            }

            PEStringBuilder newTagNames;
            bool executePasteOk;
            var workingContext = base.WorkingContext;
            if (workingContext.IsViewContext && workingContext.SiblingInBusinessLogicContext != null)
            {
                workingContext = workingContext.SiblingInBusinessLogicContext;
            }

            // The source operation is read before pasting because ExecutePaste lets a move bypass
            // the signal-limit check.
            var sourceOperation = GetSourceOperation(cmd);
            using (IClipboardUtility cu = ClipboardUtility.CreateDestinationSiteUtility(workingContext))
            {
                var formatterCache = cmd.Arguments["FormatterCache"] as IFormatterCache ?? cu.FormatterCache;
                if (formatterCache == null)
                {
                    return hr;
                }

                newTagNames = new PEStringBuilder(commandObjects.Count * 10);
                executePasteOk = this.ExecutePaste(configurationContainer, cmd, formatterCache, newTagNames, ref sourceOperation);
            }

            if (executePasteOk)
            {
                // HandleClipboardObjects may return the operation unchanged from the argument.
                // Normalizing it again here makes the comparison independent of case. The
                // operation may be null while the paste still succeeded, for example when
                // symbols were dropped without a SourceOperation argument.
                sourceOperation = sourceOperation?.ToLower(CultureInfo.InvariantCulture);
                // A move within the grid gets its own undo text. All other successful subpastes
                // are described as a drag.
                this.SimpleDescription = (sourceOperation == s_OperationMove ? new MultiLanguageString(s_MoveSignalUndoTextResourceId, typeof(Resources), newTagNames.ToString()) : new MultiLanguageString(s_DragSignalUndoTextResourceId, typeof(Resources), newTagNames.ToString()));
            }

            hr.ReturnCode = (executePasteOk ? CommandReturnCodes.CommonOk : CommandReturnCodes.Failed);
            return hr;
        }

        #endregion

        /// <summary>
        /// Query the requested service from this command target.
        /// </summary>
        /// <param name="serviceType">The service type to query.</param>
        /// <returns>The requested service or null if this command target doesn't provide such service.</returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(ICommandProcessor))
            {
                return m_CommandProcessor;
            }
            if (serviceType == typeof(IClipboardService))
            {
                return m_ClipboardService;
            }
            // The target returns itself so that the clipboard utilities can reach this command
            // target through the service provider.
            if (serviceType == typeof(ICommandTarget))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Executes the paste operation
        /// </summary>
        /// <param name="configurationContainer">The configuration container.</param>
        /// <param name="cmd">The command.</param>
        /// <param name="formatterCache">The formatter cache.</param>
        /// <param name="newTagNames">The new tag names used for building undo description.</param>
        /// <param name="sourceOperation">The source operation.</param>
        /// <returns>Returns true if paste succeeded, false otherwise.</returns>
        private bool ExecutePaste(IBaseConfigurationContainer configurationContainer, ICommand cmd, IFormatterCache formatterCache, PEStringBuilder newTagNames, ref string sourceOperation)
        {
            var iFormatter = (formatterCache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter)?.GetVersionIndependentReadAccess();
            var commandObjects = cmd.CommandObjects;
            if (commandObjects == null || commandObjects.Count < 1)
            {
                return false;
            }

            if (iFormatter != null)
            {
                var clipboardObjects = StrategyClipboardHelper.GetClipboardObjects(iFormatter);
                // The remaining capacity is checked against everything on the clipboard. A move is
                // allowed even when this check fails, because reordering within a container does
                // not increase the signal count.
                var isValidClipboardObjects = StrategyClipboardHelper.CheckValidClipboardObjects(base.WorkingContext.DlcManager, clipboardObjects, configurationContainer.DeviceCoreObject, configurationContainer.DeviceInformation.MaxNumberOfSignals - configurationContainer.Signals.Count);
                if (isValidClipboardObjects || sourceOperation == s_OperationMove)
                {
                    return HandleClipboardObjects(clipboardObjects, configurationContainer, cmd, ref newTagNames, ref sourceOperation);
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the source operation of clipboard.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns>The source operation of clipboard.</returns>
        private static string GetSourceOperation(ICommand cmd)
        {
            // The argument is normalized to lower case so that it matches the operation constants.
            // A plain Paste without the argument counts as copy; a SubPaste without it stays null.
            var sourceOperation = cmd.Arguments["SourceOperation"] as string;
            if (sourceOperation != null)
            {
                sourceOperation = sourceOperation.ToLower(CultureInfo.InvariantCulture);
            }
            else if (cmd.CommandID == Siemens.TechTrace.Editor.Common.Command.Paste)
            {
                sourceOperation = s_OperationCopy;
            }

            return sourceOperation;
        }

        /// <summary>
        /// Handles the clipboard objects.
        /// </summary>
        /// <param name="clipboardObjects">The clipboard objects.</param>
        /// <param name="configurationContainer">The configuration Container.</param>
        /// <param name="cmd">The command.</param>
        /// <param name="newTagNames">The new tag names used for building undo description.</param>
        /// <param name="sourceOperation">The source operation.</param>
        /// <returns>Returns true if clipboard objects could be handled successfully.</returns>
        private bool HandleClipboardObjects(IEnumerable<ITargetClipboardObject> clipboardObjects, IBaseConfigurationContainer configurationContainer, ICommand cmd, ref PEStringBuilder newTagNames, ref string sourceOperation)
        {
            var hasNewObjects = false;
            var targetLine = cmd.CommandObjects[0] as SignalsLine;
            var lineCollection = targetLine?.SignalsLineCollection;
            var gridSelectionManager = lineCollection?.SelectionManager;
            // If there is no target line, for example on a drop onto the default target, the
            // insert index starts at 0.
            var indexTargetLine = lineCollection == null ? 0 : lineCollection.IndexOf(targetLine);
            var copiedObjects = new List<object>();

            // The sourceOperation passed in by the caller is discarded and re-read from the
            // command arguments. For Paste this yields null, which selects the plain-paste branch
            // below.
            sourceOperation = cmd.Arguments["SourceOperation"] as string;
            sourceOperation = sourceOperation?.ToLower(CultureInfo.InvariantCulture);

            foreach (var clipboardObject in clipboardObjects)
            {
                var realObject = clipboardObject.RealObject;
                var sourceLine = realObject as SignalsLine;
                if (sourceLine?.Signal != null)
                {
                    // The operation is updated for each object, and the result carries over to the
                    // next one. Once a foreign-container line turns the operation into copy, the
                    // following lines are copied too, and the caller's undo text follows the last
                    // value.
                    sourceOperation = (sourceLine.ConfigurationContainer == configurationContainer ? sourceOperation : s_OperationCopy);
                    switch (sourceOperation)
                    {
                        case s_OperationMove:
                          
                            // Procedure 'Move': just move tags (no copy and no delete necessary):
                            // if no tags are available (only empty row is available): new row will not be deleted 
                            if (configurationContainer.Signals.Count > 0)
                            {
                                // Moved lines are collected so they can be selected again after
                                // the operation.
                                copiedObjects.Add(sourceLine);

                                // new empty row must not be deleted
                                // PME305167: delete row only if line is a not empty signal line
                                if (targetLine.Signal == null)
                                {
                                    // When the drop target is the empty new-signal row, the index
                                    // is moved back one so the signal lands before that row, which
                                    // must stay at the end.
                                    indexTargetLine--;
                                }

                                var indexSource = lineCollection.IndexOf(sourceLine);
                                StrategyClipboardHelper.BuildUndoDescription(ref newTagNames, !string.IsNullOrWhiteSpace(sourceLine.Name) ? sourceLine.Name : sourceLine.Address);
                                // If the target lies above the source, the target line shifts down
                                // after the move, so its index is looked up again. Moving further
                                // lines in this way keeps their order. Moving downward keeps the
                                // same index.
                                configurationContainer.MoveConfigurationSignal(sourceLine.Signal, indexTargetLine);
                                if (indexTargetLine < indexSource)
                                {
                                    indexTargetLine = lineCollection.IndexOf(targetLine);
                                }

                                hasNewObjects = true;
                            }

                            break;

                        case s_OperationCopy:

                            // Procedure 'Copy': create new tag and set attributes of tag in sourceLine to this new tag
                            // if no tags are available (only empty row is available): new row will always be added 
                            StrategyClipboardHelper.CreateSignal(configurationContainer, sourceLine);
                            // The new signal's line is taken as the one just before the last row.
                            // This assumes the grid always ends with the empty new-signal row and
                            // that CreateSignal appends.
                            if (lineCollection != null)
                            {
                                copiedObjects.Add(lineCollection[lineCollection.Count - 2]);
                            }
                            StrategyClipboardHelper.BuildUndoDescription(ref newTagNames, sourceLine.Name);
                            hasNewObjects = true;
                            break;

                        default:
                            break;
                    }

                    // If command is paste, only add a new signal to the grid. If clipboardobject is a SignalsLine take over attributes in the new tag
                    if (cmd.CommandID == Siemens.TechTrace.Editor.Common.Command.Paste && sourceOperation == null)
                    {
                        StrategyClipboardHelper.CreateSignal(configurationContainer, sourceLine);
                        if (lineCollection != null)
                        {
                            copiedObjects.Add(lineCollection[lineCollection.Count - 2]);
                        }
                        StrategyClipboardHelper.BuildUndoDescription(ref newTagNames, !string.IsNullOrWhiteSpace(sourceLine.Name) ? sourceLine.Name : sourceLine.Address);
                        hasNewObjects = true;
                    }
                }

                // Trace configuration signals are added by name, or by address when there is no
                // name, rather than by copying their attributes.
                if (realObject is ITraceConfigurationSignal traceConfigurationSignal)
                {
                    // add tags to signal grid in graphic configuration
                    var config = !string.IsNullOrWhiteSpace(traceConfigurationSignal.Name) ? traceConfigurationSignal.Name : traceConfigurationSignal.Address;
                    StrategyClipboardHelper.CreateSignal(configurationContainer, config);
                    StrategyClipboardHelper.BuildUndoDescription(ref newTagNames, config);
                    hasNewObjects = true;
                }

                if (realObject is ICoreObject realObjectAsCoreObject)
                {
                    // drag'n'drop of symbols array from symbol browse dialog can contain core objects of deleted symbols
                    if (!realObjectAsCoreObject.IsDeleting && !realObjectAsCoreObject.IsDeleted)
                    {
                        // Symbol from symbol browse dialog is dropped
                        var coreAttributes = m_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(realObjectAsCoreObject);
                        // The symbol name is wrapped in double quotes to form the signal's
                        // reference text.
                        var config = "\"" + coreAttributes.Name + "\"";
                        StrategyClipboardHelper.CreateSignal(configurationContainer, config);
                        StrategyClipboardHelper.BuildUndoDescription(ref newTagNames, config);
                        hasNewObjects = true;
                    }
                }
                else if (realObject is GenericClipboardFormattable clipboardFormattable)
                {
                    // Symbol from symbol browse file dialog is dropped
                    if (clipboardFormattable.Type == "CF_TAGS" && !string.IsNullOrEmpty(clipboardFormattable.Data))
                    {
                        // The helper returns the number of idents it handled. Only a positive
                        // count counts as a change. Several idents end up in reverse order.
                        if (StrategyClipboardHelper.HandleIdents(base.WorkingContext.DlcManager, clipboardFormattable.Data, configurationContainer.DeviceCoreObject, ident =>
                        {
                            // symbols with same name but different symbol path are treated as different symbols
                            // attention: when inserting several idents they will be inserted in reversed order!
                            StrategyClipboardHelper.CreateSignal(configurationContainer, ident.Display());
                        }, ref newTagNames) > 0)
                        {
                            hasNewObjects = true;
                        }
                    }
                    // Signal of signalgrid is dropped
                    else if (clipboardFormattable.Type == typeof(SignalsLine).FullName && !string.IsNullOrEmpty(clipboardFormattable.Data))
                    {
                        hasNewObjects = this.AddSignalToSignalGridFromXml(configurationContainer, ref newTagNames, clipboardFormattable, hasNewObjects);
                    }
                }
            }
            
            // The selection is replaced with the moved or copied lines. Signals created from
            // symbols or XML are not in the list, so with such a drop the selection is cleared.
            gridSelectionManager?.CreateSelection(System.Array.Empty<string>(), copiedObjects.ToArray());

            return hasNewObjects;
        }


        /// <summary>
        /// Add a signal to signal grid (from xml)
        /// </summary>
        /// <param name="configurationContainer">The configuration Container.</param>
        /// <param name="newTagNames">The new tag names used for building undo description.</param>
        /// <param name="clipboardFormattable">The clipboardFormattable value.</param>
        /// <param name="hasNewObjects">The hasNewObjects.</param>
        /// <returns>Returns true if hasNewObjects is true.</returns>
        private bool AddSignalToSignalGridFromXml(IBaseConfigurationContainer configurationContainer, ref PEStringBuilder newTagNames, GenericClipboardFormattable clipboardFormattable, bool hasNewObjects)
        {
            using (var stringreader = new StringReader(clipboardFormattable.Data))
            {
                using (var xmlReader = SecureXmlReader.Create(stringreader))
                {
                    // Elements that are missing stay empty, so a partial XML still produces a
                    // signal as long as one of the three values is present.
                    var name = string.Empty;
                    var comment = string.Empty;
                    var address = string.Empty;
                    while (MetaDataHelper.ReadToElement(xmlReader))
                    {
                        switch (xmlReader.LocalName)
                        {
                            case nameof(SignalsLine.Name):
                                name = xmlReader.ReadElementContentAsString();
                                break;

                            case nameof(SignalsLine.Comment):
                                comment = xmlReader.ReadElementContentAsString();
                                break;

                            case "AddressInformation":
                                address = xmlReader.GetAttribute("address");
                                // The element's content is skipped after its attribute is read;
                                // otherwise the read loop would stop on the same element again.
                                xmlReader.Read();
                                break;

                            default:
                                xmlReader.Read();
                                break;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(name) || !string.IsNullOrWhiteSpace(address) || !string.IsNullOrWhiteSpace(comment))
                    {
                        // The name is preferred, then the address. A signal that has only a
                        // comment is created with an empty reference.
                        var nameIfPresent = !string.IsNullOrWhiteSpace(name) ? name : (!string.IsNullOrWhiteSpace(address) ? address : string.Empty);
                        StrategyClipboardHelper.CreateSignal(configurationContainer, nameIfPresent, !string.IsNullOrWhiteSpace(comment) ? comment : string.Empty);
                        StrategyClipboardHelper.BuildUndoDescription(ref newTagNames, nameIfPresent);
                        hasNewObjects = true;
                    }
                }
            }

            // The incoming flag is passed through, so a failed parse never resets a change
            // reported by earlier objects.
            return hasNewObjects;
        }
    }
}
