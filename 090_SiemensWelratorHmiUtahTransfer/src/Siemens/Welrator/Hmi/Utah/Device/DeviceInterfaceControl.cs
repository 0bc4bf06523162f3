using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;
using Siemens.Welrator.Hmi.Utah.Transfer;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// Shows and edits the interface a device is reached through for transfer: the mode (serial, MPI,
	/// Ethernet, USB, USB stick) and its address (the IP address, the MPI address, the stick's drive).
	/// It tells when the mode, the address or the device type changes, and when the USB drive of the
	/// settings is no longer there.
	/// </summary>
	public class DeviceInterfaceControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl
	{
		private const string DEVICEMODESERIAL = "SERIAL";
		private const string DEVICEMODEMPI = "MPI";
		private const string DEVICEMODEETHERNET = "ETHERNET";
		private const string DEVICEMODEUSB = "USB";
		private const string DEVICEMODEUSBSTICK = "USB_STICK";

		public delegate void InterfaceModeChangedEventHandler(object sender, InterfaceSettingsChangedEventArgs e);

		public delegate void USBDriveRemovedEventHandler(object sender, USBDriveRemovedEventArgs e);

		/// <summary>The mode, address and device type of the settings when one of them changed.</summary>
		public class InterfaceSettingsChangedEventArgs : EventArgs
		{
			public InterfaceSettingsChangedEventArgs(int modeType, string comSettings, IDeviceTypeInfo deviceTypeInfo)
			{
				ModeType = modeType;
				ComSettings = comSettings;
				DeviceTypeInfo = deviceTypeInfo;
			}

			/// <summary>The mode as a <see cref="NETWORK_TYPE"/> value.</summary>
			public int ModeType { get; private set; }

			/// <summary>The address of the settings (e.g. the IP address).</summary>
			public string ComSettings { get; private set; }

			public IDeviceTypeInfo DeviceTypeInfo { get; private set; }
		}

		/// <summary>The USB drives that went away, and a drive that is still there to use instead (null if none).</summary>
		public class USBDriveRemovedEventArgs : EventArgs
		{
			public USBDriveRemovedEventArgs(List<string> removedUSBDrive, string suggestUSBDrive)
			{
				RemovedUSBDrive = removedUSBDrive;
				SuggestUSBDrive = suggestUSBDrive;
			}

			public List<string> RemovedUSBDrive { get; private set; }

			public string SuggestUSBDrive { get; private set; }
		}

		public event InterfaceModeChangedEventHandler InterfaceModeChangedEvent;

		public event USBDriveRemovedEventHandler USBDriveRemovedEvent;

		public event InterfaceModeChangedEventHandler SelectedDeviceTypeChangedEvent;

		public event InterfaceModeChangedEventHandler SelectedDeviceIPChangedEvent;

		private readonly System.Windows.Forms.ComboBox comboMode = new System.Windows.Forms.ComboBox();
		private readonly System.Windows.Forms.TextBox textAddress = new System.Windows.Forms.TextBox();
		private readonly Timer usbDriveTimer = new Timer();
		private IContext context;
		private IDeviceTypeInfo deviceTypeInfo;
		private DeviceInterfaceInfo shownSettings;
		private List<string> usbDrives = new List<string>();
		private bool updating;

		public DeviceInterfaceControl()
		{
			this.comboMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboMode.SetBounds(8, 8, 160, 21);
			this.textAddress.SetBounds(176, 8, 160, 21);
			this.Controls.Add(this.comboMode);
			this.Controls.Add(this.textAddress);
			this.Size = new System.Drawing.Size(344, 40);
			this.comboMode.SelectedIndexChanged += OnModeChanged;
			this.textAddress.TextChanged += OnAddressChanged;
			this.usbDriveTimer.Interval = 1000;
			this.usbDriveTimer.Tick += OnCheckUSBDrives;
		}

		/// <summary>
		/// Fills the modes the control offers; the USB stick only where showUSBStick is set, and in mini mode
		/// (and for project upload) only the network modes.
		/// </summary>
		public void InitControl(IContext context, bool miniMode, bool noDeviceSelected, bool showUSBStick, bool onlyProjectUploadDevices)
		{
			this.context = context;
			this.updating = true;
			this.comboMode.Items.Clear();
			if (!miniMode && !onlyProjectUploadDevices)
				this.comboMode.Items.Add(DEVICEMODESERIAL);
			this.comboMode.Items.Add(DEVICEMODEMPI);
			this.comboMode.Items.Add(DEVICEMODEETHERNET);
			if (!onlyProjectUploadDevices)
				this.comboMode.Items.Add(DEVICEMODEUSB);
			if (showUSBStick)
				this.comboMode.Items.Add(DEVICEMODEUSBSTICK);
			this.comboMode.Enabled = !noDeviceSelected || miniMode;
			this.updating = false;
			this.usbDrives = GetUSBDrives();
			this.usbDriveTimer.Enabled = showUSBStick;
		}

		/// <summary>Shows the interface settings of the device (index: its row in a device list, unused here).</summary>
		public void ShowDeviceSettings(IHmiDevice device, DeviceInterfaceInfo settings, int index = 0)
		{
			this.updating = true;
			try
			{
				this.shownSettings = settings;
				this.deviceTypeInfo = device != null ? device.GetDeviceTypeInfo() : null;
				this.comboMode.SelectedItem = this.comboMode.Items.Contains(settings.InterfaceType) ? settings.InterfaceType : null;
				this.textAddress.Text = AddressOf(settings) ?? string.Empty;
			}
			finally
			{
				this.updating = false;
			}
			RaiseSettingsChanged(SelectedDeviceTypeChangedEvent);
		}

		/// <summary>Switches to Ethernet with the address of a device chosen in the list of accessible devices.</summary>
		public void SelectEthernetDevice(string deviceType, string ip)
		{
			this.updating = true;
			try
			{
				this.comboMode.SelectedItem = DEVICEMODEETHERNET;
				this.textAddress.Text = ip ?? string.Empty;
			}
			finally
			{
				this.updating = false;
			}
		}

		/// <summary>Whether the settings differ from the ones shown last (an empty address box is no address).</summary>
		public bool IsDirty()
		{
			DeviceInterfaceInfo current = GetSettings();
			return current.InterfaceType != this.shownSettings.InterfaceType || (AddressOf(current) ?? string.Empty) != (AddressOf(this.shownSettings) ?? string.Empty);
		}

		/// <summary>The settings as edited: the address goes to Parameter2 for Ethernet, to Parameter1 otherwise.</summary>
		public DeviceInterfaceInfo GetSettings()
		{
			DeviceInterfaceInfo info = this.shownSettings;
			info.InterfaceType = this.comboMode.SelectedItem as string ?? this.shownSettings.InterfaceType;
			if (info.InterfaceType == DEVICEMODEETHERNET)
				info.Parameter2 = this.textAddress.Text;
			else if (info.InterfaceType != DEVICEMODEUSB)
				info.Parameter1 = this.textAddress.Text;
			return info;
		}

		/// <summary>
		/// The settings as the communication link the transfer reads (as the transfer snap-in builds a device's): the
		/// device type shown, its version, the mode and its address, e.g.
		/// "DEVICE=1.0 Panel;IMAGE=1.0;INTERFACE=ETHERNET;PARAMS=IPADDRESS#192.168.0.2;".
		/// </summary>
		public string GetSettingString()
		{
			DeviceInterfaceInfo info = GetSettings();
			string link = $"DEVICE={this.deviceTypeInfo?.InternalVersionAndName};IMAGE={this.deviceTypeInfo?.OfficialVersion};INTERFACE={info.InterfaceType};";
			switch (info.InterfaceType)
			{
				case DEVICEMODEUSB:
					return link;
				case DEVICEMODEETHERNET:
					return link + $"PARAMS={(info.Parameter1 == "IP" ? "IPADDRESS" : "PCNAME")}#{info.Parameter2};";
				case DEVICEMODESERIAL:
					return link + $"PARAMS={info.Parameter1}#{info.Parameter2};";
				default:
					return link + $"PARAMS={info.Parameter1};";
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.usbDriveTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		private static string AddressOf(DeviceInterfaceInfo info)
		{
			if (info.InterfaceType == DEVICEMODEETHERNET)
				return info.Parameter2;
			return info.InterfaceType == DEVICEMODEUSB ? null : info.Parameter1;
		}

		private static NETWORK_TYPE NetworkTypeOf(string interfaceType)
		{
			switch (interfaceType)
			{
				case DEVICEMODEMPI: return NETWORK_TYPE.NETWORK_TYPE_MPI;
				case DEVICEMODEETHERNET: return NETWORK_TYPE.IF_ISO_TCP;
				default: return NETWORK_TYPE.IF_INVALID;
			}
		}

		private void RaiseSettingsChanged(InterfaceModeChangedEventHandler handler)
		{
			if (handler != null)
			{
				string mode = this.comboMode.SelectedItem as string;
				handler(this, new InterfaceSettingsChangedEventArgs((int)NetworkTypeOf(mode), this.textAddress.Text, this.deviceTypeInfo));
			}
		}

		private void OnModeChanged(object sender, EventArgs e)
		{
			if (!this.updating)
				RaiseSettingsChanged(InterfaceModeChangedEvent);
		}

		private void OnAddressChanged(object sender, EventArgs e)
		{
			if (!this.updating && (this.comboMode.SelectedItem as string) == DEVICEMODEETHERNET)
				RaiseSettingsChanged(SelectedDeviceIPChangedEvent);
		}

		private static List<string> GetUSBDrives()
		{
			return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady).Select(d => d.Name).ToList();
		}

		/// <summary>Tells which USB drives went away since the last check, and which one is left to use.</summary>
		private void OnCheckUSBDrives(object sender, EventArgs e)
		{
			List<string> drives = GetUSBDrives();
			List<string> removed = this.usbDrives.Where(d => !drives.Contains(d, StringComparer.InvariantCultureIgnoreCase)).ToList();
			this.usbDrives = drives;
			if (removed.Count > 0 && USBDriveRemovedEvent != null)
				USBDriveRemovedEvent(this, new USBDriveRemovedEventArgs(removed, drives.FirstOrDefault()));
		}
	}
}
