using System;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
  /// <summary>
  /// Implementation for use of the ClientSession.
  /// </summary>
  internal class Sequence
  {
    private readonly ClientSession m_ClientSession;
    private byte m_seqId;
    private Siemens.Automation.OMSPlus.Managed.Object m_ErrorResponse;

    #region properties

    /// <summary>
    /// When SequenceOrDataConflict is returned from Begin/Exe/End method a ErrorResponse object is generated and
    /// stored as private member of sequence. (The ownership of the error response is fixed in the sequence)
    /// The member ErrorResponse can be accessed through a public get method.
    /// </summary>
    public Automation.OMSPlus.Managed.Object ErrorResponse { get { return m_ErrorResponse; } }

    /// <summary>
    /// Gets the sequence number.
    /// </summary>
    public byte SeqNumber { get { return m_seqId; } }

    #endregion 

    /// <summary>
    /// Initializes a new instance of sequence, prepares sequence usage.
    /// </summary>
    /// <param name="clientSession"></param>
    public Sequence(ClientSession clientSession)
    {
      m_ClientSession = clientSession;
      // 255 marks "no open sequence"; EndSequence skips the session call while this value is set.
      m_seqId = 255;
    }

    /// <summary>
    /// This method calls the begin sequence method of clientsession and queues up a sequence to the session.
    /// This method is used for sequence type Type1 and Type2.
    /// </summary>
    /// <param name="sequenceType">sequence type</param>
    /// <returns>Result of BeginSequence</returns>
    public Error Create(ServiceTransactionType sequenceType)
    {
      // Invalidates an sequence and make new one can be created."
      if (m_seqId != 255)
      {
        Abort(ref m_ErrorResponse);
      }

      int odkError = -1;
      // Reset to 255 before the call; BeginSequence writes the new id through the ref parameter.
      m_seqId = 255;
      return m_ClientSession.BeginSequence(sequenceType, ref m_seqId, ref odkError);
    }

    /// <summary>
    /// Overloaded method, with folderRid. This method must be used for sequence tpye ChangeFolder.
    /// This method calls the begin sequence method of clientsession and queues up a sequence to the session.
    /// </summary>
    /// <param name="sequenceType">sequence type</param>
    /// <param name="folderRid">Rid of folder</param>
    /// <returns>Result of BeginSequence</returns>
    public Error Create(ServiceTransactionType sequenceType, uint folderRid)
    {
      // Invalidates an sequence and make new one can be created."
      if (m_seqId != 255)
      {
        Abort(ref m_ErrorResponse);
      }

      int odkError = -1;
      m_seqId = 255;
      Value folderParameter = new Value(new Rid(folderRid));
      Error result = m_ClientSession.BeginSequence(sequenceType, folderParameter, ref m_seqId, ref odkError, ref m_ErrorResponse);
      // The parameter value is disposed right after the call; a throwing BeginSequence would skip
      // this.
      folderParameter.Dispose();
      
      return result;
    }

    /// <summary>
    /// This method calls the end sequence method of clientsession and passes abort = true to abort current sequence.
    /// </summary>
    /// <returns>Result of end sequence</returns>
    public Error Abort()
    {
      Error result = EndSequence(true);
      return result;
    }

    /// <summary>
    /// Overloaded method for Abort(). 
    /// This method calls the end sequence method of clientsession and passes abort = true to abort current sequence.
    /// </summary>
    /// <returns>Result of end sequence</returns>
    public Error Abort(ref Automation.OMSPlus.Managed.Object errorResponse)
    {
      Error result = EndSequence(true);
      // Hands the caller the error response kept by this sequence, which still owns it.
      errorResponse = m_ErrorResponse;
      return result;
    }

    /// <summary>
    /// This method calls the end sequence method of clientsession and passes abort = false to commit current sequence.
    /// </summary>
    /// <returns>Result of end sequence</returns>
    public Error Commit()
    {
      return EndSequence(false);
    }

    private Error EndSequence(bool abort)
    {
      int odkError = -1;
      // With no open sequence a default Error is returned without contacting the session.
      Error result = new Error();

      if (m_seqId != 255)
      {
        result = m_ClientSession.EndSequence(abort, ref odkError, ref m_ErrorResponse);
      }
      // The id is reset even if ending failed, so the sequence cannot be ended twice.
      m_seqId = 255;

      return result;
    }
  }
}
