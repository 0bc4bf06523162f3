/*
 * Turns a code block's source elements into functional elements by passing each instruction to the
 * first registered handler that accepts it. Each call to ParseInstructions creates one
 * VariablesScope and one ParserContext, and every handler shares them for the whole block, so a
 * variable stored while handling one instruction can be looked up by a later one. The order of the
 * source elements therefore matters. An instruction fails the parse if no handler accepts it, or
 * if its handler returns false, unless its gate type is not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    [SuppressMessage("maintainability", "srd4037:Namespace is missing a summary comment", Justification = "Not required for internal classes.")]
    internal class CodedBlockParser : IBlockParser
    {
        /// <summary>
        /// Handlers are tried in list order and the first whose CanHandle is true wins, so a
        /// specific handler must come before a broader one that also accepts the same instruction.
        /// </summary>
        readonly IList<IParserHandler<IFInstructionInfo, string>> m_ParserHandler;

        public CodedBlockParser(IList<IParserHandler<IFInstructionInfo, string>> parserHandler)
        {
            if (parserHandler == null)
            {
                throw new System.ArgumentNullException("parserHandler");
            }
            m_ParserHandler = parserHandler;
        }

        public void ParseInstructions(ICodeBlockFunctionalElement blockFunctionalElement, IEnumerable<ISourceElement> sourceElements)
        {
            // A fresh scope per call keeps variable names from one block from being found while
            // parsing another.
            VariablesScope<string> variablesScope = new VariablesScope<string>();
            IParserContext<string> context = new ParserContext<string>(blockFunctionalElement, variablesScope);

            // Source elements that are not instructions are skipped.
            IEnumerable<IFInstructionInfo> instructions = sourceElements.OfType<IFInstructionInfo>();

            foreach (IFInstructionInfo instruction in instructions)
            {
                bool handled = false;

                foreach (IParserHandler<IFInstructionInfo, string> parserHandler in m_ParserHandler)
                {
                    if (parserHandler.CanHandle(instruction))
                    {
                        // The loop stops at the first accepting handler even if Handle returns
                        // false, so later handlers never get a second chance at that instruction.
                        handled = parserHandler.Handle(instruction, context);
                        break;
                    }
                }

                // A not gate that no handler processed passes silently, while any other
                // unprocessed instruction throws.
                if (!handled && IsFERepresented(instruction))
                {
                    throw new FunctionalSignatureCalculationException(string.Format("There is no handler defined for the instruction '{0}' ", instruction.GateType));
                }
            }
        }

        /// <summary>
        /// Only the not gate counts as having no functional element of its own.
        /// </summary>
        bool IsFERepresented(IFInstructionInfo instruction)
        {
            return instruction.GateType != PlcLanguages.BlockLogic.FLDiagram.GateType.not;
        }
    }
}
