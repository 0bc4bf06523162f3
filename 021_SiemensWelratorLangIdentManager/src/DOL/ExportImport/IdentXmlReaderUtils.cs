/*
 * Turns XML attribute text into the FormatFlags and SimpleAccessModifier enums used when reading
 * identifiers; unknown text raises an exception instead of yielding a default.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    internal static class IdentXmlReaderUtils
    {
        /// <summary>
        /// "No_flag" in any letter case maps to NoFlag. Any other text goes to Enum.Parse, which is
        /// case-sensitive and throws on unknown names, and a null argument fails at the Equals
        /// call.
        /// </summary>
        internal static FormatFlags ReadFormatFlags(string formatFlagsString)
        {
            if (formatFlagsString.Equals("No_flag", StringComparison.InvariantCultureIgnoreCase))
            {
                return FormatFlags.NoFlag;
            }
            return (FormatFlags)System.Enum.Parse(typeof(FormatFlags), formatFlagsString);
        }

        /// <summary>
        /// Null or empty text counts as None. Only the exact, case-sensitive spellings "None",
        /// "Peripherie" and "Quality" are accepted; anything else throws IdentManagerException, and
        /// the bad value is included in the message.
        /// </summary>
        internal static SimpleAccessModifier SimpleAccessModifierFromXmlValue(string samValue)
        {
            if (string.IsNullOrEmpty(samValue))
                return SimpleAccessModifier.None;

            switch (samValue)
            {
                case "None":   return SimpleAccessModifier.None;
                case "Peripherie": return SimpleAccessModifier.Peripherie;
                case "Quality" : return SimpleAccessModifier.Quality;
                default: throw new IdentManagerException("Invalid Xml value for SimpleAccessModifier: " + samValue);
            }
        }
    }
}
