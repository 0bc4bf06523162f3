using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of an action on configuration objects (create, copy, move, exchange, edit ...).</summary>
    public interface IActionData
    {
        /// <summary>The object the action is now handling.</summary>
        IConfigObject CurrentObject { get; }

        IFeedbackContext FeedbackContext { get; }

        NameObjectCollection CustomArguments { get; }

        ActionReturnCode ReturnCode { get; set; }

        void Init(IFeedbackContext feedbackContext);

        void AddObject(ICoreObject coreObject);
    }
}
