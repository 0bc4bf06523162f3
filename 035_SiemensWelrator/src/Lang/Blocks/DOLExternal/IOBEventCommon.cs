using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Common settings of events.
    /// </summary>
    [PublicUse]
    public interface IOBEventCommon : IOBEventBase
    {
        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>The priority.</value>
        byte Priority { get; set; }

        /// <summary>
        /// Gets or sets the reaction threshold.
        /// </summary>
        /// <value>The reaction threshold.</value>
        int Threshold { get; set; }

        /// <summary>
        /// Gets or sets maximal buffered events .
        /// </summary>
        /// <value>Max Buffered Events.</value>
        int MaxBufferedEvents { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the event should be reported.
        /// </summary>
        /// <value>
        ///     <c>true</c> if event should be reported; otherwise, <c>false</c>.
        /// </value>
        bool ReportEvents { get; set; }

        /// <summary>
        /// Gets the modified date.
        /// </summary>
        DateTime Modified { get; }
    }
}
