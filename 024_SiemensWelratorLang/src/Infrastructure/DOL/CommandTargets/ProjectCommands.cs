/*
 * Command target that handles a single command id. Execute sends that command to PrepareTarget.
 * For each core object among the command objects, PrepareTarget runs the same steps as copying a
 * library master copy into the project. First comes a Blocklogic repair when the PLC is
 * repair-relevant, with feedback logged to the default context. Then the MDD persistent cache is
 * updated if the target is relevant for it. Any other command, and a null command, returns Ok
 * without doing anything. The description, undo, macro and UI-update members return fixed values.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensionFacade;
using Siemens.Welrator.Lang.Infrastructure.DOL.Utilities;


namespace Siemens.Welrator.Lang.Infrastructure.DOL.CommandTargets
{
    /// <summary>
    /// Defines the command target functionalities for the command target 'Iecpl.Infrastructure'.
    /// </summary>
    [SuppressMessage("ReSharper", "SuggestVarOrType_SimpleTypes")]
    [SuppressMessage("ReSharper", "SuggestVarOrType_Elsewhere")]
    sealed partial class ProjectCommands : DlcBase, ICommandTarget
    {
        #region ICommandTarget Members

        /// <inheritdoc />
        public CommandResult Execute(ICommand command)
        {
            // A null or unknown command falls through to Ok.
            if (command != null && command.CommandID == s_PrepareIncompleteTargets)
            {
                return PrepareTarget(command);
            }
            return new CommandResult(CommandReturnCodes.Ok);
        }

        /// <inheritdoc />
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // The same fixed descriptions are returned for every command.
            simpleDescription = new MultiLanguageString(@"SimpleDesc");
            detailedDescription = new MultiLanguageString(@"DetailedDesc");
            tooltipText = new MultiLanguageString(@"ToolTipText");
        }

        /// <inheritdoc />
        public bool IsResponsible(ICommand command)
        {
            // Unlike Execute, a null command is rejected here.
            if (command == null)
                throw new System.ArgumentNullException(nameof(command));

            if (command.CommandID == s_PrepareIncompleteTargets)
            {
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.ConditionalUndoable;
        }

        /// <inheritdoc />
        public string CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        /// <inheritdoc />
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // False for every command, so the UI state is never updated by this target.
            return false;
        }
        /// <summary>
        /// remark: The following methods are called by VBA via their GUID with COM including the GUID's of the target objects.
        /// Consequently External changes are required if invoking signatures are modified.
        /// </summary>
        private void HandleCopy_LibraryMasterCopy_ToProject(ICoreObject targetObject, bool logMessage)
        {
            // Repair applies only to a target that is not an online controller target, is not
            // disabled for IECPL, has no program blocks folder and whose version info supports the
            // PLC.
            if (IecplPortalUtilities.IsIecplRepairRelevantPlc(targetObject))
            {
                // When logMessage is false the context is null, and the repair posts no feedback
                // at all.
                var feedbackContext = logMessage
                    ? WorkingContext.GetCommonService<IFeedbackService>().DefaultContext
                    : null;

                IecplPortalUtilities.RepairIecplInstallation(feedbackContext, new []{targetObject});
            }

            // Checked whether or not the repair ran.
            if (targetObject.IsMddCacheRelevantTarget())
            {
                var mddPersistentCache =
                    WorkingContext.DlcManager.LoadByDlcId<IMddPersistentCache>(DlcIds.Iecpl.BlockLogic.MddPersistentCache);

                mddPersistentCache.UpdatePersistentCache_OfChangedTarget(targetObject);
            }
        }


        /// <summary>
        /// Prepares each target among the command's objects as a copy into the project does: repair and cache update.
        /// </summary>
        private CommandResult PrepareTarget(ICommand command)
        {
            // Null CommandObjects still returns Ok.
            if (command.CommandObjects != null)
            {
                foreach (object commandObject in command.CommandObjects)
                {
                    // Entries that are not core objects are skipped.
                    if (commandObject is ICoreObject targetObject)
                    {
                        HandleCopy_LibraryMasterCopy_ToProject(targetObject, true);
                    }
                }
            }
            // Ok is returned whatever the individual targets did.
            return new CommandResult(CommandReturnCodes.Ok);
        }

        #endregion

        #region private members

        /// <summary>
        /// The one command id this target answers for.
        /// </summary>
        private const string s_PrepareIncompleteTargets = "Iecpl.Infrastructure.InitializeIncompleteTargets";

        #endregion
    }
}
