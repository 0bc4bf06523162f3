/*
 * Validates type compatibility between the operand wired to a part's IN1 pin and the operands
 * wired to each of its OUT pins, and reports each conflict through NetCheckErrorLogger.
 * GetSrcDestTypeFromMove walks the part's connections, skipping EN and ENO, and runs every wired
 * ident through CheckIdentOnMove. It fills one source record and a set of parallel destination
 * arrays sized by the OUT pin's template cardinality. CheckConversionOnMove consumes those arrays
 * slot by slot, while GetDestTypeFromMove reruns the same getter just to read the first
 * destination's type. The checks share the instance's m_IecTypecheckInFLG and IsPlusTarget
 * settings and read the classic-PLC flag from Parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes, IForPossiblePinTypeBase
    {
        /// <summary>
        /// Compares the source against every destination slot produced by GetSrcDestTypeFromMove.
        /// Mismatches are reported on the source reference uid, or for later slots possibly on a
        /// destination uid. Nothing is checked when the source type stayed 255, the value the
        /// getter leaves for an unset or rejected source. Slots whose type differs from the source
        /// first go through a weak or move-specific compatibility test, and the detailed UDT, DB,
        /// array and SDT/FBT checks run only when that test fails.
        /// </summary>
        private void CheckConversionOnMove(IFLDPart p, GateCheckExceptionRule gateException)
        {
            ErrorInfo outErrorInfo;
            // The classic-PLC flag is read once from the parent and passed to both compatibility
            // helpers below.
            bool isClassicPLC = ((ITargetInfoProvider)Parent).PLC.IsClassicPLC;

            // All outputs are parallel: index i of destType, destOriginalType, destIdent,
            // destRefUid and destOriginalTypeName describes the same OUT connection.
            GetSrcDestTypeFromMove(p, gateException, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass srcType, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass srcOriginalType,
                                   out int srcRefUid, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] destType, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] destOriginalType,
                                   out IIdent srcIdent, out IIdent[] destIdent, out int[] destRefUid, out string srcOriginalTypeName, out string[] destOriginalTypeName);

            // srcType ends up different from 255 only when the getter's last source write came
            // from a successful check with a non-null ident, so srcIdent can be dereferenced below
            // (srcIdent.Scope).
            if (srcType != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255 && destType.Length != 0)
            {
                if (srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)3 || srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)61) //if the param type is string
                {
                    // destType.Length equals the template cardinality (at least 1), so this
                    // source-side error fires only for parts with several output slots.
                    if (destType.Length > 1 && IdentInfo.CheckIsStringChar(srcIdent)) //is string[x] array or *
                    {
                        NetCheckErrorLogger.GenerateError(srcRefUid, BlockLogicError.InValidTypeForMove, new object[0]);
                    }
                }

                for (int i = 0; i < destType.Length; i++)
                {
                    // A slot is skipped without any message when either side is a multi-instance
                    // ident.
                    if (IdentInfo.IsIdentMultiInstance(srcIdent) || IdentInfo.IsIdentMultiInstance(destIdent[i])) continue;
                    // Taken together, these four reference-access tests skip every slot where the
                    // source or the destination is a reference access, so the code below handles
                    // only pairs where neither side is one.
                    if (IdentInfo.IsRefToAccess(srcIdent) && destType[i] == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)63) continue;
                    if (IdentInfo.IsRefToAccess(srcIdent) && IdentInfo.IsRefToAccess(destIdent[i])) continue;
                    if (IdentInfo.IsRefToAccess(srcIdent) && !IdentInfo.IsRefToAccess(destIdent[i])) continue;
                    if (!IdentInfo.IsRefToAccess(srcIdent) && IdentInfo.IsRefToAccess(destIdent[i])) continue;

                    // Errors default to the source reference. Example: for slot i = 2, if
                    // CheckForUidErrorMessage(srcRefUid) returns false, the message goes to
                    // destRefUid[2] instead, while slot 0 keeps the source uid at this point.
                    int uidForMessage = srcRefUid;

                    if(i > 0)
                    {
                        if (!NetCheckErrorLogger.CheckForUidErrorMessage(uidForMessage)) uidForMessage = destRefUid[i];
                    }

                    // This is the same multi-slot rule as for the source, but the error is placed
                    // on this destination's own reference.
                    if (destType[i] == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)3 || destType[i] == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)61) //if the param type is string
                    {
                        if (destType.Length > 1 && IdentInfo.CheckIsStringChar(destIdent[i])) //is string[x] array or *
                        {
                            NetCheckErrorLogger.GenerateError(destRefUid[i], BlockLogicError.InValidTypeForMove, new object[0]);
                        }
                    }

                    // This different-type branch is taken only when the slot holds a real type and
                    // the source is not an in/out-scoped operand; a real type excludes 255 and
                    // also 0, the default left in slots the getter never filled. Equal types,
                    // empty slots and in/out sources fall to the else branch.
                    if (srcType != destType[i] && destType[i] != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255 && destType[i] != 0 && srcIdent.Scope != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.InputOutput)
                    {
                        bool typeCheckPossible = false;
                        // checkIEC starts from the global IEC type-check setting and is cleared
                        // for the destination kinds tested below; once cleared, the weak check in
                        // the next step becomes possible.
                        bool checkIEC = m_IecTypecheckInFLG;
                        bool isInOutType = false;
                        OperandRange destRange = IdentInfo.GetOperandRangeFromIdent(destIdent[i]);

                        // A destination without a nonzero access modifier keeps IEC checking only
                        // if its access objects or tag reference are present. A destination with a
                        // nonzero access modifier always loses IEC checking.
                        if (!(destIdent[i] is ISimaticStorage simaticStorage && simaticStorage.AccessModifier != 0))
                        {
                            if (destIdent[i] is IInterfaceAccess access)
                            {
                                if (((ISimaticStorageExtended)access).AccessObjects == null)
                                    checkIEC = false;
                            }
                            else if (destIdent[i] is IGlobalAccess globalAccess)
                            {
                                if (((ISimaticStorageExtended)globalAccess).AccessObjects == null)
                                    checkIEC = false;
                            }
                            else
                            {
                                // Simple accesses to channel or peripheral ranges, and simple
                                // accesses with no tag reference, are compared without IEC rules.
                                if (destIdent[i] is ISimpleAccess && (destRange == OperandRange.Channel || destRange == OperandRange.Peripheral))
                                {
                                    checkIEC = false;
                                }
                                else if (destIdent[i] is ISimpleAccess simpleAccess && simpleAccess.TagRef == null)
                                {
                                    checkIEC = false;
                                }
                            }
                        }
                        else
                        {
                            checkIEC = false;

                            // Under these five gate-exception rules, a destination with an access
                            // modifier is marked in/out, which later suppresses all detailed
                            // mismatch reporting for the slot.
                            if (gateException == GateCheckExceptionRule.getFirstElement
                                    || gateException == GateCheckExceptionRule.getPreviousElement
                                    || gateException == GateCheckExceptionRule.AssignFromOutputToInputPara
                                    || gateException == GateCheckExceptionRule.getInitialElement
                                    || gateException == GateCheckExceptionRule.AssignToOutputPara)
                            {
                                isInOutType = true;
                            }
                        }

                        // The weak check maps both types through HWTypeToBaseType and is skipped
                        // for DB-block sources, so those reach the detailed checks unless the
                        // move-specific fallback passes.
                        if (!checkIEC && !(srcIdent is IDBBlock))
                        {
                            typeCheckPossible = IdentInfoForSyntaxCheck.IsTypesToWeakCheckPossible(Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(srcType), Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(destType[i]), isClassicPLC, PinDirection.Out, (IIECPLObject)Parent);
                        }

                        // This fallback applies only under AssignFromOutputToInputPara and runs a
                        // move-specific test that honours checkIEC. Here the message target may
                        // also switch to the destination, even for slot 0.
                        if(!typeCheckPossible && gateException == GateCheckExceptionRule.AssignFromOutputToInputPara)
                        {
                            typeCheckPossible = IdentInfoForSyntaxCheck.IsTypesPossibleToMove(srcType, destType[i], isClassicPLC, checkIEC);

                            if (!NetCheckErrorLogger.CheckForUidErrorMessage(uidForMessage)) uidForMessage = destRefUid[i];
                        }

                        // The detailed checks run only when both tests failed and the slot was not
                        // marked in/out. Each path below logs at most one error of its own before
                        // moving on to the next slot.
                        if (!typeCheckPossible && !isInOutType)//typecheck no IEC was not OK and no inout type
                        {
                            // DB kinds default to None, so non-DB idents never match the DB-kind
                            // comparisons below.
                            DatablockType srcDB = DatablockType.None;
                            DatablockType destDB = DatablockType.None;
                            if (srcIdent is IDBBlockInternal)
                            {
                                srcDB = ((IDBBlock)(srcIdent as IDBBlockInternal)).TypeOfDB;
                            }

                            if (destIdent[i] is IDBBlockInternal)
                            {
                                destDB = ((IDBBlock)(destIdent[i] as IDBBlockInternal)).TypeOfDB;
                            }

                            // For a DB-block source whose destination has original type 208 or 25,
                            // interface, global and simple accesses are accepted silently and any
                            // other destination gets a type mismatch. Either way the slot ends
                            // here.
                            if (srcIdent is IDBBlock)
                            {
                                if (destOriginalType[i] == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)208 || destOriginalType[i] == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)25)
                                {
                                    if ( destIdent[i] is IInterfaceAccess
                                      || destIdent[i] is IGlobalAccess
                                      || destIdent[i] is ISimpleAccess)
                                    {
                                        continue;
                                    }
                                    NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.DataTypesMissmatch, new object[] { srcOriginalTypeName, destOriginalTypeName[i] });
                                    continue;
                                }
                            }

                            // Branch order matters: a user-type source is always decided by the
                            // UDT check. Only later branches look at original types 25/208, type
                            // 16 and types 39/46.
                            if (IdentInfo.IsUserType(srcType))
                            {
                                if (!CheckUDTDataTypeOnMove(uidForMessage, srcIdent, destIdent[i], out outErrorInfo))
                                {
                                    GenerateErrorMove(outErrorInfo);
                                }
                            }
                            else if (srcDB == DatablockType.Global && destType[i] == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)17)
                            {
                                // A global-DB source whose destination has type 17 also goes
                                // through the UDT comparison.
                                if (!CheckUDTDataTypeOnMove(uidForMessage, srcIdent, destIdent[i], out outErrorInfo))
                                {
                                    GenerateErrorMove(outErrorInfo);
                                }
                            }
                            else if (srcOriginalType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)25 || srcOriginalType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)208)
                            {
                                // When both sides are DB blocks, differing known kinds are
                                // reported by kind name, and instance or global source kinds get
                                // the UDT check. Kinds 258 and 257 get the SDT and FBT checks, and
                                // other equal known kinds are a mismatch by type name. A source
                                // kind of None reports nothing.
                                if (srcIdent is IDBBlock && destIdent[i] is IDBBlock)
                                {
                                    if (srcDB != destDB && srcDB != DatablockType.None && destDB != DatablockType.None)
                                    {
                                        NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.DataTypesMissmatch,
                                            new object[] { EnumConverter.ToString(srcDB), EnumConverter.ToString(destDB) });
                                    }
                                    else if (srcDB == DatablockType.Instance || srcDB == DatablockType.Global)
                                    {
                                        if (!CheckUDTDataTypeOnMove(uidForMessage, srcIdent, destIdent[i], out outErrorInfo))
                                        {
                                            GenerateErrorMove(outErrorInfo);
                                        }
                                    }
                                    else if ((int)srcDB == 258)
                                    {
                                        CheckSDTDataTypeOnMove(srcIdent, destIdent[i], uidForMessage);
                                    }
                                    else if ((int)srcDB == 257)
                                    {
                                        CheckFBTDataTypeOnMove(srcIdent, destIdent[i], uidForMessage);
                                    }
                                    else if (srcDB != DatablockType.None && destDB != DatablockType.None)
                                    {
                                        NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.DataTypesMissmatch,
                                            new object[] { srcOriginalTypeName, destOriginalTypeName[i] });
                                    }
                                }
                                else if (destOriginalType[i] != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)208 && destOriginalType[i] != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)25)
                                {
                                    // If the pair is not two DB blocks, a 25/208 source is a
                                    // mismatch unless the destination's original type is also 25
                                    // or 208.
                                    NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.DataTypesMissmatch,
                                            new object[] { srcOriginalTypeName, destOriginalTypeName[i] });
                                }
                            }
                            else if (srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)16)
                            {
                                // Sources of type 16 are delegated to CheckArrayDataTypeOnMove,
                                // which also receives the gate-exception rule.
                                if (!CheckArrayDataTypeOnMove(uidForMessage, srcIdent, destIdent[i], gateException, out outErrorInfo))
                                {
                                    GenerateErrorMove(outErrorInfo);
                                }
                            }
                            else if (srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)39 || srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)46)
                            {
                                // Source types 39 and 46 go to the SDT comparison, which receives
                                // uidForMessage and returns nothing here, so any reporting for
                                // this case is left to it.
                                CheckSDTDataTypeOnMove(srcIdent, destIdent[i], uidForMessage);
                            }
                            else if (IdentInfo.IsRefToAccess(srcIdent) && !IdentInfo.IsRefToAccess(destIdent[i]))
                            {
                                NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.OnlyOnIdentPossible, new object[] { destOriginalTypeName[i] });
                            }
                            else
                            {
                                // Any other differing pair that reaches this point is a plain type
                                // mismatch, reported with both original type names.
                                NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.DataTypesMissmatch,
                                   new object[] { srcOriginalTypeName, destOriginalTypeName[i] });
                            }
                        }
                    }
                    else
                    {
                        // In the equal-type branch the message target is chosen before the
                        // structured checks, so even slot 0 can report on the destination.
                        if (!NetCheckErrorLogger.CheckForUidErrorMessage(uidForMessage)) uidForMessage = destRefUid[i];

                        // Empty (0) and rejected (255) slots are skipped. Equal types that match
                        // none of the branches below produce no message.
                        if (destType[i] != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255 && destType[i] != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)0)
                        {
                            if (IdentInfo.IsUserType(srcType))
                            {
                                if (!CheckUDTDataTypeOnMove(uidForMessage, srcIdent, destIdent[i], out outErrorInfo))
                                {
                                    GenerateErrorMove(outErrorInfo);
                                }
                            }
                            else if (srcOriginalType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)25 || srcOriginalType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)208)
                            {
                                // Unlike the different-type branch, DB kinds are read only when
                                // both sides are internal DB blocks, and the same kind-based
                                // dispatch follows.
                                if (srcIdent is IDBBlockInternal && destIdent[i] is IDBBlockInternal)
                                {
                                    DatablockType srcDB = ((IDBBlock)(srcIdent as IDBBlockInternal)).TypeOfDB;
                                    DatablockType destDB = ((IDBBlock)(destIdent[i] as IDBBlockInternal)).TypeOfDB;

                                    if (srcDB != destDB && srcDB != DatablockType.None && destDB != DatablockType.None)
                                    {
                                        NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.DataTypesMissmatch,
                                            new object[] { EnumConverter.ToString(srcDB), EnumConverter.ToString(destDB) });
                                    }
                                    else if (srcDB == DatablockType.Instance || srcDB == DatablockType.Global)
                                    {
                                        if (!CheckUDTDataTypeOnMove(uidForMessage, srcIdent, destIdent[i], out outErrorInfo))
                                        {
                                            GenerateErrorMove(outErrorInfo);
                                        }
                                    }
                                    else if ((int)srcDB == 258)
                                    {
                                        CheckSDTDataTypeOnMove(srcIdent, destIdent[i], uidForMessage);
                                    }
                                    else if ((int)srcDB == 257)
                                    {
                                        CheckFBTDataTypeOnMove(srcIdent, destIdent[i], uidForMessage);
                                    }
                                    else if (srcDB != DatablockType.None && destDB != DatablockType.None)
                                    {
                                        NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.DataTypesMissmatch,
                                            new object[] { srcOriginalTypeName, destOriginalTypeName[i] });
                                    }
                                }
                                else if ((srcIdent is IDBBlock || destIdent[i] is IDBBlock) && (destOriginalType[i] != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)208 && destOriginalType[i] != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)25))
                                {
                                    // When the pair is not two internal DB blocks but either side
                                    // is a DB block, a destination whose original type is neither
                                    // 25 nor 208 is a mismatch. A pair with no DB block passes.
                                    NetCheckErrorLogger.GenerateError(uidForMessage, BlockLogicError.DataTypesMissmatch,
                                            new object[] { srcOriginalTypeName, destOriginalTypeName[i] });
                                }
                            }
                            else if (srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)16)
                            {
                                if (!CheckArrayDataTypeOnMove(uidForMessage, srcIdent, destIdent[i], gateException, out outErrorInfo))
                                {
                                    GenerateErrorMove(outErrorInfo);
                                }
                            }
                            else if (srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)39 || srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)46)
                            {
                                CheckSDTDataTypeOnMove(srcIdent, destIdent[i], uidForMessage);
                            }
                            else if (srcType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)21)
                            {
                                // Source type 21 is handled only in this equal-type branch,
                                // through the FBT comparison.
                                CheckFBTDataTypeOnMove(srcIdent, destIdent[i], uidForMessage);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first destination slot's type, or 0 when the part has no slots or that slot
        /// holds 255. Because it reruns the full getter, each wired ident goes through
        /// CheckIdentOnMove again.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetDestTypeFromMove(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part, GateCheckExceptionRule gateException)
        {
            GetSrcDestTypeFromMove(part, gateException, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass srcType, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass srcOriginalType,
                                   out int srcRefUid, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] destType, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] destOriginalType,
                                   out IIdent srcIdent, out IIdent[] destIdent, out int[] destRefUid, out string srcOriginalTypeName, out string[] destOriginalTypeName);

            if(destType.Length != 0 && destType[0] != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255)
            {
                return destType[0];
            }

            return (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)0;
        }

        /// <summary>
        /// Splits the part's wired connections into one source (IN1) and up to cardinality
        /// destinations (OUT). Rejected operands keep type 255 but still record their reference
        /// uid, so errors can be placed on them.
        /// </summary>
        private void GetSrcDestTypeFromMove(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart p,
                                            GateCheckExceptionRule gateException,
                                            out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass srcType,
                                            out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass srcOriginalType,
                                            out int srcRefUid,
                                            out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] destType,
                                            out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] destOriginalType,
                                            out IIdent srcIdent,
                                            out IIdent[] destIdent,
                                            out int[] destRefUid,
                                            out string srcOriginalTypeName,
                                            out string[] destOriginalTypeName)
        {
            int pos = 0;
            int templateCardinality;
            // The slot count comes from the OUT pin's template cardinality, and both a missing
            // cardinality and a cardinality of 0 give one slot. Example: cardinality 3 gives
            // arrays of length 3, and if only two OUT pins carry idents, slot 2 keeps type 0 and a
            // null ident.
            int maxDestSize = 1;

            bool hasTemplateCardinality = GetTemplateCardinalityOfOutPin(p, out templateCardinality);
            if (hasTemplateCardinality)
            {
                maxDestSize = templateCardinality;
            }

            if (maxDestSize == 0)
                maxDestSize = 1;

            // The source defaults to type 255, uid -1 and no ident, which makes
            // CheckConversionOnMove skip the whole part when no usable IN1 operand is found.
            srcType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
            srcOriginalType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
            srcOriginalTypeName = "";
            destType = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[maxDestSize];
            destOriginalType = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[maxDestSize];
            destOriginalTypeName = new string[maxDestSize];
            destRefUid = new int[maxDestSize];
            srcRefUid = -1;
            srcIdent = null;
            destIdent = new IIdent[maxDestSize];

            foreach (IFLDPartConnection connection in p.AccessHelper.GetConnections())
            {
                // EN and ENO connections never take part in the type comparison.
                if (connection.Pin.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.EN || connection.Pin.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.ENO) continue;

                if (connection.Wire != null)
                {
                    // Only the wire's first reference is considered; unwired pins and wires
                    // without references contribute nothing.
                    IFLDReference tmpReference = connection.Wire.AccessHelper.GetReferences().FirstOrDefault();

                    string tmpIdentifier = connection.Pin.UId.ToString();

                    if (tmpReference != null)
                    {
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass tmpType;
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass tmpOriginalType;
                        string tmpOriginalTypeName;

                        if (connection.Pin.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.IN1)
                        {
                            // The source is taken only from an IN1 reference that has an ident and
                            // whose pin id text, compared case-insensitively, is not "in2". A
                            // later IN1 connection overwrites an earlier one.
                            if (tmpReference.Ident != null && tmpIdentifier.ToLower(System.Globalization.CultureInfo.InvariantCulture) != "in2")
                            {
                                // Under AssignFromOutputToInputPara, a source reference in a
                                // non-valid state clears the type and ident but leaves the uid,
                                // original type and name untouched.
                                if (gateException == GateCheckExceptionRule.AssignFromOutputToInputPara && tmpReference.State != OperandState.Valid)
                                {
                                    srcType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
                                    srcIdent = null;
                                }
                                else if (CheckIdentOnMove(tmpReference, p, connection.Pin.Dir, gateException, null, out tmpType, out tmpOriginalType, out tmpOriginalTypeName))
                                {
                                    srcType = tmpType;
                                    srcOriginalType = tmpOriginalType;
                                    srcOriginalTypeName = tmpOriginalTypeName;
                                    srcIdent = tmpReference.Ident;
                                    srcRefUid = tmpReference.UId;
                                }
                                else
                                {
                                    // A failed source check still records the uid, so errors can
                                    // be attached to that reference.
                                    srcType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
                                    srcOriginalType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
                                    srcOriginalTypeName = "";
                                    srcIdent = null;
                                    srcRefUid = tmpReference.UId;
                                }
                            }
                        }
                        else if (connection.Pin.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.OUT)
                        {
                            if (tmpReference.Ident != null)
                            {
                                // The current srcIdent is passed so the destination filter can
                                // account for a reference-access source. It is still null if this
                                // OUT connection is visited before IN1.
                                if (CheckIdentOnMove(tmpReference, p, connection.Pin.Dir, gateException, srcIdent, out tmpType, out tmpOriginalType, out tmpOriginalTypeName))
                                {
                                    destType[pos] = tmpType;
                                    destOriginalType[pos] = tmpOriginalType;
                                    destOriginalTypeName[pos] = tmpOriginalTypeName;
                                    destIdent[pos] = tmpReference.Ident;
                                    destRefUid[pos] = tmpReference.UId;
                                }
                                else
                                {
                                    destType[pos] = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
                                    destOriginalType[pos] = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
                                    destOriginalTypeName[pos] = "";
                                    destIdent[pos] = null;
                                    destRefUid[pos] = tmpReference.UId;
                                }

                                // pos advances once per ident-bearing OUT connection, whether or
                                // not it was rejected, which keeps slot positions aligned with the
                                // wired pins.
                                pos++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a type class to its SPL type through the net's operand converter, passing 0 and
        /// the type's string form.
        /// </summary>
        private ISplSwType GetSplType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type)
        {
            return Net.Dependency.OperandTypeConverter.GetSplType(type, 0, OperandTypeUtilites.AsString(type));
        }

        /// <summary>
        /// Validates one reference and yields the type used for comparison, the original
        /// syntax-check type and a display name; false means the operand is left out of the move.
        /// If CheckIdent fails, the outputs stay 255 and empty. Later rejections return false with
        /// the computed values already set, and the callers ignore them on false.
        /// </summary>
        private bool CheckIdentOnMove(IFLDReference reference, IFLDPart part, PinDirection pinDir, GateCheckExceptionRule gateException, IIdent srcIdent,
                                      out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass checkIdentType, out Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass originalIdentType, out string originalIdentTypeName)
        {
            checkIdentType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
            originalIdentType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
            originalIdentTypeName = "";

            // The ident check runs inside the scope returned by
            // RecheckMasterIdentWithoutErrorMessage, which the using block disposes, with
            // UDTConnectLink as its only data-type condition.
            using (((INetCheckForFLDPossiblePinTypes)this).RecheckMasterIdentWithoutErrorMessage())
            {
                IList<DataTypeConditions> dataTypeConditions = new List<DataTypeConditions>()
                {
                    PlcLanguages.PLInterface.DataTypeConditions.UDTConnectLink
                };
                if (!CheckIdent(reference.UId, reference.Ident, reference.DisplayName, false, gateException, false, dataTypeConditions)) return false;
            }

            // With IEC checking on, the ident's own type is compared; otherwise it is first mapped
            // through HWTypeToBaseType.
            if (m_IecTypecheckInFLG)
            {
                checkIdentType = IdentInfo.TypeFromIdent(reference.Ident);
            }
            else
            {
                checkIdentType = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(IdentInfo.TypeFromIdent(reference.Ident));
            }

            originalIdentType = IdentInfo.TypeFromIdentForSyntaxCheck(reference.Ident, IsPlusTarget, gateException);

            // Type 78 is replaced by the original syntax-check type, and 25 is then normalized to
            // 208. As a result the comparison type is never 25, while the original type may still
            // be 25.
            if(checkIdentType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)78)
            {
                checkIdentType = originalIdentType;
            }

            if (checkIdentType == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)25)
            {
                checkIdentType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)208;
            }

            // The display name falls back to the enum text of the original type when the ident
            // yields no name.
            originalIdentTypeName = GetTypeNameFromIdent(reference.Ident);
            if(originalIdentTypeName.Length == 0)
            {
                originalIdentTypeName = EnumConverter.ToString<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>(originalIdentType);
            }

            // The move-type filter receives the pin direction, the plus-target flag, the rule and
            // whether the source is a reference access. srcIdent is null when the source pin
            // itself is being checked.
            if (!IsTypeIntoMoveTypes(originalIdentType, pinDir, IsPlusTarget, gateException, IdentInfo.IsRefToAccess(srcIdent))) return false;

            // Multi-instance accesses are always rejected.
            if (reference.Ident is IMultInstAccess) return false;

            int maxDestSize = 1;
            int templateCardinality;

            // The cardinality is read again here, because non-extensible types and string-char
            // idents are allowed only when the part has a single output slot.
            bool hasTemplateCardinality = GetTemplateCardinalityOfOutPin(part, out templateCardinality);
            if (hasTemplateCardinality)
            {
                maxDestSize = templateCardinality;
            }

            if (IdentInfo.IsNotExtensibleType(reference.Ident, originalIdentType) && maxDestSize > 1)
            {
                return false;
            }

            if (IdentInfo.CheckIsStringChar(reference.Ident) && maxDestSize > 1)
            {
                return false;
            }

            // A DB-block ident passes for instance DBs, kinds 258 and 257, and global DBs, or for
            // any kind on an output pin of a plus target. Every other DB kind is rejected.
            if (reference.Ident is IDBBlockInternal)
            {
                DatablockType destDB = ((IDBBlock)(reference.Ident as IDBBlockInternal)).TypeOfDB;
                if (destDB == DatablockType.Instance || (int)destDB == 258 || (int)destDB == 257)
                {
                    return true;
                }
                else if (IsPlusTarget && pinDir == PinDirection.Out)
                {
                    return true;
                }
                else if (destDB == DatablockType.Global)
                {
                    return true;
                }

                return false;
            }

            // Any ident that is not an internal DB block and has passed the filters above is
            // accepted.
            return true;
        }
    }
}
