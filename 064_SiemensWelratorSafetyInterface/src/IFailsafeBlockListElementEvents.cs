using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Notifications about changes of a failsafe block list element.
    /// </summary>
    public interface IFailsafeBlockListElementEvents
    {
        /// <summary>
        /// Raised when the timestamp shown for the element changes.
        /// </summary>
        event EventHandler TimeStampChanged;

        event EventHandler OfflineChecksumChanged;

        /// <summary>
        /// Online and offline checksums are raised separately, so listen to both to keep the
        /// comparison current.
        /// </summary>
        event EventHandler OnlineChecksumChanged;

        event EventHandler FuntionInFProgramChanged;

        event EventHandler UsedAndCompiledChanged;

        event EventHandler SignatureCompareStateChanged;

        /// <summary>
        /// Recomputes the compare state; SignatureCompareStateChanged follows when it has changed.
        /// </summary>
        void UpdateSignatureCompareState();
    }
}
