/*
 * A control that reads the date and time from a connected device, lets the user edit it in a
 * picker, and writes it back. ShowActionControl has to run first: it stores the device, the
 * context and the type info, resolves the services, and loads the allowed date range that the
 * later steps use. When NotifyActionChanged makes this action current and the device passes the
 * base compatibility check, GetDateTimeFromHMIAsync fills the picker and a one-second timer starts
 * advancing it. ApplyButton_Click sends the picker value back as seconds since 1970. Every result
 * goes through OutputMessage into both the error service and the on-screen log.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

namespace Siemens.Welrator.Hmi.Utah.Transfer;

public class DeviceDateTimeSetting : TransferServiceControl, ITransferComSetttings
{
	private ITransferOnlineAccessService transferOnlineAccessService;

	private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button frmPCButton;

	private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button frmHMIButton;

	private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label dateTimeLabel;

	private GroupPanel DateTimeSettingGroupBox;

	private DateTimePickerControl dateTimePicker;

	private OnlineSettingInfoBlock onlineSettingInfoBlock;

	/// <summary>
	/// The zero point for device time values. GetDateTimeFromHMIAsync adds the received seconds to
	/// it, and ApplyButton_Click subtracts it, so 86400 stands for 2 Jan 1970 00:00:00.
	/// </summary>
	private readonly DateTime standardTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

	private readonly UtahTimer tickTimer;

	private readonly ResourceManager resources;

	/// <summary>
	/// Together with maxDate, this holds DateTime.MinValue until LoadDeviceLimitation reads a
	/// limitation property. Until then, the range checks in GetDateTimeFromHMIAsync and
	/// FrmPCButton_Click reject any date later than that.
	/// </summary>
	private DateTime minDate;

	private DateTime maxDate;

	private const string DEVICE_TYPE = "Device_Type";

	private const string FW_VERSION = "FW_Version";

	public IDeviceOnlineAccess CurrentDeviceOnlineAccess { get; set; }

	public string CommunicationSettings { get; set; }

	public IHmiDevice SelectedDevice { get; set; }

	public IDeviceTypeInfo DeviceTypeInfo { get; set; }

	/// <summary>
	/// Set to 5 in the constructor; NotifyActionChanged compares the newly selected action against
	/// it.
	/// </summary>
	public int TransferAction { get; }

	public bool DeviceOnline { get; set; }

	public DeviceDateTimeSetting()
	{
		InitializeComponent();
		tickTimer = new UtahTimer();
		resources = new ResourceManager(typeof(DeviceDateTimeSetting));
		TransferAction = 5;
		// This must run after InitializeComponent and after the timer is created, because it
		// subscribes to events on onlineSettingInfoBlock and tickTimer.
		InitializeEvents();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Removes the same handlers that InitializeEvents and RegisterHelp added, plus the
			// TransferMessage subscription on the current transfer service.
			UnHookEvents();
			UnRegisterHelp();
			if (transferService != null)
			{
				transferService.TransferServiceMessage -= TransferMessage;
			}
		}
		base.Dispose(disposing);
	}

	public void ShowActionControl(IHmiDevice selectedDevice, IContext context, IDeviceTypeInfo deviceTypeInfo)
	{
		SelectedDevice = selectedDevice;
		DeviceTypeInfo = deviceTypeInfo;
		base.Context = context;
		RegisterHelp();
		// The online access service is looked up only once and kept across calls, while the
		// transfer service below is fetched again on every call.
		if (transferOnlineAccessService == null)
		{
			transferOnlineAccessService = base.Context.GetService(typeof(ITransferOnlineAccessService)) as ITransferOnlineAccessService;
		}
		transferService = base.Context.GetTransferService(DeviceTypeInfo.DeviceType);
		onlineSettingInfoBlock.InformationAction.Text = resources.GetString("informationAction.Text");
		onlineSettingInfoBlock.InformationPanel.Title = resources.GetString("informationPanel.Title");
		// Narrows the picker limits to the range of the selected device type, replacing the 1900
		// to 2035 defaults set in InitializeComponent.
		LoadDeviceLimitation(deviceTypeInfo.DeviceType);
	}

	/// <summary>
	/// Returns false when the address is missing or empty, when it resolves to no addresses, or
	/// when anything throws, for example a null CurrentDeviceOnlineAccess. CommunicationSettings is
	/// updated only on success; failure logs incorrectIPAddress.
	/// </summary>
	public bool DoVerifySettings(string comSettings)
	{
		bool result = true;
		try
		{
			if (string.IsNullOrEmpty(CurrentDeviceOnlineAccess.IPAddress?.ToString()))
			{
				result = false;
			}
			else
			{
				result = Dns.GetHostAddresses(CurrentDeviceOnlineAccess.IPAddress?.ToString()).Length != 0;
			}
		}
		catch (Exception)
		{
			result = false;
		}
		if (result)
		{
			CommunicationSettings = comSettings;
		}
		else
		{
			OutputMessage(new MultiLanguageString("incorrectIPAddress.Text", typeof(DeviceDateTimeSetting)), MessageLevels.Error);
		}
		return result;
	}

	public async Task NotifyActionChanged(int previousAction, int currentAction)
	{
		onlineSettingInfoBlock.InformationText.ResetText();
		// The log is cleared and events are disconnected on every action change, before deciding
		// whether this action is the active one.
		DisconnectEvents();
		if (currentAction == TransferAction)
		{
			if (transferService != null)
			{
				ITransferStatus transferStatus = transferService as ITransferStatus;
				if (transferStatus != null)
				{
					// Gives status dialogs from the transfer service the containing form as their
					// parent.
					transferStatus.CurrentParentWindow = FindForm();
				}
			}
			if (await CheckDeviceCompatibilityAsync())
			{
				await InitializeDateTimePicker(enable: true);
			}
		}
		else
		{
			// Any other action stops the ticking, so the picker stays frozen while this control is
			// not in use.
			await InitializeDateTimePicker(enable: false);
		}
	}

	private void InitializeEvents()
	{
		onlineSettingInfoBlock.InformationAction.Click += ApplyButton_Click;
		tickTimer.Tick += TickTimer_Ticking;
	}

	private void UnHookEvents()
	{
		onlineSettingInfoBlock.InformationAction.Click -= ApplyButton_Click;
		tickTimer.Tick -= TickTimer_Ticking;
	}

	private void RegisterHelp()
	{
		if (base.Context == null)
		{
			return;
		}
		IHmiHelp hmiHelp = base.Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
		if (hmiHelp != null)
		{
			hmiHelp.RegisterHelp(dateTimePicker, "TRANSFER_DEVICEDATETIMESETTING_DATETIMEPICKER", new MultiLanguageString("dateTimePicker.ToolTipText", typeof(DeviceDateTimeSetting)));
			hmiHelp.RegisterHelp(frmHMIButton, "TRANSFER_DEVICEDATETIMESETTING_FROMHMIBUTTON", new MultiLanguageString("frmHMIButton.ToolTipText", typeof(DeviceDateTimeSetting)));
			hmiHelp.RegisterHelp(frmPCButton, "TRANSFER_DEVICEDATETIMESETTING_FROMPCBUTTON", new MultiLanguageString("frmPCButton.ToolTipText", typeof(DeviceDateTimeSetting)));
			hmiHelp.RegisterHelp(onlineSettingInfoBlock.InformationAction, "TRANSFER_DEVICEDATETIMESETTING_APPLYBUTTON", new MultiLanguageString("applyButton.ToolTipText", typeof(DeviceDateTimeSetting)));
			hmiHelp.RegisterHelp(onlineSettingInfoBlock.InformationText, "TRANSFER_DEVICEDATETIMESETTING_TXTINFO", new MultiLanguageString("informationPanel.ToolTipText", typeof(DeviceDateTimeSetting)));
		}
	}

	private void UnRegisterHelp()
	{
		if (base.Context != null)
		{
			IHmiHelp hmiHelp = base.Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
			if (hmiHelp != null)
			{
				hmiHelp.UnregisterHelp(dateTimePicker);
				hmiHelp.UnregisterHelp(frmHMIButton);
				hmiHelp.UnregisterHelp(frmPCButton);
				hmiHelp.UnregisterHelp(onlineSettingInfoBlock.InformationAction);
				hmiHelp.UnregisterHelp(onlineSettingInfoBlock.InformationText);
			}
		}
	}

	/// <summary>
	/// With enable true, the timer starts after the read finishes, whether the read succeeded or
	/// not. Disabling stops the timer only if it is running.
	/// </summary>
	private async Task InitializeDateTimePicker(bool enable)
	{
		if (tickTimer == null)
		{
			return;
		}
		if (enable)
		{
			await GetDateTimeFromHMIAsync();
			tickTimer.Enabled = true;
			tickTimer.Interval = 1000;
			tickTimer.Start();
		}
		else if (tickTimer.Enabled)
		{
			tickTimer.Enabled = false;
			tickTimer.Stop();
		}
	}

	/// <summary>
	/// Expects the property as two dates separated by '-', each parsed with the current culture. A
	/// value like "1/1/1990-12/31/2037" gives minDate 1 Jan 1990 and maxDate 31 Dec 2037. The
	/// device type service is taken from UtahApplication.ManagerContext, not from base.Context.
	/// </summary>
	private void LoadDeviceLimitation(Type selectedType)
	{
		if (UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) is IDeviceTypeService deviceTypeService)
		{
			IPropertyAccess deviceTypeProxy = deviceTypeService.GetDeviceTypeProxy(selectedType);
			if (deviceTypeProxy != null)
			{
				object property = deviceTypeProxy.GetProperty("Transfer_DateTimeLimitation", out var result);
				if (result == PropertyResults.Ok)
				{
					string[] bounds = ((string)property).Split('-');
					minDate = DateTime.Parse(bounds[0]);
					maxDate = DateTime.Parse(bounds[1]);
					dateTimePicker.MinValue = minDate;
					dateTimePicker.MaxValue = maxDate;
				}
			}
		}
	}

	/// <summary>
	/// Finds the device type whose official name and version equal the device's reported type and
	/// firmware version. It stops at the first such match even if that type has no proxy or no
	/// property. The result is true only if Transfer_ProSaveCaps contains "DateTimeSetting",
	/// ignoring case.
	/// </summary>
	private bool SupportsDateTime(IDeviceOnlineAccess deviceOnlineAccess)
	{
		if (base.Context.GetService(typeof(IDeviceTypeService)) is IDeviceTypeService deviceTypeService)
		{
			foreach (IDeviceTypeInfo deviceTypeInfo in deviceTypeService.DeviceTypeInfoList)
			{
				if (!(deviceTypeInfo.OfficialDeviceName == deviceOnlineAccess.DeviceType) || !(deviceTypeInfo.OfficialVersion == deviceOnlineAccess.FWVersion))
				{
					continue;
				}
				IPropertyAccess deviceTypeProxy = deviceTypeService.GetDeviceTypeProxy(deviceTypeInfo.DeviceType);
				if (deviceTypeProxy != null)
				{
					object property = deviceTypeProxy.GetProperty("Transfer_ProSaveCaps", out var result);
					if (property is string value && result == PropertyResults.Ok)
					{
						return value.IndexOf("DateTimeSetting", StringComparison.InvariantCultureIgnoreCase) >= 0;
					}
				}
				break;
			}
		}
		return false;
	}

	private async Task GetDateTimeFromHMIAsync()
	{
		// Does nothing unless an IUIErrorService is available and the stored settings pass
		// DoVerifySettings, which logs its own error.
		if (!(base.Context.GetService(typeof(IUIErrorService)) is IUIErrorService) || !DoVerifySettings(CommunicationSettings))
		{
			return;
		}
		long dateTime = 0L;
		ResourceManager frameworkResource = new ResourceManager(typeof(ProTransResources));
		string value = frameworkResource.GetString("DatetimeSettings");
		string value2 = frameworkResource.GetString("RetrieveInformation");
		InitializeProgress(value, -1, allowCancel: false);
		UpdateProgress(value2, 1);
		// The form stays disabled and progress stays open until the finally block, which also runs
		// when the read returns early or throws.
		EnableContainerForm(enabled: false);
		transferService = base.Context.GetTransferService(DeviceTypeInfo.DeviceType);
		try
		{
			ConnectEvents();
			// Returns the transfer outcome and the device time as seconds counted from
			// standardTime.
			var (transferResults, dateTimeTicks) = await transferService.GetRTDateTime(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString());
			bool succeeded = transferResults == TransferResults.Success;
			dateTime = dateTimeTicks;
			if (!succeeded)
			{
				IDeviceOnlineAccess currentDeviceOnlineAccess = CurrentDeviceOnlineAccess;
				if (currentDeviceOnlineAccess != null)
				{
					// Marks the device offline so later checks treat it as disconnected.
					currentDeviceOnlineAccess.Online = false;
				}
				MultiLanguageString lastErrorMessage = transferService.GetLastErrorMessage();
				// Prefers the transfer service's own error text and falls back to the generic
				// failure message.
				if (!string.IsNullOrWhiteSpace(((object)lastErrorMessage).ToString()))
				{
					OutputMessage(lastErrorMessage, MessageLevels.Error);
				}
				else
				{
					OutputMessage(new MultiLanguageString("getDateTimeSettingFail.Text", typeof(DeviceDateTimeSetting), minDate.ToString(), maxDate.ToString()), MessageLevels.Error);
				}
				return;
			}
			double value3 = Convert.ToDouble(dateTime);
			// For example, 1,000,000,000 seconds gives 9 Sep 2001 01:46:40.
			DateTime dateTime2 = standardTime.AddSeconds(value3);
			if (dateTime2 > maxDate || dateTime2 < minDate)
			{
				// A device time outside minDate and maxDate is reported, and the picker keeps its
				// previous value.
				OutputMessage(new MultiLanguageString("rtDateTimeSettingInvalid.Text", typeof(DeviceDateTimeSetting), minDate.ToString(), maxDate.ToString()), MessageLevels.Error);
			}
			else
			{
				OutputMessage(new MultiLanguageString("getDateTimeSettingSuccess.Text", typeof(DeviceDateTimeSetting)), MessageLevels.Succeed);
				dateTimePicker.DateTime = dateTime2;
			}
		}
		catch (Exception)
		{
		}
		finally
		{
			DisconnectEvents();
			EnableContainerForm(enabled: true);
			CloseProgress();
		}
	}

	protected override void OutputMessage(string resID, MessageLevels messageLevel)
	{
		// Treats the string as a resource ID of this type and drops it when it resolves to blank
		// text.
		MultiLanguageString multiLanguageString = new MultiLanguageString(resID, typeof(DeviceDateTimeSetting));
		if (!string.IsNullOrWhiteSpace(((object)multiLanguageString).ToString()))
		{
			OutputMessage(multiLanguageString, messageLevel);
		}
	}

	protected override void OutputMessage(MultiLanguageString message, MessageLevels level)
	{
		// Each message is sent to the error service on the Transfer channel and appended to the
		// info box with a local timestamp. The caret then moves to the end so the newest line
		// scrolls into view.
		ErrorService.AddMessage(this, OutputChannels.Transfer, 9, level, message);
		onlineSettingInfoBlock.InformationText.Text += $"{DateTime.Now}    {message}{Environment.NewLine}";
		onlineSettingInfoBlock.InformationText.SelectionStart = onlineSettingInfoBlock.InformationText.Text.Length;
		onlineSettingInfoBlock.InformationText.ScrollToCaret();
	}

	protected override ITransferComSetttings GetChildSettings()
	{
		// Hands the base class this control as the settings provider used for verification.
		return this;
	}

	protected override bool SupportsFeature(IDeviceOnlineAccess deviceOnlineAccess)
	{
		return SupportsDateTime(deviceOnlineAccess);
	}

	protected override string GetProgressTitle(string resID)
	{
		return resources.GetString(resID);
	}

	protected override string GetProgressText(string resID)
	{
		return resources.GetString(resID);
	}

	private void TickTimer_Ticking(object sender, EventArgs e)
	{
		// Skipping the step while the picker has focus keeps a value the user is typing from being
		// changed underneath them.
		if (!dateTimePicker.Focused)
		{
			dateTimePicker.DateTime = dateTimePicker.DateTime.AddSeconds(1.0);
		}
	}

	private void FrmPCButton_Click(object sender, EventArgs e)
	{
		DateTime now = DateTime.Now;
		// The PC clock is copied into the picker only when it lies inside the device limits.
		if (now > maxDate || now < minDate)
		{
			OutputMessage(new MultiLanguageString("pcDateTimeSettingInvalid.Text", typeof(DeviceDateTimeSetting), minDate.ToString(), maxDate.ToString()), MessageLevels.Error);
		}
		else
		{
			dateTimePicker.DateTime = now;
		}
	}

	private async void FrmHMIButton_Click(object sender, EventArgs e)
	{
		await GetDateTimeFromHMIAsync();
	}

	private async void ApplyButton_Click(object sender, EventArgs e)
	{
		if (!(base.Context.GetService(typeof(IUIErrorService)) is IUIErrorService) || !DoVerifySettings(CommunicationSettings))
		{
			return;
		}
		// Captured before the await, so the result message shows the value that was sent even if
		// the timer advances the picker afterwards.
		string appliedDate = dateTimePicker.DateTime.ToString();
		// The cast truncates fractional seconds; 2 Jan 1970 00:00:00.7 becomes 86400.
		long dateTime = (long)(dateTimePicker.DateTime - standardTime).TotalSeconds;
		ResourceManager frameworkResource = new ResourceManager(typeof(ProTransResources));
		string value = frameworkResource.GetString("DatetimeSettings");
		string value2 = frameworkResource.GetString("ApplySettings");
		InitializeProgress(value, -1, allowCancel: false);
		UpdateProgress(value2, 1);
		EnableContainerForm(enabled: false);
		transferService = base.Context.GetTransferService(DeviceTypeInfo.DeviceType);
		try
		{
			ConnectEvents();
			bool succeeded = await transferService.SetRTDateTime(CommunicationSettings, CurrentDeviceOnlineAccess.IPAddress.ToString(), dateTime) == TransferResults.Success;
			MultiLanguageString multiLanguageString = new MultiLanguageString(succeeded ? "dateTimeSettingSuccess.Text" : "dateTimeSettingFail.Text", typeof(DeviceDateTimeSetting), appliedDate);
			if (!succeeded)
			{
				IDeviceOnlineAccess currentDeviceOnlineAccess = CurrentDeviceOnlineAccess;
				if (currentDeviceOnlineAccess != null)
				{
					currentDeviceOnlineAccess.Online = false;
				}
				// On failure, the transfer service's own error text, when not blank, replaces the
				// generic dateTimeSettingFail message.
				if (!string.IsNullOrWhiteSpace(((object)transferService.GetLastErrorMessage()).ToString()))
				{
					multiLanguageString = transferService.GetLastErrorMessage();
				}
			}
			OutputMessage(multiLanguageString, succeeded ? MessageLevels.Succeed : MessageLevels.Error);
		}
		finally
		{
			DisconnectEvents();
			EnableContainerForm(enabled: true);
			CloseProgress();
		}
	}

	protected override void TransferMessage(MessageSeverity sev, string message)
	{
		if (string.IsNullOrEmpty(message))
		{
			return;
		}
		// Any severity other than Warning or Error is shown at the Succeed level.
		MessageLevels messageLevel = sev switch
		{
			MessageSeverity.Warning => MessageLevels.Warning, 
			MessageSeverity.Error => MessageLevels.Error, 
			_ => MessageLevels.Succeed, 
		};
		// Goes through the resource-ID overload, so the incoming text is looked up as a resource
		// name of this type.
		OutputMessage(message, messageLevel);
	}

	/// <summary>
	/// Designer-generated layout. The two source buttons get their Click handlers here, while the
	/// apply button's Click handler is attached in InitializeEvents.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Siemens.Welrator.Hmi.Utah.Transfer.DeviceDateTimeSetting));
		this.DateTimeSettingGroupBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
		this.onlineSettingInfoBlock = new Siemens.Welrator.Hmi.Utah.Transfer.OnlineSettingInfoBlock();
		this.dateTimeLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
		this.frmHMIButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
		this.dateTimePicker = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DateTimePickerControl();
		this.frmPCButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
		this.DateTimeSettingGroupBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// DateTimeSettingGroupBox
		// 
		resources.ApplyResources(this.DateTimeSettingGroupBox, "DateTimeSettingGroupBox");
		this.DateTimeSettingGroupBox.AutoHeight = false;
		this.DateTimeSettingGroupBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
		this.DateTimeSettingGroupBox.Controls.Add(this.onlineSettingInfoBlock);
		this.DateTimeSettingGroupBox.Controls.Add(this.dateTimeLabel);
		this.DateTimeSettingGroupBox.Controls.Add(this.frmHMIButton);
		this.DateTimeSettingGroupBox.Controls.Add(this.dateTimePicker);
		this.DateTimeSettingGroupBox.Controls.Add(this.frmPCButton);
		this.DateTimeSettingGroupBox.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.Custom;
		this.DateTimeSettingGroupBox.Name = "DateTimeSettingGroupBox";
		this.DateTimeSettingGroupBox.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Left;
		this.DateTimeSettingGroupBox.TitleVisible = true;
		// 
		// onlineSettingInfoBlock
		// 
		resources.ApplyResources(this.onlineSettingInfoBlock, "onlineSettingInfoBlock");
		this.onlineSettingInfoBlock.Name = "onlineSettingInfoBlock";
		// 
		// dateTimeLabel
		// 
		resources.ApplyResources(this.dateTimeLabel, "dateTimeLabel");
		this.dateTimeLabel.Image = null;
		this.dateTimeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.dateTimeLabel.ImageIndex = 0;
		this.dateTimeLabel.Name = "dateTimeLabel";
		this.dateTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// frmHMIButton
		// 
		resources.ApplyResources(this.frmHMIButton, "frmHMIButton");
		this.frmHMIButton.IsSelectable = true;
		this.frmHMIButton.Name = "frmHMIButton";
		this.frmHMIButton.UseVisualStyleBackColor = true;
		this.frmHMIButton.Click += new System.EventHandler(FrmHMIButton_Click);
		// 
		// dateTimePicker
		// 
		resources.ApplyResources(this.dateTimePicker, "dateTimePicker");
		this.dateTimePicker.CalendarTimeEditing = true;
		this.dateTimePicker.DisplayFormatType = Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DateTimeFormatType.General;
		this.dateTimePicker.DisplayFormatString = "G";
		this.dateTimePicker.EditFormatType = Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DateTimeFormatType.General;
		this.dateTimePicker.EditFormatString = "G";
		this.dateTimePicker.EditMask = "G";
		this.dateTimePicker.UseMaskAsDisplayFormat = true;
		this.dateTimePicker.MaxValue = new System.DateTime(2035, 12, 31, 0, 0, 0, 0);
		this.dateTimePicker.MinValue = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
		this.dateTimePicker.Name = "dateTimePicker";
		// 
		// frmPCButton
		// 
		resources.ApplyResources(this.frmPCButton, "frmPCButton");
		this.frmPCButton.IsSelectable = true;
		this.frmPCButton.Name = "frmPCButton";
		this.frmPCButton.UseVisualStyleBackColor = true;
		this.frmPCButton.Click += new System.EventHandler(FrmPCButton_Click);
		// 
		// DeviceDateTimeSetting
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		this.Controls.Add(this.DateTimeSettingGroupBox);
		this.DoubleBuffered = true;
		this.Name = "DeviceDateTimeSetting";
		resources.ApplyResources(this, "$this");
		this.DateTimeSettingGroupBox.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
