/*
 * Tracks which program status controls have monitoring active, in activation order and without
 * duplicates. Activating a control again moves it to the end, and ending removes it. Global
 * monitoring always reads as off, and setting it has no effect.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public class MonitorTracker : IMonitorTracker
    {
        private readonly List<IProgramStatusControl> m_RecentlyUsedBlock = new List<IProgramStatusControl>();

        public bool IsGlobalMonitoringOn
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the earliest-activated control still tracked, or null when none is. For example,
        /// activating A, then B, then A again leaves B, A, so B is returned.
        /// </summary>
        public IProgramStatusControl LastRecentlyUsedBlock
        {
            get
            {
                if (m_RecentlyUsedBlock == null || m_RecentlyUsedBlock.Count <= 0)
                {
                    return null;
                }

                return m_RecentlyUsedBlock[0];
            }
        }

        public void SignalMonitorActivated(IProgramStatusControl remote)
        {
            if (m_RecentlyUsedBlock.Contains(remote))
            {
                m_RecentlyUsedBlock.Remove(remote);
            }

            m_RecentlyUsedBlock.Add(remote);
        }

        public void SignalMonitorEnded(IProgramStatusControl remote)
        {
            if (m_RecentlyUsedBlock.Contains(remote))
            {
                m_RecentlyUsedBlock.Remove(remote);
            }
        }
    }
}
