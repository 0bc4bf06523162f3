using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The bits of a module's "BrowsingParameters": whether its diagnostics are shown and whether its device state is read only.</summary>
    [Flags]
    public enum BrowsingParameters : long
    {
        None = 0,
        DiagnosticsVisibility = 1,
        DeviceStateReadOnly = 2,
        /// <summary>The distributed IO of the device is browsed (shown as a link).</summary>
        BrowseDistIo = 4
    }
}
