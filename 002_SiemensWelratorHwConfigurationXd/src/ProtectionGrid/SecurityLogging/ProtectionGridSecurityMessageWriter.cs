/*
 * Writes security audit entries for protection changes made in the protection grid, using the
 * PlusProtectionAccessLevel levels. It offers two log entry points. One reads the CPU name from a
 * config object, and the extended one expects the caller to pass the name inside the arguments;
 * both go through the shared templates of PlcProtectionSecurityMessageWriter. Attach must run
 * before either, since it resolves the audit logger. Level numbers are shown with localized column
 * texts from DialogResource rather than fixed English strings.
 */
using System;
using System.Resources;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging.Enum;

using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.HwConfiguration.ModulesFramework;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging
{
    /// <summary>
    /// Security message writer for the protection grid
    /// </summary>
    internal class ProtectionGridSecurityMessageWriter : PlcProtectionSecurityMessageWriter, IAttachable, ISecurityMessageWriter, ISecurityMessageLogWriterExtended
    {
        #region ISecurityMessageWriter
        bool ISecurityMessageWriter.Log(string securityAction, EventType eventType, IConfigObject cpuConfigObject, params object[] additionalArguments)
        {
            return base.LogMessage(securityAction, eventType, cpuConfigObject, additionalArguments);
        }

        /// <summary>
        /// Expects the argument order CPU name, current level, new level, with the levels boxed as
        /// uint.
        /// </summary>
        bool ISecurityMessageLogWriterExtended.Log(string securityAction, EventType eventType, params object[] additionalArguments)
        {
            return base.LogMessage(securityAction, eventType, additionalArguments);
        }

        #endregion
        #region IAttachable Members

        /// <summary>
        /// Throws on a null context rather than returning false.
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
            string resultKey = string.Empty;

            // Each case picks a DialogResource key, with write-only access using the "fifth" key
            // and read-only access using the "Second" key. A number matching no member leaves the
            // key empty.
            switch((PlusProtectionAccessLevel)protectionLevel)
            {
                case PlusProtectionAccessLevel.ProtectionWithFullAccess:
                    resultKey = "Column_Protection_first";
                    break;
                case PlusProtectionAccessLevel.ProtectionWithWriteAccessOnly:
                    resultKey = "Column_Protection_fifth";
                    break;
                case PlusProtectionAccessLevel.ProtectionWithReadAccessOnly:
                    resultKey = "Column_Protection_Second";
                    break;
                case PlusProtectionAccessLevel.ProtectionWithNoAccess:
                    resultKey = "Column_Protection_third";
                    break;
                case PlusProtectionAccessLevel.ProtectionWithNHOAccess:
                    resultKey = "Column_Protection_fourth";
                    break;
            }

            // store the result value
            var result = string.Empty;

            // An empty key skips the resource lookup and returns an empty string. The text is
            // produced by ToString() with no culture argument, unlike the captions in
            // GridViewData, which pass CurrentUICulture.
            if(!resultKey.IsNullOrEmpty())
            {
                result = new MultiLanguageString(resultKey, typeof(DialogResource)).ToString();
            }
            return result;
        }
        #endregion
    }
}
