namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.RootPart
{
    /// <summary>
    /// The root part state enumeration.
    /// </summary>
    internal enum RootPartState
    {
        /// <summary>
        /// Valid root part.
        /// </summary>
        Valid,

        /// <summary>
        /// Invalid root part.
        /// </summary>
        Invalid,

        /// <summary>
        /// Repaired root part.
        /// </summary>
        Repaired
    }
}
