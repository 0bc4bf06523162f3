namespace Siemens.Welrator.Hmi.Utah.Text
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using System;
    using System.Drawing;
    using System.Text;

    /// <summary>
    /// Filters font lists by their font resource.
    /// </summary>
    public class FontListFilter : IMemberSelectorFilter, ICloneable
    {
        IHmiObjectMemberSelector memberSelector;
        IProjectLanguageManager projectLanguageManager;
        IFontResource fontResource;

        /// <summary>
        /// Initializes the new instance of <see cref="FontListFilter"/> with specified font resource of <see cref="IFontResource"/> type
        /// </summary>
        /// <param name="fontResource">Font resource</param>
        public FontListFilter(IProjectLanguageManager projectLanguageManager, IFontResource fontResource)
        {
            // Only the font resource is checked; a null language manager is accepted here and
            // fails later in GetFilterAsString.
            if (fontResource == null)
            {
                throw new ArgumentNullException("fontResource");
            }

            this.projectLanguageManager = projectLanguageManager;
            this.fontResource = fontResource;
        }

        /// <summary>
        /// Clone current <see cref="FontListFilter"/>.
        /// </summary>
        public object Clone()
        {
            // The clone shares the same language manager and font resource; the member selector is
            // not carried over.
            return new FontListFilter(this.projectLanguageManager, this.fontResource);
        }

        /// <summary>
        /// Get or set member selector
        /// </summary>
        public IHmiObjectMemberSelector MemberSelector
        {
            get { return this.memberSelector; }
            set { this.memberSelector = value; }
        }

        /// <summary>
        /// Determine whether the specified object match font size.
        /// </summary>
        /// <param name="hmiObject">HMI object.</param>
        public bool MatchesFilter(IHmiObject hmiObject)
        {
            IHmiFontList fontList = hmiObject as IHmiFontList;

            // Any object that is not a font list fails the filter rather than throwing, so mixed
            // collections can be filtered safely.
            return fontList != null && this.fontResource.Equals(fontList.FontResource);
        }

        /// <summary>
        /// Gets filter information in string.
        /// </summary>
        /// <returns>Filter string.</returns>
        public string GetFilterAsString()
        {
            StringBuilder strBuilder = new StringBuilder();

            using (IHmiObjectCollection languages = this.projectLanguageManager.GetLanguages())
            {
                foreach (ILanguage language in languages)
                {
                    // Conditions for all project languages are joined with AND, so a list must
                    // match every language; two languages give "(Language1 = '...') AND (Language2
                    // IS NULL)".
                    if (strBuilder.Length > 0)
                    {
                        strBuilder.Append(" AND ");
                    }

                    // The column name comes from the language number, not its name, so it stays
                    // stable when a language is renamed.
                    string fieldName = string.Format("Language{0}", language.LanguageNumber);
                    strBuilder.Append('(').Append(fieldName);

                    Font font = this.fontResource[language.Name];
                    if (font != null)
                    {
                        string fontId = FontGenerator.CreateFontId(font);
                        // Single quotes inside the font id are doubled so the id stays one quoted
                        // literal; a font "O'Neil" yields Language1 = 'O''Neil...'.
                        strBuilder.Append(" = '" + (fontId == null ? null : fontId.Replace("'", "''")) + "'");
                    }
                    else
                    {
                        // A language with no font matches only rows whose column is null, so lists
                        // missing that language are not treated as matching any font.
                        strBuilder.Append(" IS NULL");
                    }

                    strBuilder.Append(')');
                }
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Creates search id for the specified font ignoring gdiCharSet.
        /// </summary>
        /// <param name="font">Font object.</param>
        /// <returns>Search id.</returns>
        private static string CreateSearchIdIgnoringGdiCharSet(Font font)
        {
            string id = null;

            if (font != null)
            {
                try
                {
                    // The fifth field is a fixed "_" where the GDI character set would go, so
                    // fonts that differ only in character set get the same id.
                    id = string.Format(
                        "{0}:{1}:{2}:{3}:{4}:{5}",
                        font.FontFamily.Name,
                        font.Size,
                        Enum.Format(typeof(FontStyle), font.Style, "D"),
                        Enum.Format(typeof(GraphicsUnit), font.Unit, "D"),
                        "_",
                        font.GdiVerticalFont ? "1" : "0");
                }
                catch (System.OutOfMemoryException)
                {
                    throw;
                }
                catch (System.Exception)
                {
                    throw;
                }
            }

            return id;
        }
    }
}
