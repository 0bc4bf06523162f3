using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The feedback builder of the PLC languages (named by FeedbackBuilder, ProgramStatus).
    /// </summary>
    public interface IFeedbackBuilder
    {
        IFeedbackBuilder SetTitle(MultiLanguageString title);

        IFeedbackBuilder SetServiceId(string serviceId);

        IFeedbackBuilder SetMessageId(string messageId);

        IFeedbackBuilder SetDisplayStrategy(DisplayStrategy displayStrategy);

        IFeedbackBuilder SetLocationNavigator(ILocationNavigator locationNavigator);

        FeedbackBuilder SetArguments(params object[] arguments);

        FeedbackBuilder SetMessage(IMessageCell message);

        /// <summary>The feedback of the message set, or of the service id and message id set.</summary>
        IFeedback Build();
    }
}
