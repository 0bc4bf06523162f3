/*
 * Declares a test of one ModuleId against a map of used SlotId keys, each with a uint value.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    internal interface ISlotReuseChecker
    {
        bool HasReusedSlot(ModuleId currentId, Dictionary<SlotId, uint> usedSlots);
    }
}
