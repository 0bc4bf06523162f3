/*
 * Translates a line's display format between internal format names and localized multilingual
 * texts. When several entries share a text, it picks among them by the width of the line's
 * operand. Each call reads the line anew: UpdateMapping rebuilds the supported-text list from
 * OldData's formats when OldData is set, else from the address's formats, and
 * GetOperandWidthFromUnderlayingLine takes the width from the same source. The lookups themselves
 * go through the static lists of VatFormatMapping, where one index ties a Format value, its name
 * and its text. Bool entries count only for one-bit operands and Char entries only for eight-bit
 * operands.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Converter
{
    /// <summary>
    /// Keeps no mapping beyond the supported list, so results follow changes made to the line after
    /// construction.
    /// </summary>
    internal class VatFormatConversionHelper
    {
        /// <summary>
        /// Texts of the formats the line supports, in the order the line lists them; UpdateMapping
        /// rebuilds this list in place rather than replacing it.
        /// </summary>
        List<MultiLanguageString> m_SupportedMultiLanguageStrings;
        IVarLineInternal Line { get; }

        /// <summary>
        /// Each read rebuilds the list first, so a caller still holding an earlier reference sees
        /// it cleared and refilled.
        /// </summary>
        internal IList SupportedMultiLanguageStrings
        {
            get
            {
                UpdateMapping();
                return m_SupportedMultiLanguageStrings;
            }
        }

        internal VatFormatConversionHelper(IVarLineInternal line)
        {
            Line = line;
            UpdateMapping();
        }

        /// <summary>
        /// Returns the internal format name for a display text; an unknown text makes
        /// VatFormatMapping throw VatServiceInvalidOperationException.
        /// </summary>
        internal object ConvertFromMultiLangugeString(MultiLanguageString value)
        {
            OperandWidth operandWidth = GetOperandWidthFromUnderlayingLine();
            return VatFormatMapping.GetFormatStringFromMultiLanguageString(value, operandWidth);
        }

        /// <summary>
        /// Accepts an internal name (exact case) or a display text (any case) and returns the
        /// internal name, or an empty string if neither matches.
        /// </summary>
        internal object ConvertFromString(string value)
        {
            OperandWidth operandWidth = GetOperandWidthFromUnderlayingLine();
            return VatFormatMapping.GetFormatStringFromString(value, operandWidth);
        }

        /// <summary>
        /// Turns a name or display text into the display text for culture. Names are tried first,
        /// ignoring case: the name of Format.Hex, in any case, matches index 6 and returns that
        /// entry's text in culture. Texts are then compared in their default ToString form, and a
        /// Bool or Char entry whose width does not fit is passed over so that a later entry with
        /// the same text can match.
        /// </summary>
        internal object ConvertToString(string value, CultureInfo culture)
        {
            // Reading the property rebuilds the supported list before any lookup.
            if (SupportedMultiLanguageStrings == null)
            {
                return string.Empty;
            }
            // The internal-name match returns the culture-specific text, like the display-text match.
            for (int i = 0; i < VatFormatMapping.FormatEnumStrings.Count; i++)
            {
                if (VatFormatMapping.FormatEnumStrings[i].Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatFormatMapping.FormatMultiLanguageStrings[i].ToString(culture);
                }
            }

            // Only the text pass needs the width, since only there can several entries share one
            // value.
            OperandWidth operandWidth = GetOperandWidthFromUnderlayingLine();
            //Could be bool format with empty format string.
            for (int i = 0; i< VatFormatMapping.FormatMultiLanguageStrings.Count; i++)
            {
                if (VatFormatMapping.FormatMultiLanguageStrings[i].ToString().Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (VatFormatMapping.FormatEnumValues[i] == Format.Bool && operandWidth != OperandWidth.ONE_BIT)
                    {
                        continue;
                    }
                    if (VatFormatMapping.FormatEnumValues[i] == Format.Char && operandWidth != OperandWidth.EIGHT_BIT)
                    {
                        continue;
                    }
                    return VatFormatMapping.FormatMultiLanguageStrings[i].ToString(culture);
                }
            }
            // Reached when nothing matched, or when every match was a Bool or Char entry ruled out
            // by width.
            return string.Empty;
        }

        /// <summary>
        /// Returns the internal name for a name or text. string.ToString(culture) returns the name
        /// unchanged, so the first pass is a case-insensitive name match. The second pass
        /// lowercases both texts with culture and applies the same Bool and Char width rules.
        /// </summary>
        internal object ConvertToString(MultiLanguageString value, CultureInfo culture)
        {
            if (SupportedMultiLanguageStrings == null)
            {
                return string.Empty;
            }
            for (int i = 0; i < VatFormatMapping.FormatEnumStrings.Count; i++)
            {
                if (VatFormatMapping.FormatEnumStrings[i].ToString(culture).Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatFormatMapping.FormatEnumStrings[i];
                }
            }
            
            OperandWidth operandWidth = GetOperandWidthFromUnderlayingLine();
            //Could be bool format with empty format string.
            for (int i = 0; i < VatFormatMapping.FormatMultiLanguageStrings.Count; i++)
            {
                if (VatFormatMapping.FormatMultiLanguageStrings[i].ToString().ToLower(culture).Equals(value.ToString().ToLower(culture)))
                {
                    if (VatFormatMapping.FormatEnumValues[i] == Format.Bool && operandWidth != OperandWidth.ONE_BIT)
                    {
                        continue;
                    }
                    if (VatFormatMapping.FormatEnumValues[i] == Format.Char && operandWidth != OperandWidth.EIGHT_BIT)
                    {
                        continue;
                    }
                    return VatFormatMapping.FormatEnumStrings[i];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the mapped MultiLanguageString entry for a name or text. Null or empty input
        /// returns string.Empty, which is not a MultiLanguageString. When nothing matches, the
        /// result is a MultiLanguageString holding an empty string, so callers receive either type.
        /// </summary>
        internal object ConvertToMultiLanguageString(string value)
        {
            if(string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            if (SupportedMultiLanguageStrings == null)
            {
                return new MultiLanguageString(string.Empty);
            }
            for (int i = 0; i < VatFormatMapping.FormatEnumStrings.Count; i++)
            {
                if (VatFormatMapping.FormatEnumStrings[i].Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatFormatMapping.FormatMultiLanguageStrings[i];
                }
            }
            OperandWidth operandWidth = GetOperandWidthFromUnderlayingLine();

            // The width test comes before the text test here; the outcome is the same, since a
            // ruled-out entry is skipped either way.
            for (int i = 0; i < VatFormatMapping.FormatMultiLanguageStrings.Count; i++)
            {
                //Could be bool format with empty format string.
                if (VatFormatMapping.FormatEnumValues[i] == Format.Bool && operandWidth != OperandWidth.ONE_BIT)
                {
                    continue;
                }
                if (VatFormatMapping.FormatEnumValues[i] == Format.Char && operandWidth != OperandWidth.EIGHT_BIT)
                {
                    continue;
                }
                if (VatFormatMapping.FormatMultiLanguageStrings[i].ToString().Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return VatFormatMapping.FormatMultiLanguageStrings[i];
                }
            }
            return new MultiLanguageString(string.Empty);
        }

        /// <summary>
        /// Maps each Format the line supports to the text at the same index in VatFormatMapping.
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
            IList formatsForMapping;
            if(Line.OldData != null)
            {
                formatsForMapping = Line.OldData.SupportedFormats;
            }
            else
            {
                formatsForMapping = Line.Address.SupportedFormats;
            }
            foreach (Format format in formatsForMapping)
            {
                // Each supported format must be in the static mapping; otherwise IndexOf gives -1
                // and the indexer throws ArgumentOutOfRangeException.
                int index = VatFormatMapping.FormatEnumValues.IndexOf(format);
                MultiLanguageString str = VatFormatMapping.FormatMultiLanguageStrings[index];
                m_SupportedMultiLanguageStrings.Add(str);
            }
        }

        /// <summary>
        /// Uses the same source as UpdateMapping. With no OldData and no operand on the address the
        /// width stays NO_BIT, which equals neither ONE_BIT nor EIGHT_BIT, so Bool and Char entries
        /// are then treated as not fitting.
        /// </summary>
        private OperandWidth GetOperandWidthFromUnderlayingLine()
        {
            OperandWidth operandWidth = OperandWidth.NO_BIT;
            if (Line.OldData != null)
            {
                operandWidth = Line.OldData.DebugDataAddress.Operand.Width;
            }
            else if (Line.Address.Operand != null)
            {
                operandWidth = Line.Address.Operand.Width;
            }

            return operandWidth;
        }
    }
}
