namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

  internal static partial class SyntaxCheckConstants
  {
    /// <summary>
    /// The types each gate allows per operand, for classic and plus targets. The tables' entries are not in the tree,
    /// so both hold none: every gate gives an empty list, as a gate without an entry does.
    /// </summary>
    private static void InitGateTypes()
    {
      GateAllowedTypesClassic = new Dictionary<GateTypeInternal, TypeClass[][]>();
      GateAllowedTypesPlus = new Dictionary<GateTypeInternal, TypeClass[][]>();
    }
  }
}
