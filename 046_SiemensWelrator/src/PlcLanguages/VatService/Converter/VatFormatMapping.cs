/*
 * Holds three static lists that the static constructor fills once and that line up by index: a
 * Format value, its enum name, and its localized text from the VatService resources. Each lookup
 * finds an index in one list and reads the same index in another, so the lists must keep equal
 * length and order. When a name or text occurs at several indices, the first match wins. The
 * exception is a Bool entry when the operand is not one bit, or a Char entry when it is not eight
 * bits: then the last occurrence is used, or the entry is skipped. Format.None comes last and maps
 * to empty strings.
 */
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Converter
{
    /// <summary>
    /// Mapping class between display strings and Format enumeration values.
    /// </summary>
    public class VatFormatMapping
    {
        /// <summary>
        /// Fixed order: Bool is at index 4, Char at index 21 and None at index 25, so LastIndexOf
        /// can only move forward from them.
        /// </summary>
        static List<Format> m_FormatEnumValues;
        /// <summary>
        /// Enum names of m_FormatEnumValues at the same indices; empty for Format.None.
        /// </summary>
        static List<string> m_FormatEnumStrings;
        /// <summary>
        /// Localized texts at the same indices, looked up by enum name.
        /// </summary>
        static List<MultiLanguageString> m_FormatMultiLanguageStrings;

        /// <summary>
        /// Returns the list itself, not a copy, so anything a caller adds or removes would shift
        /// the index alignment the lookups rely on.
        /// </summary>
        internal static List<Format> FormatEnumValues
        {
            get
            {
                return m_FormatEnumValues;
            }
        }

        internal static List<string> FormatEnumStrings
        {
            get
            {
                return m_FormatEnumStrings;
            }
        }

        internal static List<MultiLanguageString> FormatMultiLanguageStrings
        {
            get
            {
                return m_FormatMultiLanguageStrings;
            }
        }

        static VatFormatMapping()
        {
            m_FormatEnumValues = new List<Format>();
            m_FormatEnumValues.Add(Format.Decimal);
            m_FormatEnumValues.Add(Format.Decimal2);
            m_FormatEnumValues.Add(Format.SignedBinary);
            m_FormatEnumValues.Add(Format.SignedBinary2);
            m_FormatEnumValues.Add(Format.Bool);
            m_FormatEnumValues.Add(Format.Character);
            m_FormatEnumValues.Add(Format.Hex);
            m_FormatEnumValues.Add(Format.Hex2);
            m_FormatEnumValues.Add(Format.Binary);
            m_FormatEnumValues.Add(Format.Binary2);
            m_FormatEnumValues.Add(Format.OctalStringTriple);
            m_FormatEnumValues.Add(Format.OCTAL);
            m_FormatEnumValues.Add(Format.Time);
            m_FormatEnumValues.Add(Format.Date);
            m_FormatEnumValues.Add(Format.TimeOfDay);
            m_FormatEnumValues.Add(Format.Time_of_Day);
            m_FormatEnumValues.Add(Format.NaturalNumber);
            m_FormatEnumValues.Add(Format.NaturalNumber2);
            m_FormatEnumValues.Add(Format.UnsignedBinary);
            m_FormatEnumValues.Add(Format.UnsignedBinary2);
            m_FormatEnumValues.Add(Format.BCD8);
            m_FormatEnumValues.Add(Format.Char);
            m_FormatEnumValues.Add(Format.BCD16);
            m_FormatEnumValues.Add(Format.StringAscii);
            m_FormatEnumValues.Add(Format.Char2);
            m_FormatEnumValues.Add(Format.None);
            // Capacity equals the value count because the loop below adds exactly one entry per
            // value.
            m_FormatEnumStrings = new List<string>(m_FormatEnumValues.Count);
            m_FormatMultiLanguageStrings = new List<MultiLanguageString>(m_FormatEnumValues.Count);

            foreach (Format format in m_FormatEnumValues)
            {
                // None gets empty strings instead of a resource lookup, so an empty name resolves
                // to index 25.
                if(format == Format.None)
                {
                    m_FormatEnumStrings.Add(string.Empty);
                    m_FormatMultiLanguageStrings.Add(new MultiLanguageString(string.Empty));
                    continue;
                }

                string formatString = format.ToString();

                // The enum name is the resource key, so each text comes from the VatService
                // resource set under that name.
                MultiLanguageString multiLanguageString = VatService.GetMultiLanguageString(formatString, "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
                m_FormatEnumStrings.Add(formatString);
                m_FormatMultiLanguageStrings.Add(multiLanguageString);
            }
        }

        /// <summary>
        /// Maps formats to their texts in input order; a format missing from the mapping gives
        /// index -1 and the indexer throws.
        /// </summary>
        internal static IList<MultiLanguageString> GetFormatStrings(IList formats)
        {
            IList<MultiLanguageString> list = new List<MultiLanguageString>(formats.Count);
            foreach (Format format in formats)
            {
                int index = m_FormatEnumValues.IndexOf(format);
                list.Add(m_FormatMultiLanguageStrings[index]);
            }
            return list;
        }

        /// <summary>
        /// Same lookup for a single format; a missing format also throws from the indexer.
        /// </summary>
        internal static MultiLanguageString GetMultiLanguageStringFromFormat(Format format)
        {
            int index = m_FormatEnumValues.IndexOf(format);
            return m_FormatMultiLanguageStrings[index];
        }

        /// <summary>
        /// Returns the Format for a text, throwing VatServiceInvalidOperationException when the
        /// text is absent. Example: if the first match is Bool and the width is EIGHT_BIT,
        /// LastIndexOf moves to the last entry with an equal text. If that text occurs only once,
        /// the index stays put and Bool is returned anyway.
        /// </summary>
        internal static Format GetFormatFromMultiLanguageString(MultiLanguageString formatString, OperandWidth operandWidth)
        {
            if(!m_FormatMultiLanguageStrings.Contains(formatString))
            {
                throw new VatServiceInvalidOperationException("The format value " + formatString.ToString() + " is not known by the converter.");
            }
            int index = m_FormatMultiLanguageStrings.IndexOf(formatString);
            if(m_FormatEnumValues[index] == Format.Bool)
            {
                if(operandWidth != OperandWidth.ONE_BIT)
                {
                    index = m_FormatMultiLanguageStrings.LastIndexOf(formatString);
                }
            }
            else if(m_FormatEnumValues[index] == Format.Char)
            {
                if(operandWidth != OperandWidth.EIGHT_BIT)
                {
                    index = m_FormatMultiLanguageStrings.LastIndexOf(formatString);
                }
            }
            return m_FormatEnumValues[index];
        }

        /// <summary>
        /// Same selection as GetFormatFromMultiLanguageString, but returns the name. The Char test
        /// is a separate if, so an entry reached by redirecting a Bool match is tested again and is
        /// redirected once more if it is Char.
        /// </summary>
        internal static string GetFormatStringFromMultiLanguageString(MultiLanguageString formatString, OperandWidth operandWidth)
        {
            if (!m_FormatMultiLanguageStrings.Contains(formatString))
            {
                throw new VatServiceInvalidOperationException("The format value " + formatString.ToString() + " is not known by the converter.");
            }
            int index = m_FormatMultiLanguageStrings.IndexOf(formatString);
            if (m_FormatEnumValues[index] == Format.Bool)
            {
                if (operandWidth != OperandWidth.ONE_BIT)
                {
                    index = m_FormatMultiLanguageStrings.LastIndexOf(formatString);
                }
            }
            if (m_FormatEnumValues[index] == Format.Char)
            {
                if (operandWidth != OperandWidth.EIGHT_BIT)
                {
                    index = m_FormatMultiLanguageStrings.LastIndexOf(formatString);
                }
            }
            return m_FormatEnumStrings[index];
        }

        /// <summary>
        /// Tries names first with List.IndexOf, which is case-sensitive, then texts ignoring case
        /// under the invariant culture. In the name pass, a wrong width moves the index to the last
        /// equal name. In the text pass, a Bool or Char entry with the wrong width is skipped and
        /// the scan goes on.
        /// </summary>
        internal static string GetFormatStringFromString(string formatString, OperandWidth operandWidth)
        {
            int index = m_FormatEnumStrings.IndexOf(formatString);
            if (index != -1)
            {
                if (m_FormatEnumValues[index] == Format.Bool)
                {
                    if (operandWidth != OperandWidth.ONE_BIT)
                    {
                        index = m_FormatEnumStrings.LastIndexOf(formatString);
                    }
                }
                else if (m_FormatEnumValues[index] == Format.Char)
                {
                    if (operandWidth != OperandWidth.EIGHT_BIT)
                    {
                        index = m_FormatEnumStrings.LastIndexOf(formatString);
                    }
                }
            }
            else
            {
                for(int i = 0; i < m_FormatMultiLanguageStrings.Count; i++)
                {
                    if(m_FormatMultiLanguageStrings[i].ToString().Equals(formatString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if(m_FormatEnumValues[i] == Format.Bool)
                        {
                            if (operandWidth != OperandWidth.ONE_BIT)
                            {
                                continue;
                            }
                            else
                            {
                                index = i;
                                break;
                            }
                        }
                        else if (m_FormatEnumValues[i] == Format.Char)
                        {
                            if (operandWidth != OperandWidth.EIGHT_BIT)
                            {
                                continue;
                            }
                            else
                            {
                                index = i;
                                break;
                            }
                        }
                        // Every other format takes the first text match.
                        index = i;
                        break;
                    }
                }
            }

            // Reached when the name was absent and no text matched, or every text match was ruled
            // out by width.
            if (index == -1)
            {
                return string.Empty;
            }
            return m_FormatEnumStrings[index];
        }

        /// <summary>
        /// Exact, case-sensitive name lookup with no width handling; an unknown name gives
        /// Format.None, the same result as an empty name.
        /// </summary>
        internal static Format GetFormatFromString(string formatString)
        {
            int index = m_FormatEnumStrings.IndexOf(formatString);

            if (-1 == index)
            {
                return Format.None;
            }
            return m_FormatEnumValues[index];
        }
    }
}
