using RegisterMask = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask;
namespace Siemens.Welrator.PlcLanguages.TisServer {

    using System;

    /// <summary>
    /// Interface to the TiS Server break data object.
    /// Corresponds to the TiS_CBreakData c++ class.
    /// </summary>
    public interface ITisBreakData : IDisposable {

        /// <summary>
        /// Gets the code address. Throws NotSupportedException if the requested code address is not available
        /// </summary>
        /// <param name="codeAddressNumber">The code address.</param>
        /// <param name="codeAddress">The code address.</param>
        TisResult GetCodeAddress(CodeAddressNumber codeAddressNumber, out ITisCodeAddress codeAddress);

        /// <summary>
        /// The register mask tells which registers GetRegisterValue can be asked for.
        /// </summary>
        RegisterMask GetRegisterMask();

        TisResult GetRegisterValue(RegisterMask register, out ITisValue value);

        /// <summary>
        /// The break job this break data belongs to.
        /// </summary>
        ITisBreakJob GetJob();

        /// <summary>
        /// Gets the value list. Throws NotSupportedException if the value list is not available
        /// </summary>
        /// <param name="replaceValues">The Rplace values flag.</param>
        /// <param name="size">The Size</param>
        /// <returns>The value List.</returns>
        ITisValueList GetValueList(bool replaceValues, out int size);
    }
}
