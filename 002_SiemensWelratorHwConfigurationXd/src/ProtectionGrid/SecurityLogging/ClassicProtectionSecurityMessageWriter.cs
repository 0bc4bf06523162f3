/*
 * Writes security audit entries for classic PLC protection changes. Attach must run first, because
 * it resolves the audit logger that every log call uses. Log then hands over to the shared
 * formatting in PlcProtectionSecurityMessageWriter. That formatting calls back into
 * GetAccessLevel, which turns each level number into fixed English text for the matching
 * ClassicProtectionAccessLevel member.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging.Enum;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.ClassicPlc;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging
{
    /// <summary>
    /// Security message writer for classic PLC Protection
    /// </summary>
    internal class ClassicProtectionSecurityMessageWriter : PlcProtectionSecurityMessageWriter, IAttachable, ISecurityMessageWriter
    {
        #region ISecurityMessageWriter
        /// <summary>
        /// Only the entry point that reads the CPU name from a config object is offered, and
        /// additionalArguments must hold the levels as boxed uint values.
        /// </summary>
        bool ISecurityMessageWriter.Log(string securityAction, EventType eventType, IConfigObject cpuConfigObject, params object[] additionalArguments)
        {
            return base.LogMessage(securityAction, eventType, cpuConfigObject, additionalArguments);
        }
        #endregion
        #region IAttachable Members

        /// <summary>
        /// A null context throws instead of returning false, so a failed attach surfaces as an
        /// exception.
        /// </summary>
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            if(workingContext != null)
            {
                this.HwcnSecurityAuditLogger = workingContext.DlcResolver.Get<IHwcnSecurityAuditLogger>();
                return true;
            }
            else
            {
                throw new ArgumentNullException("workingContext");
            }
        }

        void IAttachable.PostAttach()
        {
        }

        #endregion

        #region Additional Methods

        /// <summary>
        /// Returns Protection level based on the enum member.
        /// </summary>
        /// <param name="protectionLevel"></param>
        /// <returns>Protection Level as string else empty string</returns>
        protected override string GetAccessLevel(uint protectionLevel)
        {
            // store the result value
            string result = string.Empty;

            // The number is cast straight to the enum, and a value matching none of the four cases
            // leaves the result empty, which shows up as empty quoted text in the log line.
            // ReadProtection is reported as "Write Read Protection".
            switch((ClassicProtectionAccessLevel)protectionLevel)
            {
                case ClassicProtectionAccessLevel.ReadProtection:
                    result = "Write Read Protection";
                    break;
                case ClassicProtectionAccessLevel.WriteProtection:
                    result = "Write Protection";
                    break;
                case ClassicProtectionAccessLevel.NoProtection:
                    result = "No protection";
                    break;
                case ClassicProtectionAccessLevel.ReadProtectionWithFailsafe:
                    result = "Write Read Protection With Failsafe";
                    break;
            }

            return result;
        }
        #endregion
    }
}
