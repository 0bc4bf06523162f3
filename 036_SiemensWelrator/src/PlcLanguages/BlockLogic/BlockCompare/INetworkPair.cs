namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Structure of a pair of networks (corresponding one from the source and target block),
    /// used for the blocks comparisson.
    /// </summary>
    public interface INetworkPair
    {
        /// <summary>
        /// Gets the network number from the source block, if any.
        /// </summary>
        int SourceNetwork { get; }


        /// <summary>
        /// Gets the network number from the target block, if any.
        /// </summary>
        int TargetNetwork { get; }


        /// <summary>
        /// Gets whether the networks are the same.
        /// </summary>
        bool AreEquivalent { get; }


        /// <summary>
        /// Gets whether the source network exists.
        /// </summary>
        bool SourceNetworkExists { get; }


        /// <summary>
        /// Gets whether the target network exists.
        /// </summary>
        bool TargetNetworkExists { get; }
    }
}
