/*
 * Reports fixed-index link collection check findings through the shared consistency logger base,
 * and counts warnings and errors as they are logged. Each public Log method passes a message id
 * and its arguments to LogInternal. LogInternal fetches the message in the Check context, bumps
 * the counter matching its class and writes it against RootInfoObject. Callers read HasErrors or
 * the counts after a check and call ResetCounters before reusing the instance.
 */
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.PlcLanguages.SharedServices.Consistency.FixedIndexLinkCollection
{
  //-----------------------------------------------------------------------------
  public class FixedIndexLinkCollectionCheckLogger : ConsistencyLoggerBase
  {
    //-----------------------------------------------------------------------------
    private int m_ErrorCount;
    private int m_WarningCount;

    //-----------------------------------------------------------------------------
    public FixedIndexLinkCollectionCheckLogger(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService)
      : base(messageProvider, logService)
    {
      ;
    }

    /// <summary>
    /// True once at least one Error-class message has been logged since construction or the last
    /// ResetCounters.
    /// </summary>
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
      // Messages of any other class are still written but leave both counters unchanged.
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

    public void LogCheckError_UnusedFilledIndex(string collectionId, int index)
    {
      LogInternal(32, MessageContext.Check,
        collectionId, index);
    }

    public void LogCheckError_UsedEmptyIndex(string collectionId, int index)
    {
      LogInternal(33, MessageContext.Check,
        collectionId, index);
    }

    #endregion
  }
}
