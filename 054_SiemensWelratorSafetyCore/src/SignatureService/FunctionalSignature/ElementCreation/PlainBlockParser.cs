/*
 * Turns the source elements of one code block into functional elements by sending each node to a
 * handler from an ordered list. Each call builds a fresh variable scope and parser context, and
 * all nodes of that block share them. Only elements that are IFNodeInfo are looked at; others are
 * skipped without error. The first handler that accepts a node handles it, and the block fails
 * with an exception on any node that no handler accepts or whose handler returns false.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Entities;
    using Entities.Components;
    using Interface.TreeBuilder.Nodes;
    using ICodeBlockFunctionalElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ICodeBlockFunctionalElement;
    using IFNodeInfo = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFNodeInfo;
    using ISourceElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ISourceElement;

    internal class PlainBlockParser : IBlockParser
    {
        /// <summary>
        /// Order matters, because the first handler whose CanHandle is true wins and the rest are
        /// never asked.
        /// </summary>
        private readonly IList<IParserHandler<IFNodeInfo, IFNode>> m_ParserHandler;

        public PlainBlockParser(IList<IParserHandler<IFNodeInfo, IFNode>> parserHandler)
        {
            if (parserHandler == null)
            {
                throw new ArgumentNullException(nameof(parserHandler));
            }

            m_ParserHandler = parserHandler;
        }

        public void ParseInstructions(ICodeBlockFunctionalElement blockFunctionalElement, IEnumerable<ISourceElement> sourceElements)
        {
            // A new scope per call keeps the variables of one block from leaking into the next
            // block.
            VariablesScope<IFNode> variablesScope = new VariablesScope<IFNode>();
            IParserContext<IFNode> parserContext = new ParserContext<IFNode>(blockFunctionalElement, variablesScope);

            // With an empty sequence nothing happens; with an empty handler list every node here
            // leads to the exception below.
            foreach (IFNodeInfo nodeInfo in sourceElements.OfType<IFNodeInfo>())
            {
                bool isNodeProcessed = false;
                foreach (var handler in m_ParserHandler)
                {
                    if (handler.CanHandle(nodeInfo))
                    {
                        isNodeProcessed = handler.Handle(nodeInfo, parserContext);
                        // Only one handler is tried per node, even if that handler's Handle
                        // returns false.
                        break;
                    }
                }

                // This covers both cases: no handler matched, or the matching handler reported the
                // node as not processed.
                if (!isNodeProcessed)
                {
                    throw new FunctionalSignatureCalculationException($"There is no handler defined for the instruction '{nodeInfo.GateType}' ");
                }
            }
        }
    }
}
