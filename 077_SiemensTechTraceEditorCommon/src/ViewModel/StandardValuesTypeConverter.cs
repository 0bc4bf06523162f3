/*
 * A string converter whose standard-value list is produced by a delegate given at construction.
 * The delegate is called on every GetStandardValues request.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.TechTrace.Editor.Common.ViewModel;

namespace Siemens.TechTrace.Editor.Common.ViewModel {
    internal class StandardValuesTypeConverter :
        StringConverter {
        private readonly Func<TypeConverter.StandardValuesCollection> m_StandardValueCollectionProvider;

        public StandardValuesTypeConverter(Func<TypeConverter.StandardValuesCollection> standardValueCollectionProvider) {
            ExceptionHelper.ThrowIfNull(standardValueCollectionProvider, "standardValueCollectionProvider");
            m_StandardValueCollectionProvider = standardValueCollectionProvider;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            // The provider is not cached, so each request reflects its current state.
            return m_StandardValueCollectionProvider();
        }

        /// <summary>
        /// Exclusivity is not overridden, so the base StringConverter still allows free text beside
        /// the list.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
            return true;
        }
    }
}
