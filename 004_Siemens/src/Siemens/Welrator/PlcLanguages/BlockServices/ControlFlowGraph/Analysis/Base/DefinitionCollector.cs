/*
 * Gathers the definitions produced by a sequence of statements, using for each statement the
 * provider whose language matches the statement's language. The collection is built on the first
 * read of Definitions and then cached, so the statements are enumerated once and later changes to
 * them are not seen. Statements whose language has no provider contribute nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    internal class DefinitionCollector<TDefinition>
    {
        private readonly IEnumerable<IAnalyzerStatement> m_Statements;
        private readonly IEnumerable<IDefinitionProvider<TDefinition>> m_DefinitionProviders;
        /// <summary>
        /// Null until the first read of Definitions; afterwards it holds the cached result.
        /// </summary>
        private ICollection<TDefinition> m_Definitions;

        public DefinitionCollector(IEnumerable<IAnalyzerStatement> statements, params IDefinitionProvider<TDefinition>[] definitionProviders)
        {
            if (statements == null)
            {
                throw new ArgumentNullException("statements");
            }

            if (definitionProviders == null)
            {
                throw new ArgumentNullException("definitionProviders");
            }

            m_Statements = statements;
            // A params call with no providers gives an empty array rather than null, and then
            // nothing is collected.
            m_DefinitionProviders = definitionProviders;
        }

        public IEnumerable<IAnalyzerStatement> Statements { get { return m_Statements; } }

        public virtual ICollection<TDefinition> Definitions
        {
            get
            {
                if (m_Definitions == null)
                {
                    CollectDefinitions();
                }

                return m_Definitions;
            }
        }

        private void CollectDefinitions()
        {
            m_Definitions = new PEArray<TDefinition>();

            // Kept across iterations so that a run of statements in the same language reuses one
            // provider instead of searching the list again.
            IDefinitionProvider<TDefinition> currentDefinitionProvider = null;
            foreach (IAnalyzerStatement analyzerStatement in Statements)
            {
                SectionLanguage sectionLanguage = analyzerStatement.Language;

                if (!CanReuseDefinitionProvider(currentDefinitionProvider, sectionLanguage))
                {
                    // If several providers share a language, the first in the list wins; no match
                    // leaves null, and the next statement searches again.
                    currentDefinitionProvider = m_DefinitionProviders.FirstOrDefault(provider => provider.Language == sectionLanguage);
                }

                if (currentDefinitionProvider != null)
                {
                    foreach (TDefinition definition in currentDefinitionProvider.GetDefinitions(analyzerStatement))
                    {
                        m_Definitions.Add(definition);
                    }
                }
            }
        }

        private bool CanReuseDefinitionProvider(IDefinitionProvider<TDefinition> provider,
                                                SectionLanguage language)
        {
            return provider != null && provider.Language == language;
        }
    }
}
