/*
 * Turns the connection events of the debug device into state change events. On Start it takes the
 * current condition as a baseline, and while subscribed it reports only those events after which
 * the condition differs from the last one it reported. Stop unsubscribes, and the next Start takes
 * a fresh baseline.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Tells the breakpoint service when the device's operating state (run, stop, startup, halt) changes: while
    /// started, each change reported by the device's connection is compared with the last state known.
    /// </summary>
    internal sealed class DeviceStateListener : IDeviceStateListener
    {
        private readonly IDebugDevice m_DebugDevice;
        private bool m_Started;
        private Condition m_LastState;

        public DeviceStateListener(IDebugDevice debugDevice)
        {
            m_DebugDevice = debugDevice ?? throw new ArgumentNullException(nameof(debugDevice));
        }

        public event DeviceStateChangedHandler DeviceStateChanged;

        public void Start()
        {
            if (m_Started)
            {
                return;
            }
            // The baseline is read before subscribing, so the first event is compared with the
            // state at start.
            m_LastState = m_DebugDevice.GetCondition();
            m_DebugDevice.ConnectionStateChanged += OnDeviceResult;
            m_Started = true;
        }

        public void Stop()
        {
            if (!m_Started)
            {
                return;
            }
            m_DebugDevice.ConnectionStateChanged -= OnDeviceResult;
            m_Started = false;
        }

        public bool IsJobStarted()
        {
            return m_Started;
        }

        public bool IsJobCreated()
        {
            return m_Started;
        }

        public void Dispose()
        {
            Stop();
        }

        private void OnDeviceResult(object sender, DeviceResultArgs args)
        {
            Condition state = m_DebugDevice.GetCondition();
            // Connection events can arrive without any change of condition, and these are dropped,
            // so listeners see each distinct state only once.
            if (state == m_LastState)
            {
                return;
            }
            m_LastState = state;
            DeviceStateChanged?.Invoke(state);
        }
    }
}
