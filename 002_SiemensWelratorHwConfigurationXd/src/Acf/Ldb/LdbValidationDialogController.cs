/*
 * Drives the LDB configuration page of the property view with two bound controls: the FileGenerate
 * check box for PcLdbFileGenerate and the FilePath field for PcLdbFilePath, plus a Browse button.
 * The fields m_FilePath and m_FileGenerateEnabled hold the values shared by the get and set
 * handlers. Whether the controls are enabled depends on the generate flag and on
 * HasToEnableLdbMenu, which looks at DP master mode and OPC server assignment. Written paths are
 * stored relative to the project folder when they lie inside it, and always end in ".ldb".
 * AcfLdbFilePathValidation also creates this class outside the dialog, for goto lookup, the module
 * test decision and duplicate path checks across all PC devices of the project.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.FilePathValidation;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Ldb
{
   
    internal class LdbValidationDialogController : ValidationDialogController
    {
        #region "Private Constants"

        private const string m_DialogId = "LdbFile_Configuration";
        private const string c_AcfName = "AcfLdbFilePathValidation";
        private const string TreeMenuSectionId = "sec_LDBConfiguration";
        private const string m_PvcAccName = "LdbGeneration";
        private const string c_AnchorId = "LdbMenu_Anchor";
        /// <summary>
        /// With the leading dot, so it can be appended to a path or tested with EndsWith.
        /// </summary>
        private const string s_FileExtension = ".ldb";
        /// <summary>
        /// SaveFileDialog filter format: the text shown, a pipe, then the wildcard pattern.
        /// </summary>
        private const string s_DefaultFilter = "LDB files (*.ldb)|*.ldb";
        /// <summary>
        /// Resource id returned through IsFileNameDuplicate when the name is already used.
        /// </summary>
        private const string s_IdLdbFileAlreadyExist = "ID_LDBFILE_ALREADY_EXISTS";

        // controlIDs
        private const string s_Browse = "Browse";
        /// <summary>
        /// Control ids used with the indexer and also returned by FindGotoInformation.
        /// </summary>
        private const string s_FileGenerate = "FileGenerate";
        private const string s_FilePath = "FilePath";
        #endregion
        
        #region "Protected Properties"
        
        protected override string PvcSectionName
        {
            get { return LdbValidationDialogController.TreeMenuSectionId; }
        }

        protected override string PvcNodeText
        {
            get { return DialogResource.Heading_LdbConfiguration; }
        }

        protected override string PvcAccName
        {
            get { return m_PvcAccName; }
        }

        protected sealed override string AnchorID
        {
            get { return c_AnchorId; }
        }

        protected override string AcfName
        {
            get { return c_AcfName; }
        }
        protected override string UndoTextFileDontGenerate
        {
            get { return DialogResource.UndoText_LdbDontGenerateFile; }
        }
        protected override string UndoTextFileGenerate
        {
            get { return DialogResource.UndoText_LdbGenerateFile; }
        }
        protected override string UndoTextFilePathChanged
        {
            get { return DialogResource.UndoText_LdbPathChanged; }
        }
        protected override string UndoTextFilePasswordChanged
        {
            get { return DialogResource.UndoText_FilePasswordChanged; }
        }
        /// <summary>
        /// Reads the stored attribute on every access, so it reflects changes made outside the
        /// dialog.
        /// </summary>
        protected override string GetPathAttribute
        {
            get
            {
                AttributeAccessCode attributeAccess = new AttributeAccessCode();
                return ConfigObject.AttributeAccess.GetAnyAttribute<string>("PcLdbFilePath", attributeAccess, string.Empty);
            }
        }
        protected override string GetFileExtension
        {
            get { return s_FileExtension; }
        }
        protected override string GetFileTypeName
        {
            get { return XdbData.Ldb; }
        }
        
        /// <summary>
        /// The single anchor registered here is the same id that FindGotoInformation returns as the
        /// section, so a goto lands on this page.
        /// </summary>
        public LdbValidationDialogController(AcfLdbFilePathValidation acfldbconfiguration)
            : base(acfldbconfiguration, string.Empty, m_DialogId)
        {
            List<string> anchors = new List<string> {this.AnchorID};

            this.TreeAnchors = anchors;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Sets the enabled state of the Browse button and attaches its click handler.
        /// </summary>
        public void CPLdbBrowseButtonCallBack(Control control)
        {
            // Browse is enabled only when the read succeeds and the flag is exactly 1; a failed
            // read leaves the current enable state. The handlers added here are removed again in
            // OnBrowseButtonDispose.
            if (control == null) throw new ArgumentNullException("control");
            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            uint genarateValue =
                ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcLdbFileGenerate", attributeAccess, 0u);
            if (attributeAccess.IsOkay)
            {
                if (genarateValue == 1)
                {
                    this[s_Browse].Enable = true;
                }
                else
                {
                    this[s_Browse].Enable = false;
                }
            }
            control.Click += OnBrowseButtonClick;
            control.Disposed += OnBrowseButtonDispose;
        }
        /// <summary>
        /// Find information needed for GoTo from a attribute name
        /// </summary>
        /// <param name="attributeName">Name of attribute for GoTo</param>
        /// <param name="sectionId">Section Id needed for GoTo</param>
        /// <param name="controlId">Control Id needed for GoTo</param>
        /// <returns>If attributeName exists in attribute navigation map entry for this plug-in</returns>
        public static bool FindGotoInformation(string attributeName, out string sectionId, out string controlId)
        {
            // Static so the ACF can call it without building a dialog. Both LDB attributes map to
            // the same anchor, unknown names give empty ids and false, and a null name throws.
            if (attributeName == null) throw new ArgumentNullException("attributeName");
            switch (attributeName)
            {
                case "PcLdbFilePath":
                    controlId = s_FilePath;
                    sectionId = c_AnchorId;
                    return true;
                case "PcLdbFileGenerate":
                    controlId = s_FileGenerate;
                    sectionId = c_AnchorId;
                    return true;
                default:
                    controlId = "";
                    sectionId = "";
                    return false;
            }
        }
        #endregion
        #region "Private Methods"
        /// <summary>
        /// The menu stays disabled when no DP master is configured, and also when the parent has an
        /// OPC server and this module is assigned to it (attribute value 1). In all other cases it
        /// is enabled.
        /// </summary>
        private bool HasToEnableLdbMenu()
        {
            if (AttributeUtilities.GetDPMasterMode(ConfigObject)== AttributeValues.DpMasterMode.NoDPMaster)
                return false;

            uint isOpcServerModulePlugged = ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcIsAssignedToOpcServer",
                new AttributeAccessCode(), 0u);
            if (NavigationUtilities.GetOpcServer(NavigationUtilities.GetParent(ConfigObject)) != null &&
                    isOpcServerModulePlugged == 1)
                return false;
            return true;
        }
        private void OnBrowseButtonDispose(object sender, EventArgs args)
        {
            // Detaches both handlers that CPLdbBrowseButtonCallBack attached, once the control is
            // disposed.
            Control control = sender as Control;
            if (control != null)
            {
                control.Disposed -= OnBrowseButtonDispose;
                control.Click -= OnBrowseButtonClick;
            }
        }

        /// <summary>
        /// Loads both attributes into the fields and adapters after the base has created the
        /// adapters. The path field is editable only while generation is on. If the menu must stay
        /// disabled, both controls are disabled and the box shows unchecked, but the stored
        /// attribute is not written.
        /// </summary>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            base.CreatePropertyAdapters(propertyContainer);
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            attributeAccessCode.Reset();
            m_FilePath = this.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PcLdbFilePath", attributeAccessCode, string.Empty);
            this[s_FilePath].PropertyValue = m_FilePath;
            attributeAccessCode.Reset();
            m_FileGenerateEnabled =
                Convert.ToBoolean(
                    this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcLdbFileGenerate",
                        attributeAccessCode, 0u));
            this[s_FileGenerate].PropertyValue = m_FileGenerateEnabled;
            this[s_FilePath].Enable = m_FileGenerateEnabled;
            if (!HasToEnableLdbMenu())
            {
                //case: case when unplug opc server module
                this[s_FileGenerate].Enable = false;
                this[s_FileGenerate].PropertyValue = false;
                this[s_FilePath].Enable = false;
            }
            this[s_FilePath].Refresh();
        }

        public override object GetHandlerFilePath(PropertyAdapterBase adapter)
        {
            // Reads the attribute directly, not the cached m_FilePath field.
            return GetStringAttributeValue(this.ConfigObject, "PcLdbFilePath");
        }
        protected override void SetHandlerFilePath(PropertyAdapterBase adapter, object value)
        {
            // A null value is ignored and nothing is stored.
            string filepath = value == null ? null : value.ToString();
            if (filepath == null)
            {
                return;
            }

            // After getting the absolute path we need to remove the ProjectDir from path
            int lastSeparator = filepath.LastIndexOf('\\');
            // The folder is everything before the last backslash; a path with no backslash gives
            // an empty folder, which is not treated as inside the project.
            string folderSelected = lastSeparator >= 0 ? filepath.Substring(0, lastSeparator) : string.Empty;
            string working_folder = NcmUtilities.GetProjectPath(ConfigObject);
            // Only the project folder itself or a folder below it counts; a sibling such as
            // "C:\Proj2" for project "C:\Proj" fails both tests.
            if (folderSelected.Equals(working_folder, StringComparison.Ordinal) ||
                folderSelected.StartsWith(working_folder + "\\", StringComparison.Ordinal))
            {
                // Example: project "C:\Proj" and value "C:\Proj\LDB\pc.ldb" give ".\LDB\pc.ldb".
                filepath = filepath.Replace(working_folder, ".");
            }
            // Case-insensitive, so "a.LDB" is kept as it is, while "a.txt" becomes "a.txt.ldb".
            if (!filepath.EndsWith(s_FileExtension, StringComparison.OrdinalIgnoreCase))
            {
                filepath = filepath + s_FileExtension;
            }
            m_FilePath = filepath;
            ConfigObject.AttributeAccess.SetAnyAttribute<string>("PcLdbFilePath", m_FilePath);
            this[s_FilePath].Refresh();
        }

        protected override object GetHandlerFileGenerate(PropertyAdapterBase adapter)
        {
            // Each read also refreshes the enable states, so an OPC server change made outside the
            // dialog shows up. When enabling, only the check box is turned back on; the path field
            // keeps its state.
            if (!HasToEnableLdbMenu())
            {//case: case when unplug opc server module
                this[s_FileGenerate].Enable = false;
                this[s_FilePath].Enable = false;
            }
            else
            {
                /*re-enable the box if changes were not done through the controller*/
                this[s_FileGenerate].Enable = true;
            }
            return
                    Convert.ToBoolean(
                        this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcLdbFileGenerate",
                            new AttributeAccessCode(), 0u));
        }
        protected override void SetHandlerFileGenerate(PropertyAdapterBase adapter, object value)
        {
            // Uses m_FileGenerateEnabled as it stands after the base handler; the path field
            // follows it, and the flag is stored as 1 or 0.
            base.SetHandlerFileGenerate(adapter, value);
            this[s_FilePath].Enable = m_FileGenerateEnabled;
            uint intSetValue = 0;
            if (m_FileGenerateEnabled)
            {
                intSetValue = 1;
            }
            ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PcLdbFileGenerate", intSetValue);
            // When no path is known yet, a default is proposed: device "PC1" and module "IE1" give
            // ".\LDB\PC1\IE1.ldb".
            if (string.IsNullOrEmpty(m_FilePath))
            {
                string pcDevicename = AttributeUtilities.GetName(NavigationUtilities.GetDevice(ConfigObject));
                string pcModulename = AttributeUtilities.GetName(ConfigObject);
                
                System.Text.StringBuilder filepath = new System.Text.StringBuilder();
                filepath.Append(".\\LDB\\");
                filepath.Append(pcDevicename);
                filepath.Append("\\");
                filepath.Append(pcModulename);
                filepath.Append(s_FileExtension);
                this[s_FilePath].PropertyValue = filepath;
            }
        }

        internal override void OnBrowseButtonClick(object sender, EventArgs args)
        {
            base.OnBrowseButtonClick(sender,args);
            // The dialog opens in the folder of the current path, resolved against the project
            // folder. Overwrite prompting is off, and a confirmed choice replaces both the field
            // value and m_FilePath.
            using (SaveFileDialog fileDialog = new SaveFileDialog())
            {
                fileDialog.OverwritePrompt = false;
                fileDialog.Filter = s_DefaultFilter;
                fileDialog.Title = DialogResource.Title_LdbConfiguration_Dialog;
                // Split at the last backslash: ".\LDB\PC1\IE1.ldb" gives the name "IE1.ldb" and
                // the folder ".\LDB\PC1". With no backslash pos is -1, so Remove(0, 0) keeps the
                // whole name and the folder is empty.
                int pos = this[s_FilePath].PropertyValue.ToString().LastIndexOf("\\",StringComparison.Ordinal);
                string filename = this[s_FilePath].PropertyValue.ToString().Remove(0, pos + 1);
                string filePath = pos >= 0 ? this[s_FilePath].PropertyValue.ToString().Remove(pos) : string.Empty;
                filePath = NcmUtilities.GetProjectPath(ConfigObject) + "\\" + filePath;
                // A folder that does not exist falls back to the project folder itself.
                if (!System.IO.Directory.Exists(filePath))
                {
                    filePath = NcmUtilities.GetProjectPath(ConfigObject);
                }
                fileDialog.FileName = filename;
                fileDialog.InitialDirectory = filePath;
                if ((fileDialog.ValidateNames) && (fileDialog.ShowDialog() == DialogResult.OK))
                {
                    this[s_FilePath].PropertyValue = fileDialog.FileName;
                    m_FilePath = fileDialog.FileName;
                    this[s_FilePath].Refresh();
                }
            }
        }
        
        /// <summary>
        /// Modules whose subtype has PcCpEthernet set are never checked; for other modules the
        /// generate flag decides.
        /// </summary>
        internal override bool ShouldModuleTested(IConfigObject configObject)
        {
            if (Subtype.Get(configObject).PcCpEthernet)
            {
                return false;
            }
            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            return Convert.ToBoolean(configObject.AttributeAccess.GetAnyAttribute<uint>("PcLdbFileGenerate", attributeAccess, 0u));
        }
        /// <summary>
        /// Searches the modules of the current device and of every other PC device in the project
        /// for the same PcLdbFilePath. resourceId is set only on a match and is left unchanged
        /// otherwise.
        /// </summary>
        internal override bool IsFileNameDuplicate(string filename, ref string resourceId)
        {
            // Get all the PG/PC devices of the configured project
            IConfigObjectCollection projectPcDevicesConfigObjects = GetPcDevicesOfProject();
            // Add the modules for all the devices except the current device 
            IConfigObjectCollection projectPcModulesConfigObjects = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetDevice(this.ConfigObject));
            foreach (IConfigObject device in projectPcDevicesConfigObjects)
            {
                // The current device is skipped because its modules are already in the collection,
                // so they are not added twice.
                if (!device.Equals(NavigationUtilities.GetDevice(this.ConfigObject)))
                {
                    projectPcModulesConfigObjects.AddRange(NavigationUtilities.GetModulesOfDevice(device.ConfigObject));
                }
            }
            // Find out if there are any PC modules configured with the same path as the one configured for this module
            if (CheckFilePath(projectPcModulesConfigObjects, "PcLdbFilePath", filename))
            {
                resourceId = s_IdLdbFileAlreadyExist;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gathers modules the same way as IsFileNameDuplicate, but returns only the result;
        /// AcfLdbFilePathValidation passes an absolute path.
        /// </summary>
        internal bool IsFilePathDuplicate(string filepath)
        {
            // Get all the PG/PC devices of the configured project
            IConfigObjectCollection projectPcDevicesConfigObjects = GetPcDevicesOfProject();
            // Add the modules for all the devices except the current device 
            IConfigObjectCollection projectPcModulesConfigObjects = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetDevice(this.ConfigObject));
            foreach (IConfigObject device in projectPcDevicesConfigObjects)
            {
                if (!device.Equals(NavigationUtilities.GetDevice(this.ConfigObject)))
                {
                    projectPcModulesConfigObjects.AddRange(NavigationUtilities.GetModulesOfDevice(device.ConfigObject));
                }
            }
            return CheckFilePath(projectPcModulesConfigObjects, "PcLdbFilePath", filepath);
        }
        #endregion
    }
}
