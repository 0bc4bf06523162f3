/*
 * Logs one check message, id 34 in the Check context, against RootInfoObject, with the given
 * inconsistency type as its only argument. Unlike the counting loggers, it keeps no error or
 * warning tally.
 */
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.PlcLanguages.SharedServices.Consistency.KHPPriorV14
{
  //-----------------------------------------------------------------------------
  public class GeneralKHPPriorV14Logger : ConsistencyLoggerBase
  {
    //---------------------------------------------------------------------------
    public GeneralKHPPriorV14Logger(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService)
      : base(messageProvider, logService)
    {
      ;
    }

    private void LogInternal(int messageId, MessageContext context, params object[] args)
    {
      IConsistencyMessage err = GetMessage(messageId, context);
      // With three arguments, this call can only bind to the base class Log, not the one-string
      // overload below.
      Log(RootInfoObject, err, args);
    }

    public void Log(string inconsistencyType)
    {
      LogInternal(34, MessageContext.Check, inconsistencyType);
    }
  }
}
