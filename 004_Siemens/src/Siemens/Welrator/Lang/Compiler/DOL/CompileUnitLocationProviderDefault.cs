/*
 * Maps UIDs and location hashes by identity in both directions, so 42 converts to 42 either way;
 * Initialize and Update do nothing, leaving no per-unit state.
 */
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Compiler.DOL
{
  internal sealed class CompileUnitLocationProviderDefault : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase, ICompileUnitLocationProvider
  {
    public int GetLocationHashFromUid(int uid)
    {
      return uid;
    }

    public int GetUidFromLocationHash(int offset)
    {
      return offset;
    }

    public void Initialize(ICompileUnit compileUnit)
    {
    }

    public void Update(bool force)
    {
    }
  }
}
