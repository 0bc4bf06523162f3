namespace Siemens.Welrator.Hmi.Utah.Text
{
    #region using

    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Common;

    #endregion

    /// <summary>
    /// IHmiObjectMemberSelector for texts
    /// </summary>
    public class TextMemberSelector : MemberSelector
    {
        /// <summary>
        /// Maps culture name to language number; one entry per culture name in the language
        /// collection.
        /// </summary>
        private Hashtable languageTable = new Hashtable();

        /// <summary>
        /// Constructor with language collection
        /// </summary>
        /// <param name="languageCollection">language collection</param>
        public TextMemberSelector(IHmiObjectCollection languageCollection)
            : this(languageCollection, (IList)null, null)
        {
        }
        
        /// <summary>
        /// Constructor with language collection and sorter string
        /// </summary>
        /// <param name="languageCollection">language collection</param>
        /// <param name="sorterString">sorter string</param>
        public TextMemberSelector(IHmiObjectCollection languageCollection, string sorterString)
            : this(languageCollection, (IList)null, sorterString)
        {
        }

        /// <summary>
        /// Constructor with language collection, one filter and sorter string
        /// </summary>
        /// <param name="languageCollection">language collection</param>
        /// <param name="filter1">filter</param>
        /// <param name="sorterString">sorter string</param>
        public TextMemberSelector(IHmiObjectCollection languageCollection, IMemberSelectorFilter filter1, string sorterString)
            : this(languageCollection, new IMemberSelectorFilter[1] { filter1 }, sorterString)
        {
        }

        /// <summary>
        /// Constructor with language collection, two filters and sorter string
        /// </summary>
        /// <param name="languageCollection">language collection</param>
        /// <param name="filter1">filter</param>
        /// <param name="filter2">filter</param>
        /// <param name="sorterString">sorter string</param>
        public TextMemberSelector(IHmiObjectCollection languageCollection, IMemberSelectorFilter filter1, IMemberSelectorFilter filter2, string sorterString)
            : this(languageCollection, new IMemberSelectorFilter[2] { filter1, filter2 }, sorterString)
        {
        }

        /// <summary>
        /// Constructor with language collection, filters list and sorter string
        /// </summary>
        /// <param name="languageCollection">language collection</param>
        /// <param name="filters">list of filters</param>
        /// <param name="sorterString">sorter string</param>
        public TextMemberSelector(IHmiObjectCollection languageCollection, IList filters, string sorterString)
            : this(languageCollection, filters, sorterString, true)
        {
        }

        /// <summary>
        /// Constructor with language collection, filters list, sorter string and boolean which defines if selection is done with 'and' or 'not'
        /// </summary>
        /// <param name="languageCollection">language collection</param>
        /// <param name="filters">list of filters</param>
        /// <param name="sorterString">sorter string</param>
        /// <param name="usingIn">boolean which defines if selection is done with 'and' or 'not'</param>
        public TextMemberSelector(IHmiObjectCollection languageCollection, IList filters, string sorterString, bool usingIn)
            : base(filters, sorterString, usingIn)
        {
            // A language whose culture name repeats an earlier one overwrites that entry, so the
            // last language wins.
            foreach (ILanguage language in languageCollection)
            {
                // CultureInfo is cast to System.Globalization.CultureInfo; any other runtime type
                // throws InvalidCastException here, during construction.
                this.languageTable[((CultureInfo)language.CultureInfo).Name] = language.LanguageNumber;
            }
        }

        /// <summary>
        /// Defines if given property is affected by change, called from HmiObjectSelector (used to determine wether notification is needed
        /// when certain property is changed)
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <param name="isHandle">if item is handle</param>
        /// <returns>true if given property is affected by change</returns>
        public override bool IsAffectedByChangeForFilter(string propertyName, bool isHandle)
        {
            // Texts carry one property per language, named by culture name, so a change to any of
            // them must re-run the filter even when the base filters do not list it.
            if (CultureInfoX.IsCultureName(propertyName))
            {
                return true;
            }

            // Non-language properties are decided by the base filters.
            return base.IsAffectedByChangeForFilter(propertyName, isHandle);
        }

        /// <summary>
        /// Defines if given property is affected by change for sorter, called from HmiObjectSelector (used to determine wether notification is needed
        /// when certain property is changed)
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <param name="isHandle">if item is handle</param>
        /// <returns>true if given property is affected by change</returns>
        public override bool IsAffectedByChangeForSorter(string propertyName, bool isHandle)
        {
            // The sort order can depend on the text of a language, so changing a language property
            // must re-sort as well as re-filter.
            if (CultureInfoX.IsCultureName(propertyName))
            {
                return true;
            }

            // Non-language properties are decided by the base sorter.
            return base.IsAffectedByChangeForSorter(propertyName, isHandle);
        }
    }
}
