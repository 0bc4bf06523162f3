/*
 * Answers the IIsoCentralCpu questions for one CPU by walking its interface submodules each time a
 * property is read. Nothing is cached, so each read reflects the configuration at that moment. A
 * null CPU gives an empty factor list and a sync mode list holding only 0.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>
    /// The isochronous central of a CPU: the send clock factors of its local send clock, those its PROFINET interfaces
    /// support (in ascending order).
    /// </summary>
    public class IsoCentralCpu : IIsoCentralCpu
    {
        private readonly ICoreObject m_Cpu;

        public IsoCentralCpu(ICoreObject cpu)
        {
            m_Cpu = cpu;
        }

        public IList<long> SupportedSendClockFactors
        {
            get
            {
                if (m_Cpu == null)
                {
                    return new List<long>();
                }
                // Joins the factors of all interfaces, dropping duplicates and sorting ascending:
                // interfaces offering {8,16} and {16,32} give 8,16,32.
                return NavigationUtilities.GetInterfaceSubmodules(m_Cpu).Cast<ICoreObject>()
                    .SelectMany(interfaceSubmodule => PNFunctions.Common.Utility.GetSupportedSendClockFactors(interfaceSubmodule.GetConfigObject()))
                    .Distinct().OrderBy(factor => factor).ToList();
            }
        }

        public IList<int> SyncModePositionNumbers
        {
            get
            {
                IEnumerable<int> interfaces = m_Cpu == null ? Enumerable.Empty<int>()
                    : NavigationUtilities.GetInterfaceSubmodules(m_Cpu).Cast<ICoreObject>().Select(interfaceSubmodule => interfaceSubmodule.GetPositionNumber());
                // 0 always comes first, so interfaces with position numbers 1 and 2 give 0,1,2.
                return new[] { 0 }.Concat(interfaces).ToList();
            }
        }
    }
}
