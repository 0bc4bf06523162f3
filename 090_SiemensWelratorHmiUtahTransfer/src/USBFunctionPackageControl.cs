/*
 * Builds a dialog panel where the user picks a device type, one of its versions, a USB operation
 * and a target folder, and stores the choice as a machine-level setting string. The constructor
 * restores the last saved string and collects the device types that report transfer operations. It
 * then fills the three combo boxes in cascade: the chosen type decides the version list, and the
 * chosen version decides the operation list. Selection-change handlers keep that cascade live
 * after construction. When the hosting dialog's OK button is pressed, the target folder is
 * validated, and only a valid folder leads to saving and an OK result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;

using UserControl = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;
using ComboBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox;


namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// A device configuration for combining device and image files by using USB-Stick.
    /// </summary>
    public class USBFunctionPackageControl : UserControl, IPropertyValid, IDialogActionNotification
    {
        #region Constants

        /// <summary>
        /// Key of the machine-level customization entry that LoadCacheSettings reads and
        /// SaveCacheSettings writes.
        /// </summary>
        private const string USB_FUNCTION_PACKAGE_SETTING_NAME = "USBFunctionPackageSettings";

        /// <summary>
        /// Operation keys accepted by BindOperations, compared against the device's operation names
        /// after upper-casing them; the chosen one is stored after '#' in the PARAMS field.
        /// </summary>
        public const string TEXT_OS_UPDATE = "OSUPDATE";
        public const string TEXT_RESCUE_STICK = "RESCUESTICK";

        #endregion

        #region Private Fields

        private Label lblDeviceType;
        private ComboBox cmbDeviceType;
        private ComboBox cmbDeviceVersion;
        private Label lblUsbDrive;
        private Label lblDeviceVersion;
        private ComboBox cmbOperation;
        private Label lblOperation;
        private UITypeControl utcTargetPath;

        /// <summary>
        /// Last chosen values, first filled from the saved setting and later from the combo
        /// selections; DeviceType holds an InternalVersionAndName, DeviceVersion an OfficialVersion
        /// and Operation an operation key.
        /// </summary>
        private string deviceType = String.Empty;
        private string deviceVersion = String.Empty;
        private string operation = String.Empty;
        /// <summary>
        /// The TargetPath setter trims this value and drops one trailing separator, while
        /// BindTargetPath may store a drive root here with its separator kept.
        /// </summary>
        private string targetPath = string.Empty;
        /// <summary>
        /// Each qualifying device type paired with the raw operation names it reports; stays empty
        /// when the device service is absent or no device type qualifies.
        /// </summary>
        private List<Tuple<IDeviceTypeInfo, string[]>> allDeviceTypeList = new List<Tuple<IDeviceTypeInfo, string[]>>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the USBFunctionPackageControl class.
        /// </summary>
        public USBFunctionPackageControl()
        {
            // The order is required: the child controls must exist before the restored TargetPath
            // setter refreshes the folder editor, cached values must be loaded before the Bind
            // calls can preselect them, and each Bind call reads the selection made by the one
            // before it.
            InitializeComponent();
            LoadCacheSettings();
            LoadAllDeviceTypesAndOperations();
            BindDeviceTypes(true);
            BindDeviceVersions(true);
            BindOperations(true);
            BindTargetPath();
            // Handlers are attached only after the initial binding, so selection changes made
            // while binding do not re-run BindDeviceVersions or BindOperations without cached
            // values, which would reset the choices to their first entries.
            HookEvents();
            RegisterHelp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the event handlers and the combo box help registrations made in the
                // constructor.
                UnhookEvent();
                UnregisterHelp();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer

        /// <summary>
        /// Creates and lays out the child controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(USBFunctionPackageControl));
            this.lblDeviceType = new Label();
            this.cmbDeviceType = new ComboBox();
            this.cmbDeviceVersion = new ComboBox();
            this.lblUsbDrive = new Label();
            this.lblDeviceVersion = new Label();
            this.cmbOperation = new ComboBox();
            this.lblOperation = new Label();
            this.utcTargetPath = new UITypeControl();
            this.SuspendLayout();
            // 
            // lblDeviceType
            // 
            resources.ApplyResources(this.lblDeviceType, "lblDeviceType");
            this.lblDeviceType.Name = "lblDeviceType";
            this.lblDeviceType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbDeviceType
            // 
            resources.ApplyResources(this.cmbDeviceType, "cmbDeviceType");
            this.cmbDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDeviceType.Name = "cmbDeviceType";
            // 
            // cmbDeviceVersion
            // 
            resources.ApplyResources(this.cmbDeviceVersion, "cmbDeviceVersion");
            this.cmbDeviceVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDeviceVersion.Name = "cmbDeviceVersion";
            this.cmbDeviceVersion.TabStop = false;
            // 
            // lblUsbDrive
            // 
            resources.ApplyResources(this.lblUsbDrive, "lblUsbDrive");
            this.lblUsbDrive.Name = "lblUsbDrive";
            this.lblUsbDrive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDeviceVersion
            // 
            resources.ApplyResources(this.lblDeviceVersion, "lblDeviceVersion");
            this.lblDeviceVersion.Name = "lblDeviceVersion";
            this.lblDeviceVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbOperation
            // 
            resources.ApplyResources(this.cmbOperation, "cmbOperation");
            this.cmbOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOperation.Name = "cmbOperation";
            this.cmbOperation.TabStop = false;
            // 
            // lblOperation
            // 
            resources.ApplyResources(this.lblOperation, "lblOperation");
            this.lblOperation.Name = "lblOperation";
            this.lblOperation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // utcTargetPath
            // 
            resources.ApplyResources(this.utcTargetPath, "utcTargetPath");
            this.utcTargetPath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.utcTargetPath.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.utcTargetPath.Name = "utcTargetPath";
            this.utcTargetPath.TabStop = true;
            this.utcTargetPath.Tag = "TargetPath";
            // 
            // USBFunctionPackageControl
            // 
            this.Controls.Add(this.utcTargetPath);
            this.Controls.Add(this.cmbOperation);
            this.Controls.Add(this.lblOperation);
            this.Controls.Add(this.lblDeviceType);
            this.Controls.Add(this.cmbDeviceType);
            this.Controls.Add(this.cmbDeviceVersion);
            this.Controls.Add(this.lblUsbDrive);
            this.Controls.Add(this.lblDeviceVersion);
            this.Name = "USBFunctionPackageControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
        #endregion

        #region IPropertyValid Members

        /// <summary>
        /// The shorter overloads all funnel into the overload that takes a value and returns a
        /// reason; this one discards the reason.
        /// </summary>
        public bool IsValid(string propertyName)
        {
            MultiLanguageStringData invalidReason;
            return ((IPropertyValid)this).IsValid(propertyName, out invalidReason);
        }

        public bool IsValid(string propertyName, out MultiLanguageStringData invalidReason)
        {
            // Reads the current value of the named public property through the component model; an
            // unknown name yields a null value.
            PropertyDescriptor propDes = TypeDescriptor.GetProperties(this)[propertyName];
            object value = propDes != null ? propDes.GetValue(this) : null;
            return ((IPropertyValid)this).IsValid(propertyName, value, out invalidReason);
        }

        /// <summary>
        /// Validates a supplied value instead of the current property value, discarding the reason.
        /// </summary>
        public bool IsValid(string propertyName, object valueToValidate)
        {
            MultiLanguageStringData invalidReason;
            return ((IPropertyValid)this).IsValid(propertyName, valueToValidate, out invalidReason);
        }

        /// <summary>
        /// Overload of IsValid Interface Method. 
        /// </summary>
        /// <param name="propertyName">The name of the validated property</param>
        /// <param name="valueToValidate">The property's value</param>
        /// <param name="invalidReason">The reason if the value is invalid</param>
        /// <returns>Whether the value is valid</returns>
        public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason)
        {
            // Only TargetPath is checked; any other property name is reported valid with a null
            // reason.
            bool isValid = true;
            invalidReason = null;

            if (propertyName == "TargetPath")
            {
                try
                {
                    // A null, empty or whitespace-only value counts as no folder specified.
                    string path = valueToValidate?.ToString()?.Trim();
                    if (string.IsNullOrEmpty(path))
                    {
                        invalidReason = new MultiLanguageStringData("InvalidTargetPathNoFolderSpecified", typeof(TransferResources));
                        isValid = false;
                    }
                    else
                    {
                        // The separator is appended back because the TargetPath setter strips it,
                        // so a stored value of E: is checked as E:\.
                        if (path[path.Length - 1] != Path.DirectorySeparatorChar)
                        {
                            path += Path.DirectorySeparatorChar;
                        }

                        // An existing folder must also report write access through
                        // FileAccessRights before it is accepted.
                        if (!Directory.Exists(path))
                        {
                            invalidReason = new MultiLanguageStringData("InvalidTargetPathNotExist", typeof(TransferResources));
                            isValid = false;
                        }
                        else if (!(new FileAccessRights(path).CanWrite))
                        {
                            invalidReason = new MultiLanguageStringData("InvalidTargetPathNoPermission", typeof(TransferResources));
                            isValid = false;
                        }
                    }
                }
                catch (SecurityException)
                {
                    // Exceptions raised by the checks are turned into specific reasons instead of
                    // propagating, so the caller gets a result and a message.
                    invalidReason = new MultiLanguageStringData("InvalidTargetPathNoPermission", typeof(TransferResources));
                    isValid = false;
                }
                catch (PathTooLongException)
                {
                    invalidReason = new MultiLanguageStringData("InvalidTargetPathPathTooLong", typeof(TransferResources));
                    isValid = false;
                }
                catch (ArgumentException)
                {
                    // An ArgumentException from the checks is reported as invalid characters in
                    // the path.
                    invalidReason = new MultiLanguageStringData("InvalidTargetPathInvalidCharacters", typeof(TransferResources));
                    isValid = false;
                }
            }
            return isValid;
        }


        /// <summary>
        /// The validation scenario is ignored; the result is the same for every scenario.
        /// </summary>
        public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
        {
            return ((IPropertyValid)this).IsValid(propertyName, valueToValidate, out invalidReason);
        }

        /// <summary>
        /// No input constraints are offered for any property.
        /// </summary>
        public IUserInputConstraints GetUserInputConstraints(string propertyName)
        {

            return null;
        }

        /// <summary>
        /// Called by the hosting dialog for a pressed button; only OK is handled, and other buttons
        /// leave the dialog result untouched.
        /// </summary>
        public void DialogAction(DialogButtons dlgButton)
        {
            if (dlgButton.Equals(DialogButtons.OK))
            {
                // The parent is used as the SimpleDialog whose DialogResult is set below.
                var simpleDialog = this.Parent as SimpleDialog;
                MultiLanguageStringData invalidReason;
                if (!((IPropertyValid)this).IsValid("TargetPath", out invalidReason))
                {
                    // Every text box inside the folder editor is focused, tinted with the invalid
                    // colour and given a balloon showing the reason.
                    foreach (var childControl in this.utcTargetPath.Controls)
                    {
                        var typeControlTextBox = childControl as TypeControlTextBox;
                        if (typeControlTextBox != null)
                        {
                            typeControlTextBox.Focus();
                            typeControlTextBox.BackColor = UITypeControlBase.PropertyInvalidBackColor;
                            typeControlTextBox.ShowBalloon(invalidReason);
                        }
                    }

                    // The result None replaces OK so the user can correct the folder; nothing is
                    // saved in this case.
                    simpleDialog.DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }

                // The setting is stored before the result becomes OK, so it reflects the final
                // combo selections.
                this.SaveCacheSettings();

                simpleDialog.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
        #endregion

        #region Events
        private void HookEvents()
        {
            // Only type and version changes are handled; the operation selection is read when
            // saving.
            this.cmbDeviceType.SelectedIndexChanged += DeviceTypeChanged;
            this.cmbDeviceVersion.SelectedIndexChanged += DeviceVersionChanged;
        }

        private void UnhookEvent()
        {
            this.cmbDeviceType.SelectedIndexChanged -= DeviceTypeChanged;
            this.cmbDeviceVersion.SelectedIndexChanged -= DeviceVersionChanged;
        }

        private void RegisterHelp()
        {
            // Registers this control with the help service and attaches a help key and a tooltip
            // to each combo box.
            IHmiHelp hmiHelp = (IHmiHelp)UtahApplication.SnapinContext.GetService(typeof(IHmiHelp));
            hmiHelp.RegisterHelpInterface(this);

            hmiHelp.RegisterHelp(cmbDeviceType, "TRANSFER_TRANSFERSETTINGS_DEVICETYPE", new MultiLanguageString("DeviceType.ToolTipText", typeof(TransferResources)));
            hmiHelp.RegisterHelp(cmbOperation, "TRANSFER_TRANSFERSETTINGS_USBOPERATION", new MultiLanguageString("USBOperation.ToolTipText", typeof(TransferResources)));
            hmiHelp.RegisterHelp(cmbDeviceVersion, "TRANSFER_TRANSFERSETTINGS_DEVICEVERSION", new MultiLanguageString("DeviceVersion.ToolTipText", typeof(TransferResources)));
        }

        private void UnregisterHelp()
        {
            IHmiHelp hmiHelp = (IHmiHelp)UtahApplication.SnapinContext.GetService(typeof(IHmiHelp));

            hmiHelp.UnregisterHelp(cmbDeviceType);
            hmiHelp.UnregisterHelp(cmbOperation);
            hmiHelp.UnregisterHelp(cmbDeviceVersion);
        }
        #endregion

        #region Methods

        private void LoadCacheSettings()
        {
            // Without the customization service or a saved string, the fields keep their empty
            // defaults.
            var globalCusSvc = UtahApplication.SnapinContext.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (globalCusSvc == null)
                return;

            var settingString = globalCusSvc.GetSettingString(CustomizationTypes.Machine, USB_FUNCTION_PACKAGE_SETTING_NAME);
            if (string.IsNullOrWhiteSpace(settingString))
                return;

            // The saved string has the form written by SettingString, for example
            // DEVICE=A;IMAGE=V2;INTERFACE=USB_STICK;PARAMS=<E:\Out>#OSUPDATE; and is split into
            // key=value fields on semicolons.
            var settingFields = settingString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var settingField in settingFields)
            {
                var key = string.Empty;
                var value = string.Empty;
                // A field that does not split into exactly two parts, such as one with an empty
                // value, leaves the key empty and matches no case; INTERFACE also matches no case
                // and is ignored.
                var keyValue = settingField.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if (keyValue.Length == 2)
                {
                    key = keyValue[0];
                    value = keyValue[1];
                }

                switch (key)
                {
                    case "DEVICE":
                        this.DeviceType = value;
                        break;
                    case "IMAGE":
                        this.DeviceVersion = value;
                        break;
                    case "PARAMS":
                        // PARAMS carries the folder inside angle brackets followed by the
                        // operation after '#'. For <E:\Out>#OSUPDATE the first match gives E:\Out,
                        // removing every bracketed part leaves #OSUPDATE, and splitting on '#'
                        // gives the single part OSUPDATE.
                        var regex = new Regex(@"<([^>]*)>");
                        var path = string.Empty;
                        var pathMatch = regex.Match(value);
                        var remainderValue = value;
                        if (pathMatch.Success)
                        {
                            path = pathMatch.Groups[1].Value;
                            remainderValue = Regex.Replace(value, @"<[^>]*>", "");
                        }
                        var paramsPart = remainderValue.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                        // Folder and operation are taken only when exactly one part remains;
                        // otherwise both keep their previous values.
                        if (paramsPart.Length == 1)
                        {
                            // This goes through the property setter, which trims the path, drops
                            // one trailing separator and refreshes the folder editor.
                            this.TargetPath = path;
                            this.Operation = paramsPart[0];
                        }
                        break;

                }
            }
        }

        private void SaveCacheSettings()
        {
            // The version combo holds device infos, so its selection supplies both the internal
            // name stored as DEVICE and the version stored as IMAGE; the type combo is not read,
            // and with no selection the earlier values are kept.
            var device = this.cmbDeviceVersion.SelectedItem as IDeviceTypeInfo;
            if (device != null)
            {
                this.DeviceType = device.InternalVersionAndName;
                this.DeviceVersion = device.OfficialVersion;
            }

            // Operation items pair the key with its display text; only the key is stored.
            var selectedOperation = this.cmbOperation.SelectedItem as Tuple<string, string>;
            if (selectedOperation != null)
            {
                this.Operation = selectedOperation.Item1;
            }

            var globalCusSvc = UtahApplication.SnapinContext.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (globalCusSvc != null)
            {
                // The folder is taken from the current targetPath field; nothing is read from the
                // editor control here.
                globalCusSvc.SaveSetting(CustomizationTypes.Machine, USB_FUNCTION_PACKAGE_SETTING_NAME, this.SettingString);
            }
        }

        private void LoadAllDeviceTypesAndOperations()
        {
            // On an absent service or an empty filtered list, allDeviceTypeList keeps its previous
            // contents.
            var deviceService = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
            if (deviceService == null)
                return;

            // Filter invalid device type
            var allDeviceTypes = deviceService.DeviceTypeInfoList?.Where(x => !x.MLFBNumber.StartsWith("_")
                                                                           && x.ProxyExists())?
                                                                  .ToList();
            // Device types whose MLFBNumber starts with an underscore, or for which ProxyExists is
            // false, were excluded above.
            if (allDeviceTypes == null || allDeviceTypes.Count == 0)
                return;

            var deviceTypeList = new List<Tuple<IDeviceTypeInfo, string[]>>();

            foreach (var deviceType in allDeviceTypes)
            {
                try
                {
                    // Each device type's proxy is asked for its Transfer_ESOperations string
                    // array; a type is kept only when the read reports OK with at least one entry,
                    // so types without such operations never appear in the combos.
                    var proxy = deviceService.GetDeviceTypeProxy(deviceType?.DeviceType) as IPropertyAccess;
                    if (proxy != null)
                    {
                        PropertyResults result;
                        var operations = (string[])proxy.GetProperty("Transfer_ESOperations", out result);
                        if (result == PropertyResults.OK && operations != null && operations.Length > 0)
                        {
                            deviceTypeList.Add(new Tuple<IDeviceTypeInfo, string[]>(deviceType, operations));
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            // The field is replaced only after the whole loop has finished, so it is not left
            // holding a partial list.
            allDeviceTypeList = deviceTypeList;
        }

        /// <summary>
        /// bindCacheValue is true only in the constructor, where the saved DeviceType takes
        /// precedence over the service's default.
        /// </summary>
        private void BindDeviceTypes(bool bindCacheValue = false)
        {
            var allDeviceTypeInfoList = allDeviceTypeList?.Select(x => x.Item1)?.ToList();
            if (allDeviceTypeInfoList == null)
                return;

            this.cmbDeviceType.Items.Clear();
            // Several device infos can share one OfficialDeviceName, one per version, so the combo
            // holds each name once, sorted, as plain strings.
            var arrTmp = allDeviceTypeInfoList.OrderBy(x => x.OfficialDeviceName)
                                              .Select(x => x.OfficialDeviceName)?
                                              .Distinct()
                                              .ToArray();
            cmbDeviceType.Items.AddRange(arrTmp);
            
            if (this.cmbDeviceType.Items.Count > 0)
            {
                if (bindCacheValue && !string.IsNullOrWhiteSpace(this.DeviceType))
                {
                    // The saved DeviceType is an InternalVersionAndName, matched
                    // case-insensitively, and its display name is then looked up in the items;
                    // with no match the first name is selected.
                    var d = allDeviceTypeInfoList.FirstOrDefault(x => x.InternalVersionAndName.ToLowerInvariant() == this.DeviceType.ToLowerInvariant());
                    this.cmbDeviceType.SelectedIndex = (d != null) ? this.cmbDeviceType.Items.IndexOf(d.OfficialDeviceName) : 0;
                }
                else
                {
                    var deviceService = UtahApplication.ManagerContext.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
                    if (deviceService != null)
                    {
                        // Without a saved value the service's default device type is preselected;
                        // if its name is not among the items, IndexOf returns -1 and nothing is
                        // selected.
                        var defaultDevice = deviceService.GetDeviceTypeInfo(deviceService.GetDefaultDeviceType(null), false);
                        this.cmbDeviceType.SelectedIndex = (defaultDevice != null) ? this.cmbDeviceType.Items.IndexOf(defaultDevice.OfficialDeviceName) : 0;
                    }
                    else
                    {
                        this.cmbDeviceType.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                // With no qualifying device type the selection is cleared, so BindDeviceVersions
                // finds no name and returns early.
                this.cmbDeviceType.SelectedIndex = -1;
            }
        }

        private void BindDeviceVersions(bool bindCacheValue = false)
        {
            // Works on the name chosen in the type combo; with no selection the version combo is
            // left as it is.
            var selectedDeviceType = this.cmbDeviceType.SelectedItem as string;
            var allDeviceTypeInfoList = allDeviceTypeList?.Select(x => x.Item1)?.ToList();
            if (string.IsNullOrEmpty(selectedDeviceType) || allDeviceTypeInfoList == null)
                return;

            // All device infos with that name, compared case-insensitively, become the items and
            // are displayed by their OfficialVersion.
            var devices = allDeviceTypeInfoList.Where(x => x.OfficialDeviceName.ToLowerInvariant() == selectedDeviceType.ToLowerInvariant())?.ToArray();
            this.cmbDeviceVersion.Items.Clear();
            this.cmbDeviceVersion.Items.AddRange(devices);
            this.cmbDeviceVersion.DisplayMember = "OfficialVersion";
            if (this.cmbDeviceVersion.Items.Count > 0)
            {
                if (bindCacheValue && !string.IsNullOrWhiteSpace(this.DeviceVersion))
                {
                    // The saved DeviceVersion is matched against OfficialVersion within this name
                    // only; with no match the first version is chosen.
                    var d = devices.FirstOrDefault(x => x.OfficialVersion.ToLowerInvariant() == this.DeviceVersion.ToLowerInvariant());
                    this.cmbDeviceVersion.SelectedIndex = (d != null) ? this.cmbDeviceVersion.Items.IndexOf(d) : 0;
                }
                else
                {
                    this.cmbDeviceVersion.SelectedIndex = 0;
                }
            }
            else
            {
                this.cmbDeviceVersion.SelectedIndex = -1;
            }
        }

        private void BindOperations(bool bindCacheValue = false)
        {
            // Needs a selected version; the matching entry in allDeviceTypeList is found again by
            // InternalVersionAndName to reach its operation names.
            var selectedDevice = this.cmbDeviceVersion.SelectedItem as IDeviceTypeInfo;
            if (selectedDevice == null)
                return;

            var device = this.allDeviceTypeList.FirstOrDefault(x => x.Item1.InternalVersionAndName.ToLowerInvariant() == selectedDevice.InternalVersionAndName.ToLowerInvariant());
            if (device == null)
                return;

            var tmpList = new List<Tuple<string, string>>();
            var rm = new ResourceManager(typeof(TransferResources));

            // Only OSUPDATE and RESCUESTICK, in any letter case, become items with a localized
            // text, and any other name is dropped; for example the names osupdate and Backup yield
            // the single item OSUPDATE with the OSUpdate.Text resource as its text.
            for (int i = 0; i < device.Item2.Length; i++)
            {
                switch (device.Item2[i].ToUpperInvariant())
                {
                    case TEXT_OS_UPDATE:
                        tmpList.Add(new Tuple<string, string>(TEXT_OS_UPDATE, rm.GetString("OSUpdate.Text")));
                        break;
                    case TEXT_RESCUE_STICK:
                        tmpList.Add(new Tuple<string, string>(TEXT_RESCUE_STICK, rm.GetString("RescueStick.Text")));
                        break;
                }
            }

            
            this.cmbOperation.Items.Clear();
            this.cmbOperation.Items.AddRange(tmpList.ToArray());
            // Items are displayed by their localized text, while Item1 keeps the key used for
            // saving.
            this.cmbOperation.DisplayMember = "Item2";
            
            if (this.cmbOperation.Items.Count > 0)
            {
                if (bindCacheValue && !string.IsNullOrWhiteSpace(this.Operation))
                {
                    // The saved Operation key is matched case-insensitively; with no match the
                    // first operation is chosen.
                    var d = tmpList.FirstOrDefault(x => x.Item1.ToLowerInvariant() == this.Operation.ToLowerInvariant());
                    this.cmbOperation.SelectedIndex = (d != null) ? this.cmbOperation.Items.IndexOf(d) : 0;
                }
                else
                {
                    this.cmbOperation.SelectedIndex = 0;
                }
            }
            else
            {
                this.cmbOperation.SelectedIndex = -1;
            }
        }

        private void BindTargetPath()
        {
            // When no folder was restored, the first removable drive's root is proposed; failing
            // that, the user's documents folder is used if any fixed or RAM drive exists, and
            // otherwise the path stays empty.
            if (string.IsNullOrEmpty(this.TargetPath))
            {
                var allDrives = DriveInfo.GetDrives();
                var removableDrive = allDrives?.FirstOrDefault(x => x.DriveType == DriveType.Removable);
                var fixedDrive = allDrives?.FirstOrDefault(x => x.DriveType == DriveType.Fixed || x.DriveType == DriveType.Ram);
                if (removableDrive != null)
                {
                    // The field is set directly, so the root keeps its trailing separator, such as
                    // E:\, and no editor refresh happens here.
                    this.targetPath = removableDrive.Name;
                }
                else if (fixedDrive != null)
                {
                    this.targetPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
            }

            // The folder editor is bound to this instance and to the property named by its Tag,
            // TargetPath, the same name the OK check validates.
            this.utcTargetPath.OnEdit(this, new object[] { this }, this.utcTargetPath.Tag as string, UtahApplication.SnapinContext);
        }
        #endregion

        #region Events

        private void DeviceTypeChanged(object sender, EventArgs e)
        {
            // Refills the versions for the new name without cached values; the version selection
            // this makes can in turn raise DeviceVersionChanged and rebuild the operations.
            BindDeviceVersions();
        }

        private void DeviceVersionChanged(object sender, EventArgs e)
        {
            // backup the current selection value
            Tuple<string, string> lastOperation = this.cmbOperation.SelectedItem as Tuple<string, string>;

            // BindOperations creates new item tuples on each call, but Tuple compares by value, so
            // IndexOf below finds an item with the same key and text in the new list.
            BindOperations();

            // restore last selection if can
            if (lastOperation != null && this.cmbOperation.Items.Count > 0)
            {
                int index = this.cmbOperation.Items.IndexOf(lastOperation);
                if (index != -1)
                {
                    // When the new version lacks the previous operation, the first item chosen by
                    // BindOperations stays selected.
                    this.cmbOperation.SelectedIndex = index;
                }
            }
        }

        #endregion

        #region Properties

        public string DeviceType
        {
            get { return this.deviceType; }
            set { this.deviceType = value; }
        }

        public string DeviceVersion
        {
            get { return this.deviceVersion; }
            set { this.deviceVersion = value; }
        }

        public string Operation
        {
            get { return this.operation; }
            set { this.operation = value; }
        }

        /// <summary>
        /// Edited through a folder browser; the getter trims, and the setter trims, removes one
        /// trailing separator and refreshes the editor, so E:\Out\ is stored as E:\Out and E:\ as
        /// E:.
        /// </summary>
        [Editor(typeof(UIFolderBrowserEditor), typeof(UITypeEditor))]
        public string TargetPath
        {
            get { return this.targetPath?.Trim(); }
            set
            {
                value = value?.Trim();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    try
                    {
                        if (value[value.Length - 1] == Path.DirectorySeparatorChar)
                            value = value.Substring(0, value.Length-1);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from removing the separator are passed to
                        // CheckRethrowGlobalExceptions, and the value is still stored afterwards.
                        Project.ProjectError.CheckRethrowGlobalExceptions(ex);
                    }
                }

                this.targetPath = value;
                this.utcTargetPath.RefreshContent();
            }
        }

        public string SettingString
        {
            get
            {
                // Produces the format parsed by LoadCacheSettings, with INTERFACE fixed to
                // USB_STICK and not read back; with targetPath E:\Out and operation OSUPDATE the
                // PARAMS field reads <E:\Out>#OSUPDATE.
                return $"DEVICE={this.deviceType};IMAGE={this.deviceVersion};INTERFACE=USB_STICK;PARAMS=<{this.targetPath}>#{this.operation};";
            }
        }
        #endregion
    }
}
