// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadMessageHeadline, as the PLC languages name it.
using System.Collections.Generic;

namespace Siemens.Automation.DomainServices
{
    public interface ILoadMessageHeadline
    {
        /// <summary>The lines below the headline.</summary>
        List<ILoadMessage> LoadMessageList { get; }

        /// <summary>Whether the headline's lines let the load go on.</summary>
        LoadMessageStatus ReadyForLoad { get; }

        /// <summary>Adds a category line below the headline; the callback checks its input.</summary>
        ILoadMessageCategoryLine AddCategoryLine(string name, string feedbackServiceId, string messageId, CheckAgain checkAgain = null);

        /// <summary>Adds a category line below the headline, its message text filled with the parameters; the callback checks its input.</summary>
        ILoadMessageCategoryLine AddCategoryLine(string name, string feedbackServiceId, string messageId, string[] parameters, CheckAgain checkAgain);

        /// <summary>Adds a category line at the position (lines sort by it) below the headline.</summary>
        ILoadMessageCategoryLine AddCategoryLine(string name, int position, string feedbackServiceId, string messageId, params string[] parameters);

        /// <summary>The category line of the name (null if there is none).</summary>
        ILoadMessageCategoryLine LookForCategoryLine(string name);

        /// <summary>The category line of the name (null if there is none), as LookForCategoryLine finds it.</summary>
        ILoadMessageCategoryLine this[string name] { get; }
    }
}
