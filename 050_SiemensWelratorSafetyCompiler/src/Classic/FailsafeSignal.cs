/*
 * Records the runtime groups a signal is used in, as dictionary keys whose value is always 0 here.
 * AddGroup ignores a group that is already present, so each group is stored once.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    // F-Compiler specific class
    internal class FailsafeSignal : Siemens.Welrator.Safety.Compiler.Classic.IFailsafeSignal
    {
        private readonly Dictionary<Siemens.Welrator.Safety.Compiler.Classic.IFailsafeRuntimegroup, int> m_UsedInRtg;

        public FailsafeSignal()
        {
            m_UsedInRtg = new Dictionary<IFailsafeRuntimegroup, int>();
        }

        public void AddGroup(Siemens.Welrator.Safety.Compiler.Classic.IFailsafeRuntimegroup group)
        {
            if (!m_UsedInRtg.TryGetValue(group, out _))
            {
                m_UsedInRtg.Add(@group, 0);
            }
        }
    }
}
