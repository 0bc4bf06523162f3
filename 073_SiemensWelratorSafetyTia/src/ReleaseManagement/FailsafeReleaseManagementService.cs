using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Interface.F_Strings;
using Siemens.Welrator.Safety.Interface.FConvert;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.ReleaseCompanion.Domain;
using Siemens.Welrator.Safety.Tia.ReleaseManagement.ControllerFactory;

namespace Siemens.Welrator.Safety.Tia.ReleaseManagement
{
    /// <summary>
    /// This class manages the Safety release handling as well as the version check.
    /// </summary>
    internal class FailsafeReleaseManagementService : AbstractDlc, IFailsafeReleaseManagementService, IConvertPhaseHook
    {
        #region Constructor

        /// <summary>
        /// Private constructor; instances are created by the DLC infrastructure, not by callers.
        /// </summary>
        private FailsafeReleaseManagementService()
        {
            // Both lookups run at most once per instance; a null result is cached too, so a
            // product installed later is not seen.
            m_CurrentSafetyProductVersion = new Lazy<IProductVersion>(GetCurrentSafetyProductVersionInternal, false);
            m_CurrentHmiProductVersion = new Lazy<IProductVersion>(GetCurrentHmiProductVersion, false);
        }

        #endregion

        #region Implementation of IFailsafeReleaseManagementService

        // Resolve the service on demand to avoid a cyclic dependency problem.
        private IFeedbackService FeedbackService => this.Resolve<IFeedbackService>();

        /// <summary>
        /// Resolved on each access like FeedbackService, so nothing is bound at construction.
        /// </summary>
        private IReleaseCompanionFlagValidator FlagValidator => this.Resolve<IReleaseCompanionFlagValidator>();

        /// <summary>
        /// Gets the version of the compatibility of the Safety program.
        /// It gets compared with the version of the <see cref="FailsafeStationEntity"/>'s version.
        /// </summary>
        public Version SafetyCompatibilityVersion => ReleaseManagementService.ProjectCompatibilityVersion;

        /// <summary>
        /// Adds the Safety package container to the project.
        /// </summary>
        /// <param name="fCpu">The F-CPU.</param>
        /// <exception cref="System.InvalidOperationException">No package container could be added!</exception>
        public bool AddPackageContainer(IFCpu fCpu)
        {
            // Throws if the factory yields no creator; returns false when the container service
            // has no matching container.
            return AddPackageContainerToProject(fCpu);
        }

        /// <summary>
        /// Upgrades the package container to the Safety package of the project.
        /// </summary>
        /// <param name="fCpu">The F-CPU.</param>
        /// <exception cref="System.InvalidOperationException">No package container could be added!</exception>
        public bool UpgradePackageContainer(IFCpu fCpu)
        {
            // The new container is added first; old ones are removed only after the add succeeded,
            // so a failed add leaves the project unchanged.
            if (!AddPackageContainerToProject(fCpu))
                return false;
            RemovePackageContainer(fCpu);
            return true;
        }

        /// <summary>
        /// Gets the package container for Safety V2.1.
        /// </summary>
        /// <returns>The <see cref="IPackageContainer"/> of Safety V2.1.</returns>
        public IPackageContainer GetSafetyPackageContainer()
        {
            // Must match the name and version used by the V21 creator, or the container returned
            // here differs from the one added to the project.
            return PackageContainerService.GetPackageContainer("Siemens.Simatic.Safety.Option_V21",
                new PackageVersion("2.0.0.0.0"));
        }

        /// <summary>
        /// Removes the package container from the project of the given FCpu.
        /// </summary>
        /// <param name="fCpu">The F-CPU.</param>
        public void RemovePackageContainer(IFCpu fCpu)
        {
            if (fCpu == null)
                throw new ArgumentNullException(nameof(fCpu));
            // Make sure all other old Safety packages are removed 
            IPackageContainerCreatorFactory packageContainerCreatorFactory =
                this.ServiceContainer.Resolve<IPackageContainerCreatorFactory>();
            // The list is fixed and independent of which containers the project holds; each
            // creator skips containers that are not found.
            IEnumerable<IPackageContainerCreator> allPackageContainersToRemove =
                packageContainerCreatorFactory.GetPackageContainersToRemoveFromV14(fCpu);
            foreach (IPackageContainerCreator packageContainerCreator in allPackageContainersToRemove)
                packageContainerCreator.RemovePackageContainerFromProject();
        }

        /// <summary>
        /// Are all required products installed for the given controller target.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>
        /// <c>true</c> if all required products are installed; otherwise <c>false</c>.
        /// </returns>
        public bool AreProductsInstalled(ICoreObject controllerTarget)
        {
            // Wraps the single target in an array because the platform service checks a set of
            // targets.
            return ReleaseManagementService.AreProductsInstalled(new[] { controllerTarget });
        }

        /// <summary>
        /// Shows the missing product feedback for the given controller target for the given error type.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="errorType">Type of the error.</param>
        public void ShowMissingProductFeedback(ICoreObject controllerTarget, MessageClass errorType)
        {
            ReleaseManagementService.ShowMissingProductFeedback(new[] { controllerTarget },
                FeedbackService.DefaultContext, errorType);
        }


        /// <summary>
        /// Gets the version of Safety in the project formatted.
        /// Format e.g. "Safety 15 SP1"
        /// </summary>
        /// <returns>A formatted string for the Safety program version.</returns>
        public string GetSafetyProgramVersionFormatted(IFCpu fCpu)
        {
            // The fCpu argument is not used; the version comes from the installed product, not
            // from the given CPU.
            return GetVersionString(GetCurrentSafetyProductVersion());
        }

        /// <summary>
        /// Gets the version of Safety in the project.
        /// </summary>
        /// <returns>A <see cref="Version"/> for the Safety program version.</returns>
        public Version GetSafetyProgramVersion(IFCpu fCpu)
        {
            var productId = GetCurrentSafetyProductVersion().Id;
            // Also ignores fCpu and reads the installed Safety product instead.
            return GetVersionFromPoductId(productId);
        }

        private Version GetVersionFromPoductId(string productId)
        {
            // Takes the text after the first colon of the product id, e.g. an id "X:2.1.0" yields
            // "2.1.0". An id without a colon throws IndexOutOfRangeException, and a non-numeric
            // part makes the Version constructor throw.
            var versionStr = productId.Split(':')[1];
            Version version = new Version(versionStr);
            return version;
        }

        /// <summary>
        /// Gets the version of IxsaLor in the project formatted.
        /// Format e.g. "IxsaLor V19"
        /// </summary>
        /// <returns>A formatted string for the Step7 version version.</returns>
        public string GetCurrentStep7Version()
        {
            return GetVersionString(GetCurrentStep7ProductVersion());
        }

        /// <inheritdoc />
        public IProductVersion GetCurrentSafetyProductVersion()
        {
            // A missing Safety product is an error here, unlike the HMI check, which treats null
            // as not installed.
            return m_CurrentSafetyProductVersion.Value ?? throw new InvalidOperationException(
                $"No product version found for versionId {CommonConstants.FailsafeProductVersionId}.");
        }

        /// <inheritdoc />
        public bool IsHmiOptionPackageInstalled() => m_CurrentHmiProductVersion.Value != null;

        /// <inheritdoc />
        public FailsafeVersionType GetCurrentVersionType()
        {
            return FlagValidator.OverallVersionType;
        }

        /// <summary>
        /// Get the current version type of Safety to store within the FailsafeCompatibility of a Station.
        /// </summary>
        /// <returns>The current version type of Safety.</returns>
        public short GetCurrentVersionAsShort()
        {
            // Stored as a short in the station compatibility data; enum values must therefore fit
            // in 16 bits.
            return (short)GetCurrentVersionType();
        }

        /// <summary>
        /// Determines whether the specified version corresponds to the prototype version.
        /// </summary>
        /// <param name="version">The version to compare.</param>
        /// <returns><c>true</c> if specified version is prototype; otherwise, <c>false</c>.</returns>
        public bool IsPrototypeVersion(short version)
        {
            return version == (short)FailsafeVersionType.Prototype;
        }

        /// <summary>
        /// Determines whether the current version of the Safety project is a prototype.
        /// </summary>
        /// <returns>True, if the current version is a prototype; otherwise, false.</returns>
        public bool IsPrototypeVersion()
        {
            return FlagValidator.IsPrototype();
        }

        /// <summary>
        /// Determines whether IxsaLor Openness is installed.
        /// </summary>
        public bool IsOpennessInstalled()
        {
            // Matches the display name case-insensitively across the options of every installed
            // product.
            return ProductVersionService.GetProductVersions()
                .SelectMany(t => t.IntegratesOptions)
                .Select(t => t.DisplayName)
                .Contains("IxsaLor Openness", StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Called when the conversion starts and subscribes conversion phases are called.
        /// </summary>
        /// <param name="convertInfo">The convert info.</param>
        /// <returns>
        /// True, if the covert request was handled; otherwise false.
        /// </returns>
        public bool OnConvert(IConvertInfo convertInfo)
        {
            if (convertInfo == null)
                throw new ArgumentNullException(nameof(convertInfo));
            // Returns true without converting when this hook cycle was already handled, so each
            // phase is passed to the convert service only once.
            if (!TryGetCurrentPhase(convertInfo, out _))
                return true;
            // Let decide the FConvertService, if something needs to be converted.
            return Resolve<IFConvertService>().Convert(convertInfo);
        }

        /// <summary>
        /// Creates the business logic object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="serviceCookie">The service cookie.</param>
        /// <returns>
        /// The created <see cref="T:Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject" />.
        /// </returns>
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // This DLC provides no business logic objects.
            return null;
        }

        #endregion

        #region Private

        private readonly Lazy<IProductVersion> m_CurrentSafetyProductVersion;
        private readonly Lazy<IProductVersion> m_CurrentHmiProductVersion;

        /// <summary>
        /// Inside a core object aggregation the context cannot resolve this service itself, so the
        /// project (or persistence) working context is used instead.
        /// </summary>
        private IReleaseManagementService ReleaseManagementService
        {
            get
            {
                var currentWorkingContext = WorkingContext;
                if (currentWorkingContext.WorkingContextEnvironment !=
                    WorkingContextEnvironment.CoreObjectAggregation)
                {
                    return Resolve<IReleaseManagementService>(currentWorkingContext);
                }

                if (!WorkingContextFinder.TryGetProjectWorkingContextAndPersistenceAsFallback(
                        WorkingContext, out var projectWorkingContext))
                {
                    // Without a project context the release management service cannot be loaded at
                    // all.
                    throw new InvalidOperationException("No project working context found to load DLC '" +
                                                        Dlcs.ReleaseManagementService + "'.");
                }

                return Resolve<IReleaseManagementService>(projectWorkingContext);
            }
        }

        private IProductVersionService ProductVersionService =>
            Resolve<IProductVersionService>();

        private IPackageContainerService PackageContainerService => Resolve<IPackageContainerService>();

        /// <summary>
        /// Registers the dlcs.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Registrations must be in place before any Resolve call, which is why they run after
            // attach.
            Register<IFeedbackService>(Dlcs.FeedbackService);
            Register<IReleaseManagementService>(Dlcs.ReleaseManagementService);
            Register<IProductVersionService>(Dlcs.ProductVersionService);
            Register<ICorePersistence>(Dlcs.CorePersistence);
            Register<IPackageContainerCreatorFactory, PackageContainerCreatorFactory>();
            Register<IPackageContainerService>(Dlcs.PackageContainerService);
            Register<IFConvertService>(Dlcs.FConvertService);
            Register<IReleaseCompanionFlagValidator>(Dlcs.ReleaseCompanionFlagValidator);
        }

        /// <summary>
        /// Throws when no creator exists for the project's Safety version; otherwise reports
        /// whether the container could be added.
        /// </summary>
        private bool AddPackageContainerToProject(IFCpu fCpu)
        {
            var packageContainerCreatorFactory = Resolve<IPackageContainerCreatorFactory>();
            var packageContainerCreator = packageContainerCreatorFactory.GetPackageContainerCreator(fCpu);
            if (packageContainerCreator == null)
                throw new InvalidOperationException("No package container could be added!");
            return packageContainerCreator.AddPackageContainerToProject();
        }

        private IProductVersion GetProductVersion(string versionId, IEnumerable<IProductVersion> productVersions)
        {
            // Uses a substring match on the id and takes the first hit, so the order of the
            // product list decides between similar ids.
            var productVersion = productVersions.FirstOrDefault(t => t.Id.Contains(versionId));
            return productVersion != null ? ProductVersionService.GetUpdatedProductVersion(productVersion) : null;
        }

        private IProductVersion GetCurrentSafetyProductVersionInternal()
        {
            // Throws NullReferenceException when STEP 7 itself is not found, because
            // IntegratesOptions is read from a null product.
            return GetProductVersion(CommonConstants.FailsafeProductVersionId,
                GetCurrentStep7ProductVersion().IntegratesOptions);
        }

        private IProductVersion GetCurrentStep7ProductVersion()
        {
            return GetProductVersion("Siemens.Simatic.STEP7",
                ProductVersionService.GetOverviewProductVersions());
        }

        private IProductVersion GetCurrentHmiProductVersion()
        {
            return GetProductVersion("Siemens.Simatic.Hmi",
                ProductVersionService.GetOverviewProductVersions());
        }

        private string GetVersionString(IProductVersion productVersion)
        {
            // Missing parts become empty, so a product without names yields a single space.
            return (productVersion.DisplayName ?? string.Empty) + " " + (productVersion.DisplayVersion ?? string.Empty);
        }

        /// <summary>
        /// Starts at -1 so the first phase seen is always treated as new.
        /// </summary>
        private int m_PassedPhase = -1;

        private bool TryGetCurrentPhase(IConvertInfo conversionInfo, out int currentPhase)
        {
            // Defaults to 1 when neither a project nor a library root object exists.
            currentPhase = 1;
            var corePersistence = Resolve<ICorePersistence>();
            var projectOrLibrary =
                corePersistence.RootObjects.GetObject(@"Project", false) ??
                corePersistence.RootObjects.GetObject(@"Library", false);
            if (projectOrLibrary != null)
                currentPhase = conversionInfo.GetAlreadyPassedHookCycle(projectOrLibrary);
            if (currentPhase == m_PassedPhase)
                return false;

            m_PassedPhase = currentPhase;
            return true;
        }

        #endregion
    }
}
