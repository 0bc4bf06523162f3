/*
 * Builds fingerprint providers for PLC entities and moves fingerprint records between XML elements
 * and core objects. The factory chooses by destination type: an XML entity whose Id attribute is
 * "Block", or a code block, data block or user type core object whose block type is not DB or OB,
 * gets a PlcEntityFingerprintProvider. The factory gives that provider delegates for container
 * lookup, transfer filtering, reader and updater lookup and, on the core object path, target
 * culture lookup. The provider keeps its fingerprint list in the wrapped XML provider's
 * FingerprintInfoContainer, so a read from one kind of source fills the list that a later write to
 * the other kind uses. Target culture info is cached per target core object until it expires, and
 * a small tag cache maps names to tags.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Toolbox.Utilities;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;
using Siemens.Welrator.PlcLanguages.FingerprintService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Creates the PlcEntityFingerprintProvider.
    /// </summary>
    internal class PlcEntityFingerprintFactory : AbstractDlc, VelvoTroEntityProviderFactory
    {
        /// <summary>
        /// Target culture info cached per target core object, which the table holds weakly; the
        /// value is also a weak reference, so an entry is only reused while the info object is
        /// still alive and not expired.
        /// </summary>
        private readonly ConditionalWeakTable<ICoreObject, WeakReference<TimeExpireTargetCulturesInfo>> m_TargetCultureConfigurations =
            new ConditionalWeakTable<ICoreObject, WeakReference<TimeExpireTargetCulturesInfo>>();

        /// <summary>
        /// Passes every id except General and VersionControlInterface; GetTransferFilter uses it
        /// for containers that do not belong to an online software object.
        /// </summary>
        private static readonly Predicate<FingerprintId> s_PredicateToFilterNotToBeTransferredFingerprintId =
            new Predicate<FingerprintId>(id => (id != FingerprintId.General && id != FingerprintId.VersionControlInterface));

        /// <summary>
        /// Lets every fingerprint id through; used for containers of online software objects.
        /// </summary>
        private static readonly Predicate<FingerprintId> s_AlwaysTruePredicateForFingerprintId = new Predicate<FingerprintId>(id => true);

        /// <summary>
        /// gets fingerprint container from core objects
        /// </summary>
        private static readonly Func<ICoreObject, IFingerprintContainer> s_FingerprintContainerFromCoreObjectFunc =
            coreObj => { return (IFingerprintContainer)coreObj.GetService(typeof(IFingerprintContainer)); };

        /// <summary>
        /// Value of the entity's Id attribute that CreatePlcEntityProviderImpl accepts for XML
        /// entities.
        /// </summary>
        private const string EntityIdBlock = "Block";
        /// <summary>
        /// Name of the XML attribute that holds the entity id.
        /// </summary>
        private const string EntityIdAttribute = "Id";

        #region VelvoTroEntityProviderFactory Members

        /// <summary>
        /// Returns a provider for a core object or XML destination and null for any other
        /// destination type, so callers must handle null as no provider.
        /// </summary>
        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            // The interface 'ICoreObject' MUST be asked first!
            if (destination is ICoreObject)
            {
                return CreatePlcEntityProviderImpl(plcEntity, destination as ICoreObject);
            }

            if (destination is XElement)
            {
                return CreatePlcEntityProviderImpl(plcEntity, destination as XElement);
            }

            // Neither supported destination type matched, so no provider is created.
            return null;
        }

        #endregion

        /// <summary>
        /// Gets the fingerprint reader from the reader factory loaded by the DLC manager.
        /// </summary>
        /// <param name="coreObject">the target core object
        /// </param>
        /// <returns></returns>
        private static VelvoTroContentFingerprintReader GetFingerprintReader(ICoreObject coreObject)
        {
            // Single throws if the DLC manager loads no reader factory or more than one, so the
            // factory must be registered exactly once.
            var factory = GetRequiredService<VelvoTroContentFingerprintReaderFactory>(coreObject);
            var value = factory.GetInstance();
            return value;
        }

        private static VelvoTroContentFingerprintUpdater GetFingerprintUpdater(ICoreObject coreObject)
        {
            // Either service may be missing; the null updater is then handed to
            // WriteDestinationData, which returns false instead of writing.
            var provider = coreObject.GetService<IFingerprintContainerServicesProvider>();
            var updater = provider?.GetService<VelvoTroContentFingerprintUpdater>();

            return updater;
        }

        private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, XElement entityXml)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (entityXml == null)
            {
                throw new ArgumentNullException("entityXml");
            }

            // The Id attribute decides whether a provider is made; an entity without it throws
            // rather than returning null.
            var id = entityXml.Attribute(EntityIdAttribute);
            if (id == null)
            {
                throw new ArgumentException("Entity needs id attribute", "entityXml");
            }

            var name = id.Value.ToString();
            // If the created provider does not implement the XElement provider interface, the
            // as-cast gives null and the PlcEntityFingerprintProvider constructor throws
            // ArgumentNullException.
            var fingerprintProvider =
                PlcFingerprintsProviderFactory.Instance.Create(plcEntity, entityXml) as VelvoTroEntityProvider<XElement>;
            switch (name)
            {
                case EntityIdBlock:
                    // Built without a target culture getter, unlike the core object path.
                    return new PlcEntityFingerprintProvider(
                        s_FingerprintContainerFromCoreObjectFunc,
                        GetTransferFilter,
                        fingerprintProvider,
                        GetFingerprintReader, 
                        GetFingerprintUpdater);

                default:
                    // Entities with any id other than "Block", for example "Id=Tag", get no
                    // provider even though a fingerprint provider was created above.
                    return null;
            }
        }

        /// <summary>
        /// Gets the target culture LCIDs of the CoreObject's target
        /// </summary>
        /// <param name="targetCoreObject"></param>
        /// <returns>getter of the target culture LCIDs of the CoreObject's target</returns>
        private Func<IEnumerable<int>> GetOrCreateTargetCultureConfigurationInfo(ICoreObject targetCoreObject)
        {
            // Lookup, removal and Add must run as one step: ConditionalWeakTable.Add throws for a
            // key that is already present, so two threads racing between the check and the Add
            // could fail.
            lock (m_TargetCultureConfigurations)
            {
                if (m_TargetCultureConfigurations.TryGetValue(targetCoreObject,
                    out WeakReference<TimeExpireTargetCulturesInfo> weakController))
                {
                    TimeExpireTargetCulturesInfo controller;
                    // Reuse only if the weakly held info still exists and has not expired;
                    // otherwise the stale entry is removed so the Add below does not hit a
                    // duplicate key.
                    if (weakController.TryGetTarget(out controller) && !controller.Expired)
                    {
                        return controller.TargetCultureLCIDs;
                    }
                    else
                    {
                        m_TargetCultureConfigurations.Remove(targetCoreObject);
                    }
                }

                // Fresh culture configuration for the target, wrapped so it expires and is rebuilt
                // on a later call.
                var targetCultureConfig = new TargetCultureConfigurationInfo(targetCoreObject);
                var result = new TimeExpireTargetCulturesInfo(targetCultureConfig);
                m_TargetCultureConfigurations.Add(targetCoreObject, new WeakReference<TimeExpireTargetCulturesInfo>(result));
                return result.TargetCultureLCIDs;
            }
        }

        /// <summary>
        /// Only code blocks, data blocks and user types get a provider; any other core object type
        /// returns null.
        /// </summary>
        private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
        {
            if (coreObject.IsTypeOf(typeof(CodeBlockData)) ||
                coreObject.IsTypeOf(typeof(DataBlockData)) ||
                coreObject.IsTypeOf(typeof(UserTypeData)))
            {
                // When the block source attribute set is missing, the block type check is skipped
                // and a provider is still created.
                var attributeSet = (IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false);

                if (attributeSet != null)
                {
                    // DB and OB blocks get no provider, so their fingerprints are not handled
                    // here.
                    if (attributeSet.BlockType == BlockType.DB ||
                        attributeSet.BlockType == BlockType.OB)
                    {
                        return null;
                    }
                }

                // Created with no entity and no element; here the XML provider serves as the
                // holder of the fingerprint list that the core object read fills.
                var fingerprintsProvider =
                    PlcFingerprintsProviderFactory.Instance.Create<XElement>(null, null) as
                    VelvoTroEntityProvider<XElement>;

                // The culture getter is resolved for the target of the core object, so all blocks
                // of one target share the cached culture info.
                var provider = new PlcEntityFingerprintProvider(
                    s_FingerprintContainerFromCoreObjectFunc,
                    GetTransferFilter,
                    fingerprintsProvider, 
                    GetFingerprintReader, 
                    GetFingerprintUpdater,
                    GetOrCreateTargetCultureConfigurationInfo(coreObject.GetTarget()));
                // Reads the fingerprints from the core object at once, so the returned provider
                // already holds them for a later write to XML.
                provider.ReadDestinationData(plcEntity, coreObject);
                return provider;
            }

            return null;
        }

        private static T GetRequiredService<T>(ICoreObject coreObject) where T : class
        {
            // The DLC is looked up by the full name of the requested interface type in the core
            // object's working context.
            var workingContext = coreObject.GetWorkingContext();
            var filter = new DlcLoadFilter { InterfaceIds = new[] { typeof(T).FullName } };
            var result = workingContext.DlcManager.Load(filter).Cast<T>().Single();
            return result;
        }

        private static Predicate<FingerprintId> GetTransferFilter(ConfigurationData containerConfiguration)
        {
            // The container configuration's raw object must be a core object; any other type makes
            // this cast throw InvalidCastException.
            var expandingCoreObject = (ICoreObject)containerConfiguration.RawObject;
            if (expandingCoreObject.IsTypeOf(typeof(OnlineSWObjectData)))
            {
                return s_AlwaysTruePredicateForFingerprintId;
            }

            // Ids rejected by this filter are still passed to the updater, but as invalid records
            // without data.
            return s_PredicateToFilterNotToBeTransferredFingerprintId;
        }
    }

    /// <summary>
    /// Serves both destination kinds; the fingerprint list lives in the wrapped XML provider, so
    /// reads and writes on either interface share it.
    /// </summary>
    internal class PlcEntityFingerprintProvider : VelvoTroEntityProvider<XElement>,
        VelvoTroEntityProvider<ICoreObject>
    {
        /// <summary>
        /// May be null; only the core object path of the factory supplies it, and
        /// ReadDestinationData for core objects calls it.
        /// </summary>
        private readonly Func<IEnumerable<int>> m_TargetCultureFunc;

        private readonly Func<ICoreObject, VelvoTroContentFingerprintReader> m_GetFingerprintReader;

        private readonly Func<ICoreObject, VelvoTroContentFingerprintUpdater> m_GetFingerprintUpdater;
        private readonly Func<ConfigurationData, Predicate<FingerprintId>> m_GetEntityElementsFilterFunc;
        private readonly Func<ICoreObject, IFingerprintContainer> m_GetFingerprintContainerFunc;
        private readonly VelvoTroEntityProvider<XElement> m_FingerprintProvider;

        #region Ctor

        /// <summary>
        /// Cast again on each access; throws InvalidCastException if the wrapped provider does not
        /// implement IFingerprintInfoContainer.
        /// </summary>
        public IFingerprintInfoContainer FingerprintInfoContainer => (IFingerprintInfoContainer)m_FingerprintProvider;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="getFingerprintContainerFunc">getFingerprintContainer</param>
        /// <param name="getEntityElementsFilter">gets Filter that is used when synchronizing ContainerElements</param>
        /// <param name="fingerprintProvider">FingerprintProvider from file</param>
        /// <param name="getFingerprintReader">Getter for PlcContentFingerprintReader interface</param>
        /// <param name="getFingerprintUpdater">Getter for PlcContentFingerprintUpdater interface</param>
        /// <param name="targetCultureFunc">targetCultures</param>
        /// <exception cref="ArgumentNullException"></exception>
        public PlcEntityFingerprintProvider(Func<ICoreObject, IFingerprintContainer> getFingerprintContainerFunc,
            Func<ConfigurationData, Predicate<FingerprintId>> getEntityElementsFilter,
            VelvoTroEntityProvider<XElement> fingerprintProvider, Func<ICoreObject, VelvoTroContentFingerprintReader> getFingerprintReader, Func<ICoreObject, VelvoTroContentFingerprintUpdater> getFingerprintUpdater,
            Func<IEnumerable<int>> targetCultureFunc = null)
        {
            // Every delegate and the wrapped provider are required; only the target culture getter
            // may be omitted.
            m_GetEntityElementsFilterFunc = getEntityElementsFilter ?? throw new ArgumentNullException("getEntityElementsFilter",
                "The parameter must not be NULL!");
            m_GetFingerprintContainerFunc = getFingerprintContainerFunc ?? throw new ArgumentNullException(
                "getFingerprintContainerFunc", "The parameter must not be NULL!");
            m_TargetCultureFunc = targetCultureFunc;
            m_GetFingerprintReader = getFingerprintReader ?? throw new ArgumentNullException("getFingerprintReader",
                "The parameter must not be NULL!");
            m_GetFingerprintUpdater = getFingerprintUpdater ?? throw new ArgumentNullException("getFingerprintUpdater",
                "The parameter must not be NULL!");
            m_FingerprintProvider = fingerprintProvider ?? throw new ArgumentNullException(nameof(fingerprintProvider),
                                        "The parameter must not be NULL!");
        }

        #endregion

        /// <summary>
        /// Names of the XML fingerprint format; only the container id is used by this class.
        /// </summary>
        internal static class FingerprintXmlFormatNames
        {
            internal const string FingerprintContainerId = "Fingerprints";

            /// <summary>
            /// Name of the fingerprint element.
            /// </summary>
            internal const string FingerprintElement = "Fingerprint";

            /// <summary>
            /// Name of the Id attribute.
            /// </summary>
            internal const string FingerprintIdAttribute = "Id";

            /// <summary>
            /// Name of the Enabled attribute.
            /// </summary>
            internal const string EnabledAttribute = "Enabled";

            /// <summary>
            /// Name of the Data attribute.
            /// </summary>
            internal const string DataAttribute = "Data";
        }

        /// <summary>
        /// Raw Xml provider Id
        /// </summary>
        public string ProviderId
        {
            // The element name that the XML read and write methods accept.
            get { return FingerprintXmlFormatNames.FingerprintContainerId; }
        }

        #region WriteDestinationData Member
        /// <summary>
        /// Write the fingerprints in the specified xml element.
        /// </summary>
        /// <param name="plcEntity">The destination PLC entity.</param>
        /// <param name="destinationData">The destination xml element.</param>
        /// <returns>True, if fingerprint bits are written.</returns>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destinationData == null)
            {
                throw new ArgumentNullException("destinationData");
            }

            // Only an element named "Fingerprints" is written; any other element returns false and
            // is left untouched.
            if (destinationData.Name.ToString() != ProviderId)
            {
                return false;
            }

            m_FingerprintProvider.WriteDestinationData(plcEntity, destinationData);
            return true;
        }

        /// <summary>
        /// Read PlcContent fingerprints from the specified xml element into object.
        /// </summary>
        /// <param name="plcEntity">The source PLC entity.</param>
        /// <param name="destinationData">The destination xml element.</param>
        /// <returns>True, if fingerprint bits are read.</returns>
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destinationData == null)
            {
                throw new ArgumentNullException("destinationData");
            }

            // Cleared before the name check, so reading from a wrongly named element also drops
            // fingerprints from an earlier read.
            FingerprintInfoContainer.FingerprintInfos = null;

            if (destinationData.Name.ToString() != ProviderId)
            {
                return false;
            }

            m_FingerprintProvider.ReadDestinationData(plcEntity, destinationData);
            return true;
        }

        #endregion

        #region WriteDestinationData Member
        /// <summary>
        /// Write the fingerprints into the specified core object.
        /// </summary>
        /// <param name="plcEntity">The destination PLC entity.</param>
        /// <param name="destinationData">The destination core object.</param>
        /// <returns>True, if fingerprints are written.</returns>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destinationData == null)
            {
                throw new ArgumentNullException("destinationData");
            }

            // A core object without a fingerprint container returns false before any conversion.
            var container = m_GetFingerprintContainerFunc(destinationData) as IFingerprintContainer;

            if (container == null)
            {
                return false;
            }

            // The filter depends on the container's owner: all ids for online software objects,
            // otherwise General and VersionControlInterface are masked.
            Predicate<FingerprintId> elementFilter = m_GetEntityElementsFilterFunc(container.ContainerConfiguration);

            // These are the fingerprints left by the last read into this provider.
            var fingerprintInfos = FingerprintInfoContainer.FingerprintInfos;
            // ToList runs the lazy conversion now, before the updater is fetched, so conversion
            // happens even when no updater exists.
            var plcContentFingerprints = ConvertToPlcContentFingerprintInfos(fingerprintInfos, elementFilter).ToList();
            var updater = m_GetFingerprintUpdater(destinationData);
            if (updater == null)
            {
                return false;
            }

            // The updater gets one record per fingerprint, with filtered ids as invalid
            // placeholders rather than left out.
            updater.Update(plcContentFingerprints);
            return true;
        }

        /// <summary>
        /// Read fingerprint content informations from the specified container into object.
        /// </summary>
        /// <param name="plcEntity">The source PLC entity.</param>
        /// <param name="sourceData">The source data container.</param>
        /// <returns>True, if data are read.</returns>
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject sourceData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }
            if (sourceData == null)
            {
                throw new ArgumentNullException("sourceData");
            }

            // The container may be null here; it is passed to the reader as is.
            var container = m_GetFingerprintContainerFunc(sourceData) as IFingerprintContainer;
            // The culture getter runs once per read, so the culture list is taken at read time and
            // captured by the lambda below.
            var targetCultureIds = m_TargetCultureFunc();

            // Each fragment value is spread over the target culture ids, starting at index 0.
            var transferConfig = new FingerprintTransferConfiguration((fragments) =>
                FingerprintHelper.SpreadFragmentValue(targetCultureIds, fragments.Fragments, 0), false);

            // The reader is looked up per call from the source object; if none is registered,
            // GetRequiredService throws.
            var fingerprints = m_GetFingerprintReader(sourceData).Retrieve(container, transferConfig);
            FingerprintInfoContainer.FingerprintInfos = ConvertToFingerprintInfos(fingerprints).ToList();

            // The list was just assigned, so this is false only if the container's getter does not
            // return it.
            return FingerprintInfoContainer.FingerprintInfos != null;
        }

        /// <summary>
        /// Lazy mapping from reader records to the container's fingerprint records, keeping the
        /// order; fragment lists are rebuilt as new lists and a null fragment list stays null.
        /// </summary>
        private static IEnumerable<IFingerprintInfo> ConvertToFingerprintInfos(
            IEnumerable<PlcContentFingerprintInfo> plcContentFingerprintInfos)
        {
            return plcContentFingerprintInfos.Select(fp => new FingerprintInfo()
            {
                Id = fp.Id,
                IsValid = fp.IsValid,
                IsEnabled = fp.IsEnabled,
                Data = fp.Data,
                Fragments = fp.Fragments?.Select(fragment => new FingerprintFragment()
                {
                    Id = fragment.Id,
                    RawData = fragment.RawData
                }).ToList()
            });
        }

        #endregion

        /// <summary>
        /// Yields one record per input fingerprint in the same order; data and fragment data go
        /// through ToArray, so the updater gets new arrays, not the stored ones.
        /// </summary>
        private IEnumerable<PlcContentFingerprintInfo> ConvertToPlcContentFingerprintInfos(
            IEnumerable<IFingerprintInfo> fingerprintInfos, Predicate<FingerprintId> elementsFilter)
        {
            foreach (var fingerprint in fingerprintInfos)
            {
                // The raw id is wrapped so the filter can compare it against known fingerprint
                // ids.
                var fingerprintId = new FingerprintId(fingerprint.Id);

                if (elementsFilter(fingerprintId))
                {
                    yield return new PlcContentFingerprintInfo
                    {
                        Id = fingerprint.Id,
                        IsValid = fingerprint.IsValid,
                        IsEnabled = fingerprint.IsEnabled,
                        Data = fingerprint.Data?.ToArray(),
                        Fragments = fingerprint.Fragments?.Select(fragment => new PlcContentFingerprintFragment()
                        {
                            Id = fragment.Id,
                            RawData = fragment.RawData?.ToArray()
                        }).ToList()
                    };
                }
                else
                {
                    // prepare the fingerprint to be not need to be written
                    yield return new PlcContentFingerprintInfo()
                    {
                        Id = fingerprint.Id,
                        IsValid = false,
                        IsEnabled = true,
                        Data = null,
                        Fragments = null
                    };
                }
            }
        }
    }

    /// <summary>
    /// Holds all available tags of a specific file.
    /// </summary>
    internal class PlcEntityTagCache : VelvoTroEntityTagCache
    {
        /// <summary>
        /// The dictionary is kept as given, not copied, so later changes by its owner are seen by
        /// FindTag.
        /// </summary>
        private readonly Dictionary<string, VelvoTroTag> m_Cache;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcEntityTagCache" />.
        /// </summary>
        /// <param name="cache">The tag cache.</param>
        internal PlcEntityTagCache(Dictionary<string, VelvoTroTag> cache)
        {
            // A null dictionary is rejected at construction so FindTag needs no null check.
            m_Cache = cache ?? throw new ArgumentNullException(nameof(cache));
        }

        /// <summary>
        /// Finds the tag with the specified name
        /// </summary>
        /// <param name="name">The name to look up.</param>
        /// <returns></returns>
        public VelvoTroTag FindTag(string name)
        {
            // An unknown name gives null through the default out value; a null name makes the
            // dictionary throw ArgumentNullException.
            m_Cache.TryGetValue(name, out var value);
            return value;
        }
    }
}
