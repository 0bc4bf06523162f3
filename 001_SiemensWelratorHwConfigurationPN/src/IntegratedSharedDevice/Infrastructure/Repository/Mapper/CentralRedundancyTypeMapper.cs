/*
 * Derives the redundancy type of a central interface from the interface's parent. Both flags are
 * read from that parent: whether HSystemBasics reports it as redundant and whether it reports it
 * as the redundant primary.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class CentralRedundancyTypeMapper
    {
        internal ICentralRedundancyTypeRole Apply(ICoreObject centralInterface)
        {
            if (null == centralInterface) throw new ArgumentNullException("centralInterface");
            // Both flags come from this same parent object, so they always describe one and the
            // same unit.
            var cpu = centralInterface.GetParent();
            return new CentralRedundancyTypeRole(IsHSystem(cpu), IsLeadingCpu(cpu));
        }

        #region Private methods

        private static bool IsHSystem(ICoreObject cpu)
        {
            return HSystemBasics.IsRedundant(cpu);
        }

        private static bool IsLeadingCpu(ICoreObject cpu)
        {
            return HSystemBasics.IsRedundantPrimary(cpu);
        }

        #endregion
    }
}
