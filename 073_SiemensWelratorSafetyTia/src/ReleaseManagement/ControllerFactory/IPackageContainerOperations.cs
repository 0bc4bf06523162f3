/*
 * Declares adding and removing a package container in a project, and a factory giving one creator
 * per F-CPU or the set to remove from V14.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.ReleaseManagement.ControllerFactory
{

    public interface IPackageContainerCreator
    {
        bool AddPackageContainerToProject();
        void RemovePackageContainerFromProject();
    }

    public interface IPackageContainerCreatorFactory
    {
        IPackageContainerCreator GetPackageContainerCreator(IFCpu fCpu);
        IEnumerable<IPackageContainerCreator> GetPackageContainersToRemoveFromV14(IFCpu fCpu);
    }
}
