// Stands in for the host framework's Siemens.Automation.Security.AuditLog interface IAuditLogWriter, as the PLC languages name it.
namespace Siemens.Automation.Security.AuditLog
{
    public interface IAuditLogWriter
    {
    }
}
