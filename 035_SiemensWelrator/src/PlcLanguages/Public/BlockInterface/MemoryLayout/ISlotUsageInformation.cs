using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Determines the number of pointers that access data on the F stack.</summary>
    [PublicUse]
    public interface ISlotUsageInformation
    {
        /// <summary>Gets the number of types that must be included in the TCOM symbol for the block's backing memory to be accessible via indirect pointers.</summary>
        int SlotPointerCount { get; }

        /// <summary>Gets the number of slots required for remanence management (set/get bit via slot pointer)</summary>
        int SlotBitCount { get; }

        /// <summary>Gets the number of slots that need to be included in TCOM symbol (Byte) to access content in the data area via indirect pointers</summary>
        int Slot8Count { get; }

        /// <summary>Gets the number of slots that need to be included in TCOM symbol (Word) to access content in the data area via indirect pointers</summary>
        int Slot16Count { get; }

        /// <summary>Gets the number of slots that need to be included in TCOM symbol (DWord) to access content in the data area via indirect pointers</summary>
        int Slot32Count { get; }

        /// <summary>Gets the number of slots that need to be included in TCOM symbol/get (LWord) to access content on the F stack area via indirect pointers</summary>
        int Slot64Count { get; }

        /// <summary>Gets the number of slots that need to be included in TCOM symbol/get (Real) to access content on the F stack area via indirect pointers</summary>
        int SlotRealCount { get; }
    }
}
