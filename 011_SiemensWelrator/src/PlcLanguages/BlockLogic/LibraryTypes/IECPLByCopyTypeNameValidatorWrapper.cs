/*
 * Combines several property validators into one. ValidateValue runs each validator in list order
 * against the same input and the same errorInfo. It stops at the first validator that leaves the
 * error state at Error. Otherwise it returns the last validator's result.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Multiple validator class.
    /// </summary>
	internal class IECPLByCopyTypeNameValidatorWrapper: IPropertyValidateValue
    {
        /// <summary>
        /// Order matters: validators run in this list's order. Null is not checked here, so a null
        /// list fails on the first ValidateValue call.
        /// </summary>
        private readonly IList<IPropertyValidateValue> m_PropertyValidators;

        /// <summary>
        /// Initializes a new instance of the <see cref="IECPLByCopyTypeNameValidatorWrapper" /> class.
        /// </summary>
        /// <param name="propertyValidators">List of validators, which should be checked.</param>
        [SuppressMessage("Microsoft.Performance", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "This is an internal class.")]
        internal IECPLByCopyTypeNameValidatorWrapper(IList<IPropertyValidateValue> propertyValidators)
        {
            this.m_PropertyValidators = propertyValidators;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "No public functions.")]
        public bool ValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            // With an empty list the loop never runs, so false is returned.
            bool returnValue = false;

            foreach (var propertyValidator in this.m_PropertyValidators)
            {
                returnValue = propertyValidator.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);

                // Only Error stops the chain. A Warning lets later validators run, and they may
                // overwrite errorInfo.
                if (errorInfo.ErrorState == ErrorState.Error)
                {
                    return returnValue;
                }
            }

            // Reached when no validator set Error. An earlier false result is replaced by each
            // later validator's result.
            return returnValue;
        }
    }
}
