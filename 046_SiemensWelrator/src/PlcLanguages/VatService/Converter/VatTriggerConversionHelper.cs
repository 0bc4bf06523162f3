/*
 * Converts the trigger settings of a variable table between internal trigger names and localized
 * texts, using VatTriggerMapping's TriggerEnumStrings and TriggerMultiLanguageStrings read at the
 * same index. The supported-text list is rebuilt from the table's GetTriggerNames at construction
 * and on every read of SupportedMultiLanguageStrings. No operand width is involved: each lookup
 * takes the first name match, then the first text match.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.VatService.Converter
{
    internal class VatTriggerConversionHelper
    {
        /// <summary>
        /// Source of the trigger names, queried again each time the supported list is rebuilt.
        /// </summary>
        IVarTable m_VarTable;
        List<MultiLanguageString> m_SupportedMultiLanguageStrings;

        internal IList SupportedMultiLanguageStrings
        {
            get
            {
                UpdateMapping();
                return m_SupportedMultiLanguageStrings;
            }
        }

        internal VatTriggerConversionHelper(IVarTable table)
        {
            m_VarTable = table;
            UpdateMapping();
        }

        /// <summary>
        /// Passes straight through to VatTriggerMapping without reading the supported list.
        /// </summary>
        internal object ConvertFromMultiLangugeString(MultiLanguageString value)
        {
            return VatTriggerMapping.GetTriggerStringFromMultiLanguageString(value);
        }

        /// <summary>
        /// Normalizes a name or text, both compared ignoring case, to the stored name spelling; for
        /// example, a name given in different case returns the stored form. Returns an empty string
        /// when nothing matches.
        /// </summary>
        internal object ConvertFromString(string value)
        {
            if (SupportedMultiLanguageStrings == null)
            {
                return string.Empty;
            }
            for (int i = 0; i < VatTriggerMapping.TriggerEnumStrings.Count; i++)
            {
                if (VatTriggerMapping.TriggerEnumStrings[i].Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatTriggerMapping.TriggerEnumStrings[i];
                }
            }
            for (int i = 0; i < VatTriggerMapping.TriggerMultiLanguageStrings.Count; i++)
            {
                if (VatTriggerMapping.TriggerMultiLanguageStrings[i].ToString().Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatTriggerMapping.TriggerEnumStrings[i];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the text for culture: a name or default text matched at index i gives
        /// TriggerMultiLanguageStrings[i].ToString(culture).
        /// </summary>
        internal object ConvertToString(string value, CultureInfo culture)
        {
            if (SupportedMultiLanguageStrings == null)
            {
                return string.Empty;
            }
            for (int i = 0; i < VatTriggerMapping.TriggerEnumStrings.Count; i++)
            {
                if (VatTriggerMapping.TriggerEnumStrings[i].Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatTriggerMapping.TriggerMultiLanguageStrings[i].ToString(culture);
                }
            }
            for (int i = 0; i < VatTriggerMapping.TriggerMultiLanguageStrings.Count; i++)
            {
                if (VatTriggerMapping.TriggerMultiLanguageStrings[i].ToString().Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatTriggerMapping.TriggerMultiLanguageStrings[i].ToString(culture);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Matches value.ToString() the same way as ConvertFromString and returns the internal
        /// name.
        /// </summary>
        internal object ConvertToString(MultiLanguageString value)
        {
            if (SupportedMultiLanguageStrings == null)
            {
                return string.Empty;
            }
            for (int i = 0; i < VatTriggerMapping.TriggerEnumStrings.Count; i++)
            {
                if (VatTriggerMapping.TriggerEnumStrings[i].Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatTriggerMapping.TriggerEnumStrings[i];
                }
            }
            for (int i = 0; i < VatTriggerMapping.TriggerMultiLanguageStrings.Count; i++)
            {
                if (VatTriggerMapping.TriggerMultiLanguageStrings[i].ToString().Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatTriggerMapping.TriggerEnumStrings[i];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Names are matched by lowercasing both sides with culture, texts by an invariant
        /// case-insensitive comparison. Null or empty input returns string.Empty, not a
        /// MultiLanguageString; no match returns a MultiLanguageString holding an empty string.
        /// </summary>
        internal object ConvertToMultiLanguageString(string value, CultureInfo culture)
        {
            if(string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            if (SupportedMultiLanguageStrings == null)
            {
                return new MultiLanguageString(string.Empty);
            }
            for (int i = 0; i < VatTriggerMapping.TriggerEnumStrings.Count; i++)
            {
                if (VatTriggerMapping.TriggerEnumStrings[i].ToLower(culture).Equals(value.ToLower(culture)))
                {
                    return VatTriggerMapping.TriggerMultiLanguageStrings[i];
                }
            }
            for (int i = 0; i < VatTriggerMapping.TriggerMultiLanguageStrings.Count; i++)
            {
                if (VatTriggerMapping.TriggerMultiLanguageStrings[i].ToString().Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatTriggerMapping.TriggerMultiLanguageStrings[i];
                }
            }
            return new MultiLanguageString(string.Empty);
        }

        /// <summary>
        /// Clears and refills the list in place, one text per trigger name, in table order.
        /// </summary>
        private void UpdateMapping()
        {
            if (m_SupportedMultiLanguageStrings == null)
            {
                m_SupportedMultiLanguageStrings = new List<MultiLanguageString>();
            }
            if (m_SupportedMultiLanguageStrings.Count > 0)
            {
                m_SupportedMultiLanguageStrings.Clear();
            }
            IList names = m_VarTable.GetTriggerNames();
            foreach (string name in names)
            {
                // Every name from the table must be in TriggerEnumStrings; otherwise IndexOf gives
                // -1 and the indexer throws.
                int index = VatTriggerMapping.TriggerEnumStrings.IndexOf(name);
                MultiLanguageString str = VatTriggerMapping.TriggerMultiLanguageStrings[index];
                m_SupportedMultiLanguageStrings.Add(str);
            }
        }
    }
}
