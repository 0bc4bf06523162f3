/*
 * Handles three menu commands for instruction profiles: adding a profile, activating one and
 * deactivating one, by setting the Default attribute on profile objects. The object frame attaches
 * it as a DLC with a working context. The command processor and the instruction profile service
 * are loaded lazily from that context on first use, so Attach must come before any command call.
 * For each command, IsResponsible and UpdateCommandUI use GetIsResponsible and GetIsEnabled to
 * decide whether it applies and is enabled, Execute dispatches to the matching action, and
 * GetDescription supplies localized undo texts. Adding a profile can itself run the activate and
 * edit-object commands through the command processor, and access control gets an operation name
 * per command from the mapping provider that GetService returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Manages the commands for the InstructionProfile concept
    /// </summary>
    internal class InstructionProfileViewLogic : IDlc, ICommandTarget, IServiceProvider
    {
        #region Fields

        /// <summary>
        /// Command identifiers compared with ICommand.CommandID in the responsibility, enablement,
        /// dispatch, description and access-control code; the edit-object ID is only sent by
        /// AddNewProfile, because GetIsResponsible never accepts it.
        /// </summary>
        private const string s_MenuActionAddProfileCommandId = "MenuAction.AddProfile";

        private const string s_ApplicationEditObjectCommandId = "Application.EditObject";

        private const string s_MenuActionActivateProfileCommandId = "MenuAction.ActivateProfile";
        
        private const string s_MenuActionDeactivateProfileCommandId = "MenuAction.DeactivateProfile";

        /// <summary>
        /// Message of the ObjectDisposedException thrown by CheckForDetach.
        /// </summary>
        private const string s_DetachCalled = "Detach already called";

        /// <summary>
        /// The working context.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// True if this object is already detached. Runtime checks are not supported by Object Frame.
        /// </summary>
        private bool m_DetachCalled;

        /// <summary>
        /// Cached by the CommandProcessor property after the first load; null until then.
        /// </summary>
        private ICommandProcessor m_CommandProcessor;

        private ResourceManager m_InstructionProfileResourceManager;

        /// <summary>
        /// Cached by the InstructionProfileService property; that property is read on every
        /// responsibility check, so the load happens with the first command query.
        /// </summary>
        private IInstructionProfileService m_InstructionProfileService;

        /// <summary>
        /// Full type name returned as the DLC class name and used as the object name of the
        /// disposed-object exception.
        /// </summary>
        private readonly string m_ClassName = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor.InstructionProfileViewLogic";

        #endregion

        #region Properties

        /// <summary>
        /// Loads the command processor from the working context's DLC manager on first access and
        /// caches it. Throws InvalidOperationException when the load yields nothing of the expected
        /// type. It reads m_WorkingContext, so it is only usable after Attach.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get
            {
                if (m_CommandProcessor == null)
                {
                    m_CommandProcessor = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
                    if (m_CommandProcessor == null)
                    {
                        throw new InvalidOperationException(string.Format("Unable to load service [{0}]", "Siemens.Automation.CommonServices.CommandProcessor"));
                    }
                }

                return m_CommandProcessor;
            }
        }

        /// <summary>
        /// Creates and caches a resource manager over InstructionProfileResources, the source of
        /// the undo texts read in GetDescription.
        /// </summary>
        private ResourceManager InstructionProfileResourceManager
        {
            get
            {
                if (m_InstructionProfileResourceManager == null)
                {
                    m_InstructionProfileResourceManager = new ResourceManager(typeof(InstructionProfileResources));
                    if (m_InstructionProfileResourceManager == null)
                    {
                        throw new InvalidOperationException(string.Format("Unable to get service InstructionProfileResourceManager", Array.Empty<object>()));
                    }
                }

                return m_InstructionProfileResourceManager;
            }
        }

        /// <summary>
        /// Loads the instruction profile service on first access, passing false as the second
        /// argument to Load, and caches it. A failed load or a wrong type throws
        /// InvalidOperationException, and then every responsibility check throws as well.
        /// </summary>
        private IInstructionProfileService InstructionProfileService
        {
            get
            {
                if (m_InstructionProfileService == null)
                {
                    m_InstructionProfileService = m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileService", false) as IInstructionProfileService;
                    if (m_InstructionProfileService == null)
                    {
                        throw new InvalidOperationException(string.Format("Unable to load service [{0}]", "Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileService"));
                    }
                }

                return m_InstructionProfileService;
            }
        }

        #endregion

        #region IDlc interface

        /// <summary>
        /// Refuses to attach after Detach and rejects a null context; the stored context is what
        /// all lazily loaded services come from.
        /// </summary>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            CheckForDetach();

            m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
            return true;
        }

        void IDlc.PostAttach()
        {
            CheckForDetach();
        }

        void IDlc.PreDetach()
        {
            // Nothing to do, because it is not necessary to unregister via services.
        }

        PreDetachResults IDlc.CanUnload
        {
            get { return PreDetachResults.Success; }
        }

        /// <summary>
        /// Only sets the flag. Cached services stay referenced, and any later Attach, PostAttach,
        /// Clone or WorkingContext access throws ObjectDisposedException.
        /// </summary>
        void IDlc.Detach()
        {
            m_DetachCalled = true;
        }

        /// <summary>
        /// Builds a fresh instance bound to the given context instead of copying cached services;
        /// PostAttach runs only if Attach reports success, which this class always does.
        /// </summary>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            CheckForDetach();

            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            IDlc clone = new InstructionProfileViewLogic();
            if (clone.Attach(workingContext))
            {
                clone.PostAttach();
            }

            return clone;
        }

        string IDlc.ClassName
        {
            get { return m_ClassName; }
        }

        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                CheckForDetach();
                return m_WorkingContext;
            }
        }

        #endregion

        #region ICommandTarget interface

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return GetIsResponsible(command);
        }

        /// <summary>
        /// When ProjectStateHelper.IsCommandInReadonlyProject returns false, the command is claimed
        /// (true) and shown disabled whatever its ID. Otherwise it is claimed only if
        /// GetIsResponsible accepts it, and then enabled according to GetIsEnabled.
        /// </summary>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (!ProjectStateHelper.IsCommandInReadonlyProject(command))
            {
                updateUI.Enabled = false;
                return true;
            }
            bool isResponsible = GetIsResponsible(command);
            if (isResponsible)
            {
                updateUI.Enabled = GetIsEnabled(command);
            }
            return isResponsible;
        }

        /// <summary>
        /// Matches UpdateCommandUI: when the helper returns false, this reports success without
        /// doing anything. Otherwise a command runs only if it is both handled and enabled, and an
        /// unhandled or disabled command yields CommandFailure.
        /// </summary>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (!ProjectStateHelper.IsCommandInReadonlyProject(command))
            {
                return new CommandResult(CommandReturnCodes.CommandSuccessful);
            }
            CommandResult result = new CommandResult(CommandReturnCodes.CommandFailure);
            if (GetIsResponsible(command) && GetIsEnabled(command))
            {
                switch (command.CommandID)
                {
                    case s_MenuActionAddProfileCommandId:
                        result = AddNewProfile(command);
                        break;

                    case s_MenuActionActivateProfileCommandId:
                        result = MenuActionActivate(command);
                        break;

                    case s_MenuActionDeactivateProfileCommandId:
                        result = MenuActionDeactivate(command);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("Unexpected command {0}", command.CommandID));
                }
            }

            return result;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            // Returns OwnUndo for every command, whatever its ID.
            return TargetUndoBehavior.OwnUndo;
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            // No macro text is produced for any command.
            return null;
        }

        void ICommandTarget.GetDescription(ICommand command,
                                           out MultiLanguageString simpleDescription,
                                           out MultiLanguageString detailedDescription,
                                           out MultiLanguageString tooltipText)
        {
            // Each handled command reads three resource keys: the simple, detailed and tooltip
            // undo texts. Any other ID throws, so this must only be called for the three profile
            // commands.
            switch (command.CommandID)
            {
                case s_MenuActionAddProfileCommandId:
                    simpleDescription = InstructionProfileResourceManager.GetString("AddProfile_UndoSimpleDescription");
                    detailedDescription =
                        InstructionProfileResourceManager.GetString("AddProfile_UndoDetailedDescription");
                    tooltipText = InstructionProfileResourceManager.GetString("AddProfile_UndoToolTipText");
                    break;

                case s_MenuActionActivateProfileCommandId:
                    simpleDescription = InstructionProfileResourceManager.GetString("ActivateProfile_UndoSimpleDescription");
                    detailedDescription =
                        InstructionProfileResourceManager.GetString("ActivateProfile_UndoDetailedDescription");
                    tooltipText = InstructionProfileResourceManager.GetString("ActivateProfile_UndoToolTipText");
                    break;	
                case s_MenuActionDeactivateProfileCommandId:
                    simpleDescription = InstructionProfileResourceManager.GetString("DeactivateProfile_UndoSimpleDescription");
                    detailedDescription =
                        InstructionProfileResourceManager.GetString("DeactivateProfile_UndoDetailedDescription");
                    tooltipText = InstructionProfileResourceManager.GetString("DeactivateProfile_UndoToolTipText");
                    break;

                default:
                    throw new InvalidOperationException(string.Format("Unexpected command {0}", command.CommandID));
            }
        }

        #endregion

        #region IServiceProvider interface

        object IServiceProvider.GetService(Type serviceType)
        {
            // Only the access-control mapping provider is offered, built around
            // GetAcpOperationInfo; any other service type yields null.
            if (serviceType == typeof(Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.IAcpMappingProvider))
            {
                return Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.AcpMappingProviderFactory.Create(GetAcpOperationInfo);
            }
            return null;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Guard run at the start of attach, post-attach, clone and context access; it throws
        /// ObjectDisposedException once Detach has run.
        /// </summary>
        private void CheckForDetach()
        {
            if (m_DetachCalled)
            {
                throw new ObjectDisposedException(m_ClassName, s_DetachCalled);
            }
        }
			
		/// <summary>
        /// Determines wether or not the control is responsible on the specified command.
        /// </summary>
        /// <param name="command">The command to check.</param>
        /// <returns>true or false.</returns>
        private bool GetIsResponsible(ICommand command)
        {
            // Both conditions must hold: the service reports profiling as available, and the ID is
            // one of the three profile commands. Reading the service property may trigger its lazy
            // load.
            return InstructionProfileService.IsInstructionProfilingAvailable &&
                   (command.CommandID.Equals(s_MenuActionAddProfileCommandId) ||
                    command.CommandID.Equals(s_MenuActionActivateProfileCommandId) ||
                    command.CommandID.Equals(s_MenuActionDeactivateProfileCommandId));
        }

        /// <summary>
        /// Determines wether or not the profile commands are enabled for the current selection.
        /// </summary>
        /// <param name="command">The current command.</param>
        /// <returns>true or false.</returns>
        private bool GetIsEnabled(ICommand command)
        {
            // Starts disabled; each branch below only sets the value for its own ID, so any other
            // ID stays false.
            bool result = false;

            if (command.CommandID.Equals(s_MenuActionAddProfileCommandId))
            {
                result = true;
            }

            if (command.CommandID.Equals(s_MenuActionActivateProfileCommandId))
            {
                // Activation needs exactly one selected object: more than one disables it, and an
                // empty selection leaves it false.
                if (command.CommandObjects.Count > 1)
                {
                    result = false;
                }
                else if (command.CommandObjects.Count == 1)
                {
                    ICoreObject instructionProfileCoreObject = command.CommandObjects[0] as ICoreObject;
                    if (instructionProfileCoreObject != null)
                    {
                        IInstructionProfileAttributes instructionProfileAttributes =
                            instructionProfileCoreObject.GetAttributeSet<IInstructionProfileAttributes>();

                        // Enabled only for a profile not yet marked Default, so selecting the
                        // current default profile disables Activate. A selected object that is not
                        // an ICoreObject leaves it disabled.
                        result = !instructionProfileAttributes.Default;
                    }
                }
            }

            if (command.CommandID.Equals(s_MenuActionDeactivateProfileCommandId))
            {
                // With exactly one selection, Deactivate is enabled when that object is marked
                // Default.
                if (command.CommandObjects.Count == 1)
                {
                    ICoreObject instructionProfileCoreObject = command.CommandObjects[0] as ICoreObject;
                    if (instructionProfileCoreObject != null)
                    {
                        IInstructionProfileAttributes instructionProfileAttributes =
                            instructionProfileCoreObject.GetAttributeSet<IInstructionProfileAttributes>();

                        result = instructionProfileAttributes.Default;
                    }
                }
                else if (InstructionProfileService.ActiveProfile != null && command.CommandObjects.Contains(InstructionProfileService.ActiveProfile))
                {
                    // With zero or several selections, Deactivate is enabled when the service's
                    // active profile is among them; for example, selecting three profiles that
                    // include the active one enables it.
                    result = true;
                }
            }
            return result;
        }

        private CommandResult AddNewProfile(ICommand command)
        {
            CommandResult result =  new CommandResult(CommandReturnCodes.CommandFailure);
            // Expects the first command object to be a virtual folder whose model parent is the
            // core object that will contain the new profile.
            IVirtualFolder virtualFolder = (IVirtualFolder)command.CommandObjects[0];

            ICoreObject containerObject = (ICoreObject) virtualFolder.ModelParent;

            // A null result from the service means no profile was created, and the method returns
            // CommandFailure.
            ICoreObject newInstructionProfile = InstructionProfileService.CreateNewProfile(containerObject);
            if (newInstructionProfile != null)
            {
                result = new CommandResult(CommandReturnCodes.CommandSuccessful);
                // When no profile is active yet, the new one is activated by running the activate
                // command through the command processor, and that command's result replaces the
                // success result.
                if (InstructionProfileService.ActiveProfile == null)
                {
                    NameObjectCollection parameters = new NameObjectCollection();
                    ICommand activateCommand = CommandProcessor.CreateCommand(
                        s_MenuActionActivateProfileCommandId, null, parameters);
                    activateCommand.CommandObjects = new object[] { newInstructionProfile };
                    ICommand executedCommand = CommandProcessor.Execute(activateCommand);
                    result = executedCommand.CommandResult;
                }

                // The edit-object command opens the new profile only if creation and any
                // activation succeeded. Its result becomes the overall result, so a failure there
                // reports failure even though the profile was created.
                if (result.ReturnCode == CommandReturnCodes.CommandSuccessful)
                {
                    
                    NameObjectCollection parameters = new NameObjectCollection();
                    ICommand openPropertiesCommand = CommandProcessor.CreateCommand(
                        s_ApplicationEditObjectCommandId, null, parameters);
                    openPropertiesCommand.CommandObjects = new object[] { newInstructionProfile };
                    var RetVal = CommandProcessor.Execute(openPropertiesCommand);
                    result = RetVal.CommandResult;
                }
            }

            return result;
        }

        private CommandResult MenuActionActivate(ICommand command)
        {
            // Relies on GetIsEnabled, which Execute checks first, having confirmed a single
            // ICoreObject selection.
            ICoreObject instructionProfileCoreObject = command.CommandObjects[0] as ICoreObject;
            IInstructionProfileAttributes instructionProfileAttributes =
                instructionProfileCoreObject.GetAttributeSet<IInstructionProfileAttributes>();

            // Clears Default on the current active profile before setting it on the selected one.
            // In this order, a selected profile that is already the active one still ends up
            // marked Default.
            if (InstructionProfileService.ActiveProfile != null)
            {
                IInstructionProfileAttributes activeInstructionProfileAttributes = InstructionProfileService.ActiveProfile.GetAttributeSet<IInstructionProfileAttributes>();
                activeInstructionProfileAttributes.Default = false;
            }

            instructionProfileAttributes.Default = true;
            return new CommandResult(CommandReturnCodes.CommandSuccessful);
        }

        private CommandResult MenuActionDeactivate(ICommand command)
        {
            
            // Clears Default on every selected object that has it, which covers the
            // multi-selection case GetIsEnabled allows; each object must be an ICoreObject or the
            // cast throws.
            foreach (var activeProfileObj in command.CommandObjects)
            {
                var instructionProfileAttributes = ((ICoreObject)activeProfileObj).GetAttributeSet<IInstructionProfileAttributes>();
                if (instructionProfileAttributes.Default)
                {
                    instructionProfileAttributes.Default = false;
                }
            }

            return new CommandResult(CommandReturnCodes.CommandSuccessful);
        }
    
        /// <summary>
        /// Runs lazily as an iterator. Add maps to operation "Add", activate and deactivate map to
        /// "Modify", and any other ID yields nothing. The single entry pairs the operation with the
        /// access-control root object found from the first command object.
        /// </summary>
        private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            string OperationName;
            if (command.CommandID == s_MenuActionAddProfileCommandId)
            {
                OperationName = "Add";
            }
            else if (command.CommandID == s_MenuActionActivateProfileCommandId ||
                     command.CommandID == s_MenuActionDeactivateProfileCommandId)
            {
                OperationName = "Modify";
            }
            else
            {
                yield break;
            }
            AcpOperation operation = new AcpOperation(OperationName, null);
            AcpRootObject acpRootObjectByDomainObject = AcpRootObjectHelper.GetFromDomainObject(command.CommandObjects[0]);
            yield return new AcpOperationInfo(acpRootObjectByDomainObject, operation);
        }

        #endregion // Methods
    }
}
