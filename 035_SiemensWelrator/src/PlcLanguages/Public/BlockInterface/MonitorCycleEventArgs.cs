namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System;

    using PublicUse = Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUseAttribute;

    /// <summary>
    /// This class contains information about monitor cycle for offline programs.
    /// </summary>
    [PublicUse]
    public sealed class MonitorCycleEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorCycleEventArgs"/> class.
        /// </summary>
        internal MonitorCycleEventArgs()
            : base()
        {
        }
    }
}
