/*
 * Converts periphery accesses into storage entries by appending one PeripheryAccessStorage per
 * source access to the caller's list. Besides the access type, the converted usages and the
 * address range, each entry stores the periphery type and a reference to the F-module used. That
 * reference is kept as the string form of the module's Id.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
  using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
  using Siemens.Welrator.Safety.Interface.TreeBuilder;

  internal class PeripheryAccessConverter : BaseAccessConverter<IPeripheryAccess, IPeripheryAccessStorage>
  {
    public override void Convert(IEnumerable<IPeripheryAccess> sourceAccesses, IList<IPeripheryAccessStorage> targetAccessStorages)
    {
      // Both arguments are checked before any entry is added, so a null argument leaves the target
      // list unchanged.
      if (sourceAccesses == null)
      {
        throw new ArgumentNullException("sourceAccesses");
      }

      if (targetAccessStorages == null)
      {
        throw new ArgumentNullException("targetAccessStorages");
      }

      foreach (IPeripheryAccess sourceAccess in sourceAccesses)
      {
        targetAccessStorages.Add(new PeripheryAccessStorage(sourceAccess.AccessType,
            this.ConvertUsages(sourceAccess.Usages),
            this.ConvertAdressRange(sourceAccess.AddressRange),
            sourceAccess.PeripheryType,
            this.ConvertFModule(sourceAccess.UsedModules.Single())));
      }
    }

    private IFModuleReferenceStorage ConvertFModule(IFModule usedModule)
    {
      return new FModuleReferenceStorage(usedModule.Id.ToString());
    }

    /// <summary>
    /// Uses the same address conversion as MemoryAccessConverter: bit address, byte address, then
    /// Range, for both the start and the end.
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
