/*
 * Builds a pe-mls resource URI from a MultiLanguageString's resource type and id, or returns an
 * empty string when either is missing.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public static class MultiLanguageStringExtensions
    {
        public static string GetUriOrDefault(this MultiLanguageString multiLanguageString)
        {
            if (multiLanguageString == null ||
                multiLanguageString.ResourceType == null ||
                multiLanguageString.ResourceId == null)
            {
                return string.Empty;
            }

            // For resource type Demo.Texts in assembly Demo with id Title, the result is
            // pe-mls:Demo/Demo.Texts/Title.
            return "pe-mls:{0}/{1}/{2}".FormatWith(
                        multiLanguageString.ResourceType.Assembly.GetName().Name,
                        multiLanguageString.ResourceType.FullName,
                        multiLanguageString.ResourceId);
        }
    }
}
