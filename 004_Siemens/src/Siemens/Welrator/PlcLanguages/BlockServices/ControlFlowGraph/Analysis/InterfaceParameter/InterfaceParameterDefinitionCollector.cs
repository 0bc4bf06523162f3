/*
 * Collects interface-parameter definitions over the given statements through the given providers.
 * It also builds initial definitions, one per output and return parameter, with no statement
 * attached, so IsStatementOfDefinition never matches them. The initial list is built during
 * construction and exposed afterwards.
 */
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.InterfaceParameter
{
    internal class InterfaceParameterDefinitionCollector : DefinitionCollector<InterfaceParameterDefinition>
    {
        public InterfaceParameterDefinitionCollector(IEnumerable<IAnalyzerStatement> statements,
            IEnumerable<IMember> outputInterfaceParameters,
            IEnumerable<IMember> returnInterfaceParameters,
            params IDefinitionProvider<InterfaceParameterDefinition>[] definitionProviders)
            : base(statements, definitionProviders)
        {
            // Runs after the base constructor has received the statements and providers, so
            // InitialDefinitions is ready as soon as the object exists.
            CollectInitialDefinitions(outputInterfaceParameters, returnInterfaceParameters);
        }

        public ICollection<InterfaceParameterDefinition> InitialDefinitions => m_InitialDefinitions;

        private void CollectInitialDefinitions(IEnumerable<IMember> outputInterfaceParameters, IEnumerable<IMember> returnInterfaceParameters)
        {
            // Outputs are added first, then return parameters, each with a null statement and its
            // own section. Empty inputs give an empty list.
            m_InitialDefinitions = new List<InterfaceParameterDefinition>();
            foreach (var output in outputInterfaceParameters)
            {
                m_InitialDefinitions.Add(new InterfaceParameterDefinition(null, output, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output));
            }
            foreach (var returnParameter in returnInterfaceParameters)
            {
                m_InitialDefinitions.Add(new InterfaceParameterDefinition(null, returnParameter, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return));
            }
        }
        private IList<InterfaceParameterDefinition> m_InitialDefinitions;

    }
}
