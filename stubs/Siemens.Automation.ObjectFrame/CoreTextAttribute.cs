// Stands in for the host framework's Siemens.Automation.ObjectFrame.CoreTextAttribute: a text in
// several cultures, with a default text, the category (text list object) it uses and an internal mark.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Automation.ObjectFrame
{
    public class CoreTextAttribute : ICoreTextDataAccess
    {
        readonly Dictionary<CultureInfo, string> m_Texts = new Dictionary<CultureInfo, string>();

        public static CoreTextAttribute CreateInstance() => new CoreTextAttribute();

        /// <summary>A new text that uses the category (text list object).</summary>
        public static CoreTextAttribute CreateInstance(ICoreObject category)
        {
            var text = new CoreTextAttribute();
            text.UseCategory(category);
            return text;
        }

        /// <summary>A new text of the context, of the category named (as the text objects, the category is not kept in memory).</summary>
        public static CoreTextAttribute CreateInstance(ICoreContext context, string category) => new CoreTextAttribute();

        public string this[CultureInfo culture]
        {
            get => m_Texts.TryGetValue(culture, out string text) ? text : null;
            set => m_Texts[culture] = value;
        }

        /// <summary>The text where no culture's text is asked for.</summary>
        public string DefaultText { get; set; }

        public bool IsInternal { get; set; }

        /// <summary>Whether the text may not be changed.</summary>
        public bool IsConstant { get; set; }

        /// <summary>Whether the attribute holds no text, neither a default one nor one of a culture.</summary>
        public bool IsNull => DefaultText == null && !m_Texts.Values.Any(text => text != null);

        /// <summary>The cultures the text holds a text in.</summary>
        public CultureInfo[] GetAllCultures() => new List<CultureInfo>(m_Texts.Keys).ToArray();

        /// <summary>Whether the culture has no text; for no culture (null), whether no culture has one.</summary>
        public bool IsEmpty(CultureInfo culture) => culture == null ? !m_Texts.Values.Any(text => !string.IsNullOrEmpty(text)) : string.IsNullOrEmpty(this[culture]);

        /// <summary>Removes the text of the culture.</summary>
        public void ResetToDefault(CultureInfo culture)
        {
            if (culture != null)
                m_Texts.Remove(culture);
        }

        ICoreObject m_Category;

        /// <summary>Files the text under the category.</summary>
        public void UseCategory(ICoreObject category) => m_Category = category;

        /// <summary>The category the text is filed under for the object that holds it; null when there is none.</summary>
        public ICoreObject GetCategory(ICoreObject owner) => m_Category;

        /// <summary>The text in the language; where it has none, the text kept for no particular language.</summary>
        public string GetFormattedText(CultureInfo culture) => this[culture] ?? DefaultText;
    }
}
