// Stands in for the host framework's Siemens.Automation.ObjectFrame.CoreTextAttribute: a text in
// several cultures.
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame
{
    public class CoreTextAttribute : ICoreTextDataAccess
    {
        readonly Dictionary<CultureInfo, string> m_Texts = new Dictionary<CultureInfo, string>();

        public static CoreTextAttribute CreateInstance() => new CoreTextAttribute();

        public string this[CultureInfo culture]
        {
            get => m_Texts.TryGetValue(culture, out string text) ? text : null;
            set => m_Texts[culture] = value;
        }

        /// <summary>The text kept for no particular language.</summary>
        public string DefaultText { get; set; }

        /// <summary>Whether the text is for internal use (not shown to the user).</summary>
        public bool IsInternal { get; set; }

        private ICoreObject m_Category;

        /// <summary>The languages the text is kept in.</summary>
        public CultureInfo[] GetAllCultures()
        {
            var cultures = new CultureInfo[m_Texts.Count];
            m_Texts.Keys.CopyTo(cultures, 0);
            return cultures;
        }

        /// <summary>The text in the language; where it has none, the text kept for no particular language.</summary>
        public string GetFormattedText(CultureInfo culture)
        {
            return this[culture] ?? DefaultText;
        }

        /// <summary>The category (kind of text) the text uses, set by <see cref="UseCategory"/>; the owner changes nothing here.</summary>
        public ICoreObject GetCategory(ICoreObject owner)
        {
            return m_Category;
        }

        public void UseCategory(ICoreObject category)
        {
            m_Category = category;
        }
    }
}
