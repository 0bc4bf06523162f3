/*
 * Checks a folder path entered for the LTT trace file and reports the result through the caller's
 * IErrorInfo, which is reset to no error before any check runs. First, the shared validation
 * helper tests whether the folder plus a file name fits the length limit; the file name is built
 * from the container's device name, one underscore and the configuration name. Next, it checks
 * whether the folder exists and, if it does, whether it is read/write protected. A length failure
 * sets an error and returns false, while the existence and protection checks only set the error
 * state and description and still return true.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.TypeEditors;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt
{
    /// <summary>
    /// Validator class for trace file path.
    /// </summary>
    internal sealed class FolderPathValidator : IPropertyValidateValue
    {
        #region Constants

        /// <summary>
        /// These are the lengths of the separators added when the name and path are assembled: one
        /// underscore between device and configuration name, and one backslash between folder and
        /// file name.
        /// </summary>
        private const int s_UnderscoreCharLength = 1;
        private const int s_ReverseSlashCharLength = 1;

        #endregion


        #region Fields

        /// <summary>
        /// The instance of the folder path validation helper implementation.
        /// </summary>
        private readonly IFolderPathValidationHelper m_FolderPathValidationHelper;

        #region private readonly Ltt property container

        /// <summary>
        /// The Ltt configuration.
        /// </summary>
        private readonly IBaseConfigurationContainer m_LttConfiguration;

        #endregion
        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderPathValidator" /> class.
        /// </summary>
        /// <param name="lttConfiguration">The Ltt configuration.</param>
        internal FolderPathValidator(IBaseConfigurationContainer lttConfiguration)
        {
            #region Initializes members

            // Gets the FolderPathValidationHelper
            m_FolderPathValidationHelper = FolderPathValidationHelper.Instance;
            // The container is read on every validation, so the name lengths follow the current
            // device and configuration names rather than those at construction time.
            m_LttConfiguration = lttConfiguration;

            #endregion
        }

        #endregion


        #region Methods

        #region IPropertyValidateValue Members

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type descriptor context.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns>
        /// Value gets valid or not.
        /// </returns>
        bool IPropertyValidateValue.ValidateValue(object inputValue,
            ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Only the three framework arguments are required here; inputValue is not checked.
            ExceptionHelper.ThrowIfNull(typeContext, "typeContext");
            ExceptionHelper.ThrowIfNull(cultureInfo, "cultureInfo");
            ExceptionHelper.ThrowIfNull(errorInfo, "errorInfo");

            // Resetting first keeps an earlier failing result from lingering when this value
            // passes every check.
            errorInfo.ErrorState = ErrorState.None;
            errorInfo.ErrorDescription = string.Empty;

            // A non-string input becomes null here and is passed to the helper as is.
            var folderPath = inputValue as string;

            // Example: device name PLC_1 (5 characters) and configuration name Trace_1 (7
            // characters) give 5 + 1 + 7 = 13.
            var lttFileNameLength = m_LttConfiguration.DeviceName.Length + s_UnderscoreCharLength
                                                                         + m_LttConfiguration.ConfigurationName.Length;

            if (!m_FolderPathValidationHelper.IsFilePathLengthValid(folderPath, lttFileNameLength))
            {
                // The reported length is folder plus backslash plus file name; a 240-character
                // folder with the 13-character name above gives 240 + 1 + 13 = 254.
                var filePathLength = folderPath.Length + s_ReverseSlashCharLength + lttFileNameLength;
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription =
                    string.Format(Resources.Validation_LttFilePathInvalidLength, filePathLength);
                // Returning here means the disk is only consulted for paths of acceptable length.
                return false;
            }

            // Directory.Exists returns false for a missing folder and also for null, empty,
            // invalid or inaccessible paths.
            if (!Directory.Exists(folderPath))
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription =
                    string.Format(Resources.Validation_LttFolderPathInvalid, folderPath);
            }
            else if (m_FolderPathValidationHelper.IsFolderPathReadWriteProtected(folderPath))
            {
                // Write protection is tested only for folders that exist.
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription =
                    string.Format(Resources.Validation_LttFolderPathWriteProtected, folderPath);
            }


            // This line is reached for valid paths and also after the existence or protection
            // errors above, so callers must read errorInfo.ErrorState to see those cases.
            return true;
        }

        #endregion
        #endregion
    }
}
