using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// <see cref="ITransferManager"/> interface.
    /// </summary>
    public interface ITransferManager
    {
        /// <summary>
        /// Transfer the designated hmi device.
        /// </summary>
        /// <param name="givenDevice">The designated hmi device.</param>
        void Transfer(IHmiDevice givenDevice);
        /// <summary>
        /// The returned int is the chosen dialog result, matching the
        /// TransferMessageBoxEventHandler signature.
        /// </summary>
        int TransferMessageBox(string message, string caption, int lastError, int iType, int iDefaultButton);
        /// <summary>
        /// Returns the entered string, matching the TransferInputEventHandler signature.
        /// </summary>
        string TransferInput(string message, string caption);
    }
}
