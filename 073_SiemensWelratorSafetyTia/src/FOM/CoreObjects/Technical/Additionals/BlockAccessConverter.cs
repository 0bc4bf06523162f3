/*
 * Converts block accesses into storage entries by appending one BlockAccessStorage per source
 * access to the caller's list. Each entry carries the access type, the usages converted by the
 * base class and the accessed data member wrapped in a DataMemberStorage.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
  using Siemens.Welrator.Safety.Interface.TreeBuilder;

  internal class BlockAccessConverter : BaseAccessConverter<IBlockAccess, IBlockAccessStorage>
  {
    public override void Convert(IEnumerable<IBlockAccess> sourceAccesses, IList<IBlockAccessStorage> targetAccessStorages)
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

      foreach (IBlockAccess sourceAccess in sourceAccesses)
      {
        targetAccessStorages.Add(new BlockAccessStorage(sourceAccess.AccessType,
            this.ConvertUsages(sourceAccess.Usages),
            this.ConvertDataMember(sourceAccess.AccessedMember)));
      }
    }

    private IDataMemberStorage ConvertDataMember(IFDataMember dataMember)
    {
      return new DataMemberStorage(dataMember);
    }
  }
}
