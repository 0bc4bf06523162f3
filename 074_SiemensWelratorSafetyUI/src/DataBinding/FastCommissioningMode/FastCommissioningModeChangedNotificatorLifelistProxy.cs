/*
 * Implements the notificator interface with no behaviour: it reports fast commissioning as
 * disabled, never raises the event, and ignores subscriptions, Invoke and Dispose.
 */
using System;

namespace Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode
{
    internal class FastCommissioningModeChangedNotificatorLifelistProxy : IFastCommissioningModeChangedNotificator
    {
        public void Dispose()
        {
        }

        public bool FastCommissioningEnabled => false;

        public void Invoke()
        {
        }

        public event EventHandler FastCommissioningModeChanged  
        { 
            add {}
            remove {}
        }
    }
}
