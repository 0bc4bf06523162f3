using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Represents a reference to an absolute access in a datablock with absolute address offsets.
    /// </summary>
    [PublicUse]
    public interface IAbsoluteGlobalAccess : IGlobalAccess, IDebugMark
    {
        /// <summary>
        /// Gets the penalty bytes (unused data between ARRAY/STRUCT members)
        /// </summary>
        [ReaderMode_ReadAllowed]
        uint PenaltyBytes { get; }

        /// <summary>
        /// Sets the memory address space bit bool flag of the access inside the datablock.
        /// </summary>
        /// <remarks>
        /// The flag is reset by target-address generation.
        /// Only database registers support this flag, see C7000004.
        /// </remarks>
        /// <param name="isByteBool">if set to <c>true</c> [is byte bool].</param>
        [ReaderMode_CallAllowed]
        void SetByteBoolFlag(bool isByteBool);
    }
}
