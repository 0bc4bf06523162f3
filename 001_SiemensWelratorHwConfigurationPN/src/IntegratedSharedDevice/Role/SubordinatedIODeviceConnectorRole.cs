/*
 * Holds the ids of subordinated IO device connectors, and the constructor rejects a null sequence.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    using System;
    using System.Collections.Generic;

    internal sealed class SubordinatedIODeviceConnectorRole : ISubordinatedIODeviceConnectorRole
    {
        public IEnumerable<string> IODeviceConnectorIds { get; }

        public SubordinatedIODeviceConnectorRole(IEnumerable<string> ioDeviceConnectorIds)
        {
            if (ioDeviceConnectorIds == null)
            {
                throw new ArgumentNullException(nameof(ioDeviceConnectorIds));
            }

            // Keeps the caller's sequence rather than a copy, so readers see later changes to it
            // and re-run a lazy query.
            IODeviceConnectorIds = ioDeviceConnectorIds;
        }
    }
}
