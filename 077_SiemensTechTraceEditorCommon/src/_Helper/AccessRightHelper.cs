/*
 * Decides whether the current Windows user holds given file-system rights on a path by reading the
 * path's access rules and matching them to the user's claims. One instance is created on first use
 * and keeps the identity taken when it was built. HasAccess gathers the rules through TryGetRules,
 * filters them with IsRuleRelevantToCurrentUser and HasFileSystemRight, and folds allow and deny
 * results together. Delete access also requires that IsFileInUse reports the file as not in use.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using System.Security.Claims;
using System.Security.Principal;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class AccessRightHelper : IAccessRightHelper
    {
        private static IAccessRightHelper s_Instance;
        /// <summary>
        /// Taken once in the constructor; when reading the current identity raises
        /// SecurityException, the anonymous identity is used instead.
        /// </summary>
        private readonly WindowsIdentity m_WindowsIdentity;

        public static IAccessRightHelper Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new AccessRightHelper();
                }
                return s_Instance;
            }
        }


        private AccessRightHelper()
        {
            m_WindowsIdentity = GetCurrentWindowsIdentity();
        }

        public bool HasReadAccess(string path)
        {
            return HasAccess(path, FileSystemRights.Read);
        }

        public bool HasWriteAccess(string path)
        {
            return HasAccess(path, FileSystemRights.Write);
        }

        /// <summary>
        /// Every flag listed here must be granted by a single allow rule, while a deny rule that
        /// covers any one of them applies.
        /// </summary>
        public bool HasReadWriteAccess(string path)
        {
            return HasAccess(path, 
                FileSystemRights.ReadData | 
                FileSystemRights.WriteData | 
                FileSystemRights.AppendData | 
                FileSystemRights.ReadExtendedAttributes | 
                FileSystemRights.WriteExtendedAttributes | 
                FileSystemRights.ReadAttributes | 
                FileSystemRights.WriteAttributes |
                FileSystemRights.ReadPermissions);
        }
        
        public bool HasDeleteAccess(string path)
        {
            // The ACL check runs first, and the file is opened only when that check passes.
            return HasAccess(path, FileSystemRights.Delete) && !IsFileInUse(path);
        }

        /// <summary>
        /// Parsing the NTFS rights directly based on microsoft's doc
        /// https://docs.microsoft.com/en-us/archive/msdn-magazine/2007/june/net-matters-determining-access-rights
        /// </summary>
        public bool HasAccess(string path, FileSystemRights fileSystemRight)
        {
            // Starting from true means a path whose rules never mention the user or the requested
            // rights counts as accessible; e.g. inherited Allow then inherited Deny gives true,
            // then false.
            var canAccess = true;
            try
            {
                if (TryGetRules(path, out var rules))
                {
                    foreach (FileSystemAccessRule rule in rules)
                    {
                        if (IsRuleRelevantToCurrentUser(rule) && HasFileSystemRight(rule, fileSystemRight))
                        {
                            var isAllowRule = rule.AccessControlType == AccessControlType.Allow;
                            if (rule.IsInherited)
                            {
                                // Inherited rules combine with AND, so one relevant inherited deny
                                // makes the result false unless a later explicit rule overrides
                                // it.
                                canAccess &= isAllowRule;
                            }
                            else
                            {
                                // An explicit rule takes precedence over inherited rules and
                                // ends the scan at once.
                                canAccess = isAllowRule;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A path that is neither an existing file nor an existing directory has no
                    // rules and counts as not accessible.
                    canAccess = false;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only UnauthorizedAccessException is caught here; any other exception from
                // reading the rules reaches the caller.
                canAccess = false;
            }
           
            return canAccess;
        }

        /// <summary>
        /// Tries an exclusive read-write open; any IOException, including one for a missing file,
        /// reports the file as in use.
        /// </summary>
        public bool IsFileInUse(string path)
        {
            try
            {
                //If we can open the file with write access and without sharing, then access is sufficient.
                //https://docs.microsoft.com/en-us/dotnet/api/system.io.fileshare?view=net-5.0
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // A refused open is a rights question, not a lock, so it reports the file as not
                // in use.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Files are checked before directories, and explicit and inherited rules are both returned
        /// with SecurityIdentifier identities so they can be compared with claim values.
        /// </summary>
        private static bool TryGetRules(string path, out AuthorizationRuleCollection rules)
        {
            var returnValue = false;
            rules = null;
            if (File.Exists(path))
            {
                rules = File.GetAccessControl(path).GetAccessRules(true, true, typeof(SecurityIdentifier));
                returnValue = true;
            }
            else if (Directory.Exists(path))
            {
                rules = Directory.GetAccessControl(path).GetAccessRules(true, true, typeof(SecurityIdentifier));
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// E.g. for a request of Read|Write, a deny rule on Write alone applies, while an allow
        /// rule granting only Read does not count.
        /// </summary>
        private static bool HasFileSystemRight(FileSystemAccessRule rule, FileSystemRights fileSystemRight)
        {
            // An allow rule must grant every requested bit; a deny rule applies if it covers any of them.
            return rule.AccessControlType == AccessControlType.Deny
                ? (rule.FileSystemRights & fileSystemRight) != 0
                : (rule.FileSystemRights & fileSystemRight) == fileSystemRight;
        }

        /// <summary>
        /// Current user could refer to himself, to an NT user group that he belongs to, or to the Everyone group.
        /// </summary>
        private bool IsRuleRelevantToCurrentUser(AuthorizationRule rule)
        {
            // Compares the rule's SID string with every claim value of the captured identity.
            return m_WindowsIdentity.Claims.Any(claim => claim.Value == rule.IdentityReference.Value);
        }

        private WindowsIdentity GetCurrentWindowsIdentity()
        {
            try
            {
                return WindowsIdentity.GetCurrent();
            }
            catch (SecurityException)
            {
                return WindowsIdentity.GetAnonymous();
            }
        }
    }
}
