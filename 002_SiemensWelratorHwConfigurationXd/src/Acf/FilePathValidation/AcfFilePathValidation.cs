using System.IO;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Data;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.FilePathValidation
{
    /// <summary>
    /// The ACF of a generated file (LDB, XDB): whether it is generated, its path and password, and
    /// the checks of the path (folder, drive, host, access, read-only file).
    /// </summary>
    internal abstract class AcfFilePathValidation : AcfBase
    {
        /// <summary>Why a file cannot be written to a folder.</summary>
        internal enum FolderAccessEnum
        {
            OK,
            FOLDERREADONLY,
            VOLUMEDONTEXIST,
            HOSTUNAVIALABLE,
            DRIVENOTREADY,
            HOSTANALYSISFAILED,
            ACCESSTOPATHDENIED
        }

        /// <summary>Whether a file can be written to a folder and, if not, the drive or host concerned.</summary>
        internal class FolderAccess
        {
            internal FolderAccess(FolderAccessEnum access, string info)
            {
                Access = access;
                Info = info;
            }

            internal FolderAccessEnum Access { get; }

            internal string Info { get; }
        }

        protected AcfFilePathValidation(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>The module whose file this ACF validates (for its dialog controller).</summary>
        internal IConfigObject ValidatedObject => ConfigObject;

        /// <summary>
        /// Logs a consistency message of the module (feedback service of the ACF) for the property,
        /// with its arguments.
        /// </summary>
        protected void SetCheckConsistencyMessage(ICheckConsistencyMethodData methodData, string messageId, string propertyName, bool showDetails = false, string[] arguments = null)
        {
            methodData.Log(ConfigObject, DefaultFeedbackServiceId, messageId, new Siemens.Automation.CommonServices.MessageCellParameters(null, propertyName, showDetails, arguments ?? new string[0]), null);
        }

        /// <summary>Whether the file can be written into the folder (its drive or host is there, ready, and writable).</summary>
        protected FolderAccess CanWriteToFilePath(string directory, string fullFileName)
        {
            try
            {
                string root = Path.GetPathRoot(directory) ?? string.Empty;
                if (root.StartsWith(@"\\", StringComparison.Ordinal))
                {
                    string host = root.TrimStart('\\').Split('\\')[0];
                    if (!Directory.Exists(root))
                    {
                        return new FolderAccess(FolderAccessEnum.HOSTUNAVIALABLE, host);
                    }
                }
                else if (root.Length > 0)
                {
                    DriveInfo drive = new DriveInfo(root);
                    if (!drive.IsReady)
                    {
                        return new FolderAccess(Directory.Exists(root) ? FolderAccessEnum.DRIVENOTREADY : FolderAccessEnum.VOLUMEDONTEXIST, root);
                    }
                }
                if (Directory.Exists(directory) && (new DirectoryInfo(directory).Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    return new FolderAccess(FolderAccessEnum.FOLDERREADONLY, directory);
                }
                return new FolderAccess(FolderAccessEnum.OK, directory);
            }
            catch (UnauthorizedAccessException)
            {
                return new FolderAccess(FolderAccessEnum.ACCESSTOPATHDENIED, fullFileName);
            }
            catch (ArgumentException)
            {
                return new FolderAccess(FolderAccessEnum.HOSTANALYSISFAILED, directory);
            }
            catch (IOException)
            {
                return new FolderAccess(FolderAccessEnum.HOSTANALYSISFAILED, directory);
            }
        }

        /// <summary>Whether the file exists and is read-only.</summary>
        protected static bool IsFileReadOnly(string fullFileName)
        {
            return File.Exists(fullFileName) && (File.GetAttributes(fullFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }

        /// <summary>Whether the file can be opened for writing (an existing file is left as it is).</summary>
        protected static bool CanWriteToFile(string fullFileName)
        {
            if (!File.Exists(fullFileName))
            {
                return !IsFileReadOnly(fullFileName);
            }
            try
            {
                using (new FileStream(fullFileName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>The path as an absolute path (a relative one taken from the current directory).</summary>
        protected static string ConvertToAbsolutePath(string path)
        {
            return string.IsNullOrEmpty(path) || Path.IsPathRooted(path) ? path : Path.GetFullPath(path);
        }
        /// <summary>
        /// Gives the object the default path of its file (".\XDB\name.xdb", relative to the project) in its attribute
        /// "Pc<Extension>FilePath"; where <paramref name="replaceExisting"/> is false, a path the object has is kept.
        /// </summary>
        protected static void SetFilePath(string extension, IConfigObject configObject, bool replaceExisting = true)
        {
            string extensionName = extension.TrimStart('.');
            string attributeName = "Pc" + char.ToUpperInvariant(extensionName[0]) + extensionName.Substring(1).ToLowerInvariant() + "FilePath";
            if (!replaceExisting && !string.IsNullOrEmpty(configObject.AttributeAccess.GetAnyAttribute<string>(attributeName, new AttributeAccessCode(), string.Empty)))
            {
                return;
            }
            string path = ".\\" + extensionName.ToUpperInvariant() + "\\" + AttributeUtilities.GetName(configObject) + "." + extensionName.ToLowerInvariant();
            configObject.AttributeAccess.SetAnyAttribute<string>(attributeName, path);
        }

        protected abstract IAcf GetExchangeAcf { get; }

        protected abstract bool ShouldFileGenerate { get; }

        protected abstract string GetExchangeFeatureLossID { get; }

        protected abstract PropertyViewControllerBase CreateDialogController();

        protected abstract string DefaultFeedbackServiceId { get; }

        protected abstract void MethodGetPropertyViewControlId(IMethodData methodData);

        protected abstract void MethodCheckConsistency(IMethodData methodData);

        protected virtual void CheckConsistency(ICheckConsistencyMethodData methodData)
        { }

        protected abstract void OnCreateMain(int stepNo, IActionData data);

        protected abstract void OnCopyMain(int stepNo, IActionData data);

        protected abstract void OnExchangeMain(int stepNo, IActionData data);

        protected abstract void PrintMain(int step, IActionData data);
    }
}
