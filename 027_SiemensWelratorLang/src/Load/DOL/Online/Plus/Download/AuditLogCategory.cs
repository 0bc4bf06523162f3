/*
 * Maps four audit log categories to a resource key and a category value, both given by an
 * attribute on each member.
 */
using Siemens.Automation.Security.AuditLog;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    // Inside the namespace, so that the namespaces Siemens.Welrator.Lang.Resources and .Load.Resources do not hide it.
    using Resources = Siemens.Welrator.Lang.Load.Resources.Obj.Generated.Security;

    /// <summary>
    /// Each member uses the same LogUserManagement resource constant and differs only in the
    /// AuditLogCategoryValue passed to its attribute.
    /// </summary>
    internal enum AuditLogCategory
    {
        [AuditLogInfo(Resources.Constants.LogUserManagement, AuditLogCategoryValue.Info)]
        Info,

        [AuditLogInfo(Resources.Constants.LogUserManagement, AuditLogCategoryValue.Warning)]
        Warning,

        [AuditLogInfo(Resources.Constants.LogUserManagement, AuditLogCategoryValue.Fail)]
        Fail,

        [AuditLogInfo(Resources.Constants.LogUserManagement, AuditLogCategoryValue.Success)]
        Success
    }
}
