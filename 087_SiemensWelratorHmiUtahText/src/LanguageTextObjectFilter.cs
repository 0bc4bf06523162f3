/*
 * Keeps text objects that have non-empty content in one given language. MatchesFilter asks
 * BaseText.IsEmpty by language name, while GetFilterAsString addresses the column by language
 * number, so both forms rely on the name and the number describing the same language.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class LanguageTextObjectFilter : IMemberSelectorFilter, ICloneable
    {
        IHmiObjectMemberSelector memberSelector;
        ILanguage language;

        public LanguageTextObjectFilter(ILanguage language)
        {
            this.language = language;
        }

        #region IMemberSelectorFilter Members

        #region ICloneable Members

        public object Clone()
        {
            return new LanguageTextObjectFilter(language);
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
            // Only concrete BaseText instances can match; any other base object returns false.
            BaseText baseText = hmiObject.BaseHmiObject as BaseText;

            return baseText != null && !baseText.IsEmpty(language.Name);
        }

        public string GetFilterAsString()
        {
            // Example: language number 2 gives "Language2 IS NOT NULL AND NOT (Language2 LIKE
            // '')", which rejects both null and empty-string columns.
            return string.Format("Language{0} IS NOT NULL AND NOT (Language{0} LIKE '')", language.LanguageNumber);
        }

        #endregion

    }
}
