/*
 * Holds message identifier strings and static helpers that check file paths, create folders, read
 * the current project path and test whether a host answers a ping. GetAbsolutePath splits a path
 * at its last backslash and checks the file name with IsValidFileName and the folder part with
 * isValidFilePath before resolving it, so any rejected path gives an empty string.
 * IsUncHostAccessible turns a path into an absolute URI and hands its host to PingHost. Known
 * failures come back as false or empty, and the helpers share no state beyond constants.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Security;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    public static class NcmUtilities
    {
        #region Members
        /// <summary>
        /// The string values are the identifiers themselves, so the text must keep its exact
        /// spelling even where it differs from the constant's name.
        /// </summary>
        public const string XdbGenerationSucess = "CC_XDB_GENERATE_SUCESS";
        public const string LdbGenerationSucess = "CC_LDB_GENERATE_SUCESS";
        public const string FilenameReadoly = "CC_FILENAME_READONLY";
        public const string PathNotFound = "CC_PATH_NOT_FOUND";
        public const string PathNoAccess = "CC_PATH_NO_ACCESS";
        public const string ModulesNotAdded = "CC_XDB_NO_MODULES";
        public const string SdbsNotGenerated = "CC_XDB_NO_SDBS";
        public const string BothPasswordsToBeSame = "CC_BOTH_PASSWORDS_TO_BE_SAME";
        public const string XdbFeedbackServiceId = "XdbFeedbackServiceId";
        public const string WrongEuLoValue = "CC_EULO_VALUE_OUT_OF_RANGE";
        public const string WrongEuHiValue = "CC_EUHI_VALUE_OUT_OF_RANGE";
        public const string UseOfInvalidDatablocks = "CC_USE_OF_INVALD_DATABLOCKS";
        public const string NoSuitableConForOPC = "CC_NO_SUITABLE_CON_FOR_OPC";
        public const string FileUsedByAnotherProcess = "CC_CANTWRITEFILE";
        public const string InvalidTagName = "CC_WARNING_INVALIDTAGNAME";
        public const string InvalidArrayLimits = "CC_WARNING_INVALIDARRAYLIMITS";
        public const string InvalidTagNameError = "CC_ERROR_INVALIDTAGNAME";
        public const string InvalidWriteAccessBoolArray = "CC_WARNING_INVALID_WRITE_ACCESS";
        public const string MaximumSymbolsReached = "CC_MAXIMUM_SYMBOLS_REACHED";
        public const string MaximumSymbolsSizeReached = "CC_MAXIMUM_SYMBOLS_SIZE_REACHED";
        public const string OpcUaServerAndClientDeactivated = "CC_OPCUA_CLIENT_AND_SERVER_DEACTIVATED";
        /// <summary>
        /// A fully qualified type name kept as plain text.
        /// </summary>
        public const string SystemDataBlockFactory = "Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemDataBlockFactory";
        public const string OpcDbNeedSoftwareCompile = "OPCUA_Db_Need_Software_Compile";
        public const string HsystemNoYconnUsed_Cc = "CC_WARNING_H_SYSTEM_NO_Y_CONN_USED";
        public const string MaxHAS7_Exceeded_Cc = "CC_ERROR_MAX_COUNT_HA_S7_EXCEEDED";
        public const string MaxHAS7Opt_Exceeded_Cc = "CC_ERROR_MAX_COUNT_HA_S7_OPT_EXCEEDED";
        public const string NoCpuCertificateForSecureOmsConnectionAvailable = "CC_ERROR_NO_SECURE_OMS_CERTIFICATE";
        public const string NoCpuCertificateForSecureOmsConnectionAvailableButRequested = "CC_ERROR_NO_SECURE_OMS_CERTIFICATE_BUT_REQUESTED";

        /// <summary>
        /// The Siemens.Automation.CommonServices.ProjectManager id.
        /// </summary>
        private const string s_ProjectManagerDlcId = "Siemens.Automation.CommonServices.ProjectManager";
        #endregion Members

        #region Methods

        /// <summary>
        /// Tests whether a certain string is a relative file path.
        /// </summary>
        /// <param name="path">Folder string</param>
        /// <returns> Bool true if the path is a relative path else false.</returns>
        public static bool IsRelativPath(this string path)
        {
            // Null or empty gives false before StartsWith is reached, so a null path never throws
            // here.
            if (path == null || path == string.Empty)
            {
                return false;
            }

            // Only the first character is tested, so "..\out" and ".\a.xdb" count as relative, and
            // so does a name like ".hidden"; "C:\out" does not.
            return path.StartsWith(".");
        }

        /// <summary>
        /// Validates the charecters in the path
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns>True if the path does not contain any illegal characters otherwise false</returns>
        internal static bool isValidFilePath(string path)
        {
            // The path must start with a drive letter and colon or with a backslash, followed by a
            // lone backslash or by segments that each begin with a backslash and a non-backslash
            // character. "C:\dir\" matches because the later character class does not exclude
            // backslashes, and "\\server\share\" matches too, but a relative "dir\" does not. A
            // null path makes IsMatch throw.
            Regex isValidRegex = new Regex(@"^(([a-zA-Z]\:)|(\\))(\\{1}|((\\{1})[^\\]([^/:*?<>""|]*))+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            bool IsCheckRequired = isValidRegex.IsMatch(path);
            // A path the pattern accepts is still rejected if it holds any character from
            // Path.GetInvalidPathChars.
            if (IsCheckRequired && (path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) != -1))
            {
                 IsCheckRequired = false;
            }
            return IsCheckRequired;
        }

        /// <summary>
        /// returns absolute path
        /// </summary>
        /// <param name="path">file path</param>
        /// <returns>returns abs file path of path</returns>
        internal static string GetAbsolutePath(string path)
        {
            string fullFilePath = string.Empty;

            if (String.IsNullOrEmpty(path) == false)
            {
                //Get only the file name from path
                string fileName = path.Substring(path.LastIndexOf("\\") +1);
                if ((NcmUtilities.IsValidFileName(fileName)) && (isValidFilePath(path.Substring(0,(path.Length-fileName.Length)))))
                {
                    // Nothing here catches exceptions from GetFullPath, so they reach the caller.
                    fullFilePath = System.IO.Path.GetFullPath(path);
                }
            }
            return fullFilePath;
        }

        /// <summary>
        /// Pings.
        /// </summary>
        /// <param name="filepath">File path.</param>
        /// <returns>Ping Results.</returns>
        internal static bool IsUncHostAccessible(string filepath)
        {
            bool isAccessible = false;
            if (String.IsNullOrEmpty(filepath))
            {
                return isAccessible;
            }
            try
            {
                Uri uri;
                // A UNC path such as "\\server\share\f" becomes a file URI whose Host is "server".
                // A local "C:\x" gives an empty Host, which PingHost answers with false, and a
                // relative path is skipped.
                if (Uri.TryCreate(filepath, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri)
                {
                    // The call blocks until a reply arrives or the ping times out.
                    isAccessible = PingHost(uri.Host);
                }
            }
            catch (System.Security.SecurityException)
            {
                isAccessible = false;
            }
            catch (System.IO.PathTooLongException)
            {
                isAccessible = false;
            }
            catch (System.UriFormatException)
            {
                isAccessible = false;
            }
            return isAccessible;
        }

        /// <summary>
        /// Is Valid File Name.
        /// </summary>
        /// <param name="name">Filter name.</param>
        /// <returns>Valid file name.</returns>
        internal static bool IsValidFileName(string name)
        {
            bool isValid = true;

            if (string.IsNullOrEmpty(name))
            {
                isValid = false;
            }

            // The isValid test short-circuits, so a null name never reaches IndexOfAny.
            if(isValid && (name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) != -1))
            {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Create Path.
        /// </summary>
        /// <param name="filePath">File Path.</param>
        /// <returns>Create path.</returns>
        internal static bool CreatePathIfDontExist(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                // An empty argument throws, while every I/O failure below is reported as false.
                throw new ArgumentNullException("filePath");
            }
            try
            {
                string fileName = System.IO.Path.GetFileName(filePath);
                // For "C:\out\a.xdb" (12 characters, name 5), 12-5-1 = 6 keeps "C:\out" and drops
                // the name and its separator. A path ending in a separator has an empty name and
                // is used whole. A bare "a.xdb" gives -1, so it is left whole and treated as the
                // folder to create.
                if (String.IsNullOrEmpty(fileName) == false && filePath.Length - fileName.Length - 1 > 0)
                {
                    filePath = filePath.Substring(0, filePath.Length - fileName.Length - 1);
                }
                if (!System.IO.Directory.Exists(filePath))
                {
                    // CreateDirectory also creates any missing parent folders.
                    System.IO.Directory.CreateDirectory(filePath);
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (System.IO.PathTooLongException)
            {
                return false;
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the project path for the hwcn items
        /// </summary>
        /// <param name="hwcnDeviceItem">HwcnDeviceItem</param>
        /// <returns>Project path</returns>
        internal static string GetProjectPath(IConfigBase hwcnDeviceItem)
        {
            string currentProject = string.Empty;

            // hwcnDeviceItem and its ConfigObject are dereferenced without checks. If the facade
            // is not an IDlc, the result stays empty.
            IDlc idlc = hwcnDeviceItem.ConfigObject.HwcnBasicsFacade as IDlc;
            if (idlc != null)
            {
                // The direct cast throws if the loaded object is not an IProjectManager, but a
                // null result passes the cast and is handled below.
                IProjectManager pm = (IProjectManager)idlc.WorkingContext.DlcManager.Load(s_ProjectManagerDlcId);
                if (pm != null)
                {
                    currentProject = pm.CurrentProjectPath;
                }
            }
            return currentProject;
        }

        /// <summary>
        /// Pings the specified host
        /// </summary>
        /// <param name="host">name of host</param>
        /// <returns>true- if host found</returns>
        internal static bool PingHost(string host)
        {
            bool isFound = false;

            if (String.IsNullOrEmpty(host))
            {
                return isFound;
            }

            Ping p = null;
            try
            {
                p = new Ping();
                // Send runs synchronously.
                PingReply reply = p.Send(host);
                if(reply!= null)
                {
                    // Only Success counts as found; a timeout or an unreachable status gives
                    // false.
                    isFound = (reply.Status == IPStatus.Success);
                }
            }
            catch (NotSupportedException)
            {
                isFound = false;
            }
            catch (PingException)
            {
                isFound = false;
            }
            catch (System.Net.Sockets.SocketException)
            {
                isFound = false;
            }
            catch (ObjectDisposedException)
            {
                isFound = false;
            }
            catch (InvalidOperationException)
            {
                isFound = false;
            }
            finally
            {
                // The finally block disposes the Ping whether Send succeeded or threw.
                if (p != null)
                {
                    p.Dispose();
                }
            }

            return isFound;

        } // PingHost()

        #endregion Methods
    }
}
