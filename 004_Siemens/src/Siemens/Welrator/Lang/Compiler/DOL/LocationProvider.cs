/*
 * Resolves UID and location hash conversions for one block by delegating to a per-compile-unit
 * provider. The unit is found among the block's compile units by RefID, a provider DLC name is
 * chosen from its programming language, and the provider is loaded through the working context's
 * DLC manager, initialized with the unit and cached by id. An unknown compile unit id makes Update
 * do nothing and both lookups return -1.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Compiler.DOL
{
  internal class LocationProvider : ILocationProvider
  {
    /// <summary>
    /// The cache starts empty; providers are created lazily on the first request for each compile
    /// unit id.
    /// </summary>
    public LocationProvider(IWorkingContext workingContext, IBlock block)
    {
      m_WorkingContext = workingContext;
      m_Block = block;
      m_CompileUnitProviderCache = new PEDictionary<int, ICompileUnitLocationProvider>();
    }

    // update the location hash for relabeling cross reference and source code
    public void Update(int compileUnitId, bool force)
    {
      //get the map of current compile unit
      ICompileUnitLocationProvider currentCompileUnitProvider = GetCompileUnitLocationProvider(compileUnitId);

      //means no compile unit found
      if (currentCompileUnitProvider == null)
      {
        return;
      }

      currentCompileUnitProvider.Update(force);
    }

    public int GetLocationHashFromUid(int compileUnitId, int uid)
    {
      ICompileUnitLocationProvider currentCompileUnitProvider = GetCompileUnitLocationProvider(compileUnitId);

      //means no compile unit was found
      if (currentCompileUnitProvider == null)
      {
        // -1 is returned for an unknown compile unit id without consulting any provider.
        return -1; // wrong value
      }

      return currentCompileUnitProvider.GetLocationHashFromUid(uid);
    }

    public int GetUidFromLocationHash(int compileUnitId, int locationHash)
    {
      ICompileUnitLocationProvider currentCompileUnitProvider = GetCompileUnitLocationProvider(compileUnitId);

      //means no compile unit was found
      if (currentCompileUnitProvider == null)
      {
        return -1; // wrong value
      }

      return currentCompileUnitProvider.GetUidFromLocationHash(locationHash);
    }

    // returns the location provider of a compile unit
    private ICompileUnitLocationProvider GetCompileUnitLocationProvider(int compileUnitId)
    {
      ICompileUnitLocationProvider provider;
      if (m_CompileUnitProviderCache.TryGetValue(compileUnitId, out provider))
      {
        return provider;
      }

      // Linear scan of the block's units; when several share the RefID, the first in enumeration
      // order wins.
      foreach (ICompileUnit compileUnit in m_Block.CompileUnits)
      {
        if (compileUnit.RefID == compileUnitId)
        {
          provider = GetCompileUnitLocationProvider(compileUnit);
          // Reached only after a cache miss, so each id is added once; the provider is stored even
          // when the load returned null.
          m_CompileUnitProviderCache.Add(compileUnitId, provider);
          return provider;
        }
      }
      // Missing ids are not cached, so every later request for them rescans the block's compile
      // units.
      return null;
    }

    private ICompileUnitLocationProvider GetCompileUnitLocationProvider(ICompileUnit compileUnit)
    {
      string dlcName;
      // Only BRIVOBEX units get their own provider name; every other language uses the Default DLC
      // name.
      switch (compileUnit.ProgrammingLanguage)
      {
        case ProgrammingLanguage.BRIVOBEX:
          dlcName = Dlcs.BRIVOBEX;
          break;
        default:
          dlcName = Dlcs.Default;
          break;
      }

      // The as-cast yields null when the loaded object does not implement
      // ICompileUnitLocationProvider, and then Initialize is not called.
      ICompileUnitLocationProvider provider = DlcManager.Load(dlcName) as ICompileUnitLocationProvider;

      if (provider != null)
      {
        provider.Initialize(compileUnit);
      }

      return provider;
    }

    private IDlcManager DlcManager
    {
      get { return m_WorkingContext.DlcManager; }
    }

    /// <summary>
    /// DLC names handed to the DLC manager's Load, one per provider kind chosen above.
    /// </summary>
    private class Dlcs
    {
      internal const string BRIVOBEX = "Siemens.Simatic.Lang.Compiler.DOL.BRIVOBEX.CompileUnitLocationProvider";
      internal const string Default = "Siemens.Simatic.Lang.Compiler.DOL.CompileUnitLocationProviderDefault";
    }

    private readonly IWorkingContext m_WorkingContext;
    private readonly IBlock m_Block;
    private readonly PEDictionary<int, ICompileUnitLocationProvider> m_CompileUnitProviderCache;
  }
}
