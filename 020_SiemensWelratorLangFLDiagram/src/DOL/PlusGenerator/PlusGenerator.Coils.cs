/*
 * Generates plus code for one coil connection in a function-diagram net, picking the operator from
 * the part's gate command table for the fragment type, or its negated entry when the connection is
 * negated. The IEC timer/counter reset operator gets a dedicated statement with constant Count and
 * Value operands, EN/ENO wiring and a debug link to the operand's Q member. Any other operator
 * becomes a single statement on the wire's source operand, whose debug boolean read is linked as
 * its output.
 */
using System;
using Siemens.Welrator.PlcLanguages.HWInterface.PLCStation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Block.DOLInterface.Tasks;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLParser;
using Siemens.Welrator.PlcLanguages.Blocks;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Fragments;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLD.TextLad.Interface;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.BlockHandleInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentManager.Generator.WSTre;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.CrossReference.DOLInterface.CrossReferenceModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentManager.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator {
    /// <summary>
    /// Plus code generating methods for coils that can be used multiple times.
    /// </summary>
    internal static partial class PlusGenerator {
        /// <summary>
        /// Returns without generating anything when either argument is null; otherwise the
        /// connection's wire must carry plus generator wire data with a reference operand.
        /// </summary>
        public static void CoilOperandOnly(IFLDPartConnection con, IFLDPlusFragment frag) {
            if (con == null) return;
            if (frag == null) return;
            // If CoilOperand doesn't exist, a plus code for CheckSetCoil is not necessary, because
            // nothing happens when power flow arrives.
            var commands = con.Part.Gate.Commands[(int)frag.Type];
            PlusOperator plusOp = (PlusOperator)(con.Negated ? commands.negated : commands.command);

            IFLDWire c = con.Wire;
            IIdent sourceOperand = c.PlusGeneratorWireData().Reference.Operand;

            // The reset branch accepts only T_TIMER or T_COUNTER operands and throws
            // PlusGeneratorException for any other type; a timer passes 4 and a counter passes 7
            // as the Count constant.
            if (plusOp == (PlusOperator)CoilGenBase.ResetIECTimerCoil) {
                int countOffset = 0;
                TypeClass sourceOperandType = con.Net.Dependency.IdentInfo.TypeFromIdent(sourceOperand);
                if (sourceOperandType == TypeClass.T_TIMER) {
                    countOffset = 4;
                } else if (sourceOperandType == TypeClass.T_COUNTER) {
                    countOffset = 7;
                } else {
                    throw new PlusGeneratorException("Unknown parent operand type for the ResetIECTimerCoil");
                }
                // The BOOL read of the operand's Q member is created before the statement but can
                // only be linked to it as an input operand after the statement exists, at the end
                // of this branch.
                var destTimerQBit = frag.DebugInfo.ReadMember(sourceOperand, TypeClass.T_BOOL,
                    con.Net.Dependency.IdentInfo.sIECQ);
                destTimerQBit.Attach(con.Wire, TypeClass.T_BOOL).Attach(con.Part);

                IIdent countRef =
                    frag.CreateConstantRef(TypeClass.T_INT, con.Net.Dependency.IdentManager, countOffset, "Count");
                IIdent valueRef =
                    frag.CreateConstantRef(TypeClass.T_LINT, con.Net.Dependency.IdentManager, 0L, "Value");

                // Both constant references are tied to this connection's language element id, the
                // same id used for the statement operands.
                int statementId = con.GetLanguageElementId();
                IPlusStatement stmt = frag.GeneratesWithType(TypeClass.T_LINT, plusOp, con,
                	c.GetReference(), valueRef.ToReference(statementId), countRef.ToReference(statementId));

                // The temporary Count and Value constants are released after this statement rather
                // than living on.
                stmt.AddEndLifetime(countRef);
                stmt.AddEndLifetime(valueRef);
                stmt.NoInterrupt = true;
                // This instruction internally calls MV_R which requires a destination type that can't be LINT, use INT as fallback.
                stmt.Types[1] = TypeClass.T_INT;

                // The statement runs under the condition taken from the EN pin, and its ENO output
                // feeds the part's ENO pin.
                SetCondFromPin(con, stmt, PinNames.EN, frag);
                SetEnoFromPin(con.Part, stmt, PinNames.ENO);

                destTimerQBit.LinkInputOperandToRealStatement(stmt.ToRealStatement());
            } else {
                // IEC_CheckCoil is swapped for another operator based on the source operand's type
                // class; operands of any other type keep IEC_CheckCoil.
                if (plusOp == (PlusOperator)(CoilGenBase.IEC_CheckCoil)) {
                    var sourceType = c.PlusGeneratorWireData().Reference.Operand.Type.TypeClass;
                    if (sourceType == (TypeClass)29) {
                        plusOp = (PlusOperator)CoilGenBase.IEC_CheckSetCoil;
                    } else if (sourceType == (TypeClass)28) {
                        plusOp = (PlusOperator)CoilGenBase.DWordCheckCoil;
                    }
                }
                
                IPlusStatement stmt = frag.Generates(plusOp, con,
                    sourceOperand.ToReference(con.GetLanguageElementId()));
                // Unlike the reset branch, the wire's boolean debug read is linked as an output
                // operand of the generated statement.
                frag.DebugInfo.ReadBoolOperand(con.Wire).Attach(con.Wire, TypeClass.T_BOOL).Attach(con.Part)
                    .LinkOutputOperandToRealStatement(stmt.ToRealStatement());
            }
        }
    }
}
