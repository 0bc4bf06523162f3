/*
 * Represents a decentral headmodule as an immutable object holding its id and three roles: its
 * redundancy type, its redundant partner and the decentral interfaces below it. The roles are
 * built elsewhere and handed in whole. The class only validates and stores them, exposing each
 * through a get-only property.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class DecentralHeadmodule : IDecentralHeadmodule
    {
        #region Construction

        public DecentralHeadmodule(string id,
                                   IDecentralRedundancyTypeRole decentralRedundancyTypeRole,
                                   IRedundantPartnerRole redundantPartnerRole,
                                   ISubordinatedDecentralInterfaceRole subordinatedDecentralInterfaceRole)
        {
            // Arguments are checked in parameter order, so with several nulls the exception names
            // the first one. An empty id passes.
            if (null == id) throw new ArgumentNullException("id");
            if (null == decentralRedundancyTypeRole) throw new ArgumentNullException("decentralRedundancyTypeRole");
            if (null == redundantPartnerRole) throw new ArgumentNullException("redundantPartnerRole");
            if (null == subordinatedDecentralInterfaceRole) throw new ArgumentNullException("subordinatedDecentralInterfaceRole");

            this.Id = id;
            this.DecentralRedundancyTypeRole = decentralRedundancyTypeRole;
            this.RedundantPartnerRole = redundantPartnerRole;
            this.SubordinatedDecentralInterfaceRole = subordinatedDecentralInterfaceRole;
        }
        #endregion
        #region Implementation of IBaseDomainObject

        /// <inheritdoc />
        public string Id { get; }
        #endregion

        public IDecentralRedundancyTypeRole DecentralRedundancyTypeRole { get; }

        /// <summary>
        /// Never null once constructed, because of the check above.
        /// </summary>
        public IRedundantPartnerRole RedundantPartnerRole { get; }

        public ISubordinatedDecentralInterfaceRole SubordinatedDecentralInterfaceRole { get; }
    }

}
