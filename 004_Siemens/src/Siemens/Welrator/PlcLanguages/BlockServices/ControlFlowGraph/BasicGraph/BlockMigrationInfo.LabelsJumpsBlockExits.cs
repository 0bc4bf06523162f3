using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Variable;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Verification.BlockMigrationVal;
using Siemens.Welrator.PlcLanguages.PLInterface;
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    /// <summary>
    /// all relevant informations for migration of a block
    /// </summary>
    internal partial class BlockMigrationInfo
    {
        #region private methods

        /// <summary>
        /// Get the next partial db access linenumber
        /// </summary>
        /// <param name="partialDbAccessIndex">partiel db access index</param>
        /// <param name="partialDbAccessCount">count of parttial db access</param>
        /// <param name="actPartialDbAccessLinenumber">actual linenumber</param>
        /// <param name="checkPartialDbAccess">if flag = false and no valid entry than set actual linenumber to "- 1"</param>
        /// <param name="minLinenumber">minimal linenumber</param>
        private void GetNextPartialDbAccessLinenumber ( ref int        partialDbAccessIndex,
                                                        int            partialDbAccessCount,
                                                        ref int        actPartialDbAccessLinenumber,
                                                        ref bool       checkPartialDbAccess,
                                                        int            minLinenumber)
        {
            // Skips entries below minLinenumber by advancing the index through the caller's ref.
            // The list must be sorted by line number for the first hit to be the next access.
            bool ready = false;

            do
            {
                if (partialDbAccessIndex < partialDbAccessCount)
                {
                    actPartialDbAccessLinenumber = m_PartialDBAccess[partialDbAccessIndex].Linenumber;

                    if (minLinenumber <= actPartialDbAccessLinenumber)
                    {
                        ready = true;
                    }
                    else
                    {
                        partialDbAccessIndex = partialDbAccessIndex + 1;
                    }
                }
                else
                {
                    // Once the list is exhausted, the check flag is cleared and -1 marks that no
                    // further access exists. Callers must test the flag, or the -1, before
                    // comparing line numbers.
                    checkPartialDbAccess = false;
                    actPartialDbAccessLinenumber = -1;
                    ready = true;
                }
            } while (!ready);
        }

        /// <summary>
        /// Get the next partial di access linenumber
        /// </summary>
        /// <param name="partialDiAccessIndex">partiel di access index</param>
        /// <param name="partialDiAccessCount">count of parttial di access</param>
        /// <param name="actPartialDiAccessLinenumber">actual linenumber</param>
        /// <param name="checkPartialDiAccess">if flag = false and no valid entry than set actual linenumber to "- 1"</param>
        /// <param name="minLinenumber">minimal linenumber</param>
        private void GetNextPartialDiAccessLinenumber ( ref int        partialDiAccessIndex,
                                                        int            partialDiAccessCount,
                                                        ref int        actPartialDiAccessLinenumber,
                                                        ref bool       checkPartialDiAccess,
                                                        int            minLinenumber)
        {
            // Works the same as the partial DB search, but over m_PartialDIAccess. The index only
            // moves forward, so repeated calls with rising minimum line numbers scan the list
            // once.
            bool ready = false;

            do
            {
                if (partialDiAccessIndex < partialDiAccessCount)
                {
                    actPartialDiAccessLinenumber = m_PartialDIAccess[partialDiAccessIndex].Linenumber;

                    if (minLinenumber <= actPartialDiAccessLinenumber)
                    {
                        ready = true;
                    }
                    else
                    {
                        partialDiAccessIndex = partialDiAccessIndex + 1;
                    }
                }
                else
                {
                    // Once the list is exhausted, -1 and the cleared flag tell the caller that no
                    // partial DI access remains.
                    checkPartialDiAccess = false;
                    actPartialDiAccessLinenumber = -1;
                    ready = true;
                }
            } while (!ready);
        }

        /// <summary>
        /// Reads the current label, jump and block exit entries at the given indexes. The caller
        /// advances the indexes. Each list is expected to be ordered by network so that a NetId
        /// mismatch ends that stream.
        /// </summary>
        private uint GetNextRelevantSequence(int labelIndex, int labelCount, ref uint actLabelLinenumber,
                                             int jumpIndex,  int jumpCount,  ref uint actJumpLinenumber,
                                             int blockexitIndex, int blockexitCount, ref uint actBlockexitLinenumber,
                                             ref bool checkLabels, ref bool checkJumps, ref bool checkBlockexit, int compileUnitId)
        {
            #region labels

            // Once checkLabels is false, it stays false for later calls that pass the same flag. A
            // label in a later network is then no longer read through this flag.
            if ((checkLabels) && (labelIndex < labelCount) && (m_Labels[labelIndex].NetId == compileUnitId))
            {
                actLabelLinenumber = (uint) m_Labels[labelIndex].Linenumber;
            }
            else
            {
                checkLabels = false;
                actLabelLinenumber = uint.MaxValue;
            }

            #endregion labels

            #region jumps

            if ((checkJumps) && (jumpIndex < jumpCount) && (m_Jumps[jumpIndex].NetId == compileUnitId))
            {
                actJumpLinenumber = (uint) m_Jumps[jumpIndex].Linenumber;
            }
            else
            {
                checkJumps = false;
                actJumpLinenumber = uint.MaxValue;
            }

            #endregion jumps

            #region blockexit           

            if ((checkBlockexit) && (blockexitIndex < blockexitCount) && (m_BlockExits[blockexitIndex].NetId == compileUnitId))
            {
                actBlockexitLinenumber = (uint)m_BlockExits[blockexitIndex].Linenumber;
            }
            else
            {
                checkBlockexit = false;
                actBlockexitLinenumber = uint.MaxValue;
            }

            #endregion

            // Entries that are exhausted or belong to another network read as uint.MaxValue. The
            // minimum is therefore the nearest pending sequence. If all three are exhausted, the
            // result is uint.MaxValue.
            return Math.Min(Math.Min(actLabelLinenumber, actJumpLinenumber), actBlockexitLinenumber);
        }

        #endregion private methods

        #region Intern
        internal bool FillLineInfosPhase2(IBlock block, byte allData)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            int compileUnitBaseLinenumber;
            // uIdList and uIdListCount carry over between diagram networks. An empty diagram
            // network therefore reuses the previous count when its base line number is advanced.
            IList<int> uIdList = new List<int>(100);
            int uIdListCount = 1;

            // (If the language of the block or its compile units is not supported
            // no (en) labels can be found. If this would return false, the whole block would
            // be rejected because of that. So we return true in this case.)
            bool allGenerated = true;
            using (var cookie = block.IdentManager.Register(IdentManagerRegisterMode.LoadReadOnly))
            {
                if ((block.Language == ProgrammingLanguage.AWL)
                    || (block.Language == ProgrammingLanguage.DSTRU)
                    || (IsClassicFLD(block.Language))
                    || (block.Language == ProgrammingLanguage.IL)
                    || (block.Language == (ProgrammingLanguage) ProperSubsetOfIL.LAD))
                {
                    // Block only contains compile units of MC7+ languages
                    // (FLD, AWL)                  
                    // All compile units of MC7+ are treaded the same way 

                    ICompileUnitCollection compileUnits = block.CompileUnits;
                    
                    compileUnitBaseLinenumber = 0;

                    for (int i = 0; i < compileUnits.Count; i++)
                    {
                        if ((compileUnits[i].ProgrammingLanguage == ProgrammingLanguage.AWL)
                            || (compileUnits[i].ProgrammingLanguage == ProgrammingLanguage.DSTRU))
                        {
                            #region Handle stl

                            // --------------------------------
                            // Handle STL compile unit
                            // --------------------------------
                            IList<IAwlStatement> awlStatements =
                                this.m_StatementProvider.AwlStatementProvider.GetStatementsForCompileUnit(compileUnits[i]);

                            // Fill line informations for labels
                            FillLabelInfoPhase2(awlStatements, i, compileUnitBaseLinenumber);

                            // Fill line informations for jumps
                            FillJumpInfoPhase2(awlStatements, i, compileUnitBaseLinenumber);

                            // allData is a bit mask of SequenceType flags. Each optional pass runs
                            // only when its bit is set.
                            if ((allData & (byte)SequenceType.Open_DBs) > 0)
                            {
                                FillOpenDbInfoPhase2(awlStatements, compileUnits[i].RefID, compileUnitBaseLinenumber);
                            }

                            if ((allData & (byte)SequenceType.Partial_db_access) > 0)
                            {
                                FillPartialDBAccessInfoPhase2(awlStatements, i, compileUnitBaseLinenumber);
                            }

                            if ((allData & (byte)SequenceType.Usercall) > 0)
                            {
                                FillUsercallInfoPhase2(awlStatements, compileUnits[i].RefID, i, compileUnitBaseLinenumber);
                            }

                            // Block exits are always collected, whatever allData holds.
                            FillBlockExit(awlStatements, compileUnits[i].RefID, i, compileUnitBaseLinenumber);

                            // The next network starts one line after the last statement, so
                            // networks never share a line number. Example: base 0 with 12
                            // statements gives a next base of 13.
                            compileUnitBaseLinenumber = compileUnitBaseLinenumber + awlStatements.Count + 1;

                            #endregion Handle stl
                        }
                        else
                        if (IsClassicFLD(compileUnits[i].ProgrammingLanguage))
                        {
                            #region fld

                            // --------------------------------
                            // Handle FLD compile unit
                            // --------------------------------
                            TreeInfo FLD = this.m_StatementProvider.FldStatementProvider.GetTreeInfoForCompileUnit(compileUnits[i]);
                            if (!FLD.IsEmpty)
                            {
                                Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDTree fits2 = FLD.Tree;
                                uIdList = FLD.GetAllUids();
                                uIdListCount = uIdList.Count;

                                // Fill line informations for labels
                                FillLabelInfoPhase2FLD(FLD, uIdList, i, compileUnitBaseLinenumber);

                                // Fill line informations for jumps
                                FillJumpInfoPhase2FLD(uIdList, i, compileUnitBaseLinenumber);

                                if ((allData & (byte)SequenceType.Open_DBs) > 0)
                                {
                                    FillOpenDbInfoPhase2FLD(uIdList, compileUnits[i].RefID, compileUnitBaseLinenumber);
                                }

                                if ((allData & (byte)SequenceType.Partial_db_access) > 0)
                                {
                                    FillPartialDBAccessInfoPhase2FLD(uIdList, i, compileUnitBaseLinenumber);
                                }

                                if ((allData & (byte)SequenceType.Usercall) > 0)
                                {
                                    FillUsercallInfoPhase2FLD(fits2, uIdList, compileUnits[i].RefID, i, compileUnitBaseLinenumber);
                                }

                                FillBlockExitFLD(fits2, uIdList, compileUnits[i].RefID, i, compileUnitBaseLinenumber);
                            }

                            // Each diagram network takes its part count plus two lines. An empty
                            // network keeps the count from the previous diagram network, or 1 if
                            // none came before. Example: base 10 with 5 parts gives a next base of
                            // 17.
                            compileUnitBaseLinenumber = compileUnitBaseLinenumber + uIdListCount + 2;

                            #endregion fld
                        }
                    }
                }
            }

            // The statement cache is dropped after line numbers are filled, so later phases fetch
            // statements again.
            InvalidateStatementCache();

            return allGenerated;
        }

        /// <summary>
        /// Adds all label informations of a block to block migration informations
        /// </summary>
        /// <param name="block">block to handle</param>
        internal void AddLabelInfos2BlockMigrationInfoPhase1(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            ICompileUnitCollection compileUnits = block.CompileUnits;
            IIdentManagerExternal identManager = block.IdentManager;

            // using mandatory here, because the work with the edit API changes
            // the name of the ident instance, 
            // the ident is read from its save version 
            // but the block still contains the changed one 
            using (var cookie = identManager.Register(IdentManagerRegisterMode.LoadReadOnly))
            {
                // Get an Ienumereable of all labels of the block
                IEnumerable<IIdent> labelIdents = identManager.GetIdentsByType(typeof(ILabel)).ToList();

                // Generated diagram labels get negative ref IDs that count down from here. This
                // keeps them apart from the positive ref IDs of real label idents.
                int labelRefId = -500000;
                // Generated label names are numbered from 1 across the whole block, not per
                // network.
                int kofuLabelNr = 1;
                
                // build up lookup list of RefId -> compileUnit number
                Dictionary<int, int> refId2CompileUnitNrList;
                CompileUnitsRefId2Number(block, out refId2CompileUnitNrList);

                for (int i = 0; i < compileUnits.Count; ++i)
                {
                    // Empty networks get no labels, so they also have none to fill in phase 2.
                    if (compileUnits[i].IsEmpty)
                        continue;

                    // For STL and FLD the line informations are different to be generated
                    switch (compileUnits[i].ProgrammingLanguage)
                    {
                        case ProgrammingLanguage.AWL:
                        case ProgrammingLanguage.DSTRU:
                            #region stl
                            // Handle STL 
                            // -------------------------------------

                            IList<IAwlStatement> awlStatements = this.m_StatementProvider.AwlStatementProvider.
                                                                                GetStatementsForCompileUnit(compileUnits[i]);

                            AddLabelSTL(awlStatements, compileUnits[i].RefID, i);
                            #endregion stl
                            break;

                        case ProgrammingLanguage.FBD:
                        case ProgrammingLanguage.KOP:
                        case ProgrammingLanguage.KOFU:
                        case ProgrammingLanguage.EDIF_257: // 'EDIF_257' means IDF, ex 'KOFU'
                            // fall through intended                        
                        #region FLD and KOFU                                        
                            // Handle FLD or KOFU
                            // ------------------------------------------------
                            TreeInfo treeInfo = this.m_StatementProvider.FldStatementProvider.GetTreeInfoForCompileUnit(compileUnits[i]);

                            if (!treeInfo.IsEmpty)
                            {
                                AddLabelFld(treeInfo, labelIdents, compileUnits[i].RefID, i);
                                // Generated labels are added after the declared ones. Both share
                                // the counters passed by ref across all networks of the block.
                                AddKoFuLabels(treeInfo, compileUnits[i].RefID, i, ref labelRefId, ref kofuLabelNr);
                            }
                            #endregion FLD and KOFU
                            break;

                        default:
                            continue; // Not intersting language -> continue for-loop
                    }
                }
            }
        }

        /// <summary>
        /// Adds the labelinformations of a STL comile unit
        /// </summary>
        /// <param name="awlStatements">list of STL statements</param>
        /// <param name="compileUnitRefId"></param>
        /// <returns>Count of added labels</returns>
        private int AddLabelSTL(IList<IAwlStatement> awlStatements, int compileUnitRefId, int compileUnitIndex)
        {
            int count = 0;
            
            foreach (IAwlStatement stat in awlStatements)
            {
                if (stat.Label != null)
                {
                    IIdent label = stat.Label.Operand;

                    // Add label infos
                    AddLabel(label.Name, label.RefId, compileUnitRefId, compileUnitIndex, stat.UId);

                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Adds the label informations of a FLD compile unit
        /// </summary>
        /// <param name="treeInfo">Tree information of the FLD compile unit</param>
        /// <param name="labelIdents">all label idents in block</param>
        /// <param name="compileUnitRefId">RefId of the compile unit</param>
        /// <param name="compileUnitIndex">compile unit index</param>
        /// <returns> Count of added labels</returns>
        private int AddLabelFld(TreeInfo treeInfo, IEnumerable<IIdent> labelIdents, int compileUnitRefId, int compileUnitIndex)
        {            
            int count = 0;            

            foreach (ILabel label in labelIdents)
            {
                // Find all crossreferences with concrete type CrossRefLocationInNwLabelInFld
                // with NetId == compileUnitRefId and AccessKind == CrossRefAccessKind.IdentToNetworkLabel.
                // There could only be one with this conditions
                int labelRefId = label.RefId;

                foreach (CrossRefLocation location in label.Locations)
                {
                    if ((location.NetId == compileUnitRefId) &&
                        (location.AccessKind == Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.IdentToNetworkLabel))
                    {
                        // A diagram label is keyed by the network label's FLDRefID, not a part
                        // UId. Phase 2 maps it to the first part or to a position.
                        AddLabel(label.Name, labelRefId, compileUnitRefId, compileUnitIndex, treeInfo.Tree.NetworkLabel.FLDRefID);
                        count++;
                    }
                }

            }

            return count;
        }

        /// <summary>
        /// Fill line infos per label for MC7+ with compile units of type "STL"
        /// </summary>
        /// <param name="awlStatements">list of STL statements</param>
        /// <param name="compileUnitIndex">number of compile unit in statement provider</param>
        /// <param name="compileUnitBaseLinenumber">Base Linenumber of compile unit</param>
        private void FillLabelInfoPhase2(IList<IAwlStatement> awlStatements, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (awlStatements == null)
            {
                throw new ArgumentNullException(nameof(awlStatements));
            }

            bool checkLabels = false;
            IAwlStatement awlStat;

            // Get the relevant part of the m_Labels list
            List<LabelInfo> localList = GetLabels4CompileUnit(compileUnitIndex);

            // Without labels in this network, the statement loop still runs but does no matching.
            if (localList.Count > 0) checkLabels = true;

            int statCount = awlStatements.Count;

            for (int statIndex = 0; statIndex < statCount; statIndex++)
            {
                awlStat = awlStatements[statIndex];

                if (checkLabels)
                {
                    foreach (var l in localList)
                    {
                        if (awlStat.UId == l.UidOfStatement)
                        {
                            // A label's line number is the network base plus the statement's
                            // zero-based index. Example: base 13 and index 4 give 17.
                            l.Linenumber = compileUnitBaseLinenumber + statIndex;
                            l.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill line infos per label for MC7+ with compile units of type "FLD" or "KOFU"
        /// </summary>
        /// <param name="treeInfo">Tree of the FLD (or KOFU) compile unit</param>
        /// <param name="compileUnitIndex">number of compile unit in statement provider</param>
        /// <param name="compileUnitBaseLinenumber">Base Linenumber of compile unit</param>
        private void FillLabelInfoPhase2FLD(TreeInfo treeInfo, IList<int> uIdList, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (treeInfo == null)
            {
                throw new ArgumentNullException(nameof(treeInfo));
            }

            if (uIdList == null)
            {
                throw new ArgumentNullException(nameof(uIdList));
            }

            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDTree tree = treeInfo.Tree;

            bool checkLabels = false;
            int position = -1;

            // Get the relevant part of the m_Labels list
            List<LabelInfo> localList = GetLabels4CompileUnit(compileUnitIndex);

            if (localList.Count > 0) checkLabels = true;

            if (checkLabels)
            {
                foreach (var l in localList)
                {
                    if (tree.NetworkLabel != null)
                    {
                        if (tree.NetworkLabel.FLDRefID == l.UidOfStatement)
                        {
                            // if network doesn't have parts, FLDRefID is equal to network index
                            if (uIdList.Count > 0)
                            {
                                // The network-label key is replaced by the first part's UId and
                                // placed on line base+1. If there are no parts, the position is
                                // never set, so the label keeps its old line number.
                                l.UidOfStatement = tree.Net.Parts.Values.First().UId;
                                position = 1;
                            }
                        }
                        else
                        {
                            if (l.UIdIsReal)
                            {
                                position = GetPositionOfUid(l.UidOfStatement, uIdList);
                            }
                            else
                            {
                                // This nw is not a continuation of a jump into this nw, so the label
                                // must be the first network, so is found behind all the rest
                                position = uIdList.Count + 1;
                            }
                        }
                    }
                    else
                    {
                        if (l.UIdIsReal)
                        {
                            position = GetPositionOfUid(l.UidOfStatement, uIdList);
                        }
                        else
                        {
                            // This nw is not a continuation of a jump into this nw, so the label
                            // must be the first network, so is found behind all the rest
                            position = uIdList.Count + 1;
                        }
                    }

                    // The position from the earlier label carries over, because the variable is
                    // declared outside the loop. A label whose position is not found (zero or
                    // less) keeps its old line number.
                    if (position > 0)
                    {
                        l.Linenumber = compileUnitBaseLinenumber + position;
                        l.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                    }
                }
            }
        }
        #endregion Intern
        #region SharedForRuntime

        internal void AddJumpInfos2BlockMigrationInfoPhase1(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            using (var cookie = block.IdentManager.Register(IdentManagerRegisterMode.LoadReadOnly))
            {
                ICompileUnitCollection compileUnits = block.CompileUnits;

                // build up lookup list of RefId -> compileUnit number
                Dictionary<int, int> refId2CompileUnitNrList;
                CompileUnitsRefId2Number(block, out refId2CompileUnitNrList);

                int[] labelRefIds = GetLabelRefIds();

                for (int compUnitIndex = 0; compUnitIndex < compileUnits.Count; ++compUnitIndex)
                {
                    if (compileUnits[compUnitIndex].IsEmpty)
                        continue;

                    switch (compileUnits[compUnitIndex].ProgrammingLanguage)
                    {
                        case ProgrammingLanguage.AWL:
                        case ProgrammingLanguage.DSTRU:
                            #region STL compile unit
                            ContainsSTLCompileunits = true;

                            IList<IAwlStatement> awlStatements = this.m_StatementProvider.AwlStatementProvider.
                                GetStatementsForCompileUnit(compileUnits[compUnitIndex]);

                            // find atomic jumps
                            foreach (IAwlStatement awlStat in awlStatements)
                            {

                                // This relies on the AwlOperator enum order: every operator from
                                // JU to JL counts as a jump. The first operand is taken as the
                                // target label.
                                if ((awlStat.Operation >= AwlOperator.JU) && (awlStat.Operation <= AwlOperator.JL))
                                {
                                    // jump found; add it
                                    AddJump(awlStat.UId,
                                            compileUnits[compUnitIndex].RefID,
                                            compUnitIndex,
                                            awlStat.Operands[0].Operand.RefId);
                                }
                            }
                            #endregion STL compile unit
                            break;

                        case ProgrammingLanguage.FBD:
                        case ProgrammingLanguage.KOP:
                        case ProgrammingLanguage.KOFU:
                        case ProgrammingLanguage.EDIF_257: // 'EDIF_257' means IDF, ex 'KOFU'
                            // fall through intended
                            #region FLD compile unit
                            TreeInfo treeInfo = this.m_StatementProvider.FldStatementProvider.
                                                                            GetTreeInfoForCompileUnit(compileUnits[compUnitIndex]);



                            if (!treeInfo.IsEmpty)
                            {
                                ContainsFLDCompileunits = true;

                                // find atomic jumps
                                foreach (int labelRefId in labelRefIds)
                                {
                                    bool atomic;
                                    int uId = treeInfo.FindUidFromRefId(labelRefId, out atomic);

                                    // A uId of zero or less means this label ref ID does not occur
                                    // in the network's content.
                                    if (uId > 0)
                                    {
                                        // identifier (found in content) correspond to a label; label found
                                        // note: a label that is only declared (in head) but has(!) no corresponding
                                        // reference in content doesn't occur as 'uId'
                                        JumpInfo jumpInfo = AddJump(uId,
                                                compileUnits[compUnitIndex].RefID,
                                                compUnitIndex,
                                                labelRefId);

                                        // Jumps that are not atomic keep the default type that
                                        // AddJump sets.
                                        if (atomic) jumpInfo.TypeOfJump = JumpInfo.JumpType.Unconditional;
                                    }
                                }
                            }
                            #endregion FLD compile unit
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fill line infos per jump for MC7+ with compile units of type "STL"
        /// </summary>
        /// <param name="awlStatements">list of STL statements</param>
        /// <param name="compileUnitIndex">number of compile unit in statement provider</param>
        /// <param name="compileUnitBaseLinenumber">Base Linenumber of compile unit</param>
        private void FillJumpInfoPhase2(IList<IAwlStatement> awlStatements, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (awlStatements == null)
            {
                throw new ArgumentNullException(nameof(awlStatements));
            }

            // Get the relevant part of the m_Jumps list
            List<JumpInfo> localList = GetJumps4CompileUnit(compileUnitIndex);

            // a list of uids of the instructions that follow a list jump
            var listLabelUIdList = new List<int>();
            
            bool checkJumps = false;

            bool listLabelFound = false;
            if (localList.Count > 0) checkJumps = true;

            if (checkJumps)
            {
                int statCount = awlStatements.Count;

                for (int statIndex = 0; statIndex < statCount; statIndex++)
                {
                    IAwlStatement awlStat = awlStatements[statIndex];

                    foreach (var j in localList)
                    {
                        if (awlStat.UId == j.UidOfStatement)
                        {
                            j.Linenumber = compileUnitBaseLinenumber + statIndex;
                            j.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;

                            // set jump type
                            if (awlStat.Operation == AwlOperator.JL)
                            {
                                j.TypeOfJump = JumpInfo.JumpType.List;

                                // find label list
                                for (int indexNextStat = statIndex + 1; indexNextStat < statCount; indexNextStat++)
                                {
                                    var nextStat = awlStatements[indexNextStat];

                                    if ((nextStat.Operation == AwlOperator.JU)
                                        || (nextStat.Operation == AwlOperator.GEND))
                                    {
                                        listLabelUIdList.Add(nextStat.UId);

                                        listLabelFound = true;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // The break leaves the jump loop only. Each statement matches at
                                // most one jump entry.
                                break;
                            }
                            else
                            {
                                if (awlStat.Operation == AwlOperator.JU)
                                {
                                    j.TypeOfJump = JumpInfo.JumpType.Unconditional;
                                }
                                
                                break;
                            }
                        }
                    }
                }

                // If at least one jump with type "list jump" exist, all jumps with same
                // label list must be updated
                if (listLabelFound)
                {
                    // This runs after all statements are visited, because the JU entries of the
                    // table can sit at statements after the JL. Those entries would otherwise stay
                    // unconditional.
                    foreach (var j in localList)
                    {
                        if (listLabelUIdList.Contains(j.UidOfStatement))
                        {
                            j.TypeOfJump = JumpInfo.JumpType.List;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill line infos per jump for MC7+ with compile units of type "FLD", "KOFU"
        /// </summary>
        /// <param name="uIdList">List of Uids of FLD/KOFU compile unit</param>
        /// <param name="compileUnitIndex">number of compile unit in statement provider</param>
        /// <param name="compileUnitBaseLinenumber">Base Linenumber of compile unit</param>
        private void FillJumpInfoPhase2FLD(IList<int> uIdList, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (uIdList == null)
            {
                throw new ArgumentNullException(nameof(uIdList));
            }

            // Get the relevant part of the m_Jumps list
            List<JumpInfo> localList = GetJumps4CompileUnit(compileUnitIndex);

            foreach (var j in localList)
            {
                int position;

                if (j.UIdIsReal)
                {
                    position = GetPositionOfUid(j.UidOfStatement, uIdList);
                }
                else
                {
                    // A jump with no real UId, such as a generated jump into an enable chain, is
                    // placed on the network's base line, ahead of every part.
                    position = 0;
                }

                j.Linenumber = compileUnitBaseLinenumber + position;
                j.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
            }
        }

        /// <summary>
        /// Fill line infos per block exit for MC7+ with compile units of type "STL"
        /// </summary>
        /// <param name="awlStatements">list of STL statements</param>
        /// <param name="compileUnitNetId">RefId of compile unit</param>
        /// <param name="compileUnitIndex">number of compile unit in statement provider</param>
        /// <param name="compileUnitBaseLinenumber">Base Linenumber of current compile unit</param>
        private void FillBlockExit(IList<IAwlStatement> awlStatements, int compileUnitNetId, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (awlStatements == null)
            {
                throw new ArgumentNullException(nameof(awlStatements));
            }            

            IAwlStatement awlStat;
            int statCount = awlStatements.Count;

            for (int statIndex = 0; statIndex < statCount; statIndex++)
            {
                awlStat = awlStatements[statIndex];
                
                // BEU and RET end the block unconditionally, while BEC ends it only conditionally.
                if ((awlStat.Operation == AwlOperator.BEU)
                    || (awlStat.Operation == AwlOperator.RET))
                {
                    AddBlockExit(compileUnitNetId, compileUnitIndex, awlStat.UId, compileUnitBaseLinenumber + statIndex, 
                                 compileUnitBaseLinenumber, 
                                 BlockExitInfo.BlockExitType.Unconditional);
                }

                if (awlStat.Operation == AwlOperator.BEC)
                {
                    AddBlockExit(compileUnitNetId, compileUnitIndex, awlStat.UId, compileUnitBaseLinenumber + statIndex,
                                 compileUnitBaseLinenumber, 
                                 BlockExitInfo.BlockExitType.Conditional);
                }
            }
        }

        /// <summary>
        /// Fill line infos per block exit for MC7+ with compile units of type "FLD" or "KOFU"
        /// </summary>
        /// <param name="tree">Compile unit tree</param>
        /// <param name="uIdList">list of Uids</param>
        /// <param name="compileUnitNetId">RefId of compile unit</param>
        /// <param name="compileUnitIndex">number of compile unit in statement provider</param>
        /// <param name="compileUnitBaseLinenumber">Base Linenumber current compile unit</param>
        private void FillBlockExitFLD(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDTree tree, IList<int> uIdList, int compileUnitNetId, int compileUnitIndex,
            int compileUnitBaseLinenumber)
        {
            if (tree == null)
            {
                throw new ArgumentNullException(nameof(tree));
            }

            if (uIdList == null)
            {
                throw new ArgumentNullException(nameof(uIdList));
            }

            int position;

            foreach (var part in tree.Net.Parts.Values)
            {
                // Only the first MasterControlRelayStop part is recorded as a conditional exit,
                // because the break stops the search.
                if (part.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.MasterControlRelayStop)
                {
                    // BEC is the only instruction that can be inserted into FLD.
                    // BEC is inserted
                    // "grafically" that means conditions are before BEC and "some" blocks are behind it.
                    // That means each other insrructions must be listed before the insert of BEC
                    // "RLO = 1"

                    position = GetPositionOfUid(part.UId, uIdList);
                    if (position > 0)
                    {
                        // NETWORK
                        // +-----+
                        // |START|
                        // +--+--+
                        //    |    
                        // +--+--+
                        // | box |
                        // +--+--+
                        //    |    
                        // +--+--+    +----+
                        // | BEC +====+ P <- always FALSE
                        // +----Q+    +----+VKE is always defined
                        AddBlockExit(compileUnitNetId, compileUnitIndex, part.UId, compileUnitBaseLinenumber + position,
                                     compileUnitBaseLinenumber, 
                                     BlockExitInfo.BlockExitType.Conditional);                        
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Adds a label and a jump for a constant Label from a KOFU
        /// </summary>
        /// <param name="treeInfo">Tree of FLD code</param>
        /// <param name="compileUnitNetId">Network UID of compile unit</param>
        /// <param name="compileUnitIndex">compile unit index</param>
        /// <param name="labelRefId">the refid of the kofu label <- This must be count down</param>
        /// <param name="kofuLabelNr">number of label that is added</param>
        private void AddKoFuLabels(TreeInfo treeInfo, int compileUnitNetId, int compileUnitIndex, ref int labelRefId,
            ref int kofuLabelNr)
        {
            if (treeInfo == null)
            {
                throw new ArgumentNullException(nameof(treeInfo));
            }            

            List<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart> fldParts =
                new List<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart>();

            string labelname;
            bool labelCreated = false;

            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart[] parts = treeInfo.GetParts().ToArray();
            
            for (int partIndex = 0; partIndex < parts.Length; partIndex++)
            {
                // The first input must exist before its pin name is read. Otherwise parts without
                // inputs would throw.
                if (parts[partIndex].GateFacade.GetFirstInputConnection() != null && 
                    parts[partIndex].GateFacade.GetFirstInputConnection().UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.ENPin)
                {
                    if(PinENIsConditional(parts[partIndex].GateFacade.GetFirstInputConnection().Wire))
                    {
                        fldParts.Clear();

                        // find all parts that are in en chain
                        while (partIndex < parts.Length &&
                               parts[partIndex].GateFacade.GetFirstInputConnection() != null &&
                               parts[partIndex].GateFacade.GetFirstInputConnection().UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.ENPin &&
                            PinENIsConditional(parts[partIndex].GateFacade.GetFirstInputConnection().Wire))
                        {
                            if (partIndex == 0)
                            {
                                // en is first part because jump goes to en
                                labelCreated = true;
                            }
                            else
                            {
                                fldParts.Add(parts[partIndex-1]);
                            }

                            partIndex++;
                        }
                        
                        // Add label
                        labelname = "Kofulabel" + kofuLabelNr;
                        kofuLabelNr++;

                        // If the run reaches the end of the network, the label has no real part.
                        // Phase 2 then puts it after all parts.
                        if(partIndex == parts.Length)
                        {
                            AddLabel(labelname, labelRefId, compileUnitNetId, compileUnitIndex, -1, false);
                        }
                        else
                        {
                            AddLabel(labelname, labelRefId, compileUnitNetId, compileUnitIndex, parts[partIndex].UId);
                        }

                        // Add Jump
                        // For all jumps beginning with ENPin constant
                        //    for the first part -> add a jump from previous part.
                        //    else add a jump from current part
                        if(labelCreated)
                        {
                            AddJump(-1, compileUnitNetId, compileUnitIndex, labelRefId, false);
                            labelCreated = false;
                        }

                        foreach (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart fldPart in fldParts)
                        {
                            AddJump(fldPart.UId, compileUnitNetId, compileUnitIndex, labelRefId);
                        }

                        // Each run gets its own negative ref ID, so the labels and jumps of
                        // different runs never pair up.
                        labelRefId--;
                    }
                }
            }
        }

        /// <summary>
        /// Check if first part connection is a constant 1
        /// </summary>
        /// <param name="wire"></param>
        /// <returns></returns>
        private static bool PinENIsConditional(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWire wire)
        {
            if (wire == null)
            {
                return false;
            }

            if (wire.Powerline)
            {
                return false;
            }

            IList<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference> refs =
                wire.AccessHelper.GetReferences().ToList();

            // A single reference with an operand is treated as a constant on EN.
            if(refs !=null && refs.Count ==1 && refs[0].Operand != null)
            {
                // is constant
                return true;
            }

            // A wire with more than two connections, or two where the first is a part connection,
            // feeds EN from logic, so EN is conditional.
            if (wire.AccessHelper.ConnectionCount > 2)
            {
                return true;
            }
            else if (wire.AccessHelper.ConnectionCount == 2 && 
                     wire.AccessHelper.GetConnections().FirstOrDefault() is
                      Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection)
            {
                return true;
            }

            return false;
        }

        #endregion SharedForRuntime
    }
}
