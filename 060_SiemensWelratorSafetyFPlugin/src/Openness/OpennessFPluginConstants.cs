/*
 * Holds string keys for the plugin's Openness surface. Some are namespace prefixes ending in a
 * dot. The others are full names of a relation, properties and commands, each formed by appending
 * a member name to one of those prefixes.
 */
namespace Siemens.Welrator.Safety.FPlugin.Openness
{
    internal static class OpennessFPluginConstants
    {
        /// <summary>
        /// Every prefix keeps its trailing dot so a member name can be appended directly, with no
        /// separator added.
        /// </summary>
        public const string Namespace_FPluginOpenness = "Siemens.Welrator.Safety.FPlugin.Openness.";

        public const string Namespace_SafetyOpenness_Relation =
          "Siemens.Welrator.Safety.FPlugin.Openness.Relations.";
        public const string Namespace_SafetyOpenness_PropertyAdapter =
          "Siemens.Welrator.Safety.FPlugin.Openness.PropertyAdapter.";

        /// <summary>
        /// Equals Namespace_SafetyOpenness_Relation followed by SafetyDeveloperSettings, written
        /// out in full, so a change to that prefix must be repeated here by hand.
        /// </summary>
        public const string BrowsingExtensionRelationName_SafetyDeveloperSettings =
          "Siemens.Welrator.Safety.FPlugin.Openness.Relations.SafetyDeveloperSettings";

        /// <summary>
        /// Extends Namespace_SafetyOpenness_PropertyAdapter by one level. The two PropertyName
        /// constants below are this prefix plus a property name.
        /// </summary>
        public const string Namespace_SafetyDeveloperSettings_PropertyNames =
          "Siemens.Welrator.Safety.FPlugin.Openness.PropertyAdapter.SafetyDeveloperSettings.";
        /// <summary>
        /// Unlike the prefixes above, this one sits under a different root namespace from the
        /// plugin. The three CommandId constants below are this prefix plus a command name.
        /// </summary>
        public const string Namespace_SafetyOpenness_SafetyDeveloperSettings =
          "Siemens.Engineering.Safety.SafetyDeveloperSettings.";

        /// <summary>
        /// Spelled out instead of concatenated, so it only stays in step with its prefix if both
        /// are edited together.
        /// </summary>
        public const string PropertyName_SafetyDeveloperSettings_Unveiled =
          "Siemens.Welrator.Safety.FPlugin.Openness.PropertyAdapter.SafetyDeveloperSettings.Unveiled";

        public const string PropertyName_SafetyDeveloperSettings_FailsafeLibraryWriterMode =
          "Siemens.Welrator.Safety.FPlugin.Openness.PropertyAdapter.SafetyDeveloperSettings.FailsafeLibraryWriterMode";

        public const string CommandId_DeveloperSetting_SetDebugSwitchFastCodeExecution =
          "Siemens.Engineering.Safety.SafetyDeveloperSettings.SetDebugSwitchFastCodeExecution";

        public const string CommandId_DeveloperSetting_BrivobexSetEnoAutomatically =
            "Siemens.Engineering.Safety.SafetyDeveloperSettings.BrivobexSetEnoAutomatically";

        public const string CommandId_DeveloperSetting_SetDisablePwd =
            "Siemens.Engineering.Safety.SafetyDeveloperSettings.SetDisablePwd";
    }
}
