using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Cir
{
    /// <summary>Checks at once whether a download in run to a controller target is plausible, logging why not.</summary>
    public interface IPlausibilityInstantCheck
    {
        bool IsRunDownloadPlausible(ICoreObject controllerTarget, IFeedbackContext feedbackContext, DisplayStrategy displayStrategy, IMessageCell parentMessageCell);
    }
}
