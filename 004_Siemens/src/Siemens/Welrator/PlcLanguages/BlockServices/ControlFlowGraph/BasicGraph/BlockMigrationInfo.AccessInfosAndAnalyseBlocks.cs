/*
 * Records facts about partial DB and DI accesses, user calls and block exits, and builds a graph
 * of analysis nodes through which open-DB and open-DI records flow. Each OpenDbAnalyseBlock holds
 * a duplicate-free list of incoming OpenDBInfo records and a list of successors. MarkSuccessor
 * flags every node reachable from a start node. PropagateSuccessors pushes either the incoming
 * records or a fixed output into each successor and reports whether any successor gained a record,
 * so it can be repeated until nothing changes. Partial access records attach to a node through
 * AddPartialDbAccess or AddPartialDiAccess, which set a back reference. When an access has no
 * directly set open record, its queries delegate to that node. UsercallInfo supplies the callee's
 * interface member counts, which a Call node uses to decide whether an open DB reaches the callee.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Language.I18N;
using Siemens.Welrator.Lang.Language.Service;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Graph;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal partial class BlockMigrationInfo
    {
        /// <summary>
        /// Only used for BlockAccess
        /// </summary>
        internal partial class PartialDBAccessInfo : StatementInfo, IComparable<PartialDBAccessInfo>
        {
            /// <summary>
            /// Appends this access's open-DB record to openDBList when its source is
            /// GlobalAccessSTL or StructuredAccessSTL. A directly set m_OpenDBInfo takes
            /// precedence. Only when it is null does the attached analysis node filter its inputs
            /// the same way. With neither set, nothing is added, and no duplicate check is made on
            /// the list.
            /// </summary>
            internal void FillListToSetDBTemp(List<BlockMigrationInfo.OpenDBInfo> openDBList)
            {
                if (m_OpenDBInfo != null) {
                    OpenDBInfo.OpenDBSource info = m_OpenDBInfo.SourceOfOpenDB;
                    if (info == BlockMigrationInfo.OpenDBInfo.OpenDBSource.GlobalAccessSTL || info == BlockMigrationInfo.OpenDBInfo.OpenDBSource.StructuredAccessSTL) {
                        openDBList.Add(m_OpenDBInfo);
                    }
                }
                else if (m_OpenDbAnalyseblock != null) {
                    m_OpenDbAnalyseblock.FillListToSetDBTemp(openDBList);
                }
            }

            /// <summary>
            /// Returns false when the open DB behind this access belongs to the given block and
            /// comes from an FLD-side source; otherwise it returns true. A directly set record is
            /// judged alone. Without one, the attached node decides, using IsUsedinFLD. With
            /// neither, the result is true.
            /// </summary>
            internal bool IsDeterminable(IBlock block)
            {
                if (block == null) {
                    throw new ArgumentNullException(nameof(block));
                }
                bool isDeterminable = true;
                bool isSetParam = false;
                if (m_OpenDBInfo != null) {
                    isSetParam = true;
                }

                if (isSetParam) {
                    // && binds tighter than ||, so IsUsedinFLD only qualifies the CDBSTL case. For
                    // example, a GlobalAccessFLD record from the same block gives false even when
                    // IsUsedinFLD is false.
                    BlockMigrationInfo.OpenDBInfo.OpenDBSource source = m_OpenDBInfo.SourceOfOpenDB;
                    // Bugfix 498729
                    if (source == OpenDBInfo.OpenDBSource.GlobalAccessFLD ||
                        source == OpenDBInfo.OpenDBSource.StructuredAccessFLD ||
                        source == OpenDBInfo.OpenDBSource.CDBSTL && IsUsedinFLD) {
                        if (m_OpenDBInfo.Block == block) {
                            isDeterminable = false;
                        }
                    }
                }
                else if (m_OpenDbAnalyseblock != null) {
                    isDeterminable = m_OpenDbAnalyseblock.IsDeterminable(block, IsUsedinFLD);
                }
                return isDeterminable;
            }

            /// <summary>
            /// True when the open DB feeding this access belongs to a block other than the given
            /// one. A directly set record decides alone. Otherwise the result is true if any input
            /// of the attached node comes from another block. With neither set, the result is
            /// false.
            /// </summary>
            internal bool ContainsOpenDBInfoFromOutsideBlock(IBlock block)
            {
                if (block == null) {
                    throw new ArgumentNullException(nameof(block));
                }
                bool result = false;
                bool isSetParam = false;
                if (m_OpenDBInfo != null) {
                    isSetParam = true;
                }

                if (isSetParam) {
                    if (m_OpenDBInfo.Block != block ) {
                        result = true;
                    }
                }
                else if (m_OpenDbAnalyseblock != null) {
                    result = m_OpenDbAnalyseblock.ContainsOpenDBInfoFromOutsideBlock(block);
                }

                return result;
            }

            /// <summary>
            /// Orders by Linenumber, with SubLinenumber breaking ties. For example, (10,2) sorts
            /// before (10,5) and after (9,7). Only the sign of the difference matters. A null
            /// argument throws instead of sorting first.
            /// </summary>
            public int CompareTo(PartialDBAccessInfo other)
            {
                if (other == null) {
                    throw new ArgumentNullException(nameof(other));
                }
                int result = this.Linenumber - other.Linenumber;
                if (result == 0) {
                    result = this.SubLinenumber - other.SubLinenumber;
                }

                return result;
            }
        }

        /// <summary>
        /// Only used for BlockAccess
        /// </summary>
        internal class PartialDIAccessInfo : StatementInfo, IComparable<PartialDIAccessInfo>
        {
            private int m_RefIdOfIdent;
            private bool m_IsUsedinFLD;
            private bool m_IsUsedInsideCall;
            private bool m_DoNotFullyQualify;
            /// <summary>
            /// When set, this direct DI record takes precedence over the attached analysis node in
            /// TryGetDInumber.
            /// </summary>
            private BlockMigrationInfo.OpenDIInfo m_OpenDIInfo;
            private BlockMigrationInfo.OpenDiAnalyseBlock m_OpenDiAnalyseblock;
            /// <summary>
            /// Stays -1 when the five-argument constructor is used. Such a record therefore sorts
            /// before any record on the same line that has a non-negative sub-line number.
            /// </summary>
            private int m_SubLinenumber = -1;
            private int m_UidOfOref = -1;

            /// <summary>
            /// Leaves SubLinenumber at -1; the six-argument constructor differs only in also
            /// setting it.
            /// </summary>
            public PartialDIAccessInfo(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex) {
                UidOfStatement = uid;
                m_UidOfOref = uIdOfOref;
                m_RefIdOfIdent = refIdOfIdent;
                NetId = netId;
                NetIndex = netIndex;
            }

            public PartialDIAccessInfo(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex, int subLinenumber) {
                UidOfStatement = uid;
                m_UidOfOref = uIdOfOref;
                m_RefIdOfIdent = refIdOfIdent;
                NetId = netId;
                NetIndex = netIndex;
                m_SubLinenumber = subLinenumber;
            }

            public int SubLinenumber {
                get { return m_SubLinenumber; }
            }

            public int UidOfOref {
                get { return m_UidOfOref; }
            }

            public int RefIdOfIdent {
                get { return m_RefIdOfIdent; }
            }
            public bool IsUsedinFLD {
                get { return m_IsUsedinFLD; }
                set { m_IsUsedinFLD = value; }
            }
            public bool IsUsedInsideCall {
                get { return m_IsUsedInsideCall; }
                set { m_IsUsedInsideCall = value; }
            }
            public BlockMigrationInfo.OpenDiAnalyseBlock OpenDiAnalyseblock {
                get { return m_OpenDiAnalyseblock; }
                set { m_OpenDiAnalyseblock = value; }
            }
            public BlockMigrationInfo.OpenDIInfo OpenDIInfo
            {
                get { return m_OpenDIInfo; }
                set { m_OpenDIInfo = value; }
            }

            public bool DoNotFullyQualify
            {
                get { return m_DoNotFullyQualify; }
                set { m_DoNotFullyQualify = value; }
            }

            /// <summary>
            /// Yields true and the DI number only when that number is positive. With a direct
            /// OpenDIInfo, a DiNumber of 0 gives false and diNumber stays -1. Without one, the
            /// attached node requires all its inputs to share one positive number. With neither
            /// set, the result is false and -1.
            /// </summary>
            public bool TryGetDInumber(out int diNumber)
            {
                bool result = false;
                diNumber = -1;
                if (m_OpenDIInfo != null) {
                    if (m_OpenDIInfo.DiNumber > 0) {
                        result = true;
                        diNumber = m_OpenDIInfo.DiNumber;
                    }
                }
                else if (m_OpenDiAnalyseblock != null) {

                    result = m_OpenDiAnalyseblock.TryGetDInumber(out diNumber);
                }
                return result;
            }

            /// <summary>
            /// Same ordering as for DB accesses: line first, then sub-line. A record built without
            /// a sub-line number compares as -1 on the tie-break.
            /// </summary>
            public int CompareTo(PartialDIAccessInfo other)
            {
                if (other == null) {
                    throw new ArgumentNullException(nameof(other));
                }
                int result = this.Linenumber - other.Linenumber;
                if (result == 0) {
                    result = this.SubLinenumber - other.SubLinenumber;
                }

                return result;
            }
        }

        /// <summary>
        /// One user call statement: caller and callee blocks, the statement uid and the uid of the
        /// function reference. The callee kind, instance DB number and interface member counts are
        /// filled in later by SetAdditionalCalleeInfo. CheckIfRelevantforCallee and
        /// FullyQualifyAccessHasImpactOnPartlyQualifyAccess read those counts, so that call must
        /// come first for their answers to reflect the callee.
        /// </summary>
        internal class UsercallInfo : StatementInfo, IComparable<UsercallInfo>
        {
            private int m_UIdOfFunctionRef = -1;
            private IBlock m_CalleeBlock;
            private IBlock m_CallerBlock;
            /// <summary>
            /// Defaults to FC until SetAdditionalCalleeInfo replaces it. With this default,
            /// CheckIfRelevantforCallee uses the member-count rule instead of the single fixed
            /// position.
            /// </summary>
            private CalleeType m_CalleeBlockType = CalleeType.FC;
            /// <summary>
            /// -1 until SetAdditionalCalleeInfo supplies the instance DB number.
            /// </summary>
            private int m_CalleeDBNr = -1;
            private int m_CalleeDBRef = -1;
            private BlockMigrationInfo.BIMemberCounts m_calleeBIMemeberCounts;
            private string m_BlockDBIFName = string.Empty;

            public UsercallInfo(int uid, int uIdOfFunctionRef, int netId, int netIndex, IBlock calleeBlock, IBlock callerBlock)
            {
                UidOfStatement = uid;
                m_UIdOfFunctionRef = uIdOfFunctionRef;
                NetId = netId;
                NetIndex = netIndex;
                m_CalleeBlock = calleeBlock;
                m_CallerBlock = callerBlock;
            }

            /// <summary>
            /// Function allows to set the missing BI description of the call block later
            /// </summary>
            /// <param name="bimc"></param>
            /// <param name="type"></param>
            /// <param name="instanceDbNumber"></param>
            /// <param name="blockDBRef"></param>
            internal void SetAdditionalCalleeInfo(BlockMigrationInfo.BIMemberCounts bimc, CalleeType type, int instanceDbNumber, int blockDBRef)
            {
                // All four values are replaced together on each call; calling again overwrites an
                // earlier description.
                m_calleeBIMemeberCounts = bimc;
                m_CalleeBlockType = type;
                m_CalleeDBNr = instanceDbNumber;
                m_CalleeDBRef = blockDBRef;
            }

            /// <summary>
            /// For an FC callee, returns true when parameterNumber is at most the input count, or
            /// beyond the sum of inputs, returns and outputs. Any other callee kind accepts only
            /// position 9998. Example for an FC with 2 inputs, 1 return and 3 outputs: the bound is
            /// 6, so positions 1 and 2 give true, 3 through 6 give false, and 7 gives true.
            /// </summary>
            internal bool CheckIfRelevantforCallee(int parameterNumber)
            {
                bool result = false;

                if (m_CalleeBlockType == CalleeType.FC) {
                    int inputs = m_calleeBIMemeberCounts.InputMembers;
                    // Running sum of inputs, returns and outputs. Positions after the inputs up to
                    // and including this sum are treated as not relevant.
                    int outputs = m_calleeBIMemeberCounts.InputMembers + m_calleeBIMemeberCounts.ReturnMembers + m_calleeBIMemeberCounts.OutputMembers;
                    if (parameterNumber <= inputs || parameterNumber > outputs) {
                        result = true;
                    }
                }
                // Functionblocks
                else {
                    // Only this exact position counts for a non-FC callee; every other number,
                    // including valid interface positions, gives false.
                    if (parameterNumber == 9998) {
                        result = true;
                    }
                    else {
                        result = false;
                    }
                }
                return result;
            }

            /// <summary>
            ///  This funtion is necessary to check if FullyQualifiedAccesses conclude a Partlyqualified algorithm
            ///  Sl/SL precision algorithm does not recognize complex operations and multiline functions. So this
            ///  Partlyqualfied algorithm needs to be concluded in any case
            /// </summary>
            /// <param name="fullyIndex"></param>
            /// <param name="partlyIndex"></param>
            /// <returns></returns>
            internal bool FullyQualifyAccessHasImpactOnPartlyQualifyAccess(int fullyIndex, int partlyIndex)
            {
                bool result = true;
                int inputs = m_calleeBIMemeberCounts.InputMembers;
                int returns = inputs + m_calleeBIMemeberCounts.ReturnMembers;
                int outputs = returns + m_calleeBIMemeberCounts.OutputMembers;
                int inOut = outputs + m_calleeBIMemeberCounts.InOutMembers;

                // Input range: false only when partlyIndex lies before fullyIndex. With the
                // example totals, fullyIndex 2 rejects partlyIndex 1 and keeps 2 and above.
                if (fullyIndex <= inputs) // Relevant input
                {
                    if (partlyIndex < fullyIndex) {
                        result = false;
                    }
                }
                else if (fullyIndex <= returns) // Relevant return
                {
                    // Return range: true only for partlyIndex from fullyIndex up to the output
                    // total. With the example, fullyIndex 3 keeps partlyIndex 3 to 5.
                    if (partlyIndex < fullyIndex || partlyIndex > outputs) {
                        result = false;
                    }
                }
                else if (fullyIndex <= outputs) // Relevant output
                {
                    // Output range: true only when partlyIndex is strictly after fullyIndex and
                    // below the in-out total. With the example, fullyIndex 4 keeps only 5, because
                    // 6 equals the in-out total.
                    if (fullyIndex >= partlyIndex || partlyIndex >= inOut)
                    {
                        result = false;
                    }
                }
                else {
                    // Past the outputs: false when partlyIndex is an input, or lies strictly
                    // between the output total and fullyIndex, since && binds first. With the
                    // example, fullyIndex 6 rejects 1 and 2. No integer lies strictly between 5
                    // and 6, so 3 and above stay true.
                    if (partlyIndex <= inputs || outputs < partlyIndex && partlyIndex < fullyIndex) {
                        result = false;
                    }
                }

                return result;
            }

            /// <summary>
            /// Forbids to connect open db with temp variable if an input of a call is passed on by a db pass.
            /// </summary>
            /// <param name="analyseBlock"></param>
            /// <returns></returns>
            internal bool CallCanBeConnectedWithTempVariable(BlockMigrationInfo.OpenDbAnalyseBlock analyseBlock)
            {
                if (analyseBlock == null) {
                    throw new ArgumentNullException(nameof(analyseBlock));
                }
                bool couldBe = true;
                BlockMigrationInfo.OpenDBInfo.OpenDBSource source;
                foreach (BlockMigrationInfo.OpenDBInfo dbInfo in analyseBlock.OpenDBInfoInputs) {
                    source = dbInfo.SourceOfOpenDB;
                    if (source == BlockMigrationInfo.OpenDBInfo.OpenDBSource.GlobalAccessFLD || source == BlockMigrationInfo.OpenDBInfo.OpenDBSource.CDBSTL) {
                        couldBe = false;
                    }
                }
                return couldBe;
            }

            public IBlock CalledBlock {
                get { return m_CalleeBlock; }
            }

            public IBlock CallerBlock {
                get { return m_CallerBlock; }
            }

            public int UIdOfFunctionRef {
                get { return m_UIdOfFunctionRef; }
            }

            public CalleeType CalleeBlockType
            {
                get { return m_CalleeBlockType; }
            }

            public int CalleeDBNr
            { get { return m_CalleeDBNr; } }

            public string BlockDBIFName {
                get { return m_BlockDBIFName; }
                set { m_BlockDBIFName = value; }
            }

            public int CompareTo(UsercallInfo other)
            {
                if (other == null) {
                    throw new ArgumentNullException(nameof(other));
                }
                // Orders by Linenumber alone, so two calls on the same line compare as equal.
                return this.Linenumber - other.Linenumber;
            }
        }

        /// <summary>
        /// One block-exit statement with its net, statement uid, line numbers and whether it is
        /// conditional. Instances are ordered by line only.
        /// </summary>
        internal class BlockExitInfo : StatementInfo, IComparable<BlockExitInfo>
        {
            public enum BlockExitType
            {
                Unconditional,
                Conditional
            }

            /// <summary>
            /// The Conditional default is never observed, because the only constructor overwrites
            /// it with its argument.
            /// </summary>
            BlockExitInfo.BlockExitType m_BlockExitType = BlockExitInfo.BlockExitType.Conditional;

            public BlockExitInfo(int netId, int netIndex, int uidOfStatement, int linenumber, int compileunitBaselinenumber, BlockExitInfo.BlockExitType type)
            {
                NetId = netId;
                NetIndex = netIndex;
                UidOfStatement = uidOfStatement;
                Linenumber = linenumber;
                CompileUnitBaseLinenumber = compileunitBaselinenumber;
                m_BlockExitType = type;
            }

            public BlockExitInfo.BlockExitType TypeOfBlockExit {
                get { return m_BlockExitType; }
            }

            public bool isUnconditional()
            {
                if (m_BlockExitType == BlockExitInfo.BlockExitType.Unconditional) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Orders by Linenumber only; exits on the same line compare as equal.
            /// </summary>
            public int CompareTo(BlockExitInfo other)
            {
                if (other == null) {
                    throw new ArgumentNullException(nameof(other));
                }
                return this.Linenumber - other.Linenumber;
            }
        }

        /// <summary>
        /// A node of the open-DB flow graph that covers a line range and is marked Normal, Label or
        /// Call. Its inputs are the OpenDBInfo records arriving from predecessors. Its output
        /// becomes fixed once SetOpenDBInfoOutput runs. For Call nodes, StatementInfo must hold a
        /// UsercallInfo, because several members cast it to that type.
        /// </summary>
        internal class OpenDbAnalyseBlock
        {
            public enum OpenDbBlockType
            {
                Normal,
                Label,
                Call
            }

            /// <summary>
            /// Initial value of DbBlockOutput before anything assigns it. It is distinct from the
            /// -1 used for missing numbers in the Try methods.
            /// </summary>
            private const Int32 DbUnSet = -97;
            private OpenDbBlockType m_Type;
            private bool m_EndsWithJump;
            private bool m_EndsWithBlockExit;
            /// <summary>
            /// Set only by MarkSuccessor and never cleared here, so marking again after new edges
            /// are added does not revisit nodes that are already marked.
            /// </summary>
            private bool m_IsReachable;
            private int m_LinenumberStart;
            private int m_LinenumberEnd;
            private string m_LabelName = string.Empty;
            /// <summary>
            /// Set to true by SetOpenDBInfoOutput. It switches PropagateSuccessors from forwarding
            /// inputs to forwarding the fixed output.
            /// </summary>
            private bool m_DbOutputIsFix;
            private Int32 m_DbFunctionBlockOutput = DbUnSet;
            private BlockMigrationInfo.OpenDBInfo m_OpenDBInfoOutput;
            /// <summary>
            /// Set only when SetOpenDBInfoOutput decides that the output DB reaches the callee of
            /// this Call node. While it is null, PropagateSuccessors forwards inputs to
            /// function-block successors.
            /// </summary>
            private BlockMigrationInfo.OpenDBInfo m_OpenDBInfoToCallee;
            /// <summary>
            /// Duplicate-free only when records are added through SetDbInput. The OpenDBInfoInputs
            /// getter exposes the live list, so direct additions bypass that check.
            /// </summary>
            private List<BlockMigrationInfo.OpenDBInfo> m_OpenDBInfoInputs = new List<BlockMigrationInfo.OpenDBInfo>();
            private List<BlockMigrationInfo.OpenDbAnalyseBlock> m_BlockSuccessor = new List<BlockMigrationInfo.OpenDbAnalyseBlock>();
            /// <summary>
            /// Call nodes that registered themselves on this node. PropagateSuccessors on a Call
            /// node checks whether the node appears in its successor's list to choose the
            /// function-block path.
            /// </summary>
            private List<BlockMigrationInfo.OpenDbAnalyseBlock> m_FunctionblockCaller = new List<BlockMigrationInfo.OpenDbAnalyseBlock>();
            private List<BlockMigrationInfo.PartialDBAccessInfo> m_UnspecifiedPartialAccesses = new List<BlockMigrationInfo.PartialDBAccessInfo>();
            /// <summary>
            /// Cast to UsercallInfo whenever Type is Call. Any other statement type there makes
            /// those casts throw.
            /// </summary>
            private BlockMigrationInfo.StatementInfo m_StatementInfo;



            public OpenDbAnalyseBlock(OpenDbBlockType type, int linenumberStart, int linenumberEnd)
            {
                m_Type = type;
                m_LinenumberStart = linenumberStart;
                m_LinenumberEnd = linenumberEnd;
            }

            public BlockMigrationInfo.OpenDBInfo OpenDBInfoOutput {
                get { return m_OpenDBInfoOutput; }
            }

            public BlockMigrationInfo.OpenDBInfo OpenDBInfoToCallee {
                get { return m_OpenDBInfoToCallee; }
            }

            public List<BlockMigrationInfo.OpenDBInfo> OpenDBInfoInputs {
                get { return m_OpenDBInfoInputs; }
            }

            public Int32 DbBlockOutput {
                get { return m_DbFunctionBlockOutput; }
                set { m_DbFunctionBlockOutput = value; }
            }

            public bool EndsWithJump {
                get { return m_EndsWithJump; }
                set { m_EndsWithJump = value; }
            }

            public BlockMigrationInfo.StatementInfo StatementInfo {
                get { return m_StatementInfo; }
                set { m_StatementInfo = value; }
            }

            public OpenDbBlockType Type {
                get { return m_Type; }
            }

            public string LabelName {
                get { return m_LabelName; }
                set { m_LabelName = value; }
            }

            public bool DbOutputIsFix {
                get { return m_DbOutputIsFix; }
            }

            public bool EndsWithBlockExit {
                get { return m_EndsWithBlockExit; }
                set { m_EndsWithBlockExit = value; }
            }

            public bool IsReachable {
                get { return m_IsReachable; }
            }

            public int LinenumberStart
            {
                get { return m_LinenumberStart; }
            }

            public int LinenumberEnd
            {
                get { return m_LinenumberEnd; }
            }

            public List<BlockMigrationInfo.PartialDBAccessInfo> UnspecifiedPartialDbAccesses {
               get { return m_UnspecifiedPartialAccesses; }
            }

            public List<BlockMigrationInfo.OpenDbAnalyseBlock> FunctionblockCaller {
                get { return m_FunctionblockCaller; }
            }

            /// <summary>
            /// No duplicate or self-loop check. A successor added twice receives the same records
            /// twice, but SetDbInput ignores the repeat.
            /// </summary>
            public void AddBlockSuccessor(BlockMigrationInfo.OpenDbAnalyseBlock successor)
            {
                if (successor == null) {
                    throw new ArgumentNullException(nameof(successor));
                }
                m_BlockSuccessor.Add(successor);
            }

            public void AddFunctionblockCaller(BlockMigrationInfo.OpenDbAnalyseBlock predecessor)
            {
                if (predecessor == null) {
                    throw new ArgumentNullException(nameof(predecessor));
                }
                m_FunctionblockCaller.Add(predecessor);
            }

            /// <summary>
            /// Also sets the access's back reference, which the access's queries use when it has no
            /// direct OpenDBInfo. An access added to two nodes keeps only the later back reference.
            /// </summary>
            public void AddPartialDbAccess(BlockMigrationInfo.PartialDBAccessInfo partialDbAccessInfo)
            {
                if(partialDbAccessInfo == null) {
                    throw new ArgumentNullException(nameof(partialDbAccessInfo));
                }
                m_UnspecifiedPartialAccesses.Add(partialDbAccessInfo);
                partialDbAccessInfo.OpenDbAnalyseblock = this;
            }

            /// <summary>
            /// Adds the record only if the list does not already contain it, using OpenDBInfo
            /// equality. The returned true is what lets PropagateSuccessors detect that something
            /// changed.
            /// </summary>
            public bool SetDbInput(BlockMigrationInfo.OpenDBInfo openDBInfo)
            {
                if (openDBInfo == null) {
                    throw new ArgumentNullException(nameof(openDBInfo));
                }
                bool isSetParameter = false;
                if (m_OpenDBInfoInputs.Contains(openDBInfo) == false)
                {
                    m_OpenDBInfoInputs.Add(openDBInfo);
                    isSetParameter = true;
                }
                return isSetParameter;
            }

            /// <summary>
            /// True only when the list is non-empty and every input has the same positive DbNumber.
            /// dbNumber holds the first input's number even when false, or -1 with no inputs.
            /// Examples: 5,5 gives true and 5; 5,7 gives false and 5; 0,5 gives false and 0.
            /// </summary>
            public bool TryGetDBnumber(out int dbNumber)
            {
                bool result = false;
                bool includeCall = false;
                bool isFirst = true;
                dbNumber = -1;
                foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs) {
                    if (isFirst) {
                        dbNumber = dbinfo.DbNumber;
                        isFirst = false;
                        if (dbNumber > 0) {
                            includeCall = true;
                        }
                    }
                    else if (includeCall) {
                        if (dbinfo.DbNumber <= 0 || dbNumber != dbinfo.DbNumber) {
                            includeCall = false;
                        }
                    }
                }
                if (includeCall) {
                    result = true;
                }
                return result;
            }

            /// <summary>
            /// Same test and outputs as TryGetDBnumber, tracked with a single flag.
            /// </summary>
            internal bool HasSameDBInputs(out int dbNumber)
            {
                bool result = false;
                bool isFirst = true;
                dbNumber = -1;
                foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs) {
                    if (isFirst) {
                        dbNumber = dbinfo.DbNumber;
                        isFirst = false;
                        if (dbNumber > 0) {
                            result = true;
                        }
                    }
                    else if (result) {
                        if (dbinfo.DbNumber <= 0 || dbNumber != dbinfo.DbNumber) {
                            result = false;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Does nothing when all inputs share one positive DB number. Otherwise, for each input
            /// from a block other than correspondingBlock, it adds the blocks that the input's
            /// DBPropagateInfo names for correspondingBlock to inputList. For inputs from
            /// correspondingBlock itself, it adds that block to tempList only when both flags are
            /// true. Both lists gain no duplicates from this method.
            /// </summary>
            public void GetAdditionalInterfacemember(ref List<IBlock> inputList, ref List<IBlock> tempList, IBlock correspondingBlock, bool blockContainsFLDCompileunits, bool partialAccessinFLD)
            {
                if(inputList == null) {
                    throw new ArgumentNullException(nameof(inputList));
                }
                int dbNumber = -1;
                if (!this.HasSameDBInputs(out dbNumber))
                {
                    foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs)
                    {
                        if (dbinfo.Block != correspondingBlock) {
                            IList<IBlock> blocks = dbinfo.DBPropagateInfo.GetBlocksToPropagate(correspondingBlock);
                            foreach (IBlock block in blocks) {
                                if (!inputList.Contains(block)) {
                                    inputList.Add(block);
                                }
                            }
                        }
                        else {
                            if (blockContainsFLDCompileunits && partialAccessinFLD) {
                                if (!tempList.Contains(dbinfo.Block)) {
                                    tempList.Add(dbinfo.Block);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Appends inputs from GlobalAccessSTL or StructuredAccessSTL to openDBList with no
            /// duplicate check. A record already in the list, or one shared by several nodes, can
            /// appear more than once.
            /// </summary>
            internal void FillListToSetDBTemp(List<BlockMigrationInfo.OpenDBInfo> openDBList)
            {
                foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs) {
                    BlockMigrationInfo.OpenDBInfo.OpenDBSource source = dbinfo.SourceOfOpenDB;
                    if (source == BlockMigrationInfo.OpenDBInfo.OpenDBSource.GlobalAccessSTL || source == BlockMigrationInfo.OpenDBInfo.OpenDBSource.StructuredAccessSTL) {
                        openDBList.Add(dbinfo);
                    }
                }
            }


            /// <summary>
            /// False as soon as an input from the given block came from GlobalAccessFLD, or from
            /// CDBSTL while isUsedInFLD is true. StructuredAccessFLD is not among the sources
            /// tested here. An empty input list gives true.
            /// </summary>
            internal bool IsDeterminable(IBlock block, bool isUsedInFLD)
            {
                if (block == null) {
                    throw new ArgumentNullException(nameof(block));
                }
                bool isDeterminable = true;

                foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs) {
                    BlockMigrationInfo.OpenDBInfo.OpenDBSource source = dbinfo.SourceOfOpenDB;
                    // Bugfix 498729
                    if (source == BlockMigrationInfo.OpenDBInfo.OpenDBSource.GlobalAccessFLD ||
                        source == BlockMigrationInfo.OpenDBInfo.OpenDBSource.CDBSTL && isUsedInFLD) {
                        if (dbinfo.Block == block) {
                            isDeterminable = false;
                            break;
                        }
                    }
                }
                return isDeterminable;
            }


            /// <summary>
            /// True at the first input whose Block differs from the given block. An empty input
            /// list gives false.
            /// </summary>
            internal bool ContainsOpenDBInfoFromOutsideBlock(IBlock block)
            {
                if(block == null) {
                    throw new ArgumentNullException(nameof(block));
                }
                bool result = false;

                foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs) {
                    if (dbinfo.Block != block) {
                        result = true;
                        break;
                    }
                }
                return result;
            }

            /// <summary>
            /// Fixes this node's output, after which PropagateSuccessors forwards the output
            /// instead of the inputs. For a Call node it also decides whether the DB reaches the
            /// callee. DBforDIFLD and DBforDISTL sources always do. Other sources do only when
            /// CheckIfRelevantforCallee accepts the record's SubLinenumber as a parameter position.
            /// StatementInfo must already hold the UsercallInfo.
            /// </summary>
            public void SetOpenDBInfoOutput(BlockMigrationInfo.OpenDBInfo dbInfo)
            {
                if(dbInfo == null) {
                    throw new ArgumentNullException(nameof(dbInfo));
                }

                m_OpenDBInfoOutput = dbInfo;
                m_DbOutputIsFix = true;
                if (m_Type == OpenDbBlockType.Call) {
                    BlockMigrationInfo.UsercallInfo usercallinfo = (BlockMigrationInfo.UsercallInfo)m_StatementInfo;
                    // NEW LOGIC, To cover all CDB Access the OpenDBInfo for Callo to FB must not be the input parameter
                    if (dbInfo.SourceOfOpenDB == BlockMigrationInfo.OpenDBInfo.OpenDBSource.DBforDIFLD || dbInfo.SourceOfOpenDB == BlockMigrationInfo.OpenDBInfo.OpenDBSource.DBforDISTL) {
                        // Set directly for DB dependent of Call, e.g. Block F CALL #inst* to F CALL #inst* (DI=#inst)
                        SetDBInfoToCallee(dbInfo, usercallinfo);
                    }
                    else {
                        if (usercallinfo.CheckIfRelevantforCallee(dbInfo.SubLinenumber)) {
                            SetDBInfoToCallee(dbInfo, usercallinfo);
                        }
                    }
                }
            }

            /// <summary>
            /// Records the callee-bound DB. The call is added to the record's propagation path only
            /// when the DB belongs to a block other than the callee; a DB of the callee itself is
            /// not registered.
            /// </summary>
            private void SetDBInfoToCallee(BlockMigrationInfo.OpenDBInfo dbInfo, BlockMigrationInfo.UsercallInfo usercallinfo)
            {
                m_OpenDBInfoToCallee = dbInfo;
                if (dbInfo.Block != usercallinfo.CalledBlock) {// This point is crucial for blocks which have multple calls out / in a block!
                    dbInfo.AddPropagateOverBlock(usercallinfo);
                }
            }

            /// <summary>
            /// Marks this node and everything reachable from it, depth first. Testing the flag
            /// before recursing stops the walk on cycles and on nodes that are already marked.
            /// Recursion depth grows with the length of the successor chain.
            /// </summary>
            public void MarkSuccessor()
            {
                if (!this.IsReachable) {
                    m_IsReachable = true;
                    for (int i = 0; i < m_BlockSuccessor.Count; i++) {
                        m_BlockSuccessor[i].MarkSuccessor();
                    }
                }
            }

            /// <summary>
            /// Pushes this node's DB records into each successor and returns true if any successor
            /// gained a record it lacked. Without a fixed output, all inputs go forward. With one,
            /// the output goes forward, except to successors that list this Call node as a
            /// function-block caller. Those receive the callee-bound DB, or all inputs if none was
            /// chosen. Call nodes also register the call on records from blocks other than the
            /// callee.
            /// </summary>
            public bool PropagateSuccessors()
            {
                bool result = false;
                IBlock successorBlock;
                BlockMigrationInfo.UsercallInfo calledCallStatement = null;
                for (int i = 0; i < m_BlockSuccessor.Count; i++) {
                    if (DbOutputIsFix) {
                        if (m_Type == OpenDbBlockType.Call) {
                            calledCallStatement = (BlockMigrationInfo.UsercallInfo)m_StatementInfo;
                            successorBlock = calledCallStatement.CalledBlock;
                            // The output record is registered on this call once per successor
                            // iteration, whenever it belongs to a block other than the callee.
                            if (OpenDBInfoOutput.Block != successorBlock) {
                                OpenDBInfoOutput.AddPropagateOverBlock((BlockMigrationInfo.UsercallInfo)m_StatementInfo);
                            }
                        }
                        // Function Block Output Affected
                        if (m_Type == OpenDbBlockType.Call && m_BlockSuccessor[i].m_FunctionblockCaller.Contains(this)) {
                            {
                                // Successor reached through this call as function-block caller:
                                // the callee-bound DB takes precedence over this node's inputs.
                                if (m_OpenDBInfoToCallee != null) {
                                    if (m_BlockSuccessor[i].SetDbInput(m_OpenDBInfoToCallee)) {
                                        result = true;
                                    }
                                }
                                else {
                                    // No callee-bound DB was chosen, so every input passes through
                                    // the call instead. Each input is registered on the call when
                                    // it belongs to a block other than the callee.
                                    foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs) {
                                        successorBlock = ((BlockMigrationInfo.UsercallInfo)m_StatementInfo).CalledBlock;
                                        if (dbinfo.Block != successorBlock) {
                                            dbinfo.AddPropagateOverBlock((BlockMigrationInfo.UsercallInfo)m_StatementInfo);
                                        }
                                        if (m_BlockSuccessor[i].SetDbInput(dbinfo)) {
                                            result = true;
                                        }
                                    }
                                }
                            }
                        }
                        else {
                            // An ordinary successor of a fixed-output node receives only the
                            // output; the inputs do not reach it.
                            if (m_BlockSuccessor[i].SetDbInput(OpenDBInfoOutput)) {
                                result = true;
                            }
                        }
                    }
                    else {
                        // No fixed output: inputs flow through unchanged, so a DB opened upstream
                        // reaches every successor.
                        foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs) {
                            if (m_Type == OpenDbBlockType.Call) {
                                successorBlock = ((BlockMigrationInfo.UsercallInfo)m_StatementInfo).CalledBlock;
                                if (dbinfo.Block != successorBlock) {
                                    dbinfo.AddPropagateOverBlock((BlockMigrationInfo.UsercallInfo)m_StatementInfo);
                                }
                            }
                            if (m_BlockSuccessor[i].SetDbInput(dbinfo)) {
                                result = true;
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Adds to blockList, without duplicates, the owner block of each input whose source is
            /// GlobalAccessFLD.
            /// </summary>
            public void BlocksWithGlobalAccessInFLD(ref List<IBlock> blockList)
            {
                foreach (BlockMigrationInfo.OpenDBInfo dbinfo in m_OpenDBInfoInputs) {
                    if (dbinfo.SourceOfOpenDB == BlockMigrationInfo.OpenDBInfo.OpenDBSource.GlobalAccessFLD) {
                        if (blockList.Contains(dbinfo.Block) == false) {
                            blockList.Add(dbinfo.Block);
                        }
                    }
                }
            }

        }

        internal partial class OpenDiAnalyseBlock
        {
            /// <summary>
            /// Same member names as the DB node's enum, but a separate type, so values are not
            /// interchangeable without conversion.
            /// </summary>
            public enum OpenDbBlockType
            {
                Normal,
                Label,
                Call
            }

            /// <summary>
            /// Initial value of DiBlockOutput before anything assigns it.
            /// </summary>
            private const Int32 DiUnSet = -97;
            private OpenDbBlockType m_Type;
            private bool m_EndsWithJump;
            private bool m_EndsWithBlockExit;
            private bool m_IsReachable;
            private int m_LinenumberStart;
            private int m_LinenumberEnd;
            private string m_LabelName = string.Empty;
            private bool m_DiOutputIsFix;
            private Int32 m_DiFunctionBlockOutput = DiUnSet;
            private BlockMigrationInfo.OpenDIInfo m_OpenDIInfoOutput;
            /// <summary>
            /// Duplicate-free only through SetDiInput; TryGetDInumber reads this list.
            /// </summary>
            private List<BlockMigrationInfo.OpenDIInfo> m_OpenDIInfoInputs = new List<BlockMigrationInfo.OpenDIInfo>();
            private List<BlockMigrationInfo.OpenDiAnalyseBlock> m_BlockSuccessor = new List<BlockMigrationInfo.OpenDiAnalyseBlock>();
            private List<BlockMigrationInfo.OpenDiAnalyseBlock> m_FunctionblockCaller = new List<BlockMigrationInfo.OpenDiAnalyseBlock>();
            private List<BlockMigrationInfo.PartialDIAccessInfo> m_UnspecifiedPartialAccesses = new List<BlockMigrationInfo.PartialDIAccessInfo>();
            private BlockMigrationInfo.StatementInfo m_StatementInfo;



            public OpenDiAnalyseBlock(OpenDbBlockType type, int linenumberStart, int linenumberEnd)
            {
                m_Type = type;
                m_LinenumberStart = linenumberStart;
                m_LinenumberEnd = linenumberEnd;
            }

            public BlockMigrationInfo.OpenDIInfo OpenDIInfoOutput {
                get { return m_OpenDIInfoOutput; }
            }

            public Int32 DiBlockOutput {
                get { return m_DiFunctionBlockOutput; }
                set { m_DiFunctionBlockOutput = value; }
            }

            public bool EndsWithJump {
                get { return m_EndsWithJump; }
                set { m_EndsWithJump = value; }
            }

            public BlockMigrationInfo.StatementInfo StatementInfo {
                get { return m_StatementInfo; }
                set { m_StatementInfo = value; }
            }

            public OpenDbBlockType Type {
                get { return m_Type; }
            }

            public string LabelName {
                get { return m_LabelName; }
                set { m_LabelName = value; }
            }

            public bool DiOutputIsFix {
                get { return m_DiOutputIsFix; }
            }

            public bool EndsWithBlockExit {
                get { return m_EndsWithBlockExit; }
                set { m_EndsWithBlockExit = value; }
            }

            public bool IsReachable {
                get { return m_IsReachable; }
            }

            public int LinenumberStart {
                get { return m_LinenumberStart; }
            }

            public int LinenumberEnd {
                get { return m_LinenumberEnd; }
            }

            public List<BlockMigrationInfo.PartialDIAccessInfo> UnspecifiedPartialDiAccesses {
                get { return m_UnspecifiedPartialAccesses; }
            }

            /// <summary>
            /// No duplicate or self-loop check, as with the DB node.
            /// </summary>
            public void AddBlockSuccessor(BlockMigrationInfo.OpenDiAnalyseBlock successor)
            {
                if (successor == null) {
                    throw new ArgumentNullException(nameof(successor));
                }
                m_BlockSuccessor.Add(successor);
            }

            public void AddFunctionblockCaller(BlockMigrationInfo.OpenDiAnalyseBlock predecessor)
            {
                if (predecessor == null) {
                    throw new ArgumentNullException(nameof(predecessor));
                }
                m_FunctionblockCaller.Add(predecessor);
            }

            /// <summary>
            /// Also sets the access's back reference, which PartialDIAccessInfo.TryGetDInumber uses
            /// when the access has no direct OpenDIInfo.
            /// </summary>
            public void AddPartialDiAccess(BlockMigrationInfo.PartialDIAccessInfo partialDiAccessInfo)
            {
                if (partialDiAccessInfo == null) {
                    throw new ArgumentNullException(nameof(partialDiAccessInfo));
                }
                m_UnspecifiedPartialAccesses.Add(partialDiAccessInfo);
                partialDiAccessInfo.OpenDiAnalyseblock = this;
            }

            /// <summary>
            /// Adds the record only if it is not already present, and returns whether it was added.
            /// </summary>
            public bool SetDiInput(BlockMigrationInfo.OpenDIInfo openDIInfo)
            {
                if (openDIInfo == null) {
                    throw new ArgumentNullException(nameof(openDIInfo));
                }
                bool isSetParameter = false;
                if (m_OpenDIInfoInputs.Contains(openDIInfo) == false) {
                    m_OpenDIInfoInputs.Add(openDIInfo);
                    isSetParameter = true;
                }
                return isSetParameter;
            }

            /// <summary>
            /// Same rule as TryGetDBnumber applied to DiNumber: true only for a non-empty list
            /// whose entries all share one positive number. Example: 3,3 gives true and 3, while an
            /// empty list gives false and -1.
            /// </summary>
            public bool TryGetDInumber(out int diNumber)
            {
                bool result = false;
                bool includeCall = false;
                bool isFirst = true;
                diNumber = -1;
                foreach (BlockMigrationInfo.OpenDIInfo diinfo in m_OpenDIInfoInputs) {
                    if (isFirst) {
                        diNumber = diinfo.DiNumber;
                        isFirst = false;
                        if (diNumber > 0) {
                            includeCall = true;
                        }
                    }
                    else if (includeCall) {
                        if (diinfo.DiNumber <= 0 || diNumber != diinfo.DiNumber) {
                            includeCall = false;
                        }
                    }
                }

                if (includeCall) {
                    result = true;
                }
                return result;
            }

        }
    }
}
