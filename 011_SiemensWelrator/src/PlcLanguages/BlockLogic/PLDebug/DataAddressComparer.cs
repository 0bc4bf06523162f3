using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Tells how two data addresses collide, by the bits they cover in the same range and part:
    /// the same start, width and count are AddressTypeEqual (the trace binder binds a value to
    /// such an address), the same start alone SameAdress, the first inside the second Fully, an
    /// overlap Partly.
    /// </summary>
    internal class DataAddressComparer : IDataAddressComparer
    {
        public AddressCollision Compare(IDebugDataAddress address1, IDebugDataAddress address2)
        {
            return Compare(((DebugDataAddress)address1).TisDataAddress, ((DebugDataAddress)address2).TisDataAddress);
        }

        public AddressCollision Compare(IDebugDataAddress address1, ITisDataAddress address2)
        {
            return Compare(((DebugDataAddress)address1).TisDataAddress, address2);
        }

        private static AddressCollision Compare(ITisDataAddress address1, ITisDataAddress address2)
        {
            if (address1 == null || address2 == null
                || address1.Range != address2.Range || address1.PartNumberRegister != address2.PartNumberRegister)
            {
                return AddressCollision.NoCollision;
            }

            ulong start1 = (ulong)address1.Byte * 8 + address1.Bit;
            ulong start2 = (ulong)address2.Byte * 8 + address2.Bit;
            if (start1 == start2)
            {
                return address1.Width == address2.Width && address1.Count == address2.Count
                    ? AddressCollision.AddressTypeEqual
                    : AddressCollision.SameAdress;
            }

            ulong end1 = start1 + SizeInBits(address1);
            ulong end2 = start2 + SizeInBits(address2);
            if (start1 >= start2 && end1 <= end2)
            {
                return AddressCollision.Fully;
            }
            return start1 < end2 && start2 < end1 ? AddressCollision.Partly : AddressCollision.NoCollision;
        }

        private static ulong SizeInBits(ITisDataAddress address)
        {
            // As DebugDataAddress.Size: the width's low byte holds its bits, at least one value.
            return (ulong)((int)address.Width & 0xFF) * Math.Max(1u, address.Count);
        }
    }
}
