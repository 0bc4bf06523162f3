namespace Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging
{
    /// <summary>
    /// Writes the security actions on a PLC to the security audit log.
    /// </summary>
    public interface IHwcnSecurityAuditLogger
    {
        /// <summary>Writes the message to the audit log as an event of the category and type; whether it was written.</summary>
        bool AuditLog(Siemens.Automation.Security.AuditLog.EventCategory eventCategory, Enum.EventType eventType, string message);
    }
}
