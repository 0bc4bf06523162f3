/*
 * Gathers, as constants, the string names under which PROFINET interface and port attributes are
 * read, so every caller uses one spelling of each name. The list is kept in ordinal alphabetical
 * order.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Names of the PROFINET attributes of interfaces and ports that the SDB and checks read (each name is its value).</summary>
    internal static class AttributeIds
    {
        /// <summary>
        /// Code reads attributes by these string values. Editing a value changes what every user of
        /// the constant reads, while renaming a constant changes none of them.
        /// </summary>
        public const string AdvancedOptions = "AdvancedOptions";
        public const string CpuRtSlotNumber = "CpuRtSlotNumber";
        public const string PnAllowLeadingNumInNoI = "PnAllowLeadingNumInNoI";
        public const string PnAllowOverwriteNoIActive = "PnAllowOverwriteNoIActive";
        public const string PnAllowOverwriteNoISupported = "PnAllowOverwriteNoISupported";
        public const string PnIoAddressTailoring = "PnIoAddressTailoring";
        public const string PnIoAddressTailoringEnabled = "PnIoAddressTailoringEnabled";
        public const string PnIoExchangeWithoutMMC = "PnIoExchangeWithoutMMC";
        public const string PnIoSendClockFactor = "PnIoSendClockFactor";
        /// <summary>
        /// This value equals CommonStrings.AttrPnIrtSyncRole, so both constants name one attribute.
        /// They stay equal only if they are changed together.
        /// </summary>
        public const string PnIrtSyncRole = "PnIrtSyncRole";
        public const string PnMrpDiagnosis = "PnMrpDiagnosis";
        public const string PnMrpInterconnDiagnosis = "PnMrpInterconnDiagnosis";
        public const string PnMrpInterconnMaxInstances = "PnMrpInterconnMaxInstances";
        public const string PnMrpInterconnSelectedRole = "PnMrpInterconnSelectedRole";
        public const string PnMrpInterconnSupported = "PnMrpInterconnSupported";
        public const string PnMrpIsDefaultRingPort = "PnMrpIsDefaultRingPort";
        public const string PnMrpRole = "PnMrpRole";
        public const string PnMrpSupported = "PnMrpSupported";
        public const string PnMrpSupportsRingConfig = "PnMrpSupportsRingConfig";
        public const string PnPdevParametrizationDecentral = "PnPdevParametrizationDecentral";
        public const string PnPortMrpInterconnSupported = "PnPortMrpInterconnSupported";
        /// <summary>
        /// This value equals CommonStrings.ArgPositionNumber. A new name goes in its alphabetical
        /// place, and "PositionNumber" sorts after every "Pn..." name.
        /// </summary>
        public const string PositionNumber = "PositionNumber";
    }
}
