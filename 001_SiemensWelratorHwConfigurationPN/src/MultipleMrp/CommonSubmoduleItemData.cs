namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp
{
    /// <summary>Names of the media-redundancy attributes of interface and port submodules the multiple-MRP utilities read and write.</summary>
    internal static class CommonSubmoduleItemData
    {
        public const string PnMrpDiagnosis = "PnMrpDiagnosis";
        public const string PnMrpIsSelectedRingPort = "PnMrpIsSelectedRingPort";
        public const string PnMrpMaxInstances = "PnMrpMaxInstances";

        /// <summary>The interface's MRP role (of its first instance).</summary>
        public static class PnMrpRole
        {
            public const string Name = "PnMrpRole";
        }
    }
}
