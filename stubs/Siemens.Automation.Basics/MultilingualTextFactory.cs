// Stand-in for the host framework: creates the texts of messages, from a string or from a
// resource (by id, in the named resource file of the named assembly).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Siemens.Automation.Basics
{
    public static class MultilingualTextFactory
    {
        /// <summary>The texts one after the other.</summary>
        public static MultilingualText Concat(params MultilingualText[] texts)
        {
            return new MultilingualText(string.Concat(texts.Select(text => text?.ToString())));
        }

        /// <summary>The text as it is (the safety change history names it so).</summary>
        public static MultilingualText Create(string text)
        {
            return CreateStringBased(text);
        }

        public static MultilingualText CreateStringBased(string text)
        {
            return new MultilingualText(text);
        }

        /// <summary>The text with its placeholders ({0} ...) filled with the arguments.</summary>
        public static MultilingualText CreateStringBased(string text, params MultilingualText[] arguments)
        {
            return new MultilingualText(arguments != null && arguments.Length > 0 ? string.Format(CultureInfo.CurrentCulture, text, arguments.Select(argument => (object)argument?.ToString()).ToArray()) : text);
        }

        /// <summary>
        /// The text of the resource, formatted with the arguments if there are any; the resource id
        /// itself where the assembly or the resource is not found.
        /// </summary>
        /// <summary>
        /// The text of the resource of the resource class (its generated designer type names the resource file), formatted
        /// with the arguments if there are any; the resource id itself where the resource is not found.
        /// </summary>
        public static MultilingualText CreateResourceBased(string resourceId, Type resourceType, params object[] arguments)
        {
            return CreateResourceBased(resourceId, resourceType.Assembly.GetName().Name, resourceType.FullName, arguments);
        }

        public static MultilingualText CreateResourceBased(string resourceId, string assemblyName, string resourceFileName, params object[] arguments)
        {
            string text = null;
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(loaded => loaded.GetName().Name == assemblyName);
            if (assembly != null)
            {
                try
                {
                    text = new ResourceManager(resourceFileName, assembly).GetString(resourceId, CultureInfo.CurrentUICulture);
                }
                catch (MissingManifestResourceException)
                {
                    text = null;
                }
            }
            text = text ?? resourceId;
            return new MultilingualText(arguments != null && arguments.Length > 0 ? string.Format(CultureInfo.CurrentCulture, text, arguments) : text);
        }
    }
}
