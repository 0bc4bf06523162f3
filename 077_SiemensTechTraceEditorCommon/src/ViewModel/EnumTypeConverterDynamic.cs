/*
 * Extends EnumTypeConverter with named subsets of standard values, chosen through a key of type
 * TSubset. Setting CurrentStandardValuesSubset to a different key looks up that subset and passes
 * it to SetStandardValues, which checks its entries and raises StandardValuesChanged. The default
 * TSubset key is selected at construction.
 */
using Siemens.Automation.Basics;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    internal sealed class EnumTypeConverterDynamic<TEnum, TSubset> : 
        EnumTypeConverter<TEnum>
        where TEnum : struct
    {
        /// <summary>
        /// Keyed subsets; each collection must hold only TEnum values, or SetStandardValues throws
        /// when that subset is selected.
        /// </summary>
        private readonly Dictionary<TSubset, TypeConverter.StandardValuesCollection> m_StandardValuesSubsets;

        private TSubset m_CurrentStandardValuesSubset;

        public TSubset CurrentStandardValuesSubset
        {
            get { return m_CurrentStandardValuesSubset; }
            set
            {
                ExceptionHelper.ThrowIfNull(value, "value");
                // Setting the key that is already current does nothing, so no
                // StandardValuesChanged event fires.
                if (!m_CurrentStandardValuesSubset.Equals(value))
                {
                    SetCurrentStandardValuesSubset(value);
                }
            }
        }

        public EnumTypeConverterDynamic(MultiLanguageString[] languageTexts,
            Dictionary<TSubset, TypeConverter.StandardValuesCollection> subsets) : base(languageTexts)
        {
            ExceptionHelper.ThrowIfNull(subsets, "subsets");
            m_StandardValuesSubsets = subsets;
            // The dictionary must contain default(TSubset), for example the zero member when
            // TSubset is an enum, or the indexer throws KeyNotFoundException during construction.
            SetCurrentStandardValuesSubset(default(TSubset));
        }

        public EnumTypeConverterDynamic(string resIdBase, Type resType,
            Dictionary<TSubset, TypeConverter.StandardValuesCollection> subsets) : 
            this(GetValueTexts(resIdBase, resType), subsets)
        {}

        private void SetCurrentStandardValuesSubset(TSubset value)
        {
            m_CurrentStandardValuesSubset = value;
            // The key is stored before the lookup, so an unknown key leaves the new key current
            // even though the indexer throws.
            SetStandardValues(m_StandardValuesSubsets[m_CurrentStandardValuesSubset]);
        }
    }
}
