/*
 * Extension helpers that read the translations for one id out of a MultiLingualTexts collection
 * and pick the text for the culture being edited. GetTranslations finds the single entry with that
 * id and hands its string-keyed translations to ProcessTranslations, which turns each key into a
 * CultureInfo. GetValueForCurrentCultureOrDefault looks up the resulting dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;


namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal static class MultiLingualTextUtility
    {
        /// <summary>
        /// Gets the translations of the multilingual text with the given id.
        /// </summary>
        /// <param name="multiLingualTexts">MultiLingualTexts document node.</param>
        /// <param name="id">MultilingualText Id.</param>
        public static Dictionary<CultureInfo, string> GetTranslations(this MultiLingualTexts multiLingualTexts, string id)
        {
            // The id comparison is ordinal and case-sensitive; both a missing id and a repeated id
            // are reported with the UnknownMlcId type.
            var selectedMultiTexts = multiLingualTexts.MultiLingualTextList.Where(text => text.Id == id).ToList();
            if (!selectedMultiTexts.Any())
            {
                throw new MultiLanguageTextProcessingException($"MultiLingualText with id {id} not found.",
                                                               MultiLanguageTextProcessingExceptionType.UnknownMlcId);
            }
            else if (selectedMultiTexts.Count > 1)
            {
                throw new MultiLanguageTextProcessingException($"Multiple MultiLingualText with id {id} found.",
                                                               MultiLanguageTextProcessingExceptionType.UnknownMlcId);
            }
            
            var multiLingualTranslations = new Dictionary<CultureInfo, string>();
            ProcessTranslations(selectedMultiTexts.First().Translations, multiLingualTranslations);
            return multiLingualTranslations;
        }

        /// <summary>
        /// Returns the value for a culture or default value (string.Empty) when not found.
        /// </summary>
        public static string GetValueForCurrentCultureOrDefault(this Dictionary<CultureInfo, string> translations, ICultureManager cultureManager)
        {
            // Only the editing culture is tried, with no fallback to a parent culture, so a text
            // stored only under "en" yields empty when editing in "en-US".
            if (translations.TryGetValue(cultureManager.EditingCulture, out var result))
            {
                return result;
            }

            return string.Empty;
        }

        private static void ProcessTranslations(Dictionary<string, string> translationsList,
            Dictionary<CultureInfo, string> translations)
        {
            foreach (var (culture, translation) in translationsList)
            {
                // Blank keys are rejected before construction, since new CultureInfo("") gives the
                // invariant culture instead of failing.
                if (string.IsNullOrWhiteSpace(culture))
                {
                    throw new MultiLanguageTextProcessingException(
                        ("Undefined culture " + culture + "."),
                        MultiLanguageTextProcessingExceptionType
                            .UndefinedCulture);
                }

                try
                {
                    CultureInfo mlculture = new CultureInfo(culture);
                    // The culture must also be listed among all cultures known to the runtime; a
                    // name the runtime builds but does not list is rejected as undefined.
                    if (!CultureInfo.GetCultures(CultureTypes.AllCultures).Contains(mlculture))
                    {
                        throw new MultiLanguageTextProcessingException(
                            ("Undefined culture " + culture + "."),
                            MultiLanguageTextProcessingExceptionType
                                .UndefinedCulture);
                    }

                    // Keys naming the same culture in different casing, such as "en-US" and
                    // "en-us", give equal CultureInfo keys, so Add throws an ArgumentException
                    // that is not wrapped.
                    translations.Add(mlculture, translation);
                }
                catch (CultureNotFoundException exc)
                {
                    // Wraps the runtime's lookup failure, keeping it as the inner exception.
                    throw new MultiLanguageTextProcessingException(
                        ("Undefined culture " + culture + "."), exc,
                        MultiLanguageTextProcessingExceptionType
                            .UndefinedCulture);
                }
            }
        }
    }
}
