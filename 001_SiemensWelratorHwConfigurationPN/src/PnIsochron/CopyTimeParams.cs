using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
    /// <summary>
    /// The copy times of the isochronous central station of a CPU, read from the CPU anew on every access (in ns):
    /// the data cycle (TDC) is its send clock ("PnIoSendClockFactor" steps of 31250 ns), the least one (TDCmin) is
    /// "PnIsoT_DC_BASE" times "PnIsoT_DC_MIN" steps; the partitions are those of its clock-synchronous modules
    /// ("AssignedPipNumbers").
    /// </summary>
    internal class CopyTimeParams : ICopyTimeParams
    {
        private const long c_SendClockStepNs = 31250L;

        private readonly ICoreObject m_Cpu;

        public CopyTimeParams(ICoreObject cpu)
        {
            m_Cpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
        }

        private IConfigObject Cpu => m_Cpu.GetConfigObject();

        public int CountOfIsochronPIPs
        {
            get
            {
                IArrayAccess<uint> pips = Cpu.AttributeAccess.GetArrayAttribute<uint>("AssignedPipNumbers", new AttributeAccessCode(), null);
                return pips == null ? 0 : pips.CountEntries();
            }
        }

        public long TDC => Cpu.AttributeAccess.GetAnyAttribute("PnIoSendClockFactor", new AttributeAccessCode(), 0L) * c_SendClockStepNs;

        public long TDCMin
        {
            get
            {
                // Both factors default to 1 when absent, as in the isochronous page's T_DC minimum.
                long dcBase = Cpu.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoT_DC_BASE, new AttributeAccessCode(), 1L);
                long dcMinFactor = Cpu.AttributeAccess.GetAnyAttribute(PropertyConstants.PnIsoT_DC_MIN, new AttributeAccessCode(), 1L);
                return dcBase * dcMinFactor * c_SendClockStepNs;
            }
        }

        public bool IsTDCLessThanTDCMin => TDC < TDCMin;
    }
}
