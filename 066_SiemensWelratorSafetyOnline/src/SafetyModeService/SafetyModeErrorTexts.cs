namespace Siemens.Welrator.Safety.Online.SafetyModeService
{
    /// <summary>
    /// Safety mode error texts used for OMS errors
    /// </summary>
    internal static class SafetyModeErrorTexts
    {
        /// <summary>Error text for deactivation failed with unknown reason </summary>
        public const string Deactivation_Unknown = "S7F_ERR_DEACT_SAFETYMODE_UNKNOWN";

        /// <summary>Error text for successful deactivation </summary>
        public const string Deactivation_Successful = "S7F_DEACT_SAFETYMODE_SUCCESSFUL";

        /// <summary>Error text for deactivation failed, not confirmed </summary>
        public const string Deactivation_NotConfirmed = "S7F_ERR_DEACT_SAFETYMODE_NOTCONFIRMED";

        /// <summary>Error text for deactivation failed, not allowed </summary>
        public const string Deactivation_NotAllowed = "S7F_ERR_DEACT_SAFETYMODE_NOTALLOWED";

        /// <summary>Error text for deactivation failed, wrong password </summary>
        public const string Deactivation_WrongPassword = "S7F_ERR_DEACT_SAFETYMODE_WRONGPASSWORD";

        /// <summary>Error text for deactivation failed, wrong serial number </summary>
        public const string Deactivation_WrongSerialNumber = "S7F_ERR_DEACT_SAFETYMODE_WRONGSERIALNUMBER";

        /// <summary>Error text for timer restart failed, unknown </summary>
        public const string TimerRestart_Unknown = "S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_UNKNOWN";

        /// <summary>Error text for timer restart failed, successful </summary>
        public const string TimerRestart_Successful = "S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_SUCCESSFUL";

        /// <summary>Error text for timer restart failed, not confirmed </summary>
        public const string TimerRestart_NotConfirmed = "S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_NOT_CONFIRMED";

        /// <summary>Error text for timer restart failed, wrong password </summary>
        public const string TimerRestart_WrongPassword = "S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_WRONGPASSWORD";

        /// <summary>Error text for timer restart failed, wrong serial number </summary>
        public const string TimerRestart_WrongSerialNumber = "S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_WRONGSERIALNUMBER";

        /// <summary>Error text for timer restart failed, safty mode active </summary>
        public const string TimerRestart_SafetyModeActive = "S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_SAFETY_MODE_ACTIVE";
    }
}
