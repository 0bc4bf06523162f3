/*
 * Collects the ids of the interface submodules below a headmodule into a subordinated decentral
 * interface role.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;
    using Siemens.Automation.ObjectFrame;

    internal sealed class SubordinatedDecentralInterfaceMapper
    {
        internal ISubordinatedDecentralInterfaceRole Apply(ICoreObject headmodule)
        {
            if (null == headmodule) throw new ArgumentNullException("headmodule");
            // The argument check runs at once, but the id sequence is lazy. NavigationUtilities is
            // queried only when the sequence is enumerated, and again each time it is enumerated.
            return new SubordinatedDecentralInterfaceRole(GetDecentralInterfaceIds(headmodule));
        }

        #region Private methods
        private IEnumerable<string> GetDecentralInterfaceIds(ICoreObject headmodule)
        {
            var des = NavigationUtilities.GetInterfaceSubmodules(headmodule);
            // A null submodule collection yields an empty sequence.
            if (null != des)
            {
                foreach (ICoreObject de in des)
                {
                    yield return de.Id.ToString();
                }
            }
        }

        #endregion
    }
}
