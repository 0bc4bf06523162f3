/*
 * Shared logic that turns one protection action into one audit-log line. A public LogMessage
 * overload picks a success template and a fail template for the action name. It builds the format
 * arguments by converting level numbers through the derived GetAccessLevel and adding the CPU
 * name. The private overload then chooses the template by event type, formats it and hands it to
 * the audit logger. The templates live in SuccessMessage and FailMessage, which each call
 * overwrites just before formatting, and the derived class must set HwcnSecurityAuditLogger before
 * any call.
 */
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging.Enum;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging
{
    internal abstract class PlcProtectionSecurityMessageWriter
    {
        /// <summary>
        /// These argument positions are used only by the overload that takes no config object: the
        /// caller passes the CPU name first, then the current level, then the new level.
        /// </summary>
        private const int c_CpuNameIndex = 0;
        private const int c_CurrentAccessLevelIndex = 1;
        private const int c_NewAccessLevelIndex = 2;

        protected string SuccessMessage
        {
            get;
            set;
        }

        protected string FailMessage
        {
            get;
            set;
        }

        protected IHwcnSecurityAuditLogger HwcnSecurityAuditLogger
        {
            get;
            set;
        }

        /// <summary>
        /// Derived class should implement to return the Protection level in string format based on the enum member passed.
        /// </summary>
        /// <param name="protectionLevel"></param>
        /// <returns>Protection Level as string with valid level else empty string</returns>
        protected abstract string GetAccessLevel(uint protectionLevel);

        /// <summary>
        /// Reads the levels from positions 0 and 1 and the CPU name from the config object. Each
        /// level must be boxed as uint, because unboxing a boxed int with this cast throws
        /// InvalidCastException. An unknown action returns false and logs nothing.
        /// </summary>
        protected virtual bool LogMessage(string securityAction, EventType eventType, IConfigObject cpuConfigObject, object[] additionalArguments)
        {
            bool result = false;
            switch(securityAction)
            {
                case "ChangeProtectionLevel":
                    this.SuccessMessage = "Protection Access level is changed from \"{0}\" to \"{1}\" for {2}.";
                    this.FailMessage = "Protection Access level is failed to change from \"{0}\" to \"{1}\" for {2}.";
                    // With additionalArguments {a, b}, the line reads from the text for a to the
                    // text for b, followed by the CPU's Name attribute.
                    result = LogMessage(eventType, new object[] { GetAccessLevel((uint)additionalArguments[0]), GetAccessLevel((uint)additionalArguments[1]), GetCpuName(cpuConfigObject) });
                    break;
                case "ConfigurePassword":
                    this.SuccessMessage = "Protection Access password is configured successfully for \"{0}\" for {1}.";
                    this.FailMessage = "Protection Access password is failed to configure for \"{0}\" for {1}.";
                    // The password actions use only the level at position 0, and any further
                    // arguments are ignored.
                    result = LogMessage(eventType, new object[] { GetAccessLevel((uint)additionalArguments[0]), GetCpuName(cpuConfigObject) });
                    break;
                case "ChangePassword":
                    this.SuccessMessage = "Protection Access password is changed successfully \"{0}\" for {1}.";
                    this.FailMessage = "Protection Access password is failed to change for \"{0}\" for {1}.";
                    result = LogMessage(eventType, new object[] { GetAccessLevel((uint)additionalArguments[0]), GetCpuName(cpuConfigObject) });
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Uses the same templates as the overload above, but takes the CPU name as it is from
        /// position 0 and the levels from positions 1 and 2. For {"PLC_1", a, b}, a level change is
        /// logged from the text for a to the text for b for PLC_1.
        /// </summary>
        protected virtual bool LogMessage(string securityAction, EventType eventType, object[] additionalArguments)
        {
            bool result = false;
            switch(securityAction)
            {
                case "ChangeProtectionLevel":
                    this.SuccessMessage = "Protection Access level is changed from \"{0}\" to \"{1}\" for {2}.";
                    this.FailMessage = "Protection Access level is failed to change from \"{0}\" to \"{1}\" for {2}.";
                    result = LogMessage(eventType, new object[] { GetAccessLevel((uint)additionalArguments[c_CurrentAccessLevelIndex]), GetAccessLevel((uint)additionalArguments[c_NewAccessLevelIndex]), additionalArguments[c_CpuNameIndex] });
                    break;
                case "ConfigurePassword":
                    this.SuccessMessage = "Protection Access password is configured successfully for \"{0}\" for {1}.";
                    this.FailMessage = "Protection Access password is failed to configure for \"{0}\" for {1}.";
                    // The password actions use only the current level at position 1.
                    result = LogMessage(eventType, new object[] { GetAccessLevel((uint)additionalArguments[c_CurrentAccessLevelIndex]), additionalArguments[c_CpuNameIndex] });
                    break;
                case "ChangePassword":
                    this.SuccessMessage = "Protection Access password is changed successfully \"{0}\" for {1}.";
                    this.FailMessage = "Protection Access password is failed to change for \"{0}\" for {1}.";
                    result = LogMessage(eventType, new object[] { GetAccessLevel((uint)additionalArguments[c_CurrentAccessLevelIndex]), additionalArguments[c_CpuNameIndex] });
                    break;
                default:
                    break;
            }
            return result;
        }

        private string GetCpuName(IConfigObject cpuConfigObject)
        {
            // string.Empty is passed as the fallback value for the Name attribute.
            return cpuConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
        }

        private bool LogMessage(EventType eventType, object[] arguments)
        {
            // The logger's result becomes the result of the public LogMessage call, and every
            // entry is logged under EventCategory.Other.
            return this.HwcnSecurityAuditLogger.AuditLog(EventCategory.Other, eventType, string.Format(GetLogMessage(eventType), arguments));
        }

        private string GetLogMessage(EventType eventType)
        {            
            // Event types other than Success and Fail get an empty template, and formatting an
            // empty template gives an empty message that is still sent to the logger.
            switch(eventType)
            {
                case EventType.Success:
                    return this.SuccessMessage;                    
                case EventType.Fail:
                    return this.FailMessage;                    
                default:
                    break;
            }
            return string.Empty;
        }
    }
}
