/*
 * Walks every instruction block of the coded tree and attaches structured functional elements
 * under one parent container. The parser decides block by block whether it can supply calculation
 * infos. For each block it accepts, a new per-block builder adds an element under m_Parent from
 * those infos. Blocks the parser rejects are skipped silently, so a tree with no accepted blocks
 * leaves the parent unchanged. One parser instance serves all blocks within one call.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// This class builds the code structure signature tree
    /// </summary>
    internal class ScsSystemSignatureActualDetermination : IScsSystemSignatureActualDetermination
    {
        /// <summary>
        /// The container that receives the elements of every accepted block.
        /// </summary>
        private readonly IContainerFunctionalElement m_Parent;
        private readonly ICodedTree m_CodedTree;
        private readonly ISystemCodeStructureParserFactory m_ParserFactory;
        private readonly ISystemCodeStructureBuilderFactory m_CodeStructureBuilderFactory;

        /// <summary>
        /// Create a signature creator.
        /// </summary>
        public ScsSystemSignatureActualDetermination(IContainerFunctionalElement parent, ICodedTree mCodedTree, ISystemCodeStructureParserFactory mParserFactory, ISystemCodeStructureBuilderFactory codeStructureBuilderFactory)
        {
            // Each argument is null-checked with a throw expression, and the exception carries the
            // parameter name as written.
            m_Parent = parent ?? throw new ArgumentNullException("parent");
            m_CodedTree = mCodedTree ?? throw new ArgumentNullException("mCodedTree");
            m_ParserFactory = mParserFactory ?? throw new ArgumentNullException("mParserFactory");
            m_CodeStructureBuilderFactory = codeStructureBuilderFactory ?? throw new ArgumentNullException("codeStructureBuilderFactory");
        }

        /// <summary>
        /// Extract the calculation information from the plc code and 
        /// build up the tree of function elements within the code level.
        /// </summary>
        public void AddFunctionalElementsForCodeTree()
        {
            // A fresh parser is created on each call and reused for every block within that call.
            ISystemCodeBlockStructureParser csParser = m_ParserFactory.CreateCodeBlockStructureParser();

            foreach (IInstructionBlock block in m_CodedTree)
            {
                IEnumerable<ISystemCodeOperationCalculationInfo> infos;
                // infos is used only when the parser returns true; otherwise the block gets no
                // builder.
                if (csParser.TryGetFunctionalElementInfos(block, out infos))
                {
                    // A new builder is created for each accepted block; elements are added in the
                    // order the coded tree enumerates its blocks.
                    m_CodeStructureBuilderFactory.CreateSystemCodeSturctureBlockBuilder(block)
                        .AddStrucuredFunctionaBlocklElement(m_Parent, infos);
                }
            }
        }
    }
}
