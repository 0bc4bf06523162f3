/*
 * Answers access-control queries for commands and tokens, so that safety-relevant changes in an
 * open project go through failsafe login and a transaction that can span nested commands. Each
 * command is queried twice. In the pre phase, a special use case may log in to the affected PLCs,
 * and a transaction is opened. In the post phase, recognized by an "AccessRights" argument,
 * pending password requests are handled and the transaction's access right and token are returned.
 * All shared state lives in the transaction-handling service, and collaborators are resolved
 * lazily from the registrations made in OnPostAttach and then cached.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.Openness.Mapper.AccessControl.Internal;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Tia.Utilities;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal abstract class FailsafeAccessControlProviderBase : AbstractDlc, IAccessControlProviderFeedback, IAccessControlProvider
    {
        /// <summary>
        /// Backing fields for the lazy properties below; each is filled on first successful read
        /// and never cleared in this class.
        /// </summary>
        private IFailsafeAccessControlTransactionHandling m_AccessControlTransactionHandling;
        private INotificationTrace m_NotificationTrace;
        private IEngineeringAccess m_EngineeringAccess;
        private IPrimaryProjectManager m_ProjectManager;
        private IFailsafeAccessControl m_FailsafeAccessControl;
        private ISafetyGlobalSettings m_FSafetyGlobalSettings;

        private IPrimaryProjectManager ProjectManager
        {
            get
            {
                // The ?? pattern caches only non-null results, so a Resolve that returns null is
                // retried on the next read.
                return m_ProjectManager ?? (m_ProjectManager = Resolve<IPrimaryProjectManager>());
            }
        }

        private IFailsafeAccessControlTransactionHandling FAccessControlTransactionHandling
        {
            get
            {
                // Resolved against the project context present at first read and then cached, so
                // later reads keep that instance; the "as" cast yields null if the provider
                // service does not implement the transaction-handling interface.
                return m_AccessControlTransactionHandling ?? (m_AccessControlTransactionHandling = Resolve<IFailsafeAccessControlProviderService>(ModelUtilities.GetProjectContext(ProjectManager)) as IFailsafeAccessControlTransactionHandling);
            }
        }

        private IEngineeringAccess EngineeringAccess
        {
            get
            {
                return m_EngineeringAccess ?? (m_EngineeringAccess = Resolve<IEngineeringAccess>());
            }
        }

        private INotificationTrace NotificationTrace
        {
            get
            {
                return m_NotificationTrace ?? (m_NotificationTrace = Resolve<INotificationTrace>());
            }
        }

        private IFailsafeAccessControl FailsafeAccessControl
        {
            get
            {
                return m_FailsafeAccessControl ?? (m_FailsafeAccessControl = Resolve<IFailsafeAccessControl>(ModelUtilities.GetProjectContext(ProjectManager)));
            }
        }

        private ISafetyGlobalSettings SafetyGlobalSettings
        {
            get
            {
                return m_FSafetyGlobalSettings ?? (m_FSafetyGlobalSettings = Resolve<ISafetyGlobalSettings>());
            }
        }

        protected bool IsOpennessModifyingAccess
        {
            get
            {
                return EngineeringAccess.ModifyingAccess;
            }
        }

        protected bool IsProjectOpen
        {
            get
            {
                return ProjectManager.PrimaryProject != null;
            }
        }

        public AccessControlProviderResult RequestAuthorization(ICommand command)
        {
            // With no primary project there is nothing to protect, so a default-constructed result
            // is returned without touching any transaction state.
            if (!IsProjectOpen)
            {
                return new AccessControlProviderResult();
            }

            bool isPostCommand = IsPostCommand(command);
            bool isTransactionBoundary = FAccessControlTransactionHandling.IsTransactionBoundary(command);

            return RequestAuthorizationInternal(command, isTransactionBoundary, isPostCommand);
        }

        public void NotifyAccessDenied(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The post phase is closed for the denied command before deciding whether the whole
            // transaction must be torn down.
            FAccessControlTransactionHandling.FinishPostCommand(command);
            // Cleanup runs only once no command remains running, which means the outermost command
            // of the transaction was the one denied.
            if (!FAccessControlTransactionHandling.CommandRunning)
            {
                CleanupAfterCloseOfFirstCommand(command);
            }
        }

        /// <summary>
        /// Maps each interface that the lazy properties and the checks resolve to its Dlc; the
        /// use-case factory is registered by type, not by Dlc.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IPrimaryProjectManager>(Dlcs.ProjectManager);
            Register<IEngineeringAccess>(Dlcs.EngineeringAccess);
            Register<IFailsafeAccessControlProviderService>(Dlcs.FailsafeAccessControlProviderService);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<INotificationTrace>(Dlcs.NotificationTrace);
            Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
            Register<ISpecialAccessUseCaseFactory, SpecialAccessUseCaseFactory>();
            Register<ISafetyGlobalSettings>(Dlcs.SafetyGlobalSettings);
        }

        protected AccessControlProviderResult RequestAuthorizationInternal(ICommand command, bool isTransactionBoundary, bool isPostCommand)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Set on every call, before the early return, so the transaction handler always sees
            // the current Openness state.
            FAccessControlTransactionHandling.OpennessTransactionIsActive = IsOpennessModifyingAccess;

            // Dev settings, password-suppressed commands and online commands are granted with the
            // default result and never start a command or transaction.
            if (IsNoPasswordRequestRequired(command))
            {
                return CreateDefaultAccessControlProviderResult();
            }

            AccessControlProviderResult result;
            if (isPostCommand)
            {
                result = RequestPostCommandAuthorization(command, isTransactionBoundary);
            }
            else
            {
                result = RequestPreCommandAuthorization(command, isTransactionBoundary);
            }

            return result;
        }

        private AccessControlProviderResult RequestPreCommandAuthorization(ICommand command, bool isTransactionBoundary)
        {
            var result = CreateDefaultAccessControlProviderResult();

            // The command is registered and traced first, so every later path (finalize, post
            // phase or cleanup) has a started command to end.
            FAccessControlTransactionHandling.CommandStarted(command);
            NotificationTrace.StartCommand(command);

            // UI login is allowed only when no modifying Openness access is active; under Openness
            // only the current login state is read.
            if (TryHandlePreCommandExecutionAuthorization(command, !IsOpennessModifyingAccess, isTransactionBoundary, out AccessRight special_access_right))
            {
                result.Access = special_access_right;
                // Only the first command in the queue marks the special use case active, which
                // later suppresses HandlePendingPwRequests in the post phase.
                if (FAccessControlTransactionHandling.IsFirstCommandInQueue)
                {
                    FAccessControlTransactionHandling.SpecialCommandUseCaseIsActive = true;
                }
                // A denied special command is finished and its trace ended here, because its
                // access is already decided.
                if (result.Access == AccessRight.Denied) //Authentication failed
                {
                    FinalizeDeniedSpecialCommand(command);
                }
            }
            else
            {
                // Commands without a special use case open a transaction only at the outermost
                // boundary, so nested commands join the existing one.
                if (FAccessControlTransactionHandling.IsOutermostTransactionBoundary(command))
                {
                    FAccessControlTransactionHandling.InitTransaction(command);
                }
            }

            return result;
        }

        private AccessControlProviderResult RequestPostCommandAuthorization(ICommand command, bool isTransactionBoundary)
        {
            var result = CreateDefaultAccessControlProviderResult();
            // Only a transaction boundary or the outermost Openness multi-command resolves the
            // transaction; inner commands keep the default Granted result without a token.
            if (isTransactionBoundary || FAccessControlTransactionHandling.IsOutermostOpennessMultiCommand(command))
            {
                HandlePendingPwRequestIfNeeded(command);

                // The access right comes from the whole transaction, not from this command, so a
                // denial anywhere in it denies the closing command.
                result.Access = FAccessControlTransactionHandling.GetTransactionAccessRight();
                // Under Openness a denial is also written into the command result as a Fail with
                // an exception; otherwise the transaction identifier becomes the token.
                if (IsOpennessModifyingAccess && result.Access == AccessRight.Denied)
                {
                    UpdateCommandResultForDeniedOpennessCommand(command);
                }
                else
                {
                    result.Token = FAccessControlTransactionHandling.GetTransactionIdentifier();
                }
            }

            // A denied command is not finished here; NotifyAccessDenied closes its post phase
            // instead.
            if (result.Access != AccessRight.Denied)
            {
                FAccessControlTransactionHandling.FinishPostCommand(command);
            }
            NotificationTrace.EndCommand(command, false);
            return result;
        }

        /// <summary>
        /// "Safety" is the token of every granted default result; tokens later checked by
        /// RequestAuthorization(string) use the "Safety#" prefix.
        /// </summary>
        private static AccessControlProviderResult CreateDefaultAccessControlProviderResult()
        {
            return new AccessControlProviderResult(AccessRight.Granted, "Safety");
        }

        private void FinalizeDeniedSpecialCommand(ICommand command)
        {
            if (IsOpennessModifyingAccess)
            {
                UpdateCommandResultForDeniedOpennessCommand(command);
            }
            FAccessControlTransactionHandling.CommandFinished(command);
            NotificationTrace.EndCommand(command, false);
        }

        /// <summary>
        /// Password requests are skipped when the command was already cancelled or a special use
        /// case already handled login in the pre phase.
        /// </summary>
        private void HandlePendingPwRequestIfNeeded(ICommand command)
        {
            if (!IsCommandAlreadyCanceledExplicitly(command) && !FAccessControlTransactionHandling.SpecialCommandUseCaseIsActive)
            {
                FAccessControlTransactionHandling.HandlePendingPwRequests();
            }
        }

        private static bool IsCommandAlreadyCanceledExplicitly(ICommand command)
        {
            // Tests the Cancel flag bit within the return code, so other flags set alongside it do
            // not hide the cancellation.
            return (command.CommandResult.ReturnCode & CommandReturnCodes.Cancel) > 0;
        }

        private bool IsNoPasswordRequestRequired(ICommand command)
        {
            // Short-circuits in this order, so dev settings are checked before the command itself
            // is inspected.
            return IsAccessEnforcedByDevSettings() || CanBeExecutedWithoutPassword(command) || IsOnlineCommand(command);
        }

        private bool IsOnlineCommand(ICommand command)
        {
            // A command whose working context is not an offline scope counts as online and needs
            // no password.
            return !IecplUtilitiesWrapper.GetInstance().IsScopeOffline(command.WorkingContext);
        }

        /// <summary>
        /// Returns true only if a use case claims the command and yields PLCs; an empty PLC list
        /// still returns false with access Granted.
        /// </summary>
        private bool TryHandlePreCommandExecutionAuthorization(ICommand incomingCommand, bool canShowUI, bool isTransactionBoundary, out AccessRight accessRight)
        {
            bool isHandled = false;
            accessRight = AccessRight.Granted;

            if (Resolve<ISpecialAccessUseCaseFactory>().TryGetResponsibleAccessUseCase(incomingCommand, out var useCase) && useCase.TryGetAffectedPlcsFromCommand(incomingCommand, out var plcs))
            {
                // The transaction is opened before the logins, so RegisterNeedsPwRequest below has
                // a transaction to record into.
                if (isTransactionBoundary || FAccessControlTransactionHandling.IsFirstCommandInQueue)
                {
                    FAccessControlTransactionHandling.InitTransaction(incomingCommand);
                }
                foreach (var plc in plcs)
                {
                    var loginState = canShowUI ? FailsafeAccessControl.Login(plc, WorkingContext) : FailsafeAccessControl.GetLoginState(((IFObject)plc).ExtractEncapsulatedCoreObject());
                    // Keeps the larger of the running value and this PLC's state in the enum's
                    // order, so the value never moves back down.
                    accessRight = accessRight < loginState ? loginState : accessRight;
                    isHandled = true;
                    if (accessRight == AccessRight.Denied)
                    {
                        break;
                    }
                    // Reached only for PLCs that were not denied; the loop stops at the first
                    // Denied, and later PLCs are neither logged in nor registered.
                    FAccessControlTransactionHandling.RegisterNeedsPwRequest(plc.UniqueId);
                }
            }
            return isHandled;
        }

        private bool CanBeExecutedWithoutPassword(ICommand command)
        {
            // Suppression applies only outside modifying Openness access and only while the global
            // settings allow safety modifications.
            return !IsOpennessModifyingAccess && SafetyGlobalSettings.SafetyModificationsPossible && Resolve<ISpecialAccessUseCaseFactory>().GetSpecialCommandDeterminer().IsPasswordSuppressedCommandId(command);
        }

        protected bool IsPostCommand(ICommand command)
        {
            // The post phase is recognized solely by an argument key named "AccessRights"; its
            // value is not read.
            if (command.Arguments.AllKeys.Any(t => t.ToString().Equals("AccessRights")))
            {
                return true;
            }

            return false;
        }

        public AccessControlProviderResult RequestAuthorization(string token)
        {
            var failSafeToken = "Safety#";
            var feedback = new AccessControlProviderResult(AccessRight.Granted, token);
            // Null tokens, tokens without the prefix and the bare prefix "Safety#" are returned as
            // Granted and echo the given token.
            if (IsAccessEnforcedByDevSettings() || token?.StartsWith(failSafeToken) != true || token.Length <= failSafeToken.Length)
            {
                return feedback;
            }

            // The transaction is finished before the per-PLC checks, so each id is requested
            // outside it.
            if (token.StartsWith(failSafeToken))
            {
                FAccessControlTransactionHandling.FinishTransaction();
            }

            // Example: "Safety#A,B" is split into ids "A" and "B", each is passed to
            // RequestAccessByToken, the sequence is cut at a Denied right by TakeUntil, and Max
            // picks the highest remaining right as the result.
            feedback.Access = token.Substring(failSafeToken.Length).Split(new[] { ',' }).Select(plcId => FAccessControlTransactionHandling.RequestAccessByToken(plcId)).TakeUntil(accessRight => accessRight == AccessRight.Denied).Max();

            return feedback;
        }

        private bool IsAccessEnforcedByDevSettings()
        {
            // Either developer setting turns off the password flow in both the command and the
            // token paths.
            return Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.TestPasswordDialog) || Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.DisableAccessControlOptimizations);
        }

        private static void UpdateCommandResultForDeniedOpennessCommand(ICommand command)
        {
            // The modified result is assigned back to the command, so the change holds even if the
            // getter hands out a copy.
            var result = command.CommandResult;
            result.Exception = new FailsafeUserException("FeedbackSafetyTia", FeedbackMessage.Fail_NoRigthsForCommand, Array.Empty<MultilingualText>());
            result.ReturnCode = CommandReturnCodes.Fail;
            command.CommandResult = result;
        }

        /// <summary>
        /// Tears down the transaction after the denied outermost command and clears the
        /// special-use-case flag, so the next command starts from a fresh state.
        /// </summary>
        private void CleanupAfterCloseOfFirstCommand(ICommand command)
        {
            FAccessControlTransactionHandling.FinishTransaction();
            FAccessControlTransactionHandling.SpecialCommandUseCaseIsActive = false;
            FAccessControlTransactionHandling.IsOutermostBoundaryCommandCanceled = true;

            NotificationTrace.EndCommand(command, false);
        }
    }
}
