/*
 * Generates the Plus statement for an FLD part that has a power input, two data inputs and one
 * output. It also records debug operands and, for some operations, a calculated RLO.
 * GenerateForPlus reads the LeftPower, In1, In2 and Out1 wires and reserves output storage on one
 * implicit-convert helper. It then converts each input in turn, passing on whether temporary slots
 * may still be reused. Next it emits the statement through GenABCStatement, links the debug
 * operands, runs the EN/ENO check and sets the part status. The virtual type, conversion and
 * generation hooks let derived gates change single steps without rewriting this sequence.
 */
using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
  /// <summary>
  /// Gate with three inputs (A, B, C) and one output in FLD
  /// </summary>
  internal class ABCOutGate : PlusOnlyEnGate, IFLDABCOutGate
  {
    public ABCOutGate(IFLDFamily family, GateTypeInternal type):base(family, type)
    {
    }

    public override int NoOfNodes(IFLDPartAttributes partAttributes)
    {
      // A fixed node count; partAttributes is not consulted.
      return 5;
    }

    protected virtual TypeClass GetSrcType(IFLDPart part)
    {
      return HWOperandTypeMapping.HWTypeToBaseType(part.SrcType);
    }

    protected virtual TypeClass GetDestType(IFLDPart part)
    {
      return HWOperandTypeMapping.HWTypeToBaseType(part.SrcType);
    }

    protected virtual int OpIndexB()    
    {    
      return 2;
    }
    protected virtual int OpIndexC()
    {
      return 3;
    }

    /// <summary>
    /// The operand target types default to the source type; they are virtual, so a derived gate can
    /// give each operand its own type.
    /// </summary>
    protected virtual TypeClass AType(IFLDPart part)
    {
      return GetSrcType(part);
    }
    protected virtual TypeClass BType(IFLDPart part)
    {
      return GetSrcType(part);
    }
    protected virtual TypeClass CType(IFLDPart part)
    {
      return GetSrcType(part);
    }  
    public virtual void GenerateForPlus(IFLDPartConnection con, IFLDPlusFragment frag)
    {
      IFLDPart part = con.Part;
      TypeClass destType = GetDestType(part);
      TypeClass srcType = GetSrcType(part);
      // The operator comes from the connection's command for this fragment type and is cast
      // directly to PlusOperator.
      PlusOperator operation = (PlusOperator) con.Command(frag.Type);

      IFLDPartConnection inCon = part.AccessHelper.GetConnection(PinNames.LeftPower);
      IFLDPartConnection abIn = part.AccessHelper.GetConnection(PinNames.In1);
      IFLDPartConnection cIn = part.AccessHelper.GetConnection(PinNames.In2);
      IFLDPartConnection outCon = part.AccessHelper.GetConnection(PinNames.Out1);

      // The LeftPower wire supplies the first operand (AType), In1 supplies aIdent and In2
      // supplies bIdent, which are then handed on as the B and C operands.
      IIdent inIdent = inCon.Wire.PlusGeneratorWireData().Reference.Ident;
      IIdent aIdent = abIn.Wire.PlusGeneratorWireData().Reference.Ident;
      IIdent bIdent = cIn.Wire.PlusGeneratorWireData().Reference.Ident;
      IIdent outIdent;

      IConvertibleOperand inValue = frag.DebugInfo.ReadInConvertibleOperand(inCon.Wire);
      IConvertibleOperand abInValue = frag.DebugInfo.ReadInConvertibleOperand(abIn.Wire);
      IConvertibleOperand bInValue = frag.DebugInfo.ReadInConvertibleOperand(cIn.Wire);

      // Attaching each source operand to its wire ties the debug value back to the diagram
      // connection it came from.
      inValue.SrcOperand.Attach(inCon.Wire);
      abInValue.SrcOperand.Attach(abIn.Wire);
      bInValue.SrcOperand.Attach(cIn.Wire);

      IImplicitConvertHelper cHelper = con.GetNewImplicitConvertHelper(frag, destType);
      // Output storage is reserved on the helper before any input is converted; outIdent receives
      // the identifier the statement will write to.
      cHelper.SetUpStorage(part, outCon.Wire.PlusGeneratorWireData().Reference.Operand, out outIdent, BlockLogicError.InternalError, true);
      IPlusStatement stc = cHelper.ConvertIfNeeded(inCon, inIdent, AType(part), BlockLogicError.InternalError, out inIdent, reuseExisting: true, inValue.AfterConvertCallback);
      // True only when the first operand needed no conversion statement. For example, if it needed
      // one, stc is non-null, so B and C are converted with reuseExisting false.
      bool ownsA = (stc == null);
      TypeClass fixedType = ConvertBCifNeeded(part, abIn, cIn, ref aIdent, ref bIdent, ref ownsA, cHelper, ref stc, abInValue.AfterConvertCallback, bInValue.AfterConvertCallback);


      bool parEno = part.DisableENO;
      bool hasEno = part.AccessHelper.HasEnoConnection();

      // An RLO is calculated only for an operation CanCalculateRlo accepts, when ENO is not
      // disabled and no ENO connection exists. ps.Eno is checked later as well.
      bool canCalculateRlo = CanCalculateRlo(operation) && (! parEno) && (! hasEno);
      inValue.FinalizeConvertAndAttachRlo();
      abInValue.FinalizeConvertAndAttachRlo();
      bInValue.FinalizeConvertAndAttachRlo();

      // The statement is built from the In2 connection, both types, the four references and
      // fixedType; the base GenABCStatement uses only sTyp of these types.
      IPlusStatement ps = GenABCStatement(cIn, frag, destType, srcType, operation, inIdent.ToReference(inCon.GetLanguageElementId()), aIdent.ToReference(abIn.GetLanguageElementId()), bIdent.ToReference(cIn.GetLanguageElementId()), outIdent.ToReference(outCon.GetLanguageElementId()), fixedType);
      var inst = ps.ToRealStatement();
      inValue.LinkOperandToRealStatement(inst);
      abInValue.LinkOperandToRealStatement(inst);
      bInValue.LinkOperandToRealStatement(inst);

      // The output debug operand is read only after the statement exists, so it can be linked to
      // the same real instruction as the inputs.
      var outValue = frag.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, outIdent);
      cHelper.AfterFunction(outCon, outValue.AfterConvertCallback);
      outValue.FinalizeConvertAndAttachRlo();
      outValue.DestOperand.Attach(outCon.Wire);
      outValue.LinkOperandToRealStatement(inst);
      // Temporary natives are released only after the output conversion has been registered
      // through AfterFunction.
      cHelper.FreeUsedNatives();

      // CheckEnEno may replace ps through the ref, so ps.Eno and ps.Operation are read only
      // afterwards.
      CheckEnEno(con, operation, ref ps, frag);

      bool calculateRlo = canCalculateRlo && (! ps.Eno);

      IDebugOperand calculatedRlo = null;
      if (calculateRlo)
      {
        if (ps.Operation == PlusOperator.StrInsert)
        {
          // For STRING and WSTR the type of the second operand is relevant for RLO calculation
          fixedType = ps.Types[1];
        }
        calculatedRlo = CalculateRlo(frag.PartStatusCalculator, operation, destType, srcType, fixedType, inValue, abInValue, bInValue, outValue);
      }

      part.SetStatusAndRlo(calculatedRlo, frag, ps.Eno);
    }


    /// <summary>
    /// aValue is the LeftPower operand, bValue the In1 operand and cValue the In2 operand. StrMid
    /// and StrDelete pass cValue before bValue, while StrInsert passes bValue first.
    /// </summary>
    private static IDebugOperand CalculateRlo(IPartStatusCalculator statusCalculator, PlusOperator operation,
      TypeClass destType, TypeClass srcType, TypeClass fixedType, IConvertibleOperand aValue, IConvertibleOperand bValue, IConvertibleOperand cValue,
      IConvertibleOperand outValue)
    {
      switch (operation)
      {
        case PlusOperator.StrMid:
          return statusCalculator.CalculateStrMid(destType, outValue, aValue, fixedType, cValue, bValue);
        case PlusOperator.StrDelete:
          return statusCalculator.CalculateStrDelete(destType, outValue, aValue, fixedType, cValue, bValue);
        case PlusOperator.StrInsert:
          return statusCalculator.CalculateStrInsert(destType, outValue, aValue, bValue, fixedType, cValue);
        case PlusOperator.Limit:
          return statusCalculator.CalculateLimit(srcType, aValue, bValue, cValue);
        case PlusOperator.StrWithin:
        case PlusOperator.StrAddBerg:
          // No status calculation stands for these; the part gets no calculated RLO, as with ENO.
          return null;
        default:
          // Not reached from GenerateForPlus, because each operation accepted by CanCalculateRlo
          // has a case above.
          throw new PlusGeneratorException($"Unable to calculate RLO for '{operation}'.");
      }
    }

    private static bool CanCalculateRlo(PlusOperator operation)
    {
      switch (operation)
      {
        case PlusOperator.Limit:
        case PlusOperator.StrMid:
        case PlusOperator.StrDelete:
        case PlusOperator.StrInsert:
        case PlusOperator.StrWithin:
        case PlusOperator.StrAddBerg:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Converts B and then C with the shared helper. The reuse flag stays true only if neither A
    /// nor B produced a conversion statement, and the caller sees the updated flag. stc ends up
    /// holding C's conversion result, and the returned fixed type is CType.
    /// </summary>
    protected virtual TypeClass ConvertBCifNeeded(IFLDPart part, IFLDPartConnection bCon, 
      IFLDPartConnection cCon, ref IIdent bIdent, ref IIdent cIdent, ref bool reuseTempSlots, 
      IImplicitConvertHelper cvtr, ref IPlusStatement stc, AfterConvertCallback bAfterConvertCallback,
      AfterConvertCallback cAfterConvertCallback)
    {
      stc = ConvertBIfNeeded(bCon, BType(part), ref bIdent, reuseTempSlots, cvtr, bAfterConvertCallback);
      // For example, if A needed no conversion but B did, stc is non-null here, so C is converted
      // without reusing existing slots.
      reuseTempSlots = reuseTempSlots && (stc == null);
      stc = ConvertCIfNeeded(cCon, CType(part), ref cIdent, reuseTempSlots, cvtr, cAfterConvertCallback);
      return CType(part);
    }

    protected virtual IPlusStatement ConvertBIfNeeded(IFLDPartConnection bCon, TypeClass bTyp, 
      ref IIdent bIdent, bool reuseTempSlots, IImplicitConvertHelper cvtr, AfterConvertCallback afterConvertCallback)
    {
      return cvtr.ConvertIfNeeded(bCon, bIdent, bTyp, BlockLogicError.InternalError, out bIdent, reuseExisting: reuseTempSlots, afterConvertCallback);
    }

    protected virtual IPlusStatement ConvertCIfNeeded(IFLDPartConnection cCon, TypeClass cTyp, ref IIdent cIdent,
      bool reuseTempSlots, IImplicitConvertHelper cvtr, AfterConvertCallback afterConvertCallback)
    {
      return cvtr.ConvertIfNeeded(cCon, cIdent, cTyp, BlockLogicError.InternalError, out cIdent, reuseExisting: reuseTempSlots, afterConvertCallback);
    }

    /// <summary>
    /// The default passes the output first and then A, B, C, typed by sTyp; dTyp and fixedType are
    /// left for overriding gates.
    /// </summary>
    protected virtual IPlusStatement GenABCStatement(IFLDPartConnection cCon, IFLDPlusFragment frag, TypeClass dTyp, 
      TypeClass sTyp, PlusOperator op, IReference aIdent, IReference bIdent, IReference cIdent, IReference outIdent, TypeClass fixedType)
    {
      return frag.GeneratesWithType(sTyp, op, cCon, outIdent, aIdent, bIdent, cIdent);
    }

    protected virtual void CheckEnEno(IFLDPartConnection con, PlusOperator op, ref IPlusStatement st, IFLDPlusFragment frag)
    {
      // Delegates to the shared generator check; op is not used by this default.
      PlusGenerator.PlusGenerator.CheckEnEno(con, st, frag);
    }
  }
}
