/*
 * Collects the ids of the IO devices below a decentral interface into a subordinated IO device
 * connector role.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;
    using Siemens.Automation.ObjectFrame;

    internal sealed class SubordinatedIODeviceConnectorMapper
    {
        internal ISubordinatedIODeviceConnectorRole Apply(ICoreObject decentralInterface)
        {
            if (null == decentralInterface) throw new ArgumentNullException("decentralInterface");
            // The ids come from an iterator, so GetIODevices runs when the returned sequence is
            // enumerated, not here, and runs again on each enumeration.
            return new SubordinatedIODeviceConnectorRole(GetIODeviceIds(decentralInterface));
        }

        #region Private methods
        private IEnumerable<string> GetIODeviceIds(ICoreObject decentralInterface)
        {
            var ioDevices = NavigationUtilities.GetIODevices(decentralInterface);
            if (null != ioDevices)
            {
                // The foreach casts each element to ICoreObject. A null collection gives an empty
                // sequence.
                foreach (ICoreObject ioDevice in ioDevices)
                {
                    yield return ioDevice.Id.ToString();
                }
            }
        }

        #endregion
    }
}
