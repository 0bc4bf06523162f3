// Stands in for the host framework's Siemens.Automation.FrameApplication.ViewManager class ActiveViewDetourFactory, as the PLC languages name it:
// while a detour is open, the given view frame counts as the active one (the one before is active again when it is disposed).
using System;

namespace Siemens.Automation.FrameApplication.ViewManager
{
    public class ActiveViewDetourFactory
    {
        /// <summary>The view frame a detour made active; null where none is open.</summary>
        public static IViewFrame DetourViewFrame { get; private set; }

        public static IDisposable Create(IViewFrame viewFrame)
        {
            return new Detour(viewFrame);
        }

        private sealed class Detour : IDisposable
        {
            private readonly IViewFrame m_Previous;
            private bool m_Disposed;

            public Detour(IViewFrame viewFrame)
            {
                m_Previous = DetourViewFrame;
                DetourViewFrame = viewFrame;
            }

            public void Dispose()
            {
                if (!m_Disposed)
                {
                    m_Disposed = true;
                    DetourViewFrame = m_Previous;
                }
            }
        }
    }
}
