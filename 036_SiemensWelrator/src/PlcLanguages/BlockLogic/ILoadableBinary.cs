using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The loadable binary of the PLC languages (implemented by ClassicLoadableBinary); a base loadable
    /// binary, with the block it was compiled from.
    /// </summary>
    public interface ILoadableBinary : IBaseLoadableBinary
    {
        void Dispose();

        /// <summary>Whether the binary holds a block.</summary>
        bool IsValid { get; }

        /// <summary>The block's assembler stack segment (its code's stack layout), as the binary holds it.</summary>
        byte[] ASSSB { get; }

        System.DateTime CompileTime { get; set; }

        /// <summary>The length of the block's compiled code (MC7) as the binary's header gives it.</summary>
        int MC7Length { get; }

        /// <summary>The block's checksum as the binary's header holds it ("0x" and four hex digits; ClassicLoadableBinary.Checksum).</summary>
        string Checksum { get; }

        /// <summary>The block's compiled code (MC7).</summary>
        byte[] MC7 { get; }

        /// <summary>The binary's block header as loaded (its first 78 bytes; ClassicLoadableBinary.Header).</summary>
        byte[] Header { get; }

        /// <summary>The binary's additional information (after the code and the stack segment; ClassicLoadableBinary.AddInfo).</summary>
        byte[] AddInfo { get; }

        /// <summary>Takes the whole binary of a block (header, code, additional info, stack segment).</summary>
        bool SetBinaryData(byte[] loadableBinary);

        /// <summary>Takes the binary of a block in its pieces (header, code, additional info, stack segment; ClassicLoadableBinary).</summary>
        bool SetBinaryData(byte[] header, byte[] mc7, byte[] addInfo, byte[] asSSB);
    }
}
