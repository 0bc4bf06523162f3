/*
 * Translates statements into calls on an MC7plus exchange buffer. Each statement first opens an
 * instruction; its template types and operands are then added in the order its parameter infos
 * list them, followed by any trailing operands outside that list. Each operand is dispatched on
 * its runtime interface kind and emitted as an immediate, a direct area or DB access, a native
 * access or an indirect pointer access. The only mutable state, m_Type, holds the last template
 * type read for the current instruction and is reset whenever a new instruction begins.
 * Unsupported kinds throw BlockLogicException, except that unknown compiler-ident kinds and
 * unlisted compiler-constant types add nothing.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Model.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;

namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    /// <summary>
    /// Reads statements out of the xref cut
    /// </summary>
    public class PSTLReader {
        #region fields
        /// <summary>
        /// Providing the exchange buffer
        /// </summary>
        private readonly IMC7plusExchange2 m_Exchanger;
        /// <summary>
        /// Last template type read by ReadType for the current instruction, reset to NoType by
        /// BeginInstruction. ReadConstant consults it only for Real constants, so it must be set
        /// before the operands of the same statement are read.
        /// </summary>
        private TypeClass m_Type;
        #endregion

        #region ctor
        /// <summary>
        /// Instantiates a PSTLReader
        /// </summary>
        /// <param name="exchanger"></param>
        public PSTLReader(IMC7plusExchange2 exchanger) {
            m_Exchanger = exchanger;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Executes the reading
        /// </summary>
        /// <param name="statements"></param>
        public void Run(IList<IBaseStatement> statements) {
            // For every statement, BeginInstruction runs before ReadOperands, so each instruction
            // is opened and m_Type is cleared before its types and operands reach the exchanger.
            // An element that is not an IPlusStatement makes the cast throw InvalidCastException.
            foreach (var stmt in statements) {
                BeginInstruction((IPlusStatement)stmt);
                ReadOperands((IPlusStatement)stmt);
            }
        }

        /// <summary>
        /// Reads an operand to the exchanger.
        /// </summary>
        /// <param name="operand"></param>
        public void Run(IIdent operand) {
            // Reads a single operand with uid 0 and opens no instruction, so m_Type keeps whatever
            // value the previous reading left in it.
            ReadOperand(operand, 0);
        }
        #endregion

        #region private methods
        /// <summary>
        /// The hardware type is first mapped to a base type, and the switch chooses which field of
        /// the constant value to read and how to widen it to 64 bits. All constants are added with
        /// uid 0.
        /// </summary>
        private void ReadConstant(IConstant ident) {
            var constVal = ident.ConstantValue;
            var hwType = ident.Type.TypeClass;
            var mapType = HWOperandTypeMapping.HWTypeToBaseType(hwType);

            switch (mapType) {
                case TypeClass.E_String:
                case TypeClass.String:
                    // Both string kinds are always sent as PlusType.STRING rather than through
                    // ToPlusType.
                    m_Exchanger.AddImmediateLong(0, PlusType.STRING, constVal.StringVal);
                    break;
                case TypeClass.WString:
                    m_Exchanger.AddImmediateLong(0, (mapType).ToPlusType(), constVal.StringVal);
                    break;
                case TypeClass.Bool:
                case TypeClass.E_Bool:
                    // A boolean becomes 1 or 0 through ToULong(bool).
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), ToULong(constVal.BoolValue));
                    break;
                case TypeClass.Int:
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), ToULong(constVal.S7IntVal));
                    break;
                case TypeClass.DInt:
                case TypeClass.E_DInt:
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), ToULong(constVal.DintVal));
                    break;
                case TypeClass.Byte:
                case TypeClass.Char:
                case TypeClass.USInt:
                case TypeClass.E_Byte:
                    // Byte, Char, USInt and E_Byte all read ByteValue and are zero-extended by the
                    // cast.
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), (ulong)constVal.ByteValue);
                    break;
                case TypeClass.SInt:
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), ToULong(constVal.SIntValue));
                    break;
                case TypeClass.Word:
                case TypeClass.Date:
                case TypeClass.S5Time:
                case TypeClass.E_Timer:
                case TypeClass.Counter:
                case TypeClass.Timer:
                case TypeClass.UInt:
                case TypeClass.E_Word:
                case TypeClass.WChar:
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), (ulong)constVal.WordVal);
                    break;
                case TypeClass.BlockFB:
                case TypeClass.BlockFC:
                case TypeClass.BlockOB:
                case TypeClass.BlockDB:
                case TypeClass.BlockSDB:
                case TypeClass.BlockUDT:
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), (ulong)constVal.WordVal);
                    break;
                case TypeClass.DWord:
                case TypeClass.TOD:
                case TypeClass.Time:
                case TypeClass.E_Time:
                case TypeClass.UDInt:
                case TypeClass.E_TOD:
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), (ulong)constVal.DwordVal);
                    break;
                case TypeClass.E_DWord:
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), (ulong)constVal.DwordVal);
                    break;
                case TypeClass.ULInt:
                case TypeClass.LInt:
                case TypeClass.LWord:
                case TypeClass.E_ULInt:
                case TypeClass.LTime:
                case TypeClass.LTOD:
                case TypeClass.LDT:
                    // The 64-bit kinds pass Value64 through unchanged.
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), constVal.Value64);
                    break;
                case TypeClass.Real:
                    // When the current instruction's template is LWord or LReal, the constant is
                    // emitted as its LReal value under that template's plus type, giving 64 bits.
                    // Otherwise the 32-bit float bits are sent, so 1.0f becomes 0x3F800000.
                    if (m_Type == TypeClass.LWord || m_Type == TypeClass.LReal) {
                      m_Exchanger.AddImmediate(0, m_Type.ToPlusType(), ToULong(constVal.LRealVal));
                    } else {
                      m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), ToULong(constVal.RealVal));
                    }
                    break;
                case TypeClass.LReal:
                    m_Exchanger.AddImmediate(0, (mapType).ToPlusType(), ToULong(constVal.LRealVal));
                    break;
                case TypeClass.Pointer:
                    // Pointer, Any and AnyMem values are added as big-endian byte arrays through
                    // AddImmediateLong.
                    var devIdR = constVal.PointerVal.GetBytesBigEndian();
                    m_Exchanger.AddImmediateLong(0, (mapType).ToPlusType(), devIdR);
                    break;
                case TypeClass.Any:
                case TypeClass.AnyMem:
                    var dataIdR = constVal.AnyVal.GetBytesBigEndian();
                    m_Exchanger.AddImmediateLong(0, (mapType).ToPlusType(), dataIdR);
                    break;
                case TypeClass.DTL:
                    var dtR = constVal.DateAndLTimeVal.GetBytes();
                    m_Exchanger.AddImmediateLong(0, (mapType).ToPlusType(), dtR);
                    break;
                case TypeClass.DT:
                    var dt = constVal.DateAndTimeVal.GetBytes();
                    m_Exchanger.AddImmediateLong(0, (mapType).ToPlusType(), dt);
                    break;
                default:
                    // The message reports the original hardware type, not the mapped base type.
                    throw new BlockLogicException("Constant type not handled: " + hwType.ToString());
            }
        }

        /// <summary>
        /// Any and AnyMem addresses take the constant path, which serialises the full Any value.
        /// Every other address is added as a plain ADR immediate holding its DwordVal.
        /// </summary>
        private void ReadAddress(IAddress ident) {
            if (ident.Type.TypeClass == TypeClass.Any || ident.Type.TypeClass == TypeClass.AnyMem) {
                ReadConstant(ident);
                return;
            }
            m_Exchanger.AddImmediate(0, PlusType.ADR, (ulong)ident.ConstantValue.DwordVal);
        }

        /// <summary>
        /// The compiler init info already carries the data type, so no mapping is applied. Signed
        /// values are sign-extended through the ToULong overloads, while unsigned ones are widened
        /// through short or int casts first.
        /// </summary>
        private void ReadCompilerConstant(ICompilerConstant constant) {
            var hwType = constant.CompilerInitInfo.DataType;
            switch (hwType) {
                case TypeClass.SInt:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), ToULong(constant.CompilerInitInfo.SIntValue));
                    break;
                case TypeClass.USInt:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), ToULong((short)constant.CompilerInitInfo.USIntValue));
                    break;
                case TypeClass.Int:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), ToULong(constant.CompilerInitInfo.IntValue));
                    break;
                case TypeClass.UInt:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), ToULong((int)constant.CompilerInitInfo.UIntVal));
                    break;
                case TypeClass.DInt:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), ToULong(constant.CompilerInitInfo.DintVal));
                    break;
                case TypeClass.UDInt:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), (ulong)constant.CompilerInitInfo.UDintVal);
                    break;
                case TypeClass.LInt:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), (ulong)constant.CompilerInitInfo.LIntVal);
                    break;
                case TypeClass.ULInt:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), constant.CompilerInitInfo.ULIntVal);
                    break;
                case TypeClass.Byte:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), ToULong((short)constant.CompilerInitInfo.ByteValue));
                    break;
                case TypeClass.Word:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), ToULong((int)constant.CompilerInitInfo.WordVal));
                    break;
                case TypeClass.DWord:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), (ulong)constant.CompilerInitInfo.DWordVal);
                    break;
                case TypeClass.LWord:
                    m_Exchanger.AddImmediate(0, (hwType).ToPlusType(), constant.CompilerInitInfo.LWordVal);
                    break;
                // A data type not listed here adds nothing to the exchanger.
                default:
                    break;
            }
        }

        /// <summary>
        /// Dispatches a compiler ident by kind. A kind matching none of the four checks adds
        /// nothing and does not throw.
        /// </summary>
        private void ReadOperand(ICompilerIdent ident, int uid) {
            if (ident is ICompilerConstant) {
                ReadCompilerConstant((ICompilerConstant)ident);
            } else if (ident is ICompilerVirtualResource) {
                var virtual_ = (ICompilerVirtualResource)ident;
                var scope = virtual_.Scope.FromOperandScope();
                m_Exchanger.AddDirectNative(uid, scope, virtual_.Location, virtual_.Number);
            } else if (ident is ICompilerInterfaceAccess) {
                ReadCompilerInterfaceAccess((ICompilerInterfaceAccess)ident, uid);
            } else if (ident is ICompilerNativeIndirect) {
                ReadCompilerNativeIndirect(ident, uid);
            }
        }

        /// <summary>
        /// The order of the checks matters because the first match wins. ReadAddress hands an
        /// IAddress to ReadConstant, so an address is also a constant and must be caught before the
        /// IConstant test.
        /// </summary>
        private void ReadOperand(IIdent ident, int uid) {
            if (ident is IAddress) {
                ReadAddress((IAddress)ident);
            } else if (ident is IConstant) {
                ReadConstant((IConstant)ident);
            } else if (ident is IDBBlock) {
                var dbBlock = (IDBBlock)ident;
                // An instance DB is addressed as the FBInstance area with its block number and
                // offset 0.
                m_Exchanger.AddDirectDB(uid, Area.FBInstance, dbBlock.Number, 0);
            } else if (ident is IGlobalAccess) {
                var globalAccess = (IGlobalAccess)ident;
                m_Exchanger.AddDirectDB(uid, globalAccess.AccessedArea.ToArea(), globalAccess.DBNumber, globalAccess.AbsOffset);
            } else if (ident is INativeIndirect) {
                ReadNativeIndirect(ident, uid);
            } else if (ident is ILabel) {
                var label = (ILabel)ident;
                // Unlike constants, a label immediate keeps the operand's uid, and its value is
                // the label id.
                m_Exchanger.AddImmediate(uid, PlusType.LABEL, ToULong(label.LabelId));
            } else if (ident is ISimpleAccess) {
                ReadSimpleAccess((ISimpleAccess)ident, uid);
            } else if (ident is IInterfaceAccess) {
                ReadInterfaceAccess((IInterfaceAccess)ident, uid);
            } else if (ident is INativeIdent) {
                var ni = (INativeIdent)ident;
                var scope = ni.Scope.FromOperandScope();
                m_Exchanger.AddDirectNative(uid, scope, ni.Location, ni.Number);
            } else if (ident is INativeRegister) {
                var ni = (INativeRegister)ident;
                switch (ni.RegisterName) {
                    case RegisterName.RT:
                        // RT is the only supported register. It is emitted as a fixed global-work
                        // double-word native access.
                        m_Exchanger.AddDirectNative(uid, Scope.GlobalWork, Location.DoubleWord, 0xFF);
                        break;
                    default:
                        throw new BlockLogicException("Not supported register.");
                }
            } else if (ident is INativeAreaAccess) {
                ReadNativeAreaAcces(ident as INativeAreaAccess, uid);
            } else if (ident is ITriggerGlobalBytes) {
                ReadTriggerGlobalBytes((ITriggerGlobalBytes)ident, uid);
            } else {
                throw new BlockLogicException("Unknown Ident.");
            }
        }

        private void ReadNativeAreaAcces(INativeAreaAccess naa, int uid) {
            m_Exchanger.AddDirectArea(uid, naa.Area, naa.Offset);
        }

        /// <summary>
        /// Only input and output parameters are accepted; any other area throws. The bit offset is
        /// the sum of the absolute and relative offsets, so AbsOffset 16 with RelOffset 3 gives 19.
        /// </summary>
        private void ReadInterfaceAccess(IInterfaceAccess ia, int uid) {
            Area area;
            switch (ia.AccessedArea) {
                case ParameterArea.Input:
                    area = Area.InputBit;
                    break;

                case ParameterArea.Output:
                    area = Area.OutputBit;
                    break;

                default:
                    throw new BlockLogicException("Wrong AccessedArea.");
            }
            m_Exchanger.AddDirectArea(uid, area, ia.AbsOffset + ia.RelOffset);
        }

        private void ReadCompilerInterfaceAccess(ICompilerInterfaceAccess ia, int uid) {
            Area area;
            switch (ia.AccessedArea) {
                case ParameterArea.Input:
                    area = Area.InputBit;
                    break;

                case ParameterArea.Output:
                    area = Area.OutputBit;
                    break;

                default:
                    throw new BlockLogicException("Wrong AccessedArea.");
            }
            m_Exchanger.AddDirectArea(uid, area, ia.AbsOffset + ia.RelOffset);
        }

        /// <summary>
        /// A REF modifier redirects the range to its periphery counterpart. Without the modifier,
        /// the mapped range is used unchanged.
        /// </summary>
        private void ReadSimpleAccess(ISimpleAccess sa, int uid) {
            Area area = sa.Range.ToArea();
            if (sa.SimAccModifier == SimpleAccessModifier.REFModifier) {
                area = GetPeripheryArea(area);
            }
            m_Exchanger.AddDirectArea(uid, area, sa.AbsOffset);
        }

        /// <summary>
        /// Only the undefined input and output ranges have a periphery form; any other range
        /// combined with the REF modifier throws.
        /// </summary>
        private static Area GetPeripheryArea(Area range) {
            switch (range) {
                case Area.InputUndef:
                    return Area.P_InputBit;

                case Area.OutputUndef:
                    return Area.P_OutputBit;

                default:
                    throw new BlockLogicException("Wrong range for modifier.");
            }
        }

        /// <summary>
        /// The base must be a pointer location. A nonzero SlotOffsetIdentRefId means the offset
        /// lives in another native ident, which is fetched from the ident manager and passed by its
        /// scope, location and number. The fetched ident must be an INativeIdent, or the cast
        /// throws. Otherwise the fixed ConstOffset is used.
        /// </summary>
        private void ReadNativeIndirect(IIdent ident, int uid) {
            var ni = (INativeIndirect)ident;
            if (ni.Location != Location.Pointer) {
                throw new BlockLogicException("Expect Pointer location");
            }

            if (ni.SlotOffsetIdentRefId != 0) {
                var ni2 = (INativeIdent)ident.IdentManager.Get(ni.SlotOffsetIdentRefId);
                var scope = ident.Scope.FromOperandScope();
                var scope2 = ni2.Scope.FromOperandScope();
                m_Exchanger.AddIndirect(uid, ni.TypeSafe, ni.Granted, scope, ni.Number, scope2, ni2.Location, ni2.Number);
            } else {
                var scope = ident.Scope.FromOperandScope();
                m_Exchanger.AddIndirect(uid, ni.TypeSafe, ni.Granted, scope, ni.Number, ni.ConstOffset);
            }
        }

        /// <summary>
        /// Follows the same pointer rule as ReadNativeIndirect, but this path always uses the
        /// constant offset and never resolves a slot-offset ident.
        /// </summary>
        private void ReadCompilerNativeIndirect(ICompilerIdent ident, int uid) {
            var ni = (ICompilerNativeIndirect)ident;

            if (ni.Location != Location.Pointer) {
                throw new BlockLogicException("Expect Pointer location");
            }

            var scope = ni.Scope.FromOperandScope();
            m_Exchanger.AddIndirect(uid, ni.TypeSafe, ni.Granted, scope, ni.Number, ni.ConstOffset);
        }

        /// <summary>
        /// The TIS job number is passed in the DB-number position of a CPU-flags access, together
        /// with the ident's offset.
        /// </summary>
        private void ReadTriggerGlobalBytes(ITriggerGlobalBytes ident, int uid) {
            m_Exchanger.AddDirectDB(uid, Area.ControlSystem_CpuFlags, (int)ident.TisJobNo, ident.Offset);
        }

        /// <summary>
        /// Besides emitting the type, this records it in m_Type so that a later Real constant in
        /// the same instruction can be widened.
        /// </summary>
        private void ReadType(TypeClass operandType) {
            m_Exchanger.AddType(operandType.ToPlusType());
            m_Type = operandType;
        }

        /// <summary>
        /// With null parameter infos the method returns before reading anything, including trailing
        /// operands.
        /// </summary>
        private void ReadOperands(IPlusStatement stmt) {
            IPlusParameterInfo[] paramInfos = stmt.StatementInfo.ParameterInfos;
            if (paramInfos == null) {
                return;
            }
            // Types and operands keep separate cursors because TEMPLATE and OPERAND entries
            // interleave. For example, infos [TEMPLATE, OPERAND, OPERAND] read Types[0], then
            // Operands[0] and Operands[1]. Entries of any other parameter type consume neither
            // cursor.
            int iTypes = 0, iOpnds = 0;
            int nparam = paramInfos.Length;
            for (int iparam = 0; iparam < nparam; iparam++) {
                switch (paramInfos[iparam].Type) {
                    case PlusParamType.TEMPLATE:
                        ReadType(stmt.Types[iTypes]);
                        iTypes++;
                        break;
                    case PlusParamType.OPERAND:
                        CallReadOperandBasedOnToggleIdentFreePlusExpand(stmt, iOpnds);
                        iOpnds++;
                        break;
                }
            }
            if (stmt.Operands == null) {
                return;
            }
            //"Static" jump label etc. are not part of template list
            var nopnd = stmt.Operands.Length;
            // Operands beyond those counted above are read in order. With 3 operands and iOpnds at
            // 2, only Operands[2] is read here.
            for (int i = iOpnds, k = nopnd; i < k; i++) {
                CallReadOperandBasedOnToggleIdentFreePlusExpand(stmt, i);
            }
        }

        /// <summary>
        /// Toggle between IIdent and ICompiler ident operand arguments when calling ReadOperand.
        /// </summary>
        private void CallReadOperandBasedOnToggleIdentFreePlusExpand(IPlusStatement stmt, int iOpnds) {
            // The compiler-ident path is used only while the toggle is on and the operand actually
            // has a compiler ident. Otherwise the plain ident is read. Both paths pass the
            // operand's own uid.
            if (ToggleIdentFreePlusExpand.Instance.IsON && stmt.Operands[iOpnds].CompilerIdent != null) {
                ReadOperand(stmt.Operands[iOpnds].CompilerIdent, stmt.Operands[iOpnds].UId);
            } else {
                ReadOperand(stmt.Operands[iOpnds].Operand, stmt.Operands[iOpnds].UId);
            }
        }

        /// <summary>
        /// Forwards the statement's id, operation, converted condition and flags to open a new
        /// instruction.
        /// </summary>
        private void BeginInstruction(IPlusStatement stmt) {
            m_Exchanger.BeginInstruction(stmt.UId, stmt.Operation,
                stmt.StatementCondition.ToPlusCondition(),
                stmt.Cond, stmt.Eno, stmt.STW, stmt.Write, stmt.NoInterrupt, stmt.Negated);
            // Clearing the type here stops a template type from the previous instruction from
            // changing how a Real constant is emitted.
            m_Type = TypeClass.NoType;
        }

        /// <summary>
        /// Maps true to 1 and false to 0.
        /// </summary>
        private static ulong ToULong(bool b) {
            ulong val1 = 1;
            ulong val0 = 0;
            return b ? val1 : val0;
        }
        /// <summary>
        /// The cast through long sign-extends the value, so -1 becomes 0xFFFFFFFFFFFFFFFF.
        /// </summary>
        private static ulong ToULong(sbyte b) {
            return (ulong)((long)b);
        }
        private static ulong ToULong(short b) {
            return (ulong)b;
        }
        /// <summary>
        /// Sign-extends through long, in the same way as the sbyte overload.
        /// </summary>
        private static ulong ToULong(int b) {
            return (ulong)((long)b);
        }
        /// <summary>
        /// Reinterprets the IEEE single-precision bits as an unsigned value in the low 32 bits
        /// instead of converting the number.
        /// </summary>
        private static ulong ToULong(float b) {
            return BitConverter.ToUInt32(BitConverter.GetBytes(b), 0);
        }
        /// <summary>
        /// Reinterprets all 64 bits of the double, so 1.0 becomes 0x3FF0000000000000.
        /// </summary>
        private static ulong ToULong(double b) {
            return BitConverter.ToUInt64(BitConverter.GetBytes(b), 0);
        }
        #endregion
    }
}
