// Stands in for the host framework's Siemens.Automation.Basics.MultiLanguageString: a text given as
// is, or by a resource id looked up in a resource type's resources in the UI culture.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Siemens.Automation.Basics
{
    public class MultiLanguageString : IMultiLanguageString
    {
        private readonly string m_Text;

        public MultiLanguageString(string text)
        {
            m_Text = text;
        }

        /// <summary>The text of the resource <paramref name="stringId"/> of the resources of <paramref name="messageCatalog"/>.</summary>
        public MultiLanguageString(string stringId, Type messageCatalog)
        {
            ResourceId = stringId;
            ResourceType = messageCatalog;
        }

        /// <summary>A resource text with placeholders ({0}, {1} ...) filled by the substitutions, each in the same culture.</summary>
        public MultiLanguageString(string resourceId, Type resourceType, params object[] substitutions)
            : this(resourceId, resourceType)
        {
            Substitutions = substitutions ?? new object[0];
        }

        /// <summary>A text given as is, with placeholders ({0}, {1} ...) filled by the substitutions.</summary>
        public MultiLanguageString(string text, params object[] substitutions)
            : this(text)
        {
            Substitutions = substitutions ?? new object[0];
        }

        public object[] Substitutions { get; } = new object[0];

        private string m_Appended = string.Empty;

        /// <summary>Adds the text at the end of the string (in every language); gives this string back, so appends chain.</summary>
        public MultiLanguageString Append(string text)
        {
            m_Appended += text;
            return this;
        }

        public string ResourceId { get; }

        /// <summary>What identifies the text: the resource type's full name and the resource id, or the text given as is.</summary>
        public string UniqueId => ResourceType != null ? ResourceType.FullName + "." + ResourceId : m_Text;
        public Type ResourceType { get; }

        /// <summary>Whether the text is given, or its resource is found.</summary>
        public bool IsValid => m_Text != null || Lookup(CultureInfo.CurrentUICulture) != null;

        /// <summary>Looks the resource up now; true when the text can be given.</summary>
        public bool ForceValidation() => IsValid;

        public string ToString(CultureInfo culture)
        {
            string text = (m_Text ?? Lookup(culture) ?? ResourceId ?? string.Empty) + m_Appended;
            if (Substitutions.Length == 0)
                return text;
            object[] values = Array.ConvertAll(Substitutions, s => s is MultiLanguageString inner ? inner.ToString(culture) : s);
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

        /// <summary>The text as a text object; a missing text (null, e.g. a resource not found) shows as empty and is not valid.</summary>
        public static implicit operator MultiLanguageString(string text) => new MultiLanguageString(text);

        /// <summary>The text in the UI culture, where a plain text is expected (e.g. an error description).</summary>
        public static implicit operator string(MultiLanguageString text) => text?.ToString();
    }
}
