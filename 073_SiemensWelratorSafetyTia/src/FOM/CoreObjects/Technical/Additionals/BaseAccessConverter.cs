/*
 * Shared base for converters that turn global-access objects into storage objects. Subclasses
 * implement Convert and call ConvertUsages and ConvertBlock to build the usage part of each stored
 * access. A block is kept only by its name, so a stored usage refers to its block through a
 * BlockReferenceStorage.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
  using Siemens.Welrator.Safety.Interface.TreeBuilder;
  using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

  internal abstract class BaseAccessConverter<TSource, TTarget> : IBaseAccessConverter<TSource, TTarget>
      where TSource : IPlainGlobalAccess
  {
    public abstract void Convert(IEnumerable<TSource> sourceAccesses, IList<TTarget> targetAccessStorages);

    /// <summary>
    /// Builds one storage entry per usage, in source order. An empty source gives an empty list,
    /// and a null source fails in the foreach.
    /// </summary>
    protected IList<IBlockUsagesStorage> ConvertUsages(IEnumerable<IBlockUsages> source)
    {
      IList<IBlockUsagesStorage> result = new List<IBlockUsagesStorage>();
      foreach (IBlockUsages usage in source)
      {
        result.Add(new BlockUsagesStorage(usage.Usage,
            this.ConvertBlock(usage.UsedInBlock),
            usage.IsLibraryParameterWithAllowedStandardReadWrite,
            usage.IsAckOpParameter,
            usage.NetworkDisplayNumber,
            usage.Ident.RefId));
      }

      return result;
    }

    protected IBlockReferenceStorage ConvertBlock(IOfflineBlockBase block)
    {
      return new BlockReferenceStorage(block.BlockName);
    }
  }
}
