/*
 * Resolves property adapters for a browsable object by property name and caches them, keyed first
 * by the core object and then by the name. GetPropertyAdapter returns null for anything that is
 * not an ICoreObject. Otherwise it checks the two-level cache and, on a miss, builds an adapter:
 * two names get dedicated adapter classes, while title, comment and author are mapped onto
 * attribute adapters the object already has, chosen by the object's type. Only non-null results
 * are stored, so a name that resolves to nothing is evaluated again on every call. The facade used
 * for unit services is either the shared instance or the one passed to the internal constructor.
 */
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.IdentificationAppl;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.Internal;
using Siemens.Welrator.Lang.Build.Internal.BuildConfiguration;
using Siemens.Welrator.Lang.Build.Internal.FlagValues;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.Lang.Online.Internal;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.RestrictingLookupServices.Internal;
using Siemens.Welrator.Lang.ResourceHandling.Internal;
using Siemens.Welrator.Lang.ResourceHandling.Internal.Accumulation;
using Siemens.Welrator.Lang.ResourceHandling.Internal.Allocation;
using Siemens.Welrator.Lang.ResourceHandling.TIA.Internal;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Workflow;
using Siemens.Welrator.Lang.Workflow.TIA;
using Siemens.Welrator.Lang.Workflow.TIA.Internal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using UnitIdentificationViewModel = Siemens.Automation.IdentificationAppl.Internal.UnitIdentificationViewModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// An ICoreObject specific represenation of an IPropertyAdapter. Used in the <see cref="FindInProject"/>-Feature for params view
    /// </summary>
    sealed class GenericPropertyAdapterProvider : AbstractDlc, IGenericPropertyAdapterProvider
    {
        /// <summary>
        /// Whenever you add a new case here, be sure to update <see cref="BodyIdentificationInformationProvider.CreateAndAddBrowsableProperties"/> as well.
        /// </summary>
        internal const string PropertyNameTitle = "Siemens.Simatic.PlcLanguages.BlockLogic.Title";
        internal const string PropertyNameComment = "Siemens.Simatic.PlcLanguages.BlockLogic.Comment";
        internal const string PropertyNameGeneralBlockSourceDataComment = "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.Comment";
        internal const string PropertyNameAuthor = "Siemens.Simatic.PlcLanguages.BlockLogic.Author";
        private const string CoreAttributeComment = "Siemens.Automation.ObjectFrame.ICoreAttributes.Comment";
        private const string CoreAttributeAuthor = "Siemens.Automation.ObjectFrame.ICoreAttributes.Author";
        private const string PropertyNameHeaderAuthor = "Siemens.Simatic.Lang.Model.Blocks.VelvoTroHeaderData.HeaderAuthor";
        private const string CoreAttributeReadOnlyComment = "Siemens.Simatic.Lang.ProgUnit.ReadOnlyComment";
        private const string CoreAttributeReadOnlyAuthor = "Siemens.Simatic.Lang.ProgUnit.ReadOnlyAuthor";
        /// <summary>
        /// Cache of created adapters. The outer key is the core object and the inner key is the
        /// property name. This class never removes entries, so every cached adapter lives as long
        /// as the provider.
        /// </summary>
        private readonly PEDictionary<ICoreObject, PEDictionary<string, IPropertyAdapter>> m_CoreObjectPropertyAdapters;

        /// <summary>
        /// The core extension facade
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:GenericPropertyAdapterProvider"/> class.
        /// </summary>
        public GenericPropertyAdapterProvider()
        {
            m_CoreObjectPropertyAdapters = new PEDictionary<ICoreObject, PEDictionary<string, IPropertyAdapter>>();
            // The internal constructor runs this constructor first and then replaces the shared
            // facade with the one it was given.
            m_CoreExtensionFacade = CoreExtensionFacade.Instance;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericPropertyAdapterProvider"/> class.
        /// </summary>
        /// <param name="coreExtensionFacade">The core extension facade.</param>
        internal GenericPropertyAdapterProvider(ICoreExtensionFacade coreExtensionFacade) : this()
        {
            m_CoreExtensionFacade = coreExtensionFacade;
        }

        /// <inheritDoc/>
        public IPropertyAdapter GetPropertyAdapter(string propertyName, IBrowsable browsable)
        {
            // Only ICoreObject browsables are handled. Any other browsable, and null, returns null
            // without touching the cache.
            ICoreObject coreObject = browsable as ICoreObject;
            if (coreObject == null)
            {
                return null;
            }

            IPropertyAdapter propertyAdapter = null;
            PEDictionary<string, IPropertyAdapter> dict;

            // Look between existing propertyAdatper Objects from other i.e. former Calls of this Method.
            m_CoreObjectPropertyAdapters.TryGetValue(coreObject, out dict);

            // When the inner lookup misses, TryGetValue sets propertyAdapter to null, so the
            // switch always starts from null.
            if (dict == null || !dict.TryGetValue(propertyName, out propertyAdapter))
            {
                // if PropertyAdaper objects have not yet been assigned to the coreObject and propertyName combination we start creating it.
                switch (propertyName)
                {
                    case "ProjectVersion":
                        propertyAdapter = new PropertyAdapterProjectVersion(coreObject);
                        break;
                    case "Siemens.Simatic.PlcLanguages.Fingerprinting.ContainerChecksum":
                        propertyAdapter = new PropertyAdapterGlobalSWChecksum(coreObject);
                        break;

                    // The following PropertyAdapters are created for the FIND IN PROJECT operation. Be sure to update Siemens.Simatic.Lang.BlockHandling.Internal.BodyIdentificationInformationProvider.CreateAndAddBrowsableProperties after editing.
                    #region FindInProject-Propertys

                    // creation of all PLC Block Propertys for Title and Comment
                    case PropertyNameTitle:
                        // Title resolves only for objects that are not BaseUnitData, and for those
                        // it reuses the core comment attribute's adapter. For BaseUnitData objects
                        // the result stays null.
                        if (!coreObject.IsTypeOf(typeof(BaseUnitData)))
                        {
                            propertyAdapter = coreObject.TryGetPropertyAdapter(CoreAttributeComment);
                        }
                        break;
                    // The type tests run in order: UnitData, then BaseUnitData, then
                    // GeneralBlockSourceData. An object that passes an earlier test never reaches
                    // a later one.
                    case PropertyNameComment:
                        if (coreObject.IsTypeOf(typeof(UnitData)))
                        {
                            // Takes the read-only comment entry from the property container of the
                            // object's ISplSwUnit unit service, not from the object's own
                            // attributes.
                            propertyAdapter = m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(coreObject).GetService<IPropertyContainer>()[CoreAttributeReadOnlyComment];
                        }
                        else
                        {
                            if (coreObject.IsTypeOf(typeof(BaseUnitData)))
                            {
                                propertyAdapter = coreObject.TryGetPropertyAdapter(CoreAttributeComment);
                            }
                            else // UnitCat
                            {
                                // Any other object gets a comment adapter only if it is
                                // GeneralBlockSourceData. Otherwise the result stays null and is
                                // not cached.
                                if (coreObject.IsTypeOf(GeneralBlockSourceData.FullName))
                                {
                                    propertyAdapter = coreObject.TryGetPropertyAdapter(PropertyNameGeneralBlockSourceDataComment);
                                }
                            }
                        }
                        break;
                    // DataView Author-Propertys
                    case PropertyNameAuthor:
                        // Author uses the same UnitData-then-BaseUnitData order as Comment. The
                        // final branch asks for the header author attribute without any type test,
                        // so whether it returns an adapter depends only on TryGetPropertyAdapter.
                        if (coreObject.IsTypeOf(typeof(UnitData)))
                        {
                            propertyAdapter = m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(coreObject).GetService<IPropertyContainer>()[CoreAttributeReadOnlyAuthor];
                        }
                        else
                        {
                            if (coreObject.IsTypeOf(typeof(BaseUnitData)))
                            {
                                propertyAdapter = coreObject.TryGetPropertyAdapter(CoreAttributeAuthor);
                            }
                            else // UnitCat
                            {
                                propertyAdapter = coreObject.TryGetPropertyAdapter(PropertyNameHeaderAuthor);
                            }
                        }
                        break;
                        #endregion FindInProject-Propertys
                }

                // The inner dictionary is created lazily, on the first adapter that actually
                // resolves for this core object.
                if (propertyAdapter != null)
                {
                    // if PropertyAdapter could be created we save it in the Dicitionary to avoid its repeated creating
                    if (dict == null)
                    {
                        dict = new PEDictionary<string, IPropertyAdapter>();
                        m_CoreObjectPropertyAdapters.Add(coreObject, dict);
                    }
                    // Add cannot hit a duplicate key here. Reaching this line means either the
                    // dictionary was just created or its TryGetValue for this name failed.
                    dict.Add(propertyName, propertyAdapter);

                }
            }

            // Returns the cached adapter, a newly created one, or null.
            return propertyAdapter;
        }
    }
}
