using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    /// <summary>
    /// Internal implementation of the <see cref="ILibraryInfoElement"/>.
    /// </summary>
    internal class LibraryInfoElement : ILibraryInfoElement
    {
        private readonly InternalElementNode m_InternalElementNode;
        private readonly IDictionary<string, InternalElementPart> m_PartSpecificaHt;
        private readonly ILibraryContentService m_LibraryContentService;

        /// <summary>
        /// Creates a new instance of <see cref="LibraryInfoElement"/>.
        /// </summary>
        /// <param name="internalElementNode">The <see cref="InternalElementNode"/>.</param>
        /// <param name="partSpecificaHt">The part specifica hash table.</param>
        /// <param name="libraryContentService">The <see cref="ILibraryContentService"/>.</param>
        public LibraryInfoElement(InternalElementNode internalElementNode, IDictionary<string, InternalElementPart> partSpecificaHt, ILibraryContentService libraryContentService)
        {
            m_InternalElementNode = internalElementNode;
            m_PartSpecificaHt = partSpecificaHt;
            m_LibraryContentService = libraryContentService;
        }

        /// <inheritdoc />
        public MultiLanguageString GetDBDefaultName(string s7CodeBlockName)
        {
            // first lets check our own parts ht
            if (m_PartSpecificaHt != null && m_PartSpecificaHt.ContainsKey(s7CodeBlockName))
            { 
                // The localized lookup is only tried when the resource assembly, resource name and
                // resource ID are all present.
                if (!string.IsNullOrEmpty(m_InternalElementNode.StringResourceAssembly)
                && !string.IsNullOrEmpty(m_InternalElementNode.StringResourceName)
                && !string.IsNullOrEmpty(m_PartSpecificaHt[s7CodeBlockName].DBDefaultNameResID))
                {
                    var temp = new MultiLanguageString(m_PartSpecificaHt[s7CodeBlockName].DBDefaultNameResID,
                                                        m_InternalElementNode.StringResourceAssembly,
                                                        m_InternalElementNode.StringResourceName);

                    // ToString is called before IsValid is read; if the resource cannot be
                    // resolved, the code falls through to the raw ID below.
                    var result = temp.ToString();
                    if (temp.IsValid) return (MultiLanguageString)result;
                }

                // The raw resource ID is returned as the name; an empty or null ID yields null. A
                // matching part always ends the search here, even without a name, so derived
                // libraries are not consulted.
                return string.IsNullOrEmpty(m_PartSpecificaHt[s7CodeBlockName].DBDefaultNameResID) ? null : (MultiLanguageString)m_PartSpecificaHt[s7CodeBlockName].DBDefaultNameResID;
            }
            
            // OK, and now check our derived from library(s)
            // be aware to get the right library version, the original one! The version we store internally may be different.
            if (m_InternalElementNode.DerivedFromVersionTypeGuidHt != null)
            {
                // Base libraries are searched in dictionary key order and the first non-null name
                // wins; the order of a dictionary's keys is not guaranteed.
                foreach (var g in m_InternalElementNode.DerivedFromVersionTypeGuidHt.Keys)
                {
                    // The lookup goes through the service by guid rather than using the stored
                    // version. A null result from the service would throw on the next line.
                    var lie = m_LibraryContentService.GetLibraryInfoElement(g);

                    // Recursion follows the whole derivation chain; a cycle in DerivedFrom entries
                    // would never terminate.
                    var defName = lie.GetDBDefaultName(s7CodeBlockName);
                    if (defName != null) return defName;
                }
            }

            return null;
        }        
    }
}
