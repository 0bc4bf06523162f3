using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  /// <summary>
  /// Logs the connection service's and legitimation's failures to the default feedback context of the project that
  /// the working context belongs to, with the messages the online service helper logs for them: a failed legitimation
  /// as the controller's protection, every other failure as the general online error.
  /// </summary>
  [DlcServiceId("PlcLanguages.BlockLogic.Online.OnlineFeedbackContextService")]
  internal class OnlineFeedbackContextService : DlcBase, IConnectionServiceFeedbackContext
  {
    private IFeedbackContext FeedbackContext
    {
      get
      {
        IWorkingContext workingContext = WorkingContext;
        while (workingContext != null && workingContext.WorkingContextEnvironment != WorkingContextEnvironment.Project)
        {
          workingContext = workingContext.ParentWorkingContext;
        }

        return ((IFeedbackService)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService")).DefaultContext;
      }
    }

    public IMessageCell LogConnectionFailure(OnlineException exception)
    {
      return FeedbackContext.Log("140", "16662", DisplayStrategy.Immediate, null, null, null);
    }

    public IMessageCell LogConnectionRejected()
    {
      return FeedbackContext.Log("140", "16662", DisplayStrategy.Immediate, null, null, null);
    }

    public IMessageCell LogLegitimationFailure()
    {
      return FeedbackContext.Log("FeedbackBlocklogic", "BL_PLC_Protection", DisplayStrategy.Immediate, null, null, null);
    }

    public IMessageCell LogCardReaderOpenFailure(CardReaderSlotOpenException exception)
    {
      return FeedbackContext.Log("140", "16662", DisplayStrategy.Immediate, null, null, null);
    }
  }
}
