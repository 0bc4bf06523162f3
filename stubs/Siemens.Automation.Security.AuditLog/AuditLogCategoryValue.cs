// Stand-in for the host framework: Siemens.Automation.Security.AuditLog enum AuditLogCategoryValue, the severity of an
// audit log entry.
namespace Siemens.Automation.Security.AuditLog
{
    public enum AuditLogCategoryValue
    {
        Info,
        Warning,
        Fail,
        Success
    }
}
