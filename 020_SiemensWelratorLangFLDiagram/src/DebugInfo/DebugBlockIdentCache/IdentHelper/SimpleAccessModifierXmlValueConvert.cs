/*
 * Converts SimpleAccessModifier values to and from their XML text, using fixed strings for None,
 * Peripherie and Quality. Reading is lenient: null, empty or unknown text becomes None.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    using System;
    
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    
    /// <summary>
    /// This class convert strings to/from XML to SimpleAccessModifier values.
    /// </summary>
    /// <seealso langword="internal" />
    internal static class SimpleAccessModifierXmlValueConvert
    {
        public static SimpleAccessModifier FromXmlValue(string samValue)
        {
            // Null or empty input returns None before the switch runs.
            if(String.IsNullOrEmpty(samValue))
            {
                return SimpleAccessModifier.None;
            }

            switch(samValue)
            {
                case "None":
                    return SimpleAccessModifier.None;
                case "Peripherie":
                    return SimpleAccessModifier.Peripherie;
                case "Quality":
                    return SimpleAccessModifier.Quality;
                // Matching is case-sensitive, so text such as "quality" also falls back to None.
                default:
                    return SimpleAccessModifier.None;
            }
        }

        public static string ToXmlValue(SimpleAccessModifier samValue)
        {
            switch(samValue)
            {
                case SimpleAccessModifier.None:
                    return "None";
                case SimpleAccessModifier.Peripherie:
                    return "Peripherie";
                case SimpleAccessModifier.Quality:
                    return "Quality";
                // Any value outside the three named cases is written with its ToString text, which
                // FromXmlValue reads back as None.
                default:
                    return samValue.ToString();
            }
        }
    }
}
