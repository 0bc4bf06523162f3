/*
 * Collects, for one PLC block, where DB and DI data blocks are opened and where they are accessed
 * partially through the open DB or DI, and later gives each recorded entry a line number. The two
 * public phase-1 methods walk the block's compile units while the ident manager is registered. STL
 * and BRIVOBEX units are read as AWL statement lists and classic FLD units as a tree info with
 * UIds. Each finding goes through AddOpenDB, AddOpenDI, AddPartialDBAccess, AddPartialDIAccess and
 * their FLD forms into the shared BlockMigrationInfo state. The private phase-2 methods must run
 * after phase 1, because they only set Linenumber and CompileUnitBaseLinenumber on entries that
 * already exist, using the unit's base line plus the statement's index or UId position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Form.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Interfaces.Memory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Stl;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Memory;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLCopen.XmlData;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlcOpen.XmlData.ProjectStructure;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlcOpen.XmlData.CommonElements;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal partial class BlockMigrationInfo
    {
        /// <summary>
        /// Scans the specified block for open DBs and stores the information in the BlockMigrationInfo.
        /// </summary>
        /// <param name="block">the Block for which the open DB Information should be gathered.</param>
        /// <param name="dictionary">Dictionary with structured accesses FLD expressions.</param>
        public bool AddOpenDBInfos2BlockMigrationInfoPhase1(IBlock block, IDictionary<IBlock, IList<ImplicitStructuredOpenDB>> dictionary)
        {
            // Only the block is checked; a null dictionary is not caught here and is first used in
            // AddImplicidStructuredOpenDbs.
            if (block == null) { throw new ArgumentNullException("block"); }

            // No step below changes this value, so the method returns true whenever it does not
            // throw.
            var ok = true;
            var identManager = block.IdentManager;
            Dictionary<int, int> compileUnitRefIdToIndex; // key = CU RefId, value = compile unit index (0, 1, 2...)
            IList<IIdent> globalAccessIdents;
            // The registration lasts until the using block disposes the cookie, and every read of
            // idents and cross-reference locations below happens inside it, including the implicit
            // structured accesses added at the end.
            using (var cookie = identManager.Register(IdentManagerRegisterMode.XRefCalculation))
            {
                // The global-access idents are fetched once for the whole block and reused for
                // every FLD unit; AddGlobalAccessOpnFld narrows them to one unit through their
                // cross-reference locations, and ToList keeps one snapshot for all units.
                globalAccessIdents = identManager.GetIdentsByType(typeof(IGlobalAccess), false, IdentSearchMode.All).ToList();
                var cus = block.CompileUnits;
                // The map built here turns a unit's RefId into its index (0, 1, 2...) and is also
                // passed to AddImplicidStructuredOpenDbs; a RefId that is not in it makes the
                // indexer throw KeyNotFoundException.
                CompileUnitsRefId2Number(block, out compileUnitRefIdToIndex);
                foreach (var compileUnit in cus)
                {
                    var compileUnitIndex = compileUnitRefIdToIndex[compileUnit.RefID];
                    // STL and BRIVOBEX compile units both go through the AWL statement provider, so
                    // both are scanned for direct OPN statements and for global accesses.
                    if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.STL || compileUnit.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
                    {
                        // The statement list is fetched once and shared by the direct OPN scan and
                        // the global-access scan, so both see the same statements of the unit.
                        var stl = m_StatementProvider.AwlStatementProvider.GetStatementsForCompileUnit(compileUnit);
                        AddDirectOPNSTL(stl, compileUnit.RefID, compileUnitIndex);
                        AddGlobalAccessOPNSTL(stl, compileUnit.RefID, compileUnitIndex);
                    }
                    else if (IsClassicFLD(compileUnit.ProgrammingLanguage) && block.Language != ProgrammingLanguage.AF && block.Language != ProgrammingLanguage.GRAPH)
                    {
                        // This branch runs only for classic FLD units, and only when the block
                        // itself is neither AF nor GRAPH, even if a unit's own language is classic
                        // FLD.
                        var treeInfo = m_StatementProvider.FldStatementProvider.GetTreeInfoForCompileUnit(compileUnit);
                        // An empty tree info skips the unit entirely, so it records neither open
                        // coils nor global accesses.
                        if (treeInfo.IsEmpty)
                        {
                            continue;
                        }
                        // Open coils come from the tree's root node, while global accesses come
                        // from cross-reference locations that are matched back to tree UIds.
                        AddOpenCoils(treeInfo, compileUnit.RefID, compileUnitIndex);
                        AddGlobalAccessOpnFld(treeInfo, globalAccessIdents, compileUnit.RefID, compileUnitIndex);
                    }
                }
                // The implicit structured open DBs come from the caller's dictionary, not from the
                // compile units, and are added after every unit has been scanned.
                AddImplicidStructuredOpenDbs(block, compileUnitRefIdToIndex, dictionary);
            }
            return ok;

        }

        /// <summary>
        /// Scans the specified block for partial DB and DI accesses (accesses through the currently
        /// open DB or DI) and stores them in the BlockMigrationInfo, as the open DBs are stored above.
        /// </summary>
        /// <param name="block">the Block for which the partial access information should be gathered.</param>
        public bool AddPartialDBAccessInfos2BlockMigrationInfoPhase1(IBlock block)
        {
            // Only the block is checked; each unit is then scanned for partial accesses with the
            // same language split as the open-DB pass.
            if (block == null) { throw new ArgumentNullException("block"); }

            var identManager = block.IdentManager;
            Dictionary<int, int> compileUnitRefIdToIndex; // key = CU RefId, value = compile unit index (0, 1, 2...)
            using (var cookie = identManager.Register(IdentManagerRegisterMode.XRefCalculation))
            {
                // This pass uses simple-access idents instead of global-access ones; the list is
                // fetched once and narrowed to DB and DI ranges and to one unit inside
                // AddSimpleAccessFld.
                IList<IIdent> simpleAccessIdents = identManager.GetIdentsByType(typeof(ISimpleAccess), false, IdentSearchMode.All).ToList();
                CompileUnitsRefId2Number(block, out compileUnitRefIdToIndex);
                foreach (var compileUnit in block.CompileUnits)
                {
                    var compileUnitIndex = compileUnitRefIdToIndex[compileUnit.RefID];
                    // STL and BRIVOBEX units go through the AWL statements, and classic FLD units
                    // outside AF and GRAPH blocks go through the tree info; units in any other
                    // language record nothing.
                    if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.STL || compileUnit.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
                    {
                        var stl = m_StatementProvider.AwlStatementProvider.GetStatementsForCompileUnit(compileUnit);
                        AddSimpleAccessSTL(stl, compileUnit.RefID, compileUnitIndex);
                    }
                    else if (IsClassicFLD(compileUnit.ProgrammingLanguage) && block.Language != ProgrammingLanguage.AF && block.Language != ProgrammingLanguage.GRAPH)
                    {
                        var treeInfo = m_StatementProvider.FldStatementProvider.GetTreeInfoForCompileUnit(compileUnit);
                        // An empty tree info skips the unit, so no FLD partial accesses are
                        // recorded for it.
                        if (treeInfo.IsEmpty)
                        {
                            continue;
                        }
                        AddSimpleAccessFld(treeInfo, simpleAccessIdents, compileUnit.RefID, compileUnitIndex);
                    }
                }
            }
            // The counts returned by the scan methods are not used; the result is true whenever no
            // exception occurs.
            return true;
        }

        /// <summary>
        /// Adds the open DBS that are marked as implizit 'structured access' to the block migration info.
        /// </summary>
        /// <param name="block">The block to be processed.</param>
        /// <param name="compileUnitRefIdToIndex">Dictionary of network/segment ids/indices.</param>
        /// <param name="structuredAccessesDictionary">Dictionary with programming language and structured access description.</param>
        private void AddImplicidStructuredOpenDbs(IBlock block, Dictionary<int, int> compileUnitRefIdToIndex, IDictionary<IBlock, IList<ImplicitStructuredOpenDB>> structuredAccessesDictionary)
        {
            var source = OpenDBInfo.OpenDBSource.StructuredAccessFLD;
            var dbNr = -1;
            IList<ImplicitStructuredOpenDB> structuredAccessList;
            // A block with no entry in the dictionary gets no structured open DBs, and the method
            // returns without change.
            if (structuredAccessesDictionary.TryGetValue(block, out structuredAccessList))
            {
                foreach (var structuredAccess in structuredAccessList)
                {
                    // Both values are reset for each entry, so no entry inherits the DB number or
                    // source of the entry before it.
                    dbNr = -1;
                    source = OpenDBInfo.OpenDBSource.StructuredAccessFLD;
                    // Only STL is mapped to StructuredAccessSTL; every other language is recorded
                    // as StructuredAccessFLD.
                    if (structuredAccess.Language == ProgrammingLanguage.STL)
                    {
                        source = OpenDBInfo.OpenDBSource.StructuredAccessSTL;
                    }
                    // A DB number of zero or below is stored as -1: for example, DbNr 5 stays 5
                    // and DbNr 0 becomes -1.
                    if (structuredAccess.DbNr > 0)
                    {
                        dbNr = structuredAccess.DbNr;
                    }

                    // The compile unit index comes from the entry's own RefId, which must be in
                    // the map or the indexer throws; -1 fills the operand RefId argument, and the
                    // statement UId comes from the entry.
                    AddOpenDB(
                        structuredAccess.StatementUid,
                        dbNr,
                        structuredAccess.CompileUnitRefId,
                        compileUnitRefIdToIndex[structuredAccess.CompileUnitRefId],
                        -1,
                        source);
                }
            }
        }

        /// <summary>
        /// Adds the direct DB access.
        /// </summary>
        /// <param name="awlStatements">The AWL statements.</param>
        /// <param name="compileUnitRefId">The compile unit ref id.</param>
        /// <param name="compileUnitIndex">Index of the compile unit.</param>
        private void AddDirectOPNSTL(IList<IAwlStatement> awlStatements, int compileUnitRefId, int compileUnitIndex)
        {
            // Only OPEN_DI, OPEN_DB and CALL_FBD statements are recorded; every other operation
            // falls through the switch with no effect.
            foreach (var awlStmt in awlStatements)
            {
                switch (awlStmt.Operation)
                {
                    case AwlOperator.OPEN_DI:
                        // The first operand is taken as the opened block and its number is
                        // recorded; AddOpenDI gets false here, while AddOpenCoils passes true for
                        // FLD coils.
                        IAufDBBlock blockOpenDi = awlStmt.Operands[0].Operand as IAufDBBlock;
                        AddOpenDI(awlStmt.UId, blockOpenDi.Number, compileUnitRefId, compileUnitIndex, -1, false);
                        break;
                    case AwlOperator.OPEN_DB:
                        // With a block operand the DB is recorded by its number and a RefId of -1;
                        // otherwise the operand's RefId is recorded instead.
                        var blockOpenDb = awlStmt.Operands[0].Operand as IAufDBBlock;
                        if (blockOpenDb != null)
                        {
                            AddOpenDB(
                                awlStmt.UId,
                                blockOpenDb.Number,
                                compileUnitRefId,
                                compileUnitIndex,
                                -1,
                                OpenDBInfo.OpenDBSource.OpnSTL);
                        }
                        else
                        {
                            int refId = awlStmt.Operands[0].Operand.RefId;
                            // For a non-block operand, the statement's range picks the list:
                            // BLOCK_DB goes to the open DBs, BLOCK_DI goes to the open DIs even
                            // though the operation is OPEN_DB, and any other range records
                            // nothing; FillOpenDbInfoPhase2 searches the DI list for an OPEN_DB
                            // statement with no DB entry.
                            switch (awlStmt.Range)
                            {
                                case OperandRange.BLOCK_DB:
                                    // -99 takes the place of the block number, and the operand's
                                    // RefId is passed so the entry can be told apart from one
                                    // found by number.
                                    AddOpenDB(
                                        awlStmt.UId,
                                        -99,
                                        compileUnitRefId,
                                        compileUnitIndex,
                                        refId,
                                        OpenDBInfo.OpenDBSource.OpnSTL);
                                    break;
                                case OperandRange.BLOCK_DI:
                                    AddOpenDI(
                                        awlStmt.UId,
                                        -99,
                                        compileUnitRefId,
                                        compileUnitIndex,
                                        refId,
                                        false);
                                    break;
                            }
                        }
                        break;
                    // A CALL_FBD records both an open DB with source CDBSTL and an open DI under
                    // the same statement UId, each with -99 as the number and -1 as the RefId;
                    // FillOpenDbInfoPhase2 later sets the line on both.
                    case AwlOperator.CALL_FBD:
                        AddOpenDB(
                            awlStmt.UId,
                            -99,
                            compileUnitRefId,
                            compileUnitIndex,
                            -1,
                            OpenDBInfo.OpenDBSource.CDBSTL);
                        AddOpenDI(
                            awlStmt.UId,
                            -99,
                            compileUnitRefId,
                            compileUnitIndex,
                            -1,
                            false);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the global DB access.
        /// </summary>
        /// <param name="awlStatements">The AWL statements.</param>
        /// <param name="compileUnitRefId">The compile unit ref id.</param>
        /// <param name="compileUnitIndex">Index of the compile unit.</param>
        private int AddGlobalAccessOPNSTL(IList<IAwlStatement> awlStatements, int compileUnitRefId, int compileUnitIndex)
        {
            // The method counts every global access it records, from operands and call parameters
            // alike; the phase-1 caller does not use the count.
            int numberOfGlobalAccesses = 0;
            // Global access in AWL
            foreach (var awlStmt in awlStatements)
            {
                // Every operand of every statement is checked, not only the first, so a statement
                // with two global-access operands records two open DBs under the same UId.
                foreach (var referenceInStatement in awlStmt.Operands)
                {
                    // Null operand slots are skipped instead of being cast.
                    if (referenceInStatement == null)
                    {
                        continue;
                    }
                    var globalAccess = referenceInStatement.Operand as IGlobalAccess;
                    if (globalAccess != null)
                    {
                        numberOfGlobalAccesses++;
                        // This form passes no parameter index, unlike the call-parameter case
                        // below.
                        AddOpenDB(
                            awlStmt.UId,
                            (globalAccess).DBNumber,
                            compileUnitRefId,
                            compileUnitIndex,
                            -1,
                            OpenDBInfo.OpenDBSource.GlobalAccessSTL);
                    }
                }

                // Call parameters are checked after the operands of the same statement, so one
                // statement can record open DBs from both sources.
                ICallInfo callInfo = awlStmt.CallInfo;
                // global DB access in AWL call

                if (callInfo != null)
                {
                    // Parameters are numbered from 1 to ParaNum inclusive, so ParaNum 0 runs no
                    // iteration; each global-access parameter is stored with its paraIndex so that
                    // several parameters of one call stay distinct.
                    for (int paraIndex = 1; paraIndex <= callInfo.ParaNum; paraIndex++)
                    {
                        if (callInfo.IsGlobalAccessParameter(paraIndex))
                        {
                            // The direct cast expects IsGlobalAccessParameter to hold only for
                            // parameters whose operand is an IGlobalAccess.
                            IGlobalAccess globalAccess = (IGlobalAccess)callInfo.GetActPara(paraIndex).Operand;
                            numberOfGlobalAccesses++;

                            AddOpenDB(
                                awlStmt.UId,
                                globalAccess.DBNumber,
                                compileUnitRefId,
                                compileUnitIndex,
                                -1,
                                paraIndex,
                                OpenDBInfo.OpenDBSource.GlobalAccessSTL);
                        }
                    }
                }
            }
            return numberOfGlobalAccesses;
        }

        /// <summary>
        /// Adds the global access opn fld.
        /// </summary>
        /// <param name="treeInfo">The tree info.</param>
        /// <param name="globalAccessIdents">The Global Access identifiers.</param>
        /// <param name="compileUnitRefId">The compile unit ref id.</param>
        /// <param name="compileUnitIndex">Index of the compile unit.</param>
        private int AddGlobalAccessOpnFld(TreeInfo treeInfo, IEnumerable<IIdent> globalAccessIdents, int compileUnitRefId, int compileUnitIndex)
        {
            int paraIndex;
            int numberOfGlobalAccesses = 0;
            // Every global-access ident of the block is scanned for every FLD unit, and only its
            // locations whose NetId equals this unit's RefId count, so the work per unit grows
            // with idents times locations.
            foreach (var ident in globalAccessIdents)
            {
                // The cast expects the list to come from GetIdentsByType for IGlobalAccess, as the
                // phase-1 caller builds it.
                var gda = (IGlobalAccess)ident;
                foreach (CrossRefLocation xRefInfo in ((IIdentXRefInfo)ident).Locations)
                {
                    if (xRefInfo.NetId == compileUnitRefId)
                    {
                        var realGlobalAccess = true;
                        bool isSplitted;
                        // FindUid maps the cross-reference UId to a tree UId and also returns
                        // paraIndex and isSplitted; the returned tree UId, not the cross-reference
                        // one, is stored, and isSplitted is not used here.
                        var uId = treeInfo.FindUid(xRefInfo.UId, out paraIndex, out isSplitted);

                        // If a symbol is connect to a structured access (e.g. IEC_TIMER at TM_DITD2) 
                        // then we do not want to have an OPN DB for that symbol (Bug 47791)
                        if (paraIndex >= 0)
                        {
                            // The check gets paraIndex - 1, so paraIndex 3 is checked as 2; when
                            // it fails, the location records no open DB and is not counted.
                            if (!IsRealGlobalAccessFLD(treeInfo, uId, paraIndex - 1))
                            {
                                realGlobalAccess = false;
                            }
                        }

                        if (realGlobalAccess)
                        {
                            numberOfGlobalAccesses++;
                            // paraIndex is stored as FindUid returned it, including values below
                            // zero, for which the check above was skipped.
                            AddOpenDB(
                                uId,
                                (gda).DBNumber,
                                compileUnitRefId,
                                compileUnitIndex,
                                -1,
                                paraIndex,
                                OpenDBInfo.OpenDBSource.GlobalAccessFLD);
                        }
                    }
                }
            }
            return numberOfGlobalAccesses;
        }

        /// <summary>
        /// Adds the simple access in an AWL compile unit
        /// </summary>
        /// <param name="awlStatements">The AWL statements.</param>
        /// <param name="compileUnitRefId">The compile unit ref id.</param>
        /// <param name="compileUnitIndex">Index of the compile unit.</param>
        private int AddSimpleAccessSTL(IList<IAwlStatement> awlStatements, int compileUnitRefId, int compileUnitIndex)
        {
            // Counts every partial access recorded, from three sources per statement:
            // simple-access operands, the main operand of a DB- or DI-range statement, and call
            // parameters.
            var result = 0;

            // simple access in AWL
            foreach (var awlStmt in awlStatements)
            {
                foreach (var referenceInStatement in awlStmt.Operands)
                {
                    if (referenceInStatement == null)
                    {
                        continue;
                    }
                    var simpleAccess = referenceInStatement.Operand as ISimpleAccess;
                    if (simpleAccess != null)
                    {
                        // Here the accessed ident's own range picks DB or DI, and any other range
                        // records nothing; both the statement UId and the operand's UId are stored
                        // with the ident's RefId.
                        switch (simpleAccess.Range)
                        {
                            case OperandRange.BLOCK_DB:
                                AddPartialDBAccess(awlStmt.UId, referenceInStatement.UId, simpleAccess.RefId, compileUnitRefId, compileUnitIndex);
                                result++;
                                break;
                            case OperandRange.BLOCK_DI:
                                AddPartialDIAccess(awlStmt.UId, referenceInStatement.UId, simpleAccess.RefId, compileUnitRefId, compileUnitIndex);
                                result++;
                                break;
                        }
                    }
                }

                // simple access via direct DB access in AWL

                // STL statements without memory read access like OPN, CALL, CALL_F
                var mainReference = awlStmt.Operands[0];
                var access = ((VelvoTroMigrationStlStatement)awlStmt).Access; // Using casting here because Access is not available in IAwlStatement

                // The main operand is used only when present, when the statement is not an OPN
                // (AddDirectOPNSTL handles those), and when its access is not an address, integer
                // return value or label.
                if (mainReference != null &&
                    awlStmt.Operation != AwlOperator.OPEN_DB &&
                    awlStmt.Operation != AwlOperator.OPEN_DI &&
                    access != AwlAccess.ADDRESS &&
                    access != AwlAccess.INT_RET_VAL &&
                    access != AwlAccess.LABEL)
                {
                    IIdent referencedIdent = mainReference.Operand;
                    // Write accesses are left out, so only non-write accesses of the main operand
                    // are recorded here.
                    if (access != AwlAccess.WRITE)
                    {
                        // Unlike the operand loop, which uses the ident's own range, this check
                        // uses the statement's range and accepts constants and interface accesses
                        // as well; for example, a DB-range statement whose main operand is a
                        // constant is recorded as a partial DB access with the constant's RefId.
                        if ((referencedIdent is ISimpleAccess || referencedIdent is IConstant || referencedIdent is IInterfaceAccess) &&
                            (awlStmt.Range == OperandRange.BLOCK_DB || awlStmt.Range == OperandRange.BLOCK_DI))
                        {
                            switch (awlStmt.Range)
                            {
                                case OperandRange.BLOCK_DB:
                                    AddPartialDBAccess(awlStmt.UId, mainReference.UId, referencedIdent.RefId, compileUnitRefId, compileUnitIndex);
                                    result++;
                                    break;
                                case OperandRange.BLOCK_DI:
                                    AddPartialDIAccess(awlStmt.UId, mainReference.UId, referencedIdent.RefId, compileUnitRefId, compileUnitIndex);
                                    result++;
                                    break;
                            }
                        }
                    }
                }

                // Call parameters are checked last, and each partial access from them carries its
                // parameter index.
                ICallInfo callInfo = awlStmt.CallInfo;
                // simple access via DB access in AWL call

                if (callInfo != null)
                {
                    // Parameters run from 1 to ParaNum inclusive, and null actual parameters are
                    // skipped.
                    for (int paraIndex = 1; paraIndex <= callInfo.ParaNum; paraIndex++)
                    {
                        IReference callactual = callInfo.GetActPara(paraIndex);
                        if (callactual != null)
                        {
                            ISimpleAccess actualMemmberOperand = callInfo.GetActPara(paraIndex).Operand as ISimpleAccess;
                            if (actualMemmberOperand != null)
                            {
                                switch (actualMemmberOperand.Range)
                                {
                                    case OperandRange.BLOCK_DB:
                                        // The DB record gets the paraIndex and is flagged
                                        // IsUsedInsideCall; the DI record gets the paraIndex, but
                                        // no flag is set, since AddPartialDIAccess's result is not
                                        // kept.
                                        PartialDBAccessInfo info = AddPartialDBAccess(awlStmt.UId, callactual.UId, actualMemmberOperand.RefId, compileUnitRefId, compileUnitIndex, paraIndex);
                                        info.IsUsedInsideCall = true;
                                        result++;
                                        break;
                                    case OperandRange.BLOCK_DI:
                                        AddPartialDIAccess(awlStmt.UId, callactual.UId, actualMemmberOperand.RefId, compileUnitRefId, compileUnitIndex, paraIndex);
                                        result++;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the simple access FLD.
        /// </summary>
        /// <param name="treeInfo">The tree info.</param>
        /// <param name="simpleAccessIdents">The simple access idents.</param>
        /// <param name="compileUnitRefId">The compile unit ref id.</param>
        /// <param name="compileUnitIndex">Index of the compile unit.</param>
        private int AddSimpleAccessFld(TreeInfo treeInfo, IEnumerable<IIdent> simpleAccessIdents, int compileUnitRefId, int compileUnitIndex)
        {
            var result = 0;

            int paraIndex;

            // Every simple-access ident of the block is scanned for each FLD unit; the count of
            // recorded accesses is returned but not used by the phase-1 caller.
            foreach (var ident in simpleAccessIdents)
            {
                var seatIdent = (ISimpleAccess)ident;
                // Only DB and DI ranges are relevant, and isDiOperand picks which list the access
                // goes into.
                if (seatIdent.Range == OperandRange.BLOCK_DB || seatIdent.Range == OperandRange.BLOCK_DI)
                {
                    bool isDiOperand = seatIdent.Range == OperandRange.BLOCK_DI;
                    foreach (CrossRefLocation xRefInfo in ((IIdentXRefInfo)ident).Locations)
                    {
                        // Only locations in this unit count, so NetId passed below always equals
                        // compileUnitRefId.
                        if (xRefInfo.NetId == compileUnitRefId)
                        {
                            bool isSplitted;
                            var uid = treeInfo.FindUid(xRefInfo.UId, out paraIndex, out isSplitted);
                            // Locations for which FindUid returns zero or less are dropped and not
                            // counted.
                            if (uid > 0)
                            {
                                if (isDiOperand)
                                {
                                    // Both the tree UId and the cross-reference UId are stored,
                                    // together with the ident's RefId and the paraIndex from
                                    // FindUid.
                                    AddPartialDIAccessFLD(uid, xRefInfo.UId, ident.RefId, xRefInfo.NetId, compileUnitIndex, paraIndex);
                                    result++;
                                }
                                else
                                {
                                    PartialDBAccessInfo info = AddPartialDBAccessFLD(uid, xRefInfo.UId, ident.RefId, xRefInfo.NetId, compileUnitIndex, paraIndex);
                                    // A split location marks the DB access as used inside a call,
                                    // as STL call parameters do in AddSimpleAccessSTL; DI accesses
                                    // are not flagged.
                                    if (isSplitted)
                                    {
                                        info.IsUsedInsideCall = true;
                                    }
                                    result++;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the open coils.
        /// </summary>
        /// <param name="treeInfo">The tree info.</param>
        /// <param name="compileUnitRefId">The compile unit ref id.</param>
        /// <param name="compileUnitIndex">Index of the compile unit.</param>
        private void AddOpenCoils(TreeInfo treeInfo, int compileUnitRefId, int compileUnitIndex)
        {
            // A null tree info throws, but a tree info with a null tree records nothing.
            if (treeInfo == null)
            {
                throw new ArgumentNullException("treeInfo");
            }

            // open coils
            var tree = treeInfo.Tree;

            if (tree != null)
            {
                IFLDNode rootNode = tree.Root;
                IAufDBBlock blockOpenDb;

                // Only the root node of the tree is examined, so at most one open DB or DI is
                // recorded per FLD compile unit.
                if (rootNode.GateType == GateTypeInternal.OpenDB)
                {
                    // A block operand is recorded by its number, with the node's PartKey as UId;
                    // otherwise an interface-access operand is recorded with -1 as the number and
                    // its RefId.
                    blockOpenDb = rootNode.GetFLDRef().Operand as IAufDBBlock;
                    if (blockOpenDb != null)
                    {
                        AddOpenDB(
                            rootNode.PartKey,
                            (blockOpenDb).Number,
                            compileUnitRefId,
                            compileUnitIndex,
                            -1,
                            OpenDBInfo.OpenDBSource.OpnCoilFLD);
                        // Returning here keeps the symbol branch from also recording the same
                        // coil.
                        return;
                    }
                    else
                    {
                        var symbolOpenDb = rootNode.GetFLDRef().Operand as IInterfaceAccess;
                        var symbol = rootNode.GetFLDRef().Operand;
                        if (symbolOpenDb != null && symbol != null)
                        {
                            AddOpenDB(
                                rootNode.PartKey,
                                -1,
                                compileUnitRefId,
                                compileUnitIndex,
                                (symbol).RefId,
                                OpenDBInfo.OpenDBSource.OpnCoilFLD);
                            return;
                        }
                    }
                }
                else if (rootNode.GateType == GateTypeInternal.OpenDI)
                {
                    // The open-DI coil follows the same rules as the open-DB coil: block number
                    // first, else an interface access by RefId, with true as the last argument.
                    blockOpenDb = rootNode.GetFLDRef().Operand as IAufDBBlock;
                    if (blockOpenDb != null)
                    {
                        AddOpenDI(
                            rootNode.PartKey,
                            (blockOpenDb).Number,
                            compileUnitRefId,
                            compileUnitIndex,
                            -1,
                            true);
                        return;
                    }
                    else
                    {
                        var symbolOpenDb = rootNode.GetFLDRef().Operand as IInterfaceAccess;
                        var symbol = rootNode.GetFLDRef().Operand;
                        if (symbolOpenDb != null && symbol != null)
                        {
                            AddOpenDI(
                                rootNode.PartKey,
                                -1,
                                compileUnitRefId,
                                compileUnitIndex,
                                (symbol).RefId,
                                true);
                        }
                    }
                }
            }
        }

        private void FillOpenDbInfoPhase2(IList<IAwlStatement> awlStatements, int compileUnitNetId, int compileUnitBaseLinenumber)
        {
            if (awlStatements == null)
            {
                throw new ArgumentNullException("awlStatements");
            }

            // Reset for each OPEN_DB statement, it tells whether the DB list had a match, so the
            // DI list is searched only when it had none.
            var wasOpenDbFoundBefore = false;
            // The entries are changed in place, so the lists returned here must hold the same
            // objects that phase 1 stored.
            List<OpenDBInfo> openDbsPerCompileUnit = GetOpenDbs4CompileUnit(compileUnitNetId);
            List<OpenDIInfo> openDisPerCompileUnit = GetOpenDis4CompileUnit(compileUnitNetId);
            int insNum = awlStatements.Count;
            for (int i = 0; i < insNum; i++)
            {
                IAwlStatement awlStmt = awlStatements[i];

                // set line number for OPEN DI
                if (awlStmt.Operation == AwlOperator.OPEN_DI)
                {
                    // For OPEN_DI only the DI list is searched, and the first entry with the
                    // statement's UId is set.
                    foreach (var openDi in openDisPerCompileUnit)
                    {
                        if (awlStmt.UId == openDi.UidOfStatement)
                        {
                            openDi.Linenumber = compileUnitBaseLinenumber + i;
                            openDi.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                            break;
                        }
                    }
                }
                // set linenumber for OPEN DI or OPEN DB
                else if (awlStmt.Operation == AwlOperator.OPEN_DB)
                {
                    wasOpenDbFoundBefore = false;
                    foreach (var info in openDbsPerCompileUnit)
                    {
                        if (awlStmt.UId == info.UidOfStatement)
                        {
                            info.Linenumber = compileUnitBaseLinenumber + i;
                            info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                            wasOpenDbFoundBefore = true;
                            break;
                        }
                    }

                    // An OPEN_DB whose operand had BLOCK_DI range was stored as an open DI by
                    // AddDirectOPNSTL, so it is found in this second search.
                    if (!wasOpenDbFoundBefore)
                    {
                        foreach (var info in openDisPerCompileUnit)
                        {
                            if (awlStmt.UId == info.UidOfStatement)
                            {
                                info.Linenumber = compileUnitBaseLinenumber + i;
                                info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // set line number for OPEN DB
                    foreach (var info in openDbsPerCompileUnit)
                    {
                        // There is no break, so every open DB with this UId is set, since
                        // AddGlobalAccessOPNSTL can record several per statement.
                        if (awlStmt.UId == info.UidOfStatement)
                        {
                            info.Linenumber = compileUnitBaseLinenumber + i;
                            info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                        }
                    }

                    // set line number for CALL FBD
                    if (awlStmt.Operation == AwlOperator.CALL_FBD)
                    {
                        // A CALL_FBD also recorded an open DI under its UId in phase 1, and the
                        // first match here receives the same line as its open DB.
                        foreach (var openDi in openDisPerCompileUnit)
                        {
                            if (awlStmt.UId == openDi.UidOfStatement)
                            {
                                openDi.Linenumber = compileUnitBaseLinenumber + i;
                                openDi.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void FillOpenDbInfoPhase2FLD(IList<int> uIdList, int compileUnitNetId, int compileUnitBaseLinenumber)
        {
            if (uIdList == null)
            {
                throw new ArgumentNullException("uIdList");
            }

            int pos;
            List<OpenDBInfo> openDbsPerCompileUnit = GetOpenDbs4CompileUnit(compileUnitNetId);
            List<OpenDIInfo> openDisPerCompileUnit = GetOpenDis4CompileUnit(compileUnitNetId);

            // Unlike the STL pass, this walks the recorded entries instead of the statements, with
            // one position lookup per entry.
            foreach (var info in openDbsPerCompileUnit)
            {
                pos = GetPositionOfUid(info.UidOfStatement, uIdList);
                if (pos > 0)
                {
                    info.Linenumber = compileUnitBaseLinenumber + pos;
                    info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                }
            }
            foreach (var info in openDisPerCompileUnit)
            {
                pos = GetPositionOfUid(info.UidOfStatement, uIdList);
                if (pos > 0)
                {
                    info.Linenumber = compileUnitBaseLinenumber + pos;
                    info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                }
            }
        }

        /// <summary>
        /// Second pass for the partial DB and DI accesses of an STL compile unit recorded in phase 1:
        /// each gets the line of its statement, base plus statement index. A statement can hold
        /// several partial accesses (operands and call parameters), so every match is set.
        /// </summary>
        private void FillPartialDBAccessInfoPhase2(IList<IAwlStatement> awlStatements, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (awlStatements == null)
            {
                throw new ArgumentNullException("awlStatements");
            }

            // Partial accesses are looked up by compile unit index, while open DBs and user calls
            // use the net id; DB and DI entries are joined as StatementInfo so one loop sets both.
            List<StatementInfo> partialAccesses = GetPartialDBAccess4CompileUnit(compileUnitIndex)
                .Concat<StatementInfo>(GetPartialDIAccess4CompileUnit(compileUnitIndex)).ToList();
            for (int i = 0; i < awlStatements.Count; i++)
            {
                // There is no break, so every partial access of a statement, from operands and
                // call parameters, gets that statement's line.
                foreach (var info in partialAccesses)
                {
                    if (awlStatements[i].UId == info.UidOfStatement)
                    {
                        info.Linenumber = compileUnitBaseLinenumber + i;
                        info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                    }
                }
            }
        }

        /// <summary>
        /// Second pass for the partial DB and DI accesses of an FLD compile unit. As for the open
        /// DBs, the line number is the base plus the UId's position in uIdList.
        /// </summary>
        private void FillPartialDBAccessInfoPhase2FLD(IList<int> uIdList, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (uIdList == null)
            {
                throw new ArgumentNullException("uIdList");
            }

            // DB and DI entries are again looked up by compile unit index and walked as one
            // sequence.
            foreach (StatementInfo info in GetPartialDBAccess4CompileUnit(compileUnitIndex)
                .Concat<StatementInfo>(GetPartialDIAccess4CompileUnit(compileUnitIndex)))
            {
                // A position of zero or below leaves the entry's line unchanged.
                int pos = GetPositionOfUid(info.UidOfStatement, uIdList);
                if (pos > 0)
                {
                    info.Linenumber = compileUnitBaseLinenumber + pos;
                    info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                }
            }
        }

        /// <summary>
        /// Second pass for the user calls of an STL compile unit: each call recorded for this unit
        /// (by its RefId) gets the line of its statement, base plus statement index.
        /// </summary>
        private void FillUsercallInfoPhase2(IList<IAwlStatement> awlStatements, int compileUnitNetId, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (awlStatements == null)
            {
                throw new ArgumentNullException(nameof(awlStatements));
            }

            // The user calls are filtered by NetId once, before the statement loop, and the
            // entries are changed in place in m_UserCalls.
            List<UsercallInfo> userCalls = m_UserCalls.FindAll(info => info.NetId == compileUnitNetId);
            for (int i = 0; i < awlStatements.Count; i++)
            {
                foreach (var info in userCalls)
                {
                    // There is no break, so several calls recorded under one statement UId all get
                    // the same line.
                    if (awlStatements[i].UId == info.UidOfStatement)
                    {
                        info.Linenumber = compileUnitBaseLinenumber + i;
                        info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                    }
                }
            }
        }

        /// <summary>
        /// Second pass for the user calls of an FLD compile unit. As for the open DBs, the line
        /// number is the base plus the call's UId position in uIdList.
        /// </summary>
        private void FillUsercallInfoPhase2FLD(IFLDTree tree, IList<int> uIdList, int compileUnitNetId, int compileUnitIndex, int compileUnitBaseLinenumber)
        {
            if (uIdList == null)
            {
                throw new ArgumentNullException(nameof(uIdList));
            }

            // The user calls are filtered by NetId, and each one's statement UId is looked up in
            // uIdList.
            foreach (var info in m_UserCalls.FindAll(call => call.NetId == compileUnitNetId))
            {
                int pos = GetPositionOfUid(info.UidOfStatement, uIdList);
                if (pos > 0)
                {
                    info.Linenumber = compileUnitBaseLinenumber + pos;
                    info.CompileUnitBaseLinenumber = compileUnitBaseLinenumber;
                }
            }
        }
    }
}
