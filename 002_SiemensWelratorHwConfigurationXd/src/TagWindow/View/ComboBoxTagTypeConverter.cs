/*
 * Supplies a closed set of choices for an edited value: it reports that standard values exist and
 * that only they are accepted. On every request it asks the OnUpdateStandardValues subscriber for
 * the current list, so the choices can change between edits.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// UiTypeConverter
    /// </summary>
    internal class ComboBoxTagTypeConverter : TypeConverter
    {
        /// <summary>
        /// A handler returns the names to offer; with several subscribers, invoking the delegate
        /// yields only the last handler's list.
        /// </summary>
        public delegate IList<string> UpdateStandardValues();

        /// <summary>
        /// OnUpdateStandardValues
        /// </summary>
        public event UpdateStandardValues OnUpdateStandardValues;

        /// <summary>
        /// GetStandardValuesSupported
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>succeed</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// GetStandardValuesExclusive
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>succeed</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// GetStandardValues
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>standard values</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The event is invoked directly, so a handler must be attached before values are
            // requested; ToList copies the returned names on each call.
            return new StandardValuesCollection(this.OnUpdateStandardValues().ToList());
        }
    }
}
