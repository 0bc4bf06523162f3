/*
 * A base WinForms user control for device transfer pages. Subclasses supply settings, messages and
 * feature checks through virtual hooks, and this class does the shared work with the transfer
 * service. CheckDeviceCompatibilityAsync verifies the communication settings and, when the device
 * is not yet known, queries it through ITransferService while a progress dialog is shown. Two
 * separately flagged sets of event subscriptions route service callbacks to TransferInput, which
 * prompts for a password, and to TransferMessageBox, which maps bit-flag requests onto a message
 * box and back. The progress helpers keep the last title, step count and activity in fields, so a
 * prompt can close the progress dialog and rebuild it afterward.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{

    public class TransferServiceControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl
    {
        /// <summary>
        /// CheckDeviceCompatibilityAsync replaces this. The connect and disconnect methods act on
        /// whatever instance it holds at that moment, so replace it only while no events are
        /// connected.
        /// </summary>
        protected ITransferService transferService;
        // PDR: 1282
        protected IProgressDialogService progressService;
        /// <summary>
        /// Created in InitializeProgress, with its cancel event wired to this control's OnCancel.
        /// </summary>
        protected IProgressDialog dialog;
        protected bool bAllowCancel = true;
        /// <summary>
        /// Tracks whether this control considers its progress dialog open. It is set even when no
        /// progress service exists, in which case CloseProgress only clears it.
        /// </summary>
        protected bool bProgressOpen = false;
        private bool bEventsConnected;
        private bool bInputEventsConnected;
        /// <summary>
        /// currentTitle through currentStep hold the last values passed to InitializeProgress and
        /// UpdateProgress, so TransferInput can rebuild the dialog after prompting.
        /// </summary>
        protected string currentTitle;
        protected string currentActivity;
        protected int currentAllSteps;
        protected int currentStep;
        /// <summary>
        /// Key passed with every progressService call to identify this control's dialog.
        /// </summary>
        public const string PROGRESS_DIALOG_NAME = "TransferServiceControlProgress";
        /// <summary>
        /// Removed from the official device name before that name is compared with the connected
        /// device type.
        /// </summary>
        public const string DEVICE_ORIENT_TYPE_FLAG = "Portrait";
        public TransferServiceControl()
        {
        }
        public IContext Context { get; set; }

        /// <summary>
        /// Set only when the user confirms the prompt in TransferInput; a cancel leaves the
        /// previous value in place.
        /// </summary>
        public string Password { get; private set; }
        /// <summary>
        /// Category passed with the messages logged in TransferMessageBox.
        /// </summary>
        public virtual int CurrentCategory { get; }
        /// <summary>
        /// Owner window for the message boxes in TransferMessageBox; the base returns null.
        /// </summary>
        public virtual IWin32Window ParentWindow => default;


        /// <summary>
        /// The base returns null, and CheckDeviceCompatibilityAsync uses the result without a null
        /// check, so a subclass that runs that check must override this.
        /// </summary>
        protected virtual ITransferComSetttings GetChildSettings() => default;

        /// <summary>
        /// Consulted after a successful status query and for a device that is already online; false
        /// leaves the control disabled.
        /// </summary>
        protected virtual bool SupportsFeature(IDeviceOnlineAccess deviceOnlineAccess) => true;

        protected virtual void OutputMessage(string resID, MessageLevels messageLevel)
        {
        }

        protected virtual void OutputMessage(MultiLanguageString text, MessageLevels messageLevel)
        {
        }

        /// <summary>
        /// Overrides resolve resID to display text; the base, like GetProgressText, returns an
        /// empty string.
        /// </summary>
        protected virtual string GetProgressTitle(string resID)
        {
            return string.Empty;
        }

        protected virtual string GetProgressText(string resID)
        {
            return string.Empty;
        }

        protected virtual async Task<bool> CheckDeviceCompatibilityAsync()
        {
            ITransferComSetttings transferSettings = GetChildSettings();

            //CurrentDeviceOnlineAccess
            if (transferSettings.DoVerifySettings(transferSettings.CommunicationSettings))
            {
                IDeviceOnlineAccess deviceOnlineAccess = transferSettings.CurrentDeviceOnlineAccess;
                if (deviceOnlineAccess is not null && transferService is not null)
                {
                    // For example, "Panel Portrait" becomes "Panel". This trimmed name is compared
                    // only in the already-online branch below.
                    string type = transferSettings.DeviceTypeInfo.OfficialDeviceName.Replace(DEVICE_ORIENT_TYPE_FLAG, "").TrimEnd();

                    // A device counts as known only when it is online and both its type and its
                    // firmware version are set; any other device is queried first.
                    if (!deviceOnlineAccess.Online || string.IsNullOrEmpty(deviceOnlineAccess.DeviceType) || string.IsNullOrEmpty(deviceOnlineAccess.FWVersion))
                    {
                        string title = GetProgressTitle("progressTitle.Text");
                        string text = GetProgressText("progressText.Text");
                        // The progress dialog opens and the containing dialog is disabled for the
                        // whole query; the finally block below undoes both.
                        InitializeProgress(title, -1);
                        UpdateProgress(text, 1);
                        EnableContainerForm(false);

                        // PDR: 1631
                        this.transferService = TransferServiceExtensions.GetTransferService(Context, transferSettings.DeviceTypeInfo.DeviceType);
  
                        try
                        {
                            // Only the input and finished events are attached here, so a password
                            // request raised during the query reaches TransferInput.
                            this.ConnectInputEvent();
                            string commSetting = string.Empty;
                            string version = string.Empty;
                            // The settings are split at the first ';': "A;B;C" gives "A" and
                            // "B;C". If there is no ';', or it is the first character, both parts
                            // stay empty and the query runs with empty strings.
                            int index = transferSettings.CommunicationSettings.IndexOf(';');

                            if (index > 0)
                            {
                                commSetting = transferSettings.CommunicationSettings.Substring(0, index);
                                version = transferSettings.CommunicationSettings.Substring(index + 1);
                            }

                           // PDR: 1631
                            QueryStatusResult queryStatusResult = await transferService.QueryStatusAsync(commSetting, version, "");
                            string deviceType = queryStatusResult.ConnectedDeviceType;
                            string firmwareVersion = queryStatusResult.ConnectedFWVerion;

                            // Type and firmware are written back even when the query fails, so the
                            // next check sees whatever the service reported.
                            deviceOnlineAccess.DeviceType = deviceType;
                            deviceOnlineAccess.FWVersion = firmwareVersion;

                            // On success, only SupportsFeature decides the online flag and the
                            // Enabled state.
                            if (queryStatusResult.Results == TransferResults.Success)
                            {
                                if (!this.SupportsFeature(deviceOnlineAccess))
                                {
                                    this.OutputMessage(new MultiLanguageString("targetWrongVersion.Text", typeof(DeviceDateTimeSetting)), MessageLevels.Error);    //defined in resource

                                    this.Enabled = false;
                                    deviceOnlineAccess.Online = false;
                                    return false;
                                }
                                else
                                {
                                    this.Enabled = true;
                                    deviceOnlineAccess.Online = true;
                                    return true;
                                }
                            }
                            else
                            {
                                this.Enabled = false;
                                deviceOnlineAccess.Online = false;

                                // An empty error message is not shown, so a failed query can end
                                // with no visible message.
                                MultiLanguageString lastError = transferService.GetLastErrorMessage();
                                if (!string.IsNullOrEmpty(lastError.ToString()))
                                {
                                    OutputMessage(lastError, MessageLevels.Error);

                                }
                                return false;
                            }

                        }
                        finally
                        {
                            // Runs on each return above and on any exception from the query, so
                            // the input handlers, the progress dialog and the disabled form never
                            // outlast the query.
                            this.DisconnectInputEvent();
                            this.CloseProgress();
                            this.EnableContainerForm(true);
                        }
                    }
                    else if (!type.Equals(deviceOnlineAccess.DeviceType))
                    {
                        // An online device of another type gets this message and then falls
                        // through to the disable-and-return-false at the end.
                        OutputMessage(new MultiLanguageString("targetWrongDevice.Text", typeof(DeviceDateTimeSetting)), MessageLevels.Error);    //defined in resource
                    }
                    else if (!SupportsFeature(deviceOnlineAccess))
                    {
                        OutputMessage(new MultiLanguageString("targetWrongVersion.Text", typeof(DeviceDateTimeSetting)), MessageLevels.Error);    //defined in resource
                    }
                    else
                    {
                        this.Enabled = true;
                        return true;
                    }
                }
            }
            // Reached when the settings fail verification, the device or service is missing, or
            // the type or feature check fails.
            this.Enabled = false;
            return false;
        }

        /// <summary>
        /// Guarded by its own flag, separate from bEventsConnected. Connecting both sets attaches
        /// TransferInput and TransferFinished twice, so each then runs twice per event.
        /// </summary>
        protected void ConnectInputEvent()
        {
            if (!bInputEventsConnected)
            {
                transferService.TransferServiceInput += new TransferInputEventHandler(TransferInput);
                transferService.TransferServiceFinished += new TransferFinishedEventHandler(TransferFinished);
                bInputEventsConnected = true;
            }
        }

        protected void DisconnectInputEvent()
        {
            if (bInputEventsConnected)
            {
                // A new delegate instance removes the earlier one because delegates compare equal
                // by target and method.
                transferService.TransferServiceFinished -= new TransferFinishedEventHandler(TransferFinished);
                transferService.TransferServiceInput -= new TransferInputEventHandler(TransferInput);
                bInputEventsConnected = false;
            }
        }

        /// <summary>
        /// Subscribes all seven service events; the flag stops a repeated call from adding the
        /// handlers a second time.
        /// </summary>
        protected void ConnectEvents()
        {
            if (!bEventsConnected)
            {
                transferService.TransferServiceStatus += new TransferStatusEventHandler(TransferStatus);
                transferService.TransferServiceMessage += new TransferMessageEventHandler(TransferMessage);
                transferService.TransferServiceFinished += new TransferFinishedEventHandler(TransferFinished);
                transferService.TransferServiceMessageBox += new TransferMessageBoxEventHandler(TransferMessageBox);
                transferService.TransferServiceInput += new TransferInputEventHandler(TransferInput);
                transferService.TransferServiceEnableCancel += new EnableCancelEventHandler(TransferEnableCancel);
                transferService.TransferServiceSetText += new TransferSetTextEventHandler(TransferSetText);

                bEventsConnected = true;
            }
        }

        protected void DisconnectEvents()
        {
            if (bEventsConnected)
            {
                transferService.TransferServiceStatus -= new TransferStatusEventHandler(TransferStatus);
                transferService.TransferServiceMessage -= new TransferMessageEventHandler(TransferMessage);
                transferService.TransferServiceFinished -= new TransferFinishedEventHandler(TransferFinished);
                transferService.TransferServiceMessageBox -= new TransferMessageBoxEventHandler(TransferMessageBox);
                transferService.TransferServiceInput -= new TransferInputEventHandler(TransferInput);
                transferService.TransferServiceEnableCancel -= new EnableCancelEventHandler(TransferEnableCancel);
                transferService.TransferServiceSetText -= new TransferSetTextEventHandler(TransferSetText);

                bEventsConnected = false;
            }
        }

        /// <summary>
        /// Answers the service's input request with a masked password prompt. It returns the typed
        /// text on OK, or the marker string below on cancel, as the handler's return value.
        /// </summary>
        protected virtual string TransferInput(string message, string caption)
        {
            string result = "";

            IDialog simpleDialog = new SimpleDialog();
            if (simpleDialog is not null)
            {
                ProAuthorizeControl control = new ProAuthorizeControl(this.Context);
                control.DecorationType = DecoratorType.Attention;
                control.DecorationStyle = DecoratorStyle.Error;
                simpleDialog.Add(control);

                simpleDialog.Style = DialogStyle.ModalApplication;
                simpleDialog.Buttons = DialogButtons.OkCancel;
                simpleDialog.ChangedDialogBorderStyle(FormBorderStyle.FixedDialog);

                // Context must be set before the service asks for input. The prompt's parent
                // window comes from ITransferStatus when that service is available.
                ITransferStatus tranStatus = this.Context.GetService(typeof(ITransferStatus)) as ITransferStatus;

                IWin32Window parentWindow = null;
                if (tranStatus is not null)
                {
                    //PDR 1204: When exit app by keypress, current parent window is null causing a crash when showing this dialog.
                    //Soln: make current parent to SimpleDialog.
                    parentWindow = tranStatus.CurrentParentWindow;
                }

                simpleDialog.Title = caption;
                control.Message = message;
                control.PasswordChar = '*';

                //pdr 1027
                bool bAppWaiting = Application.UseWaitCursor;

                // The wait cursor is off while the prompt is shown and is restored to its earlier
                // state afterward.
                if (bAppWaiting)
                {
                    Application.UseWaitCursor = false;
                }

                //pdr 1027: remove the progress dialog 
                var bProgResOpen = this.bProgressOpen;

                //pdr 1568
                this.CloseProgress();

                // The progress dialog was closed just above and its open state saved, so it is
                // rebuilt from the stored current* fields after the prompt if it had been open.
                DialogResult opt;

                // The parent is used only if it is a SimpleDialog that has not been disposed; with
                // any other window, or none, the prompt is shown without an owner.
                SimpleDialog parentDialog = parentWindow as SimpleDialog;
                if (parentDialog is not null && !parentDialog.IsDisposed)
                {
                    //pdr 1027
                    opt = simpleDialog.Show(parentWindow);
                }
                else
                {
                    opt = simpleDialog.Show();//pdr 1027: messageBox will crash after this function close
                }

                Application.UseWaitCursor = bAppWaiting;

                if (opt == DialogResult.OK)
                {
                    result = control.Input;
                    this.Password = result;
                }
                else
                {
                    // Lets a cancel be told apart from OK with empty input, which returns an empty
                    // string.
                    result = "~+^CANCELED^+~";
                }


                if (bProgResOpen == true)
                {
                    // Reopens with the saved title, step count and cancel setting, then reapplies
                    // the last activity and step.
                    InitializeProgress(currentTitle, currentAllSteps, bAllowCancel);
                    UpdateProgress(currentActivity, currentStep);
                }

            }

            return result;
        }

        protected virtual void TransferMessage(MessageSeverity severity, string message)
        {
            //empty	
        }

        protected virtual void TransferStatus(int percent)
        {
            //empty	
        }

        protected virtual void TransferEnableCancel(bool canBeCancel)
        {
            //empty	
        }

        protected virtual void TransferSetText(string text)
        {
            //empty	
        }

        /// <summary>
        /// Maps bit flags in type onto message box buttons: 1 Yes, 2 No, 4 OK, 8 Cancel, 16 Retry,
        /// while 32 and 256 select error and warning severity. The clicked button maps back to the
        /// same bit values. defaultButton is returned when no error service is available or the
        /// result has no mapping.
        /// </summary>
        protected virtual int TransferMessageBox(string message, string caption, int lastError, int type, int defaultButton)
        {
            int result = defaultButton;
            bool showOnlyDefault = false;

            MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
            // Branches are tested in order, so YesNoCancel is tested before YesNo. For example,
            // type 11 gives YesNoCancel.
            if ((type & 4) > 0 && (type & 8) > 0)
            {
                // For example, type 12 (4|8) gives OKCancel, 3 gives YesNo and 24 gives
                // RetryCancel; a type with none of these combinations keeps OK.
                messageBoxButtons = MessageBoxButtons.OKCancel;
            }
            else if ((type & 1) > 0 && (type & 2) > 0 && (type & 8) > 0)
            {
                messageBoxButtons = MessageBoxButtons.YesNoCancel;
            }
            else if ((type & 1) > 0 && (type & 2) > 0)
            {
                messageBoxButtons = MessageBoxButtons.YesNo;
            }
            else if ((type & 16) > 0 && (type & 8) > 0)
            {
                messageBoxButtons = MessageBoxButtons.RetryCancel;
            }
            else if ((type & 4) > 0)
            {
                messageBoxButtons = MessageBoxButtons.OK;
            }
            else if ((type & 8) > 0)
            {
                // Cancel alone still shows one OK button, but clicking it is reported as Cancel
                // (8), as handled below.
                showOnlyDefault = true;
            }

            UIErrorServiceLevel level = UIErrorServiceLevel.Exclamation;
            MessageLevels logLevel = MessageLevels.Info;

            // 256 wins over 32, so type 288 gives Warning. With neither bit set, the box uses
            // Exclamation and the log uses Info.
            if ((type & 256) > 0)
            {
                level = UIErrorServiceLevel.Warning;
                logLevel = MessageLevels.Warning;
            }
            else if ((type & 32) > 0)
            {
                level = UIErrorServiceLevel.Error;
                logLevel = MessageLevels.Error;
            }

            // This branch also covers types with no button bits, such as 0 or 8.
            if (messageBoxButtons == MessageBoxButtons.OK)
            {
                // This message is information for the user that does not require any response from him. 
                // So it is also written to the log.
                ErrorService.AddMessage(this, OutputChannels.Info, CurrentCategory, logLevel, message, null, null);
            }

            IUIErrorService errorService = this.Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
            if (errorService is not null)
            {
                bool bWaitCursor = Application.UseWaitCursor;
                if(bWaitCursor)
                {
                    Application.UseWaitCursor = false;
                }
                // The severity chosen above is shown only for OK-only boxes; boxes that offer a
                // choice always use Info.
                DialogResult nativeResult = errorService.DisplayErrorMessage(this.ParentWindow, messageBoxButtons, messageBoxButtons == MessageBoxButtons.OK ? level : UIErrorServiceLevel.Info, caption, message.ToString());
                Application.UseWaitCursor = bWaitCursor;


                if (nativeResult == DialogResult.OK && showOnlyDefault)
                {
                    result = 8;
                }
                else
                {
                    // Abort, Ignore and None keep defaultButton.
                    switch (nativeResult)
                    {
                        case DialogResult.OK:
                            result = 4;
                            break;
                        case DialogResult.Cancel:
                            result = 8;
                            break;
                        case DialogResult.Retry:
                            result = 16;
                            break;
                        case DialogResult.Yes:
                            result = 1;
                            break;
                        case DialogResult.No:
                            result = 2;
                            break;
                        default:
                            break;
                    }
                }
            }

            return result;
        }
        protected virtual void TransferFinished(bool success)
        {
            //empty	
        }

        /// <summary>
        /// Saves the arguments for a later rebuild, fetches the progress service on first use, and
        /// creates a dialog only if none is open. When one is already open, the new title and
        /// cancel setting are stored but not applied to it.
        /// </summary>
        protected virtual void InitializeProgress(string sTitle, int allSteps, bool allowCancel = true)
        {
            currentTitle = sTitle;
            currentAllSteps = allSteps;
            bAllowCancel = allowCancel;

            // PDR: 1282
            if (progressService is null)
            {
                progressService = this.Context.GetService(typeof(IProgressDialogService)) as IProgressDialogService;
            }

            if (!bProgressOpen && progressService is not null)
            {
                dialog = progressService.Create(PROGRESS_DIALOG_NAME, sTitle);
                dialog.AllowCancel = allowCancel;
                dialog.EnableCancel = true;
                dialog.OnCancel += OnCancel;
                progressService.Init(PROGRESS_DIALOG_NAME, allSteps);
            }
           
            // Set even without a progress service, so CloseProgress and the rebuild in
            // TransferInput still follow the requested state.
            bProgressOpen = true;
        }

        /// <summary>
        /// Stores the activity and step for a rebuild. The service update is sent whether or not
        /// this control has opened its dialog.
        /// </summary>
        protected virtual void UpdateProgress(string sActivity, int iStep)
        {
            currentActivity = sActivity;
            currentStep = iStep;

            if (progressService is not null)
            {
                progressService.Update(PROGRESS_DIALOG_NAME, iStep, sActivity);
            }
        }

        protected virtual void CloseProgress()
        {
            if (bProgressOpen)
            {
                // Cleared before closing, so repeated calls close the dialog only once.
                bProgressOpen = false;
                if (progressService is not null)
                {
                    progressService.Close(PROGRESS_DIALOG_NAME);
                    // PDR: 1282
                }
            }
        }

        /// <summary>
        /// Handles the progress dialog's cancel button. It marks the cancellation as requested if
        /// the service exposes ITransferStatus, then asks the service to cancel; if Cancel returns
        /// false, the dialog is closed here.
        /// </summary>
        private void OnCancel(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (transferService is not null)
            {
                ITransferStatus tran = (transferService as ITransferStatus);
                if (tran is not null)
                {
                    tran.CancellationStatus = CancellationStatus.Requested;
                }

                if (!transferService.Cancel())
                {
                    CloseProgress();
                }
            }
        }
        protected void EnableContainerForm(bool enabled = true)
        {
            // Only a SimpleDialog host is enabled or disabled; any other form, or none, is left as
            // it is.
            Form frm = this.FindForm();  //container form
            if(frm is not null)
            {
                SimpleDialog simpleDialog = frm as SimpleDialog;
                if(simpleDialog is not null)
                {
                    simpleDialog.Enabled = enabled;
                }
            }           
        }

        protected virtual string GetCommunicationSettings()
        {
            return string.Empty;
        }

        protected string ExtractVersion(string communicationSettings)
        {
            if (!string.IsNullOrWhiteSpace(communicationSettings))
            {
                string tag = "IMAGE=";
                
                foreach (var item in communicationSettings.Split(';'))
                {
                    if (item.StartsWith(tag))
                    {
                        return item.Remove(0, tag.Length);
                    }
                }
            }
            return "0.0.0.0";
        }
    }
}
