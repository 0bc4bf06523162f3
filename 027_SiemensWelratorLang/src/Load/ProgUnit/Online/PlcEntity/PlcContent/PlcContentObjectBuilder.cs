/*
 * Builds the VelvoTro content objects that describe system blocks, system named value types,
 * system constants and software units. Each object is created empty by the injected
 * VelvoTroContentObjectFactory and then filled from the object frame, unit services and usage
 * info. System elements are tagged with the set of names of the units that use them, and the
 * default unit is written as the empty string. The unit path is split into steps whose results are
 * passed to BuildPlcUnit: BuildPublishedInterfaceFingerprint, BuildUnitFingerprints,
 * BuildPlcUnitReferenceContainer and BuildPlcUnitBlockInfo. Several builders return null when a
 * lookup they depend on yields nothing.
 */
namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Hwcn.Itf;
    using Siemens.Welrator.Lang.BlockLogic.Online;
    using Siemens.Welrator.Lang.Documents.DocumentService.DOLInternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
    using Siemens.Welrator.Lang.Online.OCMIntegration;
    using Siemens.Welrator.Lang.Platform.Internal.Platform.BlockLogicAccess;
    using Siemens.Welrator.Lang.ProgUnit.Base.Common;
    using Siemens.Welrator.Lang.ProgUnit.CrossReference;
    using Siemens.Welrator.Lang.ProgUnit.DLCs_Services.Fingerprint.PublishedInterfaceFingerprint;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.Model.ValueTypes;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
    using Siemens.Welrator.PlcLanguages.Extensions;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
    using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;
    using Siemens.Welrator.PlcLanguages.Online.Impl.PlcEntity.Rid;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Extensions;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    /// <summary>
    /// Holds no state beyond the three readonly collaborators set in the constructor; every build
    /// method creates fresh objects through the factory and keeps nothing between calls.
    /// </summary>
    internal class PlcContentObjectBuilder : VelvoTroContentObjectBuilder
    {
        /// <summary>
        /// Factory for the objects this class returns, including units, fingerprint infos and
        /// fragments; the builders only set properties on what it creates.
        /// </summary>
        private readonly VelvoTroContentObjectFactory m_PlcContentObjectCreator;
        /// <summary>
        /// Source of unit services, the fingerprint container service and the working context for a
        /// core object.
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionAccessor;
        /// <summary>
        /// Used only as an argument to GetBlockNumberInfo in BuildPlcUnitBlockInfo.
        /// </summary>
        private readonly IIecplFacade m_IecplFacade;

        /// <summary>
        /// All three dependencies are required, so a null one fails here at construction rather
        /// than at first use.
        /// </summary>
        public PlcContentObjectBuilder(VelvoTroContentObjectFactory plcContentFactory, ICoreExtensionFacade coreExtensionAccessor, IIecplFacade iecplFacade)
        {
            this.m_PlcContentObjectCreator = plcContentFactory ?? throw new ArgumentNullException("plcContentFactory");
            this.m_CoreExtensionAccessor = coreExtensionAccessor ?? throw new ArgumentNullException("coreExtensionAccessor");
            this.m_IecplFacade = iecplFacade ?? throw new ArgumentNullException("iecplFacade");
        }

        /// <summary>
        /// Describes a system block with its RID, its library type and version GUIDs and the names
        /// of the units that use it. hasUnits decides whether unit usage is collected for a data
        /// block.
        /// </summary>
        public VelvoTroSystemBlock BuildPlcSystemBlock(ICoreObject systemElement, ISystemBlockUsageInfo usageInfo, Siemens.Welrator.PlcLanguages.Online.RidService.IRidService ridService, bool hasUnits)
        {
            if (systemElement == null)
            {
                throw new ArgumentNullException("systemElement");
            }

            if (usageInfo == null)
            {
                throw new ArgumentNullException("usageInfo");
            }

            if (ridService == null)
            {
                throw new ArgumentNullException("ridService");
            }

            VelvoTroSystemBlock plcSystemBlock = this.m_PlcContentObjectCreator.CreatePlcSystemBlock();
            HashSet<string> units = new HashSet<string>();                        
            uint ridFromObjectFramePlatform = ridService.GetBlockRid(systemElement);

            // Without library type GUID information the element is not described and null is
            // returned; the third out value is discarded.
            if (!PLCLibraryUtilities.GetLibraryTypeGuidInformations(systemElement, out string typeGuid, out string versionGuid, out var _))
            {
                return null;
            }

            // A data block can have no units
            // if no using units are found
            if (systemElement.IsTypeOf(CodeBlockData.FullName))
            {
                // With hasUnits false, the block is bound to the single empty unit name, which is
                // the same name default units get, so the set is never empty on this path.
                if (hasUnits == false)
                {
                    string temporary_bind_Unit = string.Empty;
                    units.Add(temporary_bind_Unit);
                }
                else
                {
                    // Each using block adds the name of its unit, and the HashSet collapses
                    // repeats. For example, one using block in the default unit and two in unit A
                    // give { "", "A" }. Blocks without a unit code element or unit are skipped.
                    var usingBlocks = usageInfo.GetUsingBlocks(systemElement);
                    foreach (var usingBlock in usingBlocks)
                    {
                        var unitCodeElement = this.m_CoreExtensionAccessor.GetUnitService<ISplSwUnitCodeElement>(usingBlock);
                        if (unitCodeElement?.Unit != null)
                        {
                            string unitName = unitCodeElement.Unit.IsDefaultUnit ? "" : unitCodeElement.Unit.Name;
                            units.Add(unitName);
                        }
                    }
                }

                // The set can only be empty here when hasUnits is true and no using block resolved
                // to a unit; such a data block is not described.
                if (units.Count == 0)
                {
                    return null;
                }
            }

            // Blocks that are not data blocks skip unit collection and carry an empty Units set.
            plcSystemBlock.Units = units;
            plcSystemBlock.Rid = ridFromObjectFramePlatform;
            plcSystemBlock.TypeGuid = typeGuid;
            plcSystemBlock.VersionGuid = versionGuid;
            return plcSystemBlock;
        }

        /// <summary>
        /// Describes a system named value type by its fully qualified name, the system library
        /// version for the controller and the names of the using units. Returns null when either
        /// the unit names or the version cannot be found.
        /// </summary>
        public VelvoTroSystemNamedValueType BuildPlcSystemNamedValueType(INamedValueTypeDeclaration namedValueTypeDeclaration, ISystemNamedValueTypeUsageInfo snvtUsageInfo, ICoreObject controllerTarget)
        {
            if (namedValueTypeDeclaration == null)
            {
                throw new ArgumentNullException("namedValueTypeDeclaration");
            }

            if (snvtUsageInfo == null)
            {
                throw new ArgumentNullException("snvtUsageInfo");
            }

            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // Both lookups run before the factory call, so a failing lookup creates no object.
            if (!snvtUsageInfo.TryGetUsingUnitNames(namedValueTypeDeclaration, out IEnumerable<string> usingUnitNames))
            {
                return null;
            }

            if (!snvtUsageInfo.TryGetSystemLibraryVersion(namedValueTypeDeclaration, controllerTarget, out string systemLibraryVersion))
            {
                return null;
            }

            VelvoTroSystemNamedValueType plcSystemNamedValueType = this.m_PlcContentObjectCreator.CreatePlcSystemNamedValueType();
            plcSystemNamedValueType.FullyQualifiedName = namedValueTypeDeclaration.FullyQualifiedName;
            plcSystemNamedValueType.Version = systemLibraryVersion;
            plcSystemNamedValueType.Units = usingUnitNames;
            return plcSystemNamedValueType;
        }

        /// <summary>
        /// Describes a system constant with the units of every object that uses its tag, plus its
        /// name, modification time and hosting unit. Returns null when no using object resolves to
        /// a unit.
        /// </summary>
        public VelvoTroSystemConstant BuildPlcSystemConstant(Siemens.Automation.DomainServices.IBLTag systemTag, ISystemConstantUsageInfo usageInfo)
        {
            if (systemTag == null)
            {
                throw new ArgumentNullException("systemTag");
            }

            if (usageInfo == null)
            {
                throw new ArgumentNullException("usageInfo");
            }

            VelvoTroSystemConstant plcSystemConstant = this.m_PlcContentObjectCreator.CreatePlcSystemConstant();
            HashSet<string> units = new HashSet<string>();
            ICoreObject coreObject = systemTag.GetCoreObject();
            ICoreObject hostingTarget = coreObject.GetTarget();
            // Looked up at most once per call, and only when a using object has no unit through
            // its own code element.
            ISplSwUnitManager unitManager = null;

            foreach (ICoreObject usingObject in usageInfo.GetUsingObjects(coreObject))
            {
                // Unit resolution tries the object's own code element first, then asks the
                // target's unit manager for the containing unit.
                var unitCodeElement = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitCodeElement>(usingObject);
                ISplSwUnit containingUnit = unitCodeElement?.Unit;
                if (containingUnit == null)
                {
                    if (unitManager == null)
                    {
                        unitManager = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitManager>(hostingTarget);
                    }

                    // If the target has no unit manager, the null-conditional leaves
                    // containingUnit null and the object adds nothing.
                    containingUnit = unitManager?.GetContainingUnit(usingObject);
                }

                if (containingUnit != null)
                {
                    // The default unit is recorded as the empty string, which matches how system
                    // blocks and units are named.
                    var temporary_bind_Unit = containingUnit.IsDefaultUnit ? string.Empty : containingUnit.Name;                    
                    units.Add(temporary_bind_Unit);
                }
            }

            // A constant that no using object ties to a unit is not described.
            if (units.Count == 0)
            {
                return null;
            }

            plcSystemConstant.Units = units;
            plcSystemConstant.Name = systemTag.Name;
            plcSystemConstant.ModifiedTime = systemTag.ModifiedTime;
            // When the tag table has no unit code element, the hosting unit becomes the empty
            // name. A code element whose Unit is null also gives the empty name.
            plcSystemConstant.HostingUnit = m_CoreExtensionAccessor.GetUnitService<ISplSwUnitCodeElement>(systemTag.TagTable)?.Unit?.Name ?? string.Empty;

            return plcSystemConstant;
        }

        /// <summary>
        /// Collects, per block class, the numbers the provider reports for the unit, plus the OB
        /// cardinality computed from the same source data.
        /// </summary>
        public VelvoTroUnitBlockInfo BuildPlcUnitBlockInfo(
            ISplSwUnit unit,
            IBlockInformationProvider blockInformationProvider)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            if (blockInformationProvider == null)
            {
                throw new ArgumentNullException("blockInformationProvider");
            }

            VelvoTroUnitBlockInfo plcUnitBlockInfo = this.m_PlcContentObjectCreator.CreatePlcUnitBlockInfo();
            var blockNumberInfo = new Dictionary<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass, System.Collections.Generic.List<int>>();

            // The provider result is keyed by a block class from another enum type, and the Keys
            // of each value are copied as the number list.
            var sourceInfo = blockInformationProvider.GetBlockNumberInfo(unit, this.m_IecplFacade);
            foreach(var blockClass in sourceInfo.Keys)
            {
                // Enum.Parse maps between the two BlockClass enums by member name, so a source
                // member that is absent from the target enum throws ArgumentException. For
                // example, a source key named X whose inner keys are 1 and 5 becomes X -> [1, 5].
                var blockClassToCollectionItem = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)System.Enum.Parse(typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass), blockClass.ToString());
                blockNumberInfo[blockClassToCollectionItem] = new List<int>(sourceInfo[blockClass].Keys);
            }

            plcUnitBlockInfo.BlockNumbers = blockNumberInfo;
            // Cardinality is computed from the unconverted source dictionary, not from the
            // remapped one.
            plcUnitBlockInfo.OBCardinality = blockInformationProvider.GetOBCardinality(sourceInfo);

            return plcUnitBlockInfo;
        }

        /// <summary>
        /// Builds the unit's reference list; for the default unit the factory's container is
        /// returned with References left unset.
        /// </summary>
        public VelvoTroUnitReferenceContainer BuildPlcUnitReferenceContainer(
            ISplSwUnit unit,
            ISplSwUnitReferenceAnalyzer unitReferenceService)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            if (unitReferenceService == null)
            {
                throw new ArgumentNullException("unitReferenceService");
            }

            VelvoTroUnitReferenceContainer container = this.m_PlcContentObjectCreator.CreatePlcUnitReferenceContainer();

            // create Friendship dependencies for non-default SWUnit instances            
            if (!unit.IsDefaultUnit)
            {
                List<VelvoTroUnitReference> referenceInfos = new List<VelvoTroUnitReference>();
                // Adds one reference per referenced target, carrying its name, its type mapped by
                // member name into SwUnitReferenceTargetType, and the elements the analyzer finds
                // for it.
                foreach (var referenceTarget in unit.ReferenceManager.ReferencedTargets)
                {
                    VelvoTroUnitReference referenceInfo = this.m_PlcContentObjectCreator.CreatePlcUnitReference();
                    referenceInfo.Name = referenceTarget.Name;
                    referenceInfo.Type = (SwUnitReferenceTargetType)Enum.Parse(typeof(SwUnitReferenceTargetType), referenceTarget.Type.ToString());
                    // Elements are stored as strings of their hash codes. Select is deferred, so
                    // the hashing runs only when ReferencedElements is enumerated.
                    referenceInfo.ReferencedElements = unitReferenceService.GetReferencedElements(unit, referenceTarget).Select(x => x.GetHashCode().ToString());
                    referenceInfos.Add(referenceInfo);
                }

                container.References = referenceInfos;
            }

            return container;
        }

        /// <summary>
        /// Assembles a unit from the parts built by the other public methods. Only unit is
        /// required; the other arguments may be null and are stored as given.
        /// </summary>
        public VelvoTroUnit BuildPlcUnit(
            ISplSwUnit unit,
            VelvoTroUnitReferenceContainer unitReferenceContainer,
            IFingerprintInfo publishedInterfaceFingerprint,
            IEnumerable<IFingerprintInfo> unitFingerprints,
            VelvoTroUnitBlockInfo unitBlockInfo)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            VelvoTroUnit plcUnit = m_PlcContentObjectCreator.CreatePlcUnit();
            // The default unit gets an empty name and subtype, and no default namespace or comment
            // data is set for it.
            plcUnit.Name = unit.IsDefaultUnit ? "" : unit.Name;
            plcUnit.OnlineId = unit.Id;
            plcUnit.Subtype = unit.IsDefaultUnit ? string.Empty : AdvPrInternalUtilities.GetSwUnitSubtypeString(unit.ClientKey);
            plcUnit.Author = unit.Author;
            if (!unit.IsDefaultUnit)
            {
                plcUnit.DefaultNamespace = unit.DefaultNamespace;
                plcUnit.CommentData = GenerateCommentDictionary(unit.CommentObject);
            }

            var unitFingerprintInfos = new List<IFingerprintInfo>();
            // Fingerprints holds at most the published interface fingerprint; when that
            // fingerprint is null, the container gets an empty list.
            if (publishedInterfaceFingerprint != null)
            {
                unitFingerprintInfos.Add(publishedInterfaceFingerprint);
            }

            plcUnit.Fingerprints = this.m_PlcContentObjectCreator.CreateFingerprintInfoContainer();
            plcUnit.Fingerprints.FingerprintInfos = unitFingerprintInfos;
            // Unit-wide fingerprints go into a separate container and are taken as passed, so a
            // null sequence stays null.
            plcUnit.UnitFingerprints = this.m_PlcContentObjectCreator.CreateFingerprintInfoContainer();
            plcUnit.UnitFingerprints.FingerprintInfos = unitFingerprints;
            plcUnit.UnitReferences = unitReferenceContainer;
            plcUnit.BlockInfo = unitBlockInfo;

            return plcUnit;
        }

        /// <summary>
        /// Copies the published interface fingerprint from the unit's fingerprint container.
        /// Returns null when there is no container or the container holds no such fingerprint.
        /// </summary>
        public IFingerprintInfo BuildPublishedInterfaceFingerprint(ISplSwUnit swUnit)
        {
            if (swUnit == null)
            {
                throw new ArgumentNullException(paramName: nameof(swUnit));
            }

            IFingerprintContainer fingerprintContainer = this.m_CoreExtensionAccessor.GetService<IFingerprintContainer>(swUnit.CoreObject);
            var pubiFingerprint = fingerprintContainer?.TryGetFingerprint(PublishedInterfaceFingerprintDataSource.Id);
            if (pubiFingerprint == null)
            {
                return null;
            }

            IFingerprintInfo fingerprintInfo = this.m_PlcContentObjectCreator.CreateFingerprintInfo();
            fingerprintInfo.Id = pubiFingerprint.Id.SerializableId;
            fingerprintInfo.IsValid = pubiFingerprint.IsValid;
            fingerprintInfo.IsEnabled = pubiFingerprint.IsEnabled;
            fingerprintInfo.Data = pubiFingerprint.RawData;
            // Fragments are copied only when the fingerprint implements IFingerprintFragments. The
            // Select is deferred, and it creates FingerprintFragment directly rather than through
            // the factory, unlike ConvertToFingerprintFragments.
            fingerprintInfo.Fragments = (pubiFingerprint as IFingerprintFragments)?.Fragments?.Select(f => new FingerprintFragment { Id = f.Key, RawData = f.Value });
            return fingerprintInfo;
        }

        /// <summary>
        /// Reads the fingerprints from the container discovered for the unit's core object, in two
        /// passes. A null unit, core object or container yields an empty list, never null.
        /// </summary>
        public IEnumerable<IFingerprintInfo> BuildUnitFingerprints(ISplSwUnit swUnit, IHwcnMethodFacade hwcnMethodFacade)
        {
            var unitFingerprints = new List<IFingerprintInfo>();
            var coreObject = swUnit?.CoreObject;
            if (coreObject == null)
            {
                return unitFingerprints;
            }

            // Find out if there is a fingerprint container available (contains project-wide/development-container fingerprints)
            IWorkingContext workingContext = this.m_CoreExtensionAccessor.GetWorkingContext(coreObject);
            // The discovery factory and the serializer factory are both loaded from the working
            // context's DLC manager on each call.
            IFingerprintContainerDiscoveryService fingerprintContainerDiscoveryService = this.GetRequiredService<IFingerprintContainerDiscoveryServiceFactory>(workingContext).GetInstance();
            var discoveryResult = fingerprintContainerDiscoveryService.DiscoverContainer(coreObject);
            IFingerprintContainer container = discoveryResult.Container;
            if (container == null)
            {
                return unitFingerprints;
            }

            var serializer = this.GetRequiredService<VelvoTroContentFingerprintReaderFactory>(workingContext).GetInstance();
            // LCIDs of the target's cultures; the array is empty when no facade is passed.
            var cultureInfoLCIDs = GetTargetCultureInfos(coreObject.GetTarget(), hwcnMethodFacade).Select(c => c.LCID).ToArray();
            // Fingerprints whose configuration name is Comments count as culture relevant. The
            // first pass takes all other fingerprints unchanged. The second pass takes only these,
            // filtering their fragments through a FragmentSelectorHelper built from the target
            // LCIDs.
            var cultureRelevantIds = new List<string> { "Comments" };
            bool IsCultureRelevant(IFingerprint x) => cultureRelevantIds.Contains(x.Id.ConfigurationName);
            var fingerprintConfigs = new List<FingerprintTransferConfiguration>
            {
                new FingerprintTransferConfiguration(x => !IsCultureRelevant(x)),
                new FingerprintTransferConfiguration(IsCultureRelevant, new FragmentSelectorHelper(cultureInfoLCIDs).SelectFragmentsWithDefault)
            };

            foreach (var fingerprintConfig in fingerprintConfigs)
            {
                // Results are appended in configuration order, so culture-independent fingerprints
                // come before comment fingerprints.
                var plcContentFingerprintInfos = serializer.Retrieve(container, fingerprintConfig);
                unitFingerprints.AddRange(ConvertToFingerprintInfos(plcContentFingerprintInfos));
            }

            return unitFingerprints;
        }

        /// <summary>
        /// Copies serializer results into factory-created fingerprint infos eagerly, one per input,
        /// keeping the input order.
        /// </summary>
        private IEnumerable<IFingerprintInfo> ConvertToFingerprintInfos(IEnumerable<Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization.PlcContentFingerprintInfo> plcContentFingerprintInfos)
        {
            var fingerprintInfos = new List<IFingerprintInfo>();
            foreach (var plcContentFingerprintInfo in plcContentFingerprintInfos)
            {
                IFingerprintInfo fingerprintInfo = this.m_PlcContentObjectCreator.CreateFingerprintInfo();
                fingerprintInfo.Id = plcContentFingerprintInfo.Id;
                fingerprintInfo.IsEnabled = plcContentFingerprintInfo.IsEnabled;
                fingerprintInfo.IsValid = plcContentFingerprintInfo.IsValid;
                fingerprintInfo.Data = plcContentFingerprintInfo.Data;
                fingerprintInfo.Fragments = ConvertToFingerprintFragments(plcContentFingerprintInfo.Fragments);
                fingerprintInfos.Add(fingerprintInfo);
            }

            return fingerprintInfos;
        }

        /// <summary>
        /// Null stays null, so a fingerprint without fragments is not turned into an empty list.
        /// Otherwise conversion is deferred, and each enumeration creates new fragment objects.
        /// </summary>
        private IEnumerable<IFingerprintFragment> ConvertToFingerprintFragments(IEnumerable<Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization.PlcContentFingerprintFragment> plcContentFingerprintFragments)
        {
            if (plcContentFingerprintFragments == null)
            {
                return null;
            }

            return plcContentFingerprintFragments.Select(plcContentFragment =>
            {
                IFingerprintFragment fragment = this.m_PlcContentObjectCreator.CreateFingerprintFragment();
                fragment.Id = plcContentFragment.Id;
                fragment.RawData = plcContentFragment.RawData;
                return fragment;
            });
        }

        private CultureInfo[] GetTargetCultureInfos(ICoreObject targetDevice, IHwcnMethodFacade hwcnMethodFacade)
        {
            // A null facade short-circuits the whole chain, and an empty array is returned.
            return hwcnMethodFacade?.GetTargetCultureList(targetDevice).ToArray() ?? Array.Empty<CultureInfo>();
        }

        /// <summary>
        /// Loads the DLC that implements T by its full interface name. Single throws unless exactly
        /// one is found, and Cast throws if the loaded object is not a T.
        /// </summary>
        private T GetRequiredService<T>(IWorkingContext workingContext) where T : class
        {
            DlcLoadFilter filter = new DlcLoadFilter()
            {
                InterfaceIds = new[] { typeof(T).FullName }
            };

            var factories = workingContext.DlcManager.Load(filter).Cast<T>();
            return factories.Single();
        }

        /// <summary>
        /// Maps each culture name to the comment text for that culture. A null comment object gives
        /// an empty dictionary, and Dictionary.Add throws if two cultures share a name.
        /// </summary>
        private static Dictionary<string, string> GenerateCommentDictionary(ICoreTextDataAccess commentObject)
        {
            var comments = new Dictionary<string, string>();
            if (commentObject != null)
            {
                var temp = commentObject.GetAllCultures();
                foreach (var culture in temp)
                {

                    comments.Add(culture.Name, commentObject[culture]);
                }
            }

            return comments;
        }       
    }
}
