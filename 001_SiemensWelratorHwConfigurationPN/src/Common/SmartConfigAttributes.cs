namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>Names of the PROFINET attributes of domains the common utilities read (each name is its value).</summary>
    internal static class SmartConfigAttributes
    {
        public const string PnDomainType = "PnDomainType";
        public const string PnIrtPortSyncDomainBoundary = "PnIrtPortSyncDomainBoundary";
        public const string PnMrpMaxInstances = "PnMrpMaxInstances";
        public const string PnMrpRole = "PnMrpRole";
        public const string PnMrpSupported = "PnMrpSupported";
    }
}
