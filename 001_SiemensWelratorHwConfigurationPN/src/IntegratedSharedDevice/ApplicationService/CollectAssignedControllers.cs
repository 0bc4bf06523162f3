/*
 * Collects, for one decentral head module given by id, the controller head modules that its IO
 * device connectors are assigned to. Collect loads the head module. GetIODeviceConnectors then
 * lazily walks the head module's decentral interfaces and each interface's connector ids,
 * resolving every id through its own repository. GetControllerHeadmoduleDto turns each connector
 * whose CPU head module resolves into a ControllerHeadmodule DTO. The four injected repositories
 * are only read, never changed.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ApplicationService
{
    internal sealed class CollectAssignedControllers : ICollectAssignedControllers
    {
        /// <summary>
        /// Each repository resolves ids of one object kind, and Collect uses them in a fixed order:
        /// decentral head module, decentral interface, IO device connector, CPU head module.
        /// </summary>
        private readonly IIntegratedSharedDeviceBaseRepository m_DecentralHeadmoduleRepository;
        private readonly IIntegratedSharedDeviceBaseRepository m_DecentralInterfaceRepository;
        private readonly IIntegratedSharedDeviceBaseRepository m_IODeviceConnectorRepository;
        private readonly IIntegratedSharedDeviceBaseRepository m_CPUHeadmoduleRepository;

        /// <summary>
        /// Rejects any null repository up front, so the lookups in Collect and its helpers never
        /// test the repositories for null.
        /// </summary>
        public CollectAssignedControllers(
                IIntegratedSharedDeviceBaseRepository decentralHeadmoduleRepository,
                IIntegratedSharedDeviceBaseRepository decentralInterfaceRepository,
                IIntegratedSharedDeviceBaseRepository ioDeviceConnectorRepository,
                IIntegratedSharedDeviceBaseRepository cpuHeadmoduleRepository
            )
        {
            if (decentralHeadmoduleRepository == null)
            {
                throw new ArgumentNullException("decentralHeadmoduleRepository");
            }

            if (decentralInterfaceRepository == null)
            {
                throw new ArgumentNullException("decentralInterfaceRepository");
            }

            if (ioDeviceConnectorRepository == null)
            {
                throw new ArgumentNullException("ioDeviceConnectorRepository");
            }

            if (cpuHeadmoduleRepository == null)
            {
                throw new ArgumentNullException("cpuHeadmoduleRepository");
            }

            this.m_DecentralHeadmoduleRepository = decentralHeadmoduleRepository;
            this.m_DecentralInterfaceRepository = decentralInterfaceRepository;
            this.m_IODeviceConnectorRepository = ioDeviceConnectorRepository;
            this.m_CPUHeadmoduleRepository = cpuHeadmoduleRepository;
        }

        #region Methods

        /// <summary>
        /// Returns an empty list, never null, for a null or empty id. Connectors with no controller
        /// id, or whose controller id does not resolve, are dropped, so the list can be shorter
        /// than the connector count. For example, two connectors where only one carries a
        /// controller id yield one entry.
        /// </summary>
        public IList<IControllerHeadmodule> Collect(string headModuleId)
        {
            IList<IControllerHeadmodule> result = new List<IControllerHeadmodule>();
            if (string.IsNullOrEmpty(headModuleId))
            {
                return result;
            }

            var headmodule = this.m_DecentralHeadmoduleRepository.GetObjectById<IDecentralHeadmodule>(headModuleId);
            foreach (var ioDeviceConnector in this.GetIODeviceConnectors(headmodule))
            {
                var controllerHeadmodule = this.GetControllerHeadmoduleDto(ioDeviceConnector);
                if (controllerHeadmodule != null)
                {
                    result.Add(controllerHeadmodule);
                }
            }

            return result;
        }

        /// <summary>
        /// Lazy iterator, so the repository lookups run only as Collect enumerates. A null head
        /// module, such as an id that was not found, yields nothing, and Collect then returns an
        /// empty list. Connectors are yielded exactly as the repository returns them, including
        /// null, and GetControllerHeadmoduleDto filters those out.
        /// </summary>
        private IEnumerable<IIODeviceConnector> GetIODeviceConnectors(IDecentralHeadmodule headmodule)
        {
            if (headmodule != null)
            {
                foreach (var ifId in headmodule.SubordinatedDecentralInterfaceRole.DecentralInterfaceIds)
                {
                    var interf = this.m_DecentralInterfaceRepository.GetObjectById<IDecentralInterface>(ifId);
                    foreach (var ioDeviceConnectorId in interf.SubordinatedIODeviceConnectorRole.IODeviceConnectorIds)
                    {
                        yield return this.m_IODeviceConnectorRepository.GetObjectById<IIODeviceConnector>(ioDeviceConnectorId);
                    }
                }
            }
        }


        /// <summary>
        /// Builds the DTO from the CPU head module's name and id plus the connector's own id and
        /// IsESObjectOnly flag. Returns null when the connector, its controller id or the CPU
        /// lookup is null.
        /// </summary>
        private IControllerHeadmodule GetControllerHeadmoduleDto(IIODeviceConnector ioDeviceConnector)
        {
            if (ioDeviceConnector == null)
            {
                return null;
            }

            var controllerHeadmoduleId = ioDeviceConnector.AssignedCentralHeadmoduleRole.ControllerHeadModuleId;
            if (controllerHeadmoduleId != null)
            {
                var cpuHeadmodule = this.m_CPUHeadmoduleRepository.GetObjectById<ICentralHeadmodule>(controllerHeadmoduleId);
                if (cpuHeadmodule != null)
                {
                    return new ControllerHeadmodule(
                                cpuHeadmodule.NameRole.Name,
                                cpuHeadmodule.Id,
                                ioDeviceConnector.Id,
                                ioDeviceConnector.DeviceItemFeatureRole.IsESObjectOnly
                            );
                }
            }

            return null;

        }

        #endregion
    }
}
