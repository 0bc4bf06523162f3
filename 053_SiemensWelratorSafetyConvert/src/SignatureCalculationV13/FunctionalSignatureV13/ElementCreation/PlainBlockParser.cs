/*
 * Builds the functional elements of one code block by passing each plain node of its source, in
 * order, to the first registered handler that accepts it. Every node of a call shares one parser
 * context and one variable scope. As a result, variables that a handler registers for an earlier
 * node are visible when later nodes are handled. A node that no handler accepts, or whose chosen
 * handler returns false, stops parsing with an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.PSScope;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class PlainBlockParser : IBlockParser
    {
        /// <summary>
        /// Order matters: the first handler whose CanHandle returns true wins.
        /// </summary>
        private readonly IList<IParserHandler<IFNodeInfo, IFNode>> m_ParserHandler;

        public PlainBlockParser(IList<IParserHandler<IFNodeInfo, IFNode>> parserHandler)
        {
            if (parserHandler == null)
            {
                throw new ArgumentNullException("parserHandler");
            }

            m_ParserHandler = parserHandler;
        }

        public void ParseInstructions(ICodeBlockFunctionalElement blockFunctionalElement, IEnumerable<ISourceElement> sourceElements)
        {
            // A new scope is created for each call, so variables never carry over from one block
            // to the next.
            var mainScope = new VariablesScope<IFNode>();
            var context = new ParserContext<IFNode>(blockFunctionalElement, mainScope);

            // OfType silently skips source elements that are not IFNodeInfo, including null
            // entries.
            foreach (var fNodeInfo in sourceElements.OfType<IFNodeInfo>())
            {
                var handled = false;
                foreach (var parser in m_ParserHandler)
                {
                    if (parser.CanHandle(fNodeInfo))
                    {
                        handled = parser.Handle(fNodeInfo, context);
                        // Only the first matching handler is tried; if its Handle returns false,
                        // no later handler gets the node.
                        break;
                    }
                }

                // Covers both cases: no handler matched, or the matching handler returned false.
                // The message names the node's GateType.
                if (!handled)
                {
                    throw new FunctionalSignatureCalculationException(string.Format(
                        "There is no handler defined for the instruction '{0}' ",
                        fNodeInfo.GateType));
                }
            }
        }
    }
}
