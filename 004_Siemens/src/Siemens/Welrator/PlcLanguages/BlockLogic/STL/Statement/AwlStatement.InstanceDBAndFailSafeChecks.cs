/*
 * Checks an STL statement's call and operand rules and logs any violation through an IErrorLogger,
 * returning false when the statement must be rejected. The checks cover the instance data block
 * passed to an FB or SFB call, the validity of an operand ident, fail-safe write access for the
 * first two operands, and whether a fail-safe classifier allows the caller to call the target
 * block. CheckInstanceDBOfFB fills in what the called block expects and passes it to
 * SyntaxCheck.CheckInstanceOnCall, or applies its own rules for global and storage-area instances.
 * The fail-safe access check relies on LogErrorInfos, which lets warnings through and stops on
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Assertions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Checks;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Safety.FailSafe.BL.Interface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Automation.Utilities.Types.ExtenderMethods;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.DeviceItemEnumerations;
using Siemens.Welrator.Hwcn.Itf.Scope;
using Siemens.Welrator.Lang.Block.Compiler.Internal.BlockLogic.CodeBlock.BlockInterface.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOL.UDAI;
using Siemens.Welrator.Lang.BlockInterface.DOLEnumerations;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Internal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.Impl.Ls;
using Siemens.Welrator.Lang.CodeGenPlus.Impl.Reduce;
using Siemens.Welrator.Lang.CodeGenPlus.Impl.VariableResources;
using Siemens.Welrator.Lang.CrossReference.Interfaces.DOL;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.OperationalType;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.OperationalType.Enumerations;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.External.Blocks;
using Siemens.Welrator.Lang.MC7plus.Internal.BlockLogic;
using Siemens.Welrator.Lang.MC7plus.Internal.TypeSystem;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.BlockInterface;
using Siemens.Welrator.Lang.Model.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Model.BlockInterface.Interfaces.Extensions;
using Siemens.Welrator.Lang.Model.BlockInterface.Interfaces.Internal;
using Siemens.Welrator.Lang.Model.Extensions;
using Siemens.Welrator.Lang.NamedValueTypes.InterfaceProvider;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.Internal.Structure;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.PLInterface.Enumerations;
using Siemens.Welrator.Lang.PLInternal.Checks;
using Siemens.Welrator.Lang.Platform.Interfaces.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Import;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.STL.SUF;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Visitor;
using Siemens.Welrator.PlcLanguages.Public.Common.Compiler;
using Siemens.Welrator.PlcLanguages.STEP7;
using Siemens.Welrator.PlcLanguages.STEP7.STDS;
using Siemens.Welrator.Lang.Types.DOLExternal.Common.ExtenderMethods;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using ParameterSection = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    public partial class AwlStatement : IAwlStatement, VelvoTroMigrationStlStatement, IEOMSTLStatement, IAwlStatementInternal, IDebugInfoSTLStatement
    {
        /// <summary>
        /// Chooses its rules by the kind of instance operand: a data block ident, a global access,
        /// a storage area, or anything else, which is always an error. Each failing branch logs one
        /// error and makes the method return false.
        /// </summary>
        private bool CheckInstanceDBOfFB(OperandRange operandRange, Mnemonic mnemonic, IReference instanceDB, IErrorLogger errorLogger)
        {
            var isSyntaxCheckOk = true;
            if (instanceDB?.Operand is IDBBlock instanceDBIdent)
            {
                // Defaults for when the called block cannot be resolved: empty name, default Guid,
                // rid -1 and no superset version Guid.
                var infoString = string.Empty;
                var infoVersionGuid = default(Guid);
                var infoRid = -1;
                var hasSuperSetVersionGuid = false;
                // The expected type starts as INVALID_IE and comes from the operand range first.
                // Any range other than SimaticFB or SimaticSFB keeps INVALID_IE unless the
                // instruction branch below replaces it.
                var expectedBlockType = TypeClass.INVALID_IE;
                if (operandRange == OperandRange.SimaticFB)
                {
                    expectedBlockType = TypeClass.BLOCK_FB_STRICT;
                }
                else if (operandRange == OperandRange.SimaticSFB)
                {
                    expectedBlockType = TypeClass.BLOCK_SFB;
                }

                // For an instruction with call info, data taken from the instruction's own code
                // block overrides what the operand range suggested.
                if (Operands[0].Operand is IInstruction && CallInfo != null)
                {
                    var codeBlockForInstruction = GetCodeBlockForInstruction();
                    if (codeBlockForInstruction != null)
                    {
                        // Set only here, so the superset version Guid is reported only when the
                        // instruction's code block was found.
                        hasSuperSetVersionGuid = true;
                        infoRid = (int)codeBlockForInstruction.RId;
                        infoString = codeBlockForInstruction.Name;
                        infoVersionGuid = codeBlockForInstruction.PlcLibraryInfo.VersionGuid;
                        // Block types other than a strict FB or a system FB keep the expectation
                        // taken from the operand range.
                        if (codeBlockForInstruction.Blocktype == BlockClass.FUNCTION_BLOCK_STRICT)
                        {
                            expectedBlockType = TypeClass.BLOCK_FB_STRICT;
                        }
                        else if (codeBlockForInstruction.Blocktype == BlockClass.SYSTEM_FUNCTION_BLOCK)
                        {
                            expectedBlockType = TypeClass.BLOCK_SFB;
                        }
                    }
                    else if (instanceDBIdent is IAufDBBlock)
                    {
                        if (instanceDBIdent.TypeOfDB == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.IDBofSDT)
                        {
                            // Only the first template type is used because the loop breaks at
                            // once. If there is no template type, the expected type stays as it
                            // was.
                            foreach (ISplSwType templateTypeInfo in CallInfo.TemplateType.Values)
                            {
                                expectedBlockType = IdentInfo.ResolveTypeForIECCounterTimer(templateTypeInfo.TypeClass);
                                break;
                            }
                        }
                        else
                        {
                            // An instance DB that is not the instance of a system data type (the
                            // IEC timers and counters) is always expected to be a strict FB instance here.
                            expectedBlockType = TypeClass.BLOCK_FB_STRICT;
                        }

                        // With no resolved code block, the expected rid is the instance DB's own
                        // type rid, and the name and Guid keep their defaults.
                        infoRid = (int)instanceDBIdent.Type.Rid;
                    }
                }
                else if (Operands[0].Operand is IFBBlock fbBlock)
                {
                    // For a plain FB call the expected rid and name come from the FB's type, while
                    // the version Guid stays default and no superset Guid is claimed.
                    infoRid = (int)fbBlock.Type.Rid;
                    infoString = fbBlock.Type.Name;
                }

                // Compares the expected side (block type, rid, version Guid, name) with the actual
                // instance DB (type class, rid, version Guid, name). The first out value is
                // discarded, and only the returned ErrorInfo is logged on failure.
                if (!SyntaxCheck.CheckInstanceOnCall(instanceDB.UId, hasSuperSetVersionGuid, instanceDBIdent, IsPlusPlc(), expectedBlockType, infoRid, infoVersionGuid, infoString, instanceDBIdent.Type.TypeClass, (int)instanceDBIdent.Type.Rid, IdentInfo.GetVersionGuidFromIdent(instanceDBIdent), instanceDBIdent.Type.Name, out bool _, out ErrorInfo errorInfo))
                {
                    LogError(errorInfo.UId, errorInfo.BlockLogicError, errorLogger);
                    isSyntaxCheckOk = false;
                }
            }
            else if (instanceDB.Operand is IGlobalAccess)
            {
                // Stays -1 if the called block cannot be resolved. Its low 16 bits are then
                // 0xFFFF, so the rid comparison below passes only for a global access whose rid
                // also ends in 0xFFFF.
                var blockRId = -1L;

                if (Operands[0].Operand is IFBBlock)
                {
                    blockRId = (Operands[0].Operand as IFBBlock).Type.Rid;
                }
                else if (Operands[0].Operand is IInstruction)
                {
                    var instructionBL = GetCodeBlockForInstruction();
                    if (instructionBL != null)
                    {
                        // The instruction's rid is cast to int and then widened back to long.
                        blockRId = (int)instructionBL.RId;
                    }
                }

                // Rejects the instance unless its type is a DB or an FB and the low 16 bits of
                // both rids are equal. For example, rids 0x10005 and 0x20005 both mask to 5 and
                // pass, while 0x10005 and 0x10006 fail.
                if ((((IGlobalAccess)instanceDB.Operand).Type.TypeClass != TypeClass.BLOCK_DB &&
                     ((IGlobalAccess)instanceDB.Operand).Type.TypeClass != TypeClass.BLOCK_FB) ||
                    (blockRId & 0xFFFF) != (((IGlobalAccess)instanceDB.Operand).Type.Rid & 0xFFFF))
                {
                    LogError(instanceDB.UId, BlockLogicError.InstanceWrongType, errorLogger);
                    isSyntaxCheckOk = false;
                }
            }
            else if (instanceDB.Operand is ISimaticStorage idbSimaticStorage)
            {
                // On a plus PLC, an instruction's instance cannot live in a storage area, with one
                // exception: a static timer or counter whose type matches the type resolved from
                // the call's template.
                if (IsPlusPlc() && Operands[0].Operand is IInstruction)
                {
                    var allowGlobalStorageArea = false;
                    if (idbSimaticStorage.Section == ParameterSection.Static && idbSimaticStorage.Type.TypeClass.IsTimerOrCounter() && CallInfo.TemplateType != null && CallInfo.TemplateType.Values.Count > 0)
                    {
                        // Only the first template entry is compared, which fits the single-entry
                        // lookup used in the IDBofSDT branch above.
                        if (idbSimaticStorage.Type.TypeClass == IdentInfo.ResolveTypeForIECCounterTimer(CallInfo.TemplateType.First().Value.TypeClass))
                        {
                            allowGlobalStorageArea = true;
                        }

                    }

                    if (!allowGlobalStorageArea)
                    {
                        LogError(instanceDB.UId, BlockLogicError.DBLocalStorageArea,
                            errorLogger, StringUtilities.GetMnemonicDependentUtilities(mnemonic)
                                .GetLexicalIdentString(idbSimaticStorage));
                        isSyntaxCheckOk = false;
                    }
                }
                else if ((idbSimaticStorage.Section != ParameterSection.BlockInputParameter &&
                          idbSimaticStorage.Section != ParameterSection.Temporary) ||
                         (idbSimaticStorage.Type.TypeClass != TypeClass.POINTER_ANY &&
                          !idbSimaticStorage.Type.TypeClass.IsDBAny() &&
                          idbSimaticStorage.Type.TypeClass != TypeClass.BLOCK_DB))
                {
                    LogError(instanceDB.UId, BlockLogicError.DBLocalStorageArea, errorLogger,
                        StringUtilities.GetMnemonicDependentUtilities(mnemonic)
                            .GetLexicalIdentString(idbSimaticStorage));
                    isSyntaxCheckOk = false;
                }
                else if (IsPlusPlc() && Operands[0].Operand is IFBBlock &&
                          (idbSimaticStorage.Type.TypeClass != TypeClass.BLOCK_DB || !(instanceDB.Operand is IGlobalAccess)))
                {
                    IFBBlock fbBlock = Operands[0].Operand as IFBBlock;
                    IIECPLObject objectBl = fbBlock.GetBlockBL();
                    // When the block object cannot be obtained, this check is skipped and the call
                    // passes.
                    if (objectBl != null && (objectBl.OnlySymbolicAccess || IsSymbolicAccessBlockData(objectBl)))
                    {
                        isSyntaxCheckOk = false;
                        LogError(Operands[0].UId, BlockLogicError.CallingBlockWithAutomaticType, errorLogger);
                    }
                }
            }
            else
            {
                // Any operand kind not handled above is the wrong syntax element for an instance.
                LogError(instanceDB.UId, BlockLogicError.InstanceWrongSyntaxElement, errorLogger);
                isSyntaxCheckOk = false;
            }
            return isSyntaxCheckOk;
        }

        /// <summary>
        /// Builds a structural view of inputs, outputs, in-outs and statics, then switches statics
        /// and in-outs off. The optimized-data search therefore runs only over the interface's
        /// inputs and outputs.
        /// </summary>
        private static bool IsSymbolicAccessBlockData(IIECPLObject fbBlock)
        {
            IMemberStructuralView structuralView = fbBlock.BlockInterface.CreateStructuralView(ViewElements.Input | ViewElements.Output | ViewElements.InOut | ViewElements.Static);
            structuralView.SwitchViewElements(ViewElements.Static | ViewElements.InOut, false);
            return ContainsOptimizedData(structuralView);
        }

        /// <summary>
        /// Searches depth first and returns true at the first member whose remanence is
        /// DB-optimized or local-optimized. It descends only into multi-instance members for which
        /// IsFBT is false, and an empty container gives false.
        /// </summary>
        private static bool ContainsOptimizedData(IMemberContainer startPoint)
        {
            foreach (IMember member in startPoint)
            {
                ParameterArea p = member.Remanence;
                if (p == ParameterArea.DB_Optimized || p == ParameterArea.Local_Optimized)
                {
                    return true;
                }

                ITypeData typeData = member.TypeData;
                if (typeData.IsMultiInstance && !typeData.IsFBT() && ContainsOptimizedData(member))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Wraps SyntaxCheck.CheckIsIdentValidSTL and adjusts its result for block calls. Both out
        /// values are set first, so every path returns them assigned.
        /// </summary>
        private bool CheckIsIdentValidSTL(int uid, IIdent ident, bool isAccessInstanceDB,
            List<DataTypeConditions> dataTypeConditionsList, IErrorLogger errorObject, out List<ErrorInfo> errorInfoList, out TokenProperty operandProperty)
        {
            errorInfoList = new List<ErrorInfo>();
            operandProperty = TokenProperty.NotUsed;
            // A block call means a plain or conditional call or open whose operand is an FB or FC.
            // The Execute operation is tracked separately because it is treated differently below.
            bool isCodeBlockCallOp = (Operation == AwlOperator.CallOrOpenBlock ||
                                      Operation == AwlOperator.CallOrOpenBlockConditional) &&
                                     (ident is IFBBlock || ident is IFCBlock);
            bool isExecuteOp = (Operation == AwlOperator.Execute) && (ident is IFBBlock || ident is IFCBlock);

            if (!SyntaxCheck.CheckIsIdentValidSTL(uid, ident, isAccessInstanceDB, dataTypeConditionsList, IsCompile,
                    false, out errorInfoList, out operandProperty))
            {
                // On a non-plus PLC, a failed block call whose ident carries a high-priority
                // warning is downgraded. One user-defined warning is logged, the error list and
                // operand property are reset, and the method falls through to return true.
                if (isCodeBlockCallOp && (ident.IdentState & IdentStates.WarningHighPriority) > 0 && !IsPlusPlc())
                {
                    LogError(uid, BlockLogicError.UserDefinedWarning, errorObject);
                    operandProperty = TokenProperty.NotUsed;
                    errorInfoList = new List<ErrorInfo>();
                }
                else
                {
                    // Otherwise every error from the syntax check is logged and the ident is
                    // rejected.
                    foreach (ErrorInfo errorInfo in errorInfoList)
                        LogError(errorInfo, errorObject);
                    return false;
                }
            }
            else if (SyntaxCheck.FindHelpId(errorInfoList, (int)BlockLogicError.ProtectionTypeWasUsed))
            {
                if (isCodeBlockCallOp)
                {
                    if (!IsPlusPlc())
                    {
                        // On a non-plus PLC the list is replaced by a single user-defined warning.
                        // This warning is handed back to the caller rather than logged here, and
                        // the method still returns true.
                        errorInfoList = new List<ErrorInfo>(1)
                        {
                            new ErrorInfo(uid, BlockLogicError.UserDefinedWarning, Array.Empty<object>())
                        };
                    }
                    else
                    {
                        // On a plus PLC a protection type is not allowed at this call. The error
                        // is logged with the ident's display text and the operand is marked as an
                        // error.
                        errorInfoList = new List<ErrorInfo>();
                        LogError(uid, BlockLogicError.ProtectionTypeCannotBeUsedAtENENOCall, errorObject, ident.Display());
                        operandProperty = TokenProperty.Error;
                        return false;
                    }
                }
                else if (isExecuteOp)
                {
                    // Execute rejects a protection type in the same way, whether or not the PLC is
                    // a plus PLC.
                    errorInfoList = new List<ErrorInfo>();
                    LogError(uid, BlockLogicError.ProtectionTypeCannotBeUsedAtENENOCall, errorObject,
                        ident.Display());
                    operandProperty = TokenProperty.Error;
                    return false;
                }
            }

            return true;
        }

        private bool CheckFailSafeDBWriteAccess(IIdentManager identManager, IErrorLogger errorObject)
        {
            // With no first operand, the method returns before the second operand is checked.
            if (Operands[0] == null || Operands[0].Operand == null)
            {
                //no need to check that.
                return true;
            }

            ErrorInfo[] errorInfos;
            // The first operand is checked with the statement's own pin direction. Only error or
            // fatal messages end the check, while warnings are logged and checking goes on.
            if (!SyntaxCheck.CheckFailSafeAccess(Operands[0].Operand, Operands[0].UId, CompileUnit.Parent, ClientSyntaxCheckPinDirection, out errorInfos))
            {
                if (!LogErrorInfos(errorObject, errorInfos))
                {
                    return false;
                }
            }

            if (Operands[1] != null && Operands[1].Operand != null)
            {
                // For Execute the second operand is always checked as a dataflow output. For other
                // operations it uses the statement's pin direction.
                if (!SyntaxCheck.CheckFailSafeAccess(Operands[1].Operand, Operands[1].UId, CompileUnit.Parent,
                        ((Operation == AwlOperator.Execute) ? IdentClientSyntaxCheckExtensionDataflowDirection.DataflowOutput : ClientSyntaxCheckPinDirection), out errorInfos))
                {
                    if (!LogErrorInfos(errorObject, errorInfos))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Asks the fail-safe classifier whether the compile unit's parent may call the target
        /// block. A WARNING result logs a message but passes, and a FAIL result logs an error
        /// chosen by whether the called block is fail-safe.
        /// </summary>
        private bool CheckFailSafeCallIsValid(IIdentManager identManager, IErrorLogger errorObject)
        {
            if (Operands[0] == null || Operands[0].Operand == null)
            {
                //no need to check that, calling parameters should  have been checked already
                return true;
            }

            if (Operation != AwlOperator.CallOrOpenBlock && Operation != AwlOperator.CallOrOpenBlockConditional && Operation != AwlOperator.Execute)
            {
                //no bloc calls.
                return true;
            }

            IIdent ident = Operands[0].Operand;
            var typeAccess = ident as IInterfaceAccess;
            // For an interface access with a data type reference, the referenced type is checked
            // instead of the access itself.
            if (typeAccess != null && typeAccess.DataTypeReference != null)
            {
                ident = typeAccess.DataTypeReference;
            }

            var codeBlock = ident as ICodeBlockOperand;
            if (codeBlock == null)
                return true; //shouldn't  happen, those are block calls.

            // The classifier is loaded by name. If it cannot be loaded or does not implement
            // IClassifier, the check passes without logging anything.
            var fs = identManager.WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService") as IClassifier;
            if (fs == null)
            {
                return true;
            }

            IBlock calledBlock = codeBlock.GetBlockBL() as IBlock;
            ClassifierResult result = fs.HasCallerAuthorizationToCall(CompileUnit.Parent, calledBlock);
            // Result values other than WARNING and FAIL pass without a message.
            if (result == ClassifierResult.WARNING)
            {
                LogError(UId, BlockLogicError.FCUnknownIfCalledIsAuthorized, errorObject, Operands[0].UId);
                return true;
            }
            else if (result == ClassifierResult.FAIL)
            {
                // A FAIL result on a fail-safe target means a standard caller reached fail-safe
                // code. A FAIL result on a standard target means a fail-safe caller reached
                // standard code.
                if (codeBlock.FailSafe)
                {
                    LogError(UId, BlockLogicError.StdCallerDomainCallFSBlock, errorObject, Operands[0].UId);
                    return false;
                }
                else
                {
                    LogError(UId, BlockLogicError.FSCallerDomainCallStdCode, errorObject, Operands[0].UId);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Logs every entry before deciding, so warnings are reported even when an error makes the
        /// result false. An empty array gives true.
        /// </summary>
        private bool LogErrorInfos(IErrorLogger errorObject, ErrorInfo[] errorInfos)
        {
            foreach (ErrorInfo errorInfo in errorInfos)
                LogError(errorInfo, errorObject);
            if (errorInfos.Any(a => a.MessageClass == MessageClass.Error || a.MessageClass == MessageClass.Fatal))
            {
                return false;
            }

            return true;
        }
    }
}
