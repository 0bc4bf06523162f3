/*
 * Works out which program units use the elements that a reference target exposes, and returns the
 * element IDs used by one requesting unit. GetReferencedElements first gathers candidates. For a
 * referenced unit these are its public-and-editable blocks, data blocks and named value types;
 * otherwise the target is a single code element. It then finds usages through semantic-tree
 * declarations, through the block-interface function plus the ident manager, and through the tag
 * service for data-block tag tables. Each usage is mapped to its containing unit by GetUnit and
 * recorded per unit by AddToReferenceTargetUsageInfo. The full per-unit map is cached by target
 * object, and tag services are cached per object; this class never clears either cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.Service;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Load.PlcLibrary.Access;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.OOC.DOLInternal.ClassDevelopment.Export.InterfaceGeneration;
using Siemens.Welrator.Lang.OOC.DOLInternal.ClassUnit;
using Siemens.Welrator.Lang.Platform.DOLExternal.Service;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DLCs_Services.Fingerprint.PublishedInterfaceFingerprint;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.Service.Folder;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Namespace;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.Tags.DOLExternal.TagTable;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Online.RuntimeBlock.External;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using INamedValueTypeInternal = Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects.INamedValueTypeInternal;
using SplSwTarget = Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    /// <summary>
    /// Results depend on state kept across calls, so one instance answers every later request for a
    /// target from what it computed at the first request for that target.
    /// </summary>
    internal class UnitReferenceAnalyzer : ISplSwUnitReferenceAnalyzer
    {


        private readonly ICoreExtensionFacade m_CoreExtension;
        private readonly IIdentManagerProgramXRef m_IdentManagerProgramXRef;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;
        /// <summary>
        /// Filled lazily by GetTagService, so a tag service and its caching scope are created at
        /// most once per target object for the lifetime of this instance.
        /// </summary>
        private readonly IDictionary<ICoreObject, ITagService> m_TagServiceCache = new Dictionary<ICoreObject, ITagService>();

        /// <summary>
        /// This is additional caching to avoid by request N + 1 calculation of usages of unit's elements.
        /// </summary>
        private readonly IDictionary<ICoreObject, IDictionary<ISplSwUnit, HashSet<OnlineID>>> m_RelationCache =
            new Dictionary<ICoreObject, IDictionary<ISplSwUnit, HashSet<OnlineID>>>();

        /// <summary>
        /// Func to determine the usage of a block interface with all possible interface overrides/conversion.<br/>
        /// The main function is to enable tests to be independent from the identmanager in the moment.
        /// </summary>
        private readonly Func<ICoreObject, IEnumerable<ICoreObject>> DetermineUsagesOfBlockInterface;
        /// <summary>
        /// Supplies the OnlineID recorded for each block usage; blocks are identified by RID, while
        /// data blocks and named value types get IDs built from their names.
        /// </summary>
        private readonly IRidService m_RidService;

        /// <summary>
        /// Initializes a new instance of the <see cref="Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.UnitReferenceAnalyzer" /> class.
        /// </summary>
        /// <param name="coreExtension">The core extension.</param>
        /// <param name="identManagerProgramXRef">Infrastructure for determining usage of block interface and tags.</param>
        /// <param name="determineUsagesOfBlockInterface">Function to determine the usage of a block interface with all possible interface overrides/conversion. The main function is to enable tests to be independent from the identmanager.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// <list type="bullet">
        /// <item>
        /// <paramref name="coreExtension" /> is <see langword="null" />.</item>
        /// <item>
        ///   <paramref name="identManagerProgramXRef" /> is <see langword="null" />.</item>
        /// <item>
        ///   <paramref name="determineUsagesOfBlockInterface" /> is <see langword="null" />.</item>
        /// </list>
        /// </exception>
        public UnitReferenceAnalyzer(
            ICoreExtensionFacade coreExtension,
            IIdentManagerProgramXRef identManagerProgramXRef,
            Func<ICoreObject, IEnumerable<ICoreObject>> determineUsagesOfBlockInterface,
            ISemanticTreeFactory semanticTreeFactory,
            IRidService ridService)
        {
            // Every dependency is required, so a null argument fails here instead of at the first
            // analysis call.
            m_CoreExtension = coreExtension ?? throw new ArgumentNullException(nameof(coreExtension));
            m_IdentManagerProgramXRef = identManagerProgramXRef ?? throw new ArgumentNullException(nameof(identManagerProgramXRef));
            DetermineUsagesOfBlockInterface = determineUsagesOfBlockInterface ?? throw new ArgumentNullException(nameof(determineUsagesOfBlockInterface));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
            m_RidService = ridService ?? throw new ArgumentNullException(nameof(ridService));
        }

        /// <summary>
        /// Gets the referenced elements.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="referenceTarget">The reference target.</param>
        /// <returns>All referenced elements.</returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// <list type="bullet">
        /// <item>
        /// <paramref name="unit" /> is <see langword="null" />.</item>
        /// <item>
        ///   <paramref name="referenceTarget" /> is <see langword="null" />.</item>
        /// </list>
        /// </exception>
        public IEnumerable<OnlineID> GetReferencedElements(ISplSwUnit unit, ISplSimpleSwUnitReferenceTarget referenceTarget)
        {
            if (unit == null) throw new ArgumentNullException(nameof(unit));
            if (referenceTarget == null) throw new ArgumentNullException(nameof(referenceTarget));

            // Placeholder targets carry nothing to analyze, so they return empty before any work
            // is done and leave the cache untouched.
            if (referenceTarget.IsPlaceholder)
            {
                return Array.Empty<OnlineID>();
            }

            var referencedObject = referenceTarget.TargetObject;
            // The cache key is the target object alone. A second unit asking about the same target
            // is answered from the map built for the first, and a unit missing from that map
            // simply used nothing.
            if (m_RelationCache.TryGetValue(referencedObject, out var cacheElement))
            {
                if (!cacheElement.TryGetValue(unit, out var cachedIDs))
                {
                    return Enumerable.Empty<OnlineID>();
                }

                return cachedIDs;
            }

            // The semantic tree is built for the software target of the controller that holds the
            // requesting unit, and it is only consulted for named value type lookups below.
            var semanticTree = m_SemanticTreeFactory.CreateSemanticTree(GetSplSwTarget(unit.CoreObject.GetTarget()), false);

            var reverseReferences = new Dictionary<ISplSwUnit, HashSet<OnlineID>>();

            IEnumerable<ISplSwUnitCodeElement> blocks;
            IEnumerable<ISplSwUnitCodeElement> dataBlocks;
            IEnumerable<INamedValueType> namedValueTypes;
            // A referenced unit exposes many elements, but only those with PublicAndEditable
            // access are analyzed; internal elements cannot be used from other units.
            if (referenceTarget.Type == SwUnitReferenceTargetType.Referenced)
            {
                var referencedUnit = m_CoreExtension.GetUnitService<ISplSwUnit>(referencedObject);
                blocks = referencedUnit
                        .GetUnitElementsByTypes(SplUnitCodeElementType.FunctionBlock)
                        .Where(x => x.AccessQualifier == UnitElementAccess.PublicAndEditable);
                dataBlocks = referencedUnit
                        .GetUnitElementsByTypes(SplUnitCodeElementType.DataBlock)
                        .Where(x => x.AccessQualifier == UnitElementAccess.PublicAndEditable);

                INamedValueTypeSupport support = GetNamedValueTypeSupport(CoreExtensions.GetWorkingContext(referenceTarget.TargetObject), referencedObject);

                // The access qualifier is read through the internal interface, so each item
                // returned by GetNamedValues is cast to INamedValueTypeInternal before filtering.
                namedValueTypes = support.GetNamedValues().Where(x => ((INamedValueTypeInternal)x).AccessQualifier == UnitElementAccess.PublicAndEditable);
            }
            else
            {
                // For any other target type the target is one code element, treated as a block,
                // and there are no data blocks or named value types to scan.
                blocks = new List<ISplSwUnitCodeElement>() { m_CoreExtension.GetUnitService<ISplSwUnitCodeElement>(referencedObject) };
                dataBlocks = Array.Empty<ISplSwUnitCodeElement>();
                namedValueTypes = Array.Empty<INamedValueType>();
            }

            foreach (var namedValueType in namedValueTypes)
            {
                // The lookup below matches by simple name with global strategy and can return
                // same-named types from several namespaces. The fully qualified name built here
                // selects the right one.
                var fullyQualifiedName = NamespaceUtilities.GetFullyQualifiedName(namedValueType.Name, namedValueType.Namespace);
                var rootScope = (semanticTree.RootDeclaration as IProgramDeclaration)?.LocalScope;
                var declarations = rootScope.LookupDeclarations<INamedValueTypeDeclaration>(namedValueType.Name,
                    LookupStrategy.Global);
                foreach (var declaration in declarations)
                {
                    // The comparison is ordinal and case-insensitive, so for example "Lib.Color"
                    // matches a declaration named "lib.color".
                    if (string.Compare(fullyQualifiedName, declaration.FullyQualifiedName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        var referenceBy = declaration.ReferencedBy;
                        foreach (var reference in referenceBy)
                        {
                            // A reference is skipped when its parent declaration has no
                            // business-logic object behind it, since no containing unit can then
                            // be found for it.
                            var usingElement = GetCoreObjectFromDeclaration(reference.ParentDeclaration);
                            if (usingElement == null)
                            {
                                continue;
                            }
                            var usingUnit = GetUnit(usingElement, unit.Manager);
                            // The recorded ID identifies the named value type itself, filed under
                            // the unit that contains the using element.
                            AddToReferenceTargetUsageInfo(reverseReferences, new NamedValueTypeID(namedValueType), usingUnit);
                        }
                    }
                }

            }

            foreach (var block in blocks)
            {
                // Interface usages and direct block usages are merged into one set, so an element
                // found by both lookups is counted once.
                var usages = DetermineUsagesForBlocks(block.CoreObject);
                foreach (var usage in usages)
                {
                    var usingUnit = GetUnit(usage, unit.Manager);

                    // Every usage of the same block records the same RID; the per-unit HashSet
                    // collapses repeats, so a unit calling a block twice gets one ID.
                    AddToReferenceTargetUsageInfo(reverseReferences, m_RidService.GetBlockRid(block.CoreObject), usingUnit);
                }
            }

            foreach (var dataBlock in dataBlocks)
            {
                // The tag service is scoped to the referenced unit's object rather than to the
                // data block, and the data block's core object is only used to find its tag table
                // by name.
                var usages = DetermineUsagesForTagTable(dataBlock.CoreObject, GetTagService(referencedObject));
                foreach (var usage in usages)
                {
                    var usingUnit = GetUnit(usage, unit.Manager);
                    // The tag table is identified by the data block name together with its unit's
                    // name, so equal table names in different units stay distinct.
                    AddToReferenceTargetUsageInfo(
                        reverseReferences,
                        new TagTableID(dataBlock.Name, dataBlock.Unit.Name),
                        usingUnit);
                }
            }


            // The cache entry is added once it is filled, so any unit that ends up using nothing
            // gets an empty result on later calls instead of a new calculation.
            m_RelationCache.Add(referencedObject, reverseReferences);

            // The requesting unit is looked up in the map just cached. If no element of the target
            // is used by it, the result is empty, and this empty answer repeats on later calls.
            if (!m_RelationCache[referencedObject].TryGetValue(unit, out var ids))
            {
                return Enumerable.Empty<OnlineID>();
            }

            return ids;
        }

        /// <summary>
        /// Resolves a declaration back to its core object through the data provider registered
        /// under the declaration's provider id. A missing resolver or business-logic object gives
        /// null, which callers treat as "skip".
        /// </summary>
        private ICoreObject GetCoreObjectFromDeclaration(IDeclaration declaration)
        {
            var provider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
            var resolver = provider.GetService<IBusinessLogicResolver>();
            // Without a resolver or a business logic object for the declaration, no core object
            // is returned.
            var pl = resolver?.GetBusinessLogic<IIECPLObject>(declaration);
            return pl?.CoreObject;
        }

        /// <summary>
        /// Loads the core-to-domain support module by name and asks it for the domain software
        /// target of the controller; the cast keeps a null result as null.
        /// </summary>
        private static SplSwTarget GetSplSwTarget(ICoreObject controllerTarget)
        {
            var dlc = (ICoreToDomainObjectSupport)
                controllerTarget.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
            return (SplSwTarget)dlc.TryGetDomainObject(typeof(SplSwTarget), controllerTarget);
        }

        /// <summary>
        /// Builds named value type support from a document service scoped to the unit's program
        /// documents, the named value types service, and the unit's software target. It throws
        /// InvalidOperationException when that target cannot be resolved.
        /// </summary>
        private INamedValueTypeSupport GetNamedValueTypeSupport(IWorkingContext workingContext, ICoreObject unitCoreObject)
        {
            var documentTiaFactory = workingContext.DlcResolver.Get<ISplDocumentServiceTiaFactory>();
            var documentService = documentTiaFactory.Create(SplDocumentScope.Unit(unitCoreObject, SplDocumentType.Program));
            var namedValueTypesService = workingContext.DlcResolver.Get<INamedValueTypesServiceFactory>();

            var dlc = (ICoreToDomainObjectSupport)
                workingContext.DlcManager.Load("Siemens.Welrator.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
            var swtarget = dlc.TryGetDomainObject(typeof(SplSwTarget), unitCoreObject.GetTarget()) as ISwTarget;

            if (swtarget == null)
            {
                throw new InvalidOperationException("Invalid program state. Software target of the program unit may not be null.");
            }

            return new NamedValueTypeSupport(documentService, namedValueTypesService, swtarget);
        }

        /// <summary>
        /// Adds an ID to a unit's set, creating the set on first use. For example, adding RID 7
        /// twice and RID 9 once for unit A leaves A mapped to {7, 9}.
        /// </summary>
        private static void AddToReferenceTargetUsageInfo(
            IDictionary<ISplSwUnit, HashSet<OnlineID>> referenceTargetUsageInfo,
            OnlineID onlineID,
            ISplSwUnit usingUnit)
        {
            if (referenceTargetUsageInfo.TryGetValue(usingUnit, out var referenceInfo))
            {
                referenceInfo.Add(onlineID);
                return;
            }

            referenceTargetUsageInfo.Add(usingUnit, new HashSet<OnlineID>() { onlineID });
        }

        /// <summary>
        /// A code element reports its own unit directly. For any other object, such as a tag or
        /// constant usage that is not a unit code element, the unit manager is asked for the
        /// containing unit.
        /// </summary>
        private ISplSwUnit GetUnit(ICoreObject element, ISplSwUnitManager unitManager)
        {
            var splSwUnitCodeElement = m_CoreExtension.GetUnitService<ISplSwUnitCodeElement>(element);
            if (splSwUnitCodeElement == null)
            {
                return unitManager.GetContainingUnit(element);
            }

            return splSwUnitCodeElement.Unit;
        }


        private ITagService GetTagService(ICoreObject targetObject)
        {
            // On a cache miss, a caching single-unit scope is created for the target and a new tag
            // service is built from the factory in the target's working context.
            if (!m_TagServiceCache.TryGetValue(targetObject, out var tagService))
            {
                var tagServiceFactory = targetObject.GetWorkingContext().DlcResolver.Get<ITagServiceFactory>();
                var singleUnitScope = SingleUnitScope.CreateCachingScope(targetObject);
                m_TagServiceCache.Add(
                    targetObject,
                    tagServiceFactory.CreateTagService(singleUnitScope));
            }

            // After the branch above an entry for the target always exists, so this indexer cannot
            // throw KeyNotFoundException.
            return m_TagServiceCache[targetObject];
        }

        /// <summary>
        /// Collects every object that uses any tag or global constant of the tag table named like
        /// the given object. Usages are gathered into one set, so an object using several tags
        /// appears once.
        /// </summary>
        private IEnumerable<ICoreObject> DetermineUsagesForTagTable(ICoreObject referencedObject, ITagService tagService)
        {
            var result = new HashSet<ICoreObject>();
            // First requires a tag table with a matching name to exist in the service's scope; if
            // none matches, InvalidOperationException is thrown.
            var tagTable = tagService.GetTagTables().FilterByName(referencedObject.GetName()).First();
            var tags = tagTable.GetTags().Select(b => b.ToCoreObject());
            foreach (var tag in tags)
            {
                result.AddRange(m_IdentManagerProgramXRef.DetermineUsagesOfPlcTag(tag));
            }

            // Global constants are queried separately because the ident manager has a distinct
            // usage lookup for tag constants.
            var constants = tagTable.GetGlobalConstants().Select(b => b.ToCoreObject());
            foreach (var constant in constants)
            {
                result.AddRange(m_IdentManagerProgramXRef.DetermineUsagesOfPlcTagConstant(constant));
            }

            return result;
        }

        /// <summary>
        /// Combines the injected interface-usage function, which covers interface overrides and
        /// conversions, with the ident manager's direct block usages. Both are unioned in one
        /// HashSet, so duplicates are removed.
        /// </summary>
        private IEnumerable<ICoreObject> DetermineUsagesForBlocks(ICoreObject referencedObject)
        {
            var result = new HashSet<ICoreObject>();
            result.AddRange(DetermineUsagesOfBlockInterface(referencedObject));
            result.AddRange(m_IdentManagerProgramXRef.DetermineUsagesOfBlock(referencedObject));
            return result;
        }
    }
}
