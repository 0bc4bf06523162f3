using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    /// <summary>
    /// Represents a instance which delivers its binaries.
    /// </summary>
    internal interface IPlusLoadableCodeBlockBinaryInternal : IPlusLoadableCodeBlockBinary
    {
        /// <summary>
        /// Gets the message authentication code.
        /// </summary>
        /// <returns>The message authentication code.</returns>
        byte[] GetMAC(IBlockCryptSession session = null);

        /// <summary>
        /// Raw content of the block's immediate long table.
        /// </summary>
        byte[] ImmediateLongTable { get; set; }
    }
}
