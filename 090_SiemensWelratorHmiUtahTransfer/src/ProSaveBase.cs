/*
 * Provides a base transfer control that runs device transfers through a transfer service and shows
 * their progress in the UI. Callbacks from the service (message, status, cancel state, text,
 * finished and message box) are moved onto the main form's thread. They update one shared progress
 * dialog and remember the last message, which is shown as the finish message once a successful,
 * uncancelled transfer ends. ShowActionControl must run first to supply the context, device type
 * info and main form. NotifyActionChanged then gets the transfer service and, for V1 devices,
 * checks the communication settings and queries the online device before enabling the control.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;
using System.Net.NetworkInformation;
using System.Resources;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Microsoft.Win32;
using System.Xml;
using System.Security;
using System.Net.Sockets;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Device.DeviceInfo;
using Siemens.Welrator.Hmi.Utah.Project;
using System.Threading.Tasks;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
	public class ProSaveBase : TransferServiceControl, ITransferComSetttings
	{
		private const string DEVICEMODESERIAL = "SERIAL";
		private const string DEVICEMODEMPI = "MPI";
		private const string DEVICEMODEETHERNET = "ETHERNET";
		private const string DEVICEMODES7ETHERNET = "S7ETHERNET";
		private const string DEVICEMODEUSB = "USB";
		private const string DEVICEMODEUSBSERIAL = "SERIAL_VIAUSB-PPICABLE_";
		private const string DEVICEMODESERIALPPI = "SERIAL_VIASERIAL-PPICABLE_";
		private const string DEVICEMODEHTTP = "HTTP";
		private const string DEVICEMODEFILE = "FILE";
		/// <summary>
		/// Kept in lowercase because ValidateExtension compares it with the lowercased extension of
		/// the chosen file.
		/// </summary>
		public const string PROSAVE_BACKUP_EXT = ".psb";
		public const string DATETIME_FORMAT = "yyyy/MM/dd HH:mm:ss";

		/// <summary>
		/// Signalled in TransferFinished when the current action is QueryStatus, so code waiting on
		/// a status query wakes up once the service reports completion.
		/// </summary>
		private readonly AutoResetEvent queryStatusEvent = new AutoResetEvent(false);
        private string previousMsg = String.Empty;
        private bool bTransferFinishedSuccess = true;
		private bool categoriesRegistered = false;
		/// <summary>
		/// Static, so one pending OS-update continuation is shared by all instances; it is set by
		/// AskForOSUpdate and called and cleared only when an OSUpdate action finishes.
		/// </summary>
		private static ContinueTransferEventHandler m_continueTransferHandler;
		/// <summary>
		/// Stays false until NotifyActionChanged finds the device check passed; until then
		/// TransferSetText drops the texts it receives.
		/// </summary>
		private bool canShowTransferSetText = false;

		/// <summary>
		/// Starts at 9 and becomes 2 after CheckCategories runs; it is not one of the values
		/// returned by category registration.
		/// </summary>
		protected int currentCategory = 9;
		protected int categoryBackup;
		protected int categoryRestore;
		protected int categoryOSUpdate;
		protected int categoryOptions;
        protected String lastMessage = String.Empty;
		/// <summary>
		/// The cancel state last requested by the service; OnCancel uses it to restore the Cancel
		/// button after the user declines to cancel.
		/// </summary>
		protected bool bProgressCanBeCancel = true;

		protected TestResult testResult;
		protected AppTransferAction currentAction;
		protected ITransferOnlineAccessService transferOnlineAccessService;
		protected bool bEventsConnected = false;
		protected Form mainForm = null;
		/// <summary>
		/// Set once a cancel has gone through, so CanShowFinishMessage suppresses the finish
		/// message for that run.
		/// </summary>
		protected bool commandCancelled = false;

		protected String proSaveDeviceType = "";
		protected String proSaveDeviceLink = "";
		protected String proSaveDeviceCommand = "";


		protected CancelHandling cancelHandling;

		/// <summary>
		/// FinishTransfer disconnects the events unless a subclass overrides this to return true.
		/// </summary>
		protected virtual bool KeepEventsConnected
		{
			get { return false; }
		}

		#region ` Public Properties `

		public string CommunicationSettings { get; set; }

		public IHmiDevice SelectedDevice { get; set; }

		public IDeviceTypeInfo DeviceTypeInfo { get; set; }

		public virtual int TransferAction
		{
			get { return (int)AppTransferAction.None; }
		}

		public IDeviceOnlineAccess CurrentDeviceOnlineAccess { get; set; }

		public virtual string TransferMessageBoxCaption
		{
			get { return ""; }
		}

		public override int CurrentCategory
		{
			get { return currentCategory; }
        }

        public override IWin32Window ParentWindow
        {
            get { return mainForm; }
        }

		#endregion

		#region ` Check functions `

		/// <summary>
		/// Registers the four categories only on the first call, so later calls do not register
		/// duplicates.
		/// </summary>
		protected void CheckCategories()
		{
			if (!categoriesRegistered)
			{
				// register categories
				categoryBackup = ErrorService.RegisterCategory(new MultiLanguageString("CategoryBackup", typeof(AppTransferSnapIn)));
				categoryRestore = ErrorService.RegisterCategory(new MultiLanguageString("CategoryRestore", typeof(AppTransferSnapIn)));
				categoryOSUpdate = ErrorService.RegisterCategory(new MultiLanguageString("CategoryOSUpdate", typeof(AppTransferSnapIn)));
				categoryOptions = ErrorService.RegisterCategory(new MultiLanguageString("CategoryOptions", typeof(AppTransferSnapIn)));
                currentCategory = 2;
				categoriesRegistered = true;
			}
		}
		#endregion

		#region Service Initialize
		/// <summary>
		/// Fetches the progress service lazily. The dialog is created only when none is open, so a
		/// second call while open only stores the new title, step count and cancel flags. The
		/// cancel permission is reset to true on every call.
		/// </summary>
		protected override void InitializeProgress(string sTitle, int allSteps, bool allowCancel = true)
		{
			if (progressService == null)
			{
				progressService = Context.GetService(typeof(IProgressDialogService)) as IProgressDialogService;
			}

			currentTitle = sTitle;
			currentAllSteps = allSteps;
			bProgressCanBeCancel = true;
			bAllowCancel = allowCancel;

			if (!bProgressOpen)
			{
				if (progressService != null)
				{
					this.dialog = progressService.Create(PROGRESS_DIALOG_NAME, sTitle);
					this.dialog.AllowCancel = allowCancel;
					this.dialog.EnableCancel = true;
					// Paired with the unsubscribe in CloseProgress, so each dialog session
					// attaches the handler once.
					this.dialog.OnCancel += new System.ComponentModel.CancelEventHandler(this.OnCancel);
					progressService.Init(PROGRESS_DIALOG_NAME, allSteps);
				}

				// The container form is disabled even when no progress service is available;
				// FinishTransfer or CheckOnlineDeviceTypeAsync enables it again.
				EnableContainerForm(false);
			}

			bProgressOpen = true;
		}

		/// <summary>
		/// A blank activity reuses the last non-blank one. A percent-only update, such as
		/// TransferStatus passing null, therefore keeps the current text on screen.
		/// </summary>
		protected override void UpdateProgress(string sActivity, int iStep)
		{
			if (!String.IsNullOrWhiteSpace(sActivity))
			{
				this.currentActivity = sActivity;
			}

			if (progressService != null)
			{
				if (String.IsNullOrWhiteSpace(sActivity))
				{
					progressService.Update(PROGRESS_DIALOG_NAME, iStep, this.currentActivity);
				}
				else
				{
					progressService.Update(PROGRESS_DIALOG_NAME, iStep, sActivity);
				}
			}
		}
		#endregion

		/// <summary>
		/// Runs the end-of-transfer steps in order: a failed transfer marks the device offline,
		/// subclasses are notified, events are released and open dialogs are closed. The finish
		/// message appears only after the progress dialog has closed, and the form is enabled last.
		/// </summary>
		protected void FinishTransfer(bool success)
		{
			if (!success)
			{
				if (this.CurrentDeviceOnlineAccess != null)
				{
					this.CurrentDeviceOnlineAccess.Online = false;
				}
			}
			FinishTransferNotify(success);

			if (!KeepEventsConnected)
			{
				DisconnectEvents();
			}
			CloseConfirmationDialog();
			CloseProgress();
			ShowFinishMessage();
			EnableContainerForm(true);
		}

		/// <summary>
		/// Tests write access by creating or opening a fixed temp file name in the directory; any
		/// exception means false. The file is deleted only when the open worked, so a file of that
		/// name that already existed is removed as well.
		/// </summary>
		protected bool CanCreateFileInDirectory(String directory)
		{
			// See if an existing file might be modified...
			bool bCheckCreateModify = true;
			String tmpFilePath = "TmpFileForWriteCheck";
			tmpFilePath = Path.Combine(directory, tmpFilePath);

			try
			{
				File.OpenWrite(tmpFilePath).Close();
			}
			catch
			{
				bCheckCreateModify = false;
			}
			if (bCheckCreateModify)
			{
				File.Delete(tmpFilePath);
			}

			return bCheckCreateModify;
		}

        /// <summary>
        /// Blank paths are rejected at once; otherwise only the directory part is checked for write
        /// access, not whether the file itself exists.
        /// </summary>
        internal bool ValidatePath(String filePath)
        {
            if (String.IsNullOrWhiteSpace(filePath))
            {
                return false;
            }

			var directory = Path.GetDirectoryName(filePath);
			return CanCreateFileInDirectory(directory);
		}

		/// <summary>
		/// Path.GetExtension keeps the dot, so "backup.PSB" yields ".PSB", lowercased to ".psb",
		/// which matches.
		/// </summary>
		protected bool ValidateExtension(String filePath)
		{
			// PROSAVE_BACKUP_EXT is already in lowercase!
			String extension = Path.GetExtension(filePath);
			return (PROSAVE_BACKUP_EXT == extension.ToLower());
		}

		/// <summary>
		/// Only the first adapter returned by GetAllNetworkInterfaces is examined. Addresses and
		/// masks are turned into 32-bit values with BitConverter, and the same conversion is used
		/// on both sides, so the AND operations match byte for byte. Unparsable device address or
		/// mask, or no adapter at all, gives false.
		/// </summary>
		protected bool IsDeviceAndComputerInSameSubnet(String deviceIP, String deviceSubnetMask)
		{
            var nics = NetworkInterface.GetAllNetworkInterfaces();
            var firstIpNic = nics.FirstOrDefault();
            if (firstIpNic == null)
                return false;

            if (!IPAddress.TryParse(deviceIP, out var deviceIp))
                return false;

			if (!IPAddress.TryParse(deviceSubnetMask, out var deviceSubnetMaskIP))
				return false;

			uint subnetMask = BitConverter.ToUInt32(deviceSubnetMaskIP.GetAddressBytes(), 0);
			uint deviceId = subnetMask & BitConverter.ToUInt32(deviceIp.GetAddressBytes(), 0);

			foreach (var unicastAddress in firstIpNic.GetIPProperties().UnicastAddresses.ToArray())
			{
				// The first value is the host's unicast address and the second its IPv4 mask;
				// their AND is the host's network part.
				uint hostSubnetMask = BitConverter.ToUInt32(unicastAddress.Address.GetAddressBytes(), 0);
				uint hostSubneId = BitConverter.ToUInt32(unicastAddress.IPv4Mask.GetAddressBytes(), 0);
				uint hostId = hostSubnetMask & hostSubneId;
				// Matches when the device's network bits are a subset of the host's, or the
				// reverse, after both have been masked.
				if ((deviceId == (deviceId & hostId)) || (hostId == (deviceId & hostId)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns an empty string when the device type service is missing or yields no info;
		/// lookup exceptions go to the error window instead of propagating.
		/// </summary>
		protected String GetOfficialDisplayDeviceName(Type deviceType)
		{
			String officialDisplayDeviceName = String.Empty;

			IDeviceTypeService deviceService = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
			if (deviceService != null)
			{
				try
				{
					IDeviceTypeInfo deviceInfo = deviceService.GetDeviceTypeInfo(deviceType, false);
					if (deviceInfo != null)
					{
						officialDisplayDeviceName = deviceInfo.OfficialDisplayDeviceName;
					}
				}
				catch (Exception exception)
				{
					SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.ErrorWindow, exception);
				}
			}
			return officialDisplayDeviceName;
		}

		/// <summary>
		/// Parses a semicolon-separated link such as "DEVICE=X;PARAMS=...", where each part splits
		/// at its first '='. Only the DEVICE value is used, and a later DEVICE part overrides an
		/// earlier one. Returns null for an empty link, a missing DEVICE part or a missing service.
		/// </summary>
		internal Type GetTypeFromLinkInfo(String deviceLink)
		{
			Type deviceType = null;
			if (deviceLink == null || deviceLink.Length == 0)
			{
				return (null);
			}

			// switch devce
			String[] deviceLinkParts = deviceLink.Split(';');
			String deviceTypeString = "";
			foreach (String deviceLinkPart in deviceLinkParts)
			{
				String prefix = "";
				String suffix = "";
				int Pos = deviceLinkPart.IndexOf('=');
				if (Pos > -1)
				{
					prefix = deviceLinkPart.Substring(0, Pos);
					suffix = deviceLinkPart.Substring(Pos + 1);
				}
				else
				{
					// A part without '=' becomes a key with an empty value, so a bare "DEVICE"
					// gives an empty type string and no lookup.
					prefix = deviceLinkPart;
				}

				switch (prefix)
				{
					case "OTHER":
						{
						}
						break;
					case "DEVICE":
						{
							deviceTypeString = suffix;
						}
						break;
					case "PARAMS":
						{
						}
						break;
				}
			}
			IDeviceTypeService deviceService = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
			if ((deviceService != null) && (!String.IsNullOrEmpty(deviceTypeString)))
			{
				deviceType = deviceService.GetDeviceType(deviceTypeString, false);
			}

			return (deviceType);
		}

		#region ` Close Forms `
		/// <summary>
		/// Detaches OnCancel before the base class closes the dialog, so a closed dialog can no
		/// longer trigger a cancel.
		/// </summary>
		protected override void CloseProgress()
		{
			if (this.dialog != null)
			{
				this.dialog.OnCancel -= new System.ComponentModel.CancelEventHandler(this.OnCancel);
			}
			base.CloseProgress();
		}

		/// <summary>
		/// AfterShowFinishMessage runs whenever the conditions hold, even without an error service.
		/// The default clears lastMessage, so the same text is not shown again after the next
		/// transfer.
		/// </summary>
		protected virtual void ShowFinishMessage()
		{
			if (CanShowFinishMessage())
			{
				IUIErrorService errorService = this.Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
				if (errorService != null)
				{
					ResourceManager resmgr = new System.Resources.ResourceManager(typeof(ProTransResources));
					String caption = resmgr.GetString("ConfirmCaption");
					errorService.DisplayErrorMessage(this.mainForm, MessageBoxButtons.OK, UIErrorServiceLevel.info, caption, lastMessage);
				}
				AfterShowFinishMessage();
			}
		}

		protected virtual Boolean CanShowFinishMessage()
		{
            // The finish message is the last text from TransferMessage, shown only when that text
            // is not blank, the transfer succeeded and it was not cancelled.
            return (!String.IsNullOrWhiteSpace(lastMessage) && bTransferFinishedSuccess && !commandCancelled);
		}

		protected virtual bool CanShowTransferMessage(MessageSeverity severity, string message)
		{
			return true;
		}

		protected virtual void AfterShowFinishMessage()
		{
            this.lastMessage = String.Empty;
		}
		#endregion



		#region ` Methods from interfaces `

		#region ` ITransferSnapInViewEvents `

		protected delegate void TransferMessageDelegate(MessageSeverity sev, string message);
		/// <summary>
		/// BeginInvoke queues the call on the main form's thread and returns at once, so calls from
		/// worker threads do not block. The message is saved as lastMessage and pushed to the
		/// progress dialog before any filtering, so it can become the finish message even when it
		/// is not logged.
		/// </summary>
		protected override void TransferMessage(MessageSeverity severity, string message)
		{
			if ((this.mainForm != null) && this.mainForm.InvokeRequired)
			{
				this.mainForm.BeginInvoke(new TransferMessageDelegate(this.TransferMessage), new object[] { severity, message });
				return;
			}
            this.lastMessage = message;
			if (bProgressOpen)
			{
                UpdateProgress(message, 0);
            }
            if (String.IsNullOrEmpty(message) || !CanShowTransferMessage(severity, message))
            {
                return;
            }

            if ((this.mainForm != null) && this.mainForm.InvokeRequired)
			{
				TransferMessageDelegate d = new TransferMessageDelegate(this.TransferMessage);
				this.mainForm.BeginInvoke(d, new object[] { severity, message });
			}
			else
			{
                // Drops a message equal to the one before it; previousMsg is reset in
                // TransferFinished and NotifyActionChanged, so a repeat in a new run is shown
                // again.
                if (previousMsg == message)
                {
                    return;
                }

                previousMsg = message;

                // Error maps to High, Warning to Medium and every other severity to Low in the
                // debugger output under the current category.
                if (severity == MessageSeverity.Error)
                {
                    SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Debugger, this.currentCategory, MessageLevels.High, message);
                }
                else if (severity == MessageSeverity.Warning)
                {
                    SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Debugger, this.currentCategory, MessageLevels.Medium, message);
                }
                else
                {
                    SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Debugger, this.currentCategory, MessageLevels.Low, message);
                }

                // Update the screen
                this.SetText(message);
                }
		}

		protected delegate void TransferStatusDelegate(int percent);
		/// <summary>
		/// Percent updates are applied only while the progress dialog is open; otherwise they are
		/// dropped.
		/// </summary>
		protected override void TransferStatus(Int32 percent)
		{
			if ((this.mainForm != null) && this.mainForm.InvokeRequired)
			{
				TransferStatusDelegate d = new TransferStatusDelegate(this.TransferStatus);
				this.mainForm.BeginInvoke(d, new object[] { percent });
			}
			else
			{
				if (bProgressOpen)
				{
					UpdateProgress(null, percent);
				}
			}
		}

		protected delegate void EnableCancelDelegate(Boolean bCanBeCancel);
		protected override void TransferEnableCancel(bool bCanBeCancel)
		{
			// Stored before marshaling, so the requested cancel state is remembered even when the
			// dialog is not open yet or the call is queued to the UI thread.
			this.bProgressCanBeCancel = bCanBeCancel;
			if ((this.mainForm != null) && this.mainForm.InvokeRequired)
			{
				EnableCancelDelegate d = new EnableCancelDelegate(this.TransferEnableCancel);
				this.mainForm.BeginInvoke(d, new object[] { bProgressCanBeCancel });
			}
			else
			{
				if (bProgressOpen)
				{
					EnableCancel(bProgressCanBeCancel);
				}
			}
		}

		private delegate void SetTextDelegate(String text);
		protected override void TransferSetText(string text)
		{
			// mainForm may be null here, as in the other callbacks.
			if ((this.mainForm != null) && mainForm.InvokeRequired)
			{
				SetTextDelegate d = new SetTextDelegate(this.TransferSetText);
				this.mainForm.BeginInvoke(d, new object[] { text });
			}
			else
			{
				if (canShowTransferSetText)
				{
					SetText(text);
				}
			}
		}

		protected virtual void SetText(String text)
		{
			// Nothing to do
		}

		protected delegate void TransferFinishedDelegate(Boolean success);
		/// <summary>
		/// On the UI thread this records the result for CanShowFinishMessage, resets duplicate
		/// detection, wakes any query-status waiter and finishes the transfer. Only an OSUpdate
		/// action runs the pending continuation, which is cleared after its one call.
		/// </summary>
		protected override void TransferFinished(bool success)
		{
			if ((this.mainForm != null) && this.mainForm.InvokeRequired)
			{
				TransferFinishedDelegate d = new TransferFinishedDelegate(this.TransferFinished);
				this.mainForm.BeginInvoke(d, new object[] { success });
			}
			else
			{
				bTransferFinishedSuccess = success;
                this.previousMsg = String.Empty;

				if (this.currentAction == AppTransferAction.QueryStatus)
				{
					this.queryStatusEvent.Set();
				}

				FinishTransfer(success);

				if (this.currentAction == AppTransferAction.OSUpdate && m_continueTransferHandler != null)
				{
					m_continueTransferHandler();
					m_continueTransferHandler = null;
				}
			}
		}

		protected delegate int TransferMessageBoxDelegate(String message, String sCaption, Int32 iType, Int32 iDefaultButton);
		/// <summary>
		/// Maps the service's bit flags to a WinForms dialog. Bits 1, 2, 4, 8 and 16 stand for Yes,
		/// No, OK, Cancel and Retry, and the same values come back as the result. For example iType
		/// 12 (4|8) gives OKCancel, and clicking Cancel returns 8. The first matching pattern wins,
		/// so 28 (4|8|16) also gives OKCancel, not RetryCancel.
		/// </summary>
		protected override int TransferMessageBox(string sMessage, string sCaption, Int32 lastError, Int32 iType, Int32 iDefaultButton)
		{
			int iReturn = iDefaultButton;

			String localCaption = sCaption;
			if (String.IsNullOrWhiteSpace(sCaption))
			{
				localCaption = TransferMessageBoxCaption;
			}

			// for special Error messages define other return value...
			if (lastError == 0x03050000)
			{
				iReturn = ProSaveBase.AskForOSUpdate(this.Context, this.mainForm, this, null, null);
			}
			else
			{

				bool bAbortAllowed = false;

				MessageBoxButtons buttonType = MessageBoxButtons.OK;
				if (((iType & 4) > 0) && ((iType & 8) > 0))
				{
					buttonType = MessageBoxButtons.OKCancel;
				}
				else if (((iType & 1) > 0) && ((iType & 2) > 0) && ((iType & 8) > 0))
				{
					buttonType = MessageBoxButtons.YesNoCancel;
				}
				else if (((iType & 1) > 0) && ((iType & 2) > 0))
				{
					buttonType = MessageBoxButtons.YesNo;
				}
				else if (((iType & 16) > 0) && ((iType & 8) > 0))
				{
					buttonType = MessageBoxButtons.RetryCancel;
				}
				else if ((iType & 4) > 0)
				{
					buttonType = MessageBoxButtons.OK;
				}
				else if ((iType & 8) > 0)
				{
					// Cancel alone (bit 8) still shows an OK-only dialog; pressing OK is then
					// reported as 8, as if Cancel had been chosen.
					bAbortAllowed = true;
				}

				UIErrorServiceLevel errorLevel = UIErrorServiceLevel.info;
				Siemens.Welrator.Hmi.Utah.Common.Base.MessageLevels messageLevel = MessageLevels.Low;

				// Bit 256 (warning) takes precedence over bit 32 (error) when both are set.
				if ((iType & 256) > 0)
				{
					errorLevel = UIErrorServiceLevel.warn;
					messageLevel = MessageLevels.Medium;
				}
				else if ((iType & 32) > 0)
				{
					errorLevel = UIErrorServiceLevel.error;
					messageLevel = MessageLevels.High;
				}

				// Only plain informational OK dialogs are also written to the debugger output;
				// dialogs that ask a question are not logged.
				if (buttonType == MessageBoxButtons.OK)
				{
					ErrorService.AddMessage(this, OutputChannels.Debugger, this.currentCategory, messageLevel, sMessage);
				}

				IUIErrorService errorService = Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
				if (errorService != null)
				{
					// OK and YesNo dialogs use the level from the flags; OKCancel, YesNoCancel and
					// RetryCancel are always shown as questions.
					DialogResult error = errorService.DisplayErrorMessage(mainForm, buttonType, (buttonType == MessageBoxButtons.OK || buttonType == MessageBoxButtons.YesNo ? errorLevel : UIErrorServiceLevel.ask), localCaption, sMessage);
					// When no progress dialog is open, nothing else will enable the container form
					// again after the message box, so it is done here.
					if(!bProgressOpen)
						EnableContainerForm(true);

					if (error == DialogResult.OK && bAbortAllowed)
					{
						iReturn = 8;
					}
					else
					{
						switch (error)
						{
							case DialogResult.OK:
								{
									iReturn = 4;
								}
								break;
							case DialogResult.Cancel:
								{
									iReturn = 8;
								}
								break;
							case DialogResult.Retry:
								{
									iReturn = 16;
								}
								break;
							case DialogResult.Yes:
								{
									iReturn = 1;
								}
								break;
							case DialogResult.No:
								{
									iReturn = 2;
								}
								break;
							// Any other result, such as a closed dialog, falls back to the
							// caller's default button.
							default:
								{
									iReturn = iDefaultButton;
								}
								break;
						}
					}
				}
			}

			return iReturn;
		}

		#endregion

		#endregion

		/// <summary>
		/// Enable or disable Cancel button and progress dialog abort
		/// </summary>
		private void EnableCancel(bool bCanBeCancel)
		{
			if (this.dialog != null)
			{
				this.dialog.EnableCancel = bCanBeCancel;
			}
		}

		/// <summary>
		/// Enable or disable progress dialog abort
		/// </summary>
		private void UpdateProgressAllowCancel(bool allowCancel)
		{
			if (this.dialog != null)
			{
				this.dialog.EnableCancel = allowCancel;
			}
		}


		/// <summary>
		/// Closes any message box still open from the error service, so it does not stay open after
		/// the transfer ends.
		/// </summary>
		private void CloseConfirmationDialog()
		{
			IUIErrorService errorService = this.Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
			if ((errorService != null) && (errorService.ErrorForm != null))
			{
				errorService.ErrorForm.Close();
			}
		}

		/// <summary>
		/// With no transfer service this only closes the progress dialog. Direct handling cancels
		/// at once with the status Confirmed. Other handling first marks the status Pending, asks
		/// the user, then records Confirmed or Cancelled and sets CancellationEvent so a waiting
		/// transfer can go on.
		/// </summary>
		private void OnCancel(object sender, System.ComponentModel.CancelEventArgs args)
		{
			if (this.transferService != null)
			{

				ITransferStatus transferStatus = this.transferService as ITransferStatus;
				if (transferStatus != null)
				{
					transferStatus.CancellationStatus = CancellationStatus.Confirmed;
				}

				if (this.cancelHandling != CancelHandling.Direct)
				{
					if (transferStatus != null)
					{
						transferStatus.CancellationStatus = CancellationStatus.Pending;
					}
					ResourceManager resmgr = new ResourceManager(typeof(ProTransResources));

					IUIErrorService errorService = this.Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
					IWorkbenchFrame workbenchFrame = this.Context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
					if ((errorService != null) && (workbenchFrame != null))
					{
						String message = string.Empty;
						switch (this.cancelHandling)
						{
							case CancelHandling.Confirmation:
								message = resmgr.GetString("CancelOperationRequest");
								break;
							case CancelHandling.ConfirmationWarning:
								message = resmgr.GetString("CancelOperationRequestWarning");
								break;
							default:
								// Only Confirmation and ConfirmationWarning have prompts; any
								// other non-direct handling throws here.
								throw new NotImplementedException("This CancelHandling type is not implemented.");
						}
						// The caption resource is looked up by the enum name of this control's
						// transfer action.
						String caption = resmgr.GetString(((AppTransferAction)TransferAction).ToString());
						DialogResult error = errorService.DisplayErrorMessage(workbenchFrame.MainFrame, MessageBoxButtons.YesNo, UIErrorServiceLevel.warn, caption, message);
						if (transferStatus != null)
						{
							transferStatus.CancellationStatus = (error == DialogResult.Yes) ? CancellationStatus.Confirmed : CancellationStatus.Cancelled;
							transferStatus.CancellationEvent.Set();
						}

						// Declining leaves the transfer running and restores the Cancel button to
						// the state the service last asked for.
						if (error != DialogResult.Yes)
						{
							// customer doesn't want to cancel, hide Cancel button again
							EnableCancel(this.bProgressCanBeCancel);
							return;
						}
					}
				}

				// When the service reports that cancelling did not succeed, the progress dialog is
				// closed here. In both cases the finish message is suppressed through
				// commandCancelled and the cleared lastMessage.
				if (!this.transferService.Cancel())
				{
					CloseProgress();
				}
                this.lastMessage = String.Empty;
                this.commandCancelled = true;
            }
			else
			{
				CloseProgress();
			}
		}

		#region helperfunctions

		private IPAddress GetSubnetID(IPAddress ip, IPAddress mask)
		{
			return (new IPAddress(BitConverter.ToUInt32(mask.GetAddressBytes(), 0) & BitConverter.ToUInt32(ip.GetAddressBytes(), 0)));
		}

		public bool ContainHanZi(String s)
		{
			return false;
		}
		bool IsHanZi(char c)
		{
			return ((int)c >= 0x4E00 && (int)c <= 0x9FA5);
		}
		#endregion

		/// <summary>
		/// Reads the per-device-type folder override from the device type property; returns an
		/// empty string when the service or proxy is missing. DeviceTypeInfo must already be set.
		/// </summary>
		private String GetTransferFolderName()
		{
			string overrideTransferDirectory = String.Empty;

			IDeviceTypeService deviceService = Context.GetService(typeof(Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeService)) as Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeService;
			if (deviceService != null)
			{
				Siemens.Welrator.Hmi.Utah.Common.Base.IPropertyAccess deviceProperty = deviceService.GetDeviceTypeProxy(DeviceTypeInfo.DeviceType);
				if (deviceProperty != null)
				{
					Siemens.Welrator.Hmi.Utah.Common.Base.PropertyResults result;
					overrideTransferDirectory = (string)deviceProperty.GetProperty("Transfer_OverrideTransferDirectory", out result);
				}
			}
			return overrideTransferDirectory;
		}

        /// <summary>
        /// A single log path under the user's temp folder, shared by all instances and used by
        /// WriteLog.
        /// </summary>
        private static String LogFile = Path.Combine(Path.GetTempPath(), "NortaVelTransfer.log");

        /// <summary>
        /// Sends the exception to the error window and its full text, including the stack trace, to
        /// the log file.
        /// </summary>
        private void LogException(Exception exception)
		{
            // Input into error window
            SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.ErrorWindow, exception);
            // Input into transfer.log
            WriteLog(exception.ToString());
        }

        /// <summary>
        /// Both IDs are resource keys. A blank caption ID falls back to the caption named after the
        /// current transfer action. Literal "\n" sequences in the resource text become real line
        /// breaks.
        /// </summary>
        public void ShowMessage(String messageResourceID, String captionResourceID = "")
		{
			ResourceManager resmgr = new ResourceManager(typeof (ProTransResources));
			IUIErrorService errorService = Context.GetService(typeof (IUIErrorService)) as IUIErrorService;
			IWorkbenchFrame workbenchFrame = Context.GetService(typeof (IWorkbenchFrame)) as IWorkbenchFrame;
			if ((errorService != null) && (workbenchFrame != null))
			{
				string caption;
				if (String.IsNullOrWhiteSpace(captionResourceID))
				{
					caption = resmgr.GetString(((AppTransferAction) TransferAction).ToString());
				}
				else
				{
                    caption = resmgr.GetString(captionResourceID);
                }
                String message = resmgr.GetString(messageResourceID);
                message = message.Replace("\\n", System.Environment.NewLine);
                errorService.DisplayErrorMessage(workbenchFrame.MainFrame, MessageBoxButtons.OK, UIErrorServiceLevel.warn, caption, message);
            }
        }

        /// <summary>
        /// Rolls the log over to a single ".1" backup when it reaches 1,000,000 bytes or when no
        /// Unicode byte order mark is found, then appends one UTF-16 line. IOExceptions during
        /// rollover, and IO or security exceptions while writing, are swallowed so logging does not
        /// break a transfer.
        /// </summary>
        public static void WriteLog(string text)
		{
			try
			{
				if (File.Exists(ProSaveBase.LogFile))
				{
					bool recreateLogFile = false;
					using (StreamReader sr = new StreamReader(ProSaveBase.LogFile, Encoding.Default, true))
					{
						// Peek forces the reader to read the first bytes, so CurrentEncoding
						// reflects a detected byte order mark instead of the default it was given.
						sr.Peek();
						Encoding encoding = sr.CurrentEncoding;
						if (encoding == Encoding.Default || encoding == Encoding.ASCII)
						{
							recreateLogFile = true;
						}
					}

					FileInfo fileInfo = new FileInfo(ProSaveBase.LogFile);
					if (fileInfo.Length >= 1000000 || recreateLogFile == true)
					{
						string backupFile = ProSaveBase.LogFile + ".1";
						if (File.Exists(backupFile))
						{
							File.Delete(backupFile);
						}
						File.Move(ProSaveBase.LogFile, backupFile);
					}
				}
			}
			catch (IOException)
			{
				// Ignore exceptions
			}

			try
			{
				// Create log file if not exists
				using (FileStream fs = new FileStream(LogFile, FileMode.Append, FileAccess.Write, FileShare.Read))
				{
					// A StreamWriter writes the Unicode preamble only at position 0 of the stream,
					// so a new file gets the byte order mark that the rollover check looks for.
					using (StreamWriter sw = new StreamWriter(fs, Encoding.Unicode))
					{
						sw.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ES"));
						// The process ID is padded to five characters, so ID 123 is written as "(
						// 123) ".
						string id = Process.GetCurrentProcess().Id.ToString().PadLeft(5);
						sw.Write("(" + id + ") ");
						sw.WriteLine(text);
					}
				}

			}
			catch (SecurityException)
			{
				// Ignore exceptions
			}
			catch (IOException)
			{
				// Ignore exceptions
			}
		}

		/// <summary>
		/// Stores the callback in the shared static field on every call, replacing any earlier one,
		/// even with null. Yes returns 1 and dispatches the OS update command with the device and a
		/// placeholder object; No returns 2. A missing error service or any other result returns 0.
		/// </summary>
		public static int AskForOSUpdate(IContext context, IWin32Window win32window, Object caller, IHmiDevice currentDevice, ContinueTransferEventHandler continueTransferCallback)
		{
			int retValue = 0;

			m_continueTransferHandler = continueTransferCallback;

			IUIErrorService errorService = context.GetService(typeof(IUIErrorService)) as IUIErrorService;
			ResourceManager resmgr = new ResourceManager(typeof(AppTransferSnapIn));

			if (errorService != null)
			{
				DialogResult error = errorService.DisplayErrorMessage(win32window,
																		   MessageBoxButtons.YesNo,
																		   UIErrorServiceLevel.ask,
																		   resmgr.GetString("Transfer.OSUpdateRequired.Caption"),
																		   resmgr.GetString("Transfer.OSUpdateRequired.Text"));
				switch (error)
				{
					case DialogResult.Yes:
						{
							retValue = 1;
							ICommandRouter commandRouter = context.GetService(typeof(ICommandRouter)) as ICommandRouter;
							Object[] paramterList = { currentDevice, new Object() };
							CommandArgs cmdArgs = new CommandArgs("Transfer.OSUpdate", "Siemens.Welrator.Hmi.Utah.Transfer.AppTransferSnapIn", true, paramterList);
							commandRouter.DispatchCommand(caller, cmdArgs);
						}
						break;
					case DialogResult.No:
						{
							retValue = 2;
						}
						break;
				}
			}

			return retValue;
		}

		protected virtual void InitInternal()
		{
			// Nothing to do
		}

		protected virtual void OutputTimeStamp()
		{
			// Nothing to do
		}

		#region ITransferSnapInViewAction Members
		/// <summary>
		/// Stores the settings before checking them, so CommunicationSettings changes even when the
		/// check fails. Only ETHERNET and S7ETHERNET interfaces are checked; any other interface
		/// passes.
		/// </summary>
		public virtual bool DoVerifySettings(string comSettings)
		{
			if (String.IsNullOrWhiteSpace(comSettings))
			{
				return false;
			}

			CommunicationSettings = comSettings;

			String[] deviceLinkParts = comSettings.Split(';');
			String interfaceTypeString = "";
			String ipAdressString = "";
			String ipNameString = "";
			String anotherString = "";

			foreach (String deviceLinkPart in deviceLinkParts)
			{
				String prefix = "";
				String suffix = "";
				int pos = deviceLinkPart.IndexOf('=');
				if (pos > -1)
				{
					prefix = deviceLinkPart.Substring(0, pos);
					suffix = deviceLinkPart.Substring(pos + 1);
				}
				else
				{
					prefix = deviceLinkPart;
				}

				switch (prefix)
				{
					case "DEVICE":
						{
						}
						break;
					case "OTHER":
						{
						}
						break;
					case "INTERFACE":
						{
							interfaceTypeString = suffix;
						}
						break;
					case "PARAMS":
						{
							// PARAMS holds '#'-separated fields: "IPADDRESS#a#b" gives the name
							// IPADDRESS, the address a and a third field b. Missing fields stay
							// empty.
							string[] ipAddressParts = suffix.Split('#');
							int ipAddressPartsCount = ipAddressParts.Length;
							if (ipAddressPartsCount > 0)
							{
								ipNameString = ipAddressParts[0];
							}
							if (ipAddressPartsCount > 1)
							{
								ipAdressString = ipAddressParts[1];
							}
							if (ipAddressPartsCount > 2)
							{
								anotherString = ipAddressParts[2];
							}
						}
						break;
				}
			}

			var resmgr = new MultiLanguageString("incorrectIPAddress", typeof(ProTransResources));

			if ((interfaceTypeString == DEVICEMODEETHERNET) ||
				(interfaceTypeString == DEVICEMODES7ETHERNET))
			{
				// The name IPADDRESS means the second field must be a literal IP address. Any
				// other name treats it as a host name, which must resolve to at least one address
				// through DNS.
				if (ipNameString == "IPADDRESS")
				{
					if (!IPAddress.TryParse(ipAdressString, out var _))
					{
						OutputMessage(resmgr, MessageLevels.High);
						return false;
					}
				}
				else
				{
					if (String.IsNullOrWhiteSpace(ipAdressString))
					{
						OutputMessage(resmgr, MessageLevels.High);
						return false;
					}
					try
					{
						if (Dns.GetHostAddresses(ipAdressString).Length < 1)
						{
							OutputMessage(resmgr, MessageLevels.High);
							return false;
						}
					}
					catch (Exception ex) when (ex is SocketException || ex is ArgumentException)
					{
						OutputMessage(resmgr, MessageLevels.High);
						return false;
					}
				}
			}
			return true;
		}
		#endregion

		#region ` ITransferSnapInViewAction Members `
		/// <summary>
		/// Must run before NotifyActionChanged, which uses Context and DeviceTypeInfo. The main
		/// form and online access service are looked up only once, with the snap-in context's
		/// workbench preferred. InitInternal runs last, after Context has been set.
		/// </summary>
		public virtual void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo)
		{
			SelectedDevice = selectedDevice;
			Context = context;
			DeviceTypeInfo = deviceTypeInfo;

			if (mainForm == null)
			{
				IWorkbenchFrame workbenchFrame = null;
				if (Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext != null)
				{
					workbenchFrame = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
				}
				else if (Context != null)
				{
					workbenchFrame = Context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
				}
				if (workbenchFrame != null)
				{
					mainForm = workbenchFrame.MainFrame;
				}
			}

			if (this.transferOnlineAccessService == null)
			{
				this.transferOnlineAccessService = this.Context.GetService(typeof(ITransferOnlineAccessService)) as ITransferOnlineAccessService;
			}

			InitInternal();
		}

		/// <summary>
		/// Runs on every action switch; it clears message state and events, but only checks things
		/// when the new action is this control's. Without a transfer service, or for non-V1
		/// devices, the check counts as passed. The result enables the control, allows texts from
		/// the service and sets the test mode.
		/// </summary>
		public virtual async Task NotifyActionChanged(int previousAction, int currentAction)
		{
			previousMsg = string.Empty;
			lastMessage = string.Empty;

			DisconnectEvents();

			if (this.TransferAction == currentAction)
			{
				// Check
				Boolean bCheckOK = true;

				transferService = TransferServiceExtensions.GetTransferService(Context,this.DeviceTypeInfo.DeviceType);

				if (transferService != null)
				{
					if ((transferService is ITransferStatus transferStatus))
					{
						transferStatus.CurrentParentWindow = FindForm();
					}

					// V1 devices are checked here unless this is the unbrick action on an official
					// version below 3. The V1 path needs CurrentDeviceOnlineAccess to be set.
					if ((this.Context.GetDeviceGeneration(this.DeviceTypeInfo.DeviceType) == DeviceGeneration.V1) && !IsV1V2UnBrickProcess())
					{
						// V1 -> S7DOS directly
						if (this.CurrentDeviceOnlineAccess.ModeType == NETWORK_TYPE.TT_NETWORK_TYPE_ETHERNET)
						{
							// Check S7DOS Settings and Online Device
							bCheckOK = DoVerifySettings(this.CommunicationSettings);

							if (bCheckOK)
							{
								bCheckOK = await CheckOnlineDeviceTypeAsync();
								if (!bCheckOK)
								{
									OutputMessage(this.transferService.GetLastErrorMessage(), MessageLevels.High);
								}
							}
						}
						else
						{
							// Only Check Online Device
							bCheckOK = await CheckOnlineDeviceTypeAsync();
							if (!bCheckOK)
							{
								OutputMessage(this.transferService.GetLastErrorMessage(), MessageLevels.High);
							}
						}
					}
				}

				testResult = bCheckOK ? TestResult.Result_InitiativeMode : TestResult.Result_SurveillanceMode;
				this.Enabled = bCheckOK;
				this.canShowTransferSetText = bCheckOK;
			}
		}

		/// <summary>
		/// Skips a message whose text equals the previous one. The debugger entry uses category 9
		/// regardless of currentCategory.
		/// </summary>
		protected override void OutputMessage(MultiLanguageString message, MessageLevels level)
		{
			var messageString = message.ToString();

			if (previousMsg == messageString)
			{
				return;
			}
			previousMsg = messageString;

			SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Debugger, 9, level, message);
			SetText(message.ToString());
		}

		private bool IsV1V2UnBrickProcess()
		{
			// For example, official major version 2 with the UnBrickDevice action gives true, so
			// NotifyActionChanged skips the V1 checks.
			return new UtahVersion(this.DeviceTypeInfo.OfficialVersion).Major < 3 && this.TransferAction == (int)AppTransferAction.UnBrickDevice;
		}

		/// <summary>
		/// When cached online data is incomplete, the device is queried under a progress dialog and
		/// a successful query caches its type and firmware version. Otherwise the cached type is
		/// compared with the official device name after removing DEVICE_ORIENT_TYPE_FLAG and
		/// trailing whitespace.
		/// </summary>
		private async Task<bool> CheckOnlineDeviceTypeAsync()
		{
			IDeviceOnlineAccess _onlineDevice = this.CurrentDeviceOnlineAccess;
			if ((!_onlineDevice.Online) ||
				(_onlineDevice.DeviceType == null) || (_onlineDevice.DeviceType == String.Empty) ||
				String.IsNullOrEmpty(_onlineDevice.FWVersion))
			{
				var resmgr = new ResourceManager(typeof(ProTransResources));
				String caption = resmgr.GetString("QueryProgressTitle");
				String message = resmgr.GetString("EstablishingConnection");
				this.InitializeProgress(caption, -1);
				this.UpdateProgress(message, 1);

				transferService = TransferServiceExtensions.GetTransferService(Context, this.DeviceTypeInfo.DeviceType);
				try
				{
					ConnectInputEvent();
					EnableContainerForm(false);

					String command = "";
					String parameter = "";

					// Splits at the first ';' only: "A;B;C" gives command "A" and parameter "B;C".
					// With no ';' or with ';' first, both stay empty.
					int parIndex = CommunicationSettings.IndexOf(';');
					if (parIndex > 0)
					{
						command = CommunicationSettings.Substring(0, parIndex);
						parameter = CommunicationSettings.Substring(parIndex + 1);
					}

					QueryStatusResult result = await this.transferService.QueryStatusAsync(command, parameter, "");

					// Only Success_without_Transfer counts as reaching the device; any other
					// result keeps the cached data and reports the service's last error if it has
					// one.
					bool bReturn = (result.Results == TransferResults.Success_without_Transfer);

					if (bReturn)
					{
						ErrorService.Clear();

						String deviceType = result.ConnectedDeviceType;
						String FWVersion = result.ConnectedFWVerion;

						_onlineDevice.Online = bReturn;
						_onlineDevice.DeviceType = deviceType;
						_onlineDevice.FWVersion = FWVersion;
					}
					else
					{
						var lastErrorMessage = this.transferService.GetLastErrorMessage();
						if (!String.IsNullOrEmpty(lastErrorMessage.ToString()))
						{
							OutputMessage(lastErrorMessage, MessageLevels.High);
						}
					}
					return bReturn;
				}
				finally
				{
					// The finally block puts the UI back and releases input events and the
					// progress dialog, whether the query succeeds, fails or throws.
					EnableContainerForm(true);
					DisconnectInputEvent();
					CloseProgress();
				}
			}
			else
			{
				return (this.DeviceTypeInfo.OfficialDeviceName.Replace(DEVICE_ORIENT_TYPE_FLAG, "").TrimEnd().Equals(_onlineDevice.DeviceType));
			}
		}

		protected virtual void FinishTransferNotify(bool success)
		{
			// Nothing to do
		}
		#endregion

		/// <summary>
		/// Parse device Mapping XML file for transfercategory
		/// </summary>
		/// <param name="nodePath">
		/// The XML Node path for SelectSingleNode or SelectNodes method in XmlDocument class.
		/// Please refer to http://support.microsoft.com/default.aspx?scid=kb;en-gb;308333
		/// </param>
		/// <returns>
		/// Selected Single Node value. 
		/// When the nodePath point to multiple nodes, it returns the first node's value.
		/// If nodePath point to none, return string.empty.
		/// If there is any exception, it returns string.empty.
		/// </returns>
		internal string ParseSingleNodeValueInDeviceMappingFile(string nodePath)
		{
			// The file is looked up under BaseDirectory/Transfer/<override
			// folder>/DeviceMapping_<InternalVersionAndName>.xml. With no override the folder part
			// is empty and the file sits directly under Transfer.
			IConfiguration configuration = Context.GetService(typeof(IConfiguration)) as IConfiguration;
			string configurationBaseDir = configuration.BaseDirectory;
			string overrideTransferDir = System.IO.Path.Combine("Transfer", GetTransferFolderName());
			string devicemappingDir = Path.Combine(Path.Combine(configurationBaseDir, overrideTransferDir), "DeviceMapping_" + DeviceTypeInfo.InternalVersionAndName + ".xml");

			string selectedValue = string.Empty;
			try
			{
				XmlDocument deviceMapping = new XmlDocument();
				deviceMapping.Load(devicemappingDir);
				// XmlNode.Value is null for element nodes, so the path should select an attribute
				// or text node. A path matching nothing throws, which is logged and returns the
				// empty default.
				selectedValue = deviceMapping.SelectSingleNode(nodePath).Value;
			}
			catch (Exception xmle)
			{
				LogException(xmle);
			}
			return selectedValue;
		}
	}
}
