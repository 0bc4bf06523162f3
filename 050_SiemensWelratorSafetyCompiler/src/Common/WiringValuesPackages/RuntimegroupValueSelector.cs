/*
 * Exposes five scalar values of an IFRuntimegroup by member name: its ID, overall signature,
 * compile time as a tick count, the SysAckOpAckId and a designated cycle time taken from its
 * safety main caller block.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	using Siemens.Welrator.Safety.Interface.FOM;
	using System;

    internal class RuntimegroupValueSelector : ValueSelectorBase
    {
        private readonly IFRuntimegroup m_Runtimegroup;

        public RuntimegroupValueSelector(IFRuntimegroup runtimegroup)
        {
            if (runtimegroup == null)
            {
                throw new ArgumentNullException(nameof(runtimegroup));
            }
            this.m_Runtimegroup = runtimegroup;
        }

        protected override void Init()
        {
            this.Add("RuntimegroupID", () => this.GetRuntimegroupID());
            this.Add("OverallSignature", () => this.GetOverallSignature());
            this.Add("CompileTime", () => this.GetCompileTimeTicks());
            this.Add("SystemAckOpAckID", () => this.GetSystemAckOpAckId());
            // The getter returns int, which widens to long, so this entry binds the scalar
            // overload.
            this.Add("DesignatedCycleTime", () => GetDesignatedCycleTime());
        }

        private int GetDesignatedCycleTime()
        {
            if(m_Runtimegroup != null && 
                this.m_Runtimegroup.MainBlocks.HasSafetyMainCaller)
            {
                // The cast assumes the safety main caller is an IFOrganisationBlock and throws
                // InvalidCastException otherwise.
                var adjCycle = (IFOrganisationBlock)this.m_Runtimegroup.MainBlocks.SafetyMainCaller;

                // Integer division truncates: a cycle time of 2500 gives 2.
                return adjCycle.CycleTime / 1000;
            }    
            
            // Without a safety main caller the cycle time reads as 0.
            return default;
        }

        private long GetRuntimegroupID()
        {
            return this.m_Runtimegroup.RuntimegroupID;
        }

        private long GetOverallSignature()
        {
            return this.m_Runtimegroup.OverallSignature;
        }

        private long GetCompileTimeTicks()
        {
            return this.m_Runtimegroup.CompileTime.Ticks;
        }


        private long GetSystemAckOpAckId()
        {
            return this.m_Runtimegroup.SysAckOpAckId;
        }

    }
}
