/*
 * Chooses how each statement of the timer/counter, calculation, word, jump, block call and data
 * block open groups becomes a Sequence. Each handler reads one property of the statement: operand
 * access, range, width or the scope of its first operand. It casts that value to int, uses it to
 * index a table kept for that operation group, and passes the chosen entry with the statement to
 * CreateSequence. The CALL handler has a second path for calls whose call info has a generic
 * interface: the instruction compiler builds plus statements from the actual parameters, arranged
 * in library parameter order. Those statements go into StatementArray, preceded by a break
 * instruction when the statement has a breakpoint and followed by the call epilog.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.Lang.NamedValueTypes.Internal.TIA.Interfaces.XRef;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.InterfaceProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        #region "Timercounter"
        /// <summary>
        /// For timer/counter START, the operand access picks the table entry; the table needs an
        /// entry at every index the cast can yield, or the lookup fails.
        /// </summary>
        private Sequence TimerCounterAccess_START(IAwlStatement Statement)
        {
            return CreateSequence(Statement, TimerCounterAccesses_START[(int)Statement.OperandAccess]);
        }

        /// <summary>
        /// Indexes by the scope of the first operand, so the statement must have Operands[0] with a
        /// non-null Operand.
        /// </summary>
        private Sequence TimerCounterScope_START(IAwlStatement Statement)
        {
            return CreateSequence(Statement, TimerCounterScopes_START[(int)Statement.Operands[0].Operand.Scope]);
        }

        /// <summary>
        /// The LC group has its own range, access and scope tables, separate from the START tables
        /// above.
        /// </summary>
        private Sequence TimerCounterRange_LC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, TimerCounterRanges_LC[(int)Statement.Range]);
        }
 
        private Sequence TimerCounterAccess_LC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, TimerCounterAccesses_LC[(int)Statement.OperandAccess]);
        }

        /// <summary>
        /// As with START, this needs a first operand with a non-null Operand.
        /// </summary>
        private Sequence TimerCounterScope_LC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, TimerCounterScopes_LC[(int)Statement.Operands[0].Operand.Scope]);
        }
        #endregion

        #region "CalculateOperation"
        /// <summary>
        /// ADD and INC/DEC each keep separate range, width and access tables, so equal property
        /// values can still lead to different entries for the two groups.
        /// </summary>
        private Sequence CalculatingRange_ADD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CalculatingRanges_ADD[(int)Statement.Range]);
        }

        private Sequence CalculatingRange_INC_DEC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CalculatingRanges_INC_DEC[(int)Statement.Range]);
        }

        /// <summary>
        /// Width is cast the same way as range, so the width tables also need an entry for every
        /// possible width value.
        /// </summary>
        private Sequence CalculatingWidth_ADD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CalculatingWidths_ADD[(int)Statement.Width]);
        }

        private Sequence CalculatingWidth_INC_DEC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CalculatingWidths_INC_DEC[(int)Statement.Width]);
        }

        /// <summary>
        /// ADD has two access handlers with separate tables, this one and
        /// CalculatingAccess_ADD_WdtDWord; both index by OperandAccess and differ only in which
        /// table they read.
        /// </summary>
        private Sequence CalculatingAccess_ADD_WdtByteWord(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CalculatingAccesses_ADD_WdtByteWord[(int)Statement.OperandAccess]);
        }

        private Sequence CalculatingAccess_ADD_WdtDWord(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CalculatingAccesses_ADD_WdtDWord[(int)Statement.OperandAccess]);
        }

        private Sequence CalculatingAccess_INC_DEC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, CalculatingAccesses_INC_DEC[(int)Statement.OperandAccess]);
        }
        #endregion

        #region "WordOperation"
        /// <summary>
        /// Word operations are grouped by mnemonic family, and each family has its own access,
        /// range and width tables; mnemonics that share a handler, such as AW, OW and XW, share
        /// every entry of its table.
        /// </summary>
        private Sequence WordOpAccess_AW_OW_XW(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpAccesses_AW_OW_XW[(int)Statement.OperandAccess]);
        }

        private Sequence WordOpAccess_AD_OD_XD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpAccesses_AD_OD_XD[(int)Statement.OperandAccess]);
        }

        private Sequence WordOpAccess_RLD_RRD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpAccesses_RLD_RRD[(int)Statement.OperandAccess]);
        }

        private Sequence WordOpAccess_SLW_SRW_SRSW(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpAccesses_SLW_SRW_SRSW[(int)Statement.OperandAccess]);
        }

        private Sequence WordOpAccess_SLD_SRD_SRSD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpAccesses_SLD_SRD_SRSD[(int)Statement.OperandAccess]);
        }

        /// <summary>
        /// Range lookups for the same five families follow, in the same family order as the access
        /// lookups.
        /// </summary>
        private Sequence WordOpRange_AW_OW_XW(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpRanges_AW_OW_XW[(int)Statement.Range]);
        }

        private Sequence WordOpRange_AD_OD_XD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpRanges_AD_OD_XD[(int)Statement.Range]);
        }

        private Sequence WordOpRange_RLD_RRD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpRanges_RLD_RRD[(int)Statement.Range]);
        }

        private Sequence WordOpRange_SLW_SRW_SRSW(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpRanges_SLW_SRW_SRSW[(int)Statement.Range]);
        }

        private Sequence WordOpRange_SLD_SRD_SRSD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpRanges_SLD_SRD_SRSD[(int)Statement.Range]);
        }

        /// <summary>
        /// Width lookups for the five families, again in the same order.
        /// </summary>
        private Sequence WordOpWidth_AW_OW_XW(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpWidths_AW_OW_XW[(int)Statement.Width]);
        }

        private Sequence WordOpWidth_AD_OD_XD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpWidths_AD_OD_XD[(int)Statement.Width]);
        }

        private Sequence WordOpWidth_RLD_RRD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpWidths_RLD_RRD[(int)Statement.Width]);
        }

        private Sequence WordOpWidth_SLW_SRW_SRSW(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpWidths_SLW_SRW_SRSW[(int)Statement.Width]);
        }

        private Sequence WordOpWidth_SLD_SRD_SRSD(IAwlStatement Statement)
        {
            return CreateSequence(Statement, WordOpWidths_SLD_SRD_SRSD[(int)Statement.Width]);
        }
        #endregion

        #region "JumpOperation"
        /// <summary>
        /// Most jump mnemonics have their own access table, so an entry can differ per jump kind.
        /// </summary>
        private Sequence JumpAccess_JU(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JU[(int)Statement.OperandAccess]);
        }

        private Sequence JumpAccess_JC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JC[(int)Statement.OperandAccess]);
        }

        private Sequence JumpAccess_JCN(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JCN[(int)Statement.OperandAccess]);
        }

        private Sequence JumpAccess_JCB(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JCB[(int)Statement.OperandAccess]);
        }

        private Sequence JumpAccess_JNB(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JNB[(int)Statement.OperandAccess]);
        }
        private Sequence JumpAccess_JBI(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JBI[(int)Statement.OperandAccess]);
        }

        private Sequence JumpAccess_JNBI(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JNBI[(int)Statement.OperandAccess]);
        }

        private Sequence JumpAccess_JOS(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JOS[(int)Statement.OperandAccess]);
        }

        /// <summary>
        /// JO, JUN, JZ, JP, JN, JM, JPZ and JMZ share this single table, so changing one of its
        /// entries affects all eight.
        /// </summary>
        private Sequence JumpAccess_JO_JUN_JZ_JP_JN_JM_JPZ_JMZ(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JO_JUN_JZ_JP_JN_JM_JPZ_JMZ[(int)Statement.OperandAccess]);
        }

        /// <summary>
        /// JL and LOOP also resolve by OperandAccess only, each through its own table.
        /// </summary>
        private Sequence JumpAccess_JL(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_JL[(int)Statement.OperandAccess]);
        }

        private Sequence JumpAccess_LOOP(IAwlStatement Statement)
        {
            return CreateSequence(Statement, JumpAccesses_LOOP[(int)Statement.OperandAccess]);
        }
        #endregion

        #region "ProgramBlocks"
        /// <summary>
        /// Takes the instruction path only when CallInfo and its GenericInterface are both set. On
        /// that path the statements are added to StatementArray as a side effect, and the returned
        /// Sequence wraps this same handler instead of a table entry.
        /// </summary>
        private Sequence ProgramBlocksRange_CALL(IAwlStatement Statement)
        {
            if (Statement.CallInfo != null && Statement.CallInfo.GenericInterface != null)
            {
                // Must run before the return, since this call is what adds the instruction
                // statements to StatementArray.
                CreateInstructionSequence(Statement);
                return new Sequence(ProgramBlocksRange_CALL);
            }
            else
            {
                // Reached when CallInfo is null or has no generic interface; the call is then
                // resolved by range, like the other groups.
                return CreateSequence(Statement, ProgramBlocksRanges_CALL[(int)Statement.Range]);
            }
        }

        /// <summary>
        /// Converts a call plcblock statement to an instruction statement
        /// </summary>
        /// <param name="Statement">The call statement</param>
        private void CreateInstructionSequence(IAwlStatement Statement)
        {
            // The compiler is obtained from the m_GetInstructionCompiler delegate on each call and
            // initialised with the current compile unit before Append uses it.
            var compiler = m_GetInstructionCompiler();

            compiler.Init(m_CompileUnit);
            // Append fills this list; it stays local until the generated statements are copied
            // into StatementArray below.
            var actualStatements = new List<IPlusStatement>();

            // The instance reference prefers the second operand when it is a data block or
            // extended storage. Otherwise it falls back to the first operand, but only when that
            // is extended storage; if neither applies, Append receives null.
            IReference instructionIdent = null;
            if (Statement.Operands[1] != null &&
                (Statement.Operands[1].Operand is IDBBlock || Statement.Operands[1].Operand is ISimaticStorageExtended))
            {
                instructionIdent = new InstructionCompilerReference(Statement.Operands[1].UId, Statement.Operands[1].Operand);
            }
            else if (Statement.Operands[0] != null && Statement.Operands[0].Operand is ISimaticStorageExtended)
            {
                instructionIdent = new InstructionCompilerReference(Statement.Operands[0].UId, Statement.Operands[0].Operand);
            }

            var callInfo = Statement.CallInfo;
            // The object built from the generic interface and the template type, cardinality,
            // operation and compiler values lives only for this block and is disposed before the
            // result is checked. Both the parameter lookup and Append run while it is alive, so
            // moving either outside the using block changes the state they run in.
            using (new TemporarySaveTemplateValuesInIInstructionIdent(callInfo.GenericInterface, m_CompileUnit.RefID, callInfo.UId, m_CompileUnit, callInfo.TemplateType, callInfo.TemplateCardinality, callInfo.TemplateOperation, callInfo.TemplateCompiler))
            {
                // formalUIds comes back parallel to the parameter list: same length, same order,
                // one entry per library parameter.
                var actualParameterList = GetActualParametersLibOrder(Statement, out var formalUIds);

                //append instruction statement
                compiler.Append(actualStatements, new InstructionCompilerReference(callInfo.UId, callInfo.GenericInterface), false, null, true, null, instructionIdent, formalUIds, actualParameterList, Statement.UId, callInfo.UId, m_CompileUnit.RefID);
            }
            // When Append produced nothing, the method returns without adding a break instruction,
            // without touching StatementArray and without the epilog.
            if (actualStatements.Count < 1)
            {
                return;
            }
            // Added before the generated statements, so the break instruction precedes them in
            // StatementArray.
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            foreach (var actualStatement in actualStatements)
            {
                StatementArray.Add(actualStatement);
            }
            // The epilog follows the last generated statement.
            CreateCallEpilog(Statement);
        }

        /// <summary>
        /// Get a List of all parameters for Call sorted in the Library Order
        /// </summary>
        /// <param name="Statement">Contains access to CallInfo and all parameters are contained there</param>
        /// <param name="formalUIds">The uids of the formals</param>
        /// <returns>List if IReference with all parameters; if a parameter is optional but unconnected a null element at the right position is added to the list</returns>
        private List<IReference> GetActualParametersLibOrder(IAwlStatement Statement, out List<int> formalUIds)
        {
            // Both lists stay empty when there are no library parameters or when the call info has
            // no expanded parameter array.
            var returnList = new List<IReference>();
            formalUIds = new List<int>();
            // The outer loop follows this array, so its order sets the order of the result; the
            // expanded array is only searched by name.
            var libParameterArrayOriginal = GetInstructionLibParameter(Statement);
            var libParameterArray = ((STL.STLCallInfo.ICallInfoInternal)Statement.CallInfo).LibraryParameterExpanded;


            if (libParameterArrayOriginal != null)
            {
                var legacyReferences = new IReference[libParameterArrayOriginal.Length];
                // FormalUId is read from this array with the same index j as the expanded array,
                // so the two must line up by position.
                var legacyParameterArray = ((STL.STLCallInfo.ICallInfoInternal)Statement.CallInfo).GetParameterArray();

                // Example: original [A, B, C], expanded [B, A], with A an Input whose
                // GetActPara(2) gives a reference and B whose GetActPara(1) gives null. The result
                // is [A with Read, null, null] and the UIDs are [A's formal UID, B's formal UID,
                // 0], since C never matches.
                foreach (var k in libParameterArrayOriginal)
                {
                    if (libParameterArray != null)
                    {
                        IReference legacyReference = null;
                        var formalUId = 0;
                        var formalSection = Section.Call;
                        var index = -1;
                        // Linear search by name where the first match wins; GetActPara and
                        // GetFormalSection are called with j + 1, one more than the array index.
                        for (var j = 0; j < libParameterArray.Length; j++)
                        {
                            if (k.Name == libParameterArray[j].Name)
                            {
                                legacyReference = Statement.CallInfo.GetActPara(j + 1);
                                formalSection = Statement.CallInfo.GetFormalSection(j + 1);
                                index = j;
                                formalUId = legacyParameterArray[j].FormalUId;
                                break;
                            }
                        }

                        // legacyReference is null both when no name matched and when the matched
                        // position returned no actual parameter; in either case a null placeholder
                        // keeps the position.
                        if (legacyReference != null)
                        {
                            // A new reference with the same UID and operand is created, and the
                            // debug flags are set on it.
                            var newRef = new InstructionCompilerReference(legacyReference.UId, legacyReference.Operand);
                            // Input and InOut add Read here, and the next switch adds Write for
                            // Output, Return and InOut, so InOut ends up with both flags; other
                            // sections add no flag.
                            switch (formalSection)
                            {
                                case Section.Input:
                                case Section.InOut:
                                    newRef.DebugRequest |= DebugRequestFlags.Read;
                                    break;
                            }

                            switch (formalSection)
                            {
                                case Section.Output:
                                case Section.Return:
                                case Section.InOut:
                                    newRef.DebugRequest |= DebugRequestFlags.Write;
                                    break;
                            }

                            returnList.Add(newRef);
                            legacyReferences[index] = newRef;
                        }
                        else
                        {
                            returnList.Add(null);
                        }

                        // Added for every parameter, matched or not, so formalUIds always has the
                        // same count as returnList. It keeps the matched UID even when the actual
                        // parameter is null, and holds 0 only when no name matched.
                        formalUIds.Add(formalUId);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Get the Instruction library Parameter for call statement
        /// </summary>
        private ILibraryParameterInfo[] GetInstructionLibParameter(IAwlStatement Statement)
        {
            // Same condition as the instruction path in ProgramBlocksRange_CALL, so on that path
            // this method never returns null.
            if (Statement.CallInfo != null && Statement.CallInfo.GenericInterface != null)
            {
                var callInfo = Statement.CallInfo;
                var instructionIdent = Statement.CallInfo.GenericInterface;
                var types = new List<TypeClass>();
                var templateNames = new List<string>();
                var operationNames = new List<string>();
                var cardinalities = new List<int>();

                // Types and names come from two separate passes over TemplateType, one over Values
                // and one over Keys; index i pairs them only because Keys and Values enumerate in
                // the same order.
                foreach (var splSwType in callInfo.TemplateType.Values)
                {
                    types.Add(splSwType.TypeClass);
                }

                foreach (var s in callInfo.TemplateType.Keys)
                {
                    templateNames.Add(s);
                }

                // The same pairing holds between cardinality values and operation names taken from
                // TemplateCardinality.
                foreach (var cardinality in callInfo.TemplateCardinality.Values)
                {
                    cardinalities.Add(cardinality);
                }

                foreach (var s in callInfo.TemplateCardinality.Keys)
                {
                    operationNames.Add(s);
                }

                // Passed as four parallel arrays; empty template collections give empty arrays
                // rather than null.
                return instructionIdent.GetLibraryParameterInfosAfterExpand(templateNames.ToArray(), types.ToArray(), operationNames.ToArray(), cardinalities.ToArray());
            }
            return null;
        }

        /// <summary>
        /// UC and CC share one range table, and likewise one width, access and scope table,
        /// separate from the CALL tables.
        /// </summary>
        private Sequence ProgramBlocksRange_UC_CC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, ProgramBlocksRanges_UC_CC[(int)Statement.Range]);
        }

        private Sequence ProgramBlocksWidth_CALL(IAwlStatement Statement)
        {
            return CreateSequence(Statement, ProgramBlocksWidths_CALL[(int)Statement.Width]);
        }

        private Sequence ProgramBlocksWidth_UC_CC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, ProgramBlocksWidths_UC_CC[(int)Statement.Width]);
        }

        private Sequence ProgramBlocksAccess_CALL(IAwlStatement Statement)
        {
            return CreateSequence(Statement, ProgramBlocksAccesses_CALL[(int)Statement.OperandAccess]);
        }

        private Sequence ProgramBlocksAccess_UC_CC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, ProgramBlocksAccesses_UC_CC[(int)Statement.OperandAccess]);
        }

        /// <summary>
        /// Needs Operands[0] with a non-null Operand, like the other scope lookups.
        /// </summary>
        private Sequence ProgramBlocksScope_UC_CC(IAwlStatement Statement)
        {
            return CreateSequence(Statement, ProgramBlocksScopes_UC_CC[(int)Statement.Operands[0].Operand.Scope]);
        }
        #endregion

        #region "OpenBlock"
        /// <summary>
        /// Opening a data block is resolved through its own range, width, access and scope tables,
        /// using the same lookup pattern.
        /// </summary>
        private Sequence OpenDatablockRange(IAwlStatement Statement)
        {
            return CreateSequence(Statement, OpenDatablockRanges[(int)Statement.Range]);
        }

        private Sequence OpenDatablockWidth(IAwlStatement Statement)
        {
            return CreateSequence(Statement, OpenDatablockWidths[(int)Statement.Width]);
        }

        private Sequence OpenDatablockAccess(IAwlStatement Statement)
        {
            return CreateSequence(Statement, OpenDatablockAccesses[(int)Statement.OperandAccess]);
        }

        /// <summary>
        /// Requires a first operand with a non-null Operand, whose scope indexes the table.
        /// </summary>
        private Sequence OpenDatablockScope(IAwlStatement Statement)
        {
            return CreateSequence(Statement, OpenDatablockScopes[(int)Statement.Operands[0].Operand.Scope]);
        }
        #endregion
    }
}
