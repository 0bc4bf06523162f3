/*
 * Chooses the creators that add and remove Safety package containers for an F-CPU.
 * GetPackageContainerCreator picks one creator for the current Safety compatibility version.
 * GetPackageContainersToRemoveFromV14 lists creators for the older containers from V14 to V20.
 * Both methods take the package-container support from the F-CPU's fail-safe program and resolve
 * the package-container service from the DLCs bound in RegisterServices.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.ReleaseManagement.ControllerFactory
{
    internal class PackageContainerCreatorFactory : AbstractFactory, IPackageContainerCreatorFactory
    {
        public PackageContainerCreatorFactory(IServiceContainer serviceContainer) 
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IPackageContainerService>(Dlcs.PackageContainerService);
            Register<IReleaseManagementService>(Dlcs.ReleaseManagementService);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
        }

        IPackageContainerCreator IPackageContainerCreatorFactory.GetPackageContainerCreator(IFCpu fCpu)
        {
            // A null F-CPU is rejected before its fail-safe program is read.
            if (fCpu == null) throw new ArgumentNullException(nameof(fCpu));

            // Find out the project version of Safety.
            var packageContainerSupport =
                FomServiceExtraction.GetServiceOf<IPackageContainerSupport>(fCpu.FailsafeProgram);
            var packageContainerService = Resolve<IPackageContainerService>();
            var releaseManagementService = Resolve<IReleaseManagementService>();
            var version = Resolve<IFailsafeReleaseManagementService>().SafetyCompatibilityVersion;
            // Only major version 21 has a creator. A compatibility version of 21.x yields a
            // PackageContainerV21Creator, while 20.x falls through to the exception below.
            if (version.Major == 21)
            {
                return new PackageContainerV21Creator(packageContainerSupport, packageContainerService);
            }

            // The message shows the project compatibility version from the release management
            // service, which is resolved only for this text.
            throw new InvalidOperationException(string.Format(
                "No Package Container for Safety {0} available.", releaseManagementService.ProjectCompatibilityVersion));
        }

        /// <summary>
        /// Returns ten creators, one for each earlier container from PlusV14 through V20. The V21
        /// container is not among them, so removing all of these keeps the current container. This
        /// lets an upgrade add the V21 container first and then remove the old ones.
        /// </summary>
        IEnumerable<IPackageContainerCreator> IPackageContainerCreatorFactory.GetPackageContainersToRemoveFromV14(
            IFCpu fCpu)
        {
            if (fCpu == null) throw new ArgumentNullException(nameof(fCpu));

            var packageContainerSupport =
                FomServiceExtraction.GetServiceOf<IPackageContainerSupport>(fCpu.FailsafeProgram);
            var packageContainerService = Resolve<IPackageContainerService>();

            // List all old package containers 
            var packageContainers = new List<IPackageContainerCreator>
            {
                new PackageContainerPlusV14Creator(packageContainerSupport, packageContainerService),
                new PackageContainerV14Sp1Creator(packageContainerSupport, packageContainerService),
                new PackageContainerPlusV15Creator(packageContainerSupport, packageContainerService),
                new PackageContainerV15_1Creator(packageContainerSupport, packageContainerService),
                new PackageContainerV16Creator(packageContainerSupport, packageContainerService),
                new PackageContainerV17Creator(packageContainerSupport, packageContainerService),
                new PackageContainerV18Creator(packageContainerSupport, packageContainerService),
                new PackageContainerV18Sp1Creator(packageContainerSupport, packageContainerService),
                new PackageContainerV19Creator(packageContainerSupport, packageContainerService),
                new PackageContainerV20Creator(packageContainerSupport, packageContainerService)
            };
            // A new list is built on each call; whether each container is actually present in the
            // project is not checked here.
            return packageContainers;
        }
    }
}
