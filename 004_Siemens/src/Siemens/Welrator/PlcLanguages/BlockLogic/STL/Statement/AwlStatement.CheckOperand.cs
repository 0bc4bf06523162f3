/*
 * Validates the first operand of an STL statement, logs each problem through the supplied error
 * logger and records the outcome in Valid and m_OperandProperty. CheckOperand runs its checks in a
 * fixed order: identifier validity, operation-specific section and range rules, generic-interface
 * and multi-instance checks, global DB rules, ":P" modifier rules, direct and indirect access,
 * call instance checks, accessibility on plus PLCs, and fail-safe checks. Some failures return
 * false at once. Others only clear result, so the later checks still run and report their own
 * errors. The indirect-access helpers are shared with the IEOMSTLStatement entry point.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Block.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.EOM;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Utility;
using Siemens.Welrator.PlcLanguages.Conversion;
using Siemens.Welrator.PlcLanguages.Expression;
using Siemens.Welrator.PlcLanguages.Utility;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    /// <summary>
    /// AWLStatement contains statement(s)
    /// </summary>
    public partial class AwlStatement : IAwlStatement, VelvoTroMigrationStlStatement, IEOMSTLStatement, IAwlStatementInternal, IDebugInfoSTLStatement
    {
        /// <summary>
        /// Checks the operand.
        /// </summary>
        /// <param name="identManager">Identifier manager.</param>
        /// <param name="errorObject">The error object.</param>
        /// <param name="operandRange">The operand range.</param>
        /// <param name="operandSet">The set.</param>
        /// <param name="mnemonic">The mnemonic.</param>
        /// <returns>
        /// true or false
        /// </returns>
        public bool CheckOperand(IIdentManager identManager, IErrorLogger errorObject, out OperandRange operandRange, ParserOperandClass operandSet, Mnemonic mnemonic)
        {
            // Collects failures from the checks that log and continue; checks that return early do
            // not touch it.
            var result = true;
            // The default access kind comes from the operation's usage table for operand 1: Write
            // stays Write and any other value becomes Read. A cross-reference location may replace
            // it further down, and the final value is passed to the accessibility check.
            CrossRefAccessKind operandCrossRefAccessKind = AwlTables.Usage(Operation, 1) == CrossRefAccessKind.Write ? CrossRefAccessKind.Write : CrossRefAccessKind.Read;
            // The out value must be set on every path; only CheckDirectAccess changes it
            // afterwards, so most returns leave OpNone.
            operandRange = OperandRange.OpNone;
            // A null manager keeps the previously stored IdentManager, which the later lookup of
            // the block interface type and IsNonPersistentFbtReferenceSupported both use.
            if (identManager != null)
            {
                IdentManager = identManager;
            }

            // Only the first operand is examined, so Operands must hold at least one entry.
            IReference operandRef = Operands[0];
            var operand = operandRef.Operand;
            bool isPlusPlc = IsPlusPlc();
            // Messages produced for the instance DB are held here and logged near the end, and
            // only when no earlier check has returned.
            List<ErrorInfo> messageForInstanceDb = new List<ErrorInfo>();

            // With a SyntaxCheck object, failures are gathered in varCheckError so the generic
            // interface and library checks still log before the return; without one, only a null
            // or invalid operand is rejected.
            if (this.SyntaxCheck != null)
            {
                var varCheckError = false;
                if (!CheckIsIdentValidSTL(operandRef.UId, operand, false, null, errorObject, out messageForInstanceDb, out m_OperandProperty))
                {
                    this.Valid = m_OperandProperty;
                    varCheckError = true;
                }

                TokenProperty tokenProperty;
                // The generic interface is validated separately only when it is a different
                // identifier from the operand, compared by RefId, so one ident is not checked
                // twice.
                if (this.CallInfo != null && this.CallInfo.GenericInterface != null && operand != null && this.CallInfo.GenericInterface.RefId != operand.RefId)
                {
                    List<ErrorInfo> messageForInstanceDbGeneric;
                    if (!CheckIsIdentValidSTL(this.CallInfo.UId, this.CallInfo.GenericInterface, false, null, errorObject,
                        out messageForInstanceDbGeneric, out tokenProperty))
                    {
                        // A failure here overwrites the token property set by the operand check,
                        // so the generic interface's property wins.
                        this.Valid = m_OperandProperty = tokenProperty;
                        varCheckError = true;
                    }

                    // These messages join the operand's own and are logged later with them.
                    messageForInstanceDb.AddRange(messageForInstanceDbGeneric);
                }

                // Applies only when the PLC feature set does not report support for non-persistent
                // FBT references; a missing manager, context or feature set counts as not
                // supported.
                if (!IsNonPersistentFbtReferenceSupported() && operand is IInstruction operandAsIdent)
                {
                    var offsetFbtLibraryId = "c9d0297d-fd87-44e2-9371-86a885e253cf";
                    // Runs only when the checks above passed, and compares the library object id
                    // text with the fixed id.
                    if (operandAsIdent?.LibraryObjectId.ToString() == offsetFbtLibraryId && varCheckError == false)
                    {
                        // It is a non persistent library FB
                        ICollection<ISplSwType> templateTypes = this.CallInfo.TemplateType.Values;
                        // Each template type of class HoleType logs its own error naming the type
                        // and the operand, so one statement can report several.
                        foreach (ISplSwType splSwType in templateTypes)
                        {
                            if (splSwType.TypeClass == TypeClass.HoleType)
                            {
                                errorObject.LogError(operandRef.UId, BlockLogicError.ERROR_NON_PERSISTENT_OFFSET_FBT_REFERENCE, new object[] { splSwType.Name, operand?.Name });
                                varCheckError = true;
                            }
                        }
                    }
                }

                // Returns only after every error collected in this branch has been logged.
                if (varCheckError)
                {
                    return false;
                }
            }
            else if (operand == null || operand.IsValid() == false)
            {
                // The error text shows the operand in the lexical form that matches the selected
                // mnemonic.
                var mnemonicDependentUtilities = StringUtilities.GetMnemonicDependentUtilities(mnemonic);
                var symbol = mnemonicDependentUtilities.GetLexicalIdentString(operand);
                errorObject.LogError(operandRef.UId, BlockLogicError.ERROR_S5_OPERAND_INVALID, new object[] { symbol });
                this.Valid = m_OperandProperty = TokenProperty.Invalid;
                return false;
            }
            // Null for operands that are not extended storage; the O_BEAM and O_SE_SEA_BE checks
            // skip such operands.
            var simaticStorage = operand as ISimaticStorageExtended;
            // When IsTimerOrCounter is true, the O_BEAM rule accepts any non-zero number of access
            // objects instead of exactly one.
            var calledInterfaceMember = STLCallInfo.CallInfo.IsTimerOrCounter(simaticStorage);

            // Example: a static member with one access object and calledInterfaceMember false
            // passes. A static member with two access objects fails on a classic PLC but passes on
            // a plus PLC through the last alternative of additionalConditionsForBeam.
            if (Operation == AwlOperator.O_BEAM)
            {
                if (simaticStorage != null)
                {
                    var standardSection = simaticStorage.Section == Section.Static ||
                                          (simaticStorage.Section == Section.InOut && ParentBlock.PLC.IsPlusPLC);
                    var additionalConditionsForBeam = (simaticStorage.AccessObjects != null)
                                                      && ((!calledInterfaceMember && simaticStorage.AccessObjects.Length == 1)
                                                          || (calledInterfaceMember && (simaticStorage.AccessObjects.Length != 0)))
                                                      || (isPlusPlc && simaticStorage.Section == Section.Static);
                    if (!standardSection || !additionalConditionsForBeam)
                    {
                        LogError(operandRef.UId, BlockLogicError.ERROR_FIELD_CREATE_OBJECT_WITH_RIGHT_TYPE, errorObject, operand.Display(), operand.Display());
                        this.Valid = TokenProperty.Invalid;
                        return false;
                    }
                }
            }

            // For the two O_SE_SEA_BE operations, a storage operand is rejected unless the
            // statement's own Range is one of the four memory-byte ranges or the operand's type is
            // an FC, SFC, FB or SFB block.
            if (Operation == AwlOperator.O_SE_SEA_BE || Operation == AwlOperator.O_SE_SEA_BEB)
            {
                if ((simaticStorage != null) && (Range != OperandRange.OpMbSEA) && (Range != OperandRange.OpMb) && (Range != OperandRange.OpMb2to57)
                    && (Range != OperandRange.OpMb2to63) && (simaticStorage.Type.TypeClass != TypeClass.BlockFC) && (simaticStorage.Type.TypeClass != TypeClass.BlockSFC)
                    && (simaticStorage.Type.TypeClass != TypeClass.BlockFB) && (simaticStorage.Type.TypeClass != TypeClass.BlockSFB))
                {
                    LogError(operandRef.UId, BlockLogicError.ERROR_FIELD_CREATE_OBJECT_WITH_RIGHT_TYPE, errorObject, operand.Display(), operand.Display());
                    this.Valid = TokenProperty.Invalid;
                    return false;
                }
            }

            // Unlike the SyntaxCheck branch above, failures in the generic-interface checks return
            // at once.
            if (CallInfo != null && (CallInfo.GenericInterface != null))
            {
                // The generic interface is validated again for multi-instance operands and for
                // operands in the Static section for which IsTimerOrCounter is true.
                if (operand is IMultInstAccess || (calledInterfaceMember && simaticStorage.Section == Section.Static))
                {
                    List<ErrorInfo> messageForInstanceDbGenericLocal;
                    if (!CheckIsIdentValidSTL(CallInfo.UId, CallInfo.GenericInterface, false, null, errorObject, out messageForInstanceDbGenericLocal, out m_OperandProperty))
                    {
                        this.Valid = m_OperandProperty;
                        return false;
                    }
                }

                // On a non-plus PLC a generic call whose operand has a negative RefId is rejected.
                // Both the statement and CallInfo are marked Error rather than Invalid.
                if (operandRef.Operand.RefId < 0 && !ParentBlock.PLC.IsPlusPLC)
                {
                    this.Valid = CallInfo.Valid = TokenProperty.Error;
                    errorObject.LogError(operandRef.UId, BlockLogicError.ERROR_GENERIC_USE_IN_CLASSIC_PLC, new object[] { CallInfo.GenericInterface.Name });
                    return false;
                }
            }

            // The data type of a multi-instance access is validated as well; a null
            // DataTypeReference skips this check.
            if (operand is IMultInstAccess)
            {
                var dataTypeForMultinstance = (operand as IMultInstAccess).DataTypeReference;
                List<ErrorInfo> messageForInstanceDbMult;
                if (dataTypeForMultinstance != null && !CheckIsIdentValidSTL(operandRef.UId, dataTypeForMultinstance, false, null, errorObject, out messageForInstanceDbMult, out m_OperandProperty))
                {
                    this.Valid = m_OperandProperty;
                    return false;
                }
            }

            var operandScope = operandRef.Operand.Scope;
            var globalAccess = operandRef.Operand as IGlobalAccess;
            ErrorInfo errorInfo;
            // Rejects a string character access that fails the internal check; the check fills
            // errorInfo with the message to log.
            if (!Siemens.Welrator.PlcLanguages.BlockLogic.SyntaxCheck.CheckStringCharAccessInternal(operandRef.UId, operandRef.Operand, out errorInfo))
            {
                LogError(errorInfo, errorObject);
                this.Valid = TokenProperty.Invalid;
                return false;
            }

            if (operandRef.Operand is ISimaticStorage)
            {
                // Clearing a storage operand with O_CLR is allowed only on a plus PLC.
                if (!isPlusPlc && this.Operation == AwlOperator.O_CLR)
                {
                    LogError(operandRef.UId, BlockLogicError.ERROR_FIELD_CREATE_OBJECT_WITH_RIGHT_TYPE, errorObject, operandRef.UId, operandRef.Operand.Display());
                    this.Valid = TokenProperty.Invalid;
                    return false;
                }

                if ((operandRef.Operand as ISimaticStorage) != null)
                {
                    // For Input, Output and Static members, the access kind is taken from the
                    // first cross-reference location whose UId matches this operand and whose
                    // NetId matches this compile unit. Without a match, the table-derived kind
                    // stays.
                    if ((operandRef.Operand as ISimaticStorage).Section == Section.Input
                        || (operandRef.Operand as ISimaticStorage).Section == Section.Output
                        || (operandRef.Operand as ISimaticStorage).Section == Section.Static)
                    {
                        foreach (CrossRefLocation location in (operandRef.Operand as IIdentXRefInfo).Locations)
                        {
                            if ((operandRef.UId == location.UId) && (this.CompileUnit.RefID == location.NetId))
                            {
                                operandCrossRefAccessKind = (CrossRefAccessKind)location.AccessKind;
                                break;
                            }
                        }
                    }
                }
            }

            // DB operands of another scope that are not constants get only the
            // offset-on-reference-pin check, and only when SyntaxCheck is present. The
            // global-access rules in the else branch never run for them.
            if (operandScope == OperandScope.DBOther && Operands[0].Operand is IConstant == false)
            {
                if (this.SyntaxCheck != null && !this.SyntaxCheck.CheckOffsetOnReferencePin(operandRef.UId, operandRef.Operand, out errorInfo))
                {
                    LogError(errorInfo, errorObject);
                    this.Valid = TokenProperty.Invalid;
                    return false;
                }
            }
            else if (globalAccess != null)
            {
                // Errors in this branch only clear result, so a single operand can report a zero
                // DB number, a block-typed access and a section error together.
                if (globalAccess.DBNumber == 0)
                {
                    LogError(operandRef.UId, BlockLogicError.ERROR_INVALID_DB, errorObject);
                    result = false;
                }

                if (globalAccess.Type.TypeClass == TypeClass.BlockFC || globalAccess.Type.TypeClass == TypeClass.BlockFB)
                {
                    LogError(operandRef.UId, BlockLogicError.ERROR_UNEXPECTED_ADDRESS, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(operandRef.Operand));
                    result = false;
                }

                // The section rules apply only when the global access resolves to a block: InOut
                // components of a structured parent type are rejected, and so are Temp members.
                if (globalAccess.GetBlock() != null)
                {
                    if (globalAccess.Section == Section.InOut
                           && globalAccess.IsInOutComponent
                           && IdentInfo.IsStructuredTypeForEditor(globalAccess.ParentOperandType, true))
                    {
                        LogError(operandRef.UId, BlockLogicError.ERROR_COMPLEX_DATATYPE_USAGE_NOT_ALLOWED, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(operandRef.Operand));
                        result = false;
                    }

                    if (globalAccess.Section == Section.Temp)
                    {
                        LogError(operandRef.UId, BlockLogicError.ERROR_DB_NAME_OR_NR_NOT_ALLOWED, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(operandRef.Operand), globalAccess.DBNumber.ToString());
                        result = false;
                    }
                }
            }

            // The DotPIntOrQuestion modifier skips the ":P" rules entirely; of the remaining
            // modifiers, only DotPIntOrConstBit is checked.
            if (operandRef.Operand is ISimpleAccess
               && (operandRef.Operand as ISimpleAccess).SimAccModifier != SimpleAccessModifier.DotPIntOrQuestion)
            {
                var simpleAccessIdent = operandRef.Operand as ISimpleAccess;

                if (simpleAccessIdent.SimAccModifier == SimpleAccessModifier.DotPIntOrConstBit)
                {
                    OperandRange opRange = simpleAccessIdent.Range;
                    // On a classic PLC a bit-wide ":P" access to an input or output is rejected,
                    // and the message shows the absolute address built by GetAbsString.
                    if ((opRange == OperandRange.OpInput || opRange == OperandRange.OpOutput)
                        && (CompileUnit.Parent.PLC.IsClassicPLC)
                        && (simpleAccessIdent.Width == OperandWidth.BIT))
                    {
                        LogError(operandRef.UId, BlockLogicError.ERROR_WRONG_USAGE, errorObject, ":P", StringUtilities.GetAbsString(0, simpleAccessIdent.Range, simpleAccessIdent.Width, (int)simpleAccessIdent.AbsOffset, false, mnemonic));
                        result = false;
                    }

                    // The direction must match the operation's usage for operand 1. Example: a
                    // read operation on a ":P" input passes, but a write operation on it fails; a
                    // read of a ":P" output fails likewise.
                    if ((simpleAccessIdent.Range == OperandRange.OpOutput
                       && AwlTables.Usage(Operation, 1) == CrossRefAccessKind.Read) ||
                       (simpleAccessIdent.Range == OperandRange.OpInput
                       && AwlTables.Usage(Operation, 1) == CrossRefAccessKind.Write))
                    {
                        LogError(operandRef.UId, BlockLogicError.ERROR_WRONG_USAGE, errorObject, ":P", StringUtilities.GetAbsString(0, simpleAccessIdent.Range, simpleAccessIdent.Width, (int)simpleAccessIdent.AbsOffset, false, mnemonic));
                        result = false;
                    }
                }
            }

            // Labels skip the direct access check.
            if (!(operandRef.Operand is ILabel))
            {
                // Direct access is checked only when the statement has no range yet or uses
                // register access; on failure the statement is marked Invalid and the method
                // returns at once.
                if ((Range == OperandRange.OpNone) || (OperandAccess == AwlAccess.Register))
                {
                    OperandWidth operandWidth = OperandWidth.NONE;
                    if (!CheckDirectAccess(identManager, errorObject, out operandRange, out operandWidth, operandSet, mnemonic))
                    {
                        this.Valid = m_OperandProperty = TokenProperty.Invalid;
                        return false;
                    }
                }
            }

            // Indirect access is checked even when result is already false; &= keeps an earlier
            // failure.
            result &= CallCheckIndirectAccess(errorObject, operandSet, operandRef, mnemonic);

            // Call checks run only if everything so far passed and the operand is an instruction
            // with call info.
            if (result && operandRef != null && operandRef.Operand is IInstruction && CallInfo != null)
            {
                if (CallInfo.BlockInterfaceInfo != null)
                {
                    // The type operand of the block interface is looked up through the stored
                    // IdentManager and validated like the operand.
                    var instIdent = this.IdentManager.Get(CallInfo.BlockInterfaceInfo.TypeOperandRefId);
                    TokenProperty tokenProperty;
                    List<ErrorInfo> messageForInstanceDbSTL;
                    if (!CheckIsIdentValidSTL(operandRef.UId, instIdent, false, null, errorObject, out messageForInstanceDbSTL, out tokenProperty))
                    {
                        this.Valid = tokenProperty;
                        return false;
                    }
                }

                // Reports ERROR_443 when the instruction needs an instance that cannot be created
                // for the parent block's type.
                if (Siemens.Welrator.PlcLanguages.BlockLogic.SyntaxCheck.IsInstanceRequiredAndCanNotBeCreated((IInstruction)operandRef.Operand, ParentBlock.Blocktype))
                {
                    LogError(operandRef.UId, BlockLogicError.ERROR_443, errorObject, operandRef.UId, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(operandRef.Operand));
                    result = false;
                }
            }

            // The accessibility check runs only on a plus PLC, only when earlier checks passed,
            // and only for calls without block interface info.
            if (result && isPlusPlc) // Perform EOM Syntax something like CheckStaticMemberAccess etc...
            {
                var checkQualfier = CallInfo != null && CallInfo.BlockInterfaceInfo != null;
                if (!checkQualfier)
                {
                    var methodeOwnerType = TypeClass.NONE;
                    IMember member = null;
                    if ((CallInfo != null) && (CallInfo.BlockInterfaceInfo != null))
                    {
                        methodeOwnerType = IdentInfo.GetCalleeType(this.IdentManager, CallInfo.BlockInterfaceInfo);
                    }
                    else
                    {
                        //This handles CheckFunctionOrFunctionBlockAccessibility as well we cannot have a
                        // method call or access without getting the this block object.
                        var callingRootblock = GetCodeBlockForInstruction();
                        // When there is no calling code block, or its type is not FC, FB, SFC or
                        // SFB, the owner type stays NONE.
                        if (callingRootblock != null)
                        {
                            if (callingRootblock.Blocktype == BlockClass.BlockFC)
                            {
                                methodeOwnerType = TypeClass.BlockFC;
                            }
                            else if (callingRootblock.Blocktype == BlockClass.BlockFB)
                            {
                                methodeOwnerType = TypeClass.BlockFB;
                            }
                            else if (callingRootblock.Blocktype == BlockClass.BlockSFC)
                            {
                                methodeOwnerType = TypeClass.BlockSFC;
                            }
                            else if (callingRootblock.Blocktype == BlockClass.BlockSFB)
                            {
                                methodeOwnerType = TypeClass.BlockSFB;
                            }
                        }
                    }

                    // Accessibility is judged with the access kind computed above and the
                    // statement's SPL type for operand 0.
                    if (this.SyntaxCheck != null && this.SyntaxCheck.CheckAccessibility(operand, operandCrossRefAccessKind, operandRef.UId, null, GetSplType(0, TypeClass.Unknown, ""), GateCheckExceptionRule.None, "", methodeOwnerType, member, out errorInfo) == false)
                    {
                        this.LogError(errorInfo, errorObject);
                        result = false;
                    }
                    else if (errorInfo.HelpId != null)
                    {
                        this.LogError(errorInfo, errorObject);
                        result = true;
                    }
                }
            }

            // The deferred instance DB messages are logged here, whatever the value of result.
            if (messageForInstanceDb.Count > 0)
            {
                foreach (var message in messageForInstanceDb)
                {
                    LogError(message, errorObject);
                }
            }
            // The non-short-circuit | makes both fail-safe checks run and log even when the first
            // fails; either failure marks the statement Invalid.
            if (!CheckFailSafeCallIsValid(identManager, errorObject) | !CheckFailSafeDBWriteAccess(identManager, errorObject))
            {
                this.Valid = m_OperandProperty = TokenProperty.Invalid;
                return false;
            }
            // False when any of the log-and-continue checks failed, even though Valid may not have
            // been changed.
            return result;
        }
        #region EomMethodes

        private bool IsNonPersistentFbtReferenceSupported()
        {
            // Any missing link in the null-conditional chain yields false.
            return this.IdentManager?.ExternalContext?.ContextBL?.PLC.GetFeatureSet<IInternalFeatureSet>()?.IsNonPersistentFbtReferenceSupported() ?? false;
        }

        /// <summary>
        /// Called by Base class.
        /// </summary>
        /// <param name="errorObject"></param>
        /// <param name="operandSet"></param>
        /// <param name="operandRef"></param>
        /// <returns></returns>
        bool IEOMSTLStatement.CheckIndirectAccess(IErrorLogger errorObject, ParserOperandClass operandSet, IReference operandRef)
        {
            // The interface entry point formats its messages with Mnemonic.CC.
            return CallCheckIndirectAccess(errorObject, operandSet, operandRef, Mnemonic.CC);
        }

        private bool CallCheckIndirectAccess(IErrorLogger errorObject, ParserOperandClass operandSet, IReference operandRef, Mnemonic mnemonic)
        {
            // Both checks always run, so register and memory indirect errors can be reported
            // together.
            bool result = CallCheckRegisterIndirectAccess(errorObject, operandSet, operandRef, mnemonic);
            result &= CallCheckMemoryIndirectAccess(errorObject, operandSet, operandRef, mnemonic);
            return result;
        }

        private bool CallCheckMemoryIndirectAccess(IErrorLogger errorObject, ParserOperandClass operandSet, IReference operandRef, Mnemonic mnemonic)
        {
            var result = true;
            // Labels are skipped; the memory-indirect check runs only when Access reports memory
            // indirect access, and it is given the parent block.
            if (!(operandRef.Operand is ILabel) && Access.IsMemoryIndirectAccess() &&
                !CheckMemoryIndirectAccess(errorObject, operandSet, this.ParentBlock, mnemonic))
            {
                result = false;
            }
            return result;
        }

        private bool CallCheckRegisterIndirectAccess(IErrorLogger errorObject, ParserOperandClass operandSet, IReference operandRef, Mnemonic mnemonic)
        {
            var result = true;
            // Labels are skipped; the register-indirect check runs only when Access reports
            // register indirect access.
            if (!(operandRef.Operand is ILabel) && Access.IsRegisterIndirectAccess() &&
                !CheckRegisterIndirectAccess(errorObject, operandSet, mnemonic))
            {
                result = false;
            }
            return result;
        }

        #endregion
    }
}
