/*
 * Keeps a read-only font family drop-down in step with the selected HMI device. DoSelection
 * records the device handle and refills the list from the device font service only when the
 * device's name-and-type key changes. Initialize runs from the base constructor and subscribes to
 * a shared "FontFamiliesChanged" event, and Dispose removes that subscription. On each
 * notification the handler refills the list when the change applies to all devices (null device)
 * or matches the stored key, reading the device back from the stored handle. A refill keeps the
 * previous selection when the new list still holds that name, and otherwise selects the first
 * entry.
 */
using System.Collections;
using System.Drawing;
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Text;

/// <summary>
/// Encapsulates a ComboBox implementing the font family selection.
/// </summary>
internal class FontFamilyComboBox : FontSnapInComboBox
{
    #region Fields

    /// <summary>
    /// Name-and-type key of the device whose families are listed. A device's key always contains
    /// ':' and so is never empty, which means the first DoSelection with a device always loads the
    /// list.
    /// </summary>
    private string deviceKey = string.Empty;
    /// <summary>
    /// Stores a handle, not a device reference, and CurrentDevice resolves it on demand. It is
    /// reset to Empty when the selection has no device, after which change notifications find no
    /// device to read.
    /// </summary>
    private HmiObjectHandle handleCurrentDevice = HmiObjectHandle.Empty;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="FontFamilyComboBox"/> class.
    /// </summary>
    /// <param name="context">The <see cref="IContext"/>.</param>
    public FontFamilyComboBox(IContext context) : base(context)
    {
        // Disabling the text editor limits the user to the listed families.
        ComboBox.TextEditStyle = TextEditStyles.DisableTextEditor;
    }
    #endregion

    /// <summary>
    /// Executes actions based on the selection of a specific <see cref="IHmiDevice"/>.
    /// </summary>
    /// <param name="iHmiDevice"> The <see cref="IHmiDevice"/> that belongs to the selection.</param>
    public void DoSelection(IHmiDevice iHmiDevice)
    {
        if (iHmiDevice != null)
        {
            // The handle is updated on every non-null selection, even when the key is unchanged,
            // so the event handler reads the latest device.
            this.handleCurrentDevice = iHmiDevice.Handle;
            string NewKey = GetDeviceKey(iHmiDevice);
            // Reloads only when the key differs: selecting a device keyed "Panel1:TypeA" twice in
            // a row leaves the list untouched the second time.
            if ((iHmiDevice != null) && (deviceKey != NewKey))
            {
                ICollection collection = this.DeviceFontService(iHmiDevice).GetWorkableFontFamilies(iHmiDevice);
                if (collection != null)
                    FillComboBox(collection);
                // The key is stored even when the service returns null, so the same device is not
                // queried again on its next selection.
                deviceKey = NewKey;
            }
        }
        else
        {
            this.handleCurrentDevice = HmiObjectHandle.Empty;
        }
    }

    protected override void Initialize()
    {
        ComboBox.Width = 120;
        ComboBox.Enabled = false;
        IEventManager eventManager = Context.GetService(typeof(IEventManager)) as IEventManager;
        if (eventManager != null)
        {
            // Dispose must use the same event name, or the handler stays attached after disposal.
            IEvent e = eventManager.GetEvent("FontFamiliesChanged", true, EventPromoteFlags.All);
            if (e != null)
                e.Targets += new FontFamiliesChangedEventHandler(this.FontFamiliesChanged_EventHandler);
        }
    }

    public override void Dispose()
    {
        IEventManager eventManager = Context.GetService(typeof(IEventManager)) as IEventManager;
        if (eventManager != null)
        {
            // A new delegate for the same method and target compares equal to the one added in
            // Initialize, so the removal matches it.
            IEvent @event = eventManager.GetEvent("FontFamiliesChanged", false, EventPromoteFlags.All);
            if (@event != null)
                @event.Targets -= new FontFamiliesChangedEventHandler(this.FontFamiliesChanged_EventHandler);
        }
        // Runs after unsubscribing, so no notification reaches a combo box that is being disposed.
        base.Dispose();
    }

    #region Event handler

    public override string GetHelpKey(object sender, Point ptMouse)
    {
        return "TEXT_FONTSNAPIN_FONTFAMILY_COMBOBOX";
    }

    public override string GetHelpString(object sender, Point ptMouse)
    {
        // Falls back to fixed text while the snap-in's resource manager is null, that is, before
        // attach or after the final detach.
        return FontSnapIn.safeResourceManager == null
            ? "Select font"
            : FontSnapIn.safeResourceManager.GetString("FontFamilyCombobox.ToolTipText", "Select font");
    }

    private void FontFamiliesChanged_EventHandler(object sender, FontFamiliesChangedEventArgs fontFamilyChangedEventArgs)
    {
        // A null device means the change applies to all devices. Otherwise only a change to the
        // device whose families are currently listed is handled.
        if (ShouldReadFontFamilies(fontFamilyChangedEventArgs.Device))
        {
            // Reads the device through the stored handle rather than from the event arguments.
            IHmiDevice hmiDevice = CurrentDevice;
            if (hmiDevice != null)
            {
                ICollection collection = this.DeviceFontService(hmiDevice).GetWorkableFontFamilies(hmiDevice);
                if (collection != null)
                    FillComboBox(collection);
            }
            // Only a change not tied to one device also refreshes the whole toolbar.
            if (fontFamilyChangedEventArgs.Device == null)
                FontSnapIn.utahFontToolbar.Refresh();
        }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Adds the items of <paramref name="fontFamilies"/> to the font family ComboBox.
    /// </summary>
    /// <param name="fontFamilies">A collection of type <see cref="FontFamily"/>.</param>
    private void FillComboBox(ICollection fontFamilies)
    {
        if (fontFamilies != null)
        {
            string currentfontFamilyName = null;
            // With an empty list there is no previous selection to restore.
            if (ComboBox.Items != null && ComboBox.Items.Count > 0)
            {
                currentfontFamilyName = this.SelectedItem;
                ComboBox.Items.Clear();
            }

            foreach (object obj in fontFamilies)
            {
                if (obj != null)
                {
                    // Entries that are null or not FontFamily are skipped without error.
                    FontFamily currentFontFamily = obj as FontFamily;
                    if (currentFontFamily != null)
                        ComboBox.Items.Add(currentFontFamily.Name);
                }
            }

            // If "Arial" was selected and the new list still has "Arial", it stays selected;
            // otherwise index 0 is chosen.
            if (currentfontFamilyName != null && ComboBox.Items.Contains(currentfontFamilyName))
                this.SelectedItem = currentfontFamilyName;
            else
                SelectedIndex = 0;
        }
    }

    private bool ShouldReadFontFamilies(IHmiObject device)
    {
        if (device == null)
            return true;
        else
        {
            if (device != null)
            {
                // A non-device object yields an empty key, which matches only while no device's
                // list has been loaded yet.
                return GetDeviceKey(device.BaseHmiObject as IHmiDevice) == this.deviceKey;
            }
        }
        return false;
    }

    private string GetDeviceKey(IHmiDevice hmiDevice)
    {
        if (hmiDevice != null)
            return string.Format("{0}:{1}", hmiDevice.Name, hmiDevice.GetDeviceTypeInfo().OfficialDeviceName);

        return string.Empty;
    }

    private IHmiDevice CurrentDevice
    {
        get
        {
            // Returns null when the handle resolves to nothing or to an object whose base is not a
            // device.
            IHmiObject hmiObject = this.handleCurrentDevice.GetHmiObject(Context);
            if (hmiObject != null)
                return hmiObject.BaseHmiObject as IHmiDevice;

            return null;
        }
    }
    #endregion
}
