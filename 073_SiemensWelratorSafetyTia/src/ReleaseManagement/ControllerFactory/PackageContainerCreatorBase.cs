using System;
using Siemens.Automation.CommonServices.ReleaseManagement;

namespace Siemens.Welrator.Safety.Tia.ReleaseManagement.ControllerFactory
{
    /// <summary>
    /// Base Implementation of the <see cref="IPackageContainerCreator"/>.
    /// </summary>
    internal abstract class PackageContainerCreatorBase : IPackageContainerCreator
    {
        /// <summary>
        /// Both dependencies are required and checked in the constructor.
        /// </summary>
        private readonly IPackageContainerSupport m_PackageContainerSupport;
        private readonly IPackageContainerService m_PackageContainerService;

        /// <summary>
        /// Each derived creator names one container; the version is the same for all of them.
        /// </summary>
        protected abstract string GetNameOfPackageContainer();

        protected PackageContainerCreatorBase(IPackageContainerSupport packageContainerSupport,
            IPackageContainerService packageContainerService)
        {
            if (packageContainerSupport == null)
                throw new ArgumentNullException(nameof(packageContainerSupport));
            if (packageContainerService == null)
                throw new ArgumentNullException(nameof(packageContainerService));

            m_PackageContainerSupport = packageContainerSupport;
            m_PackageContainerService = packageContainerService;
        }

        private string GetVersionOfPackageContainer()
        {
            // Must stay equal to the version used by GetSafetyPackageContainer.
            return "2.0.0.0.0";
        }

        /// <summary>
        /// Adds the package container to the project.
        /// </summary>
        /// <remarks>
        /// During rollback of a controller there might be no package container available.
        /// <para />
        /// There can also be no package container available if the project does not consist Safety programme that supports release management.
        /// </remarks>
        public virtual bool AddPackageContainerToProject()
        {
            // Adding and removing look the container up the same way, so a creator removes exactly
            // what it would add.
            var nameOfPackageContainer = GetNameOfPackageContainer();
            var versionOfPackageContainer = GetVersionOfPackageContainer();
            var packageContainer = m_PackageContainerService.GetPackageContainer(nameOfPackageContainer,
                new PackageVersion(versionOfPackageContainer));
            if (packageContainer != null)
            {
                m_PackageContainerSupport.Add(packageContainer);
                return true;
            }

            // False means no container is available, for instance during a controller rollback.
            return false;
        }

        public virtual void RemovePackageContainerFromProject()
        {
            var nameOfPackageContainer = GetNameOfPackageContainer();
            var versionOfPackageContainer = GetVersionOfPackageContainer();
            var packageContainer = m_PackageContainerService.GetPackageContainer(nameOfPackageContainer,
                new PackageVersion(versionOfPackageContainer));
            // Missing containers are ignored, so removing is harmless when nothing was added.
            if (packageContainer != null)
                m_PackageContainerSupport.Remove(packageContainer);
        }
    }
}
