using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// This class provides function for OPC UA user password.
    /// </summary>
    internal static class PasswordHelper
    {
        private const int s_ShortPasswordLength = 3;
        private const int s_GoodPasswordLength = 4;

        /// <summary>
        /// Minimum character count to be under the very low passwords
        /// </summary>
        private const int s_VeryLowCharacterCount = 4;

        /// <summary>
        /// Mimimum character count to be under the acceptable passwords
        /// </summary>
        internal const int s_AcceptableCharacterCount = 8;

        /// <summary>
        /// Minimum character count to be under the good passwords
        /// </summary>
        private const int s_GoodCharacterCount = 10;

        /// <summary>
        /// Points needed to be a very good password
        /// </summary>
        private const int s_VeryGoodPasswordScore = 6;

        /// <summary>
        /// Points needed to be a good password
        /// </summary>
        private const int s_GoodPasswordScore = 5;

        /// <summary>
        /// Points needed to be an acceptable good password
        /// </summary>
        private const int s_AcceptableGoodPasswordScore = 4;

        /// <summary>
        /// Points needed to be an acceptable password
        /// </summary>
        private const int s_AcceptablePasswordScore = 3;

        /// <summary>
        /// Points needed to be a bad password
        /// </summary>
        private const int s_BadPasswordScore = 2;

        /// <summary>
        /// Calculate the password strength based on the number of characters & the charset per algorithm.
        /// </summary>
        /// <param name="password">The secure string</param>
        /// <returns>The password strength level</returns>
        public static PwdStrength CalculatePasswordStrength(SecureString password)
        {
            // The policy minimum is 8 characters, so with the margin of 3 any password shorter
            // than 5 characters is rated very weak without scoring. A null password also ends
            // here, so GetScore never sees null.
            int minPasswordCharacterCount = PolicyCheck.NumberOfCharacters;
            if (password == null || password.Length < minPasswordCharacterCount - s_ShortPasswordLength)
            {
                return PwdStrength.VeryWeak;
            }

            // GetScore runs only for passwords of at least 5 characters, so a score of 0 below
            // comes from the rules there, not from an empty input.
            return GetPasswordStrength(GetScore(password));
        }

        /// <summary>
        /// Checks the password against the base user management rules.
        /// </summary>
        /// <param name="password">The given password.</param>
        /// <returns>The validation result.</returns>
        internal static UserConfigurationReturnCode IsPasswordValid(string password)
        {
            // The default normalization composes combining sequences, so the length checks below
            // count the composed characters. A null password throws here.
            string normalized = password.Normalize();
            // Allowed are ASCII letters, digits and the listed symbols, 8 to 32 characters. ",-."
            // inside the class is the range from comma to period, which includes the hyphen. A
            // match that takes longer than 100 ms throws RegexMatchTimeoutException instead of
            // returning a result.
            Regex regex = new Regex(@"^([0-9a-zA-Z!#$%&()*+,-./:;<=>?@\[\]^_{}~|\\]){8,32}$", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            var match = regex.Match(normalized);
            if (match.Success)
            {
                return UserConfigurationReturnCode.NoErrors;
            }
            // The length checks run only after the pattern has failed, so a password that is too
            // short and also has bad characters is reported as too short. Only a length of 8 to 32
            // leads to the invalid-characters result.
            if (normalized.Length < 8)
            {
                return UserConfigurationReturnCode.PasswordTooShort;
            }
            else if (normalized.Length > 32)
            {
                return UserConfigurationReturnCode.PasswordTooLong;
            }
            return UserConfigurationReturnCode.PasswordHasInvalidChars;
        }

        /// <summary>
        /// Calculates the score.
        /// </summary>
        /// <param name="password">The current password</param>
        /// <returns>A int with the score</returns>
        private static int GetScore(SecureString password)
        {
            // With a minimum of 8 the score gets up to 1 for a length of at least 8, 1 more for at
            // least 12, 1 for a digit, 1 for mixed case and up to 2 for variety, so 6 at most. For
            // example, "Abcdefgh12" gets 1 + 1 + 1 + 2 = 5, which is Strong.
            int score = 0;
            int minPasswordCharacterCount = PolicyCheck.NumberOfCharacters;
            if (password.Length >= minPasswordCharacterCount)
            {
                score++;
            }
            if (password.Length >= minPasswordCharacterCount + s_GoodPasswordLength)
            {
                score++;
            }
            if (PolicyCheck.ContainsNumbers(password))
            {
                score += 1;
            }
            if (PolicyCheck.ContainsUpperCaseChars(password) && PolicyCheck.ContainsLowerCaseChars(password))
            {
                score += 1;
            }

            // Distinct characters are counted case-insensitively, so "aA" counts once here while
            // it still earns the mixed-case point above.
            int differentCharacterCount = PolicyCheck.NumberOfDifferentCharacters(password);
            if (differentCharacterCount >= s_GoodCharacterCount)
            {
                score += 2;
            }
            else if (differentCharacterCount >= s_AcceptableCharacterCount)
            {
                score++;
            }
            else if (differentCharacterCount >= s_VeryLowCharacterCount)
            {
                // 4 to 7 distinct characters take a point away, so a short password without digits
                // or mixed case can reach -1, which GetPasswordStrength maps to VeryWeak.
                score--;
            }
            else
            {
                // Fewer than 4 distinct characters wipe out all points earned so far, whatever the
                // length or character classes.
                score = 0;
            }

            return score;
        }

        /// <summary>
        /// Calculates the password strength based on a given score.
        /// </summary>
        /// <param name="score">The score that has been calculated</param>
        /// <returns>the level of the password strength</returns>
        private static PwdStrength GetPasswordStrength(int score)
        {
            // Every score from 6 up is VeryStrong. Scores below 2, including negative ones, fall
            // through to the default case.
            if (score >= s_VeryGoodPasswordScore)
            {
                return PwdStrength.VeryStrong;
            }

            switch (score)
            {
                case s_GoodPasswordScore:
                    return PwdStrength.Strong;
                case s_AcceptableGoodPasswordScore:
                    return PwdStrength.MediumStrong;
                case s_AcceptablePasswordScore:
                    return PwdStrength.Medium;
                case s_BadPasswordScore:
                    return PwdStrength.Weak;
                default:
                    return PwdStrength.VeryWeak;
            }
        }
    }

    /// <summary>
    /// This class provides policy checks for password management for user administration.
    /// </summary>
    internal static class PolicyCheck
    {

        #region public properties

        /// <summary>
        /// Gets the required number of characters which  the password should have.
        /// </summary>
        /// <value>The number of characters.</value>
        internal static int NumberOfCharacters
        {
            get
            {
                // The scoring minimum is tied to the acceptable distinct-character count, so
                // changing that constant moves both the length thresholds and the variety
                // threshold.
                return PasswordHelper.s_AcceptableCharacterCount;
            }
        }
        #endregion

        /// <summary>
        /// Determines whether the defined number of numbers is contained in the text.
        /// </summary>
        /// <param name="password">The secure string</param>
        /// <returns>true  if the password contains a number</returns>
        public static bool ContainsNumbers(SecureString password)
        {
            // The SecureString is turned into a plain string for each of these checks, so one
            // scoring pass creates several plain copies of the password.
            return s_HasDigitsRegex.IsMatch(Siemens.Welrator.HwConfiguration.Basics.Utilities.SecUtilities.SecureStringToString(password));
        }

        /// <summary>
        /// Determines whether the defined number of chars of the text are lower case.
        /// </summary>
        /// <param name="password">The secure string</param>
        /// <returns>true if the password contains a lower case</returns>
        public static bool ContainsLowerCaseChars(SecureString password)
        {
            return s_HasLowerCaseCharsRegex.IsMatch(Siemens.Welrator.HwConfiguration.Basics.Utilities.SecUtilities.SecureStringToString(password));
        }

        /// <summary>
        /// Determines whether the defined number of chars of the text are upper case.
        /// </summary>
        /// <param name="password">The secure string</param>
        /// <returns>true if the password contains a upper case</returns>
        public static bool ContainsUpperCaseChars(SecureString password)
        {
            return s_HasUpperCaseCharsRegex.IsMatch(Siemens.Welrator.HwConfiguration.Basics.Utilities.SecUtilities.SecureStringToString(password));
        }

        /// <summary>
        /// Gets the amount of different characters in the passwords.
        /// Note: letters are case insensitive.
        /// </summary>
        /// <param name="password">The secure string</param>
        /// <returns>An amount of characters</returns>
        public static int NumberOfDifferentCharacters(SecureString password)
        {
            // A null or empty password gives 0 instead of throwing.
            if (password == null || password.Length < 1)
            {
                return 0;
            }

            Dictionary<Char, int> characterRepitions = new Dictionary<char, int>();
            // The invariant culture is used for lower-casing so that the count does not depend on
            // the user's locale.
            string rawPassword = Siemens.Welrator.HwConfiguration.Basics.Utilities.SecUtilities.SecureStringToString(password).ToLower(CultureInfo.InvariantCulture);
            foreach (var character in rawPassword)
            {
                if (characterRepitions.ContainsKey(character))
                {
                    characterRepitions[character] = characterRepitions[character]++;
                }
                else
                {
                    characterRepitions[character] = 1;
                }
            }

            // Only the number of distinct keys is returned; the per-character counts are not used.
            return characterRepitions.Count;
        }


        /// <summary>
        /// Determines whether the defined length of username exceeded.
        /// </summary>
        /// <param name="value">The user name</param>        
        public static bool IsUserNameLengthExceeds(string value)
        {
            // The limit is on UTF-8 bytes, not characters. For example, 32 characters of 'ä' take
            // 64 bytes and exceed it, while 63 ASCII characters pass. A null value throws.
            if (System.Text.Encoding.UTF8.GetBytes(value).Length > 63)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the user name contains special characters
        /// </summary>        
        /// <returns>true if the user name contains special characters</returns>
        public static bool IsUserNameContainsSpecialCharacters(string value)
        {
            // Only the angle brackets count as special here; any other character is accepted.
            if (value.Contains("<") || value.Contains(">"))
            {
                return true;
            }
            return false;
        }

        private static readonly Regex s_HasDigitsRegex = new Regex(@"[\d]", RegexOptions.None, TimeSpan.FromMilliseconds(100));
        private static readonly Regex s_HasLowerCaseCharsRegex = new Regex(@"[a-z]", RegexOptions.None, TimeSpan.FromMilliseconds(100));
        private static readonly Regex s_HasUpperCaseCharsRegex = new Regex(@"[A-Z]", RegexOptions.None, TimeSpan.FromMilliseconds(100));

    }
}
