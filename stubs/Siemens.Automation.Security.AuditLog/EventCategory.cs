// Stands in for the host framework's Siemens.Automation.Security.AuditLog class EventCategory, as the PLC languages name it.
namespace Siemens.Automation.Security.AuditLog
{
    public class EventCategory
    {
    }
}
