namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;

    /// <summary>
    /// Represents the arguments provided with a <see cref="PLDebugInterface.JobResult"/>event.
    /// </summary>
    [PublicUse]
    public class JobResultArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime TimeStamp
        {
            // Default is DateTime.MinValue until a value is assigned.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public JobResult Result
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of changes that still have to be applied.
        /// </summary>
        /// <value>The number of changes that still has to be applied.</value>
        public int Changes
        {
            // The number of changes still pending when the result was raised; 0 until set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the error message (only valid if an error occured).
        /// </summary>
        public IMessageCell ErrorMessage
        {
            // Null when no error is reported.
            get;
            set;
        }
    }
}
