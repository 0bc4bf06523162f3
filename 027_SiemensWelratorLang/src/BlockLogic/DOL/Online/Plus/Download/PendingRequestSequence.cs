/*
 * Tracks a single sequence on the client session, using an m_seqId of 255 to mean that no sequence
 * is open. Create first aborts any open sequence, then calls BeginSequence for the given type and
 * folder rid. That call supplies the new sequence id and the error response. Abort and Commit both
 * go through EndSequence, which sends an asynchronous end request with the matching abort flag
 * through a PendingRequestEndSequence obtained from the manager.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PendingRequestSequence
    {
        private readonly PendingRequestManager m_PendingRequestManager;
        private byte m_seqId;
        private Object m_ErrorResponse;

        public Object ErrorResponse
        {
            get { return m_ErrorResponse; }
        }

        public byte SeqNumber
        {
            get { return m_seqId; }
        }

        public PendingRequestSequence(PendingRequestManager pendingRequestManager)
        {
            m_PendingRequestManager = pendingRequestManager;
            m_seqId = 255;
        }
        /// <summary>
        /// This method begins a sequence.
        /// </summary>
        /// Remarks: A pending sequence is aborted first.
        public Error Create(ServiceTransactionType sequenceType, uint folderRid)
        {
            if (m_seqId != 255)
            {
                Abort();
            }

            Error error = new Error {CompleteCode = -117 };

            int dummy = -1;
            // The id is reset before BeginSequence fills it and m_ErrorResponse through ref, so if
            // that call writes no id the sequence still counts as not open.
            m_seqId = 255;
            Value dummyRid = new Value(new Rid(folderRid));
            error = m_PendingRequestManager.LoadContext.LoadConnection.ClientSession.BeginSequence(sequenceType, dummyRid, ref m_seqId, ref dummy,
                ref m_ErrorResponse);
            dummyRid.Dispose();

            return error;
        }

        /// <summary>
        /// Aborts a sequence
        /// </summary>
        public Error Abort()
        {
            Error error = EndSequence(true);

            return error;
        }

        /// <summary>
        /// Ends a sequence
        /// </summary>
        public Error Commit()
        {
            return EndSequence(false);
        }

        private Error EndSequence(bool abort)
        {
            Error error = new Error();
            if (m_seqId != 255)
            {
                var pendingRequestEndSequence =
                    m_PendingRequestManager.CreatePendingRequest<PendingRequestEndSequence>();
                if (pendingRequestEndSequence == null)
                {
                    error.CompleteCode = -114;
                    m_seqId = 255;
                    return error;
                }
                error = pendingRequestEndSequence.InvokeRequest(abort);
            }
            // m_seqId is reset on every path, including the -114 path. After Abort or Commit, a
            // second EndSequence sends nothing and returns a default Error.
            m_seqId = 255;
            return error;
        }
    }
}
