/*
 * Maps a failed name-validation result to a resource message id and then either looks up its text
 * in a supplied ResourceManager or throws a UserException. TooLong is the only result that carries
 * a parameter, the maximum name length of 128. IsValid and any unlisted value reach the default
 * branch and throw InvalidOperationException, so callers must pass only failed results.
 */
using System;
using System.Resources;
using Siemens.Automation.CommonServices;
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    internal class ExternalSourceResourceManager
    {
        private static readonly string s_FeedbackBlocklogicName = "FeedbackBlocklogic";

        public static string GetMessageID(ExternalSourceValidationResult result)
        {
            switch (result)
            {
                case ExternalSourceValidationResult.NameNotUnique:
                    // A uniqueness failure uses the general block-name message id instead of an
                    // ExternalSourceID one.
                    return "BL_INVALID_BLOCKNAME";

                case ExternalSourceValidationResult.ContainInvalidCharacter:
                    return "ExternalSourceID_ContainInvalidCharacter";

                case ExternalSourceValidationResult.Empty:
                    return "ExternalSourceID_Empty";

                case ExternalSourceValidationResult.TooLong:
                    return "ExternalSourceID_TooLong";

                case ExternalSourceValidationResult.NoLegalNameFormat:
                    return "ExternalSourceID_NoValidNameFormat";

                default:
                    // IsValid ends up here, for example.
                    throw new InvalidOperationException(string.Format("No valid error message found for {0}", Enum.GetName(typeof(ExternalSourceValidationResult), result)));
            }
        }

        public static string CreateErrorDescription(ResourceManager feedbackResource, ExternalSourceValidationResult result)
        {
            var messageID = GetMessageID(result);
            var errorDescription = feedbackResource.GetString(messageID);

            // The TooLong text is expected to hold a {0} placeholder, which becomes 128.
            if (result == ExternalSourceValidationResult.TooLong)
            {
                errorDescription = string.Format(errorDescription, ExternalSourceNameValidator.c_MaximumNameLength);
            }

            return errorDescription;
        }

        public static void ThrowUserException(ExternalSourceValidationResult result)
        {
            var messageID = GetMessageID(result);
            var parameters = new List<MultilingualText>() { };

            if (result == ExternalSourceValidationResult.TooLong)
            {
                // The string is converted implicitly to MultilingualText when it is added to the
                // list.
                parameters.Add(ExternalSourceNameValidator.c_MaximumNameLength.ToString());
            }

            // This always throws, and the feedback name selects the resource group for the message
            // id.
            throw new UserException(s_FeedbackBlocklogicName, messageID, parameters.ToArray());
        }
    }
}
