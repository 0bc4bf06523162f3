/*
 * Produces classic block interface output and checks parameter slot usage. GenerateOutput stores
 * the AsSSB serialization of the declaration in the compile result. CheckCallStackUsage limits FC
 * and SFC blocks to 127 slot pointers and accepts every other block type without counting.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
  /// <summary>
  /// Implements a block interface builder for S7 and S7-E.
  /// </summary>
  internal sealed class ClassicBlockInterfaceBuilder : BlockInterfaceBuilder
  {
    #region ctor
    public ClassicBlockInterfaceBuilder(IService service) : base(service)
    {
    }
    #endregion

    #region Overrides of BlockInterfaceBuilder
    internal override void GenerateOutput(CompileResult result)
    {
      result.AsSSB = AsSSBBuilder.WriteAsSSB(Declaration);
    }

    protected override bool CheckCallStackUsage()
    {
      int slotPointerCount = 0;
      switch (Declaration.BlockType)
      {
        case BlockClass.FC:
        case BlockClass.SFC:
          // Counts one slot per line in the first three top-level line collections, plus one for a
          // return value whose type is not None. For example, 60 + 40 + 27 lines plus a typed
          // return value gives 128, which is over 127, so the check fails.
          slotPointerCount = Declaration.Lines[0].Lines.Count;
          slotPointerCount += Declaration.Lines[1].Lines.Count;
          slotPointerCount += Declaration.Lines[2].Lines.Count;
          ILine retVal = Utilities.GetRetValLine(Declaration);
          if (!retVal.TypeData.IsType(TypeClass.None))
          {
            ++slotPointerCount;
          }
          break;
        default:
          return true;
      }
      return slotPointerCount <= 127;
    }
    #endregion
  }
}
