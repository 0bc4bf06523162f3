// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadMessage, as the PLC languages name it.
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.DomainServices
{
    public interface ILoadMessage
    {
        /// <summary>The id of the message's text.</summary>
        string MessageId { get; }

        /// <summary>The text of the message.</summary>
        string MessageText { get; }

        /// <summary>The text of the message's target column.</summary>
        string TargetText { get; }

        /// <summary>The object the message is about (the affected object given to AddMessage).</summary>
        Siemens.Automation.ObjectFrame.ICoreObject Target { get; }

        /// <summary>The line the message stands below (null for a top line).</summary>
        ILoadMessageCategoryLine Parent { get; }

        /// <summary>The messages below this one.</summary>
        List<ILoadMessage> LoadMessageList { get; }

        /// <summary>Whether the message lets the load go on.</summary>
        LoadMessageStatus ReadyForLoad { get; set; }

        /// <summary>The kind of input the message asks for.</summary>
        LoadMessageInputType InputType { get; }

        /// <summary>The value the user chose (a check box gives "true" or "false").</summary>
        string InputValue { get; set; }

        /// <summary>Sets the input value; <paramref name="recheck"/> runs the message's check again.</summary>
        void SetInputValue(string value, bool recheck);

        /// <summary>The index of the combo box item chosen.</summary>
        int SelectedComboBoxItem { get; }

        /// <summary>The text of the combo box item chosen.</summary>
        Siemens.Automation.Basics.MultiLanguageString SelectedComboboxItemText { get; }

        /// <summary>Whether the line shows its messages.</summary>
        bool Expanded { get; set; }

        bool ReadOnly { get; set; }

        bool Enabled { get; set; }

        /// <summary>An object of the caller's that the message carries.</summary>
        object PrivateObject { get; set; }

        /// <summary>The error the message shows.</summary>
        IErrorInfo ErrorInfo { get; set; }

        /// <summary>The feedback cell of the message's question.</summary>
        IMessageCell FeedbackMessageCell { get; set; }

        /// <summary>Whether the feedback cell was shown.</summary>
        bool FeedbackMessageCellDisplayed { get; }

        /// <summary>Passes the message's state on to the line above it.</summary>
        void UpdateParent();
    }
}
