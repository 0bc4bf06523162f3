using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>The isochronous mode of a CPU (central): where its send clock can come from and which factors it supports.</summary>
    public class IsoCentralCpu : IIsoCentralCpu
    {
        private readonly ICoreObject m_Cpu;

        public IsoCentralCpu(ICoreObject cpu)
        {
            m_Cpu = cpu;
        }

        /// <summary>The factors the CPU states (its "PnIoSuppSCF" attributes; 32 where it states none).</summary>
        public IList<long> SupportedSendClockFactors =>
            m_Cpu == null ? new List<long>() : Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility.GetSupportedSendClockFactors(m_Cpu.GetConfigObject());

        public IList<int> SyncModePositionNumbers
        {
            get
            {
                List<int> positionNumbers = new List<int> { 0 };
                if (m_Cpu == null)
                {
                    return positionNumbers;
                }
                using (ICoreObjectCollection elements = m_Cpu.GetLinkedObjects(DeviceItemData.Elements))
                {
                    positionNumbers.AddRange(elements.Cast<ICoreObject>()
                        .Where(element => DeviceItemType.IsInterfaceSubmodule(element) && element.GetIOSystemFromIOContollerInterfaceSubmodule() != null)
                        .Select(element => element.GetPositionNumber()));
                }
                return positionNumbers;
            }
        }
    }
}
