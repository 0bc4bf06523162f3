/*
 * Opens the failsafe password dialogs (offline login, online login, define, change or revoke) and
 * the confirmation message boxes for disabling safety mode or restarting its timer, and tells
 * subscribers when a controller's authorization changes. OnPostAttach registers the needed
 * services, creates the three maps and subscribes to model notifications and login-state changes;
 * OnPreDetach disposes the current dialog and unsubscribes. Subscribers join through the explicit
 * AuthorizationStateChanged event, where handlers are grouped by the failsafe info object of their
 * target. Dialog outcomes, model changes and login-state changes all end in
 * FireAuthorizationChangedEvent, which stores the new login state and invokes the handlers kept
 * for that controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Umac.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Core.AccessControl;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.FObjectFactory;
using Siemens.Automation.CoreBaseServices.ContextInformation;
using Siemens.Automation.ObjectFrame.ORM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Runs as a DLC, so services are reached through Register and Resolve. It implements both the
    /// public dialog interfaces and the authorization event source, and all of them share the same
    /// dialog field and handler map.
    /// </summary>
    public sealed class ProtectionDialogManager : AbstractDlc, IAuthorizationStateChanged, IDisposable, IFailsafePasswordDialog, IProtectionDialogManager
    {
        /// <summary>
        /// Holds the dialog control that is currently open or last shown, so that at most one
        /// dialog control is kept alive. Every Open…Dialog method disposes the previous one before
        /// creating a new one, and OnPreDetach and Dispose release it.
        /// </summary>
        Control m_UserControl;

        /// <summary>
        /// NotificationId for FKey objects which are created or deleted
        /// </summary>
        NotificationId m_NotificationFKeyId;
        /// <summary>
        /// NotificationId for FInfo objects which are created or deleted
        /// </summary>
        NotificationId m_NotificationFInfoId;
        /// <summary>
        /// NotificationId for FProgramSettings gets attribute changed
        /// </summary>
        NotificationId m_NotificationFProgramSettingsId;

        /// <summary>
        /// NotificationId for FKey object gets attribute changed
        /// </summary>
        NotificationId m_NotificationFKeyChangedId;

        /// <summary>
        /// Dictionary with FKey ObjectId as Key and associated Controller ObjectId as Value.
        /// </summary>
        IDictionary<ObjectId, ObjectId> m_DictionaryFKeyControllerTarget;
        /// <summary>
        /// Dictionary with FInfo ObjectId as Key and associated Controller ObjectId as Value.
        /// </summary>
        IDictionary<ObjectId, ObjectId> m_DictionaryFInfoConrtollerTarget;
        /// <summary>
        /// Dictionary with FInfo ObjectId as key and eventhandler as value. If fire event occurs, the correct eventhandler will be called depends on the FInfo ObjectId.
        /// </summary>
        IDictionary<ObjectId, EventHandler<AuthorizationEventArgs>> m_InvokationDictionary;
        /// <summary>
        /// Counts how often on register method is called (should be 0 or 1)
        /// </summary>
        int m_EventCounter;

        /// <summary>
        /// An identifier which prevents performance loss by multiple registration on this event.
        /// </summary>
        bool m_LoginStateChangedRegistered;

        /// <summary>
        /// Resolved only when the working context has the project scope; outside that scope it
        /// stays null, so every use must sit behind IsWorkingContextInScopeProject.
        /// </summary>
        private ISafetyUmacEventing m_SafetyUmacEventing;

        /// <summary>
        /// The only constructor is private and empty; all setup happens in OnPostAttach.
        /// </summary>
        private ProtectionDialogManager()
        {
        }

        /// <summary>
        /// Each of these properties calls Resolve on every access, so they can be used only after
        /// OnPostAttach has registered the matching services.
        /// </summary>
        ISafetyGlobalSettings SafetyGlobalSettings => Resolve<ISafetyGlobalSettings>();
        IFailsafePassword FailsafePassword => Resolve<IFailsafePassword>();
        IFailsafeAccessControl FailsafeAccessControl => Resolve<IFailsafeAccessControl>();
        IFeedbackService FeedbackService => Resolve<IFeedbackService>();
        ICoreContext CoreContext => Resolve<ICoreContext>();
        /// <summary>
        /// Cached notification service; filled lazily on first access of the property below.
        /// </summary>
        INotificationService m_NotificationService;
        INotificationService NotificationService
        {
            get
            {
                // The lookup is repeated on each access while the helper returns null, so callers
                // must still check the property for null, as RegisterPasswordEvents and
                // UnregisterPasswordEvents do.
                if (m_NotificationService == null)
                {
                    // If null then this is a project tree context
                    m_NotificationService = BusinessLogicHelper.GetNotificationService(WorkingContext);
                }
                return m_NotificationService;
            }
        }

        /// <summary>
        /// Resource ids for the message box titles; LogFeedback resolves them through a
        /// MultiLanguageString bound to this type.
        /// </summary>
        private const string ConfirmDialogRestartTimerCaption = "HeadingCaptionConfirmDialogRestartTimer";
        private const string ConfirmDialogWithTimeoutCaption = "HeadingCaptionConfirmDialogWithTimeout";
        private const string ConfirmDialogCaption = "HeadingCaptionConfirmDialog";

        #region AbstractDlc
        /// <summary>
        /// On post attach.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Every service used by the properties and by ExtendPlcName is registered here, before
            // the dictionaries are built and the events are subscribed, because the notification
            // handlers resolve these services as soon as they run.
            Register<ISafetyGlobalSettings>(Welrator.Safety.Interface.Dlcs.SafetyGlobalSettings);
            Register<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>(Welrator.Safety.Interface.Dlcs.FEngineFacadeDlc);
            Register<IFeedbackService>(Welrator.Safety.Interface.Dlcs.FeedbackService);
            Register<IFailsafePassword>(Welrator.Safety.Interface.Dlcs.FailsafePasswordService);
            Register<IFailsafeAccessControl>(Welrator.Safety.Interface.Dlcs.FailsafeAccessControl);
            Register<ICoreContext>(Welrator.Safety.Interface.Dlcs.CoreContext);

            // The UMAC eventing service is registered and resolved only in project scope;
            // RegisterPasswordEvents and UnregisterPasswordEvents rely on the same check before
            // touching it.
            if (IsWorkingContextInScopeProject())
            {
                Register<ISafetyUmacEventing>(Welrator.Safety.Interface.Dlcs.SafetyUmacEventingDlc);
                m_SafetyUmacEventing = Resolve<ISafetyUmacEventing>();
            }


            // The maps must exist before RegisterPasswordEvents, since the notification and
            // login-state handlers read and write them at once.
            m_DictionaryFKeyControllerTarget = new Dictionary<ObjectId, ObjectId>();
            m_DictionaryFInfoConrtollerTarget = new Dictionary<ObjectId, ObjectId>();
            m_InvokationDictionary = new Dictionary<ObjectId, EventHandler<AuthorizationEventArgs>>();

            RegisterPasswordEvents();
            RegisterLoginStateChangedEvent();
        }

        /// <summary>
        /// On pre detach.
        /// </summary>
        protected override void OnPreDetach()
        {
            // Disposes the open dialog first and then drops all subscriptions, so no handler of
            // this instance runs after detach.
            if (m_UserControl != null)
            {
                m_UserControl.Dispose();
                m_UserControl = null;
            }
            UnregisterPasswordEvents();
            UnregisterLoginStateChangedEvent();
        }
        #endregion

        #region IAuthorizationStateChanged Members

        /// <summary>
        /// Handlers are not kept in one delegate but split per failsafe info object, so that
        /// FireAuthorizationChangedEvent invokes only the subscribers of the affected controller.
        /// </summary>
        event EventHandler<AuthorizationEventArgs> IAuthorizationStateChanged.AuthorizationStateChanged
        {
            add
            {
                // A null handler is rejected with ArgumentNullException.
                if (value == null) throw new ArgumentNullException("value");

                // The handler's Target must be an IAuthorizationTarget: a handler on another type
                // fails the cast, and a static handler has a null Target, which makes the
                // FailsafeInfo access throw.
                ICoreObject failsafeInfo = ((IAuthorizationTarget)value.Target).FailsafeInfo;
                // Records the FKey and FInfo of the subscriber's controller, so that later create,
                // delete and login-state notifications for it can be matched to a controller id.
                UpdateDictionariesByFailsafeInfo(failsafeInfo);

                // The null placeholder lets the next line combine unconditionally, because
                // Delegate.Combine with null returns the other delegate, so the first handler for
                // an id becomes the whole entry.
                if (!m_InvokationDictionary.ContainsKey(failsafeInfo.Id))
                {
                    m_InvokationDictionary.Add(failsafeInfo.Id, null);
                }
                // Several subscribers of the same failsafe info share one multicast delegate;
                // adding the same handler twice makes it run twice.
                m_InvokationDictionary[failsafeInfo.Id] = (EventHandler<AuthorizationEventArgs>) Delegate.Combine(m_InvokationDictionary[failsafeInfo.Id], value);
            }
            remove
            {
                // Removing looks up the entry with the indexer, so removing a handler whose
                // failsafe info id was never added throws KeyNotFoundException.
                if (value == null) throw new ArgumentNullException("value");

                ICoreObject failsafeInfo = ((IAuthorizationTarget)value.Target).FailsafeInfo;
                // Delegate.Remove returns null when the last handler is removed, and the entry is
                // then dropped so the map holds no empty slots.
                m_InvokationDictionary[failsafeInfo.Id] = (EventHandler<AuthorizationEventArgs>) Delegate.Remove(m_InvokationDictionary[failsafeInfo.Id], value);
                if (m_InvokationDictionary[failsafeInfo.Id] == null)
                {
                    m_InvokationDictionary.Remove(failsafeInfo.Id);
                }

            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Dispose the used resources.
        /// </summary>
        public void Dispose()
        {
            // Unlike OnPreDetach, this leaves the field set and leaves all subscriptions in place.
            if (m_UserControl != null)
            {
                m_UserControl.Dispose();
            }
        }
        #endregion

        #region IFailsafePasswordDialog Members
        /// <summary>
        /// Offline login for a password supplied by the caller: the dialog compares the input with
        /// that password instead of reading the one stored for the CPU.
        /// </summary>
        bool IFailsafePasswordDialog.OpenPasswordDialog(ObjectId cpuId, string cpuName, IPassword password, IPasswordType passwordType, IWorkingContext workingContext)
        {
            // cpuId and cpuName are not checked here; password, passwordType and workingContext
            // are required.
            if (password == null) throw new ArgumentNullException("password");
            if (passwordType == null) throw new ArgumentNullException("passwordType");
            if (workingContext == null) throw new ArgumentNullException("workingContext");

            IFailsafePasswordDialogContext protectionDialogContext = new ProtectionDialogContext(cpuId, cpuName, password, passwordType);
            // A non-view context cannot host the dialog, so the call is handed to the view through
            // the BlToViewIntermediary callback.
            if (!workingContext.IsViewContext)
            {
                // Context is not a view context, than was <Goes to password dialog> selected.
                return OpenPasswordDialogWithContextUsingViewWorkingContext(protectionDialogContext);
            }
            return OpenOfflineLoginPasswordDialogWithContext(protectionDialogContext, workingContext);
        }

        /// <summary>
        /// Offline login against the password stored for the CPU; as above, a non-view context is
        /// routed through the view callback.
        /// </summary>
        bool IFailsafePasswordDialog.OpenPasswordDialog(ObjectId cpuId, IWorkingContext workingContext)
        {
            if (workingContext == null) throw new ArgumentNullException("workingContext");
            if (!workingContext.IsViewContext)
            {
                // Context is not a view context, than was <Goes to password dialog> selected.
                return OpenPasswordDialodUsingViewWorkingContext(cpuId);
            }
            return OpenOfflineLoginPasswordDialog(cpuId, workingContext);
        }

        /// <summary>
        /// Online login is accepted only in a view context; there is no fallback through the view
        /// callback as in the other overloads.
        /// </summary>
        bool IFailsafePasswordDialog.OpenPasswordDialog(ObjectId cpuId, IWorkingContext workingContext, VerifyPasswordCallback callback, IUnspecificOnlineCpu onlineCpu)
        {
            if (workingContext == null) throw new ArgumentNullException("workingContext");
            if (!workingContext.IsViewContext) throw new ArgumentException("The working context is no view context.");
            return OpenOnlinePasswordDialog(cpuId, workingContext, callback, onlineCpu);
        }

        /// <summary>
        /// Shows a Yes/No confirmation naming the CPU and the collective signature; the message
        /// text depends on whether the controller supports timestamps.
        /// </summary>
        bool IFailsafePasswordDialog.OpenDisableSafetyModeConfirmationDialog(string collectiveProgramSignature, ICoreObject controllerTarget)
        {
            if (collectiveProgramSignature == null) throw new ArgumentNullException("collectiveProgramSignature");
            // FailsafeObjectFactory is not among the services registered in OnPostAttach here; it
            // is used the same way in all the methods that wrap a core object as an IFCpu.
            IFCpu controller = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            IMessageCell message;
            if (controller.FProgramSettings.FeatureIsSupported(SafetyFeature.TimeStampSupport))
            {
                // any supported FeatureSet (from FV2200) checks with timestamps
                message = LogFeedback(controller, collectiveProgramSignature, ProtectionDialogManager.ConfirmDialogWithTimeoutCaption, "ConfirmDeactivateSafetyModeWithTimeout");
            }
            else
            {
                // FeatureSet FV2100 or older; otherwise there may be a new FeatureSet which has to be considered in the future
                message = LogFeedback(controller, collectiveProgramSignature, ProtectionDialogManager.ConfirmDialogCaption, "ConfirmDeactivateSafetyMode");
            }
            // Only an explicit Yes counts as consent; any other confirmation result returns false.
            return message.ConfirmationResult == Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Yes;
        }

        /// <summary>
        /// Without timestamp support, &amp;&amp; short-circuits, so no message box is shown and
        /// false is returned; with it, the result is true only if the user answers Yes.
        /// </summary>
        bool IFailsafePasswordDialog.OpenRestartTimerConfirmationDialog(string collectiveProgramSignature, ICoreObject controllerTarget)
        {
            if (collectiveProgramSignature == null) throw new ArgumentNullException("collectiveProgramSignature");
            IFCpu controller = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            return controller.FProgramSettings.FeatureIsSupported(SafetyFeature.TimeStampSupport) && LogFeedback(controller, collectiveProgramSignature, ProtectionDialogManager.ConfirmDialogRestartTimerCaption, "ConfirmRestartTimerDeactivatedSafetyMode").ConfirmationResult == Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Yes;
        }

        #endregion

        #region IProtectionDialogManager

        /// <summary>
        /// The permission check comes before argument validation, so when modifications are not
        /// allowed the user sees the error message box and false is returned even for a null or
        /// non-view context.
        /// </summary>
        bool IProtectionDialogManager.OpenDefineDialog(ObjectId plcId, IWorkingContext workingContext)
        {
            if (AreSafetyModificationsPossible())
            {
                if (workingContext == null) throw new ArgumentNullException("workingContext");
                if (!workingContext.IsViewContext) throw new InvalidOperationException("The working context isn't a view context.");
                return OpenDefinePasswordDialog(plcId, workingContext);
            }
            return false;
        }

        /// <summary>
        /// Same gate and checks as OpenDefineDialog, leading to the change or revoke dialog.
        /// </summary>
        bool IProtectionDialogManager.OpenChangeDialog(ObjectId plcId, IWorkingContext workingContext)
        {
            if (AreSafetyModificationsPossible())
            {
                if (workingContext == null) throw new ArgumentNullException("workingContext");
                if (!workingContext.IsViewContext) throw new InvalidOperationException("The working context isn't a view context.");
                return OpenChangePasswordDialog(plcId, workingContext);
            }
            return false;
        }

        /// <summary>
        /// Same gate and checks as OpenDefineDialog, leading to the offline login dialog that
        /// checks the password stored for the controller.
        /// </summary>
        bool IProtectionDialogManager.OpenLoginDialog(ObjectId plcId, IWorkingContext workingContext)
        {
            if (AreSafetyModificationsPossible())
            {
                if (workingContext == null) throw new ArgumentNullException("workingContext");
                if (!workingContext.IsViewContext) throw new InvalidOperationException("The working context isn't a view context.");
                return OpenOfflineLoginPasswordDialog(plcId, workingContext);
            }
            return false;
        }

        /// <summary>
        /// Logs in without a dialog: the given password is checked against the CPU, and only on
        /// success is PasswordIsSet stored and announced; a wrong password returns false and
        /// changes no state.
        /// </summary>
        bool IProtectionDialogManager.SetAuthorization(ObjectId plcId, SecureString password)
        {
            bool safetyAuthorizationSetting = false;
            if (AreSafetyModificationsPossible())
            {
                // a setting of a password, read from the F-CPU failsafe program is supposed
                IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(CoreContext.LookupInstance(plcId));
                safetyAuthorizationSetting = FailsafePassword.CheckPassword(cpu, password);
                if (safetyAuthorizationSetting)
                {
                    FireAuthorizationChangedEvent(plcId, AccessRight.PasswordIsSet);
                }
            }
            return safetyAuthorizationSetting;
        }

        /// <summary>
        /// Not gated by AreSafetyModificationsPossible: it always stores NotAuthorized and notifies
        /// the controller's subscribers.
        /// </summary>
        void IProtectionDialogManager.RemoveAuthorization(ObjectId plcId)
        {
            FireAuthorizationChangedEvent(plcId, AccessRight.NotAuthorized);
        }
        #endregion

        #region private members

        /// <summary>
        /// Shared by every dialog opener so that the previous control is released before the field
        /// is overwritten.
        /// </summary>
        private void DisposeUserControlBeforeOpenDialog()
        {
            if (m_UserControl != null)
            {
                m_UserControl.Dispose();
                m_UserControl = null;
            }
        }

        /// <summary>
        /// The online dialog gets the caller's verification callback, so this class neither checks
        /// the password nor changes login state or fires events for it; it only reports whether the
        /// dialog ended with OK.
        /// </summary>
        private bool OpenOnlinePasswordDialog(ObjectId cpuId, IWorkingContext workingContext, VerifyPasswordCallback callback, IUnspecificOnlineCpu onlineCpu)
        {
            DisposeUserControlBeforeOpenDialog();
            m_UserControl = new LoginPasswordDialog(workingContext);
            if (((LoginPasswordDialog) m_UserControl).ShowOnlinePasswordDialog(cpuId, callback, GetExtendedPlcName(onlineCpu), "HeadingLabelOnline") == DialogResult.OK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// OK means CheckCurrentOfflinePassword accepted the input, so PasswordIsSet is stored and
        /// announced.
        /// </summary>
        private bool OpenOfflineLoginPasswordDialog(ObjectId plcId, IWorkingContext workingContext)
        {
            DisposeUserControlBeforeOpenDialog();
            m_UserControl = new LoginPasswordDialog(workingContext, plcId, FailsafeAccessControl);
            if (((LoginPasswordDialog) m_UserControl).ShowOfflinePasswordDialog(plcId, CheckCurrentOfflinePassword, GetExtendedPlcName(plcId), "HeadingLabel") == DialogResult.OK)
            {
                FireAuthorizationChangedEvent(plcId, AccessRight.PasswordIsSet);
                return true;
            }
            // Any other dialog result stores NotAuthorized directly through access control without
            // invoking the authorization handlers.
            FailsafeAccessControl.SetLoginState(plcId, AccessRight.NotAuthorized);
            return false;
        }

        /// <summary>
        /// Unlike OpenOfflineLoginPasswordDialog, a cancelled dialog leaves the login state as it
        /// was, and the name shown is the one from the context rather than the extended one.
        /// </summary>
        private bool OpenOfflineLoginPasswordDialogWithContext(IFailsafePasswordDialogContext protectionDialogContext, IWorkingContext workingContext)
        {
            DisposeUserControlBeforeOpenDialog();
            m_UserControl = new LoginPasswordDialog(workingContext, protectionDialogContext.PlcId, FailsafeAccessControl);
            if (((LoginPasswordDialog) m_UserControl).ShowOfflinePasswordDialogWithContext(protectionDialogContext, CheckCurrentOfflinePasswordWithContext, protectionDialogContext.PlcName, "HeadingLabel") == DialogResult.OK)
            {
                FireAuthorizationChangedEvent(protectionDialogContext.PlcId, AccessRight.PasswordIsSet);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The length callback keeps new passwords to at most 30 characters before the define
        /// command runs.
        /// </summary>
        private bool OpenDefinePasswordDialog(ObjectId plcId, IWorkingContext workingContext)
        {
            DisposeUserControlBeforeOpenDialog();
            m_UserControl = new DefinePasswordDialog(workingContext, CheckMaxLenghtForNewPasswords);
            if (((DefinePasswordDialog) m_UserControl).ShowPasswordDialog(plcId, GetExtendedPlcName(plcId)) == DialogResult.OK)
            {
                // Notifications are suspended while the define command changes the model, so its
                // FKey and FInfo create events do not reach the handlers in the middle of the
                // operation; the state is set explicitly below instead.
                UnregisterPasswordEvents();
                UnregisterLoginStateChangedEvent();
                bool result = DefinePassword(plcId, workingContext, ((DefinePasswordDialog) m_UserControl).Password);
                RegisterPasswordEvents();
                RegisterLoginStateChangedEvent();
                // After resubscribing, the maps are refreshed so the objects the command created
                // are mapped to this controller for later delete and login-state notifications.
                UpdateDictionariesByPlc(plcId);
                if (result)
                {
                    FireAuthorizationChangedEvent(plcId, AccessRight.PasswordIsSet);
                    return result;
                }
                else
                {
                    // If the define command reports failure, the controller is marked NoProtection
                    // without invoking handlers.
                    FailsafeAccessControl.SetLoginState(plcId, AccessRight.NoProtection);
                    return result;
                }
            }
            return false;
        }

        /// <summary>
        /// The dialog is given CheckCurrentOfflinePassword to verify the old password and
        /// CheckMaxLenghtForNewPasswords to limit the new one.
        /// </summary>
        private bool OpenChangePasswordDialog(ObjectId plcId, IWorkingContext workingContext)
        {
            DisposeUserControlBeforeOpenDialog();
            m_UserControl = new ChangePasswordDialog(workingContext);
            if (((ChangePasswordDialog) m_UserControl).ShowPasswordDialog(plcId, GetExtendedPlcName(plcId), CheckCurrentOfflinePassword, CheckMaxLenghtForNewPasswords) == DialogResult.OK)
            {
                // IsRevoked chooses between removing the password and replacing it.
                if (((ChangePasswordDialog) m_UserControl).IsRevoked)
                {
                    //Set authorization in UMAC to delete FKeys
                    ((IProtectionDialogManager)this).SetAuthorization(plcId, ((ChangePasswordDialog) m_UserControl).OldPassword);
                    // Notifications are suspended while the remove command runs; the maps are
                    // refreshed first so the controller's current FKey and FInfo ids are known,
                    // and NoProtection is then fired explicitly on success.
                    UnregisterPasswordEvents();
                    UnregisterLoginStateChangedEvent();
                    UpdateDictionariesByPlc(plcId);
                    bool result = RevokePassword(plcId, workingContext, ((ChangePasswordDialog) m_UserControl).OldPassword);
                    RegisterPasswordEvents();
                    RegisterLoginStateChangedEvent();
                    if (result)
                    {
                        FireAuthorizationChangedEvent(plcId, AccessRight.NoProtection);
                    }
                    return result;
                }
                else
                {
                    // The modify path runs with notifications still subscribed, fires no event
                    // itself and returns the command's result.
                    return ModifyPassword(plcId, workingContext, ((ChangePasswordDialog) m_UserControl).OldPassword, ((ChangePasswordDialog) m_UserControl).NewPassword);
                }
            }
            return false;
        }

        /// <summary>
        /// For classic CPUs the input must also pass the 30-character limit before the stored
        /// password is checked; other CPU types are checked for the password only.
        /// </summary>
        private bool CheckCurrentOfflinePassword(ObjectId plcId, SecureString pwd)
        {
            IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(GetObjectById(plcId));
            if (cpu.TypeInformation.IsClassic)
            {
                return CheckMaxLenghtForNewPasswords(plcId, pwd) && FailsafePassword.CheckPassword(cpu, pwd);
            }
            return FailsafePassword.CheckPassword(cpu, pwd);
        }

        /// <summary>
        /// Passwords of type PasswordTypePlus skip the length limit; every other type must have at
        /// most 30 characters. In both cases the input must equal the password carried in the
        /// context.
        /// </summary>
        private bool CheckCurrentOfflinePasswordWithContext(IFailsafePasswordDialogContext protectionDialogContext, SecureString pwd)
        {
            
            return (protectionDialogContext.PasswordType is PasswordTypePlus 
                    || CheckMaxLenghtForNewPasswords(protectionDialogContext.PlcId, pwd)) 
                     && FailsafePassword.CheckPasswordForEquality(protectionDialogContext.PasswordType, pwd, protectionDialogContext.Password);
        }

        /// <summary>
        /// Null is rejected and the limit is inclusive: a password of 30 characters passes, one of
        /// 31 fails.
        /// </summary>
        private bool CheckMaxLenghtForNewPasswords(ObjectId id, SecureString pwd)
        {
            return pwd != null && (!(pwd.Length > 30));
        }

        /// <summary>
        /// Maps by the controller that is the target of the failsafe info object.
        /// </summary>
        private void UpdateDictionariesByFailsafeInfo(ICoreObject failsafeInfo)
        {
            UpdateDictionariesByPlc(failsafeInfo.GetTarget().Id);
        }

        /// <summary>
        /// Builds the lookups used when notifications arrive: FKey id to controller id and FInfo id
        /// to controller id.
        /// </summary>
        private void UpdateDictionariesByPlc(ObjectId plcId)
        {
            ICoreObject controllerCore = CoreContext.LookupInstance(plcId);

            ICoreObject keyCore = BusinessLogicHelper.GetKeyCore(controllerCore, FailsafeObjectFactory);
            // An existing FKey entry is kept, so the first controller recorded for a key stays; a
            // missing key object adds nothing.
            if (keyCore != null && !m_DictionaryFKeyControllerTarget.ContainsKey(keyCore.Id))
            {
                m_DictionaryFKeyControllerTarget.Add(keyCore.Id, controllerCore.Id);
            }

            // eLab projects don't contain an IFInfo
            var failsafeInfoCore = BusinessLogicHelper.GetFailsafeInfoCore(controllerCore, FailsafeObjectFactory);
            if (failsafeInfoCore != null)
            {
                // The FInfo entry is overwritten on every call, so it always names the latest
                // controller seen; AccessRightChanged matches against these values.
                m_DictionaryFInfoConrtollerTarget[failsafeInfoCore.Id] = controllerCore.Id;
            }
        }

        /// <summary>
        /// Handles create and delete of FKey objects, using the FKey map to find the controller on
        /// delete.
        /// </summary>
        private void FKeyObjectDeletedCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            FireEventIfObjectCreatedOrDeleted(changes, m_NotificationFKeyId, m_DictionaryFKeyControllerTarget);
        }

        /// <summary>
        /// Handles create and delete of FInfo objects, using the FInfo map to find the controller
        /// on delete.
        /// </summary>
        private void FInfoObjectDeletedCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            FireEventIfObjectCreatedOrDeleted(changes, m_NotificationFInfoId, m_DictionaryFInfoConrtollerTarget);
        }

        /// <summary>
        /// The created branch is the same for both notification kinds and does not use
        /// objectIdDictionary; only the deleted branch consults and cleans the map passed in.
        /// </summary>
        private void FireEventIfObjectCreatedOrDeleted(IModelChanges changes, NotificationId notificationId, IDictionary<ObjectId, ObjectId> objectIdDictionary)
        {
            foreach (ObjectId objectId in changes.GetChangedObjects(notificationId))
            {
                IObjectChanges objectChange = changes.GetObjectChanges(objectId);

                // So a lock was created with a FKey and a FInfo object, 
                // but no fire event are needed because the password wasn't set at the same time.
                // This happens the first time after compile and reopen the project.
                if (objectChange.IsCreated)
                {
                    ObjectId failsafeInfoId = objectId;
                    // The local named failsafeInfo holds the target of the created object, which
                    // is wrapped as an IFCpu below and whose id is used for the event.
                    ICoreObject failsafeInfo = CoreContext.LookupInstance(failsafeInfoId).GetTarget();
                    if (failsafeInfo != null)
                    {
                        IFCpu fcpu = FailsafeObjectFactory.Create<IFCpu>(failsafeInfo);
                        if (fcpu.FailsafeProgram.HasPassword)
                        {
                            // If there is a ECR password, firing an event is needed to prevent saving the fsp. (OC ==complete controller, because fire event starts GUI update.)
                            FireAuthorizationChangedEvent(failsafeInfo.Id, AccessRight.NotAuthorized); //is the same invokation dictionary key like the OC
                        }
                        // The new objects are mapped to the controller so that their later
                        // deletion can be traced back to it.
                        UpdateDictionariesByPlc(fcpu.Id);
                    }
                }

                // Important to fire an event when a complete password is deleted (last child of FInfo object), otherwise the dialogs won't start and saving won't be possible.
                else if (objectChange.IsDeleted)
                {
                    // The controller is taken from the map filled earlier, not from the deleted
                    // object; objects that were never mapped fire nothing.
                    if (objectIdDictionary.ContainsKey(objectId))
                    {
                        // fire event for the equivalent controller target
                        FireAuthorizationChangedEvent(objectIdDictionary[objectId], AccessRight.NoProtection);
                        // cleanup
                        objectIdDictionary.Remove(objectId);
                    }
                }
            }
        }

        /// <summary>
        /// Handles attribute changes on program settings, where only the FProgramPasswordPlus
        /// attribute is of interest.
        /// </summary>
        private void FProgramSettingsChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            FireEventIfObjectChanged(changes, m_NotificationFProgramSettingsId);
        }

        /// <summary>
        /// Handles attribute changes on FKey objects, where only the Keys attribute is of interest.
        /// </summary>
        private void FKeyObjectChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            FireEventIfObjectChanged(changes, m_NotificationFKeyChangedId);
        }

        /// <summary>
        /// For each object whose password attribute changed, the controller's state follows the
        /// program: NotAuthorized if it still has a password, NoProtection if not.
        /// </summary>
        private void FireEventIfObjectChanged(IModelChanges changes, NotificationId notificationId)
        {
            foreach (ObjectId objectId in changes.GetChangedObjects(notificationId))
            {
                if (IsPasswordChange(changes.GetObjectChanges(objectId), notificationId))
                {
                    // The core context is taken from the working context here instead of the
                    // CoreContext property used elsewhere.
                    ICoreObject changedObject = BusinessLogicHelper.GetCoreContext(WorkingContext).LookupInstance(objectId);
                    ICoreObject controller = changedObject.GetTarget();
                    IFCpu fcpu = FailsafeObjectFactory.Create<IFCpu>(controller);

                    if (fcpu.FailsafeProgram.HasPassword)
                    {
                        FireAuthorizationChangedEvent(controller.Id, AccessRight.NotAuthorized);
                    }
                    else
                    {
                        // we must call this event cause change a password to NOPW can also come from the command
                        FireAuthorizationChangedEvent(controller.Id, AccessRight.NoProtection);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the watched attribute by notification kind: Keys for FKey attribute changes and
        /// FProgramPasswordPlus for program settings. The change counts if any changed attribute
        /// has that name.
        /// </summary>
        private bool IsPasswordChange(IObjectChanges change, NotificationId notificationId)
        {
            string attributeName = "FProgramPasswordPlus";
            if (notificationId == m_NotificationFKeyChangedId)
            {
                attributeName = "Keys";
            }
            return change.GetChangedAttributes().Any(t => t.AttributeName == attributeName);
        }

        /// <summary>
        /// Gets the PLC name and some (type dependant) version / type info.
        /// </summary>
        /// <param name="onlineCpu"></param>
        /// <returns></returns>
        private string GetExtendedPlcName(IUnspecificOnlineCpu onlineCpu)
        {
            return ExtendPlcName(onlineCpu.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// Gets the PLC name and some (type dependant) version / type info.
        /// </summary>
        /// <param name="plcId"></param>
        /// <returns></returns>
        private string GetExtendedPlcName(ObjectId plcId)
        {
            // Looks the PLC up in the core context and formats its name the same way as for an
            // online CPU.
            ICoreObject plc = CoreContext.LookupInstance(plcId);
            return ExtendPlcName(plc);
        }

        /// <summary>
        /// Extends the PLC name with the CPU type and (optionally) its version.
        /// </summary>
        /// <param name="plc"></param>
        /// <returns></returns>
        private string ExtendPlcName(ICoreObject plc)
        {
            // The status code is passed by reference but not inspected afterwards; only the
            // returned string decides the format.
            var fEngineFacade = Resolve<Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>();
            var statusCode = Welrator.HwConfiguration.FHwcn.Safety.SuccessCode.Ok;

            var cpuName = fEngineFacade.GetCpuStringAttribute("InvariantTypeName", plc, ref statusCode, string.Empty);
            // A blank type name gives just the PLC name; otherwise the type is appended in
            // brackets, e.g. name P1 and type T give "P1 [T]".
            return string.IsNullOrWhiteSpace(cpuName) ? plc.GetName() : $"{plc.GetName()} [{cpuName}]";
        }

        /// <summary>
        /// Subscribes to the model notifications that keep authorization in step with FKey, FInfo
        /// and program settings changes, but only in project scope and only while the project is
        /// not UMAC protected.
        /// </summary>
        private void RegisterPasswordEvents()
        {
            if (!IsWorkingContextInScopeProject())
            {
                //manager instance is not in project scope, no notification service available
                return;
            }

            if (!m_SafetyUmacEventing.IsProjectProtected)
            {
                // The protection-state handler is added on every call that passes the protection
                // check, while the four notifications below are guarded by the counter.
                m_SafetyUmacEventing.UmacProtectionStateChanged += SafetyUmacEventingOnUmacProtectionStateChanged;

                // The counter keeps the four subscriptions to one set; if the notification service
                // is unavailable nothing is subscribed and the counter stays 0.
                if (m_EventCounter == 0 && NotificationService != null)
                {
                    m_NotificationFKeyId = NotificationService.SubscribeNotification(NotificationType.NormalNotification, ModelChangeTypes.Created | ModelChangeTypes.Deleted, FKey.TypeId, FKeyObjectDeletedCreated);
                    m_NotificationFKeyChangedId = NotificationService.SubscribeNotification(NotificationType.NormalNotification, ModelChangeTypes.AttributeChanged, FKey.TypeId, FKeyObjectChanged);
                    m_NotificationFInfoId = NotificationService.SubscribeNotification(NotificationType.NormalNotification, ModelChangeTypes.Created | ModelChangeTypes.Deleted, FailsafeInfo.TypeId, FInfoObjectDeletedCreated);
                    m_NotificationFProgramSettingsId = NotificationService.SubscribeNotification(NotificationType.NormalNotification, ModelChangeTypes.AttributeChanged, FailsafeProgramSettings.TypeId, FProgramSettingsChanged);
                    m_EventCounter++;
                }
            }
        }

        /// <summary>
        /// The flag makes repeated calls add the handler only once, matching the single removal in
        /// UnregisterLoginStateChangedEvent.
        /// </summary>
        private void RegisterLoginStateChangedEvent()
        {
            if (!m_LoginStateChangedRegistered)
            {
                m_LoginStateChangedRegistered = true;
                FailsafeAccessControl.LoginStateChanged += AccessRightChanged;
            }
        }

        /// <summary>
        /// Any change of the UMAC protection state drops the model subscriptions; this handler does
        /// not subscribe them again.
        /// </summary>
        private void SafetyUmacEventingOnUmacProtectionStateChanged(object sender, UmacProtectionStateChangedEventArgs e)
        {
            UnregisterPasswordEvents();
        }

        private void UnregisterPasswordEvents()
        {
            // Acts only when a subscription set exists; if the notification service is null here,
            // the counter stays 1 and a later call tries again.
            if (m_EventCounter == 1)
            {
                if (NotificationService != null)
                {
                    NotificationService.UnsubscribeNotification(m_NotificationFKeyId);
                    NotificationService.UnsubscribeNotification(m_NotificationFKeyChangedId);
                    NotificationService.UnsubscribeNotification(m_NotificationFInfoId);
                    NotificationService.UnsubscribeNotification(m_NotificationFProgramSettingsId);
                    m_EventCounter--;
                }
                    
                if (IsWorkingContextInScopeProject())
                {
                    // The protection-state handler is removed only in project scope, where
                    // m_SafetyUmacEventing is set.
                    m_SafetyUmacEventing.UmacProtectionStateChanged -= SafetyUmacEventingOnUmacProtectionStateChanged;
                }
            }
        }

        /// <summary>
        /// Clears the flag before unsubscribing so a later RegisterLoginStateChangedEvent can
        /// subscribe again.
        /// </summary>
        private void UnregisterLoginStateChangedEvent()
        {
            if (m_LoginStateChangedRegistered)
            {
                m_LoginStateChangedRegistered = false;
                FailsafeAccessControl.LoginStateChanged -= AccessRightChanged;
            }
        }

        /// <summary>
        /// Only controllers recorded as FInfo targets are forwarded; their current login state is
        /// read back and announced to that controller's subscribers.
        /// </summary>
        private void AccessRightChanged(object sender, CoreObjectEventArgs e)
        {
            ObjectId objectId = e.Object.Id;
            if (m_DictionaryFInfoConrtollerTarget.Values.Contains(objectId))
            {
                AccessRight accessRight = FailsafeAccessControl.GetLoginState(e.Object);
                
                FireAuthorizationChangedEvent(objectId, accessRight);
            }
        }
        /// <summary>
        /// Runs the define command through the command processor; the result must be a boolean,
        /// since the unboxing cast fails on anything else.
        /// </summary>
        private bool DefinePassword(ObjectId plcId, IWorkingContext workingContext, SecureString password)
        {
            ICommandProcessor commandProcessor = (ICommandProcessor) workingContext.DlcManager.Load(Welrator.Safety.Interface.Dlcs.CommandProcessor, true);
            ICommand command = commandProcessor.CreateCommand("S7FP.DefinePassword");
            command.Arguments = new NameObjectCollection
        {
          {
            "ControllerTarget",
            GetObjectById(plcId)
          },
          {
            "CurrentPassword",
            password
          },
          {
            "RequiresInputValidation",
            false
          }
        };

            command = commandProcessor.Execute(command);
            return (bool)command.CommandResult.ReturnValue;
        }

        /// <summary>
        /// Same pattern as DefinePassword, passing both the current and the new password to the
        /// modify command.
        /// </summary>
        private bool ModifyPassword(ObjectId plcId, IWorkingContext workingContext, SecureString currentPassword, SecureString newPassword)
        {
            ICommandProcessor commandProcessor = (ICommandProcessor)workingContext.DlcManager.Load(Welrator.Safety.Interface.Dlcs.CommandProcessor, true);
            ICommand command = commandProcessor.CreateCommand("S7FP.ModifyPassword");
            command.Arguments = new NameObjectCollection
        {
          {
            "ControllerTarget",
            GetObjectById(plcId)
          },
          {
            "CurrentPassword",
            currentPassword
          },
          {
            "NewPassword",
            newPassword
          },
          {
            "RequiresInputValidation",
            false
          }
        };

            command = commandProcessor.Execute(command);
            return (bool)command.CommandResult.ReturnValue;
        }

        /// <summary>
        /// Same pattern as DefinePassword, using the remove command with the current password.
        /// </summary>
        private bool RevokePassword(ObjectId plcId, IWorkingContext workingContext, SecureString password)
        {
            ICommandProcessor commandProcessor = (ICommandProcessor)workingContext.DlcManager.Load(Welrator.Safety.Interface.Dlcs.CommandProcessor, true);
            ICommand command = commandProcessor.CreateCommand("S7FP.RemovePassword");
            command.Arguments = new NameObjectCollection
        {
            {
                "ControllerTarget",
                GetObjectById(plcId)
            },
            {
                "CurrentPassword",
                password
            },
            {
                "RequiresInputValidation",
                false
            }
        };

            command = commandProcessor.Execute(command);
            return (bool)command.CommandResult.ReturnValue;
        }

        /// <summary>
        /// The login state is stored for every call, even when the controller has no failsafe info
        /// or no subscribers; handlers are invoked only if some are registered for its failsafe
        /// info id.
        /// </summary>
        private void FireAuthorizationChangedEvent(ObjectId plcId, AccessRight accessRight)
        {
            ICoreObject failsafeInfo = BusinessLogicHelper.GetFailsafeInfoCore(GetObjectById(plcId), FailsafeObjectFactory);
            FailsafeAccessControl.SetLoginState(plcId, accessRight);
            AuthorizationEventArgs authorizationEventArgs = new AuthorizationEventArgs(accessRight, plcId);
            if (failsafeInfo != null && m_InvokationDictionary.ContainsKey(failsafeInfo.Id))
            {
                // The arguments carry the controller id and the new right, and the sender is this
                // manager.
                m_InvokationDictionary[failsafeInfo.Id]?.Invoke(this, authorizationEventArgs);
            }
        }

        private ICoreObject GetObjectById(ObjectId id)
        {
            return CoreContext.LookupInstance(id);
        }

        /// <summary>
        /// The delegate targets OpenOfflineLoginPasswordDialog and is run by the view through the
        /// intermediary; the string sits in the slot of the delegate's IWorkingContext parameter.
        /// Without a valid callback the result is false.
        /// </summary>
        private bool OpenPasswordDialodUsingViewWorkingContext(ObjectId plcId)
        {
            IBlToViewIntermediary blToViewIntermediary = (IBlToViewIntermediary)WorkingContext.DlcManager.Load(Welrator.Safety.Interface.Dlcs.BlToViewIntermediary, true);
            if (blToViewIntermediary.HasValidCallback())
            {
                ViewCtxDelegate viewCtxDelegate = OpenOfflineLoginPasswordDialog;
                object[] parameters = { plcId, "ReplaceWithViewContext" };
                bool result = (bool)blToViewIntermediary.CallViewCtxCallback(viewCtxDelegate, parameters);
                return result;
            }
            return false;

        }

        /// <summary>
        /// Same as OpenPasswordDialodUsingViewWorkingContext, but hands the password context to
        /// OpenOfflineLoginPasswordDialogWithContext.
        /// </summary>
        private bool OpenPasswordDialogWithContextUsingViewWorkingContext(IFailsafePasswordDialogContext protectionDialogContext)
        {
            IBlToViewIntermediary blToViewIntermediary = (IBlToViewIntermediary)WorkingContext.DlcManager.Load(Welrator.Safety.Interface.Dlcs.BlToViewIntermediary, true);
            if (blToViewIntermediary.HasValidCallback())
            {
                ViewCtxDelegateWithPassword viewCtxDelegate = OpenOfflineLoginPasswordDialogWithContext;
                object[] parameters = { protectionDialogContext, "ReplaceWithViewContext" };
                bool result = (bool)blToViewIntermediary.CallViewCtxCallback(viewCtxDelegate, parameters);
                return result;
            }
            return false;
        }

        private delegate bool ViewCtxDelegate(ObjectId plcId, IWorkingContext workingContext);
        private delegate bool ViewCtxDelegateWithPassword(IFailsafePasswordDialogContext protectionDialogContext, IWorkingContext workingContext);

        /// <summary>
        /// When modifications are not allowed, the user is told through an error message box and
        /// false is returned, so callers need not report it again.
        /// </summary>
        private bool AreSafetyModificationsPossible()
        {
            if (!SafetyGlobalSettings.SafetyModificationsPossible)
            {
                FeedbackService.DefaultContext.Log("FeedbackSafetyTia", "NoPermissionToModifySaftyProgram", DisplayStrategy.ErrorMessageBox);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so only the exact scope string "Project"
        /// counts.
        /// </summary>
        private bool IsWorkingContextInScopeProject()
        {
            return WorkingContext.Scope.Equals("Project", StringComparison.Ordinal);
        }

        /// <summary>
        /// Sets the title on the shared default feedback context before logging, then shows a
        /// confirmation box whose parameters are the CPU name and the collective signature; the
        /// returned cell carries the user's answer.
        /// </summary>
        private IMessageCell LogFeedback(IFCpu fcpu, string collectiveProgramSignature, string titleResourceId, string messageId)
        {
            FeedbackService.DefaultContext.TitleMultiLanguageString = new MultiLanguageString(titleResourceId, typeof(ProtectionDialogManager));
            return FeedbackService.DefaultContext.Log("FeedbackFailsafeUI", messageId, DisplayStrategy.ConfirmationMessageBox, new MessageCellParameters(null, fcpu.Name, collectiveProgramSignature));
        }
        #endregion
    }
}
