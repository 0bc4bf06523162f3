namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// The settings of an OPC UA export: PLC and CP names, the local server URI, and whether only configured tags are exported.
    /// </summary>
    internal class OPCSettings
    {
        /// <summary>Whether only the tags configured for OPC UA are exported (rather than all accessible ones).</summary>
        internal static bool OnlyConfigured { get; set; }

        internal string PLCName { get; set; }

        internal string CpName { get; set; }

        internal string LocalServerURI { get; set; }

        /// <summary>The file the export is written to.</summary>
        internal string FileName { get; set; }
    }
}
