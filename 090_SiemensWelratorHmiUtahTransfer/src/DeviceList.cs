/*
 * A Windows Forms control that lists HMI devices with checkboxes and shows the interface settings
 * of the selected device, plus a device grid that appears only in MPI mode when the device type
 * supports identification. AddDevice stores each device in htDevices under its list view index.
 * When the selection moves, CacheSettings keeps the edited settings of the previously shown device
 * in htDeviceChanges under the same index. DialogAction writes those cached interfaces and the
 * checkbox states back to the devices unless Cancel was pressed. Grid events disable the settings
 * and the parent dialog during updates, and USB drive removal rewrites cached settings to a
 * suggested drive.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
	/// <summary>
	/// Summary description for DeviceList.
	/// </summary>
	public class DeviceList : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl, IDialogActionNotification
	{

		#region Fields
		/// <summary>
		/// IContext refenrece
		/// </summary>
		private IContext context;

		/// <summary>
		/// List index of the current selection, or -1 before any device is added or selected; the
		/// selection handler caches settings under this index before replacing it.
		/// </summary>
		private int selectedDeviceIndex = -1;
		/// <summary>
		/// List index of the device whose settings the settings control currently shows, or -1.
		/// </summary>
		private int shownSettingsIndex = -1;
		/// <summary>
		/// Maps a boxed int list index to its DeviceListEntry. The loops over 0..Count-1 in
		/// DialogAction and RemoveInvalidUSBDrive rely on these keys being contiguous from 0, which
		/// holds while items enter the list only through AddDevice.
		/// </summary>
		private Hashtable htDevices = new Hashtable();
		/// <summary>
		/// Designed height of the device grid, kept so the grid can be restored after
		/// DoCheckIdentifyAvilible shrinks it to 0.
		/// </summary>
		private readonly int defaultDeltaHeight;
		/// <summary>
		/// List index to CSettingsCache, holding pending interface changes only for devices edited
		/// in the settings control or whose USB drive was replaced.
		/// </summary>
		private Hashtable htDeviceChanges = new Hashtable();
		private DeviceInterfaceControl deviceSettingsCtl;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView deviceListView;
		private GroupPanel groupPanelDevices;
		private DeviceGridControl deviceGridControl;
		private ColumnHeader columnHeader1;
		/// <summary>
		/// Stays (NETWORK_TYPE)(-1) until the settings control reports a mode through
		/// GetInterfaceMode.
		/// </summary>
		private NETWORK_TYPE modeType = (NETWORK_TYPE)(-1);
		/// <summary>
		/// Capabilities of the selected device type, reloaded on each selection; its IdentifyDevice
		/// flag decides, together with the mode, whether the grid is shown.
		/// </summary>
		private TransferDeviceCaps actionCompatibility;
		#endregion

		#region construction
		/// <summary>
		/// Default Constructor
		/// </summary>
		public DeviceList(IContext ctx)
		{
			this.context = ctx;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			actionCompatibility = new TransferDeviceCaps();
			deviceSettingsCtl.InterfaceModeChangedEvent += new DeviceInterfaceControl.InterfaceModeChangedEventHandler(GetInterfaceMode);
			deviceSettingsCtl.USBDriveRemovedEvent += new DeviceInterfaceControl.USBDriveRemovedEventHandler(RemoveInvalidUSBDrive);
			deviceSettingsCtl.InitControl(context, false, true, true, false);
			// Read after InitializeComponent has applied the resources, so this is the designed
			// height, captured before any hiding sets it to 0.
			defaultDeltaHeight = deviceGridControl.Height;
			InitializeEvent();
		}
		#endregion

		#region IDialogActionNotification Members

		/// <summary>
		/// Unless Cancel is pressed, the edits still open in the settings control are cached first,
		/// then every device gets its cached interface (or keeps its own) and a GoOnline value
		/// taken from its checkbox.
		/// </summary>
		public void DialogAction(DialogButtons dlgButton)
		{
			//if CANCEL pressed, no storage, but the order is important
			if (dlgButton != DialogButtons.CANCEL)
			{
				if (0 < deviceListView.SelectedItems.Count)
				{
					this.CacheSettings(deviceListView.SelectedIndices[0]);
				}

				int iDeviceCnt = htDevices.Count;

				for (int i = 0; i < iDeviceCnt; i++)
				{
					DeviceListEntry deviceEntry = (DeviceListEntry)htDevices[i];
					if (deviceEntry != null)
					{
						IHmiDevice device = deviceEntry.Device;
						CSettingsCache cache = (CSettingsCache)htDeviceChanges[i];
						device.DeviceInterface = (cache != null) ? cache.DeviceInfo : deviceEntry.Device.DeviceInterface;
						// GoOnline comes from the checkbox, not from the cache's GoOnline field.
						deviceEntry.Device.GoOnline = deviceListView.Items[i].Checked;
					}
				}
			}
		}

		#endregion

		#region InitializeComponent

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceList));
			this.deviceListView = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.groupPanelDevices = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
			this.deviceSettingsCtl = new Siemens.Welrator.Hmi.Utah.Device.DeviceInterfaceControl();
			this.deviceGridControl = new Siemens.Welrator.Hmi.Utah.Transfer.DeviceGridControl();
			this.groupPanelDevices.SuspendLayout();
			this.SuspendLayout();
			// 
			// deviceListView
			// 
			resources.ApplyResources(this.deviceListView, "deviceListView");
			this.deviceListView.AutoArrange = false;
			this.deviceListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.deviceListView.CheckBoxes = true;
			this.deviceListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.deviceListView.Font = FontMetrics.DefaultFont;
			this.deviceListView.FullRowSelect = true;
			this.deviceListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.deviceListView.HideSelection = false;
			this.deviceListView.MultiSelect = false;
			this.deviceListView.Name = "deviceListView";
			this.deviceListView.UseCompatibleStateImageBehavior = false;
			this.deviceListView.View = System.Windows.Forms.View.SmallIcon;
			this.deviceListView.SelectedIndexChanged += new System.EventHandler(this.DeviceListView_SelectedIndexChanged);
			this.deviceListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.DeviceListView_CheckChanged);
			this.deviceListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.DeviceListView_ItemChecked);
			this.deviceListView.SizeChanged += new System.EventHandler(this.DeviceListView_SizeChanged);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// groupPanelDevices
			// 
			resources.ApplyResources(this.groupPanelDevices, "groupPanelDevices");
			this.groupPanelDevices.AutoHeight = false;
			this.groupPanelDevices.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
			this.groupPanelDevices.Controls.Add(this.deviceListView);
			this.groupPanelDevices.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.XP;
			this.groupPanelDevices.Name = "groupPanelDevices";
			this.groupPanelDevices.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Left;
			this.groupPanelDevices.TitleVisible = true;
			// 
			// deviceSettingsCtl
			// 
			resources.ApplyResources(this.deviceSettingsCtl, "deviceSettingsCtl");
			this.deviceSettingsCtl.Name = "deviceSettingsCtl";
			// 
			// deviceGridControl
			// 
			resources.ApplyResources(this.deviceGridControl, "deviceGridControl");
			this.deviceGridControl.CurrentOnlineAccess = null;
			this.deviceGridControl.Name = "deviceGridControl";
			// 
			// DeviceList
			// 
			this.Controls.Add(this.deviceGridControl);
			this.Controls.Add(this.groupPanelDevices);
			this.Controls.Add(this.deviceSettingsCtl);
			this.Name = "DeviceList";
			resources.ApplyResources(this, "$this");
			this.SizeChanged += new System.EventHandler(this.DeviceList_SizeChanged);
			this.groupPanelDevices.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		
		#endregion

		#region public helper methods for TransferSnapIn
		/// <summary>
		/// Get all the checked devices
		/// </summary>
		/// <returns></returns>
		public IHmiDevice[] Devices()
		{
			// Stays null, not an empty array, when no item is checked.
			IHmiDevice[] devices = null;
			int iCheckedItems = deviceListView.CheckedIndices.Count;

			if(iCheckedItems > 0)
			{
				devices = new IHmiDevice[iCheckedItems];

				for(int i=0; i<iCheckedItems; i++)
				{
					int iIndex = deviceListView.CheckedIndices[i];	
					DeviceListEntry deviceEntry = (DeviceListEntry)htDevices[iIndex];
					devices[i] = deviceEntry.Device;
				}

			}

			return devices;
		}

		/// <summary>
		/// Add a device
		/// </summary>
		/// <param name="device"></param>
		public void AddDevice(IHmiDevice device)
		{

			string nName = device.Name;

			// With the type service available, the label gains the display name in parentheses: a
			// device named "Press" with display name "T1" is listed as "Press (T1)".
			IDeviceTypeService typeService = context.GetService(typeof (IDeviceTypeService)) as IDeviceTypeService;
			if(typeService != null)
				nName = nName + " (" + typeService.GetDisplayName(device, false) + ")";

			bool fChecked = device.GoOnline;

			ListViewItem lvi = new ListViewItem(nName, 0);
			lvi.Checked = fChecked;

			// The list view index becomes the key in htDevices and the device's ListIndex.
			int pItem = deviceListView.Items.Add(lvi).Index;

			DeviceListEntry deviceEntry = new DeviceListEntry();
			deviceEntry.Device = device;
			deviceEntry.ListIndex = pItem;
			htDevices.Add(pItem, deviceEntry);

			// The first device added becomes the selection, and selectedDeviceIndex is set to 0 so
			// later caching refers to it.
			if (pItem == 0)
			{
				selectedDeviceIndex = 0;
				deviceListView.Items[0].Selected = true;
			}
		}

		/// <summary>
		/// Set the selected device
		/// </summary>
		/// <param name="selectedDevice"></param>
		public void SetSelectedDevice(IHmiDevice selectedDevice)
		{
			if(selectedDevice == null)
				return;

			// With only one device, AddDevice has already selected it. Matching uses reference
			// equality on the device.
			if (htDevices.Count > 1)
			{
				IDictionaryEnumerator enumerator = htDevices.GetEnumerator();
				while(enumerator.MoveNext())
				{
					DeviceListEntry deviceEntry = (DeviceListEntry)enumerator.Value;
					if(selectedDevice == deviceEntry.Device)
					{
						selectedDeviceIndex = deviceEntry.ListIndex;
						deviceListView.Items[selectedDeviceIndex].Selected = true;
						break;
					}
				}
			}
		}
		#endregion

		#region private helper methods for TransferSnapIn

		private void InitializeEvent()
		{
			deviceGridControl.DeviceOnlineAccessSelected += new DeviceGridControl.DeviceOnlineAccessSelectedEventHandler(SetDeviceOnlineAccess);
			deviceGridControl.DeviceUpdateStartedEvent += new DeviceGridControl.DeviceUpdateStartedEventHandler(StartUpdating);
			deviceGridControl.DeviceUpdateFinishedEvent += new DeviceGridControl.DeviceUpdateFinishedEventHandler(FinishUpdating);
		}

		/// <summary>
		/// Removes the three grid handlers added by InitializeEvent; equal delegates (same target
		/// and method) are what is removed.
		/// </summary>
		private void UnhookEvent()
		{
			deviceGridControl.DeviceOnlineAccessSelected -= new DeviceGridControl.DeviceOnlineAccessSelectedEventHandler(SetDeviceOnlineAccess);
			deviceGridControl.DeviceUpdateStartedEvent -= new DeviceGridControl.DeviceUpdateStartedEventHandler(StartUpdating);
			deviceGridControl.DeviceUpdateFinishedEvent -= new DeviceGridControl.DeviceUpdateFinishedEventHandler(FinishUpdating);			
		}

		/// <summary>
		/// Locks the settings control, and the parent dialog when it is a SimpleDialog, while the
		/// grid updates; FinishUpdating reverses both.
		/// </summary>
		private void StartUpdating()
		{
		  this.deviceSettingsCtl.Enabled = false;
		  SimpleDialog parentDialog = this.Parent as SimpleDialog;
		  if(parentDialog != null)
		  {
			parentDialog.Enabled = false;
		  }
		}

		private void FinishUpdating()
		{
		  this.deviceSettingsCtl.Enabled = true;
		  SimpleDialog parentDialog = this.Parent as SimpleDialog;
		  if(parentDialog != null)
		  {
			  parentDialog.Enabled = true;
		  }
		}

		/// <summary>
		/// show the device type settings
		/// </summary>
		/// <param name="index"></param>
		private void ShowDeviceSettings(int index)
		{
			// The 'as' cast turns a missing index into null, and then nothing is shown.
			DeviceListEntry deviceEntry = htDevices[index] as DeviceListEntry;
			if (deviceEntry != null)
			{
				IHmiDevice device = deviceEntry.Device;
				DeviceInterfaceInfo deviceInterfaceInfo = device.DeviceInterface;

				try
				{
					Device_Interfaces DevIntfInfo = (Device_Interfaces)device.GetDeviceTypeInfo("Device_Interfaces");

					IDeviceTypeInfo deviceTypeInfo = device.GetDeviceTypeInfo();

					// A cached interface wins over the device's stored one, so returning to an
					// edited device shows its pending changes.
					if (htDeviceChanges.ContainsKey(index))
					{
						CSettingsCache cache = (CSettingsCache)htDeviceChanges[index];
						if (cache != null)
						{
							deviceInterfaceInfo = cache.DeviceInfo;
						}
					}

					deviceSettingsCtl.ShowDeviceSettings(device, deviceInterfaceInfo, index);
					// Set only after the settings control accepted the device; if an exception
					// occurs earlier, the previous value stays and CacheSettings will not store
					// another device's settings under this index.
					shownSettingsIndex = index;
					ChangeSelectedDeviceInfo(deviceTypeInfo);
					this.deviceGridControl.InitializeDeviceGridControl(context, null, false);
				}
				catch (Exception e)
				{
					// Failures are logged and not rethrown.
					Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, e);
				}
			}
		}

		/// <summary>
		/// Pending settings for one device; DialogAction applies DeviceInfo but reads GoOnline from
		/// the checkbox instead.
		/// </summary>
		private class CSettingsCache
		{
			public DeviceInterfaceInfo DeviceInfo;
			public bool GoOnline;
		}

		/// <summary>
		/// Stores settings only for the index the settings control is showing and only when it is
		/// dirty; a clean control leaves any earlier cache entry for that index in place.
		/// </summary>
		private void CacheSettings(int index)
		{
			if (deviceSettingsCtl != null && index == shownSettingsIndex)
			{
				if (deviceSettingsCtl.IsDirty())
                {
					CSettingsCache cInfo = new CSettingsCache();
					cInfo.DeviceInfo = deviceSettingsCtl.GetSettings();
					cInfo.GoOnline = deviceListView.Items[index].Checked;
					htDeviceChanges[index] = cInfo;
				}
			}
		}
		/// <summary>
		/// Forwards the grid's chosen device type and IP to the settings control.
		/// </summary>
		private void SetDeviceOnlineAccess(object sender, DeviceGridControl.DeviceOnlineAccessSelectedEventArgs e)
		{
			deviceSettingsCtl.SelectEthernetDevice(e.SelectedDeviceType, e.SelectedIP);
		}

		private void GetInterfaceMode(object sender, DeviceInterfaceControl.InterfaceSettingsChangedEventArgs e)
		{
			this.modeType = (NETWORK_TYPE)e.ModeType;
			DoCheckIdentifyAvilible();
			this.deviceGridControl.StopScreenFlashing();
		}

		/// <summary>
		/// Caps are loaded before DoCheckIdentifyAvilible, which reads them, and the grid is then
		/// filtered to the selected device type.
		/// </summary>
		private void ChangeSelectedDeviceInfo(IDeviceTypeInfo deviceTypeInfo)
		{
			this.actionCompatibility.LoadDeviceCaps(deviceTypeInfo.DeviceType);
			DoCheckIdentifyAvilible();
			this.deviceGridControl.SetDeviceTypeFilter(deviceTypeInfo);
			this.deviceGridControl.StopScreenFlashing();
		}

		/// <summary>
		/// Example: designed height 120 and grid currently 120, now hidden, gives curHeight 0 and
		/// deltaH 120, so the dialog's minimum and actual height drop by 120. Showing it again
		/// gives deltaH -120 and the dialog grows by 120; an unchanged state gives deltaH 0.
		/// </summary>
		private void DoCheckIdentifyAvilible()
		{
			bool modeIsMpi = this.modeType.Equals(NETWORK_TYPE.NETWORK_TYPE_MPI);
			bool identifyCap = this.actionCompatibility?.IdentifyDevice ?? false;
			bool visibleFlag = modeIsMpi & identifyCap;

			this.deviceGridControl.Visible = visibleFlag;
			this.deviceGridControl.Enabled = visibleFlag;

			int curHeight = visibleFlag ? this.defaultDeltaHeight : 0;
			int deltaH = this.deviceGridControl.Height - curHeight;
			this.deviceGridControl.Height = curHeight;
			SimpleDialog parentDialog = this.Parent as SimpleDialog;
			if(parentDialog != null)
			{
				// The width is kept, and Size follows MinimumSize so the dialog cannot be shrunk
				// below the new height.
				parentDialog.MinimumSize = new Size(parentDialog.Width, parentDialog.Height - deltaH);
				parentDialog.Size = parentDialog.MinimumSize;
			}
		}

		#endregion

		#region DeviceClickedEvents
		/// <summary>
		/// Edits of the previous selection are cached before selectedDeviceIndex changes. When the
		/// selection is only cleared (count 0), nothing else happens.
		/// </summary>
		private void DeviceListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			CacheSettings(selectedDeviceIndex);

			if (deviceListView.SelectedIndices.Count > 0)
			{
				if (deviceListView.SelectedIndices.Count == 1)
				{
					selectedDeviceIndex = deviceListView.SelectedIndices[0];
				}
				else
				{
					// With MultiSelect off this branch falls back to the first device.
					selectedDeviceIndex = 0;
				}

				ShowDeviceSettings(selectedDeviceIndex);
			}
		}

		/// <summary>
		/// ItemCheck fires before the change; forcing Checked while exactly one item is checked
		/// keeps the last checked device from being unchecked.
		/// </summary>
		private void DeviceListView_CheckChanged(object sender, ItemCheckEventArgs e)
		{
			if (deviceListView.CheckedItems.Count == 1)
			{
				e.NewValue = CheckState.Checked;
			}
		}

		/// <summary>
		/// Checking a device also selects it, which brings up its settings.
		/// </summary>
		private void DeviceListView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (e.Item.Checked)
			{
				e.Item.Selected = true;
			}
		}

		/// <summary>
		/// Keeps the single column as wide as the list.
		/// </summary>
		private void DeviceListView_SizeChanged(object sender, EventArgs e)
		{
			this.deviceListView.Columns[0].Width = this.deviceListView.ClientSize.Width;
		}

		/// <summary>
		/// Places the settings control at the top, right of the device panel, and the grid directly
		/// below it with the same width.
		/// </summary>
		private void DeviceList_SizeChanged(object sender, System.EventArgs e)
		{
			this.deviceSettingsCtl.Location = new System.Drawing.Point(this.groupPanelDevices.Left + this.groupPanelDevices.ClientSize.Width,0);
			this.deviceGridControl.Width = this.deviceSettingsCtl.Width;
			this.deviceGridControl.Location = new System.Drawing.Point(deviceSettingsCtl.Left, deviceSettingsCtl.Top + deviceSettingsCtl.ClientSize.Height);
		}

		#endregion

		#region RemoveUSBDrive

		/// <summary>
		/// For each device whose effective interface (cached, else the device's own) is "USB_STICK"
		/// and whose Parameter1 matches a removed drive case-insensitively, the cached Parameter1
		/// becomes the suggested drive. The device itself changes only in DialogAction.
		/// </summary>
		private void RemoveInvalidUSBDrive(object sender, DeviceInterfaceControl.USBDriveRemovedEventArgs args)
		{
			if (htDevices.Count>0)
			{
				for (int i=0; i<this.htDevices.Count; i++)
				{
					DeviceListEntry deviceEntry = (DeviceListEntry)htDevices[i];
					DeviceInterfaceInfo? deviceInterface = htDeviceChanges[i] == null ? deviceEntry?.Device?.DeviceInterface : (htDeviceChanges[i] as CSettingsCache)?.DeviceInfo;
					if (deviceInterface.HasValue)
					{
						if (!string.IsNullOrWhiteSpace(deviceInterface.Value.InterfaceType))
						{
							if (deviceInterface.Value.InterfaceType.Equals("USB_STICK", StringComparison.InvariantCultureIgnoreCase) &&
								args.RemovedUSBDrive.Exists(x => x.Equals(deviceInterface.Value.Parameter1.ToString(), StringComparison.InvariantCultureIgnoreCase)))
							{
								// Without a cache entry, one is built from the device's current
								// interface and GoOnline so the new drive is held as a pending
								// change.
								if(htDeviceChanges[i]==null && deviceEntry != null && deviceEntry.Device != null)
								{
									htDeviceChanges[i] = new CSettingsCache()
									{
										DeviceInfo = deviceEntry.Device.DeviceInterface,
										GoOnline = deviceEntry.Device.GoOnline
									};
								}
								((CSettingsCache)htDeviceChanges[i]).DeviceInfo.Parameter1 = args.SuggestUSBDrive;
							}
						}
					}
				}
			}
		}

		#endregion

	}

	/// <summary>
	/// helper class for a device entry 
	/// </summary>
	internal class DeviceListEntry
	{
		public IHmiDevice Device;
		/// <summary>
		/// -1 until AddDevice sets it to the item's list view index.
		/// </summary>
		public int ListIndex = -1;
	}
}
