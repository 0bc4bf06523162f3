/*
 * Exception derived from ExpectedErrorException that carries a message id, optional message
 * parameters and the uid of the instruction it concerns, which GetUid returns.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.Types.External;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
  [Serializable]
  public class OffsetCheckExpectedException : ExpectedErrorException
  {
    public int GetUid()
    {
      return m_Uid;
    }

    public OffsetCheckExpectedException( string messageId, int uid):
      base(messageId)
    {
      m_Uid = uid;
    }

    public OffsetCheckExpectedException( string messageId, int uid, params Object[] parameters ) :
      base(messageId, parameters)
    {
      m_Uid = uid;
    }

    /// <summary>
    /// A null info throws before anything is written. Otherwise it adds MessageId under the key
    /// "MessageId" and then lets the base class add its own data.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      info.AddValue("MessageId", MessageId);
      base.GetObjectData(info, context);
    }

    private readonly int m_Uid;
  }
}
