// Stands in for the host framework's Siemens.Automation.Security.AuditLog interface IAuditLogWriter, as the PLC languages name it:
// writes entries of the security audit log, each of an event category, with its outcome.
namespace Siemens.Automation.Security.AuditLog
{
    public interface IAuditLogWriter
    {
        bool IsAuditLogEnabled();

        void Info(EventCategory eventCategory, string message);

        void Warning(EventCategory eventCategory, string message);

        void Fail(EventCategory eventCategory, string message);

        void Success(EventCategory eventCategory, string message);
    }
}
