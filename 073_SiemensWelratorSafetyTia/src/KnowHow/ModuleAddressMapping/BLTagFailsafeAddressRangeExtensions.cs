using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// The F-address range of a PLC tag, as the safety program's tag (ITag.AddressRange) reads it: from the tag's
    /// logical address (area, byte and bit, as the module address logic reads a tag's start address) over the bit
    /// length of its data type, the end inclusive (a 16-bit tag at I10.0 ends at I11.7; a zero length ends at the
    /// start). A tag without a logical address lies in no operand range, at 0.0.
    /// </summary>
    internal static class BLTagFailsafeAddressRangeExtensions
    {
        public static IFailsafeAddressRange GetFailsafeAddressRange(this IBLTag blTag)
        {
            FailsafeAddress startAddress = new FailsafeAddress(OperandRange.Nothing, 0, 0, null);
            IAddressDescriptor logicalAddressDescriptor = blTag?.LogicalAddressDescriptor;
            if (logicalAddressDescriptor != null)
            {
                startAddress = new FailsafeAddress(((SimaticAddressRange)logicalAddressDescriptor.GetDecimalValueByCategory("OperandRange")).Convert(),
                    logicalAddressDescriptor.GetDecimalValueByCategory("Address"), logicalAddressDescriptor.GetDecimalValueByCategory("BitAddress"), null);
            }
            int bitLength = blTag?.DataType?.Length ?? 0;
            IFailsafeAddress endAddress = new FailsafeAddress(startAddress.Range, startAddress.Section, 0, Math.Max(bitLength - 1, 0), null) + startAddress;
            return new FailsafeAddressRange(startAddress, endAddress);
        }
    }
}
