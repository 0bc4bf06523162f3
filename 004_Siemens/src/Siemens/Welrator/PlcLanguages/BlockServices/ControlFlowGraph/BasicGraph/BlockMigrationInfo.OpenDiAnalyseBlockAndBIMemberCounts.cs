using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal partial class BlockMigrationInfo
    {
        internal partial class OpenDiAnalyseBlock
        {
            /// <summary>
            /// Sets the fixed DI output of this analysis block.
            /// </summary>
            /// <param name="DiInfo">DI information which is used as output.</param>
            public void SetOpenDIInfoOutput(OpenDIInfo DiInfo)
            {
                if (DiInfo == null)
                {
                    throw new ArgumentNullException("DiInfo");
                }

                m_OpenDIInfoOutput = DiInfo;
                // Once marked fixed, PropagateSuccessors passes only this output on and ignores
                // the collected inputs.
                m_DiOutputIsFix = true;
            }

            /// <summary>
            /// Marks this block and all of its successors as reachable.
            /// </summary>
            public void MarkSuccessor()
            {
                // Checking before recursing stops the walk on cycles; each block is set reachable
                // before its successors are visited, so a loop back to it ends here.
                if (!IsReachable)
                {
                    m_IsReachable = true;
                    for (int i = 0; i < m_BlockSuccessor.Count; i++)
                    {
                        m_BlockSuccessor[i].MarkSuccessor();
                    }
                }
            }

            /// <summary>
            /// Passes the DI information of this block on to all successors.
            /// </summary>
            /// <returns>True if at least one successor was updated.</returns>
            public bool PropagateSuccessors()
            {
                bool updated = false;
                IBlock calledBlock;

                for (int i = 0; i < m_BlockSuccessor.Count; i++)
                {
                    // A fixed output replaces whatever inputs arrived; otherwise every input is
                    // forwarded unchanged, so a block with no inputs and no fixed output updates
                    // nothing.
                    if (DiOutputIsFix)
                    {
                        // For a call block the DI info is tagged with the called block, unless it
                        // already belongs to that block, so the path through the call is kept with
                        // it.
                        if (m_Type == OpenDbBlockType.Call)
                        {
                            calledBlock = ((UsercallInfo)m_StatementInfo).CalledBlock;
                            if (OpenDIInfoOutput.Block != calledBlock)
                            {
                                // This runs once per successor, so the same called block is added
                                // to the same info object as often as there are successors.
                                OpenDIInfoOutput.AddPropagateOverBlock(calledBlock);
                            }
                        }

                        if (m_BlockSuccessor[i].SetDiInput(OpenDIInfoOutput))
                        {
                            updated = true;
                        }
                    }
                    else
                    {
                        foreach (OpenDIInfo inputInfo in m_OpenDIInfoInputs)
                        {
                            if (m_Type == OpenDbBlockType.Call)
                            {
                                calledBlock = ((UsercallInfo)m_StatementInfo).CalledBlock;
                                if (inputInfo.Block != calledBlock)
                                {
                                    inputInfo.AddPropagateOverBlock(calledBlock);
                                }
                            }

                            if (m_BlockSuccessor[i].SetDiInput(inputInfo))
                            {
                                updated = true;
                            }
                        }
                    }
                }

                // True as long as any successor accepted new info, so callers can repeat
                // propagation until nothing changes.
                return updated;
            }

            // Repeats the OpenDbBlockType enum built from BlockMigrationInfo.AccessInfosAndAnalyseBlocks.cs (same members, same order).
#if OPENDBBLOCKTYPE_OF_BLOCKMIGRATIONINFO_8
            public enum OpenDbBlockType
            {
                Normal,
                Label,
                Call
            }
#endif
        }

        /// <summary>
        /// Parameter counts of a block interface, grouped by direction.
        /// </summary>
        internal struct BIMemberCounts
        {
            public readonly int InputMembers;
            public readonly int OutputMembers;
            public readonly int InOutMembers;
            public readonly int ReturnMembers;

            public BIMemberCounts(int im, int om, int iom, int rm)
            {
                InputMembers = im;
                OutputMembers = om;
                InOutMembers = iom;
                ReturnMembers = rm;
            }
        }
    }
}
