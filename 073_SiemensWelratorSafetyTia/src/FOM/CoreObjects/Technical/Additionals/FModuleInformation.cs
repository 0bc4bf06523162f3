/*
 * Exposes a module's parameter attributes by reading them through the model's ModuleInfo on every
 * access, and casts several of them to uint. The input and output base addresses depend on whether
 * the CPU is a plus PLC, as reported by IecplUtilitiesWrapper. That check is made once and
 * remembered for the life of the object. When the CPU is not a plus PLC, both addresses fall back
 * to LogicalAdr.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Model;

    internal class FModuleInformation : IFModuleInformation
    {
        /// <summary>
        /// Null until the first base-address read; it is never reset afterwards.
        /// </summary>
        private bool? m_IsBehindPlusPlc;

        public FModuleInformation(IFModuleModel fModuleModel)
        {
            if (fModuleModel == null)
            {
                throw new ArgumentNullException(nameof(fModuleModel));
            }
            FModuleModel = fModuleModel;
        }

        private IFModuleInfo ModuleInfo => FModuleModel.ModuleInfo;

        private IFModuleModel FModuleModel { get; }

        public uint ChannelMaskIn => (uint)ModuleInfo.ChannelMaskIn;

        public uint ChannelMaskOut => (uint)ModuleInfo.ChannelMaskOut;

        public int ChannelPassivation => ModuleInfo.ChannelPassivation;

        public int ChannelPassivationSupported => ModuleInfo.ChannelPassivationSupported;

        public uint FParVersionMode => (uint)ModuleInfo.FParVersionMode;

        public int LogicalAdr => ModuleInfo.LogicalAdr;

        public int ModuleCRC => ModuleInfo.ModuleCRC;

        public string ModuleId => ModuleInfo.ModuleId;

        public int ModuleType => ModuleInfo.ModuleType;

        public uint MonitoringTime => (uint)ModuleInfo.MonitoringTime;

        public bool UsesOperatorAck => ModuleInfo.UsesOperatorAck;

        /// <summary>
        /// Behind a non-plus CPU, the input and output addresses are the same value, LogicalAdr.
        /// </summary>
        public uint InputBaseAddress => IsBehindPlusPlc ? ModuleInfo.InputBaseAddress : GetLogicalAdr();

        public uint OutputBaseAddress => IsBehindPlusPlc ? ModuleInfo.OutputBaseAddress : GetLogicalAdr();

        private bool IsBehindPlusPlc => m_IsBehindPlusPlc ?? (m_IsBehindPlusPlc =IecplUtilitiesWrapper.GetInstance().IsPlusPLC(FModuleModel.CpuCore)).GetValueOrDefault();

        /// <summary>
        /// Convert.ToUInt32 throws OverflowException if LogicalAdr is negative.
        /// </summary>
        private uint GetLogicalAdr()
        {
            return Convert.ToUInt32(LogicalAdr);
        }
    }
}
