/*
 * Checks whether a folder can hold trace result files, and converts paths to and from the \\?\
 * long path form. A folder is valid when its path fits the length limit, the folder exists, and a
 * probe file can be created there whose access rules do not deny the current user read access. The
 * Windows identity and principal are captured once in the constructor and used by every rule
 * check.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Claims;
using System.Security.Principal;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class FolderPathValidationHelper : IFolderPathValidationHelper
    {
        private const int s_MaxFilePathLength = 259; // See field fully qualified name definition from MSDN https://msdn.microsoft.com/en-us/library/windows/desktop/aa365247(v=vs.85).aspx#Maximum_Path_Length_Limitation
        private const int s_ReverseSlashCharLength = 1; // Back-slash '\'
        /// <summary>
        /// Only the length of this string is used (29 characters), as the space reserved after the
        /// prefix for the suffix of each file name.
        /// </summary>
        private const string s_FileNamePostFixPattern = "_yyyyMMdd_HHmmss_fff_nnnn.csv";
        private const string s_LongPathPrefix = @"\\?\";
        private const string s_UncLongPathPrefix = @"\\?\UNC\";
        private static IFolderPathValidationHelper s_Instance;


        public static IFolderPathValidationHelper Instance => s_Instance ?? (s_Instance = new FolderPathValidationHelper());

        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private WindowsIdentity CurrentUser { get; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private WindowsPrincipal WindowsPrincipal { get; }

        private FolderPathValidationHelper()
        {
            CurrentUser = GetCurrentWindowsIdentity();
            WindowsPrincipal = new WindowsPrincipal(CurrentUser);
        }

        public bool IsValid(string folderPath)
        {
            // The cheap length check runs first, and the disk test runs only for an existing
            // folder; a null path stops at the length check and returns false.
            return HasValidStringLength(folderPath) && Directory.Exists(folderPath) && !IsFolderPathReadWriteProtected(folderPath);
        }

        public bool HasValidStringLength(string folderPath)
        {
            return folderPath != null && IsValidStringLength(folderPath.Length);
        }

        public bool IsFolderPathReadWriteProtected(string folderPath)
        {
            try
            {
                var randomFilePath = Path.Combine(folderPath, Path.GetRandomFileName());
                // DeleteOnClose removes the probe file when the stream is disposed, so the access
                // rule check runs while the file still exists and no file is left behind. Any IO,
                // access or invalid operation error counts as protected.
                using (var stream = File.Create(randomFilePath, 1, FileOptions.DeleteOnClose))
                {
                    return IsReadPermissionDenied(randomFilePath);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException)
            {
                return true;
            }
        }

        public bool IsValid(string folderPath, int fileNamePrefixLength)
        {
            return IsFilePathLengthValid(folderPath, fileNamePrefixLength) && IsValid(folderPath);
        }

        public bool IsFilePathLengthValid(string folderPath, int fileNamePrefixLength)
        {
            // Example: a 200-character folder with a 20-character prefix gives 200 + 1 + 20 + 29 =
            // 250, which is within 259; a 30-character prefix gives 260 and fails.
            var currentPathLength = folderPath.Length + s_ReverseSlashCharLength + fileNamePrefixLength + s_FileNamePostFixPattern.Length;

            return IsValidStringLength(currentPathLength);
        }

        public string GetLongPath(string shortPath)
        {
            // GetFullPath first makes a relative path absolute, because the Uri constructor in
            // AddLongPathPrefix needs an absolute path.
            string fullPath = Path.GetFullPath(shortPath);
            return AddLongPathPrefix(fullPath);
        }

        public string AddLongPathPrefix(string path)
        {
            if (path.StartsWith(s_LongPathPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }

            bool isUnc = new Uri(path).IsUnc;

            // A local path such as C:\Data becomes \\?\C:\Data; a UNC path such as \\host\share
            // loses its two leading backslashes and becomes \\?\UNC\host\share.
            return !isUnc ? s_LongPathPrefix + path : s_UncLongPathPrefix + path.Remove(0, 2);
        }

        public string RemoveLongPathPrefix(string path)
        {
            if (path.StartsWith(s_LongPathPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return path.StartsWith(s_UncLongPathPrefix, StringComparison.OrdinalIgnoreCase) ? @"\\" + path.Substring(s_UncLongPathPrefix.Length) : path.Substring(s_LongPathPrefix.Length);
            }

            return path;
        }

        private bool IsValidStringLength(int length)
        {
            return length <= s_MaxFilePathLength;
        }

        private bool IsReadPermissionDenied(string filePath)
        {
            var hasFiledRule = false;
            var hasInheritedDeniedRule = false;
            var hasInheritedAllowedRule = false;
            var hasModifiedAllowedRule = false;

            var fileAccessControl = File.GetAccessControl(filePath);
            // Both explicit and inherited rules are read, with identities given as SIDs so they
            // can be compared with the user's SID, groups and claims.
            var accessRules = fileAccessControl.GetAccessRules(true, true, typeof(SecurityIdentifier));

            foreach (FileSystemAccessRule ruleAccessRules in accessRules)
            {
                // A rule counts only if it grants every bit of Read; a rule with just some of
                // those bits is ignored.
                var isReadAccessRight = (ruleAccessRules.FileSystemRights & FileSystemRights.Read) == FileSystemRights.Read;
                if (isReadAccessRight && IsRuleRelevantToCurrentUser(ruleAccessRules.IdentityReference as SecurityIdentifier))
                {
                    if (ruleAccessRules.AccessControlType.Equals(AccessControlType.Deny))
                    {
                        if (ruleAccessRules.IsInherited)
                        {
                            hasInheritedDeniedRule = true;
                        }
                        else
                        {
                            // An explicit deny overrides every other rule, so the loop stops at
                            // once.
                            hasFiledRule = true;
                            break;
                        }
                    }
                    else if (ruleAccessRules.AccessControlType.Equals(AccessControlType.Allow))
                    {
                        if (ruleAccessRules.IsInherited)
                        {
                            hasInheritedAllowedRule = true;
                        }
                        else
                        {
                            hasModifiedAllowedRule = true;
                        }
                    }
                }
            }

            // Precedence is explicit deny, then explicit allow, then inherited deny, then
            // inherited allow; when no relevant rule exists the result is true, so read access
            // counts as denied.
            if (hasFiledRule)
            {
                return true;
            }

            if (hasModifiedAllowedRule)
            {
                return false;
            }

            if (hasInheritedDeniedRule)
            {
                return true;
            }

            return !hasInheritedAllowedRule;
        }

        private bool IsRuleRelevantToCurrentUser(SecurityIdentifier securityIdentifier)
        {
            // A rule applies when its SID is the user's own, belongs to a group the principal is
            // in, or equals the value of any of the principal's claims.
            return CurrentUser.User != null &&
                   WindowsPrincipal != null &&
                   securityIdentifier != null &&
                 (CurrentUser.User.Equals(securityIdentifier) ||
                 // ReSharper disable once PossibleUnintendedReferenceComparison
                 WindowsPrincipal.IsInRole(securityIdentifier) ||
                 WindowsPrincipal.UserClaims.Any(
                   (Claim claim) => claim.Value.Equals(securityIdentifier.Value)));
        }

        private WindowsIdentity GetCurrentWindowsIdentity()
        {
            try
            {
                return WindowsIdentity.GetCurrent();
            }
            catch (System.Security.SecurityException)
            {
                // If reading the current identity throws a security exception, the anonymous
                // identity is used, and every later rule check runs against it.
                return WindowsIdentity.GetAnonymous();
            }
        }
    }
}
