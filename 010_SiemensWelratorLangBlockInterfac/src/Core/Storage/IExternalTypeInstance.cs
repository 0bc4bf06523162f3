using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// An external type whose data is stored with the instance.
    /// </summary>
    internal interface IExternalTypeInstance : IExternalType
    {
        /// <summary>
        /// **External
        /// </summary>
        uint CRC { get; }
        /// <summary>
        /// Checksum of offset-relevant data, kept separately from CRC.
        /// </summary>
        uint OffsetCRC { get; }

        /// <summary>
        /// Returns true if the Size is available (this is not the case for types that have not been compiled).
        /// </summary>
        bool HasSizes { get; }

        /// <summary>
        /// Only valid when HasSizes is true.
        /// </summary>
        int StandardBitSize { get; }

        void SetLibRef(LibBlockRef libRef);
    }
}
