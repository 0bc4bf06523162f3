using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Libraries.Toolbox
{
    /// <summary>
    /// The by copy version logic object of the PLC languages (named by ByCopyIECPLVersionLogicObject): the logic of one
    /// version of a library type whose instances are copies. The steps of creating, instantiating, releasing and
    /// relinking a version are the derived logic's; the version's state, guid and links are its core object's.
    /// </summary>
    public abstract class ByCopyVersionLogicObject : IByCopyVersionObject
    {
        protected ByCopyVersionLogicObject(ICoreObject coreObject)
        {
            CoreObject = coreObject;
        }

        /// <summary>The core object of the version.</summary>
        public ICoreObject CoreObject { get; set; }

        /// <summary>The names under which the version's parts refer to its dependencies, as PopulateDependencyIdentifiers adds them.</summary>
        public DependencyIdentifierCollection DependencyIdentifiers { get; } = new DependencyIdentifierCollection();

        /// <summary>The library type the version stands below.</summary>
        public ITypeObject GetTypeObject() => CoreObject?.GetParent()?.GetLogicObject<ITypeObject>();

        /// <summary>The versions the version's core object depends on.</summary>
        public IEnumerable<IVersionObject> GetDependencies()
        {
            foreach (ICoreObject dependency in CoreObject.GetLinkedObjects(CoreLibraryType.DependsOn))
            {
                IVersionObject version = dependency.GetLogicObject<IVersionObject>();
                if (version != null)
                    yield return version;
            }
        }

        /// <summary>The versions the version's core object links to as its dependencies, whatever their state.</summary>
        protected IEnumerable<IVersionObject> GetDependenciesFromObjectFrame() => GetDependencies();

        /// <summary>The versions whose core objects link to this one as a dependency.</summary>
        protected IEnumerable<IVersionObject> GetDependentsFromObjectFrame() => this.GetDependents();

        /// <summary>Links the version to one more version it depends on.</summary>
        protected void AddDependencyVersion(IVersionObject dependencyVersion)
        {
            CoreObject.AddLink(CoreLibraryType.DependsOn, dependencyVersion.CoreObject);
        }

        /// <summary>The instance of the version already standing in the device; false when there is none.</summary>
        protected bool TryGetExistingInstanceInsideDevice(ICoreObject device, out IInstanceObject instance)
        {
            instance = System.Linq.Enumerable.FirstOrDefault(this.GetInstancesInside(device));
            return instance != null;
        }

        /// <summary>The identity of the version, from its version attributes.</summary>
        public Guid Guid => CoreObject.GetAttributeSet<Siemens.Automation.CommonServices.Library.Model.IVersionInfo>().VersionGuid;

        /// <summary>Whether the version is the one its type instantiates by default.</summary>
        public bool IsDefaultVersion()
        {
            ITypeObject typeObject = GetTypeObject();
            return typeObject != null && typeObject.TryGetDefaultVersion(out IVersionObject defaultVersion) && ReferenceEquals(defaultVersion, this);
        }

        public bool CanInstantiate(IBrowsable target) => CanCreateInstance(target);

        /// <summary>Makes an instance at the target; a target the version can't be instantiated at is an error.</summary>
        public IInstanceObject Instantiate(IBrowsable target)
        {
            if (!CanCreateInstance(target))
                throw new InstantiationException("The version can't be instantiated at the target.");
            return DoCreateInstance(target);
        }

        public void Release() => PerformRelease();

        /// <summary>
        /// Makes the next version of the type, in work, from the test instance: the type's version creator makes its
        /// core object below the type with this version's number, after this version and with its dependencies; the
        /// test instance's content is copied into it and the instance becomes an instance of it; then the derived
        /// logic's steps (<see cref="AfterCreateInWorkCopy"/>).
        /// </summary>
        public IByCopyVersionObject CreateInWorkCopy(IByCopyInstanceObject testInstance)
        {
            ITypeObject typeObject = GetTypeObject();
            var versionCreator = (ILibraryTypeVersionCreator)((IECPLByCopyTypeLogicObject)typeObject).GetIecplTypeSupportProvider().GetVersionCreator();
            IByCopyVersionObject inWorkVersion = versionCreator.CreateVersionCoreObject(typeObject, this.GetVersionNumber()).CoreObject.GetByCopyVersionObjectFromVersionCoreObject();
            inWorkVersion.CoreObject.GetAttributeSet<ICoreLibObjectAttributes>().State = CoreLibObjectState.InWork;
            inWorkVersion.CoreObject.AddLink(Siemens.Automation.CommonServices.Library.Model.ByCopyVersionObject.Previous, CoreObject);
            foreach (IVersionObject dependency in GetDependencies())
                inWorkVersion.CoreObject.AddLink(CoreLibraryType.DependsOn, dependency.CoreObject);
            testInstance.CoreObject.RemoveLink(Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf, CoreObject);
            ((ByCopyInstance)testInstance).CreateVersionContent(inWorkVersion);
            AfterCreateInWorkCopy(testInstance, this, inWorkVersion);
            return inWorkVersion;
        }

        /// <summary>Drops the version: deletes its core object.</summary>
        public void Discard() => CoreObject.Delete();

        /// <summary>
        /// Gives a part of the version's content the proposed improbable name when the version is created, so it
        /// collides with no name of the project.
        /// </summary>
        protected virtual void ResetVersionContentNameOnCreate(ICoreObject part, string proposedImprobableName)
        {
            if (part == null)
                throw new ArgumentNullException(nameof(part));
            (part.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.SetAttribute("Name", proposedImprobableName);
        }

        protected abstract string SetInstanceNameOnInstantiate(IInstanceObject instance, string suggestedName);

        protected abstract bool CanCreateInstance(IBrowsable target);

        protected abstract bool PerformIsDependencyRequiredForInstantiate(IVersionObject dependency);

        protected abstract bool PerformTryGetInstantiationRootForDevice(ICoreObject device, out IBrowsable instantiationRoot);

        protected abstract IInstanceObject DoCreateInstance(IBrowsable target);

        public abstract ImageResource GetIcon();

        protected abstract IVersionConsistencyChecker CreateConsistencyChecker();

        protected abstract void AfterCreateInWorkCopy(IByCopyInstanceObject testInstance, IByCopyVersionObject currentVersion,
            IByCopyVersionObject newInWorkVersion);

        protected abstract IBatch<IInstanceObject> CreateUpdateBatch(IVersionObject target, IEnumerable<IInstanceObject> usagesToUpdate,
            MultilingualText description);

        /// <summary>Marks the version released; the derived logic adds its own steps.</summary>
        protected virtual void PerformRelease()
        {
            CoreObject.GetAttributeSet<ICoreLibObjectAttributes>().State = CoreLibObjectState.Released;
        }

        /// <summary>Gives the version the new guid in its version attributes.</summary>
        protected virtual void PerformChangeGuid(Guid newGuid)
        {
            (CoreObject.GetAttributeSet(typeof(Siemens.Automation.CommonServices.Library.Model.IVersionInfo)) as IGenericAttributeSet)?.SetAttribute("VersionGuid", newGuid);
        }

        protected abstract IEnumerable<IVersionObject> GetAdditionalDependentsToBringInTest();

        protected abstract bool IsVersionCompatible(IVersionObject previousVersionObject);

        protected abstract UpdateDependencyVersionDecision GetUpdateDependencyVersionDecision(bool isProposedDependencyCompatibleWithCurrent);

        protected abstract void PopulateDependencyIdentifiers();

        protected abstract void PerformUpdateDependencyIdentifiers(Guid previousDependencyVersionGuid, IVersionObject newDependencyVersion,
            TypeOfDependencyChange typeOfDependencyChange);

        protected abstract void PerformPostRelinkOperation(IVersionObject oldDependency, IVersionObject newDependency);

        public abstract IVersionSupportProvider GetVersionSupportProvider();

        protected abstract IBatch<IByCopyInstanceObject> CreateHarmonizeInstancesBatch(IEnumerable<IByCopyInstanceObject> instancesToHarmonize,
            bool syncNames, bool syncPaths, IPathHarmonizer libraryHarmonizer, IPathHarmonizer projectHarmonizer,
            IBrowsable libraryTypesRootFolder, MultilingualText batchDescription, IBrowsable optionalDropTarget);

        /// <summary>The browsable extender of the version; false when it has none.</summary>
        protected virtual bool PerformTryGetBrowsableExtender(out IBrowsableExtender browsableExtender)
        {
            browsableExtender = this as IBrowsableExtender;
            return browsableExtender != null;
        }
    }
}
