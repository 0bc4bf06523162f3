/*
 * Aspect for ordinary interface submodules with a fixed target of two IO connectors. The
 * constructor resolves the submodule by ID, and the current count and default connector ID are
 * read from its IO devices on each access.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.Aspects
{
    /// <inheritdoc />
    internal class StandardInterfaceBLAspect : IDecentralInterfaceSubmoduleBLAspect
    {
        /// <summary>
        /// Target count; the service's loop creates IO devices until the submodule holds two, or
        /// stops earlier when a creation fails.
        /// </summary>
        private const int s_DefaultNumberOfIODeviceConnectors = 2;
        private readonly ICoreObject m_InterfaceSubmodule;

        /// <inheritdoc />
        public string ID { get; }

        /// <inheritdoc />
        public int CurrentNumberOfIOConnectors => m_InterfaceSubmodule.GetIODevices().Count;

        /// <inheritdoc />
        public string DefaultIOConnectorId
        {
            get
            {
                // Null when no IO device exists yet, which makes
                // EnsureAllNeededIODevicesAreCreated return false.
                var ioDevice = m_InterfaceSubmodule.GetIODevice();
                if (ioDevice == null)
                    return null;

                return ioDevice.Id.ToString();
            }
        }

        /// <inheritdoc />
        public int NumberOfIOConnectorsToCreate => s_DefaultNumberOfIODeviceConnectors;

        /// <inheritdoc />
        public StandardInterfaceBLAspect(IRepository repository, string id)
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            m_InterfaceSubmodule = repository.GetObjectByID(id);
            ID = id;
        }
    }
}
