/*
 * Produces load messages. Generate works from a category id, a message id, a download type and the
 * blocks involved. Each of the four GenerateSpecialMessage overloads adds one message for a target
 * to the given category line and returns it, optionally with message parameters and a CheckAgain
 * callback. AddFailsafeCategoryLine takes the main category line.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ILoadMessageGenerator
    {
        /// <summary>
        /// Returns nothing, unlike the special-message overloads, which hand back the message they
        /// create.
        /// </summary>
        void Generate(string categoryMessageId, string loadMessageId, IDownloadType downloadType,
            ICollection<DownloadBlockDefinition> blocks);
        ILoadMessage GenerateSpecialMessage(ICoreObject target, ILoadMessageCategoryLine categoryAddTo,
            string loadMessageId, CheckAgain checkAgainCallback);
        ILoadMessage GenerateSpecialMessage(ICoreObject target, ILoadMessageCategoryLine categoryAddTo,
            string loadMessageId);
        ILoadMessage GenerateSpecialMessage(ICoreObject target, ILoadMessageCategoryLine categoryAddTo,
            string loadMessageId, string[] messageParameters, CheckAgain checkAgainCallback);
        ILoadMessage GenerateSpecialMessage(ICoreObject target, ILoadMessageCategoryLine categoryAddTo,
            string loadMessageId, string[] messageParameters);
        void AddFailsafeCategoryLine(ILoadMessageCategoryLine mainCategoryLine);
    }
}
