/*
 * Keeps three static lists of the VAT triggers that are filled once in the static constructor and
 * are indexed in parallel: enum values, invariant strings and display strings. Each lookup finds
 * an index in one list and reads the same index in another, so all three lists must keep the same
 * length and order. Most triggers get their display string from VATViewer resources through the
 * resource names in VatTriggerTypeConverter. Manually uses its enum name, and None and
 * AdaptAfterDownload use empty strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.VatService.Resource;

namespace Siemens.Welrator.PlcLanguages.VatService.Converter
{
    /// <summary>
    /// Mapping between VAT trigger states as enum values, as strings, and as MultiLanguageString objects
    /// </summary>
    public class VatTriggerMapping
    {
        /// <summary>
        /// Defines the order for all three lists: Manually is at index 0, None at 8 and
        /// AdaptAfterDownload at 9.
        /// </summary>
        private static List<PreDefinedTrigger> m_TriggerEnumValues;
        private static List<string> m_TriggerEnumStrings;
        private static List<MultiLanguageString> m_TriggerMultiLanguageStrings;

        internal static List<PreDefinedTrigger> TriggerEnumValues
        {
            get { return m_TriggerEnumValues; }
        }

        internal static List<string> TriggerEnumStrings
        {
            get { return m_TriggerEnumStrings; }
        }

        internal static List<MultiLanguageString> TriggerMultiLanguageStrings
        {
            get { return m_TriggerMultiLanguageStrings; }
        }

        static VatTriggerMapping()
        {
            m_TriggerEnumValues = new List<PreDefinedTrigger>();
            m_TriggerEnumValues.Add(PreDefinedTrigger.Manually);
            m_TriggerEnumValues.Add(PreDefinedTrigger.Permanent);
            m_TriggerEnumValues.Add(PreDefinedTrigger.BeginScanCyclePermanently);
            m_TriggerEnumValues.Add(PreDefinedTrigger.BeginScanCycleOnce);
            m_TriggerEnumValues.Add(PreDefinedTrigger.EndScanCyclePermanently);
            m_TriggerEnumValues.Add(PreDefinedTrigger.EndScanCycleOnce);
            m_TriggerEnumValues.Add(PreDefinedTrigger.SwitchToStopPermanent);
            m_TriggerEnumValues.Add(PreDefinedTrigger.StopOnce);
            m_TriggerEnumValues.Add(PreDefinedTrigger.None);
            m_TriggerEnumValues.Add(PreDefinedTrigger.AdaptAfterDownload);

            // The string lists are sized to the trigger count because the loop adds exactly one
            // entry per trigger.
            m_TriggerEnumStrings = new List<string>(m_TriggerEnumValues.Count);
            m_TriggerMultiLanguageStrings = new List<MultiLanguageString>(m_TriggerEnumValues.Count);

            // Avoid multiple creation of MultiLanguageStrings
            foreach (PreDefinedTrigger trigger in m_TriggerEnumValues)
            {
                // Both of these triggers store an empty string, so an empty text always resolves
                // to the first of them, None at index 8.
                if (trigger == PreDefinedTrigger.None || trigger == PreDefinedTrigger.AdaptAfterDownload)
                {
                    m_TriggerEnumStrings.Add(String.Empty);
                    m_TriggerMultiLanguageStrings.Add(new MultiLanguageString(String.Empty));
                    continue;
                }

                // Manually has no resource entry and shows its enum name instead.
                if (trigger == PreDefinedTrigger.Manually)
                {
                    m_TriggerEnumStrings.Add(trigger.ToString());
                    m_TriggerMultiLanguageStrings.Add(new MultiLanguageString(trigger.ToString()));
                    continue;
                }

                string triggerText = trigger.ToString();
                // Every remaining trigger must have a key in TriggerNameToResourceNameDictionary,
                // otherwise the static constructor throws KeyNotFoundException; a new trigger
                // added here therefore needs an entry there too.
                MultiLanguageString resource = VatService.GetMultiLanguageString(VatTriggerTypeConverter.TriggerNameToResourceNameDictionary[triggerText], "Siemens.Welrator.Lang.VATViewer.dll", "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");

                m_TriggerEnumStrings.Add(triggerText);
                m_TriggerMultiLanguageStrings.Add(resource);
            }
        }

        internal static IList<MultiLanguageString> GetTriggerStrings(IList triggers)
        {
            IList<MultiLanguageString> triggerResources = new List<MultiLanguageString>(triggers.Count);
            // Each element must be a PreDefinedTrigger, or the foreach cast throws.
            foreach (PreDefinedTrigger trigger in triggers)
            {
                // A trigger that is not in the list gives index -1, and the indexer then throws
                // ArgumentOutOfRangeException.
                int index = m_TriggerEnumValues.IndexOf(trigger);
                triggerResources.Add(m_TriggerMultiLanguageStrings[index]);
            }
            return triggerResources;
        }

        /// <summary>
        /// Returns the MultiLanguageString that belongs to the given trigger.
        /// </summary>
        /// <param name="trigger">The VAT trigger value to look up the matching MultiLanguageString.</param>
        /// <returns>MultiLanguageString corresponding to the given PreDefinedTrigger value.</returns>
        internal static MultiLanguageString GetMultiLanguageStringFromTrigger(PreDefinedTrigger trigger)
        {
            int index = m_TriggerEnumValues.IndexOf(trigger);
            return m_TriggerMultiLanguageStrings[index];
        }

        internal static PreDefinedTrigger GetTriggerFromMultiLanguageString(MultiLanguageString triggerString)
        {
            // The match depends on MultiLanguageString equality; an unmatched string gives -1, and
            // the indexer throws.
            int index = m_TriggerMultiLanguageStrings.IndexOf(triggerString);
            return m_TriggerEnumValues[index];
        }

        internal static string GetTriggerStringFromMultiLanguageString(MultiLanguageString triggerString)
        {
            int index = m_TriggerMultiLanguageStrings.IndexOf(triggerString);
            return m_TriggerEnumStrings[index];
        }

        internal static PreDefinedTrigger GetTriggerFromString(string triggerString)
        {
            // Unlike the other lookups, an unknown text does not throw. For example, "StopOnce"
            // gives index 7 and StopOnce, while String.Empty gives index 8 and None.
            int index = m_TriggerEnumStrings.IndexOf(triggerString);

            if (-1 == index)
            {
                return PreDefinedTrigger.None;
            }

            return m_TriggerEnumValues[index];
        }
    }
}
