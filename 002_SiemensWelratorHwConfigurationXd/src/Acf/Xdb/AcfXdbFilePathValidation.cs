/*
 * Validates and prints the settings that control generation of an .xdb file for a configuration
 * object, building on the shared file path validation base. MethodCheckConsistency runs once per
 * consistency pass for this object, calls CheckConsistency only when PcXdbFileGenerate is nonzero,
 * and forwards the same request to each CP module of the device. CheckConsistency records each
 * problem it finds as a message on PcXdbFileGenerate or PcXdbFilePath and marks the object as
 * failed, mostly without stopping at the first one. The create, copy and exchange hooks assign the
 * file path, and PrintMain writes three rows into a shared print section.
 */
using System;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.FilePathValidation;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Xdb
{
    [Acf("AcfXdbFilePathValidation", 11, 0, 0, 0)]
    internal class AcfXdbFilePathValidation : AcfFilePathValidation
    {
        /// <summary>
        /// Expected file extension, also passed as a message argument when IsCorrectExtension
        /// rejects the file name.
        /// </summary>
        private const string s_Extension = ".xdb";

        /// <summary>
        /// Name of the print section; PrintMain looks it up first, so several objects printed
        /// together share one section.
        /// </summary>
        private const string c_PcXdbPrintingSection = "PcXdbPrintingSection";

        private const string c_ExchangeUnloadId = "Msg_Warning_Xdb_Unloaded";

        /// <summary>
        /// The exchange handling of the base class uses this component itself, together with
        /// c_ExchangeUnloadId as its message id.
        /// </summary>
        protected override IAcf GetExchangeAcf
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Read as bool here, while MethodCheckConsistency and PrintMain read the same attribute as
        /// uint.
        /// </summary>
        protected override bool ShouldFileGenerate
        {
            get
            {
                AttributeAccessCode code = new AttributeAccessCode();
                return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PcXdbFileGenerate", code, false);
            }
        }

        protected override string GetExchangeFeatureLossID
        {
            get
            {
                return c_ExchangeUnloadId;
            }
        }

        public AcfXdbFilePathValidation(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Further controller instances are created on demand in CheckConsistency and OnCopyMain
        /// for their path helpers.
        /// </summary>
        protected override PropertyViewControllerBase CreateDialogController()
        {
            return new XdbValidationDialogController(this);
        }

        protected override string DefaultFeedbackServiceId => "XdbFeedbackServiceId";

        protected override void MethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }
            // Runs only while ReturnValue is not already true; an empty AttributeName leaves
            // ReturnValue as it was, and a name with no goto information sets it to false.
            if (methodData.ReturnValue == null || !(bool)methodData.ReturnValue)
            {
                string attributeName = methodData.Arguments["AttributeName"].ToString();
                if (attributeName.Length != 0)
                {
                    string treeNodeId;
                    string controlId;
                    // On a match the control and tree node ids are written back into the arguments
                    // for the caller to navigate to.
                    if (XdbValidationDialogController.FindGotoInformation(attributeName, out treeNodeId, out controlId))
                    {
                        methodData.Arguments["ControlId"] = controlId;
                        methodData.Arguments["TreeNodeId"] = treeNodeId;
                        methodData.ReturnValue = true;
                        return;
                    }
                    methodData.ReturnValue = false;
                }
            }
        }

        protected override void MethodCheckConsistency(IMethodData methodData)
        {
            ICheckConsistencyMethodData checkConsistencyMethodData = (ICheckConsistencyMethodData)methodData;
            // CacheData marks objects already checked in this pass; forwarding the call to other
            // modules below can reach this object again, and this guard then returns at once
            // instead of checking twice.
            if (checkConsistencyMethodData.CacheData.Contains(this))
            {
                return;
            }
            checkConsistencyMethodData.CacheData[this] = 1;
            AttributeAccessCode code = new AttributeAccessCode();
            // Any nonzero value counts as enabled; a missing attribute reads as 0 and skips only
            // this object's own checks, not the forwarding below.
            if (Convert.ToBoolean(((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PcXdbFileGenerate", code, 0u)))
            {
                CheckConsistency(checkConsistencyMethodData);
            }
            foreach (IConfigBase item in NavigationUtilities.GetModulesOfDevice(ConfigObject))
            {
                // Only modules whose DeviceItemType has Cp set receive the same method data, so
                // their messages and return codes land in the same result.
                if (DeviceItemType.Get((IConfigObject)item).Cp)
                {
                    ((IConfigObject)item).BaseActions.CallMethod(methodData);
                }
            }
        }

        private bool IsEncryptedXdbRequired()
        {
            // A version of 3 or more requires the encrypted format; for example, version 2 skips
            // both the protection and the password checks.
            return XdbManager.CheckVersion((IConfigObject)ConfigObject) >= 3;
        }

        private bool IsProjectProtected()
        {
            // A missing service counts as not protected.
            IProjectProtectionService service = GeneralUtilities.GetWorkingContext(((IConfigObject)ConfigObject).ConfigObject).DlcResolver.Get<IProjectProtectionService>();
            return service != null && service.IsProjectProtected;
        }

        protected override void CheckConsistency(ICheckConsistencyMethodData methodData)
        {
            base.CheckConsistency(methodData);
            XdbValidationDialogController xdbValidationDialogController = new XdbValidationDialogController(this);
            AttributeAccessCode code = new AttributeAccessCode();
            string filePath = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<string>("PcXdbFilePath", code, string.Empty);
            // The password is only checked once project protection is confirmed; both failures are
            // reported on PcXdbFileGenerate.
            if (IsEncryptedXdbRequired())
            {
                if (!IsProjectProtected())
                {
                    SetCheckConsistencyMessage(methodData, "CC_NO_SECURE_XDB_WITHOUT_PROJECT_PROTECTION", "PcXdbFileGenerate");
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
                }
                else if (string.IsNullOrEmpty(SecUtilities.SecureStringToString(XdbManagerEncrypted.GetXdbFilePassword(((IMethodData)methodData).ConfigObject))))
                {
                    SetCheckConsistencyMessage(methodData, "CC_NO_SECURE_XDB_WITHOUT_PASSWORD", "PcXdbFileGenerate");
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
                }
            }
            // The path checks below are skipped when the dialog controller says this module should
            // not be tested; the encryption checks above still apply.
            if (!xdbValidationDialogController.ShouldModuleTested(ConfigObject))
            {
                return;
            }
            // The second argument selects the folder (false) or the file name (true); the two
            // parts are joined by plain concatenation with no separator added.
            string folder = xdbValidationDialogController.SplitFilePath(filePath, false);
            string fileName = xdbValidationDialogController.SplitFilePath(filePath, true);
            string fullPath = folder + fileName;
            // An empty folder is reported but does not end the checks, so the name, folder and
            // duplicate tests still run and may add messages.
            if (string.IsNullOrEmpty(folder))
            {
                SetCheckConsistencyMessage(methodData, "CC_PATH_EMPTY", "PcXdbFilePath");
                methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
            }
            bool isFileNameValid = true;
            if (!NcmUtilities.IsValidFileName(fileName))
            {
                isFileNameValid = false;
                SetCheckConsistencyMessage(methodData, "CC_INVALID_FILENAME", "PcXdbFilePath");
                methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
            }
            bool isFolderValid = true;
            if (!NcmUtilities.isValidFilePath(folder))
            {
                isFolderValid = false;
                SetCheckConsistencyMessage(methodData, "CC_INVALID_FILEPATH", "PcXdbFilePath");
                methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
            }
            // Duplicates are reported even when the name or folder is invalid, because this test
            // comes before the early return below.
            if (xdbValidationDialogController.IsFilePathDuplicate(NcmUtilities.GetAbsolutePath(fullPath)))
            {
                SetCheckConsistencyMessage(methodData, "CC_XDB_ALREADY_EXISTS", "PcXdbFilePath", true, null);
                methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
            }
            // The access, read-only, extension and write tests need a usable name and folder, so
            // an invalid part stops here after its messages were recorded.
            if (!isFileNameValid || !isFolderValid)
            {
                return;
            }
            // Each folder access outcome maps to its own message; outcomes not listed in the
            // switch add nothing, and the file-level checks still run.
            FolderAccess folderAccess = CanWriteToFilePath(folder, fullPath);
            switch (folderAccess.Access)
            {
                case AcfFilePathValidation.FolderAccessEnum.FOLDERREADONLY:
                    SetCheckConsistencyMessage(methodData, "CC_FOLDER_READONLY", "PcXdbFilePath", false, new string[]
                    {
                        XdbData.Xdb,
                        folder
                    });
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
                    break;
                case AcfFilePathValidation.FolderAccessEnum.VOLUMEDONTEXIST:
                    // The argument is the root of the folder; for a folder of C:\out\ it is C:\.
                    SetCheckConsistencyMessage(methodData, "CC_LOGICALDRIVE_DONT_EXIST", "PcXdbFilePath", false, new string[]
                    {
                        XdbData.Xdb,
                        Path.GetPathRoot(folder)
                    });
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
                    break;
                case AcfFilePathValidation.FolderAccessEnum.HOSTUNAVIALABLE:
                    SetCheckConsistencyMessage(methodData, "CC_HOST_UNAVIALABLE", "PcXdbFilePath", false, new string[]
                    {
                        XdbData.Xdb,
                        folderAccess.Info
                    });
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
                    break;
                case AcfFilePathValidation.FolderAccessEnum.DRIVENOTREADY:
                    SetCheckConsistencyMessage(methodData, "CC_DRIVE_NOT_READY", "PcXdbFilePath", false, new string[]
                    {
                        XdbData.Xdb,
                        folderAccess.Info
                    });
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
                    break;
                case AcfFilePathValidation.FolderAccessEnum.HOSTANALYSISFAILED:
                    SetCheckConsistencyMessage(methodData, "CC_HOST_ANALYSIS_FAILED", "PcXdbFilePath");
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
                    break;
                case AcfFilePathValidation.FolderAccessEnum.ACCESSTOPATHDENIED:
                    SetCheckConsistencyMessage(methodData, "CC_ACCESS_TO_PATH_DENIED", "PcXdbFilePath", false, new string[]
                    {
                        XdbData.Xdb,
                        fullPath
                    });
                    methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
                    break;
            }
            // The file-level checks run after the folder outcome whichever case matched, so one
            // path can collect several messages.
            if (IsFileReadOnly(fullPath))
            {
                SetCheckConsistencyMessage(methodData, "CC_FILE_READONLY", "PcXdbFilePath", false, new string[]
                {
                    XdbData.Xdb,
                    fullPath
                });
                methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
            }
            if (!xdbValidationDialogController.IsCorrectExtension(fileName))
            {
                SetCheckConsistencyMessage(methodData, "CC_INCORRECT_FILEEXTENSION", "PcXdbFilePath", false, new string[]
                {
                    XdbData.Xdb,
                    AcfXdbFilePathValidation.s_Extension
                });
                methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
            }
            if (!CanWriteToFile(fullPath))
            {
                SetCheckConsistencyMessage(methodData, "CC_CANTWRITEFILE", "PcXdbFilePath", false, new string[]
                {
                    XdbData.Xdb
                });
                methodData.SetReturnCode(ConfigObject, ActionReturnCode.Failure);
            }
        }

        protected override void OnCreateMain(int stepNo, IActionData data)
        {
            // A newly created object gets a path assigned by the base class from the "xdb"
            // argument.
            SetFilePath("xdb", (IConfigObject)data.CurrentObject);
        }

        protected override void OnCopyMain(int stepNo, IActionData data)
        {
            IPasteActionData pasteActionData = data as IPasteActionData;
            // Only objects in the Source role of the paste are handled; others keep their copied
            // settings.
            if ((pasteActionData.GetRoles(pasteActionData.CurrentObject) & ActionObjectRoles.Source) != ActionObjectRoles.None)
            {
                IConfigObject configObject = pasteActionData.GetSource(data.CurrentObject);
                // A missing source, or one from a temporary context, always gets a new path;
                // otherwise the copied path is kept unless it is a duplicate.
                if (configObject != null && configObject.ConfigObject.CoreObject.Context.EnvironmentType != EnvironmentType.TemporaryContext)
                {
                    XdbValidationDialogController xdbValidationDialogController = new XdbValidationDialogController(this);
                    string path = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<string>("PcXdbFilePath", new AttributeAccessCode(), string.Empty);
                    // The stored path is converted to absolute form before the duplicate test.
                    path = ConvertToAbsolutePath(path);
                    if (!xdbValidationDialogController.IsFilePathDuplicate(path))
                    {
                        return;
                    }
                }
                SetFilePath("xdb", (IConfigObject)data.CurrentObject, true);
            }
        }

        protected override void OnExchangeMain(int stepNo, IActionData data)
        {
            SetFilePath("xdb", (IConfigObject)data.CurrentObject, false);
        }

        protected override void PrintMain(int step, IActionData data)
        {
            IPrintActionData printData = data as IPrintActionData;
            // The section is created on first use with the HEADING_Xdb heading; if creation also
            // fails, nothing is printed.
            IPrintingSection section = printData.PrintingData.GetSection(c_PcXdbPrintingSection);
            IActionDataPrintItem itemToPrint = printData.FirstItem as IActionDataPrintItem;
            if (section == null)
            {
                section = printData.PrintingData.AddSection(c_PcXdbPrintingSection, PrintingResource.HEADING_Xdb, 100, PrintingSectionStyle.Header, int.MaxValue, itemToPrint);
                if (section == null)
                {
                    return;
                }
            }

            AttributeAccessCode code = new AttributeAccessCode();
            // IsS7RtmInstalled defaults to true, so a missing attribute prints as yes.
            string value = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("IsS7RtmInstalled", code, true) ? PrintingResource.CELL_VALUE_YES_Xdb : PrintingResource.CELL_VALUE_NO_Xdb;
            section.AddProperty(Siemens.Automation.Utilities.PlatformUtilities.GetRandomTempFilePath(), PrintingResource.CELL_LABEL_S7Rtm_Xdb, value, null, 1, false, int.MaxValue, itemToPrint);
            code.Reset();

            // Only exactly 1 prints as yes; code.Reset clears the access status before each
            // further read.
            uint generateXdb = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PcXdbFileGenerate", code, 0u);
            string value2 = (generateXdb == 1) ? PrintingResource.CELL_VALUE_YES_Xdb : PrintingResource.CELL_VALUE_NO_Xdb;
            section.AddProperty(Siemens.Automation.Utilities.PlatformUtilities.GetRandomTempFilePath(), PrintingResource.CELL_LABEL_GenerateXdb_Xdb, value2, null, 2, false, int.MaxValue, itemToPrint);
            code.Reset();

            // The path is printed as stored, without conversion to absolute form.
            string filePath = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<string>("PcXdbFilePath", code, string.Empty);
            section.AddProperty(Siemens.Automation.Utilities.PlatformUtilities.GetRandomTempFilePath(), PrintingResource.CELL_LABEL_FilePath_Xdb, filePath, null, 3, false, int.MaxValue, itemToPrint);
        }
    }
}
