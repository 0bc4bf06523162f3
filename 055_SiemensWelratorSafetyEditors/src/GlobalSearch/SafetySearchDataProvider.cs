using System;
using System.Collections.Generic;
using Siemens.Automation.SearchReplace.BL;
using Siemens.Welrator.Safety.Editors.GlobalSearch.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch
{
    /// <summary>
    /// This class is responsible to retrieve documents and fields.
    /// </summary>
    internal class SafetySearchDataProvider : ISafetySearchDataProvider
    {
        /// <summary>
        /// The types, which are searchable.
        /// </summary>
        private List<BrowsableTypeDescription> m_SearchableTypes;
        private readonly IGlobalSearchFactory m_GlobalSearchFactory;

        /// <summary>
        /// Constructor.
        /// </summary>
        internal SafetySearchDataProvider(IGlobalSearchFactory globalSearchFactory)
        {
            if (globalSearchFactory == null)
            {
                throw new ArgumentNullException(nameof (globalSearchFactory));
            }

            m_GlobalSearchFactory = globalSearchFactory;
        }

        /// <summary>
        /// Returns the searchable types.
        /// </summary>
        public IEnumerable<BrowsableTypeDescription> GetBrowsableTypeDescriptions()
        {
            // The list is built on first use and cached; later calls return the same instance.
            var browsableTypeDescriptions = m_SearchableTypes;
            if (browsableTypeDescriptions == null)
            {
                var newList = new List<BrowsableTypeDescription>
                {
                    new BrowsableTypeDescription(FailsafeInfo.FullName, true),
                    new BrowsableTypeDescription(RuntimegroupInfo.FullName, true)
                };
                browsableTypeDescriptions = newList;
                m_SearchableTypes = newList;
            }

            return browsableTypeDescriptions;
        }

        /// <summary>
        /// Returns all updatable documents.
        /// </summary>
        /// <param name="fObjects">The safety objects.</param>
        /// <returns>The documents.</returns>
        public IEnumerable<IDocument> GetUpdatableDocuments(IEnumerable<IFObject> fObjects)
        {
            // Documents are built lazily as the caller enumerates; each FObject yields exactly one
            // document.
            foreach (IFObject fObject in fObjects)
            {
                yield return m_GlobalSearchFactory.CreateFailsafeDocument(fObject).Build();
            }
        }
        
        /// <summary>
        /// Returns the desired field for an inner object.
        /// This is for example the case for the runtimegroup. The runtimegroup object browsable
        /// for the editor is the failsafe configuration object but in search results we want to display the
        /// runtimegroup objects for example
        /// </summary>
        /// <param name="fObject">The FObject.</param>
        /// <param name="fieldNameInDocument">The name of the field inside the document</param>
        /// <returns>The desired field.</returns>
        public IField GetField(IFObject fObject, string fieldNameInDocument)
        {
            // Null or invalid objects produce no field, so TryGetField reports false.
            if (fObject == null || !fObject.IsValid)
            {
                return null;
            }
            
            // Runtime groups show their own name; every other object shows the Safety
            // Administration entry.
            if (fObject is IFRuntimegroup fRuntimegroup)
            {
                return m_GlobalSearchFactory.CreateRuntimegroupField(fObject.Name, fieldNameInDocument);
            }

            return m_GlobalSearchFactory.CreateSafetyAdministrationEditorField(fieldNameInDocument);
        }
    }
}
