/*
 * Fixed caps on call stack slot counts, per slot kind and in total.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    internal static class CallStackLimits
    {
        //ALDEDOR_START
        // DO NOT MODIFY THIS SECTION MANUALLY

        internal const uint MaxBitSlotCount = 64;
        internal const uint MaxSlot8Count = 64;
        internal const uint MaxSlot16Count = 64;
        internal const uint MaxSlot32Count = 64;
        internal const uint MaxSlot64Count = 64;
        internal const uint MaxSlotSingleDoubleCount = 32;
        internal const uint MaxSlotPointerCount = 64;
        /// <summary>
        /// This total cap lies below the sum of the per-kind caps (6 × 64 + 32 = 416), so it can
        /// bind first.
        /// </summary>
        internal const uint MaxTotalSlotCount = 128; // restricted by Slot1500
        //ALDEDOR_END
    }
}
