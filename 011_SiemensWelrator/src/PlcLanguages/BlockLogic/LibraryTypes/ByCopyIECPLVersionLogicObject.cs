namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Automation.Basics;
    using Automation.Basics.Browsing;
    using Automation.Basics.Collections.Generic;
    using Automation.CommonServices;
    using Automation.CommonServices.Library;
    using Automation.CommonServices.Library.BusinessLogic;
    using Automation.CommonServices.Library.Model;
    using Automation.DomainModel;
    using Automation.DomainServices.FolderService;
    using Automation.DomainServices.ProgUnit;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Extensions;
    using Automation.ObjectFrame.Meta;
    using Automation.ObjectFrame.NameService;
    using Siemens.Welrator.Lang.BlockHandling;
    using Siemens.Welrator.Lang.BlockInterface;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.SwTarget;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BlockUsageReferences;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Libraries;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Libraries.Toolbox;
    using Siemens.Welrator.PlcLanguages.BlockLogic.TraceLibraryState;
    using Siemens.Welrator.PlcLanguages.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Hwcn3Support;
    using Siemens.Welrator.PlcLanguages.Utilities.LanguageService;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using CompileLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

    /// <summary>
    /// Abstract base class for IECPlc based and BylCopy versioned library type objects.
    /// </summary>
    public abstract class ByCopyIECPLVersionLogicObject : ByCopyVersionLogicObject, IByCopyIecplVersionLogicObject
    {
        private const string s_CodedBlockKey = "FC_";

        /// <summary>
        /// Helper to evaluate the roles and names of the parts of the version.
        /// </summary>
        private ILibraryDependencyHelper m_LibraryDependencyHelper;

        /// <summary>
        /// The feedback message identifier when the version is instantiated.
        /// </summary>
        protected abstract string VersionInstantiatedFeedbackMessageId { get; }

        /// <summary>
        /// The feedback message identifier when the version is reinstantiated.
        /// </summary>
        public abstract string VersionReInstantiatedFeedbackMessageId { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ByCopyIECPLVersionLogicObject"/> class.
        /// Constructor.
        /// </summary>
        /// <param name="coreObject">Underlying core object</param>
        protected ByCopyIECPLVersionLogicObject(ICoreObject coreObject, IIecplFacade iecplFacade, IConsistencyCheckHelper consistencyCheckHelper, ICoreExtensionServiceFacade coreExtensionServiceFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(coreObject)
        {
            this.IecplFacade = iecplFacade;
            this.ConsistencyCheckHelper = consistencyCheckHelper;
            this.CoreExtensionServiceFacade = coreExtensionServiceFacade;
            this.LibraryTypeHelperFacade = libraryTypeHelperFacade;
        }

        /// <summary>
        /// Gets or sets the method by which Orderly instantiation of dependencies is needed to take place.
        /// </summary>
        public DependencyInstantiationMode DependencyInstantiationMode { get; set; }

        /// <summary>
        /// Gets the IECPL facade interface.
        /// </summary>
        protected IIecplFacade IecplFacade { get; }

        /// <summary>
        /// the consistency check helper.
        /// </summary>
        protected IConsistencyCheckHelper ConsistencyCheckHelper { get; }

        /// <summary>
        /// Gets the <see cref="ICoreExtensionServiceFacade"/>.
        /// </summary>
        protected ICoreExtensionServiceFacade CoreExtensionServiceFacade { get; }

        /// <summary>
        /// Gets the <see cref="ILibraryTypeHelperFacade"/>
        /// </summary>
        protected ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

        private ILibraryDependencyHelper LibraryDependencyHelper
        {
            get
            {
                // Created lazily on first use, and not thread-safe.
                return this.m_LibraryDependencyHelper ?? (this.m_LibraryDependencyHelper = new LibraryDependencyHelper());
            }
        }

        /// <inheritdoc />
        protected override void ResetVersionContentNameOnCreate(ICoreObject part, string proposedImprobableName)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            // During project conversion nothing is renamed or stored, so parts keep the names they
            // had when loaded.
            bool isProjectConversionActive = part.Context.Persistence.IsProjectConversionActive;

            // Don't do anything if routine is executed during project conversion
            if (!isProjectConversionActive)
            {
                // store the name of the core object incorporated in the customer type
                string customerTypePartName = part.GetName();

                // Special case for Port blocks: don't store the customer type name inside the port block
                if (!LibraryTypeHelper.CheckIfCoreObjectIsDocumentInstanceObject(part) && !KhpBlockUtilities.IsKhpBlockFromSmallerV13SP1(part))
                {
                    IExpandoAttributeAccess expandoAttributeAccess = this.IecplFacade.GetBusinessLogicBlock(part) as IExpandoAttributeAccess;
                    if (expandoAttributeAccess != null)
                    {
                        expandoAttributeAccess.SetExpandoBlockAttribute("CustomerTypePartName", customerTypePartName);
                    }

                    base.ResetVersionContentNameOnCreate(part, proposedImprobableName);
                }

                // Postfix the customer part with name of the customer's type role name to indicate the role of the customer part within the customer type"
                var coreObjectName = part.GetName();
                var coreAttributes = (IGenericAttributeSet)part.GetAttributeSet(typeof(ICoreAttributes));
                var clientDlcs = this.LibraryTypeHelperFacade.RetrieveClientDlcsAddingDependencies(this.CoreObject);
                var hasSpecificClientObject = false;
                // Role 0 is the fallback for a part that no client claims;
                // GetMainAndAdditionalPartsFromVersion treats role 0 as the main part.
                var typeNameWithRolePostfix = s_Role.ToString();
                // The first client that claims the part decides its role; later clients are not
                // asked.
                foreach (var client in clientDlcs)
                {
                    hasSpecificClientObject = client.IsClientBlock(part);
                    if (hasSpecificClientObject)
                    {
                        typeNameWithRolePostfix = client.Role.ToString();
                        break;
                    }
                }

                // Both branches write "name\"role". For a part named "Valve" claimed by a role-2
                // client the name becomes "Valve\"2", and for an unclaimed part it becomes
                // "Valve\"0".
                if (hasSpecificClientObject)
                {
                    string proposedNameWithRolePostfix = $"{coreObjectName}\"{typeNameWithRolePostfix}";
                    coreAttributes.SetAttribute("Name", proposedNameWithRolePostfix);
                }
                else
                {
                    string proposedNameWithRolePostfix = $"{coreObjectName}\"{typeNameWithRolePostfix}";
                    coreAttributes.SetAttribute("Name", proposedNameWithRolePostfix);
                }
            }
        }

        /// <summary>
        /// Sets the name of the instance created (the main part of the customer type instance) on instantiation.
        /// </summary>
        /// <param name="instance">Instance</param>
        /// <param name="suggestedName">Suggested name</param>
        /// <returns>Set unique name</returns>
        protected override string SetInstanceNameOnInstantiate(IInstanceObject instance, string suggestedName)
        {
            // Determine name of root namespace
            string namespaceName = this.GetTypeObject().Namespace;
            string nameSetOnInstance = this.LibraryTypeHelperFacade.SetInstanceUniqueName(instance, suggestedName, namespaceName);
            // Invalidate support so that "correctBlockKey" will be created correctly on next check
            this.InvalidateSupportInformation(instance.CoreObject);
            return nameSetOnInstance;
        }

        /// <inheritdoc />
        protected override bool CanCreateInstance(IBrowsable target)
        {
            bool canCreateInstance = false;
            var coreTarget = target as ICoreObject;
            if (coreTarget != null)
            {
                // Check insertability
                var folderService = coreTarget.GetCommonService<IFolderService>();
                // The version must have a visible part and that part must be insertable into the
                // target folder.
                var mainVisiblePart = IecplLibraryTypeHelper.GetVisiblePartFromVersionObject(this);
                if (mainVisiblePart == null || !folderService.IsInsertable(target, mainVisiblePart))
                {
                    // Not insertable into target
                }
                else
                {
                    // perform target validations logic if
                    //   1. target is not a unit (or an unit folder). OR
                    //   2. if there are document units within the dependencies of the version
                    // Document units makes sense to be instantiated in a unit even if the target is folder inside the unit
                    if (!LibraryTypeHelper.IsTargetUnderUnit(coreTarget))
                    {
                        if (LibraryTypeHelper.GetAllDependencies(this).Any(a => a is IDocumentUserLibraryElement))
                        {
                            return canCreateInstance;
                        }
                    }

                    canCreateInstance = true;
                }
            }

            return canCreateInstance;
        }

        /// <inheritdoc />
        protected override bool PerformIsDependencyRequiredForInstantiate(IVersionObject dependency)
        {
            return true;
        }

        /// <inheritdoc />
        protected override bool PerformTryGetInstantiationRootForDevice(ICoreObject device, out IBrowsable instantiationRoot)
        {
            var isRootFound = false;
            instantiationRoot = null;

            // The containing program unit is preferred as the root, and the controller target is
            // used only when the device is in no unit.
            var projectRootFolder = device.GetContainingProgramUnit() ?? this.IecplFacade.GetControllerTarget(device);
            if (projectRootFolder != null)
            {
                instantiationRoot = this.ConsistencyCheckHelper.DetermineRootFolderForVersion(projectRootFolder, this);
                isRootFound = instantiationRoot != null;
            }

            return isRootFound;
        }

        /// <inheritdoc />
        protected override IInstanceObject DoCreateInstance(IBrowsable target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            var instancesMap = new PEDictionary<IVersionObject, IInstanceObject>();
            // Instantiation from here always uses the default mode and no logger or feedback
            // context, and the consistency result is thrown away. The map starts empty, so nothing
            // is treated as already present on the target.
            return this.InstantiateWithDependencies(DependencyInstantiationMode.Default, target, null, null, new List<IMessageCell>(), instancesMap, out _);
        }

        /// <summary>
        /// The  priority of the icon is as follows:
        ///  - it starts with the icon of the first visible part of the version
        ///  - it looks for the icon of the instance by the visible part link if the version lacks one
        ///  - it falls back to error icon.
        /// </summary>
        /// <returns>The icon resource.</returns>
        public override ImageResource GetIcon()
        {
            ImageResource iconResource = null;

            // With no visible parts, the icon of the first instance in the project is used; if
            // there is no instance either, the error icon is returned.
            using (var visibleParts = this.CoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts, GetLinkedObjectsFlags.DoNotUseSupport))
            {
                ICoreObject coreObject = null;
                if (visibleParts.Count == 0)
                {
                    var instances = this.GetInstancesInProject();

                    if (instances.Any())
                    {
                        coreObject = instances.First().CoreObject;
                    }
                }
                else
                {
                    coreObject = visibleParts[0];
                }

                if (coreObject != null)
                {
                    iconResource = coreObject.TryGetPropertyAdapter("FinalIcon").PropertyValue as ImageResource;
                }
            }

            return iconResource ?? s_ErrorIcon;
        }

        /// <inheritdoc />
        protected override IVersionConsistencyChecker CreateConsistencyChecker()
        {
            return new ByCopyVersionConsistencyChecker(this);
        }

        /// <inheritdoc />
        protected override void AfterCreateInWorkCopy(IByCopyInstanceObject testInstance, IByCopyVersionObject currentVersion, IByCopyVersionObject newInWorkVersion)
        {
            // In both automatic-release modes the whole step is skipped, including the null
            // checks, so null arguments pass silently there.
            if (this.DependencyInstantiationMode != DependencyInstantiationMode.ImmediateAutomaticRelease && this.DependencyInstantiationMode != DependencyInstantiationMode.DelayedAutomaticRelease)
            {
                if (testInstance == null)
                {
                    throw new ArgumentNullException("testInstance");
                }
                if (currentVersion == null)
                {
                    throw new ArgumentNullException("currentVersion");
                }
                // The time stamps are loaded before the interface is switched to edit, so that the
                // edit starts from current stamps.
                this.LibraryTypeHelperFacade.TriggerLoadRelevantTimeStampOnCoreObject(testInstance.CoreObject);
                InterfaceModelHelper
                        .GetBlockInterfaceInternal(testInstance.CoreObject)
                        .EditTypeLibraryElement();

                // update core texts to writeable_Internal
                var iecplObjectAccessRights = (IUpdateAllCoreTextsAccessRights)testInstance.CoreObject.GetIECPLObject();
                iecplObjectAccessRights.UpdateAllCoreTextAccessRights();
            }
        }

        /// <inheritdoc />
        protected override IBatch<IInstanceObject> CreateUpdateBatch(IVersionObject target, IEnumerable<IInstanceObject> usagesToUpdate, MultilingualText description)
        {
            return new ByCopyUpdateInstanceUsagesBatch(this, target, usagesToUpdate, description, this.IecplFacade, this.CoreExtensionServiceFacade, this.LibraryTypeHelperFacade);
        }

        /// <inheritdoc />
        protected override void PerformRelease()
        {
            // Single throws unless exactly one instance in the project is in work.
            var instance = this.GetInstancesInProject().Single(instanceObject => ((IByCopyInstanceObject)instanceObject).IsInWork());

            // Document instances take only the base release, without the block-interface and
            // fingerprint handling below.
            if (LibraryTypeHelper.CheckIfCoreObjectIsDocumentInstanceObject(instance.CoreObject))
            {
                base.PerformRelease();
                return;
            }

            InterfaceModelHelper
                        .GetBlockInterfaceInternal(instance.CoreObject)
                        .ReleaseTypeLibraryElement();

            // Retrieve the target device (and not the target folder in the devices folder) of the instance
            // to handle ports released only in a specific device
            ICoreObject targetDevice = this.IecplFacade.GetControllerTarget(instance.CoreObject);

            // Load time stamp before release
            IVersionObject currentVersion;
            // Dependents have their time stamps reloaded only when the in-work version has a
            // previous version and its fingerprint matches that predecessor. This restores
            // references that the previous release removed to signal incompatibility.
            if (instance.TryGetVersion(out currentVersion) && currentVersion.IsInWork() && currentVersion.HasPrevious())
            {
                // Verify for structural distinguishing attributes
                IVersionObject previousVersion = currentVersion.GetPrevious();
                ICoreObject previousVersionMainVisiblePart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(previousVersion.CoreObject);
                bool isStructurallycompatible = IecplLibraryTypeHelperInternal.CompareFingerprint(instance.CoreObject, previousVersionMainVisiblePart);
                if (isStructurallycompatible)
                {
                    // Instance dependents are taken as may be outdated here. Because, during previous version release, core object
                    // references are removed to indicate incompatibility.
                    var instanceDependents = instance.GetDependents();
                    foreach (var instanceDependent in instanceDependents)
                    {
                        this.LibraryTypeHelperFacade.TriggerLoadRelevantTimeStampOnCoreObject(instanceDependent.CoreObject);
                    }
                }
            }

            // The base release runs after the dependents are refreshed and before the namespace
            // flag is cleared on the main visible part.
            base.PerformRelease();

            IDisposable changeLocker = null;
            // Lockout IECPL logical changes only if the ExecuteJob option is set to Delayed Automatic Release. Otherwise for explicit release or immediate release, no need for this hack
            if (this.DependencyInstantiationMode == DependencyInstantiationMode.DelayedAutomaticRelease)
            {
                var iecpl3TimeStamps = instance.CoreObject.GetIECPLObject().TimeStamps;
                changeLocker = iecpl3TimeStamps.LockoutChanges();
            }

            // update the core text access rights of the instance
            var iecplObjectAccessRights = (IUpdateAllCoreTextsAccessRights)instance.CoreObject.GetIECPLObject();
            iecplObjectAccessRights.UpdateAllCoreTextAccessRights();

            var instantiatedPart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionObject(this);
            var namespaceElementAttributes = instantiatedPart.GetAttributeSet<INamespaceElementAttributes>();
            namespaceElementAttributes.HasNamespace = false;

            changeLocker?.Dispose();
        }

        /// <inheritdoc />
        protected override void PerformChangeGuid(Guid newGuid)
        {
            // In the automatic-release modes the GUID is not changed at all, including the base
            // change.
            if (this.DependencyInstantiationMode != DependencyInstantiationMode.DelayedAutomaticRelease && this.DependencyInstantiationMode != DependencyInstantiationMode.ImmediateAutomaticRelease)
            {
                // Instance time stamps are loaded before the GUID changes, so they are read under
                // the old identity.
                this.LibraryTypeHelperFacade.TriggerLoadRelevantTimeStampOnInstancesOfVersionInProject(this);
                // Retrieve the old guid
                Guid oldVersionGuid = this.CoreObject.GetAttributeSet<IVersionInfo>().VersionGuid;

                base.PerformChangeGuid(newGuid);

                this.UpdateDependencyInformationOnVersionsDependingOnThisVersion(oldVersionGuid.ToString(), newGuid.ToString());

                // Document elements have no block interface to carry the version GUID.
                if (!(this is IDocumentUserLibraryElement))
                {
                    InterfaceModelHelper.UpdateVersionGuid(this.CoreObject, newGuid.ToString());
                }
            }
        }

        /// <summary>
        /// Gets all dependents which are to be brought in test instances
        /// This consists of all version object's visible parts dependents
        /// </summary>
        /// <returns>The additional dependents to bring in test instance.</returns>
        protected override IEnumerable<IVersionObject> GetAdditionalDependentsToBringInTest()
        {
            ICoreObject mainPart;
            IList<ICoreObject> additionalParts;
            this.GetMainAndAdditionalPartsFromVersion(out mainPart, out additionalParts);
            return this.LibraryTypeHelperFacade.TryGetStructuralChangeRelevantDependentsExceptImmediateDependentsRecursive(mainPart);
        }

        /// <inheritdoc />
        IEnumerable<ICoreObject> IByCopyIecplVersionLogicObject.GetDependenciesIndependentOfState()
        {
            var versions = this.GetDependenciesFromObjectFrame();
            return versions.Select(versionObject => versionObject.CoreObject);
        }

        /// <inheritdoc />
        IEnumerable<ICoreObject> IByCopyIecplVersionLogicObject.GetDependentsForUpgrade()
        {
            var dependentVersions = this.GetDependentsFromObjectFrame();
            return dependentVersions.Select(versionObject => versionObject.CoreObject);
        }

        bool IByCopyIecplVersionLogicObject.HasDependenciesForUpgrade() =>
            ((IByCopyIecplVersionLogicObject)this).GetDependenciesIndependentOfState().Any();

        /// <inheritdoc />
        void IByCopyIecplVersionLogicObject.AddDependency(IVersionObject dependencyVersionObject)
        {
            this.AddDependencyVersion(dependencyVersionObject);
        }

        /// <inheritdoc />
        public IInstanceObject InstantiateWithDependencies(DependencyInstantiationMode instantiationMode, IBrowsable target, IBatchLogger logger, IFeedbackContext feedbackContext, IList<IMessageCell> messageCells, IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget, out bool isConsistent, bool isReinstantiation = false)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (instancesOfVersionsOnTarget == null)
            {
                throw new ArgumentNullException("instancesOfVersionsOnTarget");
            }

            // The target folder on a device
            var controllerTarget = this.IecplFacade.GetControllerTarget(target);
            IInstanceObject instanceInProject;
            // An instance that already exists in the device is reused unchanged, and it is
            // reported as consistent without any check being run.
            if (!this.TryGetExistingInstanceInsideDevice(controllerTarget, out instanceInProject))
            {
                // retrieve all parts and dependencies of the VO and create instances for them
                ICoreObject mainPart;
                IList<ICoreObject> additionalParts;
                this.GetMainAndAdditionalPartsFromVersion(out mainPart, out additionalParts);

                // Calc instantiation folder of main part, before instantiating the dependencies!
                var instantiationFolder = this.DetermineMainPartInstantiationFolder(instantiationMode, (ICoreObject)target, controllerTarget);

                instanceInProject = this.InstantiateMainPart(mainPart, instantiationFolder, instancesOfVersionsOnTarget);

                // retrieve real name (remove the role type postfix) in the name of the instance and do set the type name for the instance
                var blockName = instanceInProject.CoreObject.GetName();
                // Only a name that contains a double quote can carry a role postfix; when the
                // helper can recover the bare name it replaces the postfixed one, so for example
                // "Motor\"3" becomes "Motor" on the instance.
                if (blockName.Contains('"') && this.LibraryDependencyHelper.TryGetCrypticName(blockName, out var crypticName))
                {
                    IGenericAttributeSet attributeSet = (IGenericAttributeSet)instanceInProject.CoreObject.GetAttributeSet(typeof(ICoreAttributes));
                    attributeSet.SetAttribute("Name", crypticName);
                }

                var typeNameByFolderName = this.InstantiateAdditionalParts(additionalParts, instantiationFolder, controllerTarget, instanceInProject.CoreObject);


                // Dependencies are checked only after the main and additional parts exist, since
                // the check works on the instance just created and on the map that
                // InstantiateMainPart filled.
                isConsistent = this.ConsistencyCheckHelper.CheckAndCorrectDependenciesOfInstance(instantiationMode, instanceInProject, this, target, logger, feedbackContext, messageCells, instancesOfVersionsOnTarget);

                // Set the name of the customer type instance (FB, plctype, errortype) as suggested name
                var instanceNameSuggestion = (string)((ILogicObject)this.GetTypeObject()).GetAdapter("Siemens.Automation.ObjectFrame.ICoreAttributes.Name").PropertyValue;
                // The instance is renamed to the type name after the dependency check, so the
                // check still sees the name copied from the version.
                this.SetInstanceNameOnInstantiate(instanceInProject, instanceNameSuggestion);

                // The name of the additional parts can only be set after main part was successfully instantiated
                foreach (var folderToTypeNamePair in typeNameByFolderName)
                {
                    // An empty namespace is passed, so additional parts are always named outside
                    // any namespace.
                    this.SetAdditionalObjectNameOnInstantiate(folderToTypeNamePair.Key, folderToTypeNamePair.Value, string.Empty);
                }

                // On reinstantiation no feedback message or log entry is written, so the user does
                // not get a second instantiation notice.
                if (!isReinstantiation)
                {
                    AddInstantiationFeedbackMessageOnCompile(feedbackContext, this.VersionInstantiatedFeedbackMessageId, messageCells, instanceInProject, this.LibraryTypeHelperFacade);
                    AddInstantiationLoggerEntry(logger, instanceInProject, this.LibraryTypeHelperFacade);
                }
            }
            else
            {
                isConsistent = true;
            }

            // This step runs for both new and reused instances. Only ST code blocks get their
            // identifiers checked, and the adapt step runs only when the check returned results.
            ICodeBlock codeBlock = Automation.Basics.ServiceProviderHelper.AccessService<ICodeBlock>(instanceInProject.CoreObject.GetIECPLObject());
            if (codeBlock != null && codeBlock.Language == CompileLanguage.ST)
            {
                var identManager = codeBlock.IdentManager;
                // The registration scope ends at the end of the using block, so identifiers are
                // added automatically only while CheckIdents and AdaptIdents run.
                using (identManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.AutomaticallyAddIdents))
                {
                    var results = identManager.CheckIdents();
                    if (results.Any())
                    {
                        identManager.AdaptIdents(results);
                    }
                }
            }

            return instanceInProject;
        }

        /// <summary>
        /// Add a compile message in the <paramref name="messageCells"/> for instantiation of a customer type inside a device.
        /// </summary>
        public static void AddInstantiationFeedbackMessageOnCompile(IFeedbackContext feedbackContext, string feedbackMessageId, IList<IMessageCell> messageCells, ILogicObject instanceObject, ILibraryTypeHelperCommonFacade libraryTypeHelperFacade)
        {
            // An empty id throws just like a null id. When the feedback context is null, nothing
            // is logged, but the arguments are still checked.
            if (string.IsNullOrEmpty(feedbackMessageId))
            {
                throw new ArgumentNullException("feedbackMessageId");
            }
            if (messageCells == null)
            {
                throw new ArgumentNullException("messageCells");
            }
            if (instanceObject == null)
            {
                throw new ArgumentNullException("instanceObject");
            }

            if (feedbackContext != null)
            {
                // instantiate the navigator from the service factory
                IStandardLocationNavigatorFactory standardLocationNavigatoryFactory = instanceObject.CoreObject.GetCommonService<ILocationNavigatorFactoryProvider>().CreateStandardLocationNavigatorFactory();

                ILocationNavigator locationNavigator;
                if (instanceObject.CoreObject.GetIECPLObject() != null)
                {
                    locationNavigator = standardLocationNavigatoryFactory.Create(instanceObject.CoreObject.GetIECPLObject());
                }
                else
                {
                    // customer types which does not have code block attached doesn't fit for this parameter set.
                    locationNavigator = standardLocationNavigatoryFactory.Create(instanceObject.CoreObject, (NameObjectCollection)null, (ILocationNavigator)null);
                }

                var parameters = new MessageCellParameters(locationNavigator, libraryTypeHelperFacade.GetDisplayNameFromInstance(instanceObject));
                var messageCell = feedbackContext.Log("FeedbackBlocklogic", feedbackMessageId, DisplayStrategy.Error, parameters);
                messageCells.Add(messageCell);
            }
        }

        /// <summary>
        /// Add a batch log entry in the <paramref name="logger"/> for instantiation of a customer object.
        /// </summary>
        /// <param name="logger">The batch logger.</param>
        /// <param name="instanceObject">The instance object that was instantiated.</param>
        /// <param name="libraryTypeHelperFacade">The library type helper facade.</param>
        public static void AddInstantiationLoggerEntry(IBatchLogger logger, ILogicObject instanceObject, ILibraryTypeHelperCommonFacade libraryTypeHelperFacade)
        {
            if (instanceObject == null)
            {
                throw new ArgumentNullException("instanceObject");
            }
            if (logger != null)
            {
                var messageContentNoPath = MultilingualTextFactory.CreateResourceBased("BL_LIBRARY_UTC_INSTANTIATED", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic").ToString();

                logger.AddMessage(
                            new BatchLogMessage(
                                MessageClass.Information,
                                (MultilingualText)string.Format(messageContentNoPath, libraryTypeHelperFacade.GetDisplayNameFromInstance(instanceObject)),
                                null));
            }
        }

        /// <summary>
        /// Invalidates the support of the object.
        /// </summary>
        /// <param name="coreObject">The core object for which invalidation need to be called.</param>
        protected void InvalidateSupportInformation(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // Objects without an IECPL object are left alone, and no exception is thrown.
            IObjectState iecplObjectState = coreObject.GetIECPLObject()?.ObjectState;
            iecplObjectState?.Invalidate();
        }

        /// <summary>
        /// The main part is the visible part whose name has no role or role "0"; every other
        /// visible part is an additional part. If more than one part qualifies, the last one wins.
        /// If none does, mainPart stays null. mainPartOldName is read but not used.
        /// </summary>
        private void GetMainAndAdditionalPartsFromVersion(out ICoreObject mainPart, out IList<ICoreObject> additionalParts)
        {
            var expandoAttributes = (IGenericAttributeSet)this.CoreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
            string mainPartOldName = expandoAttributes.GetAttribute("IecplLibTypeMainPart") as string;
            mainPart = null;
            additionalParts = new List<ICoreObject>();

            foreach (var part in IecplLibraryTypeHelper.GetVisiblePartsOfVersionObject(this))
            {
                // Distinguish between main part and additional parts
                var partGenericAtt = (IGenericAttributeSet)part.GetAttributeSet(typeof(ICoreAttributes));
                var partName = partGenericAtt.GetAttribute("Name") as string;
                // The return value is ignored; a name without a role leaves role empty, so that
                // part counts as the main part.
                this.LibraryDependencyHelper.TryGetRole(partName, out string role);
                if (string.IsNullOrEmpty(role) || role == "0")
                {
                    mainPart = part;
                }
                else
                {
                    additionalParts.Add(part);
                }
            }
        }

        /// <summary>
        /// In passive, silent and both automatic-release modes, the main part goes into the parent
        /// folder of the instance with the highest version, if one exists. In every other mode it
        /// goes into the given target folder.
        /// </summary>
        private ICoreObject DetermineMainPartInstantiationFolder(DependencyInstantiationMode instantiationMode, ICoreObject targetFolder, ICoreObject controllerTarget)
        {
            ICoreObject instanceFolder = targetFolder;
            if (
                instantiationMode == DependencyInstantiationMode.PassiveInstantiation
                || instantiationMode == DependencyInstantiationMode.DelayedAutomaticRelease
                || instantiationMode == DependencyInstantiationMode.ImmediateAutomaticRelease
                || instantiationMode == DependencyInstantiationMode.SilentInstantiation)
            {
                var instanceWithMaxVersion = this.GetTypeObject().GetInstanceOfMaxVersion(controllerTarget);
                if (instanceWithMaxVersion != null)
                {
                    // Instantiate primary code block to the subfolder of the max version instance, to make sure that on next instantiation cycle
                    // primary code block will be updated and not reinstantiated.
                    instanceFolder = instanceWithMaxVersion.CoreObject.GetParent();
                }
            }

            return instanceFolder;
        }

        /// <summary>
        /// Copies the main part into the folder, links the copy to this version, and records it in
        /// the map under this version. Map.Add throws if this version is already a key.
        /// </summary>
        private IByCopyInstanceObject InstantiateMainPart(ICoreObject mainPart, ICoreObject targetFolder, IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget)
        {
            // A failsafe block or failsafe UDT may only be copied into a safety PLC. Otherwise a
            // RecoverableException carrying the version display name under "ObjectName" is thrown,
            // and nothing is copied.
            if (!targetFolder.GetTargetInfo().IsSafetyPlc)
            {
                if (InternalUtilities.IsFailsafeObject(mainPart) || InternalUtilities.IsFailSafeUDT(mainPart))
                {
                    // should really be an USER error and not a system error
                    var failsafeException = new RecoverableException("Instantiation of a failsafe object on a non failsafe PLC is not enabled!");
                    failsafeException.Data.Add("ObjectName", LibraryTypeHelper.GetDisplayNameFromVersion(this));
                    throw failsafeException;
                }
            }

            var instantiationParams = new CopyParams(targetFolder)
            {
                Action = Automation.ObjectFrame.Meta.Action.SAVE_TO_TARGETS
            };
            instantiationParams.Add(mainPart);
            // Only one object is added to the copy parameters, so index 0 is the copy of the main
            // part.
            ICoreObject instantiatedPart = (targetFolder.Context.CopyObjects(instantiationParams))[0];

            // link to the version object
            instantiatedPart.AddLink(Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf, this.CoreObject);

            // Document instance objects have no block interface or IECPL texts, so for them the
            // type binding and the access-right update are skipped.
            if (!LibraryTypeHelper.CheckIfCoreObjectIsDocumentInstanceObject(instantiatedPart))
            {
                InterfaceModelHelper.GetBlockInterfaceInternal(instantiatedPart)
                        .InstanciateTypeLibraryElement(this, mainPart.GetName());

                // update core texts to writeable_Internal
                var iecplObjectAccessRights = (IUpdateAllCoreTextsAccessRights)instantiatedPart.GetIECPLObject();
                iecplObjectAccessRights.UpdateAllCoreTextAccessRights();
            }

            var byCopyInstantiatedPart = Automation.Basics.ServiceProviderHelper.AccessService<IByCopyInstanceObject>(instantiatedPart);
            instancesOfVersionsOnTarget.Add(this, byCopyInstantiatedPart);

            return byCopyInstantiatedPart;
        }

        /// <summary>
        /// Returns each copied additional part mapped to its recovered name, for renaming later.
        /// With no additional parts, no client is asked anything and the map is empty.
        /// </summary>
        private IDictionary<ICoreObject, string> InstantiateAdditionalParts(IList<ICoreObject> additionalParts, ICoreObject targetFolder, ICoreObject controllerTarget, ICoreObject instanceCoreObject)
        {
            IDictionary<ICoreObject, string> additionalPartWithName = new Dictionary<ICoreObject, string>();
            if (additionalParts.Count > 0)
            {
                var expandoAttributes = (IGenericAttributeSet)this.CoreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
                var dlcClients = this.LibraryTypeHelperFacade.RetrieveClientDlcsAddingDependencies(this.CoreObject);

                // instantiate the additional part only if these have the right role
                var additionalPartsForInstantiation = additionalParts.Where(x => this.CanInstantiateAdditionalPart(controllerTarget, x, dlcClients));
                foreach (var actualAdditionalPart in additionalPartsForInstantiation)
                {
                    var partGenericAtt = (IGenericAttributeSet)actualAdditionalPart.GetAttributeSet(typeof(IExpandoInformationData));
                    string typeName = (string)partGenericAtt.GetAttribute("CustomerTypePartName");
                    // Recover the true name of the additional part
                    string nameFromAdditionalPartName = this.LibraryDependencyHelper.GetNameFromAdditionalPartName(typeName);

                    ICoreObject instantiationFolderForThis = null;

                    // The first client that claims the part gives its program folder. A part that
                    // no client claims, or whose client returns no folder, is silently not copied.
                    foreach (var client in dlcClients)
                    {
                        // Retrieve the program folder of the client owning the additional part
                        if (client.IsClientBlock(actualAdditionalPart))
                        {
                            instantiationFolderForThis = client.GetClientProgramFolder(controllerTarget);
                            break;
                        }
                    }

                    if (instantiationFolderForThis != null)
                    {
                        var targetAdditionalPart = this.PrivateInstantiateAdditionalPart(instantiationFolderForThis, actualAdditionalPart);
                        additionalPartWithName[targetAdditionalPart] = nameFromAdditionalPartName;
                    }
                }

                // After instantiation of additional parts, call AfterCreateInstance of the client handlers
                foreach (var client in dlcClients)
                {
                    client.AfterCreateInstance(instanceCoreObject, additionalPartWithName.Keys);
                }
            }

            return additionalPartWithName;
        }

        private bool CanInstantiateAdditionalPart(ICoreObject controllerTarget, ICoreObject additionalPart, IEnumerable<IHandleClientSpecificObjects> clients)
        {
            return clients.Any(t => t.CanInstantiateAdditionalObject(controllerTarget, additionalPart));
        }

        /// <summary>
        /// Retrieve the target folder for instantiation of an additional part. It stores in the out parameter the suggestedName for the instantiated part object.
        /// </summary>
        /// <param name="controllerTarget">The controller target from which the devices root folder can be retrieved.</param>
        /// <param name="targetFolder">The target folder</param>
        /// <param name="additionalDependency">The additional dependency</param>
        /// <param name="pathToRootFolder">The relative path to the root folder</param>
        /// <param name="suggestedName">It expects as input the name of the additionalDependency. As output, the last segment of the pathToRootFolder.
        /// Because it is always created a subfolder with the name of the last segment of the relative path, to contain the dlc client.</param>
        /// <returns>The instantiation folder.</returns>
        private ICoreObject DetermineAdditionalPartInstantiationFolder(ICoreObject controllerTarget, ICoreObject targetFolder, ICoreObject additionalDependency, string pathToRootFolder, out string suggestedName)
        {
            suggestedName = null;
            ICoreObject parentFolder = targetFolder;
            if (!string.IsNullOrEmpty(pathToRootFolder))
            {
                parentFolder = (ICoreObject)this.LibraryTypeHelperFacade.FindAppropriateRootFolder(controllerTarget, additionalDependency);
                string[] segments = pathToRootFolder.Split('\\');
                // Take last one for naming the folder and subfolders on the relative path
                // Last segment should be as well the name of the additional object
                // Each additional object should be inside a folder with such a name to avoid a name conflict
                suggestedName = segments[segments.Length - 1];
                if (segments.Length > 1)
                {
                    for (int i = 0; i < segments.Length - 1; i++)
                    {
                        var actualName = segments[i];
                        using (ICoreObjectCollection linkedObjects = parentFolder.GetLinkedObjects(FolderData.AggregatedElements.Id))
                        {
                            // Check if folder already exists
                            bool folderExists = false;
                            foreach (ICoreObject coreObject in linkedObjects)
                            {
                                if (coreObject.IsTypeOf(FolderData.FullName) && coreObject.GetName() == actualName)
                                {
                                    folderExists = true;
                                    parentFolder = coreObject;
                                    break;
                                }
                            }

                            if (!folderExists)
                            {
                                var folderService = controllerTarget.GetCommonService<IFolderService>();
                                // The system, safety resource and safety compiler folders are
                                // never created here. When a folder cannot be created, the walk
                                // stops and everything falls back to the original target folder.
                                if (folderService.CanCreateFolder(parentFolder) && actualName != "SystemBlocksFolder" && actualName != "SafetyResourcesFolder" && actualName != "SafetyCompilerBlocksFolder")
                                {
                                    parentFolder = folderService.CreateFolder(parentFolder);
                                    parentFolder.SetName(actualName);
                                }
                                else
                                {
                                    parentFolder = targetFolder;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return parentFolder;
        }

        private ICoreObject PrivateInstantiateAdditionalPart(ICoreObject targetFolder, ICoreObject additionalPart)
        {
            var instantiationParams = new CopyParams(targetFolder) { Action = Automation.ObjectFrame.Meta.Action.SAVE_TO_TARGETS };
            instantiationParams.Add(additionalPart);
            var instantiatedPart = targetFolder.Context.CopyObjects(instantiationParams)[0];
            return instantiatedPart;
        }

        private string SetAdditionalObjectNameOnInstantiate(ICoreObject coreObject, string suggestedEntityName, string namespaceName)
        {
            var nameSetOnInstance = this.LibraryTypeHelperFacade.SetCoreObjectUniqueName(coreObject, suggestedEntityName, namespaceName);
            // Invalidate support so that "correctBlockKey" will be created correctly on next check
            this.InvalidateSupportInformation(coreObject);
            return nameSetOnInstance;
        }

        /// <summary>
        /// Update the dependencies of all version objects which depends upon this version object, after this version object is released.
        /// In other words all the dependency identifiers pointing to the OLD version object should be updated with the NEW version guid.
        /// </summary>
        /// <param name="oldVersionGuid">The old version guid of this version object.</param>
        /// <param name="newVersionGuid">The new version guid of this version object.</param>
        private void UpdateDependencyInformationOnVersionsDependingOnThisVersion(string oldVersionGuid, string newVersionGuid)
        {
            if (string.IsNullOrEmpty(oldVersionGuid))
            {
                throw new ArgumentNullException("oldVersionGuid");
            }

            if (string.IsNullOrEmpty(newVersionGuid))
            {
                throw new ArgumentNullException("newVersionGuid");
            }

            // Iterate across all versions which depends upon this VO
            foreach (var versionObject in this.GetVersionsWhichDependOnThisVersion())
            {
                var dependencyInformationChanged = false;
                IDictionary<string, IDependencyInformationContainer> dependencyInformationMap =
                    new PEDictionary<string, IDependencyInformationContainer>();
                var coreExpandoAttributes = (IGenericAttributeSet)versionObject.CoreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
                var coreXmlBlob = coreExpandoAttributes.GetAttribute("IecplLibTypeDependencies") as CoreXmlBlob;
                if (coreXmlBlob != null)
                {
                    using (XmlTextReader textReader = coreXmlBlob.GetXmlReader())
                    {
                        while (textReader.Read())
                        {
                            if (textReader.NodeType == XmlNodeType.Element && textReader.Name == "Dependency")
                            {
                                string identName = textReader.GetAttribute("Name");
                                // Only the first Dependency element with a given name is kept, so
                                // a rewritten blob drops later duplicates.
                                if (!dependencyInformationMap.ContainsKey(identName))
                                {
                                    IDependencyInformationContainer dependencyInformationContainer =
                                        new DependencyInformationContainer
                                        {
                                            IdentName = identName,
                                            DependencyVersionGuid = textReader.GetAttribute("ReferenceVGuid"),
                                            DependencyCustomerTypePartName =
                                                textReader.GetAttribute("ReferenceName")
                                        };

                                    if (dependencyInformationContainer.DependencyVersionGuid == oldVersionGuid)
                                    {
                                        dependencyInformationContainer.DependencyVersionGuid = newVersionGuid;
                                        dependencyInformationChanged = true;
                                    }

                                    dependencyInformationMap.Add(identName, dependencyInformationContainer);
                                }
                            }
                        }
                    }
                }

                if (dependencyInformationChanged)
                {
                    coreXmlBlob = this.LibraryTypeHelperFacade.CreateCoreXmlBlobFromDependencyInformation(dependencyInformationMap);
                    coreExpandoAttributes.SetAttribute("IecplLibTypeDependencies", coreXmlBlob);
                }
            }
        }

        private static ImageResource GetImageResourceSafe(string resourceAssembly, string resourceNamespace, string resourceId)
        {
            ImageResource imgResource = new ImageResource(resourceAssembly, resourceNamespace, resourceId);
            if (imgResource.IsValid)
            {
                return imgResource;
            }
            return null;
        }
        /// <summary>
        /// If the resource is not valid this stays null, and then GetIcon can return null.
        /// </summary>
        private static readonly ImageResource s_ErrorIcon = GetImageResourceSafe("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_InfoError");

        private static uint s_Role = 0;

        /// <summary>
        /// Checks if a version.CoreObject is compatible with another version.
        /// </summary>
        /// <param name="previousVersionObject">The previous version object.</param>
        /// <returns>if the version core object is compatible with the previous version.</returns>
        protected override bool IsVersionCompatible(IVersionObject previousVersionObject)
        {
            var proposedMainPart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(this.CoreObject);
            var previousMainPart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(previousVersionObject.CoreObject);
            return IecplLibraryTypeHelperInternal.CompareFingerprint(proposedMainPart, previousMainPart);
        }

        /// <summary>
        /// Get the action on the version dependency that reflectes the fingerprint comparison.
        /// </summary>
        /// <param name="isProposedDependencyCompatibleWithCurrent">If true, the proposed version is compatible with the presently referenced version.</param>
        /// <returns>The action on the version dependency.</returns>
        protected override UpdateDependencyVersionDecision GetUpdateDependencyVersionDecision(bool isProposedDependencyCompatibleWithCurrent)
        {
            if (isProposedDependencyCompatibleWithCurrent)
            {
                return UpdateDependencyVersionDecision.ProceedIfCompatible;
            }
            else
            {
                return UpdateDependencyVersionDecision.ProceedIfIncompatibleAndClockResetRequired;
            }
        }

        /// <summary>
        /// Populate the dependency identifiers of this object.
        /// </summary>
        protected override void PopulateDependencyIdentifiers()
        {
            var versionObject = Automation.Basics.ServiceProviderHelper.AccessService<IVersionObject>(this.CoreObject);
            var dependencies = versionObject.GetDependencies();
            // We need the first available instance to load each dependency's information
            var firstInstance = versionObject.GetInstancesInProject().FirstOrDefault();
            foreach (var dependency in dependencies)
            {
                var inst = firstInstance == null ? null : IecplLibraryTypeHelperInternal.GetInstancesIn(dependency, Automation.Basics.ServiceProviderHelper.AccessService<IBrowsable>(firstInstance.CoreObject.GetTarget())).FirstOrDefault();
                var dependencyName = dependency.GetTypeObject().CoreObject.GetName();
                if (inst != null)
                {
                    LibraryTypeHelper.IsTargetLinkedToSourceOverRelatedIdentsByName(firstInstance?.CoreObject, inst?.CoreObject, out var dependencyElementsConsumedByVersionObject);
                    // When several consumed elements are found, only the last name is kept.
                    foreach (var element in dependencyElementsConsumedByVersionObject)
                    {
                        dependencyName = element.Name;
                    }
                }

                // Now that version objects are populated with dependency information, use it to create the identifiers
                var guidOfDependency = dependency.Guid;
                using (var mainVisiblePartOfDependency = dependency.CoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts, GetLinkedObjectsFlags.DoNotUseSupport))
                {
                    foreach (ICoreObject currentPart in mainVisiblePartOfDependency)
                    {
                        // Identifiers use the same "part\"name" form that TryGetRole parses, and parts
                        // with role "5" are left out.
                        var namePart2 = $"{currentPart.GetName()}\"{dependencyName}";
                        this.LibraryDependencyHelper.TryGetRole(namePart2, out string compareRole);
                        if (compareRole != "5")
                        {
                            this.LibraryDependencyHelper.AddDependencyIdentifiers(compareRole, dependencyName, currentPart, guidOfDependency, namePart2, versionObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the dependency identifiers.
        /// </summary>
        /// <param name="previousDependencyVersionGuid">The previous dependency VersionGuid.</param>
        /// <param name="newDependencyVersion">The new dependency version.</param>
        /// <param name="typeOfDependencyChange">The type of dependency change.</param>
        protected override void PerformUpdateDependencyIdentifiers(Guid previousDependencyVersionGuid, IVersionObject newDependencyVersion, TypeOfDependencyChange typeOfDependencyChange)
        {
            var versionObject = Automation.Basics.ServiceProviderHelper.AccessService<IVersionObject>(this.CoreObject);
            var versionObjectDependencyIdentifiers = versionObject.DependencyIdentifiers;
            IEnumerable<string> identifiers;
            // Each identifier that pointed to the previous GUID is rewritten. A missing GUID means
            // population and update have gone out of step, so an exception is thrown rather than
            // the update being skipped.
            if (!versionObjectDependencyIdentifiers.TryGetKeys(previousDependencyVersionGuid, out identifiers))
            {
                throw new InvalidOperationException(
                                "The dependency being updated does not exist in DependencyIdentifiers. It indicates an error in PopulateDependencyIdentifiers logic.");
            }

            foreach (var identifier in identifiers)
            {
                // A change of version only swaps the GUID and keeps the stored part name. Any
                // other change also picks the new visible part that has the same role as the old
                // entry.
                if (typeOfDependencyChange == TypeOfDependencyChange.OnlyVersionChange)
                {
                    DependencyIdentifierValue oldDependencyIdentifier;
                    if (!versionObjectDependencyIdentifiers.TryFind(identifier, out oldDependencyIdentifier))
                    {
                        throw new InvalidOperationException("Original dependency information not found in DependencyIdentifiers.");
                    }
                    versionObjectDependencyIdentifiers.Update(identifier, new DependencyIdentifierValue(newDependencyVersion.Guid, oldDependencyIdentifier.AdditionalDependencyInfo));
                }
                else
                {
                    var typeName = newDependencyVersion.GetTypeObject().CoreObject.GetName();
                    using (var visibleParts = ((ILogicObject)newDependencyVersion).CoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts, GetLinkedObjectsFlags.DoNotUseSupport))
                    {
                        DependencyIdentifierValue oldDependencyIdentifier;
                        if (!versionObjectDependencyIdentifiers.TryFind(identifier, out oldDependencyIdentifier))
                        {
                            throw new InvalidOperationException("Original dependency information not found in DependencyIdentifiers.");
                        }

                        foreach (ICoreObject visiblePart in visibleParts)
                        {
                            var namePart2 = $"{visiblePart.GetName()}\"{typeName}";

                            // check role
                            string compareRole;
                            this.LibraryDependencyHelper.TryGetRole(namePart2, out compareRole);

                            string oldpartNameRole;
                            this.LibraryDependencyHelper.TryGetRole(oldDependencyIdentifier.AdditionalDependencyInfo, out oldpartNameRole);

                            // If no part of the new version has a matching role, the identifier is
                            // left pointing to the old GUID.
                            if (compareRole == oldpartNameRole)
                            {
                                versionObjectDependencyIdentifiers.Update(identifier, new DependencyIdentifierValue(newDependencyVersion.Guid, namePart2));
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs the post relink operation.
        /// </summary>
        /// <param name="oldDependency">The old dependency.</param>
        /// <param name="newDependency">The new dependency.</param>
        protected override void PerformPostRelinkOperation(IVersionObject oldDependency, IVersionObject newDependency)
        {
            // Special case: We do not want to trigger the comparison for the dependent compatiblity if the dependency being relinked is a document user library element.
            if (oldDependency is IDocumentUserLibraryElement)
            {
                return;
            }

            var newDependencyCoreObject = ((ILogicObject)newDependency).CoreObject;
            var newDependencyMainVisiblePart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(newDependencyCoreObject);
            var oldDependencyMainVisiblePart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(oldDependency.CoreObject);
            var currentMainVisiblePart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(this.CoreObject);
            IecplLibraryTypeHelperInternal.UpdateDependentRootForCompatibleChange(newDependencyMainVisiblePart, oldDependencyMainVisiblePart, currentMainVisiblePart);
        }
    }
}
