/*
 * Recalculates the debug status of classic FLD parts by filling in the box and connection statuses
 * that the debug values leave open, and counts how many it sets. Most box types lead into CalcEno,
 * which hands binary families to CalcFamilyBinary and otherwise copies an off EN value onto the
 * box and ENO. CalcMove adds a look-at age fallback, while trigger contacts and CalcNot derive
 * wire statuses from their neighbours. Most paths first call EvaluateDebugValueForBoxStatus, which
 * can abort the step and picks the age. DebugStatusDetermined flags on parts and connections are
 * the shared state that stops repeated calls from recounting.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.IDataArea.DIArea.DOL;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.FL.Common;
using Siemens.Welrator.Lang.FLD.TextLad.SingleStatement.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DataAccess;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLExternal.DebugView;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLExternal.FLD;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.BlockInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.BlockInterfacePrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.IDataArea.DIArea.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.ResourceHandling;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.Gates;
using Siemens.Welrator.Lang.FLDiagram.Gates.SyntaxTree;
using Siemens.Welrator.Lang.FLDiagram.Interface;
using Siemens.Welrator.Lang.FLDiagram.Internal.CodeEditorPrivate.FLD.Interfaces;
using Siemens.Welrator.Lang.ResourceHandling.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD.Classic
{
    /// <summary>
    /// Calculates the TIA debug status for classic FLD parts from given debug values.
    /// </summary>
    internal class DebugStatusRecalculatorFLDClassicV12_0 : DebugStatusRecalculatorFLDBaseV12_0
    {
        /// <summary>
        /// Pin of a trigger contact that holds the operand.
        /// </summary>
        private const PinNames TriggerOperandPin = PinNames.pn_operand;

        /// <summary>
        /// Pin IN of a trigger contact.
        /// </summary>
        private const PinNames TriggerInputPin = PinNames.pn_bit;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugStatusRecalculatorFLDClassicV12_0"/> class.
        /// </summary>
        /// <param name="debugStatusRecalculatorFLDContext">context class.</param>
        public DebugStatusRecalculatorFLDClassicV12_0(IDebugStatusRecalculatorFLDContext debugStatusRecalculatorFLDContext) 
        : base(debugStatusRecalculatorFLDContext)
        {
        }

        /// <summary>
        /// Calculates the debug status for a FLD TIA binary part.
        /// </summary>
        /// <returns>Count of recalculated wires + output connections of the part + recalculated connections of the part.</returns>
        private int CalcFamilyBinary(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // result adds up the statuses this call newly determines: the count from
            // EvaluateDebugValueForBoxStatus, 1 or 2 from the branches below, and the count
            // SetOutWireToBoxStatus reports for the output wires.
            int result = 0;
            // connOperand1 holds the EN connection that feeds the box, and connResult holds the
            // ENO connection that receives the same status as the box when EN decides it.
            DebugInformationConnectionV12_0 connOperand1 = recalculationPart.GetRecalculationConnection(PinNames.EN);
            DebugInformationConnectionV12_0 connResult = recalculationPart.GetRecalculationConnection(PinNames.ENO);
            int age;
            bool abortRecalculation = false;

            // This snapshot of the determined flag is taken before EvaluateDebugValueForBoxStatus,
            // which may set the flag. The checks below compare against it to tell whether the
            // status was settled when the call began.
            bool partServiceCompleted = recalculationPart.DebugStatusDetermined;
            // Besides its count, this call yields the age to stamp on any status set below and the
            // abort flag.
            result += EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);

            // On abort, the count gathered so far is dropped and 0 is returned, so no connection
            // or wire is touched.
            if (abortRecalculation)
            {
                return 0;
            }

            // The box status is worked on in three cases: it is still open, it is settled but has
            // a positive Age, or EvaluateDebugValueForBoxStatus settled it just now while the
            // snapshot says it was open. A status settled before the call with Age 0 or less, or
            // with no status object, goes straight to the wire propagation.
            if ((!recalculationPart.DebugStatusDetermined) || (recalculationPart.DebugStatusDetermined && recalculationPart.DebugValueStatus != null && recalculationPart.DebugValueStatus.Age > 0) || (recalculationPart.DebugStatusDetermined && !partServiceCompleted))
            {
                // This is the value seen at EN through its connection. When it is null, only the
                // unconnected-EN branch below can act.
                IDebugValueRecalculateableV12_0 enDebugValue = GetDebugValueForEN(connOperand1);
                bool isEnConnected = IsEnConnected(recalculationPart);
                bool continueLogicFlowCheckDone = false;

                // Add, Sub, Mul, Div and Mod set the flag. It keeps them out of the unconnected-EN
                // branch and, with EN connected, lets only a false EN decide their status. Every
                // other gate type in this family leaves it false.
                switch (recalculationPart.GateType)
                {
                    case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Add:
                    case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Sub:
                    case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Mul:
                    case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Div:
                    case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Mod:
                    {
                        continueLogicFlowCheckDone = true;
                        break;
                    }
                }

                // With EN unconnected, a non-arithmetic box is set to StatusOn with the age from
                // EvaluateDebugValueForBoxStatus. An unconnected arithmetic box gets no status
                // here. DebugValueStatus is used without a null check, so it must exist at this
                // point.
                if ((!isEnConnected) && (!continueLogicFlowCheckDone))
                {
                    // Обновляем статус бокса.
                    recalculationPart.DebugValueStatus.SetCalcValue(
                        PlcDebugStatus.StatusOn,
                        age,
                        DebugValueJobFlags.ContinueLogicFlow | DebugValueJobFlags.SetContinueLogicFlowFromV13_0);
                    recalculationPart.DebugStatusDetermined = true;
                    // The box counts only when it was open at the start of the call, so a status
                    // already settled earlier adds nothing on a second call.
                    if (!partServiceCompleted)
                    {
                        ++result;
                    }
                }
                else if (isEnConnected && enDebugValue != null)
                {
                    // An arithmetic box takes the EN wire's status only when EN is false. A
                    // non-arithmetic box takes it whatever EN holds. Example: Add with EN false
                    // copies, Add with EN true does nothing, and a non-arithmetic box with EN true
                    // copies.
                    if (!enDebugValue.RawValueBoolean || !continueLogicFlowCheckDone)
                    {
                        // 1. Обновляем статус бокса.
                        DebugInformationWireV12_0 result_wire = connOperand1.RecalculationWire;
                        // The box and ENO both copy the status of the wire attached to EN, so ENO
                        // mirrors what reached the box.
                        recalculationPart.DebugValueStatus.SetCalcValue(result_wire.DebugValueStatus);
                        recalculationPart.DebugStatusDetermined = true;

                        // 2. Обновляем статус выходного соединения.
                        connResult.SetWireStatusValue(result_wire.DebugValueStatus);
                        connResult.DebugStatusDetermined = true;

                        // Two statuses are set, box and ENO, so 2 is added, again only when the
                        // box was open at the start. Example: a box open at the start with a false
                        // EN gives 2 before SetOutWireToBoxStatus adds its own count.
                        if (!partServiceCompleted)
                        {
                            result += 2;
                        }
                    }
                }
            }

            // Распространяем рассчитанный статус бокса по всем соединениям выходных проводов.
            result += SetOutWireToBoxStatus(recalculationPart);

            return result;
        }

        /// <summary>
        /// Vorbereiten des DBIElement for der Ausführung des DebugStatusCalculators für eine FLD-Coil.
        /// </summary>
        /// <param name="recalculationPart">FLD-Coil, welches für die Berechnung des Debug-Zustands vorbereitet wird </param>
        /// <returns>Anzahl der vorbereiteten Pins</returns>
        public override int CalcFcCoil(DebugInformationPartV12_0 recalculationPart)
        {
            // CalcCoilForwardOnly runs the normal forward coil calculation first. The rest is a
            // fallback, used only for a coil it left open whose own status object exists but is
            // invalid.
            int result = CalcCoilForwardOnly(recalculationPart);
            if (!recalculationPart.DebugStatusDetermined && recalculationPart.DebugValueStatus != null && !recalculationPart.DebugValueStatus.StatusValid)
            {
                // The fallback applies only when nothing is connected to the line-in pin, so no
                // incoming wire status is there to use.
                if (!IsLineInPinConnected(recalculationPart))
                {
                    IDebugValueRecalculateableV12_0 valueLookAtAge;
                    // The look-at age value is fetched from the part's DebugValueList under the
                    // key supplied by the classic DI element. A missing key or a null entry ends
                    // the fallback with no change.
                    if (recalculationPart.DebugValueList.TryGetValue(recalculationPart.FldDIElementClassic.GetLookAtKeyAge(),
                        out valueLookAtAge) && (valueLookAtAge != null))
                    {
                        if (valueLookAtAge.StatusValid)
                        {
                            // The coil is set to StatusOn, taking its age and job flags from the
                            // look-at age value rather than from the coil's own invalid status.
                            recalculationPart.DebugValueStatus.SetCalcValue(PlcDebugStatus.StatusOn, valueLookAtAge.Age, 
                                valueLookAtAge.JobFlags);
                            recalculationPart.DebugStatusDetermined = true;
                            // This is counted once, on top of what CalcCoilForwardOnly returned.
                            ++result;
                        }
                    }
                }
            }

            return result;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcResetIECTimerCoil(DebugInformationPartV12_0 recalculationPart)
        {
            // Only the null check runs. This part type gets no recalculated status here and always
            // adds 0 to the count.
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcReturnTrueOrFalseCoil(DebugInformationPartV12_0 recalculationPart)
        {
            // As with the reset timer coil, only the null check runs and the method always returns
            // 0.
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcReturnValueCoil(DebugInformationPartV12_0 recalculationPart)
        {
            // The return-value coil is only null-checked and contributes nothing to the
            // recalculation count.
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcOK(DebugInformationPartV12_0 recalculationPart)
        {
            // Only the null check runs for this part type, and the count is always 0.
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcNotOK(DebugInformationPartV12_0 recalculationPart)
        {
            // The same as CalcOK: a null check, then 0.
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcRange(DebugInformationPartV12_0 recalculationPart)
        {
            // The range part is only null-checked, and none of its statuses are set here.
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcJumpList(DebugInformationPartV12_0 recalculationPart)
        {
            // The jump list gets no recalculation beyond the null check, so it returns 0.
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcScale(DebugInformationPartV12_0 recalculationPart)
        {
            // The scale part is only null-checked, and the method always returns 0.
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            return 0;
        }
        
        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcMid(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Mid goes through CalcEno. CalcEno uses CalcFamilyBinary when the part's family type
            // is one of the binary families, and the EN/ENO rule otherwise.
            return CalcEno(recalculationPart);
        }
        
        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcDelete(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Delete shares the CalcEno path with Mid, Insert and Replace.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcInsert(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Insert is routed through CalcEno; the family type decides which rule applies.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcReplace(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Replace is routed through CalcEno as well.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcInc(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Increment uses the CalcEno path, so an off EN settles the box and ENO.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcEnco(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            // This part uses the CalcEno path after its own null check.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
	    public override int CalcDec(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Decrement uses the same CalcEno path as increment.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcMul(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Unlike Sub, Div and Mod, Mul passes through CalcEno's family-type test before it can
            // reach CalcFamilyBinary.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcAdd(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Add also goes through CalcEno's family-type test, not directly to CalcFamilyBinary.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcLimit(DebugInformationPartV12_0 recalculationPart) 
        { 
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Limit uses the CalcEno path.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
	    public override int CalcRound(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Round, Ceil, Floor and Trunc all use the CalcEno path.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
	    public override int CalcCeil(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Ceil uses the CalcEno path, like Round.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcFloor(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Floor uses the CalcEno path.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcTrunc(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            // Trunc uses the CalcEno path.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcTimeConvert(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            // Time conversion uses the CalcEno path.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcLen(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Len uses the CalcEno path.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcSMove(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // SMove is only null-checked and returns 0, unlike CalcMove.
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcS_Conv(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // This conversion part uses the CalcEno path.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcMux(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Mux uses the CalcEno path, so only EN and ENO are considered, not the selected
            // input.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcSwitch(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Switch uses the CalcEno path like Mux.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcFieldWrite(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            // Field write gets no recalculation beyond the null check.
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcFieldRead(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }
            // Field read gets no recalculation beyond the null check.
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcJumpNegated(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }

            // The negated jump is handled like a coil by the base CalcCoil.
            return CalcCoil(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcJump(DebugInformationPartV12_0 recalculationPart)
        {
             if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }

            // The plain jump also uses the base CalcCoil, the same as the negated jump.
            return CalcCoil(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcNot(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }

            // result counts the statuses set on the box, IN1 and OUT1 by the passes below.
            int result = 0;
            bool abortRecalculation = false;
            DebugInformationConnectionV12_0 connOperand1 = recalculationPart.GetRecalculationConnection(PinNames.IN1);
            DebugInformationConnectionV12_0 connResult = recalculationPart.GetRecalculationConnection(PinNames.OUT1);
            // CalcStatus is called directly rather than through EvaluateDebugValueForBoxStatus, so
            // that method's extra steps (settling a valid status, choosing an age) do not run. On
            // abort the count from CalcStatus is returned, not 0.
            result += this.CalcStatus(recalculationPart, out abortRecalculation);

            if (abortRecalculation)
            {
                return result;
            }

            // The forward pass starts from IN1 and is enabled by a configuration flag. It runs
            // before the backward pass, so a box settled here is skipped by the first backward
            // check.
            if (DebugInformationConfig.RecalculateFldStatusForward)
            {
                // Есть состояния на входном соединении.
                if (connOperand1 != null && connOperand1.DebugStatusDetermined && !recalculationPart.DebugStatusDetermined)
                {
                    // Once the input is known, the box is set to StatusOn whatever the input's
                    // value. Only the input's age is taken, together with the ContinueLogicFlow
                    // flags.
                    IDebugValueRecalculateableV12_0 valueInput = connOperand1.GetWireStatusValue();
                    recalculationPart.DebugValueStatus.SetCalcValue(PlcDebugStatus.StatusOn, 
                    valueInput.Age, DebugValueJobFlags.ContinueLogicFlow | DebugValueJobFlags.SetContinueLogicFlowFromV13_0);
                    recalculationPart.DebugStatusDetermined = true;
                    ++result;
                }
                
                // Есть состояние на входном соединении, обновляем выходное соединение.
                if (connOperand1 != null && connOperand1.DebugStatusDetermined && connResult != null && !connResult.DebugStatusDetermined)
                {
                    // OUT1 gets the inverse of IN1: StatusOff becomes StatusOn and any other raw
                    // value becomes StatusOff, keeping the input's age and job flags. Example: IN1
                    // StatusOn gives OUT1 StatusOff.
                    IDebugValueRecalculateableV12_0 valueInput = connOperand1.GetWireStatusValue();
                    connResult.SetWireStatusValue((valueInput.RawValueInteger == PlcDebugStatus.StatusOff ? PlcDebugStatus.StatusOn : 
                        PlcDebugStatus.StatusOff), valueInput.Age, valueInput.JobFlags);
                    ++result;
                }
            }

            // The backward pass, enabled by its own configuration flag, uses a known OUT1 status
            // to settle the box and, by the same inversion, the IN1 wire.
            if (DebugInformationConfig.RecalculateFldStatusBackward)
            {
                // valueOutput is null when there is no OUT1 connection, and both backward steps
                // then do nothing.
                IDebugValueRecalculateableV12_0 valueOutput = (connResult == null) ? null : connResult.GetWireStatusValue();

                if (connResult != null && connResult.DebugStatusDetermined && valueOutput != null && 
                    !recalculationPart.DebugStatusDetermined)
                {
                    // As in the forward pass, the box is set to StatusOn with the output's age
                    // whatever the output's value.
                    recalculationPart.DebugValueStatus.SetCalcValue(PlcDebugStatus.StatusOn, valueOutput.Age, 
                    DebugValueJobFlags.ContinueLogicFlow | DebugValueJobFlags.SetContinueLogicFlowFromV13_0);
                    recalculationPart.DebugStatusDetermined = true;
                    ++result;
                }

                if (connOperand1 != null && !connOperand1.DebugStatusDetermined && connResult != null && 
                    connResult.DebugStatusDetermined && valueOutput != null)
                {
                    // IN1 gets the inverse of OUT1 with the output's age and job flags. Example:
                    // OUT1 StatusOff gives IN1 StatusOn.
                    connOperand1.SetWireStatusValue((valueOutput.RawValueInteger == PlcDebugStatus.StatusOff ? 
                        PlcDebugStatus.StatusOn : PlcDebugStatus.StatusOff), valueOutput.Age, valueOutput.JobFlags);
                    ++result;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Set coils, trigger boxes and trigger coils all use only the base forward coil
        /// calculation after their null check.
        /// </summary>
        public override int CalcSetCoil(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            return this.CalcCoilForwardOnly(recalculationPart);
        }
    
        /// <summary>
        /// The negative trigger box uses the same forward-only coil calculation as a set coil.
        /// </summary>
        public override int CalcNegativeTriggerBox(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            return this.CalcCoilForwardOnly(recalculationPart);
        }

        /// <summary>
        /// The positive trigger box uses the same forward-only coil calculation.
        /// </summary>
        public override int CalcPositiveTriggerBox(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            return this.CalcCoilForwardOnly(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcNegativeTriggerCoil(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Trigger coils, unlike trigger contacts, need no operand or IN handling here.
            return this.CalcCoilForwardOnly(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcPositiveTriggerCoil(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // The positive trigger coil uses the forward-only coil calculation, the same as the
            // negative one.
            return this.CalcCoilForwardOnly(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcNegativeTriggerContact(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            int result = 0;
	        // Four connections are read: line-in from the pin the part reports as its line input,
	        // OUT1 as the result, and the operand and IN pins named by the two constants.
	        DebugInformationConnectionV12_0 connLineIn = recalculationPart.GetRecalculationConnection(recalculationPart.GetLineInPin(recalculationPart.PartAttributes).UId);
            DebugInformationConnectionV12_0 connOperand1 = recalculationPart.GetRecalculationConnection(PinNames.OUT1);
            DebugInformationConnectionV12_0 connOperand3 = recalculationPart.GetRecalculationConnection(TriggerOperandPin);
            DebugInformationConnectionV12_0 connOperand2 = recalculationPart.GetRecalculationConnection(TriggerInputPin);

            bool abortRecalculation = false;
            int age;

            // The age returned here is used when a constant operand settles the box below.
            result += EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);

            if (abortRecalculation)
            {
                return 0;
            }

            // The box status is taken from the operand only while nothing has settled it and the
            // operand pin is connected.
            if ((!recalculationPart.DebugStatusDetermined) && (connOperand3 != null))
            {
                IDebugValueRecalculateableV12_0 valueInput = null;
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant = null;
                // This returns the operand's debug value and, through the out parameter, a
                // constant when the operand is one. Both results are checked for null before use.
                valueInput = GetDebugValueForInParameter(connOperand3, out constant);

                // A valid operand value is copied into the box status and counted. The status
                // object is created first when the part has none.
                if ((valueInput != null) && valueInput.StatusValid)
                {
                    if (recalculationPart.DebugValueStatus == null)
                    {
                        recalculationPart.DebugValueStatus = recalculationPart.GetNewDebugValue(null, recalculationPart.UId);
                    }
                    recalculationPart.DebugValueStatus.SetCalcValue(valueInput);
                    recalculationPart.DebugStatusDetermined = true;
                    ++result;
                }
                else if (constant != null)
                {
                    // Without a valid operand value, a constant operand still settles the box: its
                    // WordVal is stored with the evaluated age. This case sets the flag but does
                    // not add to the count.
                    if (recalculationPart.DebugValueStatus == null)
                    {
                        recalculationPart.DebugValueStatus = recalculationPart.GetNewDebugValue(null, recalculationPart.UId);
                    }

                    recalculationPart.DebugValueStatus.SetCalcValue(
                        constant.ConstantValue.WordVal,
                        age,
                        DebugValueJobFlags.ContinueLogicFlow | DebugValueJobFlags.SetContinueLogicFlowFromV13_0);
                    recalculationPart.DebugStatusDetermined = true;
                }
            }

            /* INTERFACE_V1
             * EN_1 = Linker Wire  - I_0                   EN_1 = Linker Wire - I_0
             * EN_2 = IN - I_0                             EN_2 = IN - I_0
             * EN_3 = Symbol - Q_0                         EN_3 = Result Wire - Q_0
             */

            /* INTERFACE_V2
             * EN_Pre = EN_2 = "INPUT IN named IN"         EN_Pre = Input IN - named IN == FALSE
             * EN_PreV123 = null                           EN_PreV123 = Input IN - named TRUE
             * EN = FIP                                    EN = Status of FIP
             */

            if (recalculationPart.DebugStatusDetermined && (connLineIn != null) && connLineIn.DebugStatusDetermined &&
                  (connOperand2 != null) && connOperand2.DebugStatusDetermined &&
                  (connOperand1 != null) && !connOperand1.DebugStatusDetermined)
            {
                // This block runs only when the box, line-in and IN are all determined and OUT1 is
                // still open. It sets OUT1 and returns right away.
                IDebugValueRecalculateableV12_0 linePin = connLineIn.GetWireStatusValue();
                IDebugValueRecalculateableV12_0 inputPinIN = connOperand2.GetWireStatusValue();
                
                // If the box, line-in or IN has no status value, the method returns 0 and drops
                // any count gathered earlier in this call.
                if (recalculationPart.DebugValueStatus != null && linePin != null && inputPinIN != null)
                {
                    // The box status is copied straight to OUT1 only when it is valid-if-no-OR,
                    // the network is not FBD, and its OR value is false. The cast expects such a
                    // status to be a DebugValueFldValidIfNoOR.
                    var stausValidIfNoOr = recalculationPart.DebugValueStatus.StatusValidIfNoOR;
                   
                    if (stausValidIfNoOr
                        && (recalculationPart.DebugInformationNet.ProgrammingLanguage != ProgrammingLanguage.FBD) 
                        && !((DebugValueFldValidIfNoOR)recalculationPart.DebugValueStatus).OrValueBool)
                    {
                        connOperand1.SetWireStatusValue(recalculationPart.DebugValueStatus);
                        return 1;
                    }
                    else
                    {
                        // Otherwise OUT1 is the bitwise AND of three raw values: the line-in
                        // value, the inverted box status (StatusOn becomes StatusOff, anything
                        // else StatusOn) and the IN value. Example: line-in on, box StatusOff and
                        // IN on give on & on & on, which is on.
                        connOperand1.SetWireStatusValue(linePin.RawValueInteger & (recalculationPart.DebugValueStatus
                            .RawValueInteger == PlcDebugStatus.StatusOn ? PlcDebugStatus.StatusOff : PlcDebugStatus.StatusOn) & inputPinIN.RawValueInteger,
                            recalculationPart.DebugValueStatus.Age, recalculationPart.DebugValueStatus.JobFlags);
                        // Either branch sets one output status, so 1 is returned in place of the
                        // running count.
                        return 1;
                    }
                }
                else
                {
                    return 0;
                }
            }

            return result;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcPositiveTriggerContact(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            int result = 0;
            // The connections are the same four as in the negative contact: line-in, OUT1, operand
            // and IN.
            DebugInformationConnectionV12_0 connLineIn = recalculationPart.GetRecalculationConnection(recalculationPart.GetLineInPin(recalculationPart.PartAttributes).UId);
            DebugInformationConnectionV12_0 connOperand1 = recalculationPart.GetRecalculationConnection(PinNames.OUT1);
            DebugInformationConnectionV12_0 connOperand3 = recalculationPart.GetRecalculationConnection(TriggerOperandPin);
            DebugInformationConnectionV12_0 connOperand2 = recalculationPart.GetRecalculationConnection(TriggerInputPin);

            bool abortRecalculation = false;
            int age;

            // EvaluateDebugValueForBoxStatus may already settle the box from its own valid status,
            // which skips the operand step.
            result += EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);

            if (abortRecalculation)
            {
                return 0;
            }

            if ((!recalculationPart.DebugStatusDetermined) && (connOperand3 != null))
            {
                IDebugValueRecalculateableV12_0 valueInput = null;
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant = null;
                valueInput = GetDebugValueForInParameter(connOperand3, out constant);

                // A valid operand value is copied and counted; a constant operand below sets the
                // status without counting.
                if ((valueInput != null) && valueInput.StatusValid)
                {
                    if (recalculationPart.DebugValueStatus == null)
                    {
                        recalculationPart.DebugValueStatus = recalculationPart.GetNewDebugValue(null, recalculationPart.UId);
                    }
                    recalculationPart.DebugValueStatus.SetCalcValue(valueInput);
                    recalculationPart.DebugStatusDetermined = true;
                    ++result;
                }
                else if (constant != null)
                {
                    if (recalculationPart.DebugValueStatus == null)
                    {
                        recalculationPart.DebugValueStatus = recalculationPart.GetNewDebugValue(null, recalculationPart.UId);
                    }

                    // The constant's WordVal becomes the box status, with the age from
                    // EvaluateDebugValueForBoxStatus and the ContinueLogicFlow flags.
                    recalculationPart.DebugValueStatus.SetCalcValue(
                        constant.ConstantValue.WordVal,
                        age,
                        DebugValueJobFlags.ContinueLogicFlow | DebugValueJobFlags.SetContinueLogicFlowFromV13_0);
                    recalculationPart.DebugStatusDetermined = true;
                }
            }

            /* INTERFACE_V1
             * EN_1 = Linker Wire  - I_0                   EN_1 = Linker Wire - I_0             
             * EN_2 = IN - I_0                             EN_2 = IN - I_0
             * EN_3 = Symbol - Q_0                         EN_3 = Result Wire - Q_0
             */

            /* INTERFACE_V2
             * EN_Pre = EN_2 = "INPUT IN named IN"         EN_Pre = Input IN - named IN == FALSE
             * EN_PreV123 = null                           EN_PreV123 = Input IN - named TRUE
             * EN = FIP                                    EN = Status of FIP
             */

            if (recalculationPart.DebugStatusDetermined && (connLineIn != null) && connLineIn.DebugStatusDetermined &&
                  (connOperand2 != null) && connOperand2.DebugStatusDetermined &&
                  (connOperand1 != null) && !connOperand1.DebugStatusDetermined)
            {
                IDebugValueRecalculateableV12_0 linePin = connLineIn.GetWireStatusValue();
                IDebugValueRecalculateableV12_0 inputPinIN = connOperand2.GetWireStatusValue();

                // A missing status value on the box, line-in or IN returns 0.
                if (recalculationPart.DebugValueStatus != null && linePin != null && inputPinIN != null)
                {
                    // The direct copy differs from the negative contact. In an FBD network it is
                    // still allowed when IsDIValidForKop accepts the DI element of the OUT1 wire.
                    // It also needs a valid-if-no-OR status with a false OR value.
                    var stausValidIfNoOr = recalculationPart.DebugValueStatus.StatusValidIfNoOR;
                    if (stausValidIfNoOr)
                    {
                        if ((recalculationPart.DebugInformationNet.ProgrammingLanguage != ProgrammingLanguage.FBD) || 
                             IsDIValidForKop(connOperand1.RecalculationWire.FldDIElementClassic))
                        {
                            if (!((DebugValueFldValidIfNoOR)recalculationPart.DebugValueStatus).OrValueBool)
                            {
                                connOperand1.SetWireStatusValue(recalculationPart.DebugValueStatus);
                                return 1;
                            }
                        }
                    }
                    // Otherwise OUT1 is the AND of the line-in value, the box status as it is, and
                    // the inverted IN value. Example: line-in on, box on and IN StatusOff give on
                    // & on & on, which is on.
                    connOperand1.SetWireStatusValue(linePin.RawValueInteger & recalculationPart.DebugValueStatus.RawValueInteger &
                        (inputPinIN.RawValueInteger == PlcDebugStatus.StatusOn ? PlcDebugStatus.StatusOff : PlcDebugStatus.StatusOn),
                        recalculationPart.DebugValueStatus.Age, recalculationPart.DebugValueStatus.JobFlags);
                    // One output status was set, so 1 is returned.
                    return 1;
                }
                else
                {
                    return 0;
                }
            }

            return result;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcEno(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Parts of the Binary, BinaryFixedIN2, BinaryExpt, BinaryNoTemplates or
            // ExtensibleInput family are handled entirely by CalcFamilyBinary. Only other family
            // types use the EN/ENO rule below.
            if (recalculationPart.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Binary
                || recalculationPart.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.BinaryFixedIN2
                || recalculationPart.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.BinaryExpt
                || recalculationPart.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.BinaryNoTemplates
                || recalculationPart.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.ExtensibleInput)
            {
                return CalcFamilyBinary(recalculationPart);
            }

            int result = 0;
            DebugInformationConnectionV12_0 connEN = recalculationPart.GetRecalculationConnection(PinNames.EN);
            DebugInformationConnectionV12_0 connENO = recalculationPart.GetRecalculationConnection(PinNames.ENO);

            int age;
            bool abortRecalculation = false;
            // The evaluated age is not used in this path; only the count and the abort flag
            // matter.
            result += EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);

            if (abortRecalculation)
            {
                return 0;
            }

            // A determined status is revisited only when its Age is positive. Unlike
            // CalcFamilyBinary, there is no separate case for a status settled during this call.
            if ((!recalculationPart.DebugStatusDetermined) || (recalculationPart.DebugStatusDetermined && recalculationPart.DebugValueStatus != null
                && recalculationPart.DebugValueStatus.Age > 0))
            {
                IDebugValueRecalculateableV12_0 valueInputPinEN = GetDebugValueForEN(connEN);

                // Only an EN value of StatusOff decides anything here: the box and ENO copy it. An
                // on EN, or no EN value, leaves them unchanged.
                if (valueInputPinEN != null && valueInputPinEN.RawValueInteger == PlcDebugStatus.StatusOff)
                {
                    // This flag is read after EvaluateDebugValueForBoxStatus, so a status settled
                    // there is not counted a second time here.
                    bool oldContinueLogicFlowState = recalculationPart.DebugStatusDetermined;
                    // Обновляем статус бокса.
                    recalculationPart.DebugValueStatus.SetCalcValue(valueInputPinEN);
                    recalculationPart.DebugStatusDetermined = true;

                    // Обновляем статус ENO.
                    if (connENO != null)
                    {
                        connENO.SetWireStatusValue(valueInputPinEN);
                        connENO.DebugStatusDetermined = true;
                    }

                    if (!oldContinueLogicFlowState)
                    {
                        // Adds 1 for the box alone or 2 when ENO is also set, and nothing when the
                        // box was already determined.
                        result += connENO == null ? 1 : 2;
                    }
                }
            }

            // Распространяем рассчитанный статус бокса по всем соединениям выходных проводов.
            result += SetOutWireToBoxStatus(recalculationPart);

            return result;
        }

        /// <summary>
        /// Determines whether the DI is valid for KOP.
        /// </summary>
        /// <param name="diElement">The di element.</param>
        /// <returns>True if FLD_DIElement is valid for KOP 
        /// (Information about valid presentation for KOP is stored in DI
        /// element as LookAtPoint status).</returns>
        protected override bool IsDIValidForKop(IDebugInformationCollectionKeyProvider diElement)
        {
	    	// A missing element is never valid.
	    	if (diElement == null)
            {
                return false;
            }

            // Only classic FLD DI elements are checked; an element of any other type counts as
            // valid.
            if (diElement is DebugInformationFLDClassicV12_0)
            {
                var fldDiClassic = (DebugInformationFLDClassicV12_0) diElement;
                var lookAtPointStatus = fldDiClassic.GetLookAtPointStatus();

                // A classic element without a look-at point status is invalid, as is one whose
                // status sets DIInvalidForKop.
                if (lookAtPointStatus == null)
                {
                    return false;
                }

                if (lookAtPointStatus.DIInvalidForKop)
                {
                    return false;
                }
            }

			return true;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcMove(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            int result = 0;
            int age;
            bool abortRecalculation = false;
            // The abort check comes before the connections are read, so an aborted call reads no
            // connection.
            result += EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);

            if (abortRecalculation)
            {
                return 0;
            }

            DebugInformationConnectionV12_0 connEN = recalculationPart.GetRecalculationConnection(PinNames.EN);
            DebugInformationConnectionV12_0 connENO = recalculationPart.GetRecalculationConnection(PinNames.ENO);

            // This is the same revisit rule as in CalcEno: an open status, or a settled one with a
            // positive Age.
            if ((!recalculationPart.DebugStatusDetermined) || (recalculationPart.DebugStatusDetermined && recalculationPart.DebugValueStatus != null
                && recalculationPart.DebugValueStatus.Age > 0))
            {
                // This flag is captured after EvaluateDebugValueForBoxStatus, so only a status set
                // in this block is counted.
                bool oldContinueLogicFlowState = recalculationPart.DebugStatusDetermined;
                IDebugValueRecalculateableV12_0 inputPinENValue = GetDebugValueForEN(connEN);

                // An off EN settles the box and ENO with the EN value, the same as in CalcEno.
                if (inputPinENValue != null && inputPinENValue.RawValueInteger == PlcDebugStatus.StatusOff)
                {
                    // Обновляем статус бокса.
                    DebugInformationWireV12_0 resultWire = connEN.RecalculationWire;

                    recalculationPart.DebugValueStatus.SetCalcValue(inputPinENValue);
                    recalculationPart.DebugStatusDetermined = true;

                    // Обновляем статус ENO.
                    if (connENO != null)
                    {
                        connENO.SetWireStatusValue(inputPinENValue);
                        connENO.DebugStatusDetermined = true;
                    }

                    if (!oldContinueLogicFlowState)
                    {
                        result += connENO == null ? 1 : 2;
                    }
                }
            }

            // This is a fallback for a box still open. If the classic DI element has a look-at age
            // point but no look-at status point, and the value under the age key is valid, the box
            // is treated as being in the logic flow.
            if (!recalculationPart.DebugStatusDetermined)
            {
                DebugInformationFLDClassicV12_0 diElement = recalculationPart.FldDIElementClassic;
                DebugInformationFLDClassicV12_0.LookAtPoint lookAtStatus = diElement == null ? null : diElement.GetLookAtPointStatus();
                DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = diElement == null ? null : diElement.GetLookAtPointAge();
                IDebugValueRecalculateableV12_0 valueLookAtAge;

                // A missing DI element or key leaves valueLookAtAge null, which skips the
                // fallback.
                if ((diElement == null) || !recalculationPart.DebugValueList.TryGetValue(diElement.GetLookAtKeyAge(), out valueLookAtAge))
                {
                    valueLookAtAge = null;
                }

                if ((lookAtStatus == null) && (lookAtPoint != null)
                    && (valueLookAtAge != null) && valueLookAtAge.StatusValid)
                {
                    // The box is set to StatusOn with the look-at age and the ContinueLogicFlow
                    // flags, and counted once.
                    recalculationPart.DebugValueStatus.SetCalcValue(PlcDebugStatus.StatusOn, valueLookAtAge.Age, DebugValueJobFlags.ContinueLogicFlow | 
                        DebugValueJobFlags.SetContinueLogicFlowFromV13_0);
                    recalculationPart.DebugStatusDetermined = true;
                    ++result;
                }
            }

            // Распространяем рассчитанный статус бокса по всем соединениям выходных проводов.
            result += SetOutWireToBoxStatus(recalculationPart);

            return result;
        }

        /// <summary>
        /// An output that is not BOOL uses CalcMove. A BOOL output is treated as a box that does
        /// not change the RLO, which ends in CalcEno.
        /// </summary>
        public override int CalcInv(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart.GetOperandTypeOfConnection(PinNames.OUT1) != TypeClass.BOOL)
                return CalcMove(recalculationPart);
            else
                return CalcBoxThatDoesNotChangeTheRLO(recalculationPart);
        }

        /// <summary>
        /// This reverses CalcInv's test: a BOOL output uses CalcMove and any other output type uses
        /// CalcEno.
        /// </summary>
        public override int CalcNeg(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart.GetOperandTypeOfConnection(PinNames.OUT1) == TypeClass.BOOL)
                return CalcMove(recalculationPart);
            else
                return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcAbs(DebugInformationPartV12_0 recalculationPart)
        {
            // The null check happens inside CalcMove.
            return CalcMove(recalculationPart);
        }

        /// <summary>
        /// Only a BIT output goes through CalcEno; every other output type uses CalcMove.
        /// </summary>
        public override int CalcConvert(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart.GetOperandTypeOfConnection(PinNames.OUT1) != TypeClass.BIT)
                return CalcMove(recalculationPart);
            else
                return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcOpenDB(DebugInformationPartV12_0 recalculationPart)
        {
            // Opening a DB is handled by CalcMove, which does the null check.
            return CalcMove(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcOpenDI(DebugInformationPartV12_0 recalculationPart)
        {
            // Opening a DI is handled by CalcMove, like opening a DB.
            return CalcMove(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcT_Add(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // This goes straight to CalcFamilyBinary without CalcEno's family-type test, so the
            // binary-family rule applies whatever the part's family type.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcT_Sub(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // As with T_Add, the binary-family rule is applied directly.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcT_Diff(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // T_Diff uses CalcEno, so its family type decides the rule.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcT_Combine(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // T_Combine uses CalcMove, including its look-at age fallback.
            return CalcMove(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcSub(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Sub goes directly to CalcFamilyBinary, where its gate type also marks it arithmetic.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcDiv(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Div goes directly to CalcFamilyBinary.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcNormalize(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Normalize is only null-checked and returns 0.
            return 0;
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcMod(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Mod goes directly to CalcFamilyBinary.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>.
        public override int CalcEnoForRealOutput(DebugInformationPartV12_0 recalculationPart)
        {
             if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Real-output boxes use the plain CalcEno path.
            return CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcExpt(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Expt goes directly to CalcFamilyBinary, the same rule CalcEno would pick for the
            // BinaryExpt family.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcConcat(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Concat, Find and Left all use CalcFamilyBinary directly.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcFind(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Find uses CalcFamilyBinary directly.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcLeft(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }
            // Left uses CalcFamilyBinary directly.
            return CalcFamilyBinary(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        public override int CalcBoxThatDoesNotChangeTheRLO(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // A box that does not change the RLO is handled by the plain CalcEno path.
            return this.CalcEno(recalculationPart);
        }

        /// <exception cref="ArgumentNullException"><paramref name="recalculationPart"/> is <see langword="null"/>.</exception>
        protected override int EvaluateDebugValueForBoxStatus(DebugInformationPartV12_0 recalculationPart, out int age, out bool abortRecalculation)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            int result = 0;
            age = NetworkAge; // Why NetworkAge? Set the debug value status age to the value of the network age for visibility: the box is in the network but not in the logic flow.
            abortRecalculation = false;
	    	// CalcStatus runs first. When it asks to abort, the age stays at NetworkAge and only
	    	// its count is returned.
	    	result += CalcStatus(recalculationPart, out abortRecalculation);
            if (abortRecalculation)
            {
                return result;
            }
            // A valid status that is not yet settled is settled here and counted once, and its own
            // age replaces NetworkAge. DebugValueStatus is read without a null check, so it must
            // exist after CalcStatus.
            if (recalculationPart.DebugValueStatus.StatusValid && (!recalculationPart.DebugStatusDetermined))
            {
                recalculationPart.DebugStatusDetermined = true;
                age = recalculationPart.DebugValueStatus.Age;
                ++result;
            }
            // A valid look-at age value in DebugValueList overrides the age in every case, even
            // for a status settled before this call. Example: NetworkAge 5, own age 3 and look-at
            // age 7 give age 7.
            var diElement = recalculationPart.FldDIElementClassic;
            IDebugValueRecalculateableV12_0 valueLookAtAge;

            if (diElement != null && diElement != null && recalculationPart.DebugValueList != null &&
                recalculationPart.DebugValueList.TryGetValue(diElement.GetLookAtKeyAge(), out valueLookAtAge)
                && valueLookAtAge.StatusValid)
            {
                age = valueLookAtAge.Age;
            }

            // The return value counts only statuses settled by CalcStatus and by the step above;
            // choosing the age never adds to it.
            return result;
        }

        /// <summary>
        /// This is a variant of CalcEno's EN rule. Only a box still open after
        /// EvaluateDebugValueForBoxStatus is considered, only the box status is set, and ENO is not
        /// written here.
        /// </summary>
        public override int CalcEnoForNotRecalculateableBoxes(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new System.ArgumentNullException("recalculationPart");
            }

            int result = 0;
            DebugInformationConnectionV12_0 connEN = recalculationPart.GetRecalculationConnection(PinNames.EN);
            DebugInformationConnectionV12_0 connENO = recalculationPart.GetRecalculationConnection(PinNames.ENO);

            int age;
            bool abortRecalculation = false;
            result += EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);

            if (abortRecalculation)
            {
                return 0;
            }

            if (!recalculationPart.DebugStatusDetermined)
            {
                IDebugValueRecalculateableV12_0 valueInputPinEN = GetDebugValueForEN(connEN);

                // An EN raw value of 0 settles the box; any other value, or no EN value, leaves it
                // open.
                if (valueInputPinEN != null && valueInputPinEN.RawValueInteger == 0)
                {
                    // The wire is looked up again on the part by the UId of the EN connection's
                    // wire. Its status, not the EN value object, is copied to the box.
                    DebugInformationWireV12_0 resultWire = recalculationPart.GetRecalculationWire(connEN.RecalculationWire.UId);

                    // Обновляем статус бокса.
                    recalculationPart.DebugValueStatus.SetCalcValue(resultWire.DebugValueStatus);
                    recalculationPart.DebugStatusDetermined = true;
                    // This is counted once; SetOutWireToBoxStatus then adds its count for the
                    // output wires.
                    ++result;
                }
            }

            // Распространяем рассчитанный статус бокса по всем соединениям выходных проводов.
            result += SetOutWireToBoxStatus(recalculationPart);

            return result;
        }
    }
}
