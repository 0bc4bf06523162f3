/*
 * Produces localized validation and input messages from this type's resource file. GetString picks
 * a resource key for each StringResourceID, optionally formats it with the caller's arguments, and
 * falls back to a "no string for ID" text for unmatched IDs or errors; the public helpers wrap
 * common calls. Resource lookup uses a lazily created ResourceManager and returns the key itself
 * when no resource is found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls {
    public static class StringResource {

        private static ResourceManager loadedResources;

        /// <summary>
        /// The fallback is returned for IDs without a case and whenever formatting throws, since
        /// loadedString is then never reassigned; for example, a format with two placeholders given
        /// one argument throws FormatException, which is logged before the fallback is returned.
        /// The args null checks matter only when null is passed explicitly, because an empty params
        /// call yields an empty array.
        /// </summary>
        public static String GetString(StringResourceID stringResourceID, params object[] args)
        {
            string loadedString = "There is no string for ID: " + stringResourceID.ToString();
            string baseString = null;

            //if IntelliSense complains about missing cases, this is on purpose (readability) 
            try
            {
                switch (stringResourceID)
                {
                    case StringResourceID.OnlyNumericCharacters:
                        return GetStringResource("OnlyNumericCharacters");
                    case StringResourceID.InputDeadCharacters:
                        // The character cases keep only char or one-character string arguments; a
                        // null args array throws in ConvertToCharArray and ends in the fallback
                        // text.
                        loadedString = GetInputDeadCharactersString(ConvertToCharArray(args));
                        break;
                    case StringResourceID.InputValidCharacters:
                        loadedString = string.Format(GetStringResource("InputValidCharacters"), BuildSeparatorParameterList(ConvertToCharArray(args)));
                        break;
                    case StringResourceID.MaxLengthCharacters:
                        baseString = GetStringResource("MaxLengthCharacters");
                        loadedString = args != null ? string.Format(baseString, args) : baseString;
                        break;
                    case StringResourceID.MinMaxLimit:
                        baseString = GetStringResource("MinMaxLimit");
                        loadedString = args != null ? string.Format(baseString, args) : baseString;
                        break;
                    case StringResourceID.ValueOverflowForType:
                        baseString = GetStringResource("WrongFormatForType");
                        loadedString = args != null ? string.Format(baseString, args) : baseString;
                        break;
                    case StringResourceID.WrongFormatForType:
                        baseString = GetStringResource("WrongFormatForType");
                        loadedString = args != null ? string.Format(baseString, args) : baseString;
                        break;
                    case StringResourceID.NoThousandsSeparatorAllowed:
                        loadedString = GetStringResource("NoThousandsSeparatorAllowed");
                        break;
                    case StringResourceID.OnlyXDecimalPlacesAllowed:
                        baseString = GetStringResource("OnlyXDecimalPlacesAllowed");
                        loadedString = args != null ? string.Format(baseString, args) : baseString;
                        break;
                    case StringResourceID.CopyFromPasswordFieldNotAllowed:
                        return GetStringResource("CopyFromPasswordFieldNotAllowed");
                }
                  
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(System.Reflection.Assembly.GetExecutingAssembly(), ex);
            }
            return loadedString;
        }

        public static string GetMaxLengthCharactersString(int maxLength)
        {
            // For example, 20 becomes the single format argument of the MaxLengthCharacters
            // resource.
            return GetString(StringResourceID.MaxLengthCharacters, maxLength);
        }

        public static string GetGetMinMaxLimitString(string minValue, string maxValue)
        {
            return GetString(StringResourceID.MinMaxLimit, minValue, maxValue);
        }

        public static string GetInputDeadCharactersString(char[] deadCharacters)
        {
            string deadCharactersString = BuildSeparatorParameterList(deadCharacters);
            // The joined characters are handed to MultiLanguageString with the InputDeadCharacters
            // key and this type, and its ToString() is returned.
            return new MultiLanguageString("InputDeadCharacters", typeof(StringResource), deadCharactersString).ToString();
        }

        public static string GetInputValidCharactersString(char[] validCharacters)
        {
            string loadedString = GetStringResource("InputValidCharacters");

            // A null array leaves the resource text unformatted, whereas the InputValidCharacters
            // case of GetString always formats it.
            if (validCharacters != null)
            {
                loadedString = string.Format(loadedString, BuildSeparatorParameterList(validCharacters));
            }
            return loadedString;
        }

        /// <summary>
        /// Converts a Char array to a parameter list
        /// </summary>
        /// <param name="args">may be null</param>
        public static string BuildSeparatorParameterList(char[] args)
        {
            // Null gives an empty string; otherwise the characters are joined with nothing between
            // them, so { ',', ';' } gives ",;".
            if (args == null)
            {
                return string.Empty;
            }

            return new string(args);
        }

        #region private helpers
        private static ResourceManager LoadedResources
        {
            get
            {
                // Creation is retried on each access while the field is null, so a failed attempt
                // is logged and tried again later rather than cached.
                if (loadedResources == null)
                {
                    try
                    {
                        loadedResources = new System.Resources.ResourceManager(typeof(StringResource));
                    }
                    catch (Exception ex)
                    {
                        ErrorService.AddMessageToLogFile(System.Reflection.Assembly.GetExecutingAssembly(), ex);
                        loadedResources = null;
                    }
                }
                return loadedResources;
            }
        }

        private static string GetStringResource(string resourceKey)
        {
            // The key itself is the fallback result, returned when the manager is unavailable, the
            // key has no entry, or a SystemException is logged.
            String loadedString = resourceKey;

            try
            {
                if (LoadedResources != null)
                {
                    loadedString = LoadedResources.GetString(resourceKey) ?? resourceKey;
                }
            }
            catch (SystemException ex)
            {
                ErrorService.AddMessageToLogFile(System.Reflection.Assembly.GetExecutingAssembly(), ex);
            }
            return loadedString;
        }

        private static char[] ConvertToCharArray(object[] source)
        {
            List<char> resultCharList = new List<char>();

            // Keeps, in order, each char and the first character of each one-character string,
            // skipping nulls and all other values; for example { 'a', "b", "cd", 5, null } yields
            // { 'a', 'b' }.
            for (int index = 0; index < source.Length; index++)
            {
                if (source[index] != null)
                {
                    if (source[index] is char)
                    {
                        resultCharList.Add((char)source[index]);
                    }
                    else if (source[index] is string)
                    {
                        if (((string)source[index]).Length == 1)
                        {
                            String newParamAsString = source[index] as String;
                            resultCharList.Add(newParamAsString[0]);
                        }
                    }
                }
            }
            return resultCharList.ToArray();
        }
        #endregion
    }
}
