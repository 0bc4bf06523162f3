/*
 * Looks up a headmodule's redundant partner through HSystemBasics and wraps the partner's id in a
 * role.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;
    using Siemens.Automation.ObjectFrame;

    internal sealed class RedundantPartnerMapper
    {
        internal IRedundantPartnerRole Apply(ICoreObject headmodule)
        {
            if (null == headmodule) throw new ArgumentNullException("headmodule");
            var redundantPartner = GetRedundantPartner(headmodule);
            // No partner yields a role with a null id, so a headmodule without a partner still
            // gets the non-null role that DecentralHeadmodule's constructor requires.
            if(null == redundantPartner) return new RedundantPartnerRole(null);
            return new RedundantPartnerRole(redundantPartner.Id.ToString());
        }

        #region Private methods

        private ICoreObject GetRedundantPartner(ICoreObject headmodule)
        {
            return HSystemBasics.GetRedundantPartner(headmodule);
        }
        #endregion
    }
}
