using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    /// <summary>
    /// Validator feedback class.
    /// </summary>
    public class ValidatorFeedback
    {
        readonly string m_FeedbackId;
        readonly string m_RessourceId;
        readonly IEnumerable<string> m_Arguments;

        ///<summary>
        /// Create an object of this class with explicit values for the parameters
        ///</summary>
        ///<param name="ressourceId">message ... just normal a ressource id combined with namespace</param>
        ///<param name="arguments">arguments for the message</param>
        public ValidatorFeedback(string ressourceId, IEnumerable<string> arguments)
            : this(string.Empty, ressourceId, arguments)
        {
        }

        ///<summary>
        /// Create an object of this class with explicit values for the parameters
        ///</summary>
        ///<param name="ressourceId">message ... just normal a ressource id combined with namespace</param>
        public ValidatorFeedback(string ressourceId) : this(string.Empty, ressourceId, new List<string>())
        {
        }

        ///<summary>
        /// Create an object of this class with explicit values for the parameters with no arguments
        ///</summary>
        public ValidatorFeedback(string feedbackId, string ressourceId) : this(feedbackId, ressourceId, new List<string>())
        {
        }

        ///<summary>
        /// Create an object of this class with explicit values for the parameters
        ///</summary>
        ///<param name="ressourceId">message ... just normal a ressource id combined with namespace</param>
        ///<param name="arguments">arguments for the messages</param>
        public ValidatorFeedback(string feedbackId, string ressourceId, IEnumerable<string> arguments)
        {
            if (feedbackId == null)
            {
                throw new ArgumentNullException("feedbackId");
            }
            // An empty resource id is rejected as well as a null one. An empty feedback id is
            // allowed and is what the shorter constructors pass.
            if (ressourceId.IsNullOrEmpty())
            {
                throw new ArgumentNullException("ressourceId");
            }
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            m_FeedbackId = feedbackId;
            m_RessourceId = ressourceId;
            // The arguments are copied into an array, so later changes to the caller's sequence do
            // not alter the message.
            m_Arguments = arguments.ToArray();
        }

        ///<summary>
        /// Create a finished feedback message as string.
        ///</summary>
        ///<returns>feedback message</returns>
        public string CreateFeedbackMessage(Type creatorType)
        {
            if (creatorType == null)
            {
                throw new ArgumentNullException("creatorType");
            }

            var ressourceString = new MultiLanguageString(m_RessourceId, creatorType);
            try
            {
                var multilingualTexts = ressourceString.ToString();
                return string.Format(multilingualTexts, m_Arguments.ToArray());
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }

        ///<summary>
        /// Create a user exception from this detail
        ///</summary>
        ///<returns>the user exception for throwing or for messages</returns>
        public UserException CreateFeedbackUserException()
        {
            // Each argument becomes its own string-based multilingual text, in argument order.
            MultilingualText[] multilingualTexts = CreateMultilingualTexts(m_Arguments);

            return new UserException(m_FeedbackId, m_RessourceId, multilingualTexts);
        }

        MultilingualText[] CreateMultilingualTexts(IEnumerable<string> arguments)
        {
            var multiList = new List<MultilingualText>();
            foreach (string argument in arguments)
            {
                multiList.Add(
                  MultilingualTextFactory.CreateStringBased(argument)
                    );
            }
            return multiList.ToArray();
        }
    }
}
