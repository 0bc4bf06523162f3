using System;
using System.Collections;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings {
    /// <summary>
    /// Int32 property converter depending on a collection of standard values
    /// </summary>
    public class PropertyInt32Converter : Int32Converter {

        /// <summary>
        /// Collection of standard values
        /// </summary>
        private StandardValuesCollection m_Items;

        /// <summary>
        /// Constructor taking a collection of standard values
        /// </summary>
        /// <param name="standardvalues">Collection of standard values</param>
        public PropertyInt32Converter(ICollection standardvalues) {
            // Returned as the same instance on every GetStandardValues call.
            m_Items = new StandardValuesCollection(standardvalues);
        }

        /// <summary>
        /// Gets the list of standard values
        /// </summary>
        /// <param name="context">Type descriptor context</param>
        /// <returns>List of standard values</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            return m_Items;
        }

        #region abstract methods

        /// <summary>
        /// Returns whether ther possible values are a complete list or simply suggestions
        /// </summary>
        /// <param name="context">Type descriptor context</param>
        /// <returns>Always false (Suggestions)</returns>
        public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context) {
            // Not exclusive: the list is only a suggestion, and typed numbers outside it are still
            // parsed as Int32.
            return false;
        }

        /// <summary>
        /// Returns whether the property has a fixed set of possible values
        /// </summary>
        /// <param name="context">Type descriptor context</param>
        /// <returns>Always true</returns>
        public override Boolean GetStandardValuesSupported(ITypeDescriptorContext context) {
            // Returning true is what makes the suggestion list available at all.
            return true;
        }
        #endregion
    }
}
