using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UserManagement;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.FilePathValidation
{
    /// <summary>
    /// The property view of a generated file (LDB, XDB): whether it is generated, its path and
    /// password, and the browse button; the path's parts and extension are checked here.
    /// </summary>
    internal abstract class ValidationDialogController : PropertyViewControllerBase
    {
        /// <summary>Ids of the controls of the page.</summary>
        protected const string FilePath = "FilePath";

        protected const string FilePassword = "FilePassword";

        protected const string FileGenerate = "FileGenerate";

        protected const string Browse = "Browse";

        /// <summary>The path of the file as last read from or written to the module.</summary>
        protected string m_FilePath;

        /// <summary>Whether the file is generated, as last read from or written to the module.</summary>
        protected bool m_FileGenerateEnabled;

        protected ValidationDialogController(AcfFilePathValidation filePathValidation, string controlPrefix, string dialogId)
            : base(filePathValidation.ValidatedObject, controlPrefix, dialogId)
        {
            FilePathValidation = filePathValidation;
        }

        /// <summary>The ACF whose file the page shows.</summary>
        protected AcfFilePathValidation FilePathValidation { get; }

        /// <summary>The file name (fileName true) or the folder of the path; empty for an empty path.</summary>
        internal string SplitFilePath(string path, bool fileName)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return (fileName ? Path.GetFileName(path) : Path.GetDirectoryName(path)) ?? string.Empty;
        }

        /// <summary>Whether the file name has the extension of the file the page is for.</summary>
        internal bool IsCorrectExtension(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty).TrimStart('.');
            return string.Equals(extension, GetFileExtension.TrimStart('.'), StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>The attribute of the object as a string; empty where it can't be read.</summary>
        protected static string GetStringAttributeValue(IConfigBase configObject, string attributeName)
        {
            return configObject.AttributeAccess.GetAnyAttribute<string>(attributeName, new AttributeAccessCode(), string.Empty);
        }

        /// <summary>The PC stations of the project (devices whose type name starts with "PC").</summary>
        protected IConfigObjectCollection GetPcDevicesOfProject()
        {
            IConfigObject project = NavigationUtilities.GetProject(ConfigObject);
            return ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(
                NavigationUtilities.GetDevices(project.CoreObject).Where(device => ConfigObject.HwcnBasicsFacade.GetConfigObject(device).ConfigObjectType.Name.StartsWith("PC", StringComparison.Ordinal)).ToList(),
                false);
        }

        /// <summary>
        /// Whether another of the objects than this one has the file path in the attribute (paths relative to the
        /// project compared as absolute ones, case-insensitively).
        /// </summary>
        protected bool CheckFilePath(IConfigObjectCollection configObjects, string attributeName, string filePath)
        {
            string projectPath = NcmUtilities.GetProjectPath(ConfigObject);
            string wanted = ToAbsolutePath(filePath, projectPath);
            foreach (IConfigObject configObject in configObjects)
            {
                if (configObject.Equals(ConfigObject))
                {
                    continue;
                }
                string path = GetStringAttributeValue(configObject, attributeName);
                if (!string.IsNullOrEmpty(path) && string.Equals(ToAbsolutePath(path, projectPath), wanted, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static string ToAbsolutePath(string path, string projectPath)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            if (path.StartsWith(".", StringComparison.Ordinal) && !string.IsNullOrEmpty(projectPath))
            {
                path = projectPath + path.Substring(1);
            }
            return Path.IsPathRooted(path) ? Path.GetFullPath(path) : path;
        }

        protected abstract string PvcSectionName { get; }

        protected abstract string PvcNodeText { get; }

        protected abstract string PvcAccName { get; }

        protected abstract string AnchorID { get; }

        protected abstract string AcfName { get; }

        protected abstract string UndoTextFileDontGenerate { get; }

        protected abstract string UndoTextFileGenerate { get; }

        protected abstract string UndoTextFilePathChanged { get; }

        protected abstract string UndoTextFilePasswordChanged { get; }

        protected abstract string GetPathAttribute { get; }

        protected abstract string GetFileExtension { get; }

        protected abstract string GetFileTypeName { get; }

        protected virtual IDictionary<string, object> GetClientCallbacks()
        { return default; }

        protected virtual void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        { }

        internal virtual void OnBrowseButtonClick(object sender, EventArgs args)
        { }

        protected virtual void SetHandlerFileGenerate(PropertyAdapterBase adapter, object value)
        { }

        protected virtual void SetHandlerXdbS7RtmInstalled(PropertyAdapterBase adapter, object value)
        { }

        protected virtual void RefreshPropertyAdapter()
        { }

        public abstract object GetHandlerFilePath(PropertyAdapterBase adapter);

        protected abstract void SetHandlerFilePath(PropertyAdapterBase adapter, object value);

        protected abstract object GetHandlerFileGenerate(PropertyAdapterBase adapter);

        internal abstract bool IsFileNameDuplicate(string filepath, ref string resourceId);

        internal abstract bool ShouldModuleTested(IConfigObject configObject);
    }
}
