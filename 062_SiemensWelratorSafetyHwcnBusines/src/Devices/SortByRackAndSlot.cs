using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices
{
    /// <summary>
    /// Sorts the module on Carrier according rack and slot
    /// </summary>
    /// <seealso cref="System.Collections.Generic.Comparer{T}" />
    internal class SortByRackAndSlot : Comparer<IFailsafeNoDilModule>
    {
        /// <summary>
        /// Compares two modules by rack number first and then by slot number.
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <returns></returns>
        public override int Compare(IFailsafeNoDilModule x, IFailsafeNoDilModule y)
        {
            // Rack decides first and slot only breaks ties. Example: rack 0 slot 5 against rack 1
            // slot 2 gives 0 - 1 = -1, so the first sorts earlier.
            if (CompareRack(x,y) != 0)
            {
                return CompareRack(x,y); 
            }
            return CompareSlot(x, y);
        }

        /// <summary>
        /// Compares the slot.
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <returns></returns>
        private int CompareSlot(IFailsafeNoDilModule x, IFailsafeNoDilModule y)
        {
            // Same rack, slots 4 and 2: 4 - 2 = 2, so slot 4 sorts after slot 2. Null arguments
            // throw.
            return x.SlotNumber - y.SlotNumber;
        }

        /// <summary>
        /// Compares the rack.
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <returns></returns>
        private int CompareRack(IFailsafeNoDilModule x, IFailsafeNoDilModule y)
        {
            return x.RackNumber - y.RackNumber;
        }
    }
}
