/*
 * Builds identifier names by replacing quote, hash and dot characters with underscores and
 * prefixing the parent name.
 */
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal static class IdentNameFormatter
    {
        public static string GetCleanName(string rawName)
        {
            // For example, "\"Motor.Start#1\"" becomes "_Motor_Start_1_" and is then trimmed to
            // "Motor_Start_1"; inner underscores stay.
            return rawName.Replace('"', '_').Replace('#', '_').Replace('.', '_').Trim('_');
        }

        public static string GetFProgramWideUniqueName(string parentName, string baseName)
        {
            return String.Format("{0}_{1}", parentName, GetCleanName(baseName));
        }
    }
}
