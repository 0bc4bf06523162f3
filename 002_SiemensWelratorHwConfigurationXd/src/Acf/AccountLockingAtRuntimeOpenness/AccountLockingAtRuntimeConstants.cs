/*
 * Holds the string keys and default values for the account-locking-at-runtime feature. These are
 * the four attribute names the Openness plugin exposes, the feature-toggle id, firmware-change and
 * feedback message keys, and initial numeric settings.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRuntimeOpenness
{
    internal static class AccountLockingAtRuntimeConstants
    {
        /// <summary>
        /// The plugin's Initialize registers each of these four names as an attribute: the first as
        /// bool and the other three as uint.
        /// </summary>
        internal const string EnableLockUserAccountAtRunTime = @"EnableLockUserAccountAtRunTime";
        internal const string NumberOfFailedLoginAttempts = @"NumberOfFailedLoginAttempts";
        internal const string LoginRetryInterval = @"LoginRetryInterval";
        internal const string LockAccountForDuration = @"LockAccountForDuration";
        /// <summary>
        /// Passed to FeatureSet.Current.IsEnabled. While this toggle is off, the plugin's check
        /// rejects every CPU.
        /// </summary>
        internal const string AccountLockingAtRuntimeFeatureId = @"Hwcn-AccountLocking-AtRuntime";
        internal const string UpgradeFwVersionMsgAccountLockingAtRuntimeSupported = @"UpgradeFwVersionMsgAccountLockingAtRuntimeSupported";
        internal const string DowngradeFwVersionMsgAccountLockingAtRuntimeUnsupported = @"DowngradeFwVersionMsgAccountLockingAtRuntimeUnsupported";
        internal const string FeedbackServiceId = @"AccountLockingAtRuntimeFeedback";
        /// <summary>
        /// Initial values for the three uint attributes above, in the same order.
        /// </summary>
        internal const uint NumberOfFailedLoginAttemptsInitialValue = 5;
        internal const uint LoginRetryIntervalInitialValue = 2;
        internal const uint LockAccountForDurationInitialValue = 2;
        /// <summary>
        /// Feedback message keys for failed Openness assignments and for unmet preconditions.
        /// </summary>
        internal const string FeedbackMsgOpnsAssignNumberOfFailedLoginAttemptsFailed = @"FeedbackMsgOpnsAssignNumberOfFailedLoginAttemptsFailed";
        internal const string FeedbackMsgOpnsAssignLoginRetryIntervalFailed = @"FeedbackMsgOpnsAssignLoginRetryIntervalFailed";
        internal const string FeedbackMsgOpnsAssignLockAccountForDurationFailed = @"FeedbackMsgOpnsAssignLockAccountForDurationFailed";
        internal const string FeedbackMsgOpnsAccountLockingAtRuntimeNotSupported = @"FeedbackMsgOpnsAccountLockingAtRuntimeNotSupported";
        internal const string FeedbackMsgOpnsLocalUserConfigurationNotEnabled = @"FeedbackMsgOpnsLocalUserConfigurationNotEnabled";
        internal const string FeedbackMsgOpnsAccountLockingAtRuntimeNotEnabled = @"FeedbackMsgOpnsAccountLockingAtRuntimeNotEnabled";

        /// <summary>
        /// Key for a property set rejected because the property is read-only.
        /// </summary>
        internal const string PropertySetFailReadOnly = @"PropertySetFail_ReadOnly";
    }
}
