/*
 * Serves the localized texts and the failsafe icon of the property views as static properties,
 * each resolved anew on every read with nothing cached. Every text property hands its own name,
 * through nameof, to GetText, which resolves it as a multi-language string bound to this class.
 * The icon property hands its name to GetObject, which reads it from the resources embedded under
 * this class's full name in the current UI culture. A property's name and its resource id are
 * therefore one and the same.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI
{
    /// <summary>
    /// The property views' resources (texts and the failsafe icon), by the ids their callers name: each text is the
    /// resource of that id kept under this class (as ProviderCommandTarget's texts name it with <c>typeof</c>); a
    /// resource that is not there gives no text and no image.
    /// </summary>
    public static class UiResources
    {
        /// <summary>
        /// The id is the property's own name, so renaming the property renames the key it looks up;
        /// the resource entry has to be renamed with it or the text is no longer found.
        /// </summary>
        public static string Description_Create_BaseId => GetText(nameof(Description_Create_BaseId));

        public static string Description_Set_BaseId => GetText(nameof(Description_Set_BaseId));

        public static string Description_Set_ProviderId => GetText(nameof(Description_Set_ProviderId));

        /// <summary>
        /// The cast is the only typed step. A null from GetObject stays null, while an entry of
        /// that id that holds something other than an Icon throws InvalidCastException here, on
        /// read.
        /// </summary>
        public static Icon ICO_PE_OPC_UA_Failsafe => (Icon)GetObject(nameof(ICO_PE_OPC_UA_Failsafe));

        /// <summary>
        /// From here up to the structure signature come the client interface texts, in ordinal name
        /// order like every property here. A new text is one more line of this shape, and its name
        /// must match the resource entry exactly, because nameof passes it exactly as written.
        /// </summary>
        public static string S7FOPC_ClientInterface_BaseIDConfigured_Description => GetText(nameof(S7FOPC_ClientInterface_BaseIDConfigured_Description));

        public static string S7FOPC_ClientInterface_BaseIdMapping_Description => GetText(nameof(S7FOPC_ClientInterface_BaseIdMapping_Description));

        public static string S7FOPC_ClientInterface_ClientImplemented_Description => GetText(nameof(S7FOPC_ClientInterface_ClientImplemented_Description));

        public static string S7FOPC_ClientInterface_ConsumerIDConfigured_Description => GetText(nameof(S7FOPC_ClientInterface_ConsumerIDConfigured_Description));

        public static string S7FOPC_ClientInterface_ConsumerIdbName_Description => GetText(nameof(S7FOPC_ClientInterface_ConsumerIdbName_Description));

        public static string S7FOPC_ClientInterface_ConsumerTimeOut_Description => GetText(nameof(S7FOPC_ClientInterface_ConsumerTimeOut_Description));

        public static string S7FOPC_ClientInterface_ErrorIntervalLimit_Description => GetText(nameof(S7FOPC_ClientInterface_ErrorIntervalLimit_Description));

        public static string S7FOPC_ClientInterface_InputFormatIsNotValid => GetText(nameof(S7FOPC_ClientInterface_InputFormatIsNotValid));

        public static string S7FOPC_ClientInterface_InputSignalsMapping_Description => GetText(nameof(S7FOPC_ClientInterface_InputSignalsMapping_Description));

        public static string S7FOPC_ClientInterface_NonSafetyDataMapping_Description => GetText(nameof(S7FOPC_ClientInterface_NonSafetyDataMapping_Description));

        public static string S7FOPC_ClientInterface_OperatorAckNecessary_Description => GetText(nameof(S7FOPC_ClientInterface_OperatorAckNecessary_Description));

        public static string S7FOPC_ClientInterface_OutputSignalsMapping_Description => GetText(nameof(S7FOPC_ClientInterface_OutputSignalsMapping_Description));

        public static string S7FOPC_ClientInterface_ProviderIDConfigured_Description => GetText(nameof(S7FOPC_ClientInterface_ProviderIDConfigured_Description));

        public static string S7FOPC_ClientInterface_ProviderLevel_Description => GetText(nameof(S7FOPC_ClientInterface_ProviderLevel_Description));

        public static string S7FOPC_ClientInterface_PubSubImplemented_Description => GetText(nameof(S7FOPC_ClientInterface_PubSubImplemented_Description));

        public static string S7FOPC_ClientInterface_SafetyDataMapping_Description => GetText(nameof(S7FOPC_ClientInterface_SafetyDataMapping_Description));

        public static string S7FOPC_ClientInterface_StructureIdentifier_Description => GetText(nameof(S7FOPC_ClientInterface_StructureIdentifier_Description));

        public static string S7FOPC_ClientInterface_StructureSignatureVersion_Description => GetText(nameof(S7FOPC_ClientInterface_StructureSignatureVersion_Description));

        public static string S7FOPC_ClientInterface_StructureSignature_Description => GetText(nameof(S7FOPC_ClientInterface_StructureSignature_Description));

        public static string S7FOPC_Generate => GetText(nameof(S7FOPC_Generate));

        /// <summary>
        /// The server interface texts follow, built the same way; S7FOPC_Generate stands between
        /// the two groups only because of the name order.
        /// </summary>
        public static string S7FOPC_ServerInterface_BaseIdMapping_Description => GetText(nameof(S7FOPC_ServerInterface_BaseIdMapping_Description));

        public static string S7FOPC_ServerInterface_ErrorGuidValidator_Description => GetText(nameof(S7FOPC_ServerInterface_ErrorGuidValidator_Description));

        public static string S7FOPC_ServerInterface_GenerateSafetyBaseId_Description => GetText(nameof(S7FOPC_ServerInterface_GenerateSafetyBaseId_Description));

        public static string S7FOPC_ServerInterface_InputSignalsMapping_Description => GetText(nameof(S7FOPC_ServerInterface_InputSignalsMapping_Description));

        public static string S7FOPC_ServerInterface_NonSafetyDataMapping_Description => GetText(nameof(S7FOPC_ServerInterface_NonSafetyDataMapping_Description));

        public static string S7FOPC_ServerInterface_OutputSignalsMapping_Description => GetText(nameof(S7FOPC_ServerInterface_OutputSignalsMapping_Description));

        public static string S7FOPC_ServerInterface_ProviderIdMapping_Description => GetText(nameof(S7FOPC_ServerInterface_ProviderIdMapping_Description));

        public static string S7FOPC_ServerInterface_ProviderIdbName_Description => GetText(nameof(S7FOPC_ServerInterface_ProviderIdbName_Description));

        public static string S7FOPC_ServerInterface_SafetyBaseIDConfigured_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyBaseIDConfigured_Description));

        public static string S7FOPC_ServerInterface_SafetyDataMapping_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyDataMapping_Description));

        public static string S7FOPC_ServerInterface_SafetyProviderDelay_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyProviderDelay_Description));

        public static string S7FOPC_ServerInterface_SafetyProviderIDConfigured_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyProviderIDConfigured_Description));

        public static string S7FOPC_ServerInterface_SafetyProviderLevel_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyProviderLevel_Description));

        public static string S7FOPC_ServerInterface_SafetyPubSubImplemented_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyPubSubImplemented_Description));

        public static string S7FOPC_ServerInterface_SafetyServerImplemented_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyServerImplemented_Description));

        public static string S7FOPC_ServerInterface_SafetyStructureIdentifier_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyStructureIdentifier_Description));

        public static string S7FOPC_ServerInterface_SafetyStructureSignatureVersion_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyStructureSignatureVersion_Description));

        public static string S7FOPC_ServerInterface_SafetyStructureSignature_Description => GetText(nameof(S7FOPC_ServerInterface_SafetyStructureSignature_Description));

        /// <summary>
        /// A new MultiLanguageString is built on every read from the id and this class's type,
        /// which names where its resources are kept; ToString yields the text handed back to the
        /// property.
        /// </summary>
        private static string GetText(string resourceId) => new MultiLanguageString(resourceId, typeof(UiResources)).ToString();

        /// <summary>
        /// Only the icon comes through here. A new ResourceManager is made on each call, taking its
        /// base name from this class's full type name and its assembly. GetObject asks for the
        /// entry in CurrentUICulture and falls back through the parent cultures to the neutral
        /// resources.
        /// </summary>
        private static object GetObject(string resourceId)
        {
            try
            {
                // An id that has no entry in any culture makes GetObject return null rather than
                // throw; the exception below comes only when no neutral resources can be found for
                // the class at all.
                return new ResourceManager(typeof(UiResources)).GetObject(resourceId, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                // The caller gets the same null for a missing resource set as for a missing id, so
                // the icon property cannot tell the two apart.
                return null;
            }
        }
    }
}
