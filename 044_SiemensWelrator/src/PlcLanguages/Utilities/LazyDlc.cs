/*
 * Loads a DLC by service id into a field owned by the caller, which is passed by reference so
 * LazyValue.Get can store the result there.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class LazyDlc
    {
        public static TDlc Get<TDlc>(ref TDlc valueStore, IDlcManager dlcManager, string serviceId)
            where TDlc : class
        {
            if (dlcManager == null) { throw new ArgumentNullException(nameof(dlcManager)); }
            if (serviceId == null) { throw new ArgumentNullException(nameof(serviceId)); }

            // The cast throws InvalidCastException if the loaded DLC is not a TDlc.
            return LazyValue.Get(ref valueStore,
                () => (TDlc)dlcManager.Load(serviceId));
        }
    }
}
