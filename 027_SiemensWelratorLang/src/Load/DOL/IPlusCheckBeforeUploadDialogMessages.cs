using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL
{
    internal interface IPlusCheckBeforeUploadDialogMessages
    {
        /// <summary>
        /// Overloads differ in how the headline is given and whether a recheck callback is
        /// attached.
        /// </summary>
        ILoadMessage AddMessage(ICoreObject affectedObject, string headlineId, string messageId, params string[] arguments);
        ILoadMessage AddMessage(ICoreObject affectedObject, string headlineId, string messageId, string[] arguments, CheckAgain recheckCallback);

        /// <summary>
        /// Adds a message to load progress messages (which appear if "Details" is clicked)
        /// </summary>
        /// <param name="affectedObject">Object the message is assigned to</param>
        /// <param name="headline">The load message headline the message will be added to</param>
        /// <param name="messageId">Id of load message</param>
        /// <param name="recheckCallback">The recheck delegate of the new message</param>
        /// <param name="arguments">Strings which the headline and message may contain</param>
        /// <returns>The resulting ILoadMessage</returns>
        ILoadMessage AddMessage(ICoreObject affectedObject,
            ILoadMessageCategoryLine headline,
            string messageId, string[] arguments, CheckAgain recheckCallback);

        /// <summary>
        /// Adds the message under a subcategory below the headline.
        /// </summary>
        ILoadMessage AddMessage(ICoreObject affectedObject, string headlineId, string messageId, string subCategoryId, string subCategoryMessageId, List<string> arguments);
        void AssignErrorState(ILoadMessage message);
        void AssignRequestState(ILoadMessage message);
        /// <summary>
        /// Reuses an existing headline line so messages are grouped under it.
        /// </summary>
        ILoadMessageCategoryLine GetOrCreateCategoryLine(string headlineId);
        void ExpandCategoryLine(ILoadMessageCategoryLine headLine);
    }
}
