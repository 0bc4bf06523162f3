/*
 * Relays the F-program settings' FastCommissioningCompileKindChanged event as
 * FastCommissioningModeChanged. It subscribes in the constructor and unsubscribes in Dispose.
 * Invoke can also raise the event directly, and FastCommissioningEnabled reads the settings each
 * time it is accessed.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode
{
    internal class FastCommissioningModeChangedNotificator : IFastCommissioningModeChangedNotificator
    {
        private IFProgramSettings m_FProgramSettings; 
        public FastCommissioningModeChangedNotificator(IFProgramSettings fProgramSettings)
        {
            m_FProgramSettings = fProgramSettings ?? throw new ArgumentNullException(nameof(fProgramSettings));
            m_FProgramSettings.FastCommissioningCompileKindChanged += FastCommissioningModeChangedHandler;
        }

        public void Dispose()
        {
            m_FProgramSettings.FastCommissioningCompileKindChanged -= FastCommissioningModeChangedHandler;
        }

        public bool FastCommissioningEnabled => m_FProgramSettings.FastCommissioningEnabled;

        public void Invoke()
        {
            // Does nothing when there are no subscribers; the sender passed is this notificator,
            // not the settings object.
            FastCommissioningModeChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler FastCommissioningModeChanged;

        private void FastCommissioningModeChangedHandler(object sender, EventArgs e)
        {
           Invoke();
        }
    }
}
