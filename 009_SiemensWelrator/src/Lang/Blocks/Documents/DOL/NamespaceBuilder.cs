/*
 * Provides a PLC-language object's namespace for document text. The constructor reads the
 * namespace and entity name from the object's INamespaceEntity service and loads a
 * restricted-symbols provider through the working context's DLC manager. Callers wrap the object's
 * body between WriteStart and WriteEnd, and both write nothing when the namespace is null or
 * empty. Namespace parts that are restricted symbols are quoted with QuoteBlockName before being
 * written.
 */
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Namespace facts for document creation
    /// </summary>
    internal class NamespaceBuilder
    {
        private readonly INamespaceEntity m_NamespaceEntity;
        private readonly IRestrictedSymbolsDataProvider m_RestrictedSymbolsDataProvider;

        internal bool IsNamespaceEmpty { get; }

        internal string Name { get; }

        internal string EntityName { get; }

        internal NamespaceBuilder(IIECPLObject iecplObject)
        {
            m_NamespaceEntity = iecplObject.GetService<INamespaceEntity>();
            // The provider is loaded by DLC name and cast with as, so it is null if the loaded
            // object is not an IRestrictedSymbolsDataProvider. FormatNamespaceText relies on it
            // whenever the namespace is non-empty.
            m_RestrictedSymbolsDataProvider = ((IBusinessLogicObject)iecplObject).CoreObject.GetWorkingContext().DlcManager.Load("Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc") as IRestrictedSymbolsDataProvider;
            // IsNamespaceEmpty and Name are snapshots taken at construction, while WriteStart
            // formats the entity's current Namespace.
            IsNamespaceEmpty = string.IsNullOrEmpty(m_NamespaceEntity.Namespace);
            Name = m_NamespaceEntity.Namespace;
            EntityName = m_NamespaceEntity.EntityName;
        }

        internal void WriteStart(StringBuilder textBuilder)
        {
            if (!IsNamespaceEmpty)
            {
                var namespaceText = FormatNamespaceText(m_NamespaceEntity.Namespace);
                textBuilder.AppendLine("NAMESPACE " + namespaceText);
            }
        }

        internal void WriteEnd(StringBuilder textBuilder)
        {
            if (!IsNamespaceEmpty)
            {
                textBuilder.AppendLine("END_NAMESPACE");
            }
        }

        private string FormatNamespaceText(string namespaceText)
        {
            var namespaceParts = NamespaceUtilities.SplitNamespaceToParts(namespaceText);

            // A dotted namespace is checked part by part. Example: with parts A and B where only B
            // is restricted, only B passes through QuoteBlockName before the parts are rejoined
            // with dots.
            if (namespaceParts.Length > 1)
            {
                var quotedNamespaceTexts = new List<string>();
                foreach (var text in namespaceParts)
                {
                    if (m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(text, RestrictedSymbolsGlobalScope.Instance))
                    {
                        quotedNamespaceTexts.Add(TypeDataUtilities.QuoteBlockName(text));
                    }
                    else
                    {
                        quotedNamespaceTexts.Add(text);
                    }
                }
                namespaceText = string.Join(".", quotedNamespaceTexts);
            }
            else if (m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(namespaceText, RestrictedSymbolsGlobalScope.Instance))
            {
                namespaceText = TypeDataUtilities.QuoteBlockName(namespaceText);
            }
            return namespaceText;
        }
    }
}
