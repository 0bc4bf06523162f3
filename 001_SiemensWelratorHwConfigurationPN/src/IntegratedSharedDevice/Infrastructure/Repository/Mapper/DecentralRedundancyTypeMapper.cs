/*
 * Builds a decentral redundancy type role holding one flag: whether HSystemBasics reports the
 * given headmodule as redundant.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class DecentralRedundancyTypeMapper
    {
        internal IDecentralRedundancyTypeRole Apply(ICoreObject decentralHeadmodule)
        {
            if (null == decentralHeadmodule) throw new ArgumentNullException("decentralHeadmodule");
            return new DecentralRedundancyTypeRole(IsR1(decentralHeadmodule));
        }

        #region Private methods

        /// <summary>
        /// The flag is read from the headmodule itself, whereas CentralRedundancyTypeMapper reads
        /// its flags from the parent of a central interface.
        /// </summary>
        private bool IsR1(ICoreObject decentralHeadmodule)
        {
            return HSystemBasics.IsRedundant(decentralHeadmodule);
        }
        #endregion
    }
}
