using System.Threading;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Use to store transfer session's status
    /// </summary>
    public enum CancellationStatus
    {
        /// <summary>
        /// Use to indicate no cancellation is executing
        /// </summary>
        None = 0,

        /// <summary>
        /// Use to indicate a cancellation is executing
        ///
        /// No one would be enable to cancel a transfer again, util is finished.
        /// </summary>
        IsCancelling = 1,

        /// <summary>
        /// Transfer is cancelled
        ///
        /// No one would be enable to cancel a transfer again, util is finished.
        /// </summary>
        Cancelled = 2,
        Confirmed,
        Pending,
        Requested
    }

    /// <summary>
    /// Transfer session's status.
    /// </summary>
    public interface ITransferStatus
    {
        /// <summary>
        /// Indicates wheter a transfer session is running.
        /// </summary>
        /// <returns>True indicates that a transfer session is running</returns>
        bool TransferRunning();

        /// <summary>
        /// instance of current device during the transfer service opearion.
        /// </summary>
        IHmiDevice CurrentTransferDevice { get; }

        /// <summary>
        /// the parent window when transfer ui is shown
        /// </summary>
        IWin32Window CurrentParentWindow { get; set; }

        /// <summary>
        /// indicate if a cancellation is underway
        /// </summary>
        CancellationStatus CancellationStatus { get; set; }

        /// <summary>
        /// event to block current thread before cancellation is finished
        /// </summary>
        AutoResetEvent CancellationEvent { get; set; }
    }
}
