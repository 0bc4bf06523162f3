/*
 * Turns one STL statement into at most one plus DB register definition. An AUFDB operation on any
 * range gives the Defined state. Otherwise, a first operand that is a fully qualified global
 * access gives the Undefined state. Anything else yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    internal class StlPlusDBRegisterDefintionsProvider : IDefinitionProvider<PlusDBRegisterDefinition>
    {
        /// <inheritdoc />
        public IEnumerable<PlusDBRegisterDefinition> GetDefinitions(IAnalyzerStatement statement)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            var stlStatement = statement.GetLanguageSpecificRepresentation<IAwlStatement>();

            PlusDBRegisterDefinition definition = null;

            // The operation is checked before the operand, so an AUFDB whose first operand is a
            // global access is still Defined, not Undefined.
            if (stlStatement.Operation == AwlOperator.Aufdb)
            {
                definition = new PlusDBRegisterDefinition(statement)
                {
                    DefinitionState = PlusDBRegisterDefinition.DefinitionStates.Defined,
                };
            }
            // Check access for ETH_STRING_READ_BIN-like functions as they write a value without reading
            else if (stlStatement.Operands[0] != null)
            {
                // A first operand that is not a global access leaves the definition null.
                IGlobalAccess access = stlStatement.Operands[0].Operand as IGlobalAccess;

                if (access != null)
                {
                    definition = new PlusDBRegisterDefinition(statement)
                    {
                        DefinitionState = PlusDBRegisterDefinition.DefinitionStates.Undefined,
                    };
                }
            }

            // At most one definition is returned: a single element here, otherwise an empty
            // sequence.
            if (definition != null)
            {
                return Enumerable.Repeat(definition, 1);
            }

            return Enumerable.Empty<PlusDBRegisterDefinition>();
        }

        /// <inheritdoc />
        public SectionLanguage Language { get { return SectionLanguage.Stl; } }
    }
}
