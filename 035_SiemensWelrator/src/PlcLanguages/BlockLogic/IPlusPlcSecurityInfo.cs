using System.IO;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Security information of the target
    /// </summary>
    [PublicUse]
    public interface IPlusPlcSecurityInfo
    {
        /// <summary>
        /// Gets a flag which indicates whether or not the target supports CSI
        /// </summary>
        bool IsCsiSupported { get; }

        /// <summary>
        /// Gets the target seed
        /// </summary>
        byte[] TargetSeed { get; }

        /// <summary>
        /// Gets the CSI mode (-1 for undefined mode)
        /// </summary>
        int CsiMode { get; }

        /// <summary>
        /// Gets the publicID of the target
        /// </summary>
        object PublicId { get; }

        /// <summary>
        /// Gets the targetID of the target
        /// </summary>
        object TargetId { get; }

        /// <summary>
        /// Gets the publicID of the simulator
        /// </summary>
        object SimPublicId { get; }

        /// <summary>
        /// Gets the targetID of the simulator
        /// </summary>
        object SimTargetId { get; }

        /// <summary>
        /// writes public key of simulator to a stream
        /// </summary>
        void WritePublicSimKey(Stream output);

        /// <summary>
        /// writes public key of target to a stream
        /// </summary>
        void WritePublicPlcKey(Stream output);
    }
}
