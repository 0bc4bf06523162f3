namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    /// <summary>The methods of a port that create or delete its interconnection with a partner port.</summary>
    internal static class LinkAttributes
    {
        public const string CreatePortInterconnection = "CreatePortInterconnection";

        public const string DeletePortInterconnection = "DeletePortInterconnection";
    }
}
