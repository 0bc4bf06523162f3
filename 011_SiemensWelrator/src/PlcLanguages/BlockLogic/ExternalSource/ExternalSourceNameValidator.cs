using Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource;
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    /// <summary>
    /// Validator to provide a result state and/or an error description for the name validation of external sources
    /// </summary>
    internal class ExternalSourceNameValidator
    {
        public static readonly char[] c_InvalidChars = Path.GetInvalidFileNameChars();
        public static readonly int c_MaximumNameLength = 128;

        private readonly IExternalSourceNameService m_NameService;
        private char m_FoundInvalidCharacter;


        /// <summary>
        /// Initialize a new Instance of <see cref="ExternalSourceNameValidator"/> class
        /// </summary>
        /// <param name="nameService">The external source name service to validate the name</param>
        public ExternalSourceNameValidator(IExternalSourceNameService nameService)
        {
            m_NameService = nameService;
        }

        /// <summary>
        ///  Validates if the external source name can be accepted. 
        ///  <para>Tests for special characters, unique naming and value empty</para>
        /// </summary>
        /// <param name="externalSourceName"></param>
        /// <returns>Returns a <see cref="ExternalSourceValidationResult"/> if the validation have failed or .IsValid if not</returns>
        internal ExternalSourceValidationResult Validate(string externalSourceName)
        {

            // Checks run in this order and the first failure wins, so a non-unique name is
            // reported before any format problem.
            if (!m_NameService.IsUniqueName(externalSourceName))
            {
                return ExternalSourceValidationResult.NameNotUnique;
            }

            // A null name reaches this call and throws here, before the empty check below.
            if (ContainsInvalidCharacters(externalSourceName))
            {
                // this.FoundInvalidCharacter has been set in the 'ContainsInvalidCharacters'
                return ExternalSourceValidationResult.ContainInvalidCharacter;
            }

            //name is too long
            if (externalSourceName.Length > c_MaximumNameLength)
            {
                return ExternalSourceValidationResult.TooLong;
            }

            //name contains only empty spaces
            if (string.IsNullOrEmpty(externalSourceName) ||
                string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(externalSourceName)) ||
                string.IsNullOrEmpty(externalSourceName.Trim()))
            {
                return ExternalSourceValidationResult.Empty;
            }


            //name contains wrong format with dots or a windows reserved keyword
            if (ContainsOnlyDots(externalSourceName)
                || ValidateWindowsReservedKeywords(externalSourceName))
            {
                return ExternalSourceValidationResult.NoLegalNameFormat;
            }

            return ExternalSourceValidationResult.IsValid;
        }

        /// <summary>
        /// Validation of windows reserved keywords, see: https://msdn.microsoft.com/en-us/library/aa365247.aspx#naming_conventions
        /// </summary>
        /// <param name="name">The name to validate</param>
        /// <returns>TRUE if the name is not valid</returns>
        private bool ValidateWindowsReservedKeywords(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            // Upper-casing makes matches like "con" or "Lpt1" hit the reserved names.
            name = name.ToUpper(CultureInfo.InvariantCulture);
            Regex regex = new Regex("^(?!^(PRN|AUX|CLOCK\\$|NUL|CON|COM\\d|LPT\\d|\\..*)(\\..+)?$)[^ \\/:*?\"\"<>|]+([ ]+[^ \\/:*?\"<>|]+)*$");
            //split at dot 
            var subs = name.Split('.');
            //test each substring
            var allValid = subs.Aggregate(true, (current, subName) => current & regex.IsMatch(subName.Trim()));

            return !allValid;
        }

        /// <summary>
        /// Validation of names only composed of dots
        /// </summary>
        /// <param name="externalSourceName">Name to test</param>
        /// <returns>TRUE if the name consists of dots only, else FALSE</returns>
        private bool ContainsOnlyDots(string externalSourceName)
        {
            // True for "..." but also for an empty string; Validate rejects empty names earlier.
            return externalSourceName.All((c => c == '.'));
        }


        /// <summary>
        /// Read property of <see cref="m_FoundInvalidCharacter"/>
        /// <para>Returns the <see cref="char"/> that contains the invalid character or '\0' if no invalid character was found</para>
        /// </summary>
        public char FoundInvalidCharacter { get { return m_FoundInvalidCharacter; } }
        
        /// <summary>
        /// Validation of invalid characters in the external source name string
        /// </summary>
        /// <param name="nameAttribute">Name to check</param>
        /// <returns>TRUE if invalid characters are found</returns>
        private bool ContainsInvalidCharacters(string nameAttribute)
        {
            if (nameAttribute.Any(c => c_InvalidChars.Any(a => a == c)))
            {
                // Stores the first offending character in name order for FoundInvalidCharacter; a
                // later valid name does not reset it.
                m_FoundInvalidCharacter = nameAttribute.First(c => c_InvalidChars.Any(a => a == c));
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
