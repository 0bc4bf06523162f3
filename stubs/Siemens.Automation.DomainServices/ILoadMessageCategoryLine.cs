// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadMessageCategoryLine, as the PLC languages name it: a load message that heads a category of messages.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public interface ILoadMessageCategoryLine : ILoadMessage
    {
        /// <summary>Adds a message about the object below the line.</summary>
        ILoadMessage AddMessage(ICoreObject affectedObject, string feedbackServiceId, string messageId, params string[] parameters);

        /// <summary>Adds a message whose input the callback checks.</summary>
        ILoadMessage AddMessage(ICoreObject affectedObject, string feedbackServiceId, string messageId, string[] parameters, CheckAgain checkAgain);

        /// <summary>The message below the line added for the object with the message id (null if none was added).</summary>
        ILoadMessage LookForMessage(ICoreObject affectedObject, string feedbackServiceId, string messageId);

        /// <summary>Adds a line of a sub category below the line.</summary>
        ILoadMessageCategoryLine AddSubCategoryLine(string feedbackServiceId, string messageId, params string[] parameters);

        /// <summary>Chooses the combo box item.</summary>
        void SelectComboBoxItem(int index, bool recheck);
    }
}
