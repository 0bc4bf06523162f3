/*
 * Classic STL variant of the V12_0 debug status recalculator. It keeps the base recalculator's
 * constructor dependencies and replaces each instruction calculation with one that returns 0 and
 * writes nothing to the debug value container. The one method with an effect is the
 * statement-level method: it copies the editor's first debug value into the RLO register slot of
 * the container's ident recalculation container, but only when that value's status is valid. The
 * three column getters return null, so asking this class for a recalculated column value yields
 * nothing.
 */
using System.Diagnostics.CodeAnalysis;
using OpenBracket = Siemens.Welrator.PlcLanguages.PLInterface.OpenBracket;
using AwlOperator = Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.DebugInfoInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.FLDBlockEditor;
using Siemens.Welrator.Lang.FLDiagram.TextLadCodeGen;
using Siemens.Welrator.Lang.FLDiagram.TextLadGenerator;
using Siemens.Welrator.Lang.ToplevelBuildModel;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using Siemens.Automation.Basics.ArrayProduct;
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.MppGen;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.STL
{
    /// <summary>
    /// Derives from the STL base recalculator; every override below either returns a constant or,
    /// for the statement method, forwards one debug value.
    /// </summary>
    internal class DebugStatusRecalculatorSTLClassicV12_0 : DebugStatusRecalculatorSTLBaseV12_0
    {
        /// <summary>
        /// Passes the ident cache facade and debug information factory to the base unchanged and
        /// keeps no state of its own.
        /// </summary>
        public DebugStatusRecalculatorSTLClassicV12_0(IIdentCacheFacade identCacheFacade, IDebugInformationFactory debugInformationFactory)
          : base(identCacheFacade, debugInformationFactory)
        {
        }

        /// <summary>
        /// The classic recalculator recalculates no column (its instruction overrides leave the container untouched), so
        /// no column value of a container is stale for it.
        /// </summary>
        protected override IDebugValueRecalculateableV12_0 GetCalcDebugValueForColumnRLO(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return null;
        }

        /// <summary>
        /// Operand column counterpart of the RLO getter above; returns null for any container.
        /// </summary>
        protected override IDebugValueRecalculateableV12_0 GetCalcDebugValueForColumnOperand(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return null;
        }

        /// <summary>
        /// Extra column counterpart; a null result means the container offers no recalculateable
        /// value for this column.
        /// </summary>
        protected override IDebugValueRecalculateableV12_0 GetCalcDebugValueForColumnExtra(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return null;
        }

        /// <summary>
        /// Seeds the RLO register of the recalculation container from the statement's own editor
        /// value rather than computing it from operands.
        /// </summary>
        public override int RecalculateStatementMethodDummy(DebugValueContainerSTLV12_0 statementDebugValueContainer)
        {
            // Stays 0 on every path, whether or not the register is written.
            int retVal = 0;

            // Guards three cases in order: a null array, an empty array, and a null first element.
            // In each case nothing is written and 0 is returned, so an absent editor value leaves
            // the RLO register as it was.
            if (statementDebugValueContainer.EditorDebugValues != null && statementDebugValueContainer.EditorDebugValues.Length >= 1 && statementDebugValueContainer.EditorDebugValues[0] != null)
            {
                // Only element 0 is read; any further editor values in the array are ignored. The
                // cast assumes the element implements IDebugValue.
                IDebugValue statementDebugValue = (IDebugValue)statementDebugValueContainer.EditorDebugValues[0];
                // A value whose status is not valid is not forwarded, which keeps a stale or
                // unknown status out of the RLO register.
                if (statementDebugValue.StatusValid)
                {
                    // The same debug value object is handed to the recalculation container, so
                    // later reads of the RLO register see whatever the editor value holds.
                    statementDebugValueContainer.IdentDebugValueRecalculationContainer.SetDebugValueForRLORegister(statementDebugValue);
                }
            }
            // Returns the same 0 that every instruction override in this class returns.
            return retVal;
        }

        /// <summary>
        /// The type argument is not read; the result is 0 for every type class.
        /// </summary>
        public override int CalcAdd(DebugValueContainerSTLV12_0 debugValueContainer, TypeClass type)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 and leaves the address register content of the container as it is.
        /// </summary>
        public override int CalcAddAr(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Assignment is not recalculated; the container keeps the values it already had.
        /// </summary>
        public override int CalcAssign(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// The word and double-word AND, OR and XOR variants that follow all return 0 without
        /// reading the container.
        /// </summary>
        public override int CalcAw_Ad(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcOw_Od(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcXw_Xd(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// The operator argument is ignored, so block end is treated the same for every operator.
        /// </summary>
        protected override int CalcBlockEnd(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator)
        {
            return 0;
        }

        /// <summary>
        /// Neither the operator nor the negation flag is read; a negated and a plain operand both
        /// give 0.
        /// </summary>
        protected override int CalcBooleanLogic(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator, bool negatedOperand)
        {
            return 0;
        }

        /// <summary>
        /// The BCD and integer conversions from here on do no conversion and return 0.
        /// </summary>
        public override int CalcBTI(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcBTD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// The comparison operation and the operand type are both ignored, so every comparison
        /// gives 0.
        /// </summary>
        public override int CalcCompare(DebugValueContainerSTLV12_0 debugValueContainer, GateTypeInternal operation, TypeClass operandType)
        {
            return 0;
        }

        public override int CalcCac_Car_Cdb(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Timer and counter calculations ignore their operator argument and return 0.
        /// </summary>
        protected override int CalcTimer(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator)
        {
            return 0;
        }

        protected override int CalcSimaticCounter(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator)
        {
            return 0;
        }

        /// <summary>
        /// Calls are not recalculated here; the operator is not read and the container is not
        /// modified.
        /// </summary>
        protected override int CalcCallInternal(DebugValueContainerSTLV12_0 debugValueContainer, AwlOperator awlOperator)
        {
            return 0;
        }

        public override int CalcCaw_Cad(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcClr(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// The integer and double arithmetic overrides from here on do no arithmetic and return 0.
        /// </summary>
        public override int CalcEqI(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcDivD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcDivI(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcDTB(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcFall(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcFree(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcITB(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcITD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Jumps return 0, so no jump condition is derived from the container.
        /// </summary>
        public override int CalcJumps(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Load instructions do not write an accumulator value into the container.
        /// </summary>
        public override int CalcL(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcLar(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcLStw(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcModD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcMulD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcMulI(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcNegD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcNegI(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcNot(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 for an opening bracket; no nesting state is pushed.
        /// </summary>
        public override int CalcOpenBracket(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 for push and pop; no accumulator contents are moved.
        /// </summary>
        public override int CalcPush_Pop(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcR(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcRealArithmethics(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Edge detection returns 0, so no rising or falling edge is recorded.
        /// </summary>
        public override int CalcRise(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// The rotate and rounding overrides from here on return 0 without reading operands.
        /// </summary>
        public override int CalcRLD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcRLDA(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcRRD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcRRDA(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcRND(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcRNDCeil(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcRNDFloor(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcTrunc(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Set, save and reset instructions return 0 and do not change the container's bit status.
        /// </summary>
        public override int CalcS(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcSave(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcSet(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// The operand type passed to the shift overrides is ignored; both directions return 0.
        /// </summary>
        protected override int CalcSL(DebugValueContainerSTLV12_0 debugValueContainer, TypeClass operandType)
        {
            return 0;
        }

        protected override int CalcSR(DebugValueContainerSTLV12_0 debugValueContainer, TypeClass operandType)
        {
            return 0;
        }

        public override int CalcSubD(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcSubI(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Transfer instructions return 0 and write no value into the container.
        /// </summary>
        public override int CalcT(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        public override int CalcTar(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 without updating the status word in the container.
        /// </summary>
        public override int CalcTStw(DebugValueContainerSTLV12_0 debugValueContainer)
        {
            return 0;
        }
    }
}
