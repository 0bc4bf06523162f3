/*
 * Combines several value validators into one, so a value passes only when every target validator
 * accepts it.
 */
using Siemens.Automation.Basics.DataBinding;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    /// <summary>
    /// Easy to use way to specify multiple validators for properties from the outside.
    /// </summary>
    public sealed class PropertyValidatorMultiplexer : IPropertyValidateValue
    {
        /// <summary>
        /// The sequence is enumerated again on each validation call.
        /// </summary>
        private readonly IEnumerable<IPropertyValidateValue> m_Targets;
        public PropertyValidatorMultiplexer(IEnumerable<IPropertyValidateValue> targets)
        {
            m_Targets = targets;
        }


        #region IValidateValue Members

        /// <summary>
        /// Validators run in sequence order, and the first failure stops the loop, so later
        /// validators neither run nor add to errorInfo. An empty sequence accepts any value and
        /// returns true.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            bool res = true;
            foreach (IPropertyValidateValue v in m_Targets)
            {
                if (!v.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo))
                {
                    res = false;
                    break;
                }
            }
            return res;
        }

        #endregion
    }
}
