// Stands in for the host framework's Siemens.Automation.Security.AuditLog attribute AuditLogInfoAttribute, as the PLC languages name it.
namespace Siemens.Automation.Security.AuditLog
{
    public class AuditLogInfoAttribute : System.Attribute
    {
    }
}
