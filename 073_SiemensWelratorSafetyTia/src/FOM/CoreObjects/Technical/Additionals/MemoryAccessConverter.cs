/*
 * Converts standard memory accesses into storage entries by appending one MemoryAccessStorage per
 * source access to the caller's list. Each entry holds the access type, the usages converted by
 * the base class and the address range rebuilt as storage objects.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
  using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
  using Siemens.Welrator.Safety.Interface.TreeBuilder;

  internal class MemoryAccessConverter : BaseAccessConverter<IMemoryAccess, IMemoryAccessStorage>
  {
    /// <summary>
    /// Both arguments are checked before any entry is added, so a null argument leaves the target
    /// list unchanged.
    /// </summary>
    public override void Convert(IEnumerable<IMemoryAccess> sourceAccesses, IList<IMemoryAccessStorage> targetAccessStorages)
    {
      if (sourceAccesses == null)
      {
        throw new ArgumentNullException("sourceAccesses");
      }

      if (targetAccessStorages == null)
      {
        throw new ArgumentNullException("targetAccessStorages");
      }

      foreach (IMemoryAccess sourceAccess in sourceAccesses)
      {
        targetAccessStorages.Add(new MemoryAccessStorage(sourceAccess.AccessType,
            this.ConvertUsages(sourceAccess.Usages),
            this.ConvertAdressRange(sourceAccess.AddressRange)));
      }
    }

    /// <summary>
    /// Rebuilds the start and end addresses as FailsafeAddressStorage, passing the bit address,
    /// then the byte address, then Range. The bit and byte addresses are cast to uint, and Range is
    /// passed as it is. For example, a range from byte 4 bit 0 to byte 5 bit 7 becomes start (0, 4,
    /// Range) and end (7, 5, Range).
    /// </summary>
    private IFailsafeAddressRangeStorage ConvertAdressRange(IFailsafeAddressRange addressRange)
    {
      IFailsafeAddressStorage start = new FailsafeAddressStorage(
             (uint)addressRange.StartAdress.BitAdr,
             (uint)addressRange.StartAdress.ByteAdr,
             addressRange.StartAdress.Range);

      IFailsafeAddressStorage end = new FailsafeAddressStorage(
              (uint)addressRange.EndAdress.BitAdr,
              (uint)addressRange.EndAdress.ByteAdr,
              addressRange.EndAdress.Range);

      return new FailsafeAddressRangeStorage(start, end);
    }
  }
}
