using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal static class IdentNameFormatter
    {
        /// <summary>
        /// Quotes, '#' and '.' become '_', then leading and trailing underscores are trimmed; for
        /// example "\"Motor\".Speed" becomes "Motor__Speed" and "#tmp" becomes "tmp". A null
        /// rawName throws.
        /// </summary>
        public static string GetCleanName(string rawName)
        {
            //Ersetzen der in Variablennamen verwendeten Anfuehrungszeichen, Rauten und Punkte
            return rawName.Replace('\"', '_').Replace('#', '_').Replace('.', '_').Trim(new char[]{'_'});
        }

        /// <summary>
        /// Only baseName is cleaned and parentName is used as given, so for example ("DB1", "#x")
        /// gives "DB1_x".
        /// </summary>
        public static string GetFProgramWideUniqueName(string parentName, string baseName)
        {
            return String.Format("{0}_{1}", parentName, GetCleanName(baseName));
        }

        /// <summary>
        /// Gets the name without the coded suffix "_C". Names without that suffix are returned unchanged.
        /// </summary>
        /// <param name="rawName">The raw name.</param>
        /// <returns>
        /// The cleaned name.
        /// </returns>
        public static string GetCleanedCodedName(string rawName)
        {
            // Only one suffix is removed, so "A_C_C" becomes "A_C"; "_C" alone becomes an empty
            // string.
            if(rawName.EndsWith("_C"))
            {
                return rawName.Substring(0, rawName.Length - 2);
            }

            return rawName;
        }
    }
}
