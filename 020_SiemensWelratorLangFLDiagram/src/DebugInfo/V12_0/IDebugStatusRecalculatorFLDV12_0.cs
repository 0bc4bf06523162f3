/*
 * Declares one recalculation entry point per kind of diagram element, covering bit logic, coils,
 * comparison, arithmetic, conversion, string, time, counter, timer, jump, edge and move
 * operations. Every member takes the DebugInformationPartV12_0 to recalculate and returns an int,
 * so each fits the delegate type Func<DebugInformationPartV12_0, int>. The interface declares no
 * state or call order of its own.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
    internal interface IDebugStatusRecalculatorFLDV12_0
    {
        /// <summary>
        /// Declared outside the members region, yet with the same signature as every method inside
        /// it.
        /// </summary>
        int CalcCompare(DebugInformationPartV12_0 recalculationPart);

#region interface members
        /// <summary>
        /// Bit-logic combinations: contact, Or, And and Xor, with the OpenDB and OpenDI members
        /// placed between them.
        /// </summary>
        int CalcContact(DebugInformationPartV12_0 recalculationPart);
        int CalcOr(DebugInformationPartV12_0 recalculationPart);
        int CalcOpenDB(DebugInformationPartV12_0 recalculationPart);
        int CalcOpenDI(DebugInformationPartV12_0 recalculationPart);
        int CalcAnd(DebugInformationPartV12_0 recalculationPart);
        int CalcXor(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// Coil forms are split into separate members: reset of an IEC timer, plain, forward-only,
        /// FC, and return coils for a true/false or a value result.
        /// </summary>
        int CalcResetIECTimerCoil(DebugInformationPartV12_0 recalculationPart);
        int CalcCoil(DebugInformationPartV12_0 recalculationPart);
        int CalcCoilForwardOnly(DebugInformationPartV12_0 recalculationPart);
        int CalcFcCoil(DebugInformationPartV12_0 recalculationPart);
        int CalcReturnTrueOrFalseCoil(DebugInformationPartV12_0 recalculationPart);
        int CalcReturnValueCoil(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// OK and NotOK come as a pair; range, scale, normalize, Min and MCR close follow.
        /// </summary>
        int CalcOK(DebugInformationPartV12_0 recalculationPart);
        int CalcNotOK(DebugInformationPartV12_0 recalculationPart);
        int CalcRange(DebugInformationPartV12_0 recalculationPart);
        int CalcScale(DebugInformationPartV12_0 recalculationPart);
        int CalcNormalize(DebugInformationPartV12_0 recalculationPart);
        int CalcMin(DebugInformationPartV12_0 recalculationPart);
        int CalcMcrClose(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// String members start here with Mid, Delete, Insert, Replace and Find; Concat and the Len
        /// and Left members appear further down.
        /// </summary>
        int CalcMid(DebugInformationPartV12_0 recalculationPart);
        int CalcDelete(DebugInformationPartV12_0 recalculationPart);
        int CalcInsert(DebugInformationPartV12_0 recalculationPart);
        int CalcReplace(DebugInformationPartV12_0 recalculationPart);
        int CalcFind(DebugInformationPartV12_0 recalculationPart);
        int CalcInc(DebugInformationPartV12_0 recalculationPart);
        int CalcInv(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// Time operations: add, difference, combine and subtract.
        /// </summary>
        int CalcT_Add(DebugInformationPartV12_0 recalculationPart);
        int CalcT_Diff(DebugInformationPartV12_0 recalculationPart);
        int CalcT_Combine(DebugInformationPartV12_0 recalculationPart);
        int CalcT_Sub(DebugInformationPartV12_0 recalculationPart);
        int CalcConcat(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// Enco and Dec, then the arithmetic group Mul, Add, Sub, Div, Abs and Mod.
        /// </summary>
        int CalcEnco(DebugInformationPartV12_0 recalculationPart);
        int CalcDec(DebugInformationPartV12_0 recalculationPart);
        int CalcMul(DebugInformationPartV12_0 recalculationPart);
        int CalcAdd(DebugInformationPartV12_0 recalculationPart);
        int CalcSub(DebugInformationPartV12_0 recalculationPart);
        int CalcDiv(DebugInformationPartV12_0 recalculationPart);
        int CalcAbs(DebugInformationPartV12_0 recalculationPart);
        int CalcMod(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// ENO handling is spread over three members: this one for real outputs, CalcEno, and
        /// CalcEnoForNotRecalculateableBoxes.
        /// </summary>
        int CalcEnoForRealOutput(DebugInformationPartV12_0 recalculationPart);
        int CalcExpt(DebugInformationPartV12_0 recalculationPart);
        int CalcLimit(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// Rounding has four separate members: round, ceil, floor and trunc.
        /// </summary>
        int CalcRound(DebugInformationPartV12_0 recalculationPart);
        int CalcCeil(DebugInformationPartV12_0 recalculationPart);
        int CalcFloor(DebugInformationPartV12_0 recalculationPart);
        int CalcTrunc(DebugInformationPartV12_0 recalculationPart);
        int CalcConvert(DebugInformationPartV12_0 recalculationPart);
        int CalcTimeConvert(DebugInformationPartV12_0 recalculationPart);
        int CalcS_Conv(DebugInformationPartV12_0 recalculationPart);
        int CalcLen(DebugInformationPartV12_0 recalculationPart);
        int CalcLeft(DebugInformationPartV12_0 recalculationPart);
        int CalcEno(DebugInformationPartV12_0 recalculationPart);
        int CalcEnoForNotRecalculateableBoxes(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// A separate member exists for boxes that leave the RLO unchanged, distinct from the ENO
        /// members above it.
        /// </summary>
        int CalcBoxThatDoesNotChangeTheRLO(DebugInformationPartV12_0 recalculationPart);
        int CalcMove(DebugInformationPartV12_0 recalculationPart);
        int CalcMux(DebugInformationPartV12_0 recalculationPart);
        int CalcFieldWrite(DebugInformationPartV12_0 recalculationPart);
        int CalcFieldRead(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// Counters and timers each have a classic and an IEC variant, four members in all.
        /// </summary>
        int CalcClassicCounter(DebugInformationPartV12_0 recalculationPart);
        int CalcClassicTimer(DebugInformationPartV12_0 recalculationPart);
        int CalcIECCounter(DebugInformationPartV12_0 recalculationPart);
        int CalcIECTimer(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// Jumps come as plain, jump list and negated.
        /// </summary>
        int CalcJump(DebugInformationPartV12_0 recalculationPart);
        int CalcJumpList(DebugInformationPartV12_0 recalculationPart);
        int CalcJumpNegated(DebugInformationPartV12_0 recalculationPart);
        int CalcNot(DebugInformationPartV12_0 recalculationPart);
        int CalcSetCoil(DebugInformationPartV12_0 recalculationPart);
        int CalcNeg(DebugInformationPartV12_0 recalculationPart);
        /// <summary>
        /// Edge detection comes as box, coil and contact forms, each with a negative and a positive
        /// variant, six members in all.
        /// </summary>
        int CalcNegativeTriggerBox(DebugInformationPartV12_0 recalculationPart);
        int CalcPositiveTriggerBox(DebugInformationPartV12_0 recalculationPart);
        int CalcNegativeTriggerCoil(DebugInformationPartV12_0 recalculationPart);
        int CalcPositiveTriggerCoil(DebugInformationPartV12_0 recalculationPart);
        int CalcNegativeTriggerContact(DebugInformationPartV12_0 recalculationPart);
        int CalcPositiveTriggerContact(DebugInformationPartV12_0 recalculationPart);
        int CalcSwitch(DebugInformationPartV12_0 recalculationPart);
        int CalcSMove(DebugInformationPartV12_0 recalculationPart);
#endregion
    }
}
