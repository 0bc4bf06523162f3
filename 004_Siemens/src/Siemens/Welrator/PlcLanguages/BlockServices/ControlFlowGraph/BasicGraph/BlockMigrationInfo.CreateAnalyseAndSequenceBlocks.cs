/*
 * Turns a block's labels, jumps, block exits and user calls into line ranges and statement
 * sequences for control-flow analysis. The two Create…AnalyseBlocks methods walk a sorted list of
 * statement infos and emit consecutive line ranges typed Normal, Label or Call, flagging ranges
 * that end in a jump or block exit and always closing with a trailing range up to int.MaxValue.
 * FillLabelsJumpsBEs runs two collection phases on m_Block and then SortInfoLists.
 * CreateSequenceBlocks visits the compile units in order and hands each to a per-language builder,
 * sharing one running index into each of m_Labels, m_Jumps and m_BlockExits and one running
 * sequence number across all units.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.Lang.Model.FLD.Code;
using DOLExternal = Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph {
    internal partial class BlockMigrationInfo {

        public bool CreateOpenDbAnalyseBlocks2() {
            // Besides the values in the comment, 3 marks a block exit and 4 a user call; the
            // branches below treat 2, 3 and 4 alike when closing a range.
            int lastType = 0;//0-undef 1-label 2-jump
            int lastLineNumber = 0;
            string lastLabelName = string.Empty;

            OpenDbAnalyseBlock openAnalyse = null;
            OpenDbAnalyseBlock lastOpenAnalyse = null; //needed for adding
            // Only decides the type of the trailing range built after the loop: Label if the last
            // entry was a label, Normal otherwise.
            OpenDbAnalyseBlock.OpenDbBlockType lastOpenDbBlockType = OpenDbAnalyseBlock.OpenDbBlockType.Normal;
            StatementInfo[] sortedStatementInfos = GetSortedOpenDbStatementInfos();
            // With no entries the whole block becomes one Normal range from 0 to int.MaxValue.
            if (sortedStatementInfos.Length == 0) {
                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber, int.MaxValue);
                AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
            } else {
                for (int j = 0; j < sortedStatementInfos.Length; j++) {
                    // A label only closes the previous range; its own range stays open until the
                    // next entry or the end.
                    if (sortedStatementInfos[j] is LabelInfo) {
                        if (j > 0)  //can't be before the first label
                        {
                            // Two labels in a row: the first label's range runs from its own line
                            // up to the line before the second label.
                            if (lastType == 1) {
                                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Label,
                                                                     lastLineNumber,
                                                                     sortedStatementInfos[j].Linenumber - 1);
                                openAnalyse.LabelName = lastLabelName;
                                AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                            } else if (lastType == 2 || lastType == 3 || lastType == 4) {
                                if (sortedStatementInfos[j].Linenumber - 1 - lastLineNumber > 0) {
                                    openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber + 1,
                                                                  sortedStatementInfos[j].Linenumber - 1);
                                    AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                                }
                            }
                        } else if (sortedStatementInfos[j].Linenumber > 1) //line info maybe wrong adn > 0
                        {
                            // if first block is normal block
                            openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, 0,
                                                               sortedStatementInfos[j].Linenumber - 1);
                            AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                        }
                        // Record the label so the next entry or the trailing range can close it
                        // with this name and start line.
                        lastOpenDbBlockType = OpenDbAnalyseBlock.OpenDbBlockType.Label;
                        lastLabelName = ((LabelInfo)sortedStatementInfos[j]).Name;
                        lastType = 1;
                        lastLineNumber = sortedStatementInfos[j].Linenumber;
                    } else if (sortedStatementInfos[j] is JumpInfo) {
                        if (j > 0) {
                            if (lastType == 1) {
                                // After a label, the range runs from the label's line through the
                                // jump's line and carries the label's name.
                                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Label, lastLineNumber,
                                                                  sortedStatementInfos[j].Linenumber);
                                openAnalyse.LabelName = lastLabelName;
                            } else if (lastType == 2 || lastType == 3 || lastType == 4) {
                                // After a jump, exit or call, the range starts on the line after
                                // that entry, because the entry's own line already ended the
                                // earlier range.
                                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber + 1,
                                                                  sortedStatementInfos[j].Linenumber);
                            }
                        } else {
                            openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, 0, sortedStatementInfos[j].Linenumber);
                        }
                        // The jump info is kept on the range so later analysis can reach the jump
                        // statement itself.
                        openAnalyse.EndsWithJump = true;
                        openAnalyse.StatementInfo = sortedStatementInfos[j];
                        AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                        lastOpenDbBlockType = OpenDbAnalyseBlock.OpenDbBlockType.Normal;
                        lastType = 2;
                        lastLineNumber = sortedStatementInfos[j].Linenumber;
                    } else if (sortedStatementInfos[j] is BlockExitInfo) {
                        if (j > 0) {
                            if (lastType == 1) {
                                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Label, lastLineNumber,
                                                                  sortedStatementInfos[j].Linenumber);
                                openAnalyse.LabelName = lastLabelName;
                            } else if (lastType == 2 || lastType == 3 || lastType == 4) {
                                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber + 1,
                                                                  sortedStatementInfos[j].Linenumber);
                            }
                        } else {
                            openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, 0, sortedStatementInfos[j].Linenumber);
                        }
                        openAnalyse.EndsWithBlockExit = true;
                        openAnalyse.StatementInfo = sortedStatementInfos[j];
                        AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                        lastOpenDbBlockType = OpenDbAnalyseBlock.OpenDbBlockType.Normal;
                        lastType = 3;
                        lastLineNumber = sortedStatementInfos[j].Linenumber;
                    } else if (sortedStatementInfos[j] is UsercallInfo) {
                        // A user call gets its own one-line Call range; any label or Normal range
                        // before it is closed first.
                        if (j > 0) {
                            if (lastType == 1) {
                                // Label and call on the same line: the label range is that single
                                // line, followed by a Call range on the same line.
                                if (lastLineNumber == sortedStatementInfos[j].Linenumber) //eq with opendbstatements
                                {
                                    openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Label, lastLineNumber,
                                                                      lastLineNumber);
                                    openAnalyse.LabelName = lastLabelName;
                                    AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                                } else {
                                    // Detects the case: Label is not an opendb statement but a call is an opendb statement (see Ticket: 400025658)
                                    openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Label, lastLineNumber,
                                                                    sortedStatementInfos[j].Linenumber - 1);
                                    openAnalyse.LabelName = lastLabelName;
                                    AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                                }
                                // Call range covering only the call's line; it is added after the
                                // branches together with its statement info.
                                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Call,
                                                                 sortedStatementInfos[j].Linenumber,
                                                                 sortedStatementInfos[j].Linenumber);
                            } else if (lastType == 2 || lastType == 3 || lastType == 4) {
                                if (lastLineNumber + 1 < sortedStatementInfos[j].Linenumber) {
                                    openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber + 1,
                                                                      sortedStatementInfos[j].Linenumber - 1);
                                    AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                                }
                                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Call,
                                                                     sortedStatementInfos[j].Linenumber,
                                                                     sortedStatementInfos[j].Linenumber);
                            }
                        } else { //statementinfo[j] is usercallinfo
                            if (sortedStatementInfos[j].Linenumber > 0) {
                                openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Normal, 0,
                                                                 sortedStatementInfos[j].Linenumber - 1);
                                AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                            }

                            openAnalyse = new OpenDbAnalyseBlock(OpenDbAnalyseBlock.OpenDbBlockType.Call,
                                                                 sortedStatementInfos[j].Linenumber,
                                                                 sortedStatementInfos[j].Linenumber);
                        }
                        // Let it open
                        openAnalyse.StatementInfo = sortedStatementInfos[j];
                        AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                        // After a call the next range is Normal, and lastType 4 makes the next
                        // entry start on the line after the call.
                        lastOpenDbBlockType = OpenDbAnalyseBlock.OpenDbBlockType.Normal;
                        lastType = 4;
                        lastLineNumber = sortedStatementInfos[j].Linenumber;
                    }
                }
                // Trailing range from the last entry's line to int.MaxValue; it starts at that
                // line itself, not the one after it, even when the last entry was a jump, exit or
                // call.
                openAnalyse = new OpenDbAnalyseBlock(lastOpenDbBlockType, lastLineNumber, int.MaxValue);
                if (lastOpenDbBlockType == OpenDbAnalyseBlock.OpenDbBlockType.Label) {
                    openAnalyse.LabelName = lastLabelName;
                }
                AddOpenDbAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
            }
            // No path returns false.
            return true;
        }

        /// <summary>
        /// Same range-building walk as CreateOpenDbAnalyseBlocks2, applied to the open-DI statement
        /// infos and producing OpenDiAnalyseBlock objects, whose nested enum is also named
        /// OpenDbBlockType; any change to one method's branch rules has to be made in both. Always
        /// returns true.
        /// </summary>
        public bool CreateOpenDiAnalyseBlocks() {
            int lastType = 0;//0-undef 1-label 2-jump
            int lastLineNumber = 0;
            string lastLabelName = string.Empty;

            OpenDiAnalyseBlock openAnalyse = null;
            OpenDiAnalyseBlock lastOpenAnalyse = null; //needed for adding
            OpenDiAnalyseBlock.OpenDbBlockType lastOpenDbBlockType = OpenDiAnalyseBlock.OpenDbBlockType.Normal;
            // The only input that differs from the open-DB variant; the branches below are the
            // same.
            StatementInfo[] sortedStatementInfos = GetSortedOpenDiStatementInfos();
            // No entries yields one Normal range from 0 to int.MaxValue, as in the open-DB
            // variant.
            if (sortedStatementInfos.Length == 0) {
                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber, int.MaxValue);
                AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
            } else {
                for (int j = 0; j < sortedStatementInfos.Length; j++) {
                    if (sortedStatementInfos[j] is LabelInfo) {
                        if (j > 0)  //can't be before the first label
                        {
                            if (lastType == 1) {
                                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Label,
                                                                     lastLineNumber,
                                                                     sortedStatementInfos[j].Linenumber - 1);
                                openAnalyse.LabelName = lastLabelName;
                                AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                            } else if (lastType == 2 || lastType == 3 || lastType == 4) {
                                if (sortedStatementInfos[j].Linenumber - 1 - lastLineNumber > 0) {
                                    openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber + 1,
                                                                  sortedStatementInfos[j].Linenumber - 1);
                                    AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                                }
                            }
                        } else if (sortedStatementInfos[j].Linenumber > 1) //line info maybe wrong adn it starts always with  1
                        {
                            // if first block is normal block
                            openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, 0,
                                                               sortedStatementInfos[j].Linenumber - 1);
                            AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                        }
                        // As in the open-DB variant, a label leaves its range open until the next
                        // entry or the trailing range closes it.
                        lastOpenDbBlockType = OpenDiAnalyseBlock.OpenDbBlockType.Label;
                        lastLabelName = ((LabelInfo)sortedStatementInfos[j]).Name;
                        lastType = 1;
                        lastLineNumber = sortedStatementInfos[j].Linenumber;
                    } else if (sortedStatementInfos[j] is JumpInfo) {
                        if (j > 0) {
                            if (lastType == 1) {
                                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Label, lastLineNumber,
                                                                  sortedStatementInfos[j].Linenumber);
                                openAnalyse.LabelName = lastLabelName;
                            } else if (lastType == 2 || lastType == 3 || lastType == 4) {
                                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber + 1,
                                                                  sortedStatementInfos[j].Linenumber);
                            }
                        } else {
                            openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, 0, sortedStatementInfos[j].Linenumber);
                        }
                        openAnalyse.EndsWithJump = true;
                        openAnalyse.StatementInfo = sortedStatementInfos[j];
                        AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                        lastOpenDbBlockType = OpenDiAnalyseBlock.OpenDbBlockType.Normal;
                        lastType = 2;
                        lastLineNumber = sortedStatementInfos[j].Linenumber;
                    } else if (sortedStatementInfos[j] is BlockExitInfo) {
                        if (j > 0) {
                            if (lastType == 1) {
                                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Label, lastLineNumber,
                                                                  sortedStatementInfos[j].Linenumber);
                                openAnalyse.LabelName = lastLabelName;
                            } else if (lastType == 2 || lastType == 3 || lastType == 4) {
                                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber + 1,
                                                                  sortedStatementInfos[j].Linenumber);
                            }
                        } else {
                            openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, 0, sortedStatementInfos[j].Linenumber);
                        }
                        openAnalyse.EndsWithBlockExit = true;
                        openAnalyse.StatementInfo = sortedStatementInfos[j];
                        AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                        lastOpenDbBlockType = OpenDiAnalyseBlock.OpenDbBlockType.Normal;
                        lastType = 3;
                        lastLineNumber = sortedStatementInfos[j].Linenumber;
                    } else if (sortedStatementInfos[j] is UsercallInfo) {
                        if (j > 0) {
                            if (lastType == 1) {
                                // Label and call on the same line give a one-line Label range and
                                // then a one-line Call range on that line.
                                if (lastLineNumber == sortedStatementInfos[j].Linenumber) //eq with OpenDIStatements
                                {
                                    openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Label, lastLineNumber,
                                                                      lastLineNumber);
                                    openAnalyse.LabelName = lastLabelName;
                                    AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                                } else {
                                    // Detects the case: Label is not an OpenDI statement but a call is an OpenDI statement (see Ticket: 400025658)
                                    openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Label, lastLineNumber,
                                                                    sortedStatementInfos[j].Linenumber - 1);
                                    openAnalyse.LabelName = lastLabelName;
                                    AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                                }
                                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Call,
                                                                 sortedStatementInfos[j].Linenumber,
                                                                 sortedStatementInfos[j].Linenumber);
                            } else if (lastType == 2 || lastType == 3 || lastType == 4) {
                                if (lastLineNumber + 1 < sortedStatementInfos[j].Linenumber) {
                                    openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, lastLineNumber + 1,
                                                                      sortedStatementInfos[j].Linenumber - 1);
                                    AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                                }
                                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Call,
                                                                     sortedStatementInfos[j].Linenumber,
                                                                     sortedStatementInfos[j].Linenumber);
                            }
                        } else { //statementinfo[j] is usercallinfo
                            if (sortedStatementInfos[j].Linenumber > 0) {
                                openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Normal, 0,
                                                                 sortedStatementInfos[j].Linenumber - 1);
                                AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                            }

                            openAnalyse = new OpenDiAnalyseBlock(OpenDiAnalyseBlock.OpenDbBlockType.Call,
                                                                 sortedStatementInfos[j].Linenumber,
                                                                 sortedStatementInfos[j].Linenumber);
                        }
                        // Let it open
                        openAnalyse.StatementInfo = sortedStatementInfos[j];
                        AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
                        lastOpenDbBlockType = OpenDiAnalyseBlock.OpenDbBlockType.Normal;
                        lastType = 4;
                        lastLineNumber = sortedStatementInfos[j].Linenumber;
                    }
                }
                // Trailing range from the last entry's line to int.MaxValue, typed Label and named
                // only when the last entry was a label.
                openAnalyse = new OpenDiAnalyseBlock(lastOpenDbBlockType, lastLineNumber, int.MaxValue);
                if (lastOpenDbBlockType == OpenDiAnalyseBlock.OpenDbBlockType.Label) {
                    openAnalyse.LabelName = lastLabelName;
                }
                AddOpenDiAnalyseBlock(openAnalyse, ref lastOpenAnalyse);
            }
            return true;
        }

        /// <summary>
        /// Fills the info lists for m_Block in two phases and sorts them at the end; fillMode is
        /// passed only to the second phase.
        /// </summary>
        internal void FillLabelsJumpsBEs(byte fillMode) {

            AddLabelInfos2BlockMigrationInfoPhase1(m_Block);
            AddJumpInfos2BlockMigrationInfoPhase1(m_Block);

            // Runs after both phase-one collectors, so it sees the label and jump infos they
            // added.
            FillLineInfosPhase2(m_Block, fillMode);
            // Sorting comes last, so entries added or changed by either phase are part of the
            // final order.
            SortInfoLists();
        }



        /// <summary>
        /// Builds sequences per compile unit. A null hashset means every unit is processed;
        /// otherwise only units whose RefID it contains. An BRIVOBEX block yields an empty manager.
        /// </summary>
        internal BlockSequenceManager CreateSequenceBlocks(HashSet<int> hashset = null)
        {
            // List sizes are read once; the per-unit builders get these counts as bounds for the
            // shared indices.
            int labelCount = m_Labels.Count;
            int jumpCount = m_Jumps.Count;
            int blockExitCount = m_BlockExits.Count;
            // These indices are shared by all compile units. Each builder advances them past the
            // entries it consumes, so the next unit starts at its own entries.
            int labelIndex = 0;
            int jumpIndex = 0;
            int blockExitIndex = 0;
            bool doMigrateAll = false;
            var seqMan = new BlockSequenceManager();
            // A block whose language is BRIVOBEX returns before any unit is visited, so the
            // BRIVOBEX case in the switch is reached only for such units inside blocks of another
            // language.
            if( m_Block.Language == DOLExternal.ProgrammingLanguage.BRIVOBEX ) {
                return seqMan;
            }
            // Running sequence number across all units; builders may raise it through ref for
            // extra sequences, and the loop adds one per visited unit.
            int actSeqNumber = 0;
            var compileUnits = m_Block.CompileUnits;
            int compileUnitCount = compileUnits.Count;
            // Holds a read-only registration on the block's IdentManager for the whole walk; the
            // using disposes it when the walk ends or an exception is thrown.
            using (m_Block.IdentManager.Register(IdentManagerRegisterMode.ReadOnly))
            {
                // if hashset is null => migrate all compileUnits
                if (hashset == null) doMigrateAll = true;
                // Units not in the hashset are skipped entirely and use no sequence number.
                for (int i = 0; i < compileUnitCount; i++) {
                    var cu = compileUnits[i];
                    // activate doMigrateAll if all compile units should be migrated or compileUnit is included in hashset.
                    if (doMigrateAll || hashset.Contains(cu.RefID)) {
                        // execute the forwardIndices only if not all compileUnits should be migrated ->
                        // see ticket try it again: 335238 The migration of a block can take several days
                        if (!doMigrateAll) {
                            // When only some units are processed, the shared indices are moved on
                            // by ForwardIndices before the unit is built, because the entries of
                            // skipped units were never consumed. With every unit processed, each
                            // builder has already advanced past its own entries.
                            ForwardIndices(hashset, ref labelIndex, labelCount, ref jumpIndex, jumpCount, ref blockExitIndex, blockExitCount);
                        }

                        // Each language family takes its statements from its own provider; a
                        // missing or empty result adds an empty sequence under the current number.
                        switch (cu.ProgrammingLanguage) {
                            case DOLExternal.ProgrammingLanguage.FBD:
                            case DOLExternal.ProgrammingLanguage.LAD:
                            case DOLExternal.ProgrammingLanguage.LADPlus:
                            case DOLExternal.ProgrammingLanguage.FBDPlus:
                            case DOLExternal.ProgrammingLanguage.CFC:
                            case DOLExternal.ProgrammingLanguage.FBDExtended:
                                // The FLD statement provider serves all six graphic languages
                                // listed above.
                                var treeInfo = m_StatementProvider.FldStatementProvider.GetTreeInfoForCompileUnit(cu);
                                // An empty tree, an empty statement list or a null BRIVOBEX statement
                                // still adds an empty sequence, so the unit keeps its sequence
                                // number.
                                if (!treeInfo.IsEmpty) {
                                    // The UIDs of the tree's parts drive the FLD sequence builder,
                                    // which also consumes this unit's label, jump and exit entries
                                    // through the shared indices.
                                    IList<int> uidsOfParts = treeInfo.GetUidsOfParts();
                                    CreateSequenceBlocks4CompileUnitFLD(seqMan, uidsOfParts, ref actSeqNumber, cu.RefID, ref labelIndex, labelCount, ref jumpIndex, jumpCount, ref blockExitIndex, blockExitCount);
                                } else {
                                    AddEmptySequenceToManager(seqMan, cu, actSeqNumber);
                                }
                                break;
                            case DOLExternal.ProgrammingLanguage.STL:
                            case DOLExternal.ProgrammingLanguage.STLExtended:
                                // STL units are built by CreateSequenceBlocks4CompileUnitSTL
                                // below, only when at least one statement exists.
                                IList<IAwlStatement> awlStatements = m_StatementProvider.AwlStatementProvider.GetStatementsForCompileUnit(cu);
                                if (awlStatements.Count > 0) {
                                    CreateSequenceBlocks4CompileUnitSTL(seqMan,
                                                                        awlStatements, ref actSeqNumber, cu.RefID, ref labelIndex,
                                                                        labelCount, ref jumpIndex, jumpCount, ref blockExitIndex, blockExitCount);
                                } else {
                                    AddEmptySequenceToManager(seqMan, cu, actSeqNumber);
                                }
                                break;
                            case DOLExternal.ProgrammingLanguage.BRIVOBEX:
                                // The BRIVOBEX builder receives neither the shared indices nor
                                // actSeqNumber by ref, so it cannot consume label, jump or exit
                                // entries.
                                var scstl = m_StatementProvider.BrivobexStatementProvider.GetStatementForCompileUnit(cu);
                                if (scstl != null) {
                                    CreateSequenceBlocks4CompileUnitBRIVOBEX(seqMan, actSeqNumber, cu.RefID, scstl);
                                } else {
                                    AddEmptySequenceToManager(seqMan, cu, actSeqNumber);
                                }
                                break;
                            // SFC, GRAPH and any other language add no sequence, yet the unit
                            // still uses up one sequence number at the increment below.
                            case DOLExternal.ProgrammingLanguage.SFC:
                            case DOLExternal.ProgrammingLanguage.SFCExtended:
                                break;
                            case DOLExternal.ProgrammingLanguage.GRAPH:
                                break;
                            default:
                                break;
                        }
                        // For example, an STL unit that starts at number 4 and is split once by a
                        // jump uses 4 and 5 through ref; this increment then makes the next unit
                        // start at 6.
                        actSeqNumber++;//next CompileUnit
                    }
                }
            }
            // The manager holds the sequences in the order the builders added them.
            return seqMan;
        }

        /// <summary>
        /// Cuts one STL unit's statements into BlockSequences. The cursor awlIndex only moves
        /// forward. A label starts a new sequence at its statement, while a jump or block exit ends
        /// the current sequence on its own statement and opens the next sequence on the following
        /// one. Expects a non-empty awlStatements, which CreateSequenceBlocks checks before
        /// calling, and advances the shared indices past each entry it consumes.
        /// </summary>
        public void CreateSequenceBlocks4CompileUnitSTL(BlockSequenceManager sequenceManager,
                                                   IList<IAwlStatement> awlStatements,
                                                   ref int actSequenceNumber, int compileUnitId,
                                                   ref int labelIndex, int labelCount,
                                                   ref int jumpIndex, int jumpCount,
                                                   ref int blockExitIndex, int blockExitCount
                                                   ) {


            bool anotherLabel = false;
            bool anotherJump = false;
            bool anotherBlockExit = false;
            // nextRelevantUid is the value returned by GetNextRelevantSequence, and the three
            // next… variables are filled through ref. The branch taken below is whichever variable
            // equals the returned value.
            uint nextRelevantUid;
            uint nextLabelIndex;
            uint nextJumpIndex;
            uint nextBlockExitIndex;
            // Sentinel returned when no further label, jump or exit is relevant for this unit.
            uint max = uint.MaxValue;
            // int.MaxValue is converted to uint here, so it stays distinct from the uint.MaxValue
            // sentinel.
            nextLabelIndex = nextJumpIndex = nextBlockExitIndex = int.MaxValue;
            int awlIndex = 0;
            // UID of the statement at the cursor awlIndex; it starts at the first statement, so a
            // label on that statement takes the same-statement branch and labels the first
            // sequence.
            int uidOfUnconditionalBorderStmt = -1;
            // Holds the statement just before the cursor while scanning for a label, so the closed
            // sequence can end there.
            int uidOfBorderStmt = -1;
            // False once a jump or exit has ended the sequence on the last statement, so no open
            // sequence is left to close at the end.
            bool isStlSeqBlockOpen = false;
            // Pending label for the current sequence; it is handed to every Add…ToManager call
            // together with labelname.
            bool withLabel = false;
            string labelname = string.Empty;
            BlockSequence blockSequence = null;

            // The first sequence opens on the first statement under the number passed in by the
            // caller.
            if (awlStatements.Count > 0) {
                blockSequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Stl);
                blockSequence.UidStart = awlStatements[0].UId;
                uidOfUnconditionalBorderStmt = awlStatements[0].UId;
                awlIndex = 0;
                isStlSeqBlockOpen = true;
            }

            // Only the entry at the current shared index is checked. Entries must therefore be
            // grouped by unit in the order units are visited; if this unit's entries are not at
            // the current index, the unit is treated as having none.
            if (labelIndex < labelCount && m_Labels[labelIndex].NetId == compileUnitId) {
                anotherLabel = true;
            }
            if (jumpIndex < jumpCount && m_Jumps[jumpIndex].NetId == compileUnitId) {
                anotherJump = true;
            }
            if (blockExitIndex < blockExitCount && m_BlockExits[blockExitIndex].NetId == compileUnitId) {
                anotherBlockExit = true;
            }

            // With no label, jump or exit for this unit, the else branch makes one sequence over
            // all statements.
            if (anotherJump == true || anotherLabel == true || anotherBlockExit == true) {
                while (anotherJump == true || anotherLabel == true || anotherBlockExit == true) {
                    // Picks the nearest pending entry among the current label, jump and exit
                    // entries of this unit and may clear the another… flags, which ends the loop.
                    nextRelevantUid = GetNextRelevantSequence(
                                                             labelIndex, labelCount, ref nextLabelIndex,
                                                             jumpIndex, jumpCount, ref nextJumpIndex,
                                                             blockExitIndex, blockExitCount, ref nextBlockExitIndex,
                                                             ref anotherLabel, ref anotherJump, ref anotherBlockExit,
                                                             compileUnitId
                                                            );
                    // When nothing relevant remains but the sequence was already closed by a jump
                    // or exit on the last statement, nothing is added and the loop condition alone
                    // decides whether the loop continues.
                    if (nextRelevantUid == max) {
                        //no other relevant sequence => no more jumps in this cu=> set end of the last operation to
                        //last stmt of this cu and end the actual stl-blocksequence
                        if (isStlSeqBlockOpen) {
                            // The open sequence ends on the unit's last statement.
                            blockSequence.UidEnd = awlStatements[awlStatements.Count - 1].UId;
                            AddSequenceToManager(sequenceManager, blockSequence, ref withLabel, labelname);
                            break;
                        }
                    } else if (anotherLabel == true && nextLabelIndex == nextRelevantUid) {
                        //label is the next statement to follow
                        if (uidOfUnconditionalBorderStmt == m_Labels[labelIndex].UidOfStatement) {
                            //unconditional label => 2 seqeunces ending at the same stmt
                            withLabel = true;
                            // The label sits on the statement where the open sequence starts,
                            // which happens on the first statement or right after a jump or exit;
                            // that sequence simply gets the label.
                            labelname = m_Labels[labelIndex].Name;
                        } else {
                            // Otherwise the cursor steps forward one statement at a time until it
                            // reaches the label's statement, which must lie after the cursor in
                            // this unit's list.
                            bool te = true;
                            while (te) {
                                uidOfBorderStmt = uidOfUnconditionalBorderStmt;
                                // For example, with UIDs 10, 11, 12, 13, the cursor on 10 and a
                                // label on 12, the cursor steps to 11 and then to 12.
                                awlIndex = awlIndex + 1;
                                uidOfUnconditionalBorderStmt = awlStatements[awlIndex].UId;
                                if (uidOfUnconditionalBorderStmt == m_Labels[labelIndex].UidOfStatement) {
                                    // The sequence closes on the statement before the label (11 in
                                    // the example), not on the label's statement.
                                    blockSequence.UidEnd = uidOfBorderStmt;
                                    AddSequenceToManager(sequenceManager, blockSequence, ref
                                                      withLabel, labelname);
                                    // The new sequence takes the next number; the caller sees this
                                    // through ref.
                                    actSequenceNumber = actSequenceNumber + 1;
                                    //start new Sequence
                                    blockSequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Stl);
                                    // The new sequence starts on the label's statement and carries
                                    // the label's name.
                                    blockSequence.UidStart = uidOfUnconditionalBorderStmt;
                                    withLabel = true;
                                    labelname = m_Labels[labelIndex].Name;

                                    te = false;
                                }
                            }

                        }
                        // The label entry is consumed whichever branch was taken.
                        labelIndex = labelIndex + 1;
                    } else if (anotherJump == true && nextJumpIndex == nextRelevantUid) {
                        // The scan begins at the cursor itself, so a jump on the statement where
                        // the current sequence starts ends a one-statement sequence.
                        bool te = true;
                        while (te) {
                            uidOfUnconditionalBorderStmt = awlStatements[awlIndex].UId;
                            // For example, with UIDs 10, 11, 12, 13, the cursor on 10 and a jump
                            // on 11, the sequence ends on 11 and the next one starts on 12 with
                            // the cursor there. A label on 12 then takes the same-statement
                            // branch.
                            if (uidOfUnconditionalBorderStmt == m_Jumps[jumpIndex].UidOfStatement) {
                                blockSequence.UidEnd = uidOfUnconditionalBorderStmt;
                                // The jump's unconditional flag and the name of its target label,
                                // looked up by LabelRefId, go to the manager together with the
                                // closed sequence.
                                AddJumpSequenceToManager(sequenceManager, blockSequence, ref withLabel, labelname, m_Jumps[jumpIndex].isUnconditional(), GetLabelname4LabelRefId(m_Jumps[jumpIndex].LabelRefId));
                                // A new sequence is opened only if statements follow the jump;
                                // otherwise isStlSeqBlockOpen is cleared and the final close step
                                // is skipped.
                                if (awlIndex < awlStatements.Count - 1) {
                                    actSequenceNumber = actSequenceNumber + 1;
                                    blockSequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Stl);
                                    awlIndex = awlIndex + 1;
                                    uidOfUnconditionalBorderStmt = awlStatements[awlIndex].UId;
                                    blockSequence.UidStart = uidOfUnconditionalBorderStmt;
                                }
                                else {
                                    isStlSeqBlockOpen = false;
                                }

                                te = false;
                                // The jump entry is consumed only once its statement has been
                                // found.
                                jumpIndex = jumpIndex + 1;
                            } else {
                                // Statements before the jump stay in the current sequence; only
                                // the cursor moves.
                                awlIndex = awlIndex + 1;
                            }
                        }
                    } else if (anotherBlockExit == true && nextBlockExitIndex == nextRelevantUid) {
                        // A block exit splits the list just like a jump but passes no target label
                        // name.
                        bool te = true;
                        while (te) {
                            uidOfUnconditionalBorderStmt = awlStatements[awlIndex].UId;
                            if (uidOfUnconditionalBorderStmt == m_BlockExits[blockExitIndex].UidOfStatement) {
                                blockSequence.UidEnd = uidOfUnconditionalBorderStmt;
                                // Only the exit's unconditional flag is passed on, along with any
                                // pending label.
                                AddBESequenceToManager(sequenceManager, blockSequence, ref withLabel, labelname, m_BlockExits[blockExitIndex].isUnconditional());
                                if (awlIndex < awlStatements.Count - 1) {
                                    actSequenceNumber = actSequenceNumber + 1;
                                    blockSequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Stl);
                                    awlIndex = awlIndex + 1;
                                    uidOfUnconditionalBorderStmt = awlStatements[awlIndex].UId;
                                    blockSequence.UidStart = uidOfUnconditionalBorderStmt;
                                }
                                else {
                                    // The exit was on the last statement, so no sequence remains
                                    // open.
                                    isStlSeqBlockOpen = false;
                                }
                                te = false;
                                // The block exit entry is consumed only once its statement has
                                // been found.
                                blockExitIndex = blockExitIndex + 1;
                            } else {
                                awlIndex = awlIndex + 1;
                            }
                        }
                    }
                }
            } else {
                // No control-flow entries: a single sequence covers the unit from its first to its
                // last statement, and the sequence number is not raised.
                blockSequence.UidEnd = awlStatements[awlStatements.Count - 1].UId;
                AddSequenceToManager(sequenceManager, blockSequence, ref withLabel, labelname);
            }
        }
    }
}
