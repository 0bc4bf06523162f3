using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UserManagement;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.FilePathValidation;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Xdb
{
    /// <summary>
    /// This class stores all values of Xbd Configuration dialog.
    /// </summary>
    [SuppressMessage("Hungarian.Naming", "HG1111:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1113:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1114:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1115:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1116:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1117:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1118:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1119:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1121:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1122:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1125:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1127:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    [SuppressMessage("Hungarian.Naming", "HG1129:ElementMustNotBeOnBannedList", Justification = "Xdb is technically a HW term")]
    internal sealed class XdbValidationDialogController : ValidationDialogController
    {
        /// <summary>
        /// The online help ID of the dialog.
        /// </summary> 
        private const string m_DialogId = "XdbFile_Configuration";

        /// <summary>
        /// The online help ID of the dialog in case S7-RTM is not installed.
        /// </summary> 
        private const string m_DialogIdWithoutRtm = "XdbFile_Configuration_WithoutS7Rtm";

        /// <summary>
        /// Name of the ACF (property dialog).
        /// </summary>
        private const string c_AcfName = "AcfXdbFilePathValidation";

        /// <summary>
        /// Tree ID of section.
        /// </summary>
        private const string TreeMenuSectionId = "sec_XDBConfiguration";

        /// <summary>
        /// A name used for accessibility purposes. May contain a localized name to be made available to an accessibility tool for people challenged by sight.
        /// </summary>
        private const string m_PvcAccName = "XdbGeneration";

        /// <summary>
        /// ID used to identify the tree anchor, which tells the property dialog control where to display the property view in the tree.
        /// </summary>
        private const string c_AnchorId = "XdbMenu_Anchor";

        /// <summary>
        /// File Extension as part of the FilePath
        /// </summary>
        private const string s_FileExtension = ".xdb";

        /// <summary>
        /// Attribute: whether the S7 runtime is installed on the PC station.
        /// </summary>
        private const string IsS7RtmInstalled = "IsS7RtmInstalled";

        /// <summary>
        /// Default filter
        /// </summary>
        private const string s_DefaultFilter = "XDB files (*.xdb)|*.xdb";

        /// <summary>
        /// Id for xdb file already exists problem
        /// </summary>
        private const string s_XdbAlreadyExistsId = "ID_XDBFILE_ALREADY_EXISTS";

        /// <summary>
        /// Control name for password panel
        /// </summary>
        private const string s_XdbFilePasswordPanel = "XdbFilePasswordPanel";

        /// <summary>
        /// Control name for xdb protection panel
        /// </summary>
        private const string s_XdbProtectionPanel = "XdbProtectionPanel";
        // Starts as true and only the constructor clears it, when the station exposes a
        // PCStationType attribute.
        private readonly bool m_OldPcStation = true;
        private bool m_IsProjectProtected;

        /// <summary>
        /// Initializes a new instance of the <see cref="XdbValidationDialogController" /> class.
        /// </summary>
        /// <param name="acfxdbconfiguration">The ACF name.</param>
        public XdbValidationDialogController(AcfXdbFilePathValidation acfxdbconfiguration)
            : base(acfxdbconfiguration, string.Empty, m_DialogId)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // Any nonzero stored value means generation is on, and a missing attribute reads as 0,
            // meaning off.
            m_FileGenerateEnabled = Convert.ToBoolean(ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcXdbFileGenerate", code, 0));
            code.Reset();

            // Only the access code matters here and the value read is discarded. If the attribute
            // exists, the station is a newer type, so it gets the help ID for the case without
            // S7-RTM and is no longer treated as an old PC station.
            ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PCStationType", code, 0);
            if (code.IsOkay)
            {
                DialogId = m_DialogIdWithoutRtm;
                m_OldPcStation = false;
            }

            List<string> anchor = new List<string> { AnchorID };
            TreeAnchors = anchor;
        }

        /// <summary>
        /// Gets the section name of the generated PCV file.
        /// </summary>
        protected override string PvcSectionName
        {
            get { return TreeMenuSectionId; }
        }

        /// <summary>
        /// Gets the node text of the generated PVC file.
        /// </summary>
        protected override string PvcNodeText
        {
            get { return DialogResource.Heading_XdbConfiguration; }
        }

        /// <summary>
        /// Gets the acc name of the generated PVC file.
        /// </summary>
        protected override string PvcAccName
        {
            get { return m_PvcAccName; }
        }

        /// <summary>
        /// Gets the anchor ID.
        /// </summary>
        protected override string AnchorID
        {
            get { return c_AnchorId; }
        }

        /// <summary>
        /// Gets name of the property page.
        /// </summary>
        protected override string AcfName
        {
            get { return c_AcfName; }
        }

        /// <summary>
        /// Gets the undo text in case the XDB file should not be generated anymore.
        /// </summary>
        protected override string UndoTextFileDontGenerate
        {
            get { return DialogResource.UndoText_XdbDontGenerateFile; }
        }

        /// <summary>
        /// Gets the undo text in case the XDB file should be generated.
        /// </summary>
        protected override string UndoTextFileGenerate
        {
            get { return DialogResource.UndoText_XdbGenerateFile; }
        }

        /// <summary>
        /// Gets the undo text in case the file path has been changed.
        /// </summary>
        protected override string UndoTextFilePathChanged
        {
            get { return DialogResource.UndoText_XdbPathChanged; }
        }

        /// <summary>
        /// Gets the undo text in case the file password has been changed.
        /// </summary>
        protected override string UndoTextFilePasswordChanged
        {
            get { return DialogResource.UndoText_FilePasswordChanged; }
        }

        /// <summary>
        /// Gets the configured File Path.
        /// </summary>
        protected override string GetPathAttribute
        {
            get
            {
                AttributeAccessCode code = new AttributeAccessCode();
                return ConfigObject.AttributeAccess.GetAnyAttribute<string>("PcXdbFilePath", code, string.Empty);
            }
        }

        /// <summary>
        /// Gets the file extension
        /// </summary>
        protected override string GetFileExtension
        {
            get { return s_FileExtension; }
        }

        /// <summary>
        /// Gets the name of the file type (NOT file extension)
        /// </summary>
        protected override string GetFileTypeName
        {
            get { return XdbData.Xdb; }
        }

        /// <summary>
        /// This method prepare the browse button for the property action (it is called automatically).
        /// </summary>
        /// <param name="control">The control.</param>
        /// <exception cref="System.ArgumentNullException">control</exception>
        public void PcStationXdbBrowseButtonCallBack(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // register for button clicked, Dispose
            control.Click += OnBrowseButtonClick;
            control.Disposed += this.OnBrowseButtonDispose;
        }

        /// <summary>
        /// This method opens the custom password dialog.
        /// </summary>
        /// <param name="control">The control, which will be filled in with userinterface created by passwordmanager.</param>
        /// <exception cref="System.ArgumentNullException">control</exception>
        /// <exception cref="NotSupportedException">Passwordmanager not found on the environment.</exception>
        public void XdbCustomPasswordDialog(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            IWorkingContext workingContext = GeneralUtilities.GetWorkingContext(ConfigObject.ConfigObject.CoreObject);
            if (null == workingContext)
            {
                throw new NotSupportedException();
            }

            IDlc dlc = workingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Ncm.Sec.PasswordManager.PasswordControl") as IDlc;
            if (null == dlc)
            {
                throw new NotSupportedException();
            }

            // The same adapter is passed for both adapter parameters of the hosted control.
            Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase override_Item = this[FilePassword];
            if (dlc is IPasswordControl)
            {
                IPasswordControl passwordControl = dlc as IPasswordControl;
                passwordControl.HostedXdbPasswordControl(control, DialogResource.LabelXdbFilePassword, override_Item, override_Item);
            }
            
            // The password-control component is unloaded right after it has hosted its UI into the
            // container.
            workingContext.DlcManager.Unload(dlc);
        }

        /// <summary>
        /// This method hosts the related control in the provided container
        /// </summary>
        /// <param name="control">Param Control</param>
        public void XdbProtectionDialog(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // For file versions below 3 the container stays empty, and no working context is
            // looked up.
            if (!IsEncryptedXdbRequired())
            {
                return;
            }

            IWorkingContext workingContext = GeneralUtilities.GetWorkingContext(ConfigObject.ConfigObject.CoreObject);
            if (null == workingContext)
            {
                throw new NotSupportedException();
            }

            // The know-how protection control is hosted only while the project is unprotected.
            // Once it is protected, the password panel takes over instead.
            if (!IsProjectProtected() && IsEncryptedXdbRequired())
            {
                IDlc dlc = workingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Ncm.Sec.PasswordManager.PasswordControl") as IDlc;
                if (null == dlc)
                {
                    throw new NotSupportedException();
                }

                if (dlc is IPasswordControl)
                {
                    IPasswordControl passwordControl = dlc as IPasswordControl;
                    passwordControl.HostedKnowHowProtectionControl(control, ConfigObject, this.ViewWorkingContext);
                }

                workingContext.DlcManager.Unload(dlc);
            }
        }

        /// <summary>
        /// This method finds the section of the tree menu where the attributes are shown.
        /// This method is required to use the go to button in operative diagnostics.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="sectionId">tree menu section Id of the identified attribute.</param>
        /// <param name="controlId">The thin adapter ID of the associated control.</param>
        /// <returns>Boolean indicating whether the section exists or not</returns>
        public static bool FindGotoInformation(string attributeName, out string sectionId, out string controlId)
        {
            if (attributeName == null)
            {
                throw new ArgumentNullException("attributeName");
            }

            //SectionIds are Anchors
            switch (attributeName)
            {
                // All known attributes map to the same anchor, because the dialog has a single
                // tree section.
                case "PcXdbFilePath":
                    controlId = FilePath;
                    sectionId = c_AnchorId;
                    break;

                case "PcXdbFileGenerate":
                    controlId = FileGenerate;
                    sectionId = c_AnchorId;
                    break;

                case IsS7RtmInstalled:
                    controlId = "S7RtmInstalled";
                    sectionId = c_AnchorId;
                    break;

                // Unknown attribute names return false and set both IDs to empty strings.
                default:
                    controlId = "";
                    sectionId = "";
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Return a dictionary containing the interfaces that the dialog needs to pass on to ACF's panels.
        /// </summary>
        /// <returns> A dictionary whose keys are panel IDs and whose values are objects that implement the interfaces the panel uses. </returns>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            IDictionary<string, object> interfaces = base.GetClientCallbacks();

            // This controller serves the callbacks for both the password panel and the protection
            // panel.
            interfaces.Add(s_XdbFilePasswordPanel, this);
            interfaces.Add(s_XdbProtectionPanel, this);
            return interfaces;
        }

        /// <summary>
        /// Create custom property adapter.
        /// </summary>
        /// <param name="propertyContainer">Property container.</param>
        /// <exception cref="NotSupportedException">WorkingContext.DlcManager.Load() did not find the interface ISecUM.</exception>
        /// <exception cref="NotSupportedException">Interface ISecUM.Encrypt did not return RT_Ok.</exception>
        /// <exception cref="NotSupportedException">Attribute Adding Failed.</exception>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            base.CreatePropertyAdapters(propertyContainer);

            // The password adapter is created only once, so repeated calls reuse the existing one.
            if (null == this[FilePassword])
            {
                Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase propertyAdapterXsaFilePassword = this.CreateThinPropertyAdapter(
                    FilePassword, 
                    typeof(SecureString),
                    this.GetHandlerFilePassword, 
                    this.SetHandlerFilePassword, 
                    null, 
                    this.ValidatePasswordCallback, 
                    null, 
                    null);
                propertyAdapterXsaFilePassword.DescriptionProvider = this.ValidationDescriptionProviderCallback;

                // Only register the control and don't not activate/refresh. This will be done by the RefreshPropertyAdapter method.
                this.RegisterForAttributeChange("PcXdbFilePassword", propertyAdapterXsaFilePassword);
            }

            AttributeAccessCode code = new AttributeAccessCode();
            m_FilePath = ConfigObject.AttributeAccess.GetAnyAttribute<string>("PcXdbFilePath", code, string.Empty);
            // Path and generate flag are re-read from the configuration object each time the
            // adapters are created. Because of that, the cached fields follow the stored values.
            this[FilePath].PropertyValue = m_FilePath;

            code.Reset();
            m_FileGenerateEnabled = Convert.ToBoolean(ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcXdbFileGenerate", code, 0));
            this[FileGenerate].PropertyValue = m_FileGenerateEnabled;

            // This must run last, because the control states depend on the values just loaded.
            this.UpdateControlStates();
        }

        /// <summary>
        /// This callback is used to validate the password.
        /// </summary>
        /// <param name="inputValue">The new input value.</param>
        /// <param name="typeContext">The context in which this method is called from.</param>
        /// <param name="cultureInfo">The current culture info to get the language dependent ouput accordingly to the taken culture.</param>
        /// <param name="errorInfo">Here an error info can be put in, which is shown at the dialog.</param>
        /// <returns>True, if the validation is okay, otherwise false.</returns>
        public bool ValidatePasswordCallback(
            object inputValue,
            ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo,
            IErrorInfo errorInfo)
        {
            SecureString value = inputValue as SecureString;
            // Only an empty SecureString fails. A null input, or one that is not a SecureString,
            // passes validation.
            if ((null != value) && (0 == SecUtilities.SecureStringToString(value).Length))
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = this.GetPasswordEmptyErrorMessage().ToString(CultureInfo.CurrentCulture);
                return false;
            }

            errorInfo.ErrorState = ErrorState.NoError;
            errorInfo.ErrorDescription = null;
            return true;
        }

        /// <summary>
        /// This function opens an browser to select the target file.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">Event Args.</param>
        internal override void OnBrowseButtonClick(object sender, EventArgs args)
        {
            base.OnBrowseButtonClick(sender, args);
            
            // Create dialog
            using (SaveFileDialog saveFileDialog = new SaveFileDialog() 
            { 
               OverwritePrompt = false, 
               Filter = s_DefaultFilter
            })
            {
                string filePath = (this[FilePath].PropertyValue ?? string.Empty).ToString();

                // Get index of last "\"
                int indexOfLastBackslash = filePath.LastIndexOf("\\", StringComparison.Ordinal);

                // Use this index
                string nameOfFile = filePath.Remove(0, indexOfLastBackslash + 1);
                // For example, ".\XDB\St1.xdb" gives index 5, the name "St1.xdb" and the start
                // directory ".\XDB". A path with no backslash gives index -1, so the whole string is
                // the file name and the directory is empty.
                string pathToStartDir = indexOfLastBackslash >= 0 ? filePath.Remove(indexOfLastBackslash) : string.Empty;

                // Get the directory in which the XDB file will be saved
                pathToStartDir = NcmUtilities.GetProjectPath(this.ConfigObject) + "\\" + pathToStartDir;

                // If start directory is not valid, use project configs directory                
                if (!Directory.Exists(pathToStartDir.Replace("\\.\\", "\\")) && null != this.ConfigObject)
                {
                    // Stored paths are relative with a leading ".", so the combined path looks like
                    // "<project>\.\XDB". The "\.\" is collapsed before the existence check. If the
                    // folder does not exist, the dialog opens in the project folder.
                    pathToStartDir = NcmUtilities.GetProjectPath(this.ConfigObject);
                }

                // The overwrite prompt is off, so an existing file can be selected without a
                // confirmation.
                saveFileDialog.FileName = nameOfFile;
                saveFileDialog.Title = DialogResource.Title_XdbConfiguration_Dialog;
                saveFileDialog.InitialDirectory = pathToStartDir;

                // Show the save file dialog
                if (saveFileDialog.ValidateNames && saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this[FilePath].PropertyValue = saveFileDialog.FileName;
                    // The chosen absolute path is written to the adapter. Shortening it to a
                    // project-relative path and appending the extension happen in SetHandlerFilePath.
                    this[FilePath].Refresh(PropertyChangedReason.All, false);
                }
            }
        }

        /// <summary>
        /// This function is called to administrate the BrowseParameter. The UseWildcards property is determined automatically.
        /// </summary>
        /// <param name="adapter">The adapter</param>
        /// <param name="value">The value.</param>
        protected override void SetHandlerFileGenerate(PropertyAdapterBase adapter, object value)
        {
            base.SetHandlerFileGenerate(adapter, value);

            this.UpdateControlStates();

            // Writes the field as it stands after the base handler and the control update, so it
            // must stay after them.
            ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PcXdbFileGenerate", m_FileGenerateEnabled ? (uint)1 : 0U);

            // With no path yet, the default is ".\XDB\<object name>.xdb". This is relative to the
            // project and uses the same "." form that SetHandlerFilePath produces.
            if (string.IsNullOrEmpty(m_FilePath))
            {
                string name = AttributeUtilities.GetName(this.ConfigObject);

                StringBuilder path = new StringBuilder();
                path.Append(".\\XDB\\");
                path.Append(name);
                path.Append(s_FileExtension);

                this[FilePath].PropertyValue = path;
            }
        }

        protected override void SetHandlerXdbS7RtmInstalled(PropertyAdapterBase adapter, object value)
        {
            // The value must be a bool, otherwise the cast throws. After it is stored, the control
            // states are recomputed.
            ConfigObject.AttributeAccess.SetAnyAttribute<bool>(IsS7RtmInstalled, (bool)value);
            this.UpdateControlStates();
        }

        /// <summary>
        /// Refreshes the property adapters.
        /// </summary>
        protected override void RefreshPropertyAdapter()
        {
            UpdateControlStates();
        }

        private void UpdateControlStates()
        {
            // This is true only for a newer station whose PCStationType is not 1. On such a
            // station, turning generation off disables every control, including the generate
            // checkbox.
            bool pcStation = !m_OldPcStation && AttributeUtilities.GetPcStationType(this.ConfigObject) != 1;
            if (pcStation && !m_FileGenerateEnabled)
            {
                DisableAllControls();
            }
            else if (!ConfigObject.AttributeAccess.GetAnyAttribute<bool>(IsS7RtmInstalled, new AttributeAccessCode(), false))
            {
                // Also disables everything when S7-RTM is not reported as installed. A missing
                // attribute reads as false, so it counts as not installed.
                DisableAllControls();
            }
            else
            {
                bool isProjectProtcted = IsProjectProtected();
                bool isEncryptedXdbRequired = IsEncryptedXdbRequired();
                // The generate checkbox is disabled only in one case: encryption is required
                // (version 3 or higher), the project is unprotected and generation is off. For
                // example, version 3, unprotected and off gives false, while version 2 with
                // anything else gives true.
                bool enablePassword = (isProjectProtcted || !isEncryptedXdbRequired || m_FileGenerateEnabled) ? true : false;
                this[FileGenerate].Enable = enablePassword;
                this[FilePath].Enable = m_FileGenerateEnabled;

                // check if project is protected only then Enable the password control otherwise disable it.
                this[FilePassword].Enable = isEncryptedXdbRequired && isProjectProtcted && m_FileGenerateEnabled;
                this[Browse].Enable = m_FileGenerateEnabled;

                RefreshAllControls();
            }
        }

        private void DisableAllControls()
        {
            this[FilePath].Enable = false;
            this[FilePassword].Enable = false;
            this[FileGenerate].Enable = false;
            this[Browse].Enable = false;
            RefreshAllControls();
        }

        private void RefreshAllControls()
        {
            this[FilePath].Refresh(PropertyChangedReason.All, true);
            // Only the password refresh carries error info, so its empty-password state is
            // re-evaluated whenever the controls refresh.
            this[FilePassword].Refresh(PropertyChangedReason.All, true, GetErrorInfo(this[FilePassword]));
            this[FileGenerate].Refresh(PropertyChangedReason.All, true);
            this[Browse].Refresh(PropertyChangedReason.All, true);
        }

        /// <summary>
        /// Gets the error info based on the password empty condition.
        /// </summary>
        /// <param name="passwordAdapter">Password adapter context</param>
        /// <returns>The Error Info to be placed on the Password Adapter.</returns>
        private RolloutInfo GetErrorInfo(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase passwordAdapter)
        {
            // Pass error only when it has been enabled. The reason is that control is shared with other dialog, enables it if needed.
            if (!passwordAdapter.Enable)
            {
                // A disabled password control never shows an error, because the control is shared
                // with another dialog that enables it when needed.
                return new RolloutInfo(string.Empty, ErrorState.NoError);
            }

            SecureString xdbFilePassword = XdbManagerEncrypted.GetXdbFilePassword(this.ConfigObject);
            string password = SecUtilities.SecureStringToString(xdbFilePassword);
            // An empty stored password is reported as an error only while the control is enabled.
            if (string.IsNullOrEmpty(password))
            {
                return new RolloutInfo(GetPasswordEmptyErrorMessage(), ErrorState.Error);
            }

            return new RolloutInfo(string.Empty, ErrorState.NoError);
        }

        private MultiLanguageString GetPasswordEmptyErrorMessage()
        {
            return DialogResource.MsgPasswordEmpty;
        }

        /// <summary>
        /// When the  DialogController is created then he registers for this function,
        /// so that this function can bind to the Dialog special attribute.
        /// </summary>
        /// <param name="adapter">The adapter</param>
        /// <returns>value</returns>
        public override object GetHandlerFilePath(PropertyAdapterBase adapter)
        {
            return GetStringAttributeValue(ConfigObject, "PcXdbFilePath");
        }

        /// <summary>
        /// This function is called to administrate the MaskChanger.
        /// </summary>
        /// <param name="adapter">The adapter</param>
        /// <param name="value">The value.</param>
        protected override void SetHandlerFilePath(PropertyAdapterBase adapter, object value)
        {
            string fileName = value == null ? null : value.ToString();
            if (fileName == null)
            {
                fileName = string.Empty;
            }

            string filePath = fileName;

            // Remove the file name from the whole file path and store only the required path
            int indexOfLastBackslash = filePath.LastIndexOf('\\');

            // The directory part is everything before the last backslash, or the whole string if
            // there is none.
            int maxIndex = indexOfLastBackslash >= 0 ? indexOfLastBackslash : filePath.Length;
            string path = filePath.Substring(0, maxIndex);

            // Get the complete project path 
            string projectPath = NcmUtilities.GetProjectPath(ConfigObject);

            // Paths inside the project are stored relative. For example, with project "C:\P", the
            // value "C:\P\XDB\a" becomes ".\XDB\a" and then ".\XDB\a.xdb". Replace acts on every
            // occurrence of the project path in the string.
            if (path.Equals(projectPath, StringComparison.Ordinal) ||
                path.StartsWith(projectPath + "\\", StringComparison.Ordinal))
            {
                filePath = filePath.Replace(projectPath, ".");
            }

            // Attach file extension if the file name does not have any extension
            if (!filePath.EndsWith(s_FileExtension, StringComparison.OrdinalIgnoreCase))
            {
                filePath += s_FileExtension;
            }

            this.m_FilePath = filePath;
            ConfigObject.AttributeAccess.SetAnyAttribute<string>("PcXdbFilePath", m_FilePath);
            this[FilePath].Refresh(PropertyChangedReason.All, false);
        }

        protected override object GetHandlerFileGenerate(PropertyAdapterBase adapter)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            Convert.ToBoolean(ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcXdbFileGenerate", code, 0));
            // The value shown comes from the virtual attribute PcXdbFileGenerateVirtual, not from
            // PcXdbFileGenerate. A missing attribute reads as false.
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PcXdbFileGenerateVirtual", new AttributeAccessCode(), false);
        }

        /// <summary> Checks the file name for duplicates (empty => no duplicates allowed) </summary>
        /// <param name="filepath">path of the file</param>
        /// <param name="resourceId">resource identifier of error msg</param>
        /// <returns>
        ///   <c>true</c> [if file path already exist]; otherwise, <c>false</c>.
        /// </returns>
        internal override bool IsFileNameDuplicate(string filepath, ref string resourceId)
        {
            IConfigObjectCollection configObjectCollection = GetPcDevicesOfProject();
            // The duplicate check runs only when the project has more than one PC device, so a
            // single device never reports a duplicate.
            if (((ICollection)configObjectCollection).Count > 1 && CheckFilePath(configObjectCollection, "PcXdbFilePath", filepath))
            {
                resourceId = s_XdbAlreadyExistsId;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether the given module should be tested for duplicate names or not
        /// </summary>
        /// <param name="configObject">The configuration object.</param>
        /// <returns>The information whether the module should be tested for duplicate names or not</returns>
        internal override bool ShouldModuleTested(IConfigObject configObject)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // Only devices with generation switched on, meaning a nonzero flag, take part in the
            // duplicate check.
            return Convert.ToBoolean(configObject.AttributeAccess.GetAnyAttribute<uint>("PcXdbFileGenerate", code, 0));
        }

        /// <summary>
        /// A function to control the property encryption handling
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="NotSupportedException">WorkingContext.DlcManager.Load() did not find the interface ISecUM.</exception>
        /// <exception cref="NotSupportedException">Interface ISecUM.Encrypt did not return RT_Ok.</exception>
        /// <exception cref="NotSupportedException">Attribute Adding Failed.</exception>
        private void SetHandlerFilePassword(PropertyAdapterBase adapter, object value)
        {
            ISecUM umService = this.ViewWorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Ncm.Sec.UserManagement.UmService") as ISecUM;
            if (null == umService)
            {
                throw new NotSupportedException();
            }

            // While the object's persistence is not open, the password is neither encrypted nor
            // stored.
            if (!ConfigObject.ConfigObject.CoreObject.Persistence.IsOpen)
            {
                this.ViewWorkingContext.DlcManager.Unload(umService as IDlc);
                return;
            }

            byte[] xdbfilePassword;
            // The password is encrypted at access-protection level. Any return code other than OK
            // leaves the stored attribute unchanged and raises no error.
            CryptReturnCode returnCode = umService.Encrypt(SecUtilities.SecureStringToString((SecureString)value), out xdbfilePassword, SecurityLevel.AccessProtection);
            if (returnCode == CryptReturnCode.CryptReturnOk)
            {
                // The encrypted bytes are stored as a Base64 string attribute.
                string xdbFilePasswordBase64 = Convert.ToBase64String(xdbfilePassword);
                AttributeAccessCode returnCodePassword = ConfigObject.AttributeAccess.SetAnyAttribute<string>("PcXdbFilePassword", xdbFilePasswordBase64);
                // On first use the attribute does not exist yet, so it is added as persistent
                // expando data. Both "none" and "ok" count as success, and any other result
                // throws.
                if (returnCodePassword.Code == AttributeAccessCode.AccessCode.Access_ErrAttribNotFound)
                {
                    AddAttributeReturnCode addSuccess = ConfigObject.AttributeAccess.AddAnyAttribute<string>(
                        "PcXdbFilePassword", 
                        "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", 
                        xdbFilePasswordBase64,
                        false,
                        true);
                    if (addSuccess != AddAttributeReturnCode.AddAttribNone && addSuccess != AddAttributeReturnCode.AddAttribOk)
                    {
                        // adding attributes failed. 
                        this.ViewWorkingContext.DlcManager.Unload(umService as IDlc);
                        throw new NotSupportedException();
                    }
                }
            }

            this.ViewWorkingContext.DlcManager.Unload(umService as IDlc);
        }

        /// <summary>
        /// Gets the file password of the Xdb file.
        /// </summary>
        /// <param name="adapter">The property adapter.</param>
        /// <returns>the XdbFilePassword</returns>
        private object GetHandlerFilePassword(PropertyAdapterBase adapter)
        {
            // Get Xdb file password
            return XdbManagerEncrypted.GetXdbFilePassword(ConfigObject);
        }

        /// <summary>
        /// Is method is called when the browse button will dispose.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">Event Args.</param>
        private void OnBrowseButtonDispose(object sender, EventArgs args)
        {
            // unregister from button clicked, Dispose
            Control control = sender as Control;
            if (null != control)
            {
                // Both handlers are removed on dispose so the button no longer references this
                // controller.
                control.Disposed -= this.OnBrowseButtonDispose;
                control.Click -= this.OnBrowseButtonClick;
            }
        }

        /// <summary>
        /// Checks the file path for duplicates (empty => no duplicates allowed)
        /// </summary>
        /// <param name="filepath">Path of the file</param>
        /// <returns>
        ///   <c>true</c> [if filepath already exist]; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsFilePathDuplicate(string filepath)
        {
            IConfigObjectCollection configObjectCollection = GetPcDevicesOfProject();
            
            // check inside the ConfigObjectCollection if the filepath already exist
            return CheckFilePath(configObjectCollection, "PcXdbFilePath", filepath);
        }

        /// <summary>
        /// returns if the selected version demands an encrypted xdb file
        /// </summary>   
        /// <returns>True - if selected version demands an encrypted xdb file; otherwise false</returns>
        private bool IsEncryptedXdbRequired()
        {
            // File versions 3 and above require an encrypted file, which in turn needs a project
            // password.
            return XdbManager.CheckVersion(ConfigObject) >= 3;
        }

        /// <summary>
        /// Check if the project is protected or not?
        /// </summary>
        /// <returns>status True/False</returns>
        private bool IsProjectProtected()
        {
            // Only a positive result is cached. A false result queries the service again on every
            // call, so protection switched on later is picked up, but once true the value stays
            // true for this controller.
            if (this.m_IsProjectProtected)
            {
                return true;
            }

            IProjectProtectionService projectProtectionService =
            this.ViewWorkingContext?.SiblingInBusinessLogicContext?.DlcResolver?.Get<IProjectProtectionService>();
            if (projectProtectionService != null)
            {
                // If no protection service can be resolved, the flag keeps its last value, which
                // starts as false.
                this.m_IsProjectProtected = projectProtectionService?.IsProjectProtected ?? false;
            }

            return this.m_IsProjectProtected;
        }
    }
}
