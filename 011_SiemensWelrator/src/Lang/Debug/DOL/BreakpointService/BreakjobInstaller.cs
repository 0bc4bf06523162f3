using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Activates several breakpoints at once: each of them that is installed on the device gets its break job
    /// activated, as a single breakpoint is.
    /// </summary>
    internal sealed class BreakjobInstaller
    {
        private readonly IDebugDevice m_DebugDevice;
        private readonly IBreakPoint[] m_BreakPoints;

        public BreakjobInstaller(IDebugDevice debugDevice, IBreakPoint[] breakPoints)
        {
            m_DebugDevice = debugDevice ?? throw new ArgumentNullException(nameof(debugDevice));
            m_BreakPoints = breakPoints ?? throw new ArgumentNullException(nameof(breakPoints));
        }

        public void Start()
        {
            foreach (IBreakPoint breakPoint in m_BreakPoints)
            {
                if (breakPoint is BreakpointInfo breakpointInfo && breakPoint.IsInAnInstalledStated)
                {
                    breakpointInfo.Activate();
                }
            }
        }
    }
}
