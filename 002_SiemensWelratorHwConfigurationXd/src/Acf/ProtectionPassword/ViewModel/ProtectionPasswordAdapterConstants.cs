/*
 * String constants for access-level and password property names. Several constant names differ
 * from their values, so search by the string value when tracing a property.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    internal static class ProtectionPasswordAdapterConstants 
    {
        /// <summary>
        /// The name AccessLevel maps to "AccessLevelProtection", while the value "AccessLevel"
        /// belongs to SelectedProtectionAccessLevel below; do not swap them.
        /// </summary>
        internal const string AccessLevel = "AccessLevelProtection";
        /// <summary>
        /// The value reads "AccessLevel" rather than "FullAccess"; the string
        /// "IsFullAccessPasswordConfigured" is held by IsFullAccessConfigured instead.
        /// </summary>
        internal const string IsFullAccessPasswordConfigured = "IsAccessLevelPasswordConfigured";
        internal const string IsFailsafeAccessPasswordConfigured = "IsFailSafeAccessLevelPasswordConfigured";
        internal const string IsReadAccessPasswordConfigured = "IsReadAccessPasswordConfigured";
        internal const string IsHmiAccessPasswordConfigured = "IsHmiAccessPasswordConfigured";
        internal const string SelectedProtectionAccessLevel = "AccessLevel";
        internal const string IsFullAccessFailSafePasswordConfigured = "IsFullAccessFailSafePasswordConfigured";
        internal const string ReadAccess = "ReadAccess";
        internal const string HMIAccess = "HmiAccess";
        internal const string IsFailSafe = "IsFailSafe";
        /// <summary>
        /// AccessLevelUi and LegacyAccessLevelUi are separate keys, so current and legacy
        /// access-level UI properties are addressed independently.
        /// </summary>
        internal const string AccessLevelUi = "AccessLevelUi";
        internal const string LegacyAccessLevelUi = "LegacyAccessLevelUi";
        internal const string FullAccessPasswordUi = "FullAccessPasswordUi";
        internal const string FailsafeAccessPasswordUi = "FailsafeAccessPasswordUi";
        internal const string IsFullAccessConfigured = "IsFullAccessPasswordConfigured";
        internal const string AccessControlAtRuntime = "AccessControlAtRuntime";
        internal const string EnableLegacyAccessControlViaAccessLevel = "EnableLegacyAccessControlViaAccessLevel";
        internal const string ReadAccessPasswordUi = "ReadAccessPasswordUi";
        internal const string HmiAccessPasswordUi = "HmiAccessPasswordUi";
        internal const string Name = "Name";
        internal const string AccessLevelPasswordAssigned = "AccessLevelPasswordAssigned";
    }
}
