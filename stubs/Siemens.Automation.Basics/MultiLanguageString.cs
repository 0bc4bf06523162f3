// Stands in for the host framework's Siemens.Automation.Basics.MultiLanguageString: a text given as
// is, or by a resource id looked up in a resource type's resources in the UI culture.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Siemens.Automation.Basics
{
    public class MultiLanguageString
    {
        private readonly string m_Text;

        public MultiLanguageString(string text)
        {
            m_Text = text;
        }

        public MultiLanguageString(string resourceId, Type resourceType)
        {
            ResourceId = resourceId;
            ResourceType = resourceType;
        }

        /// <summary>A resource text whose placeholders ({0}, {1} ...) take the arguments (each in turn given as text in the culture).</summary>
        public MultiLanguageString(string resourceId, Type resourceType, params object[] arguments)
            : this(resourceId, resourceType)
        {
            Arguments = arguments;
        }

        public object[] Arguments { get; }

        public string ResourceId { get; }
        public Type ResourceType { get; }

        /// <summary>Whether the text is given, or its resource is found.</summary>
        public bool IsValid => m_Text != null || Lookup(CultureInfo.CurrentUICulture) != null;

        /// <summary>Looks the resource up now; true when the text can be given.</summary>
        public bool ForceValidation() => IsValid;

        public string ToString(CultureInfo culture)
        {
            string text = m_Text ?? Lookup(culture) ?? ResourceId ?? string.Empty;
            if (Arguments == null || Arguments.Length == 0 || m_Text != null)
                return text;
            object[] values = Array.ConvertAll(Arguments, a => a is MultiLanguageString m ? m.ToString(culture) : a);
            return string.Format(culture, text, values);
        }

        public override string ToString() => ToString(CultureInfo.CurrentUICulture);

        private string Lookup(CultureInfo culture)
        {
            if (ResourceId == null || ResourceType == null)
                return null;
            try
            {
                var manager = ResourceType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) as ResourceManager
                    ?? new ResourceManager(ResourceType);
                return manager.GetString(ResourceId, culture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        public static implicit operator MultiLanguageString(string text) => text == null ? null : new MultiLanguageString(text);

        /// <summary>The text in the UI culture, where a plain text is expected (e.g. an error description).</summary>
        public static implicit operator string(MultiLanguageString text) => text?.ToString();
    }
}
