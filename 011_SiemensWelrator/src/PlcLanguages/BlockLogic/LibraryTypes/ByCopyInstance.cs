using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Instance;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// An instance copied from a library type version, on its core object (base of
    /// <see cref="ByCopyInstanceLogicObject"/>). The derived logic tells its dependents, its preparation batch,
    /// the content of a new version and whether it still fits a previous version; the checks here are the
    /// ones that hold for every instance.
    /// </summary>
    public abstract class ByCopyInstance : IByCopyInstanceObject, IInstanceObject
    {
        private IInstanceDependencyProvider m_DependencyProvider;

        protected ByCopyInstance(ICoreObject coreObject)
        {
            CoreObject = coreObject;
        }

        /// <summary>The core object of the instance.</summary>
        public ICoreObject CoreObject { get; }

        /// <summary>The dependency provider of the instance, created once.</summary>
        public IInstanceDependencyProvider GetDependencyProvider()
        {
            return m_DependencyProvider ?? (m_DependencyProvider = CreateInstanceDependencyProvider());
        }

        /// <summary>The instances that depend on this one, as the derived logic finds them.</summary>
        public IEnumerable<IInstanceObject> GetDependents()
        {
            return PerformGetDependents();
        }

        /// <summary>The instances this one depends on, from its dependency provider.</summary>
        public IEnumerable<IInstanceObject> GetDependencies()
        {
            return GetDependencyProvider().GetDependencies();
        }

        /// <summary>An instance can be deleted while its core object can be changed.</summary>
        public virtual bool GetCanDelete()
        {
            return !CoreObject.IsReadOnly;
        }

        /// <summary>An instance can be cut from its type while its core object can be changed.</summary>
        public virtual bool CanDisconnect()
        {
            return !CoreObject.IsReadOnly;
        }

        /// <summary>
        /// The batch that prepares this instance before a type version is created from it; the batch finds the
        /// instances it depends on itself.
        /// </summary>
        public IBatch<IByCopyInstanceObject> GetPreparationBatch()
        {
            return CreatePreparationBatch(new IByCopyInstanceObject[] { this });
        }

        protected abstract IInstanceDependencyProvider CreateInstanceDependencyProvider();

        /// <summary>The support provider of the instance's kind (code block, user data type), made by the derived logic.</summary>
        protected abstract IInstanceSupportProvider GetInstanceServiceProvider();

        protected abstract IEnumerable<IInstanceObject> PerformGetDependents();

        protected abstract IBatch<IByCopyInstanceObject> CreatePreparationBatch(IEnumerable<IByCopyInstanceObject> instances);

        /// <summary>Nothing to prepare on every instance; the derived logic adds its own checks.</summary>
        protected virtual bool PerformPrepare()
        {
            return true;
        }

        /// <summary>Every instance may become a version; the derived logic adds its own checks.</summary>
        protected virtual bool PerformCanCreateVersion()
        {
            return true;
        }

        /// <summary>
        /// Cuts the instance from its type. The links to cut are the core object's, so the derived logic cuts
        /// them; nothing is kept here that would need resetting.
        /// </summary>
        protected virtual void PerformDisconnect()
        {
        }

        /// <summary>Copies the instance's content into the version, which it then is an instance of.</summary>
        internal void CreateVersionContent(IByCopyVersionObject versionObject) => PerformCreateVersionContent(versionObject);

        protected abstract void PerformCreateVersionContent(IByCopyVersionObject versionObject);

        protected abstract bool IsInstanceCompatible(IVersionObject previousVersionObject);
    }
}
