using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Exposes properties for memory lay-out and layout specifics of data types.</summary>
    [PublicUse]
    public interface IDatatypeLayout
    {
        /// <summary>Gets the size.</summary>
        StructSize GetSize(MemoryLayoutKind kind = MemoryLayoutKind.Current);

        /// <summary>Determines the largest member size.</summary>
        int WidestMemberBitSize { get; }

        /// <summary>Determines the size of the layout needed for TCOM access.</summary>
        int TComSize { get; }
    }
}
