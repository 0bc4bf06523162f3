namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implementation of the SlotReuseChecker.
    /// </summary>
    internal class SlotReuseChecker : ISlotReuseChecker
    {
        #region methods

        /// <summary>
        /// Checks wether the Slot is reused.
        /// </summary>
        public bool HasReusedSlot(ModuleId currentId, Dictionary<SlotId, uint> usedSlots)
        {
            if (currentId == null)
            {
                throw new ArgumentNullException(nameof(currentId));
            }

            if (usedSlots == null)
            {
                throw new ArgumentNullException(nameof(usedSlots));
            }

            // Check that the slot is not in the use of any other module back module
            SlotId slotId = SlotId.GetSlotIdFromModuleId(currentId);

            // A returnvalue of "true" means that a module in this slot already exists and thus has an ImIdNo. We check it below.
            if (usedSlots.TryGetValue(slotId, out var id) && id != currentId.ModuleIdentNumber)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
