/*
 * Warns when a function block accesses, as a fail-safe DB direct operand, an instance DB that
 * appears in that function block's own InstanceDataBlocks. Check stores the context and a fresh
 * result list, then returns nothing for any block that is not an FB. For a fail-safe DB direct
 * access, it reads the data block and treats it as an instance DB only if it is one.
 * IsAccessToLocalIdb gives false for a non-instance DB, a block that is not an IFFunctionBlock, or
 * a null list. A match adds one warning naming the variable and the data block.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Checks that global instance db is not access within function blocks which are connected to the global instance db.
    /// </summary>
    internal class CheckGlobalAccessToLocal : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            m_Context = context;
            m_Result = new List<IFeedbackEntry>();

            if (m_Context.CurrentFBlock.BlockType != BlockClass.BLOCK_TYPE_FB)
            {
                // global db access is only regarded within function blocks
                return m_Result;
            }

            IFNode currentNode = m_Context.CurrentNode;

            // All three conditions are needed: a plain or non-fail-safe identifier never reaches
            // the data block cast below.
            if (currentNode.HasIdent && currentNode.Ident.IsFailSafe && currentNode.Ident.IsAnyKindContaining(IdentKind.DBDirect))
            {
                // The direct cast throws InvalidCastException if DataBlockBase is not an
                // IFDataBlock; the following as yields null for data blocks that are not instance
                // DBs.
                IFDataBlock dataBlock = (IFDataBlock)currentNode.Ident.DataBlockBase;
                IFInstanceDataBlock instanceDataBlock = dataBlock as IFInstanceDataBlock;
                if (IsAccessToLocalIdb(m_Context.CurrentFBlock, instanceDataBlock))
                {
                    IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, Siemens.Automation.CommonServices.MessageClass.Warning,
                        FeedbackMessage.FailSafe_GlobalIdbAccess, m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(currentNode),
                        currentNode.Ident.VariableName, dataBlock.BlockName);
                    m_Result.Add(feedbackEntry);
                }
            }
            return m_Result;
        }

        private bool IsAccessToLocalIdb(IFBlock fbBlock, IFInstanceDataBlock dataBlock)
        {
            if (dataBlock != null)
            {
                IFFunctionBlock fb = fbBlock as IFFunctionBlock;
                if (fb != null)
                {
                    IEnumerable<IFInstanceDataBlock> localIdbs = fb.InstanceDataBlocks;
                    if (localIdbs != null)
                    {
                        // Membership uses the default equality comparer of IFInstanceDataBlock.
                        if (System.Linq.Enumerable.Contains(localIdbs, dataBlock))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Recreated by each Check call; the early return for non-FB blocks returns this empty
        /// list.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
    }
}
