/*
 * Reports array accesses in which a non-constant identifier is used as an index, for nodes whose
 * identifier is not fail-safe and has a cross-reference location. Check stores the context and a
 * fresh result list in fields, which the helpers then read. It then chains three steps: it takes
 * the node's access objects, keeps the index reference ids of the array-typed ones, and resolves
 * each id through the current block, dropping constants. Each surviving index identifier yields
 * one feedback entry. It is a warning for a read access and an error for any other access kind.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Checks that an identifier is not accessed indexed with a variable
    /// </summary>
    internal class CheckFIndexedArrayAccess : ISemanticRule
    {
        /// <summary>
        /// Recreated by every Check call, so entries found for one node never leak into the result
        /// for the next.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Set by Check before any helper runs; CreateFailsafeArrayIndexError reads Section,
        /// CurrentFBlock and CurrentNode from it.
        /// </summary>
        private ISemanticContext m_Context;

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            m_Context = context;
            m_Result = new List<IFeedbackEntry>();

            IFNode currentNode = m_Context.CurrentNode;
            IFBlock currentBlock = m_Context.CurrentFBlock;

            // HasXRefLocation is required because the access kind passed at the innermost loop
            // comes from XRefLocation.
            if (currentNode.HasIdent && !currentNode.Ident.IsFailSafe && currentNode.HasXRefLocation)
            {
                foreach (var indexIdentOfAccesss in GetIndexedIdentAccesses(GetAccessObjects(currentNode)))
                {
                    // Nested loops give one entry per variable index: an access whose index id
                    // array resolves to two non-constant identifiers produces two entries.
                    foreach (var indexAccessWithVariable in GetIndexAccessesWithVariable(indexIdentOfAccesss, currentBlock))
                    {
                        CreateFailsafeArrayIndexError(indexAccessWithVariable, currentNode.XRefLocation.AccessKind);
                    }
                }
            }
            return m_Result;
        }

        private IEnumerable<IIdentWrapper> GetIndexAccessesWithVariable(int[] arrayOfIndexRefIds, IFBlock currentBlock)
        {
            // Example: ids {5, 7} where 5 resolves to a constant and 7 to a variable yields only
            // the identifier for 7.
            return from t in arrayOfIndexRefIds select currentBlock.GetIdent(t) into identOfIndex where !identOfIndex.IsAnyKindContaining(IdentKind.Constant) select identOfIndex;
        }

        private IEnumerable<IAccessObjectWrapper> GetAccessObjects(IFNode node)
        {
            // Only DBDirect or LocalArea identifiers are cast to IAccessObjectsInfo; any other
            // kind gives an empty sequence and therefore no entries.
            if (node.Ident.IsAnyKindContaining(IdentKind.DBDirect, IdentKind.LocalArea))
            {
                return ((IAccessObjectsInfo)node.Ident).AccessObjects;
            }
            return Enumerable.Empty<IAccessObjectWrapper>();
        }

        private IEnumerable<int[]> GetIndexedIdentAccesses(IEnumerable<IAccessObjectWrapper> accessObjects)
        {
            return from t in accessObjects where t.Type.TypeClass == TypeClass.TYPECLASSARRAY select t.RefIdIndices;
        }

        private void CreateFailsafeArrayIndexError(IIdentWrapper indexIdent, CrossRefAccessKind accessKind)
        {
            // The access kind selects both class and message: Read gives Warning with the
            // read-access text, anything else gives Error with the read/write text; the index
            // variable's name is the message argument.
            IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, accessKind == CrossRefAccessKind.Read ? MessageClass.Warning : MessageClass.Error, accessKind == CrossRefAccessKind.Read ? FeedbackMessage.FailSafe__identAsArrayIndex_ReadAccessWarning : FeedbackMessage.FailSafe__identAsArrayIndex_ReadWriteAccessError, m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode), indexIdent.VariableName);
            m_Result.Add(feedbackEntry);
        }
    }
}
