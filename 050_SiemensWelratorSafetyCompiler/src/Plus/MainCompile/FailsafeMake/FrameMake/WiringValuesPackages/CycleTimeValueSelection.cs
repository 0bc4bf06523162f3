/*
 * Supplies a runtime group's cycle time in whole thousands, rounded up, for a value-DB member
 * whose source targets either its own runtime group or the other one. For its own group, the
 * target's member name selects the maximum or warning cycle time from a lookup table. For the
 * other group, a maximum cycle time is derived from that group's settings and from the kind of
 * organisation block calling its safety main block. Only F-programs with one or two runtime groups
 * are handled, and with one group the other-group value is zero.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System;
using System.Collections.Generic;
using System.Linq;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    internal class CycleTimeValueSelection : IValueSelection
    {
        private const string OtherRuntimegroup = "OtherRuntimegroup";
        private const string Warningcycletime = "WarningCycletime";
        private const string Maximumcycletime = "MaximumCycletime";

        /// <summary>
        /// Keys are the target member names accepted for the own runtime group; any other name
        /// makes the lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Func<IFRuntimegroup, int>> s_RuntimegroupSignatures = new Dictionary<string, Func<IFRuntimegroup, int>>
        {
            {"MaximumCycletime", (rtg => rtg.MaximumCycletime)}, 
            {"WarningCycletime", (rtg => rtg.WarningCycletime)}
        };

        private readonly IRuntimegroupBlFactory m_RuntimegroupBlFactory;

        public CycleTimeValueSelection(IRuntimegroupBlFactory runtimegroupBlFactory)
        {
            m_RuntimegroupBlFactory = runtimegroupBlFactory;
        }

        #region Implementation of IValueSelection

        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            var valueRaw = GetCycleTimeRawFrom(memberSupply);
            // Integer division rounded up: a raw value of 2500 gives 3, and 3000 gives exactly 3.
            var valueComplete = valueRaw / 1000;
            if (valueRaw % 1000 != 0)
                ++valueComplete;
            return valueComplete;
        }

        public long[] GetArrayValues(ValueDbMemberSupply memberSupply)
        {
            // No array values are supplied, so callers always get an empty array.
            return new long[0];
        }

        #region Private

        private int GetCycleTimeRawFrom(ValueDbMemberSupply memberSupply)
        {
            // Must run before Target is read, because it rejects a null source and a source
            // without a target.
            CheckForTargetRuntimeGroup(memberSupply.Source);
            var methodName = memberSupply.Source.Target.MemberName;

            var ownRuntimegroup = memberSupply.Runtimegroup;
            if (memberSupply.Source.Target.Name == OtherRuntimegroup)
            {
                return GetMaxCycORtg(memberSupply, ownRuntimegroup);
            }

            return s_RuntimegroupSignatures[methodName](ownRuntimegroup);
        }

        private int GetMaxCycORtg(ValueDbMemberSupply memberSupply, IFRuntimegroup ownFRuntimegroup)
        {
            var maxCycTimeFRuntimegroup = 0;
            // The data block is cast directly, so a block that is not IHasFcpu raises
            // InvalidCastException.
            var fcpu = (IHasFcpu)memberSupply.DataBlock;

            var fRuntimegroups = fcpu.FCpu.FailsafeProgram.Runtimegroups.ToList();
            if (fRuntimegroups.Count > 2)
            {
                throw new InvalidOperationException("Currently we just support two runtimegroups");
            }
            if (fRuntimegroups.Count == 1)
            {
                return maxCycTimeFRuntimegroup;
            }

            // Single requires exactly one group whose ID differs from the own group's ID.
            var otherRuntimeGroup = fRuntimegroups.Single(t => !(t.RuntimegroupID == ownFRuntimegroup.RuntimegroupID));

            // Holds the other group's main caller; the branches below depend on which kind of
            // organisation block it is.
            var ownMainBlock = otherRuntimeGroup.MainBlocks.SafetyMainCaller as IFOrganisationBlock;
            var ownOb35Cpu = ownMainBlock as IFSynchronousInterruptOrganisationBlock;
            if (ownOb35Cpu != null)
            {
                var runtimegroupValues = m_RuntimegroupBlFactory.CreateRuntimegroupValues(ownOb35Cpu.FCpu);
                // For a synchronous-interrupt caller, the CPU's maximum synchronous cycle delay is
                // added to the other group's maximum cycle time.
                maxCycTimeFRuntimegroup = otherRuntimeGroup.MaximumCycletime + runtimegroupValues.FobSynchronousCycleDelaytimeMax;
            }
            else if (ownMainBlock is IFCyclicInterruptOrganisationBlock)
            {
                maxCycTimeFRuntimegroup = GetMaxCycORtgForCyclicInterrupt(ownFRuntimegroup, otherRuntimeGroup);
            }
            else
            {
                // Any other caller kind uses the other group's maximum cycle time unchanged.
                maxCycTimeFRuntimegroup = otherRuntimeGroup.MaximumCycletime;
            }
            return maxCycTimeFRuntimegroup;
        }

        /// <summary>
        /// Adds phase shift to the other group's maximum cycle time. If the own group is also
        /// called by a cyclic interrupt, only the amount by which the other phase shift exceeds the
        /// own one is added: a maximum of 200 with phases 30 and 10 gives 220, and an equal or
        /// smaller other phase adds nothing. Otherwise the whole other phase shift is added, so the
        /// same numbers give 230.
        /// </summary>
        private int GetMaxCycORtgForCyclicInterrupt(IFRuntimegroup ownFRuntimegroup, IFRuntimegroup otherRuntimeGroup)
        {
            var ownMainBlock = ownFRuntimegroup.MainBlocks.SafetyMainCaller as IFOrganisationBlock;
            var otherMainBlock = otherRuntimeGroup.MainBlocks.SafetyMainCaller as IFOrganisationBlock;
            int maxCycTimeFRuntimegroup = otherRuntimeGroup.MaximumCycletime;
            if (ownMainBlock is IFCyclicInterruptOrganisationBlock)
            {
                if (otherMainBlock.Phaseshift > ownMainBlock.Phaseshift)
                {
                    maxCycTimeFRuntimegroup = (maxCycTimeFRuntimegroup + otherMainBlock.Phaseshift) - ownMainBlock.Phaseshift;
                }
            }
            else
            {
                maxCycTimeFRuntimegroup += otherMainBlock.Phaseshift;
            }
            return maxCycTimeFRuntimegroup;
        }

        private void CheckForTargetRuntimeGroup(IValueSupplySource valueSupplySource)
        {
            if (valueSupplySource == null)
            {
                throw new ArgumentNullException("valueSupplySource");
            }
            if (!valueSupplySource.HasTarget)
            {
                throw new InvalidOperationException("The cycle time supplier needs a target!");
            }
            // Only the target names Runtimegroup and OtherRuntimegroup are accepted.
            if ((!valueSupplySource.Target.Name.Equals("Runtimegroup")) && (!valueSupplySource.Target.Name.Equals(OtherRuntimegroup)))
            {
                throw new InvalidOperationException("The cycle time supplier must point a runtimegroup!");
            }
        }

        #endregion

        #endregion
    }
}
