/*
 * Picks, for one debug information part, the recalculation value that matches the part's gate
 * type, with one selector method per family of gates. Each selector reads recalcPart.GateType and
 * compares it with the gate types its family lists. On a match it passes the XmlVersionWrapper
 * unchanged to the gate-specific getter of the same class and returns that getter's result. A gate
 * type the family does not list yields null, so a caller has to treat null as no method found. The
 * selectors keep no state of their own, need no call order, and read recalcPart only for GateType.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
  internal partial class DebugStatusRecalculatorDispatcherFLDV12_0
  {
    /// <summary>
    /// Maps the three call-box gate types: CallBox, PolymorphicCallBoxGate and
    /// PolymorphicNoENOCallBoxGate. For example, a part whose GateType is PolymorphicCallBoxGate
    /// returns GetRecalculateDebugStatusMethodForGatePolymorphicCallBoxGate(version). A part of any
    /// other type, such as Coil, falls through the switch and gets null. A null recalcPart throws
    /// NullReferenceException when GateType is read, before any getter runs.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyCallBox(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      // The null start value is the result for every gate type without a case, because the switch
      // has no default branch to set anything else.
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      // Each case ends in break, so at most one getter is called per call. The version argument is
      // not checked here and reaches the getter as received.
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.CallBox:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCallBox(version);
          break;
        case GateTypeInternal.PolymorphicCallBoxGate:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGatePolymorphicCallBoxGate(version);
          break;
        case GateTypeInternal.PolymorphicNoENOCallBoxGate:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGatePolymorphicNoENOCallBoxGate(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the four coil gate types Coil, RCoil, ResetIECTimerCoil and SCoil to their getters. A
    /// part with GateType RCoil returns GetRecalculateDebugStatusMethodForGateRCoil(version).
    /// Counter coils such as CuCoil have no case here and give null; they are matched by the
    /// counter-coil selector.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyCoil(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.Coil:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCoil(version);
          break;
        case GateTypeInternal.RCoil:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateRCoil(version);
          break;
        case GateTypeInternal.ResetIECTimerCoil:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateResetIECTimerCoil(version);
          break;
        case GateTypeInternal.SCoil:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateSCoil(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the six compare gate types Eq, Ge, Gt, Le, Lt and Ne. Tracing a part with GateType Le:
    /// the switch matches the Le case, calls GetRecalculateDebugStatusMethodForGateLe(version) and
    /// returns its result. Flag variants such as EqFlag are separate gate types matched by the flag
    /// selector, so passing one here returns null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyCompare(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.Eq:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateEq(version);
          break;
        case GateTypeInternal.Ge:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateGe(version);
          break;
        case GateTypeInternal.Gt:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateGt(version);
          break;
        case GateTypeInternal.Le:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateLe(version);
          break;
        case GateTypeInternal.Lt:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateLt(version);
          break;
        case GateTypeInternal.Ne:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateNe(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Single-member family: only GateTypeInternal.Contact yields a getter result, so an if takes
    /// the place of a switch. Every other gate type returns the initial null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyContact(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      // GateType is read once for the comparison. A null recalcPart throws NullReferenceException
      // at this point.
      if (recalcPart.GateType == GateTypeInternal.Contact)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateContact(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Maps seven convert gate types: Ceil, Convert, Floor, Round, StringConvert, T_CONV and Trunc.
    /// Each case calls the getter named after its own gate type, so Trunc leads to
    /// GetRecalculateDebugStatusMethodForGateTrunc(version). No two cases share a getter.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyConvert(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.Ceil:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCeil(version);
          break;
        case GateTypeInternal.Convert:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateConvert(version);
          break;
        case GateTypeInternal.Floor:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateFloor(version);
          break;
        case GateTypeInternal.Round:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateRound(version);
          break;
        case GateTypeInternal.StringConvert:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateStringConvert(version);
          break;
        case GateTypeInternal.T_CONV:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateT_CONV(version);
          break;
        case GateTypeInternal.Trunc:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateTrunc(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the counter gate types Cd, Cu and Cud. These are distinct from the IEC counter types
    /// CTD, CTU and CTUD and from the coil forms CdCoil and CuCoil, which other selectors match.
    /// Passing any of those to this method returns null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyCounter(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.Cd:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCd(version);
          break;
        case GateTypeInternal.Cu:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCu(version);
          break;
        case GateTypeInternal.Cud:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCud(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the two counter coil types CuCoil and CdCoil. The order of the cases has no effect on
    /// the result, since each case matches exactly one enum value.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyCounterCoil(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.CuCoil:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCuCoil(version);
          break;
        case GateTypeInternal.CdCoil:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCdCoil(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the seven gate types with extensible inputs: Add, And, Max, Min, Mul, Or and Xor. The
    /// logic gate types A, O and X are separate values matched by the logic selector. So a part
    /// with GateType A returns null here, while one with And returns
    /// GetRecalculateDebugStatusMethodForGateAnd(version).
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyExtensibleInput(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.Add:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateAdd(version);
          break;
        case GateTypeInternal.And:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateAnd(version);
          break;
        case GateTypeInternal.Max:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateMax(version);
          break;
        case GateTypeInternal.Min:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateMin(version);
          break;
        case GateTypeInternal.Mul:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateMul(version);
          break;
        case GateTypeInternal.Or:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateOr(version);
          break;
        case GateTypeInternal.Xor:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateXor(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Returns the getter result only for GateTypeInternal.FieldRead and null for every other gate
    /// type, including FieldWrite.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyFieldRead(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.FieldRead)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateFieldRead(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Counterpart of the field-read selector: only GateTypeInternal.FieldWrite yields a getter
    /// result, and every other gate type gives null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyFieldWrite(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.FieldWrite)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateFieldWrite(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the ten flag gate types BrFlag, EqFlag, GeFlag, GtFlag, LeFlag, LtFlag, NeFlag, OsFlag,
    /// OvFlag and UoFlag. A part with GateType GtFlag returns
    /// GetRecalculateDebugStatusMethodForGateGtFlag(version). One with plain Gt stays at null,
    /// because Gt has no case in this switch.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyFlag(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.BrFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateBrFlag(version);
          break;
        case GateTypeInternal.EqFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateEqFlag(version);
          break;
        case GateTypeInternal.GeFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateGeFlag(version);
          break;
        case GateTypeInternal.GtFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateGtFlag(version);
          break;
        case GateTypeInternal.LeFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateLeFlag(version);
          break;
        case GateTypeInternal.LtFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateLtFlag(version);
          break;
        case GateTypeInternal.NeFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateNeFlag(version);
          break;
        case GateTypeInternal.OsFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateOsFlag(version);
          break;
        case GateTypeInternal.OvFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateOvFlag(version);
          break;
        case GateTypeInternal.UoFlag:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateUoFlag(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the two flip-flop gate types Sr and Rs. Each gets the getter of its own name, and any
    /// other gate type returns null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyFlipFlop(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.Sr:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateSr(version);
          break;
        case GateTypeInternal.Rs:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateRs(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Only GateTypeInternal.GetError yields a getter result. GetErrorID is a separate gate type
    /// and returns null here.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyGetError(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.GetError)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateGetError(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Only GateTypeInternal.GetErrorID yields a getter result. GetError parts return null here and
    /// are matched by the get-error selector instead.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyGetErrorID(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.GetErrorID)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateGetErrorID(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the IEC counter gate types CTD, CTU and CTUD. A part with GateType CTUD returns
    /// GetRecalculateDebugStatusMethodForGateCTUD(version), while the non-IEC types Cd, Cu and Cud
    /// give null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyIecCounter(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.CTD:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCTD(version);
          break;
        case GateTypeInternal.CTU:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCTU(version);
          break;
        case GateTypeInternal.CTUD:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateCTUD(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the four IEC timer gate types TOF, TON, TONR and TP. ResetIECTimerCoil is matched by
    /// the coil selector, so a part of that type returns null here.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyIecTimer(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.TOF:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateTOF(version);
          break;
        case GateTypeInternal.TON:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateTON(version);
          break;
        case GateTypeInternal.TONR:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateTONR(version);
          break;
        case GateTypeInternal.TP:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateTP(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps Inc and Dec, the two members of this family, to their own getters. Any other gate type
    /// returns null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyInc(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.Inc:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateInc(version);
          break;
        case GateTypeInternal.Dec:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateDec(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Only GateTypeInternal.Joker yields a getter result, and all other gate types return null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyJoker(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.Joker)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateJoker(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Only GateTypeInternal.Jump yields a getter result. JumpNot and JmpList are separate gate
    /// types with their own selectors, so they return null here.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyJump(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.Jump)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateJump(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Only the gate type spelled JmpList in GateTypeInternal yields a result, taken from
    /// GetRecalculateDebugStatusMethodForGateJumpList(version). The enum member and the getter are
    /// spelled differently, so a search for one name will not find the other.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyJumpList(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.JmpList)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateJumpList(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Only GateTypeInternal.JumpNot yields a getter result, and Jump parts give null here.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyJumpNot(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.JumpNot)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateJumpNot(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Maps the logic gate types A, O and X, which differ from And, Or and Xor of the
    /// extensible-input selector. A part with GateType X returns
    /// GetRecalculateDebugStatusMethodForGateX(version), while one with Xor returns null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyLogic(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.A:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateA(version);
          break;
        case GateTypeInternal.O:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateO(version);
          break;
        case GateTypeInternal.X:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateX(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Maps Mcra, McrClose and Mcrd. McrOpen has no case in this switch and returns null here,
    /// because it has a selector of its own.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyMcr(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      switch (recalcPart.GateType)
      {
        case GateTypeInternal.Mcra:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateMcra(version);
          break;
        case GateTypeInternal.McrClose:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateMcrClose(version);
          break;
        case GateTypeInternal.Mcrd:
          recalculateMethod = this.GetRecalculateDebugStatusMethodForGateMcrd(version);
          break;
      }
      return recalculateMethod;
    }

    /// <summary>
    /// Only GateTypeInternal.McrOpen yields a getter result. Every other gate type, including
    /// McrClose, returns null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyMcrOpen(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.McrOpen)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateMcrOpen(version);
      return recalculateMethod;
    }

    /// <summary>
    /// Only GateTypeInternal.Move yields a getter result, and any other gate type leaves the result
    /// null.
    /// </summary>
    private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyMove(
      DebugInformationPartV12_0 recalcPart,
      XmlVersionWrapper version)
    {
      RecalculateDebugStatusMethodForPartV12_0 recalculateMethod = (RecalculateDebugStatusMethodForPartV12_0) null;
      if (recalcPart.GateType == GateTypeInternal.Move)
        recalculateMethod = this.GetRecalculateDebugStatusMethodForGateMove(version);
      return recalculateMethod;
    }
  }
}
