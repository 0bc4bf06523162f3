namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController
{
    /// <summary>
    /// Names of the attributes the IO controller's Openness property adapters read and write (each the attribute's name as
    /// the model stores it), and the suffix that names the enumerated values of an XDD attribute.
    /// </summary>
    internal static class Constants
    {
        internal const string c_PnIrtSyncRole = "PnIrtSyncRole";

        internal const string c_PnIrtSyncRoleSupp = "PnIrtSyncRoleSupp";

        internal const string c_PnPdevParametrizationDecentral = "PnPdevParametrizationDecentral";

        internal const string c_PnStationNumbersArray = "PnStationNumbersArray";

        /// <summary>Put after "Xdd:" and the attribute's name (e.g. "Xdd:PnMrpRole/Enumerated").</summary>
        internal const string c_XddEnumerated = "/Enumerated";
    }
}
