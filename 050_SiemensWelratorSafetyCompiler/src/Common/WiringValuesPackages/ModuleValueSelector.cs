/*
 * Maps ten member names to scalar values read from an IFModule's ModuleInformation,
 * ModuleInformationExtension and DataStructure, each fetched from the module only when the base
 * class invokes its getter. Every getter returns long, so all entries sit in the scalar table and
 * are read with GetValue; GetArrayValues finds none of them.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	using Siemens.Welrator.Safety.Interface.FOM;
	using System;

    internal class ModuleValueSelector : ValueSelectorBase
    {
        private readonly IFModule m_Module;

        /// <summary>
        /// Rejects null at once, so the getters can dereference the module without checks.
        /// </summary>
        public ModuleValueSelector(IFModule module)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }
            this.m_Module = module;
        }

        /// <summary>
        /// The key strings must match the member names callers pass in exactly, since lookup uses
        /// the default case-sensitive comparer; where a key differs from its getter's name, as
        /// BaseIdDelayed does, callers use the key.
        /// </summary>
        protected override void Init()
        {
            this.Add("Passivation", () => this.GetPassivation());
            this.Add("MonitoringTime", () => this.GetMonitoringTime());
            this.Add("LogicalAdr", () => this.GetLogicalAdr());
            this.Add("InputBaseAddress", () => this.GetInputBaseAddress());
            this.Add("LengthByteInWithFailsafe", () => this.GetLengthByteInWithFailsafe());
            this.Add("LengthByteOutWithFailsafe", () => this.GetLengthByteOutWithFailsafe());
            this.Add("ChannelMaskIn", () => this.GetChannelMaskIn());
            this.Add("ChannelMaskOut", () => this.GetChannelMaskOut());
            this.Add("F_WD_Time2", () => this.GetF_WD_Time2());
            this.Add("BaseIdDelayed", () => this.GetF_SD_Time2Baseid());
        }

        private long GetF_SD_Time2Baseid()
        {
            // Encodes the flag as a number: true gives 1 and false gives 0, widened from uint to
            // long.
            return this.m_Module.ModuleInformationExtension.IsBaseIdDelayed ? 1U : 0U;
        }

        private long GetPassivation()
        {
            return this.m_Module.ModuleInformationExtension.F_Passivation;
        }

        private long GetMonitoringTime()
        {
            return this.m_Module.ModuleInformation.MonitoringTime;
        }

        private long GetLogicalAdr()
        {
            return this.m_Module.ModuleInformation.LogicalAdr;
        }

        private long GetInputBaseAddress()
        {
            return this.m_Module.ModuleInformation.InputBaseAddress;
        }

        private long GetLengthByteInWithFailsafe()
        {
            return this.m_Module.DataStructure.LengthByteInWithFailsafe;
        }

        private long GetLengthByteOutWithFailsafe()
        {
            return this.m_Module.DataStructure.LengthByteOutWithFailsafe;
        }

        private long GetChannelMaskIn()
        {
            return this.m_Module.ModuleInformation.ChannelMaskIn;
        }

        private long GetChannelMaskOut()
        {
            return this.m_Module.ModuleInformation.ChannelMaskOut;
        }

        private long GetF_WD_Time2()
        {
            return this.m_Module.ModuleInformationExtension.F_WD_Time2;
        }
    }
}
