/*
 * Reports model consistency check findings through the shared consistency logger base. The one
 * reported finding is an obsolete model instance, given by object id and model type. LogInternal
 * looks up each message by id and context, increments the warning or error counter according to
 * the message class, then writes it against RootInfoObject. The counters build up across calls
 * until ResetCounters sets both to zero.
 */
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.PlcLanguages.SharedServices.Consistency.Model
{
  //-----------------------------------------------------------------------------
  internal class ModelConsistencyCheckLogger : ConsistencyLoggerBase
  {
    //-----------------------------------------------------------------------------
    private int m_ErrorCount;
    private int m_WarningCount;

    //-----------------------------------------------------------------------------
    public ModelConsistencyCheckLogger(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService)
      : base(messageProvider, logService)
    {
      ;
    }

    public bool HasErrors { get { return m_ErrorCount > 0; } }
    public bool HasWarnings { get { return m_WarningCount > 0; } }

    public int ErrorCount { get { return m_ErrorCount; } }
    public int WarningCount { get { return m_WarningCount; } }
    public void ResetCounters()
    {
      m_ErrorCount = 0;
      m_WarningCount = 0;
    }

    private void LogInternal(int messageId, MessageContext context, params object[] args)
    {
      IConsistencyMessage err = GetMessage(messageId, context);
      if (err.Class == MessageKind.Warning)
      {
        this.m_WarningCount++;
      }
      else if (err.Class == MessageKind.Error)
      {
        this.m_ErrorCount++;
      }
      Log(RootInfoObject, err, args);
    }

    #region Log Check Messages

    public void LogCheckError_ObsoleteModelInstanceExists(string objectId, string modeltype)
    {
      // The object id and model type are passed positionally, in this order, as the message
      // arguments.
      LogInternal(32, MessageContext.Check, objectId, modeltype);
    }

    #endregion

  }
}
