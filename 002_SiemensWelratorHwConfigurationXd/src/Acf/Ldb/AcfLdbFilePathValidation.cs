/*
 * Checks, sets and prints the LDB file path settings of a configuration object, stored in the
 * attributes PcLdbFileGenerate and PcLdbFilePath. Create, copy and exchange actions pass the "ldb"
 * extension to SetFilePath to give the object a path. The consistency check runs only while
 * generation is switched on, and only once per check run; every failed check adds its own message
 * and sets an Error return code. LdbValidationDialogController serves as the property dialog and
 * as a helper for splitting paths, finding duplicates, checking the extension and mapping
 * attributes to dialog controls. Printing adds both attributes to a shared section.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Data;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.FilePathValidation;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Automation.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Ldb
{
    [Acf("AcfLdbFilePathValidation", 11, 0, 0, 0)]
    internal class AcfLdbFilePathValidation : AcfFilePathValidation
    {
        #region "Private Constants"

        private const string c_PcLdbPrintingSection = "LdbPrintingSection";
        private const string c_ExchangeUnloadId = "Msg_Warning_Ldb_Unloaded";
        /// <summary>
        /// No leading dot: this value goes to SetFilePath and into the incorrect-extension message,
        /// while the dialog controller appends its own ".ldb" constant to paths.
        /// </summary>
        private const string s_Extension = "ldb";

        #endregion
        
        #region "Protected Properties"
        protected override IAcf GetExchangeAcf
        {
            // The instance itself serves as the exchange ACF, so the exchange steps use these same
            // overrides.
            get { return this; }
        }

        protected override bool ShouldFileGenerate
        { get
            {
                // Convert.ToBoolean treats any nonzero value as true, so 1 turns generation on,
                // and 0 (also the fallback passed in) turns it off.
                AttributeAccessCode attributeAccess = new AttributeAccessCode();
                return Convert.ToBoolean(ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcLdbFileGenerate", attributeAccess, 0u));
            }
        }
        protected override string GetExchangeFeatureLossID
        { get { return c_ExchangeUnloadId; } }
        public AcfLdbFilePathValidation(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        protected override PropertyViewControllerBase CreateDialogController()
        {
            return new LdbValidationDialogController(this);
        }

        #endregion

        #region "Method Access"

        protected override string DefaultFeedbackServiceId
        {
            get { return "XdbFeedbackServiceId"; }
        }

        /// <summary>
        /// Resolves an attribute name to the dialog control and tree node that show it, so a caller
        /// can jump to the setting.
        /// </summary>
        protected override void MethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }
            // If an earlier handler already answered true, the result is left untouched; a set
            // ReturnValue must be a bool or the cast throws.
            if (methodData.ReturnValue != null && ((bool)methodData.ReturnValue) == true)
            {
                return;
            }

            // The arguments must hold AttributeName; an empty name leaves ReturnValue as it was.
            string attributeName = methodData.Arguments["AttributeName"].ToString();
            if (attributeName.Length > 0)
            {
                string sectionId;
                // Example: "PcLdbFilePath" gives ControlId "FilePath" and TreeNodeId
                // "LdbMenu_Anchor"; unknown names give false.
                if (LdbValidationDialogController.FindGotoInformation(attributeName, out sectionId, out string controlId))
                {
                    methodData.Arguments["ControlId"] = controlId;
                    methodData.Arguments["TreeNodeId"] = sectionId;
                    methodData.ReturnValue = true;
                }
                else
                {
                    methodData.ReturnValue = false;
                }
            }
        }

        protected override void MethodCheckConsistency(IMethodData methodData)
        {
            // Call CheckConsistency only once (can be avoided in future if MethodCalled API is fixed)
            ICheckConsistencyMethodData checkConsistencyMethodData = (ICheckConsistencyMethodData)methodData;

            // CacheData is shared by the whole check run, and this instance is the key, so a
            // second call in the same run returns at once.
            if (checkConsistencyMethodData.CacheData.Contains(this))
            {
                return;
            }
            checkConsistencyMethodData.CacheData[this] = 1;
            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            // The checks run only when generation is on, matching ShouldFileGenerate.
            if (Convert.ToBoolean(this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcLdbFileGenerate", attributeAccess, 0u)))
            {
                CheckConsistency(checkConsistencyMethodData);
            }
        }

        /// <summary>
        /// Checks do not stop at the first failure, so one invalid path can produce several
        /// messages. Checks that touch the file system run only when the name and directory are
        /// valid.
        /// </summary>
        protected override void CheckConsistency(ICheckConsistencyMethodData methodData)
        {
            LdbValidationDialogController ldbValidationDialogController = new LdbValidationDialogController(this);
            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            string filePath = this.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PcLdbFilePath", attributeAccess, string.Empty);

            if (ldbValidationDialogController.ShouldModuleTested(ConfigObject))
            {
                // The second argument picks the part: false gives the directory and true the file
                // name; the full name is rebuilt by plain concatenation.
                string directory = ldbValidationDialogController.SplitFilePath(filePath, false);
                string filename = ldbValidationDialogController.SplitFilePath(filePath, true);
                string fullFileName = directory + filename;
                // An empty directory is reported, but the checks after it still run.
                if (String.IsNullOrEmpty(directory))
                {
                    SetCheckConsistencyMessage(methodData, "CC_PATH_EMPTY", "PcLdbFilePath");
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                }
                bool isFileNameValid = true;
                if (!NcmUtilities.IsValidFileName(filename))
                {
                    isFileNameValid = false;
                    SetCheckConsistencyMessage(methodData, "CC_INVALID_FILENAME", "PcLdbFilePath");
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                }
                bool isDirectoryValid = true;
                if (!NcmUtilities.isValidFilePath(directory))
                {
                    isDirectoryValid = false;
                    SetCheckConsistencyMessage(methodData, "CC_INVALID_FILEPATH", "PcLdbFilePath");
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                }
                // The absolute form is compared with the paths of the other PC modules in the
                // project; OnCopyMain also passes an absolute path.
                if (ldbValidationDialogController.IsFilePathDuplicate(NcmUtilities.GetAbsolutePath(fullFileName)))
                {
                    SetCheckConsistencyMessage(methodData, "CC_LDB_ALREADY_EXISTS", "PcLdbFilePath", true, null);
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                }
                // The folder and file probes run only on a name and a directory that passed the
                // syntax checks.
                if (isFileNameValid && isDirectoryValid)
                {
                    // Info carries the drive or host name for the messages; a result that matches
                    // none of the cases adds no message.
                    FolderAccess folderAccess = CanWriteToFilePath(directory, fullFileName);
                    switch (folderAccess.Access)
                    {
                        case AcfFilePathValidation.FolderAccessEnum.FOLDERREADONLY:
                            SetCheckConsistencyMessage(methodData, "CC_FOLDER_READONLY", "PcLdbFilePath", false, new string[] { XdbData.Ldb, directory });
                            methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                            break;
                        case AcfFilePathValidation.FolderAccessEnum.VOLUMEDONTEXIST:
                            SetCheckConsistencyMessage(methodData, "CC_LOGICALDRIVE_DONT_EXIST", "PcLdbFilePath", false, new string[] { XdbData.Ldb, folderAccess.Info });
                            methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                            break;
                        case AcfFilePathValidation.FolderAccessEnum.HOSTUNAVIALABLE:
                            SetCheckConsistencyMessage(methodData, "CC_HOST_UNAVIALABLE", "PcLdbFilePath", false, new string[] { XdbData.Ldb, folderAccess.Info });
                            methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                            break;
                        case AcfFilePathValidation.FolderAccessEnum.DRIVENOTREADY:
                            SetCheckConsistencyMessage(methodData, "CC_DRIVE_NOT_READY", "PcLdbFilePath", false, new string[] { XdbData.Ldb, folderAccess.Info });
                            methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                            break;
                        case AcfFilePathValidation.FolderAccessEnum.HOSTANALYSISFAILED:
                            SetCheckConsistencyMessage(methodData, "CC_HOST_ANALYSIS_FAILED", "PcLdbFilePath");
                            methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                            break;
                        case AcfFilePathValidation.FolderAccessEnum.ACCESSTOPATHDENIED:
                            SetCheckConsistencyMessage(methodData, "CC_ACCESS_TO_PATH_DENIED", "PcLdbFilePath", false, new string[] { XdbData.Ldb, fullFileName });
                            methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                            break;
                    }

                    // These three checks run whatever the folder access result was.
                    if (IsFileReadOnly(fullFileName))
                    {
                        SetCheckConsistencyMessage(methodData, "CC_FILE_READONLY", "PcLdbFilePath", false, new string[] { XdbData.Ldb, fullFileName });
                        methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                    }
                    
                    if (!ldbValidationDialogController.IsCorrectExtension(filename))
                    {
                        SetCheckConsistencyMessage(methodData, "CC_INCORRECT_FILEEXTENSION", "PcLdbFilePath", false, new string[] { XdbData.Ldb, s_Extension });
                        methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                    }
                    
                    if (!CanWriteToFile(fullFileName))
                    {
                        SetCheckConsistencyMessage(methodData, "CC_CANTWRITEFILE", "PcLdbFilePath", false, new string[] { XdbData.Ldb });
                        methodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);
                    }
                }
            }
        }
        #endregion

        #region "Action Access"

        protected override void OnCreateMain(int stepNo, IActionData data)
        {
            // A newly created object gets a generated path ending in the "ldb" extension.
            SetFilePath(s_Extension, data.CurrentObject);
        }

        /// <summary>
        /// Acts only when the current object is a replace target of the paste. The pasted path is
        /// kept if a source exists, the environment is not portable migration, and the path is not
        /// used by another module. In every other case a new path is generated.
        /// </summary>
        protected override void OnCopyMain(int stepNo, IActionData data)
        {
            IPasteActionData pasteData = data as IPasteActionData;
            if ((pasteData.GetRoles(pasteData.CurrentObject) & ActionObjectRoles.IsReplaceTarget) == ActionObjectRoles.IsReplaceTarget)
            {
                IConfigObject source = pasteData.GetSource(data.CurrentObject);
                if (source != null)
                {
                    if(source.ConfigObject.CoreObject.Context.EnvironmentType != Automation.ObjectFrame.EnvironmentType.PortableMigration)
                    {
                        LdbValidationDialogController c_ldbValidationDialogController = new LdbValidationDialogController(this);
                        string filepath = ConfigObject.AttributeAccess.GetAnyAttribute<string>("PcLdbFilePath", new
                            AttributeAccessCode(), string.Empty);
                        // Made absolute so the duplicate check compares it in the same form that
                        // CheckConsistency uses.
                        filepath = ConvertToAbsolutePath(filepath);
                        if (!c_ldbValidationDialogController.IsFilePathDuplicate(filepath))
                        {
                            return;
                        }
                    }
                }
                SetFilePath(s_Extension, data.CurrentObject, true);
            }
        }

        protected override void OnExchangeMain(int stepNo, IActionData data)
        {
            // Exchange always sets the path again, passing false where a paste passes true.
            SetFilePath(s_Extension, data.CurrentObject, false);
        }

        protected override void PrintMain(int step, IActionData data)
        {
            IPrintActionData pData = data as IPrintActionData;
            // The section is looked up by id first, so several objects print into one shared
            // section.
            IPrintingSection section = pData.PrintingData.GetSection(c_PcLdbPrintingSection);
            IActionDataPrintItem item = pData.FirstItem as IActionDataPrintItem;

            if (section == null)
            {
                section = pData.PrintingData.AddSection(c_PcLdbPrintingSection,
                    PrintingResource.HEADING_Ldb, 100,
                    PrintingSectionStyle.Heading, int.MaxValue, item);
                if (section == null)
                {
                    // If the section cannot be created, nothing is printed.
                    return;
                }
            }
            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            // Only a stored value of exactly 1 prints as yes; any other value, including the
            // fallback 0, prints as no.
            string generate = ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcLdbFileGenerate", attributeAccess, 0u) == 1 ? PrintingResource.CELL_VALUE_YES_Ldb : PrintingResource.CELL_VALUE_NO_Ldb;
            section.AddProperty(PlatformUtilities.GetRandomTempFilePath(),
                PrintingResource.CELL_LABEL_GenerateLdb_Ldb, generate, null, 2, false, int.MaxValue, item);
            // Reset so the status from the first read does not carry over to the second.
            attributeAccess.Reset();
            string s = ConfigObject.AttributeAccess.GetAnyAttribute<string>("PcLdbFilePath", attributeAccess, string.Empty);
            section.AddProperty(PlatformUtilities.GetRandomTempFilePath(),
                PrintingResource.CELL_LABEL_FilePath_Ldb, s, null, 3, false, int.MaxValue, item);
        }
        #endregion
    }
}
