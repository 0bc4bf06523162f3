/*
 * Adds the fields of a global operand to the symbol path data inherited from SymbolPathDataEOM:
 * kind, range, bit offset, block number, access modifiers, type, width and name. The constructor
 * only passes the ident data factory on to the base class. Every added member is a nullable or
 * string auto-property without checks.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.BRIVOBEX;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
  internal class GlobalDataEOM : SymbolPathDataEOM, IGlobalDataEOM
  {
    public GlobalDataEOM(IFactoryForIdentDataEOM identDataFactory)
      : base(identDataFactory)
    {
    }
    
    public GlobalDataKindEOM? Kind { get; set; }

    public OperandRange? Range { get; set; }

    public uint? BitOffset { get; set; }

    public int? BlockNumber { get; set; }
    
    public SimpleAccessModifier? SimpleAccessModifier { get; set; }

    public AccessModifier? AccessModifier { get; set; }

    public string Type { get; set; }

    public OperandWidth? Width { get; set; }

    public string Name { get; set; }
  }
}
