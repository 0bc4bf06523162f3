/*
 * Validates the ARRAY argument of library calls to F_RD_ARRAY_I and F_RD_ARRAY_DI. Check stores
 * the context and a fresh result list, then accepts only call nodes that are library calls to a
 * code block whose name is a key of m_SupportedTypeMap and that have more than one input. The
 * second input is taken as the array argument. It is rejected unless it is an array, is fail-safe
 * and has the element type mapped to the block name. At most one error is produced per call, and
 * it points at the argument node rather than the call.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Validates the usage of the F_RD_ARRAY_I and F_RD_ARRAY_DI blocks.
    /// </summary>
    internal class CheckFReadFromArray : ISemanticRule
    {
        /// <summary>
        /// Checks if the node is a call to the F_RD_ARRAY_I or F_RD_ARRAY_DI block. If so, validates the array param.
        /// </summary>
        /// <param name="context">Additional information about the context of the current network.</param>
        /// <returns>List of detected feedback items</returns>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Throws ArgumentException instead of letting the property accesses below fail.
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;
            // The Count() > 1 test guarantees that Skip(1).First() below finds an element rather
            // than throwing.
            if (m_Context.CurrentNode.IsCall && IsReadFromArrayCall && m_Context.CurrentNode.Connections.Inputs.Count() > 1)
            {
                // Only the second input is examined; the first input and any further inputs are
                // not checked.
                var arrayInputNode = m_Context.CurrentNode.Connections.Inputs.Skip(1).First();
                CheckArrayParam(arrayInputNode);
            }
            return m_Result;
        }

        private void CheckArrayParam(IFNode node)
        {
            IFeedbackEntry entry = GetEntryForArrayParam(node);
            if (entry != null)
            {
                m_Result.Add(entry);
            }
        }

        private IFeedbackEntry GetEntryForArrayParam(IFNode node)
        {
            // The conditions short-circuit, so Member.TypeData is read only for a fail-safe array.
            // Example: F_RD_ARRAY_DI given a fail-safe array of INT fails the third test (INT is
            // not DINT) and gets an error.
            if (node.Ident.OperandType != TypeClass.TYPECLASSARRAY ||
                !node.Ident.IsFailSafe ||
                node.Ident.Member.TypeData.OperandType != SupportedType)
            {
                return CreateFeedbackEntry(node, Interface.FeedbackMessage.BLOCK_NAME__UnexpectedTypeOne);
            }
            return null;
        }

        private bool IsReadFromArrayCall
        {
            get
            {
                // IsLibraryCall is tested first, so GetBlockName and its cast to IFLibraryCallNode
                // are reached only for library calls.
                return m_Context.CurrentNode.IsLibraryCall && m_SupportedTypeMap.ContainsKey(GetBlockName());
            }
        }

        private TypeClass SupportedType
        {
            get
            {
                string blockName = GetBlockName();
                if (m_SupportedTypeMap.ContainsKey(blockName))
                {
                    return m_SupportedTypeMap[blockName];
                }
                // Fallback for unmapped names; inside Check it is not reached, because
                // IsReadFromArrayCall has already required the name to be a key.
                return TypeClass.TYPECLASSUERVALUE;
            }
        }

        private string GetBlockName()
        {
            // Returns an empty string when the called library block is not an IFCodeBlock; the
            // empty string is not a key, so such calls are not checked.
            IFCodeBlock calledBlock = (m_Context.CurrentNode as IFLibraryCallNode).CalledLibBlock as IFCodeBlock;
            if (calledBlock == null)
            {
                return string.Empty;
            }
            return calledBlock.BlockName;
        }

        private Siemens.Welrator.Safety.Interface.Feedback.IFeedbackEntry CreateFeedbackEntry(Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode node, FeedbackMessage message)
        {
            // Always reported as Error; the editor definition is built from the argument node
            // passed in, not from the current call node.
            return Siemens.Welrator.Safety.Interface.Feedback.FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, Siemens.Automation.CommonServices.MessageClass.Error, message,
                                                                                m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node), ParamNameDb);
        }

        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
        /// <summary>
        /// Parameter name inserted as the message argument of every error this rule creates.
        /// </summary>
        private const string ParamNameDb = "ARRAY";
        /// <summary>
        /// Maps block name to the element type its ARRAY argument must have; the keys also decide
        /// which calls the rule examines at all.
        /// </summary>
        private readonly Dictionary<string, TypeClass> m_SupportedTypeMap = new Dictionary<string, TypeClass>()
        {
            { "F_RD_ARRAY_I", TypeClass.TYPECLASSINT },
            { "F_RD_ARRAY_DI", TypeClass.TYPECLASSDINT }
        };
    }
}
