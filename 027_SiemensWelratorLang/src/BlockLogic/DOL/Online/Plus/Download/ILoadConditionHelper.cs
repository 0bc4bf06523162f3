using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The load condition helper, as its users call it: adds the message of the condition being set to the load dialog.
    /// </summary>
    public interface ILoadConditionHelper
    {
        /// <summary>Adds the condition's message; the callback asks again whether the user's input lets the load go on.
        /// Null where no message could be added.</summary>
        ILoadMessage AddMessage(CheckAgain checkAgain);

        /// <summary>As <see cref="AddMessage(CheckAgain)"/>, with the parameters of the message's text.</summary>
        ILoadMessage AddMessage(string[] messageParameters, CheckAgain checkAgain);

        /// <summary>Adds the condition's message with the parameters of its text, asking the user nothing (a warning the load
        /// shows). Null where no message could be added.</summary>
        ILoadMessage AddMessage(string[] messageParameters);
    }
}
