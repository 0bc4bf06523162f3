/*
 * Maps the simple-access modifier to and from the text used in the "SAM" XML attribute.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal static class SimpleAccessModifierXmlValueConvert
    {
        /// <returns>XmlValue (null or "") means no sam modifier/None modifier</returns>
        public static SimpleAccessModifier FromXmlValue(string samValue)
        {
            // The match is case-sensitive. Null, empty, "None" and any unrecognized text such as
            // "quality" all map to None.
            switch (samValue)
            {
                case null:
                case "":
                case "None": return SimpleAccessModifier.None;
                case "Peripherie": return SimpleAccessModifier.Peripherie;
                case "Quality": return SimpleAccessModifier.Quality;
                default: return SimpleAccessModifier.None;
            }

        }

        public static string ToXmlValue(SimpleAccessModifier samValue)
        {
            switch (samValue)
            {
                case SimpleAccessModifier.None: return "None";
                case SimpleAccessModifier.Peripherie: return "Peripherie";
                case SimpleAccessModifier.Quality: return "Quality";
                // Values outside the three named cases are written as their ToString text, for
                // example "7" for an undefined value, and FromXmlValue reads them back as None.
                default: return samValue.ToString();// we store int value
            }
        }
    }
}
