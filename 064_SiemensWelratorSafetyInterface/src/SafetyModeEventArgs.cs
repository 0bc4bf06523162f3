/*
 * Event data for a safety mode change: the event type, the current safety mode state, and whether
 * safety mode can be disabled, all fixed by the constructor.
 */
using System;

namespace Siemens.Welrator.Safety.Interface
{
    public class SafetyModeEventArgs : EventArgs
    {
        public SafetyModeEventType ChangeEventType { get; }

        public SafetyModeState CurrentSafetyModeState { get; }

        public bool SafetyModeCanbeDisabled { get; }

        public SafetyModeEventArgs(SafetyModeEventType changeType, SafetyModeState currentSafetyModeState, bool safetyModeCanbeDisabled)
        {
            ChangeEventType = changeType;
            CurrentSafetyModeState = currentSafetyModeState;
            SafetyModeCanbeDisabled = safetyModeCanbeDisabled;
        }
    }
}
