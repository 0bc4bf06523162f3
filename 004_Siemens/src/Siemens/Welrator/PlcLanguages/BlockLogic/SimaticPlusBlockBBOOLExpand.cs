/*
 * Rewrites a list of PLC statements in place so that instructions touching byte-sized boolean
 * operands use byte-boolean variants. Expand walks the statements. For each statement whose
 * operation is a key of the operator map, it finds the operand indices whose identifiers are
 * flagged as byte-bool and turns the BOOL type slot each of those operands refers to into BBOOL.
 * It then picks a new operation: ALL_TYPE, CONCATENATE and OR are decided by where the byte-bool
 * operands sit and how many there are, while every other key takes its mapped operator.
 * SetNewOperation rebuilds the type list for the new operation and checks that operands plus types
 * match the new parameter description.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockLogic.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Errors;
using Siemens.Welrator.Lang.Exceptions;
using Siemens.Welrator.Lang.Exceptions.Decorators;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Holds no state besides the statement list and two lookup tables, so one instance can run
    /// Expand over its list. Each run changes the statement objects themselves.
    /// </summary>
    public sealed class SimaticPlusBlockBBOOLExpand
    {
        /// <summary>
        /// A null list is rejected at once, so Expand never has to check for it.
        /// </summary>
        public SimaticPlusBlockBBOOLExpand(IList<IBaseStatement> statements)
        {
            if (statements == null)
            {
                throw new BlockLogicException("Expect statement list");
            }
            m_Statements = statements;
        }

        /// <summary>
        /// Kept by reference, not copied. Expand changes the caller's statement objects directly,
        /// so the caller sees the rewritten operations, types and operands.
        /// </summary>
        private readonly IList<IBaseStatement> m_Statements;

        /// <summary>
        /// Keys are the only operations Expand touches. Values are used only by the general path in
        /// FillByteBoolInstruction. ALL_TYPE, CONCATENATE and OR never reach that lookup, so their
        /// default(PlusOperator) values only mark them for processing. Entries that map an operator
        /// to itself keep the operation but still send the statement through the type rebuild and
        /// count check in SetNewOperation.
        /// </summary>
        private readonly PEDictionary<PlusOperator, PlusOperator> BoolToBBoolMap = new PEDictionary<PlusOperator, PlusOperator>() 
        {
            /* Bit Logic Operations */
            {PlusOperator.AND_1, PlusOperator.BBOOL_AND},
            {PlusOperator.ANDC, PlusOperator.BBOOL_ANDC},
            {PlusOperator.ANDCC, PlusOperator.BBOOL_ANDCC},
            {PlusOperator.OR_1, PlusOperator.BBOOL_OR},
            {PlusOperator.ORCC, PlusOperator.BBOOL_ORCC},
            {PlusOperator.XOR, PlusOperator.BBOOL_XOR},
            {PlusOperator.XORC, PlusOperator.BBOOL_XORC},
            {PlusOperator.XORCC, PlusOperator.BBOOL_XORCC},

            /* Comparing Values (Byte) */
            {PlusOperator.CMP_E_BIN, PlusOperator.CMP_E_BYTE},
            {PlusOperator.CMP_GE_BIN, PlusOperator.CMP_GE_BYTE},
            {PlusOperator.CMP_G_BIN, PlusOperator.CMP_G_BYTE},
            {PlusOperator.CMP_LE_BIN, PlusOperator.CMP_LE_BYTE},
            {PlusOperator.CMP_L_BIN, PlusOperator.CMP_L_BYTE},
            {PlusOperator.CMP_LU_BIN, PlusOperator.CMP_LU_BYTE},
            {PlusOperator.CMP_GU_BIN, PlusOperator.CMP_GU_BYTE},
            {PlusOperator.CMP_LEU_BIN, PlusOperator.CMP_LEU_BYTE},

            {PlusOperator.L_I_TO_D, PlusOperator.OREW},
            {PlusOperator.T_I_TO_D, PlusOperator.ORD},
            {PlusOperator.L_S5_TIME_TO_TIME, PlusOperator.ORW},

            {PlusOperator.CMP_GEU_BIN, PlusOperator.CMP_GEU_BYTE},

            /* Comparing Values (Word) */
            {PlusOperator.CMP_E_INT, PlusOperator.CMP_E_WORD},

            {PlusOperator.T_TIME_TO_S5_TIME, PlusOperator.OW},
            {PlusOperator.L_B_TO_W, PlusOperator.OD},
            {PlusOperator.T_W_TO_B, PlusOperator.OEW},
            {PlusOperator.L_B_TO_D, PlusOperator.OLD},
            {PlusOperator.T_DW_TO_B, PlusOperator.OLW},
            {PlusOperator.L_W_TO_D, PlusOperator.OOD},
            {PlusOperator.T_DW_TO_W, PlusOperator.OOW},
            {PlusOperator.L_W_TO_DW, PlusOperator.ORB},
            {PlusOperator.T_DW_TO_W_1, PlusOperator.ORC},
            {PlusOperator.L_W_TO_I, PlusOperator.ORW_1},
            {PlusOperator.T_W_TO_I, PlusOperator.ORD_1},
            {PlusOperator.L_DW_TO_I, PlusOperator.OW_1},
            {PlusOperator.T_DW_TO_I, PlusOperator.OD_1},
            {PlusOperator.L_B_TO_I, PlusOperator.OEW_1},
            {PlusOperator.T_W_TO_B_1, PlusOperator.OLD_1},
            {PlusOperator.L_I_TO_DW, PlusOperator.OLW_1},
            {PlusOperator.T_DW_TO_I_1, PlusOperator.OOD_1},
            {PlusOperator.L_I_TO_W, PlusOperator.OOW_1},

            {PlusOperator.ALL_TYPE, default(PlusOperator)},
            {PlusOperator.CONCATENATE, default(PlusOperator)},
            {PlusOperator.OR, default(PlusOperator)},

            {PlusOperator.CONCATENATE_1, PlusOperator.BBOOL_CONCATENATE},
            {PlusOperator.CMP_GE_INT, PlusOperator.CMP_GE_WORD},
            {PlusOperator.CMP_G_INT, PlusOperator.CMP_G_WORD},
            {PlusOperator.CMP_LE_INT, PlusOperator.CMP_LE_WORD},
            {PlusOperator.CMP_L_INT, PlusOperator.CMP_L_WORD},
            {PlusOperator.CMP_LU_INT, PlusOperator.CMP_LU_WORD},

            {PlusOperator.RLD, PlusOperator.SLW},
            {PlusOperator.RLD_1, PlusOperator.SLW_1},
            {PlusOperator.RRD, PlusOperator.SRW},
            {PlusOperator.RRD_1, PlusOperator.SRW_1},

            {PlusOperator.CONVERTER, PlusOperator.CONVERTER},
            {PlusOperator.LOAD, PlusOperator.LOAD},
            /* BE_1, Unsupported */
            {PlusOperator.AUF, PlusOperator.AUF},
            {PlusOperator.SET, PlusOperator.SET},
            {PlusOperator.CAF, PlusOperator.CAF},
            {PlusOperator.GARNOVIO, PlusOperator.GARNOVIO},
            {PlusOperator.JUMP, PlusOperator.JUMP}
        };

        //判断哪些Operator需要进行隐性类型检查。如果src/dest带了RefType，那它必须带上类型信息。
        private PEDictionary<PlusOperator, bool> TypeRepairList = new PEDictionary<PlusOperator, bool>()
        {
            {PlusOperator.L_I_TO_D,true},
            {PlusOperator.T_I_TO_D,true},
            {PlusOperator.L_S5_TIME_TO_TIME,true},
            {PlusOperator.T_TIME_TO_S5_TIME,true},
            {PlusOperator.L_B_TO_W,true},
            {PlusOperator.T_W_TO_B,true},
            {PlusOperator.L_B_TO_D,true},
            {PlusOperator.T_DW_TO_B,true},
            {PlusOperator.L_W_TO_D,true},
            {PlusOperator.T_DW_TO_W,true},
            {PlusOperator.L_W_TO_DW,true},
            {PlusOperator.T_DW_TO_W_1,true},
            {PlusOperator.L_W_TO_I,true},
            {PlusOperator.T_W_TO_I,true},
            {PlusOperator.L_DW_TO_I,true},
            {PlusOperator.T_DW_TO_I,true},
            {PlusOperator.L_B_TO_I,true},
            {PlusOperator.T_W_TO_B_1,true},
            {PlusOperator.L_I_TO_DW,true},
            {PlusOperator.T_DW_TO_I_1,true},
            {PlusOperator.L_I_TO_W,true},
        };

        /// <summary>
        /// Statements are changed in place while they are enumerated. Only the operation, types and
        /// operands change, never the list itself, so the foreach stays valid.
        /// </summary>
        public void Expand()
        {
            // The foreach casts each element to PlusStatement, so any other IBaseStatement in the
            // list throws InvalidCastException.
            foreach (PlusStatement stmt in m_Statements)
            {
                if (BoolToBBoolMap.ContainsKey(stmt.Operation))
                {
                    FillByteBoolInstruction(stmt);
                }
            }
        }

        private void FillByteBoolInstruction(PlusStatement stmt)
        {
            // A statement with no byte-bool operand is left exactly as it was, even though its
            // operation is in the map.
            List<int> opts = GetBBoolOperands(stmt);
            if (opts.Count == 0)
            {
                return;
            }
            // The type slots must be upgraded before the operation changes, because
            // SetNewOperation copies stmt.Types as it stands at that point.
            foreach (int i in opts)
            {
                RepairReferencedType(stmt, i);
            }
            // These three operations have no single byte-bool twin, so the new operation depends
            // on how many byte-bool operands there are and where they are.
            if (stmt.Operation == PlusOperator.ALL_TYPE || stmt.Operation == PlusOperator.CONCATENATE || stmt.Operation == PlusOperator.OR)
            {
                if (opts.Count == 1)
                {
                    // For ALL_TYPE with a constant second operand, the conversion only happens
                    // when that constant is BOOL or BBOOL. For example, an INT constant leaves
                    // ALL_TYPE in place with only its types repaired. CONCATENATE and OR skip this
                    // test.
                    if (stmt.Operation != PlusOperator.ALL_TYPE || !(stmt.Operands[1].Operand is IConstant) || ((IOperand)stmt.Operands[1].Operand).Type.TypeClass == TypeClass.BOOL || ((IOperand)stmt.Operands[1].Operand).Type.TypeClass == TypeClass.BBOOL)
                    {
                        // The direction flag is true when the only byte-bool operand is the first
                        // one. That gives the L_ (load from byte-bool) form; any other position
                        // gives the T_ (transfer into byte-bool) form.
                        PlusOperator newOper = ConvertOperator(stmt.Operation, direction_18: opts[0] == 0);
                        SetNewOperation(stmt, newOper);
                    }
                }
                else
                {
                    // With two or more byte-bool operands, CONCATENATE becomes AND with CHAR as
                    // the first type. ALL_TYPE matches neither branch here and keeps its
                    // operation.
                    if (stmt.Operation == PlusOperator.CONCATENATE)
                    {
                        var old_op1 = stmt.Operands[0];
                        var old_op2 = stmt.Operands[1];
                        stmt.Operation = PlusOperator.AND;
                        stmt.Types[0] = TypeClass.CHAR;
                        stmt.Operands[0] = old_op1;
                        stmt.Operands[1] = old_op2;
                    }
                    else if (stmt.Operation == PlusOperator.OR)
                    {
                        // OR becomes ALL_TYPE. Its original first type moves to slot 1 and slot 0
                        // becomes CHAR, so stmt.Types must already hold at least two entries.
                        var old_op1 = stmt.Operands[0];
                        var old_op2 = stmt.Operands[1];
                        var old_op3 = stmt.Operands[2];
                        var tempType = stmt.Types[0];
                        stmt.Operation = PlusOperator.ALL_TYPE;
                        stmt.Types[1] = tempType;
                        stmt.Types[0] = TypeClass.CHAR;
                        stmt.Operands[0] = old_op1;
                        stmt.Operands[1] = old_op2;
                        stmt.Operands[2] = old_op3;
                    }
                }
            }
            else
            {
                // The indexer is safe here because Expand only calls this method for keys of the
                // map.
                SetNewOperation(stmt, BoolToBBoolMap[stmt.Operation]);
            }
        }

        /// <summary>
        /// Finds the parameter description of the operand at operandIndex and upgrades the BOOL it
        /// refers to. Operands are numbered only among Identifier parameters, so non-identifier
        /// entries are skipped while counting.
        /// </summary>
        private static void RepairReferencedType(PlusStatement stmt, int operandIndex)
        {
            IPlusStatementInfo info = stmt.StatementInfo;
            PlusParameterInfo pi = null;
            // The loop stops just after the (operandIndex+1)-th Identifier. For example, with
            // ParameterInfos [Identifier, other, Identifier] and operandIndex 1, it ends at entry
            // 2, which pi then holds.
            for (int piIndex = 0, opIndex = 0; opIndex <= operandIndex; ++piIndex)
            {
                pi = info.ParameterInfos[piIndex] as PlusParameterInfo;
                if (pi.Type == PlusParamType.Identifier)
                {
                    ++opIndex;
                }
            }
            if (pi == null)
            {
                throw new BlockLogicException("Expect an instance of PlusParameterInfo");
            }
            if (pi.Type == PlusParamType.Pointer)
            {
                throw new BlockLogicException("Expect an Ident parameterinfo");
            }
            // A RefTypeNumber of -1 means the parameter has no linked type slot. Otherwise the
            // slot is upgraded only if it is BOOL, and every other type is left unchanged.
            if (pi.RefTypeNumber != -1)
            {
                if (stmt.Types[pi.RefTypeNumber] == TypeClass.BOOL)
                {
                    stmt.Types[pi.RefTypeNumber] = TypeClass.BBOOL;
                }
            }
        }

        private static PlusOperator ConvertOperator(PlusOperator operation, bool direction_18)
        {
            // Operations outside the three generic ones come back unchanged in both directions.
            if (direction_18)
            {
                switch (operation)
                {
                    case PlusOperator.ALL_TYPE:
                        return PlusOperator.L_BBOOL_TO_X_TYPE;
                    case PlusOperator.OR:
                        return PlusOperator.L_BBOOL_TO_X_TYPE;
                    case PlusOperator.CONCATENATE:
                        return PlusOperator.L_BBOOL_TO_CHAR;
                    default:
                        return operation;
                }
            }
            else
            {
                switch (operation)
                {
                    case PlusOperator.ALL_TYPE:
                        return PlusOperator.T_X_TYPE_TO_BBOOL;
                    case PlusOperator.OR:
                        return PlusOperator.T_X_TYPE_TO_BBOOL;
                    case PlusOperator.CONCATENATE:
                        return PlusOperator.T_CHAR_TO_BBOOL;
                    default:
                        return operation;
                }
            }
        }

        private static void SetNewOperation(PlusStatement stmt, PlusOperator newOperation)
        {
            // Types and operands are cloned before Operation changes, so the rebuild below works
            // from a snapshot rather than from arrays it is overwriting.
            var origTypes = stmt.Types == null ? null : (TypeClass[])stmt.Types.Clone();
            var origOperands = stmt.Operands == null ? null : (IReference[])stmt.Operands.Clone();
            var oldOp = stmt.Operation;

            stmt.Operation = newOperation;
            int size1, size2;
            // size2 chooses which existing type slot carries the payload type. For example, old
            // ALL_TYPE with Types {CHAR, INT} reads index 1 (INT), while OR reads index 0.
            if (oldOp == PlusOperator.ALL_TYPE || oldOp == PlusOperator.OR_X_TYPE)
            {
                size2 = 1;
            }
            else
                size2 = 0;

            // The X_TYPE conversions keep only that single payload type, so a two-entry list
            // shrinks to one.
            if (newOperation == PlusOperator.L_BBOOL_TO_X_TYPE || newOperation == PlusOperator.T_X_TYPE_TO_BBOOL)
            {
                var t1 = origTypes[size2];
                origTypes = new TypeClass[1];//将types长度固定为1，防止BBOOL变成2位的情况，因为OR和C_all_TYPE会默认有2个int类型
                origTypes[0] = t1;
            }
            else if (newOperation == PlusOperator.BBOOL_CONCATENATE)
            {
                // BBOOL_CONCATENATE gets three types: BBOOL or BOOL for each of the first two
                // operands, chosen by their byte-bool flag, followed by the payload type.
                var t1 = origTypes[size2];
                origTypes = new TypeClass[3];
                origTypes[0] = IsBBool(origOperands[0].Operand) ? TypeClass.BBOOL : TypeClass.BOOL;
                origTypes[1] = IsBBool(origOperands[1].Operand) ? TypeClass.BBOOL : TypeClass.BOOL;
                origTypes[2] = t1;
            }
            else if (newOperation == PlusOperator.OREW || newOperation == PlusOperator.ORD ||         //8yyy指令
                    newOperation == PlusOperator.ORW || newOperation == PlusOperator.OW ||
                    newOperation == PlusOperator.OD || newOperation == PlusOperator.OEW ||
                    newOperation == PlusOperator.OLD || newOperation == PlusOperator.OLW ||
                    newOperation == PlusOperator.OOD || newOperation == PlusOperator.OOW ||
                    newOperation == PlusOperator.ORB || newOperation == PlusOperator.ORC ||
                    newOperation == PlusOperator.ORW_1 || newOperation == PlusOperator.ORD_1 ||
                    newOperation == PlusOperator.OW_1 || newOperation == PlusOperator.OD_1 ||
                    newOperation == PlusOperator.OEW_1 || newOperation == PlusOperator.OLD_1 ||
                    newOperation == PlusOperator.OLW_1 || newOperation == PlusOperator.OOD_1 ||
                    newOperation == PlusOperator.OOW_1)

            {
                // For these operators the list gets exactly one type per operand. Each type is
                // BBOOL if the operand is flagged byte-bool, and BOOL otherwise.
                origTypes = new TypeClass[origOperands.Length];//将types长度需要调整
                for (int i = 0; i <origOperands.Length; i++)
                {
                    origTypes[i] = IsBBool(origOperands[i].Operand) ? TypeClass.BBOOL : TypeClass.BOOL;
                }
            }

            if (origTypes != null)
            {
                // The rebuilt list replaces the statement's type list as a whole.
                stmt.Types = origTypes;
                // size1 is the type count used in the consistency check below. When there is no
                // type list, only the operands are counted.
                size1 = origTypes.Length;
            }
            else
                size1 = 0;

            if (origOperands != null)
            {
                // StatementInfo is read after Operation has been changed, so it describes the new
                // operation. For example, two operands and one type require exactly three
                // parameter entries, or the rewrite is rejected.
                if (stmt.StatementInfo.ParameterInfos.Length != origOperands.Length + size1)
                {
                    throw new BlockLogicException("Wrong count of Operands");
                }
                stmt.Operands = origOperands;
            }
        }

        /// <summary>
        /// Only the two identifier kinds that carry an IsByteBool flag can count as byte-bool. Any
        /// other identifier, including null, yields false.
        /// </summary>
        private static bool IsBBool(IIdent ident)
        {
            if (ident is INativeIndirect)
            {
                return ((INativeIndirect)ident).IsByteBool;
            }
            else if (ident is ISimaticStorage)
            {
                return ((ISimaticStorage)ident).IsByteBool;
            }
            else
                return false;
        }

        private static List<int> GetBBoolOperands(PlusStatement stmt)
        {
            // Indices are collected in ascending order, so opts[0] is the first byte-bool operand.
            // For example, operands [byte-bool, BOOL, byte-bool] give [0, 2].
            List<int> result = new List<int>(stmt.Operands.Length);
            for (var i = 0; i < stmt.Operands.Length; ++i)
            {
                IIdent ident = stmt.Operands[i].Operand;
                if (IsBBool(ident))
                {
                    result.Add(i);
                }
            }
            return result;
        }
    }
}
