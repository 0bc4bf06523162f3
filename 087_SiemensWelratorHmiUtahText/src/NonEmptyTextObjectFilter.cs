/*
 * Keeps text objects that are not hidden and have content in at least one language of a given
 * collection. MatchesFilter checks this in memory, stopping at the first non-empty language.
 * GetFilterAsString builds the matching query: a hidden-text test ANDed with one OR-joined
 * emptiness test per language. Clone passes the same collection instance on to the copy.
 */
using System;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class NonEmptyTextObjectFilter : IMemberSelectorFilter, ICloneable
    {
        IHmiObjectCollection languageCollection;
        IHmiObjectMemberSelector memberSelector;

        public NonEmptyTextObjectFilter(IHmiObjectCollection languageCollection)
        {
            this.languageCollection = languageCollection;
        }

        #region IMemberSelectorFilter Members

        #region ICloneable Members

        public object Clone()
        {
            return new NonEmptyTextObjectFilter(languageCollection);
        }

        #endregion

        public IHmiObjectMemberSelector MemberSelector
        {
            get
            {
                return memberSelector;
            }
            set
            {
                memberSelector = value;
            }
        }

        public bool MatchesFilter(IHmiObject hmiObject)
        {
            BaseText baseText = hmiObject.BaseHmiObject as BaseText;

            if (baseText != null)
            {
                // Hidden texts are rejected before any language is examined.
                if (!baseText.IsHiddenText)
                {
                    // Returns on the first language with content. With an empty collection the
                    // loop never runs and the result is false.
                    for (int i = 0; i < languageCollection.Count; i++)
                    {
                        ILanguage language = languageCollection[i] as ILanguage;

                        if (!baseText.IsEmpty(language.Name))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public string GetFilterAsString()
        {
            StringBuilder filterString = new StringBuilder("(IsHiddenText = 0) AND (");
            // Set after the first language term, so " OR " goes only between terms and never
            // before the first one.
            bool early = false;

            // The using block calls Dispose on the language collection once the loop ends.
            using (languageCollection)
            {
                foreach (Object o in languageCollection)
                {
                    // Elements that are not ILanguage are skipped and add no term.
                    if (o is ILanguage)
                    {
                        if (early)
                        {
                            filterString.Append(" OR ");
                        }
                        else
                        {
                            early = true;
                        }

                        // Example: languages 1 and 3 give "(IsHiddenText = 0) AND ((Language1 IS
                        // NOT NULL AND NOT (Language1 LIKE '')) OR (Language3 IS NOT NULL AND NOT
                        // (Language3 LIKE '')))". With no languages the result is "(IsHiddenText =
                        // 0) AND ()".
                        filterString.Append(string.Format("(Language{0} IS NOT NULL AND NOT (Language{0} LIKE ''))", ((ILanguage)o).LanguageNumber));
                    }
                }
            }
            filterString.Append(')');
            return filterString.ToString();
        }

        #endregion
    }
}
