using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Tells whether an offline block is handled by online features.
    /// </summary>
    internal interface IBlockInfoProvider
    {
        /// <summary>
        /// Returns whether the given block is supported via Online features or not.
        /// </summary>
        /// <param name="offlineBlock">The block to check for support.</param>
        /// <param name="recalculateSupportState">
        /// If <c>true</c> it will recalculate the application support state even if it was calculated already (advised after deletion
        /// of programming objects of e.g. blocks), <c>false</c> otherwise.</param>
        /// <returns><c>true</c> if this block gets handled by online features, <c>false</c> otherwise.</returns>
        bool IsSupported(ISoftwareBlock offlineBlock, bool recalculateSupportState);
    }
}
