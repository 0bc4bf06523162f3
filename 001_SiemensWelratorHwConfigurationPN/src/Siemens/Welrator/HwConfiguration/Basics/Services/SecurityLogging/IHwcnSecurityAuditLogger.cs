namespace Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging
{
    /// <summary>
    /// Writes the security actions on a PLC to the security audit log.
    /// </summary>
    public interface IHwcnSecurityAuditLogger
    {
    }
}
