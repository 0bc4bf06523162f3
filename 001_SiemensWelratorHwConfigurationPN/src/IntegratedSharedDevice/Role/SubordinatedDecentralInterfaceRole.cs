/*
 * Holds the ids of subordinated decentral interfaces, and the constructor rejects a null sequence.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    using System;
    using System.Collections.Generic;

    internal sealed class SubordinatedDecentralInterfaceRole : ISubordinatedDecentralInterfaceRole
    {
        public IEnumerable<string> DecentralInterfaceIds { get; }

        public SubordinatedDecentralInterfaceRole(IEnumerable<string> decentralInterfaceIds)
        {
            if (decentralInterfaceIds == null)
            {
                throw new ArgumentNullException(nameof(decentralInterfaceIds));
            }

            // Keeps the caller's sequence rather than a copy, so readers see later changes to it
            // and re-run a lazy query.
            DecentralInterfaceIds = decentralInterfaceIds;
        }
    }
}
