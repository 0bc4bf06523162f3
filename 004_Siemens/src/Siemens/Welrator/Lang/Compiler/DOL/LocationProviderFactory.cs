/*
 * Hands out LocationProviderDefault, which converts between UIDs and location hashes by identity
 * regardless of the compile unit id and ignores Update. The factory checks only that the block is
 * non-null and does not otherwise use it, returning a new instance per call.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Compiler.DOL
{
  internal class LocationProviderFactory: DlcBase, ILocationProviderFactory
  {
    public ILocationProvider GetLocationProvider(ICodeBlock block)
    {
      if (block == null)
      {
        throw new ArgumentNullException("block");
      }

      return new LocationProviderDefault();
    }
  }

  public sealed class LocationProviderDefault : ILocationProvider
  {
    public void Update(int compileUnitId, bool force)
    {
      return;
    }

    public int GetLocationHashFromUid(int compileUnitId, int uid)
    {
      return uid;
    }

    public int GetUidFromLocationHash(int compileUnitId, int locationHash)
    {
      return locationHash;
    }
  }
}
