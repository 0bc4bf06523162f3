using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Browsing.Browsers
{
    /// <summary>
    /// Reports which browsing features a card reader offers, so unsupported folders are left out of
    /// the tree.
    /// </summary>
    internal interface ICardReaderExternalFeatureSet
    {
        /// <summary>
        /// Returns whether a the processor unit tree is supported for the given processor unit.
        /// </summary>
        /// <remarks>Some processor unit types are handled by the product, but are not part of the browse tree, e. g. ET200S.
        ///          Also some card readers do not provide full support.
        /// </remarks>
        /// <returns><c>true</c> if subsystem folder are supported, <c>false</c> otherwise.</returns>
        bool IsProgUnitSupported();

        /// <summary>
        /// Returns whether online tag tables are supported by a specific card reader.
        /// </summary>
        /// <remarks>Some card readers do not support online process environment (SPS7).</remarks>
        /// <returns><c>true</c> if online tag tables are supported; <c>false</c> otherwise.</returns>
        bool IsOnlineTagTableSupported { get; }
    }
}
