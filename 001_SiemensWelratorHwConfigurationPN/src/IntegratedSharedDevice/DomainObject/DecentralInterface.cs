/*
 * Immutable decentral interface holding its id and the role listing the IO device connectors
 * subordinated to it; both are checked for null in the constructor and are read-only afterwards.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class DecentralInterface : IDecentralInterface
    {
        #region Construction

        public DecentralInterface(string id,
                                  ISubordinatedIODeviceConnectorRole subordinatedIODeviceConnectorRole)
        {
            // Only null is rejected. The order of the assignments below, role before id, has no
            // effect, since both are get-only auto-properties set once.
            if (null == id) throw new ArgumentNullException("id");
            if (null == subordinatedIODeviceConnectorRole) throw new ArgumentNullException("subordinatedIODeviceConnectorRole");
            this.SubordinatedIODeviceConnectorRole = subordinatedIODeviceConnectorRole;
            this.Id = id;
        }
        #endregion
        #region Implementation of IBaseDomainObject

        /// <inheritdoc />
        public string Id { get; }
        #endregion

        public ISubordinatedIODeviceConnectorRole SubordinatedIODeviceConnectorRole { get; }
    }
}
