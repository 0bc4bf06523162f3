using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Utilities;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.VisibilityAnalysis;
using Siemens.Welrator.PlcLanguages.FLD;
using Siemens.Welrator.PlcLanguages.NamedValueTypes;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal partial class BlockMigrationInfo
    {
        #region Methode: CreateBlocks
        /// <summary>
        /// Erzeugt die Sequencebloecke eines FLD-CompileUnits. Es koennen neben FLD-Anweisungen auch beliebige STL-Anweisungen im FLD-Bereich vorkommen. 
        /// Das heisst man kann FLD-Anweisungen und STL-Anweisungen nicht mehr trennen.
        /// </summary>
        /// <param name="uIdList">Wird von der Methode <see cref="ProgramMigrationInfo.CreateReadWriteSets"/> erzeugt. 
        /// Die UIds der FLD-Anweisungen und STL-Anweisungen, die keine Sprung-Anweisungen sind.</param>
        /// <param name="sequenceManager">Der <see cref="BlockSequenceManager"/>.</param>
        /// <param name="actSequenceNumber">Die aktuell zu vergebene Sequenznummer.</param>
        /// <param name="compileUnitId">Die NetId des CompileUnits.</param>
        /// <param name="labelIndex">Aktueller Index in der Liste der <see cref="LabelInfo"/>-Objekte.</param>
        /// <param name="labelCount">Die Anzahl der <see cref="LabelInfo"/>-Objekte, die es gibt.</param>
        /// <param name="jumpIndex">Aktueller Index in der Liste der <see cref="JumpInfo"/>-Objekte.</param>
        /// <param name="jumpCount">Die Anzahl der <see cref="JumpInfo"/>-Objekte, die es gibt.</param>
        /// <param name="blockExitIndex">Aktueller Index in der Liste der <see cref="BlockExitInfo"/>-Objekte.</param>  
        /// <param name="blockExitCount">Die Anzahl der <see cref="BlockExitInfo"/>-Objekte, die es gibt.</param>
        public void CreateSequenceBlocks4CompileUnitFLD(BlockSequenceManager sequenceManager, IList<int> uIdList, ref int actSequenceNumber, int compileUnitId, 
                                        ref int labelIndex, int labelCount, ref int jumpIndex, int jumpCount, ref int blockExitIndex, int blockExitCount)
        {
            bool relevantLabelFlag = false;
            bool relevantJumpFlag = false;
            bool relevantBEFlag = false;
            uint relevantCompileUnitLinenumber;
            uint actLabelLineNumber = int.MaxValue;
            uint actJumpLineNumber = int.MaxValue;
            uint actBELineNumber = int.MaxValue;

            int uIdIndex = 0;
            int uidStart = -1;
            int uidEnd = -1;
            bool actSequenceStarted = false;

            bool isLabel = false;
            string labelName = string.Empty;

            BlockSequence sequence = null;

            // A label, jump or block exit counts for this network only while the shared index
            // points at an entry with this NetId. The lists are walked in order across compile
            // units, and the caller passes the indices by ref.
            if (labelIndex < labelCount && m_Labels[labelIndex].NetId == compileUnitId)
            {
                relevantLabelFlag = true;
            }

            if (jumpIndex < jumpCount && m_Jumps[jumpIndex].NetId == compileUnitId)
            {
                relevantJumpFlag = true;
            }

            if (blockExitIndex < blockExitCount && m_BlockExits[blockExitIndex].NetId == compileUnitId)
            {
                relevantBEFlag = true;
            }

            if (uIdList.Count > 0)
            {
                // A jump with no real UId comes before every statement of the network. It gets its
                // own sequence, which is added before the first statement sequence and takes the
                // current sequence number.
                if (relevantJumpFlag && !m_Jumps[jumpIndex].UIdIsReal)
                {
                    sequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Fld);
                    AddJumpSequenceToManager(sequenceManager, sequence, ref isLabel, labelName, m_Jumps[jumpIndex].isUnconditional(), GetLabelname4LabelRefId(m_Jumps[jumpIndex].LabelRefId));

                    jumpIndex++;
                    actSequenceNumber++;
                }

                // The first statement sequence always starts at the first UId. Its end is set only
                // when a label, jump or block exit closes it, or when the network runs out.
                sequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Fld);
                sequence.UidStart = uIdList[0];
                uidStart = uIdList[0];
                uIdIndex = 0;
                actSequenceStarted = true;
            }

            // The else branch below runs when this compile unit has no labels, jumps or block
            // exits at all. In that case the whole UId list is one sequence. If uIdList is empty
            // there, sequence is still null and setting UidEnd throws.
            if (relevantJumpFlag || relevantLabelFlag || relevantBEFlag)
            {
                while (relevantJumpFlag || relevantLabelFlag || relevantBEFlag)
                {
                    relevantCompileUnitLinenumber = GetNextRelevantSequence(labelIndex, labelCount, ref actLabelLineNumber, jumpIndex, 
                                                                            jumpCount, ref actJumpLineNumber, blockExitIndex, blockExitCount, ref actBELineNumber,
                                                                            ref relevantLabelFlag, ref relevantJumpFlag, ref relevantBEFlag, compileUnitId);

                    // uint.MaxValue means no label, jump or block exit of this compile unit is
                    // left. The open sequence is closed at the last UId, and the method returns
                    // without looking at the flags again.
                    if (relevantCompileUnitLinenumber == uint.MaxValue)
                    {
                        if (actSequenceStarted)
                        {
                            sequence.UidEnd = uIdList[uIdList.Count - 1];
                            AddSequenceToManager(sequenceManager, sequence, ref isLabel, labelName);
                            return;
                        }
                    }
                    else
                    {
                        if (relevantLabelFlag && actLabelLineNumber == relevantCompileUnitLinenumber)
                        {
                            // The label sits on the statement that already opens the current
                            // sequence. The sequence is only marked as a label sequence, and no
                            // split is made.
                            if (uidStart == m_Labels[labelIndex].UidOfStatement)
                            {
                                isLabel = true;
                                labelName = m_Labels[labelIndex].Name;
                            }
                            else
                            {
                                bool continueLoop = true;

                                while (continueLoop)
                                {
                                    // The statement before the label becomes the end of the
                                    // running sequence. When the next UId is the label's
                                    // statement, everything up to uidEnd is closed off.
                                    uidEnd = uidStart;
                                    if (m_Labels[labelIndex].UIdIsReal)
                                    {
                                        uIdIndex++;
                                        // This walks forward through the UId list until it reaches
                                        // the label's statement. The label's UId is assumed to be
                                        // in the list further on, because an index past the end
                                        // throws.
                                        uidStart = uIdList[uIdIndex];

                                        if (uidStart == m_Labels[labelIndex].UidOfStatement)
                                        {
                                            sequence.UidEnd = uidEnd;
                                            AddSequenceToManager(sequenceManager, sequence, ref isLabel, labelName);

                                            actSequenceNumber++;
                                            sequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Fld);
                                            sequence.UidStart = uidStart;
                                            isLabel = true;
                                            labelName = m_Labels[labelIndex].Name;
                                            continueLoop = false;
                                        }
                                    }
                                    else
                                    {
                                        // A label with no real UId lies after the last statement.
                                        // The running sequence is closed at the last UId, and an
                                        // empty label sequence is added on its own.
                                        if (actSequenceStarted)
                                        {
                                            uidEnd = uIdList[uIdList.Count - 1];
                                            sequence.UidEnd = uidEnd;
                                            AddSequenceToManager(sequenceManager, sequence, ref isLabel, labelName);
                                        }

                                        actSequenceNumber++;
                                        sequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Fld);

                                        isLabel = true;
                                        labelName = m_Labels[labelIndex].Name;

                                        AddSequenceToManager(sequenceManager, sequence, ref isLabel, labelName);

                                        // No statement sequence is open after this. A later end of
                                        // relevant info does not close it a second time.
                                        actSequenceStarted = false;

                                        continueLoop = false;
                                    }
                                }
                            }
                            // The label index moves on in both branches, so each LabelInfo is used
                            // exactly once.
                            labelIndex++;
                        }
                        else if (relevantJumpFlag && actJumpLineNumber == relevantCompileUnitLinenumber)
                        {
                            bool continueLoop = true;

                            while (continueLoop)
                            {
                                // The jump's statement is searched for from the current position.
                                // Statements in between stay in the running sequence.
                                uidStart = uIdList[uIdIndex];
                                
                                if (uidStart == m_Jumps[jumpIndex].UidOfStatement)
                                {                      
                                    // The jump statement ends its sequence, so the jump is the
                                    // last statement of that sequence.
                                    sequence.UidEnd = uidStart;

                                    AddJumpSequenceToManager(sequenceManager, sequence, ref isLabel, labelName, m_Jumps[jumpIndex].isUnconditional(),
                                                     GetLabelname4LabelRefId(m_Jumps[jumpIndex].LabelRefId));
                                    if (uIdIndex < uIdList.Count - 1)
                                    {
                                        uIdIndex++;
                                        uidStart = uIdList[uIdIndex];

                                        // Two jumps of the same network can share one statement,
                                        // for example two conditions on the same branch. The next
                                        // sequence must then start again at that same statement,
                                        // so the index steps back by one.
                                        if (jumpIndex + 1 < jumpCount && m_Jumps[jumpIndex].NetId == m_Jumps[jumpIndex + 1].NetId &&
                                            m_Jumps[jumpIndex].UidOfStatement == m_Jumps[jumpIndex + 1].UidOfStatement)
                                        {
                                            //Die Anweisung, die die 2. Sprung-Bedingungen darstellt, arbeitet auf demselben Ast wie die 1. Sprung-Bedingung.
                                            //Man muss sie mit dem aktuellen uidStart anfangen lassen.
                                            uIdIndex--;
                                            uidStart = uIdList[uIdIndex];
                                        }

                                        actSequenceNumber++;
                                        sequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Fld);

                                        sequence.UidStart = uidStart;
                                    }
                                    else
                                    {
                                        // The jump was on the last UId. If a second jump shares
                                        // this statement, a new sequence is still opened at that
                                        // UId, so the second jump has a sequence to close.
                                        if (jumpIndex + 1 < jumpCount && m_Jumps[jumpIndex].NetId == m_Jumps[jumpIndex + 1].NetId &&
                                            m_Jumps[jumpIndex].UidOfStatement == m_Jumps[jumpIndex + 1].UidOfStatement)
                                        {
                                            //Die Anweisung, die die 2. Sprung-Bedingungen darstellt, arbeitet auf demselben Ast wie die 1. Sprung-Bedingung.
                                            //Man muss aber mit dem aktuellen uidStart anfangen lassen. Die Sequence schliesst aber mit diesem uidStart ab.
                                            actSequenceNumber++;
                                            sequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Fld);
                                            sequence.UidStart = uidStart;
                                        }

                                        // The jump closed the network's last statement. Nothing is
                                        // left open for the final close at uint.MaxValue.
                                        actSequenceStarted = false;
                                    }

                                    continueLoop = false;
                                    // Only the matched jump is consumed here. The next pass of the
                                    // outer loop finds the following label, jump or block exit by
                                    // its line number.
                                    jumpIndex++;
                                }
                                else
                                {
                                    uIdIndex++;
                                }
                            }
                        }
                        else if (relevantBEFlag && actBELineNumber == relevantCompileUnitLinenumber)
                        {
                            bool continueLoop = true;

                            while (continueLoop)
                            {
                                // This works the same way as for jumps: scan to the block exit's
                                // statement, end the sequence there, and start a new sequence at
                                // the following UId if there is one.
                                uidStart = uIdList[uIdIndex];
                                if (uidStart == m_BlockExits[blockExitIndex].UidOfStatement)
                                {
                                    sequence.UidEnd = uidStart;
                                    AddBESequenceToManager(sequenceManager, sequence, ref isLabel, labelName, m_BlockExits[blockExitIndex].isUnconditional());
                                    if (uIdIndex < uIdList.Count - 1)
                                    {
                                        actSequenceNumber++;
                                        sequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Fld);

                                        uIdIndex++;
                                        uidStart = uIdList[uIdIndex];
                                        sequence.UidStart = uidStart;
                                    }
                                    else
                                    {
                                        // The block exit was on the last UId, so no sequence stays
                                        // open.
                                        actSequenceStarted = false;
                                    }

                                    continueLoop = false;
                                    blockExitIndex++;
                                }
                                else
                                {
                                    uIdIndex++;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                sequence.UidEnd = uIdList[uIdList.Count - 1];
                AddSequenceToManager(sequenceManager, sequence, ref isLabel, labelName);
            }
        }
        #endregion

        #region Method: CreateSequenceBlocks4CompileUnitBRIVOBEX
        
        /// <summary>
        /// BRIVOBEX compile units are reduced to one sequence, which is handled as a block exit. It is
        /// unconditional only for a plain Return statement.
        /// </summary>
        private void CreateSequenceBlocks4CompileUnitBRIVOBEX(BlockSequenceManager sequenceManager, int actSequenceNumber, int compileUnitId, ISCLReturnStatement brivobexReturnStatement)
        {
            BlockSequence sequence = new BlockSequence(actSequenceNumber, compileUnitId, SectionLanguage.Brivobex);

            bool isLabel = false;

            // isLabel is false, so the null label name is never passed to the manager.
            AddBESequenceToManager(sequenceManager, sequence, ref isLabel, null, brivobexReturnStatement.Type == BRIVOBEXReturnStatementType.Return);
        }
        #endregion

        #region Method: ForwardIndices
        /// <summary>
        /// Erhoeht die Indices fuer <see cref="LabelInfo"/>-, <see cref="JumpInfo"/>- und <see cref="BlockExitInfo"/>-Objekte, 
        /// solange sich deren NetId nicht in der Eingabe <code>hash</code> befindet.
        /// </summary>
        /// <param name="hash">Die Menge der NetIds, bei denen die Indices stehen bleiben.</param>
        /// <param name="labelIndex">Aktueller Index in der Liste der <see cref="LabelInfo"/>-Objekte.</param>
        /// <param name="labelCount">Die Anzahl der <see cref="LabelInfo"/>-Objekte, die es gibt.</param>
        /// <param name="jumpIndex">Aktueller Index in der Liste der <see cref="JumpInfo"/>-Objekte.</param>
        /// <param name="jumpCount">Die Anzahl der <see cref="JumpInfo"/>-Objekte, die es gibt.</param>
        /// <param name="blockExitIndex">Aktueller Index in der Liste der <see cref="BlockExitInfo"/>-Objekte.</param>  
        /// <param name="blockExitCount">Die Anzahl der <see cref="BlockExitInfo"/>-Objekte, die es gibt.</param>
        internal void ForwardIndices(HashSet<int> hash, ref int labelIndex, int labelCount, ref int jumpIndex, int jumpCount, ref int blockExitIndex, int blockExitCount)
        {
            // Each list is skipped forward to the first entry whose NetId is in hash. The lists
            // are expected to be ordered by network, so the skipped entries belong to networks
            // that produce no sequences.
            while (labelIndex < labelCount && !hash.Contains(m_Labels[labelIndex].NetId))
            {
                labelIndex++;
            }

            while (jumpIndex < jumpCount && !hash.Contains(m_Jumps[jumpIndex].NetId))
            {
                jumpIndex++;
            }

            while (blockExitIndex < blockExitCount && !hash.Contains(m_BlockExits[blockExitIndex].NetId))
            {
                blockExitIndex++;
            }
        }
        #endregion

        #region Methode: AddSequenceToManager

        /// <summary>
        /// Hands the sequence to the manager as a label sequence or a plain one. isLabel is reset,
        /// so the label mark applies only to the next sequence that is added.
        /// </summary>
        internal void AddSequenceToManager(BlockSequenceManager manager, BlockSequence sequence, ref bool isLabel, string labelName)
        {
            if (isLabel)
            {
                manager.AddLabelSequence(sequence, labelName);
            }
            else
            {
                manager.AddSequence(sequence);
            }

            isLabel = false;
        }

        /// <summary>
        /// Works like AddSequenceToManager, but for a sequence that ends in a jump to
        /// labelToJumpTo.
        /// </summary>
        internal void AddJumpSequenceToManager(BlockSequenceManager manager, BlockSequence sequence, ref bool isLabel, string labelName, bool isUnconditional, string labelToJumpTo)
        {
            if (isLabel)
            {
                manager.AddLabelJumpSequence(sequence, labelName, labelToJumpTo, isUnconditional);
            }
            else
            {
                manager.AddJumpSequence(sequence, labelToJumpTo, isUnconditional);
            }

            isLabel = false;
        }

        /// <summary>
        /// Works like AddSequenceToManager, but for a sequence that ends in a block exit.
        /// </summary>
        internal void AddBESequenceToManager(BlockSequenceManager manager, BlockSequence sequence, ref bool isLabel, string labelName, bool isUnconditional)
        {
            if (isLabel)
            {
                manager.AddLabelBESequence(sequence, labelName, isUnconditional);
            }
            else
            {
                manager.AddBESequence(sequence, isUnconditional);
            }

            isLabel = false;
        }

        /// <summary>
        /// Adds one sequence with no statements for a compile unit. It uses the language of the
        /// compile unit.
        /// </summary>
        internal void AddEmptySequenceToManager(BlockSequenceManager manager, ICompileUnit compileUnit, int actSequenceNumber)
        {
            bool isLabel = false;
            BlockSequence sequence = new BlockSequence(actSequenceNumber, compileUnit.RefID,
                                         compileUnit.ProgrammingLanguage.ToSectionLanguage());
            AddSequenceToManager(manager, sequence, ref isLabel, String.Empty);
        }
        #endregion

        #region Methode: LinkOpenDbAnalyseBlocks

        /// <summary>
        /// Setzt die Nachfolgerlinks zwischen den OpenDbAnalyseBloecken eines Bausteins.
        /// </summary>
        public void LinkOpenDbAnalyseBlocks()
        {
            IBlock calledBlock;
            BlockMigrationInfo calledBlockMigrationInfo;
            OpenDbAnalyseBlock nextOpenDbAnalyseBlock;
            OpenDbAnalyseBlock labelOpenDbAnalyseBlock;

            // Both kinds of link must exist before MarkReachable runs. Otherwise blocks that are
            // reached only through calls or jumps are deleted.
            foreach (OpenDbAnalyseBlock openDbAnalyseBlock in OpenDbAnalyseBlocks)
            {
                // A call links to the initial analysis block of the called block. The call is also
                // recorded as a caller there, so information can flow both ways. Called blocks
                // with no migration info get no link.
                if (openDbAnalyseBlock.Type == OpenDbAnalyseBlock.OpenDbBlockType.Call)
                {
                    calledBlock = ((UsercallInfo)openDbAnalyseBlock.StatementInfo).CalledBlock;
                    calledBlockMigrationInfo = m_ProgramMigrationInfo.GetBlockMigrationInfo((ICodeBlock)calledBlock);
                    if (calledBlockMigrationInfo != null)
                    {
                        nextOpenDbAnalyseBlock = calledBlockMigrationInfo.InitialOpenDbAnalyseBlock;
                        openDbAnalyseBlock.AddBlockSuccessor(nextOpenDbAnalyseBlock);

                        nextOpenDbAnalyseBlock.AddFunctionblockCaller(openDbAnalyseBlock);
                    }
                }
                else if (openDbAnalyseBlock.EndsWithJump)
                {
                    // A jump links to the analysis block of its target label. The result of
                    // GetAnalyseBlock4Label is added without a null check.
                    int labelRefId = ((JumpInfo)openDbAnalyseBlock.StatementInfo).LabelRefId;
                    labelOpenDbAnalyseBlock = GetAnalyseBlock4Label(labelRefId);
                    openDbAnalyseBlock.AddBlockSuccessor(labelOpenDbAnalyseBlock);
                }
            }
        }
        #endregion

        #region Methode: LinkOpenDiAnalyseBlocks

        /// <summary>
        /// Setzt die Nachfolgerlinks zwischen den OpenDiAnalyseBlocks eines Bausteins.
        /// </summary>
        public void LinkOpenDiAnalyseBlocks()
        {
            IBlock calledBlock;
            BlockMigrationInfo calledBlockMigrationInfo;
            OpenDiAnalyseBlock nextOpenDiAnalyseBlock;
            OpenDiAnalyseBlock labelOpenDiAnalyseBlock;

            foreach (OpenDiAnalyseBlock openDiAnalyseBlock in OpenDiAnalyseBlocks)
            {
                if (openDiAnalyseBlock.Type == OpenDiAnalyseBlock.OpenDbBlockType.Call)
                {
                    calledBlock = ((UsercallInfo)openDiAnalyseBlock.StatementInfo).CalledBlock;
                    calledBlockMigrationInfo = m_ProgramMigrationInfo.GetBlockMigrationInfo((ICodeBlock)calledBlock);
                    if (calledBlockMigrationInfo != null)
                    {
                        nextOpenDiAnalyseBlock = calledBlockMigrationInfo.InitialOpenDiAnalyseBlock;
                        openDiAnalyseBlock.AddBlockSuccessor(nextOpenDiAnalyseBlock);

                        nextOpenDiAnalyseBlock.AddFunctionblockCaller(openDiAnalyseBlock);
                    }
                }
                else if (openDiAnalyseBlock.EndsWithJump)
                {
                    int labelRefId = ((JumpInfo)openDiAnalyseBlock.StatementInfo).LabelRefId;
                    labelOpenDiAnalyseBlock = GetDiAnalyseBlock4Label(labelRefId);
                    openDiAnalyseBlock.AddBlockSuccessor(labelOpenDiAnalyseBlock);
                }
            }
        }

        #endregion

        #region Methode: MarkReachableOpenDbAnalyseBlocksAddDeleteNonReachable
        /// <summary>
        /// Markiert die erreichbaren OpenDbAnalyseBloecke vom initialen OpenDbAnalyseBlock aus.
        /// Nicht erreichbare OpenDbAnalyseBloecke werden geloescht.
        /// </summary>
        public void MarkReachableOpenDbAnalyseBlocksAndDeleteNonReachable()
        {
            // Marking starts from the initial block and follows successors. The list is then
            // walked backwards, so removing entries does not shift the indices still to be
            // visited.
            m_InitialOpenDbAnalyseBlock.MarkSuccessor();

            for (int i = OpenDbAnalyseBlocks.Count - 1; i >= 0; i--)
            {
                if (!OpenDbAnalyseBlocks[i].IsReachable)
                {
                    OpenDbAnalyseBlocks.Remove(OpenDbAnalyseBlocks[i]);
                }
            }
        }
        #endregion

        #region Methode: MarkReachableOpenDiAnalyseBlocksAddDeleteNonReachable
        /// <summary>
        /// Markiert die erreichbaren OpenDiAnalyseBloecke vom initialen OpenDiAnalyseBlock aus.
        /// Nicht erreichbare OpenDiAnalyseBloecke werden geloescht.
        /// </summary>
        public void MarkReachableOpenDiAnalyseBlocksAndDeleteNonReachable()
        {
            // This is the same reachability step as for DB analysis blocks, here for the DI
            // blocks.
            m_InitialOpenDiAnalyseBlock.MarkSuccessor();

            for (int i = OpenDiAnalyseBlocks.Count - 1; i >= 0; i--)
            {
                if (!OpenDiAnalyseBlocks[i].IsReachable)
                {
                    OpenDiAnalyseBlocks.Remove(OpenDiAnalyseBlocks[i]);
                }
            }
        }
        #endregion

        #region Methode: InitializeOpenDbAnalyseBlocks
        /// <summary>
        /// Fuegt die Lese- und Schreibzugriffe den OpenDbAnalyseBloecken zu. Lese- und Schreibzugriffe muessen vorher erzeugt werden.
        /// </summary>
        public void InitializeOpenDbAnalyseBlocks()
        {
            // This is a merge over three sorted sequences. It walks the analysis blocks in order,
            // and the OpenDB and partial-access lists by line number. It relies on all three being
            // in ascending line order, because the indices never move back.
            int openDbIndex = 0; 				            // running index of OpenDBInfo in m_OpenDbs
            int openDbCount = m_OpenDbs.Count;               // Anzahl der Elemente in m_OpenDbs.

            int partialDBAccessIndex = 0;                   // running index of partial DB accesses
            int partialDBAccessCount = m_PartialDBAccess.Count; // Anzahl der Elemente in m_PartialDBAccess.

            int openDbLinenumber = 0;						// actual minimal linenumber of open DBs
            int partialDBAccessLinenumber = 0;			    // actual minimal linenumber of partial DB accesses

            bool checkOpenDbs = true;							// bestimmt, ob die Bloecke in m_OpenDbs noch bearbeitet werden sollen    
            bool checkPartialDBAccess = true;				// bestimmt, ob die Bloecke in PartialDBAccess noch bearbeitet werden sollen

            foreach (OpenDbAnalyseBlock openDbAnalyseBlock in OpenDbAnalyseBlocks)
            {
                int analyseBlockLinenumberMin = openDbAnalyseBlock.LinenumberStart;
                int analyseBlockLinenumberMax = openDbAnalyseBlock.LinenumberEnd;

                GetNextOpenDbLinenumber(ref openDbIndex, openDbCount, ref openDbLinenumber, ref checkOpenDbs, analyseBlockLinenumberMin);
                GetNextPartialDbAccessLinenumber(ref partialDBAccessIndex, partialDBAccessCount, ref partialDBAccessLinenumber, ref checkPartialDBAccess, analyseBlockLinenumberMin);

                // The loop runs while one of the next open DB or partial access lies inside this
                // block's line range. An exhausted list has line -1, so it always falls outside
                // the range.
                while (analyseBlockLinenumberMin <= openDbLinenumber && openDbLinenumber <= analyseBlockLinenumberMax ||
                       analyseBlockLinenumberMin <= partialDBAccessLinenumber && partialDBAccessLinenumber <= analyseBlockLinenumberMax)
                {
                    // Minimale Linenummer ist die eines open db
                    if (checkOpenDbs)
                    {
                        OpenDBInfo actOpenDbInfo = m_OpenDbs[openDbIndex];

                        if (checkPartialDBAccess)
                        {
                            // When the line numbers are equal, the sub line number decides the
                            // order. For a call the called block decides, see
                            // PartialAccessIsEarlierThanFullyQualifiedAccess.
                            if (partialDBAccessLinenumber < openDbLinenumber || 
                                (partialDBAccessLinenumber == openDbLinenumber && 
                                    PartialAccessIsEarlierThanFullyQualifiedAccess(openDbAnalyseBlock, actOpenDbInfo.SubLinenumber, m_PartialDBAccess[partialDBAccessIndex].SubLinenumber)))
                            {
                                //Die Linenummer des partialDBAccess ist kleiner. Das OpenDB-Objekt wird nicht verwendet.
                                PartialDBAccessInfo partialDbInfo = m_PartialDBAccess[partialDBAccessIndex];
                                partialDBAccessIndex++;
                                GetNextPartialDbAccessLinenumber(ref partialDBAccessIndex, partialDBAccessCount, ref partialDBAccessLinenumber, ref checkPartialDBAccess, analyseBlockLinenumberMin);

                                // Once the block's output DB is fixed, the partial access is tied
                                // to that DB and to this block directly. Before that, the block
                                // keeps the access until propagation resolves its input.
                                if (openDbAnalyseBlock.DbOutputIsFix)
                                {
                                    partialDbInfo.OpenDBInfo = openDbAnalyseBlock.OpenDBInfoOutput;
                                    partialDbInfo.OpenDbAnalyseblock = openDbAnalyseBlock;                                
                                } 
                                else
                                {
                                    openDbAnalyseBlock.AddPartialDbAccess(partialDbInfo);
                                }
                            }
                            else
                            {
                                // The open DB comes first and sets the block's output DB. Later
                                // partial accesses in this block then see DbOutputIsFix.
                                openDbAnalyseBlock.SetOpenDBInfoOutput(actOpenDbInfo);
                                openDbIndex++;
                                GetNextOpenDbLinenumber(ref openDbIndex, openDbCount, ref openDbLinenumber, ref checkOpenDbs, analyseBlockLinenumberMin);
                            }
                        }
                        else
                        {
                            openDbAnalyseBlock.SetOpenDBInfoOutput(actOpenDbInfo);
                            openDbIndex++;
                            GetNextOpenDbLinenumber(ref openDbIndex, openDbCount, ref openDbLinenumber, ref checkOpenDbs, analyseBlockLinenumberMin);
                        }
                    }
                    // Minimale Linenummer ist die eines partialDbAccess
                    else if (checkPartialDBAccess)
                    {
                        PartialDBAccessInfo partialDbInfo = m_PartialDBAccess[partialDBAccessIndex];
                        partialDBAccessIndex++;
                        GetNextPartialDbAccessLinenumber(ref partialDBAccessIndex, partialDBAccessCount, ref partialDBAccessLinenumber, ref checkPartialDBAccess, analyseBlockLinenumberMin);

                        if (openDbAnalyseBlock.DbOutputIsFix)
                        {
                            partialDbInfo.OpenDBInfo = openDbAnalyseBlock.OpenDBInfoOutput;
                            partialDbInfo.OpenDbAnalyseblock = openDbAnalyseBlock;
                        }
                        else
                        {
                            openDbAnalyseBlock.AddPartialDbAccess(partialDbInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This returns true when the partial access is handled before the fully qualified one. A
        /// sub line number of -1 on either side falls back to comparing sub line numbers, and -1
        /// sorts first.
        /// </summary>
        internal bool PartialAccessIsEarlierThanFullyQualifiedAccess(OpenDbAnalyseBlock analyseBlock, int subLinenumberFully, int subLinenumberPartly)
        {
            bool earlier = true;
            if (analyseBlock.Type == OpenDbAnalyseBlock.OpenDbBlockType.Call && subLinenumberPartly > -1 && subLinenumberFully > -1)
            {
                UsercallInfo userCallInfo = (UsercallInfo)analyseBlock.StatementInfo;
                // Wird ein Aufruf mit DB-Parameter BLOCK_DB vollqualifizierten Zugriff auf einem DB enthaelt, kann es keinen teilqualifizierten Zugriff mit diesem DB und dem 
                // aktuellen BlockDb geben.
                earlier = !userCallInfo.FullyQualifyAccessHasImpactOnPartlyQualifyAccess(subLinenumberFully, subLinenumberPartly);
            }
            else
            {
                earlier = subLinenumberPartly <= subLinenumberFully;
            }
            return earlier;
        }

        #endregion

        #region Methode: InitializeOpenDiAnalyseBlocks

        /// <summary>
        /// Fuegt die Lese- und Schreibzugriffe den OpenDiAnalyseBloecken zu. Lese- und Schreibzugriffe muessen vorher erzeugt werden.
        /// </summary>
        public void InitializeOpenDiAnalyseBlocks()
        {
            int openDiIndex = 0;      // running index of OpenDIInfo in m_OpenDis
            int openDiCount = m_OpenDis.Count;               // Anzahl der Elemente in m_OpenDis.

            int partialDIAccessIndex = 0;                   // running index of partial DI accesses
            int partialDIAccessCount = m_PartialDIAccess.Count; // Anzahl der Elemente in m_PartialDIAccess.

            int openDiLinenumber = 0;						// actual minimal linenumber of open DIs
            int partialDIAccessLinenumber = 0;			    // actual minimal linenumber of partial DI accesses

            bool checkOpenDis = true;							// bestimmt, ob die Bloecke in m_OpenDis noch bearbeitet werden sollen    
            bool checkPartialDIAccess = true;				// bestimmt, ob die Bloecke in PartialDIAccess noch bearbeitet werden sollen

            foreach (OpenDiAnalyseBlock openDiAnalyseBlock in OpenDiAnalyseBlocks)
            {
                int analyseBlockLinenumberMin = openDiAnalyseBlock.LinenumberStart;
                int analyseBlockLinenumberMax = openDiAnalyseBlock.LinenumberEnd;


                GetNextOpenDiLinenumber(ref openDiIndex, openDiCount, ref openDiLinenumber, ref checkOpenDis, analyseBlockLinenumberMin);
                GetNextPartialDiAccessLinenumber(ref partialDIAccessIndex, partialDIAccessCount, ref partialDIAccessLinenumber, ref checkPartialDIAccess, analyseBlockLinenumberMin);

                // This is the same merge as for DB blocks. The differences: equal line numbers
                // always put the partial DI access first, with no sub line number check, and no
                // analysis block is stored on the access.
                while (analyseBlockLinenumberMin <= openDiLinenumber && openDiLinenumber <= analyseBlockLinenumberMax ||
                       analyseBlockLinenumberMin <= partialDIAccessLinenumber && partialDIAccessLinenumber <= analyseBlockLinenumberMax)
                {
                    // Minimale Linenummer ist die eines open db
                    if (checkOpenDis)
                    {
                        OpenDIInfo actOpenDiInfo = m_OpenDis[openDiIndex];

                        if (checkPartialDIAccess)
                        {
                            // At equal line numbers the partial access wins. An open DI on the
                            // same line applies only to later accesses.
                            if (partialDIAccessLinenumber <= openDiLinenumber)
                            {
                                //Die Linenummer des partialDIAccess ist kleiner. Das OpenDI-Objekt wird nicht verwendet.
                                PartialDIAccessInfo partialDiInfo = m_PartialDIAccess[partialDIAccessIndex];
                                partialDIAccessIndex++;
                                GetNextPartialDiAccessLinenumber(ref partialDIAccessIndex, partialDIAccessCount, ref partialDIAccessLinenumber, ref checkPartialDIAccess, analyseBlockLinenumberMin);

                                if (openDiAnalyseBlock.DiOutputIsFix)
                                {
                                    partialDiInfo.OpenDIInfo = openDiAnalyseBlock.OpenDIInfoOutput;
                                }
                                else
                                {
                                    openDiAnalyseBlock.AddPartialDiAccess(partialDiInfo);
                                }
                            }
                            else
                            {
                                openDiAnalyseBlock.SetOpenDIInfoOutput(actOpenDiInfo);
                                openDiIndex++;
                                GetNextOpenDiLinenumber(ref openDiIndex, openDiCount, ref openDiLinenumber, ref checkOpenDis, analyseBlockLinenumberMin);
                            }
                        }
                        else
                        {
                            openDiAnalyseBlock.SetOpenDIInfoOutput(actOpenDiInfo);
                            openDiIndex++;
                            GetNextOpenDiLinenumber(ref openDiIndex, openDiCount, ref openDiLinenumber, ref checkOpenDis, analyseBlockLinenumberMin);
                        }
                    }
                    // Minimale Linenummer ist die eines partialDIAccess
                    else if (checkPartialDIAccess)
                    {
                        PartialDIAccessInfo partialDiInfo = m_PartialDIAccess[partialDIAccessIndex];
                        partialDIAccessIndex++;
                        GetNextPartialDiAccessLinenumber(ref partialDIAccessIndex, partialDIAccessCount, ref partialDIAccessLinenumber, ref checkPartialDIAccess, analyseBlockLinenumberMin);

                        if (openDiAnalyseBlock.DiOutputIsFix)
                        {
                            partialDiInfo.OpenDIInfo = openDiAnalyseBlock.OpenDIInfoOutput;
                        }
                        else
                        {
                            openDiAnalyseBlock.AddPartialDiAccess(partialDiInfo);
                        }
                    }
                }
            }
        }
        #endregion

        #region Methode: PropagateOpenDbAnalyseBlocks
        /// <summary>
        /// Propagiert die Informationen eines OpenDbAnalyseBlocks an seine Nachfolgerbloeke. 
        /// </summary>
        /// <returns>true, wenn in einem OpenDbAnalyseBlock eine Aenderung durchgefuehrt wurde.</returns>
        public bool PropagateOpenDbAnalyseBlocks()
        {
            // This returns true if any block changed. The caller is expected to repeat propagation
            // until nothing changes.
            bool mergeNecessary = false;

            for (int i = 0; i < OpenDbAnalyseBlocks.Count; i++)
            {
                if (OpenDbAnalyseBlocks[i].PropagateSuccessors())
                {
                    mergeNecessary = true;
                }
            }
            return mergeNecessary;
        }
        #endregion

        #region Methode: PropagateOpenDiAnalyseBlocks
        /// <summary>
        /// Propagiert die Informationen eines OpenDiAnalyseBlocks an seine Nachfolgerbloeke. 
        /// </summary>
        /// <returns>true, wenn in einem OpenDiAnalyseBlock eine Aenderung durchgefuehrt wurde.</returns>
        public bool PropagateOpenDiAnalyseBlocks()
        {
            bool mergeNecessary = false;

            for (int i = 0; i < OpenDiAnalyseBlocks.Count; i++)
            {
                if (OpenDiAnalyseBlocks[i].PropagateSuccessors())
                {
                    mergeNecessary = true;
                }
            }
            return mergeNecessary;
        }
        #endregion
       
        #region Methode: GetAdditionalInterfacemember

        /// <summary>
        /// Ermittelt die Zusatz-Schnittstellenvariablen, die eine unmittelbare Bausteinnummer borgen. Dies geschieht in mehreren Schritten und
        /// dauert mehrere Iterationen.
        /// </summary>
        /// <remarks>
        /// Die Eingabe soll schon eine Liste mit Zusatz-Schnittstellenvariablen enthalten, das von <see cref="BlockHandler.CalculateAdditionalInterfaceVariables"/>
        /// erzeugt wird. Diese Liste wird hier ergaenzt. Es wird eine temporaere Liste mit Schnittstellenvariablen verwendet, die bis zur naechsten Iteration 
        /// bestehen bleibt.
        /// 
        /// Die Kopie des Blockinterfaces soll hier aus Performance-Gruenden nicht vollzogen werden, weil <see cref="PartialDBAccessInfo.GetAdditionalInterfacemember"/> mit
        /// einer modifizierten Kopie vom Interface arbeitet.
        /// </remarks>
        /// <param name="inputList">Die bestehende Eingabeliste.</param>
        /// <param name="tempList">Die Liste, in die die Zwischenergebnisse gespeichert werden.</param>
        public void GetAdditionalInterfacemember(ref List<IBlock> inputList, ref List<IBlock> tempList)
        {
            // Both lists are passed by ref, so each partial access can replace them. tempList
            // carries results over to the next iteration.
            if (inputList == null)
                throw new System.ArgumentNullException("inputList");

            if (tempList == null)
                throw new System.ArgumentNullException("tempList");

            foreach (PartialDBAccessInfo partialAccessInfo in m_PartialDBAccess)
            {
                partialAccessInfo.GetAdditionalInterfacemember(ref inputList, ref tempList, m_Block, ContainsFLDCompileunits);
            }
        }

        internal void RemoveFromAdditionalInterfaceList(List<IBlock> inputList)
        {
            if (inputList == null)
                throw new System.ArgumentNullException("inputList");

            int dbNumber;
            // If the initial block gets the same DB on every input, the block is taken out of the
            // list of blocks that need extra interface members. The DB number is not used.
            if (m_InitialOpenDbAnalyseBlock.HasSameDBInputs(out dbNumber))
            {
                inputList.Remove(Block);
            }
        }

        #endregion

        #region BlocksWithGlobalAccessInFLD

        public void BlocksWithGlobalAccessInFLD(ref List<IBlock> blockList)
        {
            int dbNumber;
            bool gotNumber;
            foreach (PartialDBAccessInfo info in m_PartialDBAccess)
            {
                // Only accesses that are still tied to an analysis block, and whose DB number
                // cannot be determined, are handed to that block to collect further blocks.
                if (info.OpenDbAnalyseblock != null)
                {
                    gotNumber = info.TryGetDBnumber(out dbNumber);
                    if (gotNumber == false)
                    {
                        //try get additional Interfacemembers
                        info.OpenDbAnalyseblock.BlocksWithGlobalAccessInFLD(ref blockList);
                    }
                }
            }
        }
        #endregion

        #region ContainsOpenDBCoilInInitialOpenDBAnalyseBlock

        /// <summary>
        /// Ermittelt, ob sich im initialen AnalyseBlock ein open DB-Coil befindet.
        /// </summary>
        /// <returns>'true', wenn sich im initialen AnalyseBlock ein open DB-Coil befindet.</returns>
        public bool ContainsOpenDBCoilInInitialOpenDBAnalyseBlock()
        {
            bool openDBCoilWasFound = false;

            // Only open DB coils inside the line range of the initial analysis block count.
            int linenumberMin = InitialOpenDbAnalyseBlock.LinenumberStart;
            int linenumberMax = InitialOpenDbAnalyseBlock.LinenumberEnd;

            foreach (OpenDBInfo info in m_OpenDbs)
            {
                if (info.SourceOfOpenDB == OpenDBInfo.OpenDBSource.OpnCoilFLD 
                    && linenumberMin <= info.Linenumber && info.Linenumber <= linenumberMax)
                {
                    openDBCoilWasFound = true;
                    break;
                }
            }

            return openDBCoilWasFound;
        }

        #endregion

        /// <summary>
        /// Bestimmt, ob das Statement von einem strukturierten Zugriff in diesem oder einem anderem Baustein beeinflusst wird.
        /// </summary>
        /// <param name="statement">Das zu untersuchende Statement.</param>
        /// <returns></returns>
        public bool StatementInfluencedByStructuredAccess(Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface.VelvoTroMigrationStlStatement statement)
        {
            bool isInfluenced = false;
            int netId = statement.NetID;
            int uId = statement.UId;

            // The partial access of the statement is found by NetId and UId. A statement without
            // one is never influenced.
            PartialDBAccessInfo pInfo = PartialDbAccessInfos.FirstOrDefault<PartialDBAccessInfo>(info => info.NetId == netId && info.UidOfStatement == uId);

            if (pInfo != null)
            {
                // With a fixed DB, only a structured access opened in this same block counts.
                if (pInfo.OpenDBInfo != null)
                {
                    OpenDBInfo openDbInfo = pInfo.OpenDBInfo;

                    if (openDbInfo.Block == Block && IsStructuredAccess(openDbInfo))
                    {
                        isInfluenced = true;
                    }
                }
                else if (pInfo.OpenDbAnalyseblock != null)
                {
                    bool otherOpenDBUnequalSameBlock = false;
                    bool structuredAccessFound = false;

                    // Without a fixed DB, all input DBs are checked. Any input from another block
                    // stops the loop and rules out influence, even when a structured access was
                    // found earlier.
                    foreach (OpenDBInfo info in pInfo.OpenDbAnalyseblock.OpenDBInfoInputs)
                    {
                        if (IsStructuredAccess(info))
                        {
                            structuredAccessFound = true;
                        }

                        if (info.Block != Block)
                        {
                            otherOpenDBUnequalSameBlock = true;
                            break;
                        }
                    }

                    // es ist genau 1 structured access im Block enthalten und nicht auch zusaetzlich von einem anderen Block
                    if (structuredAccessFound && !otherOpenDBUnequalSameBlock)
                    {
                        isInfluenced = true;
                    }
                }
            }

            return isInfluenced;
        }

        /// <summary>
        /// Bestimmt, ob es sich bei openDBInfo um einen strukturierten Zugriff handelt.
        /// </summary>
        /// <param name="openDbInfo">Die zu untersuchende Info.</param>
        /// <returns></returns>
        private bool IsStructuredAccess(BlockMigrationInfo.OpenDBInfo openDbInfo)
        {
            bool isStructuredAccess = false;
            if (openDbInfo.SourceOfOpenDB == OpenDBInfo.OpenDBSource.StructuredAccessSTL ||
                openDbInfo.SourceOfOpenDB == OpenDBInfo.OpenDBSource.StructuredAccessFLD)
            {
                isStructuredAccess = true;
            }

            return isStructuredAccess;
        }

        /// <summary>
        /// Bestimmt, ob ein partieller Zugriff nur von au√üen kommt, das heisst nicht von dem Block selbst kommt.
        /// </summary>
        /// <param name="pInfo">Das zu pruefende Info-Objekt.</param>
        /// <returns></returns>
        public bool IsOnlyProvidedFromOutsideBlock(BlockMigrationInfo.PartialDBAccessInfo pInfo)
        {
            bool onlyProvidedFromOutsideBlock = true;
            // A null pInfo, or one with neither an OpenDBInfo nor an analysis block, counts as
            // provided only from outside.
            if (pInfo != null)
            {
                if (pInfo.OpenDBInfo != null)
                {

                    if (pInfo.OpenDBInfo.Block == Block)
                    {
                        onlyProvidedFromOutsideBlock = false;
                    }
                }
                else if (pInfo.OpenDbAnalyseblock != null)
                {
                    foreach (OpenDBInfo opendbInfo in pInfo.OpenDbAnalyseblock.OpenDBInfoInputs)
                    {
                        if (opendbInfo.Block == Block)
                        {
                            onlyProvidedFromOutsideBlock = false;
                            break;
                        }
                    }
                }
            }

            return onlyProvidedFromOutsideBlock;
        }

        #region Method: GetNextRelevantOpenDbLinenumber

        /// <summary>
        /// Ermittelt die kleinste Linenummer der relevanten Compileunits in dem die Lables, Jumps und Usercalls ihre
        /// Linenummer zugewiesen bekommen. Eine relevant Compileunit definiert ein Compileunit in der sich noch Labels, Jumps
        /// oder Usercalls befinden die noch nicht bearbeitet wurden. Aus den gelesen (Linenummer-) Werten wird der kle√∂nste
        /// gew√§hlt, ein CompileUnit mit noch nicht bearbeiteten Jumps, Labels oder Usercalls, um entegegen zu k√∂nnen.
        /// Nach der bestimmung des n√§chsten relevanten Compileunits werden die OpenDbs im betreffendem DB eingef√ºgt.
        /// </summary>
        /// <param name="labelIndex">Z√§hler (Anzahl) der noch nicht abgearbeiteten Labels.</param>
        /// <param name="labelCount">Z√§hler (Anzahl) der Labels angearbeitet werden, den kleinsten Linenummer.</param>
        /// <param name="actLabelLinenumber">kleinste, n√§chste Linenummer der relevant Compileunits mit einem noch nicht bearbeitetem
        ///                                 Label, bzw diesen (uint.MaxValue) wenn es kein weiteres Label mehr im Module gibt.</param>
        /// <param name="jumpIndex">Z√§hler (Anzahl) der noch nicht abgearbeiteten Jumps.</param>
        /// <param name="jumpCount">Z√§hler (Anzahl) der Jumps angearbeitet werden, den kleinsten Linenummer.</param>
        /// <param name="actJumpLinenumber">kleinste, n√§chste Linenummer der relevant Compileunits mit einem noch nicht bearbeitetem
        ///                                 Labels, bzw diesen (uint.MaxValue) wenn es kein weiteres Label mehr im Module gibt.</param>
        /// <param name="usercallIndex">Z√§hler (Anzahl) der noch nicht abgearbeiteten Usercalls.</param>
        /// <param name="userCallsCount">Z√§hler (Anzahl) der Usercalls angearbeitet werden, den kleinsten Linenummer.</param>
        /// <param name="actUsercallLinenumber">kleinste, n√§chste Linenummer der relevant Compileunits mit einem noch nicht bearbeitetem
        ///                                     Usercall, bzw diesen (uint.MaxValue) wenn es kein weiteres Usercall mehr im Module gibt.</param>
        /// <param name="checkLabels">Boolean der angibt ob es noch Elemente in der Liste der Labels gibt oder nicht.</param>
        /// <param name="checkJumps">Boolean der angibt ob es noch Elemente in der Liste der Jumps gibt oder nicht.</param>
        /// <param name="checkUsercalls">Boolean der angibt ob es noch Elemente in der Liste der Usercalls gibt oder nicht.</param>
        /// <returns>Die minimale, n√§chste Linenummer, eines Compileunit mit relevanten Labels. jumps oder Usercalls, bzw. den
        ///          Maximalwert vom Typ uint (uint.MaxValue), wenn es keine relevanten Objekte mehr gibt.</returns> 
        private uint GetNextRelevantOpenDbLinenumber(int labelIndex, int labelCount, ref uint actLabelLinenumber,
                                                      int jumpIndex, int jumpCount, ref uint actJumpLinenumber,
                                                      int usercallIndex, int userCallsCount, ref uint actUsercallLinenumber,
                                                      int blockexitIndex, int blockexitsCount, ref uint actBlockexitLinenumber,
                                                      ref bool checkLabels, ref bool checkJumps, ref bool checkUsercalls, ref bool checkBlockexit)
        {
            // Each exhausted list reports uint.MaxValue and clears its check flag. The minimum is
            // therefore uint.MaxValue only when all four lists are done. The int line numbers are
            // cast to uint, so a negative one would sort last.
            if (labelIndex < labelCount)
            {
                actLabelLinenumber = (uint)m_Labels[labelIndex].Linenumber;
            }
            else
            {
                checkLabels = false;
                actLabelLinenumber = uint.MaxValue;
            }

            if (jumpIndex < jumpCount)
            {
                actJumpLinenumber = (uint)m_Jumps[jumpIndex].Linenumber;
            }
            else
            {
                checkJumps = false;
                actJumpLinenumber = uint.MaxValue;
            }

            if (usercallIndex < userCallsCount)
            {
                actUsercallLinenumber = (uint)m_UserCalls[usercallIndex].Linenumber;
            }
            else
            {
                checkUsercalls = false;
                actUsercallLinenumber = uint.MaxValue;
            }

            if (blockexitIndex < blockexitsCount)
            {
                actBlockexitLinenumber = (uint)m_BlockExits[blockexitIndex].Linenumber;
            }
            else
            {
                checkBlockexit = false;
                actBlockexitLinenumber = uint.MaxValue;
            }

            return Math.Min(Math.Min(Math.Min(actLabelLinenumber, actJumpLinenumber), actUsercallLinenumber), actBlockexitLinenumber);
        }
        #endregion

        #region Method: GetNextRelevantOpenDiLinenumber
        /// <summary>
        /// Ermittelt die kleinste Linenummer der relevanten Compileunits in dem die Lables, Jumps und Usercalls ihre
        /// Linenummer zugewiesen bekommen. Eine relevant Compileunit definiert ein Compileunit in der sich noch Labels, Jumps
        /// oder Usercalls befinden die noch nicht bearbeitet wurden. Aus den gelesen (Linenummer-) Werten wird der kle√∂nste
        /// gew√§hlt, ein CompileUnit mit noch nicht bearbeiteten Jumps, Labels oder Usercalls, um entegegen zu k√∂nnen.
        /// Nach der bestimmung des n√§chsten relevanten Compileunits werden die OpenDbs im betreffendem DB eingef√ºgt.
        /// </summary>
        /// <param name="labelIndex">Z√§hler (Anzahl) der noch nicht abgearbeiteten Labels.</param>
        /// <param name="labelCount">Z√§hler (Anzahl) der Labels angearbeitet werden, den kleinsten Linenummer.</param>
        /// <param name="actLabelLinenumber">kleinste, n√§chste Linenummer der relevant Compileunits mit einem noch nicht bearbeitetem
        ///                                 Label, bzw diesen (uint.MaxValue) wenn es kein weiteres Label mehr im Module gibt.</param>
        /// <param name="jumpIndex">Z√§hler (Anzahl) der noch nicht abgearbeiteten Jumps.</param>
        /// <param name="jumpCount">Z√§hler (Anzahl) der Jumps angearbeitet werden, den kleinsten Linenummer.</param>
        /// <param name="actJumpLinenumber">kleinste, n√§chste Linenummer der relevant Compileunits mit einem noch nicht bearbeitetem
        ///                                 Labels, bzw diesen (uint.MaxValue) wenn es kein weiteres Label mehr im Module gibt.</param>
        /// <param name="checkLabels">Boolean der angibt ob es noch Elemente in der Liste der Labels gibt oder nicht.</param>
        /// <param name="checkJumps">Boolean der angibt ob es noch Elemente in der Liste der Jumps gibt oder nicht.</param>
        /// <returns>Die minimale, n√§chste Linenummer, eines Compileunit mit relevanten Labels. jumps oder Usercalls, bzw. den
        ///          Maximalwert vom Typ uint (uint.MaxValue), wenn es keine relevanten Objekte mehr gibt.</returns> 
        private uint GetNextRelevantOpenDiLinenumber(int labelIndex, int labelCount, ref uint actLabelLinenumber,
                                                       int jumpIndex, int jumpCount, ref uint actJumpLinenumber,
                                                       int blockexitIndex, int blockexitsCount, ref uint actBlockexitLinenumber,
                                                       ref bool checkLabels, ref bool checkJumps, ref bool checkBlockexit)
        {
            if (labelIndex < labelCount)
            {
                actLabelLinenumber = (uint)m_Labels[labelIndex].Linenumber;
            }
            else
            {
                checkLabels = false;
                actLabelLinenumber = uint.MaxValue;
            }

            if (jumpIndex < jumpCount)
            {
                actJumpLinenumber = (uint)m_Jumps[jumpIndex].Linenumber;
            }
            else
            {
                checkJumps = false;
                actJumpLinenumber = uint.MaxValue;
            }

            if (blockexitIndex < blockexitsCount)
            {
                actBlockexitLinenumber = (uint)m_BlockExits[blockexitIndex].Linenumber;
            }
            else
            {
                checkBlockexit = false;
                actBlockexitLinenumber = uint.MaxValue;
            }

            return Math.Min(Math.Min(actLabelLinenumber, actJumpLinenumber), actBlockexitLinenumber);
        }
        #endregion

        #region Method: GetSortedOpenDbStatementInfos

        /// <summary>
        /// Sortiert die konkreten Anweisungsinformationen f√ºr OpenDB-Analyseanweisungen in einer 
        /// Einheitlichen Liste.
        /// </summary>
        /// <returns></returns>
        internal BlockMigrationInfo.StatementInfo[] GetSortedOpenDbStatementInfos()
        {
            bool openDbLabelCheck = true; // bestimmt, ob die Labels in m_Labels noch bearbeitet werden sollen
            bool openDbJumpCheck = true;  // bestimmt, ob die Jumps in m_Jumps noch bearbeitet werden sollen
            bool openDbUsercallCheck = true;  // bestimmt, ob die Jumps in m_UserCalls noch bearbeitet werden sollen
            bool openDbBlockExitCheck = true;  // bestimmt, ob die BlockExits in m_BlockExist noch bearbeitet werden sollen

            int actIndexLabel = 0;    // running index of LabelInfo in m_Labels
            int actIndexJump = 0;    // running index of JumpInfo in m_Jumps
            int actIndexUserCall = 0;    // running index of UserCallInfo in m_UserCall
            int actIndexBlockExit = 0;    // running index of BlockExitInfo in m_BlockExit

            int labelsCount = m_Labels.Count;   // Anzahl der Elemente in m_Labels.
            int jumpsCount = m_Jumps.Count;    // Anzahl der Elemente in m_Jumps.
            int userCallCount = m_UserCalls.Count; // Anzahl der Elemente in m_UserCalls.
            int blockExitCount = m_BlockExits.Count; // Anzahl der Elemente in m_BlockExits.

            uint actLabelLinenumber = uint.MaxValue; //aktuell kleinste Linenumber eines Statements vom Typ Uint.
            uint actJumpLinenumber = uint.MaxValue;//aktuell kleinste Linenumber eines Statements vom Typ Uint.
            uint actUsercallLinenumber = uint.MaxValue;//aktuell kleinste Linenumber eines Statements vom Typ Uint.
            uint actBlockexitLinenumber = uint.MaxValue;//aktuell kleinste Linenumber eines Statements vom Typ Uint.

            // Statement Infos in der sortierten Reihenfolge der Linenumber zusammenfassen.
            uint actRelevantCUResult;
            BlockMigrationInfo.StatementInfo[] sortedStatementInfos = null;
            int resultIndex = 0;
            // The array size is the sum of all four lists. Each pass of the loop stores exactly
            // one entry, so the array is filled completely before the MaxValue break.
            int numberOfStatements = labelsCount + jumpsCount + userCallCount + blockExitCount;

            if (numberOfStatements > 0)
            {
                sortedStatementInfos = new BlockMigrationInfo.StatementInfo[numberOfStatements];
          
                while (openDbUsercallCheck || openDbLabelCheck || openDbJumpCheck || openDbBlockExitCheck)
                {
                    actRelevantCUResult = GetNextRelevantOpenDbLinenumber(actIndexLabel, labelsCount, ref actLabelLinenumber,
                                                                            actIndexJump, jumpsCount, ref actJumpLinenumber,
                                                                            actIndexUserCall, userCallCount, ref actUsercallLinenumber,
                                                                            actIndexBlockExit, blockExitCount, ref actBlockexitLinenumber,
                                                                            ref openDbLabelCheck, ref openDbJumpCheck, ref openDbUsercallCheck,
                                                                            ref openDbBlockExitCheck);

                    if (actRelevantCUResult == uint.MaxValue)
                    {
                        break;
                    }
                    else if (actLabelLinenumber == actRelevantCUResult)
                    {
                        //******Speichere Information zum Labels.
                        sortedStatementInfos[resultIndex] = m_Labels[actIndexLabel];
                        actIndexLabel++;
                        resultIndex++;
                    }
                    else if (actJumpLinenumber == actRelevantCUResult)
                    {
                        sortedStatementInfos[resultIndex] = m_Jumps[actIndexJump];
                        actIndexJump++;
                        resultIndex++;
                    }
                    else if (actBlockexitLinenumber == actRelevantCUResult)
                    {
                        //******Speicher Information zum Blockexit.
                        sortedStatementInfos[resultIndex] = m_BlockExits[actIndexBlockExit];
                        actIndexBlockExit++;
                        resultIndex++;
                    }
                    else
                    {
                        //******Speichere Information zum Usercall.
                        sortedStatementInfos[resultIndex] = m_UserCalls[actIndexUserCall];
                        actIndexUserCall++;
                        resultIndex++;
                    }
                }
            }
            else
            {
                sortedStatementInfos = new BlockMigrationInfo.StatementInfo[0];
            }
            return sortedStatementInfos;
        }
        #endregion

        #region Method: GetSortedOpenDiStatementInfos

        /// <summary>
        /// Sortiert die konkreten Anweisungsinformationen f√ºr OpenDB-Analyseanweisungen in einer 
        /// Einheitlichen Liste.
        /// </summary>
        /// <returns></returns>
        internal BlockMigrationInfo.StatementInfo[] GetSortedOpenDiStatementInfos()
        {
            bool openDiLabelCheck = true; // bestimmt, ob die Labels in m_Labels noch bearbeitet werden sollen
            bool openDiJumpCheck = true;  // bestimmt, ob die Jumps in m_Jumps noch bearbeitet werden sollen
            bool openDiBlockExitCheck = true;  // bestimmt, ob die BlockExits in m_BlockExist noch bearbeitet werden sollen

            int actIndexLabel = 0;    // running index of LabelInfo in m_Labels
            int actIndexJump = 0;    // running index of JumpInfo in m_Jumps
            int actIndexBlockExit = 0;    // running index of BlockExitInfo in m_BlockExit

            int labelsCount = m_Labels.Count;   // Anzahl der Elemente in m_Labels.
            int jumpsCount = m_Jumps.Count;    // Anzahl der Elemente in m_Jumps.
            int blockExitCount = m_BlockExits.Count; // Anzahl der Elemente in m_BlockExits.

            uint actLabelLinenumber = uint.MaxValue; //aktuell kleinste Linenumber eines Statements vom Typ Uint.
            uint actJumpLinenumber = uint.MaxValue;//aktuell kleinste Linenumber eines Statements vom Typ Uint.
            uint actBlockexitLinenumber = uint.MaxValue;//aktuell kleinste Linenumber eines Statements vom Typ Uint.

            // Statement Infos in der sortierten Reihenfolge der Linenumber zusammenfassen.
            uint actRelevantCUResult;
            BlockMigrationInfo.StatementInfo[] sortedStatementInfos = null;
            int resultIndex = 0;
            int numberOfStatements = labelsCount + jumpsCount + blockExitCount;

            if (numberOfStatements > 0)
            {
                sortedStatementInfos = new BlockMigrationInfo.StatementInfo[numberOfStatements];
                while (openDiLabelCheck || openDiJumpCheck || openDiBlockExitCheck)
                {
                    // There are no user calls here, so equal line numbers order label, then jump,
                    // then block exit. Every non-MaxValue result matches one of the three
                    // branches.
                    actRelevantCUResult = GetNextRelevantOpenDiLinenumber(actIndexLabel, labelsCount, ref actLabelLinenumber,
                                                                             actIndexJump, jumpsCount, ref actJumpLinenumber,
                                                                             actIndexBlockExit, blockExitCount, ref actBlockexitLinenumber,
                                                                             ref openDiLabelCheck, ref openDiJumpCheck, ref openDiBlockExitCheck);
                    if (actRelevantCUResult == uint.MaxValue)
                    {
                        break;
                    }
                    else if (actLabelLinenumber == actRelevantCUResult)
                    {
                        //******Speichere Information zum Labels.
                        sortedStatementInfos[resultIndex] = m_Labels[actIndexLabel];
                        actIndexLabel++;
                        resultIndex++;
                    }
                    else if (actJumpLinenumber == actRelevantCUResult)
                    {
                        sortedStatementInfos[resultIndex] = m_Jumps[actIndexJump];
                        actIndexJump++;
                        resultIndex++;
                    }
                    else if (actBlockexitLinenumber == actRelevantCUResult)
                    {
                        //******Speicher Information zum Blockexit.
                        sortedStatementInfos[resultIndex] = m_BlockExits[actIndexBlockExit];
                        actIndexBlockExit++;
                        resultIndex++;
                    }
                }
            }
            else
            {
                sortedStatementInfos = new BlockMigrationInfo.StatementInfo[0];
            }
            return sortedStatementInfos;
        }
        #endregion

        #region Method: GetNextOpenDbLinenumber

        /// <summary>
        /// Ermittelt die n√§chste relevante Linenummer f√ºr Lese- bzw. Schreibzugriffe.
        /// </summary>
        /// <param name="openDbIndex">Der aktuelle Z√§hler in der Liste.</param>
        /// <param name="openDbCount">Die Anzahl der Elemente der Liste.</param>
        /// <param name="actOpenDbLinenumber">Die letzte Linenumber in der Liste.</param>
        /// <param name="checkOpenDbs">Gibt an ob noch Elemente in der Liste vorhanden sind oder normale Code abgearbeitet werden soll.</param>
        /// <param name="minLinenumber">Minimale Linenummer der relevanten Compileunits.</param>
        private void GetNextOpenDbLinenumber(ref int openDbIndex, int openDbCount, ref int actOpenDbLinenumber, ref bool checkOpenDbs, int minLinenumber)
        {
            bool found = false;
            // Entries below minLinenumber are skipped for good, because they lie before the
            // current analysis block. An exhausted list sets the line to -1 and clears
            // checkOpenDbs.
            do
            {
                if (openDbIndex < openDbCount)
                {
                    actOpenDbLinenumber = m_OpenDbs[openDbIndex].Linenumber;
                    if (minLinenumber <= actOpenDbLinenumber)
                    {
                        found = true;
                    }
                    else
                    {
                        openDbIndex++;
                    }
                }
                else
                {
                    checkOpenDbs = false;
                    actOpenDbLinenumber = -1;
                    found = true;
                }
            } while (!found);
        }
        #endregion

        #region Method: GetNextOpenDiLinenumber
        /// <summary>
        /// Ermittelt die n√§chste relevante Linenummer f√ºr Lese- bzw. Schreibzugriffe.
        /// </summary>
        /// <param name="openDiIndex">Der aktuelle Z√§hler in der Liste.</param>
        /// <param name="openDiCount">Die Anzahl der Elemente der Liste.</param>
        /// <param name="actOpenDiLinenumber">Die letzte Linenumber in der Liste.</param>
        /// <param name="checkOpenDis">Gibt an ob noch Elemente in der Liste vorhanden sind oder normale Code abgearbeitet werden soll.</param>
        /// <param name="minLinenumber">Minimale Linenummer der relevanten Compileunits.</param>
        private void GetNextOpenDiLinenumber(ref int openDiIndex, int openDiCount, ref int actOpenDiLinenumber, ref bool checkOpenDis, int minLinenumber)
        {
            bool found = false;
            // This is the same forward skip as for open DBs, here on m_OpenDis.
            do
            {
                if (openDiIndex < openDiCount)
                {
                    actOpenDiLinenumber = m_OpenDis[openDiIndex].Linenumber;
                    if (minLinenumber <= actOpenDiLinenumber)
                    {
                        found = true;
                    }
                    else
                    {
                        openDiIndex++;
                    }
                }
                else
                {
                    checkOpenDis = false;
                    actOpenDiLinenumber = -1;
                    found = true;
                }
            } while (!found);
        }
        #endregion
    }
}
