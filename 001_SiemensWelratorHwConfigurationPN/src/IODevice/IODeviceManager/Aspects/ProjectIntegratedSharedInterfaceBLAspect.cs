/*
 * Describes an interface submodule whose target IO connector count comes from its config attribute
 * PnIoMaxNumberOfAR, never below 2. The constructor resolves the submodule by ID through the
 * repository. The current count and the default connector ID are read from the submodule's IO
 * devices on every access. The target is computed on first read and then kept for the life of the
 * instance.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.Aspects
{
    /// <inheritdoc />
    internal class ProjectIntegratedSharedInterfaceBLAspect : IDecentralInterfaceSubmoduleBLAspect
    {
        /// <summary>
        /// Floor for the target count, and the fallback passed to the attribute read when the
        /// attribute cannot be read.
        /// </summary>
        private const int s_DefaultNumberOfIODeviceConnectors = 2;
        private readonly ICoreObject m_InterfaceSubmodule;
        /// <summary>
        /// Deferred so the config object and attribute are read only when the target is first
        /// requested; the value then stays fixed even if the attribute changes later.
        /// </summary>
        private Lazy<int> m_NumberOfIOConnectorsToCreate;

        /// <inheritdoc />
        public string ID { get; }

        /// <inheritdoc />
        public int CurrentNumberOfIOConnectors => m_InterfaceSubmodule.GetIODevices().Count;

        /// <inheritdoc />
        public int NumberOfIOConnectorsToCreate => m_NumberOfIOConnectorsToCreate.Value;

        /// <inheritdoc />
        public string DefaultIOConnectorId
        {
            get
            {
                // Null when the submodule has no IO device, in which case
                // EnsureAllNeededIODevicesAreCreated returns false because there is no connector
                // to copy from.
                var ioDevice = m_InterfaceSubmodule.GetIODevice();
                if (ioDevice == null)
                    return null;

                return ioDevice.Id.ToString();
            }
        }

        /// <inheritdoc />
        public ProjectIntegratedSharedInterfaceBLAspect(IRepository repository, string id)
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            // The result is stored as returned and may be null when the ID is not found; the lazy
            // target guards this with the null-conditional call.
            m_InterfaceSubmodule = repository.GetObjectByID(id);
            ID = id;

            m_NumberOfIOConnectorsToCreate = new Lazy<int>(() =>
                                                           {
                                                               IConfigBase config = m_InterfaceSubmodule?.GetConfigObject();
                                                               if (config != null)
                                                               {
                                                                   var value = config.AttributeAccess.GetAnyAttribute("PnIoMaxNumberOfAR", new AttributeAccessCode(), s_DefaultNumberOfIODeviceConnectors);
                                                                   // Example: attribute 4 gives 4; attribute 1, or a
                                                                   // missing attribute falling back to 2, gives 2.
                                                                   return Math.Max(s_DefaultNumberOfIODeviceConnectors, value);
                                                               }

                                                               // No config object gives a target of 0, so the
                                                               // service's create loop does not run.
                                                               return 0;
                                                           });
        }
    }
}
