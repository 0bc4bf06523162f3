/*
 * Writes an audit-log success record whenever a download is reported, stating the collective
 * signature of the safety program. Publish accepts only Info-level Download messages and first
 * asks the failsafe object factory for an F-CPU view of the CPU. Any other message, or a CPU that
 * cannot be turned into one, produces nothing. The constructor checks every dependency for null,
 * so Publish uses them without checks.
 */
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System;

namespace Siemens.Welrator.Safety.Core.Log.Handler
{
    public class SecurityLogHandler : BaseLogHandler, ISecurityLogHandler
    {
        #region Private fields

        /// <summary>
        /// Formatted with the converted overall signature as its only argument.
        /// </summary>
        private const string DownloadLogMessage = "Downloaded safety program with the collective F-signature {0}";
        private readonly IAuditLogWriter m_AuditLogWriter;
        private readonly BlockSignatureConverter m_BlockSignatureConverter;
        private readonly IUnspecificCpu m_Cpu;

        #endregion

        #region Public constructors
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public SecurityLogHandler(IUnspecificCpu cpu, IAuditLogWriter auditLogWriter, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_Cpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
            m_AuditLogWriter = auditLogWriter ?? throw new ArgumentNullException(nameof(auditLogWriter));
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));

            m_BlockSignatureConverter = new BlockSignatureConverter();
        }

        #endregion

        #region Public ILogHandler methods and properties

        public override void Publish(ILogMessage logMessage)
        {
            if (logMessage == null)
            {
                throw new ArgumentNullException(nameof(logMessage));
            }

            // TryCreate is evaluated last, so the F-CPU is only created for Info-level Download
            // messages.
            if (logMessage.Category == Category.Download
                && logMessage.Level == Level.Info
                && FailsafeObjectFactory.TryCreate<IFCpu>(m_Cpu, out var fCpu))
            {
                var overallSignature = GetOverallSignature(fCpu);
                m_AuditLogWriter.Success(EventCategory.ProgramExecution, string.Format(DownloadLogMessage, overallSignature));
            }
        }

        /// <summary>
        /// Reports "0x0000" while the program is not compiled, the same text the compile log header
        /// uses.
        /// </summary>
        private string GetOverallSignature(IFCpu fCpu)
        {
            if (fCpu.FailsafeProgram.Compiled)
            {
                return m_BlockSignatureConverter.ConvertSignature(fCpu.FailsafeProgram.OverallSignature);
            }

            return "0x0000";
        }

        #endregion

    }
}
